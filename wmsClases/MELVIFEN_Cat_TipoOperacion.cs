/*
 * Queries the operation-type catalogue on the database in BasedeDatos, filtering by
 * top_Descripcion and passing ParaCombo through as the second argument.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de MELVIFEN_Cat_TipoOperacion
/// </summary>
public class clsMELVIFEN_Cat_TipoOperacion
{
    DataAccess oData = new DataAccess();
    int m_ID_TipoOperacion = 0;
    int m_Id_PersonaOperador = 0;
    String m_top_Descripcion = "";
    string m_BasedeDatos = "";
    DataSet dsTipoOperacion = new DataSet();

    public clsMELVIFEN_Cat_TipoOperacion()
	{
	}
    public DataSet MuestraCatalogo(int ParaCombo)
    {
        oData.DataBase = BasedeDatos;
        // A null description is sent as an empty string and quotes are doubled, so O'x is sent as
        // 'O''x'.
        oData.Sentencia = "exec sp_TipoOperacionConsulta '"+(top_Descripcion ?? "").Replace("'", "''")+"',"+ParaCombo.ToString();
        oData.GetData(ref dsTipoOperacion);
        
        return dsTipoOperacion;
    }

    public string BasedeDatos { get { return m_BasedeDatos; } set { m_BasedeDatos = value; } }
    public int ID_TipoOperacion { get { return m_ID_TipoOperacion; } set { m_ID_TipoOperacion = value; } }
    public int Id_PersonaOperador { get { return m_Id_PersonaOperador; } set { m_Id_PersonaOperador = value; } }
    public String top_Descripcion { get { return m_top_Descripcion; } set { m_top_Descripcion = value; } }
}
