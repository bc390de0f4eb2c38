/*
 * Carries product verification data in public fields and runs stored procedures that read or write
 * it. Every method creates its own DataAccess; all of them except RutaOptima take the database
 * name from the ASP.NET session key sBase. Query methods build an EXEC string from the fields,
 * fill a new DataSet and return it. Write methods read the Error column of the first returned row.
 * A positive Error copies ErrorDesc into ErrorProductoVeriricacion and returns false, a value of
 * zero or less clears it and returns true, and an exception stores its message and returns false.
 * A second class declares UVA fields with a constructor.
 */
using System;
using System.Web;
using System.Data;


/// <summary>
/// Propiedades
/// </summary>
public class clsMELVIFEN_Prc_ProductoVerificacion
{

    /// <summary>
    /// Sent as the first parameter of Guarda.
    /// </summary>
    public int ID_ProductoVerificacion = 0;
    public int ID_PersonaUsuario = 0;
    /// <summary>
    /// These care-instruction values are sent as bare numbers in Guarda.
    /// </summary>
    public int Pve_InstruccionesCuidadoLavado = 0;
    public int Pve_InstruccionesCuidadoPlanchado = 0;
    public int Pve_InstruccionesCuidadoSecado = 0;
    public int Pve_InstruccionesCuidadoBlanqueado = 0;
    public int Pve_InstruccionesCuidadoProcesoProfesional = 0;
    public int Pve_InstruccionesCuidadoSecadoNatural = 0;
    /// <summary>
    /// Read only by CamposPorNorma; GuardaNormasProducto reads the separate ID_Norma field, so the
    /// two must be set independently.
    /// </summary>
    public int Id_Norma = 0;
    public int ID_TipoEtiqueta = 0;
    public int ID_TipoEtiquetaIsnumos = 0;
    public int Pve_EdadRecomendada = 0;
    public int Pve_Precauciones = 0;
    public int ID_Precaucion = 0;
    public int ID_SubPrecaucion = 0;
    /// <summary>
    /// Read only by ActualizaPrecaciones.
    /// </summary>
    public int ID_producto = 0;
    public int ID_Tabla = 0;
    public string ClaveProducto = "";
    public string Pve_Importador = "";
    public string ID_Pais = "";
    public string Pve_Marca = "";
    public string Pve_Talla = "";
    public string Pve_TallaExtraordinaria = "";
    public string Pve_InstruccionesCuidadoLibre = "";
    public string Pve_Composicion = "";
    public string Pve_ComposicionCorte = "";
    public string Pve_Descripcion = "";
    public string Pve_Contenido = "";
    public string Pve_Ingredientes = "";
    public string Pve_InstruccionesUso = "";
    public string Pve_CaracteristicasElectronominales = "";
    public string Descripcion = "";
    /// <summary>
    /// Outcome text of the last write method: empty after success, ErrorDesc or an exception
    /// message after failure.
    /// </summary>
    public string ErrorProductoVeriricacion = "";
    public string Pve_Insumos = "";
    /// <summary>
    /// The text "Sin Número Control" is treated like an empty value in BuscaVerificacionProducto.
    /// </summary>
    public string NumeroControl = "";
    public string pve_SKU = "";
    public string pve_EAN = "";
    public string ID_Pais_Vendedor = "";
    public string Pve_DescripcionVerificacion = "";
    public string Pve_Forro = "";
    public string Pve_RellenoAplicacionSuela = "";
    /// <summary>
    /// Defaults give a start far in the past and an end of today, so BuscaVerificacionProducto
    /// searches everything up to today unless these are changed.
    /// </summary>
    public DateTime FechaInicio = new DateTime(1900, 01, 01);
    public DateTime FechaTermino = DateTime.Today;
    public bool Etiquetados = true;
    public bool RequiereUVA = true;
    public string Factura = "";


    /// <summary>
    /// Used by the norm methods: ActualizaNormasProducto reads ID_NormaProducto, and
    /// GuardaNormasProducto reads ID_TipoNorma and ID_Norma.
    /// </summary>
    public int ID_NormaProducto = 0;
    public int ID_TipoNorma = 0;
    public int ID_Norma = 0;
    public int ID_CaracteristicasElectronominales = 0;
    public int ID_Talla = 0;

    /// <summary>
    /// Search filters for BuscarControlesVerficacion; Aduana is also sent by
    /// BuscarProductosVerficacion. Each value is trimmed before it is sent.
    /// </summary>
    public string Busqueda = "";
    public string Aduana = "";
    public string Clave = "";

    #region Metodos

    /// <summary>
    /// Doubles single quotes for quoted SQL literals and turns null into an empty string, so
    /// callers never pass null into the concatenation.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public DataSet ConsultaVerificacionProducto()
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        // The session value is read with ToString, so this line throws if there is no current
        // HttpContext or the sBase key is missing.
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        // Has no EXEC keyword, which SQL Server accepts only while the procedure call is the first
        // statement of the batch.
        loData.Sentencia = "sp_MELVIFEN_VerificacionCabEdit2 @prd_claveProducto='" + EscapaSql(this.ClaveProducto) +
            "',@Factura ='" + EscapaSql(Factura) + "'";
        loData.GetData(ref dsDatos);
        loData = null;
        return dsDatos;
    }

    /// <summary>
    /// Takes its filters as arguments rather than fields; the Factura parameter hides the field of
    /// the same name, and the database name is fixed.
    /// </summary>
    public DataSet RutaOptima( string Control, string Factura)
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        loData.DataBase = "FH_ADUANA_PANTACO";
        loData.Sentencia = "Exec sp_MELVIFEN_Consulta_Productos_CE_Etiquetado @Control = '" + EscapaSql(Control) + "', @Order_Number = '" + EscapaSql(Factura) + "'";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }


    public DataSet BuscaVerificacionProducto(int tipo)
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();

        string lsSentencia = "Exec sp_MELVIFEN_ConsultaVerificacionGrid @Tipo = " + tipo.ToString();
        // The empty check uses the untrimmed value but the placeholder check trims it, so a value
        // of only spaces is still sent as a control number.
        if (NumeroControl != "" && NumeroControl.Trim() != "Sin Número Control") lsSentencia += ",@Control ='" + EscapaSql(NumeroControl) + "'";
        else lsSentencia += ",@Control =''";
        // A blank ClaveProducto leaves @ClaveProducto out of the call entirely, unlike @Control
        // and @Factura, which are always sent.
        if (ClaveProducto.Trim().Length > 0) lsSentencia += ",@ClaveProducto ='" + EscapaSql(ClaveProducto.Trim()) + "'";

        lsSentencia += ",@FechaInicio = '" + FechaInicio.ToString("yyyy-dd-MM") + " 00:00:00'";

        lsSentencia += ",@FechaTermino ='" + FechaTermino.ToString("yyyy-dd-MM") + " 23:59:59'";
        if (Etiquetados) lsSentencia += ",@Etiquetados = 1";
        else lsSentencia += ",@Etiquetados = 0";
        if (RequiereUVA) lsSentencia += ",@RequiereUVa =1";
        else lsSentencia += ",@RequiereUVa = 0";
        if (Factura != "") lsSentencia += ",@Factura = '" + EscapaSql(Factura) + "'";
        else lsSentencia += ",@Factura = ''";

        Console.WriteLine("Sentencia: " + lsSentencia);
        loData.Sentencia = lsSentencia;
        loData.GetData(ref dsDatos);
        loData = null;
        return dsDatos;
    }

    public DataSet BuscarNormasProducto()
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        // The product key is trimmed before escaping, so surrounding spaces never reach the
        // procedure.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaNormasProducto @ClaveProducto = '" + EscapaSql(this.ClaveProducto.Trim()) + "'";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }
    public DataSet BuscarPrecauciones()
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaProductoPrecaucion @ClaveProducto = '" + EscapaSql(this.ClaveProducto.Trim()) + "'";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }

    /// <summary>
    /// Sends only ID_NormaProducto; the procedure decides what the update does with that row.
    /// </summary>
    public Boolean ActualizaNormasProducto()
    {
        Boolean lbResultado = false;
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        // This read sits outside the try, so a missing session value throws to the caller instead
        // of ending up in ErrorProductoVeriricacion.
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        try
        {
            loData.Sentencia = "Exec sp_MELVIFEN_ActualizaNormaProducto @ID_NormaProducto =" + ID_NormaProducto.ToString();
            loData.GetData(ref dsDatos);
            // Expects at least one table with a row holding a numeric Error column; anything else
            // throws and is handled by the catch below.
            if (Int32.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                this.ErrorProductoVeriricacion = dsDatos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbResultado = false;
            }
            else
            {
                ErrorProductoVeriricacion = "";
                lbResultado=true;
            }
        }
        catch (Exception loException)
        {
            // lbResultado is still false here, so any exception makes the method report failure.
            ErrorProductoVeriricacion = loException.Message;
        }
        return lbResultado;
    }

    public DataSet BuscarControlesVerficacion()
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaControlesVerficacion @Busqueda = '" + EscapaSql(Busqueda.Trim()) +
        "',@Aduana = '" + EscapaSql(Aduana.Trim()) + "',@Clave = '" + EscapaSql(Clave.Trim()) + "'";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }

    public DataSet BuscarProductosVerficacion()
    {
        DataSet dsDatos = new DataSet();
        DataAccess loData = new DataAccess();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "Exec sp_MELVIFEN_ProductosVerficacion @NumeroControl = '" + EscapaSql(NumeroControl.Trim()) +
        "',@Factura = '" + EscapaSql(Factura.Trim()) + "',@Aduana = '" + EscapaSql(Aduana.Trim()) + "'";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }
    public Boolean ActualizaPrecaciones()
    {
        Boolean lbResultado = false;
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        try
        {
            // Sends ID_producto, ID_Precaucion and ID_SubPrecaucion as bare numbers.
            loData.Sentencia = "Exec sp_MELVIFEN_ActualizaProductoPrecaucion @ID_Producto =" + ID_producto.ToString();
            loData.Sentencia += ",@ID_Precaucion = " + ID_Precaucion.ToString();
            loData.Sentencia += ",@ID_SubPrecaucion = " + ID_SubPrecaucion.ToString();
            loData.GetData(ref dsDatos);
            if (Int32.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                this.ErrorProductoVeriricacion = dsDatos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbResultado = false;
            }
            else
            {
                ErrorProductoVeriricacion = "";
                lbResultado = true;
            }
        }
        catch (Exception loException)
        {
            ErrorProductoVeriricacion = loException.Message;
        }
        return lbResultado;
    }

    public Boolean ActualizaCatalogo()
    {
        Boolean lbResultado = false;
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        try
        {
            // ID_Tabla selects the target catalog and Descripcion is the new entry's text.
            loData.Sentencia = "Exec sp_MELVIFEN_AltaCatalogoVerificacion @id_Tabla = " + ID_Tabla + ",@Descripcion = '" + EscapaSql(Descripcion) + "'";
            loData.GetData(ref dsDatos);
            if (Int32.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                this.ErrorProductoVeriricacion = dsDatos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbResultado = false;
            }
            else
            {
                ErrorProductoVeriricacion = "";
                lbResultado = true;
            }
        }
        catch (Exception loException)
        {
            ErrorProductoVeriricacion = loException.Message;
        }
        return lbResultado;
    }
    public Boolean GuardaNormasProducto()
    {
        Boolean lbResultado = false;
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        try
        {
            // Uses ID_Norma, not Id_Norma, together with the norm type and the acting user.
            loData.Sentencia = "Exec sp_MELVIFEN_NormasProducto @ClaveProducto ='" + EscapaSql(ClaveProducto.ToString()) + "'";
            loData.Sentencia += ",@ID_TipoNorma =" + ID_TipoNorma.ToString();
            loData.Sentencia += ",@ID_Norma=" + ID_Norma.ToString();
            loData.Sentencia += ",@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString();
            loData.GetData(ref dsDatos);
            if (Int32.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                this.ErrorProductoVeriricacion = dsDatos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbResultado = false;
            }
            else
            {
                ErrorProductoVeriricacion = "";
                lbResultado = true;
            }
        }
        catch (Exception loException)
        {
            ErrorProductoVeriricacion = loException.Message;
        }
        return lbResultado;
    }

    public Boolean GuardaPrecauciones()
    {
        Boolean lbResultado = false;
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        try
        {
            // Links ID_Precaucion to the product identified by ClaveProducto.
            loData.Sentencia = "Exec sp_MELVIFEN_AltaProductoPrecaucion @ClaveProducto ='" + EscapaSql(ClaveProducto.ToString()) + "'";
            loData.Sentencia += ",@ID_Precaucion =" + ID_Precaucion.ToString();
            loData.GetData(ref dsDatos);
            if (Int32.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                this.ErrorProductoVeriricacion = dsDatos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbResultado = false;
            }
            else
            {
                ErrorProductoVeriricacion = "";
                lbResultado = true;
            }
        }
        catch (Exception loException)
        {
            ErrorProductoVeriricacion = loException.Message;
        }
        return lbResultado;
    }

    public Boolean Guarda()
    {
        Boolean lbResultado = false;
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        try
        {
            // Turns the dropdown placeholder into an empty size, and the field itself keeps the
            // cleared value after the call.
            if (Pve_Talla == "Seleccione...") Pve_Talla = "";
            loData.Sentencia = "sp_MELVIFEN_ProductoVerificacion @ID_ProductoVerificacion=" + ID_ProductoVerificacion.ToString();
            loData.Sentencia += ",@ClaveProducto ='" + EscapaSql(ClaveProducto) + "'";
            loData.Sentencia += ",@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString();
            loData.Sentencia += ",@ID_Talla=" + ID_Talla.ToString();
            // Trim runs before the quote doubling, so a null field throws here and the catch turns
            // it into a false result.
            loData.Sentencia += ",@Pve_Importador= '" + Pve_Importador.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_Marca='" + Pve_Marca.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_TallaExtraordinaria='" + EscapaSql(Pve_TallaExtraordinaria.Trim()) + "'";
            loData.Sentencia += ",@Pve_InstruccionesCuidadoLavado=" + Pve_InstruccionesCuidadoLavado.ToString();
            loData.Sentencia += ",@Pve_InstruccionesCuidadoPlanchado=" + Pve_InstruccionesCuidadoPlanchado.ToString();
            loData.Sentencia += ",@Pve_InstruccionesCuidadoSecado=" + Pve_InstruccionesCuidadoSecado.ToString();
            loData.Sentencia += ",@Pve_InstruccionesCuidadoBlanqueado=" + Pve_InstruccionesCuidadoBlanqueado.ToString();
            loData.Sentencia += ",@Pve_InstruccionesCuidadoProcesoProfesional=" + Pve_InstruccionesCuidadoProcesoProfesional.ToString();
            loData.Sentencia += ",@Pve_InstruccionesCuidadoLibre='" + EscapaSql(Pve_InstruccionesCuidadoLibre.Trim()) + "'";
            loData.Sentencia += ",@Pve_Composicion	='" + Pve_Composicion.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_Descripcion ='" + Pve_Descripcion.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_DescripcionVerificacion ='" + Pve_DescripcionVerificacion.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_Contenido='" + Pve_Contenido.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_Ingredientes='" + Pve_Ingredientes.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@Pve_EdadRecomendada=" + Pve_EdadRecomendada.ToString();
            loData.Sentencia += ",@Pve_CaracteristicasElectronominales='" + EscapaSql(Pve_CaracteristicasElectronominales) + "'";
            loData.Sentencia += ",@ID_TipoEtiqueta=" + ID_TipoEtiqueta.ToString();
            loData.Sentencia += ",@ID_TipoEtiquetaInsumos=" + ID_TipoEtiquetaIsnumos.ToString();
            loData.Sentencia += ",@Pve_Forro='" + EscapaSql(Pve_Forro.Trim()) + "'";
            loData.Sentencia += ",@Pve_RellenoAplicacionSuela='" + Pve_RellenoAplicacionSuela.Trim().Replace("'", "''") + "'";
            loData.Sentencia += ",@ID_CaracteristicasElectronominales=" + ID_CaracteristicasElectronominales.ToString();
            loData.Sentencia += ",@Pve_InstruccionesCuidadoSecadoNatural=" + Pve_InstruccionesCuidadoSecadoNatural.ToString();
            loData.Sentencia += ",@Pve_ComposicionCorte =' " + Pve_ComposicionCorte.ToString().Trim().Replace("'", "''") + "'";

            // Only the FH_LORLERA database receives @Pve_Precauciones, taken from ID_Precaucion;
            // for any other database the parameter is left out.
            if (loData.DataBase == "FH_LORLERA")
            {
                loData.Sentencia += ",@Pve_Precauciones = " + this.ID_Precaucion.ToString();
            }

            loData.GetData(ref dsDatos);
            // Same result contract as the other write methods: a positive Error means failure, and
            // the procedure's ErrorDesc is kept for the caller.
            if (Int32.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) > 0)
            {
                this.ErrorProductoVeriricacion = dsDatos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbResultado = false;
            }
            else
            {
                ErrorProductoVeriricacion = "";
                lbResultado = true;
            }
        }
        catch (Exception loException)
        {
            ErrorProductoVeriricacion = loException.Message;
        }
        return lbResultado;
    }

    public String[] CamposPorNorma()
    {
        String[] aCampos;
        String sCampos = "";
        DataAccess loData = new DataAccess();
        DataSet dsDatos = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        // Uses Id_Norma and expects rows with an Atr_Nombre column.
        loData.Sentencia = "exec sp_MELVIFEN_ObtieneControlesNorma @id_Norma=" + this.Id_Norma.ToString();
        loData.GetData(ref dsDatos);
        // Both guards keep an empty result from throwing; it then falls through with sCampos still
        // empty.
        if (dsDatos.Tables.Count > 0)
        {
            if (dsDatos.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drRow in dsDatos.Tables[0].Rows)
                {
                    // Each name is followed by a separator, and a DBNull value concatenates as an
                    // empty string.
                    sCampos += drRow["Atr_Nombre"] + "|";
                }
            }
        }
        // The trailing separator always leaves an empty last element: rows A and B give A|B|,
        // which splits into A, B and an empty string. With no rows the result is one empty string.
        return aCampos = sCampos.Split('|');
    }
    #endregion Metodos
}


/// <summary>
/// Propiedades
/// </summary>
public class clsMELVIFEN_Prc_ProductoVerificacionUVA
{
    public clsMELVIFEN_Prc_ProductoVerificacionUVA()
    {
    }

    //Propiedades
    private String uva_UPC = "";
    private String Contenido = "";
    private String Composicion = "";
    private String Marca = "";
    private String Datos_Importador = "";
    private int ID_Talla = 0;
    private int ID_PaisOrigen = 0;

}
