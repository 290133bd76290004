/*
 * Central administration page that lists each installed product with its license and trial status,
 * and lets the administrator enter or clear a product's key. Each row's buttons carry the
 * product's clean id as CommandArgument, and the key text box id ends with that id, so handlers
 * find the product by recomputing clean ids from product names. Error messages build up in
 * litError during one request and are reset in Page_Load. After any change the grid is rebound
 * from the license manager.
 */
namespace FenraTix.SP2013.Licensing.Layouts.FenraTix.SP2013.Licensing
{
    using Microsoft.SharePoint.WebControls;
    using System;
    using global::FenraTix.SP2013.Licensing.ADMIN_Layouts.FenraTix;
    using global::FenraTix.SP2013.AppArch;
    using global::FenraTix.SP2013.Localization;
    using System.Collections.Generic;
    using System.Linq;
    using global::FenraTix.Web.Forms;
public class Licensing : LayoutsPageBase
{
    protected System.Web.UI.WebControls.Panel pnlError;
    protected System.Web.UI.WebControls.Literal litError;
    protected System.Web.UI.WebControls.Repeater rptr;

    protected void Page_Load(object sender, EventArgs e)
    {
        pnlError.Visible = false;
        litError.Text = "";
        if (!Page.IsPostBack)
        {
            BindGrid();
        }
    }

    /// <summary>
    /// The key is read from the form field whose id starts with "txtlicensekey" plus the clean id.
    /// It is saved only when the product exists, the key is non-empty, and ILicenseChecker accepts
    /// it for the product's ID; otherwise the same invalid-key message is shown.
    /// </summary>
    protected void EnterLicenseKey_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        string cleanProductId = ((System.Web.UI.WebControls.ImageButton)sender).CommandArgument;

        var licenseManager = IoC.Local.Resolve<ILicenseManager>();
        var product = licenseManager.GetProducts().FirstOrDefault(p => ProductLicensingModel.ConvertProductNameToCleanId(p.Name) == cleanProductId);
        if (product == null)
        {
            ShowError(LocalizationHelper.GetSPString("Licensing_InvalidLicenseKey", "FenraTix.SP2013.Licensing"));
            return;
        }

        var fields = FormsUtility.GetFormValuesFromIDPrefix(Page, "txtlicensekey" + cleanProductId);
        string licenseKey = fields.FirstOrDefault().Value;

        if (string.IsNullOrEmpty(licenseKey))
        {
            ShowError(LocalizationHelper.GetSPString("Licensing_InvalidLicenseKey", "FenraTix.SP2013.Licensing"));
            return;
        }

        var licenseChecker = IoC.Local.Resolve<ILicenseChecker>();
        if (!licenseChecker.IsLicenseKeyValid(licenseKey, product.ID))
        {
            ShowError(LocalizationHelper.GetSPString("Licensing_InvalidLicenseKey", "FenraTix.SP2013.Licensing"));
            return;
        }

        product.LicenseKey = licenseKey;
        licenseManager.ModifyProduct(product);

        BindGrid();
        Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "regsiteredScript", string.Format("alert('{0}');", LocalizationHelper.GetSPString("Licensing_ThankYouLicensed", "FenraTix.SP2013.Licensing")), true);
    }

    /// <summary>
    /// Resets the license key, licensed servers and override key together, then rebinds.
    /// </summary>
    protected void ClearLicenseKey_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        string cleanProductId = ((System.Web.UI.WebControls.ImageButton)sender).CommandArgument;

        var licenseManager = IoC.Local.Resolve<ILicenseManager>();
        var product = licenseManager.GetProducts().FirstOrDefault(p => ProductLicensingModel.ConvertProductNameToCleanId(p.Name) == cleanProductId);
        if (product == null)
        {
            ShowError(LocalizationHelper.GetSPString("Licensing_ProductCouldNotBeFound", "FenraTix.SP2013.Licensing"));
            return;
        }

        product.LicenseKey = "";
        product.LicensedServers = new List<IServerRep>();
        product.NumberOfLicensedServersOverrideKey = "";
        licenseManager.ModifyProduct(product);

        BindGrid();
    }

    /// <summary>
    /// Appends rather than replaces, so several messages in one request each appear on their own
    /// line.
    /// </summary>
    private void ShowError(string message)
    {
        pnlError.Visible = true;
        litError.Text += string.Format("{0}<br />", message);
    }

    /// <summary>
    /// "isid" is expected to be base64 of a GUID's 16 bytes. Bad base64 or a wrong byte count
    /// throws inside the try, and the exception is swallowed, leaving Guid.Empty. Products that are
    /// null or have no name are skipped.
    /// </summary>
    private void BindGrid()
    {
        var q = Request.QueryString["isid"];
        Guid lastInstalledSolutionId = Guid.Empty;
        if (!string.IsNullOrEmpty(q))
        {
            try
            {
                var j = Convert.FromBase64String(q);
                lastInstalledSolutionId = new Guid(j);
            }
            catch
            {
            }

        }

        var licenseManager = IoC.Local.Resolve<ILicenseManager>();
        var licenseKeyValidator = IoC.Local.Resolve<ILicenseKeyValidator>();

        var bindingList = new List<ProductLicensingModel>();
        foreach (var product in licenseManager.GetProducts())
        {
            if (product != null && !string.IsNullOrEmpty(product.Name))
            {
                var bindingItem = new ProductLicensingModel
                {
                    ProductName = product.Name,
                    ProductVersion = product.Version,
                    ProductInstallDate = product.InitialInstallDate,
                    LicenseKey = product.LicenseKey,
                    RequiresLicense = product.RequiresLicense,
                    JustInstalled = product.SolutionId.Equals(lastInstalledSolutionId),
                    InTrialMode = product.IsInTrialPeriod(),
                    IsExpired = IsExpired(product),
                    SolutionName = GetSolutionName(product.SolutionId),
                    TrialDaysRemaining = TrialDaysRemaining(product),
                    IsRegistered = !product.RequiresLicense ? true : (string.IsNullOrEmpty(product.LicenseKey) ? false : true)
                };

                bindingList.Add(bindingItem);
            }
        }

        rptr.DataSource = bindingList;
        rptr.DataBind();
    }

    /// <summary>
    /// Returns the name of the first farm solution with this id, or "" when there is none.
    /// </summary>
    private string GetSolutionName(Guid solutionId)
    {
        var solution = Microsoft.SharePoint.Administration.SPFarm.Local.Solutions.Where(p => p.Id == solutionId);
        if (solution.Count() > 0)
        {
            return solution.ElementAt(0).Name;
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Returns 0 for products needing no license and for expired ones. Otherwise, with 30 trial
    /// days and installation 12 whole days ago, it returns 18; negative results become 0.
    /// </summary>
    private int TrialDaysRemaining(ILicensedProductInstance lp)
    {
        if (!lp.RequiresLicense)
        {
            return 0;
        }

        if (IsExpired(lp))
        {
            return 0;
        }

        var daysRemaining = lp.TrialDays - DateTime.Now.Subtract(lp.InitialInstallDate).Days;
        if (daysRemaining < 0)
        {
            daysRemaining = 0;
        }

        return daysRemaining;
    }

    /// <summary>
    /// Not expired while in the trial period or when any non-empty key is stored; otherwise
    /// expired. RequiresLicense is not checked here.
    /// </summary>
    private bool IsExpired(ILicensedProductInstance lp)
    {
        if (lp.IsInTrialPeriod())
        {
            return false;
        }
        else if (!string.IsNullOrEmpty(lp.LicenseKey))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

}
}
