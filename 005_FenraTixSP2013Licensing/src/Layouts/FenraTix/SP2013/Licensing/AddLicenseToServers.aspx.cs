/*
 * Dialog page where an administrator picks which farm servers a product is licensed on. Each
 * handler resolves the license store and key validator, then finds the product whose clean id
 * matches the "cpi" query value. LoadServers either shows a checkbox list capped at the product's
 * allowed server count, or a single all-servers panel when that count is int.MaxValue. Saving
 * turns the posted checkbox values into server records, trims them to the allowed count, persists
 * them and closes the modal. Applying or clearing an additional-server key stores it on the
 * product and rebinds, because the allowed count may change.
 */
namespace FenraTix.SP2013.Licensing.Layouts.FenraTix.SP2013.Licensing
{
    using Microsoft.SharePoint.WebControls;
    using System;
    using System.Collections.Generic;
    using global::FenraTix.SP2013.Licensing.ADMIN_Layouts.FenraTix;
    using global::FenraTix.SP2013.AppArch;
    using global::FenraTix.SP2013.Localization;
    using System.Linq;
    using global::FenraTix.Web.Forms;

public class LicensedServers : LayoutsPageBase
{
    protected CssRegistration CssRegistration1;
    protected ScriptLink ScriptLink5;
    protected System.Web.UI.HtmlControls.HtmlGenericControl pnlIndivServers;
    protected System.Web.UI.WebControls.Literal Literal4;
    protected System.Web.UI.WebControls.Repeater rptrServers;
    protected System.Web.UI.WebControls.Literal Literal3;
    protected System.Web.UI.WebControls.Literal litAllowedServers;
    protected System.Web.UI.WebControls.Literal Literal1;
    protected System.Web.UI.WebControls.Literal litRemainingAllowed;
    protected System.Web.UI.HtmlControls.HtmlGenericControl pnlAllServers;
    protected System.Web.UI.WebControls.Literal Literal5;
    protected System.Web.UI.WebControls.Panel pnlLicenseKeyError;
    protected System.Web.UI.WebControls.Literal Literal6;
    protected System.Web.UI.WebControls.Literal lit9;
    protected System.Web.UI.WebControls.Label lblServerLicenseKey;
    protected System.Web.UI.WebControls.ImageButton ImageButton2;
    protected System.Web.UI.WebControls.ImageButton ImageButton1;
    protected System.Web.UI.WebControls.TextBox txtServerKey;
    protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
    protected System.Web.UI.HtmlControls.HtmlInputButton Button2;

    /// <summary>
    /// The error panel is hidden on every request, and servers are bound only on the first GET. If
    /// "cpi" matches no product, nothing is bound.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        pnlLicenseKeyError.Visible = false;

        if (!Page.IsPostBack)
        {
            var licenseStore = IoC.Local.Resolve<ILicenseStore>();
            var ProductLicenseInfo = GetProductLicenseInfo(licenseStore);
            var licenseKeyValidator = IoC.Local.Resolve<ILicenseKeyValidator>();

            if (ProductLicenseInfo != null)
            {
                LoadServers(ProductLicenseInfo, licenseStore, licenseKeyValidator);
            }
        }
    }

    /// <summary>
    /// The product must exist for the "cpi" value, since it is used without a null check. Posted
    /// values are kept only when they parse to the id of a server that GetListOfPossibleServers
    /// still lists for the product's allowed types.
    /// </summary>
    protected void Save_Click(object sender, EventArgs e)
    {
        var licenseStore = IoC.Local.Resolve<ILicenseStore>();
        var product = GetProductLicenseInfo(licenseStore);
        var licenseKeyValidator = IoC.Local.Resolve<ILicenseKeyValidator>();

        var serverFields = FormsUtility.GetFormValuesFromIDPrefix(Page, "chkserver");
        var bindingList = GetListOfPossibleServers(product.AllowableServerTypes);
        var numAllowedServers = product.GetNumberOfAllowableServers(licenseKeyValidator);

        var licensedServersList = new List<IServerRep>();
        foreach (var field in serverFields)
        {
            Guid serverid = Guid.Empty;
            // A value that does not parse leaves serverid as Guid.Empty, which is then looked up
            // like any other id.
            Guid.TryParse(field.Value, out serverid);
            var binding = bindingList.FirstOrDefault(p => p.ServerId == serverid);
            if (binding != null)
            {
                licensedServersList.Add(new ServerRep { Id = binding.ServerId, Name = binding.ServerName });
            }
        }

        // With 2 servers allowed and 3 checked, only the first 2 are kept, in the order the form
        // values were returned.
        if (licensedServersList.Count > numAllowedServers)
        {
            licensedServersList = licensedServersList.Take(numAllowedServers).ToList();
        }

        product.LicensedServers = licensedServersList;
        licenseStore.Save();
        // Closes the SharePoint modal dialog with an OK result.
        Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "okScript", "SP.UI.ModalDialog.commonModalDialogClose(SP.UI.DialogResult.OK);", true);
    }

    /// <summary>
    /// The trimmed key is checked against this product. A valid key becomes the override key, is
    /// saved, and the list is rebound. An invalid key is not stored and only shows the error panel.
    /// </summary>
    protected void btnApplyKey_Click(object sender, EventArgs e)
    {
        var licenseKeyValidator = IoC.Local.Resolve<ILicenseKeyValidator>();
        var licenseStore = IoC.Local.Resolve<ILicenseStore>();
        var product = GetProductLicenseInfo(licenseStore);

        var licenseKeyIsValid = licenseKeyValidator.ValidateAdditionalServerLicenseKey(txtServerKey.Text.Trim(), product);
        if (licenseKeyIsValid)
        {
            product.NumberOfLicensedServersOverrideKey = txtServerKey.Text.Trim();
            licenseStore.Save();

            LoadServers(product, licenseStore, licenseKeyValidator);

            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "keyAcceptedScript", string.Format("alert('{0}');", LocalizationHelper.GetSPString("Licensing_KeyAccepted", "FenraTix.SP2013.Licensing")), true);
        }
        else
        {
            pnlLicenseKeyError.Visible = true;
        }
    }

    /// <summary>
    /// Clears only the override key and rebinds; the selected servers stay as saved.
    /// </summary>
    protected void ClearLicenseKey_Click(object sender, EventArgs e)
    {
        var licenseKeyValidator = IoC.Local.Resolve<ILicenseKeyValidator>();
        var licenseStore = IoC.Local.Resolve<ILicenseStore>();
        var product = GetProductLicenseInfo(licenseStore);
        product.NumberOfLicensedServersOverrideKey = "";
        licenseStore.Save();

        LoadServers(product, licenseStore, licenseKeyValidator);
    }

    /// <summary>
    /// Compares the "cpi" query value with the clean id of each product name. It returns null when
    /// "cpi" is missing or matches no product.
    /// </summary>
    private ILicensedProductInstance GetProductLicenseInfo(ILicenseStore licenseStore)
    {
        var productId = Request.QueryString["cpi"];
        var productLicenseInfo = licenseStore.Products.FirstOrDefault(p => ProductLicensingModel.ConvertProductNameToCleanId(p.Name) == productId);
        return productLicenseInfo;
    }

    /// <summary>
    /// int.MaxValue from GetNumberOfAllowableServers is treated as no limit, so the all-servers
    /// panel is shown instead of a list. In both cases the key box is refilled with the stored
    /// override key.
    /// </summary>
    private void LoadServers(ILicensedProductInstance product, ILicenseStore licenseStore, ILicenseKeyValidator keyValidator)
    {
        var allowedNumbers = product.GetNumberOfAllowableServers(keyValidator);

        pnlAllServers.Visible = false;
        pnlIndivServers.Visible = false;

        if (allowedNumbers < int.MaxValue)
        {
            pnlIndivServers.Visible = true;

            var bindingList = GetListOfPossibleServers(product.AllowableServerTypes);

            int counter = 0;
            // Stored servers are pre-checked only while the counter is below the allowed count.
            // Stored servers that are no longer listed are skipped without being counted.
            foreach (ServerRep licenseServer in product.LicensedServers)
            {
                var server = bindingList.FirstOrDefault(p => p.ServerId == licenseServer.Id);
                if (server != null && counter < allowedNumbers)
                {
                    server.Selected = true;
                    counter++;
                }
            }

            rptrServers.DataSource = bindingList;
            rptrServers.DataBind();
            litAllowedServers.Text = allowedNumbers.ToString();
            // With 3 servers allowed and 1 checked, this shows "2".
            litRemainingAllowed.Text = (allowedNumbers - bindingList.Count(p => p.Selected)).ToString();
        }
        else
        {
            pnlAllServers.Visible = true;
        }

        txtServerKey.Text = product.NumberOfLicensedServersOverrideKey;
    }

    /// <summary>
    /// Lists farm servers whose role matches the flags. Application servers need the Application
    /// flag, and WebFrontEnd or SingleServer servers need the WFE flag. Servers with any other role
    /// are never listed. For example, with only WFE set, application servers are left out.
    /// </summary>
    private List<ServerLicensingModel> GetListOfPossibleServers(ServerType allowableServerTypes)
    {
        var bindingList = new List<ServerLicensingModel>();
        foreach (var server in Microsoft.SharePoint.Administration.SPFarm.Local.Servers)
        {
            if (server.Role == Microsoft.SharePoint.Administration.SPServerRole.Application && (allowableServerTypes & ServerType.Application) == ServerType.Application)
            {
                bindingList.Add(new ServerLicensingModel { ServerId = server.Id, ServerName = server.DisplayName, ServerType = server.Role.ToString() });
            }
            else if (server.Role == Microsoft.SharePoint.Administration.SPServerRole.WebFrontEnd || server.Role == Microsoft.SharePoint.Administration.SPServerRole.SingleServer)
            {
                if ((allowableServerTypes & ServerType.WFE) == ServerType.WFE)
                {
                    bindingList.Add(new ServerLicensingModel { ServerId = server.Id, ServerName = server.DisplayName, ServerType = server.Role.ToString() });
                }
            }
        }
        return bindingList;
    }
}
}
