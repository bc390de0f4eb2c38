/*
 * Looks up one incident by its ID through stored procedures, pulls single values out of the
 * results, and can post a closing status update. The ID is set through the constructor or the
 * property before any call. infoIncidencia and infoIncidenciaClienteContable run the queries.
 * ClaveClienteContable, ID_PersonaEntidad, ID_ProcesoIniciado and Pem_BaseDatos each rerun one of
 * them and read the first row of the last returned table, so every call is a fresh round trip. All
 * three query methods share one DataAccess instance, and each call overwrites its database and
 * statement.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class clsMELVIFEN_Incidencia {
    private string _ID_Incidencia;
    private ClsUtilities _oUtil = new ClsUtilities();
    private DataAccess _oData = new DataAccess();
    private int _ID_Proceso;

    #region Constructor

    public clsMELVIFEN_Incidencia() { }

    public clsMELVIFEN_Incidencia(string _ID_Incidencia) {
        ID_Incidencia = _ID_Incidencia;
    }

    #endregion

    public DataSet infoIncidencia() {
        string lstIncidencia = ID_Incidencia ?? "";
        DataSet lds_Incidencia = new DataSet();
        _oData.DataBase = "FH_DISTRIBUCION";
        // A null ID was already turned into an empty string. The value is trimmed and each single
        // quote doubled, so "A'1 " is sent as 'A''1'.
        _oData.Sentencia = "EXEC sp_MELVIFEN_IncidenciaExistencia @ID_Incidencia = '" + lstIncidencia.Trim().Replace("'", "''") + "',@DevolverSet = 1";
        _oData.GetData(ref lds_Incidencia);
        return lds_Incidencia;
    }

    public DataSet infoIncidenciaClienteContable() {
        string lstIncidencia = ID_Incidencia ?? "";
        DataSet lds_Incidencia = new DataSet();
        _oData.DataBase = "FH_ADS";
        // Uses the same quoting as infoIncidencia but runs against FH_ADS, and this procedure's
        // flag is spelled @DevuelveSet.
        _oData.Sentencia = "EXEC sp_MELVIFEN_IncidenciaObtieneClienteContable @ID_Incidencia = '" + lstIncidencia.Trim().Replace("'", "''") + "',@DevuelveSet = 1";
        _oData.GetData(ref lds_Incidencia);
        return lds_Incidencia;
    }

    public DataSet terminaProceso() {
        string lstIncidencia = ID_Incidencia ?? "";
        DataSet lds_Incidencia = new DataSet();
        // The database and the person both come from the session, so this needs an active
        // HttpContext with sBase and ID_Persona set. A missing key makes ToString throw.
        _oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        // ID_Proceso is 0 unless it is set beforehand. The detail and date arguments are fixed at
        // -1 and the condition at 'T'.
        _oData.Sentencia = "Execute Sp_MELVIFEN_ADS_ActualizaEstatusA @Id_Incidencia = '" + lstIncidencia.Trim().Replace("'", "''") + "',@Id_Proceso = " + ID_Proceso.ToString() + ",@Id_IncidenciaDetalle = -1,@Id_Persona = " + HttpContext.Current.Session["ID_Persona"].ToString().Trim() + ",@Fecha = -1,@Condicion = 'T'";
        _oData.GetData(ref lds_Incidencia);
        return lds_Incidencia;
    }

    public string ClaveClienteContable() {
        DataSet lds_Incidencia = infoIncidenciaClienteContable();
        // Reads the last table, so the result needs at least one table; with none, the index is -1
        // and throws.
        if (lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows.Count > 0) {
            return lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows[0]["ClienteContable"].ToString().Trim();
        } else {
            // No matching row gives an empty string, not null.
            return "";
        }
    }

    public int ID_PersonaEntidad() {
        DataSet lds_Incidencia = infoIncidencia();
        if (lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows.Count > 0)
        {
            // int.Parse throws if the column is empty or not numeric; only the no-row case maps to
            // -1.
            return int.Parse(lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows[0]["ID_PersonaEntidad"].ToString().Trim());
        } else {
            return -1;
        }
    }

    public int ID_ProcesoIniciado() {
        int id_proceso = -1;
        DataSet lds_Incidencia = infoIncidencia();
        if (lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows.Count > 0) {
            try {
                // Unlike ID_PersonaEntidad, a missing or unparsable column is swallowed here and
                // the result stays -1.
                id_proceso = int.Parse(lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows[0]["ID_Proceso"].ToString().Trim());
            } catch { }
        }
        return id_proceso;
    }

    public string Pem_BaseDatos() {
        DataSet lds_Incidencia = infoIncidencia();
        if (lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows.Count > 0) {
            return lds_Incidencia.Tables[lds_Incidencia.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
        } else {
            return "";
        }
    }

    // Properties
    public string ID_Incidencia {
        get { return _ID_Incidencia; }
        set { _ID_Incidencia = value; }
    }

    public int ID_Proceso {
        get { return _ID_Proceso; }
        set { _ID_Proceso = value; }
    }

}
