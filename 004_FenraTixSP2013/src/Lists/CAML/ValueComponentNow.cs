using System;
using System.Linq;
using System.Text;

namespace FenraTix.SP2013.Lists.CAML {
	public class ValueComponentNow : ValueComponentBase {
		/// <summary>
		/// Constructor with the appropriate variables.
		/// </summary>
		/// <param name="queryComponent">The query component.</param>
		/// <param name="field">The dynaimc field.</param>
		public ValueComponentNow(QueryComponent queryComponent, FieldComponentBase field) : base(queryComponent, field, FieldTypeValue.None) { }

		/// <summary>
		/// Renders the value.
		/// </summary>
		/// <param name="sb">The StringBuilder to append to.</param>
		public override void Render(StringBuilder sb) {
			// Renders the Now element instead of a fixed date, so the query compares against the
			// current time when it runs; no field type is used for it.
			sb.Append(@"<Value Type=""DateTime""><Now /></Value>");
		}
	}
}
