/*
 * Imports an uploaded spreadsheet of inbound goods into staging rows and then turns the staged
 * file into an entry order, all inside one database transaction. The upload is saved under c:\tmp.
 * It is rejected if its file name already appears in melvifen_importacioncab, or if its A1 header
 * differs. Each data row is validated and passed to sp_MELVIFEN_importacionAsn. If every row
 * succeeded, sp_MELVIFEN_GeneraOrdenEntradaImp runs, and its outcome decides between commit and
 * rollback. Row and overall status text goes into column 50 of the workbook, which is then saved
 * as log_ plus the original file name.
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
using System.Net.Mail;
using System.Security.Cryptography;
using System.Data.SqlTypes;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;


public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Returns true when no file was uploaded, or when the entry order was generated and committed.
    /// Returns false for a repeated file name, a wrong header, any row that failed validation or
    /// staging, a failed or empty order-generation result, consumption messages from the staged
    /// rows, or an exception.
    /// </summary>
    public bool OrdenDeEntradaArchivoSOLTERIO(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Row fields are declared once and reused for every row. Fields this layout never reads
        // from the sheet, such as scarr, spesoneto or sproveedor, keep their empty initial value
        // and reach the staging procedure as empty arguments.
        string svype = "";
        string sporder = "";
        string srec = "";
        string sinv = "";
        string scarr = "";
        string srefco = "";
        string swarehouse = "";
        string spesoneto = "";
        string spesobruto = "";
        string svolumen = "";
        string sno = "";
        string sproveedor = "";
        string sbl = "";
        string sft = "";
        string sship = "";
        string sestatus = "";
        string slandcost = "";
        string sconsumo = "";
        string susdvalue = "";
        string sexrat = "";
        string stype = "";
        string sitemoz = "";
        string sitemprice = "";
        string sitem = "";
        string scant = "";
        string sufm = "";
        string scolor = "";
        string svesize = "";
        string sunitprice = "";
        string susdfp = "";
        string sufeam = "";
        string scost = "";
        string sconumber = "";
        string slineloc = "";
        string sbatch = "";
        string slinedesc = "";
        // nnorows counts consecutive blank rows in column 1. ncolsError flags the current row, and
        // nno flags the whole file; once nno is set, nothing is committed.
        int ncont = 0;
        int nnorows = 0;
        int ncolsError = 0;
        int nno = 0;
        // Column index for status text. Row messages go in column 50 of each row, and row 1 holds
        // the overall result. After an exception, column 51 of row 1 also receives the last SQL
        // text.
        int nOrden = 50;

        // The connection string is chosen by server and entity and kept in the inherited str_cnx
        // field, which oData presumably does not read, since every query below passes the
        // connection explicitly.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        // The transaction starts before the upload is checked, so each exit path below rolls it
        // back or commits it and then closes the connection.
        IDbTransaction trans = cnx.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            string sarchivo = fuLEnt.FileName;

            // The file is stored under its client-supplied name, and the log is written beside it
            // with a log_ prefix.
            fuLEnt.SaveAs("c:\\tmp\\" + sarchivo);
            // The true argument lets Save overwrite an existing file, so a repeated attempt
            // replaces the previous log_ file.
            FlexCel.Core.ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            // Duplicate detection is by file name only, so the same content uploaded under another
            // name is not caught here.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscaparSql(sarchivo.ToString().Trim()) + "'";
            DataSet dArchivo = oData.GetData(cnx, trans);
            if (dArchivo.Tables[0].Rows.Count > 0)
            {
                // A duplicate is not imported; the original is opened only so the rejection
                // message can be written into its log copy.
                xls.Open("c:\\tmp\\" + sarchivo);
                xls.SetCellValue(1, nOrden, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + sarchivo);

                trans.Rollback();
                cnx.Close();
                return false;
            }

            try
            {
                xls.Open("c:\\tmp\\" + sarchivo);
                ncont = 1;
                // A1 must read exactly "Clave de Servicio". If A1 is empty, GetCellValue returns
                // null and ToString throws, so that case is reported by the catch block instead of
                // this message.
                if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls.Open("c:\\tmp\\" + sarchivo);
                    xls.SetCellValue(1, nOrden, "Incorrect file format in column 1");
                    xls.Save("c:\\tmp\\log_" + sarchivo);

                    trans.Rollback();
                    cnx.Close();
                    return false;
                }

                // Data starts at row 3, below two header rows. Besides RowCount, blank column-1
                // rows end the scan: nnorows climbs from 0 to 10 over ten blanks, and the eleventh
                // consecutive blank breaks the loop.
                for (int nrow = 3; nrow <= xls.RowCount; nrow++)
                {
                    // Reset per row, so one bad row does not stop later rows from being staged.
                    // nno is not reset and keeps the whole file from being committed.
                    ncolsError = 0;
                    if (xls.GetCellValue(nrow, 1) == null)
                    {
                        if (nnorows == 10)
                        {
                            break;
                        }
                        else
                        {
                            nnorows++;
                        }
                    }
                    else
                    {
                        if (xls.GetCellValue(nrow, 1) != null)
                        {
                            svype = xls.GetCellValue(nrow, 1).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "Type of service is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }

                        // Each mandatory column that is blank writes its message to the status
                        // cell and flags both the row and the file. Because all messages share one
                        // cell, only the last one written survives. A blank column also leaves the
                        // previous row's value in its variable, but ncolsError stops that value
                        // from being sent.
                        if (xls.GetCellValue(nrow, 2) != null)
                        {
                            sporder = xls.GetCellValue(nrow, 2).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "PO Number is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }

                        if (xls.GetCellValue(nrow, 3) != null)
                        {
                            srec = xls.GetCellValue(nrow, 3).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "PO Number is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }

                        if (xls.GetCellValue(nrow, 4) != null)
                        {
                            sinv = xls.GetCellValue(nrow, 4).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "La factura es requerida");
                            nno = 1;
                            ncolsError = 1;
                        }

                        if (xls.GetCellValue(nrow, 6) != null)
                        {
                            swarehouse = xls.GetCellValue(nrow, 6).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "Warehouse is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }


                        if (xls.GetCellValue(nrow, 7) != null)
                        {
                            sft = xls.GetCellValue(nrow, 7).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "El pedimento es un dato requerido");
                            nno = 1;
                            ncolsError = 1;
                        }

                        if (xls.GetCellValue(nrow, 14) != null)
                        {
                            sship = xls.GetCellValue(nrow, 14).ToString();
                        }
                        else
                        {
                            sship = "";
                            xls.SetCellValue(nrow, nOrden, "Shipment number is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }

                        if (xls.GetCellValue(nrow, 19) != null)
                        {
                            slandcost = xls.GetCellValue(nrow, 19).ToString();
                        }
                        else
                        {
                            slandcost = "";
                            xls.SetCellValue(nrow, nOrden, "Landed Cost is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }

                        // Columns 20 to 22 are optional, and a blank cell becomes an empty string
                        // so no earlier row's value is carried forward.
                        if (xls.GetCellValue(nrow, 20) != null)
                        {
                            sconsumo = xls.GetCellValue(nrow, 20).ToString();
                        }
                        else
                        {
                            sconsumo = "";
                        }

                        if (xls.GetCellValue(nrow, 21) != null)
                        {
                            susdvalue = xls.GetCellValue(nrow, 21).ToString();
                        }
                        else
                        {
                            susdvalue = "";
                        }

                        if (xls.GetCellValue(nrow, 22) != null)
                        {
                            sexrat = xls.GetCellValue(nrow, 22).ToString();
                        }
                        else
                        {
                            sexrat = "";
                        }

                        if (xls.GetCellValue(nrow, 24) != null)
                        {
                            sitem = xls.GetCellValue(nrow, 24).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "SKU is mandatory.");
                            nno = 1;
                            ncolsError = 1;
                        }

                        // Column 30 is optional. Both branches reset nnorows, so any row with
                        // column 1 filled restarts the blank-row count.
                        if (xls.GetCellValue(nrow, 30) != null)
                        {
                            scant = xls.GetCellValue(nrow, 30).ToString();
                            nnorows = 0;
                        }
                        else
                        {
                            scant = "";
                            nnorows = 0;
                        }

                        // Column 32 is mandatory and is sent as sufm.
                        if (xls.GetCellValue(nrow, 32) != null)
                        {
                            sufm = xls.GetCellValue(nrow, 32).ToString();
                            nnorows = 0;
                        }
                        else
                        {
                            xls.SetCellValue(nrow, nOrden, "Quantity is mandatory");
                            nno = 1;
                            ncolsError = 1;
                        }

                        // This branch is reached only when column 1 is filled, so a blank column
                        // 37 takes the default location PASILLO.
                        if (xls.GetCellValue(nrow, 37) != null)
                        {
                            slineloc = xls.GetCellValue(nrow, 37).ToString();
                            nnorows = 0;
                        }
                        else
                        {
                            if (xls.GetCellValue(nrow, 37) == null && xls.GetCellValue(nrow, 1) != null)
                            {
                                slineloc = "PASILLO";
                                nnorows = 0;
                            }
                            else
                            {
                                nno = 1;
                                ncolsError = 1;
                            }
                        }

                        // Column 38 (batch) is optional and blank becomes an empty string.
                        if (xls.GetCellValue(nrow, 38) != null)
                        {
                            sbatch = xls.GetCellValue(nrow, 38).ToString();
                            nnorows = 0;
                        }
                        else
                        {
                            sbatch = "";
                        }

                        // Only rows with every mandatory column filled are staged. The procedure
                        // takes its arguments by position: the row fields, literal empty strings
                        // for slots this layout does not supply, then the file name, the user id
                        // and the sheet row number. IDPersona is concatenated unquoted, so it must
                        // be numeric text.
                        if (ncolsError == 0)
                        {
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscaparSql(svype) + "','" + EscaparSql(sporder) + "','" + EscaparSql(srec) + "','" + EscaparSql(sinv) + "','" + EscaparSql(scarr) + "','" + EscaparSql(swarehouse) + "','" +
                                                 EscaparSql(spesoneto) + "','" + EscaparSql(spesobruto) + "','" + EscaparSql(svolumen) + "','" + EscaparSql(sft) + "','" + EscaparSql(sno) + "','" + EscaparSql(sproveedor) + "','" +
                                                 EscaparSql(sship) + "','" + EscaparSql(sbl) + "','" + EscaparSql(sestatus) + "','" + EscaparSql(stype) + "','" + EscaparSql(sitemoz) + "','" + EscaparSql(slandcost) + "','" +
                                                 EscaparSql(sconsumo) + "','" + EscaparSql(sexrat) + "','" + EscaparSql(sitemprice) + "','" + EscaparSql(sitem) + "','" + EscaparSql(scolor) + "','" + EscaparSql(svesize) + "','" +
                                                 EscaparSql(sufm) + "','" + EscaparSql(sunitprice) + "','" + EscaparSql(susdfp) + "','" + EscaparSql(sufeam) + "','" + EscaparSql(scant) + "','" + EscaparSql(scost) + "','" +
                                                 EscaparSql(sconumber) + "','" + EscaparSql(slinedesc) + "','','','" + EscaparSql(slineloc) + "','','" + EscaparSql(sbatch) + "','','" + EscaparSql(sarchivo.ToString()) + "'," + IDPersona.ToString() + "," + nrow;

                            DataSet dsImportados = oData.GetData(cnx, trans);

                            // The first result row's error column decides the outcome: "0" means
                            // staged. An empty result is treated as a failure too.
                            if (dsImportados.Tables[0].Rows.Count > 0)
                            {
                                if (dsImportados.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(nrow, nOrden, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(nrow, nOrden, "No se Procesaron los Datos");
                                    nno = 1;
                                }
                            }
                            else
                            {
                                xls.SetCellValue(nrow, nOrden, "No se guardaron los Datos");
                                nno = 1;
                            }
                        }
                    }
                }

                // mandar a generar entrada de orden
                if (nno == 0)
                {
                    // Runs only when no row failed validation or staging. It receives the user id
                    // and the same file name the staged rows were sent with, within the same
                    // transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparSql(sarchivo.ToString().Trim()) + "'";
                    DataSet ds = oData.GetData(cnx, trans);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Even when the procedure reports success, any row of this file in
                        // MELVIFEN_ImportacionCab with a non-null imp_Consumo turns the result
                        // into a failure.
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(sarchivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsErr = oData.GetData(cnx, trans);
                            if (dsErr.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dsErr.Tables[0].Rows)
                                {
                                    // imp_lineaExcel is parsed as a sheet row index, matching the
                                    // row number passed as the last staging argument. The
                                    // consumption text is written next to the row it concerns.
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), nOrden, row["imp_Consumo"].ToString().Trim());
                                }
                                // Rolling back discards every staged row and the generated order.
                                trans.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, nOrden, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + sarchivo);
                                return false;
                            }
                            else
                            {
                                // This is the only path that commits.
                                xls.SetCellValue(1, nOrden, "Se Genero Entrada");
                                trans.Commit();
                                cnx.Close();
                                xls.Save("c:\\tmp\\log_" + sarchivo);
                            }
                        }
                        else
                        {
                            // The order procedure failed. Per-row consumption messages are still
                            // collected when present; otherwise only the general failure text is
                            // written to row 1.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(sarchivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsErr = oData.GetData(cnx, trans);
                            if (dsErr.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dsErr.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), nOrden, row["imp_Consumo"].ToString().Trim());
                                }
                                trans.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, nOrden, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + sarchivo);
                                return false;
                            }
                            else
                            {
                                trans.Rollback();
                                xls.SetCellValue(1, nOrden, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + sarchivo);
                                cnx.Close();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // An empty result from the order procedure is treated as a failure.
                        trans.Rollback();
                        xls.SetCellValue(1, nOrden, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + sarchivo);
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // Row messages are already in the sheet. The log is saved and all rows staged
                    // so far are rolled back.
                    xls.Save("c:\\tmp\\log_" + sarchivo);
                    trans.Rollback();
                    cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the row 1 status cell, and the SQL statement
                // that was last assigned goes beside it, which points to the failing query.
                xls.SetCellValue(1, nOrden, ex.ToString());
                xls.SetCellValue(1, nOrden + 1, oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + sarchivo);
                trans.Rollback();
                cnx.Close();
                xls.Save("c:\\tmp\\log_" + sarchivo);
                return false;
            }
        }
        else
        {
            // No upload: nothing was read or written, and the method returns true.
            trans.Rollback();
            cnx.Close();
        }
        return true;
    }
}
