// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPPersistedObject): an object the farm keeps by its id.
using System;

namespace Microsoft.SharePoint.Administration
{
    [Serializable]
    public class SPPersistedObject : SPAutoSerializingObject
    {
        protected SPPersistedObject()
        {
        }

        protected SPPersistedObject(string name, SPPersistedObject parent)
            : this(name, parent, Guid.NewGuid())
        {
        }

        protected SPPersistedObject(string name, SPPersistedObject parent, Guid id)
        {
            Name = name;
            Parent = parent;
            Id = id;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public SPPersistedObject Parent { get; private set; }

        /// <summary>The farm this object belongs to: the first farm up its parent chain.</summary>
        public SPFarm Farm
        {
            get
            {
                SPPersistedObject o = this;
                while (o != null && !(o is SPFarm))
                    o = o.Parent;
                return (SPFarm)o;
            }
        }

        /// <summary>Stores the object in its farm, where GetObject finds it again by id.</summary>
        public virtual void Update()
        {
            Farm.Store(this);
        }

        /// <summary>Takes the object out of its farm.</summary>
        public virtual void Delete()
        {
            Farm.Remove(Id);
        }
    }
}
