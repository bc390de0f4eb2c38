/*
 * Wraps the single procedure sp_MELVIFEN_VehiculoSeguimiento, whose first argument selects the
 * operation; each method passes its own option number from 1 to 5. The caller sets BasedeDatos and
 * the properties an operation uses, then calls one method, which returns the shared
 * dsVehiculoSeguimiento as filled by DataAccess.GetData.
 */
using System;
using System.Data;
using System.Web;
using System.Security.Cryptography;
using System.Net.Mail;

using System.Data.SqlClient;
using System.Net.Sockets;

public class clsMELVIFEN_Prc_VehiculoSeguimiento
{
	#region Local vars
    string lSt_DataBase;
    string lSt_Nota;
    string lSt_DescVehiculo;
    string lSt_incidenciaManifiesto;
    int lSt_id_vehiculo;
    int lSt_id_estatus = 0;
    int lSt_id_persona;
    /// <summary>
    /// Starts unassigned and is passed by ref to every GetData call, so what each method returns is
    /// whatever GetData leaves in it.
    /// </summary>
    DataSet dsVehiculoSeguimiento;
    DataAccess oData = new DataAccess();
    #endregion 

    #region Public Properties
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

    public string Nota
    {
        get
        {
            return lSt_Nota;
        }

        set
        {
            lSt_Nota = value;
        }
    }

    public string DescVehiculo
    {
        get
        {
            return lSt_DescVehiculo;
        }

        set
        {
            lSt_DescVehiculo = value;
        }
    }
    
    public int id_vehiculo
    {
        get
        {
            return lSt_id_vehiculo;
        }

        set
        {
            lSt_id_vehiculo = value;
        }
    }
    
    public int id_estatus
    {
        get
        {
            return lSt_id_estatus;
        }

        set
        {
            lSt_id_estatus = value;
        }
    }
    
    public int id_persona
    {
        get
        {
            return lSt_id_persona;
        }

        set
        {
            lSt_id_persona = value;
        }
    }

    public string id_incidenciaManifiesto
    {
        get
        {
            return lSt_incidenciaManifiesto;
        }

        set
        {
            lSt_incidenciaManifiesto = value;
        }
    }
    #endregion 

    #region Methods
    public clsMELVIFEN_Prc_VehiculoSeguimiento()
    {

    }

    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet ConsultaVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // Passes the status and description as named parameters. DescVehiculo is trimmed, so it
        // must not be null.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento  @opcion = 1, @id_vehiculo =0 , @id_estatus = " + id_estatus.ToString().Trim() + ", @DescVehiculo = '" + EscapaSql(DescVehiculo.Trim()) + "'";        
        oData.GetData(ref dsVehiculoSeguimiento);

        return dsVehiculoSeguimiento;
    }

    public DataSet GuardaVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // The option 2, vehicle, status, person and note go by position, then the manifest
        // incident by name. A null Nota or id_incidenciaManifiesto throws at ToString or Trim.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 2," + id_vehiculo.ToString() + " " +
                            " ," + id_estatus.ToString() + "," + id_persona.ToString() + "," +            
                            "'" + EscapaSql(Nota.ToString()) + "',@id_IncidenciaManifiesto = '" + EscapaSql(id_incidenciaManifiesto.Trim())+"'";
        oData.GetData(ref dsVehiculoSeguimiento);

        return dsVehiculoSeguimiento;
    }

    public DataSet CargaEstatusVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // Sends only the option and a named status.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 3 ,@id_estatus = " + id_estatus.ToString().Trim();
        oData.GetData(ref dsVehiculoSeguimiento);

        return dsVehiculoSeguimiento;
    }

    public DataSet CargaVehiculosVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // Needs no property besides BasedeDatos.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 4 ";
        oData.GetData(ref dsVehiculoSeguimiento);

        return dsVehiculoSeguimiento;
    }


    public DataSet CargaGridDetalleVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // Sends id_vehiculo in both the second and third positions and 0 in the fourth, then
        // id_persona, so the order must match the procedure's parameter list. The manifest
        // incident goes by name and must not be null.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 5," + id_vehiculo.ToString() + "," + id_vehiculo.ToString() + ",0, " + id_persona.ToString() + " " +
            " ,@id_IncidenciaManifiesto = '" + EscapaSql(id_incidenciaManifiesto.Trim()) + "'";
        oData.GetData(ref dsVehiculoSeguimiento);

        return dsVehiculoSeguimiento;
    }
    #endregion
}
