<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_Prc_Seguimiento" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Seguimiento de entregas</title>
    <link rel="stylesheet" href="node_modules/bootstrap/dist/css/bootstrap.min.css" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/bootstrap/dist/js/bootstrap.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Seguimiento de entregas</h1>
        <asp:HiddenField ID="hfLatitud" runat="server" />
        <asp:HiddenField ID="hfLongitud" runat="server" />
        <asp:HiddenField ID="hfLatitudGrid" runat="server" />
        <asp:HiddenField ID="hfLongitudGrid" runat="server" />
        <p>Ticket<br />
            <input type="text" id="txtBuscarTicketSalida" runat="server" />
            <asp:ImageButton ID="imgBuscarTicketSalida" runat="server" AlternateText="Buscar" OnClick="imgBuscarTicketSalida_Click" />
        </p>
        <p>Proceso<br /><asp:DropDownList ID="ddlProceso" runat="server" /></p>
        <p>Fecha (dd/mm/aaaa hh:mm)<br /><input type="text" id="txtFechaSeguimiento" runat="server" /></p>
        <p>Contacto<br /><input type="text" id="txtContacto" runat="server" /></p>
        <p>Estatus<br /><asp:DropDownList ID="ddlEstatusProceso" runat="server" /></p>
        <p><span id="lblMotivoRetraso" runat="server">Motivo de retraso<br /></span><asp:DropDownList ID="ddlMotivoRetraso" runat="server" /></p>
        <p>Notas<br /><textarea id="txtNotas" runat="server" rows="3" cols="40"></textarea></p>
        <p><asp:ImageButton ID="imgGuardar" runat="server" AlternateText="Guardar" OnClick="imgGuardar_Click" /></p>
        <asp:GridView ID="grdIncidenciaDetalle" runat="server" AutoGenerateColumns="false"
            DataKeyNames="ID_Proceso,ID_IncidenciaDetalle" OnRowCommand="grdIncidenciaDetalle_RowCommand">
            <Columns>
                <asp:BoundField DataField="Prc_Nombre" HeaderText="Proceso" />
                <asp:BoundField DataField="Ide_FechaTermino" HeaderText="Fecha" DataFormatString="{0:dd/MM/yyyy HH:mm}" />
                <asp:BoundField DataField="Ide_Contacto" HeaderText="Contacto" />
                <asp:BoundField DataField="Est_Nombre" HeaderText="Estatus" />
                <asp:TemplateField HeaderText="Ubicación">
                    <ItemTemplate>
                        <asp:Button ID="btnUbicacion" runat="server" Text="Ver" CommandName="Ubicacion" CommandArgument='<%# Eval("Ubicacion") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>

        <div id="modUbicacionSeguimiento" class="modal fade" role="dialog">
            <div class="modal-dialog">
                <div class="modal-content">
                    <div class="modal-header"><h4 class="modal-title">Ubicación del evento</h4></div>
                    <div class="modal-body">
                        <p>Latitud: <span id="spnLatitudGrid"><%: hfLatitudGrid.Value %></span></p>
                        <p>Longitud: <span id="spnLongitudGrid"><%: hfLongitudGrid.Value %></span></p>
                        <p><a target="_blank" href="https://www.openstreetmap.org/?mlat=<%: hfLatitudGrid.Value %>&amp;mlon=<%: hfLongitudGrid.Value %>">Ver en el mapa</a></p>
                    </div>
                    <div class="modal-footer"><button type="button" class="btn btn-default" data-dismiss="modal">Cerrar</button></div>
                </div>
            </div>
        </div>
    </form>
    <script>
        // Posición GPS del dispositivo para el hito que se guarda.
        if (navigator.geolocation) {
            navigator.geolocation.getCurrentPosition(function (p) {
                $('#hfLatitud').val(p.coords.latitude);
                $('#hfLongitud').val(p.coords.longitude);
            });
        }
    </script>
</body>
</html>
