using System.Data;

namespace DorveRen
{
    /// <summary>
    ///     Guarda los datos de paqueteria FedEx de un envio (guia, o referencia y codigo postal) que reune
    ///     clsMELVIFEN_Prc_impFedex.GuardaInfoBrivotix.
    /// </summary>
    public class clsMELVIFEN_Prc_impFedex
    {
        #region Propiedades

        public string CP { get; set; }

        public string Referencia { get; set; }

        public string Guia { get; set; }

        public string BaseDatos { get; set; }

        #endregion

        #region Metodos

        /// <summary>
        ///     Guarda la guia FedEx del envio.
        /// </summary>
        public bool GuardaInfoGuia()
        {
            return Guarda("1");
        }

        /// <summary>
        ///     Guarda la referencia FedEx y el codigo postal del envio, cuando no hay guia.
        /// </summary>
        public bool GuardaInfoReferencia()
        {
            return Guarda("6");
        }

        /// <summary>
        /// Always sends guia, referencia and CP together, whatever the tipo. Returns false only
        /// when the procedure gives back no result set at all.
        /// </summary>
        private bool Guarda(string Tipo)
        {
            DataAccess da = new DataAccess();
            DataSet ds = new DataSet();

            da.DataBase = BaseDatos;
            da.Sentencia = "EXEC SP_MELVIFEN_ImpPaqueteriaA @tipo = " + Tipo
                + ",@ImpPaq_Guia = " + Texto(Guia)
                + ",@ImpPaq_Referencia = " + Texto(Referencia)
                + ",@ImpPaq_CP = " + Texto(CP);
            da.GetData(ref ds);

            if (ds.Tables.Count == 0)
            {
                return false;
            }

            // Only the last result set is checked, so results the procedure returns before it are
            // ignored.
            DataTable dt = ds.Tables[ds.Tables.Count - 1];

            // A last table with no Error column or no rows counts as success. An Error value of "
            // 0 " also succeeds after trimming, while "2" returns false.
            return !(dt.Columns.Contains("Error") && dt.Rows.Count > 0 && dt.Rows[0]["Error"].ToString().Trim() != "0");
        }

        private static string Texto(string Valor)
        {
            // A null or blank value becomes an unquoted NULL. Anything else is trimmed, its quotes
            // are doubled, and it is wrapped in quotes, so " a'b " becomes 'a''b'.
            return Valor == null || Valor.Trim().Length == 0 ? "NULL" : "'" + Valor.Trim().Replace("'", "''") + "'";
        }

        #endregion
    }
}
