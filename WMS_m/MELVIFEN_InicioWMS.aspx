<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.master" AutoEventWireup="true" Inherits="WMS_m.MELVIFEN_InicioWMS" %>
<%@ Register TagPrefix="wms" Namespace="WMS_m" Assembly="WMS_m" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server">
    <script type="text/javascript">
        function HideLabel() { setTimeout(function () { $('.mensaje').html(''); }, 5000); }
        $(function () {
            var tab = $('#<%= TabName.ClientID %>').val() || 'clasificacion';
            $('.nav-tabs a[href="#' + tab + '"]').tab('show');
            var sub = $('#<%= SubTabName.ClientID %>').val();
            if (sub) { $('.nav-pills a[href="#' + sub + '"]').tab('show'); }
            $('.nav-tabs a').on('shown.bs.tab', function (e) { $('#<%= TabName.ClientID %>').val($(e.target).attr('href').substr(1)); });
            $('.nav-pills a').on('shown.bs.tab', function (e) { $('#<%= SubTabName.ClientID %>').val($(e.target).attr('href').substr(1)); });
        });
    </script>
</asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="TabName" runat="server" />
    <asp:HiddenField ID="SubTabName" runat="server" />
    <asp:HiddenField ID="hfCuenta" runat="server" />
    <asp:HiddenField ID="hfLatitude" runat="server" />
    <asp:HiddenField ID="hfLongitude" runat="server" />
    <asp:HiddenField ID="hfAddress" runat="server" />
    <asp:HiddenField ID="hfProductoControl" runat="server" />
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <input type="hidden" id="txtID_Incidencia" runat="server" />

    <p>
        <asp:Image ID="Avatar" runat="server" AlternateText="Usuario" />
        <asp:ImageButton ID="imgBrilatix" runat="server" AlternateText="Brilatix" OnClick="imgBrilatix_Click" />
        <asp:ImageButton ID="imgLorrenia" runat="server" AlternateText="Lorrenia" OnClick="imgLorrenia_Click" />
        <asp:ImageButton ID="imgSolterio" runat="server" AlternateText="Solterio" OnClick="imgSolterio_Click" />
    </p>

    <ul class="nav nav-tabs">
        <li><a href="#clasificacion" data-toggle="tab">Clasificación</a></li>
        <li><a href="#verificacion" data-toggle="tab">Verificación</a></li>
        <li><a href="#documentos" data-toggle="tab">Documentos <asp:ImageButton ID="imgDocumentos" runat="server" AlternateText="Documentos" OnClick="imgDocumentos_Click" /></a></li>
        <li><a href="#distribucion" data-toggle="tab">Distribución <asp:ImageButton ID="imgDistribucion" runat="server" AlternateText="Distribución" /></a></li>
    </ul>

    <div class="tab-content">
        <%-- Clasificación --%>
        <div class="tab-pane" id="clasificacion">
            <ul class="nav nav-pills">
                <li><a href="#ControlC" data-toggle="pill">Por control <asp:ImageButton ID="imgFotableControlC" runat="server" AlternateText="Actualizar" OnClick="imgFotableControlC_Click" /></a></li>
                <li><a href="#CatalogoC" data-toggle="pill">Catálogo <asp:ImageButton ID="imgFotableCatalagoC" runat="server" AlternateText="Actualizar" OnClick="imgFotableCatalagoC_Click" /></a></li>
            </ul>
            <div class="tab-content">
                <div class="tab-pane" id="ControlC">
                    <h4>Controles <asp:Label ID="lblNumeroControlesC" runat="server" /></h4>
                    <input type="text" id="txtBuscarOrdenControl" runat="server" placeholder="Control o factura" />
                    <asp:ImageButton ID="imgBuscarOrdenControl" runat="server" AlternateText="Buscar controles" OnClick="imgBuscarOrdenControl_Click" />
                    <wms:GridViewWMS ID="grdClasificacionControl" runat="server" AutoGenerateColumns="false" DataKeyNames="NumeroControl" CssClass="table"
                        AllowPaging="true" PageSize="10" OnPageIndexChanging="grdClasificacionControl_PageIndexChanging" OnRowCommand="grdClasificacionControl_RowCommand">
                        <Columns>
                            <%-- La búsqueda lee el control en la primera celda y la paginación en la segunda. --%>
                            <asp:BoundField DataField="NumeroControl" HeaderStyle-CssClass="hidden" ItemStyle-CssClass="hidden" />
                            <asp:BoundField DataField="NumeroControl" HeaderText="Control" />
                            <asp:TemplateField HeaderText="Facturas">
                                <ItemTemplate>
                                    <wms:GridViewWMS ID="grdFacturaControl" runat="server" AutoGenerateColumns="false" CssClass="table" OnRowCommand="grdFacturaControl_RowCommand">
                                        <Columns>
                                            <asp:BoundField DataField="Factura" HeaderText="Factura" />
                                            <asp:BoundField DataField="Productos" HeaderText="Productos" />
                                            <asp:TemplateField>
                                                <ItemTemplate>
                                                    <asp:Button ID="btnFactura" runat="server" Text="Abrir" CommandName="Select" CommandArgument='<%# Eval("Factura") + "|" + Eval("NumeroControl") %>' />
                                                </ItemTemplate>
                                            </asp:TemplateField>
                                        </Columns>
                                    </wms:GridViewWMS>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:Button ID="btnControl" runat="server" Text="Abrir" CommandName="Select" CommandArgument='<%# Eval("NumeroControl") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </wms:GridViewWMS>

                    <h4>Productos <asp:Label ID="lblNumeroProductos" runat="server" />
                        Control <asp:Label ID="lblControlClasificacion" runat="server" />
                        Factura <asp:Label ID="lblFacturaClasificacion" runat="server" /></h4>
                    <p>
                        <input type="checkbox" id="chkPrimeraVez" runat="server" /> Primera vez <asp:Label ID="lblCantidadPrimeraVez" runat="server" />
                        <input type="checkbox" id="chkPrevio" runat="server" /> Confirmó previo <asp:Label ID="lblCantidadConfirmaPrevio" runat="server" />
                        <input type="checkbox" id="chkClasificados" runat="server" /> Con clasificación <asp:Label ID="lblCantidadConClasificacion" runat="server" />
                        <input type="checkbox" id="chkConfirmados" runat="server" /> Con confirmación <asp:Label ID="lblCantidadSinConfirmacion" runat="server" />
                        <input type="checkbox" id="chkDiscrepancia" runat="server" /> Con discrepancia <asp:Label ID="lblCantidadConDiscrepancia" runat="server" />
                    </p>
                    <p>
                        Clasificó <asp:DropDownList ID="ddlPersona" runat="server" />
                        <asp:ImageButton ID="imgMELVIFEN_btnAceptarBusqueda" runat="server" AlternateText="Aceptar" OnClick="imgMELVIFEN_btnAceptarBusqueda_Click" />
                    </p>
                    <p>
                        <input type="text" id="txtCajaNaranja" runat="server" placeholder="Caja naranja" />
                        <input type="text" id="txtBuscaOrdenSalida" runat="server" placeholder="Producto" />
                        <asp:ImageButton ID="imgBuscaOrdenSalida" runat="server" AlternateText="Buscar producto" OnClick="imgBuscaOrdenSalida_Click" />
                        <asp:ImageButton ID="imgBuscarProductoClasificacion" runat="server" AlternateText="Productos por clasificar" OnClick="imgBuscarProductoClasificacion_Click" />
                        <span id="lblResultado" runat="server" class="mensaje"></span>
                    </p>
                    <wms:GridViewWMS ID="grdProductoControlClasificacion" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="table"
                        AllowPaging="true" PageSize="20" OnPageIndexChanging="grdProductoControlClasificacion_PageIndexChanging" OnRowCommand="grdProductoControlClasificacion_RowCommand">
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:Button ID="btnClasificar" runat="server" Text="Clasificar" CommandName="Select" CommandArgument='<%# Eval("ID") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="clasi_NumParte" HeaderText="Producto" />
                            <asp:BoundField DataField="Prd_Descripcion" HeaderText="Descripción" />
                            <asp:BoundField DataField="Factura" HeaderText="Factura" />
                            <asp:BoundField DataField="Bulto" HeaderText="Caja" />
                            <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
                            <asp:BoundField DataField="Prd_UPC" HeaderText="UPC" />
                            <asp:BoundField DataField="Prd_EAN" HeaderText="EAN" />
                            <asp:BoundField DataField="Prd_SKU" HeaderText="SKU" />
                            <asp:BoundField DataField="PrimeraVez" HeaderText="Primera vez" />
                            <asp:BoundField DataField="cla_ConfirmaPrevio" HeaderText="Confirmó previo" />
                            <asp:BoundField DataField="Clasificado" HeaderText="Clasificado" />
                            <asp:BoundField DataField="Confirmado" HeaderText="Confirmado" />
                            <asp:BoundField DataField="Discrepancia" HeaderText="Discrepancia" />
                            <asp:BoundField DataField="cla_FraccionArancelaria" HeaderText="Fracción" />
                        </Columns>
                    </wms:GridViewWMS>
                    <p>
                        <input type="text" id="txtNumeroCaja" runat="server" placeholder="Número de caja" />
                        <input type="text" id="txtProductoClasificacion" runat="server" placeholder="Producto" />
                        <asp:ImageButton ID="imgBuscaProductoClasificacion" runat="server" AlternateText="Buscar en caja" OnClick="imgBuscaProductoClasificacion_Click" />
                        <span id="lblMensajeProductoClasificacion" runat="server"></span>
                        <asp:ImageButton ID="imgMELVIFEN_Prc_OrdenSalidaCabEditEs" runat="server" AlternateText="Clasificar" OnClick="imgMELVIFEN_Prc_OrdenSalidaCabEditEs_Click" />
                        <asp:ImageButton ID="imgMELVIFEN_Prc_OrdenSalidaCabEs" runat="server" AlternateText="Clasificar producto" OnClick="imgMELVIFEN_Prc_OrdenSalidaCabEs_Click" />
                    </p>
                    <h4><asp:Label ID="Label2" runat="server" Text="Ruta óptima" /> <asp:Label ID="lblRutaOptimaClasificacion" runat="server" /></h4>
                    <asp:GridView ID="grdRutaOptimaClasificacion" runat="server" AutoGenerateColumns="false" CssClass="table"
                        AllowPaging="true" PageSize="20" OnPageIndexChanging="grdRutaOptimaClasificacion_PageIndexChanging">
                        <Columns>
                            <asp:BoundField DataField="Ubicacion" HeaderText="Ubicación" />
                            <asp:BoundField DataField="Bulto" HeaderText="Caja" />
                            <asp:BoundField DataField="Producto" HeaderText="Producto" />
                            <asp:BoundField DataField="Descripcion" HeaderText="Descripción" />
                            <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
                        </Columns>
                    </asp:GridView>
                </div>
                <div class="tab-pane" id="CatalogoC">
                    <h4>Productos <asp:Label ID="lblNumeroProductosCat" runat="server" /></h4>
                    <p>
                        <input type="checkbox" id="chkPrimeraVezP" runat="server" /> Primera vez <asp:Label ID="lblCantidadPrimeraVezCat" runat="server" />
                        <input type="checkbox" id="chkPrevioP" runat="server" /> Confirmó previo <asp:Label ID="lblCantidadConfirmaPrevioCat" runat="server" />
                        <input type="checkbox" id="chkClasificadosP" runat="server" /> Con clasificación <asp:Label ID="lblCantidadConClasificacionCat" runat="server" />
                        <input type="checkbox" id="chkConfirmadosP" runat="server" /> Con confirmación <asp:Label ID="lblCantidadSinConfirmacionCat" runat="server" />
                        <input type="checkbox" id="chkDiscrepanciaP" runat="server" /> Con discrepancia <asp:Label ID="lblCantidadConDiscrepanciaCat" runat="server" />
                    </p>
                    <input type="text" id="txtBuscaProducto" runat="server" placeholder="Producto" />
                    <asp:ImageButton ID="imgBuscaProductos" runat="server" AlternateText="Buscar productos" OnClick="imgBuscaProductos_Click" />
                    <asp:ImageButton ID="imgActualizaFotable" runat="server" AlternateText="Actualizar" OnClick="imgActualizaFotable_Click" />
                    <wms:GridViewWMS ID="grdProducto" runat="server" AutoGenerateColumns="false" CssClass="table"
                        AllowPaging="true" PageSize="20" OnPageIndexChanging="grdProducto_PageIndexChanging" OnRowCommand="grdProducto_RowCommand">
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:Button ID="btnClasificarCat" runat="server" Text="Clasificar" CommandName="Select" CommandArgument='<%# Eval("ID") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="clasi_NumParte" HeaderText="Producto" />
                            <asp:BoundField DataField="Prd_Descripcion" HeaderText="Descripción" />
                            <asp:BoundField DataField="Control" HeaderText="Control" />
                            <asp:BoundField DataField="Factura" HeaderText="Factura" />
                            <asp:BoundField DataField="Prd_UPC" HeaderText="UPC" />
                            <asp:BoundField DataField="Prd_EAN" HeaderText="EAN" />
                            <asp:BoundField DataField="Prd_SKU" HeaderText="SKU" />
                            <asp:BoundField DataField="PrimeraVez" HeaderText="Primera vez" />
                            <asp:BoundField DataField="cla_ConfirmaPrevio" HeaderText="Confirmó previo" />
                            <asp:BoundField DataField="Clasificado" HeaderText="Clasificado" />
                            <asp:BoundField DataField="Confirmado" HeaderText="Confirmado" />
                            <asp:BoundField DataField="Discrepancia" HeaderText="Discrepancia" />
                        </Columns>
                    </wms:GridViewWMS>
                </div>
            </div>
        </div>

        <%-- Verificación --%>
        <div class="tab-pane" id="verificacion">
            <ul class="nav nav-pills">
                <li><a href="#ControlV" data-toggle="pill">Por control <asp:ImageButton ID="imgFotableControlV" runat="server" AlternateText="Actualizar" OnClick="imgFotableControlV_Click" /></a></li>
                <li><a href="#CatalogoV" data-toggle="pill">Catálogo <asp:ImageButton ID="imgFotableCatalogoV" runat="server" AlternateText="Actualizar" OnClick="imgFotableCatalogoV_Click" /></a></li>
            </ul>
            <div class="tab-content">
                <div class="tab-pane" id="ControlV">
                    <h4>Controles <asp:Label ID="lblNumeroControlesV" runat="server" /></h4>
                    Del <input type="text" id="txtdtp3" runat="server" placeholder="aaaa-mm-dd" />
                    al <input type="text" id="txtdtp4" runat="server" placeholder="aaaa-mm-dd" />
                    <input type="text" id="txtBuscarOrdenControlVerificacion" runat="server" placeholder="Control o factura" />
                    <asp:ImageButton ID="imgBuscarControlVeficacion" runat="server" AlternateText="Buscar controles" OnClick="imgBuscarControlVeficacion_Click" />
                    <wms:GridViewWMS ID="grdVerificacionControl" runat="server" AutoGenerateColumns="false" DataKeyNames="NumeroControl" CssClass="table"
                        AllowPaging="true" PageSize="10" OnPageIndexChanging="grdVerificacionControl_PageIndexChanging" OnRowCommand="grdVerificacionControl_RowCommand">
                        <Columns>
                            <asp:BoundField DataField="NumeroControl" HeaderText="Control" />
                            <asp:TemplateField HeaderText="Facturas">
                                <ItemTemplate>
                                    <wms:GridViewWMS ID="grdFacturaVerificacion" runat="server" AutoGenerateColumns="false" CssClass="table" OnRowCommand="grdFacturaVerificacion_RowCommand">
                                        <Columns>
                                            <asp:BoundField DataField="Factura" HeaderText="Factura" />
                                            <asp:BoundField DataField="Productos" HeaderText="Productos" />
                                            <asp:TemplateField>
                                                <ItemTemplate>
                                                    <asp:Button ID="btnFacturaV" runat="server" Text="Abrir" CommandName="Select" CommandArgument='<%# Eval("Factura") + "|" + Eval("NumeroControl") %>' />
                                                </ItemTemplate>
                                            </asp:TemplateField>
                                        </Columns>
                                    </wms:GridViewWMS>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:Button ID="btnControlV" runat="server" Text="Abrir" CommandName="Select" CommandArgument='<%# Eval("NumeroControl") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </wms:GridViewWMS>

                    <h4>Productos <asp:Label ID="lblNumeroProductosV" runat="server" />
                        Control <asp:Label ID="lblControlVerificacion" runat="server" />
                        Factura <asp:Label ID="lblFacturaVerificacion" runat="server" /></h4>
                    <p>
                        <input type="checkbox" id="chkEtiquetados" runat="server" /> No etiquetados <asp:Label ID="lblCantidadNoEtiquetados" runat="server" />
                        <input type="checkbox" id="chkRequierUVA" runat="server" /> Requiere UVA <asp:Label ID="lblCantidadRequiereUVA" runat="server" />
                        Verificó <asp:DropDownList ID="ddlPersonaVerifico" runat="server" />
                    </p>
                    <p>
                        <input type="text" id="txtBuscarVerficacion" runat="server" placeholder="Producto" />
                        <asp:ImageButton ID="imgBuscarProductoVerificacion" runat="server" AlternateText="Buscar producto" OnClick="imgBuscarProductoVerificacion_Click" />
                        <span id="lblResultadoVerificacion" runat="server" class="mensaje"></span>
                    </p>
                    <wms:GridViewWMS ID="grdProductoControlVerificacion" runat="server" AutoGenerateColumns="false" CssClass="table"
                        AllowPaging="true" PageSize="20" OnPageIndexChanging="grdProductoControlVerificacion_PageIndexChanging" OnRowCommand="grdProductoControlVerificacion_RowCommand">
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:Button ID="btnVerificar" runat="server" Text="Verificar" CommandName="Select" CommandArgument='<%# Eval("prd_clave") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="prd_clave" HeaderText="Producto" />
                            <asp:BoundField DataField="Descripcion" HeaderText="Descripción" />
                            <asp:BoundField DataField="Factura" HeaderText="Factura" />
                            <asp:BoundField DataField="Bulto" HeaderText="Caja" />
                            <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
                            <asp:BoundField DataField="Etiquetado" HeaderText="Etiquetado" />
                            <asp:BoundField DataField="RequiereUVA" HeaderText="Requiere UVA" />
                        </Columns>
                    </wms:GridViewWMS>
                    <p>
                        <input type="text" id="txtProductoVerificacion" runat="server" placeholder="EAN del producto" />
                        <asp:ImageButton ID="imgBuscaProducto" runat="server" AlternateText="Buscar etiqueta" OnClick="imgBuscaProducto_Click" />
                        <span id="lblMensajeProductoVerificacion" runat="server"></span>
                        <asp:ImageButton ID="imgMELVIFEN_PrcSeguimientoGuias" runat="server" AlternateText="Verificar" OnClick="imgMELVIFEN_PrcSeguimientoGuias_Click" />
                    </p>
                    <h4>Ruta óptima</h4>
                    <asp:GridView ID="grdRutaOptimaVerificacion" runat="server" AutoGenerateColumns="false" CssClass="table"
                        AllowPaging="true" PageSize="20" OnPageIndexChanging="grdRutaOptimaVerificacion_PageIndexChanging">
                        <Columns>
                            <asp:BoundField DataField="Ubicacion" HeaderText="Ubicación" />
                            <asp:BoundField DataField="Bulto" HeaderText="Caja" />
                            <asp:BoundField DataField="Producto" HeaderText="Producto" />
                            <asp:BoundField DataField="Descripcion" HeaderText="Descripción" />
                            <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
                        </Columns>
                    </asp:GridView>
                </div>
                <div class="tab-pane" id="CatalogoV">
                    <h4>Productos <asp:Label ID="lblNumeroProductosVCat" runat="server" /></h4>
                    <p>
                        <input type="checkbox" id="chkEtiquetadosV" runat="server" /> Etiquetados <asp:Label ID="lblCantidadNoEtiquetadosCat" runat="server" />
                        <input type="checkbox" id="chkRequierUVAV" runat="server" /> Requiere UVA <asp:Label ID="lblCantidadRequiereUVACat" runat="server" />
                    </p>
                    <input type="text" id="txtProductoVerifica" runat="server" placeholder="Producto" />
                    <asp:ImageButton ID="imgProductoVerifica" runat="server" AlternateText="Buscar productos" OnClick="imgProductoVerifica_Click" />
                    <wms:GridViewWMS ID="grdProductoVerifica" runat="server" AutoGenerateColumns="false" CssClass="table"
                        AllowPaging="true" PageSize="20" OnPageIndexChanging="grdProductoVerifica_PageIndexChanging" OnRowCommand="grdProductoVerifica_RowCommand">
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:Button ID="btnVerificarCat" runat="server" Text="Verificar" CommandName="Select" CommandArgument='<%# Eval("prd_clave") %>' />
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="prd_clave" HeaderText="Producto" />
                            <asp:BoundField DataField="Descripcion" HeaderText="Descripción" />
                            <asp:BoundField DataField="Control" HeaderText="Control" />
                            <asp:BoundField DataField="Factura" HeaderText="Factura" />
                            <asp:BoundField DataField="Etiquetado" HeaderText="Etiquetado" />
                            <asp:BoundField DataField="RequiereUVA" HeaderText="Requiere UVA" />
                            <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
                        </Columns>
                    </wms:GridViewWMS>
                </div>
            </div>
        </div>

        <%-- Documentos --%>
        <div class="tab-pane" id="documentos">
            <p>
                Control <input type="text" id="txtControlDoc" runat="server" />
                <asp:ImageButton ID="imgBuscarControlDoc" runat="server" AlternateText="Control" />
                Factura <input type="text" id="txtFacturaDoc" runat="server" />
                <asp:ImageButton ID="imgBuscarFacturaDoc" runat="server" AlternateText="Factura" />
                Caja <input type="text" id="txtBultoDoc" runat="server" />
            </p>
            <p>
                Producto <input type="text" id="txtProductoDoc" runat="server" />
                <asp:ImageButton ID="imgBuscarProductoDoc" runat="server" AlternateText="Producto" />
                Ticket de salida <input type="text" id="txtTicketSalidaDoc" runat="server" />
                <asp:ImageButton ID="imgBuscarTicketSalidaDoc" runat="server" AlternateText="Ticket" />
            </p>
            <p>
                Notas <textarea id="txtNotasDoc" runat="server"></textarea>
                <button type="submit" id="btnBuscarArchivos" runat="server" onserverclick="btnBuscarArchivos_ServerClick">Buscar archivos</button>
            </p>
            <p>
                <input type="file" id="fuArchivos" runat="server" />
                <button type="submit" id="btnRelacionaArchivos" runat="server" onserverclick="btnRelacionaArchivos_ServerClick">Relacionar archivo</button>
            </p>
            <asp:GridView ID="grdArchivos" runat="server" AutoGenerateColumns="false" DataKeyNames="Archivo,Rea_NombreArchivo,Rea_Url" CssClass="table">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <input type="checkbox" id="chkArchivo" runat="server" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Producto" HeaderText="Producto" />
                    <asp:BoundField DataField="Control" HeaderText="Control" />
                    <asp:BoundField DataField="Factura" HeaderText="Factura" />
                    <asp:BoundField DataField="Bulto" HeaderText="Caja" />
                    <asp:BoundField DataField="Notas" HeaderText="Notas" />
                    <asp:BoundField DataField="Agrego" HeaderText="Agregó" />
                    <asp:BoundField DataField="Fecha" HeaderText="Fecha" />
                </Columns>
            </asp:GridView>
            <p>
                <button type="submit" id="btnEnviar" runat="server" onserverclick="btnEnviar_ServerClick">Enviar por correo</button>
                <button type="submit" id="btnConvertirOrdenSalida" runat="server" onserverclick="btnConvertirOrdenSalida_ServerClick">Orden de salida firmada (PDF)</button>
            </p>
            <div class="modal fade" id="modEnviaArchivos" tabindex="-1" role="dialog">
                <div class="modal-dialog" role="document">
                    <div class="modal-content">
                        <div class="modal-header"><h4 class="modal-title">Enviar archivos</h4></div>
                        <div class="modal-body">
                            <p>Para <asp:TextBox ID="txtEnviarPara" runat="server" CssClass="form-control" /></p>
                            <p>Asunto <asp:TextBox ID="txtEnviarAsunto" runat="server" CssClass="form-control" /></p>
                            <p>Mensaje <asp:TextBox ID="txtEnviarMensaje" runat="server" TextMode="MultiLine" CssClass="form-control" /></p>
                        </div>
                        <div class="modal-footer">
                            <asp:Button ID="btnEnviarCorreo" runat="server" Text="Enviar" CssClass="btn btn-primary" OnClick="btnEnviarCorreo_Click" />
                        </div>
                    </div>
                </div>
            </div>
        </div>

        <%-- Distribución --%>
        <div class="tab-pane" id="distribucion">
            <h4>Manifiestos <asp:Label ID="lblNumeroManifiestos" runat="server" /></h4>
            Operador <asp:DropDownList ID="ddlOperador" runat="server" />
            <input type="text" id="txtBuscarManifiesto" runat="server" placeholder="Manifiesto" />
            <asp:ImageButton ID="imgBuscarManifiesto" runat="server" AlternateText="Buscar manifiesto" OnClick="imgBuscarManifiesto_Click" />
            <wms:GridViewWMS ID="grdManifiestos" runat="server" AutoGenerateColumns="false" DataKeyNames="ID_Incidencia,ID_Manifiesto" CssClass="table"
                AllowPaging="true" PageSize="10" OnPageIndexChanging="grdManifiestos_PageIndexChanging" OnRowCommand="grdManifiestos_RowCommand">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:Button ID="btnTickets" runat="server" Text="Tickets" CommandName="Select" CommandArgument='<%# Eval("ID_Manifiesto") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="ID_Incidencia" HeaderText="Manifiesto" />
                    <asp:BoundField DataField="Operador" HeaderText="Operador" />
                    <asp:BoundField DataField="Supervisor" HeaderText="Supervisor" />
                    <asp:BoundField DataField="Estatus" HeaderText="Estatus" />
                    <asp:BoundField DataField="Placas" HeaderText="Placas" />
                    <asp:BoundField DataField="CajaTrailer" HeaderText="Caja" />
                    <asp:BoundField DataField="Vehiculo" HeaderText="Vehículo" />
                    <asp:BoundField DataField="Referencia" HeaderText="Referencia" />
                    <asp:BoundField DataField="FechaRegistro" HeaderText="Registro" />
                    <asp:BoundField DataField="FechaEmbarque" HeaderText="Embarque" />
                    <asp:BoundField DataField="FechaRegreso" HeaderText="Regreso" />
                    <asp:BoundField DataField="TiempoMonitoreo" HeaderText="Monitoreo (min)" />
                    <asp:BoundField DataField="Tickets" HeaderText="Tickets" />
                    <asp:BoundField DataField="ID_Manifiesto" HeaderText="No." />
                </Columns>
            </wms:GridViewWMS>

            <h4>Tickets <asp:Label ID="lblNumeroTickets" runat="server" /></h4>
            <input type="text" id="txtBuscarTicketSalida" runat="server" placeholder="Ticket" />
            <asp:ImageButton ID="imgBuscarTicketSalida" runat="server" AlternateText="Buscar ticket" OnClick="imgBuscarTicketSalida_Click" />
            <asp:GridView ID="grdTicketSalida" runat="server" AutoGenerateColumns="false" CssClass="table">
                <Columns>
                    <asp:BoundField DataField="ID_Incidencia" HeaderText="Ticket" />
                    <asp:BoundField DataField="Cliente" HeaderText="Cliente" />
                    <asp:BoundField DataField="Procedimiento" HeaderText="Procedimiento" />
                    <asp:BoundField DataField="Destino" HeaderText="Destino" />
                    <asp:BoundField DataField="Guia" HeaderText="Guía" />
                    <asp:BoundField DataField="Estatus" HeaderText="Estatus" />
                    <asp:BoundField DataField="FechaCompromiso" HeaderText="Compromiso" />
                    <asp:BoundField DataField="Referencia" HeaderText="Referencia" />
                </Columns>
            </asp:GridView>
        </div>
    </div>
</asp:Content>
