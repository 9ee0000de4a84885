/*
 * Shows one status row per configured MSI service and, once the window has loaded, installs the
 * services one after another, retrying failures whose exit codes are not in the stop list. Each
 * row's status text is looked up by service name in a dictionary that BuildServiceRows fills, so
 * the rows must exist before any status update. When all services are done, the exit codes go to a
 * ResultWindow and this window closes. The connector executable starts only if every code is 0 or
 * RestartRequired.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VetSkyInstaller.Dtos;

namespace VetSkyInstaller
{
    public partial class InstallProgressWindow : Window
    {
        /// <summary>
        /// Counts retries after the first attempt. With the loop condition attempt &lt;=
        /// RetryCount, a service can run up to four times (attempts 0 through 3).
        /// </summary>
        private const int RetryCount = 3;
        private const int RestartRequired = 3010;
        private const int ProductAlreadyInstalled = 1638;
        private const int InsufficientPrivileges = 1603;
        private const int InstallationAdministrativelyDisabled = 1625;
        private const int InstallInProgress = 1618;

        private readonly InstallProgressConfig _config;
        private readonly Dictionary<string, TextBlock> _serviceLabels = new Dictionary<string, TextBlock>();

        public InstallProgressWindow(InstallProgressConfig config)
        {
            InitializeComponent();
            Title = config.WindowTitle;
            _config = config;
            BuildServiceRows(config.Services);
            // Installation starts only after the window is shown, so the status updates reach
            // visible rows, and the event does not wait for the async handler to finish.
            Loaded += async (s, e) => await StartInstallationAsync();
        }

        private void BuildServiceRows(IReadOnlyList<ServiceInstallConfig> services)
        {
            for (int i = 0; i < services.Count; i++)
            {
                // A one-pixel divider goes before every row except the first, so n services get
                // n-1 dividers.
                if (i > 0)
                    serviceList.Children.Add(new System.Windows.Shapes.Rectangle
                    {
                        Height = 1,
                        Fill = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0)),
                        Margin = new Thickness(16, 0, 16, 0)
                    });

                var statusText = new TextBlock
                {
                    Text = "Wartend",
                    FontSize = 12,
                    Foreground = new SolidColorBrush(Color.FromRgb(0xAA, 0xAA, 0xAA)),
                    VerticalAlignment = VerticalAlignment.Center
                };

                var row = new Grid { Margin = new Thickness(16, 14, 16, 14) };
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var nameText = new TextBlock
                {
                    Text = services[i].ServiceName,
                    FontSize = 13,
                    Foreground = new SolidColorBrush(Color.FromRgb(0x33, 0x33, 0x33)),
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetColumn(nameText, 0);
                Grid.SetColumn(statusText, 1);

                row.Children.Add(nameText);
                row.Children.Add(statusText);
                serviceList.Children.Add(row);

                // The dictionary is keyed by service name, so two services with the same name
                // share one entry and only the later row receives status updates.
                _serviceLabels[services[i].ServiceName] = statusText;
            }
        }

        private async Task StartInstallationAsync()
        {
            var services = _config.Services;
            // Indexed like _config.Services, each slot keeps the last exit code returned for that
            // service.
            var exitCodes = new int[services.Count];

            for (int i = 0; i < services.Count; i++)
            {
                int attempt = 0;
                do
                {
                    var statusLabel = attempt == 0
                        ? "Installiere..."
                        : $"Wiederholung {attempt} von {RetryCount}...";
                    SetServiceStatus(services[i].ServiceName, statusLabel, Color.FromRgb(0x35, 0x4B, 0xAD));

                    exitCodes[i] = await InstallManager.InstallServiceAsync(
                        services[i].MsiPath, services[i].LogPath);

                    // Wait before retry — extra time if another installation is in progress (1618)
                    if (exitCodes[i] != 0 && exitCodes[i] != RestartRequired
                        && exitCodes[i] != ProductAlreadyInstalled
                        && exitCodes[i] != InsufficientPrivileges
                        && exitCodes[i] != InstallationAdministrativelyDisabled
                        && attempt <= RetryCount)
                    {
                        // The wait uses the same stop condition as the loop, so success and the
                        // listed non-retryable codes never wait. InstallInProgress waits 5000 ms
                        // and any other failure waits 2000 ms.
                        await Task.Delay(exitCodes[i] == InstallInProgress ? 5000 : 2000);
                    }
                    attempt++;
                }
                // Example: a service returning 1618 every time runs at attempts 0 to 3, waits 5 s
                // after each run, and leaves the loop with attempt 4 and exit code 1618.
                while (exitCodes[i] != 0 && exitCodes[i] != RestartRequired
                    && exitCodes[i] != ProductAlreadyInstalled
                    && exitCodes[i] != InsufficientPrivileges
                    && exitCodes[i] != InstallationAdministrativelyDisabled
                    && attempt <= RetryCount);

                // ProductAlreadyInstalled counts as success here, but it does not pass the
                // connector launch check further down.
                var success = exitCodes[i] == 0 || exitCodes[i] == RestartRequired || exitCodes[i] == ProductAlreadyInstalled;
                SetServiceStatus(services[i].ServiceName,
                    success ? "Erfolgreich" : $"Fehlgeschlagen (nach {RetryCount} Versuchen)",
                    success ? Color.FromRgb(0x2E, 0x7D, 0x32) : Color.FromRgb(0xC6, 0x28, 0x28));
            }

            // Build results and open ResultWindow
            var results = new ServiceInstallResult[services.Count];
            for (int i = 0; i < services.Count; i++)
                results[i] = new ServiceInstallResult(services[i].ServiceName, exitCodes[i], services[i].LogPath);

            // The result window is shown before this one closes, and the rest of the method keeps
            // running after Close.
            new ResultWindow(Title, results).Show();
            Close();

            // Example: codes {0, 3010} start the connector after 3 s, while {0, 1638} do not.
            if (Array.TrueForAll(exitCodes, code => code == 0 || code == RestartRequired))
            {
                await Task.Delay(3000);
                Process.Start(_config.ConnectorExePath);
            }
        }

        public void SetServiceStatus(string serviceName, string text, Color color)
        {
            // Dispatcher.Invoke runs the update on the window's UI thread and blocks the caller
            // until it finishes, so the method can be called from any thread. Names that have no
            // row are ignored.
            Dispatcher.Invoke(() =>
            {
                if (_serviceLabels.TryGetValue(serviceName, out var label))
                {
                    label.Text = text;
                    label.Foreground = new SolidColorBrush(color);
                }
            });
        }
    }
}
