using System.Collections.Generic;
using Microsoft.SharePoint;

namespace FenraTix.SP2013.Lists.Views
{
    /// <summary>
    /// The projected fields of a view, as ViewHelper.GetProjectedFields reads them.
    /// </summary>
    public class ViewsProjectedFieldInfo
    {
        public ViewsProjectedFieldInfo()
        {
            Fields = new List<SPField>();
            FieldNames = new Dictionary<string, bool>();
        }

        /// <summary>
        /// A placeholder field for each projected field
        /// </summary>
        public List<SPField> Fields { get; set; }

        /// <summary>
        /// The projected field names, each with the value true
        /// </summary>
        public Dictionary<string, bool> FieldNames { get; set; }
    }
}
