/*
 * Creates a 3B3 shipment-status record in the database, writes it as a pipe-delimited text file
 * and translates that file to XML, all inside one database transaction. Genera3b3 is the entry
 * point. validaDatos first fills in a missing order identifier or status code. inserta3b3 then
 * runs the insert procedure and detects the new header by comparing the highest header ID before
 * and after. The new header row is read back to build four text lines, which are cleaned by
 * ReemplazaCaractersNoPermitidos, translated by CallTraduction and registered through
 * clsMELVIFEN_XML_Saliente; actualizaID_XML_Saliente then links the resulting ID to the header.
 * Every query goes through the inherited Sentencia text and parameter list, so each step replaces
 * the previous statement.
 */
using System;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using ATEB.Traductor;

/// <summary>
/// Statements are built in the inherited Sentencia property and run with GeneraSet or
/// ExecConResultadoStd. The single-argument ParamAdd calls pass only a parameter name that matches
/// a property of this class.
/// </summary>
public class clsMELVIFEN_B2B_3b3_v11_01 : clsMELVIFEN_ClaseBase //Clase para generar el EDI 3B3
{
    #region Variables

    /// <summary>
    /// Progress marker that Genera3b3 overwrites before or after each step. On any exception it is
    /// appended to the message, so it shows which step was reached last.
    /// </summary>
    private String _linea_truncada;
    private String _Archivo;
    private String _CarpetaDestino;
    private String _strError;
    /// <summary>
    /// Holds the assembled SSH line after Genera3b3 builds it, in the form it has before accent
    /// replacement.
    /// </summary>
    private String _Sinserta;
    private string _mensajes;
    private string _MensajeError;
    private string _Inc_Identificador;
    private string _DirectorioSalida;
    private string _RutaSalida;

    /// <summary>
    /// Identifies the 3B3 header row. inserta3b3 relies on asignaValores to refresh it after the
    /// lookup and after the insert procedure; the read-back query and both edit calls then use it.
    /// </summary>
    private int _ID_B2B_3B3_Cab;
    private string _Bsp_Clave;
    private string _Bsp_Descripcion;
    private string _C3B3_SSHShipCode;
    private string _C3B3_SSHShipDescription;
    /// <summary>
    /// The date fields are sent to the edit procedure as they stand; one that was never assigned
    /// keeps DateTime.MinValue.
    /// </summary>
    private DateTime _C3B3_SSHDateTimeEvent;
    private DateTime _C3B3_DocDateTime;
    private DateTime _C3B3_SSHMessageDate;
    private Int32 _ID_Incidencia;
    private Int32 _ID_PersonaUsuario;
    private Int32 _ID_Carrier;
    private Int32 _ID_B2B_ShipmentStatus;
    private Int32 _ID_XML_Saliente;
    #endregion

    #region Propiedades

    public String linea_truncada
    {
        get { return this._linea_truncada; }
        set { this._linea_truncada = value; }
    }

    public String Archivo
    {
        get { return this._Archivo; }
        set { this._Archivo = value; }
    }

    public String CarpetaDestino
    {
        get { return this._CarpetaDestino; }
        set { this._CarpetaDestino = value; }
    }

    public String strError
    {
        get { return _strError; }
        set { _strError = value; }
    }

    public String Sinserta
    {
        get { return _Sinserta; }
        set { _Sinserta = value; }
    }

    public string mensajes
    {
        get { return _mensajes; }
        set { _mensajes = value; }
    }

    public string MensajeError
    {
        get { return _MensajeError; }
        set { _MensajeError = value; }
    }

    public string Inc_Identificador
    {
        get { return _Inc_Identificador; }
        set { _Inc_Identificador = value; }
    }

    /// <summary>
    /// Holds a template with yyyy, MM and dd tokens, which Genera3b3 replaces with the current date
    /// parts.
    /// </summary>
    public string DirectorioSalida
    {
        get { return _DirectorioSalida; }
        set { _DirectorioSalida = value; }
    }

    /// <summary>
    /// Set by Genera3b3 to the XML output path. The same path is handed to the translator and
    /// stored with the outgoing record.
    /// </summary>
    public string RutaSalida
    {
        get { return _RutaSalida; }
        set { _RutaSalida = value; }
    }

    public Int32 ID_B2B_3B3_Cab
    {
        get { return _ID_B2B_3B3_Cab; }
        set { _ID_B2B_3B3_Cab = value; }
    }

    public string Bsp_Clave
    {
        get { return _Bsp_Clave; }
        set { _Bsp_Clave = value; }
    }

    public string Bsp_Descripcion
    {
        get { return _Bsp_Descripcion; }
        set { _Bsp_Descripcion = value; }
    }

    public string C3B3_SSHShipCode
    {
        get { return _C3B3_SSHShipCode; }
        set { _C3B3_SSHShipCode = value; }
    }

    public string C3B3_SSHShipDescription
    {
        get { return _C3B3_SSHShipDescription; }
        set { _C3B3_SSHShipDescription = value; }
    }

    public DateTime C3B3_SSHDateTimeEvent
    {
        get { return _C3B3_SSHDateTimeEvent; }
        set { _C3B3_SSHDateTimeEvent = value; }
    }

    public DateTime C3B3_DocDateTime
    {
        get { return _C3B3_DocDateTime; }
        set { _C3B3_DocDateTime = value; }
    }

    public DateTime C3B3_SSHMessageDate
    {
        get { return _C3B3_SSHMessageDate; }
        set { _C3B3_SSHMessageDate = value; }
    }

    public Int32 ID_Incidencia
    {
        get { return _ID_Incidencia; }
        set { _ID_Incidencia = value; }
    }

    public Int32 ID_PersonaUsuario
    {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }

    public Int32 ID_Carrier
    {
        get { return _ID_Carrier; }
        set { _ID_Carrier = value; }
    }

    public Int32 ID_B2B_ShipmentStatus
    {
        get { return _ID_B2B_ShipmentStatus; }
        set { _ID_B2B_ShipmentStatus = value; }
    }

    public Int32 ID_XML_Saliente
    {
        get { return _ID_XML_Saliente; }
        set { _ID_XML_Saliente = value; }
    }

    #endregion

    #region Métodos

    public bool Genera3b3()
    {
        // Each call resets the template, so a filled-in path from an earlier run is never reused.
        DirectorioSalida = @"C:\TMP\Bitacora\FH_CALRANEX\B2B_3B3_v11_Estatus\yyyy\MM\dd";
        // Runs first so that the ship code and description passed to the edit procedure in
        // inserta3b3, and the identifier used by later queries, are filled in when only their IDs
        // were given.
        validaDatos();
        string T1 = ""; string T2 = ""; string Id = "3b3"; string idincidencia = "";

        ATEB.Traductor.CallTraduction c = new ATEB.Traductor.CallTraduction();
        try
        {
            // Everything up to Commit runs in one transaction. Each path that returns false calls
            // Rollback first, so a half-made 3B3 header is not kept.
            BeginTransaction();

            //SP para generar un 3B3 y asignar el Max_ID_3B3 B_V11 generado
            if (!inserta3b3())
            {
                Rollback();
                return false;
            }

            // Doubling single quotes keeps the identifier inside the SQL string literal, and a
            // null identifier becomes an empty string. The first matching incident ID, if there is
            // one, goes into idincidencia.
            Sentencia = "select top 1 id_incidencia from fh_Gestion..fh_incidencia where inc_identificador='" + (Inc_Identificador ?? "").Replace("'", "''") + "' order by 1 ";
            DataSet ds = new DataSet();
            ds = GeneraSet();
            if (ds.Tables[0].Rows.Count>0)
            {
                idincidencia = ds.Tables[0].Rows[0][0].ToString();
            }

            // Gets the highest 3B11 header ID into T1; isnull makes it 0 when the table is empty.
            Sentencia = "select isnull(MAX(Id_B2B_3B11_Cab),0) from B2B_3B11CAB";

            DataSet ds2 = new DataSet();
            ds2 = GeneraSet();
            if (ds2.Tables[0].Rows.Count > 0)
                T1 = ds2.Tables[0].Rows[0][0].ToString();
            linea_truncada = "Obtuvo el parametro del maximo del 3b11cab";
            Sentencia = "declare @id_3b11_cab numeric(18); set @id_3b11_cab = " + T1 + "; ";
            Sentencia = "";
            // Reads back the header row that inserta3b3 just created, found by ID_B2B_3B3_Cab.
            Sentencia = Sentencia + "select  top 1";
            Sentencia = Sentencia + "Id_B2B_3B3_cab,Id_Incidencia,almacen,C3B3_DocRegId,C3B3_DocPipId,";
            Sentencia = Sentencia + "C3B3_DocFunCode,C3B3_DocDocId,C3B3_DocDocVersion,C3B3_F_RRegId,";
            Sentencia = Sentencia + "C3B3_F_RClassCode,C3B3_F_RPartnerId,C3B3_F_RPartnerName,";
            Sentencia = Sentencia + "C3B3_F_RChainCode,C3B3_F_RPartClassCode,C3B3_F_RContactName,";
            Sentencia = Sentencia + "C3B3_F_REmail,C3B3_F_RTelephone,C3B3_T_RRegId,C3B3_T_RClassCode,";
            Sentencia = Sentencia + "C3B3_T_RPartnerId,C3B3_T_RPartnerName,C3B3_T_RChainCode,";
            Sentencia = Sentencia + "C3B3_T_RPartClassCode,C3B3_T_RContactName,C3B3_T_REmail,";
            Sentencia = Sentencia + "C3B3_T_RTelephone,C3B3_SSHRegId,C3B3_SSHOrderNumber,";
            Sentencia = Sentencia + "C3B3_SSHSignature,C3B3_SSHScacCode,C3B3_SSHShipCode,";
            Sentencia = Sentencia + "C3B3_SSHShipDescription,C3B3_SSHShipReporting,C3B3_SSHShipReference,";
            Sentencia = Sentencia + "C3B3_SSHShipType,C3B3_SSHTpAccount,C3B3_SSHTpLocation,";
            Sentencia = Sentencia + "C3B3_SSHService,C3B3_SSHWeigth,C3B3_SSHUom,C3B3_DocDateTime,C3B3_SSHMessageDate,";
            Sentencia = Sentencia + "C3B3_SSHDateTimeEvent,C3B3_SSHWeigth,C3B3_SSHPhoneContact,C3B3_SSHDateTimeEvent_GMT from B2B_3B3CAB ";
            Sentencia = Sentencia + "where Id_B2B_3B3_cab = " + ID_B2B_3B3_Cab.ToString();
            T2 = Sentencia;
            DataSet ds1 = new DataSet();
            ds1 = GeneraSet();
            linea_truncada = "Genero el query para generar archivo 3b3";
            // When no header row comes back, no file is written and the method reports true.
            if (ds1.Tables[0].Rows.Count == 0)
            {
                linea_truncada = "NO encontro datos para generar el archivo";
                return true;
            }

            linea_truncada = "Encontro datos para generar archivo 3b3";
            // The output folder comes from the parameter row named ID_b2b_out. If that row is
            // missing, CarpetaDestino keeps its previous value.
            Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro where pag_parametro ='ID_b2b_out'";
            DataSet dscarpeta = new DataSet();
            dscarpeta = GeneraSet();
            if (dscarpeta.Tables[0].Rows.Count > 0)
                CarpetaDestino = dscarpeta.Tables[0].Rows[0][0].ToString();

            linea_truncada = "Obtuvo la carpeta destino para generar el archivo";
            // Archivo receives the name the database function returns for the 3b3 type; it stays
            // unchanged when no row comes back.
            Sentencia = "select  fh_calranex.dbo.nombrearchivo ('" + Id + "')";
            DataSet ds3 = new DataSet();
            ds3 = GeneraSet();
            if (ds3.Tables[0].Rows.Count > 0)
                Archivo = ds3.Tables[0].Rows[0][0].ToString();

            // Replaces each token with a zero-padded current date part. For example, day 7 of
            // month 3 turns the dd and MM tokens into 07 and 03. The folder, with any missing
            // parent folders, is then created if it does not exist.
            DirectorioSalida = DirectorioSalida.Replace("dd", System.DateTime.Now.ToString("dd"));
            DirectorioSalida = DirectorioSalida.Replace("MM", System.DateTime.Now.ToString("MM"));
            DirectorioSalida = DirectorioSalida.Replace("yyyy", System.DateTime.Now.ToString("yyyy"));
            if (!Directory.Exists(DirectorioSalida))
            {
                Directory.CreateDirectory(DirectorioSalida);
            }

            // Nombre del archivo
            String NC = System.DateTime.Now.ToString("yyyyMMdd_HHmmssfff");
            // NC holds the current time down to the millisecond. The same value names both the
            // .TXT file written here and the .XML file produced later, which pairs the two.
            String r1 = DirectorioSalida + System.IO.Path.DirectorySeparatorChar + "MELVIFEN_3B3_" + NC + ".TXT";
            linea_truncada = "Armo correctamente el nombre del archivo para la generacion";
            // Convertir DS a archivo
            FileStream F1 = new FileStream(r1, FileMode.OpenOrCreate, FileAccess.Write);
            StreamWriter S1 = new StreamWriter(F1);
            linea_truncada = "Formateara el campo de fecha del documento";
            String fecha1 = ds1.Tables[0].Rows[0]["C3B3_DocDateTime"].ToString();

            // Parse and the ToString before it both use the current culture. The value is reshaped
            // to the form yyyy-MM-ddTHH:mm:ss.001Z, so the milliseconds are always written as 001
            // and the Z suffix is added without any time-zone conversion.
            fecha1 = System.DateTime.Parse(fecha1).ToString("yyyy-MM-dd HH:mm:ss");
            fecha1 = fecha1.Replace(' ', 'T');
            fecha1 = fecha1 + ".001Z";
            linea_truncada = "Logro formatear el campo de fecha del documento";

            // The first line holds the document fields. Each field is followed by a pipe, so the
            // six fields give six pipes and the line ends with one. Accent replacement is applied
            // to the whole line after concatenation.
            S1.WriteLine(ReemplazaCaractersNoPermitidos(ds1.Tables[0].Rows[0]["C3B3_DocRegId"].ToString().Trim() + '|' +
                     ds1.Tables[0].Rows[0]["C3B3_DocPipId"].ToString().Trim()
                       + '|' +
                     ds1.Tables[0].Rows[0]["C3B3_DocFunCode"].ToString().Trim() + '|' +
                     ds1.Tables[0].Rows[0]["C3B3_DocDocId"].ToString().Trim() + '|' +
                   fecha1 + '|' +
                     ds1.Tables[0].Rows[0]["C3B3_DocDocVersion"].ToString().Trim()
                         + '|'));

            linea_truncada = "Estaba escribiendo la linea del DOC en el archivo";
            // The second line carries the C3B3_F_R party fields, led by the C3B3_T_RRegId column.
            S1.WriteLine(ReemplazaCaractersNoPermitidos(ds1.Tables[0].Rows[0]["C3B3_T_RRegId"].ToString().Trim() + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RClassCode"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RPartnerId"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RPartnerName"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RChainCode"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RPartClassCode"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RContactName"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_REmail"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_F_RTelephone"].ToString().Trim()
                              + '|'));

            linea_truncada = "Estaba escribiendo la linea del T_R en el archivo";
            // The third line mirrors the second for the C3B3_T_R fields, led by the C3B3_F_RRegId
            // column.
            S1.WriteLine(ReemplazaCaractersNoPermitidos(ds1.Tables[0].Rows[0]["C3B3_F_RRegId"].ToString().Trim() + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RClassCode"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RPartnerId"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RPartnerName"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RChainCode"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RPartClassCode"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RContactName"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_REmail"].ToString().Trim()
                              + '|' +
                             ds1.Tables[0].Rows[0]["C3B3_T_RTelephone"].ToString().Trim()
                              + '|'));
            linea_truncada = "Estaba escribiendo la linea del F_R en el archivo";

            linea_truncada = "Formateara el campo de fecha del SSHMessageDate";
            String fecha2;
            fecha2 = ds1.Tables[0].Rows[0]["C3B3_SSHMessageDate"].ToString();

            fecha2 = System.DateTime.Parse(fecha2).ToString("yyyy-MM-dd HH:mm:ss");
            fecha2 = fecha2.Replace(' ', 'T');
            fecha2 = fecha2 + ".001Z";
            linea_truncada = "Logro formatear la fecha del SSHMessageDate";

            linea_truncada = "Formateara el campo de fecha del SSHDateTimeEvent";

            String fecha3;
            // The event time comes from the _GMT column rather than C3B3_SSHDateTimeEvent, and is
            // then formatted like the other two dates.
            fecha3 = ds1.Tables[0].Rows[0]["C3B3_SSHDateTimeEvent_GMT"].ToString();

            fecha3 = System.DateTime.Parse(fecha3).ToString("yyyy-MM-dd HH:mm:ss");
            fecha3 = fecha3.Replace(' ', 'T');
            fecha3 = fecha3 + ".001Z";
            linea_truncada = "Logro formatear la fecha del SSHDateTimeEvent";

            linea_truncada = "Hara validaciones del Job Number";
            String JobNumber;
            // JobNumber falls back to the header ID when the ship reference is NULL or empty; for
            // example, a NULL reference on header 57 gives 57. A reference made only of spaces has
            // a non-zero length, so it is kept and trims to an empty string.
            if (ds1.Tables[0].Rows[0]["C3B3_SSHShipReference"] == DBNull.Value)
                JobNumber = ds1.Tables[0].Rows[0]["Id_B2B_3B3_cab"].ToString().Trim();
            else
            {
                if (ds1.Tables[0].Rows[0]["C3B3_SSHShipReference"].ToString().Length == 0)
                    JobNumber = ds1.Tables[0].Rows[0]["Id_B2B_3B3_cab"].ToString().Trim();
                else
                    JobNumber = ds1.Tables[0].Rows[0]["C3B3_SSHShipReference"].ToString().Trim();
            }

            // The ship type is SRN unless the ship code property (not the row column) equals DPD
            // exactly; in that case the row's ship type value is used. The comparison is
            // case-sensitive.
            String C3B3_SSHShipType = "SRN";
            if (C3B3_SSHShipCode == "DPD")
                C3B3_SSHShipType = ds1.Tables[0].Rows[0]["C3B3_SSHShiptype"].ToString().Trim();

            // The fourth line has 17 fields, each followed by a pipe; TpLocation comes before
            // TpAccount here. Sinserta keeps this line before accent replacement.
            Sinserta = ds1.Tables[0].Rows[0]["C3B3_SSHRegId"].ToString().Trim() + '|' +
                                fecha2
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHOrderNumber"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHSignature"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHScacCode"].ToString().Trim()
                                + '|' +
                                fecha3
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHShipCode"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHShipDescription"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHShipReporting"].ToString().Trim()
                                + '|' +
                                JobNumber
                                + '|' +
                                C3B3_SSHShipType.Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHTpLocation"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHTpAccount"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHService"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHWeigth"].ToString().Trim()
                                + '|' +
                                ds1.Tables[0].Rows[0]["C3B3_SSHUom"].ToString().Trim()
                                + '|'
                                + ds1.Tables[0].Rows[0]["C3B3_SSHPhoneContact"].ToString().Trim()
                                + '|';
            S1.WriteLine(ReemplazaCaractersNoPermitidos(Sinserta));
            linea_truncada = "Estaba escribiendo la linea del SSH en el archivo";
            // Closing the writer flushes and closes the underlying file before the translator
            // reads it through r1.
            S1.Close();
            linea_truncada = "Cerro el archivo de generacion";
            DirectorioSalida = DirectorioSalida.Replace("dd", System.DateTime.Now.ToString("dd"));
            DirectorioSalida = DirectorioSalida.Replace("MM", System.DateTime.Now.ToString("MM"));
            DirectorioSalida = DirectorioSalida.Replace("yyyy", System.DateTime.Now.ToString("yyyy"));
            if (!Directory.Exists(DirectorioSalida))
            {
                Directory.CreateDirectory(DirectorioSalida);
            }
            // The XML path reuses NC, so its name matches the text file.
            RutaSalida = DirectorioSalida + System.IO.Path.DirectorySeparatorChar + "MELVIFEN_3B3_" + NC + ".XML";

            c.FileNameResponse = RutaSalida;
            c.MapsPath = @"c:\proyectos\Calranex\Maps\CALRANEX";
            linea_truncada = "Obtuvo los mapas para la traduccion del archivo";
            // If translation fails, strError collects the translator error, the text path, the
            // order and the ship code. The thrown exception sends control to the catch block,
            // which rolls back.
            if (!c.RunTraduction("MiviTec", "CALRANEX", "3B3", r1))
            {
                strError = 
                    "Al traducir: " + c.Error + "\n" + r1 +
                      "     Orden:  " + Inc_Identificador + "    Tipo:  " + C3B3_SSHShipCode;
                throw new System.ArgumentNullException();
            }
            // idincidencia is read again by order number from the 3B3 headers, and set to empty
            // when no table or row comes back.
            Sentencia = "select id_incidencia from b2b_3b3cab where c3b3_sshordernumber='" + (Inc_Identificador ?? "").Replace("'", "''") + "'";
            DataSet dsi = new DataSet();
            dsi = GeneraSet();
            if (dsi.Tables.Count > 0)
            {
                if (dsi.Tables[0].Rows.Count > 0)
                    idincidencia = dsi.Tables[0].Rows[0][0].ToString();
                else
                    idincidencia = "";
            }
            else
                idincidencia = "";

            // Reads the output folder again; here a missing row clears CarpetaDestino instead of
            // keeping the old value.
            Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro where pag_parametro ='ID_b2b_out'";
            DataSet dscarpeta2 = new DataSet();
            dscarpeta2 = GeneraSet();
            if (dscarpeta2.Tables[0].Rows.Count > 0)
                CarpetaDestino = dscarpeta2.Tables[0].Rows[0][0].ToString();
            else
                CarpetaDestino = "";
            DataSet ds559 = new DataSet();
            ds559 = GeneraSet();
            linea_truncada = "Tradujo el archivo de txt a xml";

            // Registers the translated XML file as an outgoing record with type 4 and status 1,
            // handing this object over through getTran before saving. A failed save is reported
            // through generaResultado and rolled back.
            clsMELVIFEN_XML_Saliente xs = new clsMELVIFEN_XML_Saliente();
            xs.BaseDeDatos = BaseDeDatos;
            xs.getTran(this);
            xs.ID_XML_Tipo = 4;
            xs.ID_PersonaUsuario = ID_PersonaUsuario;
            xs.ID_Estatus = 1;
            xs.RutaArchivo = c.FileNameResponse;
            if (!xs.GuardaPorRutaArchivo())
            {
                generaResultado(1, xs.MensajeDeResultado);
                Rollback();
                return false;
            }
            // The new outgoing-XML ID is read from xs after its asignaValores call, so that
            // actualizaID_XML_Saliente links that ID to the header.
            ID_XML_Saliente = 0;
            xs.asignaValores();

            ID_XML_Saliente = xs.ID_XML_Saliente;

            if (!actualizaID_XML_Saliente())
            {
                generaResultado(1, xs.MensajeDeResultado);
                Rollback();
                return false;
            }

            // Commit is reached only after the insert, the file, the translation, the XML record
            // and the link have all succeeded.
            Commit();
            return true;
        }
        catch (Exception ex)
        {
            // Any exception ends up here, including the one thrown after a failed translation. The
            // message plus the last progress marker goes to mensajes and MensajeError, and the
            // transaction is rolled back.
            mensajes = ex.Message + "\n" + linea_truncada;
            MensajeError = mensajes;
            Rollback();
            return false;
        }
    }

    /// <summary>
    /// Actualiza B2B_3B3CAB.ID_XML_Saliente
    /// </summary>
    private bool actualizaID_XML_Saliente()
    {
        // Uses the same edit procedure as inserta3b3, adding @ID_XML_Saliente so the header points
        // at the saved XML record. The other fields are sent again with their current values.
        Sentencia = "EXEC sp_B2B_3B3CAB_Edit ";
        ParamAdd("@ID_B2B_3B3_Cab");
        ParamAdd("@C3B3_SSHShipCode");
        ParamAdd("@ID_XML_Saliente");
        ParamAdd("@C3B3_SSHShipDescription");
        ParamAdd("@C3B3_SSHDateTimeEvent");
        ParamAdd("@C3B3_DocDateTime");
        ParamAdd("@C3B3_SSHMessageDate");

        return ExecConResultadoStd();
    }

    /// <summary>
    /// Each lookup runs only when its ID is positive and the matching text is null or blank. For
    /// example, ID_Incidencia 0 skips the incident lookup even when Inc_Identificador is empty.
    /// </summary>
    private void validaDatos()
    {
        if (ID_Incidencia > 0 && (Inc_Identificador == null || Inc_Identificador.Trim().Length == 0))
        { buscaInc_Identificador(); }

        if (ID_B2B_ShipmentStatus > 0 && (C3B3_SSHShipCode == null || C3B3_SSHShipCode.Trim().Length == 0))
        { buscaB2B_ShipmentStatus(); }
    }

    private void buscaB2B_ShipmentStatus()
    {
        // Relies on asignaValores to load Bsp_Clave and Bsp_Descripcion from the result. The
        // description is cut at the first slash, so 'Delivered/Entregado' becomes 'Delivered'; a
        // description without a slash is used whole.
        Sentencia = "EXEC sp_B2B_ShipmentStatus_Consulta ";
        ParamAdd("@ID_B2B_ShipmentStatus");
        GeneraSet();
        asignaValores();
        C3B3_SSHShipCode = Bsp_Clave;
        if (Bsp_Descripcion.Contains("/"))
        { C3B3_SSHShipDescription = Bsp_Descripcion.Substring(0, Bsp_Descripcion.IndexOf("/")); }
        else
        { C3B3_SSHShipDescription = Bsp_Descripcion; }
    }

    private void buscaInc_Identificador()
    {
        // Relies on asignaValores to fill Inc_Identificador and related properties from the
        // incident returned for ID_Incidencia.
        Sentencia = "EXEC sp_MELVIFEN_Incidencia_Info ";
        ParamAdd("@ID_Incidencia");
        GeneraSet();
        asignaValores();
    }

    private bool inserta3b3()
    {
        // The highest header ID before the insert is the baseline: if the procedure leaves
        // ID_B2B_3B3_Cab unchanged, no new header was made. For example, a baseline of 120 and a
        // loaded ID of 121 lets the method continue, while 120 again makes it fail.
        if (!obtiene_max_ID_B2B_3B3_Cab())
        {
            generaResultado(1, "No se pudo obtener el ID del último 3B3 previo a la generación.");
            return false;
        }
        int ult3b3 = ID_B2B_3B3_Cab;

        // Entity 173 is passed as a literal value; the other parameters carry names matching
        // properties set by the caller or by validaDatos.
        Sentencia = "EXEC Sp_B2B3B3_V11_01 ";
        ParamAdd("@Id_Entidad", 173);
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_Carrier");
        ParamAdd("@ID_B2B_ShipmentStatus");
        ParamAdd("@ID_PersonaUsuario");
        if (!ExecConResultadoStd())
            return false;

        asignaValores();
        if (ult3b3 == ID_B2B_3B3_Cab)
        {
            generaResultado(1, "No se generó la transacción 3B3.");
            return false;
        }

        // Once a new header is confirmed, the edit procedure stores the ship code, description and
        // dates on it. Its success becomes the method's result.
        Sentencia = "EXEC sp_B2B_3B3CAB_Edit ";
        ParamAdd("@ID_B2B_3B3_Cab");
        ParamAdd("@C3B3_SSHShipCode");
        ParamAdd("@C3B3_SSHShipDescription");
        ParamAdd("@C3B3_SSHDateTimeEvent");
        ParamAdd("@C3B3_DocDateTime");
        ParamAdd("@C3B3_SSHMessageDate");
        return ExecConResultadoStd();
    }

    private bool obtiene_max_ID_B2B_3B3_Cab()
    {
        // Loads the largest existing header ID into ID_B2B_3B3_Cab through asignaValores; an ID of
        // zero or less counts as failure and sets a result message.
        Sentencia = "SELECT TOP 1 BB.ID_B2B_3B3_Cab FROM B2B_3B3CAB BB ORDER BY BB.ID_B2B_3B3_Cab DESC";
        GeneraSet();
        asignaValores();
        if (ID_B2B_3B3_Cab <= 0)
        {
            generaResultado(1, "No se pudo obtener el ID del último 3B3.");
            return false;
        }
        return true;
    }

    private string ReemplazaCaractersNoPermitidos(string Cadena)
    {
        // Maps each listed accented vowel, plus ñ and Ñ, to its plain letter; for example, 'Camión
        // Número' becomes 'Camion Numero'. Any character not listed, such as ô or ç, passes
        // through unchanged.
        string Valor = "";
        Valor = Cadena.Replace("ü", "u");
        Valor = Valor.Replace("é", "e");
        Valor = Valor.Replace("à", "a");
        Valor = Valor.Replace("è", "e");
        Valor = Valor.Replace("É", "E");
        Valor = Valor.Replace("È", "E");
        Valor = Valor.Replace("ò", "o");
        Valor = Valor.Replace("ù", "u");
        Valor = Valor.Replace("Ü", "U");
        Valor = Valor.Replace("á", "a");
        Valor = Valor.Replace("í", "i");
        Valor = Valor.Replace("ó", "o");
        Valor = Valor.Replace("ú", "u");
        Valor = Valor.Replace("ñ", "n");
        Valor = Valor.Replace("Ñ", "N");
        Valor = Valor.Replace("Á", "A");
        Valor = Valor.Replace("À", "A");
        Valor = Valor.Replace("È", "E");
        Valor = Valor.Replace("Í", "I");
        Valor = Valor.Replace("Ì", "I");
        Valor = Valor.Replace("Ó", "O");
        Valor = Valor.Replace("Ò", "O");
        Valor = Valor.Replace("Ú", "U");
        Valor = Valor.Replace("Ù", "U");
        return Valor;
    }
    #endregion
}
