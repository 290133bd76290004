namespace FenraTix.SP2013.Licensing.AppResources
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
				global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenraTix.SP2013.Licensing.AppResources.FenraTix.SP2013.Licensing", typeof(FenraTix_SP2013_Licensing).Assembly);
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
	
	internal static string LicensedServers_Key_ApplyButton {
		get {
			return ResourceManager.GetString("LicensedServers_Key_ApplyButton", resourceCulture);
		}
	}
	
	internal static string LicensedServers_Key_Header {
		get {
			return ResourceManager.GetString("LicensedServers_Key_Header", resourceCulture);
		}
	}
	
	internal static string LicensedServers_LicenseAdditionalServers_Description {
		get {
			return ResourceManager.GetString("LicensedServers_LicenseAdditionalServers_Description", resourceCulture);
		}
	}
	
	internal static string LicensedServers_LicenseAdditionalServers_Header {
		get {
			return ResourceManager.GetString("LicensedServers_LicenseAdditionalServers_Header", resourceCulture);
		}
	}
	
	internal static string LicensedServers_NumAllowedServersHeader {
		get {
			return ResourceManager.GetString("LicensedServers_NumAllowedServersHeader", resourceCulture);
		}
	}
	
	internal static string LicensedServers_PageDescription {
		get {
			return ResourceManager.GetString("LicensedServers_PageDescription", resourceCulture);
		}
	}
	
	internal static string LicensedServers_PageTitle {
		get {
			return ResourceManager.GetString("LicensedServers_PageTitle", resourceCulture);
		}
	}
	
	internal static string LicensedServers_ServerTable_ServerNameHeader {
		get {
			return ResourceManager.GetString("LicensedServers_ServerTable_ServerNameHeader", resourceCulture);
		}
	}
	
	internal static string LicensedServers_ServerTable_ServerTypeHeader {
		get {
			return ResourceManager.GetString("LicensedServers_ServerTable_ServerTypeHeader", resourceCulture);
		}
	}
}
}
