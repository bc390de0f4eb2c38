using System;

public class clsMELVIFEN_Norma
{
    //Declaracion de Atributos
    public int ID_Norma = 0;
    public string Nom_Nombre;
    public int ID_PersonaUsuario = 0;
    public DateTime Nom_FechaRegistro = DateTime.MinValue;

    public string BaseDeDatos;
    /// <summary>
    /// Constructor
    /// </summary>
    public clsMELVIFEN_Norma()
    {
    }
    /// <summary>
    /// Carga combo con Nombre de las Normas
    /// </summary>
    /// <returns>System.Data.DataSet</returns>
    public System.Data.DataSet Norma_CargaCombo()
    {
        // A new DataAccess and DataSet are made per call, so nothing is shared between calls.
        DataAccess oData = new DataAccess();
        System.Data.DataSet oResultado = new System.Data.DataSet();

        // BaseDeDatos must be set before calling; it is passed straight through to DataAccess.
        oData.DataBase = BaseDeDatos;

        // No EXEC keyword is needed: in T-SQL a procedure name at the start of a batch is
        // executed.
        oData.Sentencia = @"sp_MELVIFEN_Cat_NormasConsulta @ParaCombo=1 ";
        oData.GetData(ref oResultado);
        return oResultado;
    }

    /// <summary>
    /// Carga combo con Tipos de NormasVerificacion
    /// </summary>
    /// <returns>System.Data.DataSet</returns>
    public System.Data.DataSet TipoNormaVerificacion_CargaCombo()
    {
        DataAccess oData = new DataAccess();

        System.Data.DataSet oResultado = new System.Data.DataSet();

        oData.DataBase = BaseDeDatos;

        // Called without parameters, so the result does not depend on any field of this instance.
        oData.Sentencia = "sp_MELVIFEN_Cat_TipoNormaVerificacion";

        oData.GetData(ref oResultado);

        return oResultado;
    }
}
