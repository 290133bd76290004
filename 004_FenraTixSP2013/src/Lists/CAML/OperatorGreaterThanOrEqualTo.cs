/*
 * Defines a CAML operator whose type is GreaterThanOrEqualTo, with both constructors passing their
 * arguments to OperatorSingleValueBase.
 */
namespace FenraTix.SP2013.Lists.CAML {
	public class OperatorGreaterThanOrEqualTo : OperatorSingleValueBase {
		public OperatorGreaterThanOrEqualTo() : base() { }

		public OperatorGreaterThanOrEqualTo(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

		public override OperatorType Operator {
			get {
				return OperatorType.GreaterThanOrEqualTo;
			}
		}
	}
}
