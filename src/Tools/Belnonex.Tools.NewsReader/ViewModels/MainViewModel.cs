/*
 * Acts as the exported IAddIn that the host discovers through MEF. The constructor builds a
 * GroupNewsView bound to a new GroupNewsViewModel and exposes it as CurrentView. It then copies
 * the name, version, description and icon from ApplicationViewModel. The two Commands each open
 * the shared list editor in a modal ContentForm on one exclude-list file path taken from Settings.
 * After the dialog closes, they ask GroupNewsVM to reload that filter.
 */
using Belnonex.Common;
using Belnonex.Presentation.ViewModels;
using Belnonex.Tools.NewsReader.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;

using Belnonex.Mef.Interfaces;

namespace Belnonex.Tools.NewsReader.ViewModels
{
    [Export(typeof(IAddIn))]
    public class MainViewModel : IAddIn, IApplicationInfo
    {
        #region ########## PROPERTIES ##########

        public UIElement CurrentView { get; private set; }

        public string ApplicationName { get; private set; }

        public string ApplicationDescription { get; private set; }

        public string ApplicationVersion { get; private set; }

        public string ApplicationCopyright { get; private set; }

        public ImageSource AppIcon { get; private set; }

        public IList<Command> Commands { get; private set; }

        public Command AddressFilterCommand { get; set; }

        public Command PhoneFilterCommand { get; set; }

        public DateTime SelectedDate { get; set; }

        public GroupNewsViewModel GroupNewsVM { get; set; }

        public ApplicationViewModel ApplicationVM { get; set; }

        #endregion

        #region ########## METHODS ##########

        public MainViewModel()
        {
            var groupNewsView = new GroupNewsView();
            GroupNewsVM = new GroupNewsViewModel();

            groupNewsView.DataContext = GroupNewsVM;

            CurrentView = groupNewsView;

            // Must be assigned before ConfigureSettings runs, because that method reads its
            // properties.
            ApplicationVM = ApplicationViewModel.Create();

            ConfigureCommands();
            ConfigureSettings();
        }

        private void ConfigureCommands()
        {
            AddressFilterCommand = new Command("Address Filters...", ExecuteEditAddressFilters);
            PhoneFilterCommand = new Command("Phone Filters...", ExecuteEditPhoneFilters);
            Commands = new List<Command>() { AddressFilterCommand, PhoneFilterCommand };
        }

        private void ConfigureSettings()
        {
            ApplicationName = ApplicationVM.ApplicationName;
            ApplicationVersion = ApplicationVM.ApplicationVersion;
            ApplicationDescription = ApplicationVM.ApplicationDescription;
            AppIcon = ApplicationVM.AppIcon;
        }

        private void ExecuteEditAddressFilters(object parameter)
        {
            ListEditorView layout = new ListEditorView();
            ListEditorViewModel model = new ListEditorViewModel(Properties.Settings.Default.ExcludedAddressFilePath);
            layout.DataContext = model;

            // Blocks until the dialog closes. Filters are reloaded whatever the result is, since
            // the editor already saved each add to the file.
            ShowDialog("Address Filter", layout);
            GroupNewsVM.RefreshAddressFilters();
        }

        private void ExecuteEditPhoneFilters(object parameter)
        {
            ListEditorView layout = new ListEditorView();
            ListEditorViewModel model = new ListEditorViewModel(Properties.Settings.Default.ExcludedPhonesFilePath);
            layout.DataContext = model;

            ShowDialog("Phone Filter", layout);
            GroupNewsVM.RefreshPhoneFilters();
        }

        /// <summary>
        /// Content that is not a FrameworkElement returns false without showing anything.
        /// Otherwise, the form is owned by the main window, and a null DialogResult is reported as
        /// false.
        /// </summary>
        private bool ShowDialog(string title, object content)
        {
            FrameworkElement element = content as FrameworkElement;

            if (element == null)
                return false;

            var form = new Presentation.Controls.ContentForm(title, element);
            form.Owner = Application.Current.MainWindow;
            form.ShowDialog();

            return form.DialogResult.GetValueOrDefault();
        }

        #endregion
    }
}
