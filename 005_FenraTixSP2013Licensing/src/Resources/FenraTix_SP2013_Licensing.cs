namespace FenraTix.SP2013.Licensing.Resources
{
    using System.Text;
    using FenraTix.SP2013.AppArch;
    using FenraTix.SP2013.Localization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
class FenraTix_SP2013_Licensing {

	private static global::System.Resources.ResourceManager resourceMan;

	private static global::System.Globalization.CultureInfo resourceCulture;

	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	internal FenraTix_SP2013_Licensing() {
	}
	
	/// <summary>
	///   Returns the cached ResourceManager instance used by this class.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static global::System.Resources.ResourceManager ResourceManager {
		get {
			if (object.ReferenceEquals(resourceMan, null)) {
				global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenraTix.SP2013.Licensing.Resources.FenraTix.SP2013.Licensing", typeof(FenraTix_SP2013_Licensing).Assembly);
				resourceMan = temp;
			}
			return resourceMan;
		}
	}
	
	/// <summary>
	///   Overrides the current thread's CurrentUICulture property for all
	///   resource lookups using this strongly typed resource class.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal static global::System.Globalization.CultureInfo Culture {
		get {
			return resourceCulture;
		}
		set {
			resourceCulture = value;
		}
	}
	
	internal static string Licensing_CALicensingGroup_Description {
		get {
			return ResourceManager.GetString("Licensing_CALicensingGroup_Description", resourceCulture);
		}
	}
	
	internal static string Licensing_CALicensingGroup_ManageMyLicense_Description {
		get {
			return ResourceManager.GetString("Licensing_CALicensingGroup_ManageMyLicense_Description", resourceCulture);
		}
	}
	
	internal static string Licensing_CALicensingGroup_ManageMyLicense_Title {
		get {
			return ResourceManager.GetString("Licensing_CALicensingGroup_ManageMyLicense_Title", resourceCulture);
		}
	}
	
	internal static string Licensing_CALicensingGroup_Title {
		get {
			return ResourceManager.GetString("Licensing_CALicensingGroup_Title", resourceCulture);
		}
	}
	
	internal static string Licensing_InvalidLicenseKey {
		get {
			return ResourceManager.GetString("Licensing_InvalidLicenseKey", resourceCulture);
		}
	}
	
	internal static string Licensing_KeyAccepted {
		get {
			return ResourceManager.GetString("Licensing_KeyAccepted", resourceCulture);
		}
	}
	
	internal static string Licensing_ProductCouldNotBeFound {
		get {
			return ResourceManager.GetString("Licensing_ProductCouldNotBeFound", resourceCulture);
		}
	}
	
	internal static string Licensing_ThankYouLicensed {
		get {
			return ResourceManager.GetString("Licensing_ThankYouLicensed", resourceCulture);
		}
	}
}
}
