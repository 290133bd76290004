<%@ Page Language="C#" Inherits="FenraTix.SP2013.Licensing.Layouts.FenraTix.SP2013.Licensing.Licensing, FenraTix.SP2013.Licensing" %>
<html>
<head><title>Licensing</title></head>
<body>
<form runat="server">
<asp:Panel ID="pnlError" runat="server"><asp:Literal ID="litError" runat="server" /></asp:Panel>
<table>
<tr><th>Product</th><th>Version</th><th>Installed</th><th>Solution</th><th>In trial</th><th>Trial days left</th><th>Expired</th><th>Registered</th><th>Licence key</th></tr>
<asp:Repeater ID="rptr" runat="server">
<ItemTemplate>
<tr class="product">
<td class="name"><%# Server.HtmlEncode((string)Eval("ProductName")) %></td>
<td class="version"><%# Server.HtmlEncode((string)Eval("ProductVersion")) %></td>
<td class="installed"><%# Eval("ProductInstallDate", "{0:d}") %></td>
<td class="solution"><%# Server.HtmlEncode((string)Eval("SolutionName")) %></td>
<td class="trial"><%# Eval("InTrialMode") %></td>
<td class="daysleft"><%# Eval("TrialDaysRemaining") %></td>
<td class="expired"><%# Eval("IsExpired") %></td>
<td class="registered"><%# Eval("IsRegistered") %></td>
<td>
<input type="text" name="txtlicensekey<%# Eval("CleanProductId") %>" value="<%# Server.HtmlEncode((string)Eval("LicenseKey")) %>" />
<asp:ImageButton ID="btnEnterKey" runat="server" ImageUrl="/_layouts/15/images/blank.gif" AlternateText="Enter key" CommandArgument='<%# Eval("CleanProductId") %>' OnClick="EnterLicenseKey_Click" />
<asp:ImageButton ID="btnClearKey" runat="server" ImageUrl="/_layouts/15/images/blank.gif" AlternateText="Clear key" CommandArgument='<%# Eval("CleanProductId") %>' OnClick="ClearLicenseKey_Click" />
</td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
</form>
</body>
</html>
