/*
 * Loads and saves product presentations through the stored procedure
 * sp_MELVIFEN_ProductoPresentacion and maps result rows onto instances of this class. CargaCombo
 * uses the BasedeDatos property. The other load and save methods take the database name from the
 * sBase entry of the current HTTP session, so they need a request with that session value. The
 * parameterless CargaProductoPresentacion is the one query that the ID lookup and the list builder
 * both reuse. GuardarProductoPresentacion runs its statement through ValidaErrorSP, which turns
 * the result into a message string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.Sql;
using System.Data;

/// <summary>
/// Contiene los datos de Producto Presentacion
/// </summary>
public class clsMELVIFEN_Cat_ProductoPresentacion
{
    #region Variables de la clase
    int lIn_ID_ProductoPresentacion; /// [PR_Producto_Presentacion].[ID_Producto_Presentacion]
    int lIn_ID_PersonaUsuario; /// [PR_Producto_Presentacion].[ID_Persona_Usuario]
    string lSt_Pps_Descripcion; /// [PR_Producto_Presentacion].[Pps_Descripcion]
    DateTime lDt_Pps_FechaRegistro; /// [PR_Producto_Presentacion].[Pps_Fecha_Registro]
    
    
    /// <summary>
    ///     Objeto DataAccess
    /// </summary>
    private DataSet lds_ProductoPresentacion = new DataSet();
    /// <summary>
    /// This and the dataset above are shared by every method; each query refills and returns the
    /// same lds_ProductoPresentacion instance.
    /// </summary>
    private DataAccess loData = new DataAccess();
    private String lSt_DataBase = string.Empty;

    public clsMELVIFEN_Cat_ProductoPresentacion()
    {
    }
    #endregion
    /// <summary>
    /// Id_Producto_ Presentacion ó [PR_Producto_Presentacion].[ID_Producto_Presentacion].
    /// </summary>
    public int ID_ProductoPresentacion
    {
        get { return lIn_ID_ProductoPresentacion; }
        set { lIn_ID_ProductoPresentacion = value; }
    }
    /// <summary>
    /// Id_Persona_Usuario ó [PR_Producto_Presentacion].[ID_Persona_Usuario].
    /// </summary>
    public int ID_PersonaUsuario
    {
        get { return lIn_ID_PersonaUsuario; }
        set { lIn_ID_PersonaUsuario = value; }
    }
    /// <summary>
    /// Pps_Descripcion ó [PR_Producto_Presentacion].[Pps_Descripcion].
    /// </summary>
    public string Pps_Descripcion
    {
        get { return lSt_Pps_Descripcion; }
        set { lSt_Pps_Descripcion = value; }
    }
    /// <summary>
    /// Pps_Fecha_Registro ó [PR_Producto_Presentacion].[Pps_Fecha_Registro].
    /// </summary>
    public DateTime Pps_FechaRegistro
    {
        get { return lDt_Pps_FechaRegistro; }
        set { lDt_Pps_FechaRegistro = value; }
    }
    /// <summary>
    /// Base de datos
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    } 

    /// <summary>
    /// Carga combo de Producto Presentacion
    /// </summary>
    /// <returns></returns>
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ProductoPresentacion 0";
        loData.GetData(ref lds_ProductoPresentacion);
        return lds_ProductoPresentacion;
    }

    /// <summary>
    /// Carga Producto Presentacion
    /// </summary>
    /// <returns></returns>
    public DataSet CargaProductoPresentacion()
    {
        // Ignores BasedeDatos. HttpContext.Current and the sBase session entry must both exist, or
        // this line throws before any query runs.
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();        
        // @tipo = 1 filters by ID and by the current Pps_Descripcion, so a description left from
        // an earlier use is still sent; null becomes ''.
        loData.Sentencia = "exec sp_MELVIFEN_ProductoPresentacion @tipo = 1 " +
                                ",@ID_ProductoPresentacion = " + ID_ProductoPresentacion + 
                                ",@Pps_Descripcion = '" + (Pps_Descripcion ?? "").Replace("'", "''") + "'";
        loData.GetData(ref lds_ProductoPresentacion);
        return lds_ProductoPresentacion;
    }

    /// <summary>
    /// Obtener un producto Presentacion, solo se pasa como parámetro el ID
    /// </summary>
    /// <param name="ID_Producto"></param>
    /// <returns></returns>
    public clsMELVIFEN_Cat_ProductoPresentacion CargaProductoPresentacion(int ID_Producto)
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        // Sets the ID that the parameterless overload reads, then runs it. Only the first returned
        // row is copied into this object, which is returned; null comes back if the first table
        // has no rows.
        ID_ProductoPresentacion = ID_Producto;
        lds_ProductoPresentacion = CargaProductoPresentacion();
        foreach (DataRow fFil in lds_ProductoPresentacion.Tables[0].Rows)
        {
            ID_ProductoPresentacion = int.Parse(fFil["ID_ProductoPresentacion"].ToString());
            ID_PersonaUsuario = int.Parse(fFil["ID_PersonaUsuario"].ToString());
            Pps_Descripcion = fFil["Pps_Descripcion"].ToString();
            // Each column is parsed from its string form, so a DBNull ID or date throws here
            // instead of giving a default.
            Pps_FechaRegistro = DateTime.Parse(fFil["Pps_FechaRegistro"].ToString());
            return this;
        }
        return null;
    }

    /// <summary>
    /// Carga lista de productos Presentacion
    /// </summary>
    /// <returns></returns>
    public List<clsMELVIFEN_Cat_ProductoPresentacion> CargaProductosPresentacion()
    {
        List<clsMELVIFEN_Cat_ProductoPresentacion> lpro_Clase = new List<clsMELVIFEN_Cat_ProductoPresentacion>();
        // The query uses whatever ID and description this instance holds. The new list items get
        // only the four copied values and keep an empty BasedeDatos.
        lds_ProductoPresentacion = CargaProductoPresentacion();
        if (lds_ProductoPresentacion != null)
        {
            clsMELVIFEN_Cat_ProductoPresentacion lpro_Producto;
            foreach (DataRow fFil in lds_ProductoPresentacion.Tables[0].Rows)
            {
                lpro_Producto = new clsMELVIFEN_Cat_ProductoPresentacion();
                lpro_Producto.ID_ProductoPresentacion = int.Parse(fFil["ID_ProductoPresentacion"].ToString());
                lpro_Producto.ID_PersonaUsuario = int.Parse(fFil["ID_PersonaUsuario"].ToString());
                lpro_Producto.Pps_Descripcion = fFil["Pps_Descripcion"].ToString();
                lpro_Producto.Pps_FechaRegistro = DateTime.Parse(fFil["Pps_FechaRegistro"].ToString());
                

                lpro_Clase.Add(lpro_Producto);
            }
        }
        return lpro_Clase;
    }

    /// <summary>
    /// Guardar datos producto Presentacion si ID_ProdutoPres = 0 Insert sino update.
    /// </summary>
    /// <returns></returns>
    public string GuardarProductoPresentacion()
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        // @tipo = 2 sends the ID, user and description; ValidaErrorSP reads the outcome from the
        // same shared dataset.
        loData.Sentencia = "exec sp_MELVIFEN_ProductoPresentacion @tipo = 2 " +
                                ",@ID_ProductoPresentacion = " + ID_ProductoPresentacion +
                                ",@ID_PersonaUsuario = " + ID_PersonaUsuario +
                                ",@Pps_Descripcion = '" + (Pps_Descripcion ?? "").Replace("'", "''") + "'";
        return ValidaErrorSP();
    }

    /// <summary>
    /// Valida si devuelve un error el sp
    /// </summary>
    /// <returns></returns>
    private string ValidaErrorSP()
    {
        // Any table returned must have at least one row, because row 0 is read without a count
        // check.
        loData.GetData(ref lds_ProductoPresentacion);
        if (lds_ProductoPresentacion.Tables.Count > 0)
        {
            // A non-empty DescripcionError is returned as the message. An empty one, or no table
            // at all, yields the success text, so the returned string is the only sign of which
            // case happened.
            if (!String.IsNullOrEmpty(lds_ProductoPresentacion.Tables[0].Rows[0]["DescripcionError"].ToString()))
                return lds_ProductoPresentacion.Tables[0].Rows[0]["DescripcionError"].ToString();
        }
        return "Registro Guardado con Exito!";
    }
}
