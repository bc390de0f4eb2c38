/*
 * Fetches the address rows of a business entity by running one stored procedure with three numeric
 * properties, and returns the DataSet filled by DataAccess. Callers set BasedeDatos and the IDs
 * before calling ConsultaEntidadNegocioDireccion.
 */
using System.Data;

public class clsMELVIFEN_CatEntidadNegocioDireccion
    {
     #region Variables de clase
     private int lIn_ID_EntidadaNegocio = 0;
     private int lIn_ID_PersonaUsuario = 0;
     private int lIn_ID_EntidadaDireccion = 0;
     private int lIn_Tipo = 0;
     /// <summary>
     /// Starts null; what it holds after the query comes from GetData through the ref argument.
     /// </summary>
     private DataSet lds_EntidadNegocioDireccion;
     private string lSt_BasedeDatos = "";
     DataAccess loData = new DataAccess();
     #endregion

     #region Constructor
     public clsMELVIFEN_CatEntidadNegocioDireccion()
     { }
     #endregion

     #region Metodos

     public DataSet ConsultaEntidadNegocioDireccion()
     {
         loData.DataBase = BasedeDatos;
         // Positional order is ID_EntidadNegocio, ID_EntidadNegocioDireccion, Tipo, each
         // defaulting to 0. With 12, 4 and 1 the command is
         // "sp_MELVIFEN_EntidadNegocioDireccionConsulta 12,4,1".
         loData.Sentencia = "sp_MELVIFEN_EntidadNegocioDireccionConsulta " + ID_EntidadNegocio +  "," + ID_EntidadNegocioDireccion +  "," +Tipo ;
         loData.GetData(ref lds_EntidadNegocioDireccion);
         return lds_EntidadNegocioDireccion;
     }
     
     #endregion

     #region Propiedades publicas

     public string BasedeDatos
         {
         get { return lSt_BasedeDatos; }
         set { lSt_BasedeDatos = value; }
         }
     public int ID_EntidadNegocio
     {
         get { return lIn_ID_EntidadaNegocio; }
         set { lIn_ID_EntidadaNegocio = value; }
     }

     public int ID_EntidadNegocioDireccion
     {
         get { return lIn_ID_EntidadaDireccion; }
         set { lIn_ID_EntidadaDireccion = value; }
     }
     public int Tipo
     {
         get { return lIn_Tipo; }
         set { lIn_Tipo = value; }
     }
     public int ID_PersonaUsuario
     {
         get { return lIn_ID_PersonaUsuario; }
         set { lIn_ID_PersonaUsuario = value; }
     }
     #endregion
    }
