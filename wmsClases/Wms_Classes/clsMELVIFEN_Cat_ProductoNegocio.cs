using System.Web;
using Wms_Classes;
using System.Data.Sql;
using System.Data;

namespace Wms_Classes 
{
    /// <summary>
    /// Clase para consultar el ID_Producto_Negocio.
    /// </summary>
    public class clsMELVIFEN_Cat_ProductoNegocio : clsMELVIFEN_ClaseBase     
    {

        #region Constructor y Métodos de la Clase
        /// <summary>
        /// Consulta el ID_Producto_Negocio.
        /// </summary>
        public DataSet Consulta()
        {
            // The procedure is called with no arguments, so nothing set on this instance filters
            // the result.
            Sentencia = "EXEC sp_MELVIFEN_ProductoNegocio_Consulta ";
            return GeneraSet();
        }
        #endregion 
    }
}
