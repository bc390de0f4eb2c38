/*
 * Builds an EXECUTE statement for the stored procedure sp_MELVIFEN_PersonaCapacitacionLicencia
 * from the object's current property values and runs it through a DataAccess instance against the
 * database named in BasedeDatos. The caller sets the ID properties, Pcap_Fecha and BasedeDatos
 * first, then calls one of the three methods. Each method sends the same named parameters and
 * differs only in the @tipo value, so what 0, 1 and 2 do is decided inside the procedure. Results
 * land in one DataSet field that all three methods share and return to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;



using System.Web.Configuration;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_PersonaCapacitacionLicencia
    {
        /// <summary>
        /// Every ID field starts at 0, so an ID the caller never sets is still sent to the
        /// procedure, as 0, rather than left out.
        /// </summary>
        int li_ID_PersonaCapacitacionLicencia = 0;
        int li_ID_PersonaFisica = 0;
        int li_ID_CapacitacionLicencia = 0;
        int li_ID_PersonaUsuario = 0;
        int li_ID_Estatus = 0;
        int li_ID_Persona = 0;
        int li_ID_LicenciaManejoEvento = 0;
        /// <summary>
        /// Starts empty; BasedeDatos must be set before any call, because each method copies it
        /// into loData.DataBase just before running.
        /// </summary>
        string lSt_DataBase = "";
        /// <summary>
        /// The date is kept as text and sent as given, only trimmed and quoted; an unset date goes
        /// out as ''.
        /// </summary>
        string lSt_Pcap_Fecha = "";

        /// <summary>
        /// One DataSet and one DataAccess per object: every call on the same object passes this
        /// same field by ref to GetData and returns it, so the caller gets whatever GetData leaves
        /// there.
        /// </summary>
        DataSet ds = new DataSet();
        DataAccess loData = new DataAccess();

        public clsMELVIFEN_PersonaCapacitacionLicencia()
        {

        }

        public DataSet CargaPersonaCapacitacion()
        {
            loData.DataBase = BasedeDatos;
            // Integers go in as bare literals; ID_LicenciaManejoEvento is concatenated without
            // ToString, which yields the same decimal text. With IDs 7 and 0 the text reads
            // "@ID_PersonaCapacitacionLicencia = 7, @ID_Persona = 0". Pcap_Fecha is the only
            // quoted value, and each single quote inside it is doubled, so ab'c goes out as
            // 'ab''c' and stays one SQL string literal. If Pcap_Fecha has been set to null, the
            // ToString call throws before anything is sent.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaCapacitacionLicencia "
                              + " @tipo = 0 "
                              + ", @ID_PersonaCapacitacionLicencia = " + this.ID_PersonaCapacitacionLicencia.ToString().Trim()
                              + ", @ID_Persona = " + this.ID_Persona.ToString().Trim()
                              + ", @ID_PersonaFisica = " + this.ID_PersonaFisica.ToString().Trim() 
                              + ", @ID_CapacitacionLicencia = " + this.ID_CapacitacionLicencia.ToString().Trim()
                              + ", @ID_Estatus = " + this.ID_Estatus.ToString().Trim() 
                              + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
                              + ", @ID_LicenciaManejoEvento = " + this.ID_LicenciaManejoEvento 
                              + ", @Pcap_Fecha = '" + this.Pcap_Fecha.ToString().Trim().Replace("'", "''") + "'"; 

            // ds is passed by ref, so GetData may fill the existing DataSet or replace it; the
            // field is returned afterwards either way.
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet GuardaPersonaCapacitacion()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaCapacitacionLicencia "
                              + " @tipo  = 1 "
                              + ", @ID_PersonaCapacitacionLicencia = " + this.ID_PersonaCapacitacionLicencia.ToString().Trim()
                              + ", @ID_Persona = " + this.ID_Persona.ToString().Trim()
                              + ", @ID_PersonaFisica = " + this.ID_PersonaFisica.ToString().Trim()
                              + ", @ID_CapacitacionLicencia = " + this.ID_CapacitacionLicencia.ToString().Trim()
                              + ", @ID_Estatus = " + this.ID_Estatus.ToString().Trim()
                              + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
                              + ", @ID_LicenciaManejoEvento = " + this.ID_LicenciaManejoEvento
                              + ", @Pcap_Fecha = '" + this.Pcap_Fecha.ToString().Trim().Replace("'", "''") + "'";

            loData.GetData(ref ds);

            return ds;
        }

        public DataSet BorraPersonaCapacitacion()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaCapacitacionLicencia "
                              + " @tipo = 2 "
                              + ", @ID_PersonaCapacitacionLicencia = " + this.ID_PersonaCapacitacionLicencia.ToString().Trim()
                              + ", @ID_Persona = " + this.ID_Persona.ToString().Trim()
                              + ", @ID_PersonaFisica = " + this.ID_PersonaFisica.ToString().Trim()
                              + ", @ID_CapacitacionLicencia ="+ this.ID_CapacitacionLicencia.ToString().Trim()
                              + ", @ID_Estatus = " + this.ID_Estatus.ToString().Trim()
                              + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()
                              + ", @ID_LicenciaManejoEvento = " + this.ID_LicenciaManejoEvento
                              + ", @Pcap_Fecha = '" + this.Pcap_Fecha.ToString().Trim().Replace("'", "''") + "'";

            loData.GetData(ref ds);

            return ds;
        }

        //Propiedades
        public int ID_PersonaCapacitacionLicencia
        {
            get
            {
                return li_ID_PersonaCapacitacionLicencia;
            }
            set
            {
                li_ID_PersonaCapacitacionLicencia = value;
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

        public int ID_CapacitacionLicencia
        {
            get
            {
                return li_ID_CapacitacionLicencia;
            }
            set
            {
                li_ID_CapacitacionLicencia = value;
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
        public string Pcap_Fecha
        {
            get
            {
                return lSt_Pcap_Fecha;
            }
            set
            {
                lSt_Pcap_Fecha = value;
            }
        }

        /// <summary>
        /// Read at each call rather than at construction, so the target database can change between
        /// calls on the same object.
        /// </summary>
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
