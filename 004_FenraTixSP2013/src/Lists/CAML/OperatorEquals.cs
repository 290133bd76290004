using System;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Equals condition. The query component and value live in OperatorSingleValueBase, and this
    /// class adds only the operator it reports.
    /// </summary>
    public class OperatorEquals : OperatorSingleValueBase
    {
        /// <summary>
        /// Creates a new Equals without populating properites.
        /// </summary>
        public OperatorEquals() : base()
        {

        }

        /// <summary>
        /// Creates a new Equals with the QueryComponent value and ValueContinueBase.
        /// </summary>
        /// <param name="queryComponent">Particle to wrap Equals with.</param>
        /// <param name="value">Single value to wrap Equals with.</param>
        public OperatorEquals(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        /// <summary>
        /// Gets the operator of the logic.
        /// </summary>
        public override OperatorType Operator
        {
            get
            {
                // Constant, so an instance's comparison never changes after construction.
                return OperatorType.Equals;
            }
        }
    }

}
