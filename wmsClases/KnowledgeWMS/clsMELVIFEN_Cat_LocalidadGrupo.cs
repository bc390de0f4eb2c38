/*
 * Runs sp_MELVIFEN_LocalidadGrupo with positional arguments, the first of which chooses the mode:
 * 0 for the list, 1 to load one group and 2 to save. Each method sets the database from
 * BasedeDatos, fills the shared ldsCatLocalidadGrupo field through GetData and returns it, with no
 * error handling.
 */
namespace KnowledgeWMS {
using System;
using System.Data;

    public class clsMELVIFEN_Cat_LocalidadGrupo {
        public clsMELVIFEN_Cat_LocalidadGrupo(){ }

        private int lI_ID_LocalidadGrupo=0;
        private int lI_ID_PersonaUsuario;
        private string lSt_DescripcionGrupo;

        private DataAccess loData = new DataAccess();
        private DataSet ldsCatLocalidadGrupo = new DataSet();

        private string lSt_DataBase;

        private DateTime lDt_LocG_FechaRegistro; 


        public DataSet CargaComboLocalidadGrupo()
        {
            this.loData.DataBase = this.BasedeDatos;

            this.loData.Sentencia = "sp_MELVIFEN_LocalidadGrupo 0";
            this.loData.GetData(ref ldsCatLocalidadGrupo);
            return this.ldsCatLocalidadGrupo;
        }

        public DataSet CargaLocalidadGrupo()
        {
            this.loData.DataBase = this.BasedeDatos;

            // ID_LocalidadGrupo starts at 0, so calling this before setting it sends 1,0.
            this.loData.Sentencia = "sp_MELVIFEN_LocalidadGrupo 1," + this.ID_LocalidadGrupo.ToString().Trim();
            this.loData.GetData(ref ldsCatLocalidadGrupo);
            return this.ldsCatLocalidadGrupo;

        }
        public DataSet GuardaLocalidadGrupo()
        {
            this.loData.DataBase = this.BasedeDatos;

            // LocG_DescripcionGrupo has no initializer and throws on ToString while null. Example:
            // id 0, description Zona 'B' and user 7 give sp_MELVIFEN_LocalidadGrupo 2,0,'Zona
            // ''B''',7.
            this.loData.Sentencia = "sp_MELVIFEN_LocalidadGrupo 2," + this.ID_LocalidadGrupo.ToString().Trim() + ",'" + this.LocG_DescripcionGrupo.ToString().Trim().Replace("'", "''")+"'," + this.ID_PersonaUsuario.ToString().Trim();
            this.loData.GetData(ref ldsCatLocalidadGrupo);
            return this.ldsCatLocalidadGrupo;
        }
        //*Ini Getters Y Setters
        public int ID_LocalidadGrupo
        {
            get { return lI_ID_LocalidadGrupo ;}
            set { lI_ID_LocalidadGrupo = value;}
        }
        public int ID_PersonaUsuario
        {
            get { return lI_ID_PersonaUsuario; }
            set { lI_ID_PersonaUsuario = value; }
        }
        public DateTime LocG_FechaRegistro
        {
            get { return  lDt_LocG_FechaRegistro;}
            set { lDt_LocG_FechaRegistro = value;}
        }
        public string LocG_DescripcionGrupo
        {
            get {return  lSt_DescripcionGrupo;  }
            set { lSt_DescripcionGrupo = value;  }
        }
        public string BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }

        //*Fin Getters Y Setters
    }
}
