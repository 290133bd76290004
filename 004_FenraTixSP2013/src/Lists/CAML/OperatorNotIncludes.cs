using System;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// Does-not-include condition. It keeps no state of its own and relies on
    /// OperatorSingleValueBase for the query component and value.
    /// </summary>
    public class OperatorNotIncludes:OperatorSingleValueBase
    {
        /// <summary>
        /// Creates a new NotIncludes without populating properites.
        /// </summary>
        public OperatorNotIncludes() : base()
        {

        }

        /// <summary>
        /// Creates a new NotIncludes with the QueryComponent value and ValueContinueBase.
        /// </summary>
        /// <param name="queryComponent">Particle to wrap NotIncludes with.</param>
        /// <param name="value">Single value to wrap NotIncludes with.</param>
        public OperatorNotIncludes(QueryComponent queryComponent, ValueContinueBase value) : base(queryComponent, value) { }

        /// <summary>
        /// Gets the operator of the logic.
        /// </summary>
        public override OperatorType Operator
        {
            get
            {
                // Fixed whichever constructor was used, so this value alone tells the four
                // conditions apart.
                return OperatorType.NotIncludes;
            }
        }
    }
}
