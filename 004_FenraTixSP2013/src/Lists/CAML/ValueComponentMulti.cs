/*
 * Writes a Values element holding many values of one type. Each item is rendered by kind: a ready
 * component renders itself, a special date becomes a temporary component, and any other object
 * becomes a Value element. The base constructor makes this the value of the query component and
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using FenraTix.SP2013.Lists.CAML.ValueComponent;

namespace FenraTix.SP2013.Lists.CAML
{
    public class ValueComponentMulti : ValueComponentBase
    {
        public ValueComponentMulti(IEnumerable<object> values, QueryComponent queryComponent, FieldComponentBase field, FieldTypeValue typeOfValue)
            : base(queryComponent, field, typeOfValue)
        {
            Values = values;
        }

        public IEnumerable<object> Values
        {
            get;
            set;
        }

        public bool? IncludeTimeValue { get; set; }

        public override void Render(StringBuilder sb)
        {
            sb.Append("<Values>");
            // Null Values still yields an empty Values element.
            if (Values != null)
            {
                foreach (var value in Values)
                {
                    ValueComponentBase valueComponent = null;
                    // A nested component, such as a user ID value, writes its own XML and ignores
                    // IncludeTimeValue and TypeOfValue here.
                    if (value is ValueComponentBase)
                    {
                        valueComponent = (ValueComponentBase)value;
                        valueComponent.Render(sb);
                        continue;
                    }
                    else if (value is SpecialDateValue)
                    {
                        // A SpecialDateValue not named in this switch renders nothing at all. Building
                        // the component links it as the value of the query component and field, so
                        // this list is linked back before it renders.
                        switch ((SpecialDateValue)value)
                        {
                            case SpecialDateValue.Today:
                                valueComponent = new ValueComponentToday(QueryComponent, Field);
                                break;
                            case SpecialDateValue.Now:
                                valueComponent = new ValueComponentNow(QueryComponent, Field);
                                break;
                            case SpecialDateValue.Month:
                                valueComponent = new ValueComponentMonth(QueryComponent, Field);
                                break;
                        }
                        if (valueComponent != null)
                        {
                            QueryComponent.Value = this;
                            if (Field != null) Field.Value = this;
                            valueComponent.Render(sb);
                        }
                        continue;
                    }

                    sb.Append("<Value ");
                    // The same IncludeTimeValue applies to every plain item; a true value is
                    // written as TRUE, because bool.ToString gives True and it is upper-cased.
                    if (IncludeTimeValue != null)
                    {
                        sb.AppendFormat("IncludeTimeValue=\"{0}\" ", IncludeTimeValue.ToString().ToUpper());
                    }

                    // DateTimes are written as ISO 8601 text. Any other value goes out as XML-escaped
                    // text.
                    sb.AppendFormat(
                        "Type=\"{0}\">{1}</Value>",
                        TypeOfValue,
                        value is DateTime ? SPUtility.CreateISO8601DateTimeFromSystemDateTime((DateTime)value) : SecurityElement.Escape(Convert.ToString(value)));
                }
            }
            sb.Append("</Values>");
        }
    }
}
