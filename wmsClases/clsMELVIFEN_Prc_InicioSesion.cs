/*
 * Runs the sign-in and password statements through its own DataAccess instance. Each method copies
 * BasedeDatos into that instance, builds a procedure call with no EXEC keyword, and has GetData
 * fill the shared ldsInicioSesion by reference. It then returns that same DataSet, so BasedeDatos
 * must be set before any call. A result held from an earlier call is the same object that later
 * calls fill.
 */
using System;
using System.Data;

public class clsMELVIFEN_Prc_InicioSesion
{
    #region Variables

    int lI_ID_Cuenta;
    int lI_ID_Persona;
    string lSt_Is_NombreCuenta;
    string lSt_Is_Usuario;
    string lSt_Is_Contraseña;
    string lSt_Is_ContraseñaNueva;
    /// <summary>
    /// One DataAccess object per instance, reused by every method; each call overwrites its
    /// DataBase and Sentencia.
    /// </summary>
    DataAccess loData = new DataAccess();
    /// <summary>
    /// A single DataSet shared by all methods and returned from each of them.
    /// </summary>
    DataSet ldsInicioSesion = new DataSet();
    string lSt_DataBase;
    string lIdioma;


    #endregion

    #region Metodos

    public clsMELVIFEN_Prc_InicioSesion()
    {
    }

    /// <summary>
    /// Same quote doubling as in the income and expense class: O'Neil becomes O''Neil, and null
    /// stays null.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet CargaInfoCuenta()
    {
        loData.DataBase = BasedeDatos;

        // Is_NombreCuenta must not be null, since ToString and Trim are called on it. Trimming the
        // int ID has no effect.
        loData.Sentencia = "sp_MELVIFEN_InicioSesionCuenta " + ID_Cuenta.ToString().Trim() + ",'" + EscapaTexto(Is_NombreCuenta.ToString().Trim()) + "'";

        loData.GetData(ref ldsInicioSesion);

        return ldsInicioSesion;
    }

    public DataSet RecuperaPassword(string pCorreo)
    {
        loData.DataBase = BasedeDatos;

        // pCorreo must not be null. It is trimmed, escaped and passed as the only argument.
        loData.Sentencia = "sp_MELVIFEN_RecuperaPasswordUsuario '" + EscapaTexto(pCorreo.ToString().Trim())  + "' ";

        loData.GetData(ref ldsInicioSesion);

        return ldsInicioSesion;
    }

    public DataSet CargaUsuario()
    {
        loData.DataBase = BasedeDatos;

        // Sends the ID, user and password as positional arguments; the user and password must not
        // be null.
        loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuario " + ID_Persona.ToString().Trim() + ",'" + EscapaTexto(Is_Usuario.ToString().Trim()) + "','" + EscapaTexto(Is_Contraseña.ToString().Trim()) + "'";

        loData.GetData(ref ldsInicioSesion);

        return ldsInicioSesion;
    }

    public DataSet CargaUsuarioRoll()
    {
        loData.DataBase = BasedeDatos;

        // Two numeric positional arguments with no quoting: person first, then account.
        loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuarioRoll " + ID_Persona.ToString().Trim() + "," + ID_Cuenta.ToString().Trim();

        loData.GetData(ref ldsInicioSesion);

        return ldsInicioSesion;
    }

    public DataSet ActualizaContraseña()
    {
        loData.DataBase = BasedeDatos;

        // Is_ContraseñaNueva must not be null; the current password is not sent.
        loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuarioContraseña " + ID_Persona.ToString().Trim() + ",'" + EscapaTexto(Is_ContraseñaNueva.ToString().Trim()) + "'";

        loData.GetData(ref ldsInicioSesion);

        return ldsInicioSesion;
    }

    public DataSet ActualizaContraseñaGlobal()
    {
        loData.DataBase = BasedeDatos;

        // Takes the same arguments as ActualizaContraseña but calls a different procedure.
        loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuarioContraseñaGlobal " + ID_Persona.ToString().Trim() + ",'" + EscapaTexto(Is_ContraseñaNueva.ToString().Trim()) + "'";

        loData.GetData(ref ldsInicioSesion);

        return ldsInicioSesion;
    }

    #endregion
    
    #region Propiedades

    public int ID_Cuenta
    {
        get { return lI_ID_Cuenta; }
        set { lI_ID_Cuenta = value; }
    }

    public int ID_Persona
    {
        get { return lI_ID_Persona; }
        set { lI_ID_Persona = value; }
    }

    public string Is_NombreCuenta
    {
        get { return lSt_Is_NombreCuenta; }
        set { lSt_Is_NombreCuenta = value; }
    }

    public string Is_Usuario
    {
        get { return lSt_Is_Usuario; }
        set { lSt_Is_Usuario = value; }
    }

    public string Is_Contraseña
    {
        get { return lSt_Is_Contraseña; }
        set { lSt_Is_Contraseña = value; }
    }

    public string Is_ContraseñaNueva
    {
        get { return lSt_Is_ContraseñaNueva; }
        set { lSt_Is_ContraseñaNueva = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public string Idioma
    {
        get { return lIdioma; }
        set { lIdioma = value; }
    }
    #endregion
}
