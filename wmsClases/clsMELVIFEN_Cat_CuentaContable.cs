/*
 * Queries, saves and lists accounting accounts through stored procedures on a DataAccess object.
 * Each method points the object at BasedeDatos, builds positional command text, and loads the rows
 * into one DataSet field that the methods share and return.
 */
using System.Linq;using System;
using System.Data;
public class clsMELVIFEN_Cat_CuentaContable
{
    private int lI_ID_CuentaContable;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_Estatus;
    private int lI_OptWeb;
    private string lSt_Ctc_NumeroCuenta;
    private string lSt_Ctc_Descripcion;
    private DateTime lDt_Ctc_FechaRegistro;
    private string lSt_BasedeDatos;

    private DataAccess loData = new DataAccess();
    private DataSet ldsCatCuenta = new System.Data.DataSet();

    public DataSet ConsultaCuentaContable()
    {
        loData.DataBase = BasedeDatos;

        // A null account number or description is replaced with an empty string on the property
        // itself, so Trim below cannot meet a null, and the change persists for later calls such
        // as GuardaCuentaContable.
        if (Ctc_NumeroCuenta == null)
        {
            Ctc_NumeroCuenta = "";
        }
        if (Ctc_Descripcion == null)
        {
            Ctc_Descripcion = "";
        }

        // Positional order is account ID, user ID, number, description, OptWeb; only the two texts
        // are quoted and quote-doubled.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatCuentaContable " + ID_CuentaContable.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + ",'" + Ctc_NumeroCuenta.Trim().Replace("'", "''") + "','" + Ctc_Descripcion.Trim().Replace("'", "''") + "'," + OptWeb.ToString().Trim();
        loData.GetData(ref ldsCatCuenta);



        return ldsCatCuenta;
    }

    public DataSet GuardaCuentaContable()
    {
        loData.DataBase = BasedeDatos;
        // Has no null guard, so Ctc_NumeroCuenta and Ctc_Descripcion must be non-null here or Trim
        // throws; ID_Estatus takes the third position.
        loData.Sentencia = "sp_MELVIFEN_CuentaContable " + ID_CuentaContable.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + "," + ID_Estatus.ToString().Trim() + ",'" + Ctc_NumeroCuenta.Trim().Replace("'", "''") + "','" + Ctc_Descripcion.Trim().Replace("'", "''") + "'";



        loData.GetData(ref ldsCatCuenta);

        return ldsCatCuenta;
    }

    public DataSet CargaCombo()
    {

        loData.DataBase = BasedeDatos;
        // Calls the combo procedure with no arguments.
        loData.Sentencia = "sp_MELVIFEN_CargaComboCuentaContable ";



        loData.GetData(ref ldsCatCuenta);

        return ldsCatCuenta;
    }
    public int ID_CuentaContable
    {
        get { return lI_ID_CuentaContable; }
        set { lI_ID_CuentaContable = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public string Ctc_NumeroCuenta
    {
        get { return lSt_Ctc_NumeroCuenta; }
        set { lSt_Ctc_NumeroCuenta = value; }
    }
    public string Ctc_Descripcion
    {
        get { return lSt_Ctc_Descripcion; }
        set { lSt_Ctc_Descripcion = value; }
    }

    public DateTime Ctc_FechaRegistro
    {
        get { return lDt_Ctc_FechaRegistro; }
        set { lDt_Ctc_FechaRegistro = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    /// <summary>
    /// Sent only as the last argument of ConsultaCuentaContable.
    /// </summary>
    public int OptWeb
    {
        get { return lI_OptWeb; }
        set { lI_OptWeb = value; }
    }
}
