/*
 * Yields each posted form field whose key starts with a given prefix, ignoring case, as key/value
 * pairs read lazily from the page's request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;


namespace FenraTix.Web.Forms {
    public class FormsUtility
    {
        public static IEnumerable<KeyValuePair<string, string>> GetFormValuesFromIDPrefix(Page page, string idPrefix) {
            // Because this is an iterator, these argument checks run only when enumeration starts,
            // not when the method is called.
            if (idPrefix == null) throw new ArgumentException("Prefix cannot be null.", "idPrefix");
            if (page == null || (page != null && page.Request == null)) 
                throw new ArgumentException("Page cannot be null", "page");

			string key;
			string search = idPrefix.ToLower();

			for (int i = 0; i < page.Request.Form.Keys.Count; i++) {
				key = page.Request.Form.Keys[i] ?? "";
				if (key.ToLower().StartsWith(search)) {
					yield return new KeyValuePair<string, string>(key, page.Request.Form[key]);
				}
			}


			yield break;
		}

    }
}
