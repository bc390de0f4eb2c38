/*
 * Builds a call to the stored procedure sp_MELVIFEN_HabilitaObjetos from the object name, person
 * id and business-entity id, and runs it on the database named in BasedeDatos. The two public
 * methods differ only in the first argument, 0 or 1. Callers set the four properties first. Both
 * methods pass the same DataSet field by reference to GetData and return it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
/// <summary>
/// Summary description for clsMELVIFEN_GestionHabilitaObjeto
/// </summary>

public class clsMELVIFEN_GestionHabilitaObjeto
    {
    int lStid_persona;
    int lStid_entidadnegocio;
    string  lSt_DataBase;
    string lSt_Objeto;

    DataAccess loData=new DataAccess();
    /// <summary>
    /// Shared by both query methods and passed by reference on each call, so a second call reuses
    /// this field.
    /// </summary>
    DataSet ldstasa=new DataSet();

    public clsMELVIFEN_GestionHabilitaObjeto()
	{
        
	}

    public DataSet HabilitaObjeto()
    {
        loData.DataBase = BasedeDatos;

        // Objeto's single quotes are doubled; a null Objeto throws NullReferenceException before
        // any query. Example: Objeto "A'B", id_persona 5, id_entidadnegocio 7 give
        // "sp_MELVIFEN_HabilitaObjetos 0,'A''B',5,7 ".
        loData.Sentencia = "sp_MELVIFEN_HabilitaObjetos 0,'" + Objeto.ToString().Replace("'", "''") + "'," + id_persona + "," + id_entidadnegocio + " ";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    public DataSet HabilitaCalculoPorTicket()
    {
        loData.DataBase = BasedeDatos;

        // Same text as HabilitaObjeto except that the first argument is 1.
        loData.Sentencia = "sp_MELVIFEN_HabilitaObjetos 1,'" + Objeto.ToString().Replace("'", "''") + "'," + id_persona + "," + id_entidadnegocio + " ";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    //GETTER Y SETTER
   
    public int id_persona
    {
        get {
            return lStid_persona;
        }
        set {
            lStid_persona = value;
        }
    }

    public int id_entidadnegocio
    {
        get
        {
            return lStid_entidadnegocio;
        }

        set
        {
            lStid_entidadnegocio = value;
        }
    }

    public string Objeto
    {
        get
        { return lSt_Objeto; }
        set { lSt_Objeto = value; }
    }

    public String BasedeDatos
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
