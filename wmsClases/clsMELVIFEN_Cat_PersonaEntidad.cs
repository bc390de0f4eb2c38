/*
 * Builds command text for business-entity records linked to persons and for per-CEDIS
 * configuration options, then runs it through the inherited GeneraSet. Optional arguments are
 * either left out or sent as NULL when an int is zero or negative or a text is null or blank;
 * TipoBusqueda is the exception, since only negative values count as absent there. Argument lists
 * are built as "name = value, " pieces, and the final ", " is cut off. The tarifa and panel
 * methods set ID_OpcionConfiguracion and delegate to PersonaEntidadOpcionConfiguracionConsulta,
 * which also forces the FH_ADS database and TipoBusqueda 1 on the object, so those values remain
 * for later calls on the same instance.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_PersonaEntidad : clsMELVIFEN_ClaseBase
{
    private int _ID_Persona;
    private int _ID_PersonaEntidad;
    private int _ID_Estatus;
    private int _ID_PersonaUsuario;
    /// <summary>
    /// Zero is a real search type here; only a negative value makes a builder send NULL or leave
    /// the argument out.
    /// </summary>
    private int _TipoBusqueda;

    private string _Pem_RazonSocial;
    private string _Pem_Alias;
    private string _Pem_Imagen;
    private string _Pem_CuentaContable;
    private string _Pem_RFC;
    private string _Pem_Direccion;
    private DateTime _Pem_FechaRegistro;
    /// <summary>
    /// Held as text. In consultas, "-1" is treated as absent in the same way as null or blank.
    /// </summary>
    private string _ID_AxClienteContable;

    private int _ID_Cedis;
    private int _ID_OpcionConfiguracion;
    /// <summary>
    /// Sent as 1 or 0 by GuardaOpcionPorCedis, which always includes it.
    /// </summary>
    private bool _DevuelveSet;
    private int _ID_GrupoNegocio;

    public clsMELVIFEN_Cat_PersonaEntidad()
    {

    }

    /// <summary>
    /// Doubles single quotes so a value such as D'Leon stays inside its literal as D''Leon; null is
    /// returned unchanged.
    /// </summary>
    private static string EscapaComillas(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    
    public DataSet ConsultaPersonaEntidad()
    {
        // There is no EXEC keyword, which SQL Server accepts only because the procedure call is
        // the first statement of the batch. IDs of 0 or less become NULL, but TipoBusqueda 0 is
        // sent as 0, so an unset object sends @TipoBusqueda = 0.
        Sentencia = "sp_MELVIFEN_PersonaEntidadConsulta @ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim() + ", @Pem_RazonSocial = " + (this.Pem_RazonSocial == null || this.Pem_RazonSocial.Trim().Length <= 0 ? "NULL" : "'" + EscapaComillas(this.Pem_RazonSocial.ToString().Trim()) + "'") + ", @Pem_Alias = " + (this.Pem_Alias == null || this.Pem_Alias.Trim().Length <= 0 ? "NULL" : "'" + EscapaComillas(this.Pem_Alias.ToString().Trim()) + "'") + ", @ID_Persona = " + (this.ID_Persona <= 0 ? "NULL" : this.ID_Persona.ToString().Trim()) + ", @ID_PersonaUsuario = " + (this.ID_PersonaUsuario <= 0 ? "NULL" : this.ID_PersonaUsuario.ToString().Trim()) + ", @TipoBusqueda = " + (this.TipoBusqueda < 0 ? "NULL" : this.TipoBusqueda.ToString().Trim());

        return GeneraSet();
    }

    public DataSet PersonaEntidadTarifaEdicion()
    {
        // Each of the three wrappers only chooses the option number (9, 8 or 7), and that value
        // stays on the object after the call.
        this.ID_OpcionConfiguracion = 9;
        return PersonaEntidadOpcionConfiguracionConsulta();
    }

    public DataSet PersonaEntidadPanelDireccion()
    {
        this.ID_OpcionConfiguracion = 8;
        return PersonaEntidadOpcionConfiguracionConsulta();
    }

    public DataSet PersonaEntidadPanelFacturacion()
    {
        this.ID_OpcionConfiguracion = 7;
        return PersonaEntidadOpcionConfiguracionConsulta();
    }

    public DataSet PersonaEntidadOpcionConfiguracionConsulta()
    {
        // BasedeDatos and TipoBusqueda are overwritten before the command is built, so the
        // TipoBusqueda NULL branch below can never be taken here. ID_OpcionConfiguracion 0 is sent
        // as 0, because only a negative value becomes NULL.
        BasedeDatos = "FH_ADS";
        TipoBusqueda = 1;
        Sentencia = "sp_MELVIFEN_PersonaEntidadOpcionConfiguracionConsulta @ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim() + (ID_Cedis <= 0 ? ", @ID_Cedis = NULL" : ", @ID_Cedis = " + ID_Cedis.ToString()) + (TipoBusqueda < 0 ? ", @TipoBusqueda = NULL" : ", @TipoBusqueda = " + TipoBusqueda.ToString()) + (ID_OpcionConfiguracion < 0 ? ", @ID_OpcionConfiguracion = NULL" : ", @ID_OpcionConfiguracion = " + ID_OpcionConfiguracion.ToString());
        return GeneraSet();
    }

    public DataSet ConsultaPersonaEntidadADS()
    {
        // If every optional value is absent, the command is just the procedure name with no
        // arguments.
        BasedeDatos = "FH_ADS";
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidadConsulta " + generaParametrosConsulta();
        return GeneraSet();
    }

    public DataSet GuardaPersonaEntidadADS()
    {
        // SET ARITHABORT ON runs in the same batch, ahead of the procedure call. Unlike the ADS
        // consulta, this method keeps whatever BasedeDatos is already set.
        Sentencia = "SET ARITHABORT ON;EXEC sp_MELVIFEN_PersonaEntidad " + generaParametrosCarga();
        return GeneraSet();
    }

    public DataSet CargaPersonaEntidadPorUsuario()
    {
        // ID_Persona, not ID_PersonaUsuario, is sent as @ID_PersonaUsuario, and it is sent quoted.
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidad  @Tipo = 1  ,@ID_PersonaUsuario  = '" + this.ID_Persona + "'";
        return GeneraSet();
    }



    public DataSet CargaOpcionPorCedis()
    {
        // The two spaces after the procedure name matter. With ID_PersonaEntidad 5 and ID_Cedis 3,
        // the text ends "= 5, @ID_Cedis = 3, " and the Substring cuts the final ", ". With both
        // IDs 0 or less, the Substring removes those two spaces instead, leaving only the
        // procedure name.
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidadOpcionConfiguracionConsulta  " + (this.ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim() + ", ") + (this.ID_Cedis <= 0 ? "" : "@ID_Cedis = " + this.ID_Cedis.ToString().Trim() + ", ");
        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        return GeneraSet();
    }

    public DataSet GuardaOpcionPorCedis()
    {
        // IDs of 0 or less are left out rather than sent as NULL. @DevuelveSet is always appended,
        // so the list is never empty and the Substring always removes a real trailing ", ".
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidadOpcionConfiguracion  " + (this.ID_OpcionConfiguracion <= 0 ? "" : "@ID_OpcionConfiguracion = " + this.ID_OpcionConfiguracion.ToString().Trim() + ", ") + (this.ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim() + ", ") + (this.ID_Cedis <= 0 ? "" : "@ID_Cedis = " + this.ID_Cedis.ToString().Trim() + ", ") + (this.ID_Estatus <= 0 ? "" : "@ID_Estatus = " + this.ID_Estatus.ToString().Trim() + ", ") + (this.ID_PersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim() + ", ") + "@DevuelveSet = " + (this.DevuelveSet ? "1" : "0") + ", ";
        Sentencia = Sentencia.Substring(0, Sentencia.Length - 2);
        return GeneraSet();
    }

    public DataSet CargaCombo()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidad  @Tipo = 2 ";
        return GeneraSet();
    }

    public DataSet CargaComboGrupo()
    {
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidadComboGrupo  ";
        return GeneraSet();
    }

    /// <summary>
    /// Builds the save arguments. Only values that are set are included, so the procedure sees its
    /// own defaults for the rest.
    /// </summary>
    private string generaParametrosCarga()
    {
        string parametro = "";

        parametro += (this.ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim() + ", ");
        parametro += (this.ID_Estatus <= 0 ? "" : "@ID_Estatus = " + this.ID_Estatus.ToString().Trim() + ", ");
        parametro += (this.Pem_RazonSocial == null || this.Pem_RazonSocial.Trim() == "" ? "" : "@Pem_RazonSocial = '" + EscapaComillas(this.Pem_RazonSocial.ToString().Trim()) + "', ");
        parametro += (this.Pem_RFC == null || this.Pem_RFC.Trim() == "" ? "" : "@Pem_RFC = '" + EscapaComillas(this.Pem_RFC.ToString().Trim()) + "', ");
        parametro += (this.Pem_Direccion == null || this.Pem_Direccion.Trim() == "" ? "" : "@Pem_Direccion = '" + EscapaComillas(this.Pem_Direccion.ToString().Trim()) + "', ");
        parametro += (this.Pem_Alias == null || this.Pem_Alias.Trim() == "" ? "" : "@Pem_Alias = '" + EscapaComillas(this.Pem_Alias.ToString().Trim()) + "', ");
        parametro += (this.ID_AxClienteContable == null || this.ID_AxClienteContable.Trim() == "" ? "" : "@ID_AxClienteContable = '" + EscapaComillas(this.ID_AxClienteContable.ToString().Trim()) + "', ");
        parametro += (this.ID_PersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim() + ", ");
        parametro += (this.ID_GrupoNegocio <= 0 ? "" : "@ID_EntidadNegocioGrupo = " + this.ID_GrupoNegocio.ToString().Trim() + ", ");

        // An empty list is returned as "". Every non-empty list ends with ", ", which is cut, e.g.
        // "@ID_Estatus = 1, " becomes "@ID_Estatus = 1".
        return (parametro.Trim().Length > 2 ? parametro.Substring(0, parametro.Length - 2) : parametro);
    }

    private string generaParametrosConsulta()
    {
        string parametro = "";

        parametro += (this.ID_PersonaEntidad <= 0 ? "" : "@ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim() + ", ");
        parametro += (this.Pem_RazonSocial == null || this.Pem_RazonSocial.Trim() == "" ? "" : "@Pem_RazonSocial = '" + EscapaComillas(this.Pem_RazonSocial.ToString().Trim()) + "', ");
        parametro += (this.Pem_Alias == null || this.Pem_Alias.Trim() == "" ? "" : "@Pem_Alias = '" + EscapaComillas(this.Pem_Alias.ToString().Trim()) + "', ");
        parametro += (this.Pem_RFC == null || this.Pem_RFC.Trim() == "" ? "" : "@Pem_RFC = '" + EscapaComillas(this.Pem_RFC.ToString().Trim()) + "', ");
        parametro += (this.Pem_Direccion == null || this.Pem_Direccion.Trim() == "" ? "" : "@Pem_Direccion = '" + EscapaComillas(this.Pem_Direccion.ToString().Trim()) + "', ");
        parametro += (this.ID_Persona <= 0 ? "" : "@ID_Persona = " + this.ID_Persona.ToString().Trim() + ", ");
        parametro += (this.ID_PersonaUsuario <= 0 ? "" : "@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim() + ", ");
        parametro += (this.ID_Estatus <= 0 ? "" : "@ID_Estatus = " + this.ID_Estatus.ToString().Trim() + ", ");
        parametro += (this.TipoBusqueda < 0 ? "" : "@TipoBusqueda = " + this.TipoBusqueda.ToString().Trim() + ", ");
        // "-1" is skipped here as well as null or blank; generaParametrosCarga skips only null or
        // blank.
        parametro += (this.ID_AxClienteContable == null || this.ID_AxClienteContable.Trim() == "" || this.ID_AxClienteContable.Trim() == "-1" ? "" : "@ID_AxClienteContable = '" + EscapaComillas(this.ID_AxClienteContable.ToString().Trim()) + "', ");


        return (parametro.Trim().Length > 2 ? parametro.Substring(0, parametro.Length - 2) : parametro);

    }

    #region Getters and Setters

    public int ID_Persona { get => _ID_Persona; set => _ID_Persona = value; }
    public int ID_PersonaEntidad { get => _ID_PersonaEntidad; set => _ID_PersonaEntidad = value; }
    public int ID_Estatus { get => _ID_Estatus; set => _ID_Estatus = value; }
    public int ID_PersonaUsuario { get => _ID_PersonaUsuario; set => _ID_PersonaUsuario = value; }
    public int TipoBusqueda { get => _TipoBusqueda; set => _TipoBusqueda = value; }

    public string Pem_RazonSocial { get => _Pem_RazonSocial; set => _Pem_RazonSocial = value; }
    public string Pem_Alias { get => _Pem_Alias; set => _Pem_Alias = value; }
    public string Pem_Imagen { get => _Pem_Imagen; set => _Pem_Imagen = value; }
    public string Pem_CuentaContable { get => _Pem_CuentaContable; set => _Pem_CuentaContable = value; }
    public string Pem_RFC { get => _Pem_RFC; set => _Pem_RFC = value; }
    public string Pem_Direccion { get => _Pem_Direccion; set => _Pem_Direccion = value; }
    /// <summary>
    /// Has no field of its own; it reads and writes the inherited BaseDeDatos, which the ADS
    /// methods overwrite with FH_ADS.
    /// </summary>
    public string BasedeDatos { get => this.BaseDeDatos; set => this.BaseDeDatos = value; }
    public DateTime Pem_FechaRegistro { get => _Pem_FechaRegistro; set => _Pem_FechaRegistro = value; }
    public string ID_AxClienteContable { get => _ID_AxClienteContable; set => _ID_AxClienteContable = value; }
    public int ID_Cedis { get => _ID_Cedis; set => _ID_Cedis = value; }
    public int ID_OpcionConfiguracion { get => _ID_OpcionConfiguracion; set => _ID_OpcionConfiguracion = value; }
    public bool DevuelveSet { get => _DevuelveSet; set => _DevuelveSet = value; }
    public int ID_GrupoNegocio { get => _ID_GrupoNegocio; set => _ID_GrupoNegocio = value; }
    #endregion
}
