/*
 * Holds one external staff request, its header and its per-person detail, as settable properties,
 * and moves them to and from the database through one shared DataAccess object by building each
 * statement as text. Every method first copies BaseDeDatos into oData.DataBase, so BaseDeDatos
 * must be set before any call. For a new request, GuardaCabecera must run before GuardaDetalle:
 * the header call fills ID_SolPersonalExterno when it starts at 0, and the detail call sends that
 * id. The save methods report failure by returning false, with the procedure's description in
 * ErrorSolPerExt. EnvioNotificacion builds an HTML summary and mails it using SMTP settings read
 * from the database.
 */
using System;
using System.Linq;
using System.Data;
using System.ServiceModel; 
using System.Net;
using System.Web;

public class clsMELVIFEN_Prc_SolicitudPersonalExterno
{
    #region CONSTANTES
    /// <summary>
    /// Selects which approval action PermisoAutorizar checks. Each value maps to its own function
    /// number there: 7 to 10, in declaration order.
    /// </summary>
    public enum Opcion
    {
        AutorizarJefatura = 0,
        CancelarJefatura = 1,
        AutorizarDireccion = 2,
        CancelarDireccion = 3,
    }

    #endregion
    //private vars
    private int m_ID_SolPersonalExterno =0;
    /// <summary>
    /// Both person ids start at -1 rather than 0. If the caller never sets them, that value goes
    /// into the header statement unchanged.
    /// </summary>
    private int m_id_personaEntidad= -1;
    private int m_id_personaUsuario = -1;
    private int m_ID_Cedis = 0;
    private int m_id_Proceso = 0;
    /// <summary>
    /// Status starts at 1. GuardaCabecera sends this value, and Consulta uses it as a filter.
    /// </summary>
    private int m_id_Estatus = 1;
    /// <summary>
    /// DateTime.Parse of "01/01/1900" gives January 1, 1900, whether the culture reads the day or
    /// the month first.
    /// </summary>
    private DateTime m_Fecha = DateTime.Parse("01/01/1900");
    private DateTime m_pex_FechaAutorizacionCancelacionJefaturam_Fecha = DateTime.Parse("01/01/1900");
    private DateTime m_pex_FechaAutorizacionCancelacionDireccion = DateTime.Parse("01/01/1900");
    private string m_Referencia = "";
    private string m_pex_Correo = "";
    private string m_ID_Incidencia="";

    private int m_pex_Items = 0;
    private int m_pex_PersonalCalculado = 0;
    private int m_pex_PlantillaActual = 0;
    private int m_pex_Solicitado = 0;
    private int m_pex_PersonasSolicitadas = 0;
    private int m_ID_EstatusDireccion = 0;
    private int m_ID_EstatusJefatura = 0;

    private int m_Id_Roll = 0;

    /// <summary>
    /// Detail fields. Only GuardaDetalle sends them, together with the header id.
    /// </summary>
    private int m_ID_SolPersonalExternoDet = 0;
    private string m_ID_IncidenciaDetalle = "";
    private DateTime m_ospe_Fecha = DateTime.Parse("01/01/1900");

    /// <summary>
    /// Receives the procedure's Descripcion when a save reports an error, or the exception message
    /// in RemueveTicket. No method here clears it on success, so it keeps the last failure.
    /// </summary>
    private string m_ErrorSolPerExt = "";
    private string m_BaseDeDatos = "";

    /// <summary>
    /// One DataAccess and one DataSet are shared by every method. Each call overwrites DataBase and
    /// Sentencia, and the query methods return dsPerExt itself, so a DataSet a caller holds is the
    /// same field that later calls pass by ref to GetData.
    /// </summary>
    DataAccess oData = new DataAccess();
    DataSet dsPerExt = new DataSet();

    public string ID_Incidencia
    {
        get { return m_ID_Incidencia;}
        set { m_ID_Incidencia = value; }
    }

    public int ID_personaEntidad
    {
        get { return m_id_personaEntidad;}
        set { m_id_personaEntidad = value; }
    }

    public int ID_personaUsuario
    {
        get { return m_id_personaUsuario;}
        set { m_id_personaUsuario = value; }
    }

    public int ID_SolPersonalExterno
    {
        get { return m_ID_SolPersonalExterno;}
        set { m_ID_SolPersonalExterno = value; }
    }

    public int ID_Cedis
    {
        get { return m_ID_Cedis;}
        set { m_ID_Cedis = value; }
    }

    public int id_Proceso
    {
        get { return m_id_Proceso;}
        set { m_id_Proceso = value; }
    }

    public int id_Estatus
    {
        get { return m_id_Estatus;}
        set { m_id_Estatus = value; }
    }

    public DateTime Fecha
    {
        get { return m_Fecha;}
        set { m_Fecha = value; }
    }

    public string Referencia
    {
        get { return m_Referencia; }
        set { m_Referencia = value; }
    }

    /// <summary>
    /// Backed by m_pex_Correo. GuardaCabecera sends it trimmed as the seventh procedure argument.
    /// </summary>
    public string pex_MensajeCorreo
    {
        get { return m_pex_Correo; }
        set { m_pex_Correo = value; }
    }


    public int id_Roll
    {
        get { return m_Id_Roll;}
        set { m_Id_Roll = value; }
    }

    public int pex_Items
    {
        get { return m_pex_Items; }
        set { m_pex_Items = value; }
    }

    public int pex_PersonalCalculado
    {
        get { return m_pex_PersonalCalculado; }
        set { m_pex_PersonalCalculado = value; }
    }

    public int pex_PlantillaActual
    {
        get { return m_pex_PlantillaActual; }
        set { m_pex_PlantillaActual = value; }
    }

    public int pex_Solicitado
    {
        get { return m_pex_Solicitado; }
        set { m_pex_Solicitado = value; }
    }

    public int pex_PersonasSolicitadas
    {
        get { return m_pex_PersonasSolicitadas; }
        set { m_pex_PersonasSolicitadas = value; }
    }


    public int ID_EstatusJefatura
    {
        get { return m_ID_EstatusJefatura; }
        set { m_ID_EstatusJefatura = value; }
    }


    public int ID_EstatusDireccion
    {
        get { return m_ID_EstatusDireccion; }
        set { m_ID_EstatusDireccion = value; }
    }


    public int ID_SolPersonalExternoDet
    {
        get { return m_ID_SolPersonalExternoDet; }
        set { m_ID_SolPersonalExternoDet = value; }
    }

    public string ID_IncidenciaDetalle
    {
        get { return m_ID_IncidenciaDetalle; }
        set { m_ID_IncidenciaDetalle = value; }
    }

    public DateTime ospe_Fecha
    {
        get { return m_ospe_Fecha; }
        set { m_ospe_Fecha = value; }
    }


    public string ErrorSolPerExt
    {
        get { return m_ErrorSolPerExt; }
        set { m_ErrorSolPerExt = value; }
    }

    /// <summary>
    /// Base de datos
    /// </summary>
    public string BaseDeDatos
    {
        get {return m_BaseDeDatos;}
        set {m_BaseDeDatos=value;}
    }//BaseDeDatos

    public clsMELVIFEN_Prc_SolicitudPersonalExterno()
	{
	}

    /// <summary>
    /// Duplica las comillas simples de un texto que se incluye en una sentencia SQL
    /// </summary>
    private static string EscapaSql(string valor)
    {
        // Doubling each quote keeps the value as one SQL literal: Nuevo 'A' becomes Nuevo ''A''
        // inside the surrounding quotes. Null is returned as null, which string concatenation
        // treats as empty.
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Consulta orden solicitut de personal externo
    /// </summary>
    /// <returns></returns>
    public DataSet ConsultaOrden()
    {
        oData.DataBase = BaseDeDatos;
        // Reads the header row for the current ID_SolPersonalExterno. The id is an int, so it is
        // appended as an unquoted number.
        oData.Sentencia = "select * from MELVIFEN_Orden_SolPersonalExternoCab  where ID_SolPersonalExterno=" + ID_SolPersonalExterno.ToString();
        oData.GetData(ref dsPerExt);
        return dsPerExt;
    }


    /// <summary>
    /// Guarda la solicitud de personal externo (cabecera)
    /// </summary>
    public bool GuardaCabecera()
    {
        bool ret = true;
        oData.DataBase = BaseDeDatos;
        // Arguments are positional, so their order must match the procedure's parameter list: id,
        // Cedis, process, date, reference, status, mail text, entity person, user person, the five
        // counters, then the role. The date goes as quoted text in the unseparated yyyyMMdd HH:mm
        // form.
        oData.Sentencia = "Exec sp_MELVIFEN_Orden_SolPersonalExternoCab " + ID_SolPersonalExterno.ToString() + "," +
                                                                       ID_Cedis.ToString() + "," +
                                                                       id_Proceso.ToString() + ",'" +
                                                                       String.Format("{0:yyyyMMdd HH:mm}", Fecha) + "','" +
                                                                       EscapaSql(Referencia.Trim()) + "'," +
                                                                       id_Estatus.ToString() + ",'" +
                                                                       EscapaSql(pex_MensajeCorreo.Trim()) + "'," + 
                                                                       ID_personaEntidad.ToString() +  "," +
                                                                       ID_personaUsuario.ToString() + "," +
                                                                       pex_Items.ToString() + "," +
                                                                       pex_PersonalCalculado.ToString() + "," +
                                                                       pex_PlantillaActual.ToString() + "," +
                                                                       pex_Solicitado.ToString() + "," +
                                                                       pex_PersonasSolicitadas.ToString() + "," +
                                                                       id_Roll.ToString();
        oData.GetData(ref dsPerExt);
        // The procedure answers with a first row holding Error and Descripcion, and any non-zero
        // Error counts as failure. At least one table with one row must come back, or the indexing
        // throws.
        if (int.Parse(dsPerExt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            ErrorSolPerExt = dsPerExt.Tables[0].Rows[0]["Descripcion"].ToString();
            ret = false;
        }
        else
        {
            // Only a new request (id 0) takes the generated id and the incident number from the
            // result row. An existing request keeps the values it already has.
            if (ID_SolPersonalExterno == 0)
            {
                ID_SolPersonalExterno = int.Parse(dsPerExt.Tables[0].Rows[0]["ID_SolPersonalExterno"].ToString());
                ID_Incidencia = dsPerExt.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim();
            }

            ret = true;
        }
        return ret;
    }


    /// <summary>
    /// Guarda el detalle de la solicitud de personal externo
    /// </summary>
    public bool GuardaDetalle()
    {
        bool ret = true;
        oData.DataBase = BaseDeDatos;
        // Ties the detail to the header through ID_SolPersonalExterno, so a new header must be
        // saved first. The detail date uses the same yyyyMMdd HH:mm text form as the header.
        oData.Sentencia = "Exec sp_MELVIFEN_Orden_SolPersonalExternodet " + ID_SolPersonalExterno.ToString() + "," +
                                                              ID_SolPersonalExternoDet.ToString() + ",'" +
                                                              EscapaSql(ID_IncidenciaDetalle) + "','" +
                                                              String.Format("{0:yyyyMMdd HH:mm}",ospe_Fecha) +"'";
        oData.GetData(ref dsPerExt);

        // Uses the same Error/Descripcion convention as GuardaCabecera, but reads no ids back.
        if (int.Parse(dsPerExt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            ErrorSolPerExt = dsPerExt.Tables[0].Rows[0]["Descripcion"].ToString();
            ret = false;
        }
        else
        {
            ret = true;
        }
        return ret;
    }


    /// <summary>
    /// Consultar la orde de servicio de servicio externo
    /// </summary>
    /// <param name="FechaInicio"></param>
    /// <param name="FechaTermino"></param>
    /// <returns></returns>
    public DataSet Consulta(string FechaInicio,string FechaTermino)
    {
        // Each bound becomes either the SQL keyword null, for blank input such as " ", or a quoted
        // yyyyMMdd date. A blank start and a filled end therefore give ",null,'yyyyMMdd',".
        // DateTime.Parse throws on text it cannot read, and a null argument throws at Trim.
        if (FechaInicio.Trim().Length == 0)
            FechaInicio = "null";
        else
            FechaInicio = "'"+String.Format("{0:yyyyMMdd}", DateTime.Parse(FechaInicio)) + "'";
        
        if (FechaTermino.Trim().Length == 0)
            FechaTermino = "null";
        else
            FechaTermino = "'" + String.Format("{0:yyyyMMdd}", DateTime.Parse(FechaTermino)) + "'";
        
        oData.DataBase = BaseDeDatos;
        // Only the two dates can be unquoted null. Referencia is always quoted, so an empty
        // reference is sent as '' rather than null.
        oData.Sentencia = "exec sp_MELVIFEN_Orden_SolPersonalExternoConsulta " + ID_Cedis.ToString() + "," +
                                                         id_Proceso.ToString() + ",'" +
                                                         EscapaSql(Referencia) + "'," +
                                                         FechaInicio + "," +
                                                         FechaTermino + "," +
                                                         id_Estatus.ToString();
        oData.GetData(ref dsPerExt);
        

        return dsPerExt;
    }

    /// <summary>
    /// Eliminar una persona de la solicitud por el numero de incidencia
    /// </summary>
    /// <returns></returns>
    public bool RemueveTicket()
    {
        bool ret = false;
        oData.DataBase = BaseDeDatos;
        // Deletes detail rows that match both the request id and ID_Incidencia, not
        // ID_IncidenciaDetalle. The caller therefore puts the ticket to remove in ID_Incidencia.
        oData.Sentencia = "Delete MELVIFEN_Orden_SolPersonalExternodet where ID_SolPersonalExterno= " + ID_SolPersonalExterno + " and id_incidencia='" + EscapaSql(ID_Incidencia) + "'";
        try
        {
            // Returns true only when SQLExecute returns more than 0. A result of 0 returns false
            // without touching ErrorSolPerExt, while an exception stores its message there.
            ret = oData.SQLExecute() > 0;
        }
        catch (Exception ex)
        {            
            ErrorSolPerExt = ex.Message;
            ret = false;
        }
        return ret;
    }



    /// <summary>
    /// Consultar orden solicitud personal requisito
    /// </summary>
    /// <returns></returns>
    public DataSet ConsultaDet()
    {
        oData.DataBase = BaseDeDatos;
        // Lists the detail rows of the current ID_SolPersonalExterno through a procedure.
        oData.Sentencia = "exec sp_MELVIFEN_Orden_SolPersonalExternoConsultaDet " + ID_SolPersonalExterno.ToString();
        oData.GetData(ref dsPerExt);

        return dsPerExt;
    }

    /// <summary>
    /// Validar que la cantidad solicitada sea valida, comparandola con la cantidad disponible que es la cantidad autorizada menos las solicitudes existentes registradas
    /// </summary>
    /// <param name="ID_EntidadNegocio"></param>
    /// <param name="Cantidad"></param>
    /// <returns></returns>
    public DataSet Validasolicitud(int ID_EntidadNegocio,int Cantidad)
    {
        oData.DataBase = BaseDeDatos;
        // Sends the business entity, the process and the requested amount. The comparison happens
        // inside the procedure, and its result set is returned for the caller to read.
        oData.Sentencia = "exec sp_MELVIFEN_OrdenSolPersonalExternoValida " + ID_EntidadNegocio.ToString() + "," +
                                                                        id_Proceso.ToString() + "," +
                                                                        Cantidad.ToString();

        oData.GetData(ref dsPerExt);

        return dsPerExt;
    }

    /// <summary>
    /// Enviar notificacion de la solicitud de personal externo a los correos correspondientes a los perfiles de Cedis/userID
    /// </summary>
    /// <param name="Tickets"></param>
    /// <param name="Observaciones"></param>
    /// <param name="NodePersonas"></param>
    /// <returns></returns>
    public bool EnvioNotificacion(string Tickets, string Observaciones, string NodePersonas, bool NotificarVigilancia, string Proceso, string Entidad, string Cedis,string Correos)
    {
        // ret is never reassigned, so the method returns true whether or not mail goes out. No
        // parameter row, no SMTP row, or a failed send simply means no mail.
        bool ret = true;


        string Servidor, Usuarios;

        string mensaje = "";
        // Usuarios holds the mail subject, built around the entity name.
        Usuarios = "ADS MELVIFEN. " + Entidad + " Confirmación de Ingreso Personal Sub Contratado";

        oData.DataBase = BaseDeDatos;
        DataSet ds = new DataSet();
        // The flag picks which parameter supplies the extra recipient. Rows whose value is null or
        // blank are filtered out, so an empty parameter means no message is built at all.
        if (!NotificarVigilancia)
            oData.Sentencia = "select pag_valor from melvifen_gestionparametro where pag_parametro='ID_Correo_NotificacionMDP' and len(rtrim(isnull(pag_valor,'')))>0 ";
        else
            oData.Sentencia = "select pag_valor from melvifen_gestionparametro where pag_parametro='ID_Correo_NotificacionMDPVigilancia' and len(rtrim(isnull(pag_valor,'')))>0 ";
         oData.GetData(ref ds);

        if (ds.Tables[0].Rows.Count > 0)
        {
            // Appends the parameter value after a comma: a caller list of two addresses plus this
            // value gives three comma-separated addresses. An empty Correos leaves the list
            // starting with a comma.
            Correos = Correos + "," + ds.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
            mensaje = "<table>";
            // Caller text is HTML-encoded before it goes into the table, so characters like < and
            // & show literally. The entry date comes from the Fecha property, formatted dd/MM/yyyy
            // HH:mm, not from a parameter.
            mensaje = mensaje + "<tr><td valign='top'><strong>Ticket</strong><td><td>" + WebUtility.HtmlEncode(Tickets) + "</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>Almacen</strong><td><td>" + WebUtility.HtmlEncode(Cedis) + "</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>servicio</strong><td><td>Preparacion de Mercancia</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>Proceso</strong><td><td>" + WebUtility.HtmlEncode(Proceso) + "</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>Fecha ingreso</strong><td><td>" + String.Format("{0:dd/MM/yyyy HH:mm}", Fecha) + "</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>Numero de Personas</strong><td><td>" + WebUtility.HtmlEncode(NodePersonas) + "</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>Cliente</strong><td><td>Cliente Ejemplo, S.A.</td></tr>";
            mensaje = mensaje + "<tr><td valign='top'><strong>Contacto</strong><td><td>Contacto Ejemplo</td></tr>";
            // When NotificarVigilancia is true, the address row is left out.
            if (!NotificarVigilancia)
            {
                mensaje = mensaje + "<tr><td  valign='top'><strong>Direccion</strong><td><td>Calle Ejemplo 123, Colonia Ejemplo, Ciudad Ejemplo CP 00000</td></tr>";
            }
            mensaje = mensaje + "<tr><td valign='top'><strong>Observaciones</strong><td><td>" + WebUtility.HtmlEncode(Observaciones) + "</td></tr>";
            mensaje = mensaje + "</table>";


            // The SMTP settings come from a procedure run on the same database. Its first row
            // supplies the sender, server, credentials and port.
            oData.Sentencia = "exec sp_MELVIFEN_ParametrosCorreo";
            oData.GetData(ref dsPerExt);

            if (dsPerExt.Tables[0].Rows.Count > 0)
            {
                try
                {
                    Servidor = dsPerExt.Tables[0].Rows[0]["Servidor"].ToString().Trim();
                    // Uses the constructor order from, to, subject, body: Correos is the
                    // comma-separated recipient list and Usuarios the subject.
                    System.Net.Mail.MailMessage mm = new System.Net.Mail.MailMessage(dsPerExt.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), Correos, Usuarios, mensaje);

                    mm.IsBodyHtml = true;
                    System.Net.Mail.MailAddress ma = new System.Net.Mail.MailAddress(dsPerExt.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), "ADS");
                    mm.From = ma;

                    System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient(dsPerExt.Tables[0].Rows[0]["Servidor"].ToString().Trim());
                    smtp.Credentials = new System.Net.NetworkCredential(dsPerExt.Tables[0].Rows[0]["Usuario"].ToString().Trim(), dsPerExt.Tables[0].Rows[0]["Password"].ToString().Trim());
                    // PuertoSMTP must parse as an integer. A failure here, like any send error, is
                    // caught below, and the method still returns true.
                    smtp.Port = int.Parse(dsPerExt.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                    mm.From = ma;
                    smtp.Send(mm);
                    mm = null;
                }
                catch (Exception)
                {
                }
            }
        }
        return ret;

    }


    /// <summary>
    /// Obtener cedis a partir de la persona
    /// </summary>
    /// <returns></returns>
    public int ObtieneCedis()
    {
        int ret = -1;
        oData.DataBase = BaseDeDatos;
        // Returns -1 when the procedure yields no table or no rows. Otherwise it returns the
        // id_Cedis from the first row for ID_personaUsuario.
        oData.Sentencia = "exec sp_MELVIFEN_ConsultaCedisxPersona  " + ID_personaUsuario.ToString();
        oData.GetData(ref dsPerExt);
        if (dsPerExt.Tables.Count > 0)
        {
            if (dsPerExt.Tables[0].Rows.Count > 0)
            {
                ret = int.Parse(dsPerExt.Tables[0].Rows[0]["id_Cedis"].ToString());
            }
        }

        return ret;
    }


    /// <summary>
    /// Validar si la persona tiene el acceso para autorizar
    /// </summary>
    /// <param name="Tipo"></param>
    /// <param name="Id_Roll"></param>
    /// <returns></returns>
    public bool PermisoAutorizar(Opcion Tipo , int Id_Roll)
    {
        int FuncionID=0;
        bool ret = false;


        // Any Opcion value outside the four cases leaves FuncionID at 0.
        switch (Tipo)
        {
            case Opcion.AutorizarJefatura:
                FuncionID = 7;
                break;

            case Opcion.CancelarJefatura:
                FuncionID = 8;
                break;
            
            case Opcion.AutorizarDireccion:
                FuncionID = 9;
                break;

            case Opcion.CancelarDireccion:
                FuncionID = 10;
                break;
        }



        oData.DataBase = BaseDeDatos;
        // Runs a single batch that captures the procedure's return value in a variable and selects
        // it as a one-row result. This way the permission arrives as data that GetData can read.
        // The values 1 and null are fixed first and third arguments.
        oData.Sentencia = "declare @idPermiso int=0;exec @idPermiso=sp_MELVIFEN_permisoFuncion 1," + FuncionID.ToString() + ",null," + Id_Roll.ToString() + ";select @idPermiso as permiso";
        oData.GetData(ref dsPerExt);
        if (dsPerExt.Tables[0].Rows != null)
        {
            // A return value above 0 grants permission, while 0 or a negative code gives false.
            ret = int.Parse(dsPerExt.Tables[0].Rows[0][0].ToString()) > 0;            
        }

        return ret;
    }
}
