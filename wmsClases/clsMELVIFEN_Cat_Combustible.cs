/*
 * Builds a fuel-catalog query in the inherited Sentencia and lets the base class's GeneraSet run
 * it and return the DataSet.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Combustible : clsMELVIFEN_ClaseBase
{
    #region "Variables Locales"
    private int lI_ID_Combustible;
    private string lSt_Com_Descripcion;
    #endregion

    #region "Metodos Generales"

    public DataSet CombustibleConsulta()
    {
        // A non-positive ID and a null, empty or blank description become NULL; other text is
        // trimmed, quote-doubled and quoted, so ID 0 with ' Gas ' gives @ID_Combustible =
        // NULL,@Com_Descripcion = 'Gas'.
        Sentencia = "EXEC sp_MELVIFEN_CombustibleConsulta @ID_Combustible = " + (ID_Combustible <= 0 ? "NULL" : ID_Combustible.ToString()) + ",@Com_Descripcion = " + (!string.IsNullOrEmpty(Com_Descripcion != null ? Com_Descripcion.Trim() : Com_Descripcion) ? "'" + Com_Descripcion.Trim().Replace("'", "''") + "'" : "NULL");


        return GeneraSet();
    }
    #endregion

    #region "Propiedades"

    public int ID_Combustible
    {
        get
        {
            return lI_ID_Combustible;
        }

        set
        {
            lI_ID_Combustible = value;
        }
    }

    public string Com_Descripcion
    {
        get
        {
            return lSt_Com_Descripcion;
        }

        set
        {
            lSt_Com_Descripcion = value;
        }
    }
    #endregion
}
