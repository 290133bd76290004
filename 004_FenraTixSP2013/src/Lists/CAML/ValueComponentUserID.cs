using System;
using System.Linq;
using System.Text;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Renders the current user's ID as an Integer value. FieldTypeValue.None is passed because Render writes
    /// its own Type attribute.
    /// </summary>
    public class ValueComponentUserID : ValueComponentBase
    {
        public ValueComponentUserID(QueryComponent queryComponent, FieldComponentBase field)
            : base(queryComponent, field, FieldTypeValue.None)
        {
        }

        public override void Render(StringBuilder sb)
        {
            sb.Append("<Value Type=\"Integer\"><UserID /></Value>");
        }
    }
}
