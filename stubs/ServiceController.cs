// Stand-in for the Windows service manager (System.ServiceProcess), which Mono does not
// implement: only what Util.StopSpooler and Util.StartSpooler call. It keeps each service's state
// for the process: a service starts Running, Stop makes it Stopped and Start makes it Running.
using System.Collections.Generic;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
    }

    public class ServiceController
    {
        private static readonly Dictionary<string, ServiceControllerStatus> States = new Dictionary<string, ServiceControllerStatus>();

        private readonly string serviceName;

        public ServiceController(string name)
        {
            serviceName = name;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                lock (States)
                {
                    ServiceControllerStatus status;
                    return States.TryGetValue(serviceName, out status) ? status : ServiceControllerStatus.Running;
                }
            }
        }

        public void Start()
        {
            SetStatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            SetStatus(ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus)
            {
                Thread.Sleep(250);
            }
        }

        private void SetStatus(ServiceControllerStatus status)
        {
            lock (States)
            {
                States[serviceName] = status;
            }
        }
    }
}
