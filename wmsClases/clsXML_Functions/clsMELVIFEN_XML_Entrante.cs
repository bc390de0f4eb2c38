/*
 * Stores an incoming XML and its Wst_03 reply through two stored procedures, building on the
 * validation and reply members it inherits. Xen_XML_ArchivoNombre and Xen_XML expose the inherited
 * XML_ArchivoNombre and strXML under the names of the matching @Xen_ parameters.
 */
using System;

namespace clsXML_Functions {

    /// <summary>
    /// Esta clase contiene las propiedades y métodos generales para el manejo de XML
    /// </summary>
    public class clsMELVIFEN_XML_Entrante:clsMELVIFEN_XML {
        public clsMELVIFEN_XML_Entrante() : this("") { }
        public clsMELVIFEN_XML_Entrante(string _BaseDeDatos) : base(_BaseDeDatos) { }

        /// <summary>
        /// Records the incoming XML; asignaValores runs only when the procedure succeeds, before
        /// the message is reported.
        /// </summary>
        public bool XML_Entrante_Guarda() {
            Sentencia = "EXEC sp_MELVIFEN_XML_Entrante ";
            ParamAdd("@ID_XML_Tipo");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_Estatus");
            ParamAdd("@Xen_XML_ArchivoNombre");
            ParamAdd("@Xen_XML");

            bool result = ExecConResultadoStd();
            if (result) {
                asignaValores();
                return generaResultado(0, MensajeDeResultado);
            } else {
                return generaResultado(1, MensajeDeResultado);
            }

        }

        /// <summary>
        /// Falls back to a fixed database name when none is set. The reply is serialized at call
        /// time, so GeneraWst03 must run first.
        /// </summary>
        public bool XML_Saliente_Guarda() {
            if(BaseDeDatos==null || BaseDeDatos.Trim().Length==0) {
                BaseDeDatos = "FH_BOSTON";
            }
            Sentencia = "EXEC sp_MELVIFEN_XML_Saliente ";
            ParamAdd("@ID_XML_Entrante");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@Xsa_XML", MELVIFEN_Wst_03_Resp_ToString());
            
            bool result = ExecConResultadoStd();
            if (result) {
                asignaValores();
                return generaResultado(0, MensajeDeResultado);
            }
            else {
                return generaResultado(1, MensajeDeResultado);
            }

        }


        private int _ID_XML_Entrante;
        public int ID_XML_Entrante {
            get {
                return _ID_XML_Entrante;
            }

            set {
                _ID_XML_Entrante = value;
            }
        }

        public string Xen_XML_ArchivoNombre {
            get {
                return XML_ArchivoNombre;
            }

            set {
                XML_ArchivoNombre = value;
            }
        }

        public string Xen_XML {
            get {
                return strXML;
            }

            set {
                strXML = value;
            }
        }

        public void test() { }
    }
}
