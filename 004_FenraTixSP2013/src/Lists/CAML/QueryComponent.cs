using System;
using System.Linq;

namespace FenraTix.SP2013.Lists.CAML
{
    /// <summary>
    /// One predicate of a CAML Where (a field, its operator and its value), or a join of two
    /// components with And / Or.
    /// </summary>
    public class QueryComponent
    {
        /// <summary>
        /// The field of the predicate; set by the field component's constructor.
        /// </summary>
        public FieldComponentBase QueryField { get; set; }

        /// <summary>
        /// The operator of the predicate; set by the operator's constructor.
        /// </summary>
        public OperatorBase Operator { get; set; }

        /// <summary>
        /// The value of the predicate; set by the value component's constructor.
        /// </summary>
        public ValueComponentBase Value { get; set; }

        /// <summary>
        /// How the two parts of a join are combined.
        /// </summary>
        public JoinType JoinType { get; set; }

        /// <summary>
        /// The two components of a join; null for a predicate.
        /// </summary>
        public QueryComponent[] Parts { get; set; }

        /// <summary>
        /// The CAML of the predicate, or the And / Or element around the CAML of both parts.
        /// </summary>
        public override string ToString()
        {
            if (Parts == null)
                return QueryField.ToString();

            return string.Format("<{0}>{1}{2}</{0}>", JoinType, Parts[0], Parts[1]);
        }
    }
}
