/*
 * Builds T-SQL Exec commands for product classification stored procedures and runs them, with the
 * public fields serving as the inputs each method reads. Query methods return a DataSet from one
 * of two paths: a new DataAccess (DataBase and Sentencia set, then GetData), or the inherited
 * Sentencia and BaseDeDatos fields followed by GeneraSet. Save methods use the second path and
 * then read an Error/ErrorDesc row. Text values are placed between single quotes with each quote
 * doubled, and booleans become 1 or 0. Several methods read BaseDeDatos without setting it, so
 * they use whatever database name a caller or an earlier method left there.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;

public class clsMELVIFEN_Prc_ProductoClasificacion : clsMELVIFEN_ClaseBase
{
    public long ID_Producto_Clasificacion = 0;
	public int ID_Producto = 0;
    public int ID_Tabla = 0;
    public int ID_SubProducto = 0;
    public decimal Prk_Cantidad = 0;

    public int ID_PersonaUsuario = 0;
    public string ID_PaisOrigenFactura = "";
    public string Descripcion = "";
    public string ID_PaisOrigenTrafico = "";
    public string ID_PaisOrigenPrevio = "";
    public string ID_PaisVendedor = "";

    public string prd_ClaveProducto = "";
    public int ID_UnidadMedidaComercial = 0;
    public DateTime cla_FechaClasificacion = DateTime.MinValue;
    public string cla_FraccionArancelaria = "";
    public int cla_Talla = 0;
    public bool cla_ProductoPrimeraVez = false;
    public bool cla_ProductoExotico = false;
    public bool cla_Clasificado = false;
    public bool cla_ConfirmaPrevio = false;
    public string cla_Observaciones = "";
    public string cla_ClasificacionSugerida = "";
    public string cla_ClasificacionConfirmada = "";
    public string cla_Producto_DescripcionWMS = "";
    public string cla_Producto_DescripcionPedimento = "";
    public string cla_Producto_DescripcionCliente = "";
    public string cla_Producto_DescripcionPrevio = "";
    /// <summary>
    /// Receives ErrorDesc from a failed save or the message of a caught exception; a successful
    /// save does not reset it, so read it only after a false return.
    /// </summary>
    public string ErrorClasificacionProducto = "";

    /// <summary>
    /// Filter flags for the search methods, each sent as 1 or 0, except that
    /// MuestraProductoSinClasificar sends NULL in place of 0 for prd_PrimeraVez.
    /// </summary>
    public bool prd_Clasificados = false;
    public bool prd_Nuevos = true;
    public bool prd_PrimeraVez = false;
    public bool prd_Confimados = false;
    public bool prd_Previo = false;
    public bool prd_Discrepancia = false;
    /// <summary>
    /// Default search range: the start is fixed and the end is DateTime.Now, read once when the
    /// object is created, not when a query runs.
    /// </summary>
    public DateTime cla_FechaInicio = new DateTime(1999, 01, 01);
    public DateTime cla_FechaTermino = DateTime.Now;
    public string prd_numcontrol = "";

    public bool prd_etiquetados = true;

    public bool prd_requiereuva = true;

    public string prd_factura = "";

    public int ID_Genero = 0;

    public int ID_Corte = 0;

    public int ID_Forro = 0;
    public int ID_Suela = 0;
    public int ID_Uso = 0;
    public int ID_PartesCubre = 0;
    public int ID_SistemaFabricacion = 0;
    public string cla_TipoPrenda = "";
    public int ID_Tejido = 0;
    public string cla_Composicion = "";
    public string cla_Acabado = "";
    public int cla_PorcentajeExotico = 0;
    public string cla_Especie = "";
    public string cla_NumeroControl = "";
    public string cla_Factura = "";

    public string prd_busqueda = "";

    public string sId_profepa = "";

    public string sId_discrepancia = "";
    public int check = 0;
    public int ID_TipoAplicacion = 0;
    public long Imp_PartidaSIR = 0;
    public string prd_numerocaja = "";
    public int ID_Roll = 0;
    public string Busqueda = "";
    public string Aduana = "";
    public string Clave = "";

    /// <summary>
    /// Doubles each single quote so the value stays inside a T-SQL quoted literal, e.g. O'Neil
    /// becomes O''Neil. Unlike the Trim().Replace calls elsewhere, it does not trim and returns
    /// null for null, which string concatenation then turns into an empty literal ''.
    /// </summary>
    private static string EscapaComillas(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Loads the database name from session key sBase into BaseDeDatos, builds the command in
    /// Sentencia and runs it with GeneraSet. A missing session key throws on ToString.
    /// </summary>
    public DataSet MuestraProductoSinClasificar()
    {
        DataSet lds_Datos = new DataSet();
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        Sentencia = "Exec sp_MELVIFEN_BuscaClasificacion @id_Producto =0, @tipo=1";
        // @prd_ClaveProducto is sent only when the code is not blank after trimming; otherwise the
        // procedure's own default applies.
        if (prd_ClaveProducto.Trim().Length > 0)  Sentencia = Sentencia + ",@prd_ClaveProducto ='" + prd_ClaveProducto.Trim().Replace("'", "''") + "'";
        Sentencia = Sentencia + ",@Clasificado =" + (prd_Clasificados ? "1" : "0");
        // This command sends NULL rather than 0 when the first-time flag is off.
        Sentencia = Sentencia + ",@ProductoPrimeraVez =" + (prd_PrimeraVez ? "1" : "NULL");

        // The format puts day before month: day 15 of month 3 is written as yyyy-15-03, and the
        // end date uses the same layout.
        Sentencia = Sentencia + ",@FechaInicio = '" + cla_FechaInicio.ToString("yyyy-dd-MM") + "'";
        Sentencia = Sentencia + ",@FechaFinal = '" + cla_FechaTermino.ToString("yyyy-dd-MM") + "'";

        lds_Datos = GeneraSet();

        return lds_Datos;
    }

        /// <summary>
        /// Uses a separate DataAccess aimed at session key sBaseAduana and leaves BaseDeDatos
        /// untouched. A null Control or Factura becomes an empty quoted value.
        /// </summary>
        public DataSet RutaOptima(string Control, string Factura)
    {
            DataSet lds_Datos = new DataSet();

            DataAccess lo_DataAcceso = new DataAccess();
            lo_DataAcceso.DataBase = HttpContext.Current.Session["sBaseAduana"].ToString();
            lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_Consulta_Productos_CE @Control = '" + EscapaComillas(Control) + "', @Order_Number = '" + EscapaComillas(Factura) + "'";
            
            lo_DataAcceso.GetData(ref lds_Datos);
            
            return lds_Datos;
    }

    /// <summary>
    /// Does not set the database, so it runs against the current BaseDeDatos, which may be empty or
    /// left over from a previous method call.
    /// </summary>
    public DataSet BuscarProductos()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ConsultaCatProductos @Busqueda = '" + EscapaComillas(prd_busqueda) + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }

    public DataSet BuscarProductosEtiquetados()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        // The search text is passed as the EAN code.
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_Producto_Consulta_Diseño @Prd_EAN = '" + EscapaComillas(prd_busqueda) + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }

    public DataSet BuscarProductosClasificados()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        // ID_Roll is inserted as an unquoted integer, while the EAN and box number are quoted and
        // escaped.
        lo_DataAcceso.Sentencia = "Exec  sp_MELVIFEN_Producto_Consulta_Clasificacion_Diseño2 @Prd_EAN = '" + EscapaComillas(prd_busqueda) + "',@ID_Roll = " + ID_Roll + ",@NumeroCaja = '" + EscapaComillas(prd_numerocaja) + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }

    public DataSet BuscarProfepa()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ConsultaProfepa @ClaveProducto = '" + EscapaComillas(prd_ClaveProducto) + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }

    public DataSet BuscarDiscrepancias()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ConsultaDiscrepancias @ClaveProducto = '" + EscapaComillas(prd_ClaveProducto) + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }

    public DataSet BuscarProductosKit()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        // Uses Trim().Replace directly, so a null prd_ClaveProducto throws a
        // NullReferenceException here, whereas the EscapaComillas methods send ''.
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ConsultaProductoKit @ClaveProducto = '" + prd_ClaveProducto.Trim().Replace("'", "''") + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }
    public DataSet ConsultaControlesClasificacion()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = HttpContext.Current.Session["sBase"].ToString();
        // All three filters are always sent, trimmed, and are quoted even when blank.
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ConsultaControlesClasifacion @Busqueda = '" + Busqueda.Trim().Replace("'", "''") + "',@Aduana = '" + Aduana.Trim().Replace("'", "''") + "',@Clave = '" + Clave.Trim().Replace("'", "''") + "'";
        lo_DataAcceso.GetData(ref lds_Datos);


        return lds_Datos;
    }

    public DataSet ConsultaProductoClasificacion()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = HttpContext.Current.Session["sBase"].ToString();
        // Runs against session key sBase through a new DataAccess and does not change BaseDeDatos.
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ProductosClasificacion @NumeroControl = '" + cla_NumeroControl.Trim().Replace("'", "''") + "',@Factura = '" + cla_Factura.Trim().Replace("'", "''") + "',@Aduana = '" + Aduana.Trim().Replace("'", "''") + "'";
        lo_DataAcceso.GetData(ref lds_Datos);
        
        
        return lds_Datos;
    }
    public DataSet BuscarNormasProducto()
    {
        DataSet lds_Datos = new DataSet();

        DataAccess lo_DataAcceso = new DataAccess();
        lo_DataAcceso.DataBase = BaseDeDatos;
        lo_DataAcceso.Sentencia = "Exec sp_MELVIFEN_ConsultaNormasProducto @ClaveProducto = '" + prd_ClaveProducto.Trim().Replace("'", "''") + "'";
        lo_DataAcceso.GetData(ref lds_Datos);

        return lds_Datos;
    }
    // busqueda de Cat Clasificacion
    public DataSet BuscaClasificacionProducto(int tipo)
    {
        // Builds the grid query step by step; optional values still get an explicit parameter so
        // that the comma-separated list stays valid after @Control.
        DataSet lds_Datos = new DataSet();
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();

        Sentencia = "Exec sp_MELVIFEN_ConsultaClasificacionGrid ";
        // @Control is always the first argument, so every later parameter can safely begin with a
        // comma; a blank control is sent as ''.
        if (prd_numcontrol.Trim().Length > 0)
            Sentencia = Sentencia + "@Control ='" + prd_numcontrol.ToString().Trim().Replace("'", "''") + "'";
        else Sentencia += "@Control =''";
        if (prd_ClaveProducto.Trim().Length > 0)
            Sentencia = Sentencia + ",@ClaveProducto ='" + prd_ClaveProducto.Trim().Replace("'", "''") + "'";
        else Sentencia += ",@ClaveProducto =''";

        // A tipo of 0 leaves @Tipo out entirely, so the procedure uses its own default.
        if (tipo != 0) Sentencia = Sentencia + ", @Tipo=" + tipo;

        // The start and end times stretch the range to whole days: a range where both dates are
        // the same day covers 00:00:00 through 23:59:59 of that day.
        Sentencia = Sentencia + ",@FechaInicio = '" + cla_FechaInicio.ToString("yyyy-dd-MM") + " 00:00:00'";
        Sentencia = Sentencia + ",@FechaTermino = '" + cla_FechaTermino.ToString("yyyy-dd-MM") + " 23:59:59'";

        Sentencia = Sentencia + ",@Clasificado =" + (prd_Clasificados ? "1" : "0");
        Sentencia = Sentencia + ",@PrimeraVez =" + (prd_PrimeraVez ? "1" : "0");

        Sentencia = Sentencia + ",@id_PersonaUsuario=" + ID_PersonaUsuario.ToString();
        // A null or empty factura is sent as SQL NULL; a value containing only spaces is not
        // trimmed and is sent quoted.
        Sentencia = Sentencia + ",@Factura=" + (String.IsNullOrEmpty(prd_factura) ? "NULL" : "'" + prd_factura.Replace("'", "''") + "'");

        // Writes the full command to standard output before running it.
        Console.WriteLine("Sentencia: " + Sentencia);
        lds_Datos = GeneraSet();

        return lds_Datos;
    }

    public DataSet BuscaProductosClasificacion(int tipo)
    {
        DataSet lds_Datos = new DataSet();
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();

        Sentencia = "Exec sp_MELVIFEN_ConsultaProductosClasificacion ";
        // Every filter is always sent, including all five flags as 1 or 0 and both dates in the
        // same day-before-month layout.
        Sentencia = Sentencia + "@Tipo= " + tipo + ",@NumeroControl = '" + cla_NumeroControl.Trim().Replace("'", "''") + "',@Factura = '" + cla_Factura.Trim().Replace("'", "''") + "',@ClaveProducto = '"
            + prd_ClaveProducto.Trim().Replace("'", "''") + "',@PersonaUsuarioClasificacion = " + ID_PersonaUsuario + ",@Clasficado=" + (prd_Clasificados ? "1" : "0") + ",@PrimeraVez=" + (prd_PrimeraVez ? "1" : "0") +
            ",@FechaInicio = '" + cla_FechaInicio.ToString("yyyy-dd-MM") + "',@FechaFin = '" + cla_FechaTermino.ToString("yyyy-dd-MM") + "',@Confirmado = " + (prd_Confimados ? "1" : "0")
            + ",@Previo = " + (prd_Previo ? "1" : "0") + ",@Discrepancia = " + (prd_Discrepancia ? "1" : "0");
        Console.WriteLine("Sentencia: " + Sentencia);
        lds_Datos = GeneraSet();

        return lds_Datos;
    }

    public DataSet BuscaFacturaCajaProducto()
    {
        DataSet lds_Datos = new DataSet();
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();

        // prd_busqueda is sent as the product code, paired with the box number.
        Sentencia = "Exec spConsultaFacturaPorProducto @ClaveProducto = '" + prd_busqueda.Trim().Replace("'", "''") + "',@NumeroCaja = '" + prd_numerocaja.Trim().Replace("'", "''") + "'";

        Console.WriteLine("Sentencia: " + Sentencia);
        lds_Datos = GeneraSet();

        return lds_Datos;
    }



    public DataSet ConsultaProductoCaja()
    {
        DataSet lds_Datos = new DataSet();
        // Changes BaseDeDatos to the session sBaseAduana value, and it stays that way, so later
        // methods that do not set the database also run against it.
        BaseDeDatos = HttpContext.Current.Session["sBaseAduana"].ToString(); 

        Sentencia = "Exec sp_MELVIFEN_Consulta_Productos_Por_Caja @Control = '" + cla_NumeroControl.Trim().Replace("'", "''") + "',@Bulto = '" + prd_numerocaja.Trim().Replace("'", "''") + "'";
        
        Console.WriteLine("Sentencia: " + Sentencia);
        lds_Datos = GeneraSet();

        return lds_Datos;
    }
    /// <summary>
    /// Saves one kit component through GeneraSet. The result is true only when the returned Error
    /// value is 0 or negative. It does not set BaseDeDatos.
    /// </summary>
    public bool GuardaProductoKit()
    {
        bool lbo_Ok = false;
        DataSet lds_Datos = new DataSet();

        try
        {
            // Prk_Cantidad is formatted with decimal.ToString(), which uses the current culture's
            // decimal separator.
            Sentencia = "Exec sp_MELVIFEN_ProductoKit @ClaveProducto = '" + prd_ClaveProducto.Trim().Replace("'", "''") + "'," + "@ID_SubProducto = " + ID_SubProducto.ToString() + ",@Cantidad = " + Prk_Cantidad.ToString();

            lds_Datos = GeneraSet();

            // Expects at least one row in the first table, with an integer Error column. A missing
            // table or row, or a non-numeric value, throws, and the catch below turns that into
            // false.
            if ((Int32.Parse(lds_Datos.Tables[0].Rows[0]["Error"].ToString())) > 0)
            {
                ErrorClasificacionProducto = lds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbo_Ok = false;
            }
            else
            {
                lbo_Ok = true;
            }
        }
        catch (Exception e)
        {
            // Any exception, whether from the database call or from reading the result, is
            // reported as false with its message.
            lbo_Ok = false;
            ErrorClasificacionProducto = e.Message;
        }

        return lbo_Ok;
    }

    /// <summary>
    /// Same flow as GuardaProductoKit, but only the product code and sub-product are sent, with no
    /// quantity.
    /// </summary>
    public bool ActualizaProductoKit()
    {
        bool lbo_Ok = false;
        DataSet lds_Datos = new DataSet();

        try
        {
            Sentencia = "Exec sp_MELVIFEN_ActualizaProductoKit @ClaveProducto = '" + prd_ClaveProducto.Trim().Replace("'", "''") + "'," + "@ID_SubProducto = " + ID_SubProducto.ToString();

            lds_Datos = GeneraSet();

            if ((Int32.Parse(lds_Datos.Tables[0].Rows[0]["Error"].ToString())) > 0)
            {
                ErrorClasificacionProducto = lds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbo_Ok = false;
            }
            else
            {
                lbo_Ok = true;
            }
        }
        catch (Exception e)
        {
            lbo_Ok = false;
            ErrorClasificacionProducto = e.Message;
        }

        return lbo_Ok;
    }

    /// <summary>
    /// Links the PROFEPA identifier string to the product; the result is read the same way as the
    /// kit saves.
    /// </summary>
    public bool ActualizaProfepa()
    {
        bool lbo_Ok = false;
        DataSet lds_Datos = new DataSet();

        try
        {
            Sentencia = "Exec sp_MELVIFEN_ProductoProfepa @ClaveProducto = '" + EscapaComillas(prd_ClaveProducto) + "'," + "@sID_Profepa = '" + EscapaComillas(sId_profepa) + "'";

            lds_Datos = GeneraSet();

            if ((Int32.Parse(lds_Datos.Tables[0].Rows[0]["Error"].ToString())) > 0)
            {
                ErrorClasificacionProducto = lds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbo_Ok = false;
            }
            else
            {
                lbo_Ok = true;
            }
        }
        catch (Exception e)
        {
            lbo_Ok = false;
            ErrorClasificacionProducto = e.Message;
        }

        return lbo_Ok;
    }

    /// <summary>
    /// Links the discrepancy identifier string to the product, with the same Error/ErrorDesc
    /// handling.
    /// </summary>
    public bool ActualizaDiscrepancias()
    {
        bool lbo_Ok = false;
        DataSet lds_Datos = new DataSet();

        try
        {
            Sentencia = "Exec sp_MELVIFEN_ProductoDiscrepancia @ClaveProducto = '" + EscapaComillas(prd_ClaveProducto) + "'," + "@sID_Discrepancia = '" + EscapaComillas(sId_discrepancia) + "'";

            lds_Datos = GeneraSet();

            if ((Int32.Parse(lds_Datos.Tables[0].Rows[0]["Error"].ToString())) > 0)
            {
                ErrorClasificacionProducto = lds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbo_Ok = false;
            }
            else
            {
                lbo_Ok = true;
            }
        }
        catch (Exception e)
        {
            lbo_Ok = false;
            ErrorClasificacionProducto = e.Message;
        }

        return lbo_Ok;
    }

    /// <summary>
    /// Sends every classification field to the edit procedure. The database comes from session key
    /// sBase. The initial true is always replaced by the result check or by the catch.
    /// </summary>
    public bool GuardaClasificacion()
    {
        bool lbo_Ok = true;
        DataSet lds_Datos = new DataSet();
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();

        try
        {
            // @ID_PaisOrigen takes ID_PaisOrigenPrevio, and the seller country goes as
            // @cla_PaisVendedor; the other origin-country fields are not part of this command.
            // Fields escaped with EscapaComillas may be null, but those using Trim().Replace throw
            // on null and end up in the catch.
            Sentencia = "Exec sp_MELVIFEN_ProductoClasificacionCabEdit "
                + "@ID_Producto_Clasificacion=" + ID_Producto_Clasificacion.ToString()
                + ",@ID_Producto=" + ID_Producto.ToString()
                + ",@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString()
                + ",@ID_PaisOrigen='" + EscapaComillas(ID_PaisOrigenPrevio) + "'"
                + ",@ID_UnidadMedidaComercial=" + ID_UnidadMedidaComercial.ToString()
                + ",@cla_FraccionArancelaria='" + cla_FraccionArancelaria.Trim().Replace("'", "''") + "'"
                + ",@cla_Talla=" + cla_Talla.ToString() + ",@cla_Composicion='" + cla_Composicion.Trim().Replace("'", "''") + "'"
                + ",@cla_ProductoPrimeraVez=" + (cla_ProductoPrimeraVez == true ? "1" : "0")
                + ",@cla_ProductoExotico=" + (cla_ProductoExotico == true ? "1" : "0")
                + ",@cla_Clasificado=" + (cla_Clasificado == true ? "1" : "0")
                + ",@prd_CLaveProdcto='" + EscapaComillas(prd_ClaveProducto) + "'"
                + ",@cla_Observaciones='" + cla_Observaciones.Trim().Replace("'", "''") + "'"
                + ",@cla_ClasificacionSugerida='" + cla_ClasificacionSugerida.Trim().Replace("'", "''") + "'"
                + ",@cla_ClasificacionConfirmada='" + cla_ClasificacionConfirmada.Trim().Replace("'", "''") + "'"
                + ",@cla_Producto_DescripcionWMS='" + cla_Producto_DescripcionWMS.Trim().Replace("'", "''") + "'"
                + ",@cla_Producto_DescripcionPedimento='" + cla_Producto_DescripcionPedimento.Trim().Replace("'", "''") + "'"
                + ",@cla_Producto_DescripcionCliente='" + cla_Producto_DescripcionCliente.Trim().Replace("'", "''") + "'"
                + ",@cla_PaisVendedor='" + ID_PaisVendedor.Trim().Replace("'", "''") + "'"
                + ",@ID_Genero=" + ID_Genero
                + ",@ID_Corte=" + ID_Corte
                + ",@ID_Forro=" + ID_Forro
                + ",@ID_Suela=" + ID_Suela
                + ",@ID_Uso=" + ID_Uso
                + ",@ID_PartesCubre=" + ID_PartesCubre
                + ",@ID_SistemaFabricacion=" + ID_SistemaFabricacion
                + ",@cla_TipoPrenda= '" + EscapaComillas(cla_TipoPrenda) + "'"
                + ",@ID_Tejido=" + ID_Tejido
                + ",@cla_Acabado= '" + cla_Acabado.Trim().Replace("'", "''") + "'"
                + ",@cla_PorcentajeExotico= " + cla_PorcentajeExotico
                + ",@cla_Especie= '" + EscapaComillas(cla_Especie) + "'"
                + ",@cla_NumeroControl= '" + EscapaComillas(cla_NumeroControl) + "'"
                + ",@cla_Factura= '" + EscapaComillas(cla_Factura) + "'"
                + ",@ID_TipoAplicacion= " + ID_TipoAplicacion
                + ",@cla_Producto_DescripcionPrevio= '" + cla_Producto_DescripcionPrevio.Trim().Replace("'", "''") + "'"
                + ",@cla_ConfirmaPrevio=" + (cla_ConfirmaPrevio == true ? "1" : "0");
            
            lds_Datos = GeneraSet();

            if ((Int32.Parse(lds_Datos.Tables[0].Rows[0]["Error"].ToString())) > 0)
            {
                ErrorClasificacionProducto = lds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbo_Ok = false;
            }
            else
            {
                lbo_Ok = true;
            }
        }
        catch (Exception e)
        {
            lbo_Ok = false;
            ErrorClasificacionProducto = e.Message;
        }

        return lbo_Ok;
    }

    #region *** Mantenedor Catálogos ***
    /// <summary>
    /// Adds a description to the catalog selected by ID_Tabla, with the same Error/ErrorDesc result
    /// check as the other saves; it runs against the current BaseDeDatos.
    /// </summary>
    public bool ActualizaCatalogo()
    {
        bool lbo_Ok = false;
        DataSet lds_Datos = new DataSet();

        try
        {
            Sentencia = "Exec sp_MELVIFEN_AltaCatalogo " + "@id_Tabla = " + ID_Tabla + ",@Descripcion = '" + EscapaComillas(Descripcion) + "'";

            lds_Datos = GeneraSet();

            if ((Int32.Parse(lds_Datos.Tables[0].Rows[0]["Error"].ToString())) > 0)
            {
                ErrorClasificacionProducto = lds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                lbo_Ok = false;
            }
            else
            {
                lbo_Ok = true;
            }
        }
        catch (Exception e)
        {
            lbo_Ok = false;
            ErrorClasificacionProducto = e.Message;
        }

        return lbo_Ok;
    }
    #endregion
}
