<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_Prc_OrdenSalidaDetEditEs" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Partidas de la orden de salida</title>
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script type="text/javascript">
        function buscaPartida(clave) {
            $('#txtBuscaProducto').val(clave);
            $('#imgBuscaProducto').click();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Partidas de la orden de salida</h1>
        <p>
            <asp:ImageButton ID="imgOrdenSalida" runat="server" AlternateText="Volver a la orden" OnClick="imgOrdenSalida_Click" />
            <asp:ImageButton ID="imgOrdenSalida_Nueva" runat="server" AlternateText="Nueva orden" OnClick="imgOrdenSalida_Nueva_Click" />
        </p>
        <p>Ticket <input type="text" id="txtID_Incidencia" runat="server" readonly="readonly" />
           Referencia <input type="text" id="txtOsa_Referencia" runat="server" readonly="readonly" /></p>
        <input type="hidden" id="txtID_OrdenSalidaDetalle" runat="server" />
        <p>Buscar producto <input type="text" id="txtBuscaProducto" runat="server" />
           <asp:ImageButton ID="imgBuscaProducto" runat="server" AlternateText="Buscar" OnClick="imgBuscaProducto_Click" /></p>
        <p>Producto <asp:DropDownList ID="ddl_ID_Producto" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_Producto_SelectedIndexChanged" />
           Cantidad <input type="text" id="txtOsd_Cantidad" runat="server" />
           <asp:ImageButton ID="imgGuardar" runat="server" AlternateText="Guardar" OnClick="imgGuardar_Click" /></p>
        <asp:DataGrid ID="grdOrdenSalidaDetalle" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateColumn HeaderText="Clave">
                    <ItemTemplate>
                        <a href="javascript:void(0)" onclick="buscaPartida('<%# Eval("Prd_ClaveProducto") %>')"><%# Eval("Prd_ClaveProducto") %></a>
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                <asp:BoundColumn DataField="Osd_Cantidad" HeaderText="Cantidad" DataFormatString="{0:0.###}" />
                <asp:BoundColumn DataField="Osd_CantidadApartado" HeaderText="Apartado" DataFormatString="{0:0.###}" />
                <asp:BoundColumn DataField="Osd_Lote" HeaderText="Lote" />
                <asp:BoundColumn DataField="Osd_Serie" HeaderText="Serie" />
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
