// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPWebApplication): the web application a site collection belongs to.
using System.Collections.Generic;

namespace Microsoft.SharePoint.Administration
{
    public class SPWebApplication
    {
        public SPWebApplication()
        {
            MaxItemsPerThrottledOperation = 5000;
            DocumentConverters = new List<string>();
        }

        /// <summary>The list view threshold: how many items one query may read.</summary>
        public uint MaxItemsPerThrottledOperation { get; set; }

        /// <summary>Whether document conversions run in this web application.</summary>
        public bool DocumentConversionsEnabled { get; set; }

        /// <summary>The names of the document converters installed.</summary>
        public List<string> DocumentConverters { get; private set; }
    }
}
