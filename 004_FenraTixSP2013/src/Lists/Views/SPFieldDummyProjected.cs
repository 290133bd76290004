/*
 * Extends a SharePoint lookup field and keeps the field name passed to either constructor so that
 * GetName can return it.
 */
using Microsoft.SharePoint;

namespace FenraTix.SP2013.Lists.Views {
	public class SPFieldDummyProjected : SPFieldLookup {
		private string m_strName;

		/// <param name="fields"></param>
		/// <param name="fieldName"></param>
		public SPFieldDummyProjected(SPFieldCollection fields, string fieldName)
			: base(fields, fieldName) {
			this.m_strName = fieldName;
		}

		public SPFieldDummyProjected(SPFieldCollection fields, string typeName, string fieldName)
			: base(fields, typeName, fieldName) {
			this.m_strName = fieldName;
		}

		/// <summary>
		/// Returns the constructor's fieldName argument unchanged.
		/// </summary>
		public string GetName() {
			return this.m_strName;
		}
	}
}
