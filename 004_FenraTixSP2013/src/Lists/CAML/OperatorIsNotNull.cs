using System;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Is-not-null condition on the same single-value base as the other comparisons; only the
    /// operator it reports sets it apart.
    /// </summary>
    public class OperatorIsNotNull:OperatorSingleValueBase
    {
        /// <summary>
        /// Creates a new IsNotNull without populating properites.
        /// </summary>
        public OperatorIsNotNull() : base()
        {

        }

        /// <summary>
        /// Creates a new IsNotNull with the QueryComponent value and ValueContinueBase.
        /// </summary>
        /// <param name="queryComponent">Particle to wrap IsNotNull with.</param>
        /// <param name="value">Single value to wrap IsNotNull with.</param>
        public OperatorIsNotNull(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        /// <summary>
        /// Gets the operator of the logic.
        /// </summary>
        public override OperatorType Operator
        {
            get
            {
                // Same value for every instance, whether or not its properties were populated.
                return OperatorType.IsNotNull;
            }
        }
    }
}
