namespace FenraTix.SP2013.Localization
{
    using System.Threading;
    using Microsoft.SharePoint.Utilities;

    /// <summary>
    /// Strings from the farm's resource files.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Gets the string <paramref name="key"/> from the resource file, in the thread's UI culture.
        /// </summary>
        /// <param name="key">The resource key.</param>
        /// <param name="resourceFile">The resource file name, without culture and extension.</param>
        /// <returns>The string, or "$Resources:key" when the file holds no such key.</returns>
        public static string GetSPString(string key, string resourceFile)
        {
            return SPUtility.GetLocalizedString("$Resources:" + key, resourceFile, (uint)Thread.CurrentThread.CurrentUICulture.LCID);
        }
    }
}
