/*
 * One service to install: its name, MSI path and log path.
 */
namespace VetSkyInstaller.Dtos
{
    public class ServiceInstallConfig
    {
        public string ServiceName { get; set; }
        public string MsiPath { get; set; }
        public string LogPath { get; set; }
    }
}
