using System.Linq.Expressions;

namespace FenraTix.SP2013.Lists.CAML
{
    ///<summary>Partially built CAML object used to continue building GroupBy or enter a builder method</summary>
    public class GroupByFieldContinuer
    {
        /// <summary>
        /// Builder shared with the caller; each Field call appends to it rather than to a copy.
        /// </summary>
        private CAMLWriter cw;
        
        private GroupByFieldContinuer(){}

        internal GroupByFieldContinuer(CAMLWriter camlWriter)
        {
            this.cw = camlWriter;
        }

        ///<summary>Field to group by</summary>
        public GroupByFieldContinuer Field(string internalFieldName)
        {
            // Fields are appended in call order, so the grouping order follows the order of the
            // Field calls.
            this.cw.AddGroupByField(internalFieldName);
            return this;
        }
    }
}
