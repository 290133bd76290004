<%@ Page Language="C#" Inherits="FenraTix.SP2013.Licensing.Layouts.FenraTix.SP2013.Licensing.LicensedServers, FenraTix.SP2013.Licensing" %>
<html>
<head><title>Licensed servers</title></head>
<body>
<form runat="server">
<div id="pnlIndivServers" runat="server" visible="false">
<asp:Repeater ID="rptrServers" runat="server">
<ItemTemplate>
<div class="server"><input type="checkbox" name="chkserver<%# Eval("ServerId") %>" value="<%# Eval("ServerId") %>"<%# (bool)Eval("Selected") ? " checked=\"checked\"" : "" %> /> <%# Server.HtmlEncode((string)Eval("ServerName")) %> (<%# Eval("ServerType") %>)</div>
</ItemTemplate>
</asp:Repeater>
<p>Servers allowed: <span id="allowed"><asp:Literal ID="litAllowedServers" runat="server" /></span></p>
<p>Servers remaining: <span id="remaining"><asp:Literal ID="litRemainingAllowed" runat="server" /></span></p>
</div>
<div id="pnlAllServers" runat="server" visible="false"><p>The product may run on every server of the farm.</p></div>
<asp:Panel ID="pnlLicenseKeyError" runat="server"><p class="error">The additional server licence key is not valid.</p></asp:Panel>
<p>Additional server key:
<asp:TextBox ID="txtServerKey" runat="server" />
<asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="/_layouts/15/images/blank.gif" AlternateText="Apply key" OnClick="btnApplyKey_Click" />
<asp:ImageButton ID="ImageButton2" runat="server" ImageUrl="/_layouts/15/images/blank.gif" AlternateText="Clear key" OnClick="ClearLicenseKey_Click" />
</p>
<input type="submit" id="Button1" runat="server" value="Save" onserverclick="Save_Click" />
</form>
</body>
</html>
