/*
 * Sends permission parameters to a stored procedure and returns the DataSet it produces. Callers
 * set BasedeDatos and the integer IDs, then call either method. Both methods reuse one DataAccess
 * object and one DataSet field per instance. They call the same procedure, one with six values and
 * the other with only the first three.
 */
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_PersonaPermiso
/// </summary>
public class clsMELVIFEN_Cat_PersonaPermiso
{
    #region Propiedades
    int vID_Permiso;
    int vID_Roll;
    int vID_Persona;
    int vID_PersonaUsuario;
    int vID_Menu;
    int vID_PersonaEntidad;
    int vPermitido;
    string vBasedeDatos;

    string vPer_Lectura;
    string vPer_Escritura;
    string vPer_Visible;


    /// <summary>
    /// Shared by both methods: each sets the statement afresh and returns this same DataSet field
    /// after GetData.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet dsPersonaPermiso = new DataSet();

    #endregion

    public clsMELVIFEN_Cat_PersonaPermiso()
    {
    }
    public DataSet PersonaPermisoGlobal()
    {
        loData.DataBase = BasedeDatos;
        // The integers are joined straight into the text, so no quoting is needed. For example,
        // entity 1, person 2, role 3, menu 4, Permitido 1 and user 9 give: EXEC
        // sp_MELVIFEN_PersonaPermisoGlobal 1, 2, 3, 4, 1, 9.
        loData.Sentencia = "EXEC sp_MELVIFEN_PersonaPermisoGlobal " +
        ID_PersonaEntidad + ", " +
        ID_Persona + ", " + ID_Roll + ", " + ID_Menu + ", " + Permitido + ", " + ID_PersonaUsuario;
        loData.GetData(ref dsPersonaPermiso);
        return dsPersonaPermiso;
    }
    public DataSet PersonaPermisoConsulta()
    {
        loData.DataBase = BasedeDatos;
        // Only entity, person and role are sent, in the same leading positions as in
        // PersonaPermisoGlobal.
        loData.Sentencia = "EXEC sp_MELVIFEN_PersonaPermisoGlobal " + ID_PersonaEntidad + ", " + ID_Persona + ", " + ID_Roll;
        loData.GetData(ref dsPersonaPermiso);
        return dsPersonaPermiso;
    }
    #region Propiedades
    public string BasedeDatos
    {
        get { return vBasedeDatos; }
        set { vBasedeDatos = value; }
    }

    public int ID_Permiso
    {
        get { return vID_Permiso; }
        set { vID_Permiso = value; }
    }
    public int ID_Roll
    {
        get { return vID_Roll; }
        set { vID_Roll = value; }
    }
    public int ID_Persona
    {
        get { return vID_Persona; }
        set { vID_Persona = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return vID_PersonaUsuario; }
        set { vID_PersonaUsuario = value; }
    }
    public int ID_Menu
    {
        get { return vID_Menu; }
        set { vID_Menu = value; }
    }

    public string Per_Lectura
    {
        get { return vPer_Lectura; }
        set { vPer_Lectura = value; }
    }
    public string Per_Escritura
    {
        get { return vPer_Escritura; }
        set { vPer_Escritura = value; }
    }
    public string Per_Visible
    {
        get { return vPer_Visible; }
        set { vPer_Visible = value; }
    }
    public int ID_PersonaEntidad
    {
        get { return vID_PersonaEntidad; }
        set { vID_PersonaEntidad = value; }
    }
    public int Permitido
    {
        get { return vPermitido; }
        set { vPermitido = value; }
    }


    #endregion



}
