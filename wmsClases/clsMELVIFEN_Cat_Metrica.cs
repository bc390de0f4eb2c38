/*
 * Reads, lists and saves metric records through stored procedures. CargaDatos and
 * ConsultaTablasMetrica run directly on the database named by BasedeDatos. GuardaMetrica first
 * builds the sp_MELVIFEN_Metrica call into CommandText and then passes that text, together with
 * BD_Alias, to sp_MELVIFEN_EjecutaOtraBase. All three methods fill and return the same DataSet
 * field.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Metrica
/// </summary>
public class clsMELVIFEN_Cat_Metrica
{

    #region Internals

    /// <summary>
    /// Every integer parameter defaults to 0, so any value left unset goes into the procedure call
    /// as 0.
    /// </summary>
    private int lI_Tipo = 0;
    private int lI_ID_Metrica = 0;
    private int lI_ID_MetricaTipo = 0;
    private int lI_ID_MetricaConcepto = 0;
    private int lI_ID_PersonaEntidad = 0;
    private int lI_ID_Estatus = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_Joined = 0;
    private int lI_TiempoProximo = 0;
    private int lI_TiempoAlerta = 0;
    private string lSt_DataBase;
    private string lSt_CommandText;
    private string lSt_BD_Alias;
    DataAccess loData = new DataAccess();
    DataSet lds_Metrica = new DataSet();

    #endregion

    public clsMELVIFEN_Cat_Metrica()
    {
    }

    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        // Only Tipo, Joined and ID_Metrica are sent; with the defaults the statement ends "@Tipo =
        // 0,@Joined = 0,@ID_Metrica = 0".
        loData.Sentencia = "Execute sp_MELVIFEN_Metrica" + " @Tipo = " + Tipo + ",@Joined = " + Joined + ",@ID_Metrica = " + ID_Metrica;
        loData.GetData(ref lds_Metrica);
        return lds_Metrica;
    }
    public DataSet GuardaMetrica()
    {
        loData.DataBase = BasedeDatos;
        // CommandText is public, so the text built here can still be read after the call. All the
        // values are integers, so no quoting is needed inside it. The last two parameters go out
        // as @Met_TiempoProximo and @Met_TiempoAlerta.
        CommandText = "Execute sp_MELVIFEN_Metrica" + " @Tipo = " + Tipo +
        ",@ID_Metrica = " + ID_Metrica +
        ",@ID_MetricaTipo = " + ID_MetricaTipo +
        ",@ID_MetricaConcepto = " + ID_MetricaConcepto +
        ",@ID_PersonaEntidad = " + ID_PersonaEntidad +
        ",@ID_Estatus = " + ID_Estatus +
        ",@ID_PersonaUsuario = " + ID_PersonaUsuario +
        ",@Met_TiempoProximo = " + TiempoProximo +
        ",@Met_TiempoAlerta = " + TiempoAlerta;
        // The inner command is placed inside an N'...' literal unchanged; it holds only digits and
        // parameter names, so it contains no quotes. The alias is null-guarded and its single
        // quotes are doubled.
        loData.Sentencia = "sp_MELVIFEN_EjecutaOtraBase @db_alias = '" + (BD_Alias ?? "").Replace("'", "''") + "',@CmdText = N'" + CommandText + "'";
        loData.GetData(ref lds_Metrica);
        return lds_Metrica;

    }

    //Obtiene el listado de las tablas de métrica.
    public DataSet ConsultaTablasMetrica()
    {
        // Runs the procedure with no arguments, so only BasedeDatos affects the result.
        loData.DataBase = BasedeDatos;
        //Se enlaza al procedimiento almacenado
        loData.Sentencia = "sp_MELVIFEN_ConsultaMetrica";
        loData.GetData(ref lds_Metrica);
        return lds_Metrica;
    }

    #region Properties

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public int Tipo
    {
        get { return lI_Tipo; }
        set { lI_Tipo = value; }
    }

    public int Joined
    {
        get { return lI_Joined; }
        set { lI_Joined = value; }
    }

    public int ID_Metrica
    {
        get { return lI_ID_Metrica; }
        set { lI_ID_Metrica = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public int ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }
    }

    public int ID_MetricaConcepto
    {
        get { return lI_ID_MetricaConcepto; }
        set { lI_ID_MetricaConcepto = value; }
    }
    public int ID_MetricaTipo
    {
        get { return lI_ID_MetricaTipo; }
        set { lI_ID_MetricaTipo = value; }
    }
    public int TiempoAlerta
    {
        get { return lI_TiempoAlerta; }
        set { lI_TiempoAlerta = value; }
    }

    public int TiempoProximo
    {
        get { return lI_TiempoProximo; }
        set { lI_TiempoProximo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string CommandText
    {
        get { return lSt_CommandText; }
        set { lSt_CommandText = value; }
    }
    public string BD_Alias
    {
        get { return lSt_BD_Alias; }
        set { lSt_BD_Alias = value; }
    }

    #endregion


}
