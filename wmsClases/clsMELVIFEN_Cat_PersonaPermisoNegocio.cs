/*
 * Builds stored procedure calls from the instance's properties, runs them through one DataAccess
 * object and returns what it produces. Callers set BasedeDatos and the relevant IDs, then call one
 * method. Every method overwrites the statement and reuses the same DataSet field. The Baja
 * methods read a status row and return a bool, and on failure they store the procedure's message
 * in ErrorPersonaPermisoNegocio. Most query methods call one procedure with a one-letter mode as
 * the third value (C, R, S, A or V), followed by 0 and the role where present.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_PersonaPermisoNegocio
/// </summary>
public class clsMELVIFEN_Cat_PersonaPermisoNegocio
{
    #region Propiedades

    /// <summary>
    /// ID_PersonaPermisoNegocio is a long that starts at 0. It is the first value
    /// GuardaPersonaPermisoNegocio sends.
    /// </summary>
    long lL_ID_PersonaPermisoNegocio = 0;
    int lI_ID_PersonaNegocio;
    int lI_ID_Persona;
    int lI_ID_PersonaEntidad;
    int lI_ID_Roll;
    int lI_ID_Procedimiento;
    int lI_ID_EntidadNegocio;
    int lI_ID_Almacen;
    int lI_ID_Estatus;
    int lI_ID_PersonaUsuario;
    int lI_ID_ProcedimientoTipo;
    int lI_ID_Vehiculo = 0;
    int lI_TipoBusqueda;
    DateTime lDt_Pnn_FechaRegistro;

    string lSt_Tipo;
    string lSt_Pem_Alias;
    string lSt_Rol_Nombre;
    string lSt_Pro_Nombre;
    string lSt_Ene_RazonSocial;
    string lSt_Alm_Descripcion;
    string lSt_DataBase;
    string lSt_Entidad;
    string lSt_Error;

    /// <summary>
    /// These strings hold text forms of the IDs that some methods fill in. They live on the
    /// instance, so each method overwrites what the previous one left.
    /// </summary>
    string Roll;
    string Procedimiento;
    string EntidadNegocio;
    string Almacen;
    string Persona;
    string PersonaEntidad;
    string Estatus;
    string PersonaUsuario;
    string ProcedimientoTipo;


    DataAccess loData = new DataAccess();
    /// <summary>
    /// This one DataSet is passed to every GetData call and returned by every DataSet method. The
    /// Baja methods read their status row from it.
    /// </summary>
    DataSet ldsCatPersona=new DataSet();
    #endregion

    public clsMELVIFEN_Cat_PersonaPermisoNegocio()
    {
    }
    public bool BajaServicios()
    {
        bool blnExecuted = false;
        loData.DataBase = BasedeDatos;
        // There is no EXEC keyword, which SQL Server accepts only while the call is the first
        // statement of the batch. For example, entity 1, person 2, role 3 and procedure 4 give:
        // sp_MELVIFEN_PermisoBajaServicioGlobal 1,2,3,4.
        loData.Sentencia = "sp_MELVIFEN_PermisoBajaServicioGlobal " + ID_PersonaEntidad.ToString() + ","
            + ID_Persona + "," + ID_Roll.ToString() + "," + ID_Procedimiento.ToString();
        loData.GetData(ref ldsCatPersona);
        // The first row's first column is a status, and "0" means success. Any other value fails
        // and takes its message from the second column; this includes DBNull, whose text is empty.
        // A result with no table or no row throws instead of returning false.
        if (ldsCatPersona.Tables[0].Rows[0][0].ToString() != "0")
        {
            ErrorPersonaPermisoNegocio = ldsCatPersona.Tables[0].Rows[0][1].ToString();
            blnExecuted = false;
        }
        else
            blnExecuted = true;
        return blnExecuted;
    }
    public bool BajaAlmacen()
    {
        bool blnExecuted = false;
        loData.DataBase = BasedeDatos;
        // Same shape as BajaServicios, but with a different procedure and ID_Almacen as the fourth
        // value.
        loData.Sentencia = "sp_MELVIFEN_PermisoBajaAlmacenGlobal " + ID_PersonaEntidad.ToString() + ","
            + ID_Persona + "," + ID_Roll.ToString() + "," + ID_Almacen.ToString();
        loData.GetData(ref ldsCatPersona);
        if (ldsCatPersona.Tables[0].Rows[0][0].ToString()!="0")
        {
            ErrorPersonaPermisoNegocio = ldsCatPersona.Tables[0].Rows[0][1].ToString();
            blnExecuted = false;
        }
        else
            blnExecuted = true;
        return blnExecuted;
    }
    public bool BajaVehiculo()
    {
        bool blnExecuted = false;
        loData.DataBase = BasedeDatos;
        // Sends only person and vehicle; unlike the two methods above, this statement starts with
        // exec.
        loData.Sentencia = "exec sp_MELVIFEN_PermisoBajaVehiculo " + ID_Persona.ToString() + "," + ID_Vehiculo.ToString();
        loData.GetData(ref ldsCatPersona);
        // Same status rule as BajaServicios: "0" returns true, and any other value returns false
        // and sets the error text.
        if (ldsCatPersona.Tables[0].Rows[0][0].ToString() != "0")
        {
            ErrorPersonaPermisoNegocio = ldsCatPersona.Tables[0].Rows[0][1].ToString();
            blnExecuted = false;
        }
        else
            blnExecuted = true;
        return blnExecuted;
    }
    public DataSet GuardaPersonaPermisoNegocio()
    {
        if (ID_Roll == 0)
        {
            Roll = "NULL";
        }
        else
        {
            Roll = ID_Roll.ToString().Trim();
        }
        if (ID_Procedimiento == 0)
        {
            Procedimiento = "NULL";
        }
        else
        {
            Procedimiento = ID_Procedimiento.ToString().Trim();
        }
        if (ID_EntidadNegocio == 0)
        {
            EntidadNegocio = "NULL"; 
        }
        else
        {
            EntidadNegocio = ID_EntidadNegocio.ToString().Trim();
        }
        if (ID_Almacen == 0)
        {
            Almacen = "NULL"; 
        }
        else
        {
            Almacen = ID_Almacen.ToString().Trim();
        }
        
        // The Replace call below would throw on null, so a missing Tipo becomes an empty string;
        // this also changes the public Tipo property.
        Tipo = (String.IsNullOrEmpty(Tipo)) ? "" : Tipo;


        loData.DataBase = BasedeDatos;
         // All IDs go in as plain numbers, zeros included, and only Tipo is quoted with its quotes
         // doubled. For example, record 0, person 2, entity 1, the next five IDs 0, user 9 and an
         // empty Tipo give: sp_MELVIFEN_PersonaPermisoNegocioGlobal 0,2,1,0,0,0,0,0,9,''.
         loData.Sentencia ="sp_MELVIFEN_PersonaPermisoNegocioGlobal "
            +ID_PersonaPermisoNegocio.ToString()+","  
            +ID_Persona.ToString()+","
            +ID_PersonaEntidad.ToString()+","
            +ID_Roll.ToString()+"," 
            +ID_Procedimiento.ToString()+"," 
            +ID_EntidadNegocio.ToString()+"," 
            +ID_Almacen.ToString()+"," 
            +ID_Estatus.ToString()+","
            +ID_PersonaUsuario+",'"
            + Tipo.ToString().Replace("'", "''")+"'";
            // A failing call does not propagate: its message goes to ErrorPersonaPermisoNegocio
            // and the DataSet is still returned, so callers must check that property. It is not
            // cleared on success, so a message from an earlier call on the same instance remains.
            try
            {
                loData.GetData(ref ldsCatPersona);
            }
            catch (Exception ex)
            { 
                ErrorPersonaPermisoNegocio=ex.Message ; 
            }
            return ldsCatPersona;
          
    }
    public DataSet ConsultaPersonaPermisoNegocioEntidad()
    {
        loData.DataBase = BasedeDatos;
        // The fh_ADS.. prefix names the procedure in that database under the default schema, so it
        // resolves there whatever the current database is. Mode 'C' sends only entity and person.
        loData.Sentencia = "fh_ADS..sp_MELVIFEN_Consulta_PersonaPermisoNegocio "+ID_PersonaEntidad.ToString()+","+ID_Persona.ToString().Trim()+",'C'";
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaPersonaPermisoNegocioEntidad(bool Global)
    {
        loData.DataBase = BasedeDatos;
        // Same call without the database prefix, so the procedure resolves in the current
        // database.
        loData.Sentencia = "sp_MELVIFEN_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString().Trim() + ",'C'";
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaPersonaPermisoNegocioRoll()
    {
        loData.DataBase = BasedeDatos;
        // Mode 'R' adds user, role name, role and TipoBusqueda; the name becomes empty when null
        // and has its quotes doubled. For example, entity 1, person 2, user 9, name ab'c, role 3
        // and TipoBusqueda 0 give: ...PersonaPermisoNegocio 1,2,'R',9,'ab''c',3,0.
        loData.Sentencia ="sp_MELVIFEN_Consulta_PersonaPermisoNegocio "
            +ID_PersonaEntidad.ToString().Trim()+","
            +ID_Persona.ToString().Trim()+",'R'" 
            + "," + ID_PersonaUsuario.ToString().Trim() + ",'" + (Rol_Nombre ?? "").ToString().Trim().Replace("'", "''") + "'," + ID_Roll.ToString().Trim() + "," + TipoBusqueda.ToString().Trim() + "" ;
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaPersonaPermisoNegocioProcedimientoAsignados()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();
        ProcedimientoTipo = ID_ProcedimientoTipo.ToString().Trim();
        // A null Pro_Nombre is set to empty, which changes the public property for later calls.
        if (Pro_Nombre == null){ Pro_Nombre = ""; }

        loData.DataBase = BasedeDatos;
        // Mode 'S' is followed by a fixed 0 and then the role. For example, entity 1, person 2 and
        // role 3 give: sp_MELVIFEN_Consulta_PersonaPermisoNegocio 1,2,'S',0,3.
        loData.Sentencia = "sp_MELVIFEN_Consulta_PersonaPermisoNegocio "+ID_PersonaEntidad.ToString()+"," +ID_Persona.ToString()+","; 
        loData.Sentencia =loData.Sentencia +"'S',0," +Roll.ToString();
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaPersonaPermisoNegocioProcedimiento()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();
        ProcedimientoTipo = ID_ProcedimientoTipo.ToString().Trim();
        if (Pro_Nombre == null){ Pro_Nombre = ""; }
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Consulta_PersonaPermisoNegocio "+ID_PersonaEntidad.ToString()+"," +ID_Persona.ToString()+","; 
        // Produces exactly the same text as ConsultaPersonaPermisoNegocioProcedimientoAsignados.
        loData.Sentencia =loData.Sentencia +"'S',0," +Roll.ToString();
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaPersonaPermisoNegocioEntidadNegocio()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();

        loData.DataBase = BasedeDatos;
        // Calls a separate procedure with nine values: person, entity, status, user, role,
        // procedure, ID_EntidadNegocio, the quoted Ene_RazonSocial and TipoBusqueda. Person comes
        // before entity here, the reverse of the other calls. Ene_RazonSocial has no null default,
        // so it must be set first or ToString throws NullReferenceException.
        loData.Sentencia ="sp_MELVIFEN_PersonaPermisoNegocioEntidadNegocioConsulta "
            +Persona.ToString().Trim()+"," 
        +PersonaEntidad.ToString().Trim()+"," 
        +Estatus.ToString().Trim()+"," 
        +PersonaUsuario.ToString().Trim()+"," 
        +Roll.ToString().Trim()+"," 
        +Procedimiento.ToString().Trim()+"," 
        +ID_EntidadNegocio.ToString().Trim()+",'" 
        +Ene_RazonSocial.ToString().Trim().Replace("'", "''")+"'," +TipoBusqueda.ToString().Trim();
            
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaAlmacenesAsinados()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Consulta_PersonaPermisoNegocio "  + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + ",";
        // Mode 'A' is followed by 0 and the role. ConsultaPersonaPermisoNegocioAlmacen builds the
        // same text from its trimmed string copies.
        loData.Sentencia = loData.Sentencia + "'A',0," + ID_Roll.ToString();
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaVehiculosAsignados()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Consulta_PersonaPermisoNegocio " + ID_PersonaEntidad.ToString() + "," + ID_Persona.ToString() + ",";
        // Same layout as the 'A' and 'S' calls: entity, person, mode, 0, role.
        loData.Sentencia = loData.Sentencia + "'V',0," + ID_Roll.ToString();
        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    public DataSet ConsultaPersonaPermisoNegocioAlmacen()
    {
        Persona = ID_Persona.ToString().Trim();
        PersonaEntidad = ID_PersonaEntidad.ToString().Trim();
        Estatus = ID_Estatus.ToString().Trim();
        PersonaUsuario = ID_PersonaUsuario.ToString().Trim();
        Roll = ID_Roll.ToString().Trim();
        Procedimiento = ID_Procedimiento.ToString().Trim();
        loData.DataBase = BasedeDatos;
        // Gives the same statement as ConsultaAlmacenesAsinados for the same property values,
        // because trimming an integer's text changes nothing.
        loData.Sentencia = "sp_MELVIFEN_Consulta_PersonaPermisoNegocio " + PersonaEntidad.ToString().Trim() + "," + Persona.ToString().Trim() + ",'A',0," + Roll.ToString().Trim();

        loData.GetData(ref ldsCatPersona);
        return ldsCatPersona;
    }
    #region Propiedades
    public long ID_PersonaPermisoNegocio
    {
        get { return lL_ID_PersonaPermisoNegocio; }
        set { lL_ID_PersonaPermisoNegocio = value; }
    }
    public int ID_PersonaNegocio
    {
        get { return lI_ID_PersonaNegocio; }
        set { lI_ID_PersonaNegocio = value; }
    }
    public int ID_Persona
    {
        get { return lI_ID_Persona; }
        set { lI_ID_Persona = value; }
    }
    public int ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }
    }
    public int ID_Roll
    {
        get { return lI_ID_Roll; }
        set { lI_ID_Roll = value; }
    }
    public int ID_Procedimiento
    {
        get { return lI_ID_Procedimiento; }
        set { lI_ID_Procedimiento = value; }
    }
    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }
    public int ID_Almacen
    {
        get { return lI_ID_Almacen; }
        set { lI_ID_Almacen = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_ProcedimientoTipo
    {
        get { return lI_ID_ProcedimientoTipo; }
        set { lI_ID_ProcedimientoTipo = value; }
    }
    public int ID_Vehiculo
    {
        get { return lI_ID_Vehiculo; }
        set { lI_ID_Vehiculo = value; }
    }
    /// <summary>
    /// Sent as the last value by the 'R' query and by the
    /// ConsultaPersonaPermisoNegocioEntidadNegocio query.
    /// </summary>
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    public DateTime Pnn_FechaRegistro
    {
        get { return lDt_Pnn_FechaRegistro; }
        set { lDt_Pnn_FechaRegistro = value; }
    }

    public string Tipo
    {
        get { return lSt_Tipo; }
        set { lSt_Tipo = value; }
    }
    public string Pem_Alias
    {
        get { return lSt_Pem_Alias; }
        set { lSt_Pem_Alias = value; }
    }
    public string Rol_Nombre
    {
        get { return lSt_Rol_Nombre; }
        set { lSt_Rol_Nombre = value; }
    }
    public string Pro_Nombre
    {
        get { return lSt_Pro_Nombre; }
        set { lSt_Pro_Nombre = value; }
    }
    public string Ene_RazonSocial
    {
        get { return lSt_Ene_RazonSocial; }
        set { lSt_Ene_RazonSocial = value; }
    }
    public string Alm_Descripcion
    {
        get { return lSt_Alm_Descripcion; }
        set { lSt_Alm_Descripcion = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public string Entidad
    {
        get { return lSt_Entidad; }
        set { lSt_Entidad = value; }
    }
    /// <summary>
    /// Set by the Baja methods on a non-zero status and by GuardaPersonaPermisoNegocio on an
    /// exception. No method here clears it.
    /// </summary>
    public string ErrorPersonaPermisoNegocio
    {
        get { return lSt_Error; }
        set { lSt_Error = value; }
    }
    #endregion

}
