/*
 * Runs sp_MELVIFEN_PersonaFisicaEntidad with positional arguments built from the object's IDs, and
 * a separate query sp_MELVIFEN_UniformesConsulta keyed on ID_PersonaFisica, through one DataAccess
 * and one shared DataSet field. The caller sets the IDs and BasedeDatos, then calls a method. The
 * three PersonaFisicaEntidad methods send the same five values and differ only in the leading 0, 1
 * or 2.
 */
using System;
using System.Data;
using System.Data.SqlClient;



using System.Web.Configuration;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_PersonaFisicaEntidad
    {
        int li_ID_PersonaFisicaEntidad=0;
        int li_ID_PersonaFisica=0;
        int li_ID_PersonaEntidad=0;
        int li_ID_PersonaUsuario=0;
        int li_ID_Estatus=0;
        /// <summary>
        /// No initializer, so it is null until BasedeDatos is assigned, and that null is what
        /// reaches loData.DataBase if the caller skips it.
        /// </summary>
        string lSt_DataBase;

        DataSet ds = new DataSet();
        DataAccess loData = new DataAccess();

        public clsMELVIFEN_PersonaFisicaEntidad()
        {

        }

        public DataSet CargaPersonaFisicaEntidad()
        {
            loData.DataBase = BasedeDatos;
            // Arguments are positional, so their order must match the procedure's parameter list:
            // action code, ID_PersonaUsuario, ID_PersonaFisicaEntidad, ID_PersonaFisica,
            // ID_PersonaEntidad, ID_Estatus. Each ID is sent as a quoted string. With
            // ID_PersonaUsuario 5 and the rest 0 the text is exec sp_MELVIFEN_PersonaFisicaEntidad
            // 0,'5','0','0','0','0'.
            loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaEntidad 0,'" + this.ID_PersonaUsuario.ToString().Trim()
                              + "','" + this.ID_PersonaFisicaEntidad.ToString().Trim()
                              + "','" + this.ID_PersonaFisica.ToString().Trim()
                              + "','" + this.ID_PersonaEntidad.ToString().Trim()
                              + "','" + this.ID_Estatus.ToString().Trim() + "'";

            // Fills the shared ds field by ref, and that field is returned.
            loData.GetData(ref ds); 

            return ds;
        }

        public DataSet CargaUniformes()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "exec sp_MELVIFEN_UniformesConsulta @Id_persona=" + this.ID_PersonaFisica.ToString().Trim()+"";
                   

            loData.GetData(ref ds);

            return ds;
        }

        public DataSet GuardaPersonaFisicaEntidad()
        {
            loData.DataBase = BasedeDatos;
            // Same argument order as CargaPersonaFisicaEntidad with leading value 1.
            loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaEntidad 1,'" + this.ID_PersonaUsuario.ToString().Trim()
                              + "','" + this.ID_PersonaFisicaEntidad.ToString().Trim()
                              + "','" + this.ID_PersonaFisica.ToString().Trim()
                              + "','" + this.ID_PersonaEntidad.ToString().Trim()
                              + "','" + this.ID_Estatus.ToString().Trim() + "'";

            loData.GetData(ref ds);

            return ds;
        }

        public DataSet BorraPersonaFisicaEntidad()
        {
            loData.DataBase = BasedeDatos;
            // Same argument order with leading value 2.
            loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaEntidad 2,'" + this.ID_PersonaUsuario.ToString().Trim()
                              + "','" + this.ID_PersonaFisicaEntidad.ToString().Trim()
                              + "','" + this.ID_PersonaFisica.ToString().Trim()
                              + "','" + this.ID_PersonaEntidad.ToString().Trim()
                              + "','" + this.ID_Estatus.ToString().Trim() + "'";

            loData.GetData(ref ds);

            return ds;
        }

        //Propiedades
        public int ID_PersonaFisicaEntidad
        {
            get
            {
                return li_ID_PersonaFisicaEntidad;
            }
            set
            {
                li_ID_PersonaFisicaEntidad = value;
            }
        }

        public int ID_PersonaFisica
        {
            get
            {
                return li_ID_PersonaFisica;
            }
            set
            {
                li_ID_PersonaFisica = value;
            }
        }
        public int ID_PersonaEntidad
        {
            get
            {
                return li_ID_PersonaEntidad;
            }
            set
            {
                li_ID_PersonaEntidad = value;
            }
        }
        public int ID_PersonaUsuario
        {
            get
            {
                return li_ID_PersonaUsuario;
            }
            set
            {
                li_ID_PersonaUsuario = value;
            }
        }
        public int ID_Estatus
        {
            get
            {
                return li_ID_Estatus;
            }
            set
            {
                li_ID_Estatus = value;
            }
        }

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

    }
}
