/*
 * Resolves an initial path from the appSettings key "InitialPath_" followed by PersonaEntidad.
 */
using System.Configuration;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_Prc_Bitacora
    {
        string lSt_PersonaEntidad;

        public clsMELVIFEN_Prc_Bitacora()
        {
        }

        public string IntialPath
        {
            get
            {
                // A missing key yields null; with PersonaEntidad unset, the key looked up is just
                // "InitialPath_".
                return ConfigurationManager.AppSettings["InitialPath_" + this.PersonaEntidad];
            }
        }

        public string PersonaEntidad
        {
            get
            {
                return this.lSt_PersonaEntidad;
            }
            set
            {
                this.lSt_PersonaEntidad = value;
            }
        }
    }
}
