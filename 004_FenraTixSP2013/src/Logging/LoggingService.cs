using System;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Logging
{
    /// <summary>
    /// The farm's diagnostics service for the framework's traces and events. The logging installer
    /// feature registers it on the farm and removes it; while it is not registered, writes are
    /// dropped.
    /// </summary>
    [Serializable]
    public class LoggingService : SPDiagnosticsServiceBase
    {
        private static readonly Guid ServiceId = new Guid("d7386cc5-8e55-4203-862f-8f289c89350c");

        public LoggingService() { }

        private LoggingService(SPFarm farm)
            : base("FenraTix Logging Service", farm, ServiceId) { }

        /// <summary>
        /// The service registered on the local farm, or null.
        /// </summary>
        private static LoggingService Local
        {
            get { return SPFarm.Local.GetObject(ServiceId) as LoggingService; }
        }

        public static void RegisterService(SPFarm farm)
        {
            if (farm.GetObject(ServiceId) == null)
            {
                new LoggingService(farm).Update();
            }
        }

        public static void UnregisterService(SPFarm farm)
        {
            SPPersistedObject service = farm.GetObject(ServiceId);
            if (service != null)
            {
                service.Delete();
            }
        }

        public static void WriteTrace(string category, TraceSeverity severity, Exception ex)
        {
            WriteTrace(category, severity, ex.ToString());
        }

        public static void WriteTrace(string category, TraceSeverity severity, string message)
        {
            LoggingService service = Local;
            if (service != null)
            {
                service.WriteTrace(0, new SPDiagnosticsCategory(category), severity, message);
            }
        }

        public static void WriteEvent(string category, EventSeverity severity, Exception ex)
        {
            WriteEvent(category, severity, ex.ToString());
        }

        public static void WriteEvent(string category, EventSeverity severity, string message)
        {
            LoggingService service = Local;
            if (service != null)
            {
                service.WriteEvent(0, new SPDiagnosticsCategory(category), severity, message);
            }
        }
    }
}
