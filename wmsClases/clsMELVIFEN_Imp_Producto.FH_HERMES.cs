/*
 * Imports a product spreadsheet uploaded by a user into the database in two stages, all inside one
 * SQL transaction. The workbook is saved under c:\tmp and rejected if melvifen_importacionProducto
 * already holds rows for the same file name; otherwise its header is checked. Each data row is
 * read from columns 1 to 36 and sent to sp_MELVIFEN_ImportacionProducto in mode 0, together with
 * its Excel line number. Only when every row succeeded is the procedure called again in mode 1,
 * and the per-line messages it leaves in impP_Consumo decide between commit and rollback. Status
 * text for the user goes into column 40 of the workbook, which is saved as a log_ copy next to the
 * upload.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using Microsoft.Win32;
using System.Data.SqlTypes;

using System.Xml.XPath;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Net.Security;

public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns true only on the one path that commits the transaction. Every other outcome returns
    /// false after rolling back and closing the connection: a missing upload, a duplicate file
    /// name, a wrong header, a failed row or an exception. The details reach the user only through
    /// the log_ workbook.
    /// </summary>
    public bool importaProductoFH_HERMES(string Server_MapPath, String IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt,
        System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen,
        string servidorpro)
    {
        // sNoProducto through sCentrocosto9 hold one row's cells. Each is overwritten on every
        // row, with "" when the cell is blank, so no value carries over from the previous row.
        String sNoProducto = "";
        String sDescripLarga = "";
        String sDescripCorta = "";
        String sFindEntrada = "";
        String sFindSalida = "";
        String sGrupoGiro = "";
        String sCostoUnitario = "";
        String sNoUonidadCompra = "";

        String sFactorConversion = "";
        String sNoCuentaEntrada = "";
        String sNoCuentaSalida = "";
        String sIVACompra = "";
        String sIVAVenta = "";
        String sISHCompra = "";
        String sISHVenta = "";
        String sCentroutilidad = "";
        String sCentroutilidad1 = "";
        String sCentroutilidad2 = "";
        String sCentroutilidad3 = "";
        String sCentroutilidad4 = "";
        String sCentroutilidad5 = "";
        String sCentroutilidad6 = "";
        String sCentroutilidad7 = "";
        String sCentroutilidad8 = "";
        String sCentroutilidad9 = "";
        String sCentroutilidad10 = "";
        String sCentroCosto = "";
        String sCentrocosto1 = "";
        String sCentrocosto2 = "";
        String sCentrocosto3 = "";
        String sCentrocosto4 = "";
        String sCentrocosto5 = "";
        String sCentrocosto6 = "";
        String sCentrocosto7 = "";
        String sCentrocosto8 = "";
        String sCentrocosto9 = "";
        String sAlmacen = "";
        String sLote = "";
        // Reset to 0 at the start of each row and set to 1 only together with the break on a
        // missing product key.
        Int32 renglon = 0;
        // Becomes 1 as soon as any row lacks a key or is rejected by the stored procedure. It then
        // stays 1 for the rest of the file and prevents the mode 1 call.
        Int32 error = 0;
        // Set to true only right after Commit, and returned as the method's result.
        bool procesado = false;
        DataSet dsValido = new DataSet();
        // Working folder for both the uploaded file and its log_ copy. A later upload with the
        // same name overwrites the earlier file here.
        String dir = @"c:\tmp\";
        // The connection string is built from the server and entity arguments, so the import goes
        // to the database the caller selects.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        // The connection and transaction are opened before the upload is checked, which is why
        // even the no-file branch has to roll back and close.
        System.Data.IDbConnection myconn = new System.Data.SqlClient.SqlConnection(str_cnx); myconn.Open();
        // Every query below passes this transaction to oData.GetData. The duplicate check, all
        // mode 0 calls, the mode 1 call and the read-back therefore see each other's uncommitted
        // rows and are undone together on rollback.
        System.Data.IDbTransaction myConnTrans = myconn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // GetFileName keeps only the name part of what the client sent. The file then lands
            // directly in c:\tmp, and the same name is the key stored with the imported rows.
            String Archivo = System.IO.Path.GetFileName(fuLEnt.FileName);
            dir = dir + Archivo;
            fuLEnt.SaveAs(@dir);
            // The same FlexCel workbook object reads the upload and collects the status messages.
            // Changes are only ever saved to the log_ copy, never to the uploaded file.
            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            //validacion para no subir mas de una vz el mismo archivo
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + EscapaSql(Archivo.ToString().Trim()) + "'";
            // Duplicate detection compares only the trimmed file name against earlier imports.
            DataSet ds = oData.GetData(myconn, myConnTrans);
            // A count above zero means this name was imported before. The message goes into row 1,
            // column 40 of the log copy and nothing else runs. This check sits outside the try
            // block, so an exception here is not written into a log.
            if (int.Parse(ds.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                xls.Open(@"c:\tmp\" + Archivo);
                xls.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + Archivo);
                myConnTrans.Rollback();
                myconn.Close();
                return false;
            }
            // From here on, any exception from the workbook, a cell conversion or the database
            // lands in the catch block. That block records it in the log and rolls back.
            try
            {
                xls.Open(@"c:\tmp\" + Archivo);
                // Row 1 is the header row, and only its first cell is checked, against the exact
                // text "Clave Producto". If A1 is blank, GetCellValue gives null and the ToString
                // call throws. That case ends in the catch block, not with this message.
                if (xls.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    xls.Open(@"c:\tmp\" + Archivo);
                    xls.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    xls.Save(@"c:\tmp\log_" + Archivo);
                    myConnTrans.Rollback();
                    myconn.Close();
                    return false;
                }
                // Data starts at row 2 and runs to RowCount inclusive. A sheet with only the
                // header skips the loop, leaves error at 0 and goes straight to the mode 1 call.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    renglon = 0;
                    //verifica Producto
                    if (xls.GetCellValue(i, 1) != null)
                    {
                        // ToString turns whatever type the cell holds, text or number, into the
                        // string sent to the procedure. Nothing in this method parses or
                        // range-checks the values.
                        sNoProducto = xls.GetCellValue(i, 1).ToString();
                    }
                    else
                    {
                        // A missing product key stops the whole loop, not just this row. Later
                        // rows are never sent, and rows already sent in mode 0 stay in the open
                        // transaction until the rollback below. Only this line receives a message.
                        xls.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                        error = 1; renglon = 1;
                        break;
                    }
                    //verifica descripLarga
                    if (xls.GetCellValue(i, 2) != null)
                    {
                        // Columns 2 to 36 are optional, and a blank cell is sent as an empty
                        // string. In each of these blocks the column number, not the variable
                        // name, is what ties a value to the sheet.
                        sDescripLarga = xls.GetCellValue(i, 2).ToString();

                    }
                    else
                    {
                        sDescripLarga = "";
                    }
                    //verifica descripCorta
                    if (xls.GetCellValue(i, 3) != null)
                    {
                        sDescripCorta = xls.GetCellValue(i, 3).ToString();

                    }
                    else
                    {
                        sDescripCorta = "";
                    }
                    //verifica Find Entrada
                    if (xls.GetCellValue(i, 4) != null)
                    {
                        sFindEntrada = xls.GetCellValue(i, 4).ToString();

                    }
                    else
                    {
                        sFindEntrada = "";
                    }
                    //verifica Find Salida
                    if (xls.GetCellValue(i, 5) != null)
                    {
                        sFindSalida = xls.GetCellValue(i, 5).ToString();
                    }
                    else
                    {
                        sFindSalida = "";
                    }
                    if (xls.GetCellValue(i, 6) != null)
                    {
                        sGrupoGiro = xls.GetCellValue(i, 6).ToString();
                    }
                    else
                    {
                        sGrupoGiro = "";
                    }
                    // Costo Unitario
                    if (xls.GetCellValue(i, 7) != null)
                    {
                        sCostoUnitario = xls.GetCellValue(i, 7).ToString();
                    }
                    else
                    {
                        sCostoUnitario = "";
                    }
                    if (xls.GetCellValue(i, 8) != null)
                    {
                        sNoUonidadCompra = xls.GetCellValue(i, 8).ToString();
                    }
                    else
                    {
                        sNoUonidadCompra = "";
                    }
                    if (xls.GetCellValue(i, 9) != null)
                    {
                        sFactorConversion = xls.GetCellValue(i, 9).ToString();
                    }
                    else
                    {
                        sFactorConversion = "";
                    }
                    if (xls.GetCellValue(i, 10) != null)
                    {
                        sNoCuentaEntrada = xls.GetCellValue(i, 10).ToString();
                    }
                    else
                    {
                        sNoCuentaEntrada = "";
                    }
                    if (xls.GetCellValue(i, 11) != null)
                    {
                        sNoCuentaSalida = xls.GetCellValue(i, 11).ToString();
                    }
                    else
                    {
                        sNoCuentaSalida = "";
                    }
                    if (xls.GetCellValue(i, 12) != null)
                    {
                        sIVACompra = xls.GetCellValue(i, 12).ToString();
                    }
                    else
                    {
                        sIVACompra = "";
                    }
                    if (xls.GetCellValue(i, 13) != null)
                    {
                        sIVAVenta = xls.GetCellValue(i, 13).ToString();
                    }
                    else
                    {
                        sIVAVenta = "";
                    }
                    if (xls.GetCellValue(i, 14) != null)
                    {
                        sISHCompra = xls.GetCellValue(i, 14).ToString();
                    }
                    else
                    {
                        sISHCompra = "";
                    }
                    if (xls.GetCellValue(i, 15) != null)
                    {
                        sISHVenta = xls.GetCellValue(i, 15).ToString();
                    }
                    else
                    {
                        sISHVenta = "";
                    }
                    // Columns 16 to 26 fill sCentroutilidad through sCentroutilidad10, and columns
                    // 27 to 36 fill sCentroCosto through sCentrocosto9.
                    if (xls.GetCellValue(i, 16) != null)
                    {
                        sCentroutilidad = xls.GetCellValue(i, 16).ToString();
                    }
                    else
                    {
                        sCentroutilidad = "";
                    }
                    if (xls.GetCellValue(i, 17) != null)
                    {
                        sCentroutilidad1 = xls.GetCellValue(i, 17).ToString();
                    }
                    else
                    {
                        sCentroutilidad1 = "";
                    }
                    if (xls.GetCellValue(i, 18) != null)
                    {
                        sCentroutilidad2 = xls.GetCellValue(i, 18).ToString();
                    }
                    else
                    {
                        sCentroutilidad2 = "";
                    }
                    if (xls.GetCellValue(i, 19) != null)
                    {
                        sCentroutilidad3 = xls.GetCellValue(i, 19).ToString();
                    }
                    else
                    {
                        sCentroutilidad3 = "";
                    }
                    if (xls.GetCellValue(i, 20) != null)
                    {
                        sCentroutilidad4 = xls.GetCellValue(i, 20).ToString();
                    }
                    else
                    {
                        sCentroutilidad4 = "";
                    }
                    if (xls.GetCellValue(i, 21) != null)
                    {
                        sCentroutilidad5 = xls.GetCellValue(i, 21).ToString();
                    }
                    else
                    {
                        sCentroutilidad5 = "";
                    }
                    if (xls.GetCellValue(i, 22) != null)
                    {
                        sCentroutilidad6 = xls.GetCellValue(i, 22).ToString();
                    }
                    else
                    {
                        sCentroutilidad6 = "";
                    }
                    if (xls.GetCellValue(i, 23) != null)
                    {
                        sCentroutilidad7 = xls.GetCellValue(i, 23).ToString();
                    }
                    else
                    {
                        sCentroutilidad7 = "";
                    }
                    if (xls.GetCellValue(i, 24) != null)
                    {
                        sCentroutilidad8 = xls.GetCellValue(i, 24).ToString();
                    }
                    else
                    {
                        sCentroutilidad8 = "";
                    }
                    if (xls.GetCellValue(i, 25) != null)
                    {
                        sCentroutilidad9 = xls.GetCellValue(i, 25).ToString();
                    }
                    else
                    {
                        sCentroutilidad9 = "";
                    }
                    if (xls.GetCellValue(i, 26) != null)
                    {
                        sCentroutilidad10 = xls.GetCellValue(i, 26).ToString();
                    }
                    else
                    {
                        sCentroutilidad10 = "";
                    }
                    if (xls.GetCellValue(i, 27) != null)
                    {
                        sCentroCosto = xls.GetCellValue(i, 27).ToString();
                    }
                    else
                    {
                        sCentroCosto = "";
                    }
                    if (xls.GetCellValue(i, 28) != null)
                    {
                        sCentrocosto1 = xls.GetCellValue(i, 28).ToString();
                    }
                    else
                    {
                        sCentrocosto1 = "";
                    }
                    if (xls.GetCellValue(i, 29) != null)
                    {
                        sCentrocosto2 = xls.GetCellValue(i, 29).ToString();
                    }
                    else
                    {
                        sCentrocosto2 = "";
                    }
                    if (xls.GetCellValue(i, 30) != null)
                    {
                        sCentrocosto3 = xls.GetCellValue(i, 30).ToString();
                    }
                    else
                    {
                        sCentrocosto3 = "";
                    }
                    if (xls.GetCellValue(i, 31) != null)
                    {
                        sCentrocosto4 = xls.GetCellValue(i, 31).ToString();
                    }
                    else
                    {
                        sCentrocosto4 = "";
                    }
                    if (xls.GetCellValue(i, 32) != null)
                    {
                        sCentrocosto5 = xls.GetCellValue(i, 32).ToString();
                    }
                    else
                    {
                        sCentrocosto5 = "";
                    }
                    if (xls.GetCellValue(i, 33) != null)
                    {
                        sCentrocosto6 = xls.GetCellValue(i, 33).ToString();
                    }
                    else
                    {
                        sCentrocosto6 = "";
                    }
                    if (xls.GetCellValue(i, 34) != null)
                    {
                        sCentrocosto7 = xls.GetCellValue(i, 34).ToString();
                    }
                    else
                    {
                        sCentrocosto7 = "";
                    }
                    if (xls.GetCellValue(i, 35) != null)
                    {
                        sCentrocosto8 = xls.GetCellValue(i, 35).ToString();
                    }
                    else
                    {
                        sCentrocosto8 = "";
                    }
                    if (xls.GetCellValue(i, 36) != null)
                    {
                        sCentrocosto9 = xls.GetCellValue(i, 36).ToString();
                    }
                    else
                    {
                        sCentrocosto9 = "";
                    }
                    // Every row that reaches this point is sent; blank optional cells do not cause
                    // a row to be skipped.
                    if (renglon == 0)
                    {
                        // Mode 0 stores one sheet row. The arguments are positional, and their
                        // order here is not the column order. For example, the column 25 value is
                        // sent right after the column 16 value. Any added or moved value must
                        // therefore be placed to match the procedure's parameter list, not the
                        // sheet. The last argument is the Excel row number i, which is later read
                        // back as impP_lineaExcel.
                        oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 0,'" + EscapaSql(Archivo.ToString().Trim())
                            + "','" + EscapaSql(IDPersona) + "','" + EscapaSql(sGrupoGiro.Trim())
                            + "','" + EscapaSql(sNoUonidadCompra.Trim())
                            + "','" + EscapaSql(sFindSalida.Trim())
                            + "','" + EscapaSql(sCostoUnitario.Trim())
                            + "','" + EscapaSql(sFactorConversion.Trim())
                            + "','" + EscapaSql(sIVAVenta.Trim())
                            + "','" + EscapaSql(sIVACompra.Trim())
                            + "','" + EscapaSql(sNoCuentaEntrada.Trim())
                            + "','" + EscapaSql(sNoCuentaSalida.Trim())
                            + "','" + EscapaSql(sFindEntrada.Trim())
                            + "','" + EscapaSql(sNoProducto.Trim())
                            + "','" + EscapaSql(sDescripLarga.Trim())
                            + "','" + EscapaSql(sDescripCorta.Trim())
                            + "','" + EscapaSql(sISHCompra.Trim())
                            + "','" + EscapaSql(sISHVenta.Trim())
                            + "','" + EscapaSql(sCentroutilidad.Trim())
                            + "','" + EscapaSql(sCentroutilidad9.Trim())
                            + "','" + EscapaSql(sCentroutilidad1.Trim())
                            + "','" + EscapaSql(sCentroutilidad2.Trim())
                            + "','" + EscapaSql(sCentroutilidad3.Trim())
                            + "','" + EscapaSql(sCentroutilidad4.Trim())
                            + "','" + EscapaSql(sCentroutilidad5.Trim())
                            + "','" + EscapaSql(sCentroutilidad6.Trim())
                            + "','" + EscapaSql(sCentroutilidad7.Trim())
                            + "','" + EscapaSql(sCentroutilidad8.Trim())
                            + "','" + EscapaSql(sCentrocosto1.Trim())
                            + "','" + EscapaSql(sCentroCosto.Trim())
                            + "','" + EscapaSql(sCentroutilidad10.Trim())
                            + "','" + EscapaSql(sCentrocosto2.Trim())
                            + "','" + EscapaSql(sAlmacen.Trim())
                            + "','" + EscapaSql(sLote.Trim())
                            + "','" + EscapaSql(sCentrocosto5.Trim())
                            + "','" + EscapaSql(sCentrocosto6.Trim())
                            + "','" + EscapaSql(sCentrocosto3.Trim())
                            + "','" + EscapaSql(sCentrocosto4.Trim())
                            + "','" + EscapaSql(sCentrocosto7.Trim())
                            + "','" + EscapaSql(sCentrocosto8.Trim())
                            + "','" + EscapaSql(sCentrocosto9.Trim())
                            + "','" + i + "'";

                        // A result set with an "error" column is read back from the procedure, and
                        // its first row decides the outcome for this line.
                        dsValido = oData.GetData(myconn, myConnTrans);

                        if (dsValido.Tables[0].Rows.Count > 0)
                        {
                            // The value is compared as text, so only the exact string "0" counts
                            // as success. Any other value, including an empty one, marks the row
                            // as not processed and sets error.
                            if (dsValido.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                xls.SetCellValue(i, 40, "Datos Procesados");
                            }
                            else
                            {
                                xls.SetCellValue(i, 40, "No se Procesaron los Datos");
                                error = 1;
                            }
                        }
                        else
                        {
                            // An empty result set also counts as a failure for this row. The loop
                            // still goes on to the next row, so every line gets its own message
                            // before the rollback.
                            xls.SetCellValue(i, 40, "No se guardaron los Datos");
                            error = 1;
                        }
                    }
                }
                // The second stage runs only when no row failed. Otherwise the log is saved with
                // the per-row messages and everything is rolled back.
                if (error == 0)
                {
                    // Mode 1 receives only the file name and the person. Any rows it works on are
                    // those stored in mode 0 for this file, which are visible because they share
                    // the transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 1,'" + EscapaSql(Archivo.ToString().Trim()) + "','" + EscapaSql(IDPersona) + "'";
                    dsValido = oData.GetData(myconn, myConnTrans);
                    if (dsValido.Tables[0].Rows.Count > 0)
                    {
                        // Even when this first-row error is "0", success still depends on the
                        // read-back below.
                        if (dsValido.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaSql(Archivo.ToString()) + "' and impP_Consumo is not null";
                            DataSet ds1 = oData.GetData(myconn, myConnTrans);
                            if (ds1.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in ds1.Tables[0].Rows)
                                {
                                    // impP_lineaExcel holds the row number i sent in mode 0, so
                                    // each message returns to the sheet row it came from. A
                                    // non-numeric value there makes int.Parse throw, which leads
                                    // into the catch block.
                                    xls.SetCellValue(int.Parse(dr["impP_lineaExcel"].ToString().Trim()), 40, dr["impP_Consumo"].ToString().Trim());
                                }
                                // The rollback undoes the mode 0 and mode 1 work. The written
                                // messages explain why nothing was created, and row 1 carries the
                                // overall result.
                                myConnTrans.Rollback();
                                myconn.Close();
                                xls.SetCellValue(1, 40, "No se generaron los productos");
                                xls.Save(@"c:\tmp\log_" + Archivo);
                            }
                            else
                            {
                                // No message lines means every product was accepted, and this is
                                // the only place where the transaction is committed.
                                xls.SetCellValue(1, 40, "Se generaron los productos");
                                myConnTrans.Commit();
                                procesado = true;
                                myconn.Close();
                                xls.Save(@"c:\tmp\log_" + Archivo);
                            }
                        }
                        else
                        {
                            // When mode 1 reports an error, the same read-back runs so the user
                            // still sees per-line reasons. If there are no such lines, only the
                            // row 1 message explains the failure.
                            oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaSql(Archivo.ToString()) + "' and impP_Consumo is not null";
                            DataSet ds1 = oData.GetData(myconn, myConnTrans);
                            if (ds1.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in ds1.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dr["impP_lineaExcel"].ToString().Trim()), 40, dr["impP_Consumo"].ToString().Trim());
                                }
                                myConnTrans.Rollback();
                                myconn.Close();
                                xls.SetCellValue(1, 40, "No se generaron los productos");
                                xls.Save(@"c:\tmp\log_" + Archivo);
                            }
                            else
                            {
                                myConnTrans.Rollback();
                                xls.SetCellValue(1, 40, "No se generaron los productos");
                                xls.Save(@"c:\tmp\log_" + Archivo);
                                myconn.Close();
                            }
                        }
                    }
                    else
                    {
                        // If mode 1 returns no result set, the failure is reported in row 1 by the
                        // procedure name, and the import is undone.
                        myConnTrans.Rollback();
                        xls.SetCellValue(1, 40, "Error al correr el sp_MELVIFEN_ImportacionProducto");
                        xls.Save(@"c:\tmp\log_" + Archivo);
                        myconn.Close();
                    }
                }
                else
                {
                    // The column 40 marks written during the loop are the only feedback in this
                    // case.
                    xls.Save(@"c:\tmp\log_" + Archivo);
                    myConnTrans.Rollback();
                    myconn.Close();
                }
            }
            catch (Exception y)
            {
                // The full exception text goes to row 1, column 40. Column 41 gets the last
                // statement assigned to oData.Sentencia, which shows which query or row call was
                // running when the failure happened.
                xls.SetCellValue(1, 40, y.ToString());
                xls.SetCellValue(1, 41, oData.Sentencia.ToString());
                xls.Save(@"c:\tmp\log_" + Archivo);
                // The rollback and close come after the first save, and the log is saved once more
                // afterwards. False is returned directly, without going through procesado.
                myConnTrans.Rollback();
                myconn.Close();
                xls.Save(@"c:\tmp\log_" + Archivo);
                return false;
            }
        }
        else
        {
            // No file was uploaded, so nothing was written; the transaction is still undone, and
            // the method returns false.
            myConnTrans.Rollback();
            myconn.Close();
        }
        // procesado is true only after a commit.
        return procesado;
    }

}
