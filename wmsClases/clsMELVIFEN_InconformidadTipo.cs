/*
 * Saves and queries entries of a nonconformity-type catalog through DataAccess by building SQL
 * text by hand. Guardar runs the save procedure and reads an Error/Descripcion row from the
 * result, and it picks up the new ID when the record is new. MuestaCatTipoInconformidad runs the
 * lookup procedure with description, query type and status filters. BasedeDatos must be set before
 * either call, and both calls share the same DataSet field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

public class clsFH_Cat_TipoInconformidad
{
    public clsFH_Cat_TipoInconformidad()
	{
	}

    /// <summary>
    /// Most IDs start at -1, so a save that never set ID_TipoInconformidad sends -1 rather than 0.
    /// </summary>
    int m_ID_Inconformidad = -1;
    int m_ID_TipoInconformidad = -1;
    int m_ID_CategoriaInconformidad = -1;
    int m_ID_PersonaUsuario = -1;
    int m_TipoConsulta = 0;

    string m_inco_Descripcion = "";
    string m_ErrorCat_Inconformidad = "";
    string m_BasedeDatos = "";
    DateTime m_inco_FechaRegistro;
    int m_ID_Estatus = -1;


    /// <summary>
    /// The same DataAccess instance and DataSet field serve both methods, and
    /// MuestaCatTipoInconformidad returns that same DataSet object.
    /// </summary>
    DataAccess oData = new DataAccess();
    DataSet dsInconformidad;



    public bool Guardar()
    {
        bool lbEjecutado = false;

        oData.DataBase = BasedeDatos;
        // Single quotes in the description are doubled so the text stays one SQL string literal;
        // for example, a'b becomes 'a''b'. The numeric values are concatenated without quotes.
        oData.Sentencia = "exec sp_MELVIFEN_inconformidadTipo " + ID_TipoInconformidad.ToString() + "," + ID_PersonaUsuario.ToString() +",'" + tiIn_Descripcion.Trim().Replace("'", "''") + "'," + ID_Estatus.ToString();
        oData.GetData(ref dsInconformidad);

        // Expects at least one table with a row that has an Error column; an Error value above 0
        // is treated as failure, and Descripcion then holds the message.
        if (int.Parse(dsInconformidad.Tables[0].Rows[0]["Error"].ToString()) > 0)
        {
            lbEjecutado = false;
            ErrorTipoInconformidad = dsInconformidad.Tables[0].Rows[0]["Descripcion"].ToString();
        }
        else
        {
            // Only an ID of 0 is replaced by the one the procedure returns, so an existing ID or
            // the default -1 is kept.
            if(ID_TipoInconformidad == 0 )
            ID_TipoInconformidad = int.Parse(dsInconformidad.Tables[0].Rows[0]["ID_TipoInconformidad"].ToString());
            lbEjecutado = true;
        }
        return lbEjecutado;
    }

    public DataSet MuestaCatTipoInconformidad()
    {
        oData.DataBase = BasedeDatos;
        // The statement has no EXEC keyword; SQL Server still runs a procedure named as the first
        // statement of a batch.
        oData.Sentencia = "sp_melvifen_inconformidadtipoConsulta '" + tiIn_Descripcion.Trim().Replace("'", "''") + "'," + TipoConsulta.ToString() +"," + ID_Estatus.ToString();
        oData.GetData(ref dsInconformidad);
        return dsInconformidad;
    }

    public int ID_TipoInconformidad
    {
        get { return m_ID_TipoInconformidad; }
        set { m_ID_TipoInconformidad = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return m_ID_PersonaUsuario; }
        set { m_ID_PersonaUsuario = value; }
    }

    public string tiIn_Descripcion
    {
        get { return m_inco_Descripcion; }
        set { m_inco_Descripcion = value; }
    }

    public string ErrorTipoInconformidad
    {
        get { return m_ErrorCat_Inconformidad; }
        set { m_ErrorCat_Inconformidad = value; }
    }

    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }


    public DateTime tiIn_FechaRegistro
    {
        get { return m_inco_FechaRegistro; }
        set { m_inco_FechaRegistro = value; }
    }

    public int ID_Estatus
    {
        get { return m_ID_Estatus; }
        set { m_ID_Estatus = value; }
    }

    public int TipoConsulta
    {
        get { return m_TipoConsulta; }
        set { m_TipoConsulta = value; }
    }
}
