<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_PrcSeguimientoGuias" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Seguimiento de ticket</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Seguimiento de ticket</h1>
        <p><asp:ImageButton ID="imgOrdenDeSalida" runat="server" AlternateText="Orden de salida" OnClick="imgOrdenDeSalida_Click" /></p>
        <p>
            <asp:Label ID="lbl1" runat="server" Text="Ticket" /><br />
            <input type="text" id="txtID_Incidencia" runat="server" />
            <asp:ImageButton ID="btnBuscar" runat="server" AlternateText="Buscar" OnClick="btnBuscar_Click" />
        </p>
        <p>Identificador<br /><asp:TextBox ID="txtIdentificador" runat="server" ReadOnly="true" /></p>
        <p>Servicio<br /><asp:TextBox ID="txtProcedimiento" runat="server" ReadOnly="true" /></p>
        <p>Servicio de distribución<br /><asp:TextBox ID="txtServicioDistribucion" runat="server" ReadOnly="true" /></p>
        <p>Fecha de entrega<br /><asp:TextBox ID="txtFechaEntrega" runat="server" ReadOnly="true" /></p>
        <p>Cliente<br /><asp:TextBox ID="txtEntidad" runat="server" ReadOnly="true" /></p>
        <p>Contacto<br /><asp:TextBox ID="txtContacto" runat="server" ReadOnly="true" /></p>
        <p>Dirección<br /><asp:TextBox ID="txtDireccion" runat="server" ReadOnly="true" /></p>
        <asp:DataGrid ID="grdSeguimiento" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="Prc_Nombre" HeaderText="Proceso" />
                <asp:BoundColumn DataField="Fecha" HeaderText="Fecha" DataFormatString="{0:dd/MM/yyyy HH:mm}" />
                <asp:BoundColumn DataField="Contacto" HeaderText="Contacto" />
                <asp:BoundColumn DataField="Estatus" HeaderText="Estatus" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
