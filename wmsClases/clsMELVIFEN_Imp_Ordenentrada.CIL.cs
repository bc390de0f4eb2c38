/*
 * Imports an uploaded spreadsheet of purchase-order receipts and, if every row is accepted, turns
 * the staged rows into an entry order. The upload is saved under c:\tmp and checked against
 * melvifen_importacioncab so the same file name is not imported twice. Rows are then read from row
 * 2 down, and each complete row goes to sp_MELVIFEN_ImportacionAsn together with its worksheet row
 * number. Every statement shares one connection and transaction, which is committed only when
 * sp_MELVIFEN_GeneraOrdenEntradaImp reports success and no staged row carries an imp_Consumo
 * message. Row results are written into column 50, and the marked-up workbook is saved beside the
 * upload with a log_ prefix.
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

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    #region Implementación de metodo de carga
    /// <summary>
    /// Carga el archivo de asn para generar la entrada
    /// </summary>
    public bool OrdenDeEntradaArchivoCIL(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        //Algunas variables globales
        int bandLinea = 0;

        //Variables de las columnas
        string porder = string.Empty;
        // These values carry over from the previous row. A row missing any of the four cells sets
        // band and never reaches the stored procedure, so carried-over values are not sent for it.
        string fechaRecibida = string.Empty;
        string refcomponente = string.Empty;
        string quantity = string.Empty;

        //Variables de las columnas
        string imp_warehouse = string.Empty;
        

        #region declaracion de variables para excel

        //Variables del directorio del archivo
        System.Data.DataSet dsImp = new System.Data.DataSet();
        // This is the upload folder. The client file name is appended to it below, so the saved
        // path is c:\tmp\ followed by that name.
        string rootdir = @"c:\tmp\";
        string desarchivo = "";

        // Column 50 receives each row's status text, and its row 1 holds the overall result. On an
        // exception, column 51 gets the last SQL statement.
        int colDes = 50;

        #endregion
        // The connection string is built from the trimmed server and entity names and kept in
        // str_cnx.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnn = new SqlConnection(str_cnx);
        cnn.Open();
        // Every query below runs on this one transaction, including the duplicate check. The
        // staged rows therefore vanish with a rollback unless the whole file succeeds.
        System.Data.IDbTransaction idbT = cnn.BeginTransaction();
        // With no file, the transaction is rolled back and control falls through to the final
        // return true.
        if (!fuLEnt.HasFile)
        {
            idbT.Rollback();
            cnn.Close();
        }
       
        if (fuLEnt.HasFile)
        {
            desarchivo = fuLEnt.FileName;

            rootdir += desarchivo;
            // The upload is written before the duplicate check, so a file of the same name already
            // in c:\tmp is overwritten in either case.
            fuLEnt.SaveAs(rootdir);
            //Libreria para excel
            FlexCel.XlsAdapter.XlsFile workBook = new FlexCel.XlsAdapter.XlsFile(true);
            
            //Verificamos que el archivo no haya sido insertado antes
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + desarchivo.ToString().Trim().Replace("'", "''") + "'";
            DataSet dst = oData.GetData(cnn,idbT);
            // Any row already recorded for this file name stops the import. The note goes to row
            // 1, column 50 of the log copy, and nothing is staged.
            if (dst.Tables[0].Rows.Count > 0)
            {
                workBook.Open(@"c:\tmp\" + desarchivo);
                workBook.SetCellValue(1, colDes, "Anteriormente ya fue procesado este archivo");
                workBook.Save(@"c:\tmp\log_" + desarchivo);
                idbT.Rollback();
                cnn.Close();
                return false;
            }
                       
            // This counts blank column-1 rows since the last filled row. It reaches 10 after ten
            // blank rows, so the eleventh consecutive blank row ends the scan.
            int filasVacias = 0;
            try
            {
                workBook.Open(@"c:\tmp\" + desarchivo);

                // Row 1 is treated as a header. Data is read from row 2 up to RowCount, unless the
                // blank-row limit stops the loop sooner.
                for (int i = 2; i <= workBook.RowCount; i++)
                {
                    // band rejects only this row, while bandLinea marks the whole file. Once
                    // bandLinea is set, order generation is skipped even if later rows succeed.
                    int band = 0;

                    if (workBook.GetCellValue(i, 1) == null)
                    {
                        if (filasVacias == 10)
                            break;
                        else
                            filasVacias++;
                    }
                    else
                    {
                        filasVacias = 0;
                        if (workBook.GetCellValue(i, 1) != null)
                            porder = workBook.GetCellValue(i, 1).ToString();
                        else
                        {
                            // Each missing-cell message overwrites column 50, so a row missing
                            // several cells shows only the last one checked.
                            workBook.SetCellValue(i, colDes, "Es necesario la PO");
                            bandLinea = 1; band = 1;
                        }

                        if (workBook.GetCellValue(i, 2) != null)
                            fechaRecibida = workBook.GetCellValue(i, 2).ToString();
                        else
                        {
                            workBook.SetCellValue(i, colDes, "Es necesaria la fecha");
                            bandLinea = 1; band = 1;
                        }
                        if (workBook.GetCellValue(i, 3) != null)
                            refcomponente = workBook.GetCellValue(i, 3).ToString();
                        else
                        {
                            workBook.SetCellValue(i, colDes, "Es necesario la referencia de componente");
                            bandLinea = 1; band = 1;
                        }
                        if (workBook.GetCellValue(i, 4) != null)
                            quantity = workBook.GetCellValue(i, 4).ToString();
                        else
                        {
                            workBook.SetCellValue(i, colDes, "Es necesario la cantidad");
                            bandLinea = 1; band = 1;
                        }
                                              

                        if (band == 0)
                        {
                           
                            // The worksheet row number i is stored with the staged record. Later,
                            // imp_lineaExcel values are used as row numbers to put database
                            // messages back on the right rows.
                            oData.Sentencia = @"execute sp_MELVIFEN_ImportacionAsn '" + IDPersona.Replace("'", "''") + "','" + porder.Replace("'", "''") + "','" + fechaRecibida.Replace("'", "''") + "','" + refcomponente.Replace("'", "''") + "','" + quantity.Replace("'", "''") + "','" + imp_warehouse.Replace("'", "''") + "','" + i.ToString() + "','" + desarchivo.Replace("'", "''") + "'";
                            dsImp = oData.GetData(cnn,idbT);
                            if (dsImp.Tables[0].Rows.Count > 0)
                            {
                                // The procedure's first result row reports error "0" on success.
                                // Any other value puts its descripcion text on the row and fails
                                // the file.
                                if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
                                    workBook.SetCellValue(i, colDes, "Datos Procesados");
                                else
                                {
                                    workBook.SetCellValue(i, colDes, "No se Procesaron los Datos: " + dsImp.Tables[0].Rows[0]["descripcion"].ToString());
                                    bandLinea = 1;
                                }
                            }
                            else
                            {
                                workBook.SetCellValue(i, colDes, "No se guardaron los Datos");
                                bandLinea = 1;
                            }
                        }
                    }
                }
                // The order is generated only when every scanned row was complete and accepted.
                // Otherwise the annotated log is saved and everything is rolled back.
                if (bandLinea == 0)
                {
                    oData.Sentencia = @"execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + desarchivo.ToString().Trim().Replace("'", "''") + "'";
                    dsImp = oData.GetData(cnn, idbT);

                    if (dsImp.Tables[0].Rows.Count > 0)
                    {

                        if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after the procedure reports success, any staged row with a
                            // non-null imp_Consumo cancels the entry. Each such message is written
                            // to its worksheet row and the transaction is rolled back.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + desarchivo.ToString().Replace("'", "''") + "' and imp_Consumo is not null";
                            DataSet dsimp = oData.GetData(cnn, idbT);
                            if (dsimp.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow dr in dsimp.Tables[0].Rows)
                                {
                                    workBook.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), colDes, dr["imp_Consumo"].ToString().Trim());
                                }
                                idbT.Rollback();
                                cnn.Close();
                                workBook.SetCellValue(1, colDes, "No se Genero la entrada");
                                workBook.Save("c:\\tmp\\log_" + desarchivo);
                                return false;
                            }
                            else
                            {
                                workBook.SetCellValue(1, colDes, "Se Genero Entrada");
                                // This is the only commit path: the procedure returned error "0"
                                // and no imp_Consumo messages exist. Control then reaches return
                                // true.
                                idbT.Commit();
                                cnn.Close();
                                workBook.Save("c:\\tmp\\log_" + desarchivo);
                            }
                        }
                        else
                        {
                            // The same lookup runs when the procedure reports an error, so the
                            // row-level imp_Consumo messages still reach the log.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + desarchivo.ToString().Replace("'", "''") + "' and imp_Consumo is not null";
                            DataSet dsimp = oData.GetData(cnn, idbT);
                            if (dsimp.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow dr in dsimp.Tables[0].Rows)
                                {
                                    workBook.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), colDes, dr["imp_Consumo"].ToString().Trim());
                                }
                                idbT.Rollback();
                                cnn.Close();
                                workBook.SetCellValue(1, colDes, "No se Genero la entrada");
                                workBook.Save("c:\\tmp\\log_" + desarchivo);
                                return false;
                            }
                            else
                            {
                                idbT.Rollback();
                                workBook.SetCellValue(1, colDes, "No se Genero la entrada");
                                workBook.Save("c:\\tmp\\log_" + desarchivo);
                                cnn.Close();
                                return false;
                            }
                        }

                    }
                    else
                    {
                        idbT.Rollback();
                        workBook.SetCellValue(1, colDes, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        workBook.Save("c:\\tmp\\log_" + desarchivo);
                        cnn.Close();
                        return false;
                    }
  
                }
                else
                {
                    workBook.Save("c:\\tmp\\log_" + desarchivo);
                    idbT.Rollback();
                    cnn.Close();
                    return false;

                }
            }
            catch (Exception exm)
            {
                // The exception text goes to row 1, column 50, and the last statement assigned to
                // oData.Sentencia goes to column 51, before the rollback.
                workBook.SetCellValue(1, colDes, exm.ToString());
                workBook.SetCellValue(1, colDes+1, oData.Sentencia.ToString());
                workBook.Save("c:\\tmp\\log_" + desarchivo);
                idbT.Rollback();
                cnn.Close();
                workBook.Save("c:\\tmp\\log_" + desarchivo);
                return false;

            }
        }
        
        return true;
    }

    #endregion
}
