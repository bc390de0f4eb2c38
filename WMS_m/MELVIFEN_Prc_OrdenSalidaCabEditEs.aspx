<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="WMS_m.MELVIFEN_Prc_OrdenSalidaCabEditEs" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Orden de salida</title>
    <link rel="stylesheet" href="node_modules/bootstrap/dist/css/bootstrap.min.css" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/bootstrap/dist/js/bootstrap.min.js"></script>
    <script type="text/javascript">
        /* La referencia es necesaria con tipo de salida, salvo en los procedimientos 134, 203 y 204:
           sin ella (o sin ticket) no se ofrece enviar la orden. */
        function validaDatosReferenciaBoton() {
            var distribucion = $('#ddl_ID_ProcedimientoDistribucion').val();
            var requiere = $('#ddl_ID_ProcedimientoAlmacen').val() != '-1' && ['134', '203', '204'].indexOf(distribucion) < 0;
            var listo = $.trim($('#txtID_Incidencia').val()) != '' && !(requiere && $.trim($('#txtOsa_Referencia').val()) == '');
            $('#imgEnviarOrdenSalida').toggle(listo);
        }
        function afterModalShown() {
            $('.modal').on('shown.bs.modal', function () { $(this).find('input[type=text]:visible:first').focus(); });
        }
        /* Partidas elegidas en la búsqueda: "id,cantidad,lote,serie|..." */
        function productosSeleccionados() {
            var lote = $.trim($('#txtOsd_Lote').val()) || ' ', serie = $.trim($('#txtOsd_Serie').val()) || ' ', valor = '';
            $('#grdDetalleMasivo .chkProducto:checked').each(function () {
                var cantidad = $.trim($(this).closest('tr').find('.txtCantidad').val()) || '1';
                valor += $(this).val() + ',' + cantidad + ',' + lote + ',' + serie + '|';
            });
            $('#txtID_Producto_Seleccionado').val(valor);
        }
        /* El producto de la partida: lo que se escribe en la búsqueda llena ddl_ID_Producto con el método de la página
           Producto_Disponible_WS; al elegir uno, la página muestra su disponible. */
        $(function () {
            $('#txtBuscaProducto').on('input', function () {
                var texto = $(this).val();
                $.ajax({
                    type: 'POST', url: 'MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx/Producto_Disponible_WS',
                    contentType: 'application/json; charset=utf-8', dataType: 'json',
                    data: JSON.stringify({ strBusqueda: texto, tempID_ProcedimientoDistribucion: parseInt($('#ddl_ID_ProcedimientoDistribucion').val(), 10) || 0 }),
                    success: function (r) {
                        if (texto !== $('#txtBuscaProducto').val()) return;
                        var ddl = $('#ddl_ID_Producto').empty().append($('<option>').val('-1').text('Seleccione...'));
                        $.each(r.d, function (i, p) { ddl.append($('<option>').val(p.ID_Producto).text(p.Concatenacion)); });
                    }
                });
            });
        });
        function filtraProductos() {
            var filtro = $('#txtFiltro').val().toLowerCase();
            $('#grdDetalleMasivo tr:gt(0)').each(function () { $(this).toggle($(this).text().toLowerCase().indexOf(filtro) >= 0); });
        }
        function verDetalleKit(id) {
            $('#txtID_ProductoFamiliaConsultaDetalle').val(id);
            $('#imgBuscaProducto_ConDetalleKit').click();
        }
        function editaPartida(id, cantidad) {
            $('#txtID_Producto').val(id);
            $('#txtCantidadEdita').val(cantidad);
            $('#divEditaPartida').show();
        }
        function quitaPartida(id) {
            $('#txtID_Producto').val(id);
            $('#imgProductoElimina').click();
        }
        function detalleKitPartida(id, descripcion) {
            $('#txtID_ProductoKit').val(id);
            $('#txtID_ProductoKit_Descripcion').val(descripcion);
            $('#imgDetalleDeProductoKit').click();
        }
        $(function () {
            $('#txtOsa_Referencia, #ddl_ID_ProcedimientoAlmacen, #ddl_ID_ProcedimientoDistribucion').change(validaDatosReferenciaBoton);
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="txtID_Roll" runat="server" />
        <h1>Orden de salida</h1>
        <p>
            <asp:ImageButton ID="imgGuardar" runat="server" AlternateText="Guardar" OnClick="imgGuardar_Click" />
            <asp:ImageButton ID="imgNuevo" runat="server" AlternateText="Nueva" OnClick="imgNuevo_Click" />
            <asp:ImageButton ID="imgEnviarOrdenSalida" runat="server" AlternateText="Enviar orden" OnClick="imgEnviarOrdenSalida_Click" />
            <asp:ImageButton ID="imgSeguimiento" runat="server" AlternateText="Seguimiento" OnClick="imgSeguimiento_Click" />
            <asp:ImageButton ID="imgFavoritos" runat="server" AlternateText="Favoritos" OnClick="imgFavoritos_Click" />
        </p>

        <fieldset>
            <legend>Orden</legend>
            <p>Ticket <input type="text" id="txtID_Incidencia" runat="server" readonly="readonly" />
               Referencia <input type="text" id="txtOsa_Referencia" runat="server" /></p>
            <p>Estatus <asp:DropDownList ID="ddl_ID_Estatus" runat="server" />
               CEDIS <asp:DropDownList ID="ddl_ID_Cedis" runat="server" />
               Prioridad <asp:DropDownList ID="ddl_ID_Prioridad" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_Prioridad_SelectedIndexChanged" /></p>
            <p>Tipo de salida <asp:DropDownList ID="ddl_ID_ProcedimientoAlmacen" runat="server" />
               Distribución <asp:DropDownList ID="ddl_ID_ProcedimientoDistribucion" runat="server" />
               Transportista <asp:DropDownList ID="ddl_ID_Transportista" runat="server" /></p>
            <p>Observaciones<br /><textarea id="txtOsa_Observaciones" runat="server" rows="2" cols="60"></textarea></p>
        </fieldset>

        <fieldset>
            <legend>Origen</legend>
            <p>Cliente origen <asp:DropDownList ID="ddl_ID_EntidadNegocioClienteOrigen" runat="server" Enabled="false" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioClienteOrigen_SelectedIndexChanged" />
               Dirección origen <asp:DropDownList ID="ddl_ID_EntidadNegocioDireccionOrigen" runat="server" Enabled="false" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioDireccionOrigen_SelectedIndexChanged" />
               Contacto <input type="text" id="txtContacto" runat="server" /></p>
        </fieldset>

        <fieldset id="divEntrega">
            <legend>Entrega</legend>
            <p>Buscar cliente destino <input type="text" id="txtBuscaDestino" runat="server" />
               <asp:ImageButton ID="imgBuscaDestino" runat="server" AlternateText="Buscar destino" OnClick="imgBuscaDestino_Click" /></p>
            <p>Cliente destino <asp:DropDownList ID="ddl_ID_EntidadNegocioClienteDestino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioClienteDestino_SelectedIndexChanged" />
               Lugar de entrega <asp:DropDownList ID="ddl_ID_EntidadNegocioDireccionDestino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioDireccionDestino_SelectedIndexChanged" />
               Contacto de entrega <input type="text" id="txtOsa_ContactoEntrega" runat="server" /></p>
            <p>Área <input type="text" id="txtOsa_Area" runat="server" />
               Contacto del área <input type="text" id="txtOsa_AreaContacto" runat="server" /></p>
            <p>Fecha de embarque <input type="text" id="txtOsa_FechaEmbarque" runat="server" />
               Compromiso inicio <input type="text" id="txtOsa_FechaCompromisoInicio" runat="server" />
               Compromiso término <input type="text" id="txtOsa_FechaCompromisoTermino" runat="server" /></p>
            <p><span id="Label1" runat="server">Tiempo estimado de servicio:</span> <span id="lblTiempoEstimadoServicio" runat="server"></span>
               <span id="Label2" runat="server">Tiempo estimado FH Sur:</span> <span id="lblTiempoEstimadoServicioFH_Sur" runat="server"></span></p>
            <p>Entidad relacionada <input type="text" id="txtBuscaEntidadNegocioRelacionada" runat="server" />
               <asp:ImageButton ID="imgBuscaEntidadNegocioRelacionada" runat="server" AlternateText="Buscar relacionada" OnClick="imgBuscaEntidadNegocioRelacionada_Click" />
               <asp:DropDownList ID="ddl_ID_EntidadNegocioRelacionada" runat="server" /></p>
            <p>Nuevo lugar de entrega del cliente destino:
               calle <textarea id="txtEnd_Calle" runat="server" rows="1" cols="40"></textarea>
               CP <input type="text" id="txtEnd_CP" runat="server" />
               contacto <input type="text" id="txtEnd_Contacto" runat="server" />
               <asp:ImageButton ID="imgGuardaEntidadNegocioDireccion" runat="server" AlternateText="Guardar lugar de entrega" OnClick="imgGuardaEntidadNegocioDireccion_Click" /></p>
        </fieldset>

        <fieldset id="divOrdenSalidaDetalleEdit">
            <legend>Partidas</legend>
            <input type="hidden" id="txtID_OrdenSalidaDetalle" runat="server" />
            <p>Buscar producto (vacío: favoritos) <input type="text" id="txtBuscaProducto" runat="server" />
               <asp:ImageButton ID="imgBuscaProducto" runat="server" AlternateText="Buscar producto" OnClick="imgBuscaProducto_Click" /></p>
            <p>Producto <asp:DropDownList ID="ddl_ID_Producto" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_Producto_SelectedIndexChanged"
                   DataSourceID="odsProducto" DataValueField="ID_Producto" DataTextField="Concatenacion" EnableViewState="false" AppendDataBoundItems="true">
                   <asp:ListItem Value="-1" Text="Seleccione..." />
               </asp:DropDownList>
               <%-- En el servidor, la lista es la misma que llena el script: así se encuentra el producto elegido. --%>
               <asp:ObjectDataSource ID="odsProducto" runat="server" TypeName="WMS_m.MELVIFEN_Prc_OrdenSalidaCabEditEs" SelectMethod="Producto_Disponible_WS">
                   <SelectParameters>
                       <asp:ControlParameter Name="strBusqueda" ControlID="txtBuscaProducto" PropertyName="Value" Type="String" ConvertEmptyStringToNull="false" />
                       <asp:ControlParameter Name="tempID_ProcedimientoDistribucion" ControlID="ddl_ID_ProcedimientoDistribucion" PropertyName="SelectedValue" Type="Int32" DefaultValue="0" />
                   </SelectParameters>
               </asp:ObjectDataSource>
               Disponible <input type="text" id="txtOed_CantidadDisponible" runat="server" readonly="readonly" />
               Cantidad <input type="text" id="txtOsd_Cantidad" runat="server" /></p>
            <input type="hidden" id="txtID_ProductoKit" runat="server" />
            <input type="hidden" id="txtID_ProductoKit_Descripcion" runat="server" />
            <input type="hidden" id="txtID_Producto" runat="server" />
            <asp:DataGrid ID="grdDetalle_Agrupado" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundColumn DataField="Prd_ClaveProducto" HeaderText="Clave" />
                    <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                    <asp:BoundColumn DataField="Osd_Cantidad" HeaderText="Cantidad" DataFormatString="{0:0.###}" />
                    <asp:BoundColumn DataField="Oed_CantidadDisponible" HeaderText="Disponible" DataFormatString="{0:0.###}" />
                    <asp:TemplateColumn>
                        <ItemTemplate>
                            <a href="javascript:void(0)" onclick="editaPartida('<%# Eval("ID_Producto") %>', '<%# Eval("Osd_Cantidad", "{0:0.###}") %>')">Editar</a>
                            <a href="javascript:void(0)" onclick="quitaPartida('<%# Eval("ID_Producto") %>')">Quitar</a>
                            <%# Eval("ID_ProductoKit").ToString() != "" && Eval("ID_ProductoKit").ToString() != "0" ? "<a href=\"javascript:void(0)\" onclick=\"detalleKitPartida('" + Eval("ID_Producto") + "', '" + Eval("Prd_Descripcion") + "')\">Detalle del kit</a>" : "" %>
                        </ItemTemplate>
                    </asp:TemplateColumn>
                </Columns>
            </asp:DataGrid>
            <div id="divEditaPartida" style="display: none">
                Cantidad <input type="text" id="txtCantidadEdita" runat="server" />
                <asp:ImageButton ID="imgEditaPartida" runat="server" AlternateText="Guardar cantidad" OnClick="imgEditaPartida_Click" />
            </div>
            <asp:ImageButton ID="imgDetalleDeProductoKit" runat="server" AlternateText="Detalle del kit" OnClick="imgDetalleDeProductoKit_Click" style="display: none" />
            <asp:ImageButton ID="imgProductoElimina" runat="server" AlternateText="Quitar" OnClick="imgProductoElimina_Click" style="display: none" />
            <div id="div_GrdOrdenSalidaDetalle" style="display: none">
                <p id="p_GrdOrdenSalidaDetalle_Panel_Title">Detalle</p>
                <asp:DataGrid ID="grdOrdenSalidaDetalle" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:BoundColumn DataField="Prd_ClaveProducto" HeaderText="Clave" />
                        <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                        <asp:BoundColumn DataField="Osd_Cantidad" HeaderText="Cantidad" DataFormatString="{0:0.###}" />
                        <asp:BoundColumn DataField="Osd_Lote" HeaderText="Lote" />
                        <asp:BoundColumn DataField="Osd_Serie" HeaderText="Serie" />
                    </Columns>
                </asp:DataGrid>
            </div>
        </fieldset>

        <div class="modal fade" id="modDetalleMasivo" tabindex="-1">
            <div class="modal-dialog modal-lg"><div class="modal-content"><div class="modal-body">
                <h4>Productos</h4>
                <p>Filtrar <input type="text" id="txtFiltro" runat="server" onkeyup="filtraProductos()" />
                   Lote <input type="text" id="txtOsd_Lote" runat="server" />
                   Serie <input type="text" id="txtOsd_Serie" runat="server" /></p>
                <input type="hidden" id="txtID_Producto_Seleccionado" runat="server" />
                <input type="hidden" id="txtID_ProductoFamiliaConsultaDetalle" runat="server" />
                <asp:DataGrid ID="grdDetalleMasivo" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:TemplateColumn>
                            <ItemTemplate><input type="checkbox" class="chkProducto" value="<%# Eval("ID_Producto") %>" /></ItemTemplate>
                        </asp:TemplateColumn>
                        <asp:BoundColumn DataField="Prd_ClaveProducto" HeaderText="Clave" />
                        <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                        <asp:BoundColumn DataField="Oed_CantidadDisponible" HeaderText="Disponible" DataFormatString="{0:0.###}" />
                        <asp:TemplateColumn HeaderText="Cantidad">
                            <ItemTemplate><input type="text" class="txtCantidad" size="5" /></ItemTemplate>
                        </asp:TemplateColumn>
                        <asp:TemplateColumn>
                            <ItemTemplate><%# Eval("ID_ProductoKit").ToString() != "0" ? "<a href=\"javascript:void(0)\" onclick=\"verDetalleKit('" + Eval("ID_Producto") + "')\">Ver kit</a>" : "" %></ItemTemplate>
                        </asp:TemplateColumn>
                    </Columns>
                </asp:DataGrid>
                <div id="divGrdDetalleKit">
                    <asp:DataGrid ID="grdDetalleKit" runat="server" AutoGenerateColumns="false" style="display: none">
                        <Columns>
                            <asp:BoundColumn DataField="Prd_ClaveProducto" HeaderText="Componente" />
                            <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                            <asp:BoundColumn DataField="Pkd_Cantidad" HeaderText="Piezas por kit" DataFormatString="{0:0.###}" />
                            <asp:BoundColumn DataField="Oed_CantidadDisponible" HeaderText="Disponible" DataFormatString="{0:0.###}" />
                        </Columns>
                    </asp:DataGrid>
                </div>
                <asp:ImageButton ID="imgBuscaProducto_ConDetalleKit" runat="server" AlternateText="Ver kit" OnClick="imgBuscaProducto_ConDetalleKit_Click" style="display: none" />
                <asp:ImageButton ID="imgGuardaDetalleMasivo" runat="server" AlternateText="Agregar a la orden" OnClientClick="productosSeleccionados();" OnClick="imgGuardaDetalleMasivo_Click" />
            </div></div></div>
        </div>

        <div class="modal fade" id="modDisponibleValida" tabindex="-1">
            <div class="modal-dialog"><div class="modal-content"><div class="modal-body">
                <h4>No hay disponible suficiente de estas partidas</h4>
                <asp:DataGrid ID="grdDisponibleValida" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:BoundColumn DataField="Prd_ClaveProducto" HeaderText="Clave" />
                        <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                        <asp:BoundColumn DataField="Osd_Cantidad" HeaderText="Solicitado" DataFormatString="{0:0.###}" />
                        <asp:BoundColumn DataField="Oed_CantidadDisponible" HeaderText="Disponible" DataFormatString="{0:0.###}" />
                    </Columns>
                </asp:DataGrid>
                <p>¿Enviar la orden con el disponible parcial?</p>
                <asp:ImageButton ID="imgEnviarConDisponibleParcial" runat="server" AlternateText="Enviar con disponible parcial" OnClick="imgEnviarConDisponibleParcial_Click" />
            </div></div></div>
        </div>

        <div class="modal fade" id="modDisponibleValidaCeroPor" tabindex="-1">
            <div class="modal-dialog"><div class="modal-content"><div class="modal-body">
                <h4>No hay disponible de ninguna partida de la orden</h4>
                <p>La orden no se puede enviar.</p>
            </div></div></div>
        </div>

        <div class="modal fade" id="modFavorito" tabindex="-1">
            <div class="modal-dialog"><div class="modal-content"><div class="modal-body">
                <h4>Productos favoritos</h4>
                <asp:DataGrid ID="grdFavorito" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:TemplateColumn HeaderText="Favorito">
                            <ItemTemplate>
                                <input type="hidden" id="hdnID_Producto" runat="server" value='<%# Eval("ID_Producto") %>' />
                                <input type="checkbox" id="chkID_Estatus" runat="server" checked='<%# Eval("ID_Estatus").ToString() == "1" %>' />
                            </ItemTemplate>
                        </asp:TemplateColumn>
                        <asp:BoundColumn DataField="Prd_ClaveProducto" HeaderText="Clave" />
                        <asp:BoundColumn DataField="Prd_Descripcion" HeaderText="Descripción" />
                    </Columns>
                </asp:DataGrid>
                <asp:ImageButton ID="imgGuardaFavorito" runat="server" AlternateText="Guardar favoritos" OnClick="imgGuardaFavorito_Click" />
            </div></div></div>
        </div>
    </form>
</body>
</html>
