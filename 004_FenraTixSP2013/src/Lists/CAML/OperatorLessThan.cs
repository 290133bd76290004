/*
 * A single-value CAML operator fixed to OperatorType.LessThan, with the rest inherited.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    public class OperatorLessThan : OperatorSingleValueBase
    {
        /// <summary>
        /// Relies on the base class's parameterless constructor.
        /// </summary>
        public OperatorLessThan() { }
        public OperatorLessThan(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }
        public override OperatorType Operator
        {
            get { return OperatorType.LessThan; }
        }
    }
}
