<%@ WebService Language="C#" Class="PriveLio.TalraNo_Etiquetado" %>
