/*
 * Reads and saves the detail rows of a procedure through stored procedures, returning each result
 * as a DataSet. Callers set BasedeDatos and the id and text properties. They then call
 * CargaProcedimientoDet to read by ID_Procedimiento, or GuardaProcedimientoDet to write every
 * detail field. Both methods build the command as one string, point the shared DataAccess at
 * BasedeDatos, pass the single DataSet field to GetData and return that field. Text values go
 * through EscapaTexto before being placed between single quotes.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;

    public class clsMELVIFEN_Cat_ProcedimientoDetalle
    {
        //Variables
        private int lI_ID_ProcedimientoDetalle;
        private int lI_ID_Procedimiento;
        private int lI_ID_Proceso;
        private int lI_Det_Secuencia;
        private string lSt_Det_SecuenciaCodigo;
        private string lSt_Det_ProcesoInicia;
        private string lSt_Det_ProcesoTermina;
        private string lSt_Det_ProcesoAntecesor;
        private string lSt_DataBase;
        DataAccess loData = new DataAccess();
        /// <summary>
        /// Passed by reference to GetData and returned by both methods, so a save and a load on one
        /// instance hand back the same field.
        /// </summary>
        DataSet ldsProcedimientoDet = new DataSet(); 

        public clsMELVIFEN_Cat_ProcedimientoDetalle()
        {
        }

        /// <summary>
        /// Doubles each single quote, so a value such as A'B becomes A''B and stays inside its
        /// quoted literal; null passes through as null.
        /// </summary>
        private static string EscapaTexto(string vTexto)
        {
            return vTexto == null ? null : vTexto.Replace("'", "''");
        }

        public DataSet CargaProcedimientoDet()
        {
            this.loData.DataBase = this.BasedeDatos;
            // The procedure takes ID_Procedimiento as its one positional argument; with id 12 the
            // command is sp_MELVIFEN_ProcedimientoDetCab 12.
            this.loData.Sentencia = "sp_MELVIFEN_ProcedimientoDetCab " + this.ID_Procedimiento.ToString().Trim();

            this.loData.GetData(ref ldsProcedimientoDet);
            return ldsProcedimientoDet;
        }
        public DataSet GuardaProcedimientoDet()
        {
            this.loData.DataBase = this.BasedeDatos;
            // Positional arguments must stay in the order the procedure expects: detail id,
            // procedure id, process id, sequence, then the four text fields. The procedure name
            // carries a fixed database prefix in T-SQL's database..procedure form.
            this.loData.Sentencia = "fh_ads..sp_MELVIFEN_ProcedimientoDetCabEdit " + this.ID_ProcedimientoDetalle.ToString().Trim() + "," + this.ID_Procedimiento.ToString().Trim() + "," + this.ID_Proceso.ToString().Trim() + ",";
            // Null text properties become empty strings before trimming, so Trim never sees null.
            // For example, ids 5, 2 and 7, sequence 1, code A'B and the rest empty give
            // ...DetCabEdit 5,2,7,1,'A''B','','',''.
            this.loData.Sentencia = this.loData.Sentencia + this.Det_Secuencia.ToString().Trim() + ",'" + EscapaTexto((this.Det_SecuenciaCodigo ?? "").Trim()) + "','" + EscapaTexto((this.Det_ProcesoInicia ?? "").Trim()) + "','" + EscapaTexto((this.Det_ProcesoTermina ?? "").Trim()) + "','";
            this.loData.Sentencia = this.loData.Sentencia + EscapaTexto((this.Det_ProcesoAntecesor ?? "").Trim()) + "'";
            this.loData.GetData(ref ldsProcedimientoDet);
            return ldsProcedimientoDet;
        }

        #region SET Y GET
        public int ID_ProcedimientoDetalle
        {
            // ID_ProcedimientoDetalle
            get
            {
                return lI_ID_ProcedimientoDetalle;
            }
            set
            {
                lI_ID_ProcedimientoDetalle = value;
            }
        }
        public int ID_Procedimiento
        {
            // ID_Procedimiento
            get
            {
                return lI_ID_Procedimiento;
            }
            set
            {
                lI_ID_Procedimiento = value;
            }
        }
        public int ID_Proceso
        {
            // ID_Proceso
            get
            {
                return lI_ID_Proceso;
            }
            set
            {
                lI_ID_Proceso = value;
            }
        }
        public int Det_Secuencia
        {
            // Det_Secuencia
            get
            {
                return lI_Det_Secuencia;
            }
            set
            {
                lI_Det_Secuencia = value;
            }
        }
        public string Det_SecuenciaCodigo
        {
            // Det_SecuenciaCodigo
            get
            {
                return lSt_Det_SecuenciaCodigo;
            }
            set
            {
                lSt_Det_SecuenciaCodigo = value;
            }
        }
        public string Det_ProcesoInicia
        {
            // Det_ProcesoInicia
            get
            {
                return lSt_Det_ProcesoInicia;
            }
            set
            {
                lSt_Det_ProcesoInicia = value;
            }
        }
        public string Det_ProcesoTermina
        {
            // Det_ProcesoTermina
            get
            {
                return lSt_Det_ProcesoTermina;
            }
            set
            {
                lSt_Det_ProcesoTermina = value;
            }
        }
        public string Det_ProcesoAntecesor
        {
            // Det_ProcesoAntecesor
            get
            {
                return lSt_Det_ProcesoAntecesor;
            }
            set
            {
                lSt_Det_ProcesoAntecesor = value;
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
        #endregion
    }
