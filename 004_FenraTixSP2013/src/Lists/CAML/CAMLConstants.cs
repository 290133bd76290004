/*
 * Holds CAML element and attribute names as constants, so query-building code shares one spelling
 * of each XML name.
 */
namespace FenraTix.SP2013.Lists.CAML
{
    static class CAMLConstants
    {
        /// <summary>
        /// Element names: Query is the root, Where, OrderBy and GroupBy sit under it, and FieldRef
        /// names a field.
        /// </summary>
        internal struct NodeNames
        {
            internal const string Query = "Query";
            internal const string Where = "Where";
            internal const string OrderBy = "OrderBy";
            internal const string FieldRef = "FieldRef";
            internal const string GroupBy = "GroupBy";
        }

        /// <summary>
        /// In CAML, Name and Ascending are set on FieldRef, while Override and UseIndexForOrderBy
        /// are set on OrderBy.
        /// </summary>
        internal struct Attributes
        {
            internal const string Ascending = "Ascending";
            internal const string Name = "Name";
            internal const string Override = "Override";
            internal const string UseIndexForOrderBy = "UseIndexForOrderBy";
        }
    }
}
