using System;

/// <summary>
/// Not derived from clsMELVIFEN_ClaseBase, so it defines its own GeneraSet, ExecConResultadoStd and
/// error-table helpers.
/// </summary>
public class clsMELVIFEN_OrdenSalidaRelacionControles
{
	//Atributos 
    private int iOrdenSalidaRelacionControles;
    private double dOSRC_Volumen;
    private double dOSRC_Alto;
    private double dOSRC_Ancho;
    private double dOSRC_Largo;
    private double dOSRC_Peso;
    private double dOSRC_Bultos;
    private int iID_Aduana;
    private int iID_Unidad;
    private int iID_PersonaUsuario;
    private int iID_Estatus;
    private string sID_Incidencia;
    private string sOSRC_Referencia;
    private string sOSRC_Pedimento;
    private string sOsrc_GUIAMaster;
    private string sOsrc_GUIAHouse;

    //ATRIBUTOS
    private DataAccess oData = new DataAccess();
    private string sBasedeDatos;
    /// <summary>
    /// Backs Resultado. The local of the same name in GeneraSet shadows it, so GeneraSet never
    /// writes this field itself.
    /// </summary>
    private System.Data.DataSet oResultado;
    /// <summary>
    /// With the default false, failures are reported only through Resultado and MensajeDeResultado,
    /// and ExecConResultadoStd returns false.
    /// </summary>
    private bool bLanzarExcepciones = false;
    private string sMensajeDeResultado;

    /// <summary>
    /// Propiedad que peromite saber el id 
    /// </summary>
    public int ID_OrdenSalidaRelacionControles
    {
        get { return this.iOrdenSalidaRelacionControles; }
        set { this.iOrdenSalidaRelacionControles = value; }
    }
    /// <summary>
    /// Propiedad que permite saber la aduana
    /// </summary>
    public int ID_Aduana
    {
        get { return this.iID_Aduana; }
        set { this.iID_Aduana = value; }
    }
    /// <summary>
    /// Propiedad que permite saber la Unidad
    /// </summary>
    public int ID_Unidad
    {
        get { return this.iID_Unidad; }
        set { this.iID_Unidad = value; }
    }

    /// <summary>
    /// Propiedad que permite saber el valor del usuario
    /// </summary>
    public int ID_PersonaUsuario
    {
        get { return this.iID_PersonaUsuario; }
        set { this.iID_PersonaUsuario = value; }
    }

    /// <summary>
    /// Propiedad que permite saber el estatus
    /// </summary>
    public int ID_Estatus
    {
        get { return this.iID_Estatus; }
        set { this.iID_Estatus = value; }
    }
    /// <summary>
    /// Propiedad que permite saber la incidencia
    /// </summary>
    public string ID_Incidencia
    {
        get { return this.sID_Incidencia; }
        set { this.sID_Incidencia = value; }
    }
    /// <summary>
    /// Propiedad que permite obtener la referencia
    /// </summary>
    public string OSRC_Referencia
    {
        get { return this.sOSRC_Referencia; }
        set { this.sOSRC_Referencia = value; }
    }
    /// <summary>
    /// Propiedad que permite saber el pedimento
    /// </summary>
    public string OSRC_Pedimento
    {
        get { return this.sOSRC_Pedimento; }
        set { this.sOSRC_Pedimento = value; }
    }
    /// <summary>
    /// Propiedad que permite saber la guia master
    /// </summary>
    public string Osrc_GUIAMaster
    {
        get { return this.sOsrc_GUIAMaster; }
        set { this.sOsrc_GUIAMaster = value; }
    }
    /// <summary>
    /// propedad que permite saber la guia House
    /// </summary>
    public string Osrc_GUIAHouse
    {
        get { return this.sOsrc_GUIAHouse; }
        set { this.sOsrc_GUIAHouse = value; }
    }
    /// <summary>
    /// Propedad que permite saber el volumen
    /// </summary>
    public double OSRC_Volumen
    {
        get { return this.dOSRC_Volumen; }
        set { this.dOSRC_Volumen = value; }
    }
    /// <summary>
    /// Propiedad que permite obtener el Alto
    /// </summary>
    public double OSRC_Alto
    {
        get { return this.dOSRC_Alto; }
        set { this.dOSRC_Alto = value; }

    }
    /// <summary>
    /// Propiedad que permite obtener el Ancho
    /// </summary>
    public double OSRC_Ancho
    {
        get { return this.dOSRC_Ancho; }
        set { this.dOSRC_Ancho = value; }

    }
    /// <summary>
    /// Propiedad que permite obtener el Largo 
    /// </summary>
    public double OSRC_Largo
    {
        get { return this.dOSRC_Largo; }
        set { this.dOSRC_Largo = value; }
    }
    /// <summary>
    /// Propiedad que permite obtnner el Peso 
    /// </summary>
    public double OSRC_Peso
    {
        get { return this.dOSRC_Peso; }
        set { this.dOSRC_Peso = value; }
    }
    /// <summary>
    /// Propiedad que permite obtener los Bultos
    /// </summary>
    public double OSRC_Bultos
    {
        get { return this.dOSRC_Bultos; }
        set { this.dOSRC_Bultos = value; }
    }
    /// <summary>
    /// Propiedad que devuelve la cadena de la conexion
    /// </summary>
    public string BasedeDatos
    {
        get { return sBasedeDatos; }
        set { this.sBasedeDatos = value; }
    }
    /// <summary>
    /// Propiedad que genera el resultado
    /// </summary>
    public System.Data.DataSet Resultado
    {
        get { return oResultado; }
        set { this.oResultado = value; }
    }
    /// <summary>
    /// Propiedad que lanza excepciones
    /// </summary>
    public bool lanzarExcepciones
    {
        get { return bLanzarExcepciones; }
        set { this.bLanzarExcepciones = value; }
    }
    /// <summary>
    /// Propiedad que genera mensaje de resultado
    /// </summary>
    public string MensajeDeResultado
    {
        get { return sMensajeDeResultado; }
        set { this.sMensajeDeResultado = value; }
    }
	public clsMELVIFEN_OrdenSalidaRelacionControles()
	{
	}

    /// <summary>
    /// Metodo que persiste los datos
    /// </summary>
    /// <returns></returns>
    public bool Guarda()
    {
        // Each optional parameter is left out entirely, not sent as NULL, when its value is zero
        // or less, or null or blank, so the procedure's own defaults apply. Doubles use
        // InvariantCulture so the separator is always '.'. For example, 12.5 gives "12.5", not
        // "12,5"; a comma would split the parameter list. @DevuelveSet = 1 is always sent, because
        // ExecConResultadoStd needs a result table with Error and ErrorDesc columns.
        oData.Sentencia = @"EXEC sp_MELVIFEN_OrdenSalidaRelacionControles @Tipo = 0" +
            (this.ID_OrdenSalidaRelacionControles <= 0 ? "" : ",@ID_OrdenSalidaRelacionControlesN = " + this.ID_OrdenSalidaRelacionControles.ToString()) +
            (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") +
            (this.OSRC_Referencia == null || this.OSRC_Referencia.Trim().Length == 0 ? "" : ",@OSRC_Referencia = '" + this.OSRC_Referencia.ToString().Trim().Replace("'", "''") + "'") +
            (this.OSRC_Peso <= 0 ? "" : ",@OSRC_Peso = " + this.OSRC_Peso.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) +
            (this.OSRC_Bultos <= 0 ? "" : ",@OSRC_Bultos = " + this.OSRC_Bultos.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) +
            (this.OSRC_Pedimento == null || this.OSRC_Pedimento.Trim().Length == 0 ? "" : ",@OSRC_Pedimento = '" + this.OSRC_Pedimento.ToString().Trim().Replace("'", "''") + "'") +
            (this.ID_Aduana <= 0 ? "" : ",@ID_Aduana = " + this.ID_Aduana.ToString().Trim()) +
            (this.OSRC_Volumen <= 0 ? "" : ",@OSRC_Volumen = " + this.OSRC_Volumen.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) +
            (this.ID_Unidad <= 0 ? "" : ",@ID_Unidad  = " + this.ID_Unidad.ToString().Trim()) +
            (this.OSRC_Alto <= 0 ? "" : ",@OSRC_Alto = " + this.OSRC_Alto.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) +
            (this.OSRC_Ancho <= 0 ? "" : ",@OSRC_Ancho = " + this.OSRC_Ancho.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) +
            (this.OSRC_Largo <= 0 ? "" : ",@OSRC_Largo = " + this.OSRC_Largo.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) +
            (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()) +
            (this.ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + this.ID_Estatus.ToString().Trim()) +
            (this.Osrc_GUIAMaster == null || this.Osrc_GUIAMaster.Trim().Length == 0 ? "" : ",@Osrc_GUIAMaster = '" + this.Osrc_GUIAMaster.ToString().Trim().Replace("'", "''") + "'") +
            (this.Osrc_GUIAHouse == null || this.Osrc_GUIAHouse.Trim().Length == 0 ? "" : ",@Osrc_GUIAHouse = '" + this.Osrc_GUIAHouse.ToString().Trim().Replace("'", "''") + "'") +
            ",@DevuelveSet = 1";
        return this.ExecConResultadoStd();
    }

    /// <summary>
    /// Metodo que carga a la aduana
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaAduana()
    {
        // @Tipo alone chooses what the procedure returns; no instance values are sent.
        oData.Sentencia = @"EXEC sp_MELVIFEN_OrdenSalidaRelacionControles @Tipo = 1 ";
        return this.GeneraSet();
    }

    /// <summary>
    /// Metodo que permite cargar el Tipo
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaTipo()
    {
        oData.Sentencia = @"EXEC sp_MELVIFEN_OrdenSalidaRelacionControles @Tipo = 2";
        return this.GeneraSet();
    }


    /// <summary>
    /// Metodo que realiza la carga del grid
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaGrid()
    {
        // When ID_Incidencia is blank the parameter is left out, and the procedure runs with @Tipo
        // = 3 only.
        oData.Sentencia = @"EXEC sp_MELVIFEN_OrdenSalidaRelacionControles @Tipo = 3"+
            (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.ToString().Trim().Replace("'", "''") + "'");

        return this.GeneraSet();
    }

    /// <summary>
    /// Metodo apoyo que genera set
    /// </summary>
    /// <returns></returns>
    System.Data.DataSet GeneraSet()
    {
        // A fresh DataSet per call, so earlier results never carry into this one.
        System.Data.DataSet oResultado = new System.Data.DataSet();

        // Only the database is set here. The statement must already be in oData.Sentencia, so the
        // caller sets it first.
        oData.DataBase = BasedeDatos;
        oData.GetData(ref oResultado);

        return oResultado;
    }

    /// <summary>
    /// Metodo apoyo que ejecuta resultado
    /// </summary>
    /// <returns></returns>
    bool ExecConResultadoStd()
    {
        bool bResultado = false;

        try
        {
            this.Resultado = this.GeneraSet();

            // Status is read from the last table, so any data tables returned before it are
            // skipped. For example, with tables [data, status], Tables[1].Rows[0]["Error"] must
            // equal "0" for success.
            bResultado = (this.Resultado != null && this.Resultado.Tables.Count > 0 &&
                          this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0 &&
                          this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");

            // This runs even when bResultado is false. With no tables, no rows or no ErrorDesc
            // column, the indexing throws and control goes to the catch.
            this.MensajeDeResultado = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();

        }
        catch (Exception ex)
        {
            // MensajeDeResultado has not been updated on this path, so its earlier value is
            // prepended to the exception text. Resultado is then replaced with a one-row Error = 1
            // table.
            this.generaResultado(1, this.MensajeDeResultado + ex.Message);
        }
        return bResultado;
    }

    /// <summary>
    /// Metodo que genera resultado
    /// </summary>
    /// <param name="Error"></param>
    /// <param name="ErrorDesc"></param>
    void generaResultado(int Error, string ErrorDesc)
    {
        // Builds the same Error/ErrorDesc shape that the procedures return, so callers read
        // Resultado the same way in both cases.
        System.Data.DataTable dtError = new System.Data.DataTable();
        dtError.Columns.Add("Error", typeof(int));
        dtError.Columns.Add("ErrorDesc", typeof(string));

        System.Data.DataRow drError = dtError.NewRow();
        drError["Error"] = Error;
        drError["ErrorDesc"] = ErrorDesc;

        dtError.Rows.Add(drError);

        System.Data.DataSet dsResultado = new System.Data.DataSet();
        dsResultado.Tables.Add(dtError);

        this.Resultado = dsResultado;

        // Resultado is replaced before the throw, so a caller that catches still finds the error
        // row. The exception is raised only when Error > 0 and lanzarExcepciones is true.
        if (Error > 0)
            if (this.lanzarExcepciones)
                throw new Exception(ErrorDesc);
    }
}
