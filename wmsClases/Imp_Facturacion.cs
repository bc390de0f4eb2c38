/*
 * Imports a billing spreadsheet, uploaded through an AsyncFileUpload, into the database of the
 * entity chosen by ID_PersonaEntidad, and reports the outcome through dsResultado.
 * CargaFacturacion first looks up that entity's server and database with setConnectionData, then
 * sends entity 286 to CargaFacturacionPrivanex and gives every other entity a not-implemented
 * message. That routine saves the upload and rejects a file name already imported. It then checks
 * the header row with validaColumnas and calls a stored procedure once per data row, with
 * arguments built by generaParametros, all inside one transaction. Per-row messages go into an
 * extra column of the workbook, saved as a "log_" copy, and the transaction commits only if no row
 * reported an error.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;

using System.Data;
using System.Data.OleDb;

public class clsMELVIFEN_Imp_Facturacion
{
    /// <summary>
    /// Shared by setConnectionData, which sets DataBase and runs the entity lookup, and by
    /// CargaFacturacionPrivanex, which runs statements on its own connection and transaction;
    /// Sentencia is overwritten before each statement.
    /// </summary>
    private DataAccess oData = new DataAccess();

    /// <summary>
    /// Folder plus trimmed upload name; the unmodified upload is saved here before it is opened and
    /// validated.
    /// </summary>
    private string rutaGuardaArchivo;
    private string fileName;
    /// <summary>
    /// Only the duplicate check and rutaGuardaArchivo use this field; the other log saves build the
    /// same folder from a literal string, so changing this value alone does not move them.
    /// </summary>
    private string carpetaGuardaArchivo = "c:\\tmp\\";
    /// <summary>
    /// 1-based worksheet column where status and error messages are written; it stays 0 until
    /// CargaFacturacionPrivanex sets it, and validaColumnas and generaParametros depend on that
    /// having happened.
    /// </summary>
    private int columnaEcribirError;
    /// <summary>
    /// Used when setConnectionData finds no row for the entity.
    /// </summary>
    private void entidadNoEncontrada()
    {
        this.generaDataSetError(1, "No se ha encontrado la información de conexión para la entidad " + ID_PersonaEntidad.ToString() + ".");
    }
    /// <summary>
    /// Used when the switch in CargaFacturacion has no import routine for the entity.
    /// </summary>
    private void entidadNoImplementada()
    {
        this.generaDataSetError(1, "No se ha implementado una importación de facturación para la entidad " + ID_PersonaEntidad.ToString() + ".");
    }

    #region propiedades
    private int _ID_PersonaEntidad;
    /// <summary>
    /// Must be set before CargaFacturacion; it selects both the connection row and the import
    /// routine.
    /// </summary>
    public int ID_PersonaEntidad
    {
        get { return this._ID_PersonaEntidad; }
        set { this._ID_PersonaEntidad = value; }
    }

    private int _ID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        get { return this._ID_PersonaUsuario; }
        set { this._ID_PersonaUsuario = value; }
    }

    private DataSet _dsResultado;
    /// <summary>
    /// Each status message replaces the previous DataSet rather than adding to it, so a per-row
    /// error is later overwritten by the closing "errors detected" message; it stays null until
    /// some message is set.
    /// </summary>
    public DataSet dsResultado
    {
        get { return _dsResultado; }
        private set
        {
            _dsResultado = value;
        }
    }

    private string _Pem_BaseDatos;
    /// <summary>
    /// Filled by setConnectionData, empty when the entity is not found, and passed to
    /// DataAccess.CadenaConeccion.
    /// </summary>
    private string Pem_BaseDatos
    {
        get { return _Pem_BaseDatos; }
        set { _Pem_BaseDatos = value; }
    }

    private string _Pem_Servidor;
    private string Pem_Servidor
    {
        get { return _Pem_Servidor; }
        set { _Pem_Servidor = value; }
    }

    private string _StringConnection;
    /// <summary>
    /// Built from Pem_Servidor and Pem_BaseDatos just before the import connection is opened.
    /// </summary>
    private string StringConnection
    {
        get { return _StringConnection; }
        set { _StringConnection = value; }
    }
    #endregion

    /// <summary>
    /// Returns true only when the entity-specific import committed. The lookup has to run first
    /// because the import builds its connection string from the Pem_ fields.
    /// </summary>
    public bool CargaFacturacion(AsyncFileUpload fuFactuacion)
    {
        bool bRegresado = false;

        if (!this.setConnectionData())
        {
            //Entidad no encontrada
            this.entidadNoEncontrada();
            return bRegresado;
        }
        // A new entity needs its own case here and its own column map.
        switch (this.ID_PersonaEntidad)
        {
            case 286:
                bRegresado = this.CargaFacturacionPrivanex(fuFactuacion);
                break;
            default:
                this.entidadNoImplementada();
                break;
        }
        return bRegresado;
    }

    /// <summary>
    /// Tells generaParametros how to turn a cell into a SQL literal; tDate, tTime and fDouble are
    /// handled there but no entry in the current map uses them.
    /// </summary>
    private enum tipoDeDatos
    {
        tInt,
        tFloat,
        fDouble,
        tDateTime,
        tDate,
        tTime,
        tString
    }

    /// <summary>
    /// One entry per worksheet column: the text expected in the header row, the procedure parameter
    /// it feeds, its type, and an optional exact date format that, when not empty, takes precedence
    /// over colType.
    /// </summary>
    private struct colExcel
    {
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;

        public string strFormatoFechaOpcional;
        /// <summary>
        /// An empty date format leaves the conversion to colType.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        {

        }

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            this.strColExcel = _strColExcel;
            this.strParametroSql = _strParametroSql;
            this.colType = _colType;
            this.strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }

    /// <summary>
    /// Row 1 holds the headers, so data is read from row 2 on.
    /// </summary>
    private int lineaInicial = 2;

    /// <summary>
    /// Steps run in a fixed order: column map, connection and transaction, duplicate check, save,
    /// header check, per-row calls, then commit or rollback. Each failure sets a message, rolls
    /// back and returns false.
    /// </summary>
    public bool CargaFacturacionPrivanex(AsyncFileUpload fuFacturacion)
    {
        // Entry 0 is a blank placeholder so that each array index equals its Excel column number;
        // loops start at 1. "ContraReci" appears at 34 and 38 with different parameters, and both
        // are matched by position.
        colExcel[] colExcel = new colExcel[]{
        new colExcel("", "", tipoDeDatos.tString),             //0,
        new colExcel("Sociedad", "@Imf_Sociedad", tipoDeDatos.tString),   //1,
        new colExcel("Org.Ventas", "@Imf_Org_Ventas", tipoDeDatos.tString),  //2,
        new colExcel("Transporte", "@Imf_Transporte", tipoDeDatos.tInt),  //3,
        new colExcel("FecCreaTra", "@Imf_FecCreaTra", tipoDeDatos.tDateTime),  //4,
        new colExcel("Cl.Transp.", "@Imf_Cl_Transp", tipoDeDatos.tString),   //5,
        new colExcel("Proveedor", "@Imf_Proveedor", tipoDeDatos.tInt),   //6,
        new colExcel("Factura", "@Imf_Factura", tipoDeDatos.tString),    //7,
        new colExcel("Dest.Merc.", "@Imf_Dest_Merc", tipoDeDatos.tInt),    //8,
        new colExcel("Nombre", "@Imf_Nombre", tipoDeDatos.tString),     //9,
        new colExcel("Estatus", "@Imf_Estatus", tipoDeDatos.tString),    //10,
        new colExcel("Entrega", "@Imf_Entrega", tipoDeDatos.tString),    //11,
        new colExcel("Zona", "@Imf_Zona", tipoDeDatos.tString),         //12,
        new colExcel("Descr.Zona", "@Imf_Descr_Zona", tipoDeDatos.tString),   //13,
        new colExcel("Ruta", "@Imf_Ruta", tipoDeDatos.tInt),          //14,
        new colExcel("Descr.Ruta", "@Imf_Descr_Ruta", tipoDeDatos.tString),   //15,
        new colExcel("Volumen", "@Imf_Volumen", tipoDeDatos.tFloat),     //16,
        new colExcel("Unidad", "@Imf_Unidad", tipoDeDatos.tString),      //17,
        new colExcel("Cajas", "@Imf_Cajas", tipoDeDatos.tInt),        //18,
        new colExcel("Fe.Embarqu", "@Imf_Fe_Embarqu", tipoDeDatos.tDateTime),  //19,
        new colExcel("Nº GastosT", "@Imf_No_GastosT", tipoDeDatos.tInt),   //20,
        new colExcel("FecCreaGas", "@Imf_FecCreaGas", tipoDeDatos.tDateTime),  //21,
        new colExcel("Pos.", "@Imf_Pos", tipoDeDatos.tInt),         //22,
        new colExcel("Tipo pos.", "@Imf_Tipo_pos", tipoDeDatos.tString),     //23,
        new colExcel("Descripción", "@Imf_Descripción", tipoDeDatos.tString),    //24,
        new colExcel("Cve.Gpo.Ga", "@Imf_Cve_Gpo_Ga", tipoDeDatos.tString),    //25,
        new colExcel("Gpo.Gasto", "@Imf_Gpo_Gasto", tipoDeDatos.tString),    //26,
        new colExcel("Valor neto", "@Imf_Valor_neto", tipoDeDatos.tFloat),    //27,
        new colExcel("Fe.liquida", "@Imf_Fe_liquida", tipoDeDatos.tDateTime),  //28,
        new colExcel("Transferid", "@Imf_Transferid", tipoDeDatos.tString),    //29,
        new colExcel("Agente ser", "@Imf_Agente_ser", tipoDeDatos.tInt),     //30,
        new colExcel("Centro Cos", "@Imf_Centro_Cos", tipoDeDatos.tInt),     //31,
        new colExcel("Cuenta", "@Imf_Cuenta", tipoDeDatos.tInt),       //32,
        new colExcel("Hoja Serv.", "@Imf_Hoja_Serv", tipoDeDatos.tString),    //33,
        new colExcel("ContraReci", "@Imf_ContraReci", tipoDeDatos.tString),    //34,
        new colExcel("Pos.Contra", "@Imf_Pos_Contra", tipoDeDatos.tInt),     //35,
        new colExcel("Orden Comp", "@Imf_Orden_Comp", tipoDeDatos.tString),    //36,
        new colExcel("Posición", "@Imf_Posición", tipoDeDatos.tInt),      //37,
        new colExcel("ContraReci", "@Imf_ContraReci2", tipoDeDatos.tString)};    //38,

        // With 39 entries this is 41, leaving columns 39 and 40 blank between the last mapped
        // column (38) and the messages.
        columnaEcribirError = colExcel.Length + 2;
        this.fileName = fuFacturacion.FileName;
        this.rutaGuardaArchivo = this.carpetaGuardaArchivo + this.fileName.Trim();

        // This instance serves only the duplicate branch; the import branch replaces it.
        XlsFile xls = new XlsFile(true);
        this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);
        System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(this.StringConnection);
        DataSet ds = new DataSet();
        // Open is outside the try, so if it throws the finally block does not run. Close on an
        // already closed SqlConnection does nothing, so the explicit Close calls and the one in
        // finally do not clash.
        cnn.Open();
        try
        {
        System.Data.IDbTransaction trans;
        // A single transaction covers the whole file, so all rows are committed together or none
        // are.
        trans = cnn.BeginTransaction();
        bool error;
        error = false;
        if (fuFacturacion.HasFile == true)
        {
            //Validamos si este archivo ya había sido procesado para no procesarlo de nuevo (duplicando los datos)
            //Ya que las importaciones de facturación las hace por cada línea.
            this.oData.Sentencia = "SELECT Imf_FileName FROM MELVIFEN_ImportacionFacturacion WHERE Imf_FileName LIKE '" + this.fileName.Trim().Replace("'", "''") + "'";
            // A file name already recorded in the import table blocks a second import of the same
            // file.
            DataSet dsTemp = this.oData.GetData(cnn, trans);
            if (dsTemp.Tables.Count > 0 && dsTemp.Tables[dsTemp.Tables.Count - 1].Rows.Count > 0)
            {
                // The upload is saved straight to the log name and only row 1 is marked, so
                // nothing from it reaches the database.
                fuFacturacion.SaveAs(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());
                xls.Open(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());
                xls.SetCellValue(1, this.columnaEcribirError, "Anteriormente ya fue procesado este archivo");
                xls.Save(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());
                trans.Rollback();
                cnn.Close();
                this.generaDataSetError(1, "Anteriormente ya fue procesado este archivo");
                return false;
            }
            else
            {
                fuFacturacion.SaveAs(this.rutaGuardaArchivo);
                xls = new XlsFile(true);
                xls.Open(this.rutaGuardaArchivo);
                string errorDesc;
                // The headers are checked before any row is sent, so a mismatch leaves the
                // database untouched.
                if (!this.validaColumnas(xls, colExcel, out errorDesc))
                {
                    trans.Rollback();
                    cnn.Close();
                    this.generaDataSetError(1, errorDesc);
                    return false;
                }
                string vacia;
                vacia = "";
                // RowCount is inclusive, so the last used row is processed.
                for (int e = this.lineaInicial; e <= xls.RowCount; e++)
                {
                    vacia = "";
                    //Sumamos las columnas del A al Y (de la 1 a la 25) para saber si están vacías
                    for (int i = 1; i < 26; i++)
                    {
                        if (xls.GetCellValue(e, i) != null)
                        {
                            vacia += xls.GetCellValue(e, i).ToString();
                        }
                        else
                        {
                            vacia = vacia ?? "";
                        }
                    }
                    //Si hay contenido en la hoja de excel más allá de la línea 2, aún cuando la suma de las columnas
                    //de A a Y es cero, aún así procesamos la fila
                    if (vacia.Trim().Length == 0 && Convert.ToString(xls.GetCellValue(this.lineaInicial, 27)).Length > 0)
                    {
                        break; //Se encontró una línea con las primeras 25 columnas vacias y puede ser que todo lo demás también esté vacío
                    }
                    // generaParametros returns an empty string when a cell fails conversion, which
                    // leaves only the command prefix; that is what the next test catches.
                    this.oData.Sentencia = "EXEC sp_MELVIFEN_ImportacionFacturacion " + this.generaParametros(xls, colExcel, e);
                    if (this.oData.Sentencia == "EXEC sp_MELVIFEN_ImportacionFacturacion ")
                    {
                        // The conversion message was already written into this row's log cell by
                        // generaParametros; the message set here is more general.
                        trans.Rollback();
                        cnn.Close();
                        this.generaDataSetError(1, "No hay datos que procesar.");
                        return false;
                    }

                    // The user and the file name are appended after the column parameters; the
                    // stored name is what the duplicate check later looks up.
                    this.oData.Sentencia += ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString();
                    this.oData.Sentencia += ", @Imf_FileName = '" + this.fileName.Trim().Replace("'", "''") + "'";
                    // The procedure is expected to return, as its last table, a row with Error and
                    // ErrorDesc columns.
                    ds = this.oData.GetData(cnn, trans);
                    // No result row counts as a failure: the command text goes into the row's log
                    // cell and the whole import is rolled back.
                    if (ds.Tables.Count == 0 || ds.Tables[ds.Tables.Count - 1].Rows.Count == 0)
                    {
                        xls.SetCellValue(e, this.columnaEcribirError, "Error al procesar (" + this.oData.Sentencia + ")");
                        xls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                        trans.Rollback();
                        cnn.Close();
                        this.generaDataSetError(1, "Error al procesar los datos.");
                        return false;
                    }

                    if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
                    {
                        // "0" means the row was accepted; ErrorDesc is written to the log in both
                        // cases.
                        if (ds.Tables[ds.Tables.Count - 1].Rows[0]["Error"].ToString().Trim() == "0")
                        {
                            xls.SetCellValue(e, this.columnaEcribirError, ds.Tables[ds.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim());
                        }
                        else
                        {
                            xls.SetCellValue(e, this.columnaEcribirError, ds.Tables[ds.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim());
                            xls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                            // The loop keeps going after a failed row so that later rows still get
                            // their messages; the error flag forces the rollback at the end.
                            this.generaDataSetError(1, "Error al procesar la linea " + e.ToString() + " del archivo '" + this.fileName.Trim() + "': " + ds.Tables[ds.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim());
                            error = true;
                            //No hacemos commit ni close porque todavía seguiré generando logs
                        }
                    }
                }
                // One failed row rolls back every row, including the ones the procedure accepted.
                if (error == true)
                {
                    xls.SetCellValue(1, this.columnaEcribirError, "Se detectaron errores al procesar el archivo.");
                    xls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                    this.generaDataSetError(1, "Se detectaron errores al procesar el archivo.");
                    trans.Rollback();
                    cnn.Close();
                    return false;
                }
                else
                {
                    // Row 1 of the log carries the file-level status, next to the header messages.
                    xls.SetCellValue(1, this.columnaEcribirError, "Archivo procesado con éxito.");
                    xls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                    this.generaDataSetError(1, "Archivo procesato con éxito");
                    trans.Commit();
                    cnn.Close();
                    return true;
                }
            }
        }
        else
        {
            trans.Rollback();
            cnn.Close();
            this.generaDataSetError(1, "No hay ningún archivo para procesar.");
            return false;
        }
        }
        finally
        {
            cnn.Close();
        }
    }

    private string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string sParametros;
        string sErrorDesc;
        sParametros = "";
        sErrorDesc = "";
        // i is both the map index and the Excel column number.
        for (int i = 1; i < definicionColumnas.Length; i++)
        {
            // Skips the blank placeholder at index 0.
            if (definicionColumnas[i].strColExcel != "" && definicionColumnas[i].strParametroSql != "")
            {
                // Empty or whitespace-only cells become NULL without any type check.
                if (archivoXls.GetCellValue(noDeLinea, i) == null || archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Length == 0)
                {
                    sParametros += definicionColumnas[i].strParametroSql + " = NULL, ";
                }
                else
                {
                    string sValue;
                    sValue = "";
                    // When a format is set, the cell must match it exactly; no entry in the
                    // current map sets one.
                    if(definicionColumnas[i].strFormatoFechaOpcional.Length > 0)
                    {
                        try
                        {
                            var strDate = "'";
                            DateTime dt;
                            // The parsed date is sent quoted in yyyyMMdd HH:mm:ss form, which does
                            // not depend on the culture.
                            dt = DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim(), definicionColumnas[i].strFormatoFechaOpcional, System.Globalization.CultureInfo.CurrentCulture);
                            sValue = strDate + dt.ToString("yyyyMMdd HH:mm:ss") + "'";
                        }
                        catch (Exception ex)
                        {
                            sErrorDesc = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[i].strFormatoFechaOpcional + "'";
                        }
                    }
                    else
                    {
                        switch (definicionColumnas[i].colType)
                        {
                            case (tipoDeDatos.tInt):
                                try
                                {
                                    // Parsed as Int64 and reprinted, so " 0042" is sent as 42;
                                    // text with a decimal part, such as "12.5", fails.
                                    sValue = Int64.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                }
                                catch (Exception ex)
                                {
                                    sErrorDesc = "Se esperaba un valor de tipo entero";
                                }
                                break;
                            case (tipoDeDatos.tFloat):
                                try
                                {
                                    // Parsed and reprinted with the current culture as a
                                    // single-precision value, unquoted.
                                    sValue = float.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                }
                                catch (Exception ex)
                                {
                                    sErrorDesc = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case (tipoDeDatos.fDouble):
                                try
                                {
                                    sValue = double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                }
                                catch (Exception ex)
                                {
                                    sErrorDesc = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case (tipoDeDatos.tDateTime):
                                try
                                {
                                    var strDate = "'";
                                    DateTime dt = new DateTime(1899, 12, 30);
                                    // The cell must hold a day count from 1899-12-30; for example,
                                    // 2.25 gives 1900-01-01 06:00:00, sent as '19000101 06:00:00'.
                                    // A cell holding date text fails double.Parse and is reported
                                    // as not a date.
                                    dt = dt.AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()));
                                    sValue = strDate + dt.ToString("yyyyMMdd HH:mm:ss") + "'";
                                }
                                catch (Exception ex)
                                {
                                    sErrorDesc = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case (tipoDeDatos.tDate):
                                try
                                {
                                    var strDate = "'";
                                    // Parsed with the current culture; only the date part is sent.
                                    DateTime dt = DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim());
                                    sValue = strDate + dt.ToString("yyyyMMdd") + "'";
                                }
                                catch (Exception ex)
                                {
                                    sErrorDesc = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case (tipoDeDatos.tTime):
                                try
                                {
                                    var strDate = "'";
                                    // Only the time part is sent.
                                    DateTime dt = DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim());
                                    sValue = strDate + dt.ToString("HH:mm:ss") + "'";
                                }
                                catch (Exception ex)
                                {
                                    sErrorDesc = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case (tipoDeDatos.tString):
                                // Single quotes are doubled inside the quoted value, so O'Neil is
                                // sent as 'O''Neil'.
                                sValue = "'" + archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Replace("'", "''") + "'";
                                break;
                            default:
                                sValue = "'" + archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Replace("'", "''") + "'";
                                break;
                        }
                    }
                    // sValue stays empty only when a conversion threw; a string column always
                    // yields at least the quotes.
                    if (sValue.Length > 0)
                    {
                        sParametros += definicionColumnas[i].strParametroSql + " = " + sValue + ", ";
                    }
                    else
                    {
                        // The message names the header and the column number, for example "... en
                        // la columna Cajas(18).", and the log copy is saved before returning.
                        archivoXls.SetCellValue(noDeLinea, this.columnaEcribirError, sErrorDesc + " en la columna " + definicionColumnas[i].strColExcel + "(" + i.ToString() + ").");
                        archivoXls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                        return "";
                    }
                }
            }
        }
        return sParametros.Substring(0, sParametros.Length - 2);
    }

    /// <summary>
    /// Checks row 1, column by column: the trimmed header must contain the expected text, so "Cajas
    /// totales" passes for "Cajas". At the first mismatch the message is written to row 1 of the
    /// message column, the log is saved and false is returned.
    /// </summary>
    private bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";
        for (int i = 1; i < definicionColumnas.Length; i++)
        {
            if (definicionColumnas[i].strColExcel != "")
            {
                if (Convert.ToString(archivoXls.GetCellValue(1, i)).Trim().Length == 0 || !(Convert.ToString(archivoXls.GetCellValue(1, i)).Trim().Contains(definicionColumnas[i].strColExcel)))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[i].strColExcel.Trim() + " como nombre de la columna " + i.ToString() + ".";
                    archivoXls.SetCellValue(1, this.columnaEcribirError, strErrorDesc);
                    archivoXls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the server and database name for ID_PersonaEntidad from the first row of the last
    /// returned table. If no row is found, both fields are emptied and false is returned.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet ds = new DataSet();

        // Sets the database on the shared oData for this lookup only; later statements pass their
        // own connection and transaction.
        this.oData.DataBase = "FH_ADS";
        this.oData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        this.oData.GetData(ref ds);
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count -1].Rows.Count > 0)
        {
            this.Pem_BaseDatos = ds.Tables[ds.Tables.Count -1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            this.Pem_Servidor = ds.Tables[ds.Tables.Count -1].Rows[0]["Pem_Servidor"].ToString().Trim();
            return true;
        }
        else
        {
            this.Pem_BaseDatos = "";
            this.Pem_Servidor = "";
            return false;
        }
    }

    #region PrivateMethods
    #region ValidatingMethods
    #region GeneratingErrorMethods
    /// <summary>
    /// Builds a one-row table with Error and ErrorDesc and makes it the whole of dsResultado. Every
    /// call in this class passes 1, success included, so the return value of CargaFacturacion, not
    /// the Error column, tells success from failure.
    /// </summary>
    private void generaDataSetError(int Error, string ErrorDesc)
    {
        DataSet dsRegresa = new DataSet();
        DataTable dtTable = new DataTable();
        dtTable.Columns.Add("Error", typeof(Int32));
        dtTable.Columns.Add("ErrorDesc", typeof(String));
        DataRow drRenglon = dtTable.NewRow();
        drRenglon["Error"] = Error;
        drRenglon["ErrorDesc"] = ErrorDesc;
        dtTable.Rows.Add(drRenglon);
        dsRegresa.Tables.Add(dtTable);
        this.dsResultado = dsRegresa;
    }

    #endregion
    #endregion
    #endregion
}
