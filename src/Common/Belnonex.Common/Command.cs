/*
 * Adapts delegates to CommandBase: Execute calls the stored action, and CanExecute asks the stored
 * predicate, which is optional.
 */
using System;

namespace Belnonex.Common
{
    public class Command : CommandBase
    {
        #region ########## ATTRIBUTES ##########

        private readonly Action<object> _execute;

        private readonly Predicate<object> _canExecute;

        #endregion

        #region ########## METHODS ##########

        public Command(string name, Action<object> execute)
            : this(name, null, null, execute, null)
        {
        }

        public Command(string name, string description, string imageUri, Action<object> execute, Predicate<object> canExecute)
        {
            Name = name;
            Description = description;
            ImageUri = imageUri;
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            // A null predicate means the command can always run, whatever the parameter.
            return _canExecute == null || _canExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion
    }
}
