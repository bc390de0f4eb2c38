<%@ WebService Language="C#" Class="wsWMS_IXLATO.Service1" %>
