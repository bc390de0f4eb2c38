/*
 * Holds the values describing a file stored on the server and turns them into stored procedure
 * calls that save, list or validate that file's record. Callers fill the public fields first, then
 * call one method. Each method builds its Exec statement from the current field values, passing
 * every text value through TextoSql. Saving runs through the base class's Sentencia and GeneraSet
 * and reports its outcome in the return value, ErroRelacionArchivo and Rea_Url. Listing and
 * validating open their own DataAccess on BaseDeDatos and hand back the raw DataSet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

    /// <summary>
    /// Clase de archivos que se almacenan en el server
    /// </summary>
   public class cs_MELVIFEN_RelacionArchivo : clsMELVIFEN_ClaseBase
    {
        /// <summary>
        /// Set only on failure, either from the procedure's ErrorDesc or from an exception message;
        /// a later successful save leaves the old text in place.
        /// </summary>
        public string ErroRelacionArchivo = "";
        /// <summary>
        /// Written into the statement as a bare number without quotes, unlike the text fields.
        /// </summary>
        public int ID_Persona = 0;
        public string Producto = "";
        public string Rea_Aduana = "";
        public string Rea_NumeroControl = "";
        public string Rea_Factura = "";
        public string Rea_Bulto = "";
        public string Rea_Archivo = "";
        public string Rea_NombreArchivo = "";
        public string Rea_ExtensionArchivo = "";
        /// <summary>
        /// Sent to the save procedure and, after a successful save, replaced by the ErrorDesc value
        /// the procedure returns.
        /// </summary>
        public string Rea_Url = "";
        public string Rea_Notas = "";
        public string Rea_TicketSalida = "";
        /// <summary>
        /// Read only by ValidaRelacionArchivo.
        /// </summary>
        public string ClaveAduana = "";
        /// <summary>
        /// Constructor para la clase de archivos que se almacenan en el server
        /// </summary>
        public cs_MELVIFEN_RelacionArchivo()
        {

        }

        /// <summary>
        /// Recorta el valor y duplica las comillas simples para usarlo dentro de una cadena SQL
        /// </summary>
        private static string TextoSql(string valor)
        {
            // Trimming happens before doubling, so " O'Neil " becomes "O''Neil". A null field
            // would throw here, but every field starts as an empty string.
            return valor.Trim().Replace("'", "''");
        }

        /// <summary>
        /// Guarda los datos del archivo almacenados en el server
        /// </summary>
        /// <returns></returns>
        public Boolean GuardaRelacionArchivo()
        {
            Boolean regresa = false;
            DataSet data = new DataSet();
            try
            {
                // The statement is stored in Sentencia before GeneraSet runs, because GeneraSet
                // takes no arguments.
                Sentencia = "Exec sp_MELVIFEN_RelacionArchivo " +
                                        "@ID_Persona = " + ID_Persona.ToString() +
                                        ",@Producto = '" + TextoSql(Producto) +
                                        "',@Rea_Aduana = '" + TextoSql(Rea_Aduana) +
                                        "',@Rea_NumeroControl = '" + TextoSql(Rea_NumeroControl) +
                                        "',@Rea_Factura = '" + TextoSql(Rea_Factura) +
                                        "',@Rea_Bulto = '" + TextoSql(Rea_Bulto) +
                                        "',@Rea_Archivo = '" + TextoSql(Rea_Archivo) +
                                        "',@Rea_NombreArchivo = '" + TextoSql(Rea_NombreArchivo) + 
                                        "',@Rea_ExtensionArchivo= '" + TextoSql(Rea_ExtensionArchivo) +
                                        "',@Rea_Url = '" + TextoSql(Rea_Url) +
                                        "',@Rea_Notas = '" + TextoSql(Rea_Notas) +
            		                    "',@Rea_TicketSalida = '" + TextoSql(Rea_TicketSalida) +  "'" ;

                data = GeneraSet();

                // The first row's Error column decides the outcome: for example "0" counts as
                // success and "3" as failure. A missing table, no rows or a non-numeric Error
                // throws and ends in the catch block.
                if (int.Parse(data.Tables[0].Rows[0]["Error"].ToString()) > 0)
                {
                    ErroRelacionArchivo = data.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                    regresa = false;
                }
                else
                {
                    // On success the ErrorDesc column carries the value kept in Rea_Url, not an
                    // error text.
                    Rea_Url = data.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                    regresa = true;
                }
            }
            catch (Exception ex)
            {
                regresa = false;
                // Any exception, from building the statement to reading the result, becomes a
                // false return with its message kept.
                ErroRelacionArchivo = ex.Message;
            }

            return regresa;
        }
        /// <summary>
        /// Regresa el listado de archivos almacenados en el server
        /// </summary>
        /// <returns></returns>
        public DataSet BuscaRelacionArchivo()
        {
            DataSet Dataset = new DataSet();
            // Uses its own DataAccess instead of Sentencia and GeneraSet, so this method changes
            // no save state, and any exception from GetData reaches the caller.
            DataAccess DA = new DataAccess();
            DA.DataBase = BaseDeDatos;
            DA.Sentencia = "Exec sp_Consulta_MELVIFEN_RelacionArchivo @Producto = '" + TextoSql(Producto) +
                                        "',@Rea_Aduana = '" + TextoSql(Rea_Aduana) +
                                        "',@Rea_NumeroControl = '" + TextoSql(Rea_NumeroControl) +
                                        "',@Rea_Factura = '" + TextoSql(Rea_Factura) +
                                        "',@Rea_Bulto = '" + TextoSql(Rea_Bulto) +
                                        "',@Rea_TicketSalida = '" + TextoSql(Rea_TicketSalida) + "'";

            DA.GetData(ref Dataset);
            return Dataset;
        }

        /// <summary>
        /// Valida la relación de archivos almacenados en el server
        /// </summary>
        /// <returns></returns>
        public DataSet ValidaRelacionArchivo()
        {
            DataSet Dataset = new DataSet();
            DataAccess DA = new DataAccess();
            DA.DataBase = BaseDeDatos;
            // Uses the same filters as the listing, except that ClaveAduana is passed in place of
            // Rea_TicketSalida.
            DA.Sentencia = "Exec sp_MELVIFEN_ValidaRelacionArchivoN @Producto = '" + TextoSql(Producto) +
                                        "',@Rea_Aduana = '" + TextoSql(Rea_Aduana) +
                                        "',@Rea_NumeroControl = '" + TextoSql(Rea_NumeroControl) +
                                        "',@Rea_Factura = '" + TextoSql(Rea_Factura) +
                                        "',@Rea_Bulto = '" + TextoSql(Rea_Bulto) +
                                         "',@ClaveAduana = '" + TextoSql(ClaveAduana)+
                                        "'";

            DA.GetData(ref Dataset);
            return Dataset;
        }
    }
