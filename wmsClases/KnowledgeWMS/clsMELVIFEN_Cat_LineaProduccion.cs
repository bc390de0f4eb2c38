namespace KnowledgeWMS {
using System;
using System.Data;

    public class clsMELVIFEN_Cat_LineaProduccion {
        public clsMELVIFEN_Cat_LineaProduccion() { }
        
        private int lI_ID_LineaProduccion = 0;
        private int lI_ID_PersonaUsuario = 0;
        private string lSt_Lip_Clave = "";
        private string lSt_DataBase = "";
        private DataAccess oData = new DataAccess(); //Instance of the Data Access class
        private DataSet lDs_Resultado;
        private bool llog_lanzaExcepciones;


        /// <summary>
        /// Carga la informacion de la pagina
        /// </summary>
        /// <returns></returns>
        public DataSet CargaDatos()
        {
            // A fresh DataSet per call, so results from separate calls are never the same object.
            System.Data.DataSet lodsResultado = new System.Data.DataSet();

            this.oData.DataBase = this.DataBase;

            // An id of 0 or less becomes NULL for the query. The clave filter is omitted when null
            // or blank.
            this.oData.Sentencia =  "EXEC sp_MELVIFEN_LineaProduccionConsulta " +
                                    "@ID_LineaProduccion = " + (this.ID_LineaProduccion <= 0 ? "NULL": this.ID_LineaProduccion.ToString()) +
                                    (this.Lip_Clave == null || this.Lip_Clave.Trim().Length == 0 ? "" : ",@Lip_Clave = '"+this.Lip_Clave.Trim().Replace("'", "''")+"'");
            this.oData.GetData(ref lodsResultado);

            return lodsResultado;
        }

        /// <summary>
        /// Guarda la información en la base de datos
        /// </summary>
        /// <returns></returns>
        public bool Guarda()
        {
            bool llog_operacionCorrecta = false;
            System.Data.DataSet lodsResultado = new System.Data.DataSet();

            this.oData.DataBase = this.DataBase;

            // Here an id of 0 or less is sent as 0, not NULL, and the user is omitted when 0 or
            // less.
            this.oData.Sentencia =  "EXEC sp_MELVIFEN_LineaProduccion " +
                                    "@ID_LineaProduccion = " + (this.ID_LineaProduccion <= 0 ?"0":this.ID_LineaProduccion.ToString()) +
                                    (this.ID_PersonaUsuario <=0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString())+
                                    (this.Lip_Clave == null || this.Lip_Clave.Trim().Length == 0 ? "" : ",@Lip_Clave = '"+this.Lip_Clave.Trim().Replace("'", "''")+"'");
             try{
                 oData.GetData(ref lodsResultado);
                 llog_operacionCorrecta = true;
             }catch(Exception ex)
             {
                 // With lanzarExcepciones set this throws from generaResultado. Otherwise it
                 // returns false, with Resultado holding the error table.
                 this.generaResultado(1, ex.Message);
                 return llog_operacionCorrecta;
             }

             // The status is read from the last table returned, not the first. Its first row must
             // have an Error column, or the indexer throws outside the try.
             if (lodsResultado != null && lodsResultado.Tables.Count > 0 && lodsResultado.Tables[lodsResultado.Tables.Count - 1].Rows.Count > 0)
             {
                 this.Resultado = lodsResultado;
                 // Compared as text: Error 0 gives true, and any other value, such as 2, gives
                 // false.
                 llog_operacionCorrecta = lodsResultado.Tables[lodsResultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
             }
             else
             {
                 // An empty result counts as failure even though the procedure ran.
                 this.generaResultado(1, "La consulta devolvio una respuesta vacía.");
                 llog_operacionCorrecta = false;
             }

            return llog_operacionCorrecta;
        }

        /// <summary>
        /// genera una respuesta estandar y la pone en la propiedad Resultado
        /// </summary>
        /// <param name="Error"></param>
        /// <param name="ErrorDesc"></param>
        private void generaResultado(int Error, string ErrorDesc)
        {
            // Builds a one-row table with an Error column, so callers read Resultado the same way
            // as a procedure response.
            DataTable ldt_tabla = new DataTable();
            ldt_tabla.Columns.Add("Error", typeof(int));
            ldt_tabla.Columns.Add("ErrorDesc", typeof(string));
            DataRow ldr_dataRow = ldt_tabla.NewRow();
            ldr_dataRow["Error"] = Error;
            ldr_dataRow["ErrorDesc"] = ErrorDesc;
            ldt_tabla.Rows.Add(ldr_dataRow);
            DataSet lds_DataSet = new DataSet();
            lds_DataSet.Tables.Add(ldt_tabla);
            // Set before any throw, so Resultado holds the error even when an exception is raised.
            this.Resultado = lds_DataSet;
            //Si ocurrio un error y esta habilitado el lanzar excepciones
            //se lanza una excepcion con la descripcion del error
            if (Error > 0 && lanzarExcepciones)  //si no se guardó el registro
            {
                throw new Exception(ErrorDesc);
            }
        }

        /// <summary>
        /// Id del registro, este solo acepta valores mayores a 0
        /// </summary>
        public int ID_LineaProduccion
        {
            get { return lI_ID_LineaProduccion; }
            set { lI_ID_LineaProduccion = value; }
        }

        /// <summary>
        /// id del usuario, este dato solo se usa cuando se quiere guardar
        /// </summary>
        public int ID_PersonaUsuario
        {
            get { return lI_ID_PersonaUsuario; }
            set { lI_ID_PersonaUsuario = value; }
        }

        /// <summary>
        /// Descripcion de la linea de producción
        /// </summary>
        public string Lip_Clave
        {
            get { return lSt_Lip_Clave; }
            set { lSt_Lip_Clave = value; }
        }

        /// <summary>
        /// Nombre de la base de datos de trbajo
        /// </summary>
        public string DataBase
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }

        /// <summary>
        /// Resultado del ultimo dataset devuelto del store procedure
        /// </summary>
        public System.Data.DataSet Resultado
        {
            get { return lDs_Resultado; }
            set { lDs_Resultado = value; }
        }

        /// <summary>
        /// Determina si a cada cafayda lanza excepciones o no
        /// </summary>
        public bool lanzarExcepciones
        {
            get { return llog_lanzaExcepciones; }
            set { llog_lanzaExcepciones = value; }
        }

    }
}
