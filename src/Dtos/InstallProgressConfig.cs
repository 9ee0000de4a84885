/*
 * Settings handed to the progress window: its title, the ordered service packages and the
 * connector executable path.
 */
using System.Collections.Generic;

namespace VetSkyInstaller.Dtos
{
    public class InstallProgressConfig
    {
        public string WindowTitle { get; set; }
        public IReadOnlyList<ServiceInstallConfig> Services { get; set; }
        public string ConnectorExePath { get; set; }
    }
}
