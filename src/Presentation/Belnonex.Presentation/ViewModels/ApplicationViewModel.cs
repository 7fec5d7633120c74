/*
 * Reads the display details of whichever assembly calls Create: its title and description from
 * assembly attributes, its version, and the app.png icon from the Images folder. Separately,
 * BeginAction and EndAction add to and remove from one list of actions under way, shared by the
 * whole process.
 */
using Belnonex.Common;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belnonex.Presentation.ViewModels
{
    public class ApplicationViewModel
    {
        #region ########## ATTRIBUTES ##########

        private static readonly List<ActionType> _actionsUnderWay = new List<ActionType>();

        #endregion

        #region ########## PROPERTIES ##########

        public string ApplicationName { get; private set; }

        public string ApplicationDescription { get; private set; }

        public string ApplicationVersion { get; private set; }

        public ImageSource AppIcon { get; private set; }

        #endregion

        #region ########## METHODS ##########

        /// <summary>
        /// NoInlining keeps Create a real call frame, so GetCallingAssembly names the assembly that
        /// called Create and not that caller's own caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ApplicationViewModel Create()
        {
            Assembly assembly = Assembly.GetCallingAssembly();

            return new ApplicationViewModel()
            {
                ApplicationName = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title,
                ApplicationDescription = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description,
                ApplicationVersion = assembly.GetName().Version.ToString(),
                AppIcon = new BitmapImage(new Uri(FileUtilities.GetImageUriPath("app.png")))
            };
        }

        public static void BeginAction(ActionType actionType)
        {
            _actionsUnderWay.Add(actionType);
        }

        public static void EndAction(ActionType actionType)
        {
            // The list allows duplicates and Remove drops only the first match, so two BeginAction
            // calls need two EndAction calls.
            _actionsUnderWay.Remove(actionType);
        }

        #endregion
    }
}
