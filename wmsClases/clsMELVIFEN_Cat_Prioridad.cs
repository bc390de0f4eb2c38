/*
 * Runs two stored-procedure reads for a user and hands back their results as a DataSet. A caller
 * sets BasedeDatos and ID_PersonaUsuario first. Each load method then copies BasedeDatos onto the
 * shared DataAccess object and builds an Exec command whose only argument is the user id. It calls
 * GetData with the one DataSet field this instance owns.
 */
using System.Data;
using System.Web;
using System.Data.SqlClient;

    public class clsMELVIFEN_Cat_Prioridad
    {
        //Variables
        private int lI_ID_Prioridad;
        private int li_Id_PersonaUsuario;
        private string lSt_Pri_nombre;
        private string lSt_Pri_Nombre_EN_US;
        private string lSt_DataBase;
        /// <summary>
        /// Shared by both load methods; each call resets its DataBase and Sentencia, so no setting
        /// carries over from the previous call.
        /// </summary>
        DataAccess loData = new DataAccess();
        /// <summary>
        /// The same field is passed by reference to GetData and returned by both CargaCombo and
        /// CargaComboMotivo.
        /// </summary>
        DataSet ldsEstatus = new DataSet(); 

        public clsMELVIFEN_Cat_Prioridad()
        {
        }
        public DataSet CargaCombo()
        {
            this.loData.DataBase = this.BasedeDatos;
            // The user id is an int, so ToString gives plain digits; with ID_PersonaUsuario 0 the
            // command ends in @id_PersonaUsuario=0.
            this.loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatPrioridad @id_PersonaUsuario=" + this.ID_PersonaUsuario.ToString();

            this.loData.GetData(ref ldsEstatus);
            return ldsEstatus;
        }

        public DataSet CargaComboMotivo()
        {
            this.loData.DataBase = this.BasedeDatos;
            this.loData.Sentencia = "Exec sp_MELVIFEN_ConsultaComboEstatus @id_PersonaUsuario=" + this.ID_PersonaUsuario.ToString();

            this.loData.GetData(ref ldsEstatus);
            return ldsEstatus; 
        }


        #region SET Y GET
        public int ID_Prioridad
        {
            // Obtiene o establece el ID_ de la Prioridad
            get
            {
                return lI_ID_Prioridad;
            }
            set
            {
                lI_ID_Prioridad = value;
            }
        }


        public string BasedeDatos
        {
            // BasedeDatos
            get
            {
                return lSt_DataBase;
            }
            set
            {
                lSt_DataBase = value;
            }
        }

        public string Pri_nombre
        {
            // Pri_nombre
            get
            {
                return lSt_Pri_nombre;
            }
            set
            {
                lSt_Pri_nombre = value;
            }
        }

        public string Pri_Nombre_EN_US
        {
            // Pri_Nombre_EN_US
            get
            {
                return lSt_Pri_Nombre_EN_US;
            }
            set
            {
                lSt_Pri_Nombre_EN_US = value;
            }
        }

        public int ID_PersonaUsuario
        {
            // ID_PersonaUsuario
            get
            {
                return li_Id_PersonaUsuario;
            }
            set
            {
                li_Id_PersonaUsuario = value;
            }
        }     

        #endregion
    }
