/*
 * Holds one message as a header plus a list of detail rows, using plain classes with get/set
 * properties. MELVIFEN_Wst_03 owns one header object and a List of detail objects. The header
 * carries an identifier, a status code, a transaction text and two timestamps, and each detail
 * pairs a reference with a message. No value is validated; each is stored exactly as given.
 */
namespace clsXML_Functions 
{
    public class MELVIFEN_Wst_03 
    {
        private MELVIFEN_Wst_03MELVIFEN_Wst_03_Header melviFen_Wst_03_HeaderField;

        private System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail> wst_03_DetailField;

        /// <summary>
        /// Creates the header and an empty detail list up front, so callers can set header fields
        /// and add details right away without null checks. The setters can still replace either one
        /// with null.
        /// </summary>
        public MELVIFEN_Wst_03() 
        {
            this.wst_03_DetailField = new System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail>();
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
        /// Returns the list itself, so items added through this getter change the message directly.
        /// </summary>
        public System.Collections.Generic.List<MELVIFEN_Wst_03Wst_03_Detail> Wst_03_Detail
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

}

namespace clsXML_Functions 
{
    using System.Xml.Serialization;
    
    /// <summary>
    /// ID_Estatus defaults to 0 and both DateTime fields default to DateTime.MinValue until set,
    /// because they are value types.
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

}

namespace clsXML_Functions 
{
    /// <summary>
    /// Each detail holds one Referencia and its Mensaje; both strings stay null until assigned.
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
