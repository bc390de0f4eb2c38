/*
 * Wraps calls to the inconformidad stored procedures. Each public method points the shared
 * DataAccess at a database, builds one EXEC statement from the current property values, runs it
 * through GetData with the shared dsInconformidad field and returns what that field then holds.
 * Callers set the properties first, then call Guarda to save or a query method to read. Only
 * Guarda catches failures: it records the message in ErrorInconformidad and returns false. The
 * other methods let exceptions from GetData reach the caller.
 */
namespace KnowledgeWMS {
using System;
using System.Data;

    public class clsMELVIFEN_Cat_Inconformidad : clsMELVIFEN_ClaseBase {
        /// <summary>
        /// Starts at -1, and Guarda reads back a generated ID only when this is exactly 0. Callers
        /// creating a record must therefore set it to 0 first.
        /// </summary>
        private int m_ID_Inconformidad = -1;
        private int m_ID_TipoInconformidad = -1;
        private int m_ID_CategoriaInconformidad = -1;
        private int m_ID_PersonaUsuario = -1;
        private int m_TipoConsulta = 0;
        private string m_inco_Descripcion = "";
        private DateTime m_inco_FechaRegistro;
        private string m_ErrorCat_Inconformidad = "";
        private string m_BasedeDatos = "";
        private int m_ID_Estatus = -1;

        DataAccess oData = new DataAccess();
        /// <summary>
        /// Shared by Guarda and all four query methods; each passes it to GetData by reference and
        /// then uses whatever it holds.
        /// </summary>
        private DataSet dsInconformidad;
        #region Métodos Públicos

        public clsMELVIFEN_Cat_Inconformidad() { 
            
        }

        #region Guarda

        public bool Guarda()
        {
            bool blnResultado = false;

            oData.DataBase = this.BasedeDatos;
            // Category ids of zero or below go out as -1, and product family ids of zero or below
            // as NULL, so an unset ID_ProductoFamilia (default 0) is sent as NULL. The description
            // is trimmed and its single quotes doubled to stay inside the quoted literal. A null
            // description throws here, before the try, so that error is not caught into
            // ErrorInconformidad.
            oData.Sentencia = "exec sp_MELVIFEN_inconformidadCabEdit @ID_Inconformidad = " + ID_Inconformidad + ",@ID_TipoInconformidad = " + ID_TipoInconformidad + ",@ID_CategoriaInconformidad = " + (ID_CategoriaInconformidad <= 0 ? "-1" : ID_CategoriaInconformidad.ToString()) + ",@ID_PersonaUsuario = " + ID_PersonaUsuario + ",@inco_Descripcion = '" + inco_Descripcion.Trim().Replace("'", "''") + "',@id_Estatus = " + ID_Estatus + ",@ID_ProductoFamilia = " + (ID_ProductoFamilia <= 0 ? "NULL" : ID_ProductoFamilia.ToString());
            
            try
            {
                oData.GetData(ref dsInconformidad);

                // Example: with ID_Inconformidad set to 0 and the first row returning 57, the
                // property becomes 57, so a later Guarda sends 57 instead of 0. A missing table or
                // row, or a non-numeric value, ends in the catch below.
                if (ID_Inconformidad == 0)
                    ID_Inconformidad = int.Parse(dsInconformidad.Tables[0].Rows[0]["ID_Inconformidad"].ToString());

                blnResultado = true;
            }
            catch (Exception ex)
            {
                // Failures from GetData, from reading the first row or from int.Parse end here;
                // the message is kept for the caller.
                this.ErrorInconformidad = ex.Message;
                blnResultado = false;
            }

            return blnResultado;
        }

        #endregion

        #region MuestraCatCategoria

        public DataSet MuestraCatInconformidad()
        {
            oData.DataBase = this.BasedeDatos;
            // Same parameter mapping as Guarda plus @Tipo from TipoConsulta (default 0). Nothing
            // is caught, so database errors reach the caller.
            oData.Sentencia = "exec sp_MELVIFEN_inconformidadCabConsulta @ID_Inconformidad = " + ID_Inconformidad + ",@ID_TipoInconformidad = " + ID_TipoInconformidad + ",@ID_CategoriaInconformidad = " + (ID_CategoriaInconformidad <= 0 ? "-1" : ID_CategoriaInconformidad.ToString()) + ",@ID_PersonaUsuario = " + ID_PersonaUsuario + ",@inco_Descripcion = '" + inco_Descripcion.Trim().Replace("'", "''") + "',@Tipo = " + TipoConsulta.ToString() + ",@id_Estatus = " + ID_Estatus + ",@ID_ProductoFamilia = " + (ID_ProductoFamilia <= 0 ? "NULL" : ID_ProductoFamilia.ToString());
            oData.GetData(ref dsInconformidad);

            return dsInconformidad;
        }

        public DataSet MuestraInconformidadComponentes()
        {
            this.oData.DataBase = this.BasedeDatos;
            // The leading 1 is positional. The family id is sent as is, so 0 goes out as 0 rather
            // than NULL, and a null ClaveProducto becomes an empty quoted string.
            this.oData.Sentencia = "exec sp_FH_MuestraInconformidadComponentes 1," + ID_ProductoFamilia + ",'" + (ClaveProducto ?? "").Replace("'", "''") + "'";
            oData.GetData(ref dsInconformidad);

            return dsInconformidad;
        }

        public DataSet CargaGradoInconformidad()
        {
            oData.DataBase = this.BasedeDatos;
            oData.Sentencia = "EXEC sp_MELVIFEN_InconformidadGradoConsulta ";
            oData.GetData(ref dsInconformidad);

            return dsInconformidad;
        }

        public DataSet CargaCombo()
        {
            // Uses the fixed database name FH_CIL instead of BasedeDatos; the other methods set
            // DataBase again before running.
            oData.DataBase = "FH_CIL";
            oData.Sentencia = "EXEC sp_MELVIFEN_ConsultaCatInconformidad ";
            oData.GetData(ref dsInconformidad);

            return dsInconformidad;
        }

        #endregion

        

        #endregion

        #region Propiedades
        public int ID_Inconformidad
        {
            get { return m_ID_Inconformidad; }
            set { m_ID_Inconformidad = value; }
        }

        public int ID_TipoInconformidad
        {
            get { return m_ID_TipoInconformidad; }
            set { m_ID_TipoInconformidad = value; }
        }

        public int ID_CategoriaInconformidad
        {
            get { return m_ID_CategoriaInconformidad; }
            set { m_ID_CategoriaInconformidad = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return m_ID_PersonaUsuario; }
            set { m_ID_PersonaUsuario = value; }
        }

        public string inco_Descripcion
        {
            get { return m_inco_Descripcion; }
            set { m_inco_Descripcion = value; }
        }

        public string ErrorInconformidad
        {
            get { return m_ErrorCat_Inconformidad; }
            set { m_ErrorCat_Inconformidad = value; }
        }

        public string BasedeDatos
        {
            get { return m_BasedeDatos; }
            set { m_BasedeDatos = value; }
        }

        public DateTime inco_FechaRegistro
        {
            get { return m_inco_FechaRegistro; }
            set { m_inco_FechaRegistro = value; }
        }

        public int ID_Estatus
        {
            get { return m_ID_Estatus; }
            set { m_ID_Estatus = value; }
        }

        public int TipoConsulta
        {
            get { return m_TipoConsulta; }
            set { m_TipoConsulta = value; }
        }

        public int ID_ProductoFamilia { get; set; }

        public string ClaveProducto { get; set; }

        public string Sentencia { get; set; }

        private int lI_Tipo;

        public int Tipo
        {
            get { return this.lI_Tipo; }
            set { this.lI_Tipo = value; }
        }

        #endregion
    }
}
