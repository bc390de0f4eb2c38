/*
 * Imports an uploaded Excel sheet of inbound-order lines into the warehouse database inside one
 * SQL transaction, and writes a status workbook with one message per row. The method saves the
 * upload under c:\tmp and refuses any file name already recorded in melvifen_importacioncab. It
 * then checks two header cells and reads the sheet from row 2. Each row whose required columns are
 * all present is sent to sp_MELVIFEN_importacionAsn. Only when every row is accepted does it run
 * sp_MELVIFEN_GeneraOrdenEntradaImp, and it commits only if no imported line reports a consumption
 * message; every other outcome rolls back. Messages go into column 50, and the sheet is saved as
 * log_ plus the original file name.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using FlexCel.Core;
using System.Configuration;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Web.UI;
using System.Web;


public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Metodo para Guardar los datos en la Tabla de MELVIFEN_importacionCab y MELVIFEN_importacionDet, 
    /// se genera Con la estructura del archivo recibido del Cliente Mibelix
    /// </summary>

    /// <param name="Server_MapPath">if server then Server.MapPath(ConfigurationManager.AppSettings["Visionmenutotal"] else ConfigurationManager.AppSettings["VisionmenutotalL"]</param>
    /// <param name="IdPersona">Variable String que indica la persona que carga el archivo</param>
    /// <param name="fuLEnt">AJAX FileUploader  que almacena la ruta en donde se localiza el archivo</param>
    /// <param name="oPagina">System.Web.UI.Page, proveniente de la pagina que hace el llamado al método para indicar la ruta(server,local)</param>
    public Boolean OrdenDeEntradaArchivoMIBELIX(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // These hold the 41 columns of the current row and are reused from row to row. Optional
        // columns are reset to "" when blank. A blank required column keeps the previous row's
        // value, but the row is then never sent, so that stale value goes nowhere.
        string CveServicio = "";
        string Referencia = "";
        string factura = "";
        string Poliza = "";
        string Cliente = "";
        string Almacen = "";
        string AlmacenUbicacion = "";
        string fabricante = "";
        string AlmaceenOrigen = "";
        string CveProveedor = "";
        string NomProveedor = "";
        string CveAlmaceneDestino = "";
        string FechaFacturacion = "";
        string FechaServicio = "";
        string HoraServicio = "";
        string HoraLlegada = "";
        string VIN = "";
        string IMEI = "";
        string FechaLlegada = "";
        string ESN = "";
        string EmployeeID = "";
        string ClaveProducto = "";
        string UnidadControl = "";
        string Lote = "";
        string CantidadEntrada = "";
        string CveUMVenta = "";
        string FactorConversion = "";
        string CvePlanParte = "";
        string CantPartida = "";
        string CveFuente = "";
        string CveGrupoArt = "";
        string Calidad = "";
        string CveUbicacion = "";
        string CveMoneda = "";
        string SerieFabrica = "";
        string VillaMadrid = "";
        string VillaMadrid2 = "";
        string VillaMadrid3 = "";
        string NombreArchivo = "";
        string NombreArchivo2 = "";
        string NombreArchivo3 = "";

        // Receives the result set of each stored-procedure call; the first row's "error" column is
        // compared with the text "0".
        DataSet dsError = new DataSet();

        // Working folder for both the uploaded copy and the log copy; the file name is appended
        // before SaveAs.
        string PATH = @"c:\tmp\";
        int linea = 0;
        // i is the sheet row being read and is also passed to the row procedure as its line
        // number. error becomes 1 once any row fails and stays 1 for the whole file, while
        // contadincorrecta is the per-row flag. ph0 counts empty column-1 rows. ColumnaError is
        // the sheet column that receives every message, with row 1 holding the file-level outcome.
        int i = 0;
        int error = 0;
        int contadincorrecta = 0;
        int ph0 = 0;
        int ColumnaError = 50;


        // All reads and writes below share this one connection and transaction. The duplicate
        // check, the per-row inserts and the final generation therefore see each other's
        // uncommitted rows and are undone together by any rollback.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        IDbTransaction trans = cnx.BeginTransaction();
        Boolean a = true;
        // With no uploaded file nothing is read, the empty transaction is rolled back, and the
        // method returns a, which is still true.
        if (fuLEnt.HasFile)
        {
            // GetFileName strips any folder part of the uploaded name. The bare name is used for
            // the disk copy, the log name, the duplicate check and the value passed to the
            // procedures.
            string Filenombre = Path.GetFileName(fuLEnt.FileName);
            PATH = PATH + Filenombre;
            fuLEnt.SaveAs(PATH);
            // The true argument lets FlexCel overwrite existing files, so saving log_ replaces an
            // earlier log of the same name.
            XlsFile xls = new XlsFile(true);

            // The duplicate guard is keyed only on the file name. If any header row already
            // carries this name, the file counts as imported, even when its content differs.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + TextoSql(Filenombre.ToString().Trim()) + "'";
            DataSet ds = oData.GetData(cnx, trans);
            if (ds.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + Filenombre);
                // The rejection is reported only in cell (1,50) of the log copy; the uploaded copy
                // is left as saved.
                xls.SetCellValue(1, ColumnaError, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + Filenombre);
                trans.Rollback();
                cnx.Close();
                return false;
            }
            try
            {
                // Later SetCellValue calls change this in-memory workbook only. Nothing reaches
                // disk until Save with the log_ prefix, so the uploaded copy itself is never
                // altered.
                xls.Open("c:\\tmp\\" + Filenombre);
                linea = 1;
                // Both header checks compare exact text in row 1: column 1 must read "Clave de
                // Servicio" and column 41 "Serie Fabrica". An empty header cell gives null, and
                // calling ToString on it throws, which the catch turns into a logged failure.
                if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls.Open("c:\\tmp\\" + Filenombre);
                    xls.SetCellValue(1, ColumnaError, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + Filenombre);
                    trans.Rollback();
                    cnx.Close();
                    return false;
                }
                if (xls.GetCellValue(1, 41).ToString() != "Serie Fabrica")
                {
                    xls.Open("c:\\tmp\\" + Filenombre);
                    xls.SetCellValue(1, ColumnaError, "Archivo con formato incorrecto en la columna 35");
                    xls.Save("c:\\tmp\\log_" + Filenombre);
                    trans.Rollback();
                    cnx.Close();
                    return false;
                }

                // Rows run from 2 to RowCount, the last used row. Row 1 is the header and is never
                // imported.
                for (i = 2; i <= xls.RowCount; i++)
                {
                    // The per-row flag is cleared before each row, so a failure on one row never
                    // blocks the rows after it from being sent. The file-level error flag still
                    // prevents the final commit.
                    contadincorrecta = 0;
                    // Empty rows are counted rather than ending the loop at once. Starting from
                    // ph0 = 0, ten empty rows raise it to 10, and the eleventh empty row breaks
                    // out. ph0 goes back to 0 only when a non-empty row has a value in one of
                    // columns 26 to 41.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (ph0 == 10)
                            break;
                        ph0 = ph0 + 1;
                    }
                    else
                    {
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            CveServicio = xls.GetCellValue(i, 1).ToString();
                        }
                        else
                        {

                            xls.SetCellValue(i, ColumnaError, "Es necesario la Clave de Servicio");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        // The required columns are 1, 2, 3, 6, 23, 26, 27, 31 and 36. A missing
                        // one writes its message into column 50 of the row, flags the row and
                        // flags the file. When several are missing, each message overwrites the
                        // previous one, so only the last stays visible.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            Referencia = xls.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesaria la referencia");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            factura = xls.GetCellValue(i, 3).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesario la Factura ");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 4) != null)
                        {
                            Poliza = xls.GetCellValue(i, 4).ToString();
                        }
                        else
                        {
                            // Optional columns fall back to "" so that every positional argument
                            // of the procedure call is still a quoted string.
                            Poliza = "";
                        }
                        if (xls.GetCellValue(i, 5) != null)
                        {
                            Cliente = xls.GetCellValue(i, 5).ToString();
                        }
                        else
                        {
                            Cliente = "";
                        }
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            Almacen = xls.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesario Clave Almacen");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 7) != null)
                        {
                            AlmacenUbicacion = xls.GetCellValue(i, 7).ToString();
                        }
                        else
                        {
                            AlmacenUbicacion = "";
                        }
                        if (xls.GetCellValue(i, 8) != null)
                        {
                            fabricante = xls.GetCellValue(i, 8).ToString();
                        }
                        else
                        {
                            fabricante = "";
                        }
                        if (xls.GetCellValue(i, 9) != null)
                        {
                            AlmaceenOrigen = xls.GetCellValue(i, 9).ToString();
                        }
                        else
                        {
                            AlmaceenOrigen = "";
                        }
                        if (xls.GetCellValue(i, 10) != null)
                        {
                            CveProveedor = xls.GetCellValue(i, 10).ToString();
                        }
                        else
                        {
                            CveProveedor = "";
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            NomProveedor = xls.GetCellValue(i, 11).ToString();
                        }
                        else
                        {
                            NomProveedor = "";
                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            CveAlmaceneDestino = xls.GetCellValue(i, 12).ToString();
                        }
                        else
                        {
                            CveAlmaceneDestino = "";
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            FechaFacturacion = xls.GetCellValue(i, 13).ToString();
                        }
                        else
                        {
                            FechaFacturacion = "";
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            FechaServicio = xls.GetCellValue(i, 14).ToString();
                        }
                        else
                        {
                            FechaServicio = "";
                        }
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            HoraServicio = xls.GetCellValue(i, 15).ToString();
                        }
                        else
                        {
                            HoraServicio = "";
                        }
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            HoraLlegada = xls.GetCellValue(i, 16).ToString();
                        }
                        else
                        {
                            HoraLlegada = "";
                        }
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            VIN = xls.GetCellValue(i, 17).ToString();
                        }
                        else
                        {
                            VIN = "";
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            IMEI = xls.GetCellValue(i, 18).ToString();
                        }
                        else
                        {
                            IMEI = "";
                        }
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            FechaLlegada = xls.GetCellValue(i, 19).ToString();
                        }
                        else
                        {
                            FechaLlegada = "";
                        }
                        if (xls.GetCellValue(i, 20) != null)
                        {
                            ESN = xls.GetCellValue(i, 20).ToString();
                        }
                        else
                        {
                            ESN = "";
                        }
                        if (xls.GetCellValue(i, 21) != null)
                        {
                            EmployeeID = xls.GetCellValue(i, 21).ToString();
                        }
                        else
                        {
                            EmployeeID = "";
                        }
                        if (xls.GetCellValue(i, 22) != null)
                        {
                            ClaveProducto = xls.GetCellValue(i, 22).ToString();
                        }
                        else
                        {
                            ClaveProducto = "";
                        }
                        // The value of column 23 is stored in UnidadControl and sent in that
                        // position.
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            UnidadControl = xls.GetCellValue(i, 23).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesaria la Clave de Producto");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            Lote = xls.GetCellValue(i, 24).ToString();
                        }
                        else
                        {
                            Lote = "";
                        }
                        if (xls.GetCellValue(i, 25) != null)
                        {
                            CantidadEntrada = xls.GetCellValue(i, 25).ToString();
                        }
                        else
                        {
                            CantidadEntrada = "";
                        }
                        if (xls.GetCellValue(i, 26) != null)
                        {
                            CveUMVenta = xls.GetCellValue(i, 26).ToString();
                            // From column 26 onward, any present value also resets the empty-row
                            // counter.
                            ph0 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesario Cantidad de  Entrada en unidad de venta");
                            error = 1;
                            contadincorrecta = 1;
                        }

                        if (xls.GetCellValue(i, 27) != null)
                        {
                            FactorConversion = xls.GetCellValue(i, 27).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesario Clave de Unidad de Medida unidad de venta");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 28) != null)
                        {
                            CvePlanParte = xls.GetCellValue(i, 28).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            CvePlanParte = "";
                        }
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            CantPartida = xls.GetCellValue(i, 29).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            CantPartida = "";
                        }
                        if (xls.GetCellValue(i, 30) != null)
                        {
                            CveFuente = xls.GetCellValue(i, 30).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            CveFuente = "";
                        }
                        if (xls.GetCellValue(i, 31) != null)
                        {
                            CveGrupoArt = xls.GetCellValue(i, 31).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "Es necesario Cantidad de la partida");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 32) != null)
                        {
                            Calidad = xls.GetCellValue(i, 32).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            Calidad = "";
                        }
                        if (xls.GetCellValue(i, 33) != null)
                        {
                            CveUbicacion = xls.GetCellValue(i, 33).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            CveUbicacion = "";
                        }
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            CveMoneda = xls.GetCellValue(i, 34).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            CveMoneda = "";
                        }
                        if (xls.GetCellValue(i, 35) != null)
                        {
                            SerieFabrica = xls.GetCellValue(i, 35).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            SerieFabrica = "";
                        }
                        if (xls.GetCellValue(i, 36) != null)
                        {
                            VillaMadrid = xls.GetCellValue(i, 36).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ColumnaError, "es necesario establecer la Ubicacion ");
                            error = 1;
                            contadincorrecta = 1;
                        }
                        if (xls.GetCellValue(i, 37) != null)
                        {
                            // Column 37 holds an Excel date serial, which SQL Server turns into
                            // yyyymmdd text. DATEADD adds the value as days to 1899-12-30, and
                            // style 112 formats the result. For example, a value of 1 gives
                            // 18991231, padded with spaces to 15 characters by char(15). A value
                            // that cannot convert to float raises an error, which lands in the
                            // catch and rolls back the whole import.
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY,convert(float,'" + TextoSql(xls.GetCellValue(i, 37).ToString()) + "'),'18991230'),112)";
                            DataSet dsF = oData.GetData(cnx, trans);
                            // The SELECT has no FROM clause and so returns exactly one row, whose
                            // single column is read directly.
                            VillaMadrid2 = dsF.Tables[0].Rows[0][0].ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            VillaMadrid2 = "";
                        }
                        if (xls.GetCellValue(i, 38) != null)
                        {
                            VillaMadrid3 = xls.GetCellValue(i, 38).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            VillaMadrid3 = "";
                        }
                        if (xls.GetCellValue(i, 39) != null)
                        {
                            NombreArchivo = xls.GetCellValue(i, 39).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            NombreArchivo = "";
                        }
                        if (xls.GetCellValue(i, 40) != null)
                        {
                            NombreArchivo2 = xls.GetCellValue(i, 40).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            NombreArchivo2 = "";
                        }
                        if (xls.GetCellValue(i, 41) != null)
                        {
                            NombreArchivo3 = xls.GetCellValue(i, 41).ToString();
                            ph0 = 0;
                        }
                        else
                        {
                            NombreArchivo3 = "";
                        }
                        // Only fully valid rows reach the database. Their values are sent as
                        // positional quoted arguments in a fixed order, followed by the file name,
                        // the user and the sheet row number. Adding or moving a column means
                        // changing this order and the procedure's parameters together.
                        if (contadincorrecta == 0)
                        {
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + TextoSql(CveServicio) + "','" + TextoSql(Referencia) + "','" + TextoSql(factura) + "','" + TextoSql(Poliza) + "','" + TextoSql(Cliente) + "','" + TextoSql(Almacen) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(AlmacenUbicacion) + "','" + TextoSql(fabricante) + "','" + TextoSql(AlmaceenOrigen) + "','" + TextoSql(CveProveedor) + "','" + TextoSql(NomProveedor) + "','" + TextoSql(CveAlmaceneDestino) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(FechaServicio) + "','" + TextoSql(HoraServicio) + "','" + TextoSql(HoraLlegada) + "','" + TextoSql(VIN) + "','" + TextoSql(IMEI) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(FechaLlegada) + "','" + TextoSql(ESN) + "','" + TextoSql(EmployeeID) + "','" + TextoSql(ClaveProducto) + "','" + TextoSql(UnidadControl) + "','" + TextoSql(Lote) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(CantidadEntrada) + "','" + TextoSql(CveUMVenta) + "','" + TextoSql(FactorConversion) + "','" + TextoSql(CvePlanParte) + "','" + TextoSql(CantPartida) + "','" + TextoSql(CveFuente) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(CveGrupoArt) + "','" + TextoSql(Calidad) + "','" + TextoSql(CveUbicacion) + "','" + TextoSql(CveMoneda) + "','" + TextoSql(SerieFabrica) + "','" + TextoSql(VillaMadrid) + "','";
                            // The row number i is appended unquoted as the last argument. Later
                            // imp_lineaExcel values are used as sheet row numbers when messages
                            // are copied back.
                            oData.Sentencia = oData.Sentencia + TextoSql(VillaMadrid2) + "','" + TextoSql(VillaMadrid3) + "','" + TextoSql(NombreArchivo) + "','" + TextoSql(NombreArchivo2) + "','" + TextoSql(NombreArchivo3) + "','" + TextoSql(Filenombre.ToString()) + "','" + TextoSql(IDPersona) + "'," + i;
                            // A first-row error of "0" marks the row as processed. Any other
                            // value, or an empty result set, marks it as failed and sets error,
                            // which skips the generation step.
                            dsError = oData.GetData(cnx, trans);
                            if (dsError.Tables[0].Rows.Count > 0)
                            {
                                if (dsError.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, ColumnaError, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, ColumnaError, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                xls.SetCellValue(i, ColumnaError, "No se guardaron los Datos");
                                error = 1;
                            }
                        }
                    }
                }
                // From here a stays false and becomes true only right after Commit, so every
                // rollback path below returns false.
                a = false;
                // Generation runs only if every row read was valid and accepted. Otherwise the
                // per-row messages are saved and the transaction is rolled back, which also undoes
                // the rows already inserted.
                if (error == 0)
                {
                    // The procedure receives the user and the trimmed file name; its result is
                    // checked through the same "error" column as the per-row calls.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + TextoSql(IDPersona) + "','" + TextoSql(Filenombre.ToString().Trim()) + "'";
                    dsError = oData.GetData(cnx, trans);

                    if (dsError.Tables[0].Rows.Count > 0)
                    {
                        if (dsError.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even when the procedure reports "0", any header row for this file
                            // with a non-null imp_Consumo blocks the commit. The nolock read runs
                            // inside the same transaction, so it sees the rows just written.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + TextoSql(Filenombre.ToString()) + "' and imp_Consumo is not null";
                            DataSet ds2 = oData.GetData(cnx, trans);
                            if (ds2.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow Row in ds2.Tables[0].Rows)
                                {
                                    // Each imp_Consumo text is written into column 50 of the sheet
                                    // row named by imp_lineaExcel. If that value is not an
                                    // integer, int.Parse throws and the catch takes over.
                                    xls.SetCellValue(int.Parse(Row["imp_lineaExcel"].ToString().Trim()), ColumnaError, Row["imp_Consumo"].ToString().Trim());
                                }
                                // Any line message rolls back the whole file, the rows inserted
                                // earlier included.
                                trans.Rollback();
                                cnx.Close();
                                // The file-level message is set after the per-line ones, so it
                                // ends up in row 1 alongside them.
                                xls.SetCellValue(1, ColumnaError, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + Filenombre);
                            }
                            else
                            {
                                xls.SetCellValue(1, ColumnaError, "Se Genero Entrada");
                                // This is the only branch that commits: no row errors, the
                                // procedure reported "0" and no line has a consumption message.
                                trans.Commit();
                                a = true;
                                cnx.Close();
                                // On success the log is still saved, with "Datos Procesados" on
                                // each row and the success text in row 1.
                                xls.Save("c:\\tmp\\log_" + Filenombre);
                            }

                        }
                        else
                        {
                            // A non-zero error from the generation procedure also copies any
                            // per-line imp_Consumo messages when present. Either way the
                            // transaction is rolled back with the same row-1 text.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + TextoSql(Filenombre.ToString()) + "' and imp_Consumo is not null";
                            DataSet ds2 = oData.GetData(cnx, trans);
                            if (ds2.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow Row in ds2.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(Row["imp_lineaExcel"].ToString().Trim()), ColumnaError, Row["imp_Consumo"].ToString().Trim());
                                }
                                trans.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, ColumnaError, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + Filenombre);
                            }
                            else
                            {
                                trans.Rollback();
                                xls.SetCellValue(1, ColumnaError, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + Filenombre);
                                cnx.Close();
                            }
                        }
                    }
                    else
                    {
                        // An empty result set from the generation procedure counts as failure,
                        // with its own row-1 message.
                        trans.Rollback();
                        xls.SetCellValue(1, ColumnaError, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + Filenombre);
                        cnx.Close();
                    }
                }
                else
                {
                    // Some row failed validation or was rejected. The log keeps every row's
                    // message, and nothing stays in the database.
                    xls.Save("c:\\tmp\\log_" + Filenombre);
                    trans.Rollback();
                    cnx.Close();
                }

            }
            catch (Exception e)
            {
                // Any exception raised inside the try lands here. The full exception text goes
                // into (1,50) and the last SQL statement text into (1,51), so the failing call can
                // be read from the log before the rollback and the false result.
                xls.SetCellValue(1, ColumnaError, e.ToString());
                xls.SetCellValue(1, ColumnaError + 1, oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + Filenombre);
                trans.Rollback();
                cnx.Close();
                xls.Save("c:\\tmp\\log_" + Filenombre);
                return false;
            }

        }
        else
        {
            // No file arrived: the transaction opened earlier is released without any statement
            // having run.
            trans.Rollback();
            cnx.Close();
        }
        // Returns true after a commit or when no file was uploaded, and false on every path that
        // rolled back after reading the file.
        return a;
    }

}
