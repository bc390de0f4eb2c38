/*
 * Builds stored-procedure command text for catalog lists and binds the results to a DropDownList.
 * A caller sets the filter properties a list needs and then calls one CargaCombo* method. That
 * method writes the command into the inherited Sentencia, with text values passed through
 * EscapaTexto. It then calls the private CargaCombo, which takes a DataSet from the inherited
 * GeneraSet. Sentencia is always assigned before GeneraSet is called. CargaCombo binds only a
 * first table that has rows and adds no placeholder item.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

/// <summary>
/// Filter values persist in the properties between calls, so an instance reused for several lists
/// still carries values set for an earlier one.
/// </summary>
public class clsMELVIFEN_Combos : clsMELVIFEN_ClaseBase
{

    #region VARIABLES INTERNAS 

    /// <summary>
    /// Backing fields for the public properties below. Each public method reads only the ones its
    /// command uses.
    /// </summary>
    int xID_Estado;
    string xID_Pais;
    string xCiu_Descripcion;
    string xCiu_Ciudad;
    int xTipoBusqueda;
    int xID_PersonaUsuario;
    int xID_EntidadNegocio;
    int xID_EntidadNegocioTipo;
    string xEne_RazonSocial;
    int xSoloPeso;
    int xID_Roll;
    string xls_Busqueda;
    string xIng_Usuario;
    string xIng_IDCliente;
    int xID_Almacen;
    string xPrd_ClaveProducto;
    string xPrd_ClaveProducto2;
    string xPrd_Descripcion;
    int xID_ProductoFamilia;
    string xPro_Tipo;
    #endregion

    #region PROPIEDADES

    public int ID_Estado
    {
        get { return xID_Estado; }
        set { xID_Estado = value; }
    }
    public string ID_Pais
    {
        get { return xID_Pais; }
        set { xID_Pais = value; }
    }
    public string Ciu_Descripcion
    {
        get { return xCiu_Descripcion; }
        set { xCiu_Descripcion = value; }
    }
    public string Ciu_Ciudad
    {
        get { return xCiu_Ciudad; }
        set { xCiu_Ciudad = value; }
    }
    public int TipoBusqueda
    {
        get { return xTipoBusqueda; }
        set { xTipoBusqueda = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return xID_PersonaUsuario; }
        set { xID_PersonaUsuario = value; }
    }
    public int ID_EntidadNegocio
    {
        get { return xID_EntidadNegocio; }
        set { xID_EntidadNegocio = value; }
    }
    public int ID_EntidadNegocioTipo
    {
        get { return xID_EntidadNegocioTipo; }
        set { xID_EntidadNegocioTipo = value; }
    }
    public string Ene_RazonSocial
    {
        get { return xEne_RazonSocial; }
        set { xEne_RazonSocial = value; }
    }
    
   
    public int SoloPeso
    {
        get { return xSoloPeso; }
        set { xSoloPeso = value; }
    }
    public int ID_Roll
    {
        get { return xID_Roll; }
        set { xID_Roll = value; }
    }
    public string ls_Busqueda
    {
        get { return xls_Busqueda; }
        set { xls_Busqueda = value; }
    }
    public string Ing_Usuario
    {
        get { return xIng_Usuario; }
        set { xIng_Usuario = value; }
    }
    public string Ing_IDCliente
    {
        get { return xIng_IDCliente; }
        set { xIng_IDCliente = value; }
    }
    public int ID_Almacen
    {
        get { return xID_Almacen; }
        set { xID_Almacen = value; }
    }
    public string Prd_ClaveProducto
    {
        get { return xPrd_ClaveProducto; }
        set { xPrd_ClaveProducto = value; }
    }
    public string Prd_ClaveProducto2
    {
        get { return xPrd_ClaveProducto2; }
        set { xPrd_ClaveProducto2 = value; }
    }
    public string Prd_Descripcion
    {
        get { return xPrd_Descripcion; }
        set { xPrd_Descripcion = value; }
    }
    public int ID_ProductoFamilia
    {
        get { return xID_ProductoFamilia; }
        set { xID_ProductoFamilia = value; }
    }
    public string Pro_Tipo
    {
        get { return xPro_Tipo; }
        set { xPro_Tipo = value; }
    }
    #endregion
    #region METODOS

    #region PRIVADOS
    /// <summary>
    /// Checks down to Tables[0] and binds only when that table has at least one row. Example: a
    /// DataSet with one empty table leaves the control's items, field names and data source as they
    /// were. The whole DataSet is bound, so the list control reads its first table.
    /// </summary>
    private void CargaCombo(DropDownList ddl, string valueField, string textField)//metodo generico
    {
        DataSet lod_DataSet = GeneraSet();
            if (lod_DataSet != null)
                if (lod_DataSet.Tables != null)
                    if (lod_DataSet.Tables.Count > 0)
                        if (lod_DataSet.Tables[0] != null)
                            if (lod_DataSet.Tables[0].Rows.Count > 0)
                            {
                                ddl.DataValueField = valueField;
                                ddl.DataTextField = textField;
                                ddl.DataSource = lod_DataSet;
                                ddl.DataBind();
                            }
    }

    /// <summary>
    /// Doubles every single quote so the value stays inside its quoted SQL literal: O'Neil becomes
    /// O''Neil. Null stays null, and C# concatenation turns it into nothing, giving ''.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }
    #endregion

    #region PUBLICOS


    public void CargaComboTipoServicio(DropDownList ddl)
    {
        // Pro_Tipo goes inside @Tipo = '...', and @id_Procedimiento is sent as SQL null.
        Sentencia = "sp_MELVIFEN_ConsultaCatProcedimientos @ParaCombo = 1 ,@Tipo = '" + EscapaTexto(Pro_Tipo) + "',@id_Procedimiento = null ";
        CargaCombo(ddl, "id_procedimiento", "Pro_Nombre");
    }
    public void CargaComboEstatus(DropDownList ddl)
    {
        // Tipo comes from the base class and is concatenated unquoted as the first positional
        // argument, followed by the literal -88888 and an empty string.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatus " + Tipo + ",-88888,''";
        CargaCombo(ddl, "id_Estatus", "Est_Nombre");
    }
    public void CargaComboLugar(DropDownList ddl)
    {
        // Six positional arguments in fixed order, with the string ones trimmed, escaped and
        // quoted. ID_Pais, Ciu_Descripcion and Ciu_Ciudad must be non-null, because ToString is
        // called on them. Example: ID_Estado 5, ID_Pais "A", empty descriptions, TipoBusqueda 1
        // and ID_PersonaUsuario 7 give sp_MELVIFEN_ConsultaCatEstado 5,'A','','',1,7.
        Sentencia = "sp_MELVIFEN_ConsultaCatEstado " +
            ID_Estado.ToString().Trim() +
            ",'" + EscapaTexto(ID_Pais.ToString().Trim()) +
            "','" + EscapaTexto(Ciu_Descripcion.ToString().Trim()) +
            "','" + EscapaTexto(Ciu_Ciudad.ToString().Trim()) +
            "'," + TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + "";
        CargaCombo(ddl, "id_Estado", "estado");
    }
    public void CargaComboEntidadNegocio(DropDownList ddl)
    {
        // The two integer ids come first and the quoted name last. Ene_RazonSocial must be
        // non-null, since ToString is called on it.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " +
            ID_EntidadNegocioTipo.ToString().Trim() + "," +
            ID_EntidadNegocio.ToString().Trim() + "," +
            "'" + EscapaTexto(Ene_RazonSocial.ToString().Trim()) + "'";
        CargaCombo(ddl, "ID_EntidadNegocio", "Ene_RazonSocial");
    }
    public void CargaComboAduana(DropDownList ddl)
    {
        // ID_PersonaUsuario is appended as an unquoted number after the fixed literals.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatAduana @ParaCombo=1," +
            "@id_Aduana=-88888," +
            "@Descripcion=''," +
            "@ID_PersonaUsuario=" + ID_PersonaUsuario;
        CargaCombo(ddl, "ID_Aduana", "Adu_Nombre");
    }
    public void CargaComboTransportista(DropDownList ddl)
    {
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatTransportista 1,-88888,''";
        CargaCombo(ddl, "ID_Transportista", "Tra_Descripcion");
    }
    public void CargaComboUnidadDeMedida(DropDownList ddl)
    {
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatUnidadMedida @ParaCombo=1," +
            "@ID_Unidad=-88888," +
            "@Descripcion=''," +
            "@ID_PersonaUsuario=" + ID_PersonaUsuario;
        // Only SoloPeso equal to 1 appends ",@SoloPeso=1". With 0 or any other number the argument
        // is omitted entirely.
        if(SoloPeso == 1)
        {
            Sentencia += ",@SoloPeso=1";
        }
        CargaCombo(ddl, "ID_UnidadMedida", "Unm_Unidad");
    }
    public void CargaComboAlmacen(DropDownList ddl)
    {
        Sentencia = "sp_MELVIFEN_ConsultaCatAlmacen @ParaCombo=1," +
            "@id_almacen=-88888," +
            "@Descripcion=''," +
            "@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString().Trim() +
            ",@ID_Roll=" + ID_Roll.ToString().Trim();
        CargaCombo(ddl, "id_almacen", "Descripcion");
    }
    public void CargaComboUbicacion(DropDownList ddl)
    {
        // ID_Almacen goes in unquoted, while ID_PersonaUsuario is wrapped in quotes. Example: 3
        // and 7 give sp_MELVIFEN_ConsultaCatLocalidad 1,3,'7'.
        Sentencia = "sp_MELVIFEN_ConsultaCatLocalidad 1," +
            ID_Almacen + ",'" + ID_PersonaUsuario.ToString().Trim() + "'";
        CargaCombo(ddl, "id_localidad", "Descripcion");
    }
    public void CargaComboCliente(DropDownList ddl)
    {
        // ls_Busqueda is escaped and quoted, and a null search becomes ''.
        Sentencia = "exec sp_MELVIFEN_ConsultaCatCliente 1,-88888,'" + EscapaTexto(ls_Busqueda) + "'";
        CargaCombo(ddl, "id_EntidadNegocio", "Ene_RazonSocial");
    }

    public void CargaComboProveedor(DropDownList ddl)
    {
        // Builds the same command and binds the same columns as CargaComboCliente.
        Sentencia = "exec sp_MELVIFEN_ConsultaCatCliente 1,-88888,'" + EscapaTexto(ls_Busqueda) + "'";
        CargaCombo(ddl, "id_EntidadNegocio", "Ene_RazonSocial");
    }
    public void CargaComboIngeniero(DropDownList ddl)
    {
        // Each optional argument is added only when its value is non-blank after trimming, and
        // null counts as blank through ?? "". Example: Ing_IDCliente " 12 " and Ing_Usuario null
        // give EXECUTE sp_MELVIFEN_Ingeniero @tipo = 1 ,  @Ing_IDCliente = '12'.
        Sentencia = "EXECUTE sp_MELVIFEN_Ingeniero @tipo = 1 " + (string.IsNullOrEmpty((Ing_IDCliente ?? "").Trim()) ? "" : ",  @Ing_IDCliente = '" + EscapaTexto(Ing_IDCliente.Trim()) + "'") + (string.IsNullOrEmpty((Ing_Usuario ?? "").Trim()) ? "" : ",  @Ing_Usuario = '" + EscapaTexto(Ing_Usuario.Trim()) + "'");
        CargaCombo(ddl, "ID_Ingeniero", "Ingeniero");
    }
    public void CargaComboPresentacion(DropDownList ddl)
    {
        Sentencia = "sp_MELVIFEN_ProductoPresentacion @tipo=0," +
                    "@ID_PersonaUsuario=" + ID_PersonaUsuario;
        // Values are ID_ProductoPresentacion and the shown text is Pps_Descripcion.
        CargaCombo(ddl, "ID_ProductoPresentacion", "Pps_Descripcion");
    }
    public void CargaComboMoneda(DropDownList ddl)
    {
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatModena @ParaCombo=1," +
            "@id_Moneda=-88888," +
            "@Descripcion=''" +
            ",@ID_PersonaUsuario=" + ID_PersonaUsuario;
        CargaCombo(ddl, "id_Moneda", "mon_Descripcion");
    }
    public void CargaComboProducto1(DropDownList ddl)
    {
        Sentencia = "EXEC sp_MELVIFEN_ConsultaProducto @Prd_ClaveProducto = '' ,@tipo = 0 ,@ticket = '' ,@ID_ProductoNegocio = NULL";
        CargaCombo(ddl, "id_Producto","prd_ClaveProducto");
    }
    /// <summary>
    /// Uses the same fixed command as CargaComboProducto1. Only the text column differs:
    /// prd_ClaveProducto2 instead of prd_ClaveProducto.
    /// </summary>
    public void CargaComboProducto2(DropDownList ddl)
    {
        Sentencia = "EXEC sp_MELVIFEN_ConsultaProducto @Prd_ClaveProducto = '' ,@tipo = 0 ,@ticket = '' ,@ID_ProductoNegocio = NULL";
        CargaCombo(ddl, "id_Producto", "prd_ClaveProducto2");
    }
    #endregion




    #endregion
}
