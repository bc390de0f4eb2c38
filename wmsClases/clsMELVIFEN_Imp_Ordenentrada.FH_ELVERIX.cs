/*
 * Imports an uploaded ASN spreadsheet with 117 data columns, sending each row to
 * sp_MELVIFEN_importacionAsnELVERIX and then generating an entry order. All of this runs on one
 * SqlConnection and transaction opened at the start and passed to every oData.GetData call. The
 * file is saved to c:\tmp and rejected if melvifen_importacioncab already holds rows for its name.
 * Each row needs a non-empty EAN in column 99 before it is sent. Per-row status goes to columns
 * 119 and 120, while file-level results and per-row consumption messages go to column 118, and the
 * annotated workbook is saved as log_<name>. ValidaValorCelda turns cells into quote-free strings,
 * and GeneraLog builds an empty two-column table.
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

public partial class clsMELVIFEN_Imp_Ordenentrada: clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns true after a commit or when the upload control has no file, and false on every other
    /// path. servidorpro and Entidad build the connection string; IDPersona is spliced unquoted
    /// into the SQL, so it must be numeric.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_ELVERIX(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        System.Data.DataSet lDataSet = new System.Data.DataSet();
        string szArchivo = @"c:\tmp\";
        // errorVali is the file-level failure flag. Once any row sets it to 1, no entry order is
        // attempted and the transaction is rolled back.
        int pedErr = 0;
        int errorVali = 0;
        // Column 118 sits just before the per-row status columns 119 and 120. It receives the
        // file-level result in row 1 and consumption messages on their own rows.
        Int32 clmConsumo = 118;
        // The connection and transaction are opened before checking for a file, so they exist on
        // every path, including the no-file path that returns true.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());        

        System.Data.IDbConnection lConn = new System.Data.SqlClient.SqlConnection(str_cnx);
        lConn.Open();
        // Every query below passes lConn and lTrans, so all staging inserts belong to this one
        // transaction and can be discarded together by Rollback.
        System.Data.IDbTransaction lTrans = lConn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            string szArchivoOri = fuLEnt.FileName;
            szArchivo += szArchivoOri;
            fuLEnt.SaveAs(szArchivo);

            FlexCel.XlsAdapter.XlsFile myCel = new FlexCel.XlsAdapter.XlsFile(true);

            // Duplicate guard keyed on the original file name, with apostrophes doubled inside the
            // SQL literal.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + szArchivoOri.ToString().Trim().Replace("'", "''") + "'";
            System.Data.DataSet RecInsertados = oData.GetData(lConn, lTrans);

            if (RecInsertados.Tables[0].Rows.Count > 0)
            {
                // c:\tmp\ plus the original name is the same path that szArchivo was saved to.
                myCel.Open(@"c:\tmp\" + szArchivoOri);
                myCel.SetCellValue(1, clmConsumo, "Anteriormente ya fue procesado este archivo");
                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                lTrans.Rollback();
                lConn.Close();
                return false;
            }

            try
            {
                myCel.Open(szArchivo);

                // Row 1 is treated as the header and is not validated; data rows run from row 2
                // through the last used row.
                for (int i = 2; i <= myCel.RowCount; i++)
                {
                    pedErr = 0;
                    // The EAN in column 99 must be non-empty after apostrophes are stripped. A
                    // cell holding only "'" becomes "" and the row is rejected.
                    if (pedErr == 0 && ValidaValorCelda(myCel.GetCellValue(i, 99)).ToString().Trim().Length > 0)
                    {
                        // Cells go through ValidaValorCelda, so apostrophes are removed rather
                        // than escaped. An empty grossWeight becomes "0". The row number i is
                        // passed as id_LineaExcel so later messages can be placed back on this
                        // row.
                        oData.Sentencia = "execute  sp_MELVIFEN_importacionAsnELVERIX  @documentName='" + ValidaValorCelda(myCel.GetCellValue(i, 1))
                        + "',@shipmentNumber ='" + ValidaValorCelda(myCel.GetCellValue(i, 2))
                        + "',@shippingDate='" + ValidaValorCelda(myCel.GetCellValue(i, 3))
                        + "',@transportModeId ='" + ValidaValorCelda(myCel.GetCellValue(i, 4))
                        + "',@brokerId ='" + ValidaValorCelda(myCel.GetCellValue(i, 5))
                        + "',@senderDesc ='" + ValidaValorCelda(myCel.GetCellValue(i, 6))
                        + "',@senderFiscalCode ='" + ValidaValorCelda(myCel.GetCellValue(i, 7))
                        + "',@hubDesc ='" + ValidaValorCelda(myCel.GetCellValue(i, 8))
                        + "',@eta ='" + ValidaValorCelda(myCel.GetCellValue(i, 9))
                        + "',@sapVoyageNumber ='" + ValidaValorCelda(myCel.GetCellValue(i, 10))
                        + "',@lmdVoyageNumber ='" + ValidaValorCelda(myCel.GetCellValue(i, 11))
                        + "',@invoicingDesc ='" + ValidaValorCelda(myCel.GetCellValue(i, 12))
                        + "',@invoiceSerial ='" + ValidaValorCelda(myCel.GetCellValue(i, 13))
                        + "',@invoiceNumber ='" + ValidaValorCelda(myCel.GetCellValue(i, 14))
                        + "',@invoiceDate ='" + ValidaValorCelda(myCel.GetCellValue(i, 15))
                        + "',@invoiceRecipientId ='" + ValidaValorCelda(myCel.GetCellValue(i, 16))
                        + "',@invoiceRecipientFiscalCode ='" + ValidaValorCelda(myCel.GetCellValue(i, 17))
                        + "',@invoiceRecipientName ='" + ValidaValorCelda(myCel.GetCellValue(i, 18))
                        + "',@invoiceRecipientName2 ='" + ValidaValorCelda(myCel.GetCellValue(i, 19))
                        + "',@invoiceRecipientAddress ='" + ValidaValorCelda(myCel.GetCellValue(i, 20))
                        + "',@invoiceRecipientAddress2 ='" + ValidaValorCelda(myCel.GetCellValue(i, 21))
                        + "',@invoiceRecipientZipCode ='" + ValidaValorCelda(myCel.GetCellValue(i, 22))
                        + "',@invoiceRecipientTown ='" + ValidaValorCelda(myCel.GetCellValue(i, 23))
                        + "',@invoiceRecipientCountry ='" + ValidaValorCelda(myCel.GetCellValue(i, 24))
                        + "',@invoiceRecipientCountryId ='" + ValidaValorCelda(myCel.GetCellValue(i, 25))
                        + "',@invoiceRecipientPhoneNumber ='" + ValidaValorCelda(myCel.GetCellValue(i, 26))
                        + "',@invoiceRecipientFax ='" + ValidaValorCelda(myCel.GetCellValue(i, 27))
                        + "',@valueId ='" + ValidaValorCelda(myCel.GetCellValue(i, 28))
                        + "',@incotermsId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 29))
                        + "',@unconditionalDiscountTotalAmount ='" + ValidaValorCelda(myCel.GetCellValue(i, 30))
                        + "',@conditionalDiscountTotalAmount  ='" + ValidaValorCelda(myCel.GetCellValue(i, 31))
                        + "',@freightTotalAmount ='" + ValidaValorCelda(myCel.GetCellValue(i, 32))
                        + "',@breakUpOfCosts  ='" + ValidaValorCelda(myCel.GetCellValue(i, 33))
                        + "',@dutyTotalAmount  ='" + ValidaValorCelda(myCel.GetCellValue(i, 34))
                        + "',@taxTotalAmount  ='" + ValidaValorCelda(myCel.GetCellValue(i, 35))
                        + "',@goodsTotalAmount  ='" + ValidaValorCelda(myCel.GetCellValue(i, 36))
                        + "',@invoiceGrossWeight  ='" + ValidaValorCelda(myCel.GetCellValue(i, 37))
                        + "',@invoiceNetWeight  ='" + ValidaValorCelda(myCel.GetCellValue(i, 38))
                        + "',@invoiceBoxesQty  ='" + ValidaValorCelda(myCel.GetCellValue(i, 39))
                        + "',@paymentTermsDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 40))
                        + "',@invoiceEffectDate  ='" + ValidaValorCelda(myCel.GetCellValue(i, 41))
                        + "',@financialDocumentReference  ='" + ValidaValorCelda(myCel.GetCellValue(i, 42))
                        + "',@deliveryPointId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 43))
                        + "',@deliveryPointDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 44))
                        + "',@deliveryPointDesc2  ='" + ValidaValorCelda(myCel.GetCellValue(i, 45))
                        + "',@deliveryPointCodeAddress  ='" + ValidaValorCelda(myCel.GetCellValue(i, 46))
                        + "',@deliveryPointCodeAddress2  ='" + ValidaValorCelda(myCel.GetCellValue(i, 47))
                        + "',@deliveryPointCodeZipCode  ='" + ValidaValorCelda(myCel.GetCellValue(i, 48))
                        + "',@deliveryPointTown  ='" + ValidaValorCelda(myCel.GetCellValue(i, 49))
                        + "',@deliveryPointCountry  ='" + ValidaValorCelda(myCel.GetCellValue(i, 50))
                        + "',@deliveryPointCountryId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 51))
                        + "',@deliveryPointShopCode ='" + ValidaValorCelda(myCel.GetCellValue(i, 52))
                        + "',@deliveryPointPhoneNumber  ='" + ValidaValorCelda(myCel.GetCellValue(i, 53))
                        + "',@deliveryPointFax  ='" + ValidaValorCelda(myCel.GetCellValue(i, 54))
                        + "',@shopId ='" + ValidaValorCelda(myCel.GetCellValue(i, 55))
                        + "',@shopDesc ='" + ValidaValorCelda(myCel.GetCellValue(i, 56))
                        + "',@shopAddress  ='" + ValidaValorCelda(myCel.GetCellValue(i, 57))
                        + "',@shopAddress2  ='" + ValidaValorCelda(myCel.GetCellValue(i, 58))
                        + "',@shopZipCode  ='" + ValidaValorCelda(myCel.GetCellValue(i, 59))
                        + "',@shopTown  ='" + ValidaValorCelda(myCel.GetCellValue(i, 60))
                        + "',@shopCountry  ='" + ValidaValorCelda(myCel.GetCellValue(i, 61))
                        + "',@shopCountryId ='" + ValidaValorCelda(myCel.GetCellValue(i, 62))
                        + "',@shopPhonNumber  ='" + ValidaValorCelda(myCel.GetCellValue(i, 63))
                        + "',@shopFax  ='" + ValidaValorCelda(myCel.GetCellValue(i, 64))
                        + "',@boxQty ='" + ValidaValorCelda(myCel.GetCellValue(i, 65))
                        + "',@grossWeight ='" + (ValidaValorCelda(myCel.GetCellValue(i, 66)).Trim().Length == 0 ? "0" : ValidaValorCelda(myCel.GetCellValue(i, 66)).Trim())
                        + "',@shippingNoteSerial  ='" + ValidaValorCelda(myCel.GetCellValue(i, 67))
                        + "',@shippingNoteNumber ='" + ValidaValorCelda(myCel.GetCellValue(i, 68))
                        + "',@shippingNoteDate  ='" + ValidaValorCelda(myCel.GetCellValue(i, 69))
                        + "',@brandDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 70))
                        + "',@boxId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 71))
                        + "',@boxGrossWeight  ='" + ValidaValorCelda(myCel.GetCellValue(i, 72))
                        + "',@boxVolume  ='" + ValidaValorCelda(myCel.GetCellValue(i, 73))
                        + "',@styleId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 74))
                        + "',@styleDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 75))
                        + "',@seasonYearId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 76))
                        + "',@seasonId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 77))
                        + "',@themeList  ='" + ValidaValorCelda(myCel.GetCellValue(i, 78))
                        + "',@fromToSizeId ='" + ValidaValorCelda(myCel.GetCellValue(i, 79))
                        + "',@unitOfMeasurementId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 80))
                        + "',@piecesQty  ='" + ValidaValorCelda(myCel.GetCellValue(i, 81))
                        + "',@unitInvoicingPrice  ='" + ValidaValorCelda(myCel.GetCellValue(i, 82))
                        + "',@styleCompositionDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 83))
                        + "',@extendedStyleCompositionDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 84))
                        + "',@extendedStyleDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 85))
                        + "',@madeInId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 86))
                        + "',@notPreferentialId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 87))
                        + "',@netWeight  ='" + ValidaValorCelda(myCel.GetCellValue(i, 88))
                        + "',@processingId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 89))
                        + "',@processingDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 90))
                        + "',@genderId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 91))
                        + "',@genderDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 92))
                        + "',@customsCodeExport  ='" + ValidaValorCelda(myCel.GetCellValue(i, 93))
                        + "',@productId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 94))
                        + "',@orderRef  ='" + ValidaValorCelda(myCel.GetCellValue(i, 95))
                        + "',@articleRef  ='" + ValidaValorCelda(myCel.GetCellValue(i, 96))
                        + "',@sizeId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 97))
                        + "',@colorId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 98))
                        + "',@eanCodeId ='" + ValidaValorCelda(myCel.GetCellValue(i, 99))
                        + "',@skuNetWeight  ='" + ValidaValorCelda(myCel.GetCellValue(i, 100))
                        + "',@skuPiecesQty  ='" + ValidaValorCelda(myCel.GetCellValue(i, 101))
                        + "',@manufacturerDesc  ='" + ValidaValorCelda(myCel.GetCellValue(i, 102))
                        + "',@manufacturerDesc2  ='" + ValidaValorCelda(myCel.GetCellValue(i, 103))
                        + "',@manufacturerAddress  ='" + ValidaValorCelda(myCel.GetCellValue(i, 104))
                        + "',@manufacturerAddress2  ='" + ValidaValorCelda(myCel.GetCellValue(i, 105))
                        + "',@manufacturerZipCode  ='" + ValidaValorCelda(myCel.GetCellValue(i, 106))
                        + "',@manufacturerCountry  ='" + ValidaValorCelda(myCel.GetCellValue(i, 107))
                        + "',@manufacturerCountryId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 108))
                        + "',@manufacturerEmail  ='" + ValidaValorCelda(myCel.GetCellValue(i, 109))
                        + "',@manufacturerMid  ='" + ValidaValorCelda(myCel.GetCellValue(i, 110))
                        + "',@customsCodeImport  ='" + ValidaValorCelda(myCel.GetCellValue(i, 111))
                        + "',@vatTypeId  ='" + ValidaValorCelda(myCel.GetCellValue(i, 112))
                        + "',@firstInvoiceValue ='" + ValidaValorCelda(myCel.GetCellValue(i, 113))
                        + "',@firstInvoicePrice ='" + ValidaValorCelda(myCel.GetCellValue(i, 114))
                        + "',@carryOverFlag  ='" + ValidaValorCelda(myCel.GetCellValue(i, 115))
                        + "',@sellOutSeason  ='" + ValidaValorCelda(myCel.GetCellValue(i, 116))
                        + "',@vatCodeId ='" + ValidaValorCelda(myCel.GetCellValue(i, 117))
                        + "',@id_LineaExcel =" + i + ",@imp_Archivo='" + fuLEnt.FileName.ToString().Replace("'", "''")
                        + "',@id_personaUsuario=" + IDPersona;

                        // The procedure's verdict is read from the last table it returns, in case
                        // it produces more than one result set.
                        lDataSet = oData.GetData(lConn, lTrans);

                        if (lDataSet.Tables[lDataSet.Tables.Count - 1].Rows.Count > 0)
                        {
                            // "0" in the error column means the row was staged. Any other value
                            // puts the procedure's Descripcion text in column 120.
                            if (lDataSet.Tables[lDataSet.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                            {
                                myCel.SetCellValue(i, 119, "Datos Procesados");
                            }
                            else
                            {
                                myCel.SetCellValue(i, 119, "No se Procesaron los Datos");
                                myCel.SetCellValue(i, 120, lDataSet.Tables[lDataSet.Tables.Count - 1].Rows[0]["Descripcion"].ToString().Trim());
                                errorVali = 1;
                            }
                        }
                        else
                        {
                            // An empty last table also counts as a failure for this row.
                            myCel.SetCellValue(i, 119, "No se guardaron los Datos");
                            errorVali = 1;
                        }
                    }
                    else
                    {
                        // Rows without an EAN are never sent to the database but still fail the
                        // whole file.
                        myCel.SetCellValue(i, 119, "No se permite producto sin EAN");
                        errorVali = 1;
                    }
                }
                if (errorVali == 0)
                {
                    // Builds the entry order from all rows staged under this file name, within the
                    // same transaction as the inserts.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + szArchivoOri.ToString().Trim().Replace("'", "''") + "'";
                    lDataSet = oData.GetData(lConn, lTrans);
                    // Emptiness is checked on the first table while error is read from the last;
                    // with a single result table these are the same table.
                    if (lDataSet.Tables[0].Rows.Count > 0)
                    {
                        if (lDataSet.Tables[lDataSet.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                        {
                            // After a reported success, consumption messages are read from
                            // MELVIFEN_ImportacionCab, keyed by imp_lineaExcel.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + szArchivoOri.ToString().Replace("'", "''")
                                + "' and imp_Consumo is not null";
                            System.Data.DataSet msgErr = oData.GetData(lConn, lTrans);

                            if (msgErr.Tables[msgErr.Tables.Count - 1].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in msgErr.Tables[msgErr.Tables.Count - 1].Rows)
                                {
                                    // Each message lands in column 118 of the row it names. A
                                    // non-numeric line number makes Int32.Parse throw, which leads
                                    // to the catch.
                                    myCel.SetCellValue(Int32.Parse(row["imp_lineaExcel"].ToString().Trim()), clmConsumo, row["imp_Consumo"].ToString().Trim());
                                }
                                lTrans.Rollback();
                                lConn.Close();
                                myCel.SetCellValue(1, clmConsumo, "No se Genero la entrada");
                                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                                return false;
                            }
                            else
                            {
                                myCel.SetCellValue(1, clmConsumo, "Se Genero Entrada");
                                // This is the only commit path.
                                lTrans.Commit();
                                lConn.Close();
                                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                            }
                        }
                        else
                        {
                            // After a reported failure, messages come from MELVIFEN_ImportacionASN
                            // instead, keyed by Id_LineaExcel.
                            oData.Sentencia = "select Id_LineaExcel,imp_Consumo from MELVIFEN_ImportacionASN with(nolock) where imp_Archivo='" + szArchivoOri.ToString().Replace("'", "''") + "' and imp_Consumo is not null" ;
                            System.Data.DataSet msgErr = oData.GetData(lConn, lTrans);

                            if (msgErr.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in msgErr.Tables[0].Rows)
                                {
                                    myCel.SetCellValue(Int32.Parse(row["Id_LineaExcel"].ToString().Trim()), clmConsumo, row["imp_Consumo"].ToString().Trim());
                                }
                                lTrans.Rollback();
                                lConn.Close();

                                myCel.SetCellValue(1, clmConsumo, "No se Genero la entrada");
                                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                                return false;
                            }
                            else
                            {
                                lTrans.Rollback();
                                myCel.SetCellValue(1, clmConsumo, "No se Genero la entrada");
                                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                                lConn.Close();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        lTrans.Rollback();
                        myCel.SetCellValue(1, clmConsumo, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                        lConn.Close();
                        return false;
                    }
                }
                else
                {
                    // Row-level failures: columns 119 and 120 already explain each row, so the log
                    // is saved and everything staged is discarded.
                    myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                    lTrans.Rollback();
                    lConn.Close();
                    return false;
                }
            }
            catch (Exception axc)
            {
                // The full exception text, including the stack trace, goes to row 1, column 119,
                // and the last statement to column 120, with no length cap.
                myCel.SetCellValue(1, 119, axc.ToString());
                myCel.SetCellValue(1, 120, oData.Sentencia.ToString());
                // The log is saved before Rollback and Close, so it is written even if either of
                // them throws.
                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                lTrans.Rollback();
                lConn.Close();
                myCel.Save(@"c:\tmp\log_" + szArchivoOri);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns "" for a null cell; otherwise returns the cell's text with every apostrophe removed
    /// (O'Neil becomes ONeil). The text is not trimmed here.
    /// </summary>
    private string ValidaValorCelda(object Valor)
    {
        string szValor = "";
        if (Valor != null)
        {
            szValor = Valor.ToString().Replace("'", "");
        }
        return szValor;
    }

    /// <summary>
    /// Builds and returns a new DataTable with two string columns, Error and ErrorDesc, and no
    /// rows.
    /// </summary>
    private System.Data.DataTable GeneraLog()
    {
        System.Data.DataTable myDataTableBDD = new System.Data.DataTable();
        System.Data.DataColumn myDataColumn = new System.Data.DataColumn();
        myDataColumn.ColumnName = "Error";
        myDataColumn.DataType = System.Type.GetType("System.String");
        myDataTableBDD.Columns.Add(myDataColumn);
        myDataColumn = new System.Data.DataColumn();
        myDataColumn.ColumnName = "ErrorDesc";
        myDataColumn.DataType = System.Type.GetType("System.String");
        myDataTableBDD.Columns.Add(myDataColumn);
        return myDataTableBDD;
    }
}
