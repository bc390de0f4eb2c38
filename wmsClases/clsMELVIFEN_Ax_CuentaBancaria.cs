/*
 * Stores a supplier's bank account fields and turns them into command text for
 * sp_MELVIFEN_CuentaBancaria and sp_MELVIFEN_Banco, which runs through members inherited from the
 * supplier base class. Every public method first sets BaseDeDatos from the session "sBase" entry
 * and then sets Sentencia, so each call overwrites both of these shared values. If the session
 * entry is missing, the call fails on ToString before any command is built. Insert and update
 * share one method, and the inherited Tipo, set beforehand, decides which one the procedure
 * performs.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Ax_CuentaBancaria
/// </summary>
public class clsMELVIFEN_Ax_CuentaBancaria : clsMELVIFEN_Ax_Proveedor
{
	#region "Atributos""
    private string _Cue_Cuenta;
    private string _Cue_Clave;
    private string _Cue_Banco;
    private int _ID_CuentaBancaria;
    private int _ID_Banco;
	#endregion
	#region "constructores"
	public clsMELVIFEN_Ax_CuentaBancaria()
	{}
    public clsMELVIFEN_Ax_CuentaBancaria(string cuenta, string clave, int ID_Banco, int ID_Persona)
        : base(ID_Persona)
    {
        // A null or empty account becomes "" and any other value is trimmed, so an account made
        // only of spaces also ends up as "".
        this.Cue_Cuenta = !string.IsNullOrEmpty(cuenta) ? cuenta.Trim() : "";
        this.Cue_Clave = !string.IsNullOrEmpty(clave) ? clave.Trim() : "";
        this.ID_Banco = ID_Banco;
        this.ID_Persona = ID_Persona;
    }
	#endregion
	#region "get  /  set"
    public string Cue_Cuenta
    {
        get { return _Cue_Cuenta; }
        set { _Cue_Cuenta = value; }
    }
    public string Cue_Clave
    {
        get { return _Cue_Clave; }
        set { _Cue_Clave = value; }
    }
    public string Cue_Banco
    {
        get { return _Cue_Banco; }
        set { _Cue_Banco = value; }
    }
    public int ID_CuentaBancaria
    {
        get { return _ID_CuentaBancaria; }
        set { _ID_CuentaBancaria = value; }
    }
    public int ID_Banco
    {
        get { return _ID_Banco; }
        set { _ID_Banco = value; }
    }
	#endregion
    #region "metodosPublicos"
    public DataSet Consulta_CuentasBancarias_Proveedor()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        Sentencia = RemoverUltimaComa("sp_MELVIFEN_CuentaBancaria @Tipo = 1," +
            validarParametro("@ID_CuentaBancaria", this.ID_CuentaBancaria.ToString()) +
            validarParametro("@ID_Persona", this.ID_Persona.ToString()) +
            validarParametro("@Cue_Cuenta", this.Cue_Cuenta, true) +
            validarParametro("@Cue_Clave", this.Cue_Clave, true) +
            validarParametro("@Cue_Banco", this.Cue_Banco, true));
        return GeneraSet();
    }
    public bool CuentaBancariaProveedor_Inserta_Actualiza()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        // Tipo is joined straight into the text, so it must be set before this call. The acting
        // user comes from the session "ID_Persona" entry, not from this object.
        Sentencia = RemoverUltimaComa("EXEC sp_MELVIFEN_CuentaBancaria @Tipo =" +
            this.Tipo + "," +
            validarParametro("@ID_CuentaBancaria", this.ID_CuentaBancaria.ToString()) +
            validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["ID_Persona"].ToString()) +
            validarParametro("@ID_Persona", this.ID_Persona.ToString()) +
            validarParametro("@ID_Estatus", this.ID_Estatus.ToString()) +
            validarParametro("@Cue_Cuenta", this.Cue_Cuenta, true) +
            validarParametro("@Cue_Clave", this.Cue_Clave, true) +
            validarParametro("@Cue_Banco", this.Cue_Banco, true) +
            validarParametro("@ID_Banco", this.ID_Banco.ToString(),true));
        return ExecConResultadoStd();
    }
    public object Consulta_Bancos()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        Sentencia = "exec sp_MELVIFEN_Banco @Tipo = 1";
        return GeneraSet();
    }
    #endregion
}
