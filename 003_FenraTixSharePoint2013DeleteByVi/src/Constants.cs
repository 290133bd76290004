/*
 * Defines the logging category name as a single string constant.
 */
namespace FenraTix.SharePoint2013.DeleteByView
{
    public static class Constants
    {
        public const string LoggingCategory = "Delete By View";
    }
}
