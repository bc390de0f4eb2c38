/*
 * Builds T-SQL command text for person records from this object's properties and runs it through
 * the inherited GeneraSet. Most methods return the resulting DataSet; VerificaEmpresa returns an
 * int, EnviaCorreoConfirmacion returns a message and Inactiva_Activa_Usuario returns a bool.
 * Callers set the properties a method reads and then call it. Each method overwrites the inherited
 * Sentencia, so no command text carries over from an earlier call. Text values are trimmed, turned
 * into an empty literal or NULL when blank, and have their single quotes doubled before they go
 * inside quoted literals.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_Persona : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// OptWeb is sent first and unquoted by PersonaCabEditGlobal; like every int field here it is 0
    /// until a caller sets it.
    /// </summary>
    private int _OptWeb;
    private int _ID_Persona;
    private int _ID_PersonaPadre;
    private int _ID_EntidadNegocioEmpresa;
    private int _ID_Horario;
    private int _ID_JerarquiaPadre;
    private int _ID_Empresa;
    private int _ID_EntidadNegocioCliente;
    private int _ID_Estatus;
    private int _ID_Roll;
    private int _ID_PersonaUsuario;

    private string _Per_Nombre;
    private string _Per_Paterno;
    private string _Per_Materno;
    private string _Per_RazonSocial;
    private string _Per_Alias;
    private string _Per_Contrasena;
    private string _Per_Imagen;
    private string _Per_Correo;
    private string _Per_RazonFiscal;
    private string _Per_RFC;
    private string _Per_Direccion;
    private string _Per_CuentaContable;
    private string _Per_IMEI;
    private DateTime _Per_FechaUltCambioPwd;
    private DateTime _Per_FechaRegistro;

    private string _Opt_Clave;
    /// <summary>
    /// Per_Marcacion, ID_EntidadNegocioTipo and Per_CodigoAx_Proveedor are read only by the FH_ADS
    /// branch of PersonaCabEditGlobal.
    /// </summary>
    private string _Per_Marcacion;
    private int _ID_EntidadNegocioTipo;
    private string _Per_NumeroEmpleado;
    private string _Per_CodigoAx_Proveedor;

    public clsMELVIFEN_Cat_Persona()
    {

    }

    /// <summary>
    /// Doubles each single quote so the value stays inside a T-SQL string literal, e.g. O'Neil
    /// becomes O''Neil; null is returned unchanged, though every caller here tests for null first.
    /// </summary>
    private static string EscapaComillas(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    public DataSet PersonaCabEditGlobal()
    {
        // The arguments are positional, so their order must match the procedure's parameter list:
        // OptWeb, ID_Persona, then ID_Estatus quoted even though it is an int, then nine quoted
        // texts (name, paternal, maternal, alias, password, mail, razon social, address, RFC),
        // then ID_PersonaUsuario. A null or blank text becomes '', and " Ana " is sent as 'Ana'.
        Sentencia = "EXEC sp_MELVIFEN_PersonaCabEditGlobal "+ this.OptWeb.ToString() +","+ this.ID_Persona.ToString() +",'"+ this.ID_Estatus.ToString() +"','"+ (this.Per_Nombre != null && this.Per_Nombre.Trim().Length > 0 ? EscapaComillas(this.Per_Nombre.Trim()) : "") +"','"+ (this.Per_Paterno != null && this.Per_Paterno.Trim().Length > 0 ? EscapaComillas(this.Per_Paterno.Trim()) : "") +"','"+ (this.Per_Materno != null && this.Per_Materno.Trim().Length > 0 ? EscapaComillas(this.Per_Materno.Trim()) : "") +"','"+ (this.Per_Alias != null && this.Per_Alias.Trim().Length > 0 ? EscapaComillas(this.Per_Alias.Trim()) : "") +"','"+ (this.Per_Contrasena != null && this.Per_Contrasena.Trim().Length > 0 ? EscapaComillas(this.Per_Contrasena.Trim()) : "") +"','"+ (this.Per_Correo != null && this.Per_Correo.Trim().Length > 0 ? EscapaComillas(this.Per_Correo.Trim()) : "") +"','"+ (this.Per_RazonSocial != null && this.Per_RazonSocial.Trim().Length > 0 ? EscapaComillas(this.Per_RazonSocial.Trim()) : "") +"','"+ (this.Per_Direccion != null && this.Per_Direccion.Trim().Length > 0 ? EscapaComillas(this.Per_Direccion.Trim()) : "") +"','"+ (this.Per_RFC != null && this.Per_RFC.Trim().Length > 0 ? EscapaComillas(this.Per_RFC.Trim()) : "") +"',"+ this.ID_PersonaUsuario.ToString() + "";

        // The ToUpper comparison makes the database-name match case-insensitive, and BaseDeDatos
        // must be non-null before this call.
        if (this.BaseDeDatos.ToUpper().Equals("FH_ADS")) {
            // The three named arguments follow the positional ones and are joined with nothing
            // between them; RemoverUltimaComa is then run on the whole command.
            Sentencia = Sentencia + "," + validarParametro("@Per_CodigoAx_Proveedor", Per_CodigoAx_Proveedor, true) + "" + validarParametro("@ID_EntidadNegocioTipo", this.ID_EntidadNegocioTipo.ToString(), false) + "" + validarParametro("@Per_Marcacion", this.Per_Marcacion, true) + "";
            Sentencia = RemoverUltimaComa(Sentencia);
        }

        return GeneraSet();
    }

    public DataSet CargaPersona()
    {
        // This is a plain SELECT rather than a procedure call; WITH(NOLOCK) reads the table
        // without waiting on other transactions' locks.
        Sentencia = "SELECT p.ID_Persona, p.Per_Nombre, p.Per_Paterno, p.Per_Materno, p.Per_RazonSocial, ";
        Sentencia += "p.Per_Alias, p.Per_Contrasena, p.Per_Correo ,p.Per_RFC, ";
        // ID_Estatus 2 is labelled INACTIVO and any other value ACTIVO, and the raw ID_Estatus
        // column is returned alongside the label.
        Sentencia += "CASE WHEN p.ID_Estatus = '2' THEN 'INACTIVO' ELSE 'ACTIVO' END AS Estatus, p.ID_Estatus ";
        Sentencia += "FROM MELVIFEN_Persona p WITH(NOLOCK) ";
        // ID_Persona is concatenated unquoted, so an unset object filters on ID_Persona=0.
        Sentencia += "WHERE p.ID_Persona="+this.ID_Persona.ToString().Trim();
        return GeneraSet();
    }

    public DataSet CargaPersonaGlobal()
    {
        Sentencia = "EXEC sp_MELVIFEN_CargaPersonaGlobal " + this.ID_Persona.ToString().Trim();
        return GeneraSet();
    }

    public DataSet CargaPersonaOperador()
    {
        
        // Both arguments are sent as quoted strings, and a blank Per_Nombre is sent as ''.
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollOperador '"+ this.ID_Persona.ToString().Trim() +"','"+ (this.Per_Nombre != null && this.Per_Nombre.Trim().Length>0 ? EscapaComillas(this.Per_Nombre.Trim().ToString()):"")+ "'";
        return GeneraSet();
    }

    public DataSet CargaComboPersonaOperador()
    {

        // Same call as CargaPersonaOperador plus a third positional argument of 1.
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollOperador '" + this.ID_Persona.ToString().Trim() + "','" + (this.Per_Nombre != null && this.Per_Nombre.Trim().Length > 0 ? EscapaComillas(this.Per_Nombre.Trim().ToString()) : "") + "',1";
        return GeneraSet();
    }

    public DataSet CargaComboPersonaSupervisor()
    {
        // The supervisor list takes no arguments, so it ignores every property of this object.
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollSupervisor ";
        return GeneraSet();
    }

    public DataSet CargaComboPersonaAuxiliar()
    {

        // Same argument shape as CargaComboPersonaOperador, sent to the auxiliar procedure.
        Sentencia = "EXEC sp_MELVIFEN_PersonaRollAuxiliar '" + this.ID_Persona.ToString().Trim() + "','" + (this.Per_Nombre != null && this.Per_Nombre.Trim().Length > 0 ? EscapaComillas(this.Per_Nombre.Trim().ToString()): "") + "',1";
        return GeneraSet();
    }

    public DataSet CargaPersonaUsuario()
    {
        // The alias and password are trimmed before they are sent, so a password's leading or
        // trailing spaces are not part of what the procedure receives.
        Sentencia = "EXEC sp_MELVIFEN_PersonaUsuario " + this.ID_Persona.ToString().Trim() + ",'"  + (this.Per_Alias != null && this.Per_Alias.Trim().Length > 0 ? EscapaComillas(this.Per_Alias.Trim()): "")+ "','"+ (this.Per_Contrasena != null && this.Per_Contrasena.Trim().Length > 0 ? EscapaComillas(this.Per_Contrasena.Trim()): "")+ "'";
        return GeneraSet();
    }

    public DataSet CargaPersonaInfo()
    {
        // The ID is sent as a quoted string here, unlike CargaPersonaGlobal, which sends it bare.
        Sentencia = "EXEC sp_MELVIFEN_PersonaEventoCabEditPersona '" + this.ID_Persona.ToString().Trim()+"'";
        return GeneraSet();
    }

    public DataSet CargaPersonaConNumeroEmpleado()
    {
        Sentencia = "Execute sp_MELVIFEN_PersonaConNumeroDeEmpleado "; 
        return GeneraSet();
    }

    public DataSet CargaComboPersona()
    {
        // Alias and password are passed as explicit NULL; ID_Roll is appended as is, so it is 0
        // when unset.
        Sentencia = "Execute sp_MELVIFEN_Persona @Per_Alias = null , @Per_Contrasena = null , @tipo = 1 , @ID_Roll = " + this.ID_Roll;
        return GeneraSet();
    }
    /// <summary>
    /// Ignores GeneraSet's return value and reads the inherited Resultado instead. It parses the
    /// verifica column of the first row, or returns 0 when the first table has no rows. Int32.Parse
    /// throws if that column's text is not an integer.
    /// </summary>
    public int VerificaEmpresa() 
    {
        Sentencia = " Execute sp_MELVIFEN_PersonaConsulaEmpresa @tipo = 1 , @ID_Persona  = " + ID_Persona + ", @ID_Empresa = " + ID_Empresa;
        GeneraSet();
        if (Resultado.Tables[0].Rows.Count > 0)
            return Int32.Parse(Resultado.Tables[0].Rows[0]["verifica"].ToString());
        else
            return 0;
    }

    public DataSet PersonaOrdenProduccion()
    {
        // A non-blank Opt_Clave is sent as a quoted literal, while a null or blank one is sent as
        // the NULL keyword rather than ''.
        Sentencia = "Execute sp_MELVIFEN_PersonaOrdenProduccion @Opt_Clave = " + (this.Opt_Clave != null && this.Opt_Clave.Trim().Length > 0 ? "'" + EscapaComillas(this.Opt_Clave.Trim()) + "'" : "NULL");
        return GeneraSet();
    }


    public string EnviaCorreoConfirmacion()
    {
        Sentencia = "exec sp_MELVIFEN_Correo_ConfirmaUsuario @ID_PersonaUsuario=" + this.ID_Persona.ToString();
        GeneraSet();
        return MensajeDeResultado;


    }

    public bool Inactiva_Activa_Usuario()
    {
        // Replaces any earlier database name with the session value sBase, so this needs a live
        // HttpContext whose session holds that key, or the call throws.
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        

        // @Tipo = 3 is fixed, and the status and person arguments come from validarParametro
        // before RemoverUltimaComa is run on the whole text.
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_Ax_Proveedores @Tipo = 3,"+ validarParametro("@ID_Estatus", this.ID_Estatus.ToString(), false) + validarParametro("@ID_Persona", this.ID_Persona.ToString(), false));
        return ExecConResultadoStd();
    }

    #region Getters and Setters

    /// <summary>
    /// Plain wrappers over the fields; string properties start as null and int ones as 0, which the
    /// builders above treat as blank text and as 0 respectively.
    /// </summary>
    public int OptWeb { get => _OptWeb; set => _OptWeb = value; }
    public int ID_Persona { get => _ID_Persona; set => _ID_Persona = value; }
    public int ID_PersonaPadre { get => _ID_PersonaPadre; set => _ID_PersonaPadre = value; }
    public int ID_EntidadNegocioEmpresa { get => _ID_EntidadNegocioEmpresa; set => _ID_EntidadNegocioEmpresa = value; }
    public int ID_Horario { get => _ID_Horario; set => _ID_Horario = value; }
    public int ID_JerarquiaPadre { get => _ID_JerarquiaPadre; set => _ID_JerarquiaPadre = value; }
    public int ID_Empresa { get => _ID_Empresa; set => _ID_Empresa = value; }
    public int ID_EntidadNegocioCliente { get => _ID_EntidadNegocioCliente; set => _ID_EntidadNegocioCliente = value; }
    public int ID_Estatus { get => _ID_Estatus; set => _ID_Estatus = value; }
    public int ID_Roll { get => _ID_Roll; set => _ID_Roll = value; }
    public int ID_PersonaUsuario { get => _ID_PersonaUsuario; set => _ID_PersonaUsuario = value; }

    public string Per_Nombre { get => _Per_Nombre; set => _Per_Nombre = value; }
    public string Per_Paterno { get => _Per_Paterno; set => _Per_Paterno = value; }
    public string Per_Materno { get => _Per_Materno; set => _Per_Materno = value; }
    public string Per_RazonSocial { get => _Per_RazonSocial; set => _Per_RazonSocial = value; }
    public string Per_Alias { get => _Per_Alias; set => _Per_Alias = value; }
    public string Per_Contrasena { get => _Per_Contrasena; set => _Per_Contrasena = value; }
    public string Per_Imagen { get => _Per_Imagen; set => _Per_Imagen = value; }
    public string Per_Correo { get => _Per_Correo; set => _Per_Correo = value; }
    public string Per_RazonFiscal { get => _Per_RazonFiscal; set => _Per_RazonFiscal = value; }
    public string Per_RFC { get => _Per_RFC; set => _Per_RFC = value; }
    public string Per_Direccion { get => _Per_Direccion; set => _Per_Direccion = value; }
    public string Per_CuentaContable { get => _Per_CuentaContable; set => _Per_CuentaContable = value; }
    public string Per_IMEI { get => _Per_IMEI; set => _Per_IMEI = value; }
    /// <summary>
    /// Has no field of its own; it reads and writes the inherited BaseDeDatos.
    /// </summary>
    public string BasedeDatos { get => this.BaseDeDatos; set => this.BaseDeDatos = value; }
    public DateTime Per_FechaUltCambioPwd { get => _Per_FechaUltCambioPwd; set => _Per_FechaUltCambioPwd = value; }
    public DateTime Per_FechaRegistro { get => _Per_FechaRegistro; set => _Per_FechaRegistro = value; }

    public string Opt_Clave { get => _Opt_Clave; set => _Opt_Clave = value; }
    public string Per_Marcacion { get => _Per_Marcacion; set => _Per_Marcacion = value; }
    public int ID_EntidadNegocioTipo { get => _ID_EntidadNegocioTipo; set => _ID_EntidadNegocioTipo = value; }
    public string Per_NumeroEmpleado { get => _Per_NumeroEmpleado; set => _Per_NumeroEmpleado = value; }
    public string Per_CodigoAx_Proveedor { get => _Per_CodigoAx_Proveedor; set => _Per_CodigoAx_Proveedor = value; }
    #endregion
}
