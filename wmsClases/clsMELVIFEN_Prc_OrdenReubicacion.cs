/*
 * Builds EXECUTE statements for a group of stored procedures from string properties, runs them
 * through one DataAccess instance and one shared DataSet, and returns that DataSet. Each public
 * method copies BasedeDatos onto loData, writes Sentencia, calls GetData and returns ds, so
 * BasedeDatos and the properties a method reads must be set first. Text values are quoted after
 * EscapaTexto doubles single quotes. Numeric values go unquoted through EscapaNumero, which turns
 * anything non-numeric into NULL. CargaReubicacionCab first turns its two date strings into a
 * full-day range.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

public class clsMELVIFEN_Prc_OrdenReubicacion
{
    #region Declaracion de variables globales.
    /// <summary>
    /// Every method passes this same field to GetData by ref and returns it, so a caller gets a new
    /// object only if GetData replaces the reference.
    /// </summary>
    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();

    /// <summary>
    /// Non-null defaults matter because the methods call ToString().Trim() on these properties; a
    /// property set to null throws before any statement is built, except the two dates, which
    /// EvaluaFecha handles.
    /// </summary>
    private string lSt_DataBase = "";
    private string lSt_FechaInicio = "";
    private string lSt_FechaTermino = "";
    private string lSt_Referencia = "";
    private string lSt_Estatus = "-1";
    private string lSt_ID_Incidencia = "";
    private string lSt_Producto = "-1";
    private string lSt_ID_Almacen = "-1";
    private string lSt_ID_Localidad = "";
    private string lSt_ID_Estatus = "-1";
    private string lSt_Observaciones = "";
    private string lSt_ID_Persona = "-1";
    private string lSt_ID_OrdenEntradaDetalleOrigen = "-1";
    private string lSt_Cantidad = "-1";
    private string lSt_ID_OrdenReubicacionDetalle = "-1";
    #endregion Declaracion de variables globales.
    #region Busca reubicaciones.
    /// <summary>
    /// The start date gets 00:00 and the end date 23:59, so the range covers both whole days. A
    /// date that does not parse, including a blank one, becomes DateTime.MinValue and is still
    /// sent, formatted as yyyyMMdd HH:mm.
    /// </summary>
    public DataSet CargaReubicacionCab()
    {
        loData.DataBase = this.BasedeDatos;
        //Complementa fecha para la del limite del rango inicial a las 00:00 
        string lSt_FechaInicioConsulta = EvaluaFecha(this.FechaInicio, " 00:00").ToString("yyyyMMdd HH:mm");
        //Complementa fecha para la del limite del rango final a las 23:59 
        string lSt_FechaTerminoConsulta = EvaluaFecha(FechaTermino, " 23:59").ToString("yyyyMMdd HH:mm");
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicacionCabConsulta "
                + " @Referencia = '" + EscapaTexto(this.Referencia.ToString().Trim())
                + "', @FechaInicio = '" + EscapaTexto(lSt_FechaInicioConsulta.Trim())
                + "', @FechaTermino = '" + EscapaTexto(lSt_FechaTerminoConsulta.Trim())
                + "', @EstatusReubicacion = '" + EscapaTexto(this.Estatus.ToString().Trim()) + "'";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Busca reubicaciones.
    #region Afecta reubicacion.
    public DataSet AfectaReubicacion()
    {
        loData.DataBase = this.BasedeDatos;
        // Sends both values as quoted text, including ID_Persona, which GuardaReubicacionDet sends
        // as a number through EscapaNumero.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_AfectaReubicacion "
                + " @id_incidencia = '" + EscapaTexto(this.ID_Incidencia.ToString().Trim())
                + "', @id_personaUsuario = '" + EscapaTexto(this.ID_Persona.ToString().Trim())
                + "'";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Afecta reubicacion.
    #region Obtiene el disponible.
    public DataSet ObtieneDisponible()
    {
        loData.DataBase = this.BasedeDatos;
        // @Tipo is fixed at 1. ID_Almacen and ID_Producto go through EscapaNumero, so "12" is sent
        // as 12, while "12a" or a blank value becomes NULL.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicacionObtieneDisponible "
                            + " @Tipo = 1 "
                            + ", @ID_Almacen = " + EscapaNumero(this.ID_Almacen.ToString().Trim())
                            + ", @ID_Producto = " + EscapaNumero(this.ID_Producto.ToString().Trim())
                            + ", @ID_Localidad = '" + EscapaTexto(this.ID_Localidad.ToString().Trim())
                            + "', @Referencia = '" + EscapaTexto(this.Referencia.ToString().Trim())
                            + "'";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Obtiene el disponible.
    #region Carga Reubicaciones
    public DataSet CargaReubicacion()
    {
        loData.DataBase = this.BasedeDatos;
        // @Tipo is fixed at 1 here too; only ID_Incidencia selects the rows.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicaciondDetConsulta "
                            + " @Tipo = 1 "
                            + ", @id_incidencia = '" + EscapaTexto(this.ID_Incidencia.ToString().Trim())
                            + "'";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Carga Reubicaciones
    #region Guarda Reubicacion
    public DataSet GuardaReubicacionCab()
    {
        loData.DataBase = this.BasedeDatos;
        // ID_Estatus is sent as quoted text; @ID_Procedimiento, @Error and @ErrorDesc are always
        // NULL, and @MostrarLog is always 1.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenreubicacionCab "
                                + "@ID_Incidencia  = '" + EscapaTexto(this.ID_Incidencia.ToString().Trim())
                                + "', @ID_Estatus  = '" + EscapaTexto(this.ID_Estatus.ToString().Trim())
                                + "', @ID_Procedimiento  = null "
                                + ", @ID_PersonaUsuario  = '" + EscapaTexto(this.ID_Persona.ToString().Trim())
                                + "', @Orb_Referencia  = '" + EscapaTexto(this.Referencia.ToString().Trim())
                                + "', @Orb_Nota  = '" + EscapaTexto(this.Observaciones.ToString().Trim())
                                + "', @Error  = null , @ErrorDesc = null , @MostrarLog = 1 ";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Guarda Reubicacion
    #region Guarda Detalle de la reubicacion
    public DataSet GuardaReubicacionDet()
    {
        loData.DataBase = this.BasedeDatos;
        // Mixes quoted text (ID_Incidencia, and ID_Localidad as the destination) with unquoted
        // numbers from EscapaNumero. The remaining parameters are fixed to NULL, and @MostrarLog
        // is fixed to 1. A Cantidad of "2.5" goes out as 2.5, while "2,5" fails the pattern and
        // becomes NULL.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicacionDet "
                             + "@ID_OrdenReubicacionDet = null, "
                             + "@ID_OrdenEntradaDetalleOrigen = " + EscapaNumero(this.ID_OrdenEntradaDetalleOrigen.ToString().Trim())
                             + ", @ID_Incidencia = '" + EscapaTexto(this.ID_Incidencia.ToString().Trim())
                             + "', @Almacen = NULL , "
                             + "@ID_PersonaUsuario = " + EscapaNumero(this.ID_Persona.ToString().Trim())
                             + ", @Pallet = NULL , "
                             + "@ID_LocalizacionDestino = '" + EscapaTexto(this.ID_Localidad.ToString().Trim())
                             + "', @Ord_CantidadDestino = " + EscapaNumero(this.Cantidad.ToString().Trim())
                             + ", @Producto = null , "
                             + "@ID_Almacen = " + EscapaNumero(this.ID_Almacen.ToString().Trim())
                             + ", @ID_Producto = " + EscapaNumero(this.ID_Producto.ToString().Trim())
                             + ", @ID_OrdenReubicacion = null , @Error = null, @ErrorDesc = null, @MostrarLog = 1";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Guarda Detalle de la reubicacion
    #region Eliminado de Reubicaciones.
    public DataSet EliminaReubicacionDet()
    {
        loData.DataBase = this.BasedeDatos;
        // The detail ID goes through EscapaNumero, and ID_Incidencia is passed as @ticket; product
        // and pallet are always NULL.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_EliminaOrdenReubicacionDet "
            + "@id_orden_reubicacionDet = " + EscapaNumero(this.ID_OrdenReubicacionDetalle.ToString().Trim())
            + ", @ticket = '" + EscapaTexto(this.ID_Incidencia.ToString().Trim())
            + "', @producto = null , @pallet = null , @Error = null, @ErrorDesc = null, @MostrarLog = 1";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion Eliminado de Reubicaciones.
    #region Funciones Genericas.
    /// <summary>
    /// Appends the time (00:00 when blank) and parses with the exact pattern dd/MM/yyyy HH:mm, in
    /// which '/' matches the current culture's date separator, so input must use that separator. A
    /// null date makes Trim throw inside the try, so null, blank and malformed input all return
    /// DateTime.MinValue.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + (_Hora == null || _Hora.Trim().Length == 0 ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }
    private string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }
    /// <summary>
    /// Accepts an optional minus, digits, and an optional dot followed by more digits. Anything
    /// else, such as "+5", "1e3", "1,000" or null, becomes the unquoted NULL. No trimming happens
    /// here, so callers trim first.
    /// </summary>
    private string EscapaNumero(string valor)
    {
        return valor != null && Regex.IsMatch(valor, @"^-?\d+(\.\d+)?$") ? valor : "NULL";
    }
    #endregion Funciones Genericas.
    #region Getters & Setters.
    public string ID_Incidencia
    {
        get { return lSt_ID_Incidencia; }
        set { lSt_ID_Incidencia = value; }
    }
    public string ID_Persona
    {
        get { return lSt_ID_Persona; }
        set { lSt_ID_Persona = value; }
    }
    public string ID_OrdenEntradaDetalleOrigen
    {
        get { return lSt_ID_OrdenEntradaDetalleOrigen; }
        set { lSt_ID_OrdenEntradaDetalleOrigen = value; }
    }
    public string ID_OrdenReubicacionDetalle
    {
        get { return lSt_ID_OrdenReubicacionDetalle; }
        set { lSt_ID_OrdenReubicacionDetalle = value; }
    }
    public string Referencia
    {
        get { return lSt_Referencia; }
        set { lSt_Referencia = value; }
    }
    public string ID_Producto
    {
        get { return lSt_Producto; }
        set { lSt_Producto = value; }
    }
    public string ID_Almacen
    {
        get { return lSt_ID_Almacen; }
        set { lSt_ID_Almacen = value; }
    }
    public string ID_Localidad
    {
        get { return lSt_ID_Localidad; }
        set { lSt_ID_Localidad = value; }
    }
    /// <summary>
    /// Expected as dd/MM/yyyy with the current culture's date separator, as EvaluaFecha parses it.
    /// </summary>
    public string FechaInicio
    {
        get { return lSt_FechaInicio; }
        set { lSt_FechaInicio = value; }
    }
    public string Cantidad
    {
        get { return lSt_Cantidad; }
        set { lSt_Cantidad = value; }
    }
    public string FechaTermino
    {
        get { return lSt_FechaTermino; }
        set { lSt_FechaTermino = value; }
    }
    /// <summary>
    /// Status written by GuardaReubicacionCab; Estatus below is the filter CargaReubicacionCab
    /// sends.
    /// </summary>
    public string ID_Estatus
    {
        get { return lSt_ID_Estatus; }
        set { lSt_ID_Estatus = value; }
    }
    public string Estatus
    {
        get { return lSt_Estatus; }
        set { lSt_Estatus = value; }
    }
    public string Observaciones
    {
        get { return lSt_Observaciones; }
        set { lSt_Observaciones = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion Getters & Setters.
}
