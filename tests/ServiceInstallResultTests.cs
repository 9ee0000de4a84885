/*
 * Checks that Success counts exit codes 0, 3010 and 1638 as success, and 1603 and 1618 as failure.
 */
using VetSkyInstaller.Dtos;
using Xunit;

namespace Installer.Tests
{
    public class ServiceInstallResultTests
    {
        [Theory]
        [InlineData(0, true)]
        [InlineData(3010, true)]
        [InlineData(1638, true)]
        [InlineData(1603, false)]
        [InlineData(1618, false)]
        public void Success_FollowsWindowsInstallerExitCode(int exitCode, bool success)
        {
            Assert.Equal(success, new ServiceInstallResult("Dienst", exitCode, "install.log").Success);
        }
    }
}
