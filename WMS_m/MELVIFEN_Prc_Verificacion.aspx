<%@ Page Language="C#" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_Prc_Verificacion" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WMS Móvil - Verificación</title>
    <link rel="stylesheet" href="node_modules/bootstrap/dist/css/bootstrap.min.css" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/bootstrap/dist/js/bootstrap.min.js"></script>
    <script>
        // Marca el símbolo de cuidado guardado en cada grupo y guarda en su campo oculto el que se elija.
        $(function () {
            $('.cuidado').each(function () {
                var hf = $('#' + $(this).data('hf'));
                $(this).find('input[type=radio]').each(function () {
                    this.checked = (this.value === hf.val());
                    $(this).on('click', function () { hf.val(this.value); });
                });
            });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="hidden" id="txtID_Roll" runat="server" />
        <div class="container">
            <h1>Verificación</h1>
            <p>Control: <asp:Label ID="lblCotnrol" runat="server" /> &nbsp; Factura: <asp:Label ID="lblFactura" runat="server" /></p>
            <p>
                UPC <input type="text" id="txtUPC" runat="server" />
                <asp:ImageButton ID="imgBuscaUPC" runat="server" AlternateText="Buscar" OnClick="imgBuscaUPC_Click" />
                <asp:ImageButton ID="imgNuevo" runat="server" AlternateText="Nuevo" OnClick="imgNuevo_Click" />
            </p>

            <h2>Producto</h2>
            <p>Clave <input type="text" id="txtClaveProducto" runat="server" readonly="readonly" />
               SKU <input type="text" id="txtSKU" runat="server" readonly="readonly" />
               EAN <input type="text" id="txtEAN" runat="server" readonly="readonly" /></p>
            <p>Descripción del cliente<br /><asp:TextBox ID="txtDescripcionCliente" runat="server" TextMode="MultiLine" Columns="60" /></p>
            <p>Descripción WMS<br /><asp:TextBox ID="txtDescripcionWMS" runat="server" Columns="60" ReadOnly="true" /></p>
            <p>Descripción del pedimento<br /><asp:TextBox ID="txtDescripcionPedimento" runat="server" Columns="60" ReadOnly="true" /></p>
            <p>Descripción de la verificación<br /><asp:TextBox ID="txtDescripcionVerificacion" runat="server" Columns="60" /></p>
            <p>País de origen (factura) <asp:DropDownList ID="ddl_PaisOrigenFactura" runat="server" />
               País de origen (notas) <asp:DropDownList ID="ddl_PaisOrigenNotas" runat="server" /></p>
            <p>País de origen (previo) <asp:DropDownList ID="ddl_PaisOrigenPrevio" runat="server" />
               País vendedor <asp:DropDownList ID="ddl_PaisVendedor" runat="server" /></p>
            <p><label><input type="checkbox" id="chkProductoPrimeravez" runat="server" disabled="disabled" /> Producto por primera vez</label>
               <label><input type="checkbox" id="chkProductoExotico" runat="server" disabled="disabled" /> Producto exótico</label></p>
            <p>Composición<br /><asp:TextBox ID="txtComposicion" runat="server" Columns="60" /></p>

            <h2>Normas</h2>
            <p>Tipo de norma <asp:DropDownList ID="ddl_TipoNormaVerificacion" runat="server" />
               Norma <asp:DropDownList ID="ddl_NormaUVa" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_NormaUVa_SelectedIndexChanged" />
               <asp:ImageButton ID="imgAgregaNormaSUVA" runat="server" AlternateText="Agregar norma" OnClick="imgAgregaNormaSUVA_Click" /></p>
            <asp:GridView ID="grdNormasProducto" runat="server" AutoGenerateColumns="false" DataKeyNames="ID_TipoNorma"
                CssClass="table" OnRowCommand="grdNormasProducto_RowCommand" OnRowDataBound="grdNormasProducto_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Nom_Nombre" HeaderText="Norma" />
                    <asp:BoundField DataField="Tno_Descripcion" HeaderText="Tipo" />
                    <asp:BoundField DataField="Usuario" HeaderText="Usuario" />
                    <asp:BoundField DataField="Npr_FechaRegistro" HeaderText="Fecha" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="btnQuitarNormaProducto" runat="server" CommandName="Quitar" CommandArgument='<%# Eval("ID_NormaProducto") %>' Text="Quitar" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>

            <h2>Etiqueta</h2>
            <p>Contenido <asp:TextBox ID="txtContenido" runat="server" />
               Talla <asp:DropDownList ID="ddl_Talla" runat="server" />
               Talla extraordinaria <asp:TextBox ID="txt_TallaExtraordinaria" runat="server" /></p>
            <p>Marca <asp:TextBox ID="txtMarca" runat="server" />
               Tipo de etiqueta
               <asp:DropDownList ID="ddlTipoEtiqueta" runat="server">
                   <asp:ListItem Value="-1" Text="Seleccione..." />
                   <asp:ListItem Value="1" Text="Adherible" />
                   <asp:ListItem Value="2" Text="Cosida" />
                   <asp:ListItem Value="3" Text="Colgante" />
                   <asp:ListItem Value="4" Text="Impresa en el empaque" />
               </asp:DropDownList>
               Etiqueta de insumos
               <asp:DropDownList ID="ddlTipoEtiquetaInsumos" runat="server">
                   <asp:ListItem Value="-1" Text="Seleccione..." />
                   <asp:ListItem Value="1" Text="Adherible" />
                   <asp:ListItem Value="2" Text="Colgante" />
                   <asp:ListItem Value="3" Text="Sin insumos" />
               </asp:DropDownList></p>
            <p>Estatus: <asp:Label ID="lblEstatusEtiqueta" runat="server" /> &nbsp; Verificó: <asp:Label ID="lblUsuario" runat="server" />
               &nbsp; Fecha: <asp:Label ID="lblFechaVerifica" runat="server" /></p>

            <h2>Instrucciones de cuidado</h2>
            <p><b>Lavado</b></p>
            <div class="cuidado" data-hf="hfLavado">
                <asp:Repeater ID="rptLavado" runat="server" OnItemDataBound="rptLavado_ItemDataBound">
                    <ItemTemplate>
                        <label class="radio-inline"><input type="radio" name="Lavado" value="<%# Eval("Id_InstruccionCuidado") %>" />
                            <b><%# Eval("Simbolo") %></b> <%# Eval("DescripcionCuidado") %></label>
                        <asp:Repeater ID="rptSlides" runat="server" />
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:HiddenField ID="hfLavado" runat="server" Value="-1" />
            <p><b>Blanqueado</b></p>
            <div class="cuidado" data-hf="hfBlanqueado">
                <asp:Repeater ID="rptBlanqueado" runat="server">
                    <ItemTemplate>
                        <label class="radio-inline"><input type="radio" name="Blanqueado" value="<%# Eval("Id_InstruccionCuidado") %>" />
                            <b><%# Eval("Simbolo") %></b> <%# Eval("DescripcionCuidado") %></label>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:HiddenField ID="hfBlanqueado" runat="server" Value="-1" />
            <p><b>Secado</b></p>
            <div class="cuidado" data-hf="hfSecado">
                <asp:Repeater ID="rptSecado" runat="server">
                    <ItemTemplate>
                        <label class="radio-inline"><input type="radio" name="Secado" value="<%# Eval("Id_InstruccionCuidado") %>" />
                            <b><%# Eval("Simbolo") %></b> <%# Eval("DescripcionCuidado") %></label>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:HiddenField ID="hfSecado" runat="server" Value="-1" />
            <p><b>Planchado</b></p>
            <div class="cuidado" data-hf="hfPlanchado">
                <asp:Repeater ID="rptPlanchado" runat="server">
                    <ItemTemplate>
                        <label class="radio-inline"><input type="radio" name="Planchado" value="<%# Eval("Id_InstruccionCuidado") %>" />
                            <b><%# Eval("Simbolo") %></b> <%# Eval("DescripcionCuidado") %></label>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:HiddenField ID="hfPlanchado" runat="server" Value="-1" />
            <p><b>Proceso profesional</b></p>
            <div class="cuidado" data-hf="hfProfesional">
                <asp:Repeater ID="rptProfesional" runat="server">
                    <ItemTemplate>
                        <label class="radio-inline"><input type="radio" name="Profesional" value="<%# Eval("Id_InstruccionCuidado") %>" />
                            <b><%# Eval("Simbolo") %></b> <%# Eval("DescripcionCuidado") %></label>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:HiddenField ID="hfProfesional" runat="server" Value="-1" />
            <p><b>Secado natural</b></p>
            <div class="cuidado" data-hf="hfSecadoNatural">
                <asp:Repeater ID="rptSecadoNatural" runat="server">
                    <ItemTemplate>
                        <label class="radio-inline"><input type="radio" name="SecadoNatural" value="<%# Eval("Id_InstruccionCuidado") %>" />
                            <b><%# Eval("Simbolo") %></b> <%# Eval("DescripcionCuidado") %></label>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <asp:HiddenField ID="hfSecadoNatural" runat="server" Value="-1" />
            <p>Otras instrucciones<br /><asp:TextBox ID="txtInstruccionesCuidado" runat="server" Columns="60" /></p>

            <h2>Materiales</h2>
            <p>Composición del corte <asp:TextBox ID="txtComposicionCorte" runat="server" />
               Forro <asp:TextBox ID="txtForro" runat="server" />
               Relleno, aplicación o suela <asp:TextBox ID="txtRellenoAplicacionSuela" runat="server" /></p>

            <h2>Precauciones</h2>
            <p><asp:DropDownList ID="ddlPrecacionesTipoProducto" runat="server" />
               <asp:ImageButton ID="imgAgregaPrecaucion" runat="server" AlternateText="Agregar precaución" OnClick="imgAgregaPrecaucion_Click" /></p>
            <asp:GridView ID="grdPrecauciones" runat="server" AutoGenerateColumns="false" CssClass="table" OnRowCommand="grdPrecauciones_RowCommand">
                <Columns>
                    <asp:BoundField DataField="Prp_Descripcion" HeaderText="Precaución" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="btnQuitarPrecaucion" runat="server" CommandName="Quitar" Text="Quitar"
                                CommandArgument='<%# Eval("ID_Producto") + "|" + Eval("ID_Precaucion") + "|" + Eval("ID_SubPrecaucion") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>

            <h2>Otros datos</h2>
            <p>Características electronominales <asp:DropDownList ID="ddl_CaracteristicasElectroniminales" runat="server" AutoPostBack="true"
                   OnSelectedIndexChanged="ddl_CaracteristicasElectroniminales_SelectedIndexChanged" />
               <asp:TextBox ID="txtCaracteristicasElectronominales" runat="server" /></p>
            <p>Ingredientes <asp:TextBox ID="txtIngredientes" runat="server" />
               Edad recomendada <asp:DropDownList ID="ddlEdadRecomendada" runat="server" /></p>
            <p>Importador<br /><asp:TextBox ID="txtImportador" runat="server" Columns="60" /></p>
            <p>Tamaño de fuente
               <asp:DropDownList ID="ddlTamañoFuente" runat="server">
                   <asp:ListItem Value="8" Text="8" />
                   <asp:ListItem Value="10" Text="10" Selected="True" />
                   <asp:ListItem Value="12" Text="12" />
               </asp:DropDownList></p>
            <p><asp:Button ID="btnEtiquetar" runat="server" Text="Etiquetar" OnClick="btnEtiquetar_Click" />
               <asp:Button ID="btnGuardaVerificacion" runat="server" Text="Guardar" OnClick="btnGuardaVerificacion_Click" /></p>

            <h2>Búsqueda</h2>
            <p><input type="text" id="txtFiltro" runat="server" /><input type="hidden" id="txtID_Producto_Seleccionado" runat="server" /></p>
            <asp:DataGrid ID="grdDetalleMasivo" runat="server" AutoGenerateColumns="false" CssClass="table">
                <Columns>
                    <asp:BoundColumn DataField="prd_ClaveProducto" HeaderText="Clave" />
                    <asp:BoundColumn DataField="prd_Descripcion" HeaderText="Descripción" />
                    <asp:BoundColumn DataField="prd_UPC" HeaderText="UPC" />
                    <asp:BoundColumn DataField="prd_EAN" HeaderText="EAN" />
                    <asp:BoundColumn DataField="prd_SKU" HeaderText="SKU" />
                </Columns>
            </asp:DataGrid>
        </div>

        <div class="modal fade" id="modActualizaCatalogo" tabindex="-1" role="dialog">
            <div class="modal-dialog" role="document">
                <div class="modal-content">
                    <div class="modal-header"><h4 class="modal-title"><asp:Label ID="lblTituloCatalogo" runat="server" /></h4></div>
                    <div class="modal-body">Descripción <asp:TextBox ID="txtDescripcionCatalogo" runat="server" Columns="50" /></div>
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
