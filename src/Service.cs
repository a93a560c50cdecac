/*
 * Starts, stops and restarts Windows services by name, each time waiting up to TIMEOUT
 * milliseconds for the target state. Start, Stop and Restart first check that the service is
 * installed. When it is not, they only log a warning and return. WaitForStatus throws a timeout
 * exception if the state is not reached in time.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Utilities
{
    public class Service
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(Service));

        public static readonly int TIMEOUT = 30000;

        public static void Start(string serviceName)
        {
            if (!IsServiceInstalled(serviceName))
                return;


            ServiceController service = new ServiceController(serviceName);
            // A Running service is left as it is, as Stop leaves one that is not Running.
            if (service.Status == ServiceControllerStatus.Running)
                return;

            TimeSpan timeout = TimeSpan.FromMilliseconds(TIMEOUT);
            service.Start();
            service.WaitForStatus(ServiceControllerStatus.Running, timeout);
        }

        public static void Stop(string serviceName)
        {
            if (!IsServiceInstalled(serviceName))
                return;

            ServiceController service = new ServiceController(serviceName);
            // Only a Running service is stopped; one that is paused or already stopping is left
            // alone.
            if (service.Status == ServiceControllerStatus.Running)
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(TIMEOUT);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
        }

        public static void Restart(string serviceName)
        {
            if (!IsServiceInstalled(serviceName))
                return;

            ServiceController service = new ServiceController(serviceName);
            int startTime = Environment.TickCount;
            TimeSpan timeout = TimeSpan.FromMilliseconds(TIMEOUT);
            if (service.Status == ServiceControllerStatus.Running)
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }

            int endStopTime = Environment.TickCount;
            // The two waits share one budget. If stopping took 12,000 ms, the start wait gets
            // 30,000 − 12,000 = 18,000 ms.
            timeout = TimeSpan.FromMilliseconds(TIMEOUT - (endStopTime - startTime));
            // Start runs even when the service was not Running at first, so a stopped service is
            // simply started.
            service.Start();
            service.WaitForStatus(ServiceControllerStatus.Running,
                timeout);
        }

        public static bool IsServiceInstalled(string serviceName)
        {
            // Looks the name up among the installed services. The comparison is exact and
            // case-sensitive.
            ServiceController service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == serviceName);
            if (service == null)
            {
                LOG.Warn("Service `" + serviceName + "` not installed !! ");
                return false;
            }

            return true;
        }
        
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            if (!IsServiceInstalled(serviceName))
                return ServiceControllerStatus.Stopped;

            ServiceController service = new ServiceController(serviceName);
            return service.Status;
        }
    }
}
