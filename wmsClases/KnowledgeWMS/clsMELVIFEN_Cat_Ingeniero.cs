/*
 * Builds calls to sp_MELVIFEN_Ingeniero from the current property values, with the @tipo argument
 * choosing the action: 1 for CargaCombo, 3 for CargarIngenieros and 2 for GuardarIngeniero. Each
 * method sets the DataAccess database from BasedeDatos, composes the statement, runs it through
 * GetData with the public dsIngeniero field and returns that field. The two read methods add
 * optional filters only when they have values, while the save call sends every field. No method
 * catches exceptions, so database errors reach the caller.
 */
using System;
using System.Data;

namespace KnowledgeWMS
{
    public class clsMELVIFEN_Cat_Ingeniero
    {
        public clsMELVIFEN_Cat_Ingeniero(){ }

        private int lSt_ID_Ingeniero = 0;
        private int lSt_ID_PersonaUsuario;
        private int lSt_ID_Estatus;
        private int lSt_ID_Persona;
        private int lSt_ID_IngenieroSupervisor;
        /// <summary>
        /// String fields start empty rather than null, which the Trim calls in the read methods
        /// rely on. Setting Ing_IDCliente, Ing_Usuario or Ing_Nombre to null makes those calls
        /// throw.
        /// </summary>
        private string lSt_DataBase = "";
        private string lSt_Ing_Usuario = "";
        private string lSt_Ing_IDCliente = "";
        private string lSt_Ing_Nombre = "";
        private string lSt_Ing_Paterno = "";
        private string lSt_Ing_Materno = "";
        private string lSt_Ing_Grupo = "";
        private string lSt_Ing_Subgrupo = "";
        private string lSt_Ing_Roll = "";
        private string lSt_Ing_Ciudad = "";
        private string lSt_Ing_Correo = "";
        private string lSt_Ing_CorreoSupervisor = "";
        private string lSt_Ing_UsuarioSupervisor = "";

        /// <summary>
        /// Public and shared by all three methods; each passes it to GetData by reference and
        /// returns whatever it then holds.
        /// </summary>
        public DataSet dsIngeniero = new DataSet();

        DataAccess loData = new DataAccess();

        public DataSet CargaCombo()
        {
            loData.DataBase = this.BasedeDatos;

            // Filters are added only when the trimmed text is non-empty, and are sent trimmed with
            // single quotes doubled. Example: Ing_IDCliente "  AB " and an empty Ing_Usuario give
            // EXECUTE sp_MELVIFEN_Ingeniero @tipo = 1 ,  @Ing_IDCliente = 'AB'.
            loData.Sentencia =  "EXECUTE sp_MELVIFEN_Ingeniero @tipo = 1 " +
                         (string.IsNullOrEmpty(Ing_IDCliente.Trim()) ?  "" :  ",  @Ing_IDCliente = '"+ Ing_IDCliente.Trim().Replace("'", "''")+"'") +
                         (string.IsNullOrEmpty(Ing_Usuario.Trim())  ? "" : ",  @Ing_Usuario = '" + Ing_Usuario.Trim().Replace("'", "''")+"'");

            loData.GetData(ref dsIngeniero);

            return dsIngeniero;
        }

        public DataSet CargarIngenieros()
        {
            loData.DataBase = this.BasedeDatos;

            // Emptiness is tested on the trimmed text, but unlike CargaCombo the values sent keep
            // their surrounding spaces. ID_Ingeniero 0 leaves out the id filter, so with all
            // filters empty the statement is just @tipo = 3.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_Ingeniero @tipo = 3 " +
                               (this.ID_Ingeniero == 0 ? ""               : " ,@ID_Ingeniero = "+ this.ID_Ingeniero) +
                               (string.IsNullOrEmpty(Ing_IDCliente.Trim()) ? "" : " ,@Ing_IDCliente = '" + Ing_IDCliente.Replace("'", "''") + "'") +
                               (string.IsNullOrEmpty(Ing_Usuario.Trim()) ? "" : " ,@Ing_Usuario = '" + Ing_Usuario.Replace("'", "''") + "'") +
                               (string.IsNullOrEmpty(Ing_Nombre.Trim()) ? "" : " ,@Ing_Nombre = '" + Ing_Nombre.Replace("'", "''") + "'");

            loData.GetData(ref dsIngeniero);

            return dsIngeniero;
        }

        public DataSet GuardarIngeniero()
        {
            loData.DataBase = this.BasedeDatos;

            // Every parameter is sent except @ID_Persona, which is left out when ID_Persona is 0.
            // Null strings are sent as empty quoted strings because of the ?? "". Text is not
            // trimmed; only its single quotes are doubled.
            loData.Sentencia = "EXEC sp_MELVIFEN_Ingeniero @tipo = 2 " +
                               ",@ID_PersonaUsuario = "         + this.ID_PersonaUsuario+
                               ",@ID_Estatus = "                + this.ID_Estatus+
                               (this.ID_Persona == 0    ? "" : ",@ID_Persona = " + this.ID_Persona)+
                               ",@ID_IngenieroSupervisor = "    + this.ID_IngenieroSupervisor +
                               ",@Ing_Usuario = '"+             (this.Ing_Usuario ?? "").Replace("'", "''")+"'"+
                               ",@Ing_IDCliente = '" +          (this.Ing_IDCliente ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Nombre = '" +             (this.Ing_Nombre ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Paterno = '" +            (this.Ing_Paterno ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Materno = '" +            (this.Ing_Materno ?? "").Replace("'", "''") + "'" +
                               ",@Ing_UsuarioSupervisor = '" +  (this.Ing_UsuarioSupervisor ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Grupo = '" +              (this.Ing_Grupo ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Subgrupo = '" +           (this.Ing_Subgrupo ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Roll = '" +               (this.Ing_Roll ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Ciudad = '" +             (this.Ing_Ciudad ?? "").Replace("'", "''") + "'" +
                               ",@Ing_Correo = '" +             (this.Ing_Correo ?? "").Replace("'", "''") + "'" +
                               ",@Ing_CorreoSupervisor = '" +   (this.Ing_CorreoSupervisor ?? "").Replace("'", "''") + "'" +
                               ",@ID_Ingeniero = " +            this.ID_Ingeniero;

            // No try block here, so a failed save surfaces as an exception rather than through the
            // returned DataSet.
            loData.GetData(ref dsIngeniero);

            return dsIngeniero;
        }
        public int ID_Ingeniero
        {
            get { return lSt_ID_Ingeniero; }
            set { lSt_ID_Ingeniero = value; }
        }
        public int ID_PersonaUsuario
        {
            get { return lSt_ID_PersonaUsuario; }
            set { lSt_ID_PersonaUsuario = value; }
        }
        public int ID_Estatus
        {
            get { return lSt_ID_Estatus; }
            set { lSt_ID_Estatus = value; }
        }


        public int ID_Persona 
        {
            get { return lSt_ID_Persona; }
            set { lSt_ID_Persona = value; }
        }

        public int ID_IngenieroSupervisor
        {
            get { return lSt_ID_IngenieroSupervisor; }
            set { lSt_ID_IngenieroSupervisor = value; }
        }

        public string Ing_Usuario
        {
            get { return lSt_Ing_Usuario; }
            set { lSt_Ing_Usuario = value;}
        }
        public string Ing_IDCliente
        {
            get { return lSt_Ing_IDCliente; }
            set { lSt_Ing_IDCliente = value;}
        }
        public string Ing_Nombre
        {
            get { return lSt_Ing_Nombre; }
            set { lSt_Ing_Nombre = value;}
        }
        public string Ing_Paterno
        {
            get { return lSt_Ing_Paterno; }
            set { lSt_Ing_Paterno = value;}
        }
        public string Ing_Materno
        {
            get { return lSt_Ing_Materno; }
            set { lSt_Ing_Materno = value;}
        }
        public string Ing_UsuarioSupervisor
        {
            get { return lSt_Ing_UsuarioSupervisor; }
            set { lSt_Ing_UsuarioSupervisor = value;}
        }
        public string Ing_Grupo
        {
            get { return lSt_Ing_Grupo; }
            set { lSt_Ing_Grupo = value;}
        }
        public string Ing_Subgrupo
        {
            get { return lSt_Ing_Subgrupo; }
            set { lSt_Ing_Subgrupo = value;}
        }
        public string Ing_Roll
        {
            get { return lSt_Ing_Roll; }
            set { lSt_Ing_Roll = value;}
        }
        public string Ing_Ciudad
        {
            get { return lSt_Ing_Ciudad; }
            set { lSt_Ing_Ciudad = value;}
        }
        public string Ing_Correo
        {
            get { return lSt_Ing_Correo; }
            set { lSt_Ing_Correo = value;}
        }
        public string Ing_CorreoSupervisor
        {
            get { return lSt_Ing_CorreoSupervisor; }
            set { lSt_Ing_CorreoSupervisor = value;}
        }
        public string BasedeDatos
            {
                get { return lSt_DataBase; }
                set { lSt_DataBase = value;}
            }
    }
}
