/*
 * Imports an uploaded relocation spreadsheet with a fixed layout into the database inside one
 * transaction. OrdenDeEntradaArchivoGaldeviaEr saves the upload to c:\tmp and rejects a file name
 * already stored in MELVIFEN_ImportacionOrdenReubicacion. It checks six header captions on row 25,
 * then reads data from row 26 and sends each complete row to
 * sp_MELVIFEN_importacionOrdenReubicacion. If no row failed, sp_MELVIFEN_GeneraOrdenReubicacionImp
 * runs for the file, and its result decides between commit and rollback. Outcomes go into column
 * 17 of a log_ copy saved beside the upload.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;


/// <summary>
/// Keeps one DataAccess instance whose Sentencia is overwritten before each query and read by the
/// catch block for logging.
/// </summary>
public class clsMELVIFEN_Imp_OrdenReubicacion
    {

        #region "variables"
        private System.Data.SqlClient.SqlConnection m_Coneccion;
        private System.Data.SqlClient.SqlTransaction m_Transaccion;
        private DataAccess oData = new DataAccess();
        private ClsUtilities oUtl = new ClsUtilities();
        private string m_strSQL = "";
        private string m_strServer = "";
        private string m_strDataBase = "";
        private string m_strSentencia = "";
        private string str_cnx = "";
        #endregion

        /// <summary>
        /// Returns true only when the generation procedure reports error "0" and the transaction is
        /// committed; a missing upload, a repeated file, a wrong header, any row failure or an
        /// exception all return false.
        /// </summary>
        public bool OrdenDeEntradaArchivoGaldeviaEr(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt,System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen,string servidorpro,string id_localidad)
        {
            string clave = "";
            string serie = "";
            string Referencia = "";
            string cantidad = "";
            string Monto = "";

            int columna, filaEncabezado;
            // Column where row and file status messages are written.
            int col_estatus = 17;
            int fila = 0;
            DataSet oDs = new DataSet();
            string Ruta = @"c:\tmp\";
            int EstatusGenerar = 0;
            int Error = 0;
            // Counts rows with an empty column C across the whole scan; it is never reset.
            int existe_prod_err = 0;
            
            // The transaction is opened first, so each return below rolls back or commits it and
            // closes the connection.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim()) ;
            IDbConnection Conn = new System.Data.SqlClient.SqlConnection(str_cnx);
            Conn.Open();
            IDbTransaction IDBtran = Conn.BeginTransaction();

            if (fuLEnt.HasFile == true)
            {
                string Archivo = fuLEnt.FileName;
                Ruta += Archivo;
                // Saving and the duplicate lookup run outside the try, so exceptions from them
                // reach the caller instead of the log.
                fuLEnt.SaveAs(Ruta);

                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                //Validacion Archivo utilizado anteriormente
                oData.Sentencia = "select * from MELVIFEN_ImportacionOrdenReubicacion where imp_archivo='" + EscaparSql(Archivo.ToString().Trim()) + "'";
                // Any stored row with the same imp_archivo marks the file as already imported,
                // whatever its contents.
                DataSet observa = oData.GetData(Conn, IDBtran);
                string observaciones_error_estatus = "";
                if (observa.Tables[0].Rows.Count > 0)
                {

                    xls.Open(@"c:\tmp\" + Archivo);
                    xls.SetCellValue(1, col_estatus, "Anteriormente ya fue procesado este archivo");
                    xls.Save(@"c:\tmp\log_" + Archivo);

                    IDBtran.Rollback();
                    Conn.Close();
                    return false;
                }

                try
                {
                    // Rows 25 and below follow a fixed layout: captions on row 25 and data from
                    // row 26.
                    xls.Open(@"c:\tmp\" + Archivo);

                    //PARA FORMATO DE REUBICACIONES DE PRODUCTOS DEFECTUOSOS
                    //columna PART NUMBER  c
                    // columna SERIAL NUMBER  d
                    // columna  CoO    l
                    //columna  QTY EA   m
                    // columna VALUE USD  o
                    //Obtengo Header o cabecera de columnas de excel

                   filaEncabezado = 25; columna = 3;
                    // The captions in C, D, E, L and M must match exactly, while O only needs to
                    // contain "VALUE USD". An empty caption cell gives null, and ToString then
                    // throws into the catch.
                    if (xls.GetCellValue(filaEncabezado,columna).ToString() != "PART NUMBER")
                    {
                        // Reopens the saved upload before marking the failing header cell, then
                        // saves the log_ copy.
                        xls.Open(@"c:\tmp\" + Archivo);
                        xls.SetCellValue(filaEncabezado, col_estatus, "Se esperaba columna 'PART NUMBER' en la fila "+filaEncabezado+", columna "+columna+".");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }

                    filaEncabezado = 25; columna = 4;
                    if (xls.GetCellValue(filaEncabezado, columna).ToString() != "SERIAL NUMBER")
                    {
                        xls.Open(@"c:\tmp\" + Archivo);
                        xls.SetCellValue(filaEncabezado, col_estatus, "Se esperaba columna 'SERIAL NUMBER' en la fila " + filaEncabezado + ", columna " + columna + ".");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }

                    filaEncabezado = 25; columna = 5;
                    if (xls.GetCellValue(filaEncabezado, columna).ToString() != "RMA NUMBER")
                    {
                        xls.Open(@"c:\tmp\" + Archivo);
                        xls.SetCellValue(filaEncabezado, col_estatus, "Se esperaba columna 'RMA NUMBER' en la fila " + filaEncabezado + ", columna " + columna + ".");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }

                    filaEncabezado = 25; columna = 12;
                    if (xls.GetCellValue(filaEncabezado, columna).ToString() != "CoO")
                    {
                        xls.Open(@"c:\tmp\" + Archivo);
                        xls.SetCellValue(filaEncabezado, col_estatus, "Se esperaba columna 'CoO' en la fila " + filaEncabezado + ", columna " + columna + ".");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }

                    filaEncabezado = 25; columna = 13;
                    if (xls.GetCellValue(filaEncabezado, columna).ToString() != "QTY EA")
                    {
                        xls.Open(@"c:\tmp\" + Archivo);
                        xls.SetCellValue(filaEncabezado, col_estatus, "Se esperaba columna 'QTY EA' en la fila " + filaEncabezado + ", columna " + columna + ".");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }
                    filaEncabezado = 25; columna = 15;
                    if (xls.GetCellValue(filaEncabezado,columna).ToString().Contains("VALUE USD") == false)
                    {
                        xls.Open(@"c:\tmp\" + Archivo);
                        xls.SetCellValue(filaEncabezado, col_estatus, "Se esperaba columna 'VALUE USD' en la fila " + filaEncabezado + ", columna " + columna + ".");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }

                    // Data rows start right below the captions on row 25.
                    for (fila = 26; fila <= xls.RowCount; fila++)
                    {
                        EstatusGenerar = 0;
                        columna = 3;
                        // Column C decides whether a row is empty. The first empty row is skipped,
                        // and the second one ends the scan even if data rows lie between them: for
                        // example, empty rows 30 and 40 stop the loop at 40.
                        if (xls.GetCellValue(fila,columna) == null)
                        {
                            if (existe_prod_err == 1)
                            {
                                break;
                            }
                            existe_prod_err++;
                        }
                        else
                        {
                            columna = 3;
                            // Column C was just found non-empty, so this read always succeeds.
                            if (xls.GetCellValue(fila, columna) != null)
                            {
                                clave = xls.GetCellValue(fila, columna).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(fila, col_estatus, "Es necesaria la clave de producto");
                                Error = 1;
                                EstatusGenerar = 1;
                            }

                            // Unlike the production-order import, each missing column overwrites
                            // the status cell, so the row shows the last missing field rather than
                            // the first.
                            columna = 4;
                            if (xls.GetCellValue(fila, columna) != null)
                            {
                                serie = xls.GetCellValue(fila, columna).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(fila, col_estatus, "Es necesario el número de serie del producto");
                                Error = 1;
                                EstatusGenerar = 1;
                            }


                            // Column E's text is carried into the procedure as its last argument.
                            columna = 5;

                            if (xls.GetCellValue(fila, columna) != null)
                            {
                                observaciones_error_estatus = xls.GetCellValue(fila, columna).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(fila, col_estatus, "Es necesario el número de serie de referencia");
                                Error = 1;
                                EstatusGenerar = 1;
                            }

                            // Column L is stored in Referencia.
                            columna = 12;
                            if (xls.GetCellValue(fila, columna) != null)
                            {
                                Referencia = xls.GetCellValue(fila, columna).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(fila, col_estatus, "Es necesario el país de origen");
                                Error = 1;
                                EstatusGenerar = 1;
                            }
                           
                            columna = 13;
                            if (xls.GetCellValue(fila, columna) != null)
                            {
                                cantidad = xls.GetCellValue(fila, columna).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(fila, col_estatus, "Es necesario la cantidad");
                                Error = 1;
                                EstatusGenerar = 1;
                            }

                            columna =  15;
                            if (xls.GetCellValue(fila, columna) != null)
                            {
                                Monto = xls.GetCellValue(fila, columna).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(fila, col_estatus, "Es necesario el valor");
                                Error = 1;
                                EstatusGenerar = 1;
                            }

                            // Arguments are positional, so their order must match the procedure's
                            // parameter list. It opens with a fixed 0 and an empty string, then
                            // the user, part, serial, column L, quantity and value as quoted text.
                            // The sheet row follows unquoted, then NULL, and finally file name,
                            // warehouse, location and column E text.
                            if (EstatusGenerar == 0)
                            {
                                oData.Sentencia = @"execute sp_MELVIFEN_importacionOrdenReubicacion 0,'','" + EscaparSql(IDPersona) +@"','" + EscaparSql(clave) +
                                    @"','" + EscaparSql(serie) + @"'" +
                                   @",'" + EscaparSql(Referencia) + @"'" +
                                   @",'" + EscaparSql(cantidad) + @"'" +
                                   @",'" + EscaparSql(Monto) + @"'" +
                                    @"," + fila + @"" +
                                    @",NULL" +
                                    @",'" + EscaparSql(Archivo) + @"'" +
                                    @",'" + EscaparSql(almacen) +@"','"+ EscaparSql(id_localidad)+ @"','" + EscaparSql(observaciones_error_estatus)+ @"'";
                                // Debug.Print is compiled only into debug builds, so this trace
                                // costs nothing in release builds.
                                System.Diagnostics.Debug.Print(oData.Sentencia);
                                oDs = oData.GetData(Conn, IDBtran);
                                if (oDs.Tables[0].Rows.Count > 0)
                                {
                                    // The result column names are lowercase here: "error" and
                                    // "errorDescripcion".
                                    if (oDs.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        xls.SetCellValue(fila, col_estatus, "Datos Procesados");
                                    }
                                    else
                                    {
                                        // Both writes target the same cell, so the procedure's
                                        // errorDescripcion is what remains visible.
                                        xls.SetCellValue(fila, col_estatus, "No se Procesaron los Datos");
                                        Error = 1;
                                        xls.SetCellValue(fila, col_estatus, oDs.Tables[0].Rows[0]["errorDescripcion"].ToString());
                                        Error = 1;
                                    }
                                }
                                else
                                {
                                    // Here too the second message replaces the first, leaving
                                    // "Error desconocido." in the row.
                                    xls.SetCellValue(fila, col_estatus, "No se guardaron los Datos");
                                    Error = 1;
                                    xls.SetCellValue(fila, col_estatus, "Error desconocido.");
                                    Error = 1;
                                }
                            }
                        }
                    }


                    if (Error == 0)
                    {
                        // Runs only after every row was accepted, and passes the user and the file
                        // name as quoted text.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenReubicacionImp '" + EscaparSql(IDPersona) + @"','" + EscaparSql(Archivo.ToString().Trim()) + "'";
                        System.Diagnostics.Debug.Print(oData.Sentencia);
                        oDs = oData.GetData(Conn, IDBtran);
                        // The outcome is read from the last table the call returned, so result
                        // sets returned before it are ignored.
                        if (oDs.Tables[oDs.Tables.Count-1].Rows.Count > 0)
                        {
                            if (oDs.Tables[oDs.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                            {
                                xls.SetCellValue(1, col_estatus, "Se Genero Entrada");
                                // The transaction is committed before the log is written.
                                IDBtran.Commit();
                                Conn.Close();
                                xls.Save(@"c:\tmp\log_" + Archivo);
                            }
                            else if (oDs.Tables[oDs.Tables.Count - 1].Rows[0]["error"].ToString() != "0")
                            {
                                xls.SetCellValue(1, col_estatus, "No se Genero Entrada");
                                // FILAEXCEL names the sheet row to mark with errorDescripcion; a
                                // non-numeric value makes int.Parse throw into the catch.
                                xls.SetCellValue(int.Parse(oDs.Tables[oDs.Tables.Count - 1].Rows[0]["FILAEXCEL"].ToString()), col_estatus, oDs.Tables[oDs.Tables.Count - 1].Rows[0]["errorDescripcion"].ToString());
                                IDBtran.Rollback();
                                Conn.Close();
                                xls.Save(@"c:\tmp\log_" + Archivo);
                                return false;
                            }
                        }
                        else
                        {
                            IDBtran.Rollback();
                            // This message goes to column 41 of row 1, not to the status column,
                            // and includes the full statement that was run.
                            xls.SetCellValue(1, 41, "Error al correr el sp: " + oData.Sentencia);
                            xls.Save(@"c:\tmp\log_" + Archivo);
                            Conn.Close();
                            return false;
                        }
                    }
                    else
                    {
                        // Reached when any row failed validation or insertion, so nothing from
                        // this file is kept.
                        xls.SetCellValue(1, col_estatus, "No se Genero Entrada");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        IDBtran.Rollback();
                        Conn.Close();
                        return false;
                    }
                }
                catch (Exception eex)
                {
                    // Row 1 receives the exception text, and row 2 the last statement set plus the
                    // sheet row reached. Both go in the status column before the rollback.
                    xls.SetCellValue(1, col_estatus, eex.ToString());
                    xls.SetCellValue(2, col_estatus, oData.Sentencia.ToString() + " Linea Excel "+fila.ToString());
                    xls.Save(@"c:\tmp\log_" + Archivo);
                    IDBtran.Rollback();
                    Conn.Close();
                    xls.Save(@"c:\tmp\log_" + Archivo);
                    return false;
                }
            }
            else
            {
                // Without an upload, the method rolls back and reports failure.
                IDBtran.Rollback();
                Conn.Close();
                return false;
            }
            // Reached only through the branch that committed and saved the log.
            return true;
        }

        /// <summary>
        /// Doubles single quotes so that quoted values stay a single SQL literal; for example, 12'A
        /// becomes 12''A. A null input returns null.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }
    }
