/*
 * Loads procedure-type lists for a user through two stored procedures that take the same four
 * positional arguments. Those arguments are Tipo, ID_ProcedimientoTipo, the quoted Ppr_Descripcion
 * filter and ID_PersonaUsuario. Callers set those properties and BasedeDatos, then call either
 * method. Each method rebuilds the command, points the shared DataAccess at BasedeDatos and
 * returns the one DataSet field after GetData.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;

    public class clsMELVIFEN_Cat_ProcedimientoTipo
    {
        //Variables
        private int lI_ID_ProcedimientoTipo;
        private int lI_Tipo;
        private int lI_ID_PersonaUsuario;
        private string lSt_Ppr_Descripcion;
        private string lSt_DataBase;
        DataAccess loData = new DataAccess();
        /// <summary>
        /// Result field shared by both load methods and passed by reference to GetData.
        /// </summary>
        DataSet ldsCatGiro = new DataSet(); 

        public clsMELVIFEN_Cat_ProcedimientoTipo()
        {
        }

        /// <summary>
        /// Doubles single quotes so the description stays within its quoted literal; null stays
        /// null.
        /// </summary>
        private static string EscapaTexto(string vTexto)
        {
            return vTexto == null ? null : vTexto.Replace("'", "''");
        }

        public DataSet CargaComboProTipo()
        {
            this.loData.DataBase = this.BasedeDatos;
            // A null description becomes an empty string before Trim. With Tipo 1, id 0,
            // description A'B and user 9, the command ends 1,0,'A''B',9. The user id is
            // concatenated without ToString, which C# applies implicitly.
            this.loData.Sentencia = "sp_MELVIFEN_ConsultaCatProcedimeintoTipo " + this.Tipo.ToString().Trim() + "," + this.ID_ProcedimientoTipo.ToString().Trim() + ",'" + EscapaTexto((this.Ppr_Descripcion ?? string.Empty).Trim()) + "'," + this.ID_PersonaUsuario;

            this.loData.GetData(ref ldsCatGiro);
            return ldsCatGiro; 
        }
        public DataSet CargaComboProTipoGlobal()
        {
            this.loData.DataBase = this.BasedeDatos;
            // Same arguments as CargaComboProTipo and only the procedure name differs, so both
            // commands must keep their argument order in step.
            this.loData.Sentencia = "sp_MELVIFEN_ConsultaCatProcedimeintoTipoGlobal " + this.Tipo.ToString().Trim() + "," + this.ID_ProcedimientoTipo.ToString().Trim() + ",'" + EscapaTexto((this.Ppr_Descripcion ?? string.Empty).Trim()) + "'," + this.ID_PersonaUsuario;

            this.loData.GetData(ref ldsCatGiro);
            return ldsCatGiro; 
        }
        #region SET Y GET
        public int ID_ProcedimientoTipo
        {
            // ID_ProcedimientoTipo        
            get
            {
                return lI_ID_ProcedimientoTipo;
            }
            set
            {
                lI_ID_ProcedimientoTipo = value;
            }
        }
        public int Tipo
        {
            // Tipo
            get
            {
                return lI_Tipo;
            }
            set
            {
                lI_Tipo = value;
            }
        }

        public int ID_PersonaUsuario
        {
            // ID Usuario
            get
            {
                return lI_ID_PersonaUsuario;
            }
            set
            {
                lI_ID_PersonaUsuario = value; 
            }
        }
        public string Ppr_Descripcion
        {
            // Ppr_Descripcion
            get
            {
                return lSt_Ppr_Descripcion;
            }
            set
            {
                lSt_Ppr_Descripcion = value;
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
