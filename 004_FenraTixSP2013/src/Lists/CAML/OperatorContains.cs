/*
 * A single-value CAML operator that differs from its base only by reporting OperatorType.Contains.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorContains : OperatorSingleValueBase
    {
        public OperatorContains() { }
        /// <summary>
        /// Passes both arguments straight to the base constructor.
        /// </summary>
        public OperatorContains(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }
        public override OperatorType Operator
        {
            get { return OperatorType.Contains; }
        }
    }
}
