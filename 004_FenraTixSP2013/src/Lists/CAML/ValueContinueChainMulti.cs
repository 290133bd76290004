using System;
using System.Collections.Generic;
using System.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Returned by the multi-value operator methods (In); each Values call sets the list of values
    /// and ends the chain.
    /// </summary>
    public class ValueContinueChainMulti : ValueContinueBase
    {
        public ValueContinueChainMulti(QueryComponent queryComponent, FieldComponentBase field) : base(queryComponent, field) { }

        /// <summary>
        /// Dates, written as ISO 8601 text with the given IncludeTimeValue.
        /// </summary>
        public bool Values(FieldTypeValue typeOfValue, IEnumerable<DateTime> values, bool includeTimeValue)
        {
            this.TypeOfValue = typeOfValue;
            new ValueComponentMulti(values.Cast<object>().ToList(), this.QueryComponent, this.Field, typeOfValue) { IncludeTimeValue = includeTimeValue };
            return true;
        }

        /// <summary>
        /// Plain values (written with the given Type), special dates or value components.
        /// </summary>
        public bool Values(FieldTypeValue typeOfValue, object[] values)
        {
            this.TypeOfValue = typeOfValue;
            new ValueComponentMulti(values, this.QueryComponent, this.Field, typeOfValue);
            return true;
        }
    }
}
