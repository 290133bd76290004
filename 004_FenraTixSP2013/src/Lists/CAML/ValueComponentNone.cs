/*
 * Value component passing FieldTypeValue.None to its base; Render leaves the given StringBuilder
 * unchanged, so it emits no text.
 */
using System.Text;
using FenraTix;

namespace FenraTix.SP2013.Lists.CAML
{
    public class ValueComponentNone : ValueComponentBase
    {
        public ValueComponentNone(QueryComponent queryComponent, FieldComponentBase field)
            : base(queryComponent, field, FieldTypeValue.None)
        {
        }

        public override void Render(StringBuilder sb)
        {
        }
    }
}
