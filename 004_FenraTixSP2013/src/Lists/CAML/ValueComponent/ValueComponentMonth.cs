using System;
using System.Linq;
using System.Text;

namespace FenraTix.SP2013.Lists.CAML.ValueComponent
{
    /// <summary>
    /// Renders the current month as a DateTime value, as DateRangesOverlap uses it.
    /// </summary>
    public class ValueComponentMonth : ValueComponentBase
    {
        public ValueComponentMonth(QueryComponent queryComponent, FieldComponentBase field)
            : base(queryComponent, field, FieldTypeValue.DateTime)
        {
        }

        public override void Render(StringBuilder sb)
        {
            sb.Append(@"<Value Type=""DateTime""><Month /></Value>");
        }
    }
}
