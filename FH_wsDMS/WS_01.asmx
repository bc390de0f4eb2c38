<%@ WebService Language="C#" Class="FH_wsDMS.Wst_01" %>
