using System;
using System.Linq;
using System.Text;

namespace FenraTix.SP2013.Lists.CAML.ValueComponent
{
    /// <summary>
    /// Renders today's date, moved by Offset days (the OffsetDays attribute), as a DateTime value.
    /// </summary>
    public class ValueComponentToday : ValueComponentBase
    {
        public ValueComponentToday(QueryComponent queryComponent, FieldComponentBase field)
            : base(queryComponent, field, FieldTypeValue.DateTime)
        {
        }

        /// <summary>
        /// Days from today; 0 leaves the OffsetDays attribute out.
        /// </summary>
        public int Offset { get; set; }

        public override void Render(StringBuilder sb)
        {
            sb.AppendFormat(@"<Value Type=""DateTime""><Today{0} /></Value>", Offset == 0 ? "" : " OffsetDays=\"" + Offset + "\"");
        }
    }
}
