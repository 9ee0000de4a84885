/*
 * Registers or deletes a root-folder Task Scheduler task that runs sc.exe start for the configured
 * service at each boot, as SYSTEM with highest privileges. Both calls find the task by the name
 * given to the constructor, so RemoveTask only deletes a task that AddTask registered under that
 * same name.
 */
using Microsoft.Win32.TaskScheduler;

namespace VetUtil
{
    /// <summary>
    /// A scheduled task that starts a Windows service at system boot, run as SYSTEM.
    /// </summary>
    public class ServiceScheduler
    {
        private readonly string _taskName;
        private readonly string _serviceName;
        private readonly string _appDir;

        public ServiceScheduler(string taskName, string serviceName, string appDir)
        {
            _taskName = taskName;
            _serviceName = serviceName;
            _appDir = appDir;
        }

        public void AddTask()
        {
            using (var taskService = new TaskService())
            {
                var definition = taskService.NewTask();
                definition.Triggers.Add(new BootTrigger());
                // Quoting the service name lets names with spaces reach sc.exe as one argument;
                // the app directory only sets the working directory.
                definition.Actions.Add(new ExecAction("sc.exe", $"start \"{_serviceName}\"", _appDir));
                definition.Principal.UserId = "SYSTEM";
                definition.Principal.LogonType = TaskLogonType.ServiceAccount;
                definition.Principal.RunLevel = TaskRunLevel.Highest;
                taskService.RootFolder.RegisterTaskDefinition(_taskName, definition);
            }
        }

        public void RemoveTask()
        {
            using (var taskService = new TaskService())
            {
                // Passing false means no exception is raised when no task with that name exists.
                taskService.RootFolder.DeleteTask(_taskName, false);
            }
        }
    }
}
