/*
 * Builds calls to sp_MELVIFEN_Localidad and sp_MELVIFEN_ConsultaCatLocalidad from the current
 * property values and runs them through one DataAccess instance. Every method first sets the
 * database from BasedeDatos, then hands the shared ldsCatLocalidad field to GetData and returns
 * it. The first argument to each procedure selects its mode: it is fixed at 0 or 3 in the read
 * methods and taken from OptWeb in GuardaLocalidad. None of the methods catch errors.
 */
namespace KnowledgeWMS {
using System;
using System.Data;

    public class clsMELVIFEN_Cat_Localidad {
        public clsMELVIFEN_Cat_Localidad(){ }

        private int lI_OptWeb;
        private int lI_ID_Almacen;
        private int lI_ID_LocalidadGrupo = 0;
        private int lI_ID_PersonaUsuario;
        private int lI_ID_Almacen_Ant;
        private int lI_ID_Ingeniero = 0;
        /// <summary>
        /// No initializer, so ID_Localidad is null until set. CargaLocalidad, ConsultaLocalidad and
        /// GuardaLocalidad call ToString on it and throw in that case; ID_Localidad_Ant behaves the
        /// same way in GuardaLocalidad.
        /// </summary>
        private string lSt_ID_Localidad;
        private string lSt_Descripcion = "";
        private string lSt_DataBase;
        private string lSt_ID_Localidad_Ant;
        private DateTime lDt_Loc_FechaRegistro; 

        private DataAccess loData = new DataAccess(); 
        private DataSet ldsCatLocalidad = new DataSet ();


        public DataSet CargaComboLocalidad()
        {
            this.loData.DataBase = this.BasedeDatos;

            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_Localidad 0";
            this.loData.GetData(ref ldsCatLocalidad);

            return this.ldsCatLocalidad;
        }

        public DataSet CargaLocalidad()
        {
            this.loData.DataBase = this.BasedeDatos;

            // Positional call: mode 0, the warehouse id, and the trimmed, quote-doubled locality
            // id.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_Localidad 0," + this.ID_Almacen + ",'" + this.ID_Localidad.ToString().Trim().Replace("'", "''")+"'";
            this.loData.GetData(ref ldsCatLocalidad);

            return this.ldsCatLocalidad;
        }

        public DataSet ConsultaLocalidad()
        {
            this.loData.DataBase = this.BasedeDatos;

            // Same inputs as CargaLocalidad, but with named parameters and @OptWeb = 3, and the
            // locality id is not trimmed.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_Localidad  @OptWeb = 3, @ID_Almacen = " + this.ID_Almacen + 
                ", @ID_Localidad = '" + this.ID_Localidad.ToString().Replace("'", "''")+"'";

            loData.GetData(ref ldsCatLocalidad);

            return this.ldsCatLocalidad;
        }

        public DataSet GuardaLocalidad()
        {
            this.loData.DataBase = this.BasedeDatos;

            // The caller chooses the mode through OptWeb. Both the new and the previous warehouse
            // and locality ids are sent, so ID_Almacen_Ant and ID_Localidad_Ant must be set too.
            // The priority goes through ValidaParametro, whose result is appended to the statement
            // as returned.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_Localidad  @OptWeb = " + this.OptWeb.ToString() +", @ID_Almacen = " + this.ID_Almacen +
                ", @ID_Localidad = '" + this.ID_Localidad.ToString().Replace("'", "''") + "', @ID_PersonaUsuario = " + this.ID_PersonaUsuario +
                ", @ID_Almacen_Ant = " + this.ID_Almacen_Ant + ", @ID_Localidad_Ant = '" + this.ID_Localidad_Ant.ToString().Replace("'", "''")+ "', @id_localidadGrupo = "+
                this.ID_LocalidadGrupo.ToString().Trim() + ", @ID_Ingeniero = " + ID_Ingeniero + clsMELVIFEN_ClaseBase.ValidaParametro(",@Loc_Prioridad", this.Loc_Prioridad.ToString(), false);
            this.loData.GetData(ref ldsCatLocalidad);

            return ldsCatLocalidad; 
        } 

        public DataSet CargaCombo()
        {
            this.loData.DataBase = this.BasedeDatos;

            // Runs without EXECUTE and sends the user id as a quoted string. Example: ID_Almacen 4
            // and ID_PersonaUsuario 12 give sp_MELVIFEN_ConsultaCatLocalidad 1,4,'12'.
            this.loData.Sentencia = "sp_MELVIFEN_ConsultaCatLocalidad 1," + this.ID_Almacen + ",'" + this.ID_PersonaUsuario.ToString().Trim()+"'" ;
            this.loData.GetData(ref ldsCatLocalidad);

            return ldsCatLocalidad;
        }

        public DataSet CargaLocalidades()
        {
            this.loData.DataBase = this.BasedeDatos;

            // Descripcion starts empty, so an unset filter is sent as ''.
            this.loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatLocalidad  @ParaCombo = 0 , @id_almacen = " + this.ID_Almacen.ToString() +
               ", @Descripcion = '" + this.Descripcion.ToString().Trim().Replace("'", "''")+"'";
            this.loData.GetData(ref ldsCatLocalidad);

            return ldsCatLocalidad;
        }
        //*Ini Getters and Setters
        public int OptWeb
        {
            get {return lI_OptWeb;}
            set {lI_OptWeb=value;}
        }
        public int ID_Almacen  
        {
            get {return lI_ID_Almacen;}
            set {lI_ID_Almacen=value;}
        }

        public string ID_Localidad 
        { 
            get { return lSt_ID_Localidad;}
            set { lSt_ID_Localidad = value;}
        }
        public string Descripcion
        {
            get { return lSt_Descripcion; }
            set { lSt_Descripcion = value; }
        }
        public int ID_PersonaUsuario
        {
            get { return lI_ID_PersonaUsuario;}
            set { lI_ID_PersonaUsuario=value;}
        }
        public DateTime Loc_FechaRegistro
        {
            get { return lDt_Loc_FechaRegistro; }
            set { lDt_Loc_FechaRegistro = value;}
        }

        public int ID_Almacen_Ant
        {
            get { return lI_ID_Almacen_Ant; }
            set { lI_ID_Almacen_Ant = value; }
        }

        public int ID_Ingeniero
        {
            get { return lI_ID_Ingeniero;}
            set { lI_ID_Ingeniero = value;}
        }

        public string ID_Localidad_Ant
        {
            get { return lSt_ID_Localidad_Ant; }
            set { lSt_ID_Localidad_Ant = value;}
        }

        public int ID_LocalidadGrupo
        {
            get { return lI_ID_LocalidadGrupo; }
            set { lI_ID_LocalidadGrupo = value; }
        }


         public string BasedeDatos
        {
            get{return lSt_DataBase;}
            set{lSt_DataBase=value;}
        }

         private int lI_Loc_Prioridad;
         public int Loc_Prioridad
         {
             get { return lI_Loc_Prioridad; }
             set { lI_Loc_Prioridad = value; }
         }
         
        //*Fin Gettery Setters
    }
}
