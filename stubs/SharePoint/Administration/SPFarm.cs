// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPFarm): the in-memory farm with its servers, solutions, property bag and persisted objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.SharePoint.Administration
{
    public class SPFarm : SPPersistedObject
    {
        private readonly Dictionary<Guid, SPPersistedObject> objects = new Dictionary<Guid, SPPersistedObject>();

        public SPFarm()
            : base("Farm", null, Guid.NewGuid())
        {
            Properties = new Hashtable();
            Servers = new List<SPServer>();
            Solutions = new List<SPSolution>();
        }

        /// <summary>The farm of this process; the host sets it.</summary>
        public static SPFarm Local { get; set; }

        public Hashtable Properties { get; private set; }

        public List<SPServer> Servers { get; private set; }

        public List<SPSolution> Solutions { get; private set; }

        /// <summary>Raised when the farm itself is updated, so that a host can keep its property bag.</summary>
        public event EventHandler Updated;

        public override void Update()
        {
            if (Updated != null)
                Updated(this, EventArgs.Empty);
        }

        public SPPersistedObject GetObject(Guid id)
        {
            SPPersistedObject o;
            return objects.TryGetValue(id, out o) ? o : null;
        }

        internal void Store(SPPersistedObject o)
        {
            objects[o.Id] = o;
        }

        internal void Remove(Guid id)
        {
            objects.Remove(id);
        }
    }
}
