<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_Prc_OrdenSalidaCabEs" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Órdenes de salida</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script type="text/javascript">
        function editaOrdenSalida(ticket) {
            $('#txtID_Incidencia').val(ticket);
            $('#imgOrdenSalida_Edita').click();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Órdenes de salida</h1>
        <p>
            <asp:ImageButton ID="imgOrdenSalida_Nueva" runat="server" AlternateText="Nueva orden" OnClick="imgOrdenSalida_Nueva_Click" />
            <asp:ImageButton ID="imgOrdenSalida_Edita" runat="server" AlternateText="Editar" OnClick="imgOrdenSalida_Edita_Click" style="display: none" />
            <input type="hidden" id="txtID_Incidencia" runat="server" />
        </p>
        <p>
            Ticket o referencia
            <input type="text" id="txtBuscaOrdenSalida" runat="server" />
            <asp:ImageButton ID="imgBuscaOrdenSalida" runat="server" AlternateText="Buscar" OnClick="imgBuscaOrdenSalida_Click" />
        </p>
        <asp:DataGrid ID="grdOrdenSalida" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateColumn HeaderText="Ticket">
                    <ItemTemplate>
                        <a href="javascript:void(0)" onclick="editaOrdenSalida('<%# Eval("ID_Incidencia") %>')"><%# Eval("ID_Incidencia") %></a>
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="Osa_Referencia" HeaderText="Referencia" />
                <asp:BoundColumn DataField="Osa_FechaRegistro" HeaderText="Registro" DataFormatString="{0:dd/MM/yyyy HH:mm}" />
                <asp:BoundColumn DataField="ClienteDestino" HeaderText="Cliente destino" />
                <asp:BoundColumn DataField="DireccionDestino" HeaderText="Entrega" />
                <asp:BoundColumn DataField="Pro_Nombre" HeaderText="Distribución" />
                <asp:BoundColumn DataField="Pri_Nombre" HeaderText="Prioridad" />
                <asp:BoundColumn DataField="Osa_TiempoEstimadoServicio" HeaderText="Tiempo de servicio" />
                <asp:BoundColumn DataField="Osa_FechaCompromisoTermino" HeaderText="Compromiso" DataFormatString="{0:dd/MM/yyyy HH:mm}" />
                <asp:BoundColumn DataField="Est_Nombre" HeaderText="Estatus" />
                <asp:BoundColumn DataField="Osa_ReferenciaWst44" HeaderText="Referencia PRIRORIX" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
