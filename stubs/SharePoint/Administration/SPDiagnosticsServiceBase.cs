// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPDiagnosticsServiceBase, SPDiagnosticsCategory, TraceSeverity, EventSeverity): a diagnostics service kept in the farm; its traces and events go to the console, one line each.
using System;

namespace Microsoft.SharePoint.Administration
{
    public enum TraceSeverity
    {
        Unexpected,
        High,
        Medium,
        Verbose
    }

    public enum EventSeverity
    {
        ErrorCritical,
        Error
    }

    public class SPDiagnosticsCategory
    {
        public SPDiagnosticsCategory(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [Serializable]
    public abstract class SPDiagnosticsServiceBase : SPPersistedObject
    {
        protected SPDiagnosticsServiceBase()
        {
        }

        protected SPDiagnosticsServiceBase(string name, SPFarm farm, Guid id)
            : base(name, farm, id)
        {
        }

        /// <summary>Writes "Trace|service|category|severity|output" to the console.</summary>
        public void WriteTrace(uint id, SPDiagnosticsCategory category, TraceSeverity severity, string output)
        {
            Console.WriteLine("Trace|{0}|{1}|{2}|{3}", Name, category.Name, severity, output);
        }

        /// <summary>Writes "Event|service|category|severity|output" to the console.</summary>
        public void WriteEvent(ushort id, SPDiagnosticsCategory category, EventSeverity severity, string output)
        {
            Console.WriteLine("Event|{0}|{1}|{2}|{3}", Name, category.Name, severity, output);
        }
    }
}
