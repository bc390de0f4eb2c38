using System;
using System.Data;
using System.Data.SqlClient;

public class clsMELVIFEN_PersonaCapacitacion
{
    #region Campos Internos
        // cadena para el manejo de base de datos
    private string lSt_DataBase;

        // variables de tipo entero para los campos de PersonaCapacitacion
    private Int32 li_ID_PersonaCapacitacion = 0;
    private Int32 li_ID_PersonaFisica = 0;
    private Int32 li_ID_Capacitacion = 0;
    private Int32 li_ID_PersonaUsuario = 0;
    private Int32 li_ID_Estatus = 0;
    private Int32 li_ID_Persona = 0;
    private Int32 li_ID_LicenciaManejoEvento = 0;

        // declaración de objetos DataAccessLayer para la conexion a base de datos.
    private DataSet ds = new DataSet();
    private DataAccess loData = new DataAccess();
    #endregion

    #region Constructor()

    /// <summary>
    /// constructor() Constructor que llama a las 
    /// funciones necesarias para guardar o 
    /// recibir información en eventos para Persona
    /// </summary>
    public clsMELVIFEN_PersonaCapacitacion() { }

    /// <summary>
    /// CargaPersonaCapacitacion Carga la
    /// capacitación requerida por Persona
    /// </summary>
    /// <returns>DataSet</returns>
    public DataSet CargaPersonaCapacitacion()
    {
        // BasedeDatos is copied into the data layer on each call, so it must be set before any
        // load, save or delete.
        loData.DataBase = BasedeDatos;
        // Every ID is sent as a number, and unset IDs go as 0 rather than NULL. The values are
        // Int32, so the Trim calls never change them, and ID_LicenciaManejoEvento formats the same
        // without one.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaCapacitacion " +
            " @tipo = 0 , @ID_PersonaCapacitacion = " + li_ID_PersonaCapacitacion.ToString().Trim() +
            ", @ID_Persona = " + ID_Persona.ToString().Trim() +
            ", @ID_PersonaFisica = " + ID_PersonaFisica.ToString().Trim() +
            ", @ID_Capacitacion = " + ID_Capacitacion.ToString().Trim() +
            ", @ID_Estatus = " + ID_Estatus.ToString().Trim() +
            ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_LicenciaManejoEvento = " + ID_LicenciaManejoEvento;
        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// GuardaPersonaCapacitacion Agrega a
    /// Persona Capacitación
    /// </summary>
    /// <returns>DataSet</returns>
    public DataSet GuardaPersonaCapacitacion()
    {
        loData.DataBase = BasedeDatos;
        // Same parameter list as the load call; only @tipo = 1 differs.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaCapacitacion " +
            " @tipo  = 1 , @ID_PersonaCapacitacion = " + li_ID_PersonaCapacitacion.ToString().Trim() +
            ", @ID_Persona = " + ID_Persona.ToString().Trim() +
            ", @ID_PersonaFisica = " + ID_PersonaFisica.ToString().Trim() +
            ", @ID_Capacitacion = " + ID_Capacitacion.ToString().Trim() +
            ", @ID_Estatus = " + ID_Estatus.ToString().Trim() +
            ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_LicenciaManejoEvento = " + ID_LicenciaManejoEvento;
        loData.GetData(ref ds);
        return ds;
    }

    public DataSet BorraPersonaCapacitacion()
    {
        loData.DataBase = BasedeDatos;
        // Same parameter list as the load call; only @tipo = 2 differs.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_PersonaCapacitacion " +
            " @tipo = 2 , @ID_PersonaCapacitacion = " + li_ID_PersonaCapacitacion.ToString().Trim() +
            ", @ID_Persona = " + ID_Persona.ToString().Trim() +
            ", @ID_PersonaFisica = " + ID_PersonaFisica.ToString().Trim() +
            ", @ID_Capacitacion =" + ID_Capacitacion.ToString().Trim() +
            ", @ID_Estatus = " + ID_Estatus.ToString().Trim() +
            ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_LicenciaManejoEvento = " + ID_LicenciaManejoEvento;
        loData.GetData(ref ds);
        return ds;
    }
    /// <summary>
    /// ID_PersonaCapacitacion Propiedad que asigna y obtiene
    /// el valor el campo ID_PersonaCapacitacion.
    /// </summary>
    public Int32 ID_PersonaCapacitacion
    {
        get { return li_ID_PersonaCapacitacion; }
        set { li_ID_PersonaCapacitacion = value; }
    }

    public Int32 ID_LicenciaManejoEvento
    {
        get { return li_ID_LicenciaManejoEvento; }
        set { li_ID_LicenciaManejoEvento = value; }
    }

    /// <summary>
    /// ID_PersonaFisica Propiedad que asigna y obtiene
    /// el valor el campo ID_PersonaFisica.
    /// </summary>
    public Int32 ID_PersonaFisica
    {
        get { return li_ID_PersonaFisica; }
        set { li_ID_PersonaFisica = value; }
    }

    /// <summary>
    /// ID_Persona Propiedad que asigna y obtiene
    /// el valor el campo ID_Persona.
    /// </summary>
    public Int32 ID_Persona
    {
        get { return li_ID_Persona; }
        set { li_ID_Persona = value; }
    }

    /// <summary>
    /// ID_Capacitacion Propiedad que asigna y obtiene
    /// el valor el campo ID_Capacitacion.
    /// </summary>
    public Int32 ID_Capacitacion
    {
        get { return li_ID_Capacitacion; }
        set { li_ID_Capacitacion = value; }
    }
    /// <summary>
    /// ID_PersonaUsuario Propiedad que asigna y obtiene
    /// el valor el campo ID_PersonaUsuario.
    /// </summary>
    public Int32 ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }
    /// <summary>
    /// ID_Estatus Propiedad que asigna y obtiene
    /// el valor el campo ID_Estatus.
    /// </summary>
    public Int32 ID_Estatus
    {
        get { return li_ID_Estatus; }
        set { li_ID_Estatus = value; }
    }
    /// <summary>
    /// BasedeDatos Propiedad que asigna y obtiene 
    /// el valor del campo de tipo cadena para
    /// nombre de la base de datos.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion
}
