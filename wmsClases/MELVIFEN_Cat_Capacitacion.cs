/*
 * Reads and saves training catalog (capacitación) records through sp_MELVIFEN_Capacitacion,
 * choosing the action with @tipo: 0 in CargaCapacitacion, 1 in GuardaCapacitacion and 2 in
 * CargaComboCapacitacion. Callers set BasedeDatos and the id, status, user, key and description
 * properties first. The first two methods build the same five-parameter EXECUTE text from those
 * properties. All three fill and return the one dsCapacitacion field.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_Capacitacion
{
    string lSt_DataBase;
    DataAccess loData = new DataAccess();
    DataSet dsCapacitacion = new DataSet();

    /// <summary>
    /// These defaults of 0 and empty strings are what get sent when a caller leaves a property
    /// unset.
    /// </summary>
    int lI_ID_Estatus = 0;
    int lI_ID_PersonaUsuario = 0;
    int lI_ID_Capacitacion = 0;
    string lSt_Cap_Descripcion = "";
    string lSt_Cap_Clave = "";

    public clsMELVIFEN_Cat_Capacitacion()
    {
     }
    public DataSet CargaCapacitacion()
    {
        loData.DataBase = BasedeDatos;
        // Numbers are inserted bare and strings go inside single quotes with every quote doubled.
        // For example, Cap_Clave " O'Neil " becomes 'O''Neil' after trimming. A null Cap_Clave or
        // Cap_Descripcion throws NullReferenceException here, because ToString is called on it.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Capacitacion @tipo = 0 " +
                           ",@ID_Capacitacion = " + ID_Capacitacion.ToString().Trim() +
                           ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                           ",@ID_Estatus = " + ID_Estatus.ToString().Trim() +
                           ",@Cap_Clave = '" + Cap_Clave.ToString().Trim().Replace("'", "''") + "'" +
                           ",@Cap_Descripcion = '" + Cap_Descripcion.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsCapacitacion);
        return dsCapacitacion;
    }
    
    public DataSet GuardaCapacitacion()
    {
        loData.DataBase = BasedeDatos;
        // Same text as the query except for @tipo = 1. The result set from the procedure is handed
        // back unchanged, so the caller must read success or failure from the DataSet.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Capacitacion @tipo = 1 " +
                           ",@ID_Capacitacion= " + ID_Capacitacion.ToString().Trim() +
                           ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                           ",@ID_Estatus = " + ID_Estatus.ToString().Trim() +
                           ",@Cap_Clave = '" + Cap_Clave.ToString().Trim().Replace("'", "''") + "'" +
                           ",@Cap_Descripcion = '" + Cap_Descripcion.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref dsCapacitacion);
        return dsCapacitacion;
    }

    public DataSet CargaComboCapacitacion()
     {
            loData.DataBase = BasedeDatos;
            // No filters are sent, so the property values have no effect on this call.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_Capacitacion @tipo = 2 ";
            loData.GetData(ref dsCapacitacion);
            return dsCapacitacion; 
            
     }
    
    public int ID_Capacitacion
    {
        get { return lI_ID_Capacitacion; }
        set { lI_ID_Capacitacion = value; }
    }
    
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public string Cap_Clave
    {
        get { return lSt_Cap_Clave; }
        set { lSt_Cap_Clave = value; }
    }

    public string Cap_Descripcion
    {
        get { return lSt_Cap_Descripcion; }
        set { lSt_Cap_Descripcion = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
