/*
 * Builds SQL command text for a catalog of procedures from the values held in its properties, runs
 * it, and returns the resulting DataSet. Callers set properties such as ID_Procedimiento,
 * Pro_Tipo, ID_PersonaUsuario and BasedeDatos first, then call one load, save or delete method.
 * Most methods point the shared loData at BasedeDatos and fill the same ldsProcedimiento field.
 * When ID_PersonaEntidad is nonzero, the combo loaders look up that entity's server and database
 * in the session database and query through a connection string built from them. Text values go
 * between single quotes in the command text after EscapaTexto doubles any quote inside them.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Globalization;

public class clsFH_Cat_Procedimiento : clsMELVIFEN_ClaseBase
{
    #region Variables
    /// <summary>
    /// Every method overwrites this object's DataBase and Sentencia before running, so one instance
    /// runs one command at a time.
    /// </summary>
    DataAccess loData = new DataAccess();

    /// <summary>
    /// Most public methods return this same instance, so a DataSet held by a caller is the object
    /// the next call passes to GetData by ref.
    /// </summary>
    DataSet ldsProcedimiento = new DataSet();

    private int lI_ID_Procedimiento = 0;
    private int lI_ID_Estatus;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_Pro_TiempoDeAtencion;
    private int lI_Pro_ValidaPrioridad;
    private int lI_Pro_ValidaZona;
    private int lI_Pro_FechaEntregaCalculada;
    private int lI_Pro_ActualizaFTerSoDistribucion;
    private int lI_Pro_AfectaInventario;
    private int lI_ID_ProcedimientoTipo;
    private int lI_TipoBusqueda;
    private int lI_ID_VehiculoTipo;
    private int lI_ID_CuentaContable;

    private string lSt_Pro_Giro = "";
    private string lSt_Pro_Nombre = "";
    private string lSt_Pro_Tipo = "";
    private string lSt_Pro_Nombre_En_US = "";
    private string lSt_ValidacionCV = "";
    /// <summary>
    /// Budgeted cost is kept as text and is rewritten by GuardaProcedimiento before it is sent.
    /// </summary>
    private string LSt_Pro_CostoPresupuestado = "";

    /// <summary>
    /// Zero sends the combo loaders down the local path. CargaComboGlobal sends this value as its
    /// first argument whatever it is.
    /// </summary>
    private int vID_PersonaEntidad = 0;
    #endregion

    public clsFH_Cat_Procedimiento()
    {
    }

    /// <summary>
    /// Doubles each single quote, so it's becomes it''s inside the quoted literal. Null comes back
    /// as null, and concatenating null adds no text, so the literal ends up as ''.
    /// </summary>
    private static string EscapaTexto(string vTexto)
    {
        return vTexto == null ? null : vTexto.Replace("'", "''");
    }

    /// <summary>
    /// Loads the entity's server and database, then chooses a branch by a substring match on the
    /// server name. If neither fragment matches, it returns a DataSet with no tables. That also
    /// happens when the entity was not found, because setConnectionData then leaves Pem_Servidor
    /// empty.
    /// </summary>
    private DataSet CargaComboExt()
    {
        setConnectionData();
        if (Pem_Servidor.Contains(".4.4"))
            return this.generaResultado("sp_MELVIFEN_ConsultaCatProcedimientos 1,'" + EscapaTexto(this.lSt_Pro_Tipo) + "'");
        else if (Pem_Servidor.Contains(".4.5"))
        {
            // Replaces the database read from the entity row. StringConnection was built from the
            // old name, so it has to be rebuilt on the next line.
            Pem_BaseDatos = "FH_GESTION";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            // Same positional call as the first branch: combo mode 1 and the type.
            return this.generaResultado("sp_MELVIFEN_ConsultaCatProcedimientos 1,'" + EscapaTexto(this.lSt_Pro_Tipo) + "'");
        }
        else
            return new DataSet();

    }
    public DataSet CargaCombo()
    {
        if (this.ID_PersonaEntidad == 0)
        {
            this.loData.DataBase = this.BasedeDatos;
            this.loData.Sentencia = "sp_MELVIFEN_ConsultaCatProcedimientos @ParaCombo = 1 ,@Tipo = '" + EscapaTexto(this.lSt_Pro_Tipo) + "',@id_Procedimiento = null,@ID_PersonaUsuario=" + this.ID_PersonaUsuario;

            this.loData.GetData(ref ldsProcedimiento);
            return ldsProcedimiento;
        }
        else
        {
            return this.CargaComboExt();
        }   
    }
    /// <summary>
    /// Goes through the inherited Sentencia and GeneraSet instead of loData, with an EXEC prefix
    /// and the _Mobil procedure.
    /// </summary>
    public DataSet CargaCombo_Mobil()
    {
        if (this.ID_PersonaEntidad == 0)
        {
            this.Sentencia = "EXEC sp_MELVIFEN_ConsultaCatProcedimientos_Mobil @ParaCombo = 1,@Tipo = '" + EscapaTexto(this.lSt_Pro_Tipo) + "',@id_Procedimiento = null,@ID_PersonaUsuario=" + this.ID_PersonaUsuario;
            return this.GeneraSet();
        }
        else
        {
            return this.CargaComboExt();
        }
    }
    public DataSet CargaComboXPersona()
    {
        if (this.ID_PersonaEntidad == 0)
        {
            this.loData.DataBase = this.BasedeDatos;
            this.loData.Sentencia = "sp_MELVIFEN_ConsultaCatProcedimientos @ParaCombo = 2 ,@Tipo = '" + EscapaTexto(this.lSt_Pro_Tipo) + "',@id_Procedimiento = null " + ",@ID_PersonaUsuario =  " + this.ID_PersonaUsuario;

            this.loData.GetData(ref ldsProcedimiento);
            return ldsProcedimiento;
        }
        else
        {
            return this.CargaComboExt();
        }
    }
    /// <summary>
    /// Has no entity branch. Entity 3 and user 7 give "EXEC
    /// sp_MELVIFEN_ConsultaCatProcedimientosGlobal 3,7".
    /// </summary>
    public DataSet CargaComboGlobal()
    {
        this.loData.DataBase = this.BasedeDatos;
        this.loData.Sentencia = "EXEC sp_MELVIFEN_ConsultaCatProcedimientosGlobal " + this.vID_PersonaEntidad.ToString().Trim()+ "," + this.lI_ID_PersonaUsuario.ToString();

        this.loData.GetData(ref ldsProcedimiento);
        return ldsProcedimiento;
    }

    /// <summary>
    /// Sends five positional arguments: id, name, type, search type and user. Pro_Nombre and
    /// Pro_Tipo must not be null, because ToString is called on them.
    /// </summary>
    public DataSet CargaProcedimiento()
    {
        this.loData.DataBase = this.BasedeDatos;
        this.loData.Sentencia = "sp_MELVIFEN_ProcedimientoCab " + this.ID_Procedimiento.ToString().Trim() + ",'" + EscapaTexto(this.Pro_Nombre.ToString().Trim()) + "','" +
            EscapaTexto(this.Pro_Tipo.ToString().Trim()) + "'," + this.TipoBusqueda.ToString().Trim()  + "," + this.ID_PersonaUsuario.ToString().Trim();

        this.loData.GetData(ref ldsProcedimiento);
        return ldsProcedimiento;
    }
    /// <summary>
    /// Deletes every row for the current ID_Procedimiento, while GuardaProcedimientoVehiculoTipo
    /// sends one procedure and vehicle-type pair per call.
    /// </summary>
    public DataSet BorraProcedimientoVehiculoTipo()
    {
        this.loData.DataBase = this.BasedeDatos; 
        this.loData.Sentencia = "Delete MELVIFEN_Procedimientovehiculotipo where id_procedimiento=" + this.ID_Procedimiento;
        this.loData.GetData(ref ldsProcedimiento);
        return ldsProcedimiento;      
    }
    public DataSet GuardaProcedimientoVehiculoTipo()
    {
        this.loData.DataBase = this.BasedeDatos;
        this.loData.Sentencia = "sp_MELVIFEN_ProcedimientoVehiculoTipoCabedit " + this.ID_Procedimiento.ToString().Trim() + "," + this.ID_VehiculoTipo.ToString() + "," + this.ID_PersonaUsuario.ToString(); 
        this.loData.GetData(ref ldsProcedimiento);        
        return ldsProcedimiento;
    }

    public DataSet CargaProcesoAsignados()
    {
        this.loData.DataBase = this.BasedeDatos;
        // The fh_ads.. prefix makes SQL Server resolve the procedure in that database, whatever
        // loData.DataBase names.
        this.loData.Sentencia = "fh_ads..sp_MELVIFEN_ProcedimientoCabEditProAsignados " + this.ID_Procedimiento.ToString().Trim(); 
        this.loData.GetData(ref ldsProcedimiento);
        return ldsProcedimiento;
    }        

    public DataSet CargaVehiculosTipoAsignados()
    {
      this.loData.DataBase = this.BasedeDatos;
      // Only ID_Procedimiento is sent, so every other property is ignored here.
      this.loData.Sentencia = "sp_MELVIFEN_ProcedimientoVehiculosTipoAsignados " + this.ID_Procedimiento.ToString().Trim();
      this.loData.GetData(ref ldsProcedimiento);
      return ldsProcedimiento;
    }
    public DataSet EliminaDetalle()
    {
        this.loData.DataBase = this.BasedeDatos;
        // Takes ID_Procedimiento as its only argument.
        this.loData.Sentencia = "sp_MELVIFEN_ProcedimientoEliminaDetalle " + this.ID_Procedimiento.ToString().Trim();
        this.loData.GetData(ref ldsProcedimiento);
            return ldsProcedimiento;



    }

    /// <summary>
    /// Sends 17 positional arguments, from ID_Procedimiento through ID_CuentaContable. Their order
    /// must match the procedure's parameter list, because nothing names them.
    /// </summary>
    public DataSet GuardaProcedimiento()
    {

        decimal vCosto = 0; 
         // Parses the cost in the current culture, allowing thousands separators, and writes it
         // back in invariant form. Under a culture with a comma decimal, "1.234,5" becomes
         // "1234.5". Empty or unparseable text becomes the bare word NULL. The property itself is
         // overwritten, so later reads see the rewritten text.
         this.Pro_CostoPresupuestado = decimal.TryParse(this.Pro_CostoPresupuestado, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out vCosto) ? vCosto.ToString(CultureInfo.InvariantCulture) : "NULL" ;

        this.loData.DataBase = this.BasedeDatos;
        // The prefix fixes the target database as fh_ads for the save.
        this.loData.Sentencia = "fh_ads..sp_MELVIFEN_ProcedimientoCabEdit " + this.ID_Procedimiento.ToString().Trim() + "," + this.ID_Estatus.ToString().Trim() + ",'" +
            EscapaTexto(this.Pro_Giro.ToString().Trim()) + "','" + EscapaTexto(this.Pro_Nombre.ToString().Trim()) + "'," ;
        this.loData.Sentencia = this.loData.Sentencia + this.Pro_TiempoDeAtencion.ToString().Trim() + ",'" + EscapaTexto(this.Pro_Tipo.ToString().Trim()) + "'," + this.Pro_ValidaPrioridad.ToString().Trim() + "," +
            this.Pro_ValidaZona.ToString().Trim() + ","  + this.Pro_FechaEntregaCalculada.ToString().Trim() +",";
        this.loData.Sentencia = this.loData.Sentencia + this.Pro_ActualizaFTerSoDistribucion.ToString().Trim() + ",'" + EscapaTexto(this.Pro_Nombre_En_US.ToString().Trim()) + "'," +
            this.Pro_AfectaInventario.ToString().Trim()+ ",'" + EscapaTexto(this.ValidacionCV.ToString().Trim()) + "',";
        // Cost is appended without quotes, so it reaches SQL as a numeric literal or a null.
        // ID_CuentaContable is sent as 0 if it was never set.
        this.loData.Sentencia = this.loData.Sentencia + this.ID_PersonaUsuario.ToString().Trim() + "," + this.ID_ProcedimientoTipo.ToString().Trim() + "," + this.Pro_CostoPresupuestado+
            "," + this.ID_CuentaContable ;

        this.loData.GetData(ref ldsProcedimiento);
        return ldsProcedimiento;
    }

    /// <summary>
    /// Reads the session key sBase, so it needs a current HTTP context with that key set. On
    /// success it fills Pem_BaseDatos, Pem_Servidor and StringConnection. On failure it clears only
    /// the first two and leaves StringConnection as it was.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet dsEntidad = new DataSet();
        this.loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        this.loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        this.loData.GetData(ref dsEntidad);

        // Uses the first row of the last table returned. No tables or no rows counts as not found.
        if (dsEntidad.Tables.Count > 0 && dsEntidad.Tables[dsEntidad.Tables.Count - 1].Rows.Count > 0)
        {
            DataRow drEntidad = dsEntidad.Tables[dsEntidad.Tables.Count - 1].Rows[0];
            Pem_BaseDatos = drEntidad["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = drEntidad["Pem_Servidor"].ToString().Trim();
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return true;
        }
        else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }

    /// <summary>
    /// Opens its own SqlConnection from StringConnection and passes it to GetData. An error while
    /// opening reaches the caller, while an error from the query returns an empty DataSet.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        IDbConnection cnConexion = new SqlConnection(StringConnection);
        cnConexion.Open();
        // Sentencia is set on the shared loData, so it replaces whatever text the previous call
        // left there.
        this.loData.Sentencia = sqlQry;
        DataSet dsResultado;
        try
        {
            dsResultado = this.loData.GetData(cnConexion);
        }
        catch (Exception)
        {
            cnConexion.Close();
            dsResultado = new DataSet();
        }
        cnConexion.Close();
        return dsResultado;
    }

    #region SET Y GET
    public int ID_Procedimiento
    {
        // Obtiene o establece el ID_ del Procedimiento
        get
        {
            return lI_ID_Procedimiento;
        }
        set
        {
            lI_ID_Procedimiento = value;
        }
    }
    public int ID_VehiculoTipo
    {
        // Obtiene o establece el ID_VehiculoTipo
        get
        {
            return lI_ID_VehiculoTipo;
        }
        set
        {
            lI_ID_VehiculoTipo = value;
        }
    }

    public int ID_CuentaContable
    {
        // Obtiene o establece el ID_CuentaContable
        get
        {
            return lI_ID_CuentaContable;
        }
        set
        {
            lI_ID_CuentaContable = value;
        }
    }

    //Obtiene o establece el ID_Estatus del Procedimiento
    public int ID_Estatus
    {
        // Obtiene o establece el ID_Estatus del Procedimiento
        get
        {
            return lI_ID_Estatus;
        }
        set
        {
            lI_ID_Estatus = value;
        }
    }
    public string Pro_Giro
    {
        // Giro del Procedimiento
        get
        {
            return lSt_Pro_Giro;
        }
        set
        {
            lSt_Pro_Giro = value;
        }
    }
    public string Pro_Nombre
    {
        // Nombre del Procedimiento
        get
        {
            return lSt_Pro_Nombre;
        }
        set
        {
            lSt_Pro_Nombre = value;
        }
    }
    public int Pro_TiempoDeAtencion
    {
        // TiempoDeAtencion del Procedimiento
        get
        {
            return lI_Pro_TiempoDeAtencion;
        }
        set
        {
            lI_Pro_TiempoDeAtencion = value;
        }
    }
    public string Pro_Tipo
    {
        get
        {
            return lSt_Pro_Tipo;
        }
        set
        {
            lSt_Pro_Tipo = value;
        }
    }
    public int Pro_ValidaPrioridad
    {
        // Pro_ValidaPrioridad del Procedimiento
        get
        {
            return lI_Pro_ValidaPrioridad;
        }
        set
        {
            lI_Pro_ValidaPrioridad = value;
        }
    }
    public int Pro_ValidaZona
    {
        // Pro_ValidaZona del Procedimiento
        get
        {
            return lI_Pro_ValidaZona;
        }
        set
        {
            lI_Pro_ValidaZona = value;
        }
    }
    public int Pro_FechaEntregaCalculada
    {
        // Pro_FechaEntregaCalculada del Procedimiento
        get
        {
            return lI_Pro_FechaEntregaCalculada;
        }
        set
        {
            lI_Pro_FechaEntregaCalculada = value;
        }
    }
    public int Pro_ActualizaFTerSoDistribucion
    {
        // Pro_ActualizaFTerSoDistribucion
        get
        {
            return lI_Pro_ActualizaFTerSoDistribucion;
        }
        set
        {
            lI_Pro_ActualizaFTerSoDistribucion = value;
        }
    }

    public string Pro_Nombre_En_US
    {
        // Pro_Nombre_En_US
        get
        {
            return lSt_Pro_Nombre_En_US;
        }
        set
        {
            lSt_Pro_Nombre_En_US = value;
        }
    }

    public int Pro_AfectaInventario
    {
        // Pro_AfectaInventario
        get
        {
            return lI_Pro_AfectaInventario;
        }
        set
        {
            lI_Pro_AfectaInventario = value;
        }
    }


    public int ID_PersonaUsuario
    {
        // ID_PersonaUsuario
        get
        {
            return lI_ID_PersonaUsuario;
        }
        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

    public int ID_ProcedimientoTipo
    {
        // ID_ProcedimientoTipo
        get
        {
            return lI_ID_ProcedimientoTipo;
        }
        set
        {
            lI_ID_ProcedimientoTipo = value;
        }
    }

    public int TipoBusqueda
    {
        // TipoBusqueda
        get
        {
            return lI_TipoBusqueda;
        }
        set
        {
            lI_TipoBusqueda = value;
        }
    }

    public string ValidacionCV
    {
        // lSt_ValidacionCV
        get
        {
            return lSt_ValidacionCV;
        }
        set
        {
            lSt_ValidacionCV = value;
        }
    }

    /// <summary>
    /// Wraps the inherited BaseDeDatos, whose name differs only in case. Each query method copies
    /// it into loData.DataBase.
    /// </summary>
    public string BasedeDatos
    {
        // BasedeDatos
        get
        {
            return this.BaseDeDatos;
        }
        set
        {
            this.BaseDeDatos= value;
        }
    }

    /// <summary>
    /// Holds raw user text until GuardaProcedimiento normalizes it.
    /// </summary>
    public string Pro_CostoPresupuestado
    {
        get
        {
            return LSt_Pro_CostoPresupuestado;
        }
        set
        {
            LSt_Pro_CostoPresupuestado = value;
        }
    }

    /// <summary>
    /// Chooses between the local and the entity-based path in CargaCombo, CargaCombo_Mobil and
    /// CargaComboXPersona, and is sent as is by CargaComboGlobal.
    /// </summary>
    public int ID_PersonaEntidad
    {
        get
        {
            return vID_PersonaEntidad;
        }
        set
        {
            vID_PersonaEntidad = value;
        }
    }

    /// <summary>
    /// Per-instance state that setConnectionData sets and CargaComboExt and generaResultado read,
    /// so those calls must run on the same instance in that order.
    /// </summary>
    string Pem_BaseDatos { get; set; }
    string Pem_Servidor { get; set; }
    string StringConnection { get; set; }

    #endregion
}
