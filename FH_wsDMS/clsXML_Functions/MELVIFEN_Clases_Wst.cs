/*
 * Thin subclass of clsMELVIFEN_XML_Entrante whose default constructor passes an empty database
 * name.
 */
using System.Web;

namespace clsXML_Functions
{
    public class clsMELVIFEN_ClaseBase_Wst : clsMELVIFEN_XML_Entrante
    {
        public clsMELVIFEN_ClaseBase_Wst() : this("") { }

        public clsMELVIFEN_ClaseBase_Wst(string _BaseDeDatos) : base(_BaseDeDatos) { }
    }
}
