/*
 * Reads, adds and cancels links between an incident and a child incident through one stored
 * procedure. Its first positional argument picks the mode: 0 from CargaGrid, 1 from
 * GuardaIncidenciaRelacion and 2 from CancelaIncidenciaRelacion. Set BasedeDatos and ID_Incidencia
 * before any call. All three methods reuse one DataAccess and one DataSet field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class clsMELVIFEN_IncidenciaRelacion {
   
    private int lInt_ID_PersonaUsuario = 0;
    private int lInt_ID_Estatus = 0;
    private int lInt_ID_Persona = 0;
    private DataSet dsIncidenciaRelaciona;
    private string lSt_DataBase = "";
    private string lSt_Incidencia = "";
    private string lSt_IncidenciaHijo = "";

    private DataAccess oData = new DataAccess();

    #region Constructor

    public clsMELVIFEN_IncidenciaRelacion() { }

    #endregion

    #region Metodos

    public DataSet GuardaIncidenciaRelacion() {
        oData.DataBase = BasedeDatos;
        // The statement starts with the procedure name and no EXEC, which SQL Server accepts only
        // as the first statement of a batch. A null child ID is sent as ''. ID_Persona is 0 unless
        // set and is sent quoted. ID_Estatus and ID_PersonaUsuario never reach the query.
        oData.Sentencia = "sp_MELVIFEN_IncidenciaRelacion 1, '" + ID_Incidencia.ToString().Replace("'", "''") + "','" + (ID_IncidenciaHijo ?? "").Replace("'", "''") + "','" + ID_Persona + "'";
        oData.GetData(ref dsIncidenciaRelaciona);
        return dsIncidenciaRelaciona;
    }

    public DataSet CancelaIncidenciaRelacion() {
        oData.DataBase = BasedeDatos;
        // Takes the same arguments as GuardaIncidenciaRelacion, with mode 2.
        oData.Sentencia = "sp_MELVIFEN_IncidenciaRelacion 2, '" + ID_Incidencia.ToString().Replace("'", "''") + "','" + (ID_IncidenciaHijo ?? "").Replace("'", "''") + "','" + ID_Persona + "'";
        oData.GetData(ref dsIncidenciaRelaciona);
        return dsIncidenciaRelaciona;
    }

    public DataSet CargaGrid() {
        oData.DataBase = BasedeDatos;
        // Mode 0 sends only the parent ID. Unlike ID_IncidenciaHijo, this ID has no null fallback,
        // so a null value makes ToString throw.
        oData.Sentencia = "sp_MELVIFEN_IncidenciaRelacion 0, '" + ID_Incidencia.ToString().Replace("'", "''") + "'";
        oData.GetData(ref dsIncidenciaRelaciona);
        return dsIncidenciaRelaciona;
    }

    #endregion

    #region Properties

    public string ID_Incidencia {
        get { return lSt_Incidencia; }
        set { lSt_Incidencia = value; }
    }

    public string ID_IncidenciaHijo {
        get { return lSt_IncidenciaHijo; }
        set { lSt_IncidenciaHijo = value; }
    }

    public int ID_Persona {
        get { return lInt_ID_Persona; }
        set { lInt_ID_Persona = value; }
    }

    public int ID_Estatus {
        get { return lInt_ID_Estatus; }
        set { lInt_ID_Estatus = value; }
    }

    public string BasedeDatos {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    #endregion
}
