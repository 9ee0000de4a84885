/*
 * Runs an MSI package silently through msiexec and returns its exit code as an awaitable task,
 * which completes from the process's Exited event. Two private helpers register a boot task
 * through ServiceScheduler, and the checked variant does so only when ServiceHelper.ExistsService
 * returns true for the named service.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Security.Principal;
using VetUtil;
using System.Collections.Concurrent;

namespace VetSkyInstaller
{
    public class InstallManager
    {
        public static async Task<int> InstallServiceAsync(string msiPath, string logPath)
        {
            var tcs = new TaskCompletionSource<int>();
            var process = new Process();
            // Double quotes are stripped from both paths so they cannot end the quoted arguments
            // early, and a null path becomes an empty quoted string.
            process.StartInfo = new ProcessStartInfo(
                "msiexec",
                $"/quiet /norestart /i \"{msiPath?.Replace("\"", string.Empty)}\" /log \"{logPath?.Replace("\"", string.Empty)}\" ALLUSERS=1"
            );
            // Without this the Exited handler never runs and the returned task never completes.
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) =>
            {
                tcs.TrySetResult(process.ExitCode);
                process.Dispose();
            };
            process.Start();
            return await tcs.Task;
        }

        private static void AddWinBootTask(string taskName, string serviceName, string appDir)
        {
            var task = new ServiceScheduler(taskName, serviceName, appDir);
            task.RemoveTask();
            task.AddTask();
        }

        private static void AddWinBootTaskWithCheck(string taskName, string serviceName, string appDir)
        {
            if (ServiceHelper.ExistsService(serviceName))
            {
                AddWinBootTask(taskName, serviceName, appDir);
            }
        }
    }
}
