/*
 * Fetches report menu entries by running a stored procedure with the menu description as its only
 * argument, against the database in BasedeDatos, and returns the object's DataSet. The other
 * properties hold menu fields with zero or empty-string defaults, but MuestraMenuReportes reads
 * only Men_Descripcion and BasedeDatos.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Menu
/// </summary>
public class clsMELVIFEN_Cat_Menu
{
    /// <summary>
    /// Numeric fields start at 0 and text fields at "", so a description that was never set is sent
    /// as ''.
    /// </summary>
    int m_ID_Menu = 0;
    int m_ID_Aplicacion = 0;
    int m_ID_Modulo = 0;
    int m_ID_Padre = 0;
    int m_ID_MenuTipo = 0;
    string m_Men_Descripcion = "";
    string m_Men_URL = "";
    string m_Men_Imagen = "";
    string m_Men_Target = "";
    string m_Men_en_US = "";
    /// <summary>
    /// Unlike the other fields, this one has no default, so BasedeDatos must be set before
    /// MuestraMenuReportes.
    /// </summary>
    string pv_BasedeDatos;
    DataSet dsMenu = new DataSet();

    DataAccess oData = new DataAccess();
    public clsMELVIFEN_Cat_Menu()
    {
    }

    public DataSet MuestraMenuReportes()
    {
        oData.DataBase = BasedeDatos;
        // Null becomes empty and single quotes are doubled, so a description of x'y is sent as
        // 'x''y'.
        oData.Sentencia = "Exec sp_MELVIFEN_MuestraMenuReportes '" + (Men_Descripcion ?? "").Replace("'", "''") + "'";
        oData.GetData(ref dsMenu);

        return dsMenu;
    }

    #region Properties

    public int ID_Menu
    {
        get { return m_ID_Menu; }
        set { m_ID_Menu = value; }
    }

    public int ID_Aplicacion
    {
        get { return m_ID_Aplicacion; }
        set { m_ID_Aplicacion = value; }
    }

    public int ID_Modulo
    {
        get { return m_ID_Modulo; }
        set { m_ID_Modulo = value; }
    }

    public int ID_Padre
    {
        get { return m_ID_Padre; }
        set { m_ID_Padre = value; }
    }

    public int ID_MenuTipo
    {
        get { return m_ID_MenuTipo; }
        set { m_ID_MenuTipo = value; }
    }

    public string Men_Descripcion
    {
        get { return m_Men_Descripcion; }
        set { m_Men_Descripcion = value; }
    }

    public string Men_URL
    {
        get { return m_Men_URL; }
        set { m_Men_URL = value; }
    }

    public string Men_Imagen
    {
        get { return m_Men_Imagen; }
        set { m_Men_Imagen = value; }
    }

    public string Men_Target
    {
        get { return m_Men_Target; }
        set { m_Men_Target = value; }
    }

    public string Men_en_US
    {
        get { return m_Men_en_US; }
        set { m_Men_en_US = value; }
    }

    public string BasedeDatos
    {
        get { return pv_BasedeDatos; }
        set { pv_BasedeDatos = value; }
    }

    #endregion
}
