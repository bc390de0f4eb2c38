/*
 * Imports outbound orders from an uploaded Excel workbook into the database inside one
 * transaction, and writes a status for each sheet row into column 50 of a log copy of the
 * workbook. OrdenSalidaMibelixTPE rejects a file whose name is already recorded, then reads rows
 * from row 2 on, checks the required cells, and sends each complete row to sp_MELVIFEN_ImpSal with
 * its sheet row number and the file name. If no row failed, sp_MELVIFEN_GeneraImpSalida builds the
 * outbound orders, and any ImpSal_Consumo message stored for the file causes a rollback, with each
 * message written on its row. Every path that opens the workbook saves it as a log_ copy before
 * returning, and only the success path commits.
 */
using AjaxControlToolkit;
using FlexCel.Core;
using System;
using System.Linq;
using System.Web.UI;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Drawing.Imaging;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_OrdenSalida:clsMELVIFEN_ClaseBase_Importacion
{

        /// <summary>
        /// Returns true when the outbound orders were committed or when no file was uploaded, and
        /// false for a repeated file name, any failed row, a generation with no result, any
        /// consumption message or a caught exception. servidorpro and Entidad are trimmed to pick
        /// the database. IDPersona is the first argument of both procedure calls and is written
        /// without quotes, so it is expected to be numeric text.
        /// </summary>
        public bool OrdenSalidaMibelixTPE(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
        {
            // Row values live outside the loop and are not reset per row, so an empty optional
            // cell leaves the previous row's value in place. Only the four fields cleared after
            // each procedure call start blank again.
            string Referencia = "";
            string CveServicioAlmacen = "";
            string CveServicioTransporte = "";
            string CveReferencia = "";
            string NoFactura = "";
            string CveUnidadMedida = "";
            string Almacen = "";
            string CveTransporte = "";
            string CveNoRepetir = "";
            string EntSalida = "";
            string DirDestino = "";
            string EntDestino = "";
            string CveEntidadDet = "";
            string CveAlmacenDet = "";
            string CveTipoAjuste = "";
            string Observaciones = "";
            string Chofer = "";
            string Licencia = "";
            string EmbarqueLineas = "";
            string RecPCK_NombreArchivo = "";
            string RecPCK_NoPacking = "";
            string RecPCKLin_CveProducto = "";
            string RecPCKLin_NoCliente = "";
            string FechaPromesaEntrega = "";
            string FechaCompromisoInicio = "";
            string FechaCompromisoTermino = "";
            string Status = "";
            string CveProducto = "";
            string CveColor = "";
            string CveTalla = "";
            string CantidadSolicitada = "";
            string Lote = "";
            string SerialNb = "";
            string RecPCKLin_Licencia = "";
            string CvePackingLibre1 = "";
            string CvePackingLibre2 = "";
            string CvePackingLibre3 = "";
            // Column 50 of each data row receives that row's result, column 50 of row 1 receives
            // the overall result, and column 51 of row 1 receives the last SQL text when an
            // exception is caught.
            int columnaRespuesta = 50;
            DataSet ds_ImportacionEnt = new DataSet();
            // The upload is saved here under its own name, and each log copy is saved in the same
            // folder with a log_ prefix.
            string dir_temporal = "c:\\tmp\\";
            // errorLinea flags the current row and keeps it from being sent; errorGeneral stays 1
            // once any row fails and makes the end of the import roll back; ivalida counts
            // consecutive rows whose first cell is empty.
            int errorLinea = 0;
            int errorGeneral = 0;
            int ivalida = 0;
            // Every statement below runs on this one connection and transaction, so the duplicate
            // check, the staged rows and the generated orders are kept or undone together.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            IDbConnection oConn = new SqlConnection(str_cnx);
            oConn.Open();
            IDbTransaction oTran = oConn.BeginTransaction();
            // Without an uploaded file nothing is read, and control goes straight to the final
            // return true.
            if (fuLEnt.HasFile)
            {
                fileName = fuLEnt.FileName;
                dir_temporal += fileName;
                // The workbook is opened from this saved copy, both for the duplicate message and
                // for the import itself.
                fuLEnt.SaveAs(dir_temporal);
                // The true argument lets Save overwrite an existing file, so a log from an earlier
                // upload with the same name is replaced.
                XlsFile xls = new XlsFile(true);
                // Duplicates are detected by file name alone, so a different workbook uploaded
                // under a name already imported is rejected too.
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString()) + "'";
                DataSet ds = oData.GetData(oConn, oTran);
                // On a match the message goes into row 1 of the response column of a log copy, and
                // nothing is staged. This check sits outside the try, so an exception here does
                // not reach the catch below.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    xls.Open(dir_temporal);
                    xls.SetCellValue(1, columnaRespuesta, "Anteriormente ya fue procesado este archivo");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    oConn.Close();
                    return false;
                }
                
                try
                {
                    xls.Open(dir_temporal);
                    // Row 1 is skipped because it holds the headers and later receives the overall
                    // status.
                    for (int i = 2; i <= xls.RowCount; i++)
                    {
                        errorLinea = 0;
                        // A run of empty first cells is skipped one row at a time: the first ten
                        // raise ivalida from 0 to 10, and the eleventh ends the loop. A gap of up
                        // to ten blank rows between data rows is therefore crossed, and any
                        // non-empty first cell resets the count.
                        if (xls.GetCellValue(i, 1)== null)
                        {
                            if (ivalida==10)
                                break;
                            ivalida++;
                            continue;
                        }
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            // Column 1 fills Referencia, the first text argument of the row
                            // procedure.
                            Referencia = xls.GetCellValue(i, 1).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario la Clave de Servicio de Almacen");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        // Each empty required cell writes its message to the same response cell,
                        // so when several are missing only the last message written stays visible.
                        // Any of them sets errorLinea, which keeps the row out of the procedure
                        // call.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            CveServicioAlmacen = xls.GetCellValue(i, 2).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario la Clave de Servicio Distribucion");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            CveServicioTransporte = xls.GetCellValue(i, 3).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario el numero de Referencia");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 4) != null)
                        {
                            CveReferencia = xls.GetCellValue(i, 4).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario el numero de Factura");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        // Column 5 is optional, so an empty cell adds no message and does not
                        // block the row.
                        if (xls.GetCellValue(i, 5) != null)
                        {
                            NoFactura = xls.GetCellValue(i, 5).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            CveUnidadMedida = xls.GetCellValue(i, 6).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario la clave de Almacen de Origen");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 8) != null)
                        {
                            CveTransporte = xls.GetCellValue(i, 8).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario la clave del Transportista");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 9) != null)
                        {
                            CveNoRepetir = xls.GetCellValue(i, 9).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 10) != null)
                        {
                            EntSalida = xls.GetCellValue(i, 10).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario la Entidad Origen");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            DirDestino = xls.GetCellValue(i, 11).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Clave de Direccion de Entrega");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            EntDestino = xls.GetCellValue(i, 12).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesario la Entidad Destino");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            DirDestino = xls.GetCellValue(i, 13).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Clave de Direccion de Entrega");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            CveEntidadDet = xls.GetCellValue(i, 14).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            CveAlmacenDet = xls.GetCellValue(i, 15).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            CveTipoAjuste = xls.GetCellValue(i, 16).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            Observaciones = xls.GetCellValue(i, 17).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            Chofer = xls.GetCellValue(i, 18).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            Licencia = xls.GetCellValue(i, 19).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 20) != null)
                        {
                            EmbarqueLineas = xls.GetCellValue(i, 20).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 21) != null)
                        {
                            RecPCK_NombreArchivo = xls.GetCellValue(i, 21).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 22) != null)
                        {
                            RecPCK_NoPacking = xls.GetCellValue(i, 22).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            RecPCKLin_CveProducto = xls.GetCellValue(i, 23).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            RecPCKLin_NoCliente = xls.GetCellValue(i, 24).ToString();
                            ivalida = 0;
                        }
                        // The three dates are required and are passed on as the cell value's
                        // ToString text, so their format is whatever that conversion yields, not a
                        // parsed date.
                        if (xls.GetCellValue(i, 25) != null)
                        {
                            FechaPromesaEntrega = xls.GetCellValue(i, 25).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Fecha Compromiso de Empbarque");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 26) != null)
                        {
                            FechaCompromisoInicio = xls.GetCellValue(i, 26).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Fecha Compromiso Inicio");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            FechaCompromisoTermino = xls.GetCellValue(i, 27).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Fecha Compromiso Termino");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 28) != null)
                        {
                            Status = xls.GetCellValue(i, 28).ToString();
                            ivalida = 0;
                        }
                        // The product key is required, while colour and size in the next two
                        // columns are optional.
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            CveProducto = xls.GetCellValue(i, 29).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Clave de Producto");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 30) != null)
                        {
                            CveColor = xls.GetCellValue(i, 30).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 31) != null)
                        {
                            CveTalla = xls.GetCellValue(i, 31).ToString();
                            ivalida = 0;
                        }
                        // The quantity is required but is not checked as a number here, so any
                        // text reaches the procedure as it stands.
                        if (xls.GetCellValue(i, 32) != null)
                        {
                            CantidadSolicitada = xls.GetCellValue(i, 32).ToString();
                            ivalida = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, columnaRespuesta, "Es necesaria la Cantidad Solicitada");
                            errorGeneral = 1;
                            errorLinea = 1;
                        }
                        if (xls.GetCellValue(i, 33) != null)
                        {
                            Lote = xls.GetCellValue(i, 33).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            SerialNb = xls.GetCellValue(i, 34).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 35) != null)
                        {
                            RecPCKLin_Licencia = xls.GetCellValue(i, 35).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 36) != null)
                        {
                            CvePackingLibre1 = xls.GetCellValue(i, 36).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 37) != null)
                        {
                            CvePackingLibre2 = xls.GetCellValue(i, 37).ToString();
                            ivalida = 0;
                        }
                        if (xls.GetCellValue(i, 38) != null)
                        {
                            CvePackingLibre3 = xls.GetCellValue(i, 38).ToString();
                            ivalida = 0;
                        }
                        // Only rows with every required cell present are sent. A failed row does
                        // not stop later rows from being sent, but it sets errorGeneral, so all
                        // rows are rolled back at the end. For example, if row 5 lacks its
                        // product, rows 2 to 4 and 6 onward are still staged and then undone.
                        if (errorLinea == 0)
                        {
                            // Arguments are positional, so adding or moving a value requires
                            // matching the procedure's parameter order. Each text value goes
                            // through EscapaSql and is quoted, and the sheet row number i and the
                            // file name come last, which ties each staged row to its sheet row and
                            // file.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'" + EscapaSql(Referencia) + "','" + EscapaSql(CveServicioAlmacen) +
                                               "','" + EscapaSql(CveUnidadMedida) + "','" + EscapaSql(Almacen) + "','" + EscapaSql(CveTransporte) + "','" + EscapaSql(EntSalida) + "','" + EscapaSql(DirDestino) +
                                               "','" + EscapaSql(EntDestino) + "','" + EscapaSql(DirDestino) + "','" + EscapaSql(CveAlmacenDet) + "','" + EscapaSql(CveTipoAjuste) + "','" + EscapaSql(Observaciones) + "','" +
                                               EscapaSql(CveServicioTransporte) + "','" + EscapaSql(CveReferencia) + "','" + EscapaSql(CveNoRepetir) + "','" + EscapaSql(Chofer) + "','" + EscapaSql(EmbarqueLineas) + "','" +
                                               EscapaSql(RecPCK_NombreArchivo) + "','" + EscapaSql(Licencia) + "','" + EscapaSql(RecPCK_NoPacking) + "','" + EscapaSql(RecPCKLin_CveProducto) + "','" + EscapaSql(RecPCKLin_NoCliente) + "','" +
                                               EscapaSql(FechaPromesaEntrega) + "','" + EscapaSql(FechaCompromisoInicio) + "','" + EscapaSql(FechaCompromisoTermino) + "','" + EscapaSql(Status) + "','" + EscapaSql(CveProducto) + "','" +
                                               EscapaSql(CveColor) + "','" + EscapaSql(CveTalla) + "','" + EscapaSql(CantidadSolicitada) + "','" + EscapaSql(Lote) + "','" + EscapaSql(SerialNb) + "','" + EscapaSql(RecPCKLin_Licencia) + "','" +
                                               EscapaSql(CvePackingLibre1) + "','" + EscapaSql(CvePackingLibre2) + "','" + EscapaSql(CvePackingLibre3) + "','" + i + "','" + EscapaSql(fileName.ToString()) + "'";

                            // Only the first result row is read. An error column of "0" means the
                            // row was accepted, and any other value marks the whole import as
                            // failed while still letting later rows run. An empty result set
                            // counts as a failure too.
                            ds_ImportacionEnt = oData.GetData(oConn, oTran);
                            if (ds_ImportacionEnt.Tables[0].Rows.Count > 0)
                            {
                                if (ds_ImportacionEnt.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, columnaRespuesta, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, columnaRespuesta, "No se Procesaron los Datos");
                                    errorGeneral = 1;
                                }
                            }
                            else
                            {
                                xls.SetCellValue(i, columnaRespuesta, "Error al procesar los datos");
                                errorGeneral = 1;
                                errorLinea = 1;
                            }
                            // These four are cleared after each call, so a later row with those
                            // cells empty sends blanks rather than this row's values. The other
                            // fields are not cleared and carry over.
                            RecPCKLin_Licencia = "";
                            CvePackingLibre1 = "";
                            CvePackingLibre2 = "";
                            CvePackingLibre3 = "";
                        }
                    }

                    // Generation runs only when every row passed both the cell checks and the row
                    // procedure.
                    if (errorGeneral == 0)
                    {
                        // The generation procedure is keyed by user and file name. An empty result
                        // is treated as failure, which rolls back and saves the log.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'"  + EscapaSql(fileName.ToString()) + "'";
                        ds_ImportacionEnt = oData.GetData(oConn, oTran);
                        if (ds_ImportacionEnt.Tables[0].Rows.Count > 0)
                        {
                            // Any staged row of this file whose ImpSal_Consumo is filled holds a
                            // message explaining why its order could not be produced. One such row
                            // is enough to reject the whole file.
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString()) + "'";
                            DataSet ds_aviso = oData.GetData(oConn, oTran);
                            if (ds_aviso.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in ds_aviso.Tables[0].Rows)
                                {
                                    // ImpSal_LineaExcel is parsed as the sheet row that receives
                                    // the message. A value that is not an integer throws, and the
                                    // catch then rolls back and writes the exception instead.
                                    xls.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), columnaRespuesta, dr["ImpSal_Consumo"].ToString().Trim());
                                }
                                // The rollback comes before the log is saved, since the log only
                                // touches the workbook and not the database.
                                oTran.Rollback();
                                oConn.Close();
                                xls.SetCellValue(1, columnaRespuesta, "No se Genero las Salidas");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                return false;
                            }
                            else
                            {
                                // The log is saved before Commit, so if writing it throws, the
                                // catch rolls back the whole import rather than leaving committed
                                // data without a log.
                                xls.SetCellValue(1, columnaRespuesta, "Se generaron las Salidas");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                oTran.Commit();
                                oConn.Close();
                            }
                        }
                        else
                        {
                            xls.SetCellValue(1, columnaRespuesta, "No se generaron las salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            oTran.Rollback();
                            oConn.Close();
                            return false;
                        }

                    }
                    else
                    {
                        // At least one row failed. Every staged row is undone, and the per-row
                        // reasons are already in the response column.
                        oTran.Rollback();
                        xls.SetCellValue(1, columnaRespuesta, "No se Realizaron la salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        oConn.Close();
                        return false;
                    }

                }
                catch (Exception ex)
                {
                    // The exception text goes to row 1 and the current oData.Sentencia to the next
                    // column. That is the last statement assigned, which may not be the one that
                    // failed if the error came from the workbook.
                    xls.SetCellValue(1, columnaRespuesta, ex.ToString());
                    xls.SetCellValue(1, columnaRespuesta + 1, oData.Sentencia.ToString());
                    oTran.Rollback();
                    oConn.Close();
                    xls.Save("c:\\tmp\\log_" + fileName);
                    return false;
                }
            }            
            // Reached only after a commit or when no file was uploaded. Every other path has
            // already returned false.
            return true;
        }
}
