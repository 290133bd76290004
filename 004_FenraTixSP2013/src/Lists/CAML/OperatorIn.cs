using FenraTix.SP2013.Lists.CAML.ValueComponent;
using System.Linq.Expressions;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Multi-value In operator. Parsing and rendering are inherited, so
    /// CAMLWriter.FieldComponentOperatorMethods needs an entry whose Item1 is an OperatorIn for
    /// parsing to work.
    /// </summary>
    public class OperatorIn : OperatorMultiValueBase
    {
        /// <summary>
        /// Constructor for OperatorIn
        /// </summary>
        public OperatorIn() : base() { }

        /// <summary>
        /// Overload Constructor for OperatorIn to assign the parent QueryComponent and value
        /// </summary>
        /// <param name="queryComponent">Parent QueryComponent</param>
        /// <param name="value">Value to assign to CAML Value child element in a Multi Value format i.e. <Value/><Value/></param>
        public OperatorIn(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        /// <summary>
        /// Operator enumerable based on certain criteria
        /// </summary>
        public override OperatorType Operator { get { return OperatorType.In; } }
    }
}
