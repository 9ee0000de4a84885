namespace VetSkyInstaller.Dtos
{
    public class ServiceInstallResult
    {
        public ServiceInstallResult(string serviceName, int exitCode, string logPath)
        {
            ServiceName = serviceName;
            ExitCode = exitCode;
            LogPath = logPath;
        }

        public string ServiceName { get; }
        public int ExitCode { get; }
        public string LogPath { get; }

        /// <summary>
        /// The same rule by which the progress window marks a row "Erfolgreich": 0, 3010 (restart
        /// required) and 1638 (product already installed).
        /// </summary>
        public bool Success => ExitCode == 0 || ExitCode == 3010 || ExitCode == 1638;
    }
}
