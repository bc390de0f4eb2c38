/*
 * Builds an EXECUTE statement for sp_MELVIFEN_PersonaExamen from the object's properties and runs
 * it through DataAccess against the database in BasedeDatos. The caller fills the ID properties,
 * Pexa_Fecha and BasedeDatos, then calls one of three methods that send identical named parameters
 * and differ only in @tipo (0, 1 or 2). The procedure decides what each @tipo does. Results go
 * into one DataSet field shared by all methods of the object and returned to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;



using System.Web.Configuration;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_PersonaExamen
    {
        /// <summary>
        /// All IDs default to 0, and 0 is sent literally for any ID left unset.
        /// </summary>
        int li_ID_PersonaExamen = 0;
        int li_ID_PersonaFisica = 0;
        int li_ID_Examen = 0;
        int li_ID_PersonaUsuario = 0;
        int li_ID_Estatus = 0;
        int li_ID_Persona = 0;
        int li_ID_LicenciaManejoEvento = 0;
        /// <summary>
        /// Must be set before calling a method; it is copied into loData.DataBase on every call.
        /// </summary>
        string lSt_DataBase = "";
        /// <summary>
        /// Held as free text with no format check; an unset value is sent as ''.
        /// </summary>
        string lSt_Pexa_Fecha = "";

        /// <summary>
        /// The same DataSet field is reused by every call on this object and handed back to the
        /// caller, so results from an earlier call live in the same instance GetData receives next.
        /// </summary>
        DataSet ds = new DataSet();
        DataAccess loData = new DataAccess();

        public clsMELVIFEN_PersonaExamen()
        {

        }

        public DataSet CargaPersonaExamen()
        {
            loData.DataBase = BasedeDatos;
            // Numbers are inserted unquoted; only Pexa_Fecha is quoted, with each ' doubled so the
            // text stays inside one literal (ab'c becomes 'ab''c'). A null Pexa_Fecha throws at
            // ToString before the statement runs.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaExamen "
                              + " @tipo = 0 "
                              + ", @ID_PersonaExamen = " + this.li_ID_PersonaExamen.ToString().Trim()
                              + ", @ID_Persona = " + this.ID_Persona.ToString().Trim()
                              + ", @ID_PersonaFisica = " + this.ID_PersonaFisica.ToString().Trim() 
                              + ", @ID_Examen = " + this.ID_Examen.ToString().Trim()
                              + ", @ID_Estatus = " + this.ID_Estatus.ToString().Trim() 
                              + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
                              + ", @ID_LicenciaManejoEvento = " + this.ID_LicenciaManejoEvento 
                              + ", @Pexa_Fecha = '" + this.Pexa_Fecha.ToString().Trim().Replace("'", "''") + "'"; 

            // GetData gets ds by ref and may replace it; the field, whatever it holds afterwards,
            // is what the method returns.
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet GuardaPersonaExamen()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaExamen "
                              + " @tipo = 1 "
                              + ", @ID_PersonaExamen = " + this.li_ID_PersonaExamen.ToString().Trim()
                              + ", @ID_Persona = " + this.ID_Persona.ToString().Trim()
                              + ", @ID_PersonaFisica = " + this.ID_PersonaFisica.ToString().Trim()
                              + ", @ID_Examen = " + this.ID_Examen.ToString().Trim()
                              + ", @ID_Estatus = " + this.ID_Estatus.ToString().Trim()
                              + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
                              + ", @ID_LicenciaManejoEvento = " + this.ID_LicenciaManejoEvento
                              + ", @Pexa_Fecha = '" + this.Pexa_Fecha.ToString().Trim().Replace("'", "''") + "'";

            loData.GetData(ref ds);

            return ds;
        }

        public DataSet BorraPersonaExamen()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaExamen "
                              + " @tipo = 2 "
                              + ", @ID_PersonaExamen = " + this.li_ID_PersonaExamen.ToString().Trim()
                              + ", @ID_Persona = " + this.ID_Persona.ToString().Trim()
                              + ", @ID_PersonaFisica = " + this.ID_PersonaFisica.ToString().Trim()
                              + ", @ID_Examen = " + this.ID_Examen.ToString().Trim()
                              + ", @ID_Estatus = " + this.ID_Estatus.ToString().Trim()
                              + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
                              + ", @ID_LicenciaManejoEvento = " + this.ID_LicenciaManejoEvento
                              + ", @Pexa_Fecha = '" + this.Pexa_Fecha.ToString().Trim().Replace("'", "''") + "'";

            loData.GetData(ref ds);

            return ds;
        }

        //Propiedades
        public int ID_PersonaExamen
        {
            get
            {
                return li_ID_PersonaExamen;
            }
            set
            {
                li_ID_PersonaExamen = value;
            }
        }
        public int ID_LicenciaManejoEvento
        {
            get
            {
                return li_ID_LicenciaManejoEvento;
            }
            set
            {
                li_ID_LicenciaManejoEvento = value;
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
        public int ID_Persona
        {
            get
            {
                return li_ID_Persona;
            }
            set
            {
                li_ID_Persona = value;
            }
        }

        public int ID_Examen
        {
            get
            {
                return li_ID_Examen;
            }
            set
            {
                li_ID_Examen = value;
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
        /// <summary>
        /// Whatever text is assigned here is trimmed and quoted into the statement by all three
        /// methods.
        /// </summary>
        public string Pexa_Fecha
        {
            get
            {
                return lSt_Pexa_Fecha;
            }
            set
            {
                lSt_Pexa_Fecha = value;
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
