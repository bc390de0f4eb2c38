/*
 * Saves one outgoing XML record to the database, taking its content from a file on disk.
 * GuardaPorRutaArchivo chains three steps: it validates RutaArchivo, copies the file's name and
 * full text into Xsa_XML_ArchivoNombre and Xsa_XML, and then calls Guarda. Guarda sends the
 * record's properties to a stored procedure through the inherited Sentencia, ParamAdd and
 * ExecConResultadoStd members. A failing step reports through generaResultado with code 1 and
 * returns false. Separately, bitacora appends time-stamped lines to a text file kept in one folder
 * per day.
 */
using System;
using System.Data.SqlClient;
using System.IO;

public class clsMELVIFEN_XML_Saliente : clsMELVIFEN_ClaseBase
{

    int _ID_XML_Saliente;

    public int ID_XML_Saliente
    {
        get { return _ID_XML_Saliente; }
        set { _ID_XML_Saliente = value; }
    }
    int _ID_XML_Tipo;

    public int ID_XML_Tipo
    {
        get { return _ID_XML_Tipo; }
        set { _ID_XML_Tipo = value; }
    }
    int _ID_PersonaUsuario;

    public int ID_PersonaUsuario
    {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }
    int _ID_Estatus;

    public int ID_Estatus
    {
        get { return _ID_Estatus; }
        set { _ID_Estatus = value; }
    }
    string _Xsa_Xti_Nombre;

    public string Xsa_Xti_Nombre
    {
        get { return _Xsa_Xti_Nombre; }
        set { _Xsa_Xti_Nombre = value; }
    }
    string _Xsa_XML_ArchivoNombre;

    public string Xsa_XML_ArchivoNombre
    {
        get { return _Xsa_XML_ArchivoNombre; }
        set { _Xsa_XML_ArchivoNombre = value; }
    }
    string _Xsa_XML;

    public string Xsa_XML
    {
        get { return _Xsa_XML; }
        set { _Xsa_XML = value; }
    }
    DateTime _Xsa_FechaGeneracionArchivo;

    public DateTime Xsa_FechaGeneracionArchivo
    {
        get { return _Xsa_FechaGeneracionArchivo; }
        set { _Xsa_FechaGeneracionArchivo = value; }
    }
    DateTime _Xsa_FechaEnvio;

    public DateTime Xsa_FechaEnvio
    {
        get { return _Xsa_FechaEnvio; }
        set { _Xsa_FechaEnvio = value; }
    }

    string _RutaArchivo;

    public string RutaArchivo
    {
        get { return _RutaArchivo; }
        set { _RutaArchivo = value; }
    }

    public clsMELVIFEN_XML_Saliente()
    {

    }

    /// <summary>
    /// The steps run in this order and stop at the first false. Validation comes first so that a
    /// bad path produces a message rather than a read exception. Reading comes before Guarda so
    /// that Xsa_XML holds the file text when it is sent.
    /// </summary>
    public bool GuardaPorRutaArchivo()
    {

        if (!validaRutaArchivo())
        {
            return false;
        }

        if (!asignaDatosDesdeArchivo())
        {
            return false;
        }

        if (!Guarda())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// If ReadAllText fails, Xsa_XML_ArchivoNombre has already been set while Xsa_XML keeps its
    /// previous value. Any exception text is appended to the message passed to generaResultado.
    /// </summary>
    public bool asignaDatosDesdeArchivo()
    {
        try
        {
            Xsa_XML_ArchivoNombre = Path.GetFileName(RutaArchivo);
            Xsa_XML = File.ReadAllText(RutaArchivo);
        }
        catch (Exception ex)
        {
            generaResultado(1, "No fue posible asignar los valores del archivo indicado. " + ex.Message);
            return false;
        }

        return true;
    }

    public bool validaRutaArchivo()
    {
        // A null path, an empty path and a path of only spaces are all rejected before the file
        // system is touched.
        if (RutaArchivo == null || RutaArchivo.Trim().Length == 0)
        {
            generaResultado(1, "Debe especificar la ruta del archivo.");
            return false;
        }

        try
        {
            if (!File.Exists(RutaArchivo))
            {
                generaResultado(1, "No existe el archivo en la tura especificada o este no es accesible.");
                return false;
            }
        }
        catch (Exception ex)
        {
            generaResultado(1, "No fue posible acceder al archivo indicado. " + ex.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Eight parameters follow the procedure name, each named after a property of this class;
    /// Xsa_Xti_Nombre and RutaArchivo are not among them. The value from ExecConResultadoStd is
    /// returned unchanged.
    /// </summary>
    public bool Guarda()
    {

        Sentencia = "EXEC sp_MELVIFEN_XML_Saliente ";
            ParamAdd("@ID_XML_Saliente");
            ParamAdd("@ID_XML_Tipo");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_Estatus"); 
            ParamAdd("@Xsa_XML_ArchivoNombre");
            ParamAdd("@Xsa_XML");
            ParamAdd("@Xsa_FechaGeneracionArchivo");
            ParamAdd("@Xsa_FechaEnvio");

            return ExecConResultadoStd();
    }

    /// <summary>
    /// Writes to &lt;current directory&gt;\yyyyMMdd\yyyyMMdd.txt for today's date and creates the
    /// folder when it is missing. The folder check and creation sit outside the try, so an error
    /// there reaches the caller, while errors during writing are discarded.
    /// </summary>
    public void bitacora(string Mensaje)
    {

        if (!System.IO.Directory.Exists(System.IO.Directory.GetCurrentDirectory() + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now)))
        {
            System.IO.Directory.CreateDirectory(System.IO.Directory.GetCurrentDirectory() + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now));
        }

        string sPath = System.IO.Directory.GetCurrentDirectory() + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now) + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now) + ".txt";

     
        try
        {
            FileInfo flInfo = new FileInfo(sPath);
            StreamWriter fbitacora = new StreamWriter(sPath, true);
            // Prefixes each message with HHmmss and "!"; for example, at 9:05:07 the message "ok"
            // is written as "090507!ok".
            Mensaje = DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0') + "!" + Mensaje;
            fbitacora.WriteLine(Mensaje);

            fbitacora.Close();
            fbitacora = null;
            flInfo = null;
        }
        catch (Exception)
        {
        }

    }
}
