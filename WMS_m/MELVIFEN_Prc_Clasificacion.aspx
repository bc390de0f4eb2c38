<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_Prc_Clasificacion" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Clasificación</title>
    <link rel="stylesheet" href="node_modules/bootstrap/dist/css/bootstrap.min.css" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/bootstrap/dist/js/bootstrap.min.js"></script>
    <script>
        // Abre la ventana para agregar un valor al catálogo indicado (hfTabla: 1 tallas ... 10 tipo de aplicación).
        function catalogo(tabla, titulo) {
            $('#hfTabla').val(tabla);
            $('#lblTituloCatalogo').text(titulo);
            $('#modCatalogo').modal();
            return false;
        }
        // Búsqueda de productos: lo escrito en txtFiltro se busca con el método de la página Producto_Disponible_WS y cada
        // producto es un renglón de grdDetalleMasivo; al abrir un renglón la página carga el producto por su clave.
        $(function () {
            $('#txtFiltro').on('input', function () {
                $.ajax({
                    type: 'POST', url: 'MELVIFEN_Prc_Clasificacion.aspx/Producto_Disponible_WS',
                    contentType: 'application/json; charset=utf-8', dataType: 'json',
                    data: JSON.stringify({ strBusqueda: $(this).val(), tempID_ProcedimientoDistribucion: 0 }),
                    success: function (r) {
                        var grid = $('#grdDetalleMasivo');
                        grid.find('tr:gt(0)').remove();
                        $.each(r.d, function (i, p) {
                            var renglon = $('<tr>').css('cursor', 'pointer').on('click', function () {
                                $('#txtUPC').val(p.Prd_ClaveProducto);
                                $('#imgBuscaUPC').click();
                            });
                            $.each([p.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, p.Prd_UPC, p.Prd_SKU, p.Prd_EAN], function (j, valor) {
                                renglon.append($('<td>').text(valor == null ? '' : valor));
                            });
                            grid.append(renglon);
                        });
                    }
                });
            });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="txtID_Roll" runat="server" />
        <input type="hidden" id="txtID_Producto_Seleccionado" runat="server" />
        <asp:HiddenField ID="Hiddenfield1" runat="server" />
        <div class="container">
            <h1>Clasificación</h1>
            <p>Control: <asp:Label ID="lblCotnrol" runat="server" /> &nbsp; Factura: <asp:Label ID="lblFactura" runat="server" />
               &nbsp; <span id="lblNavegacion" runat="server"></span></p>

            <asp:GridView ID="grdProductos" runat="server" AutoGenerateColumns="false" CssClass="table" OnRowCommand="grdProductos_RowCommand">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate><asp:Button ID="btnSeleccionar" runat="server" Text="Clasificar" CommandName="Select" CommandArgument='<%# Eval("Prd_ClaveProducto") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Prd_ClaveProducto" HeaderText="Producto" />
                    <asp:BoundField DataField="Prd_Descripcion" HeaderText="Descripción" />
                </Columns>
            </asp:GridView>

            <p>
                UPC <input type="text" id="txtUPC" runat="server" />
                <asp:ImageButton ID="imgBuscaUPC" runat="server" AlternateText="Buscar" OnClick="imgBuscaUPC_Click" />
                <asp:ImageButton ID="imgNuevo" runat="server" AlternateText="Nuevo" OnClick="imgNuevo_Click" />
                &nbsp; Buscar producto <input type="text" id="txtFiltro" runat="server" />
            </p>
            <asp:DataGrid ID="grdDetalleMasivo" runat="server" CssClass="table" />

            <h2>Producto</h2>
            <p>Clave <input type="text" id="txtClaveProducto" runat="server" readonly="readonly" />
               SKU <input type="text" id="txtSKU" runat="server" readonly="readonly" />
               EAN <input type="text" id="txtEAN" runat="server" readonly="readonly" />
               <a href="#" data-toggle="modal" data-target="#modAgregaProducto">Nuevo producto</a></p>
            <p>Descripción WMS<br /><asp:TextBox ID="txtDescripcion" runat="server" Columns="60" /></p>
            <p>Descripción del pedimento<br /><asp:TextBox ID="txtDescripcionPedimento" runat="server" Columns="60" /></p>
            <p>Descripción de la verificación<br /><asp:TextBox ID="txtDescripcionVerificacion" runat="server" Columns="60" /></p>
            <p>Descripción del previo<br /><asp:TextBox ID="txtDescripcionPrevio" runat="server" Columns="60" /></p>

            <h2>Clasificación</h2>
            <p>Clasificación sugerida <input type="text" id="txtClasificacionSugerida" runat="server" />
               Fracción arancelaria <input type="text" id="txtPreclasificacion" runat="server" maxlength="10" /></p>
            <p><label><input type="checkbox" id="chkProductoClasificado" runat="server" /> Producto clasificado</label>
               Clasificación confirmada <input type="text" id="txtClasificacionConfirmada" runat="server" onchange="$('#hfClasifcacionConfirmada').val(this.value);" />
               <asp:HiddenField ID="hfClasifcacionConfirmada" runat="server" />
               Clasificó <input type="text" id="txtPersona" runat="server" readonly="readonly" /></p>
            <p>País de origen (factura) <asp:DropDownList ID="ddl_PaisOrigenFactura" runat="server" />
               País de origen (tráfico) <asp:DropDownList ID="ddl_PaisOrigenTrafico" runat="server" /></p>
            <p>País de origen (previo) <asp:DropDownList ID="ddl_PaisOrigenPrevio" runat="server" />
               País vendedor <asp:DropDownList ID="ddl_PaisVendedor" runat="server" /></p>
            <p>Unidad de medida comercial <asp:DropDownList ID="ddl_UnidadMedida" runat="server" />
               Talla <asp:DropDownList ID="ddl_Talla" runat="server" /> <a href="#" onclick="return catalogo(1, 'Talla');">+</a></p>
            <p>Notas de la talla<br /><textarea id="txtTallaNotas" runat="server" cols="60" rows="2"></textarea></p>
            <p>Composición<br /><asp:TextBox ID="txtComposicion" runat="server" Columns="60" /></p>
            <p><label><input type="checkbox" id="chkRequiereUVA" runat="server" /> Requiere UVA</label>
               <label><input type="checkbox" id="chkProductoPrimeravez" runat="server" /> Producto por primera vez</label>
               <label><input type="checkbox" id="chkProductoExotico" runat="server" /> Producto exótico</label></p>
            <p>Género <asp:DropDownList ID="ddl_Genero" runat="server" /> <a href="#" onclick="return catalogo(2, 'Género');">+</a>
               Corte <asp:DropDownList ID="ddl_Corte" runat="server" /> <a href="#" onclick="return catalogo(3, 'Corte');">+</a>
               Forro <asp:DropDownList ID="ddl_Forro" runat="server" /> <a href="#" onclick="return catalogo(4, 'Forro');">+</a></p>
            <p>Suela <asp:DropDownList ID="ddl_Suela" runat="server" /> <a href="#" onclick="return catalogo(5, 'Suela');">+</a>
               Uso <asp:DropDownList ID="ddl_Uso" runat="server" /> <a href="#" onclick="return catalogo(6, 'Uso');">+</a>
               Partes que cubre <asp:DropDownList ID="ddl_PartesCubre" runat="server" /> <a href="#" onclick="return catalogo(7, 'Partes que cubre');">+</a></p>
            <p>Sistema de fabricación <asp:DropDownList ID="ddl_SistemaFabricacion" runat="server" /> <a href="#" onclick="return catalogo(8, 'Sistema de fabricación');">+</a>
               Tipo de prenda <asp:TextBox ID="txtTipoPrenda" runat="server" /></p>
            <p>Tejido <asp:DropDownList ID="ddl_TipoTejido" runat="server" /> <a href="#" onclick="return catalogo(9, 'Tejido');">+</a>
               Acabado <asp:TextBox ID="txtAcabado" runat="server" /></p>
            <p>Tipo de aplicación <asp:DropDownList ID="ddl_TipoAplicacion" runat="server" /> <a href="#" onclick="return catalogo(10, 'Tipo de aplicación');">+</a>
               Especie <asp:TextBox ID="txtEspecie" runat="server" /></p>
            <p>Observaciones<br /><textarea id="txtOsa_Observaciones" runat="server" cols="60" rows="3"></textarea></p>
            <p><label><input type="checkbox" id="chkConfirmaPrevio" runat="server" /> Confirma previo</label>
               Fecha <input type="text" id="txtFechaConfirmaPrevio" runat="server" readonly="readonly" />
               Usuario <input type="text" id="txtUsuarioConfirmaPrevio" runat="server" readonly="readonly" /></p>

            <h2>Normas</h2>
            <asp:GridView ID="grdNormasProducto" runat="server" AutoGenerateColumns="false" CssClass="table">
                <Columns>
                    <asp:BoundField DataField="Nom_Nombre" HeaderText="Norma" />
                    <asp:BoundField DataField="Tno_Descripcion" HeaderText="Tipo" />
                    <asp:BoundField DataField="Usuario" HeaderText="Usuario" />
                    <asp:BoundField DataField="Npr_FechaRegistro" HeaderText="Fecha" />
                </Columns>
            </asp:GridView>

            <h2>Kit</h2>
            <p>Producto <input type="text" id="txtBuscaSubProducto" runat="server" />
               <asp:ImageButton ID="imgBuscaSubProducto" runat="server" AlternateText="Buscar" OnClick="imgBuscaSubProducto_Click" />
               <asp:DropDownList ID="ddlSubProductos" runat="server" />
               Cantidad <input type="text" id="txtCantidadSubProducto" runat="server" size="5" />
               <asp:ImageButton ID="imgAgregaSubProducto" runat="server" AlternateText="Agregar" OnClick="imgAgregaSubProducto_Click" /></p>
            <asp:GridView ID="grdSubProductoClasificacion" runat="server" AutoGenerateColumns="false" CssClass="table" OnRowCommand="grdSubProductoClasificacion_RowCommand">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate><asp:Button ID="btnQuitar" runat="server" Text="Quitar" CommandName="Quitar" CommandArgument='<%# Eval("ID_SubProducto") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Prd_Descripcion" HeaderText="Descripción" />
                    <asp:BoundField DataField="Prk_Cantidad" HeaderText="Cantidad" />
                    <asp:BoundField DataField="Prd_ClaveProducto" HeaderText="Producto" />
                </Columns>
            </asp:GridView>

            <h2>Profepa</h2>
            <asp:GridView ID="grdProfepa" runat="server" AutoGenerateColumns="false" CssClass="table">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:CheckBox ID="chkProfepa" runat="server" Checked='<%# Eval("Seleccionado") %>' />
                            <asp:HiddenField ID="hfIdProfepa" runat="server" Value='<%# Eval("ID_Profepa") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Pro_Clave" HeaderText="Clave" />
                    <asp:BoundField DataField="Pro_NombreComun" HeaderText="Nombre común" />
                    <asp:BoundField DataField="Pro_NombreCientifico" HeaderText="Nombre científico" />
                    <asp:BoundField DataField="Pro_Apendice" HeaderText="Apéndice" />
                    <asp:BoundField DataField="Pro_Descripcion" HeaderText="Descripción" />
                </Columns>
            </asp:GridView>

            <h2>Discrepancias</h2>
            <asp:GridView ID="grdDiscrepancias" runat="server" AutoGenerateColumns="false" CssClass="table">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:CheckBox ID="chkDiscrepancia" runat="server" Checked='<%# Eval("Seleccionado") %>' />
                            <asp:HiddenField ID="hfIdDiscrepancias" runat="server" Value='<%# Eval("ID_Discrepancia") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Dis_Descripcion" HeaderText="Discrepancia" />
                </Columns>
            </asp:GridView>

            <p><asp:Button ID="btnGuardaclasificacion" runat="server" Text="Guardar clasificación" CssClass="btn btn-primary" OnClick="btnGuardaclasificacion_Click" /></p>
        </div>

        <div class="modal fade" id="modAgregaProducto" tabindex="-1" role="dialog">
            <div class="modal-dialog" role="document">
                <div class="modal-content">
                    <div class="modal-header"><h4 class="modal-title">Nuevo producto</h4></div>
                    <div class="modal-body">
                        <p>Clave <asp:TextBox ID="txtClaveProductoNuevo" runat="server" /></p>
                        <p>Descripción <asp:TextBox ID="txtDescripcionProductoNuevo" runat="server" Columns="40" /></p>
                        <p>País de origen <asp:DropDownList ID="ddlPaisOrigenProductoNuevo" runat="server" /></p>
                        <p>Estilo <asp:TextBox ID="txtEstiloProductoNuevo" runat="server" /></p>
                        <p>EAN <asp:TextBox ID="txtEANProductoNuevo" runat="server" /></p>
                        <p>Talla <asp:DropDownList ID="ddlTallaProductoNuevo" runat="server" /></p>
                    </div>
                    <div class="modal-footer">
                        <button type="button" class="btn btn-default" data-dismiss="modal">Cerrar</button>
                        <asp:Button ID="btnGuardaProductoNuevo" runat="server" Text="Guardar" CssClass="btn btn-primary" OnClick="btnGuardaProductoNuevo_Click" />
                    </div>
                </div>
            </div>
        </div>

        <div class="modal fade" id="modCatalogo" tabindex="-1" role="dialog">
            <div class="modal-dialog" role="document">
                <div class="modal-content">
                    <div class="modal-header"><h4 class="modal-title"><asp:Label ID="lblTituloCatalogo" runat="server" /></h4></div>
                    <div class="modal-body">Descripción <asp:TextBox ID="txtDescripcionCatalogo" runat="server" Columns="50" /><asp:HiddenField ID="hfTabla" runat="server" /></div>
                    <div class="modal-footer">
                        <button type="button" class="btn btn-default" data-dismiss="modal">Cancelar</button>
                        <asp:Button ID="btnActualizarCatalogo" runat="server" Text="Agregar" CssClass="btn btn-primary" OnClick="btnActualizarCatalogo_Click" />
                    </div>
                </div>
            </div>
        </div>
    </form>
</body>
</html>
