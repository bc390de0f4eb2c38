/*
 * Imports a manifest spreadsheet uploaded through a web page into the database, all inside one SQL
 * transaction. The public method saves the upload under c:\tmp\ and opens it with FlexCel. It
 * checks each data row's columns and sends valid rows to sp_MELVIFEN_ImportarManifiesto, then
 * calls mode '3' to list unmatched orders and, only if nothing failed, the detail procedure.
 * Status notes are written into columns 21 and 22 of the workbook, which is saved as a log_ copy.
 * Any recorded error rolls the transaction back, otherwise it commits; exceptions are sent to the
 * bitácora object and return false.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.IO;

public class clsMELVIFEN_Imp_Manifiesto
{
    private SqlTransaction m_Transaccion;
    private SqlConnection m_Coneccion;
    /// <summary>
    /// Shared by every database call: each step sets oData.Sentencia and then calls GetData with
    /// the open connection and transaction, so a statement must be set immediately before each
    /// GetData call.
    /// </summary>
    DataAccess oData = new DataAccess();
    ClsUtilities oUtl = new ClsUtilities();
    clsMELVIFEN_Bitacora oBit = new clsMELVIFEN_Bitacora();
    private string m_strSQL = "";
    private string m_strServer = "";
    private string m_strDataBase = "";
    private string m_strSentencia = "";
    /// <summary>
    /// Filled from DataAccess.CadenaConeccion at the start of the import and used to open the
    /// connection for that run.
    /// </summary>
    private String str_cnx = "";

    public clsMELVIFEN_Imp_Manifiesto()
    {

    }

    /// <summary>
    /// Doubles single quotes so a value can sit inside the quoted literals of the EXECUTE text,
    /// e.g. O'Neil becomes O''Neil; null becomes an empty string.
    /// </summary>
    private string EscaparSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    //Carga un excel de manifiesto
    public bool ManifiestoArchivoDyclass(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt,
        System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        //Variables de excel
        string str_operador = "";
        string str_auxiliar = "";
        string str_Vehiculo = "";
        string str_remolque = "";
        string str_razonsocialcliente = "";
        string str_razonsocialasesora = "";
        string str_nopedido = "";
        string str_fecha = "";
        string str_num_operador = "";
        string str_num_auxiliar = "";
        string str_num_vehiculo = "";
        string str_num_cliente = "";
        string str_num_asesora = "";
        string str_num_plaza = "";
        string str_num_pedido = "";
        string str_fecha_salida = "";
        string str_fecha_estimada = "";
        string str_referencia = "";
        string str_fecha_recepcion = "";

        //Variables de sistema
        int Val_Id_Operador = 0;
        int Val_Id_Auxiliar = 0;
        int Val_Id_Vehiculo = 0;
        // Operator, auxiliary and vehicle-plus-trailer of the previous row, used to detect rows
        // that continue the same header.
        string sLinea_Anterior = "";
        string sAuxiliar_Anterior = "";
        string sVehiculo_Anterior = "";
        // Folder for the saved upload; the uploaded file name is appended below.
        string sDirarch = "c:\\tmp\\";
        // sBitaError flags only the current row and decides whether it reaches the database;
        // sError flags the whole file and decides rollback versus commit.
        int sBitaError = 0;
        int sLineaError = 0;
        int sError = 0;
        int iLineaEncontroOperador = 0;

        // Connection string comes from the server and entity names passed in.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection DBCon;
        DBCon = new SqlConnection(str_cnx);
        DBCon.Open();
        System.Data.IDbTransaction myTrans;
        // The transaction opens before the file check, so every exit below must roll back or
        // commit and close the connection, including the branch with no file.
        myTrans = DBCon.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // GetFileName keeps only the file name from the client's path, so the copy is written
            // directly into c:\tmp\.
            string fn = Path.GetFileName(fuLEnt.FileName);
            sDirarch = sDirarch + fn;
            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            try
            {
                // The upload is saved to disk first and then opened from that same path.
                fuLEnt.SaveAs(sDirarch);
                xls.Open("c:\\tmp\\" + fn);

                iLineaEncontroOperador = 1;

                sError = 0;

                // Cell A1 must read exactly "Operador"; otherwise the file is marked failed, but
                // the rows are still checked so every problem gets noted before the rollback.
                if (xls.GetCellValue(1, 1).ToString() != "Operador")
                {
                    xls.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna 1");
                    sError = 1;
                    sBitaError = 1;
                }

                // Row 1 is the header, so data starts at row 2; FlexCel rows and columns are
                // 1-based.
                for (int row = 2; row <= xls.RowCount; row++)
                {

                    // Reset per row, so a missing cell only keeps this row out of the database
                    // while sError keeps the file-wide failure.
                    sBitaError = 0;

                    // Columns 1 to 6, 9 and 16 are required: a null cell writes a note in column
                    // 21 and sets both flags. Each note replaces the earlier text in column 21,
                    // except column 6, which appends to it.
                    if (xls.GetCellValue(row, 1) != null)
                    {
                        str_operador = xls.GetCellValue(row, 1).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "/ Archivo con campo nulo (columna 1)");
                        sError = 1;
                        sBitaError = 1;
                    }


                    if (xls.GetCellValue(row, 2) != null)
                    {
                        str_auxiliar = xls.GetCellValue(row, 2).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "/ Archivo con campo nulo (columna 2)");
                        sError = 1;
                        sBitaError = 1;
                    }


                    if (xls.GetCellValue(row, 3) != null)
                    {
                        str_Vehiculo = xls.GetCellValue(row, 3).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "/ Archivo con campo nulo (columna 3)");
                        sError = 1;
                        sBitaError = 1;
                    }

                    if (xls.GetCellValue(row, 4) != null)
                    {

                        // Column 4 must pass oUtl.IsNumeric after trimming; otherwise the row is
                        // rejected with its own note.
                        if (oUtl.IsNumeric(xls.GetCellValue(row, 4).ToString().Trim()))
                        {
                            str_remolque = xls.GetCellValue(row, 4).ToString().Trim();
                        }
                        else
                        {
                            xls.SetCellValue(row, 21, "/ Es numerico el campo no acepta letras ni signos (columna 4)");
                            sError = 1;
                            sBitaError = 1;
                        }
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "/ Archivo con campo nulo (columna 4)");
                        sError = 1;
                        sBitaError = 1;
                    }


                    if (xls.GetCellValue(row, 5) != null)
                    {
                        str_razonsocialcliente = xls.GetCellValue(row, 5).ToString().Trim();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "/ Archivo con campo nulo (columna 5)");
                        sError = 1;
                        sBitaError = 1;
                    }


                    if (xls.GetCellValue(row, 6) != null)
                    {
                        str_razonsocialasesora = xls.GetCellValue(row, 6).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, Convert.ToString(xls.GetCellValue(row, 21)).Trim() + "/ Archivo con campo nulo (columna 6)");
                        sError = 1;
                        sBitaError = 1;
                    }

                    // Optional columns are reset to an empty string when null, so they do not
                    // carry over a value from the previous row.
                    if (xls.GetCellValue(row, 7) != null)
                    {
                        str_nopedido = xls.GetCellValue(row, 7).ToString().Trim();
                    }
                    else
                    {
                        str_nopedido = "";
                    }


                    if (xls.GetCellValue(row, 8) != null)
                    {
                        str_fecha = xls.GetCellValue(row, 8).ToString().Trim();
                    }
                    else
                    {
                        str_fecha = "";
                    }

                    if (xls.GetCellValue(row, 9) != null)
                    {
                        str_num_cliente = xls.GetCellValue(row, 9).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "Es necesario la num de asesora (columna 9)");
                        sError = 1;
                        sBitaError = 1;
                    }


                    if (xls.GetCellValue(row, 10) != null)
                    {
                        str_num_asesora = xls.GetCellValue(row, 10).ToString();
                    }
                    else
                    {
                        str_num_asesora = "";
                    }

                    if (xls.GetCellValue(row, 11) != null)
                    {
                        str_num_operador = xls.GetCellValue(row, 11).ToString();
                    }
                    else
                    {
                        str_num_operador = "";
                    }

                    if (xls.GetCellValue(row, 12) != null)
                    {
                        str_num_auxiliar = xls.GetCellValue(row, 12).ToString();
                    }
                    else
                    {
                        str_num_auxiliar = "";
                    }

                    if (xls.GetCellValue(row, 13) != null)
                    {
                        str_num_vehiculo = xls.GetCellValue(row, 13).ToString();
                    }
                    else
                    {
                        str_num_vehiculo = "";
                    }

                    if (xls.GetCellValue(row, 14) != null)
                    {
                        str_num_plaza = xls.GetCellValue(row, 14).ToString();
                    }
                    else
                    {
                        str_num_plaza = "";
                    }

                    if (xls.GetCellValue(row, 15) != null)
                    {
                        str_num_pedido = xls.GetCellValue(row, 15).ToString();
                    }
                    else
                    {
                        str_num_pedido = "";
                    }

                    if (xls.GetCellValue(row, 16) != null)
                    {
                        str_fecha_salida = xls.GetCellValue(row, 16).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(row, 21, "Es necesario la num de pedido (columna 16)");
                        sError = 1;
                        sBitaError = 1;
                    }

                    if (xls.GetCellValue(row, 17) != null)
                    {
                        str_fecha_estimada = xls.GetCellValue(row, 17).ToString();
                    }
                    else
                    {
                        str_fecha_estimada = "";
                    }

                    if (xls.GetCellValue(row, 18) != null)
                    {
                        str_referencia = xls.GetCellValue(row, 18).ToString();
                    }
                    else
                    {
                        str_referencia = "";
                    }

                    if (xls.GetCellValue(row, 19) != null)
                    {
                        str_fecha_recepcion = xls.GetCellValue(row, 19).ToString();
                    }

                    //Insert cabecera
                    if (sBitaError == 0)
                    {
                        // Only rows with no missing or invalid cell reach the stored procedure.
                        DataSet oDataCab = new DataSet();

                        // A row continues the previous header when operator, auxiliary and
                        // vehicle-plus-trailer match. For example, if row 3 has the same operator
                        // and auxiliary as row 2, vehicle T1 and trailer 5, it matches the stored
                        // value "T1 5" and takes the mode '2' call.
                        if (sLinea_Anterior.Trim() == str_operador.Trim() && sAuxiliar_Anterior.Trim() == str_auxiliar.Trim()
                            && sVehiculo_Anterior == str_Vehiculo.Trim() + " " + str_remolque.Trim())
                        {
                            // Mode '2' passes eight empty strings where the person and vehicle
                            // parts go, keeping the positions of the full call. It appends the row
                            // number and the three ids returned for the previous header as
                            // unquoted numbers.
                            oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiesto '2','','','','','','','','','"
                            + ("" + EscaparSql(IDPersona.Trim()) + "','" + EscaparSql(str_razonsocialcliente.Trim()) + "','" + EscaparSql(str_razonsocialasesora.Trim()) + "','" + EscaparSql(str_nopedido.Trim()) + "','" + EscaparSql(str_fecha.Trim()))
                            + ("" + "','" + EscaparSql(str_num_cliente.Trim()) + "','" + EscaparSql(str_num_asesora.Trim()) + "','" + EscaparSql(str_num_operador.Trim()) + "','" + EscaparSql(str_num_auxiliar.ToString().Trim()))
                            + ("" + "','" + EscaparSql(str_num_vehiculo.ToString().Trim()) + "','" + EscaparSql(str_num_plaza.Trim()) + "','" + EscaparSql(str_num_pedido.ToString().Trim()) + "','" + EscaparSql(str_fecha_salida.Trim()))
                            + ("" + "','" + EscaparSql(str_fecha_estimada.Trim()) + "','" + EscaparSql(str_referencia.Trim()) + "','" + EscaparSql(fn.ToString().Trim()) + "'," + row.ToString().Trim())
                            + ("" + "," + Val_Id_Operador + "," + Val_Id_Auxiliar + "," + Val_Id_Vehiculo);

                            oDataCab = oData.GetData(DBCon, myTrans);

                        }
                        else
                        {

                            // Operator and auxiliary names are split on single spaces, and only
                            // the first three parts are sent. For example, "JUAN PEREZ LOPEZ"
                            // gives JUAN, PEREZ and LOPEZ; a fourth word is dropped, and two
                            // spaces in a row give an empty part.
                            string sOperador1 = "";
                            string sOperador2 = "";
                            string sOperador3 = "";

                            string sAuxiliar1 = "";
                            string sAuxiliar2 = "";
                            string sAuxiliar3 = "";

                            string[] arrOperador;
                            string[] arrAuxiliar;

                            arrOperador = str_operador.Split(' ');

                            if (arrOperador.Length > 0 && (arrOperador[0] != null || arrOperador[0] != ""))
                            {
                                sOperador1 = arrOperador[0];
                            }

                            if (arrOperador.Length > 1 && (arrOperador[1] != null || arrOperador[1] != ""))
                            {
                                sOperador2 = arrOperador[1];
                            }
                            if (arrOperador.Length > 2 && (arrOperador[2] != null || arrOperador[2] != ""))
                            {
                                sOperador3 = arrOperador[2];
                            }


                            arrAuxiliar = str_auxiliar.Split(' ');

                            if (arrAuxiliar.Length > 0 && (arrAuxiliar[0] != null || arrAuxiliar[0] != ""))
                            {
                                sAuxiliar1 = arrAuxiliar[0];
                            }

                            if (arrAuxiliar.Length > 1 && (arrAuxiliar[1] != null || arrAuxiliar[1] != ""))
                            {
                                sAuxiliar2 = arrAuxiliar[1];
                            }
                            if (arrAuxiliar.Length > 2 && (arrAuxiliar[2] != null || arrAuxiliar[2] != ""))
                            {
                                sAuxiliar3 = arrAuxiliar[2];
                            }

                            //parse sentencia cabecera
                            oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiesto" + (" '" + sError.ToString().Trim() + "','" + EscaparSql(sOperador1.Trim()) + "','" + EscaparSql(sOperador2) + "','" + EscaparSql(sOperador3) + "','" + EscaparSql(sAuxiliar1) + "','" + EscaparSql(sAuxiliar2) + "','" + EscaparSql(sAuxiliar3) + "','" + EscaparSql(str_Vehiculo.Trim()) + "','" + EscaparSql(str_remolque.Trim()))
                            + ("" + "','" + EscaparSql(IDPersona.Trim()) + "','" + EscaparSql(str_razonsocialcliente.Trim()) + "','" + EscaparSql(str_razonsocialasesora.Trim()) + "','" + EscaparSql(str_nopedido.Trim()) + "','" + EscaparSql(str_fecha.Trim()))
                            + ("" + "','" + EscaparSql(str_num_cliente.Trim()) + "','" + EscaparSql(str_num_asesora.Trim()) + "','" + EscaparSql(str_num_operador.Trim()) + "','" + EscaparSql(str_num_auxiliar.ToString().Trim()))
                            + ("" + "','" + EscaparSql(str_num_vehiculo.ToString().Trim()) + "','" + EscaparSql(str_num_plaza.Trim()) + "','" + EscaparSql(str_num_pedido.ToString().Trim()) + "','" + EscaparSql(str_fecha_salida.Trim()))
                            + ("" + "','" + EscaparSql(str_fecha_estimada.Trim()) + "','" + EscaparSql(str_referencia.Trim()) + "','" + EscaparSql(fn.ToString().Trim()) + "'," + row.ToString().Trim());

                            // The full call's first argument is the file-wide sError, so it is '1'
                            // for every header sent after an earlier failure in the file. This
                            // call has no trailing ids.
                            oDataCab = oData.GetData(DBCon, myTrans);
                        }

                        // The first returned row must carry ID_PersonaOperador,
                        // ID_PersonaAuxiliar, ID_Vehiculo and Error. int.Parse throws on a null or
                        // non-numeric value, which sends control to the catch block and rolls
                        // everything back.
                        if (oDataCab.Tables[0].Rows.Count > 0)
                        {

                            if (int.Parse(oDataCab.Tables[0].Rows[0]["ID_PersonaOperador"].ToString().Trim()) > 0)
                            {
                                // Ids above zero are kept so the following continuation rows send
                                // them in their mode '2' call.
                                Val_Id_Operador = int.Parse(oDataCab.Tables[0].Rows[0]["ID_PersonaOperador"].ToString().Trim());
                            }
                            else
                            {
                                // Not-found notes reset the id to 0 but do not set sError, so on
                                // their own they do not stop the commit.
                                xls.SetCellValue(row, 21, "/ No encontro el opérador");
                                Val_Id_Operador = 0;
                            }

                            if (int.Parse(oDataCab.Tables[0].Rows[0]["ID_PersonaAuxiliar"].ToString().Trim()) > 0)
                            {
                                Val_Id_Auxiliar = int.Parse(oDataCab.Tables[0].Rows[0]["ID_PersonaAuxiliar"].ToString().Trim());
                            }
                            else
                            {
                                xls.SetCellValue(row, 21, "/ No encontro el auxiliar");
                                Val_Id_Auxiliar = 0;
                            }

                            if (int.Parse(oDataCab.Tables[0].Rows[0]["ID_Vehiculo"].ToString().Trim()) > 0)
                            {
                                Val_Id_Vehiculo = int.Parse(oDataCab.Tables[0].Rows[0]["ID_Vehiculo"].ToString().Trim());
                            }
                            else
                            {
                                xls.SetCellValue(row, 21, "/ No encontro el vehiculo");
                                Val_Id_Vehiculo = 0;
                            }

                            //Si no hay valor de error, se genero el detalle
                            if (!(int.Parse(oDataCab.Tables[0].Rows[0]["Error"].ToString().Trim()) > 0))
                            {
                                // Column 22 gets the success note when the returned Error is zero
                                // or negative.
                                xls.SetCellValue(row, 22, "Se genero el detalle");
                            }
                        }
                        else
                        {
                            // An empty result set marks the whole file as failed.
                            sError = 1;
                            xls.SetCellValue(row, 22, "Hubo un error en generar la cab");
                        }
                    }

                    // The previous-row values update after every row, including rows that failed
                    // validation. A required cell that was null still holds the last value read
                    // for that column.
                    sLinea_Anterior = str_operador.Trim();
                    sAuxiliar_Anterior = str_auxiliar.Trim();
                    sVehiculo_Anterior = str_Vehiculo.Trim() + " " + str_remolque.Trim();
                }

                DataSet oDataNoEncontro = new DataSet();

                // Mode '3' returns LineaExcel values, the row numbers sent earlier as the last
                // argument. Each one above zero gets a "pedido" note in column 21 and forces the
                // rollback.
                oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiesto" + (" '" + "3'");

                oDataNoEncontro = oData.GetData(DBCon, myTrans);
                if (oDataNoEncontro.Tables[0].Rows.Count > 0)
                {
                    for (int row = 1; row <= oDataNoEncontro.Tables[0].Rows.Count; row++)
                    {
                        if (int.Parse(oDataNoEncontro.Tables[0].Rows[row-1]["LineaExcel"].ToString().Trim()) > 0)
                        {
                            sLineaError = int.Parse(oDataNoEncontro.Tables[0].Rows[row-1]["LineaExcel"].ToString().Trim());
                            sError = 1;
                            xls.SetCellValue(sLineaError, 21, "/ No encontro el pedido");
                        }
                    }
                }
                if (sError == 0)
                {
                    // The detail procedure runs only when no error was recorded, inside the same
                    // transaction, and its result is not read.
                    oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiestoDetalle";
                    DataSet oDataDetalle = oData.GetData(DBCon, myTrans);
                }

                //Si hubo un error se deshace la carga y se guarda el log
                if (sError == 1)
                {
                    // Rolling back discards every header the procedure wrote. The workbook is
                    // still saved as log_ plus the file name, with the overall status in row 1,
                    // column 21.
                    myTrans.Rollback();
                    DBCon.Close();

                    xls.SetCellValue(1, 21, "No se cargo el archivo.");
                    xls.Save("c:\\tmp\\log_" + fn);
                }
                else
                {
                    // Commit happens only when header check, every row and the mode '3' check left
                    // sError at 0.
                    myTrans.Commit();
                    DBCon.Close();

                    xls.SetCellValue(1, 21, "Se cargo el archivo.");
                    xls.Save("c:\\tmp\\log_" + fn);
                }

            }
            catch (Exception ex)
            {
                // On any exception the transaction is rolled back and the connection closed. The
                // message goes to the bitácora with iLineaEncontroOperador, and the annotated
                // workbook is not saved.
                myTrans.Rollback();
                DBCon.Close();
                oBit.BitacoraManifiestos(fn, "NO se realizo la carga del archivo por " + ex.Message + "\\nLinea" + iLineaEncontroOperador.ToString());
                return false;
            }
        }
        else
        {
            // With no uploaded file the transaction opened above is rolled back and closed before
            // returning false.
            myTrans.Rollback();
            DBCon.Close();
            return false;
        }

        // True means the file was processed without an exception; it is also returned after a
        // rollback for validation errors, so callers must read the log workbook to know whether
        // the load committed.
        return true;
    }
}
