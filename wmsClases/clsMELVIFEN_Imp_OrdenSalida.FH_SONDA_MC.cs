/*
 * Imports an uploaded spreadsheet in a second layout through the same steps as
 * OrdenSalidaFH_SOLTERIO: save to c:\tmp, refuse a name already in melvifen_importacioncab, then
 * read rows from 2 on. Each complete row goes to sp_MELVIFEN_ImpSal; if nothing failed,
 * sp_MELVIFEN_GeneraImpSalida runs, and the work is committed only when no ImpSal_Consumo messages
 * remain. Here the procedure takes positional arguments, including fechaCorte and the row number.
 * Messages land in several columns: 30, 39 or 17 for problems, 41 for results, and row 1 for the
 * file outcome.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Web.UI;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
    {

     /// <summary>
     /// Returns true after a commit or when no file was uploaded. Every other outcome rolls back,
     /// closes the connection and returns false, and all of them except an unsaved upload also save
     /// log_&lt;name&gt; under c:\tmp.
     /// </summary>
     public bool OrdenSalidaFH_SONDA_MC(string Server_MapPath,
                                    string IDPersona,
                                    AsyncFileUpload fuLEnt,
                                    Page oPagina,
                                    string Entidad,
                                    int id_entidad,
                                    string almacen,string servidorpro,string fechaCorte)
        {
        string documentno = "";
        string compania = "";
        string validate = "";
        string delivery = "";
        string po = "";
        string salesorder = "";
        string salesline = "";
        string material = "";
        string uom = "";
        string materialquantity = "";
        string plant = "";
        string storagelocation = "";
        string shipdate = "";
        string deliverydate = "";
        string customer = "";
        string showtoaddress_customer1 = "";
        string showtoaddress_customer2 = "";
        string showtoaddress_street1 = "";
        string showtoaddress_street2 = "";
        string showtoaddress_street3 = "";
        string showtoaddress_country = "";
        string showtoaddress_postalcode = "";
        string showtoaddress_city = "";
        string showtoaddress_region_country = "";
        string contacto = "";




        DataSet consumo = new DataSet();

        string ruta = "c:\\tmp\\";
        // bad marks the current row as failed, gtx marks the whole file, and contadorFinal counts
        // consecutive blank rows.
        int bad = 0;
        int gtx = 0;
        int contadorFinal = 0;


        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        // One connection and transaction carry every statement, so a rollback removes lines
        // already inserted for earlier rows.
        IDbTransaction tx = cnx.BeginTransaction();


        if (fuLEnt.HasFile)
            {
            // The client-supplied name is both the local file name and the key for the duplicate
            // check and the procedures.
            fileName = fuLEnt.FileName;
            ruta = ruta + fileName;
            fuLEnt.SaveAs(ruta);

            XlsFile xls = new XlsFile(true);

            // Single quotes in the name are doubled, so O'Neil.xls is compared as written. Only
            // the name decides whether a file was already imported.
            oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet cabac = oData.GetData(cnx, tx);

            if (cabac.Tables[0].Rows.Count > 0)
                {
                xls.Open("c:\\tmp\\" + fileName);
                // The refusal goes to row 1, column 41 of the log copy, and the uploaded copy is
                // not modified.
                xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                tx.Rollback();
                cnx.Close();
                return false;
                }


            try
                {


                xls.Open("c:\\tmp\\" + fileName);

                // Data starts at row 2; row 1 receives the file-level messages.
                for (int row = 2; row <= xls.RowCount; row++)
                    {
                    bad = 0;
                    // Optional fields are cleared so empty cells do not inherit the previous row's
                    // values. Every other field is either required or, for column 1, set in both
                    // branches.
                    validate = ""; salesorder = ""; salesline = ""; uom = ""; materialquantity = ""; storagelocation = ""; shipdate = ""; deliverydate = ""; showtoaddress_customer1 = "";
                    // Same blank-row guard as the other import: the eleventh consecutive row with
                    // an empty column 1 ends the loop.
                    if (xls.GetCellValue(row, 1) == null)
                        {
                        if (contadorFinal == 10)
                            break;
                        contadorFinal++;
                        }
                    else
                        {
                        if (xls.GetCellValue(row, 1) != null)
                            {
                            documentno = xls.GetCellValue(row, 1).ToString(); //1 
                            contadorFinal = 0;
                            }
                        else
                            documentno = "";
                        if (xls.GetCellValue(row, 2) != null)
                            {
                            compania = xls.GetCellValue(row, 2).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            // Missing-field messages for the first columns all go to column 30.
                            // When several are missing, each overwrites the previous one, leaving
                            // the last.
                            xls.SetCellValue(row, 30, "Es necesario el delivery number");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 3) != null)
                            {
                            validate = xls.GetCellValue(row, 3).ToString();
                            contadorFinal = 0;
                            }
                        if (xls.GetCellValue(row, 4) != null)
                            {
                            delivery = xls.GetCellValue(row, 4).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el purchase order");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 5) != null)
                            {
                            po = xls.GetCellValue(row, 5).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el sales order ");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 6) != null)
                            {
                            salesorder = xls.GetCellValue(row, 6).ToString();
                            contadorFinal = 0;
                            }
                        if (xls.GetCellValue(row, 7) != null)
                            {
                            salesline = xls.GetCellValue(row, 7).ToString();
                            contadorFinal = 0;
                            }
                        if (xls.GetCellValue(row, 8) != null)
                            {
                            material = xls.GetCellValue(row, 8).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el material");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 9) != null)
                            {
                            uom = xls.GetCellValue(row, 9).ToString();
                            contadorFinal = 0;
                            }
                        if (xls.GetCellValue(row, 10) != null)
                            {
                            materialquantity = xls.GetCellValue(row, 10).ToString();
                            contadorFinal = 0;
                            }

                        if (xls.GetCellValue(row, 11) != null)
                            {
                            plant = xls.GetCellValue(row, 11).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el material quantity");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 12) != null)
                            {
                            storagelocation = xls.GetCellValue(row, 12).ToString();
                            contadorFinal = 0;
                            }
                        if (xls.GetCellValue(row, 13) != null)
                            {
                            // Ship and delivery dates are passed on as the cell's text, without
                            // any date check.
                            shipdate = xls.GetCellValue(row, 13).ToString();
                            contadorFinal = 0;
                            }


                        if (xls.GetCellValue(row, 14) != null)
                            {
                            deliverydate = xls.GetCellValue(row, 14).ToString();
                            contadorFinal = 0;
                            }

                        if (xls.GetCellValue(row, 15) != null)
                            {
                            customer = xls.GetCellValue(row, 15).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el customer");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 16) != null)
                            {
                            showtoaddress_customer1 = xls.GetCellValue(row, 16).ToString();
                            contadorFinal = 0;
                            }
                        if (xls.GetCellValue(row, 17) != null)
                            {
                            showtoaddress_customer2 = xls.GetCellValue(row, 17).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el  ShiptoAddress_Customer1");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 18) != null)
                            {
                            showtoaddress_street1 = xls.GetCellValue(row, 18).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el  ShiptoAddress_Customer2");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 19) != null)
                            {
                            showtoaddress_street2 = xls.GetCellValue(row, 19).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el ShiptoAddress_Street1 ");
                            gtx = 1;
                            bad = 1;
                            }


                        if (xls.GetCellValue(row, 20) != null)
                            {
                            showtoaddress_street3 = xls.GetCellValue(row, 20).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el ShiptoAddress_Street3 ");
                            gtx = 1;
                            bad = 1;
                            }

                        if (xls.GetCellValue(row, 21) != null)
                            {
                            showtoaddress_country = xls.GetCellValue(row, 21).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el ShiptoAddress_Street3");
                            gtx = 1;
                            bad = 1;
                            }

                        if (xls.GetCellValue(row, 22) != null)
                            {
                            showtoaddress_postalcode = xls.GetCellValue(row, 22).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 30, "Es necesario el ShiptoAddress_PostalCode");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 23) != null)
                            {
                            showtoaddress_city = xls.GetCellValue(row, 23).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            // From the city check on, missing-field messages go to column 39
                            // instead of column 30.
                            xls.SetCellValue(row, 39, "Es necesario el ShiptoAddress_city");
                            gtx = 1;
                            bad = 1;
                            }
                        if (xls.GetCellValue(row, 24) != null)
                            {
                            showtoaddress_region_country = xls.GetCellValue(row, 24).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 39, "Es necesario el ShiptoAddress_Region");
                            gtx = 1;
                            bad = 1;
                            }
                        // The contact comes from column 37; this import does not read columns 25
                        // to 36.
                        if (xls.GetCellValue(row, 37) != null)
                            {
                            contacto = xls.GetCellValue(row, 37).ToString();
                            contadorFinal = 0;
                            }
                        else
                            {
                            xls.SetCellValue(row, 39, "Es necesario el contacto");
                            gtx = 1;
                            bad = 1;
                            }



                        // Only rows that passed every check are sent. Checking continues for later
                        // rows, so the log lists all problems.
                        if (bad == 0)
                            {

                            // Arguments are positional, so their order must match the procedure's
                            // parameter list. The user id and the row number go in unquoted, and
                            // every other value is quoted with single quotes doubled, so O'Brien
                            // is sent as 'O''Brien'. fechaCorte comes after the contact and before
                            // the row number.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                                 + IDPersona + ",'"
                                 + documentno.Trim().Replace("'", "''") + "','"
                                 + compania.Trim().Replace("'", "''") + "','"
                                 + validate.Trim().Replace("'", "''") + "','"
                                 + delivery.Replace("'", "''") + "','"
                                 + po.Trim().Replace("'", "''") + "','"
                                 + salesorder.Trim().Replace("'", "''") + "','"
                                 + salesline.Trim().Replace("'", "''") + "','"
                                 + material.Trim().Replace("'", "''") + "','"
                                 + uom.Trim().Replace("'", "''") + "','"
                                 + materialquantity.Trim().Replace("'", "''") + "','"
                                 + plant.Trim().Replace("'", "''") + "','"
                                 + storagelocation.Trim().Replace("'", "''") + "','"
                                 + shipdate.Replace("'", "''") + "','"
                                 + deliverydate.Trim().Replace("'", "''") + "','"
                                 + customer.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_customer1.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_customer2.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_street1.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_street2.Replace("'", "''") + "','"
                                 + showtoaddress_street3.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_country.Trim().Replace("'", "''") + "',"
                                 + "'" + showtoaddress_postalcode.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_city.Trim().Replace("'", "''") + "','"
                                 + showtoaddress_region_country.Trim().Replace("'", "''") + "','"
                                 + contacto.Trim().Replace("'", "''") + "','"
                                 + fechaCorte.Trim().Replace("'", "''") + "',"
                                 + row + ",'"
                                 + fileName.ToString().Trim().Replace("'", "''") + "'";

                            // Runs inside the open transaction, so this row's insert is undone if
                            // the file later fails.
                            consumo = oData.GetData(cnx,tx);


                            if (consumo.Tables[0].Rows.Count > 0)
                                {
                                // "0" in the first result row's error column means accepted. Any
                                // other value fails the file, though later rows are still
                                // processed.
                                if (consumo.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                    xls.SetCellValue(row, 41, "Datos Procesados");
                                    }
                                else
                                    {
                                    xls.SetCellValue(row, 41, "No se Procesaron los Datos");
                                    gtx = 1;
                                    }

                                }
                            else
                                {
                                // A call that returns no rows also fails the line; this message
                                // goes to column 17 rather than column 41.
                                xls.SetCellValue(row, 17, "Error al procesar los datos");
                                gtx = 1;
                                bad = 1;
                                }
                            }
                        }
                    }
                    // The row loop has ended. Generation runs once for the file and only when gtx
                    // is still 0.
                    if (gtx == 0)
                        {

                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        consumo = oData.GetData(cnx, tx);
                        // An empty result from generation aborts the import and rolls back.
                        if (consumo.Tables[0].Rows.Count > 0)
                            {

                            // Non-null ImpSal_Consumo values for this file are messages from
                            // generation, read inside the open transaction.
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            DataSet bado = oData.GetData(cnx, tx);
                            if (bado.Tables[0].Rows.Count > 0)
                                {
                                foreach (DataRow row in bado.Tables[0].Rows)
                                    {

                                    // ImpSal_LineaExcel is the row number sent at insert, so each
                                    // message returns to its own row in column 41. A non-integer
                                    // value throws and is handled by the catch.
                                    xls.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), 41, row["ImpSal_Consumo"].ToString().Trim());

                                    }
                                // Any single message rolls back the entire file.
                                tx.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, 17, "No se Genero las Salidas");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                return false;
                                }
                            else
                                {
                                xls.SetCellValue(1, 17, "Se generaron las Salidas");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                // The only commit, made after the log copy is saved.
                                tx.Commit();
                                cnx.Close();
                                }


                            }
                        else
                            {

                            // File-level outcomes in this import are written to row 1, column 17.
                            xls.SetCellValue(1, 17, "No se generaron las salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            tx.Rollback();
                            cnx.Close();
                            return false;
                            }

                        }
                    else
                        {
                        // At least one row failed, so nothing is kept.
                        tx.Rollback();
                        xls.SetCellValue(1, 17, "No se Realizaron la salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        cnx.Close();
                        return false;
                        }



                }
            catch (Exception sqle)
                {
                // The exception text goes to row 1, column 41, and the last SQL statement to
                // column 42, before rolling back.
                xls.SetCellValue(1, 41, sqle.ToString());
                xls.SetCellValue(1, 42, oData.Sentencia.ToString());
                tx.Rollback();
                cnx.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
                }
            }
        else
            {
            // With no uploaded file, the transaction is rolled back and the method still returns
            // true.
            tx.Rollback();
            cnx.Close();
            }

        return true;
        }


    }
