/*
 * Runs sp_MELVIFEN_AgregaProcesos against the database in BasedeDatos, passing the incident,
 * process and user ids as three quoted positional arguments, and returns the filled DataSet.
 */
using System;
using System.Data;



    public class clsMELVIFEN_AgregaProceso
    {

        DataSet ds_AgregaProceso;
        string lSt_DataBase;

        //Objeto de Acceso a Datos
        DataAccess loData = new DataAccess();

        int lIn_ID_PersonaUsuario = 0;
        int lIn_ID_Proceso = 0;
        string lst_ID_Incidencia = "";




        public clsMELVIFEN_AgregaProceso()
        {

        }

        public DataSet AgregaProceso()
        {
            loData.DataBase = BasedeDatos;
            // The arguments are positional, so their order must match the procedure's. Only
            // ID_Incidencia has its single quotes doubled, and both numbers are sent quoted as
            // text, e.g. 'INC1','4','7'.
            loData.Sentencia = "Exec sp_MELVIFEN_AgregaProcesos '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'"
                + ",'" + ID_Proceso.ToString().Trim() + "','" + ID_PersonaUsuario + "'";
            loData.GetData(ref ds_AgregaProceso); //contiene informacion

            return ds_AgregaProceso;
        }


        public string ID_Incidencia { get { return lst_ID_Incidencia; } set { lst_ID_Incidencia = value; } }
        public int ID_PersonaUsuario { get { return lIn_ID_PersonaUsuario; } set { lIn_ID_PersonaUsuario = value; } }
        public int ID_Proceso { get { return lIn_ID_Proceso; } set { lIn_ID_Proceso = value; } }
        public string BasedeDatos { get { return lSt_DataBase; } set { lSt_DataBase = value; } }


    }
