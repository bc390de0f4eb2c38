/*
 * Stores the incoming XML and the outgoing reply through stored procedures. It also defines the
 * Wst_03 reply classes that XmlSerializer writes. Xen_XML_ArchivoNombre and Xen_XML read and write
 * the base XML_ArchivoNombre and strXML, exposing those values under the names used by the
 * matching @Xen_ parameters. Both save methods record the procedure's message with code 1 on
 * failure or code 0 on success.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Schema;

namespace clsXML_Functions
{
    public class clsMELVIFEN_XML_Entrante : clsMELVIFEN_XML
    {
        public int ID_XML_Entrante { get; set; }
        public string Xen_XML_ArchivoNombre { 
            get {
                return this.XML_ArchivoNombre;
            }
            set
            {
                this.XML_ArchivoNombre = value;
            }
        }

        public string Xen_XML { 
            get {
                return this.strXML;
            }
            set
            {
                this.strXML = value;
            }
        }

        public clsMELVIFEN_XML_Entrante()
            : this("")
        {
        }

        public clsMELVIFEN_XML_Entrante(string _BaseDeDatos)
            : base(_BaseDeDatos)
        {
        }
        
        /// <summary>
        /// Records the received file name and text together with type, user and status. The status
        /// is whatever ID_Estatus holds, which the Wst_01 constructor sets to 1.
        /// </summary>
        public bool XML_Entrante_Guarda()
        {
            this.Sentencia = "EXEC sp_MELVIFEN_XML_Entrante ";
            this.ParamAdd("@ID_XML_Tipo");
            this.ParamAdd("@ID_PersonaUsuario");
            this.ParamAdd("@ID_Estatus");
            this.ParamAdd("@Xen_XML_ArchivoNombre");
            this.ParamAdd("@Xen_XML");
            if (!this.ExecConResultadoStd())
            {
                return this.generaResultado(1, this.MensajeDeResultado);
            }
            this.asignaValores();
            return this.generaResultado(0, this.MensajeDeResultado);
        }

        /// <summary>
        /// Falls back to the SELROLIX database when none is set. It passes the reply text from
        /// MELVIFEN_Wst_03_Resp_ToString, so GeneraWst03 must have built the reply first.
        /// </summary>
        public bool XML_Saliente_Guarda()
        {
            if (this.BaseDeDatos == null || this.BaseDeDatos.Trim().Length == 0)
            {
                this.BaseDeDatos = "SELROLIX";
            }
            this.Sentencia = "EXEC sp_MELVIFEN_XML_Saliente ";
            this.ParamAdd("@ID_XML_Entrante");
            this.ParamAdd("@ID_PersonaUsuario");
            this.ParamAdd("@Xsa_XML", this.MELVIFEN_Wst_03_Resp_ToString());
            if (!this.ExecConResultadoStd())
            {
                return this.generaResultado(1, this.MensajeDeResultado);
            }
            this.asignaValores();
            return this.generaResultado(0, this.MensajeDeResultado);
        }

        public void test()
        {
        }
    }

    /// <summary>
    /// Root object of the reply. The constructor creates an empty header and detail list, so a new
    /// instance starts with neither of them null.
    /// </summary>
    public class MELVIFEN_Wst_03
    {

        private MELVIFEN_Wst_03MELVIFEN_Wst_03_Header melviFen_Wst_03_HeaderField;

        private List<MELVIFEN_Wst_03Wst_03_Detail> wst_03_DetailField;

        public MELVIFEN_Wst_03()
        {
            this.wst_03_DetailField = new List<MELVIFEN_Wst_03Wst_03_Detail>();
            this.melviFen_Wst_03_HeaderField = new MELVIFEN_Wst_03MELVIFEN_Wst_03_Header();
        }

        public MELVIFEN_Wst_03MELVIFEN_Wst_03_Header MELVIFEN_Wst_03_Header
        {
            get
            {
                return this.melviFen_Wst_03_HeaderField;
            }
            set
            {
                this.melviFen_Wst_03_HeaderField = value;
            }
        }

        /// <summary>
        /// Serialized as the Wst_03_Detail element; GeneraWst03 fills it with a single entry.
        /// </summary>
        public List<MELVIFEN_Wst_03Wst_03_Detail> Wst_03_Detail
        {
            get
            {
                return this.wst_03_DetailField;
            }
            set
            {
                this.wst_03_DetailField = value;
            }
        }
    }

    /// <summary>
    /// Header fields of the reply; the date fields hold DateTime.MinValue until assigned.
    /// </summary>
    public class MELVIFEN_Wst_03MELVIFEN_Wst_03_Header
    {

        private string uUIDField;

        private short iD_EstatusField;

        private string melviFen_Wst_TransactionField;

        private System.DateTime recepcionFechaField;

        private System.DateTime respuestaFechaField;

        public string UUID
        {
            get
            {
                return this.uUIDField;
            }
            set
            {
                this.uUIDField = value;
            }
        }

        /// <summary>
        /// Declared as short, so GeneraWst03 must cast 340 and 341 to Int16.
        /// </summary>
        public short ID_Estatus
        {
            get
            {
                return this.iD_EstatusField;
            }
            set
            {
                this.iD_EstatusField = value;
            }
        }

        public string MELVIFEN_Wst_Transaction
        {
            get
            {
                return this.melviFen_Wst_TransactionField;
            }
            set
            {
                this.melviFen_Wst_TransactionField = value;
            }
        }

        public System.DateTime RecepcionFecha
        {
            get
            {
                return this.recepcionFechaField;
            }
            set
            {
                this.recepcionFechaField = value;
            }
        }

        public System.DateTime RespuestaFecha
        {
            get
            {
                return this.respuestaFechaField;
            }
            set
            {
                this.respuestaFechaField = value;
            }
        }
    }

    /// <summary>
    /// One detail line. The base GeneraWst03 leaves Referencia empty and the Wst_01 version fills
    /// it, while Mensaje carries the escaped result message.
    /// </summary>
    public class MELVIFEN_Wst_03Wst_03_Detail
    {

        private string referenciaField;

        private string mensajeField;

        public string Referencia
        {
            get
            {
                return this.referenciaField;
            }
            set
            {
                this.referenciaField = value;
            }
        }

        public string Mensaje
        {
            get
            {
                return this.mensajeField;
            }
            set
            {
                this.mensajeField = value;
            }
        }
    }

        
}
