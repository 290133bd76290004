/*
 * A single-value CAML operator that only adds its operator kind, OperatorType.IsNull, to
 * OperatorSingleValueBase; both constructors pass straight through to the base.
 */
using FenraTix.SP2013.Lists.CAML.ValueComponent;

namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorIsNull : OperatorSingleValueBase
    {
        public OperatorIsNull() : base() { }

        public OperatorIsNull(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }        

        /// <summary>
        /// Operator enumerable based on certain criteria
        /// </summary>
        public override OperatorType Operator
        {
            get { return OperatorType.IsNull; }
        }
    }
}
