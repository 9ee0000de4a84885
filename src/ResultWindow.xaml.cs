/*
 * Summarises a finished installation with a coloured banner for all, none or some services
 * succeeding, an optional help banner chosen from the exit codes, and one card per service. The
 * constructor sets the title and builds everything in ShowResults, which uses BuildHelpInlines for
 * the help text and CreateServiceResultCard for each card. Success per service comes from
 * ServiceInstallResult.Success. The exit code only chooses the help message and is printed on
 * failed cards. Support contact details are read from the application settings.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using VetSkyInstaller.Dtos;

namespace VetSkyInstaller
{
    public partial class ResultWindow : Window
    {
        /// <summary>
        /// These carry the same values as in InstallProgressWindow, and here they only pick which
        /// help sentence is shown.
        /// </summary>
        private const int RestartRequired = 3010;
        private const int InsufficientPrivileges = 1603;
        private const int InstallationAdministrativelyDisabled = 1625;

        public ResultWindow(string windowTitle, ServiceInstallResult[] results)
        {
            InitializeComponent();
            Title = windowTitle;
            ShowResults(results);
        }

        private void ShowResults(ServiceInstallResult[] results)
        {
            var successCount = 0;
            foreach (var r in results)
                if (r.Success) successCount++;

            // With an empty array, successCount and Length are both zero, so the all-success
            // banner is shown rather than the failure one.
            var allSuccess = successCount == results.Length;
            var noneSuccess = successCount == 0;

            // Example: 2 of 3 successful results fall through to the last branch, and the summary
            // starts with "2 von 3 Diensten".
            if (allSuccess)
            {
                resultTitle.Text      = "Installation erfolgreich";
                resultTitle.Foreground = new SolidColorBrush(Color.FromRgb(0x2E, 0x7D, 0x32));
                resultBanner.Background = new SolidColorBrush(Color.FromRgb(0xE8, 0xF5, 0xE9));
                resultBanner.BorderBrush = new SolidColorBrush(Color.FromRgb(0xA5, 0xD6, 0xA7));
                resultSummary.Text    = "Alle Dienste wurden erfolgreich installiert. EvvizoSky Connector startet in Kürze.";
                resultSummary.Foreground = new SolidColorBrush(Color.FromRgb(0x1B, 0x5E, 0x20));
            }
            else if (noneSuccess)
            {
                resultTitle.Text      = "Installation fehlgeschlagen";
                resultTitle.Foreground = new SolidColorBrush(Color.FromRgb(0xC6, 0x28, 0x28));
                resultBanner.Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xEB, 0xEE));
                resultBanner.BorderBrush = new SolidColorBrush(Color.FromRgb(0xEF, 0x9A, 0x9A));
                resultSummary.Text    = "Die Installation konnte nicht abgeschlossen werden. Bitte prüfen Sie die Protokolldateien und versuchen Sie es erneut.";
                resultSummary.Foreground = new SolidColorBrush(Color.FromRgb(0xB7, 0x1C, 0x1C));
            }
            else
            {
                resultTitle.Text      = "Installation teilweise fehlgeschlagen";
                resultTitle.Foreground = new SolidColorBrush(Color.FromRgb(0xE6, 0x51, 0x00));
                resultBanner.Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xF3, 0xE0));
                resultBanner.BorderBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0xCC, 0x80));
                resultSummary.Text    = string.Format("{0} von {1} Diensten wurden erfolgreich installiert. Bitte prüfen Sie die fehlgeschlagenen Dienste.", successCount, results.Length);
                resultSummary.Foreground = new SolidColorBrush(Color.FromRgb(0xBF, 0x36, 0x00));
            }

            // Help banner — only shown when there are failures
            var helpInlines = BuildHelpInlines(results);
            // An empty array means there is no help to give, so the help banner is left as it is.
            if (helpInlines.Length > 0)
            {
                resultHelpText.Inlines.AddRange(helpInlines);
                resultHelpBanner.Visibility = Visibility.Visible;
            }

            // Cards follow the order of the results array, which InstallProgressWindow builds in
            // the order the services were installed.
            foreach (var result in results)
                resultServiceList.Children.Add(CreateServiceResultCard(result));
        }

        private static Inline[] BuildHelpInlines(ServiceInstallResult[] results)
        {
            // The specific message has a fixed priority: InsufficientPrivileges, then
            // InstallationAdministrativelyDisabled, then RestartRequired. Only the first of these
            // found among all services decides the message.
            var exitCodes = results.Select(r => r.ExitCode).ToList();

            // A missing key yields null, and concatenating null adds nothing, so the support line
            // still renders with a blank name or number.
            var contactName = ConfigurationManager.AppSettings["SUPPORT_CONTACT_NAME"];
            var contactPhone = ConfigurationManager.AppSettings["SUPPORT_CONTACT_PHONE"];

            string specificMessage = null;
            if (exitCodes.Contains(InsufficientPrivileges)) specificMessage = "Starten Sie den Installer erneut und wählen Sie 'Als Administrator ausführen'.";
            else if (exitCodes.Contains(InstallationAdministrativelyDisabled)) specificMessage = "Wenden Sie sich an Ihren IT-Administrator, um die Installation freizugeben.";
            else if (exitCodes.Contains(RestartRequired)) specificMessage = "Starten Sie den Computer neu und öffnen Sie EvvizoSky Connector danach erneut.";

            var supportLine = "Sollte das Problem weiterhin bestehen, wenden Sie sich bitte an "
                              + contactName + " unter der Nummer "
                              + contactPhone + ".";

            // This branch does not check Success, so any result carrying one of the three codes
            // gives two numbered lines, the second being the support line.
            if (specificMessage != null)
            {
                return new Inline[]
                {
                    new Run("1. " + specificMessage),
                    new LineBreak(),
                    new Run("2. " + supportLine)
                };
            }
            // Failures whose codes match none of the three codes get only the plain support line.
            if (results.Any(r => !r.Success))
            {
                return new Inline[]
                {
                    new Run(supportLine)
                };
            }
            // An empty result means every service succeeded and none carried one of the three
            // codes.
            return Array.Empty<Inline>();
        }

        private UIElement CreateServiceResultCard(ServiceInstallResult result)
        {
            // Green marks success and red marks failure, and the same colour fills the round icon
            // and the status text.
            var statusColor = result.Success ? Color.FromRgb(0x2E, 0x7D, 0x32) : Color.FromRgb(0xC6, 0x28, 0x28);

            var card = new Border
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(0xE0, 0xE0, 0xE0)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(14, 10, 14, 10),
                Margin = new Thickness(0, 0, 0, 8)
            };
            card.Background = result.Success
                ? new SolidColorBrush(Color.FromRgb(0xF6, 0xFF, 0xF6))
                : new SolidColorBrush(Color.FromRgb(0xFF, 0xF6, 0xF6));

            var grid = new Grid();
            // The grid has three columns: a fixed 30-unit icon column, a star column for the name
            // and details that takes the remaining width, and an auto column sized to the status
            // word.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // A 22×22 border with corner radius 11, half its size, renders as a circle that holds
            // a check or a cross.
            var icon = new Border
            {
                Width = 22, Height = 22,
                CornerRadius = new CornerRadius(11),
                Background = new SolidColorBrush(statusColor),
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, 1, 0, 0),
                Child = new TextBlock
                {
                    Text = result.Success ? "✓" : "✗",
                    Foreground = Brushes.White,
                    FontSize = 12,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            Grid.SetColumn(icon, 0);
            grid.Children.Add(icon);

            var details = new StackPanel { VerticalAlignment = VerticalAlignment.Top };
            details.Children.Add(new TextBlock
            {
                Text = result.ServiceName,
                FontWeight = FontWeights.SemiBold,
                FontSize = 13,
                Foreground = Brushes.Black
            });

            // Failed cards add the exit code and the log path, and the path wraps so a long one
            // stays inside the details column.
            if (!result.Success)
            {
                details.Children.Add(new TextBlock
                {
                    Text = $"Exit Code: {result.ExitCode}",
                    FontSize = 11,
                    Foreground = new SolidColorBrush(Color.FromRgb(0x75, 0x75, 0x75)),
                    Margin = new Thickness(0, 3, 0, 0)
                });

                details.Children.Add(new TextBlock
                {
                    Text = "Log: " + result.LogPath,
                    FontSize = 10,
                    Foreground = new SolidColorBrush(Color.FromRgb(0x9E, 0x9E, 0x9E)),
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 2, 0, 0)
                });
            }
            Grid.SetColumn(details, 1);
            grid.Children.Add(details);

            var statusText = new TextBlock
            {
                Text = result.Success ? "Erfolgreich" : "Fehlgeschlagen",
                Foreground = new SolidColorBrush(statusColor),
                VerticalAlignment = VerticalAlignment.Top,
                FontSize = 12,
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(10, 2, 0, 0)
            };
            Grid.SetColumn(statusText, 2);
            grid.Children.Add(statusText);

            card.Child = grid;
            return card;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
