/*
 * Writes one Value element for a single value, with its type and an optional IncludeTimeValue
 * flag. The base constructor links it as the value of its query component and field.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace FenraTix.SP2013.Lists.CAML
{
    public class ValueComponentSingle : ValueComponentBase
    {
        public ValueComponentSingle(object value, QueryComponent queryComponent, FieldComponentBase field, FieldTypeValue fieldValueType)
            : base(queryComponent, field, fieldValueType)
        {
            Value = value;
        }

        public bool? IncludeTimeValue { get; set; }
        public object Value
        {
            get;
            set;
        }

        public override void Render(StringBuilder sb)
        {
            sb.Append("<Value ");
            // Null leaves the attribute out; true or false is written as TRUE or FALSE.
            if (IncludeTimeValue != null)
            {
                sb.AppendFormat("IncludeTimeValue=\"{0}\" ", IncludeTimeValue.ToString().ToUpper());
            }

            // DateTime values are written in ISO 8601 form, and other values as XML-escaped text.
            sb.AppendFormat("Type=\"{0}\">{1}</Value>", TypeOfValue, Value is DateTime ? SPUtility.CreateISO8601DateTimeFromSystemDateTime((DateTime)Value) : SecurityElement.Escape(Convert.ToString(Value)));
        }
    }
}
