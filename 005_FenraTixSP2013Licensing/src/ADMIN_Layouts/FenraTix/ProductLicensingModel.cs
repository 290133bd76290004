/*
 * Holds one product's licensing state for a row of the product licensing page, and turns a product
 * name into the numeric id that the licensing pages put in query strings and control ids.
 */
namespace FenraTix.SP2013.Licensing.ADMIN_Layouts.FenraTix
{
    public class ProductLicensingModel
    {
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public System.DateTime ProductInstallDate { get; set; }
        public bool RequiresLicense { get; set; }
        public string LicenseKey { get; set; }
        public string Status { get; set; }
        public bool InTrialMode { get; set; }
        public int TrialDaysRemaining { get; set; }
        public bool IsExpired { get; set; }
        public bool IsRegistered { get; set; }
        public bool JustInstalled { get; set; }
        public string SolutionName { get; set; }
        private string _CleanProductId = null;
        /// <summary>
        /// The value is computed from ProductName on first read and then cached, so a later change
        /// to ProductName does not change it.
        /// </summary>
        public string CleanProductId
        {
            get
            {
                if (_CleanProductId == null)
                {
                    _CleanProductId = ConvertProductNameToCleanId(ProductName);
                }

                return _CleanProductId;
            }
        }
        /// <summary>
        /// Each character's numeric code is appended with no separator, so "Ab" gives "65" + "98" =
        /// "6598". productName must not be null, because the foreach would throw.
        /// </summary>
        public static string ConvertProductNameToCleanId(string productName)
        {
            string productId = "";
            foreach (char c in productName)
            {
                productId += ((int)c).ToString();
            }

            return productId;
        }
    }
}
