<%@ Page Language="C#" Inherits="FenraTix.SharePoint2013.DeleteByView.Layouts.FenraTix.SharePoint2013.DeleteByView.DeleteByView, FenraTix.SharePoint2013.DeleteByView" %>
<html>
<head><title>Delete By View</title></head>
<body></body>
</html>
