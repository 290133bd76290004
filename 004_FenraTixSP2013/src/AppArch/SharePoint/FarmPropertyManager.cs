using System.Collections;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.AppArch.SharePoint
{
    /// <summary>
    /// Product settings kept in the farm's property bag. Added values wait until Save, which writes
    /// them to the bag and updates the farm.
    /// </summary>
    public class FarmPropertyManager : IProductPropertyManager
    {
        private readonly SPFarm farm;
        private readonly Hashtable added = new Hashtable();

        public FarmPropertyManager(SPFarm farm)
        {
            this.farm = farm;
        }

        public bool ContainsKey(string key)
        {
            return farm.Properties.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            added[key] = value;
        }

        public void Save()
        {
            foreach (DictionaryEntry entry in added)
            {
                farm.Properties[entry.Key] = entry.Value;
            }
            added.Clear();
            farm.Update();
        }

        public object GetValue(string key)
        {
            return farm.Properties[key];
        }
    }
}
