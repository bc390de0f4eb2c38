/*
 * Builds text commands for three stored procedures and runs them through a DataAccess object
 * against the database named by BaseDatos. A caller first sets properties, such as BaseDatos,
 * ID_PersonaUsuario and whichever of ID_Cabecera, ID_Estatus, ID_OrdenPrevio, Busqueda and the
 * order fields a method uses, and then calls one method. Each method reads those properties only
 * at call time. Every method reuses the same oData and passes the same ds by reference, returning
 * that DataSet instance. String values are trimmed, have each single quote doubled and are wrapped
 * in quotes; integers go in as bare digits; parameters a method does not use are sent as null.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Prc_OrdenPrevio
{
    private int lint_ID_cabecera;
    private int lint_ID_PersonaUsuario;
    private string lSt_BaseDatos = "";
    private string lSt_ID_Incidencia = "";
    private string lSt_Busqueda = "";
    private string lSt_Observaciones = "";
    private string lSt_Cantidad = "";
    private string lSt_ValorFactura = "";
    private string lSt_Peso = "";
    private string lSt_NumeroEnvio = "";
    private string lSt_OrdenVenta = "";
    private string lSt_FechaEnvio = "";
    private string lSt_FechaVenta = "";
    private string lSt_FechaFactura = "";
    private string lSt_Factura = "";
    private string lSt_Gaynor = "";
    private int lint_ID_Estatus = -1;
    private int lint_ID_OrdenPrevio = 0;
    /// <summary>
    /// oData and ds are created once per instance and shared by all five methods, so a second call
    /// on the same object hands the same DataSet back to GetData.
    /// </summary>
    private DataAccess oData = new DataAccess();
    DataSet ds = new DataSet();

	public clsMELVIFEN_Prc_OrdenPrevio()
	{
    }

    public DataSet CargaOrdenPrevioGeneraCab()
    {
        oData.DataBase = BaseDatos;
        oData.Sentencia = "sp_MELVIFEN_OrdenPrevioGenera" +
            "  @tipo = 0 , @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_Cabecera = null , @Envio = null, @OrdenVenta  = null, @Factura  = null, @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet CargaOrdenPrevioGeneraDet()
    {
        oData.DataBase = BaseDatos;
        oData.Sentencia = "sp_MELVIFEN_OrdenPrevioGenera" +
            "  @tipo = 1 , @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_Cabecera = " + ID_Cabecera.ToString().Trim() +
            ", @Envio = null, @OrdenVenta  = null, @Factura  = null, @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet OrdenPrevioGenera()
    {
        oData.DataBase = BaseDatos;
        oData.Sentencia = "sp_MELVIFEN_OrdenPrevioGenera" +
            "  @tipo = 2 , @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_Cabecera = " + ID_Cabecera.ToString().Trim() +
            ", @Envio = null, @OrdenVenta  = null, @Factura  = null, @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";
        oData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaOrdenPrevio()
    {
        oData.DataBase = BaseDatos;
        oData.Sentencia = "sp_MELVIFEN_OrdenPrevioCab" +
            " @tipo = 1" +
            ", @ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_OrdenPrevio  = null" +
            ", @ID_Incidencia  = null" +
            ", @ID_Estatus  = " +  ID_Estatus.ToString().Trim() +
            ", @Opr_Cantidad  = null" +
            ", @Opr_Peso  = null" +
            ", @Opr_ValorFactura  = null" +
            ", @Opr_NumeroEnvio  = null" +
            ", @Opr_OrdenVenta  = null" +
            ", @Opr_Factura  = null" +
            ", @Opr_FechaEnvio = null" +
            ", @Opr_FechaVenta  = null" +
            ", @Opr_FechaFactura  = null" +
            ", @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'" +
            ", @Error  = null" +
            ", @ErrorDesc  = null" +
            ", @DevuelveSet = null";
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet ActualizaOrdenPrevio()
    {
        oData.DataBase = BaseDatos;
        oData.Sentencia = "sp_MELVIFEN_OrdenPrevioCab" +
            " @tipo = 2" +
            ", @ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
            ", @ID_OrdenPrevio  = null" +
            ", @ID_Incidencia  = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'" +
            ", @ID_Estatus  = " + ID_Estatus.ToString().Trim() +
            ", @Opr_Cantidad  = '" + Cantidad.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_Peso  = '" + Peso.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_ValorFactura  = '" + ValorFactura.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_NumeroEnvio  = '" + NumeroEnvio.ToString().Trim().Replace("'", "''") +"'" +
            ", @Opr_OrdenVenta  = '" + OrdenVenta.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_Factura  = '" + Factura.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_FechaEnvio = '" + FechaEnvio.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_FechaVenta  = '" + FechaVenta.ToString().Trim().Replace("'", "''") + "'" +
            ", @Opr_FechaFactura  = '" + FechaFactura.ToString().Trim().Replace("'", "''") + "'" +
            ", @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'" +
            ", @Error  = null" +
            ", @ErrorDesc  = null" +
            ", @DevuelveSet = 1" +
            ", @Opr_Gaynor = '"+Gaynor.ToString().Trim().Replace("'", "''")+"'" +
            ", @Opr_Observaciones = '"+Observaciones.ToString().Trim().Replace("'", "''")+"'";
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet CargaOrdenPrevioDetalle()
    {
        oData.DataBase = BaseDatos;
        oData.Sentencia = "sp_MELVIFEN_OrdenPrevioDet" +
            " @tipo = 1" +
            ",@ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
            ",@ID_OrdenPrevioDetalle = null" +
            ",@ID_OrdenPrevio  = " + ID_OrdenPrevio.ToString().Trim() +
            ",@ID_Incidencia  = null" +
            ",@ID_Producto  = null" +
            ",@ID_PaisOrigen  = null" +
            ",@ID_Estatus = null" +
            ",@Opvd_Serie  = null" +
            ",@Opvd_Precio  = null" +
            ",@Opvd_Peso  = null" +
            ",@Opvd_Observaciones = null" +
            ",@Error  = null" +
            ",@ErrorDesc  = null" +
            ",@DevuelveSet  = 1";
        oData.GetData(ref ds);
        return ds;
    }
    /// <summary>
    /// The properties are plain pass-throughs with no checks. Values are trimmed and have their
    /// quotes doubled only when a method builds its command text, so the stored fields keep
    /// whatever the caller assigned.
    /// </summary>
    public string ID_Incidencia
    {
        set { lSt_ID_Incidencia = value; }
        get { return lSt_ID_Incidencia; }
    }
    public int ID_PersonaUsuario
    {
        set { lint_ID_PersonaUsuario = value; }
        get { return lint_ID_PersonaUsuario; }
    }
    public int ID_Cabecera
    {
        set { lint_ID_cabecera = value; }
        get { return lint_ID_cabecera; }
    }
    public int ID_Estatus
    {
        set { lint_ID_Estatus = value; }
        get { return lint_ID_Estatus; }
    }
    public int ID_OrdenPrevio
    {
        set { lint_ID_OrdenPrevio = value; }
        get { return lint_ID_OrdenPrevio; }
    }
    /// <summary>
    /// Each method copies this into oData.DataBase before building its command, so a change takes
    /// effect on the next call.
    /// </summary>
    public string BaseDatos
    {
        set { lSt_BaseDatos = value; }
        get { return lSt_BaseDatos; }
    }
    public string Busqueda
    {
        set { lSt_Busqueda = value; }
        get { return lSt_Busqueda; }
    }
    public string Cantidad
    {
        set { lSt_Cantidad = value; }
        get { return lSt_Cantidad; }
    }
    public string ValorFactura
    {
        set { lSt_ValorFactura = value; }
        get { return lSt_ValorFactura; }
    }
    public string Peso
    {
        set { lSt_Peso = value; }
        get { return lSt_Peso; }
    }
    public string NumeroEnvio
    {
        set { lSt_NumeroEnvio = value; }
        get { return lSt_NumeroEnvio; }
    }
    public string OrdenVenta
    {
        set { lSt_OrdenVenta = value; }
        get { return lSt_OrdenVenta; }
    }
    public string Factura
    {
        set { lSt_Factura = value; }
        get { return lSt_Factura; }
    }
    public string FechaEnvio
    {
        set { lSt_FechaEnvio = value; }
        get { return lSt_FechaEnvio; }
    }
    public string FechaVenta
    {
        set { lSt_FechaVenta = value; }
        get { return lSt_FechaVenta; }
    }
    public string FechaFactura
    {
        set { lSt_FechaFactura = value; }
        get { return lSt_FechaFactura; }
    }
    public string Gaynor
    {
        set { lSt_Gaynor = value; }
        get { return lSt_Gaynor; }
    }
    public string Observaciones
    {
        set { lSt_Observaciones = value; }
        get { return lSt_Observaciones; }
    }

}
