using Microsoft.SharePoint;

namespace FenraTix.SP2013.Lists.Views
{
    /// <summary>
    /// Compares SharePoint fields by their title and authoring info.
    /// </summary>
    /// <remarks>http://stackoverflow.com/questions/897874/is-it-possible-in-linq-to-perform-a-dynamic-orderby-suggestions</remarks>
    public class FieldSortComparer : System.Collections.Generic.IComparer<SPField>
    {
        #region Fields (1)

        /// <summary>
        /// The supplied comparer sees only the joined strings, so it decides case and culture
        /// rules. A null comparer fails on the first compare.
        /// </summary>
        System.Collections.IComparer comp;

        #endregion Fields
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldSortComparer" /> class.
        /// </summary>
        /// <param name="comparer">The comparer.</param>
        public FieldSortComparer(System.Collections.IComparer comparer)
        {
            comp = comparer;
        }

        #endregion Constructors
        #region Methods (2)

        // Private Methods (1) 

        /// <summary>
        /// Comparerz the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        private int Compare(object x, object y)
        {
            // This overload is private, so callers of the generic interface always reach the
            // SPField overload. Any non-SPField argument would throw InvalidCastException.
            return comp.Compare(((SPField)x).Title + ((SPField)x).AuthoringInfo, 
                ((SPField)y).Title + ((SPField)y).AuthoringInfo);
        }

        // Public Methods (1) 

        /// <summary>
        /// Compares two objects and returns a value indicating whether one is less than, equal to, 
        /// or greater than the other.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns></returns>
        public int Compare(SPField x, SPField y)
        {
            // Title and AuthoringInfo are joined with no separator. "Ab"+"c" and "A"+"bc"
            // therefore compare as equal.
            return comp.Compare(x.Title + x.AuthoringInfo, y.Title + y.AuthoringInfo);
        }

        #endregion Methods
    }
}
