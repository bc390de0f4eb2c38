/*
 * Imports an uploaded spreadsheet of outbound order lines into the database inside one
 * transaction, and writes status text back into a log copy of the workbook. OrdenSalidaBrivotix
 * saves the upload under c:\tmp and refuses a file name that melvifen_importacioncab already
 * holds. It then checks each row's required cells and sends each valid row to sp_MELVIFEN_ImpSal.
 * If no row failed, it calls sp_MELVIFEN_GeneraImpSalida and commits only when no staged row for
 * the file carries an ImpSal_Consumo value; the other outcomes shown roll back. SqlNumero decides
 * whether a value enters the command text bare or quoted.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Returns the text unchanged when it parses as an invariant-culture float, so "12.5" or "1E3"
    /// goes in bare. "12,5" fails to parse, because NumberStyles.Float does not allow thousands
    /// separators, so it comes back quoted through SqlTexto. Null gives an empty string, which
    /// leaves that argument slot empty.
    /// </summary>
    private static string SqlNumero(string valor)
    {
        if (valor == null)
        {
            return "";
        }
        double numero;
        if (double.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
        {
            return valor;
        }
        return "'" + SqlTexto(valor) + "'";
    }

    public bool OrdenSalidaBrivotix(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {


        // The connection string built from the trimmed server and entity names is kept in str_cnx,
        // and the connection opened below uses it.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());


        // Each local holds one cell of the current row: C through RC take columns 1 to 21 in
        // order, ADD, AND and BDD take columns 22 to 24, and BDE takes column 37.
        string C ="";
        string D ="";
        string E ="";
        string F ="";
        string P ="";
        string S ="";
        string AS ="";
        string BY ="";
        string CB ="";
        string DI ="";
        string DO ="";
        string DR ="";
        string DS ="";
        string DT ="";
        string IF ="";
        string @IN ="";
        string IS ="";
        string ON ="";
        string OR ="";
        string PD ="";
        string RC ="";
        string ADD ="";
        string AND ="";
        string BDD ="";
        string BDE = "";
        DataSet DTS = new DataSet();

        string file = "c:\\tmp\\";
        // error flags the current row, error2 flags a failure anywhere in the file, and error3
        // counts consecutive rows whose column 1 is empty.
        int error = 0;
        int error2 = 0;
        int error3 = 0;
        bool guardado = false;

        // The connection and transaction are opened before the upload is checked, so the no-file
        // branch at the end must still roll back and close them.
        IDbConnection oCon = new System.Data.SqlClient.SqlConnection(str_cnx);
        oCon.Open();
        IDbTransaction oTran = oCon.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            file = file + fileName;
            fuLEnt.SaveAs(file);

            var xls = new FlexCel.XlsAdapter.XlsFile(true);

            // A file name already recorded as imported stops the run before any row is read,
            // inside the same transaction.
            oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
            DataSet xlss = oData.GetData(oCon, oTran);
            if (xlss.Tables[0].Rows.Count > 0)
            {
                // The message is written to row 1, column 41 and saved as a log_ copy, so the
                // uploaded file itself is left as it was.
                xls.Open("c:\\tmp\\" + fileName);


                xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback();
                oCon.Close();

                return false;
            }




            try
            {
                xls.Open("c:\\tmp\\" + fileName);
                // Row 1 is treated as a header, and data rows run from 2 through RowCount.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    error = 0;
                    // Only the optional columns are reset here. Every other variable is either
                    // reassigned on this row or, when its cell is missing, sets error, so a stale
                    // value from an earlier row never reaches the procedure.
                    E = S = AS = CB = DI = DR = DS = DT = IN = "";
                    // A blank column 1 skips the row and adds to error3. Ten blanks in a row bring
                    // it to 10, and the eleventh consecutive blank ends the scan. Any row with
                    // column 1 filled resets the count to 0.
                    if (xls.GetCellValue(i, 1) == null) 
                    {
                        if (error3==10)
                        { break; }
                        else
                        { error3++; }
                    }
                    else
                    {
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            // Reading column 1 also resets the blank-row counter, as every cell
                            // read below does.
                            C = xls.GetCellValue(i, 1).ToString();
                            error3 = 0;
                        }
                        else { C = ""; }

                        // A missing required cell writes a message to column 30 and sets both
                        // flags. With several cells missing, later messages overwrite earlier
                        // ones, so only the last one remains.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            D = xls.GetCellValue(i, 2).ToString();
                            error3 = 0;
                        } else
                        { xls.SetCellValue(i, 30, "Es necesario el delivery number"); error2 = 1; error = 1; }

                        // Optional cells such as this one leave the row valid when they are empty.
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            E = xls.GetCellValue(i, 3).ToString();
                            error3 = 0;
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            F = xls.GetCellValue(i, 4).ToString();
                            error3 = 0;
                        } else { xls.SetCellValue(i, 30, "Es necesario el purchase order"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 5) != null)
                        {
                            P = xls.GetCellValue(i, 5).ToString();
                            error3 = 0;
                        } else { xls.SetCellValue(i, 30, "Es necesario el sales order "); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 6) != null)
                        {
                            S = xls.GetCellValue(i, 6).ToString();
                            error3 = 0;
                        }

                        if (xls.GetCellValue(i, 7) != null)
                        {
                            AS = xls.GetCellValue(i, 7).ToString();
                            error3 = 0;
                        }

                        if (xls.GetCellValue(i, 8) != null)
                        {
                            BY = xls.GetCellValue(i, 8).ToString();
                            error3 = 0;
                        } else { xls.SetCellValue(i, 30, "Es necesario el material"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            CB = xls.GetCellValue(i, 9).ToString();
                            error3 = 0;
                        }
                        if (xls.GetCellValue(i, 10) != null)
                        {
                            DI = xls.GetCellValue(i, 10).ToString();
                            error3 = 0;
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            DO = xls.GetCellValue(i, 11).ToString();
                            error3 = 0;
                        } else { xls.SetCellValue(i, 30, "Es necesario el material quantity"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 12) != null)
                        {
                            DR = xls.GetCellValue(i, 12).ToString();
                            error3 = 0;
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            DS = xls.GetCellValue(i, 13).ToString();
                            error3 = 0;
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            DT = xls.GetCellValue(i, 14).ToString();
                            error3 = 0;
                        }

                        if (xls.GetCellValue(i, 15) != null)
                        {
                            IF = xls.GetCellValue(i, 15).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el customer"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 16) != null)
                        {
                            IN = xls.GetCellValue(i, 16).ToString();
                            error3 = 0;
                        }

                        if (xls.GetCellValue(i, 17) != null)
                        {
                            IS = xls.GetCellValue(i, 17).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el  ShiptoAddress_Customer1"); error2 = 1; error = 1; }


                        if (xls.GetCellValue(i, 18) != null)
                        {
                            ON = xls.GetCellValue(i, 18).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el  ShiptoAddress_Customer2"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 19) != null)
                        {
                            OR = xls.GetCellValue(i, 19).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el ShiptoAddress_Street1 "); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 20) != null)
                        {
                            PD = xls.GetCellValue(i, 20).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el ShiptoAddress_Street3 "); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 21) != null)
                        {
                            RC = xls.GetCellValue(i, 21).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el ShiptoAddress_Street3"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 22) != null)
                        {
                            ADD = xls.GetCellValue(i, 22).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 30, "Es necesario el ShiptoAddress_PostalCode"); error2 = 1; error = 1; }

                        // Messages for columns 23, 24 and 37 go to column 39 instead of column 30.
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            AND = xls.GetCellValue(i, 23).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 39, "Es necesario el ShiptoAddress_city"); error2 = 1; error = 1; }

                        if (xls.GetCellValue(i, 24) != null)
                        {
                            BDD = xls.GetCellValue(i, 24).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 39, "Es necesario el ShiptoAddress_Region"); error2 = 1; error = 1; }


                        if (xls.GetCellValue(i, 37) != null)
                        {
                            BDE = xls.GetCellValue(i, 37).ToString();
                            error3 = 0;
                        }
                        else { xls.SetCellValue(i, 39, "Es necesario el contacto"); error2 = 1; error = 1; }


                        // Only rows with every required cell present are sent to the procedure.
                        // The arguments follow column order, then fechaCorte, the row number i and
                        // the file name. IDPersona and the column 22 value pass through SqlNumero,
                        // so "12345" goes in bare while "AB-1" is quoted.
                        if (error == 0)
                        {
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + SqlNumero(IDPersona) + ",'" + SqlTexto(C.Trim()) + "','" + SqlTexto(D.Trim()) + "','" + SqlTexto(E.Trim()) + "','" + SqlTexto(F) + "','" +
                                SqlTexto(P.Trim()) + "','" + SqlTexto(S.Trim()) + "','" + SqlTexto(AS.Trim()) + "','" + SqlTexto(BY.Trim()) + "','" + SqlTexto(CB.Trim()) + "','" +
                                SqlTexto(DI.Trim()) + "','" + SqlTexto(DO.Trim()) + "','" + SqlTexto(DR.Trim()) + "','" + SqlTexto(DS) + "','" + SqlTexto(DT.Trim()) + "','" +
                                SqlTexto(IF.Trim()) + "','" + SqlTexto(IN.Trim()) + "','" + SqlTexto(IS.Trim()) + "','" + SqlTexto(ON.Trim()) + "','" + SqlTexto(OR) + "','" +
                                SqlTexto(PD.Trim()) + "','" + SqlTexto(RC.Trim()) + "'," + SqlNumero(ADD) + ",'" + SqlTexto(AND.Trim()) + "','" + SqlTexto(BDD.Trim()) + "','" + SqlTexto(BDE.Trim()) + "','" + SqlTexto(fechaCorte.Trim()) + "'," + i + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";


                            // The first returned row's error column decides the row's status: "0"
                            // means processed, and any other value marks the file as failed
                            // through error2.
                            DTS = oData.GetData(oCon, oTran);
                            if (DTS.Tables[0].Rows.Count > 0)
                            {
                                if (DTS.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, 41, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, 41, "No se Procesaron los Datos");
                                    error2 = 1;
                                }

                            }
                            else
                            {
                                // When the procedure returns no rows, the message goes to column
                                // 17 and both flags are set.
                                xls.SetCellValue(i, 17, "Error al procesar los datos");
                                error2 = 1;
                                error = 1;
                            }


                        }
                    }

                }
                // Outputs are generated only when every row passed both the cell checks and the
                // per-row procedure.
                if (error2 == 0)
                {
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + SqlNumero(IDPersona.ToString()) + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    // When the generation procedure returns no rows, the else branch below rolls
                    // everything back.
                    DataSet DATOS = oData.GetData(oCon, oTran);
                    if (DATOS.Tables[0].Rows.Count > 0)
                    {
                        // Staged rows for this file that have a non-null ImpSal_Consumo count as
                        // problems. Their ImpSal_LineaExcel holds the row number i passed earlier,
                        // which is how each value finds its way back to its spreadsheet row.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" +
                            SqlTexto(fileName.ToString().Trim()) +"'";
                        DataSet vuelve = oData.GetData(oCon, oTran);
                        if (vuelve.Tables[0].Rows.Count>0)
                        {
                            foreach (DataRow r in vuelve.Tables[0].Rows)
                            {
                                // int.Parse throws on a non-integer line number, and the catch
                                // below then rolls back.
                                xls.SetCellValue(int.Parse(r["ImpSal_LineaExcel"].ToString().Trim()), 41, r["ImpSal_Consumo"].ToString().Trim());
                            }
                            // A single flagged row is enough to roll back the whole generation.
                            oTran.Rollback();
                            oCon.Close();
                            xls.SetCellValue(1, 17, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                        }
                        else
                        {
                            // The log is saved before the commit, so if the save throws, the catch
                            // still rolls back.
                            xls.SetCellValue(1, 17, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            oTran.Commit();
                            // This branch is the only one that sets guardado, and so the only way
                            // the method returns true.
                            guardado = true;
                            oCon.Close();
                        }
                        

                    }
                    else
                    {
                        xls.SetCellValue(1, 17, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        oTran.Rollback();
                        oCon.Close();
                    }


                }
                else
                {
                    // Any row failure discards the rows already staged in this run, because they
                    // all share the one transaction.
                    oTran.Rollback();
                    xls.SetCellValue(1, 17, "No se Realizaron la salidas");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    oCon.Close();
                }


            }
            catch (Exception I)
            {
                // The exception text goes to row 1, column 41 and the last command text to column
                // 42, since oData.Sentencia still holds the statement that was running.
                xls.SetCellValue(1, 41, I.ToString());
                xls.SetCellValue(1, 42, oData.Sentencia.ToString());
                oTran.Rollback();
                oCon.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            oTran.Rollback();
            oCon.Close();
        }

        // Returns false when no file was uploaded, because guardado was never set.
        return guardado;
    }
}
