/*
 * Builds EXEC statements for the vehicle-type stored procedures from the values held in this
 * object's properties, stores the text in the inherited Sentencia and returns whatever the
 * inherited GeneraSet produces. Callers set the needed properties first and then call one method.
 * A single load procedure serves the grid, the combo and the single-record load, told apart only
 * by @Tipo 0, 1 or 2. Integer and float properties at zero or below, and a null or blank
 * description, are sent as SQL NULL rather than as values.
 */
using System;
using System.Web;
using System.Data;

public class clsMELVIFEN_Cat_VehiculoTipo : clsMELVIFEN_ClaseBase
{
    int wwID_VehiculoTipo, wwID_PersonaUsuario, wwID_VehiculoFamilia, wwID_Combustible;
    string wwVit_Descripcion;
    /// <summary>
    /// Float fields, formatted with ToString when the save statement is built.
    /// </summary>
    float wwVit_RendimientoLocal, wwVit_RendimientoForaneo, wwVit_RendimientoTotalForaneo;
    public clsMELVIFEN_Cat_VehiculoTipo()
    {
    }
    public DataSet CargaGrid()
    {
        // The description is trimmed and each single quote is doubled so the value stays one SQL
        // string literal, e.g. " Pick'up " becomes 'Pick''up'; null or whitespace sends NULL.
        Sentencia = "EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro = " + ((Vit_Descripcion != null) && Vit_Descripcion.Trim().Length != 0 ? "'" + Vit_Descripcion.Trim().Replace("'", "''") + "'" : "NULL") + ",@Tipo = 0";
        return GeneraSet();
    }
    public DataSet GuardaVehiculoTipo()
    {
        // Every id at 0 or below becomes NULL, e.g. ID_VehiculoFamilia 3 with Vit_RendimientoLocal
        // 0 gives "@ID_VehiculoFamilia = 3" and "@Vit_RendimientoLocal = NULL"; unlike the grid
        // and combo loads, the description here keeps its surrounding spaces and only has its
        // quotes doubled.
        Sentencia = "EXEC sp_MELVIFEN_GuardaVehiculoTipo @ID_VehiculoTipo = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString()) +
                                                 ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
                                                 ",@ID_VehiculoFamilia = " + (ID_VehiculoFamilia <= 0 ? "NULL" : ID_VehiculoFamilia.ToString()) +
                                                 ",@Vit_Descripcion = " + (((Vit_Descripcion != null) && Vit_Descripcion.Trim().Length != 0) ? "'" + Vit_Descripcion.Replace("'", "''") + "'" : "NULL") +
                                                 ",@Vit_RendimientoLocal = " + (Vit_RendimientoLocal <= 0 ? "NULL" : Vit_RendimientoLocal.ToString()) +
                                                 ",@Vit_RendimientoForaneo = " + (Vit_RendimientoForaneo <= 0 ? "NULL" : Vit_RendimientoForaneo.ToString()) +
                                                 ",@Vit_RendimientoTotalForaneo = " + (Vit_RendimientoTotalForaneo <= 0 ? "NULL" : Vit_RendimientoTotalForaneo.ToString()) +
                                                 ",@ID_Combustible = " + (ID_Combustible <= 0 ? "NULL" : ID_Combustible.ToString());
        return GeneraSet(); ;
    }
    public DataSet CargaDatos()
    {
        // Loads one record by id with @Tipo = 2; the id is always sent as a quoted string, so an
        // id of 0 goes as '0' and not as NULL.
        Sentencia = "EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro = '" + ID_VehiculoTipo.ToString().Trim() +"',@Tipo = 2";
        return GeneraSet();
    }
    public DataSet CargaCombo()
    {
        // Same description handling as the grid load, but with @Tipo = 1 and an extra
        // @ID_VehiculoFamilia filter that is NULL when the family id is 0 or below.
        Sentencia = "EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro = " + ((Vit_Descripcion != null) && Vit_Descripcion.Trim().Length != 0 ? "'" + Vit_Descripcion.Trim().Replace("'", "''") + "'" : "NULL") + ",@Tipo = 1,@ID_VehiculoFamilia = " +
          (ID_VehiculoFamilia <= 0 ? "NULL" : ID_VehiculoFamilia.ToString());
        return GeneraSet();
    }
    public int ID_VehiculoTipo
    {
        get { return wwID_VehiculoTipo;  }
        set { wwID_VehiculoTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return wwID_PersonaUsuario; }
        set { wwID_PersonaUsuario = value; }
    }
    public int ID_VehiculoFamilia
    {
        get { return wwID_VehiculoFamilia; }
        set { wwID_VehiculoFamilia = value; }
    }
    public int ID_Combustible
    {
        get { return wwID_Combustible; }
        set { wwID_Combustible = value; }
    }
    public string Vit_Descripcion
    {
        get { return wwVit_Descripcion;  }
        set { wwVit_Descripcion = value; }
    }
    /// <summary>
    /// Reads and writes the inherited BaseDeDatos member under a differently cased name.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos;  }
        set { BaseDeDatos = value; }
    }
    public float Vit_RendimientoLocal
    {
        get { return wwVit_RendimientoLocal; }
        set { wwVit_RendimientoLocal = value; }
    }
    public float Vit_RendimientoForaneo
    {
        get { return wwVit_RendimientoForaneo; }
        set { wwVit_RendimientoForaneo = value; }
    }
    public float Vit_RendimientoTotalForaneo
    {
        get { return wwVit_RendimientoTotalForaneo; }
        set { wwVit_RendimientoTotalForaneo = value; }
    }
}
