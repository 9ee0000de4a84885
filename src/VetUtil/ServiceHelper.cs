/*
 * Tells whether a Windows service with the given name is installed, matching names
 * case-insensitively against the system's service list.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace VetUtil
{
    public static class ServiceHelper
    {
        public static bool ExistsService(string serviceName)
        {
            return ServiceController.GetServices()
                .Any(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
