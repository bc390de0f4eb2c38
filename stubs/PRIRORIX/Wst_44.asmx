<%@ WebService Language="C#" Class="PRIRORIX.Wst_44" %>
