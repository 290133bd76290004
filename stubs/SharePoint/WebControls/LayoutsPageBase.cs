// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.WebControls.LayoutsPageBase, CssRegistration, ScriptLink): the base of application pages and two page controls.
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
        /// <summary>The object the page works on, e.g. a list.</summary>
        public object PageTarget { get; set; }
    }

    public class CssRegistration : Control
    {
    }

    public class ScriptLink : Control
    {
    }
}
