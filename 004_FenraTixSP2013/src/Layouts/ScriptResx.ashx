<%@ WebHandler Language="C#" Class="FenraTix.SP2013.Localization.ScriptResx, FenraTix.SP2013" %>
