// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Utilities.SPUtility): only the members the parts call.
using System;
using System.Globalization;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUtility
    {
        /// <summary>Writes a date as ISO 8601 text, as SharePoint's CAML expects it (yyyy-MM-ddTHH:mm:ssZ).</summary>
        public static string CreateISO8601DateTimeFromSystemDateTime(DateTime dtValue)
        {
            return dtValue.ToString("yyyy-MM-dd\\THH:mm:ss\\Z", CultureInfo.InvariantCulture);
        }
    }
}
