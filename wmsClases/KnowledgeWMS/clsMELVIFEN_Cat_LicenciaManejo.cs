/*
 * Runs sp_MELVIFEN_LicenciaManejo in three modes chosen by @tipo: 0 to load records, 1 to save and
 * 2 for a plain list. CargaLicencia and GuardaLicencia send the identical set of parameters and
 * differ only in @tipo, so the procedure alone decides between reading and writing. Each method
 * uses the shared dsLicencia field with GetData and returns it, without catching errors.
 */
namespace KnowledgeWMS {
using System;
using System.Data;

    public class clsMELVIFEN_Cat_LicenciaManejo {
        public clsMELVIFEN_Cat_LicenciaManejo(){ }

        private int lI_ID_Estatus = 0;
        private int lI_ID_PersonaUsuario = 0;
        private int lI_ID_LicenciaManejo = 0;
        private int lI_ID_LicenciaManejoTipo = 0;
        private string lSt_Lic_Descripcion = "";
        private string lSt_Lic_Clave = "";
        /// <summary>
        /// No initializer, so it is null until BasedeDatos is set; the three methods pass it to
        /// DataAccess as is.
        /// </summary>
        private string lSt_DataBase;
        private DataAccess loData = new DataAccess();

        private DataSet dsLicencia = new DataSet();

        public DataSet CargaLicencia() {
            this.loData.DataBase = BasedeDatos;

            // Ints are sent unquoted, and the two strings are trimmed, quote-doubled and quoted.
            // Setting Lic_Clave or Lic_Descripcion to null makes ToString throw. Example: all ids
            // 0 and empty strings give @tipo = 0 with every id 0 and both text parameters ''.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_LicenciaManejo @tipo = 0 , @ID_LicenciaManejo  = " + this.ID_LicenciaManejo.ToString().Trim() +
                ", @ID_LicenciaManejoTipo   = " + this.ID_LicenciaManejoTipo.ToString().Trim() +
                ", @ID_PersonaUsuario   = " + this.ID_PersonaUsuario.ToString().Trim()+
                ", @ID_Estatus  = " + this.ID_Estatus.ToString().Trim()+
                ", @Lic_Clave  = '" + this.Lic_Clave.ToString().Trim().Replace("'", "''")+ "'"+
                ", @Lic_Descripcion = '" + this.Lic_Descripcion.ToString().Trim().Replace("'", "''")+"'";
            this.loData.GetData(ref dsLicencia);
            return this.dsLicencia;
        }
        public DataSet GuardaLicencia() {
            this.loData.DataBase = BasedeDatos;

            // Identical to the CargaLicencia statement except for @tipo = 1, so any change to the
            // parameter list should be made in both places.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_LicenciaManejo @tipo = 1 , @ID_LicenciaManejo  = " + this.ID_LicenciaManejo.ToString().Trim() +
                ", @ID_LicenciaManejoTipo   = " + this.ID_LicenciaManejoTipo.ToString().Trim() +
                ", @ID_PersonaUsuario   = " + this.ID_PersonaUsuario.ToString().Trim() +
                ", @ID_Estatus  = " + this.ID_Estatus.ToString().Trim() +
                ", @Lic_Clave  = '" + this.Lic_Clave.ToString().Trim().Replace("'", "''") + "'" +
                ", @Lic_Descripcion = '" + this.Lic_Descripcion.ToString().Trim().Replace("'", "''") + "'";
            this.loData.GetData(ref dsLicencia);
            return this.dsLicencia;
        }

        public DataSet CargaComboLicencia()
        {
            this.loData.DataBase = BasedeDatos;
            // Sends only the mode and ignores every property.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_LicenciaManejo @tipo = 2 ";
            this.loData.GetData(ref dsLicencia);
            return this.dsLicencia;
        }

        public int ID_LicenciaManejo
        {
            get { return lI_ID_LicenciaManejo; }
            set { lI_ID_LicenciaManejo = value; }
        }

        public int ID_LicenciaManejoTipo
        {
            get { return lI_ID_LicenciaManejoTipo; }
            set { lI_ID_LicenciaManejoTipo = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return lI_ID_PersonaUsuario; }
            set { lI_ID_PersonaUsuario = value; }
        }

        public int ID_Estatus
        {
            get { return lI_ID_Estatus; }
            set { lI_ID_Estatus = value; }
        }

        public string Lic_Clave
        {
            get { return lSt_Lic_Clave; }
            set { lSt_Lic_Clave = value; }
        }

        public string Lic_Descripcion
        {
            get { return lSt_Lic_Descripcion; }
            set { lSt_Lic_Descripcion = value; }
        }

        public string BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }
    }
}
