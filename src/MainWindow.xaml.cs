/*
 * Reads the window title and service list from app settings, then turns each SERVICES entry into
 * an MSI path beside the executable and a log path in the temp folder. These, with the connector
 * path, go to a progress window that replaces this one.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows;
using VetSkyInstaller.Dtos;

namespace VetSkyInstaller
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Title = ConfigurationManager.AppSettings["WINDOW_TITLE"];
        }

        private void BtnInstall_Click(object sender, RoutedEventArgs e)
        {
            // SERVICES holds "Name=file.msi" entries separated by ';', installed in that order.
            var services = new List<ServiceInstallConfig>();
            // Empty segments, such as those left by a trailing ';', are dropped before parsing.
            foreach (var entry in ConfigurationManager.AppSettings["SERVICES"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // With a limit of two parts, any further '=' stays in the file name; an entry
                // without '=' yields one part, so parts[1] throws.
                var parts = entry.Split(new[] { '=' }, 2);
                var msiFile = parts[1];
                // For "Lic=Lic Service.msi", the name is "Lic", the MSI is "Lic Service.msi" in
                // the app base directory, and the log is "Lic Service.log" in the temp folder.
                services.Add(new ServiceInstallConfig
                {
                    ServiceName = parts[0],
                    MsiPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, msiFile),
                    LogPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(msiFile) + ".log")
                });
            }

            var config = new InstallProgressConfig
            {
                WindowTitle = Title,
                Services = services,
                ConnectorExePath = ConfigurationManager.AppSettings["CONNECTOR_EXE_PATH"]
            };

            // Show the progress window before closing this one, so WPF does not shut the app down
            // in between.
            new InstallProgressWindow(config).Show();
            Close();
        }
    }
}
