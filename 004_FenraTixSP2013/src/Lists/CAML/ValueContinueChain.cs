using FenraTix.SP2013.Lists.CAML.ValueComponent;
using System;
using System.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Returned by the single-value operator methods; each Value call sets the value of the
    /// predicate and ends the chain.
    /// </summary>
    public class ValueContinueChain : ValueContinueBase
    {
        public ValueContinueChain(QueryComponent queryComponent, FieldComponentBase field) : base(queryComponent, field) { }

        /// <summary>
        /// A value written as given, with the given Type.
        /// </summary>
        public bool Value(FieldTypeValue typeOfValue, string value)
        {
            return SingleValue(typeOfValue, value, null);
        }

        /// <summary>
        /// A date, written as ISO 8601 text.
        /// </summary>
        public bool Value(FieldTypeValue typeOfValue, DateTime value)
        {
            return SingleValue(typeOfValue, value, null);
        }

        /// <summary>
        /// A date, written as ISO 8601 text, with its IncludeTimeValue attribute.
        /// </summary>
        public bool Value(FieldTypeValue typeOfValue, DateTime value, bool includeTimeValue)
        {
            return SingleValue(typeOfValue, value, includeTimeValue);
        }

        /// <summary>
        /// Now, Month or Today; the offset (in days) applies to Today.
        /// </summary>
        public bool Value(SpecialDateValue value, int offset)
        {
            this.TypeOfValue = FieldTypeValue.DateTime;
            switch (value)
            {
                case SpecialDateValue.Now:
                    new ValueComponentNow(this.QueryComponent, this.Field);
                    break;
                case SpecialDateValue.Month:
                    new ValueComponentMonth(this.QueryComponent, this.Field);
                    break;
                default:
                    new ValueComponentToday(this.QueryComponent, this.Field) { Offset = offset };
                    break;
            }
            return true;
        }

        /// <summary>
        /// The ID of the user running the query.
        /// </summary>
        public bool ValueUserID()
        {
            this.TypeOfValue = FieldTypeValue.Integer;
            new ValueComponentUserID(this.QueryComponent, this.Field);
            return true;
        }

        /// <summary>
        /// A list property; each flag given as true is set on it, the others are left as they are.
        /// </summary>
        public bool Value(ListPropertyValue value, bool autoHyperLink, bool htmlEncode, bool urlEncode)
        {
            if (autoHyperLink) value.AutoHyperLink = true;
            if (htmlEncode) value.HTMLEncode = true;
            if (urlEncode) value.URLEncode = true;
            value.QueryComponent = this.QueryComponent;
            value.Field = this.Field;
            this.QueryComponent.Value = value;
            this.Field.Value = value;
            return true;
        }

        private bool SingleValue(FieldTypeValue typeOfValue, object value, bool? includeTimeValue)
        {
            this.TypeOfValue = typeOfValue;
            new ValueComponentSingle(value, this.QueryComponent, this.Field, typeOfValue) { IncludeTimeValue = includeTimeValue };
            return true;
        }
    }
}
