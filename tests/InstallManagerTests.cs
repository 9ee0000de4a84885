/*
 * Runs InstallManager.InstallServiceAsync against files in a fresh temp directory. A package path
 * with spaces installs with exit code 0 and writes its log. A double quote inside the package path
 * is removed, so the file without it is found. A missing package yields a nonzero code.
 */
using System.IO;
using System.Threading.Tasks;
using VetSkyInstaller;
using Xunit;

namespace Installer.Tests
{
    // msiexec is the stand-in under stubs/, put first on PATH by the README's test command.
    public class InstallManagerTests
    {
        private static string NewTempDir()
        {
            // The space in the folder name puts a space into every path the tests pass, and the
            // random part keeps separate runs apart.
            var dir = Path.Combine(Path.GetTempPath(), "installer tests " + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public async Task InstallsPackageAndWritesLog_WhenPathsHoldSpaces()
        {
            var dir = NewTempDir();
            var msiPath = Path.Combine(dir, "Lic Service.msi");
            var logPath = Path.Combine(dir, "Lic Service.log");
            File.WriteAllText(msiPath, "");

            Assert.Equal(0, await InstallManager.InstallServiceAsync(msiPath, logPath));
            Assert.True(File.Exists(logPath));
        }

        [Fact]
        public async Task StripsQuotesFromPackagePath()
        {
            var dir = NewTempDir();
            File.WriteAllText(Path.Combine(dir, "LicService.msi"), "");

            // Only LicService.msi exists on disk, so exit code 0 shows the quote was stripped from
            // the path before installing.
            var code = await InstallManager.InstallServiceAsync(
                Path.Combine(dir, "Lic\"Service.msi"), Path.Combine(dir, "install.log"));

            Assert.Equal(0, code);
        }

        [Fact]
        public async Task ReturnsFailureCode_WhenPackageIsMissing()
        {
            var dir = NewTempDir();

            var code = await InstallManager.InstallServiceAsync(
                Path.Combine(dir, "missing.msi"), Path.Combine(dir, "install.log"));

            Assert.NotEqual(0, code);
        }
    }
}
