/*
 * Extension methods that fill ASP.NET DropDownList controls from catalog objects. Most methods
 * create a catalog object and give it a database name, taken either from the BaseDeDatos argument
 * or from Session["sBase"]. They then set DataValueField and DataTextField to column names of the
 * returned DataSet, bind it, and insert a placeholder item with value "-1" at the top, which
 * becomes the selected item. Methods that take a BaseDeDatos argument bind through
 * EnlazaYAgregaSeleccione, which clears and rebinds and uses an English placeholder. Most of the
 * others use the Spanish one. A few lists also get an "Otro" item with value "-2" appended after
 * the placeholder is in place.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI;

/// <summary>
/// Static class, so each method can be called as an extension on the control itself, for example
/// ddl.Paises_CargaCombo(1).
/// </summary>
public static class clsMELVIFEN_Combo_Extensiones
{
    #region Combo ShipmentStatus
    public static void ShipmentStatus_CargaCombo(this DropDownList cb, string BaseDeDatos)
    {
        clsMELVIFEN_B2B_ShipmentStatus ShipStat  = new clsMELVIFEN_B2B_ShipmentStatus( BaseDeDatos, (int)TipoOperacion.Todos);
        cb.DataValueField = "ID_B2B_ShipmentStatus";
        cb.DataTextField = "ClaveDescripcion";
        EnlazaYAgregaSeleccione(cb,ShipStat.Consulta());
    }
    /// <summary>
    /// This catalog object is created without arguments, so the database name is assigned through
    /// its property before Consulta_OnTransit is called.
    /// </summary>
    public static void Carrier_CargaCombo_OnTransit(this DropDownList cb, string BaseDeDatos)
    {
        clsMELVIFEN_Cat_Transportista Transportista = new clsMELVIFEN_Cat_Transportista();
        Transportista.BaseDeDatos = BaseDeDatos;
        cb.DataValueField = "id_Carrier";
        cb.DataTextField = "Car_Descripcion";
        EnlazaYAgregaSeleccione(cb, Transportista.Consulta_OnTransit());
    }
    /// <summary>
    /// Binds the same way as ShipmentStatus_CargaCombo, but the list comes from
    /// Consulta_OnTransit_Ordenado with ID_Incidencia set first, and afterwards one status is
    /// preselected instead of the placeholder.
    /// </summary>
    public static void ShipmentStatus_CargaCombo_OnTransit_Ordenado(this DropDownList cb, string BaseDeDatos,int ID_Incidencia)
    {
        clsMELVIFEN_B2B_ShipmentStatus ShipStat = new clsMELVIFEN_B2B_ShipmentStatus(BaseDeDatos, (int)TipoOperacion.Todos);
        ShipStat.ID_Incidencia  = ID_Incidencia;
        cb.DataValueField = "ID_B2B_ShipmentStatus";
        cb.DataTextField = "ClaveDescripcion";
        EnlazaYAgregaSeleccione(cb, ShipStat.Consulta_OnTransit_Ordenado());
        // asignaValores is called only after binding and before
        // ID_B2B_ShipmentStatus_Combo_Posiciona is read. The value read next replaces the
        // placeholder selection that EnlazaYAgregaSeleccione made.
        ShipStat.asignaValores();
        // The number becomes text to match item values. A value of -1 lands on the placeholder. If
        // the list has items and none has that text, the SelectedValue setter throws
        // ArgumentOutOfRangeException.
        cb.SelectedValue = ShipStat.ID_B2B_ShipmentStatus_Combo_Posiciona.ToString();
    }
    /// <summary>
    /// Ciu_Ciudad is set on the catalog before ConsultaOnTransit runs. The same name is the column
    /// shown as text, and ID_Estado is the item value.
    /// </summary>
    public static void Estado_CargaCombo_OnTransit(this DropDownList cb, string BaseDeDatos,string Ciu_Ciudad)
    {
        clsMELVIFEN_Cat_Estado Estado = new clsMELVIFEN_Cat_Estado();
        Estado.BasedeDatos = BaseDeDatos;
        Estado.Ciu_Ciudad = Ciu_Ciudad;
        cb.DataValueField = "ID_Estado";
        cb.DataTextField = "Ciu_Ciudad";
        EnlazaYAgregaSeleccione(cb, Estado.ConsultaOnTransit());
    }
    #endregion

    #region Combo PortType
    /// <summary>
    /// Same pattern as ShipmentStatus_CargaCombo for port types, with ID_B2B_PortType as the posted
    /// value and an English placeholder.
    /// </summary>
    public static void PortType_CargaCombo(this DropDownList cb, string BaseDeDatos)
    {
        clsMELVIFEN_B2B_PortType Port = new clsMELVIFEN_B2B_PortType(BaseDeDatos, (int)TipoOperacion.Todos);
        cb.DataValueField = "ID_B2B_PortType";
        cb.DataTextField = "ClaveDescripcion";
        EnlazaYAgregaSeleccione(cb, Port.Consulta());
    }
    #endregion


    #region Combo Paises
    /// <summary>
    /// Tipo picks the column used as item value: 1 gives ID_Pais, 2 gives ID_PaisAEPTO and 3 gives
    /// Pai_Clave. Any other number leaves DataValueField as the control already had it. Text is
    /// always Pai_Descripcion. Session["sBase"] must be present, otherwise ToString on the missing
    /// entry throws NullReferenceException.
    /// </summary>
    public static void Paises_CargaCombo(this DropDownList ddl, int Tipo)
    {
        clsMELVIFEN_Cat_Pais paises = new clsMELVIFEN_Cat_Pais();
        paises.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet Ds = paises.CargaCombo();
        if (Tipo == 1)
            ddl.DataValueField = "ID_Pais";
        else if (Tipo == 2)
            ddl.DataValueField = "ID_PaisAEPTO";
        else if (Tipo == 3)
            ddl.DataValueField = "Pai_Clave";
        ddl.DataTextField = "Pai_Descripcion";
        ddl.DataSource = Ds;
        ddl.DataBind();
        paises = null;
        agregaSeleccione(ddl);
    }
    /// <summary>
    /// Equivalent to calling the overload with Tipo 1: item values are ID_Pais.
    /// </summary>
    public static void Paises_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Pais paises = new clsMELVIFEN_Cat_Pais();
        paises.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet Ds = paises.CargaCombo();
        ddl.DataValueField = "ID_Pais";
        ddl.DataTextField = "Pai_Descripcion";
        ddl.DataSource = Ds;
        ddl.DataBind();
        paises = null;
        agregaSeleccione(ddl);
    }
    #endregion

    #region Combo Norma
    public static void Norma_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Norma norma = new clsMELVIFEN_Norma();
        norma.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet Ds = norma.Norma_CargaCombo();
        ddl.DataValueField = "ID_Norma";
        ddl.DataTextField = "Nom_Nombre";
        ddl.DataSource = Ds;
        ddl.DataBind();
        norma = null;
        agregaSeleccione(ddl);
        // Runs after agregaSeleccione, so the list ends as Seleccione... (-1), the bound norms,
        // then Otro (-2).
        agregaOtro(ddl);
    }
    #endregion

    #region Combo TipoNorma Verificacion
    public static void TipoNormaVerificacion_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Norma norma = new clsMELVIFEN_Norma();
        norma.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet Ds = norma.TipoNormaVerificacion_CargaCombo();
        ddl.DataValueField = "ID_TipoNorma";
        ddl.DataTextField = "Tno_Descripcion";
        ddl.DataSource = Ds;
        ddl.DataBind();
        norma = null;
        agregaSeleccione(ddl);
    }

    #endregion

    #region Combo Cliente
    /// <summary>
    /// Lists only people with the Clasificador role, passed through ID_Roll. No placeholder is
    /// inserted, so after binding the first person is the item a DropDownList reports as selected.
    /// </summary>
    public static void PersonaUsuarioClasificador(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Persona persona = new clsMELVIFEN_Cat_Persona();
        persona.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        persona.ID_Roll = (int)enumRoles.Clasificador;
        ddl.DataTextField = "per_Nombre";
        ddl.DataValueField = "ID_Persona";
        ddl.DataSource = persona.CargaComboPersona();
        ddl.DataBind();
    }
    /// <summary>
    /// Same as PersonaUsuarioClasificador, but ID_Roll is the Verificador role.
    /// </summary>
    public static void PersonaUsuarioVerificador(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Persona persona = new clsMELVIFEN_Cat_Persona();
        persona.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        persona.ID_Roll = (int)enumRoles.Verificador;
        ddl.DataTextField = "per_Nombre";
        ddl.DataValueField = "ID_Persona";
        ddl.DataSource = persona.CargaComboPersona();
        ddl.DataBind();
    }
    #endregion

    #region Combo Tallas
    public static void Tallas_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Tallas tallas = new clsMELVIFEN_Cat_Tallas();
        DataSet ds = tallas.MuestraCatalogo(true);
        ddl.DataValueField = "ID_Talla";
        ddl.DataTextField = "Tal_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        tallas = null;
        agregaSeleccione(ddl);
    }
    #endregion

    #region Combo UnidadMedida
    public static void UnidadMedida_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_UnidadMedida unidad = new clsMELVIFEN_Cat_UnidadMedida();
        unidad.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = unidad.CargaCombo();
        ddl.DataValueField = "ID_UnidadMedida";
        ddl.DataTextField = "Unm_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        unidad = null;
    }
    #endregion

    #region Combo Instrucciones
    /// <summary>
    /// Tipo is cast straight to eTiposCuidado. After binding, items whose icon file exists get an
    /// inline background image. The Spanish placeholder is inserted only after the loop, so the
    /// loop never visits it.
    /// </summary>
    public static void InstruccionesMedidaCargaCombo(this DropDownList ddl, int Tipo)
    {
        clsMELVIFEN_InstruccionesCuidado inst = new clsMELVIFEN_InstruccionesCuidado();
        DataSet ds = inst.InstruccionesCuidado_CargaCombo((clsMELVIFEN_InstruccionesCuidado.eTiposCuidado)Tipo);
        ddl.DataValueField = "Id_InstruccionCuidado";
        ddl.DataTextField = "DescripcionCuidado";
        ddl.DataSource = ds;
        ddl.DataBind();
        inst = null;

        string imgUbicacion = string.Empty;

        // Example: an item with Value 12 maps to Images/Instrucciones/12.png. Existence is checked
        // under the application's physical path, while the same relative path goes into the CSS
        // url, where the browser resolves it against the page address.
        foreach (ListItem item in ddl.Items)
        {
            imgUbicacion = "Images/Instrucciones/" + item.Value + ".png";

            // Skips any bound row whose value is -1, the value reserved for the placeholder.
            if (item.Value != "-1") {

                // Items with no matching image file get no style and render as plain text.
                if (System.IO.File.Exists(System.Web.Hosting.HostingEnvironment.ApplicationHost.GetPhysicalPath() + imgUbicacion))
                {
                    item.Attributes["style"] = "background-image:url(" + imgUbicacion + ");background-repeat:no-repeat;";
                }
            }
        }

        agregaSeleccione(ddl);
    }
    #endregion

    #region Propios
    /// <summary>
    /// Public, so callers can bind their own DataSet, but DataValueField and DataTextField must
    /// already be set. ClearSelection unselects every current item, so an earlier choice is not
    /// carried into the new list. The empty bind runs before the real DataSet is bound, and the
    /// English placeholder (Select..., -1) is added last.
    /// </summary>
    public static void EnlazaYAgregaSeleccione(this DropDownList cb, DataSet setDeDatos)
    {
        cb.ClearSelection();
        cb.DataSource = null;
        cb.DataBind();
        cb.DataSource = setDeDatos;
        cb.DataBind();
        agregaSeleccione(cb, "en-us");
    }


    /// <summary>
    /// Must run after agregaSeleccione. It appends Otro with value -2 at the end and then selects
    /// -1, and that value exists only once the placeholder is inserted. On a non-empty list without
    /// -1, the setter throws ArgumentOutOfRangeException.
    /// </summary>
    static private void agregaOtro(this DropDownList cb)
    {
        cb.Items.Insert(cb.Items.Count, new ListItem("Otro", "-2"));
        cb.SelectedValue = "-1";
    }

    /// <summary>
    /// Default placeholder language is es-mx, giving "Seleccione...".
    /// </summary>
    static private void agregaSeleccione(this DropDownList cb)
    {
        agregaSeleccione(cb, "es-mx");
    }

    /// <summary>
    /// Only en-us gives "Select...". es-mx and any other key, including null, fall to
    /// "Seleccione...". Example: a list bound with three rows ends with four items, and the
    /// placeholder with value -1 is first and selected.
    /// </summary>
    private static void agregaSeleccione(this DropDownList cb, string claveIdioma)
    {
        string valorSeleccion = "Seleccione...";
        switch (claveIdioma)
        {
            case "en-us":
                valorSeleccion = "Select...";
                break;
            case "es-mx":
                valorSeleccion = "Seleccione...";
                break;
            default:
                valorSeleccion = "Seleccione...";
                break;
        }
        cb.Items.Insert(0, new ListItem(valorSeleccion, "-1"));
        cb.SelectedValue = "-1";
    }
    #endregion

    #region Combos Calzado
    /// <summary>
    /// Each footwear method queries clsMELVIFEN_Cat_Calzado once, pairs the matching Id_ and
    /// _Descripcion columns, and adds the Spanish placeholder. The column names must match the
    /// returned DataSet exactly, or DataBind throws.
    /// </summary>
    public static void Corte_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Calzado calzado = new clsMELVIFEN_Cat_Calzado();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboCorte();
        ddl.DataValueField = "Id_Corte";
        ddl.DataTextField = "Cor_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }

    public static void Forro_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Calzado calzado = new clsMELVIFEN_Cat_Calzado();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboForro();
        ddl.DataValueField = "Id_Forro";
        ddl.DataTextField = "For_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }

    public static void Suela_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Calzado calzado = new clsMELVIFEN_Cat_Calzado();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboSuela();
        ddl.DataValueField = "Id_Suela";
        ddl.DataTextField = "Sue_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }

    public static void Uso_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Calzado calzado = new clsMELVIFEN_Cat_Calzado();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboUso();
        ddl.DataValueField = "Id_Uso";
        ddl.DataTextField = "Uso_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }

    public static void ParteCubre_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Calzado calzado = new clsMELVIFEN_Cat_Calzado();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboPartesCubre();
        ddl.DataValueField = "ID_PartesCubre";
        ddl.DataTextField = "Prc_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }

    public static void SistemaFabricacion_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Calzado calzado = new clsMELVIFEN_Cat_Calzado();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboSistemaFabricacion();
        ddl.DataValueField = "Id_SistemaFabricacion";
        ddl.DataTextField = "Sif_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }

    #endregion

    #region Combos Genero
    public static void Genero_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Genero genero = new clsMELVIFEN_Cat_Genero();
        genero.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = genero.CargaComboGenero();
        ddl.DataValueField = "Id_Genero";
        ddl.DataTextField = "Gen_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        genero = null;
        agregaSeleccione(ddl);
    }
    #endregion

    #region Combos Prenda
    public static void Tejido_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Prenda calzado = new clsMELVIFEN_Cat_Prenda();
        calzado.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = calzado.CargaComboTejido();
        ddl.DataValueField = "Id_Tejido";
        ddl.DataTextField = "Tej_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        calzado = null;
        agregaSeleccione(ddl);
    }
    #endregion

    #region Combos Verificacion/Clasificacion
    /// <summary>
    /// The age list gets both the placeholder and a trailing Otro (-2), in that order.
    /// </summary>
    public static void EdadRecomendad_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Verficacion clasificacion = new clsMELVIFEN_Cat_Verficacion();
        clasificacion.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = clasificacion.CargaComboEdadRecomendada();
        ddl.DataValueField = "ID_EdadRecomendada";
        ddl.DataTextField = "Edr_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        clasificacion = null;
        agregaSeleccione(ddl);
        agregaOtro(ddl);
    }

    public static void Precaucion_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Verficacion clasificacion = new clsMELVIFEN_Cat_Verficacion();
        clasificacion.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = clasificacion.CargaComboPrecaucionProducto();
        ddl.DataValueField = "ID_Precaucion";
        ddl.DataTextField = "Prp_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        clasificacion = null;
        agregaSeleccione(ddl);
    }

    /// <summary>
    /// Like EdadRecomendad_CargaCombo, this list ends with Otro (-2) after the bound rows.
    /// </summary>
    public static void CaracteristicasElectronominales_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Verficacion clasificacion = new clsMELVIFEN_Cat_Verficacion();
        clasificacion.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = clasificacion.CargaComboCaracteristicasElectronominales();
        ddl.DataValueField = "ID_CaracteristicasElectronominales";
        ddl.DataTextField = "Cen_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        clasificacion = null;
        agregaSeleccione(ddl);
        agregaOtro(ddl);
    }

    /// <summary>
    /// IdTipo is passed to CargaComboSubPrecaucionProducto, so each call binds only the rows
    /// returned for that type. The value column is read as ID_SubPrecacion, exactly as written.
    /// </summary>
    public static void SubPrecaucion_CargaCombo(this DropDownList ddl, int IdTipo)
    {
        clsMELVIFEN_Cat_Verficacion clasificacion = new clsMELVIFEN_Cat_Verficacion();
        clasificacion.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = clasificacion.CargaComboSubPrecaucionProducto(IdTipo);
        ddl.DataValueField = "ID_SubPrecacion";
        ddl.DataTextField = "Spr_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        clasificacion = null;
        agregaSeleccione(ddl);
    }

    public static void TipoAplicacion_CargaCombo(this DropDownList ddl)
    {
        clsMELVIFEN_Cat_Verficacion clasificacion = new clsMELVIFEN_Cat_Verficacion();
        clasificacion.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        DataSet ds = clasificacion.CargaComboTipoAplicacion();
        ddl.DataValueField = "ID_TipoAplicacion";
        ddl.DataTextField = "Tpa_Descripcion";
        ddl.DataSource = ds;
        ddl.DataBind();
        clasificacion = null;
        agregaSeleccione(ddl);
    }
    #endregion
}
