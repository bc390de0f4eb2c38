/*
 * Queries accounting-account records through the inherited Sentencia and GeneraSet. The filter
 * properties are turned into named parameters of one stored procedure, and the resulting DataSet
 * is returned.
 */
namespace Wms_Classes
{
    using System;
    using System.Data;
    
    public class clsMELVIFEN_Cat_EntidadCuentaContable : clsMELVIFEN_ClaseBase
    {
        private int oa;
        public int ID_EntidadCuentaContable
        {
            get
            {
                return this.oa;
            }
            set
            {
                this.oa = value;
            }
        }

        private int ob;
        public int ID_Estatus
        {
            get
            {
                return this.ob;
            }
            set
            {
                this.ob = value;
            }
        }

        private int oc;
        public int ID_PersonaRegistra
        {
            get
            {
                return this.oc;
            }
            set
            {
                this.oc = value;
            }
        }

        private string od;
        public string Enc_Nombre
        {
            get
            {
                return this.od;
            }
            set
            {
                this.od = value;
            }
        }
        
        public clsMELVIFEN_Cat_EntidadCuentaContable()
        {
            
        }
        
        public DataSet EntidadCuentaContableConsulta()
        {
            // Ids of zero or less and a null or blank Enc_Nombre become NULL. Enc_Nombre is
            // checked after trimming but sent untrimmed with its apostrophes doubled, so " ab " is
            // sent as ' ab '. ID_PersonaRegistra is not sent.
            this.Sentencia = "EXEC sp_MELVIFEN_EntidadCuentaContableConsulta @ID_EntidadCuentaContable = " + ((this.ID_EntidadCuentaContable <= 0) ? "NULL" : this.ID_EntidadCuentaContable.ToString()) + ",@ID_Estatus = " + ((this.ID_Estatus <= 0) ? "NULL" : this.ID_Estatus.ToString()) + ",@Enc_Nombre = " + (((this.Enc_Nombre == null) || (this.Enc_Nombre.Trim().Length == 0)) ? "NULL" : "'" + this.Enc_Nombre.Replace("'", "''") + "'") + "";
            return this.GeneraSet();
        }
    }
}
