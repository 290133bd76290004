/*
 * A single-value CAML operator that reports OperatorType.LessThanOrEqualTo, the inclusive form of
 * OperatorLessThan.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorLessThanOrEqualTo : OperatorSingleValueBase
    {
        public OperatorLessThanOrEqualTo() { }
        /// <summary>
        /// Forwards the query component and value to the base unchanged.
        /// </summary>
        public OperatorLessThanOrEqualTo(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }
        public override OperatorType Operator
        {
            get { return OperatorType.LessThanOrEqualTo; }
        }
    }
}
