/*
 * Extension methods that fill ASP.NET DropDownList controls, and one HTML text input, from catalog
 * classes. Each loader reads the database name, and usually the user id, from the current web
 * session. It creates a catalog object, sets its filter properties, calls its query method, binds
 * the returned DataSet through fixed value and text column names, and then picks a starting
 * selection. The helpers setValue, SelectedValueInt and AgregaSeleccione share one convention: a
 * "Seleccione..." placeholder with value "-1" at index 0, which SelectedValueInt reports as -1.
 * The loaders need an active HttpContext with session state.
 */
using System;
using System.Web.UI.WebControls;
using MELVIFEN.wmsClases;
namespace Wms_Classes
{
   /// <summary>
   /// Static so that every method can be an extension method. It holds no state, so each call
   /// builds its own catalog object and DataSet.
   /// </summary>
   public static  class cls_MELVIFEN_Combos
    {
        #region MetodosDeExtension

        /// <summary>
        /// Loads the distribution centers with ID_PersonaEntidad 0 and query option 1, then selects
        /// the first row whose Cedis_Default column trims to "1". Example: rows (ID 3, default "0")
        /// and (ID 7, default "1") leave "7" selected. With no such row the list keeps the
        /// control's default selection.
        /// </summary>
        public static void Cedis_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Cedis objCedis = new clsMELVIFEN_Cat_Cedis();
            System.Data.DataSet dsCombo;
            int i = 0;
            try
            {
                // Any exception here or below, including one from a missing session key, is
                // swallowed by the empty catch, so the list is simply left as it was.
                objCedis.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
                objCedis.ID_PersonaEntidad = 0;
                dsCombo = objCedis.ConsultaCatCedis(1);
                // With zero rows nothing is bound, so items from an earlier binding stay in the
                // list.
                if (dsCombo.Tables[0].Rows.Count > 0)
                {
                    ddl.DataValueField = "ID_Cedis";
                    ddl.DataTextField = "Cedis_Descripcion";
                    ddl.DataSource = dsCombo;
                    ddl.DataBind();

                    for (i = 0; i <= dsCombo.Tables[0].Rows.Count - 1; i++)
                    {
                        if (dsCombo.Tables[0].Rows[i]["Cedis_Default"].ToString().Trim() == "1")

                        {
                            ddl.SelectedValue = dsCombo.Tables[0].Rows[i]["ID_Cedis"].ToString().Trim();
                            // Returning stops at the first default row, so if several rows are
                            // marked only the earliest one is selected.
                            return;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Binds priorities and selects value "1". The catalog must contain an item with that
        /// value: after binding, the DropDownList SelectedValue setter throws for a value that
        /// matches no item, and nothing here catches it.
        /// </summary>
        public static void Prioridad_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Prioridad objPrioridad = new clsMELVIFEN_Cat_Prioridad();
            // Session["sBase"] must be set; calling ToString on a missing key throws
            // NullReferenceException before any query.
            objPrioridad.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            System.Data.DataSet dsCombo = objPrioridad.CargaCombo();

            ddl.DataValueField = "ID_prioridad";
            ddl.DataTextField = "Pri_Nombre";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.SelectedValue = "1";

        }

        /// <summary>
        /// Same pattern as the priority loader, but it also passes the session user id. int.Parse
        /// throws FormatException if Session["ID_Persona"] is not numeric, before the query runs.
        /// </summary>
        public static void Transportista_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Transportista objTransportista = new clsMELVIFEN_Cat_Transportista();
            objTransportista.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objTransportista.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());

            System.Data.DataSet dsCombo = objTransportista.CargaCombo();

            ddl.DataValueField = "ID_Transportista";
            ddl.DataTextField = "Tra_Descripcion";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.SelectedValue = "1";

        }

        /// <summary>
        /// Loads procedures of type "S" through CargaCombo and preselects the fixed value "12".
        /// That value must be among the bound items for the setter not to throw.
        /// </summary>
        public static void Procedimiento_CargaCombo_TipoSalida(this System.Web.UI.WebControls.DropDownList ddl)
        {

            clsFH_Cat_Procedimiento objTransportista = new clsFH_Cat_Procedimiento();
            objTransportista.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objTransportista.Pro_Tipo = "S";
            objTransportista.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet dsCombo = objTransportista.CargaCombo();

            ddl.DataValueField = "ID_procedimiento";
            ddl.DataTextField = "Pro_Nombre";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.SelectedValue = "12";

        }

        /// <summary>
        /// Loads procedures of type "D" through CargaCombo_Mobil, without setting a user id, and
        /// preselects the fixed value "16" under the same rule.
        /// </summary>
        public static void Procedimiento_CargaCombo_TipoDistribucion(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsFH_Cat_Procedimiento objTransportista = new clsFH_Cat_Procedimiento();
            objTransportista.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objTransportista.Pro_Tipo = "D";
            System.Data.DataSet dsCombo = objTransportista.CargaCombo_Mobil();

            ddl.DataValueField = "ID_Procedimiento";
            ddl.DataTextField = "Pro_Nombre";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.SelectedValue = "16";
        }


        /// <summary>
        /// Estatus_CargaCombo_123 and Estatus_CargaCombo_12 differ only in the Tipo filter passed
        /// to the status catalog (1 here, 2 below). Both select value "1" afterwards.
        /// </summary>
        public static void Estatus_CargaCombo_123(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Estatus objEstatus = new clsMELVIFEN_Cat_Estatus();
            objEstatus.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEstatus.Tipo = 1;
            objEstatus.ID_PersonaUsuario = Int32.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet dsCombo = objEstatus.CargaCombo();

            ddl.DataValueField = "ID_Estatus";
            ddl.DataTextField = "Est_Nombre";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.SelectedValue = "1";
        }

        public static void Estatus_CargaCombo_12(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Estatus objEstatus = new clsMELVIFEN_Cat_Estatus();
            objEstatus.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEstatus.Tipo = 2;
            objEstatus.ID_PersonaUsuario = Int32.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet dsCombo = objEstatus.CargaCombo();

            ddl.DataValueField = "ID_Estatus";
            ddl.DataTextField = "Est_Nombre";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.SelectedValue = "1";
        }

        /// <summary>
        /// Convenience overload: passing "" makes the int.TryParse below fail, so the address query
        /// runs with ID_EntidadNegocio 0.
        /// </summary>
        public static void EntidadNegocioDireccion_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaCombo(ddl, "");
        }
        public static void EntidadNegocioDireccion_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl, string ID_EntidadNegocio)
        {
            int ID;
            clsMELVIFEN_CatEntidadNegocioDireccion objEntidadNegDir = new clsMELVIFEN_CatEntidadNegocioDireccion();
            objEntidadNegDir.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEntidadNegDir.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["id_persona"].ToString());
            // On a failed parse TryParse sets ID to 0, and both branches yield ID. So "15" gives
            // 15, while "" or "abc" gives 0.
            objEntidadNegDir.ID_EntidadNegocio = int.TryParse(ID_EntidadNegocio, out ID) ? ID : ID;
            objEntidadNegDir.Tipo = 1;
            // This second assignment overwrites the user id set above with the value read under
            // the "id_Persona" key.
            objEntidadNegDir.ID_PersonaUsuario = Int32.Parse(System.Web.HttpContext.Current.Session["id_Persona"].ToString());

            System.Data.DataSet dsCombo = objEntidadNegDir.ConsultaEntidadNegocioDireccion();
            // Selection is cleared before rebinding so a previously selected item does not carry
            // over into the new list.
            ddl.ClearSelection();
            ddl.DataValueField = "ID_EntidadNegocioDireccion";
            ddl.DataTextField = "End_Calle";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            // Selecting "1" is best effort: when no address has that value, the exception is
            // caught and the control keeps its default selection.
            try 
            
            {
                ddl.SelectedValue = "1";
            }
                
                catch { }
        }

        /// <summary>
        /// Writes the contact of one address into an HTML text input. It queries with Tipo 2 and
        /// both ids parsed the same way as above, so a non-numeric string becomes 0.
        /// </summary>
        public static void EntidadNegocioDireccion_CargaContacto(this System.Web.UI.HtmlControls.HtmlInputText txt, string ID_EntidadNegocio, string ID_EntidadNegocioDireccion)
        {
            int ID, IDD;
            clsMELVIFEN_CatEntidadNegocioDireccion objEntidadNegDir = new clsMELVIFEN_CatEntidadNegocioDireccion();
            objEntidadNegDir.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEntidadNegDir.ID_EntidadNegocio = int.TryParse(ID_EntidadNegocio, out ID) ? ID : ID;
            objEntidadNegDir.ID_EntidadNegocioDireccion = int.TryParse(ID_EntidadNegocioDireccion, out IDD) ? IDD : IDD;
            objEntidadNegDir.Tipo = 2;
            objEntidadNegDir.ID_PersonaUsuario = Int32.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet dsContacto = objEntidadNegDir.ConsultaEntidadNegocioDireccion();
            // Cleared first so that an address with no rows leaves the field empty instead of
            // showing the previous contact. Only the first row's End_contacto is used.
            txt.Value = "";
            if (dsContacto.Tables[0].Rows.Count > 0)
            {
                txt.Value = dsContacto.Tables[0].Rows[0]["End_contacto"].ToString();
            }

        }

        ////entidadnegocio y entidadnegociotipo

        public static void EntidadNegocio_Carga_EntidadNegocioTipo(this System.Web.UI.WebControls.DropDownList ddl, int intID_EntidadNegocioTipo, string strBuscado)
        {
            // Loads business entities of the given type whose search text matches strBuscado after
            // trimming. A null strBuscado throws on Trim before any query. No item is preselected.
            clsMELVIFEN_Cat_Cliente objEnte = new clsMELVIFEN_Cat_Cliente();
            objEnte.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEnte.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            objEnte.ID_EntidadNegocioTipo = intID_EntidadNegocioTipo;
            objEnte.ls_Busqueda = strBuscado.Trim();
            System.Data.DataSet dsCombo = objEnte.CargaCombo();

            ddl.DataValueField = "ID_EntidadNegocio";
            ddl.DataTextField = "Ene_RazonSocial";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
        }

        /// <summary>
        /// Overload with an empty search text, which the three-argument version trims and passes as
        /// ls_Busqueda.
        /// </summary>
        public static void EntidadNegocio_Carga_EntidadNegocioTipo(this System.Web.UI.WebControls.DropDownList ddl, int intID_EntidadNegocioTipo)
        {
            EntidadNegocio_Carga_EntidadNegocioTipo(ddl, intID_EntidadNegocioTipo, "");

        }

        /// <summary>
        /// Loads the origin clients with a fixed search text, then chooses what to reload and
        /// select by the trimmed database name in the session. One database stops after the first
        /// load with no selection. Two others reload, one of them with a different search text, and
        /// that one selects its item by text. A third, compared upper-cased, reloads with its own
        /// search text and selects the fixed value "526". Every other database tries to select the
        /// item whose text equals the first search text.
        /// </summary>
        public static void EntidadNegocio_CargaClienteOrigen(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_Cliente objEnte = new clsMELVIFEN_Cat_Cliente();
            objEnte.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEnte.ls_Busqueda = "FENRADEX LOGISTICA";
            objEnte.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            System.Data.DataSet dsCombo = objEnte.CargaCombo();

            ddl.DataValueField = "ID_EntidadNegocio";
            ddl.DataTextField = "Ene_RazonSocial";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            // Clearing here means that, for the database excluded by the next condition, the list
            // ends with nothing explicitly selected.
            ddl.ClearSelection(); 

            if(System.Web.HttpContext.Current.Session["sBase"].ToString().Trim()!="FH_TELBEDOR")
            {
                if(System.Web.HttpContext.Current.Session["sBase"].ToString().Trim()== "FH_ELVERIX" || System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_BOSTON")
                {
                    // For the other database in this pair the first search text is reused, so the
                    // reload runs the same query as the first load.
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_BOSTON") objEnte.ls_Busqueda = "boston Scientific Almacen";

                    dsCombo = objEnte.CargaCombo();

                    ddl.DataValueField = "ID_EntidadNegocio";
                    ddl.DataTextField = "Ene_RazonSocial";
                    ddl.DataSource = dsCombo;
                    ddl.DataBind();
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().Trim() == "FH_BOSTON")
                    {
                        ddl.ClearSelection();
                        // The item text must match exactly. Otherwise FindByText returns null, and
                        // setting Selected throws a NullReferenceException out of this method.
                        ddl.Items.FindByText("Boston Scientific Almacen").Selected = true;
                    }
                }

                else
                {
                    // Unlike the other comparisons, this one upper-cases instead of trimming. The
                    // session value matches regardless of letter case, but not with surrounding
                    // spaces.
                    if (System.Web.HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_ADUANA_AEPTO")
                    {
                        objEnte.ls_Busqueda = "FENRADEX Aduana  Aeropuerto";

                        dsCombo = objEnte.CargaCombo();

                        ddl.DataValueField = "ID_EntidadNegocio";
                        ddl.DataTextField = "Ene_RazonSocial";
                        ddl.DataSource = dsCombo;
                        ddl.DataBind();
                        ddl.ClearSelection();
                        // Selection is by fixed value here, not by text; the same null-from-lookup
                        // rule applies if that value is absent.
                        ddl.Items.FindByValue("526").Selected = true;
                    }
                   
                    else
                    {
                        // Here a missing item is tolerated: the caught exception leaves the list
                        // with no explicit selection.
                        try
                        {
                            ddl.Items.FindByText("FENRADEX LOGISTICA").Selected = true;
                        }
                        catch (Exception e)
                        { }

                    }
                }
            }
        }

        ///
        ///funciones para ayudar en los diffrentes tipos  de combo y asignar el valor en controles que no poseen los metodos necesarios
        ///
        public static bool setValue(this DropDownList ddl, Int32 newSelectedValueInt)
        {
            // Integer overload: it converts to string and uses the string version, so
            // setValue(ddl, 5) looks for the value "5".
            return setValue(ddl, newSelectedValueInt.ToString());
        }

        /// <summary>
        /// Returns true when an item with exactly this value exists and is now the selected item.
        /// Otherwise FindByValue yields null, the resulting exception is caught, and false is
        /// returned.
        /// </summary>
        public static bool setValue(this DropDownList ddl, string newSelectedValue)
        {
            try
            {
                // The selection is cleared before the lookup, so after a false result the list has
                // no explicitly selected item rather than its old one.
                ddl.ClearSelection();
                ddl.Items.FindByValue(newSelectedValue).Selected = true;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the selected value as an Int32, or -1 when it is empty or not a valid integer.
        /// Example: "12" gives 12, and "" from an empty list gives -1. The "Seleccione..."
        /// placeholder also gives -1, so callers cannot tell it apart from a parse failure.
        /// </summary>
        public static Int32 SelectedValueInt(this DropDownList ddl)
        {
            Int32 localSelectedValue = -1;
            try
            {
                localSelectedValue = Int32.Parse(ddl.SelectedValue);
            }
            catch
            {
                localSelectedValue = -1;
            }
            return localSelectedValue;
        }



        /// <summary>
        /// Binds all business products with no filter, then inserts the placeholder. The insert
        /// must come after DataBind, which replaces the item list unless AppendDataBoundItems is
        /// set.
        /// </summary>
        public static void ProductoNegocio_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)
        {
            clsMELVIFEN_Cat_ProductoNegocio objPdnNeg = new clsMELVIFEN_Cat_ProductoNegocio();
            objPdnNeg.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            System.Data.DataSet dsCombo = objPdnNeg.Consulta();

            ddl.DataValueField = "ID_ProductoNegocio";
            ddl.DataTextField = "Pdn_Nombre";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.Items.Insert(0, new ListItem("Seleccione...", "-1"));
        }

        /// <summary>
        /// Searches products by trimmed key text with the fixed business product id 2 and Tipo "3".
        /// It adds the placeholder, then selects it with setValue(-1) so the list starts on
        /// "Seleccione...".
        /// </summary>
        public static void ProductoFamilia_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl, string strBuscado)
        {
            clsMELVIFEN_Cat_Producto objProducto = new clsMELVIFEN_Cat_Producto();
            objProducto.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            objProducto.Prd_ClaveProducto = strBuscado.Trim();
            objProducto.ID_ProductoNegocio = 2;
            objProducto.Tipo = "3";
            System.Data.DataSet dsCombo = objProducto.BuscaProducto();
            ddl.DataValueField = "ID_Producto";
            ddl.DataTextField = "Concatenacion";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            ddl.Items.Insert(0, new ListItem("Seleccione...", "-1"));
            setValue(ddl,-1);
        }

        /// <summary>
        /// Same search text and Tipo as above, but through Producto_Disponible and without a
        /// business product filter or placeholder, so the first returned product is selected by
        /// default.
        /// </summary>
        public static void Producto_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl, string strBuscado)
        {
            clsMELVIFEN_Cat_Producto objProducto = new clsMELVIFEN_Cat_Producto();
            objProducto.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            objProducto.Prd_ClaveProducto = strBuscado.Trim();
            objProducto.Tipo = "3";
            System.Data.DataSet dsCombo = objProducto.Producto_Disponible();

            ddl.DataValueField = "ID_Producto";
            ddl.DataTextField = "Concatenacion";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
        }

        /// <summary>
        /// Loads destination clients filtered by strBuscado as given, without trimming, and binds
        /// them with no preselected item.
        /// </summary>
        public static void EntidadNegocio_CargaClienteDestino(this System.Web.UI.WebControls.DropDownList ddl, string strBuscado)
        {
            clsMELVIFEN_Cat_Cliente objEnte = new clsMELVIFEN_Cat_Cliente();
            objEnte.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            objEnte.ls_Busqueda = strBuscado;
            System.Data.DataSet dsCombo = objEnte.CargaCombo();

            ddl.DataValueField = "ID_EntidadNegocio";
            ddl.DataTextField = "Ene_RazonSocial";
            objEnte.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_persona"].ToString());


            ddl.DataSource = dsCombo;
            ddl.DataBind();
        }

        /// <summary>
        /// Call after any DataBind, since binding replaces the items and would drop the
        /// placeholder. Its value "-1" is what SelectedValueInt and setValue(-1) rely on.
        /// </summary>
        public static void AgregaSeleccione(this System.Web.UI.WebControls.DropDownList ddl)
        {
            ddl.Items.Insert(0, new ListItem("Seleccione...", "-1"));
        }

        /// <summary>
        /// Same placeholder for the third-party ComboBox control, using its own item type.
        /// </summary>
        public static void AgregaSeleccione(this Obout.ComboBox.ComboBox ddl)
        {
            ddl.Items.Insert(0, new Obout.ComboBox.ComboBoxItem("Seleccione...", "-1"));
        }

        /// <summary>
        /// Binds countries with no filter and leaves the control's default selection.
        /// </summary>
        public static void Paises_CargaCombo(this System.Web.UI.WebControls.DropDownList ddl)

        {
            clsMELVIFEN_Cat_Pais objPais = new clsMELVIFEN_Cat_Pais();
            objPais.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
            System.Data.DataSet dsCombo = objPais.CargaCombo();

            ddl.DataValueField = "ID_Pais";
            ddl.DataTextField = "Pai_Decripcion";
            ddl.DataSource = dsCombo;
            ddl.DataBind();
            objPais = null;

        }

        #endregion
    }
}
