/*
 * A single-value CAML operator that reports OperatorType.GreaterThan and inherits everything else.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorGreaterThan : OperatorSingleValueBase
    {
        public OperatorGreaterThan() { }
        public OperatorGreaterThan(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }
        /// <summary>
        /// This is a constant, so every instance reports GreaterThan whichever constructor built
        /// it.
        /// </summary>
        public override OperatorType Operator
        {
            get { return OperatorType.GreaterThan; }
        }
    }
}
