/*
 * Looks up manifest types by building an EXEC of a stored procedure from the ID and name set
 * beforehand and running it through the inherited GeneraSet. Sentencia comes from
 * clsMELVIFEN_ClaseBase, so the properties must be set before Consulta is called.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_ManifiestoTipo
/// </summary>
public class clsMELVIFEN_Cat_ManifiestoTipo : clsMELVIFEN_ClaseBase
{
    #region CatClase

    #region Internals

    #region IDs
    int pv_ID_ManifiestoTipo = 0;
    #endregion

    #region Datos
    string pv_Mat_Nombre;
    #endregion

    #endregion

    #region Funciones
    public DataSet Consulta()
    {
        // An ID of zero or less, and a null or blank name, are sent as SQL NULL. A real name is
        // trimmed and its single quotes are doubled, so " x'y " is sent as 'x''y'.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoTipo_Consulta " +
            "@ID_ManifiestoTipo = " + (ID_ManifiestoTipo <= 0 ? "NULL" : ID_ManifiestoTipo.ToString()) + "," +
            "@Mat_Nombre = " + (Mat_Nombre == null || Mat_Nombre.Trim().Length == 0 ? "NULL" : "'" + Mat_Nombre.Trim().Replace("'", "''") + "'");

        return GeneraSet();
    }
    #endregion


    #region Properties
    public int ID_ManifiestoTipo
    {
        get { return pv_ID_ManifiestoTipo; }
        set { pv_ID_ManifiestoTipo = value; }
    }

    public string Mat_Nombre
    {
        get { return pv_Mat_Nombre; }
        set { pv_Mat_Nombre = value; }
    }
    #endregion


    #endregion



}
