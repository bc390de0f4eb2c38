/*
 * Saves and queries accounting concepts by writing T-SQL into the inherited Sentencia and running
 * it through the base class. Optional filters follow one rule: a non-positive ID or blank text is
 * sent as NULL. The combo loaders choose the database first. They use the session's sBase when
 * ID_PersonaEntidad is 0; otherwise they use the base named for that entity, which is found by a
 * lookup that itself runs against the session base.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_ConceptosContables : clsMELVIFEN_ClaseBase
{
    #region "Variables Locales"
    private int lI_ID_PersonaEntidad;
    private int lI_ID_Concepto;
    private int lI_ID_Estatus;
    private int lI_ID_CuentaContable;
    private int lI_ID_Usuario;
    private string lSt_Con_Descripcion;
    #endregion

    #region "Metodos Generales"

    public bool Guarda()
    {
        // Uses named parameters, so their order does not matter; non-positive IDs and a blank
        // description go as NULL, and the description is trimmed and quote-doubled.
        Sentencia = "EXEC sp_MELVIFEN_ConceptoContable @ID_Concepto = " + (ID_Concepto <= 0 ? "NULL" : ID_Concepto.ToString()) + ",@ID_CuentaContable = " + (ID_CuentaContable <= 0 ? "NULL" : ID_CuentaContable.ToString()) + ",@ID_Usuario = " + (ID_Usuario <= 0 ? "NULL" : ID_Usuario.ToString()) + ",@Con_Descripcion = " + (!string.IsNullOrEmpty(Con_Descripcion != null ? Con_Descripcion.Trim() : Con_Descripcion) ? "'" + Con_Descripcion.Trim().Replace("'", "''") + "'" : "NULL") + ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString());


        // Returns whatever ExecConResultadoStd reports for the call.
        if (ExecConResultadoStd())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public DataSet Consulta()
    {
        // Uses the same parameters and NULL rules as Guarda, minus @ID_Usuario.
        Sentencia = "EXEC sp_MELVIFEN_ConceptosContablesConsulta @ID_Concepto = " + (ID_Concepto <= 0 ? "NULL" : ID_Concepto.ToString()) + ",@Con_Descripcion = " + (!string.IsNullOrEmpty(Con_Descripcion != null ? Con_Descripcion.Trim() : Con_Descripcion) ? "'" + Con_Descripcion.Trim().Replace("'", "''") + "'" : "NULL") + ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) + ",@ID_CuentaContable = " + (ID_CuentaContable <= 0 ? "NULL" : ID_CuentaContable.ToString());


        return GeneraSet();
    }

    public DataSet CargaComboExt()
    {
        // The lookup's boolean is ignored: when no entity row is found, BaseDeDatos is left empty
        // and the query below still runs against it.
        setBaseDeDatos();


        Sentencia = "EXEC sp_MELVIFEN_ConceptosContablesConsulta ";


        return GeneraSet();
    }

    public DataSet CargaCombo()
    {

        if (ID_PersonaEntidad == 0)
        {
            // Needs a current HTTP request whose session holds sBase; a missing key makes
            // ToString() throw.
            BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            Sentencia = "EXEC sp_MELVIFEN_ConceptosContablesConsulta ";


            return GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }
    }

    private bool setBaseDeDatos()
    {
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();

        // Looked up in the session base; ID_PersonaEntidad is an int, so it is appended unquoted.
        Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();

        GeneraSet();

        // Reads the last table of Resultado, so the check needs at least one table that has a row
        // in it.
        if (Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            BaseDeDatos = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();

            return true;
        }
        else
        {
            BaseDeDatos = "";
            return false;
        }
    }
    #endregion

    #region "Propiedades"

    public int ID_PersonaEntidad
    {
        get
        {
            return lI_ID_PersonaEntidad;
        }

        set
        {
            lI_ID_PersonaEntidad = value;
        }
    }

    public int ID_Concepto
    {
        get
        {
            return lI_ID_Concepto;
        }

        set
        {
            lI_ID_Concepto = value;
        }
    }

    public int ID_Estatus
    {
        get
        {
            return lI_ID_Estatus;
        }

        set
        {
            lI_ID_Estatus = value;
        }
    }

    public int ID_CuentaContable
    {
        get
        {
            return lI_ID_CuentaContable;
        }

        set
        {
            lI_ID_CuentaContable = value;
        }
    }

    public int ID_Usuario
    {
        get
        {
            return lI_ID_Usuario;
        }

        set
        {
            lI_ID_Usuario = value;
        }
    }

    public string Con_Descripcion
    {
        get
        {
            return lSt_Con_Descripcion;
        }

        set
        {
            lSt_Con_Descripcion = value;
        }
    }
    #endregion
}
