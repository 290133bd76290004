/*
 * Declares a keyed store of product values: test for a key, add or read a value, then Save.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.AppArch.SharePoint
{
    using Microsoft.SharePoint;

    public interface IProductPropertyManager
    {
        bool ContainsKey(string key);

        void Add(string key, object value);

        void Save();

        object GetValue(string key);
    }
}
