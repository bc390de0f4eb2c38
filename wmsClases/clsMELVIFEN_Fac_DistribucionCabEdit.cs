/*
 * Builds calls to one shared distribution-billing stored procedure, runs them through a DataAccess
 * object and returns the DataSet they fill. Callers set the public properties first and then call
 * one method. Each method copies BasedeDatos into loData, composes one statement that picks an
 * @Opcion branch (0 through 10), and passes the ldstasa field by ref to GetData. The loaders send
 * only the ticket and person. CargaGrid, ActualizaCedis and Guarda send the full id set, and the
 * Guarda overload sends a ticket list to a separate procedure.
 */
using System;
using System.Data;
public class clsMELVIFEN_Fac_DistribucionCabEdit
{
    private int lIid_id_Tabulador;
    private int lStid_persona;
    private int lStid_entidadnegocio;
    private int lStid_procedimiento;
    private int lStid_Origen;
    private int lStid_Destino;
    private int lStid_Familia;
    private int lStid_TipoEnvio;
    private int lStid_Zona;
    private string lStTicket;
    private int lStid_cedis;
    private int lStid_personaentidad;
    private int lStidTipoTarifa;
    /// <summary>
    /// Copied into loData.DataBase at the start of every method except CargaComboTipoPago.
    /// </summary>
    private string lSt_DataBase;

    private int lIid_PersonaEntidadFacturar;
    public int id_PersonaEntidadFacturar
    {
        get { return lIid_PersonaEntidadFacturar; }
        set { lIid_PersonaEntidadFacturar = value; }
    }

    private int lIid_EntidadNegocioFacturar;
    public int id_EntidadNegocioFacturar
    {
        get { return lIid_EntidadNegocioFacturar; }
        set { lIid_EntidadNegocioFacturar = value; }
    }
    
    public int id_Tabulador
    {
        get { return lIid_id_Tabulador; }
        set { lIid_id_Tabulador = value; }
    }
    
    public int id_persona
    {
        get { return lStid_persona; }
        set { lStid_persona = value; }
    }

    public int id_entidadnegocio
    {
        get { return lStid_entidadnegocio; }
        set { lStid_entidadnegocio = value; }
    }

    public int id_procedimiento
    {
        get { return lStid_procedimiento; }
        set { lStid_procedimiento = value; }
    }

    public int id_cedis
    {
        get { return lStid_cedis; }
        set { lStid_cedis = value; }
    }

    public int id_personaentidad
    {
        get { return lStid_personaentidad; }
        set { lStid_personaentidad = value; }
    }

    public int idTipoTarifa
    {
        get { return lStidTipoTarifa; }
        set { lStidTipoTarifa = value; }
    }
    /// <summary>
    /// id_Origen, id_Destino, id_Familia, id_TipoEnvio and id_Zona reach the procedure only through
    /// the Guarda methods; the other full-parameter calls hard-code 0 for all five.
    /// </summary>
    public int id_Origen
    {
        get { return lStid_Origen; }
        set { lStid_Origen = value; }
    }
    public int id_Destino
    {
        get { return lStid_Destino; }
        set { lStid_Destino = value; }
    }
    public int id_Familia
    {
        get { return lStid_Familia; }
        set { lStid_Familia = value; }
    }
    public int id_TipoEnvio
    {
        get { return lStid_TipoEnvio; }
        set { lStid_TipoEnvio = value; }
    }
    public int id_Zona
    {
        get { return lStid_Zona; }
        set { lStid_Zona = value; }
    }
    public string Ticket
    {
        get { return lStTicket; }
        set { lStTicket = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    /// <summary>
    /// One DataAccess per instance. Every method overwrites its Sentencia (and, in all but one, its
    /// DataBase) before GetData, so successive calls on the same instance replace each other's
    /// settings.
    /// </summary>
    DataAccess loData = new DataAccess();

    /// <summary>
    /// Passed by ref to every GetData call and returned by every method, so callers get whatever
    /// this field holds after the call.
    /// </summary>
    DataSet ldstasa = new DataSet();

    public clsMELVIFEN_Fac_DistribucionCabEdit()
    { }

    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Option 0. Sends the trimmed ticket, id_entidadnegocio, id_procedimiento, id_persona,
    /// id_cedis, id_personaentidad and idTipoTarifa, with the six filter ids fixed at 0.
    /// </summary>
    public DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        // Integers are written unquoted, while the ticket is trimmed, escaped and single-quoted.
        // For example, Ticket " T-9 " and id_persona 42 yield @ID_Incidencia  = 'T-9' and
        // @id_Persona =  42. @Modulo is always an empty literal.
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion  = 0," +
                            "@ID_Incidencia  = '" + EscapaTexto(Ticket.ToString().Trim()) + "'," + 
                            "@Id_EntidadNegocio = " + id_entidadnegocio.ToString().Trim() + "," +
                            "@Id_Procedimiento = " + id_procedimiento.ToString().Trim() + "," +
                            "@id_tabulador =0 ," +
                            "@ID_EstadoOrigenN = 0 ," +
                            "@ID_EstadoDestinoN = 0 ," +
                            "@ID_VehiculoFamiliaN =0 ," +
                            "@id_TipoServicioDistribucionN = 0 ," +
                            "@id_zonaN = 0 ," +
                            "@id_Persona =  " + id_persona.ToString().Trim()+ "," + 
                            "@Modulo = ''," +
                            "@id_cedis = " + id_cedis.ToString().Trim() + "," +
                            "@id_personaentidad = " + id_personaentidad.ToString().Trim() + "," +
                            "@idTipoTarifa = " + idTipoTarifa.ToString().Trim();
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    public DataSet CargaOrigen()
    {
        loData.DataBase = BasedeDatos; 
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 1 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString().Trim()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString().Trim() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }    

    /// <summary>
    /// Option 2 with the same two parameters as CargaOrigen, but the ticket is not trimmed, so
    /// leading or trailing spaces in Ticket reach the procedure.
    /// </summary>
    public DataSet CargaDestino()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 2 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Option 3; same untrimmed ticket and quoted person shape as CargaDestino.
    /// </summary>
    public DataSet CargaFamilia()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 3 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Option 4; same parameter shape as CargaDestino.
    /// </summary>
    public DataSet CargaZona()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 4 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Option 5; same parameter shape as CargaDestino.
    /// </summary>
    public DataSet CargaTipoEnvio()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 5 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Option 6; same parameter shape as CargaDestino.
    /// </summary>
    public DataSet CargaProcedimiento()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 6 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Option 7 sends every property, including the five filter ids and the tabulator that
    /// CargaGrid zeroes, plus the two Facturar ids. Any property not set beforehand goes out as the
    /// int default 0.
    /// </summary>
    public DataSet Guarda()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion  = 7," +
                            "@ID_Incidencia  = '" + EscapaTexto(Ticket.ToString().Trim()) + "'," +
                            "@Id_EntidadNegocio = " + id_entidadnegocio.ToString().Trim() + "," +
                            "@Id_Procedimiento = " + id_procedimiento.ToString().Trim() + "," +
                            "@id_tabulador = " + id_Tabulador.ToString().Trim() + "," +
                            "@ID_EstadoOrigenN = " + id_Origen.ToString().Trim() + "," +
                            "@ID_EstadoDestinoN = " + id_Destino.ToString().Trim() + "," +
                            "@ID_VehiculoFamiliaN = " + id_Familia.ToString().Trim() + "," +
                            "@id_TipoServicioDistribucionN = " + id_TipoEnvio.ToString().Trim() + "," +
                            "@id_zonaN = " + id_Zona.ToString().Trim() + "," +
                            "@id_Persona =  " + id_persona.ToString().Trim() + "," +
                            "@Modulo = ''," +
                            "@id_cedis = " + id_cedis.ToString().Trim() + "," +
                            "@id_personaentidad = " + id_personaentidad.ToString().Trim() + "," +
                            "@idTipoTarifa = " + idTipoTarifa.ToString().Trim() + "," +
                            "@id_EntidadNegocioFacturar = " + id_EntidadNegocioFacturar.ToString().Trim()+ "," +
                            "@id_PersonaEntidadFacturar = " + id_PersonaEntidadFacturar.ToString().Trim();
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Option 8; same parameter shape as CargaDestino.
    /// </summary>
    public DataSet CargaDatosTarifa()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 8 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
    public DataSet CargaTipoTarifa()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion = 9 " +
                                ",@ID_Incidencia = '" + EscapaTexto(Ticket.ToString()) + "'" +
                                ",@id_Persona = '" + id_persona.ToString() + "'" +
                                ",@Id_EntidadNegocio = '" + id_entidadnegocio.ToString() + "'" +
                                ",@Id_Procedimiento = '" + id_procedimiento.ToString() + "'" +
                                ",@id_cedis = '" + id_cedis.ToString() + "'" +
                                ",@id_personaentidad = '" + id_personaentidad.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
  public DataSet ActualizaCedis()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucion @Opcion  = 10," +
                            "@ID_Incidencia  = '" + EscapaTexto(Ticket.ToString().Trim()) + "'," +
                            "@Id_EntidadNegocio = " + id_entidadnegocio.ToString().Trim() + "," +
                            "@Id_Procedimiento = " + id_procedimiento.ToString().Trim() + "," +
                            "@id_tabulador =0 ," +
                            "@ID_EstadoOrigenN = 0 ," +
                            "@ID_EstadoDestinoN = 0 ," +
                            "@ID_VehiculoFamiliaN =0 ," +
                            "@id_TipoServicioDistribucionN = 0 ," +
                            "@id_zonaN = 0 ," +
                            "@id_Persona =  " + id_persona.ToString().Trim()+ "," +
                            "@Modulo = ''," +
                            "@id_cedis = " + id_cedis.ToString().Trim() + "," +
                            "@id_personaentidad = " + id_personaentidad.ToString().Trim() + "," +
                            "@idTipoTarifa = " + idTipoTarifa.ToString().Trim();
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
    /// <summary>
    /// Calls a different, parameterless procedure and does not assign loData.DataBase. The database
    /// in effect is whichever one an earlier method on this instance last assigned to loData, or
    /// loData's initial value if none ran.
    /// </summary>
    public DataSet CargaComboTipoPago()
    {
        loData.Sentencia = "sp_MELVIFEN_CargaComboTipoPago ";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
    public DataSet Guarda(string tickets, int cantidad)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_FacturacionDistribucionVariosTickets @Tickets  = '"+ EscapaTexto(tickets) +"'," +
                            "@Cantidad  = '" + cantidad.ToString()+ "'," +
                            "@Id_EntidadNegocio = " + id_entidadnegocio.ToString().Trim() + "," +
                            "@Id_Procedimiento = " + id_procedimiento.ToString().Trim() + "," +
                            "@id_tabulador = " + id_Tabulador.ToString().Trim() + "," +
                            "@ID_EstadoOrigenN = " + id_Origen.ToString().Trim() + "," +
                            "@ID_EstadoDestinoN = " + id_Destino.ToString().Trim() + "," +
                            "@ID_VehiculoFamiliaN = " + id_Familia.ToString().Trim() + "," +
                            "@id_TipoServicioDistribucionN = " + id_TipoEnvio.ToString().Trim() + "," +
                            "@id_zonaN = " + id_Zona.ToString().Trim() + "," +
                            "@id_Persona =  " + id_persona.ToString().Trim() + "," +
                            "@Modulo = ''," +
                            "@id_cedis = " + id_cedis.ToString().Trim() + "," +
                            "@id_personaentidad = " + id_personaentidad.ToString().Trim() + "," +
                            "@idTipoTarifa = " + idTipoTarifa.ToString().Trim() + "," +
                            "@id_EntidadNegocioFacturar = " + id_EntidadNegocioFacturar.ToString().Trim() + "," +
                            "@id_PersonaEntidadFacturar = " + id_PersonaEntidadFacturar.ToString().Trim();
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
}
