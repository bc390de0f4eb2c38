/*
 * Imports products from an uploaded Excel workbook for one sheet layout, keeping its connection,
 * transaction and row values in locals and using only the shared oData object for SQL. The upload
 * is saved to c:\tmp and rejected when its name is already in melvifen_importacionProducto or when
 * A1 is not "Clave Producto". Each data row's 36 columns are then sent to
 * sp_MELVIFEN_ImportacionProducto in mode 0 together with the row number. If every row succeeds, a
 * single mode 1 call follows, and the transaction is committed only when it reports error 0 and
 * the import table holds no impP_Consumo messages for the file. Row and file outcomes go into
 * column 40 and are saved as a log_ copy, and EscapaSql doubles single quotes in every value put
 * into the SQL text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data.OleDb;


public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{
    #region "Importar FENRADEX"
    
    //Importacion exclusiva para un cliente
    public bool importaProductoFH_Solterio(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, 
        string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Each column value lives in its own local string, reset to "" whenever its cell is empty.
        // XHBLFR_DESIGN_NAME and XHBLFR_MATERIAL_NAME are never read from the sheet, so both
        // always reach the procedure as empty strings.
        string acrwebdisplay = ""; string acrfogessoie = ""; string acrdisplaypriority = ""; string descr = "";
        string watch = ""; string weight = ""; string partnerCodAlt = ""; string hsCode = ""; string exdCode = "";
        string productofamilia = ""; string productosubfamilia = ""; string unitcost = ""; string prodprice = "";
        string vtaxidentifie = ""; string salewarescode = ""; string visakitcontrol = ""; string salestaff = "";
        string remarkscode = ""; string quoteacceptanc = ""; string createpurchreq = ""; string internreceipt = "";
        string purchnumerati = ""; string invoicenumera = ""; string repurchtaxcodeg = ""; string resalestaxcodegr = "";
        string description = ""; string intercompany = ""; string invPurchNumerati2 = ""; string invSalesNumerati2 = "";
        string repurchTaxCodeGroup2 = ""; string reSalesTaxCodeGroup2 = ""; string partidaarancelaria = ""; string budgetCode = "";
        string ivaptip = ""; string iepstip = ""; string XHBLFR_DESIGN_NAME = "";
        string XHBLFR_MATERIAL_NAME = ""; string claveProducto = "";
        // lin is the sheet row. existreg flags a row stopped by a missing key, and error records
        // any row or procedure failure. importado becomes true only on the commit path and is the
        // method's success result.
        int lin;
        int existreg = 0;
        int error = 0;
        bool importado = false;
        DataSet ds = new DataSet();
        string ruta = "c:\\tmp\\";
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
               
        // The connection and transaction are locals passed explicitly to every oData.GetData call.
        // Every exit path closes cnxAx, and only one path commits ltx.
        System.Data.IDbConnection cnxAx = new System.Data.SqlClient.SqlConnection(str_cnx);
        cnxAx.Open();
        System.Data.IDbTransaction ltx = cnxAx.BeginTransaction();
        // Without an uploaded file nothing is read, and the method falls through to the final
        // Close and returns false. Closing the connection ends the uncommitted transaction.
        if (fuLEnt.HasFile)
        {
            string filename = fuLEnt.FileName;
            // The saved path is c:\tmp\ plus the upload's own name, the same path the opens below
            // use. The log copy sits beside it with a log_ prefix, so prod.xlsx gives
            // c:\tmp\log_prod.xlsx.
            ruta += filename;
            
            fuLEnt.SaveAs(ruta);
            // The XlsFile object is created before the duplicate check because the rejection path
            // also writes into the workbook.
            XlsFile Xls = new XlsFile(true);
            // The file name is escaped the same way as every value below, so a'b.xlsx is compared
            // as the literal 'a''b.xlsx'.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + EscapaSql(filename.ToString().Trim()) + "'";
            System.Data.DataSet dsimpobj = oData.GetData(cnxAx, ltx);
            // A name already recorded in the import table stops the import before the workbook is
            // parsed, and the transaction is rolled back untouched.
            if (Int32.Parse(dsimpobj.Tables[0].Rows[0]["Count"].ToString().Trim()) > 0)
            {
                Xls.Open("c:\\tmp\\" + filename);
                Xls.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                Xls.Save("c:\\tmp\\log_" + filename);

                ltx.Rollback();
                cnxAx.Close();
                return false;
            }
            try
            {
                // The workbook is opened inside the try, so a missing or unreadable file is
                // reported through the catch.
                Xls.Open("c:\\tmp\\" + filename);
                // An empty A1 makes GetCellValue return null, and ToString then throws into the
                // catch below, which records the exception instead of this message.
                if (Xls.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    Xls.Open("c:\\tmp\\" + filename);
                    Xls.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    Xls.Save("c:\\tmp\\log_" + filename);

                    ltx.Rollback();
                    cnxAx.Close();
                    return false;
                }
                // Row 1 is the header, and rows 2 to RowCount are processed. A row whose procedure
                // call fails does not stop the loop, so each later row still gets its own status
                // in column 40.
                for (lin = 2; lin <= Xls.RowCount; lin++)
                    {
                        existreg = 0;
                        // An empty key ends the loop. Rows above it have already been sent in mode
                        // 0, and error becomes 1, so the mode 1 step and the commit are skipped
                        // and the log is saved with this message.
                        if (Xls.GetCellValue(lin, 1)!=null)
                        {
                            claveProducto = Xls.GetCellValue(lin, 1).ToString();
                        }
                        else
                        {
                            Xls.SetCellValue(lin, 40, "Es necesario la Clave del producto (columna 1)");
                            error = 1; existreg = 1;
                            break;
                        }
                        // Columns 2 to 36 fill the locals in sheet order. Empty cells become "",
                        // so the Trim calls in the command text never see null.
                        if (Xls.GetCellValue(lin, 2) != null)
                        {
                            productofamilia = Xls.GetCellValue(lin, 2).ToString();
                        }
                        else
                        {
                            productofamilia = "";
                        }
                        if (Xls.GetCellValue(lin, 3) != null)
                        {
                            productosubfamilia = Xls.GetCellValue(lin, 3).ToString();
                        }
                        else
                        {
                            productosubfamilia = "";
                        }

                        if (Xls.GetCellValue(lin, 4) != null)
                        {
                            exdCode = Xls.GetCellValue(lin, 4).ToString();
                        }
                        else
                        {
                            exdCode = "";
                        }
                        if (Xls.GetCellValue(lin, 5) != null)
                        {
                            acrwebdisplay = Xls.GetCellValue(lin, 5).ToString();
                        }
                        else
                        {
                            acrwebdisplay = "";
                        }
                        if (Xls.GetCellValue(lin, 6) != null)
                        {
                            acrfogessoie = Xls.GetCellValue(lin, 6).ToString();
                        }
                        else
                        {
                            acrfogessoie = "";
                        }
                        if (Xls.GetCellValue(lin, 7) != null)
                        {
                            acrdisplaypriority = Xls.GetCellValue(lin, 7).ToString();
                        }
                        else
                        {
                            acrdisplaypriority = "";
                        }
                        if (Xls.GetCellValue(lin, 8) != null)
                        {
                            descr = Xls.GetCellValue(lin, 8).ToString();
                        }
                        else
                        {
                            descr = "";
                        }
                        if (Xls.GetCellValue(lin, 9) != null)
                        {
                            watch = Xls.GetCellValue(lin, 9).ToString();
                        }
                        else
                        {
                            watch = "";
                        }
                        if (Xls.GetCellValue(lin, 10) != null)
                        {
                            weight = Xls.GetCellValue(lin, 10).ToString();
                        }
                        else
                        {
                            weight = "";
                        }
                        if (Xls.GetCellValue(lin, 11) != null)
                        {
                            partnerCodAlt = Xls.GetCellValue(lin, 11).ToString();
                        }
                        else
                        {
                            partnerCodAlt = "";
                        }
                        if (Xls.GetCellValue(lin, 12) != null)
                        {
                            hsCode = Xls.GetCellValue(lin, 12).ToString();
                        }
                        else
                        {
                            hsCode = "";
                        }
                        // Cost and price stay as text. Any number formatting comes from ToString
                        // on the cell value and is passed on only trimmed and escaped.
                        if (Xls.GetCellValue(lin, 13) != null)
                        {
                            unitcost = Xls.GetCellValue(lin, 13).ToString();
                        }
                        else
                        {
                            unitcost = "";
                        }
                        if (Xls.GetCellValue(lin, 14) != null)
                        {
                            prodprice = Xls.GetCellValue(lin, 14).ToString();
                        }
                        else
                        {
                            prodprice = "";
                        }
                        if (Xls.GetCellValue(lin, 15) != null)
                        {
                            vtaxidentifie = Xls.GetCellValue(lin, 15).ToString();
                        }
                        else
                        {
                            vtaxidentifie = "";
                        }
                        if (Xls.GetCellValue(lin, 16) != null)
                        {
                            salewarescode = Xls.GetCellValue(lin, 16).ToString();
                        }
                        else
                        {
                            salewarescode = "";
                        }
                        if (Xls.GetCellValue(lin, 17) != null)
                        {
                            visakitcontrol = Xls.GetCellValue(lin, 17).ToString();
                        }
                        else
                        {
                            visakitcontrol = "";
                        }
                        if (Xls.GetCellValue(lin, 18) != null)
                        {
                            salestaff = Xls.GetCellValue(lin, 18).ToString();
                        }
                        else
                        {
                            salestaff = "";
                        }
                        if (Xls.GetCellValue(lin, 19) != null)
                        {
                            remarkscode = Xls.GetCellValue(lin, 19).ToString();
                        }
                        else
                        {
                            remarkscode = "";
                        }
                        if (Xls.GetCellValue(lin, 20) != null)
                        {
                            quoteacceptanc = Xls.GetCellValue(lin, 20).ToString();
                        }
                        else
                        {
                            quoteacceptanc = "";
                        }
                        if (Xls.GetCellValue(lin, 21) != null)
                        {
                            createpurchreq = Xls.GetCellValue(lin, 21).ToString();
                        }
                        else
                        {
                            createpurchreq = "";
                        }
                        if (Xls.GetCellValue(lin, 22) != null)
                        {
                            internreceipt = Xls.GetCellValue(lin, 22).ToString();
                        }
                        else
                        {
                            internreceipt = "";
                        }
                        if (Xls.GetCellValue(lin, 23) != null)
                        {
                            purchnumerati = Xls.GetCellValue(lin, 23).ToString();
                        }
                        else
                        {
                            purchnumerati = "";
                        }
                        if (Xls.GetCellValue(lin, 24) != null)
                        {
                            invoicenumera = Xls.GetCellValue(lin, 24).ToString();
                        }
                        else
                        {
                            invoicenumera = "";
                        }
                        if (Xls.GetCellValue(lin, 25) != null)
                        {
                            repurchtaxcodeg = Xls.GetCellValue(lin, 25).ToString();
                        }
                        else
                        {
                            repurchtaxcodeg = "";
                        }
                        if (Xls.GetCellValue(lin, 26) != null)
                        {
                            resalestaxcodegr = Xls.GetCellValue(lin, 26).ToString();
                        }
                        else
                        {
                            resalestaxcodegr = "";
                        }
                        if (Xls.GetCellValue(lin, 27) != null)
                        {
                            description = Xls.GetCellValue(lin, 27).ToString();
                        }
                        else
                        {
                            description = "";
                        }
                        if (Xls.GetCellValue(lin, 28) != null)
                        {
                            intercompany = Xls.GetCellValue(lin, 28).ToString();
                        }
                        else
                        {
                            intercompany = "";
                        }
                        if (Xls.GetCellValue(lin, 29) != null)
                        {
                            invPurchNumerati2 = Xls.GetCellValue(lin, 29).ToString();
                        }
                        else
                        {
                            invPurchNumerati2 = "";
                        }
                        if (Xls.GetCellValue(lin, 30) != null)
                        {
                            invSalesNumerati2 = Xls.GetCellValue(lin, 30).ToString();
                        }
                        else
                        {
                            invSalesNumerati2 = "";
                        }
                        if (Xls.GetCellValue(lin, 31) != null)
                        {
                            repurchTaxCodeGroup2 = Xls.GetCellValue(lin, 31).ToString();
                        }
                        else
                        {
                            repurchTaxCodeGroup2 = "";
                        }
                        if (Xls.GetCellValue(lin, 32) != null)
                        {
                            reSalesTaxCodeGroup2 = Xls.GetCellValue(lin, 32).ToString();
                        }
                        else
                        {
                            reSalesTaxCodeGroup2 = "";
                        }
                        if (Xls.GetCellValue(lin, 33) != null)
                        {
                            partidaarancelaria = Xls.GetCellValue(lin, 33).ToString();
                        }
                        else
                        {
                            partidaarancelaria = "";
                        }
                        if (Xls.GetCellValue(lin, 34) != null)
                        {
                            budgetCode = Xls.GetCellValue(lin, 34).ToString();
                        }
                        else
                        {
                            budgetCode = "";
                        }
                        if (Xls.GetCellValue(lin, 35) != null)
                        {
                            ivaptip = Xls.GetCellValue(lin, 35).ToString();
                        }
                        else
                        {
                            ivaptip = "";
                        }
                        if (Xls.GetCellValue(lin, 36) != null)
                        {
                            iepstip = Xls.GetCellValue(lin, 36).ToString();
                        }
                        else
                        {
                            iepstip = "";
                        }
                        
                        // The argument order differs from the column order: mode 0, file name and
                        // user come first, then the row values as the procedure's positional
                        // parameters expect them, with lin last as a quoted string, so row 5 ends
                        // the call with '5'. Changing the sheet layout only changes which cell
                        // feeds each local; this list stays tied to the procedure.
                        if (existreg == 0)
                        {
                            oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 0,'" + EscapaSql(filename.ToString().Trim()) + "'," + 
                                "'" + EscapaSql(IDPersona) + "'," +
                                "'" + EscapaSql(acrfogessoie.Trim()) + "'," +
                                "'" + EscapaSql(descr.Trim()) + "',"+
                                "'" + EscapaSql(acrwebdisplay.Trim()) + "'," +
                                "'" + EscapaSql(acrdisplaypriority.Trim()) + "'," +
                                "'" + EscapaSql(watch.Trim()) + "'," +
                                "'" + EscapaSql(unitcost.Trim()) + "'," +
                                "'" + EscapaSql(hsCode.Trim()) + "'," +
                                "'" + EscapaSql(weight.Trim()) + "'," +
                                "'" + EscapaSql(partnerCodAlt.Trim()) + "'," +
                                "'" + EscapaSql(exdCode.Trim()) + "'," +
                                "'" + EscapaSql(claveProducto.Trim()) + "'," +
                                "'" + EscapaSql(productofamilia.Trim()) + "'," +
                                "'" + EscapaSql(productosubfamilia.Trim()) + "'," +
                                "'" + EscapaSql(prodprice.Trim()) + "'," +
                                "'" + EscapaSql(vtaxidentifie.Trim()) + "'," +
                                "'" + EscapaSql(salewarescode.Trim()) + "'," +
                                "'" + EscapaSql(repurchtaxcodeg.Trim()) + "'," +
                                "'" + EscapaSql(visakitcontrol.Trim()) + "'," +
                                "'" + EscapaSql(salestaff.Trim()) + "'," +
                                "'" + EscapaSql(remarkscode.Trim()) + "'," +
                                "'" + EscapaSql(quoteacceptanc.Trim()) + "'," +
                                "'" + EscapaSql(createpurchreq.Trim()) + "'," +
                                "'" + EscapaSql(internreceipt.Trim()) + "'," +
                                "'" + EscapaSql(purchnumerati.Trim()) + "'," +
                                "'" + EscapaSql(invoicenumera.Trim()) + "'," +
                                "'" + EscapaSql(intercompany.Trim()) + "'," +
                                "'" + EscapaSql(description.Trim()) + "'," +
                                "'" + EscapaSql(resalestaxcodegr.Trim()) + "'," +
                                "'" + EscapaSql(invPurchNumerati2.Trim()) + "'," +
                                "'" + EscapaSql(XHBLFR_DESIGN_NAME.Trim()) + "'," +
                                "'" + EscapaSql(XHBLFR_MATERIAL_NAME.Trim()) + "'," +
                                "'" + EscapaSql(reSalesTaxCodeGroup2.Trim()) + "'," +
                                "'" + EscapaSql(partidaarancelaria.Trim()) + "'," +
                                "'" + EscapaSql(invSalesNumerati2.Trim()) + "'," +
                                "'" + EscapaSql(repurchTaxCodeGroup2.Trim()) + "'," +
                                "'" + EscapaSql(budgetCode.Trim()) + "'," +
                                "'" + EscapaSql(ivaptip.Trim()) + "'," +
                                "'" + EscapaSql(iepstip.Trim()) + "'," +
                                "'" + lin + "'";
                            // A call that returns no result set at all throws on Tables[0] and
                            // lands in the catch.
                            ds = oData.GetData(cnxAx, ltx);
                            // The reply is judged by the error column of the first returned row.
                            // "0" marks the row Datos Procesados and any other value marks it as
                            // failed. An empty result marks it as not saved, and both failures set
                            // error to 1.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    Xls.SetCellValue(lin, 40, "Datos Procesados");
                                }
                                else
                                {
                                    Xls.SetCellValue(lin, 40, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                Xls.SetCellValue(lin, 40, "No se guardaron los Datos");
                                error = 1;
                               
                            }
                        }
                    }
                // Mode 1 runs once for the whole file, only when no row failed or lacked its key,
                // and it receives just the file name and the user.
                if (error == 0)
                {
                    // oData.Sentencia is overwritten here, so a failure from now on reports this
                    // mode 1 statement in column 41.
                    oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 1,'" + EscapaSql(filename.ToString().Trim()) + "','" + EscapaSql(IDPersona) + "'";
                    ds = oData.GetData(cnxAx, ltx);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Even when mode 1 reports success, any impP_Consumo text stored for this
                        // file blocks the commit. Each message is written to the row named by
                        // impP_lineaExcel, and the transaction is rolled back.
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // impP_lineaExcel must parse as an int; a value of "7" puts its
                            // impP_Consumo text in row 7, column 40. The query runs on ltx before
                            // Rollback and Close because neither the transaction nor the
                            // connection can be used after them.
                            this.oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaSql(filename.ToString()) + "' and impP_Consumo is not null";
                            System.Data.DataSet dataSet1 = this.oData.GetData(cnxAx, ltx);
                            if (dataSet1.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in dataSet1.Tables[0].Rows)
                                    Xls.SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                                // The database is released before the log is saved. The workbook
                                // is held in memory, so saving afterwards still works.
                                ltx.Rollback();
                                cnxAx.Close();
                                Xls.SetCellValue(1, 40, "No se generaron los productos");
                                Xls.Save("c:\\tmp\\log_" + filename);
                                
                            }
                            else
                            {
                                // The only branch that commits and the only place importado
                                // becomes true. The success message is written before the save.
                                Xls.SetCellValue(1, 40, "Se generaron los productos");
                                ltx.Commit();
                                importado = true;
                                cnxAx.Close();
                                Xls.Save("c:\\tmp\\log_" + filename);
                                
                            }

                        }
                        else
                        {
                            // When mode 1 returns a non-zero error, the same Consumo query
                            // supplies per-row messages if there are any. Either way the
                            // transaction is rolled back and row 1 reports that no products were
                            // generated.
                            this.oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaSql(filename.ToString()) + "' and impP_Consumo is not null";
                            System.Data.DataSet dataSet1 = this.oData.GetData(cnxAx, ltx);
                            if (dataSet1.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in dataSet1.Tables[0].Rows)
                                    Xls.SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                                ltx.Rollback();
                                cnxAx.Close();
                                Xls.SetCellValue(1, 40, "No se generaron los productos");
                                Xls.Save("c:\\tmp\\log_" + filename);
                                
                            }
                            else
                            {
                                // No stored messages exist here, so only row 1 records the
                                // failure.
                                ltx.Rollback();
                                Xls.SetCellValue(1, 40, "No se generaron los productos");
                                Xls.Save("c:\\tmp\\log_" + filename);
                                cnxAx.Close();
                                
                            }
                            
                        }
                    }
                    else
                    {
                        // Getting no result rows from mode 1 is treated as a failure of the
                        // procedure itself, and nothing is kept.
                        ltx.Rollback();    
                        Xls.SetCellValue(1, 40, "Error al correr el sp_MELVIFEN_ImportacionProducto");
                        Xls.Save("c:\\tmp\\log_" + filename);
                        cnxAx.Close();
                        
                    }
                }
                else
                {
                    // Reached after a row failed or a key was missing. The row messages already
                    // set in column 40 are saved before the rollback.
                    Xls.Save("c:\\tmp\\log_" + filename);
                    ltx.Rollback();
                    cnxAx.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, column 40, and oData.Sentencia to column 41.
                // Because each query overwrites Sentencia, column 41 shows the statement built
                // most recently, such as the mode 0 call for the row being processed.
                Xls.SetCellValue(1, 40, ex.ToString() );
                Xls.SetCellValue(1, 41,oData.Sentencia.ToString() );
                Xls.Save("c:\\tmp\\log_" + filename);
                // The log is saved before the rollback, so it exists even if the database cleanup
                // then fails.
                ltx.Rollback();
                cnxAx.Close();
                Xls.Save("c:\\tmp\\log_" + filename);
                return false;
                
               
            }
            
           
        }
        
        // Reached by every path that did not return early, including the no-file case. Closing a
        // SqlConnection that is already closed does not throw.
        cnxAx.Close();
        // importado is true only after the commit in the success branch; every other path leaves
        // it false.
        return importado;
    }

    /// <summary>
    /// Doubles each single quote so that a value stays inside its quoted SQL literal.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        // D'Oro becomes D''Oro. A null value is returned as null, and concatenating null into the
        // command text adds nothing, so a null IDPersona appears in the call as ''.
        return valor == null ? valor : valor.Replace("'", "''");
    }
    #endregion    
}
