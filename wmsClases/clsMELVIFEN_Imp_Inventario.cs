/*
 * Imports an inventory order from an uploaded spreadsheet inside a single SQL transaction.
 * OrdenInventario saves the upload under c:\tmp and refuses a file name that already has rows in
 * MELVIFEN_ImportacionInv. It then validates each data row and passes it to
 * sp_MELVIFEN_ImportacionInv. Only if no row failed does it call sp_MELVIFEN_GeneraImpInventario
 * and commit. Messages are written back into the workbook, per row in column 14 plus a summary in
 * row 1, and saved as a log_ copy next to the upload, while any failure rolls the whole
 * transaction back.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using FlexCel;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

public class clsMELVIFEN_Imp_Inventario
{
    private SqlConnection m_Coneccion = null;
        private SqlTransaction m_Transaccion = null;
        private DataAccess oData = new DataAccess();
        private ClsUtilities oUtl = new ClsUtilities();
        private string m_strSQL = "";
        private string m_strServer = "";
        private string m_strDataBase = "";
        private string m_strSentencia = "";
    public clsMELVIFEN_Imp_Inventario()
    {

    }
    string str_cnx = "";

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example it's
    /// becomes it''s. Null stays null, which concatenates into the statement as an empty string.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true only when every row passed validation, every staging call reported Error 0 and
    /// the generation procedure reported Error 0, in which case the transaction is committed. The
    /// connection and transaction are opened before the upload is checked, so every exit path,
    /// including the no-file branch, has to roll back and close them.
    /// </summary>
    public bool OrdenInventario(AjaxControlToolkit.AsyncFileUpload fuLEnt, string IDPersona, string Entidad, string servidorpro)
    {
        string Imp_referencia = "";
        string Imp_TipoInventario = "";
        string Imp_FechaInicio = "";
        string Imp_FechaTermino = "";
        string Imp_Almacen = "";
        string Imp_ID_Localidad = "";
        string Imp_ID_Producto = "";
        string Imp_Serie = "";
        string Imp_Lote = "";



        int Err = 0;
        int consecutivo_error = 0;
        // Column index where row and summary messages are written; the catch block also uses the
        // columns on either side of it.
        int idLog = 14;
        string savePath = @"c:\tmp\";
            // Rebuilt on every call from the server and entity arguments, so the target database
            // follows the caller's parameters rather than any earlier call.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            System.Data.IDbConnection dbConnectionPack = new System.Data.SqlClient.SqlConnection(str_cnx);
            dbConnectionPack.Open();
            System.Data.IDbTransaction tran;
            tran = dbConnectionPack.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            string fileName = fuLEnt.FileName;
            savePath += fileName;
            fuLEnt.SaveAs(savePath);
            // The true argument lets FlexCel overwrite an existing file on Save, which the log_
            // copy needs because it can be saved more than once in a run.
            FlexCel.XlsAdapter.XlsFile xlsFile1 = new FlexCel.XlsAdapter.XlsFile(true);

            
            // Duplicate check by file name. Writes made through tran are discarded on rollback, so
            // only names left behind by committed runs block a new import.
            oData.Sentencia = "SELECT top 1 Id_Importacion FROM MELVIFEN_ImportacionInv WHERE imp_Archivo ='" + EscapaSql(fileName.ToString().Trim()) +"'";
        DataSet dt;
        dt = oData.GetData(dbConnectionPack, tran);
        if (dt.Tables[0].Rows.Count > 0)
        {
            xlsFile1.Open("c:\\tmp\\" + fileName);
            xlsFile1.SetCellValue(1, idLog, "Anteriormente ya fue procesado este archivo");
            xlsFile1.Save("c:\\tmp\\log_" + fileName);
            tran.Rollback();
            dbConnectionPack.Close();
            return false;
        }
            
            try
            {
                xlsFile1.Open("c:\\tmp\\" + fileName);
                
               
                // Counts consecutive fully blank rows, and any non-null cell resets it to 0. The
                // tenth blank row leaves it at 10 and the eleventh stops the loop, so trailing
                // empty rows counted in RowCount are not processed.
                int parteBajaFila = 0;
                for (int fila = 2; fila <= xlsFile1.RowCount; fila++)
                {
                    Err = 0;
                    // Row 2 is never treated as blank, so an empty first data row falls through to
                    // validation and is logged as missing its reference.
                    if (Enumerable.Range(1, 9).All(c => xlsFile1.GetCellValue(fila, c) == null) && fila > 2)
                    {
                        if (parteBajaFila == 10) break;
                        parteBajaFila++;
                    }
                    else
                    {
                        if (xlsFile1.GetCellValue(fila, 1) != null) { Imp_referencia = xlsFile1.GetCellValue(fila, 1).ToString(); parteBajaFila = 0; } else { Imp_referencia = ""; xlsFile1.SetCellValue(fila, idLog, "Es necesario especificar referencia columna (A)"); consecutivo_error = 1; Err = 1; }
                        if (xlsFile1.GetCellValue(fila, 2) != null) { Imp_TipoInventario = xlsFile1.GetCellValue(fila, 2).ToString(); parteBajaFila = 0; } else { if (Err == 0) { Imp_TipoInventario = ""; xlsFile1.SetCellValue(fila, idLog, "Es necesario el tipo de inventario columna (B)"); consecutivo_error = 1; Err = 1; } }
                        if (xlsFile1.GetCellValue(fila, 3) != null) { Imp_FechaInicio = xlsFile1.GetCellValue(fila, 3).ToString(); parteBajaFila = 0; } else { if (Err == 0) { Imp_FechaInicio = ""; xlsFile1.SetCellValue(fila, idLog, "Es necesario la fecha de inicio columna (C)"); consecutivo_error = 1; Err = 1; } }
                        if (xlsFile1.GetCellValue(fila, 4) != null) { Imp_FechaTermino = xlsFile1.GetCellValue(fila, 4).ToString(); parteBajaFila = 0; } else { if (Err == 0) { Imp_FechaTermino = ""; xlsFile1.SetCellValue(fila, idLog, "Es necesario la fecha de termino columna (D)"); consecutivo_error = 1; Err = 1; } }
                        if (xlsFile1.GetCellValue(fila, 5) != null) { Imp_Almacen = xlsFile1.GetCellValue(fila, 5).ToString(); parteBajaFila = 0; } else { if (Err == 0) { Imp_Almacen = ""; xlsFile1.SetCellValue(fila, idLog, "Es necesario el almacén (D)"); consecutivo_error = 1; Err = 1; } }
                        if (xlsFile1.GetCellValue(fila, 6) != null) { Imp_ID_Localidad = xlsFile1.GetCellValue(fila, 6).ToString(); parteBajaFila = 0; } else { Imp_ID_Localidad = ""; }
                        if (xlsFile1.GetCellValue(fila, 7) != null) { Imp_ID_Producto = xlsFile1.GetCellValue(fila, 7).ToString(); parteBajaFila = 0; } else { if (Err == 0) { Imp_ID_Producto = ""; xlsFile1.SetCellValue(fila, idLog, "Es necesario el producto columna (G)"); consecutivo_error = 1; Err = 1; } }
                        if (xlsFile1.GetCellValue(fila, 8) != null) { Imp_Serie = xlsFile1.GetCellValue(fila, 8).ToString(); parteBajaFila = 0; } else { Imp_Serie = ""; }
                        if (xlsFile1.GetCellValue(fila, 9) != null) { Imp_Lote = xlsFile1.GetCellValue(fila, 9).ToString(); parteBajaFila = 0; } else { Imp_Lote = ""; }
                        if (Err == 0)
                         {
                            // Each valid row is staged with its spreadsheet row number as
                            // @imp_lineaExcel and with the file name. Those two values are how the
                            // status read back later finds the right row, and how the duplicate
                            // check finds this file.
                            oData.Sentencia = "Execute sp_MELVIFEN_ImportacionInv @ID_PersonaUsuario = '" + EscapaSql(IDPersona.ToString().Trim()) + "',@Imp_referencia = '" + EscapaSql(Imp_referencia.ToString().Trim()) + "',@Imp_TipoInventario  = '" + EscapaSql(Imp_TipoInventario.ToString().Trim()) + "',@Imp_FechaInicio = '" + EscapaSql(Imp_FechaInicio.ToString().Trim()) + "',@Imp_FechaTermino = '" + EscapaSql(Imp_FechaTermino.ToString().Trim()) + "',@Imp_ID_Incidencia = '',@Imp_Almacen = '" + EscapaSql(Imp_Almacen.ToString().Trim()) + "',@Imp_ID_Localidad = '" + EscapaSql(Imp_ID_Localidad.ToString().Trim()) + "',@Imp_ID_Producto  = '" + EscapaSql(Imp_ID_Producto.ToString().Trim()) + "',@Imp_Serie = '" + EscapaSql(Imp_Serie.ToString().Trim()) + "',@Imp_Lote = '" + EscapaSql(Imp_Lote.ToString().Trim()) + "',@Imp_ID_InventarioConteoDetalleWMS = '',@imp_lineaExcel = '" + fila + "',@imp_FechaRegistro = '19000101',@imp_Archivo = '" + EscapaSql(fileName.ToString().Trim()) + "'";
                            dt = oData.GetData(dbConnectionPack, tran);
                            if (dt.Tables[0].Rows.Count > 0)
                            {
                                // The procedure signals success with an Error column equal to "0".
                                // Any other value puts its ErrorDesc on the row and marks the file
                                // as failed, though later rows are still staged.
                                if (dt.Tables[0].Rows[0]["Error"].ToString() == "0")
                                {
                                    if (consecutivo_error == 0)
                                    {

                                    }
                                }
                                else
                                {
                                    xlsFile1.SetCellValue(fila, idLog, dt.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                    xlsFile1.SetCellValue(1, idLog, "No se genero la orden de produccion");
                                    xlsFile1.Save("c:\\tmp\\log_" + fileName);
                                    consecutivo_error = 1;
                                }
                            }
                            else
                            {
                                xlsFile1.SetCellValue(fila, idLog, "Error al procesar los datos");
                                consecutivo_error = 1;
                                Err = 1;
                            }
                        }
                    }
                }
                // Generation runs only when no row failed; otherwise the (2) branch below rolls
                // everything back.
                if (consecutivo_error == 0)
                {
                    oData.Sentencia = "EXECUTE sp_MELVIFEN_GeneraImpInventario  @Archivo  = '" + EscapaSql(fileName.ToString().Trim()) + "', @ID_PersonaUsuario  = '" + EscapaSql(IDPersona.ToString().Trim()) + "'";
                    DataSet dt2;
                    dt2 = oData.GetData(dbConnectionPack, tran);
                    if (dt2.Tables[0].Rows.Count > 0)
                    {
                        // Reads the per-row status for this file through the same transaction, so
                        // uncommitted staging rows are visible. Each status is then written into
                        // the spreadsheet row named by Imp_LineaExcel.
                        oData.Sentencia = "select Imp_EstatusConsumo ,Imp_LineaExcel from MELVIFEN_ImportacionInv with(nolock) where imp_Archivo ='" + EscapaSql(fileName.ToString().Trim()) + "'";
                        DataSet dt1;
                        dt1 = oData.GetData(dbConnectionPack, tran);
                        if (dt1.Tables[0].Rows.Count > 0)
                        {                          
                            // FlexCel numbers sheets from 1, so this directs the status writes to
                            // the first sheet.
                            xlsFile1.ActiveSheet = 1;
                            foreach (System.Data.DataRow row in dt1.Tables[0].Rows)
                            {
                                xlsFile1.SetCellValue(int.Parse(row["Imp_LineaExcel"].ToString().Trim()), idLog, row["Imp_EstatusConsumo"].ToString().Trim());
                            }

                        }

                        // The statuses are written before this check so the log shows them whether
                        // the run commits or rolls back.
                        if (dt2.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")consecutivo_error = 1;
                        if (consecutivo_error == 0)
                        {
                            xlsFile1.SetCellValue(1, idLog,"Se genero la orden de inventario");
                            xlsFile1.Save("c:\\tmp\\log_" + fileName);
                            tran.Commit();
                            dbConnectionPack.Close();                              
                        }
                        else
                        {
                            tran.Rollback();
                            dbConnectionPack.Close();
                            xlsFile1.SetCellValue(1, idLog, "No se generaro la orden de inventario (4)");
                            xlsFile1.Save("c:\\tmp\\log_" + fileName);
                        }
                    }
                    else 
                    {
                        tran.Rollback();
                        dbConnectionPack.Close();
                        consecutivo_error = 1;
                        xlsFile1.SetCellValue(1, idLog, "No se generaro la orden de inventario (3)");
                        xlsFile1.Save("c:\\tmp\\log_" + fileName);
                    }
                }
                else
                {
                    tran.Rollback();
                    dbConnectionPack.Close();
                    xlsFile1.SetCellValue(1, idLog, "No se genero la orden de inventario (2)");
                    xlsFile1.Save("c:\\tmp\\log_" + fileName);
                }

            }
            catch (System.Exception ex)
            {
                // Row 1 receives the exception in column 14, the last SQL text in column 15 and
                // the summary in column 13, so the failing statement can be read from the log.
                xlsFile1.SetCellValue(1, idLog, ex.ToString());
                xlsFile1.SetCellValue(1, idLog + 1, oData.Sentencia.ToString());
                xlsFile1.SetCellValue(1, idLog - 1, "No se genero la orden de inventario (1)");
                tran.Rollback();
                dbConnectionPack.Close();
                xlsFile1.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            tran.Rollback();
            dbConnectionPack.Close();
            return false;
        }
        // True only on the path that committed; every rollback path either returns false directly
        // or has consecutivo_error set to 1.
        return consecutivo_error == 0;
    }

}
