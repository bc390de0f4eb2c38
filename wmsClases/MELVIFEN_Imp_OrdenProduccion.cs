/*
 * Imports an uploaded spreadsheet of production-order rows into the database inside one
 * transaction. OrdenProducionNatura saves the upload under c:\tmp and rejects a file name already
 * recorded in MELVIFEN_ImpOrdenProduccion. It then reads rows from row 2, checks the required
 * columns, and sends each complete row to sp_MELVIFEN_ImpOrdenProduccion. Only if no row failed
 * does it run sp_MELVIFEN_GeneraImpOrdenProduccion for the whole file, copy the per-row statuses
 * back into the sheet, and commit; otherwise it rolls back. Outcomes are reported by saving a copy
 * of the sheet prefixed with log_ next to the upload.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;


/// <summary>
/// Holds one shared DataAccess instance, so calls on the same object reuse it and its last
/// Sentencia.
/// </summary>
public class clsMELVIFEN_Imp_OrdenProduccion
    {

        #region "variables"
        private System.Data.SqlClient.SqlConnection m_Coneccion;
        private System.Data.SqlClient.SqlTransaction m_Transaccion;
        /// <summary>
        /// Each query is issued by assigning Sentencia and then calling GetData with the open
        /// connection and transaction; the catch block later reads Sentencia to log whichever
        /// statement was set last.
        /// </summary>
        private DataAccess oData = new DataAccess();
        private ClsUtilities oUtl = new ClsUtilities();
        private string m_strSQL = "";
        private string m_strServer = "";
        private string m_strDataBase = "";
        private string m_strSentencia = "";
        /// <summary>
        /// Rebuilt on every call from the server and entity arguments, so it reflects only the
        /// latest import.
        /// </summary>
        private string str_cnx = "";
        #endregion

        /// <summary>
        /// Returns false for a repeated file name or an exception caught during processing;
        /// otherwise returns whether Error stayed 0. When no file was uploaded, the transaction is
        /// rolled back and Error is still 0, so the result is true.
        /// </summary>
        public bool OrdenProducionNatura(AjaxControlToolkit.AsyncFileUpload fuLEnt, string IDPersona, string Entidad,string servidorpro)
        {
            string procedimiento = "";
            string Referencia = "";
            

            string FechaInicio = "";
            string FechaTermino = "";
            string FechaEjecucion = "";
            string observaciones = "";

            string producto = "";
            string lote = "";
            string cantidad = "";
            string cantidadpre = "";
            string cajas = "";
            string caducidad = "";

            int fila = 0;
            // Column that receives every row's status message; row 1 of this column carries the
            // file-level outcome.
            int col_estatus = 14;

            DataSet oDs = new DataSet();
            string Ruta = @"c:\tmp\";
            // Counts consecutive blank rows so the scan can stop before RowCount when the sheet
            // has trailing empty rows.
            int Falta = 0;
            int EstatusGenerar = 0;
            // Set to 1 by any row or procedure failure; once set, it is never cleared, and it
            // blocks the generation step and the commit.
            int Error = 0;
            
            // The transaction starts before the upload check, so every exit path below must either
            // roll back or commit it and close the connection.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim()) ;
            IDbConnection Conn = new System.Data.SqlClient.SqlConnection(str_cnx);
            Conn.Open();
            IDbTransaction IDBtran = Conn.BeginTransaction();

            if (fuLEnt.HasFile == true)
            {
                string Archivo = fuLEnt.FileName;
                Ruta += Archivo;

                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                DataSet observa;
                // Exceptions from saving the upload or from the duplicate lookup are not logged to
                // the sheet; the transaction is rolled back and the exception is rethrown to the
                // caller.
                try
                {
                    fuLEnt.SaveAs(Ruta);

                    // Matching is by file name only: any stored row with the same ImpPro_Archivo
                    // marks the file as already imported, even if its contents differ.
                    oData.Sentencia = @"select top 1 ID_ImpOrdenProduccion from MELVIFEN_ImpOrdenProduccion where ImpPro_Archivo='" + EscaparSql(Archivo.ToString().Trim()) + @"'";
                    observa = oData.GetData(Conn, IDBtran);
                }
                catch
                {
                    IDBtran.Rollback();
                    Conn.Close();
                    throw;
                }
              
                // For a duplicate, the database work is undone before the sheet is opened; the
                // message goes into row 1 of a log_ copy, and the saved upload itself is not
                // rewritten.
                if (observa.Tables[0].Rows.Count > 0)
                {

                    IDBtran.Rollback();
                    Conn.Close();

                    xls.Open(@"c:\tmp\" + Archivo);
                    xls.SetCellValue(1, col_estatus, "Anteriormente ya fue procesado este archivo");
                    xls.Save(@"c:\tmp\log_" + Archivo);
                    return false;
                }

                try
                {
                    xls.Open(@"c:\tmp\" + Archivo);
                    Falta = 0;
                    // Row 1 is skipped here because it receives file-level messages; data starts
                    // at row 2.
                    for (fila = 2; fila <= xls.RowCount; fila++)
                    {
                        EstatusGenerar = 0;
                        // A row counts as blank only when columns A and B are both empty and it is
                        // past row 2, so a blank row 2 is validated and reported as missing its
                        // procedure. Each blank increments Falta, and any read value resets it to
                        // 0. Example: after ten blank rows Falta is 10, and the eleventh
                        // consecutive blank breaks the loop.
                        if (xls.GetCellValue(fila, 1) == null && xls.GetCellValue(fila, 2) == null && fila > 2)
                        {
                            if (Falta == 10)
                            {
                                break;
                            }
                            Falta++;
                        }
                        else
                        {

                            // Column A is checked first without the EstatusGenerar guard; each
                            // later required column writes its message only if no earlier one did,
                            // so a row shows just its first missing field.
                            if (xls.GetCellValue(fila, 1) != null)
                            {
                                procedimiento = xls.GetCellValue(fila, 1).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                procedimiento = "";
                                xls.SetCellValue(fila, col_estatus, "Es necesario especificar procedimiento columna (A)");
                                Error = 1;
                                EstatusGenerar = 1;
                            }

                            if (xls.GetCellValue(fila, 2) != null)
                            {
                                Referencia = xls.GetCellValue(fila, 2).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    Referencia = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario la factura columna (B)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }

                            // Dates and quantities are passed on as the cell's ToString text;
                            // nothing here parses or checks their format.
                            if (xls.GetCellValue(fila, 3) != null)
                            {
                                FechaInicio = xls.GetCellValue(fila, 3).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    FechaInicio = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario la fecha de inicio columna (C)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }
                            if (xls.GetCellValue(fila, 4) != null)
                            {
                                FechaTermino = xls.GetCellValue(fila, 4).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    FechaTermino = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario la fecha de termino columna (D)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }

                            // Columns E, F and J are optional and default to an empty string, so
                            // they never mark the row as failed.
                            if (xls.GetCellValue(fila, 5) != null)
                            {
                                FechaEjecucion = xls.GetCellValue(fila, 5).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                FechaEjecucion = "";
                            }

                            if (xls.GetCellValue(fila, 6) != null)
                            {
                                observaciones = xls.GetCellValue(fila, 6).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                observaciones = "";
                            }

                            if (xls.GetCellValue(fila, 7) != null)
                            {
                                producto = xls.GetCellValue(fila, 7).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    producto = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario el producto columna (G)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }

                            if (xls.GetCellValue(fila, 8) != null)
                            {
                                lote = xls.GetCellValue(fila, 8).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    lote = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario el lote columna (H)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }

                            if (xls.GetCellValue(fila, 9) != null)
                            {
                                cantidad = xls.GetCellValue(fila, 9).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    cantidad = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario la cantidad columna (I)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }

                            if (xls.GetCellValue(fila, 10) != null)
                            {
                                cantidadpre = xls.GetCellValue(fila, 10).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                cantidadpre = "";
                            }

                            if (xls.GetCellValue(fila, 11) != null)
                            {
                                cajas = xls.GetCellValue(fila, 11).ToString();
                                Falta = 0;
                            }
                            else
                            {

                                if (EstatusGenerar == 0)
                                {
                                    cajas = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario la cantidad de cajas columna (K)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }
                            if (xls.GetCellValue(fila, 12) != null)
                            {
                                caducidad = xls.GetCellValue(fila, 12).ToString();
                                Falta = 0;
                            }
                            else
                            {
                                if (EstatusGenerar == 0)
                                {
                                    caducidad = "";
                                    xls.SetCellValue(fila, col_estatus, "Es necesario la fecha de caducidad columna (L)");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }

                            // Only rows with every required column reach the procedure. Each call
                            // carries the sheet row number and the file name, which later lets
                            // statuses be mapped back to rows and lets the duplicate check find
                            // this file. IDPersona is spliced in unquoted, so it must be text that
                            // SQL reads as a number.
                            if (EstatusGenerar == 0)
                            {
                                oData.Sentencia = @"Execute sp_MELVIFEN_ImpOrdenProduccion @ID_PersonaUsuario = " +
                                                   IDPersona.ToString().Trim() + @",@ImpPro_Procedimiento = '" +
                                                   EscaparSql(procedimiento.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_Referencia  = '" + EscaparSql(Referencia.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_FechaInicio = '" + EscaparSql(FechaInicio.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_FechaTermino = '" + EscaparSql(FechaTermino.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_FechaEjecucion = '" + EscaparSql(FechaEjecucion.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_Observaciones = '" + EscaparSql(observaciones.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_Producto = '" + EscaparSql(producto.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_Lote  = '" + EscaparSql(lote.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_Cantidad = '" + EscaparSql(cantidad.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_CantidadPresentacion = '" + EscaparSql(cantidadpre.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_CantidadCajas = '" + EscaparSql(cajas.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_FechaCaducidad = '" + EscaparSql(caducidad.ToString().Trim()) + @"'" +
                                                   @",@ImpPro_LineaExcel = " + fila.ToString().Trim() + @"" +
                                                   @",@ImpPro_Archivo = '" + EscaparSql(Archivo.ToString().Trim()) + @"'";

                                oDs = oData.GetData(Conn, IDBtran);

                                // The first row of the first result table decides the outcome:
                                // Error "0" means the row was accepted, and the nested branch
                                // leaves the sheet untouched.
                                if (oDs.Tables[0].Rows.Count > 0)
                                {
                                    if (oDs.Tables[0].Rows[0]["Error"].ToString() == "0")
                                    {
                                        if (Error == 0)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        // The procedure's ErrorDesc marks the row, and the log is
                                        // saved right away. The loop keeps going, so later rows
                                        // are still validated and the log is saved again at the
                                        // end.
                                        xls.SetCellValue(fila, col_estatus, oDs.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                        xls.SetCellValue(1, col_estatus, "No se genero la orden de produccion");
                                        xls.Save(@"c:\tmp\log_" + Archivo);
                                        Error = 1;
                                    }
                                }
                                else
                                {
                                    // An empty result is treated as a failure, because no Error
                                    // value came back to confirm the row.
                                    xls.SetCellValue(fila, col_estatus, "Error al procesar los datos");
                                    Error = 1;
                                    EstatusGenerar = 1;
                                }
                            }
                        }
                    }

                    // Every row insert shares the transaction, so any single failure rolls back
                    // all rows inserted from this file.
                    if (Error == 0)
                    {
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpOrdenProduccion " +
                            @" @Archivo  = '" + EscaparSql(Archivo.ToString().Trim()) + @"'" +
                            ", @ID_PersonaUsuario  = " + IDPersona.ToString().Trim();

                        DataSet eee = oData.GetData(Conn, IDBtran);

                        // If the generation call returns no rows, the whole import is rolled back
                        // with the "(3)" message.
                        if (eee.Tables[0].Rows.Count > 0)
                        {

                            // Per-row statuses are read back before the generation's Error flag is
                            // checked, so the log shows them whether the import is then committed
                            // or rolled back.
                            oData.Sentencia = @"select ImpPro_EstatusConsumo ,ImpPro_LineaExcel from MELVIFEN_ImpOrdenProduccion with(nolock) where ImpPro_Archivo ='" + EscaparSql(Archivo.ToString().Trim()) + @"'";
                           
                            DataSet sti = oData.GetData(Conn, IDBtran);
                            
                            if (sti.Tables[0].Rows.Count > 0)
                            {
                                // Makes sure the status writes below land on sheet 1.
                                xls.ActiveSheet = 1;

                                foreach(DataRow fi in sti.Tables[0].Rows)
                                {
                                    // ImpPro_LineaExcel holds the sheet row sent earlier, e.g. 7
                                    // puts that row's status in row 7, column 14. A non-numeric
                                    // value makes int.Parse throw, which reaches the catch and
                                    // rolls back.
                                    xls.SetCellValue(int.Parse(fi["ImpPro_LineaExcel"].ToString().Trim()), col_estatus, fi["ImpPro_EstatusConsumo"].ToString().Trim());
                                }

                                
                            }


                            if (eee.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
                            {
                                
                                Error = 1;
                            }

                            // The log is saved before Commit, so if the save throws, the catch can
                            // still roll back.
                            if (Error == 0)
                            {
                                xls.SetCellValue(1, col_estatus, "Se genero la orden de produccion");
                                xls.Save(@"c:\tmp\log_" + Archivo);
                                IDBtran.Commit();
                                Conn.Close();
                            }
                            else
                            {
                                IDBtran.Rollback();
                                Conn.Close();
                                xls.SetCellValue(1, col_estatus, "No se generaro la orden de produccion (4)");
                                xls.Save(@"c:\tmp\log_" + Archivo);
                            }
                        }
                        else
                        {
                            IDBtran.Rollback();
                            Conn.Close();
                            xls.SetCellValue(1, col_estatus, "No se generaro la orden de produccion (3)");
                            Error = 1;
                            xls.Save(@"c:\tmp\log_" + Archivo);
                        }
                    }
                    else
                    {
                        IDBtran.Rollback();
                        Conn.Close();
                        xls.SetCellValue(1, col_estatus, "No se genero la orden de produccion (2)");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                    }
                }
                catch (Exception eex)
                {
                    xls.SetCellValue(1, col_estatus, eex.ToString());
                    xls.SetCellValue(1, col_estatus + 1, oData.Sentencia.ToString());
                    xls.SetCellValue(1, col_estatus - 1, "No se genero la orden de produccion (1)");

                    IDBtran.Rollback();
                    Conn.Close();
                    xls.Save(@"c:\tmp\log_" + Archivo);
                    return false;
                }
            }
            else
            {
                // Nothing was uploaded: the transaction is discarded without touching any file.
                IDBtran.Rollback();
                Conn.Close();
            }
            return Error == 0;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside its '...' literal; for example,
        /// O'Neil becomes O''Neil. A null input returns null.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

    }
