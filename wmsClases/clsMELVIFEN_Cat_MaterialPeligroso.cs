/*
 * Reads and saves hazardous-material catalog entries through one stored procedure whose first
 * argument differs per method: 0 in CargaCombo, 1 in CargaDatos and CargaGrid, and 2 in
 * GuardaMaterialPeligroso. Each method points the shared DataAccess at BasedeDatos, sets the
 * statement, and fills and returns the same DataSet field. BasedeDatos and the properties a method
 * reads must be set before calling it.
 */
using System;
using System.Data;

/// <summary>
/// Permite el Acceso al catálogo de Material Peligroso, 
/// </summary>
public class clsMELVIFEN_Cat_MaterialPeligroso
{   
    //Parámetros de Acceso.

    private int lIID_MaterialPeligroso;
    private int lIID_PersonaUsuario;
    private string lStMatP_Nombre;   
    private string lStAdu_Seccion;
    private string lStAdu_Nombre;
    private string lSt_DataBase;

    DataAccess loData = new DataAccess();
    DataSet ldsMaterialPeligroso = new DataSet();

    public clsMELVIFEN_Cat_MaterialPeligroso()
    {
    }
    //Carga el Combo
    public DataSet CargaCombo ()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso 0";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }
    //Carga Datos segun Datakey docked.
    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        // Looks up by ID with an empty name: an ID of 7 gives "execute
        // sp_MELVIFEN_MaterialPeligroso 1, 0,7,''".
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso 1, 0," + ID_MaterialPeligroso.ToString().Trim() + ",''";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }
    public DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        // Uses the same action code as CargaDatos but with ID 0 and the name as the filter. A null
        // name becomes empty and single quotes are doubled, so " a'b " is sent as 'a''b'.
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso 1,0,0,'" + (this.MatP_Nombre ?? string.Empty).Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }

    //Permite la Introducción y la modificacion de Datos
    public DataSet GuardaMaterialPeligroso()
    {
        loData.DataBase = BasedeDatos;
        // Sends the user ID, the material ID and the name in that order. Unlike CargaGrid, the
        // name has no null guard, so MatP_Nombre must be set or a NullReferenceException is
        // thrown.
        loData.Sentencia = "execute sp_MELVIFEN_MaterialPeligroso " + " 2," + this.ID_PersonaUsuario.ToString().Trim() +
            "," + this.ID_MaterialPeligroso.ToString().Trim() + ",'" +
            this.MatP_Nombre.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsMaterialPeligroso);
        return ldsMaterialPeligroso;
    }

    #region Properties
    public int ID_MaterialPeligroso 
    {
        get { return lIID_MaterialPeligroso; }
        set { lIID_MaterialPeligroso=value;}
    }
    public int ID_PersonaUsuario 
    {
        get { return lIID_PersonaUsuario; } 
        set { lIID_PersonaUsuario=value;}
    }
    public string MatP_Nombre
    { 
        get {return lStMatP_Nombre;}
        set {lStMatP_Nombre=value;}
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion
}
