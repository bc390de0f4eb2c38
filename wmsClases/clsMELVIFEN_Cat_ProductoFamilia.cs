/*
 * Loads and saves product families through two stored procedures and turns the save result into a
 * boolean and a message. CargaProductoFamilia and CargaCombo fill the shared dataset with
 * sp_MELVIFEN_ConsultaCatProductoFamilia using positional arguments. GuardaFamilia builds an EXEC
 * of sp_MELVIFEN_ProductoFamilia that leaves out unset values. ExecConResultadoStd runs it through
 * GeneraSet and reads Error and ErrorDesc into Resultado and MensajeDeResultado; on an exception
 * it replaces Resultado with a one-row table from generaResultado. Setting lanzarExcepciones makes
 * that failure path throw instead of returning false.
 */
using System;
using System.Web;
using System.Data.Sql;
using System.Data;

public class clsMELVIFEN_Cat_ProductoFamilia
{
    #region Variables Locales a la Clase
    private int lI_ID_ProductoFamilia;
    private int lI_ID_PersonaUsuario;
    private string lSt_Fam_Descripcion;
    private DateTime lDt_Fam_FechaRegistro;
    private int lI_TipoBusqueda;
    private string lSt_BasedeDatos;
    /// <summary>
    /// Tipo:int
    /// </summary>
    private int lI_ID_Estatus;

    /// <summary>
    /// Tipo:DataSet
    /// </summary>
    private DataSet lds_Resultado;

    /// <summary>
    /// Tipo:bool
    /// </summary>
    private bool lb_lanzarExcepciones;

    /// <summary>
    /// Tipo:string
    /// </summary>
    private string lSt_MensajeDeResultado;
    
    #endregion
   
    #region Variables de la Clase
    

    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Shared by the two load methods; GeneraSet builds its own new dataset instead.
    /// </summary>
    private DataSet dsProducto = new DataSet();
    #endregion
    
    #region Constructores y Destructores
    public clsMELVIFEN_Cat_ProductoFamilia()
    {
    }
    #endregion


    #region Procedimientos para cargar GridView
    /// <summary>
    /// Arguments go by position: family ID, description, user ID and search type. A null
    /// description becomes '' and any quote in it is doubled.
    /// </summary>
    public DataSet CargaProductoFamilia()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatProductoFamilia "+ID_ProductoFamilia.ToString().Trim()+",'"+(Fam_Descripcion == null?"":Fam_Descripcion.ToString().Trim().Replace("'", "''"))+
                            "',"+ID_PersonaUsuario.ToString().Trim()+","+TipoBusqueda.ToString().Trim();       
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    /// <summary>
    /// Carga Familias Activas para combo
    /// </summary>
    /// <returns></returns>
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The fixed arguments send no ID, description or user, and 1 as the search type.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatProductoFamilia 0,'',0,1";
        loData.GetData(ref dsProducto);
        return dsProducto;
    }


    public bool GuardaFamilia()
    {
        
        // Only the family ID is always present, and zero or negative becomes NULL. User and status
        // are left out when zero or negative, and the description when blank. Example: ID 0, user
        // 5, status 0, description Ab'c gives EXEC sp_MELVIFEN_ProductoFamilia @ID_ProductoFamilia
        // = NULL ,@ID_PersonaUsuario = 5,@Fam_Descripcion = 'Ab''c'.
        loData.Sentencia = "EXEC sp_MELVIFEN_ProductoFamilia " +
                            (ID_ProductoFamilia <= 0 ? "@ID_ProductoFamilia = NULL " : ("@ID_ProductoFamilia = " + ID_ProductoFamilia)) +
                            (ID_PersonaUsuario <= 0 ? "": (",@ID_PersonaUsuario = " + ID_PersonaUsuario)) +
                            (ID_Estatus <= 0 ? "" : (",@ID_Estatus = " + ID_Estatus)) +
                            ((Fam_Descripcion ?? "").Trim().Length == 0 ? "" : (",@Fam_Descripcion = '" + Fam_Descripcion.Trim().Replace("'", "''") + "'"));
        // No database is set here because GeneraSet assigns BasedeDatos to loData before running
        // the statement.
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Metodo para ejecutar un sp, devolver un resultado
    /// </summary>
    /// <returns></returns>
    private DataSet GeneraSet()
    {
        // A fresh dataset on each call, so Resultado never shares an instance with dsProducto.
        DataSet ldsResultado = new DataSet();
        loData.DataBase = this.BasedeDatos;
        loData.GetData(ref ldsResultado);

        return ldsResultado;
    }

    /// <summary>
    /// Ejecuta un sp de Guardar o borrar que devuelve un resultado en el formato Error y ErrorDesc. Recupera solo 
    /// el valor de esas columnas de último registro de la última tabla de resultado.
    /// </summary>
    /// <returns></returns>
    private bool ExecConResultadoStd()
    {
        bool lb_Correcto = false;
        try
        {
            Resultado = GeneraSet();
            // True only if a table came back with a row and that row's Error column reads "0" as
            // text; the row read is row 0 of the last table.
            lb_Correcto = ((Resultado != null) && (Resultado.Tables.Count > 0) && (Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0) &&
                ((string)Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString()) == "0");
            // Runs even when the check above failed. If there is no table or row, or no ErrorDesc
            // column, this indexing throws and the catch takes over.
            MensajeDeResultado = (string)Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        }
        catch (Exception exc)
        {
            // The message keeps whatever MensajeDeResultado held before and appends the exception
            // text. With lanzarExcepciones set, the exception raised in generaResultado leaves
            // this method instead of false being returned.
            generaResultado(1, MensajeDeResultado + " - " + exc.Message);
        }
        return lb_Correcto;
    }

    /// <summary>
    /// Builds a dataset in the same Error/ErrorDesc shape the procedure returns, so callers can
    /// read Resultado the same way after success or failure.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable ldt_Error = new DataTable();
        ldt_Error.Columns.Add("Error", typeof(int));
        ldt_Error.Columns.Add("ErrorDesc", typeof(string));
        DataRow ldr_Error = ldt_Error.NewRow();
        ldr_Error["Error"] = Error;
        ldr_Error["ErrorDesc"] = ErrorDesc;
        ldt_Error.Rows.Add(ldr_Error);
        DataSet lds_Resultados = new DataSet();
        lds_Resultados.Tables.Add(ldt_Error);
        Resultado = lds_Resultados;

        // An Error of 0 never throws, even when lanzarExcepciones is true.
        if (Error > 0 && lanzarExcepciones)
        {
            // Lanzar exepción
            throw new Exception(ErrorDesc);
        }
    }


    #endregion

    #region Propiedad de la Clase
    public Int32 ID_ProductoFamilia
    {
        get { return lI_ID_ProductoFamilia; }
        set { lI_ID_ProductoFamilia = value; }
    }

    public Int32 ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string Fam_Descripcion
    {
        get { return lSt_Fam_Descripcion; }
        set { lSt_Fam_Descripcion = value; }
    }

    public DateTime Fam_FechaRegistro
    {
        get { return lDt_Fam_FechaRegistro; }
        set { lDt_Fam_FechaRegistro = value; }
    }

    public Int32 TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }

    public Int32 ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public DataSet Resultado
    {
        get { return lds_Resultado; }
        set { lds_Resultado = value; }
    }

    /// <summary>
    /// Si es true lanza excepción siempre que error sea diferente de cero
    /// </summary>
    public bool lanzarExcepciones
    {
        get { return lb_lanzarExcepciones; }
        set { lb_lanzarExcepciones = value; }
    }

    public string MensajeDeResultado
    {
        get { return lSt_MensajeDeResultado; }
        set { lSt_MensajeDeResultado = value; }
    }  
    #endregion
}
