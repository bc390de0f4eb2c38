/*
 * Handles one incoming Wst_01 transaction from start to finish. Procesa saves the received text to
 * disk and checks it against the Wst_01 schema. It then resolves the user from the UUID and stores
 * the raw XML and its parsed rows through stored procedures. After that it opens a transaction,
 * generates the entry order, builds the Wst_03 reply and commits or rolls back. Outside that
 * chain, the public DataSet methods build their own EXEC text from the trailing-underscore fields,
 * which a caller fills first. They run it through a separate DataAccess object on the database
 * named by sBD.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Schema;

namespace clsXML_Functions
{
    public class clsMELVIFEN_Wst_01 : clsMELVIFEN_ClaseBase_Wst
    {
        /// <summary>
        /// Names the database for the DataAccess-based methods. Only the parameterless constructor
        /// fills it, from the SELROLIX_BD application setting, so an instance built with a database
        /// name leaves it null.
        /// </summary>
        public string sBD;
        public string Oen_Referencia { get; set; }
        //Variables para Resp
        public int ID_PersonaUsuario_ = 0;
        public int ID_PersonaEntidad_ = 0;
        public int ID_Procedimiento_ = 0;
        public int ID_Almacen_ = 0;
        public int ID_Estatus_ = 0;
        public string UUID_ = "";
        public string Oen_Referencia_ = "";
        public string Oen_Factura_ = "";
        public string Oen_Pedimento = "";

        public string Oed_Pedimento = "";

        public string Prd_ClaveProducto_ = "";
        public string Prd_ClaveProducto2_ = "";
        public string Oed_Lote_ = "";
        public string Oed_FechaCaducidad_ = "";
        public string IdentificadorEntrega_ = "";
        public string OrdenDistribucion_ = "";
        public string OrdenDistribucionLinea_ = "";
        public string IdPaquete_ = "";

        public int ID_MELVIFEN_Wst_01_Header_ = 0;
        /// <summary>
        /// Sent as a quoted literal, so 12 becomes '12' in the EXEC text.
        /// </summary>
        public int Oed_CantidadAsn_ = 0;
        public string Oen_GuiaMaster_ = "";
        public string Oen_Observaciones_ = "";
        public string IdentificadorPedidoLinea_ = "";
        public string IdentificadorDevolucionLinea_ = "";
        public string CodigoDevolucion_ = "";

        /// <summary>
        /// Runs the string constructor with an empty database name first, so every Wst_01 setting
        /// is in place before sBD is read.
        /// </summary>
        public clsMELVIFEN_Wst_01()
            : this("")
        {
            sBD = System.Web.Configuration.WebConfigurationManager.AppSettings["SELROLIX_BD"];
        }
        public clsMELVIFEN_Wst_01(string _BaseDeDatos)
            : base(_BaseDeDatos)
        {
            this.XSD_Ruta = @"C:\Cuenta\SELROLIX\WS_Definition\Wst_01\Wst_01.xsd";
            // The file name carries the server time down to the millisecond. XML_EscribeEnDisco
            // and XML_MoverACarpetas both use it, so the file keeps this name in the pending
            // folder and in the final folder.
            this.Xen_XML_ArchivoNombre = @"MELVIFEN_Wst_01_" + clsMELVIFEN_ClaseBase.ServerGetDate().ToString("yyyyMMdd_HHmmss_fff") + ".xml";
            this.Xti_Nombre = "Wst_01";
            this.ID_XML_Tipo = 1;
            this.ID_Estatus = 1;
        }

        /// <summary>
        /// Short-circuiting means each step runs only if every earlier one returned true.
        /// BeginTransaction comes after XML_Entrante_Guarda and GuardaEnTablas_MELVIFEN_Wst_01, so
        /// those two run before it. ID_PersonaUsuario_get sets BaseDeDatos to SELROLIX, replacing
        /// the value XML_ValidaEstructura found, for every later step.
        /// </summary>
        public bool Procesa(string strXml_WsT_01)
        {
            if (
                !this.XML_EscribeEnDisco(strXml_WsT_01) ||
                !this.XML_ValidaEstructura() ||         //--c. En base al XEN_XML extraer la informacion necesaria para poder validar el UUID e ID_PersonaEntidad recibido.
                !this.ID_PersonaUsuario_get() ||
                !this.XML_Entrante_Guarda() ||          //--h. Guardar datos obtenidos del XML en la tabla XML_Entrante   
                //--i. En base a los datos obtenidos del XML ir llenando las tablas.   
                !this.GuardaEnTablas_MELVIFEN_Wst_01() ||
                !this.BeginTransaction() ||
                !this.MELVIFEN_Wst01_Genera_OrdenEntrada() ||
                !this.GeneraWst03()
                )
            {
                // The reply is rebuilt here so it carries the message of the step that stopped the
                // chain. The header status is then set explicitly, overriding what GeneraWst03
                // derived from the last error code.
                this.GeneraWst03();                                             //--7. Genera el XML de salida especificando que hubo un error.
                this.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.ID_Estatus = 341;        //341 = Transacción en proceso de respuesta de error Wst_03
                this.Rollback();
                return false;
            }
            // On success the status is also set explicitly, after the reply was built inside the
            // chain, and only then is the work committed.
            this.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.ID_Estatus = 340;            //340 = Transacción exitosa y en proceso de respuesta Wst_03
            this.Commit();
            //Si llegó a este punto, no hubo problemas en general.
            return true;
        }

        /// <summary>
        /// This is the variant Procesa calls, after BeginTransaction. It goes through the inherited
        /// Sentencia and ParamAdd members and reports the outcome as a bool.
        /// </summary>
        private bool MELVIFEN_Wst01_Genera_OrdenEntrada()
        {
            this.Sentencia = "EXEC sp_MELVIFEN_Wst01_Genera_OrdenEntrada ";
            this.ParamAdd("@ID_XML_Entrante");
            this.ParamAdd("@ID_PersonaUsuario");
            
            return this.ExecConResultadoStd();
        }

        /// <summary>
        /// Runs the same procedure outside Procesa through a fresh DataAccess on sBD. It takes the
        /// header and user from ID_MELVIFEN_Wst_01_Header_ and ID_PersonaUsuario_ and returns
        /// whatever rows come back.
        /// </summary>
        public DataSet MELVIFEN_Wst01_Genera_OrdenEntrada_()
        {
            DataSet DS = new DataSet();
            DataAccess Datos = new DataAccess();
            Datos.DataBase = this.sBD;
            Datos.Sentencia = "EXEC sp_MELVIFEN_Wst01_Genera_OrdenEntrada " +
                "@ID_XML_Entrante = " + this.ID_MELVIFEN_Wst_01_Header_ + 
                ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario_.ToString();
            Datos.GetData(ref DS);
            return DS;
        }

        private bool GuardaEnTablas_MELVIFEN_Wst_01()
        {
            // ARITHABORT is switched on in the same batch, so the option is in effect when the
            // procedure executes.
            this.Sentencia = "SET ARITHABORT ON;EXEC sp_MELVIFEN_Wst_01 ";
            this.ParamAdd("@ID_XML_Entrante");
            this.ParamAdd("@ID_PersonaUsuario");
            return this.ExecConResultadoStd();
        }

        /// <summary>
        /// Hides the base GeneraWst03 instead of overriding it, so Procesa, calling through this
        /// type, gets this version. It lets the base build a fresh reply with one detail line, then
        /// re-reads UUID and Oen_Referencia from the XML into that reply. It returns true whatever
        /// the base returned.
        /// </summary>
        public bool GeneraWst03()
        {
            base.GeneraWst03();                                                 //--3.- Recibe los valores extraídos directamente del XEN_XML.
            this.UUID_get();
            this.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.UUID = this.UUID;
            this.Oen_Referencia_get();
            this.MELVIFEN_Wst_03_Resp.Wst_03_Detail[0].Referencia = this.Oen_Referencia;
            // When the XML has no Oen_Referencia, Referencia takes the first eight UUID
            // characters: 1A2B3C4D5E gives 1A2B3C4D. A UUID shorter than eight leaves it empty.
            if( this.MELVIFEN_Wst_03_Resp.Wst_03_Detail[0].Referencia == "" &&
                this.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.UUID.Length >= 8)
            {
                this.MELVIFEN_Wst_03_Resp.Wst_03_Detail[0].Referencia = this.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.UUID.Substring(0, 8);
            }
            return true;
        }
                
        public DataSet Wst_01_Resp()
        {
            this.Sentencia = "EXEC sp_MELVIFEN_Wst01_Genera_respuesta ";
            this.ParamAdd("@ID_XML_Saliente");
            this.GeneraSet();
            return this.Resultado;
        }

        public DataSet Wst_01_CreaEntrante()
        {
            DataSet DS = new DataSet();
            DataAccess Datos = new DataAccess();
            Datos.DataBase = this.sBD;
            Datos.Sentencia = "EXEC sp_MELVIFEN_Wst_01_InsertaCab " +
                "@ID_XML_Entrante = 0 " +
                ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario_.ToString() +
                ",@UUID = '" + SqlTexto(this.UUID_.ToString()) + "'" +
                ",@Oen_Referencia = '" + SqlTexto(this.Oen_Referencia_.ToString()) + "'" +
                ",@Oen_Factura = '" + SqlTexto(this.Oen_Factura_.ToString()) + "'" +
                ",@ID_PersonaEntidad = " + this.ID_PersonaEntidad_ +
                ",@ID_Procedimiento = " + this.ID_Procedimiento_ +
                ",@ID_Almacen = " + this.ID_Almacen_ +
                ",@Oen_Pedimento = '" + SqlTexto(this.Oen_Pedimento) + "'" +
                ",@Oen_GuiaMaster = '" + SqlTexto(this.Oen_GuiaMaster_) + "'" +
                ",@Oen_Observaciones = '" + SqlTexto(this.Oen_Observaciones_) + "'" 
                ;
            Datos.GetData(ref DS);
            return DS;
        }

        /// <summary>
        /// Inserts one detail row for the header held in ID_MELVIFEN_Wst_01_Header_, so that field
        /// must be set first or 0 is sent. Every value, including the integer quantity, is written
        /// as a quoted literal.
        /// </summary>
        public DataSet Wst_01_CreaEntranteDet()
        {
            DataSet DS = new DataSet();
            DataAccess Datos = new DataAccess();
            Datos.DataBase = this.sBD;
            Datos.Sentencia = "EXEC sp_MELVIFEN_Wst_01_InsertaDet " +
                "@ID_XML_Entrante = " + this.ID_MELVIFEN_Wst_01_Header_ +
                ",@Prd_ClaveProducto = '" + SqlTexto(this.Prd_ClaveProducto_) + "'" +
                ",@Prd_ClaveProducto2 = '" + SqlTexto(this.Prd_ClaveProducto2_) + "'" +
                ",@Oed_Lote = '" + SqlTexto(this.Oed_Lote_) + "'" +
                ",@Oed_CantidadAsn = '" + this.Oed_CantidadAsn_ + "'" +
                ",@Oed_FechaCaducidad = '" + SqlTexto(this.Oed_FechaCaducidad_) + "'" +
                ",@IdentificadorEntrega = '" + SqlTexto(this.IdentificadorEntrega_) + "'" +
                ",@OrdenDistribucion = '" + SqlTexto(this.OrdenDistribucion_) + "'" +
                ",@OrdenDistribucionLinea = '" + SqlTexto(this.OrdenDistribucionLinea_) + "'" +
                ",@IdPaquete = '" + SqlTexto(this.IdPaquete_) + "'" +
                ",@Oed_Pedimento = '" + SqlTexto(this.Oed_Pedimento) + "'" +
                ",@Oed_IdentificadorDevolucionLinea = '" + SqlTexto(this.IdentificadorDevolucionLinea_) + "'" +
                ",@Oed_CodigoDevolucion = '" + SqlTexto(this.CodigoDevolucion_) + "'" +
                ",@Oed_IdentificadorPedidoLinea = '" + SqlTexto(this.IdentificadorPedidoLinea_) + "'" 
                ;
            Datos.GetData(ref DS);
            return DS;
        }

        /// <summary>
        /// Checks a session by UUID through sp_MELVIFEN_ValidaSesion and returns its rows unchanged
        /// for the caller to interpret.
        /// </summary>
        public DataSet SessionActiva(string UUID)
        {
            DataSet DS = new DataSet();
            DataAccess Datos = new DataAccess();
            Datos.DataBase = this.sBD;            
            Datos.Sentencia = "Exec sp_MELVIFEN_ValidaSesion @UUID ='" + SqlTexto(UUID) + "'";
            Datos.GetData(ref DS);
            return DS;
        }

        /// <summary>
        /// Reloads the XML and keeps the trimmed text of the first Oen_Referencia element that is
        /// not blank. When there is none, the property is cleared to an empty string and false is
        /// returned.
        /// </summary>
        public bool Oen_Referencia_get()
        {
            String tagValue;
            if (this.tagValue_get("Oen_Referencia", out tagValue))
            {
                this.Oen_Referencia = tagValue;
                return true;
            }
            else
            {
                this.Oen_Referencia = "";
                return false;
            }
        }

        //--Duplica las comillas simples para usar el valor dentro de una cadena de SQL.
        private static string SqlTexto(string valor)
        {
            // A null value comes back null, and string concatenation then writes it as empty text.
            return valor == null ? null : valor.Replace("'", "''");
        }
        
    }
}
