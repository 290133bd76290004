/*
 * Base for the value part of a CAML query. Its constructor hooks the new value into its query
 * component and, when one is given, its field, so both point back to it. Subclasses write their
 * XML through Render.
 */
using System.Text;

namespace FenraTix.SP2013.Lists.CAML
{
    public abstract class ValueComponentBase
    {
        public abstract void Render(StringBuilder sb);

        public ValueComponentBase(QueryComponent queryComponent, FieldComponentBase field, FieldTypeValue typeOfValue)
        {
            QueryComponent = queryComponent;
            QueryComponent.Value = this;
            Field = field;
            TypeOfValue = typeOfValue;
            // A null field is allowed; only the query component is linked then.
            if (Field != null)
            {
                Field.Value = this;
            }
        }

        public QueryComponent QueryComponent
        {
            get;
            internal set;
        }
        public FieldComponentBase Field
        {
            get;
            internal set;
        }
        public FieldTypeValue TypeOfValue
        {
            get;
            set;
        }
    }
}
