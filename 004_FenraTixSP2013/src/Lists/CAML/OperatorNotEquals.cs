/*
 * A single-value CAML operator that reports OperatorType.NotEqualTo, whose name differs from the
 * class name.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorNotEquals : OperatorSingleValueBase
    {
        public OperatorNotEquals() { }
        public OperatorNotEquals(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }
        public override OperatorType Operator
        {
            // This is constant whichever constructor ran.
            get { return OperatorType.NotEqualTo; }
        }
    }
}
