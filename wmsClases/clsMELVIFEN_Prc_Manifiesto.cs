/*
 * Manifest queries fill the inherited Sentencia with a stored-procedure call or SELECT built from
 * the properties and return the DataSet from the inherited GeneraSet. Most calls key on the text
 * ID_Incidencia, escaped and quoted, while the ticket listings pass the integer ID_Manifiesto. The
 * database defaults to FH_DISTRIBUCION and can be changed through BasedeDatos.
 */
using System;
using System.Linq;
using System.Data;

public class clsMELVIFEN_Prc_Manifiesto : clsMELVIFEN_ClaseBase
{
    #region Asignaciones
    #endregion
    #region Variables
    #endregion
    #region Propiedades
	public int ID_Manifiesto { get; set; }
	public string ID_Incidencia { get; set; }
	public string ID_IncidenciaPadre { get; set; }
	public int ID_PersonaSupervisor { get; set; }
	public int ID_Estatus { get; set; }
	public int ID_PersonaOperador { get; set; }
	public int ID_Vehiculo { get; set; }
	public int ID_VehiculoRemolcable { get; set; }
	public int ID_Zona { get; set; }
	public int ID_VehiculoTipo { get; set; }
	public int ID_EntidadNegocio_CeDis { get; set; }
	public int ID_Transportista { get; set; }
	public int ID_EstadoOrigen { get; set; }
	public int ID_Estado { get; set; }
	public int ID_MotivoReasignacion { get; set; }
	public int ID_ManifiestoTipo { get; set; }

	/// <summary>
	/// Forwards to the inherited BaseDeDatos, so reading or writing either spelling affects the
	/// same value.
	/// </summary>
	public string BasedeDatos
	{
		get { return BaseDeDatos; }
		set { BaseDeDatos = value; }
	}

	public DateTime Man_FechaMonitoreoInicio { get; set; }
	public DateTime Man_FechaRegistro { get; set; }
	public DateTime Man_FechaEmbarqueDateTime { get; set; }
	public DateTime Man_FechaEstimadaRegreso2 { get; set; }
	public DateTime Man_FechaEjecucionManifiesto { get; set; }
	public int Man_TiempoMonitoreo { get; set; }
	public string Man_Placas { get; set; }
	public string Man_CajaTrailer { get; set; }
	public string Man_Referencia { get; set; }
	#endregion

    #region Constructores
    public clsMELVIFEN_Prc_Manifiesto()
    {
        BaseDeDatos = "FH_DISTRIBUCION";
    }    
    #endregion
    #region Metodos
    /// <summary>
    /// Doubles single quotes so the text stays inside its quoted literal; null passes through as
    /// null.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Carga despliegue de rutas del manifiesto del Transportista
    /// </summary>
    public DataSet CargaTicketsManifiesto()
    {

        // A null or blank ID_Incidencia becomes the bare keyword NULL; otherwise it is trimmed,
        // escaped and quoted.
        Sentencia = "EXEC sp_MELVIFEN_ManifiiestosConsultaEspecifica @tipo = 0,@ID_Incidencia = " + (((ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "'" + EscapaTexto(ID_Incidencia.Trim()) + "'" : "NULL"));
        return GeneraSet();
    }
    /// <summary>
    /// Consulta los datos generales de alta del manifiesto.
    /// </summary>
    /// <returns>Un dataset con los datos generales del manifiesto.</returns>
    public DataSet Consulta()
    {
        // The @ID_Manifiesto argument receives the ID_Incidencia text, not the integer
        // ID_Manifiesto property.
        Sentencia = "EXEC sp_melvifen_ManifiestoCargaDatos @ID_Manifiesto = " + ((ID_Incidencia != null && ID_Incidencia.Trim().Length >0  )?"'"+ EscapaTexto(ID_Incidencia.Trim())+"'":"NULL")   ;

        return GeneraSet();
    }

    public DataSet ConsultaGrid()
    {
        // A blank incidence id is sent here as an empty quoted string instead of NULL, and the
        // operator id is appended unquoted, 0 when unset.
        Sentencia = "EXEC sp_melvifen_ManifiestoCargaDatosGrid @ID_Manifiesto = " + ((ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "'" + EscapaTexto(ID_Incidencia.Trim()) + "'" : "''") +",@ID_Operador = " + ID_PersonaOperador;

        return GeneraSet();
    }

    public DataSet ConsultaGridMovil()
    {
        // Same arguments as ConsultaGrid, sent to the mobile variant of the procedure.
        Sentencia = "EXEC sp_melvifen_ManifiestoCargaDatosGridMovil @ID_Manifiesto = " + ((ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "'" + EscapaTexto(ID_Incidencia.Trim()) + "'" : "''") + ",@ID_Operador = " + ID_PersonaOperador;

        return GeneraSet();
    }

    public DataSet MuestraRutasManifiesto()
    {
        Sentencia = "EXEC sp_MELVIFEN_UnikConsultaManifiestos @ID_IncidenciaManifiesto = " + ((ID_Incidencia != null && ID_Incidencia.Trim().Length > 0) ? "'" + EscapaTexto(ID_Incidencia.Trim()) + "'" : "NULL") + "";
        return GeneraSet();
    }
    public DataSet MuestraTicketsAsignados()
    {
        // ID_Manifiesto is passed positionally as the procedure's first argument.
        Sentencia = "execute sp_MELVIFEN_ManifiestoObtieneAsignados " + ID_Manifiesto ;
        return GeneraSet();
    }

    public DataSet MuestraTicketsAsignadosMovil()
    {
        Sentencia = "execute sp_MELVIFEN_ManifiestoObtieneAsignadosMovil " + ID_Manifiesto;
        return GeneraSet();
    }
    public DataSet BuscaTicketAsigando()
    {
        // ID_Incidencia is not trimmed here, and a null one is concatenated as empty, giving the
        // filter md.id_incidencia=''; TOP 1 limits the join to at most one manifest incidence, and
        // NOLOCK reads without waiting on locks, so uncommitted rows can appear.
        Sentencia = "select top 1 m.id_incidencia " +
" from melvifen_manifiestodetalle md with (nolock) " +
" inner join melvifen_manifiesto m with (nolock) on m.id_Manifiesto=md.id_manifiesto" +
" where md.id_incidencia='" + EscapaTexto(ID_Incidencia) + "'";
        return GeneraSet();
    }
    #endregion

}
