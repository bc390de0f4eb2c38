/*
 * Reads, lists and saves process records through stored procedures, each returning the instance's
 * single DataSet field after GetData. Callers set BasedeDatos and the properties a method uses,
 * then call it. Every method rewrites the shared DataAccess's DataBase and Sentencia, so command
 * text from one call does not carry into the next. String fields start empty and Idioma starts as
 * es-MX, so a fresh object can run CargaProceso without Trim meeting null. Quoted text goes
 * through EscapaTexto.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;

    public class clsMELVIFEN_Cat_Proceso
    {
        DataAccess loData = new DataAccess();
        DataSet ldsProceso = new DataSet();
        private int lI_ID_Proceso = 0;
        private int lI_ID_Estatus = 0;
        private int lI_ID_PersonaUsuario = 0;
        private int lI_ID_ProcedimientoTipo = 0;
        private string lSt_Prc_Nombre = "";
        private string lSt_Prc_Nombre_EN_US = "";
        private string lSt_Prc_Giro = "";
        private string lSt_Prc_ImgProceso = "";
        private string lSt_DataBase = "";
        /// <summary>
        /// Read directly by ConsultaProcesosAbiertos and through ID_Incidencia by CargaProceso;
        /// both call Trim on it, so it must not be null.
        /// </summary>
        private string vID_Incidencia = ""; 
        private string vIdioma = "es-MX";//Idioma
        
        public clsMELVIFEN_Cat_Proceso()
        {
        }

        /// <summary>
        /// Doubles single quotes, so A'B becomes A''B inside a quoted literal; null stays null.
        /// </summary>
        private static string EscapaTexto(string vTexto)
        {
            return vTexto == null ? null : vTexto.Replace("'", "''");
        }

        /// <summary>
        /// Returns object rather than DataSet, so callers must cast; the procedure is called with
        /// no arguments.
        /// </summary>
        public object CargaProcesosTarimas()
        {
            this.loData.DataBase = this.BasedeDatos;
            this.loData.Sentencia = "sp_MELVIFEN_ProcesoTarimas ";
            this.loData.GetData(ref this.ldsProceso);
            return ldsProceso;
        }

        public DataSet CargaProceso()
        {
            loData.DataBase = BasedeDatos;
            // Prc_Nombre and ID_Incidencia are trimmed directly, so neither may be null. Idioma is
            // escaped but not trimmed and goes to the named @lang parameter after the positional
            // ones. With id 3, name Caja, status 1, type 2 and incidence 7, the command is
            // sp_MELVIFEN_ProcesoCabConsulta 3,'Caja',1,2,'7',@lang='es-MX'.
            loData.Sentencia = "sp_MELVIFEN_ProcesoCabConsulta " + ID_Proceso.ToString() + ",'" +
                EscapaTexto(Prc_Nombre.Trim()) + "'," + ID_Estatus.ToString().Trim() + "," + ID_ProcedimientoTipo + ",'" + EscapaTexto(ID_Incidencia.Trim()) +
                "',@lang='" + EscapaTexto(this.Idioma) + "'";
            loData.GetData(ref ldsProceso);
            return ldsProceso;
        }

        public DataSet ConsultaProcesosAbiertos()
        {
            this.loData.DataBase = this.BasedeDatos;
            // The user parameter is appended only for ids above zero. Incidence 12 with user 0
            // gives @ID_Incidencia = '12', and with user 34 the command adds ,@ID_PersonaUsuario =
            // 34.
            this.loData.Sentencia = "sp_MELVIFEN_ConsultaProcesosAbiertos @ID_Incidencia = '" + EscapaTexto(this.vID_Incidencia.Trim()) + "'" + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString());
            this.loData.GetData(ref this.ldsProceso);
            return this.ldsProceso;
        }

        public DataSet GuardaProceso()
        {
            loData.DataBase = BasedeDatos;
            // Argument order is id, status, name, English name, giro, image, user, type. Every
            // string property is trimmed, so none may be null. The procedure name carries a fixed
            // database prefix in database..procedure form.
            loData.Sentencia = "EXECUTE fh_ads..sp_MELVIFEN_ProcesoCabEdit " + ID_Proceso.ToString() + "," + ID_Estatus.ToString().Trim() + ",'" +
                EscapaTexto(Prc_Nombre.ToString().Trim()) + "','" + EscapaTexto(Prc_Nombre_EN_US.ToString().Trim()) + "','" + EscapaTexto(Prc_Giro.ToString().Trim()) + "','" + EscapaTexto(Prc_ImgProceso.ToString().Trim()) + "'," + ID_PersonaUsuario.ToString().Trim() + "," + ID_ProcedimientoTipo.ToString().Trim();
            loData.GetData(ref ldsProceso);
            return ldsProceso;
        }

        public DataSet CargaProcesoCV()
        {
            loData.DataBase = BasedeDatos;
            // Uses only ID_Proceso and Prc_Nombre; other properties have no effect on this call.
            loData.Sentencia = "sp_MELVIFEN_ProcedimientoCabEditCV " + ID_Proceso.ToString().Trim() + ",'" + EscapaTexto(Prc_Nombre.ToString().Trim()) + "'";
            loData.GetData(ref ldsProceso);
            return ldsProceso;
        }


        //*****************************Metodos SET, GET*********************************//
        #region SET Y GET
        public int ID_Proceso
        {
            // Obtiene o establece el ID_Proceso del Proceso
            get
            {
                return lI_ID_Proceso;
            }
            set
            {
                lI_ID_Proceso = value;
            }
        }
        public int ID_Estatus
        {
            // Obtiene o establece el ID_Estatus del Proceso
            get
            {
                return lI_ID_Estatus;
            }
            set
            {
                lI_ID_Estatus = value;
            }
        }

        public int ID_PersonaUsuario
        {
            // Obtiene o establece el ID_PersonaUsuario del Proceso
            get
            {
                return lI_ID_PersonaUsuario;
            }
            set
            {
                lI_ID_PersonaUsuario = value;
            }
        }

        public int ID_ProcedimientoTipo
        {
            // Obtiene o establece el ID_ProcedimientoTipo del Proceso
            get
            {
                return lI_ID_ProcedimientoTipo;
            }
            set
            {
                lI_ID_ProcedimientoTipo = value;
            }
        }
        
        public string Prc_Nombre
        {
            // Prc_Nombre
            get
            {
                return lSt_Prc_Nombre;
            }
            set
            {
                lSt_Prc_Nombre = value;
            }
        }

        public string Prc_Nombre_EN_US
        {
            // Prc_Nombre_EN_US
            get
            {
                return lSt_Prc_Nombre_EN_US;
            }
            set
            {
                lSt_Prc_Nombre_EN_US = value;
            }
        }
        public string Prc_Giro
        {
            // Giro del Proceso
            get
            {
                return lSt_Prc_Giro;
            }
            set
            {
                lSt_Prc_Giro = value;
            }
        }

        public string Prc_ImgProceso
        {
            // ImagenProceso
            get
            {
                return lSt_Prc_ImgProceso;
            }
            set
            {
                lSt_Prc_ImgProceso = value;
            }
        }

        // BasedeDatos
        public string BasedeDatos
        {
            get
            {
                return lSt_DataBase;
            }
            set
            {
                lSt_DataBase = value;
            }
        }

        public string ID_Incidencia
        {
            get
            {
                return this.vID_Incidencia;
            }
            set
            {
                this.vID_Incidencia = value;
            }
        }

        public string Idioma
        {
            get
            {
                return this.vIdioma;
            }
            set
            {
                this.vIdioma = value;
            }
        }
        #endregion
    }
