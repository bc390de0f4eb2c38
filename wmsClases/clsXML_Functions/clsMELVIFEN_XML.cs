/*
 * Validates an incoming XML file against an XSD, files it into dated folders, and builds the
 * Wst_03 reply. Xti_Nombre must be set before any path is built, as Xti_Nombre_Get does by reading
 * the root element. XML_EscribeEnDisco writes the content under a Pendiente folder and sets
 * XML_Ruta. XML_ValidaEstructura then checks both paths, loads the schema and validates, reads
 * ID_PersonaEntidad to choose BaseDeDatos, moves the file into a folder per database and
 * transaction, and reads the UUID. Each step reports through generaResultado, and GeneraWst03
 * turns the last error code and message into the reply that MELVIFEN_Wst_03_Resp_ToString
 * serializes; the members share XML_Ruta, XML_ArchivoNombre, strXML and XML_XmlDocument, so this
 * order matters.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.IO;

namespace clsXML_Functions {

    /// <summary>
    /// Esta clase contiene las propiedades y métodos generales para el manejo de XML
    /// </summary>
    public class clsMELVIFEN_XML : clsMELVIFEN_ClaseBase {

        /// <summary>
        /// Pipe-delimited list of accepted root element names. The lookup wraps a candidate in
        /// pipes so only whole entries match: MELVIFEN_Wst_0 is rejected because |MELVIFEN_Wst_0|
        /// does not occur. MELVIFEN_Wst_03, the reply type, is not in the list.
        /// </summary>
        const string strWMS_Transaccion_Conocida = "|MELVIFEN_Wst_00|MELVIFEN_Wst_01|MELVIFEN_Wst_02|MELVIFEN_Wst_42|";

        /// <summary>
        /// Parsed document used by tagValue_get and the root check. XML_Load replaces it on every
        /// call.
        /// </summary>
        private XmlDocument _XML_XmlDocument;
        public System.Xml.XmlDocument XML_XmlDocument {
            get {
                return _XML_XmlDocument;
            }

            set {
                _XML_XmlDocument = value;
            }
        }

        private string _UUID;
        public string UUID {
            get {
                return _UUID;
            }

            set {
                _UUID = value;
            }
        }

        /// <summary>
        /// Current path of the XML file. XML_EscribeEnDisco and XML_MoverACarpetas overwrite it
        /// with the new location, so later reads follow the file.
        /// </summary>
        private string _XML_Ruta;
        public string XML_Ruta {
            get {
                return _XML_Ruta;
            }

            set {
                _XML_Ruta = value;
            }
        }

        private string _XML_Directorio;
        public string XML_Directorio {
            get {
                return _XML_Directorio;
            }

            set {
                _XML_Directorio = value;
            }
        }

        private string _XSD_Ruta;
        public string XSD_Ruta {
            get {
                return _XSD_Ruta;
            }

            set {
                _XSD_Ruta = value;
            }
        }

        /// <summary>
        /// Schema-validating reader settings built by XSD_Load. XSD_Valida_XML reads them, so
        /// XSD_Load has to run first.
        /// </summary>
        private System.Xml.XmlReaderSettings _XSD_XmlReaderSettings;
        private System.Xml.XmlReaderSettings XSD_XmlReaderSettings {
            get {
                return _XSD_XmlReaderSettings;
            }

            set {
                _XSD_XmlReaderSettings = value;
            }
        }

        /// <summary>
        /// Validation flag shared with ValidationEventHandlerMethod, which clears it when the
        /// schema check reports an error.
        /// </summary>
        private bool _XSD_Valida_XML_Resultado;
        public bool XSD_Valida_XML_Resultado {
            get {
                return _XSD_Valida_XML_Resultado;
            }

            set {
                _XSD_Valida_XML_Resultado = value;
            }
        }

        private string _XSD_Valida_XML_Resultado_Mensaje;
        public string XSD_Valida_XML_Resultado_Mensaje {
            get {
                return _XSD_Valida_XML_Resultado_Mensaje;
            }

            set {
                _XSD_Valida_XML_Resultado_Mensaje = value;
            }
        }

        private int _ID_XML_Tipo = 0;
        public int ID_XML_Tipo {
            get {
                return _ID_XML_Tipo;
            }

            set {
                _ID_XML_Tipo = value;
            }
        }

        private int _ID_PersonaUsuario = 0;
        public int ID_PersonaUsuario {
            get {
                return _ID_PersonaUsuario;
            }

            set {
                _ID_PersonaUsuario = value;
            }
        }

        private string _Xti_Nombre;
        public string Xti_Nombre {
            get {
                return _Xti_Nombre;
            }

            set {
                _Xti_Nombre = value;
            }
        }
        /// <summary>
        /// Indented text of the validated XML, filled by XSD_Valida_XML. XML_Load falls back to it
        /// when XML_Ruta is blank.
        /// </summary>
        private string _strXML;
        public string strXML {
            get {
                return _strXML;
            }

            set {
                _strXML = value;
            }
        }

        /// <summary>
        /// File name only, without folder. It is captured during validation and appended to the
        /// destination folder when writing or moving.
        /// </summary>
        private string _XML_ArchivoNombre;
        public string XML_ArchivoNombre {
            get {
                return _XML_ArchivoNombre;
            }

            set {
                _XML_ArchivoNombre = value;
            }
        }

        /// <summary>
        /// Reply built by GeneraWst03, stamped by setRespuestaFecha and serialized by
        /// MELVIFEN_Wst_03_Resp_ToString.
        /// </summary>
        private MELVIFEN_Wst_03 _MELVIFEN_Wst_03_Resp;
        public MELVIFEN_Wst_03 MELVIFEN_Wst_03_Resp {
            get {
                return _MELVIFEN_Wst_03_Resp;
            }

            set {
                _MELVIFEN_Wst_03_Resp = value;
            }
        }

        /// <summary>
        /// Constructor de Clase
        /// </summary>
        public clsMELVIFEN_XML() : this("") {
            RecepcionFecha = ServerGetDate();
        }

        /// <summary>
        /// Constructor de Clase que permite especificar la BaseDeDatos
        /// </summary>
        /// <param name="_BaseDeDatos">Nombre de la Base de Datos a utilizar.</param>
        public clsMELVIFEN_XML(string _BaseDeDatos) : base(_BaseDeDatos) {
            // Records the reception time from the server clock. It is later copied into the Wst_03
            // header.
            RecepcionFecha = ServerGetDate();

        }

        private DateTime _RecepcionFecha;
        public DateTime RecepcionFecha {
            get {
                return _RecepcionFecha;
            }

            set {
                _RecepcionFecha = value;
            }
        }

        /// <summary>
        /// Valida que el XML recibido sea válido respecto al XSD del tipo de XML recibido.
        /// </summary>
        /// <returns></returns>
        public bool XML_ValidaEstructura() {
            //Valida que se haya indicado un XSD y un XML, además de que las rutas de ambos existan o sean válidas.
            if (!XSD_ValidacionGeneral() || !XML_ValidacionGeneral()) {
                return false;
            }

            //Carga previamente el XSD
            if (!XSD_Load()) {
                return false;
            }

            //Valida que el XML contra el XSD previamente cargado.
            if (!XSD_Valida_XML()) {
                return false;
            }

            // Reads from the document that was just validated; the entity ID found here selects
            // the database in the next step.
            if (!ID_PersonaEntidad_get()) {
                return false;
            }

            // Must precede the move, because the destination folder name includes BaseDeDatos.
            if (!BaseDeDatos_set()) {
                return false;
            }

            // Runs after validation, which set XML_ArchivoNombre and closed its reader on the
            // file.
            if (!XML_MoverACarpetas()) {
                return false;
            }

            // Reads the UUID from the moved file, since XML_Ruta now points there.
            if (!UUID_get()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips accents, HTML-encodes, then escapes again through XText. For example, "Estación
        /// &amp; Vía" becomes "Estacion &amp; Via", then "Estacion &amp;amp; Via", then "Estacion
        /// &amp;amp;amp; Via".
        /// </summary>
        public string XmlEscape(string unescaped) {
            unescaped = quitaAcentos(unescaped);
            unescaped = System.Web.HttpUtility.HtmlEncode(unescaped);
            return new XText(unescaped).ToString();
        }
        /// <summary>
        /// Replaces only the ten acute-accented vowels and turns the apostrophe into a space. Other
        /// characters such as ñ or ü pass through unchanged.
        /// </summary>
        private string quitaAcentos(string unescaped) {
            unescaped = unescaped.Replace("á", "a");
            unescaped = unescaped.Replace("é", "e");
            unescaped = unescaped.Replace("í", "i");
            unescaped = unescaped.Replace("ó", "o");
            unescaped = unescaped.Replace("ú", "u");
            unescaped = unescaped.Replace("Á", "A");
            unescaped = unescaped.Replace("É", "E");
            unescaped = unescaped.Replace("Í", "I");
            unescaped = unescaped.Replace("Ó", "O");
            unescaped = unescaped.Replace("Ú", "U");
            unescaped = unescaped.Replace("'", " ");
            return unescaped;
        }

        /// <summary>
        /// Moves the file to
        /// C:\TMP\XML_Entrante\&lt;BaseDeDatos&gt;\&lt;Xti_Nombre&gt;\&lt;year&gt;\&lt;month&gt;\&lt;day&gt;\
        /// based on the server date, then points XML_Ruta at the new location.
        /// </summary>
        private bool XML_MoverACarpetas() {
            string strRutaFinal = "C:\\TMP\\XML_Entrante\\" + BaseDeDatos + @"\" + Xti_Nombre + @"\yyyy\MM\dd\";
            DateTime date = ServerGetDate();
            // The placeholders are replaced in the order yyyy, MM, dd with zero-padded values, so
            // month 3 becomes 03.
            strRutaFinal = strRutaFinal.Replace("yyyy", date.ToString("yyyy")).Replace("MM", date.ToString("MM")).Replace("dd", date.ToString("dd"));

            try {
                //Crea directorio y archivo de ruta final destino.
                if (!Directory.Exists(Path.GetDirectoryName(strRutaFinal))) {
                    Directory.CreateDirectory(Path.GetDirectoryName(strRutaFinal));
                }

                strRutaFinal += XML_ArchivoNombre;
                
                // File.Move throws if the source is missing or the folder already holds a file of
                // that name. The catch reports either case as a failure with the exception text.
                File.Move(XML_Ruta, strRutaFinal);
                XML_Ruta = strRutaFinal;

                return generaResultado(0, "El XML recibido fue movido a su carpeta final.");
            } catch (Exception exc) {
                return generaResultado(1, "No fue posible mover el XML recibido a su carpeta final. " + exc.Message);
            }
        }

        /// <summary>
        /// Looks up the database name tied to ID_PersonaEntidad and replaces BaseDeDatos with it. A
        /// blank name counts as failure.
        /// </summary>
        private bool BaseDeDatos_set() {
            try {
                clsMELVIFEN_Cat_PersonaEntidad model = new clsMELVIFEN_Cat_PersonaEntidad();
                model.ID_PersonaEntidad = ID_PersonaEntidad;
                BaseDeDatos = model.obtenerBaseDeDatos().Trim();
                if (BaseDeDatos != null && BaseDeDatos.Trim().Length > 0) {
                    return generaResultado(0, "Se obtuvo la base de datos = " + BaseDeDatos.Trim() + " relacionada al ID_PersonaEntidad = " + ID_PersonaEntidad.ToString() + ".");
                }
                return generaResultado(1, "No se pudo obtener la base de datos.");
            } catch (Exception ex) {
                return generaResultado(1, "No se pudo obtener la base de datos. " + ex.Message);
            }
        }

        /// <summary>
        /// The existence check runs only when a path has been set, because || stops at the first
        /// failure.
        /// </summary>
        private bool XSD_ValidacionGeneral() {
            if (!XSD_Establecido()
                || !XDS_RutaValida()) {
                return false;
            }

            return true;
        }

        private bool XDS_RutaValida() {
            return Ruta_Valida(XSD_Ruta, "XSD");
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for null, malformed or directory paths,
        /// so those cases reach the "does not exist" message.
        /// </summary>
        private bool Ruta_Valida(string strRuta, string tipoArchivo) {
            try {
                if (!System.IO.File.Exists(strRuta)) {
                    return generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida." + tipoArchivo + "_Ruta : " + strRuta);
                }

                return generaResultado(0, "La ruta del " + tipoArchivo + " es válida. " + tipoArchivo + "_Ruta : " + strRuta);
            } catch (Exception ex) {
                return generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida. " + tipoArchivo + "_Ruta : " + strRuta + ". Exception : " + ex.Message);
            }
        }

        private bool XSD_Establecido() {
            return Str_Establecida(XSD_Ruta, "XSD");
        }

        /// <summary>
        /// Null, empty and whitespace-only strings all count as not set.
        /// </summary>
        private bool Str_Establecida(string str, string tipoArchivo) {
            if (str == null || str.Trim().Length == 0) {
                return generaResultado(1, "No se ha establecido la ruta del " + tipoArchivo + ".");
            }

            return generaResultado(0, "Se ha establecido la ruta del " + tipoArchivo + ".");
        }

        private bool XML_ValidacionGeneral() {
            if (!XML_Establecido()
                || !XML_RutaValida()) {
                return false;
            }

            return true;
        }

        private bool XML_Establecido() {
            return Str_Establecida(XML_Ruta, "XML");
        }

        private bool XML_RutaValida() {
            return Ruta_Valida(XML_Ruta, "XML");
        }

        /// <summary>
        /// Loading through the reader from XSD_Load already validates. Because those settings have
        /// no handler, a schema error throws during Load and is reported by the catch.
        /// </summary>
        private bool XSD_Valida_XML() {
            XmlReader _XmlReader;
            XmlDocument _XmlDocument;

            try {
                _XmlReader = System.Xml.XmlReader.Create(XML_Ruta, XSD_XmlReaderSettings);
                _XmlDocument = new System.Xml.XmlDocument();
                _XmlDocument.Load(_XmlReader);


                ValidationEventHandler _ValidationEventHandler = new ValidationEventHandler(ValidationEventHandlerMethod);

                // Set before Validate because the handler only runs when an event occurs; a
                // document with no issues leaves it true.
                XSD_Valida_XML_Resultado = true;
                _XmlDocument.Validate(_ValidationEventHandler);
                if (!XSD_Valida_XML_Resultado) {
                    return generaResultado(1, "El XML no supero el proceso de validación. " + XSD_Valida_XML_Resultado_Mensaje);
                }

                // Captured here for the later move and write steps.
                XML_ArchivoNombre = Path.GetFileName(XML_Ruta);

                // XML_ToString reopens the file by path, so strXML holds an indented copy of the
                // file contents.
                strXML = XML_ToString();

                // Closing releases the reader's handle on the file, which File.Move in
                // XML_MoverACarpetas needs.
                _XmlReader.Close();
                _XmlReader = null;
                _XmlDocument = null;

                return generaResultado(0, "El XML supero la validación del XSD.");
            } catch (Exception exc) {
                return generaResultado(1, "El XML no supero el proceso de validación. " + exc.Message);
            }
        }

        /// <summary>
        /// Loads from XML_Ruta with no resolver and returns the tab-indented form from PrintXML. An
        /// unparsable file throws here rather than returning empty.
        /// </summary>
        public string XML_ToString() {
            XmlDocument _XmlDocument = new XmlDocument();
            _XmlDocument.XmlResolver = null;
            _XmlDocument.Load(XML_Ruta);
            return PrintXML(_XmlDocument.OuterXml);
        }

        /// <summary>
        /// Re-indents XML using tabs. Malformed input is caught and yields an empty string.
        /// </summary>
        public string PrintXML(string XML) {
            string result = "";
            System.IO.MemoryStream mStream = new System.IO.MemoryStream();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(mStream, System.Text.Encoding.Unicode);
            System.Xml.XmlDocument documento = new System.Xml.XmlDocument();
            documento.XmlResolver = null;
            try {
                // Carga el XML en el objeto XmlDocument
                documento.LoadXml(XML);

                // Asigna atributos al objeto XmlTextWriter
                writer.Formatting = System.Xml.Formatting.Indented;

                // Escribe el XML en un objeto XmlTextWriter
                documento.WriteContentTo(writer);

                // Limpia el objeto XmlTextWriter
                writer.Flush();

                // Vacia en contenido del objeto MemoryStream en el Stream
                mStream.Flush();

                // Posiciona el cursor en la posición inicial del Stream
                mStream.Position = 0;

                // Extrae el contenido de Stream a un objeto StreamReader
                System.IO.StreamReader sReader = new System.IO.StreamReader(mStream);

                // Lee el Stream desde el principio hasta el final
                string FormattedXML = sReader.ReadToEnd();

                // XmlTextWriter indents two spaces per level. A line indented four spaces, "
                // <a>", first becomes "  \t<a>", and the loop turns that into "\t\t<a>"; each pass
                // converts one more space pair that precedes a tab.
                result = FormattedXML.Replace("  <", "\t<");
                while (result.Contains("  \t")) {
                    result = result.Replace("  \t", "\t\t");
                }

            }
            catch (System.Xml.XmlException)
            { // No hace nada
            }
            // Cerramos y liberamos los objetivos usados
            mStream.Close();
            writer.Close();

            return result;
        }

        /// <summary>
        /// Only Error severity clears the flag and stores the message, so a later error replaces
        /// the message of an earlier one.
        /// </summary>
        protected void ValidationEventHandlerMethod(object sender, ValidationEventArgs e) {
            XSD_Valida_XML_Resultado = true;
            switch (e.Severity) {
                case System.Xml.Schema.XmlSeverityType.Error:
                    XSD_Valida_XML_Resultado = false;
                    XSD_Valida_XML_Resultado_Mensaje = e.Message;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// No handler is passed to XmlSchema.Read, so a malformed schema throws and is reported by
        /// the catch. The new settings replace any from an earlier call.
        /// </summary>
        private bool XSD_Load() {
            try {
                XmlTextReader reader = new XmlTextReader(XSD_Ruta);
                var schema=XmlSchema.Read(reader,null);

                XSD_XmlReaderSettings = new System.Xml.XmlReaderSettings();
                XSD_XmlReaderSettings.Schemas.Add(schema);
                XSD_XmlReaderSettings.ValidationType = System.Xml.ValidationType.Schema;

                return generaResultado(0, "XSD Cargado con éxito.");
            } catch (Exception exc) {
                return generaResultado(1, "El XSD no pudo ser cargado. " + exc.Message);
            }
        }

        /// <summary>
        /// Takes the first non-blank ID_PersonaEntidad element. Text that is not an integer parses
        /// to 0, so "abc" and "-5" both fail the positive check; when the tag is absent the ID is
        /// reset to 0.
        /// </summary>
        private bool ID_PersonaEntidad_get() {
            string cod;
            if (tagValue_get("ID_PersonaEntidad", out cod)) {
                int.TryParse(cod, out int _ID_PersonaEntidad);
                ID_PersonaEntidad = _ID_PersonaEntidad;
                if (ID_PersonaEntidad > 0) {
                    return true;
                } else {
                    return generaResultado(1, "El valor obtenido de ID_PersonaEntidad es menor o igual que cero.");
                }
            }
            ID_PersonaEntidad = 0;
            return false;
        }

        /// <summary>
        /// Refreshes UUID from the document before it is added as a parameter, then runs the
        /// validation procedure and calls asignaValores only on success.
        /// </summary>
        public bool ID_PersonaUsuario_get() {
            UUID_get();
            Sentencia = "EXEC sp_MELVIFEN_validaUUID ";
            ParamAdd("@UUID");

            if (ExecConResultadoStd()) {
                asignaValores();
                return true;
            }
            return generaResultado(1, MensajeDeResultado);
        }


        /// <summary>
        /// Wst_00 transactions carry no UUID, so they succeed with an empty value, while all others
        /// need a non-blank UUID element. Xti_Nombre must be set, because Contains is called on it.
        /// </summary>
        public bool UUID_get() {
            string UUID_Str = "";
            if(Xti_Nombre.Contains("Wst_00")) {
                UUID = "";
                return true;
            }
            if (tagValue_get("UUID", out UUID_Str)) {
                UUID = UUID_Str;
                return true;
            }
            UUID = "";
            return false;
        }
        /// <summary>
        /// Prefers the file at XML_Ruta, then the text in strXML. If neither is set, the last
        /// branch's Load throws and the catch reports it; the null resolver stops external
        /// resources from being fetched.
        /// </summary>
        private bool XML_Load() {
            try {
                XML_XmlDocument = new System.Xml.XmlDocument();
                XML_XmlDocument.XmlResolver = null;
                //Verifica los datos de página
                if ((XML_Ruta != null) && XML_Ruta.Trim().Length > 0) {
                    //Load data from XML
                    XML_XmlDocument.Load(XML_Ruta);
                } else if ((strXML != null) && strXML.Trim().Length > 0) {
                    XML_XmlDocument.LoadXml(strXML);
                } else {
                    XML_XmlDocument.Load(XML_Ruta);
                }
                return generaResultado(0, "Archivo XML cargado con éxito.");
            }
            catch (Exception exc) {
                return generaResultado(1, "No fue posible cargar el archivo XML. " + exc.Message);
            }
        }

        /// <summary>
        /// Reloads the document on each call and scans every element with that name in document
        /// order, returning the first whose trimmed text is non-blank. For example, &lt;UUID/&gt;
        /// followed by &lt;UUID&gt; X &lt;/UUID&gt; yields X.
        /// </summary>
        public bool tagValue_get(string tagName, out string tagValue) {
            tagValue = "";
            if (tagName == null || tagName.Trim().Length == 0) {
                return generaResultado(1, "No se ha indicado el nombre del tag para extraer el valor correspondiente.");
            }

            try {
                //Verifica la carga del XML
                if (!XML_Load()) {
                    return false;
                }

                XmlNodeList nl = XML_XmlDocument.GetElementsByTagName(tagName);
                foreach (System.Xml.XmlNode node in nl) {
                    if (node.InnerText.Trim().Length > 0) {
                        tagValue = node.InnerText.Trim();
                        return generaResultado(0, tagName + " extraído : " + tagValue);
                    }
                }

                return generaResultado(1, tagName + " no extraído.");
            }
            catch (Exception exc) {
                return generaResultado(1, tagName + " no extraído. " + exc.Message);
            }
        }

        /// <summary>
        /// Escribe en disco el XML recibido para su proceso asíncrono.
        /// </summary>
        /// <param name="strXml_0">Contenido del XML</param>
        /// <returns></returns>
        public bool XML_EscribeEnDisco(string strXml_0) {

            string strRutaFinal = @"C:\TMP\XML_Entrante\Pendiente\" + Xti_Nombre.Trim() + @"\yyyy\MM\dd\";
            DateTime date = ServerGetDate();
            strRutaFinal = strRutaFinal.Replace("yyyy", date.ToString("yyyy")).Replace("MM", date.ToString("MM")).Replace("dd", date.ToString("dd"));

            try {
                //Crea directorio y archivo de ruta final destino.
                if (!Directory.Exists(Path.GetDirectoryName(strRutaFinal))) {
                    Directory.CreateDirectory(Path.GetDirectoryName(strRutaFinal));
                }

                strRutaFinal = strRutaFinal + XML_ArchivoNombre;
                
                // WriteAllText replaces an existing file of the same name.
                File.WriteAllText(strRutaFinal, strXml_0);
                XML_Ruta = strRutaFinal;

                return generaResultado(0, "XML recibido fue grabado a disco. XML_Ruta = " + XML_Ruta);
            } catch (Exception exc) {
                return generaResultado(1, "No fue posible escribir el XML recibido a disco. " + exc.Message);
            }
        }

        /// <summary>
        /// Loads the XML from XML_Ruta or strXML and accepts it only if its root is a known
        /// transaction, storing that name in Xti_Nombre.
        /// </summary>
        public bool Xti_Nombre_Get() {
            if (!XML_Load()
                || !XML_Transaccion_WMS_Conocida()) {
                return false;
            }
            return true;
        }

        private bool XML_Transaccion_WMS_Conocida() {
            string _Xti_Nombre = "";
            // When a declaration is present it is the first child, so the root is its next
            // sibling. Any other leading node, such as a comment, gives a name like #comment that
            // never matches.
            if (XML_XmlDocument.FirstChild.Name == "xml") {
                _Xti_Nombre = XML_XmlDocument.FirstChild.NextSibling.Name;
            }
            else {
                _Xti_Nombre = XML_XmlDocument.FirstChild.Name;
            }

            if (strWMS_Transaccion_Conocida.Contains("|" + _Xti_Nombre + "|")) {
                Xti_Nombre = _Xti_Nombre;
                return generaResultado(0, "Elemento raíz " + Xti_Nombre + " reconocido como transacción de WMS.");
            }
            return generaResultado(1, "No se reconoce el elemento raíz " + _Xti_Nombre + " como elemento raíz de una transacción de WMS.");
           
        }

        /// <summary>
        /// Builds a reply with a single detail from the last error code, Xti_Nombre,
        /// RecepcionFecha, UUID and the escaped last message, then stamps the reply time.
        /// </summary>
        public bool GeneraWst03() {
            try {
                MELVIFEN_Wst_03 wst_03 = new MELVIFEN_Wst_03();
                wst_03.MELVIFEN_Wst_03_Header = new MELVIFEN_Wst_03MELVIFEN_Wst_03_Header();
                wst_03.MELVIFEN_Wst_03_Header.MELVIFEN_Wst_Transaction = Xti_Nombre;
                if (lastErrorCode == 0) {
                    wst_03.MELVIFEN_Wst_03_Header.ID_Estatus = 340;//Éxito
                } else {
                    wst_03.MELVIFEN_Wst_03_Header.ID_Estatus = 341;//Falla
                }
                wst_03.MELVIFEN_Wst_03_Header.RecepcionFecha = RecepcionFecha;
                wst_03.MELVIFEN_Wst_03_Header.UUID = UUID;


                wst_03.Wst_03_Detail = new System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail>();
                MELVIFEN_Wst_03Wst_03_Detail wst_03_detail = new MELVIFEN_Wst_03Wst_03_Detail();
                wst_03_detail.Mensaje = XmlEscape(MensajeDeResultado);
                wst_03_detail.Referencia = "";
                wst_03.Wst_03_Detail.Add(wst_03_detail);

                MELVIFEN_Wst_03_Resp = wst_03;
                setRespuestaFecha();
                return true;
            } catch (Exception ex) {
                return generaResultado(1, ex.Message);
            }
        }

        /// <summary>
        /// Requires MELVIFEN_Wst_03_Resp and its header to exist; GeneraWst03 creates both before
        /// calling this.
        /// </summary>
        public void setRespuestaFecha() {
            MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.RespuestaFecha = ServerGetDate();
        }

        /// <summary>
        /// Serializes the reply through a temporary file in c:\tmp named with a 32-hex-digit GUID,
        /// reads it back and deletes it. That folder must already exist.
        /// </summary>
        public string MELVIFEN_Wst_03_Resp_ToString() {
            string strRuta = @"c:\tmp\WST_03_" + Guid.NewGuid().ToString("N") + ".xml";
            System.Xml.Serialization.XmlSerializer writer =
                new System.Xml.Serialization.XmlSerializer(typeof(MELVIFEN_Wst_03));

            System.IO.TextWriter file = new System.IO.StreamWriter(strRuta);
            writer.Serialize(file, MELVIFEN_Wst_03_Resp);
            writer = null;
            file.Close();

            string strArchivo = strRuta;
            strRuta = System.IO.File.ReadAllText(strArchivo);
            System.IO.File.Delete(strArchivo);
            // Removing the detail wrapper tags lifts Mensaje and Referencia up one level. Each
            // removed tag leaves a line of only indentation, which the last replace collapses, for
            // example "\r\n    \r\n" to "\r\n".
            strRuta = strRuta.Replace("<MELVIFEN_Wst_03Wst_03_Detail>","");
            strRuta = strRuta.Replace("</MELVIFEN_Wst_03Wst_03_Detail>", "");
            strRuta = strRuta.Replace("\r\n    \r\n", "\r\n");
            
            return strRuta;
        }

	}
}
