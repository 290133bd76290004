using System;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Begins-with condition. The query component and single value are held by
    /// OperatorSingleValueBase; this class only fixes which comparison it stands for.
    /// </summary>
    public class OperatorBeginsWith : OperatorSingleValueBase
    {
        /// <summary>
        /// Creates a new BeginsWith without populating properites.
        /// </summary>
        public OperatorBeginsWith() : base()
        {

        }

        /// <summary>
        /// Creates a new BeginsWith with the QueryComponent value and ValueContinueBase.
        /// </summary>
        /// <param name="queryComponent">Particle to wrap BeginsWith with.</param>
        /// <param name="value">Single value to wrap BeginsWith with.</param>
        public OperatorBeginsWith(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        /// <summary>
        /// Gets the operator of the logic.
        /// </summary>
        public override OperatorType Operator
        {
            get
            {
                // Fixed for every instance, whichever constructor built it.
                return OperatorType.BeginsWith;
            }
        }
    }

}
