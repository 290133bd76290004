namespace FenraTix.SP2013.Lists.Views
{
    /// <summary>
    /// Outcome of adding a field to a view, so callers can tell a refusal from a field that is
    /// already present.
    /// </summary>
    public enum ViewAddFieldResult
    {
        /// <summary>
        /// Cannot add field to view (Title is one)
        /// </summary>
        ViewDoesNotAllowField,

        /// <summary>
        /// Field successfully added
        /// </summary>
        FieldAdded,

        /// <summary>
        /// Field is already present
        /// </summary>
        FieldAlreadyExists
    }

    /// <summary>
    /// Outcome of removing a field from a view; a missing field is reported, not thrown.
    /// </summary>
    public enum ViewRemoveFieldResult
    {
        /// <summary>
        /// Field isn't there
        /// </summary>
        FieldWasNotPresent,

        /// <summary>
        /// Field removed successfully
        /// </summary>
        FieldRemoved
    }

    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
