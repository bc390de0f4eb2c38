/*
 * Builds calls to one stored procedure from the instance's properties and returns the DataSet that
 * the DataAccess object fills. Callers set BasedeDatos and the ID and text properties, then call
 * one of the three methods. Each method writes its statement into the shared DataAccess object and
 * runs it. All three send the same seven values in the same order and differ only in the leading
 * number 0, 1 or 2.
 */
using System;
using System.Data;


public class clsMELVIFEN_Cat_PersonaFisicaParentesco
{
    string lSt_DataBase;

    int li_ID_PersonaFisicaParentesco = 0;
    int li_ID_PersonaFisica = 0;

    public int ID_PersonaFisicaParentesco { get { return li_ID_PersonaFisicaParentesco; } set { li_ID_PersonaFisicaParentesco = value; } }
    public int ID_PersonaFisica { get { return li_ID_PersonaFisica; } set { li_ID_PersonaFisica = value; } }

    int li_ID_Parentesco = 0;
    int li_ID_PersonaUsuario = 0;

    public int ID_Parentesco { get { return li_ID_Parentesco; } set { li_ID_Parentesco = value; } }
    public int ID_PersonaUsuario { get { return li_ID_PersonaUsuario; } set { li_ID_PersonaUsuario = value; } }

    /// <summary>
    /// Both text fields start empty rather than null, so the Trim and Replace calls below work even
    /// when a caller never sets them.
    /// </summary>
    string lst_FechaNacimientoParentesco = "";
    string lst_NombrePariente = "";

    public string Pfp_FechaNacimientoParentesco { get { return lst_FechaNacimientoParentesco; } set { lst_FechaNacimientoParentesco = value; } }
    public string Pfp_NombrePariente { get { return lst_NombrePariente; } set { lst_NombrePariente = value; } }
  
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    /// <summary>
    /// There is one DataAccess object and one DataSet per instance. Every method overwrites the
    /// statement, passes this same DataSet field to GetData and returns that field.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet dsPersonaFisicaParentesco = new DataSet();

    public clsMELVIFEN_Cat_PersonaFisicaParentesco()
    {
    }

   

    public DataSet CargaaPersonaFisicaParentesco()
    {
        loData.DataBase = BasedeDatos;
        // Every value is wrapped in single quotes, and each quote in the two text values is
        // doubled so the value stays inside its literal. For example, ID_PersonaUsuario 5, the
        // other IDs 0, an empty date and the name ab'c give: exec
        // sp_MELVIFEN_PersonaFisicaParentesco 0,'5','0','0','0','','ab''c'.
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaParentesco 0,'" + ID_PersonaUsuario.ToString().Trim() + "','" + ID_PersonaFisicaParentesco.ToString().Trim() + "'," +
            "'" + ID_PersonaFisica.ToString().Trim() + "','" + ID_Parentesco.ToString().Trim() + "','" + Pfp_FechaNacimientoParentesco.ToString().Trim().Replace("'", "''") + "','" +
        Pfp_NombrePariente.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisicaParentesco);
        return dsPersonaFisicaParentesco;
    }

    public DataSet GuardaPersonaFisicaParentesco()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaParentesco 1,'" + ID_PersonaUsuario.ToString().Trim() + "','" + ID_PersonaFisicaParentesco.ToString().Trim() + "'," +
             "'" + ID_PersonaFisica.ToString().Trim() + "','" + ID_Parentesco.ToString().Trim() + "','" + Pfp_FechaNacimientoParentesco.ToString().Trim().Replace("'", "''") + "','" +
        Pfp_NombrePariente.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisicaParentesco);
        return dsPersonaFisicaParentesco;
    }

    public DataSet BorraPersonaFisicaParentesco()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaParentesco 2,'" + ID_PersonaUsuario.ToString().Trim() + "','" + ID_PersonaFisicaParentesco.ToString().Trim() + "'," +
             "'" + ID_PersonaFisica.ToString().Trim() + "','" + ID_Parentesco.ToString().Trim() + "','" + Pfp_FechaNacimientoParentesco.ToString().Trim().Replace("'", "''") + "','" +
        Pfp_NombrePariente.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisicaParentesco);
        return dsPersonaFisicaParentesco;
    }
  
    
}
