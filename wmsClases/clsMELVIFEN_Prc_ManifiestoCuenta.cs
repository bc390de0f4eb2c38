/*
 * Saves one manifest expense by sending its fields as positional arguments to a stored procedure
 * through its own DataAccess object, returning the DataSet that procedure produces. Properties
 * must be filled before GuardaManifiestoGasto is called, since they are read only when the command
 * is built.
 */
using System;
using System.Data;
using System.Globalization;

public class clsMELVIFEN_Prc_ManifiestoCuenta
{

    #region Asignaciones
    /// <summary>
    /// Private DataAccess for this object; GuardaManifiestoGasto copies BasedeDatos into it on each
    /// call.
    /// </summary>
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Created once and passed by ref on every save, so the DataSet returned is always this field.
    /// </summary>
    DataSet ldsCatCuenta = new DataSet();
    #endregion

    #region Variables
    private int lI_Id_ManifiestoGasto;
    private string lSt_Id_Incidencia;
    private int lI_Id_PersonaRegistra;
    private int lI_Id_PersonaAutoriza;
    private int lI_id_CuentaContable;
    private string lSt_ManGas_Documento;
    private double lSt_ManGas_Importe;
    private double lSt_ManGas_ImporteConIva;
    private int lSt_ManGas_Iva;
    /// <summary>
    /// Sent into the command as given, only escaped and quoted, so its text must be a date format
    /// the procedure accepts.
    /// </summary>
    private String lSt_ManGas_FechaGasto;
    private String lSt_ManGas_FechaAutorizacion;
    private string lSt_BasedeDatos;
    #endregion

    #region Propiedades

    public string ManGas_FechaGasto
    {
        get { return lSt_ManGas_FechaGasto; }
        set { lSt_ManGas_FechaGasto = value; }
    }
    public string ManGas_FechaAutorizacion
    {
        get { return lSt_ManGas_FechaAutorizacion; }
        set { lSt_ManGas_FechaAutorizacion = value; }
    }
    public string Id_Incidencia
    {
        get { return lSt_Id_Incidencia; }
        set { lSt_Id_Incidencia = value; }
    }

    public int Id_ManifiestoGasto
    {
        get { return lI_Id_ManifiestoGasto; }
        set { lI_Id_ManifiestoGasto = value; }
    }
    public int Id_PersonaRegistra
    {
        get { return lI_Id_PersonaRegistra; }
        set { lI_Id_PersonaRegistra = value; }
    }
    public int Id_PersonaAutoriza
    {
        get { return lI_Id_PersonaAutoriza; }
        set { lI_Id_PersonaAutoriza = value; }
    }
    public int id_CuentaContable
    {
        get { return lI_id_CuentaContable; }
        set { lI_id_CuentaContable = value; }
    }
    public string ManGas_Documento
    {
        get { return lSt_ManGas_Documento; }
        set { lSt_ManGas_Documento = value; }
    }
    public double ManGas_Importe
    {
        get { return lSt_ManGas_Importe; }
        set { lSt_ManGas_Importe = value; }
    }
    public double ManGas_ImporteConIva
    {
        get { return lSt_ManGas_ImporteConIva; }
        set { lSt_ManGas_ImporteConIva = value; }
    }
    public int ManGas_Iva
    {
        get { return lSt_ManGas_Iva; }
        set { lSt_ManGas_Iva = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    #endregion

    #region Constructores

    public clsMELVIFEN_Prc_ManifiestoCuenta()
    {
    }

    #endregion

    #region Metodos

    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Arguments are positional, so their order must match the procedure: expense id, incidence,
    /// registering person, authorizing person, account, document, amount, amount with IVA, IVA,
    /// expense date. Id_Incidencia, ManGas_Documento and ManGas_FechaGasto must be non-null, since
    /// ToString or Trim is called on each.
    /// </summary>
    public DataSet GuardaManifiestoGasto()
    {
        loData.DataBase = BasedeDatos;
        // The command has no EXEC, so it runs only as the first statement of its batch; the
        // amounts use InvariantCulture so that 1234.5 is written 1234.5 rather than 1234,5, which
        // under a comma-decimal culture would split one argument into two.
        loData.Sentencia = "sp_MELVIFEN_GuardaManifiestoGastos " +
                                            Id_ManifiestoGasto.ToString() + ",'" + EscapaTexto(Id_Incidencia.ToString().Trim()) +
                                            "'," + Id_PersonaRegistra.ToString() +
                                            "," + Id_PersonaAutoriza.ToString() +
                                            "," + id_CuentaContable + ",'" + EscapaTexto(ManGas_Documento.Trim()) + "'," +
                                            ManGas_Importe.ToString(CultureInfo.InvariantCulture) +"," + ManGas_ImporteConIva.ToString(CultureInfo.InvariantCulture)
                                            + "," + ManGas_Iva.ToString() +",'" + EscapaTexto(ManGas_FechaGasto.ToString())+"'";
                                            
    loData.GetData(ref ldsCatCuenta);
    return ldsCatCuenta;


    }
    #endregion
}
