// The shell's part and no more: the Belnonex tool shell that loads IAddIn exports can't be had, so this
// example composes the Belnonex.Tools.*.dll files beside it with MEF and shows the add-in in one window.
using Belnonex.Mef.Interfaces;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;

namespace NewsReaderHost
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            // Only files matching Belnonex.Tools.*.dll in the application folder are composed.
            var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory, "Belnonex.Tools.*.dll"));
            // MEF throws unless exactly one IAddIn export is found.
            var addIn = container.GetExportedValue<IAddIn>();
            // The cast throws unless the add-in also implements IApplicationInfo.
            var info = (IApplicationInfo)addIn;

            var menu = new Menu();
            foreach (var command in addIn.Commands)
            {
                menu.Items.Add(new MenuItem() { Header = command.Name, Command = command });
            }
            DockPanel.SetDock(menu, Dock.Top);

            var panel = new DockPanel();
            panel.Children.Add(menu);
            // Added last so it fills the space left below the menu, as DockPanel's last child
            // fills by default.
            panel.Children.Add(addIn.CurrentView);

            application.Run(new Window() { Title = info.ApplicationName, Icon = info.AppIcon, Content = panel });
        }
    }
}
