/*
 * Moves an incoming XML transaction through disk and schema checks and builds the Wst_03 reply.
 * The received text is written to a dated pending folder and checked against the XSD. Its
 * ID_PersonaEntidad is then mapped to a database name, and the file is moved to a dated folder
 * under that name, with XML_Ruta following the file at each move. Every tag lookup reloads the
 * document from XML_Ruta, or from strXML when no path is set. Each step reports through
 * generaResultado with code 0 or 1, and GeneraWst03 turns the last error code and message into the
 * reply that MELVIFEN_Wst_03_Resp_ToString serializes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace clsXML_Functions
{
    public class clsMELVIFEN_XML : clsMELVIFEN_ClaseBase
    {
        public XmlDocument XML_XmlDocument { get; set; }
        public String UUID { get; set; }
        public String XML_Ruta { get; set; }
        public String XML_Directorio { get; set; }
        public String XSD_Ruta { get; set; }
        /// <summary>
        /// Built by XSD_Load and used by XSD_Valida_XML to open a validating reader, so XSD_Load
        /// has to run first.
        /// </summary>
        private XmlReaderSettings XSD_XmlReaderSettings { get; set; }
        /// <summary>
        /// Written by ValidationEventHandlerMethod during XmlDocument.Validate and checked right
        /// after it.
        /// </summary>
        public bool XSD_Valida_XML_Resultado { get; set; }
        public string XSD_Valida_XML_Resultado_Mensaje { get; set; }
        public int ID_XML_Tipo { get; set; }
        public int ID_PersonaUsuario { get; set; }
        public string Xti_Nombre { get; set; }
        /// <summary>
        /// After validation this holds the indented text of the received file; XML_Load reads from
        /// it only when XML_Ruta is blank.
        /// </summary>
        public string strXML { get; set; }
        public string XML_ArchivoNombre { get; set; }

        /// <summary>
        /// Each known root element name is enclosed in pipes, so a lookup of |name| matches only a
        /// whole entry.
        /// </summary>
        const string strWMS_Transaccion_Conocida = "|MELVIFEN_Wst_00|MELVIFEN_Wst_01|MELVIFEN_Wst_02|MELVIFEN_Wst_42|";
        /// <summary>
        /// Being static, the lock is shared by every instance in the process, so only one of them
        /// at a time writes and rereads the shared reply file.
        /// </summary>
        private static readonly object objArchivoXML_Lock = new object();

        public MELVIFEN_Wst_03 MELVIFEN_Wst_03_Resp { get; set; }
        public DateTime RecepcionFecha { get; set; }

        /// <summary>
        /// The chained constructor has already set RecepcionFecha; this body reads the server time
        /// again and keeps the second value.
        /// </summary>
        public clsMELVIFEN_XML()
            : this("")
        {
            this.RecepcionFecha = clsMELVIFEN_ClaseBase.ServerGetDate();
        }
        public clsMELVIFEN_XML(string _BaseDeDatos)
            : base(_BaseDeDatos)
        {
            this.RecepcionFecha = clsMELVIFEN_ClaseBase.ServerGetDate();
        }

        /// <summary>
        /// The order matters. The path checks come before XSD_Load, which must precede
        /// XSD_Valida_XML because it builds the reader settings. ID_PersonaEntidad is read before
        /// BaseDeDatos_set uses it, and BaseDeDatos is known before XML_MoverACarpetas puts it into
        /// the folder path. The first false stops the chain.
        /// </summary>
        public bool XML_ValidaEstructura()                                              //--d. En base al XEN_XML extraer la informacion necesaria para poder validar el UUID e ID_PersonaEntidad recibido.
        {
            if (
                this.XSD_ValidacionGeneral() &&                                         
                this.XML_ValidacionGeneral() &&
                this.XSD_Load() &&
                this.XSD_Valida_XML() &&  
                this.ID_PersonaEntidad_get() &&                                         //--e. Asigna el valor del campo ID_PersonaEntidad.
                this.BaseDeDatos_set() &&                                               //--f. Asigna el valor del campo BaseDeDatos.
                this.XML_MoverACarpetas() &&                                            //--g. Mover el XML a la ruta final.
                this.UUID_get()                                                         //--c. En base al XEN_XML extraer la informacion necesaria para poder validar el UUID e ID_PersonaEntidad recibido.                                                  
                )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Removes accented vowels and apostrophes, HTML-encodes the text, then lets XText escape
        /// the result again. So a &lt; in the input comes back as &amp;amp;lt;, and é comes back as
        /// e.
        /// </summary>
        public string XmlEscape(string unescaped)
        {
            unescaped = this.quitaAcentos(unescaped);
            unescaped = System.Web.HttpUtility.HtmlEncode(unescaped);
            System.Xml.Linq.XText text = new System.Xml.Linq.XText(unescaped);
            return text.ToString();
        }

        /// <summary>
        /// Only the five acute vowels, in both cases, are mapped; other accented letters such as ñ
        /// or ü pass through unchanged.
        /// </summary>
        private string quitaAcentos(string unescaped)
        {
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

            // Apostrophes become spaces, so a'b turns into a b.
            unescaped = unescaped.Replace("'", " ");
            return unescaped;
        }

        /// <summary>
        /// Moves the validated file from the pending folder to C:\TMP\XML_Entrante\, then
        /// BaseDeDatos, Xti_Nombre and year, month and day folders, keeping its file name. XML_Ruta
        /// changes only when the move succeeds.
        /// </summary>
        private bool XML_MoverACarpetas()
        {
            String strRutaCarpeta = @"C:\TMP\XML_Entrante\" + this.BaseDeDatos + @"\" + this.Xti_Nombre + @"\yyyy\MM\dd\";
            DateTime dt = clsMELVIFEN_ClaseBase.ServerGetDate();
            // The literal yyyy, MM and dd placeholders are replaced with the four-digit year and
            // the two-digit month and day of the server date.
            string strRuta = strRutaCarpeta.Replace("yyyy", dt.ToString("yyyy"))
                                           .Replace("MM", dt.ToString("MM"))
                                           .Replace("dd", dt.ToString("dd"));
            try
            {
                //--Verificar la existencia del directorio, de lo contrario crearlo.
                if (!Directory.Exists(Path.GetDirectoryName(strRuta)))
                {
                    // Path.GetDirectoryName on a path ending in a backslash returns it without
                    // that backslash, so the whole dated folder tree is created in one call.
                    Directory.CreateDirectory(Path.GetDirectoryName(strRuta));
                }
                string strNruta = strRuta + this.XML_ArchivoNombre;
                // File.Move throws when the destination already exists or the source is missing;
                // both cases land in the catch and are reported as failure.
                File.Move(this.XML_Ruta, strNruta);
                XML_Ruta = strNruta;
                return this.generaResultado(0, "El XML recibido fue movido a su carpeta final.");
            }
            catch (Exception e)
            {
                return this.generaResultado(1, "No fue posible mover el XML recibido a su carpeta final. " + e.Message);
            }
        }

        /// <summary>
        /// Looks up the database tied to ID_PersonaEntidad through a separate
        /// clsMELVIFEN_ClaseBase. A null result makes the Trim call throw, which the catch reports
        /// as failure, and a blank result fails the length check.
        /// </summary>
        private bool BaseDeDatos_set()
        {
            try
            {
                clsMELVIFEN_ClaseBase ClaseBD = new clsMELVIFEN_ClaseBase();
                ClaseBD.ID_PersonaEntidad = this.ID_PersonaEntidad;
                this.BaseDeDatos = ClaseBD.obtenerBaseDeDatos().Trim();
                if (this.BaseDeDatos == null || this.BaseDeDatos.Trim().Length == 0)
                {
                    return this.generaResultado(1, "No se pudo obtener la base de datos.");
                }
                else
                {
                    return this.generaResultado(0, "Se obtuvo la base de datos = " + this.BaseDeDatos.Trim() + " relacionada al ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString() + ".");
                }
            }
            catch (Exception e)
            {
                return this.generaResultado(1, "No se pudo obtener la base de datos. " + e.Message);
            }
        }

        private bool XSD_ValidacionGeneral()
        {
            return this.XSD_Establecido() && this.XDS_RutaValida();
        }

        private Boolean XDS_RutaValida()
        {
            return Ruta_Valida(this.XSD_Ruta, "XSD");
        }

        /// <summary>
        /// Succeeds only when a file exists at the path; File.Exists returns false rather than
        /// throwing for null or malformed paths.
        /// </summary>
        private Boolean Ruta_Valida(string strRuta, string tipoArchivo)
        {
            try
            {
                if (File.Exists(strRuta))
                {
                    return this.generaResultado(0, "La ruta del " + tipoArchivo + " es válida. " + tipoArchivo + "_Ruta : " + strRuta);
                }
                else
                {
                    return this.generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida." + tipoArchivo + "_Ruta : " + strRuta);
                }
            }
            catch (Exception e) {
                return this.generaResultado(1, "La ruta del " + tipoArchivo + " no existe o no es válida. " + tipoArchivo + "_Ruta : " + strRuta + ". Exception : " + e.Message);
            }
        }

        private Boolean XSD_Establecido()
        {
            return Str_Establecida(this.XSD_Ruta, "XSD");
        }

        /// <summary>
        /// Null, empty or whitespace-only text fails; tipoArchivo only labels the message.
        /// </summary>
        private Boolean Str_Establecida(string str, string tipoArchivo)
        {
            if (str == null || str.Trim().Length == 0)
            {
                return this.generaResultado(1, "No se ha establecido la ruta del " + tipoArchivo + ".");
            }
            else
            {
                return this.generaResultado(0, "Se ha establecido la ruta del " + tipoArchivo + ".");
            }
        }

        private Boolean XML_ValidacionGeneral()
        {
            return this.XML_Establecido() && this.XML_RutaValida();
        }
        private Boolean XML_Establecido()
        {
            return Str_Establecida(this.XML_Ruta, "XML");
        }
        private Boolean XML_RutaValida()
        {
            return Ruta_Valida(this.XML_Ruta, "XML");
        }

        /// <summary>
        /// Validation happens twice. The reader built from XSD_XmlReaderSettings checks while Load
        /// reads, and any error there throws into the catch. Validate then reports through
        /// ValidationEventHandlerMethod. The flag is set to true just before Validate, because
        /// without any event the handler never touches it.
        /// </summary>
        private bool XSD_Valida_XML()
        {
            ValidationEventHandler eventHandler = new ValidationEventHandler(this.ValidationEventHandlerMethod);

            try
            {
                XmlReader reader;

                reader = XmlReader.Create(this.XML_Ruta, this.XSD_XmlReaderSettings);
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                this.XSD_Valida_XML_Resultado = true;
                doc.Validate(eventHandler); //--Este método terminará teniendo el valor de XSD_Valida_XML_Resultado en TRUE si todo va bien.

                if (!this.XSD_Valida_XML_Resultado)
                {
                    return this.generaResultado(1, "El XML no supero el proceso de validación. " + this.XSD_Valida_XML_Resultado_Mensaje);
                }
                else
                {
                    // On success the file name and the pretty-printed text are kept for the later
                    // move and for storage.
                    this.XML_ArchivoNombre = Path.GetFileName(this.XML_Ruta);
                    this.strXML = this.XML_ToString();
                    //Cuando XmlReaderSettings.ValidationType = ValidationType.Schema, 
                    //falta cerrar el objeto XmlReader cuidadosamente
                    reader.Close();
                    return this.generaResultado(0, "El XML supero la validación del XSD.");
                }
            }
            catch (Exception e)
            {
                return this.generaResultado(1, "El XML no supero el proceso de validación. " + e.Message);
            }
        }

        /// <summary>
        /// Reads the file at XML_Ruta again without resolving external resources and returns it
        /// reformatted by PrintXML. A missing or malformed file throws to the caller.
        /// </summary>
        public string XML_ToString()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(this.XML_Ruta);
            return PrintXML(xmlDoc.OuterXml); 
        }
        
        /// <summary>
        /// Reindents XML with tabs. The text is written indented, using the writer's default
        /// two-space step, into a UTF-16 memory stream and read back as a string. Malformed input
        /// is logged and an empty string is returned.
        /// </summary>
        public String PrintXML(String XML)
        {
            String result = "";

            MemoryStream mStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(mStream, Encoding.Unicode);
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            try
            {
                // Load the XmlDocument with the XML.
                document.LoadXml(XML);

                writer.Formatting = Formatting.Indented;
                
                // Write the XML into a formatting XmlTextWriter
                document.WriteContentTo(writer);
                writer.Flush();
                mStream.Flush();
                
                // Have to rewind the MemoryStream in order to read its contents.
                mStream.Position = 0;

                // Read MemoryStream contents into a StreamReader.
                StreamReader sReader = new StreamReader(mStream);

                // Extract the text from the StreamReader.
                result = sReader.ReadToEnd();

                // Each pair of spaces just before a tag first becomes one tab, and the loop then
                // turns the remaining spaces into tabs. Six spaces before a depth-three tag give
                // four spaces plus a tab, then two spaces plus two tabs, then three tabs.
                result = result.Replace("  <", "\t<");
                while (result.Contains("  \t"))
                {
                    result = result.Replace("  \t", "\t\t");
                }
            }
            catch (XmlException e)
            {
                clsMELVIFEN_Bitacora_Base.Escribe("AsignaValores.Error: " + e.Message);
            }

            mStream.Close();
            writer.Close();
            return result;
        }
        
        /// <summary>
        /// Every event first sets the flag to true, so the value left after Validate follows the
        /// last event. Only an Error-severity event sets it to false and records its message;
        /// warnings leave it true.
        /// </summary>
        protected void ValidationEventHandlerMethod(Object sender, ValidationEventArgs e)
        {
            this.XSD_Valida_XML_Resultado = true;
            if (e.Severity == XmlSeverityType.Error)
            {
                this.XSD_Valida_XML_Resultado = false;
                this.XSD_Valida_XML_Resultado_Mensaje = e.Message;
            }
        }

        /// <summary>
        /// Parses the schema with no event handler, so schema errors throw and are reported as
        /// failure. It then creates fresh reader settings that enforce the schema.
        /// </summary>
        private bool XSD_Load()
        {
            //--Load the XSD.
            try
            {
                //Open the XSD with an XmlTextReader.
                XmlSchema xmlSchema = XmlSchema.Read(new XmlTextReader(this.XSD_Ruta), null);

                //--Validate XML file against XSD schema. 
                //--If errors are found, throw an exception indicating that the validation failed. 
                this.XSD_XmlReaderSettings = new XmlReaderSettings();
                this.XSD_XmlReaderSettings.Schemas.Add(xmlSchema);                  //--You should not change the value of the Schemas property in your ValidationEventHandler. 
                                                                                    //  Changes you make to the Schemas property in your ValidationEventHandler will not be reflected in
                                                                                    //  your schema set because the Schemas property returns a copy of the schema set.
                this.XSD_XmlReaderSettings.ValidationType = ValidationType.Schema;  //--The schema collection passed to the XmlReader using XmlReaderSettings.Schemas is always utilized, regardless of the ValidationType setting.
                return this.generaResultado(0, "XSD Cargado con éxito.");
            }
            catch (Exception e)
            {
                return this.generaResultado(1, "El XSD no pudo ser cargado. " + e.Message);
            }
        }

        /// <summary>
        /// Reads the first non-blank ID_PersonaEntidad tag as an integer. Text that does not parse
        /// leaves 0, so abc and -3 both fail the greater-than-zero check, while 15 passes. A
        /// missing tag sets 0 and returns false, keeping the message from tagValue_get.
        /// </summary>
        private bool ID_PersonaEntidad_get()
        {
            String tagValue;
            if (this.tagValue_get("ID_PersonaEntidad", out tagValue))
            {
                int iD_PersonaEntidad;
                Int32.TryParse(tagValue, out iD_PersonaEntidad);
                this.ID_PersonaEntidad = iD_PersonaEntidad;
                if (this.ID_PersonaEntidad > 0)
                {
                    return true;
                }
                else
                {
                    return this.generaResultado(1, "El valor obtenido de ID_PersonaEntidad es menor o igual que cero.");    
                }

            }
            else
            {
                this.ID_PersonaEntidad = 0;    
                return false;
            }
        }

        /// <summary>
        /// Looks up the user by UUID through sp_MELVIFEN_validaUUID. It refreshes UUID first and
        /// sets BaseDeDatos to SELROLIX, replacing any database chosen earlier, so later steps use
        /// that name.
        /// </summary>
        public bool ID_PersonaUsuario_get()
        {
            this.UUID_get();
            this.BaseDeDatos = "SELROLIX";
            this.Sentencia = "EXEC sp_MELVIFEN_validaUUID ";
            this.ParamAdd("@UUID");
            if (!this.ExecConResultadoStd())
            {
                return this.generaResultado(1, this.MensajeDeResultado);
            }
            this.asignaValores();
            return true;
        }
                
        /// <summary>
        /// Any transaction name containing Wst_00 gets an empty UUID and succeeds without reading
        /// the XML. Otherwise a missing UUID tag clears the value and returns false.
        /// </summary>
        public bool UUID_get()
        {
            String tagValue;
            //--Para la transacción Wst_00, no hay UUID.
            if (this.Xti_Nombre.Contains("Wst_00"))
            {
                this.UUID = "";
                return true;
            }
            if (this.tagValue_get("UUID", out tagValue))
            {
                this.UUID = tagValue;
                return true;
            }
            else
            {
                this.UUID = "";
                return false;
            }
        }

        /// <summary>
        /// Rebuilds XML_XmlDocument on every call, with no resolver, so external resources
        /// referenced by the document are not fetched.
        /// </summary>
        private bool XML_Load()
        {
            
            //--Load the XML as an XmlDocument.
            try
            {
                this.XML_XmlDocument = new XmlDocument();
                this.XML_XmlDocument.XmlResolver = null;

                // A file path takes priority over strXML. When both are blank, the final branch
                // calls Load with that blank path, which throws and is reported as failure.
                if (this.XML_Ruta != null && this.XML_Ruta.Trim().Length > 0)
                {
                    this.XML_XmlDocument.Load(this.XML_Ruta);
                }
                else if(this.strXML != null && this.strXML.Trim().Length > 0)
                {
                    this.XML_XmlDocument.LoadXml(this.strXML);
                }
                else
                {
                    this.XML_XmlDocument.Load(this.XML_Ruta);
                }
                return this.generaResultado(0, "Archivo XML cargado con éxito.");
            }
            catch (Exception e)
            {
                return this.generaResultado(1, "No fue posible cargar el archivo XML. " + e.Message);
            }
        }

        /// <summary>
        /// Searches at any depth and returns the first matching element whose trimmed text is not
        /// empty. Given an empty UUID element followed by one containing X1 with spaces around it,
        /// tagValue is X1. tagValue is empty whenever the result is false.
        /// </summary>
        public bool tagValue_get(string tagName, out string tagValue)
        {
            tagValue = "";
            if (tagName == null || tagName.Trim().Length == 0)
            {
                return this.generaResultado(1, "No se ha indicado el nombre del tag para extraer el valor correspondiente.");
            }
            
            try
            {
                
                if (!this.XML_Load())
                {
                    return false;
                }
                foreach (XmlNode nodo in this.XML_XmlDocument.GetElementsByTagName(tagName))
                {
                    if (nodo.InnerText.Trim().Length > 0)
                    {
                        tagValue = nodo.InnerText.Trim();
                        return this.generaResultado(0, tagName + " extraído : " + tagValue);
                    }
                }
                return this.generaResultado(1, tagName + " no extraído.");
            }
            catch (Exception e)
            {
                return this.generaResultado(1, tagName + " no extraído. " + e.Message);
            }
        }

        /// <summary>
        /// Saves the received text under C:\TMP\XML_Entrante\Pendiente\, then Xti_Nombre and dated
        /// folders, using XML_ArchivoNombre, which must already be set. An existing file with that
        /// name is overwritten, and XML_Ruta is set only on success.
        /// </summary>
        public bool XML_EscribeEnDisco(string strXml_0)
        {
            String strRutaCarpeta = @"C:\TMP\XML_Entrante\Pendiente\" + this.Xti_Nombre.Trim() + @"\yyyy\MM\dd\";
            DateTime dt = clsMELVIFEN_ClaseBase.ServerGetDate();
            string strRuta = strRutaCarpeta.Replace("yyyy", dt.ToString("yyyy"))
                                           .Replace("MM", dt.ToString("MM"))
                                           .Replace("dd", dt.ToString("dd"));
            try
            {
                //--Verificar la existencia del directorio, de lo contrario crearlo.
                if (!Directory.Exists(Path.GetDirectoryName(strRuta)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strRuta));
                }
                string strNruta = strRuta + this.XML_ArchivoNombre;
                File.WriteAllText(strNruta, strXml_0);
                this.XML_Ruta = strNruta;
                return this.generaResultado(0, "XML recibido fue grabado a disco. XML_Ruta = " + this.XML_Ruta);
            }
            catch (Exception e)
            {
                return this.generaResultado(1, "No fue posible escribir el XML recibido a disco. " + e.Message);
            }
        }

        //--Entrante
        public bool Xti_Nombre_Get()
        {
            // Fills Xti_Nombre from the document's root name when it is one of the known
            // transactions.
            return this.XML_Load() && this.XML_Transaccion_WMS_Conocida();
        }

        private bool XML_Transaccion_WMS_Conocida()
        {
            // When the first node is the XML declaration, named xml, the root is taken from the
            // next sibling. Any other leading node, such as a comment, is used as the name and
            // then rejected.
            string strDocumentElement_Name = this.XML_XmlDocument.FirstChild.Name != "xml" ? this.XML_XmlDocument.FirstChild.Name : this.XML_XmlDocument.FirstChild.NextSibling.Name;
            // Because of the pipes, MELVIFEN_Wst_0 is rejected, since |MELVIFEN_Wst_0| does not
            // occur in the list.
            if (!strWMS_Transaccion_Conocida.Contains("|" + strDocumentElement_Name + "|"))
            {
                return this.generaResultado(1, "No se reconoce el elemento raíz " + strDocumentElement_Name + " como elemento raíz de una transacción de WMS.");
            }
            else
            {
                this.Xti_Nombre = strDocumentElement_Name;
                return this.generaResultado(0, "Elemento raíz " + this.Xti_Nombre + " reconocido como transacción de WMS.");    
            }
        }

        /// <summary>
        /// Replaces the reply with a new one holding a single detail line. The status is 340 when
        /// lastErrorCode is 0 and 341 otherwise, cast to fit the short header field. The message is
        /// the escaped last result message, and RespuestaFecha is stamped last.
        /// </summary>
        public bool GeneraWst03()
        {
            try
            {
                MELVIFEN_Wst_03 wst_03_2Pos = new MELVIFEN_Wst_03();
                wst_03_2Pos.MELVIFEN_Wst_03_Header = new MELVIFEN_Wst_03MELVIFEN_Wst_03_Header
                {
                    MELVIFEN_Wst_Transaction = this.Xti_Nombre,
                    ID_Estatus = (Int16)(this.lastErrorCode == 0 ? 340 : 341),
                    RecepcionFecha = this.RecepcionFecha,
                    UUID = this.UUID
                };
                wst_03_2Pos.Wst_03_Detail = new List<MELVIFEN_Wst_03Wst_03_Detail>();
                wst_03_2Pos.Wst_03_Detail.Add(new MELVIFEN_Wst_03Wst_03_Detail
                {
                    Mensaje = this.XmlEscape(this.MensajeDeResultado),
                    Referencia = ""
                });
                this.MELVIFEN_Wst_03_Resp = wst_03_2Pos;
                this.setRespuestaFecha();
            }
            catch (Exception e)
            {
                return this.generaResultado(1, e.Message);
            }
            return true;
        }

        /// <summary>
        /// Expects MELVIFEN_Wst_03_Resp and its header to exist already.
        /// </summary>
        public void setRespuestaFecha()
        {
            this.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.RespuestaFecha = clsMELVIFEN_ClaseBase.ServerGetDate();
        }

        /// <summary>
        /// Serializes the reply to one fixed file and reads it back under the shared lock, so two
        /// requests cannot write that file at once. XmlSerializer wraps each detail in an element
        /// named after its type. Removing those tags leaves Referencia and Mensaje directly inside
        /// Wst_03_Detail, and the blank lines left behind are collapsed.
        /// </summary>
        public String MELVIFEN_Wst_03_Resp_ToString()
        {
            string strArchivoXML = @"c:\tmp\XML_Saliente\WST_03.xml";
            System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(typeof(MELVIFEN_Wst_03));
            lock (objArchivoXML_Lock)
            {
                using (StreamWriter file = new StreamWriter(strArchivoXML))
                {
                    writer.Serialize(file, this.MELVIFEN_Wst_03_Resp);
                    file.Close();
                }
                return File.ReadAllText(strArchivoXML).Replace("<MELVIFEN_Wst_03Wst_03_Detail>","").Replace("</MELVIFEN_Wst_03Wst_03_Detail>","").Replace("\r\n    \r\n","\r\n");
            }
        }
        
    }
}
