/*
 * Fetches the detail rows of one incident through a stored procedure on a database the caller
 * chooses. BasedeDatos starts empty, so set it and ID_Incidencia before calling.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class clsMELVIFEN_IncidenciaDetalle {
    private DataSet lds_IncidenciaDetalle;
    private string lSt_DataBase = "";
    private string lst_ID_Incidencia = "";
    private int lIn_ID_PersonaUsuario = 0;

    private DataAccess loData = new DataAccess();

    #region Constructor

    public clsMELVIFEN_IncidenciaDetalle() { }

    #endregion

    #region Metodos

    public DataSet CargaIncidenciaDetalle() {
        loData.DataBase = BasedeDatos;
        // Arguments are positional: a leading 0, the trimmed ID with single quotes doubled, and a
        // fixed '27'. ID_PersonaUsuario is not sent.
        loData.Sentencia = "Exec sp_MELVIFEN_IncidenciaDetalle 0, '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "','27'";
        // The same field is passed by ref and then returned, so the result is whatever GetData
        // leaves in it.
        loData.GetData(ref lds_IncidenciaDetalle);
        return lds_IncidenciaDetalle;
    }

    #endregion

    #region Properties

    public string ID_Incidencia {
        get { return lst_ID_Incidencia; }
        set { lst_ID_Incidencia = value; }
    }

    public int ID_PersonaUsuario {
        get { return lIn_ID_PersonaUsuario; }
        set { lIn_ID_PersonaUsuario = value; }
    }

    public string BasedeDatos {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    #endregion
}
