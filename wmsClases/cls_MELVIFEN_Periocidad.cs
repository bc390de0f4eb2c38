/*
 * Three data classes that build SQL Server procedure calls from their properties and run them
 * through a DataAccess object, which receives the database name and statement text and fills a
 * DataSet passed by reference. One lists periodicity types, one saves and queries service
 * periodicities, and one lists and saves vehicle service reasons against a database fixed in its
 * constructor. Callers set the properties before calling a method. String values are quoted with
 * embedded single quotes doubled, and dates are sent as yyyyMMdd text.
 */
using System;
using System.Data;
using System.Web;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using System.CodeDom;
using System.CodeDom.Compiler;
using AjaxControlToolkit;
using System.ServiceModel;


using System.IO.Compression;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Web.Security;
using System.ServiceModel.Security;

using Wms_Classes;



/// <summary>
/// Holds the filter for periodicity types and the database to query. The same DataSet instance is
/// handed to GetData on every call and returned.
/// </summary>
public class cls_MELVIFEN_Periocidad
{
    private int m_ID_TipoPeriocidad = 0;
    private string m_peri_Descripcion = "";
    
    private string m_BasedeDatos = "";
    private bool m_Paracombo = false;
    private DataAccess loData = new DataAccess();
 
        private DataSet dsPeriocidad = new DataSet();
       

    public cls_MELVIFEN_Periocidad()
	{
	}

     public System.Data.DataSet CargaCombo()
        {
            loData.DataBase = BasedeDatos;
            // Quotes are doubled, so a description like it's reaches the procedure as 'it''s'. The
            // bool is appended through its ToString, giving True or False.
            loData.Sentencia = "EXEC sp_MELVIFEN_Consulta_Tipo_Periocidad '" + peri_Descripcion.Trim().Replace("'", "''") + "'," + ParaCombo;
            loData.GetData(ref dsPeriocidad);
            return dsPeriocidad;
        }

   
     #region Propiedades

    public string BasedeDatos
    {
        set { m_BasedeDatos = value; }
        get { return m_BasedeDatos; }
    }
    public int ID_TipoPeriocidad
    {
        set { m_ID_TipoPeriocidad = value; }
        get { return m_ID_TipoPeriocidad; }
    }
    public string peri_Descripcion
    {
        set { m_peri_Descripcion = value; }
        get { return m_peri_Descripcion; }
    }
    public bool ParaCombo
    {
        set { m_Paracombo = value; }
        get { return m_Paracombo; }
    }
    #endregion
    }
 
/// <summary>
/// Saves and looks up service periodicity records. Guarda inserts when ID_Periocidad is 0 and
/// otherwise updates that id.
/// </summary>
public class cls_MELVIFEN_PeriocidadServicio
{
    /// <summary>
    /// ///VARIABLES
    /// </summary>
    private DataAccess loData = new DataAccess();
    private int m_ID_Periocidad = 0;
    private int m_ID_Procedimiento = 0;
    private int m_Id_VehiculoTipo = 0;
    private int m_ID_TipoPeriocidad = 0;

    private int m_pers_Kilometraje = 0;
    private int m_pers_TiempoUnidad = 0;
    private int m_pers_Tiempo = 0;
    private int m_id_Estatus = 1;
    /// <summary>
    /// Default user id sent by Guarda when the caller does not set id_PersonaUsuario.
    /// </summary>
    private int m_id_PersonaUsuario = 27;
    private int m_Id_Vehiculo = 0;

    private string m_Observaciones = "";
        
    private string m_BasedeDatos = "";
    private string m_Error = "";

    private DataSet dsDatos = new DataSet();
    /// <summary>
    /// The four semester dates default to 1 January 1900, which reads the same in day-first and
    /// month-first cultures. Guarda sends them as '19000101' unless the caller sets them.
    /// </summary>
    private DateTime m_pers_FechaInicioSemestre1 = System.DateTime.Parse("01/01/1900");
    private DateTime m_pers_FechaInicioSemestre2 = System.DateTime.Parse("01/01/1900");
    private DateTime m_pers_FechaTerminoSemestre1 = System.DateTime.Parse("01/01/1900");
    private DateTime m_pers_FechaTerminoSemestre2 = System.DateTime.Parse("01/01/1900");

    /// <summary>
    /// ///METODOS
    /// </summary>
    public cls_MELVIFEN_PeriocidadServicio()
    {
    }

    public DataSet CargaCombo()
    {
        loData.Sentencia = "EXEC ";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }

    /// <summary>
    /// Builds the call, runs it, and reads row 0 of the first result table. Arguments go in this
    /// order: id, procedure, vehicle type, periodicity type, kilometres, time, time unit,
    /// observations, status, user, vehicle, then the four dates.
    /// </summary>
    public bool Guarda()
    {
        bool bResultado = false;
        loData.DataBase = BasedeDatos ;
        // Id 0 is passed literally for a new record; the saved id comes back in the result row.
        if (ID_Periocidad == 0)
            loData.Sentencia = "sp_MELVIFEN_PeriocidadServicioCab 0," ;
        else
            loData.Sentencia = "sp_MELVIFEN_PeriocidadServicioCab " + ID_Periocidad.ToString() + ",";

        // Example: id 0, procedure 4, vehicle type 2, periodicity 1, 5000 km, time 6, unit 3,
        // observations "ok", with default status, user, vehicle and dates, give
        // sp_MELVIFEN_PeriocidadServicioCab
        // 0,4,2,1,5000,6,3,'ok',1,27,0,'19000101','19000101','19000101','19000101'.
        loData.Sentencia += ID_Procedimiento.ToString() + "," +
            Id_VehiculoTipo.ToString() + "," +
            ID_TipoPeriocidad.ToString() + "," +
            pers_Kilometraje.ToString() + "," +
            pers_Tiempo.ToString() + "," +
            pers_TiempoUnidad + ",'" +
            Observaciones.Trim().Replace("'", "''") + "'," +
            id_Estatus.ToString() + "," +
            id_PersonaUsuario.ToString() + "," +
            Id_Vehiculo.ToString() + ",'"+
            string.Format("{0:yyyyMMdd}", pers_FechaInicioSemestre1)+ "','"+
        string.Format("{0:yyyyMMdd}", pers_FechaInicioSemestre2)+ "','"+
        string.Format("{0:yyyyMMdd}", pers_FechaTerminoSemestre1)+ "','"+
        string.Format("{0:yyyyMMdd}", pers_FechaTerminoSemestre2)+ "'";


        loData.GetData(ref dsDatos);
        // The result row must have a numeric Error column, where 0 means success. An empty result
        // table or a non-numeric value throws here, since this method catches nothing.
        if (int.Parse(dsDatos.Tables[0].Rows[0]["Error"].ToString()) == 0)
        {
            if (ID_Periocidad == 0)
            {
                // Only a new record takes its id from the result, so the same object can be saved
                // again as an update.
                ID_Periocidad = int.Parse(dsDatos.Tables[0].Rows[0]["ID_Periocidad"].ToString());
            }

            bResultado = true;
        }
        else
        {
            // On a nonzero Error the Descripcion text is kept in Error and false is returned.
            Error = dsDatos.Tables[0].Rows[0]["Descripcion"].ToString();
        }
        return bResultado;
    }

    public DataSet MuestraCatPeriocidadServicios()
    {
        loData.DataBase = BasedeDatos;
        // Observaciones doubles as the search text for the listing; it is trimmed and
        // quote-escaped.
        loData.Sentencia = "sp_MELVIFEN_Consulta_PeriocidadServicios '" + Observaciones.Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsDatos);
        return dsDatos;
    }

    public DataSet ConsultaPeriocidad()
    {
        loData.DataBase = BasedeDatos;
        // Looks up one record by ID_Periocidad, using whatever id a previous Guarda or the caller
        // left there.
        loData.Sentencia = " EXEC sp_MELVIFEN_ConsultaPeriodicadxID " + ID_Periocidad.ToString();
        loData.GetData(ref dsDatos);
        return dsDatos;
    }

    #region Propiedades

    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }

    public string Error
    {
        get { return m_Error; }
        set { m_Error = value; }
    }

    public int id_Estatus
    {
        get { return m_id_Estatus; }
        set { m_id_Estatus = value; }
    }
    public int id_PersonaUsuario
    {
        get { return m_id_PersonaUsuario; }
        set { m_id_PersonaUsuario = value; }
    }
    public int ID_Periocidad
    {
        get { return m_ID_Periocidad; }
        set { m_ID_Periocidad = value; }
    }

    public int ID_Procedimiento
    {
        get { return m_ID_Procedimiento; }
        set { m_ID_Procedimiento = value; }
    }
    public int Id_VehiculoTipo
    {
        get { return m_Id_VehiculoTipo; }
        set { m_Id_VehiculoTipo = value; }
    }
    public int Id_Vehiculo
    {
        get { return m_Id_Vehiculo; }
        set { m_Id_Vehiculo = value; }
    }
    public int ID_TipoPeriocidad
    {
        set { m_ID_TipoPeriocidad = value; }
        get { return m_ID_TipoPeriocidad; }
    }
    public string Observaciones
    {
        set { m_Observaciones = value; }
        get { return m_Observaciones; }
    }

    public int pers_Tiempo
    {
        set { m_pers_Tiempo = value; }
        get { return m_pers_Tiempo; }
    }
    public int pers_Kilometraje
    {
        set { m_pers_Kilometraje = value; }
        get { return m_pers_Kilometraje; }
    }
    public int pers_TiempoUnidad
    {
        set { m_pers_TiempoUnidad = value; }
        get { return m_pers_TiempoUnidad; }
    }
    public DateTime pers_FechaInicioSemestre1
    {
        set { m_pers_FechaInicioSemestre1 = value; }
        get { return m_pers_FechaInicioSemestre1; }
    }
    public DateTime pers_FechaInicioSemestre2
    {
        set { m_pers_FechaInicioSemestre2 = value; }
        get { return m_pers_FechaInicioSemestre2; }
    }
    public DateTime pers_FechaTerminoSemestre1
    {
        set { m_pers_FechaTerminoSemestre1 = value; }
        get { return m_pers_FechaTerminoSemestre1; }
    }
    public DateTime pers_FechaTerminoSemestre2
    {
        set { m_pers_FechaTerminoSemestre2 = value; }
        get { return m_pers_FechaTerminoSemestre2; }
    }
    #endregion
}

/// <summary>
/// Lists and saves reasons for internal vehicle service orders. The constructor fixes the database,
/// so this class has no BasedeDatos property.
/// </summary>
public class cls_MELVIFEN_PrcMortivoOrdServiVehicular
{
    /// <summary>
    /// ///VARIABLES
    /// </summary>

    private DataSet dsMotivo ;
    private int m_ID = 0;
    private int m_ID_PersonaUsuario = 0;
    private int m_Id_Estatus=0;
    private string m_mot_MotivoServicioVehicular = "";
    private string m_Error_MotivoServicioVehicular = "";
    private DateTime m_FechaRegistro = System.DateTime.Parse("01/01/1900");
   
    
    private DataAccess oData = new DataAccess();
    
    /// <summary>
    /// ///METODOS
    /// </summary>
    public cls_MELVIFEN_PrcMortivoOrdServiVehicular()
    {
        oData.DataBase = "FH_DISTRIBUCION";
    }
    

    public DataSet MuestraCat()
    {
        // A new DataSet per call keeps tables from a previous query out of the result.
        dsMotivo = new DataSet();
        oData.Sentencia =
        "exec sp_OrdServicioVehicularInternoConsulta '" +
        mot_MotivoServicioVehicular.Trim().Replace("'", "''") + "'";
         oData.GetData(ref dsMotivo);
         return dsMotivo;
    }


    public bool Guarda()
    {
        dsMotivo = new DataSet();
        bool bResultado = false;
        // Arguments are id, user, the quoted reason, the current local time as 'yyyyMMdd
        // HH:mm:ss', and status; mot_FechaRegistro is not sent.
        oData.Sentencia = "exec sp_MELVIFEN_sp_MELVIFEN_Cat_OrdServicioVehicularInterno "+
            IDMotivoOrdServVehicular.ToString() + "," +
            ID_PersonaUsuario.ToString() + ",'" +
            mot_MotivoServicioVehicular.Replace("'", "''") + "','" +
            string.Format("{0:yyyyMMdd HH:mm:ss}", System.DateTime.Now) + "'," +
            ID_Estatus.ToString();
        // Any failure, from the query or from reading the new id, is caught: its message goes to
        // Error_MotivoServicioVehicular and false is returned.
        try
        {
            oData.GetData(ref dsMotivo);
            if (IDMotivoOrdServVehicular == 0)
            {
                // With id 0 the new id is read from the ID_MotivoOrdServVehicular column of the
                // first row, so later calls on this object update that record.
                IDMotivoOrdServVehicular  = int.Parse(dsMotivo.Tables[0].Rows[0]["ID_MotivoOrdServVehicular"].ToString());
            }
            bResultado = true;
        }
        catch (Exception ex)
        {
            Error_MotivoServicioVehicular = ex.Message;
        }
        return bResultado;
    }
    #region Propiedades

    public int IDMotivoOrdServVehicular
    {
        set { m_ID= value; }
        get { return m_ID; }
    }
    
    public int ID_PersonaUsuario
    {
        set { m_ID_PersonaUsuario = value; }
        get { return m_ID_PersonaUsuario; }
    }
    public int ID_Estatus
    {
        set { m_Id_Estatus = value; }
        get { return m_Id_Estatus; }
    }
    public string mot_MotivoServicioVehicular
    {
        set { m_mot_MotivoServicioVehicular = value; }
        get { return m_mot_MotivoServicioVehicular; }
    }
    public string Error_MotivoServicioVehicular
    {
        set { m_Error_MotivoServicioVehicular = value; }
        get { return m_Error_MotivoServicioVehicular; }
    }
    
    public DateTime mot_FechaRegistro
    {
        set { m_FechaRegistro = value; }
        get { return m_FechaRegistro; }
    }
    #endregion
}
