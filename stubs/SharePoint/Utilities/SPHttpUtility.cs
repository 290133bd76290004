// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Utilities.SPHttpUtility): only the members the parts call.
using System.Globalization;
using System.Text;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPHttpUtility
    {
        /// <summary>
        /// Encodes text for use inside a JavaScript string literal in either quote: quotes, backslashes, control
        /// characters, line separators and the HTML-significant &lt; &gt; &amp; become \uXXXX escapes.
        /// </summary>
        public static string EcmaScriptStringLiteralEncode(string scriptLiteralToEncode)
        {
            if (string.IsNullOrEmpty(scriptLiteralToEncode))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder(scriptLiteralToEncode.Length);
            foreach (char c in scriptLiteralToEncode)
            {
                if (c < ' ' || "'\"\\<>&\u2028\u2029".IndexOf(c) >= 0)
                {
                    builder.Append("\\u").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
