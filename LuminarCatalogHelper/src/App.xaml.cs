/*
 * Starts the WPF application: a bootstrapper loads the listed assemblies and shows the Shell
 * window, which is then sized, positioned and given views. Unhandled UI-thread exceptions are
 * shown in an error box.
 */
using Navigation;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace LuminarCatalogHelper
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // File names handed to the bootstrapper; "Modul*.dll" uses a wildcard to match several
            // assemblies.
            var includedModules = new List<string>
            {
                "Base.dll",
                "Navigation.dll",
                "Modul*.dll",
                "LuminarCatalogHelper.exe",
            };

            var bootstrapper = new Bootstrapper(typeof(Shell), "Shell", includedModules);

            bootstrapper.Run();
            bootstrapper.SetWindowSize(800d, 600d);
            // Each offset is half the window size (600/2 = 300, 800/2 = 400), so the window is
            // centred on the primary screen.
            bootstrapper.SetWindowPosition(SystemParameters.PrimaryScreenHeight / 2d - 300d, SystemParameters.PrimaryScreenWidth / 2d - 400d);

            DispatcherUnhandledException += App_DispatcherUnhandledException;

            // Both views are addressed by name strings and loaded only after the bootstrapper has
            // run.
            Navigation.Navigation.Navigate("MainRegion", "Modul.View.MainView");
            Navigation.Navigation.Navigate("MenueRegion", "Modul.View.MenueView");
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show(e.Exception.Message, "Error",
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }
}
