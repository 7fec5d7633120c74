/*
 * The ICommand base that WPF menus and buttons bind to, with a name, description and image URI
 * that only derived classes set.
 */
using System;
using System.Windows.Input;

namespace Belnonex.Common
{
    public abstract class CommandBase : ICommand
    {
        #region ########## PROPERTIES ##########

        public string Name { get; protected set; }

        public string Description { get; protected set; }

        public string ImageUri { get; protected set; }

        #endregion

        #region ########## METHODS ##########

        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        #endregion
    }
}
