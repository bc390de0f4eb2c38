/*
 * Imports an uploaded spreadsheet of inbound shipment lines into the warehouse database and, if
 * every line is accepted, generates the entry order from them, all inside one transaction. The
 * method opens a connection from servidorpro and Entidad, saves the upload under c:\tmp, rejects a
 * file name already present in melvifen_importacioncab and checks the header cell. It then sends
 * each data row to sp_MELVIFEN_importacionAsn, and only when no row failed does it run
 * sp_MELVIFEN_GeneraOrdenEntradaImp and read back per-line messages. The transaction is committed
 * only when that procedure reports error 0 and no line carries a message. Every outcome is written
 * into column 50 of the workbook, which is saved as a log_ copy next to the upload.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;



public partial class clsMELVIFEN_Imp_Ordenentrada:clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns true after the entry is committed, and also when no file was uploaded, in which case
    /// the empty transaction is only rolled back. Every other path rolls back, writes a log_
    /// workbook and returns false. Server_MapPath, oPagina, id_entidad and almacen are not read in
    /// this method.
    /// </summary>
    public bool OrdenDeEntradaArchivoHOLSTER(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Holds the values read from the current row. Variables that no cell assigns, such as
        // CASE_COST, CONV_FACTOR and CMRDT, stay empty strings and reach the procedure as ''.
        string HSRFIntracomp="";
        string CASE_QTY = "";
        string CASE_COST = "";
        string CONV_FACTOR = "";
        string CMRDT = "";
        string CMRDL = "";
        string CMRDV = "";
        string INCO_TERM = "";
        string LAND_COST = "";
        string LAND_ADJUST = "";
        string LAND_METHOD = "";
        string SHIP_NUM = "";
        string VENDOR_NUM = "";
        string WARE_CODE = "";
        string ds = "";
        string dwgdim = "";
        string dwgnum = "";
        string dwgqty = "";
        string EXPIRE_DATE = "";
        string FREIGHTDST = "";
        string DIRECTS = "";
        string ALT_SKU = "";
        string BEST_BY_DATE = "";
        string BILLING_WEIGHT = "";
        string COUNTRY_OF_ORIGIN = "";
        string PROD_NUM = "";
        string CUST_NUM = "";        
        string PACK_TYPE = "";       
        string VOLUME = "";
        string PACKAGE_WEIGHT = "";
        string PACKAGE_WEIGHT_UOM = "";
        string PACKAGE_WIDTH = "";
        string PACKAGE_HEIGHT = "";
        string PACKAGE_LENGTH = "";
        string PACKAGE_DIMENSION_UOM = "";
        string LOT_NUM = "";
        string SERIAL_NUM = "";
        string PACKAGE_QTY = "";
        System.Data.DataSet dsox = new System.Data.DataSet();

        // Uploads and logs both go in this folder. The saved upload keeps the client's file name,
        // so a later upload with the same name replaces the file on disk.
        string ruta = "c:\\tmp\\";

        // banerror flags the current row and is reset on each row. errores stays 1 once any row
        // fails and decides between generating the entry and rolling back. cont_fin counts blank
        // rows in column 1, and col is the sheet column (50) that receives status messages.
        int banerror = 0;
        int errores = 0;
        int cont_fin = 0;
        int col = 50;

        // str_cnx and oData belong to the base class. Every statement below goes through oData on
        // this one connection and transaction, so nothing is kept unless the final Commit runs.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(str_cnx);
        conn.Open();
        System.Data.IDbTransaction tran = conn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            string archivo = fuLEnt.FileName;
            ruta = ruta + archivo;
            fuLEnt.SaveAs(ruta);

            FlexCel.XlsAdapter.XlsFile xlsd = new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicate guard: a file name that already has rows in melvifen_importacioncab has
            // been imported before, so the upload is rejected before any sheet row is read. Single
            // quotes in the name are doubled so the SQL literal stays closed.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + archivo.ToString().Trim().Replace("'", "''") + "'";
            DataSet dsx = oData.GetData(conn, tran);
            if (dsx.Tables[0].Rows.Count > 0)
            {
                // The message goes into row 1 of the workbook in memory, which is saved as a
                // separate log_ file. The uploaded copy on disk is left as it was.
                xlsd.Open(@"c:\tmp\" + archivo);
                
                xlsd.SetCellValue(1, col, "Anteriormente ya fue procesado este archivo");
                
                xlsd.Save(@"c:\tmp\log_" + archivo);
                tran.Rollback();
                conn.Close();
                return false;
            }

            try
            {
                xlsd.Open(@"c:\tmp\" + archivo);
                // Format check: cell A1 must hold exactly this header text. If A1 is empty and
                // GetCellValue returns null, ToString throws and control lands in the catch below.
                if (xlsd.GetCellValue(1, 1).ToString() !="Clave de Servicio")
                {
                    xlsd.Open(@"c:\tmp\" + archivo);
                    xlsd.SetCellValue(1, col, "Incorrect file format in column 1");                  
                    xlsd.Save(@"c:\tmp\log_" + archivo);
                    tran.Rollback();
                    conn.Close();
                    return false;
                }
                // Data starts on row 3, below two header rows. Row numbers are 1-based, and i is
                // sent to the procedure so that later messages can be written back to the same
                // sheet row.
                for (int i = 3; i <= xlsd.RowCount; i++)
                {
                    banerror = 0;

                    if(xlsd.GetCellValue(i, 1) == null)
                    {
                        // Trace: cont_fin is tested before it is incremented, so blank rows one to
                        // ten raise it to 10 and the eleventh blank row stops the loop. Only a
                        // filled column 31 or 32 resets it, so blank rows spread through the sheet
                        // also add up.
                        if(cont_fin >= 10)//validacion de los 10 renglones que esten en blanco ya que el archivo puede que tenga hasta 10 renglones vacios al final
                        {
                            break;
                        }
                        cont_fin++;
                    }
                    else 
                    { 
                        /// HEADER 
                        if (xlsd.GetCellValue(i, 1) != null)
                        {
                            HSRFIntracomp = xlsd.GetCellValue(i, 1).ToString();
                        }
                        else                    
                        {                      
                            // Every missing mandatory cell writes to the same status cell (i, 50).
                            // When several are missing, only the message of the last one checked
                            // remains, while errores and banerror are set in every case.
                            xlsd.SetCellValue(i, col, "Type of service is mandatory");                                                      
                            errores = 1;
                            banerror = 1;
                        }
                        if (xlsd.GetCellValue(i, 2) != null)
                        {
                            CASE_QTY = xlsd.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            xlsd.SetCellValue(i, col, "PO Number is mandatory");
                            errores = 1;
                            banerror = 1;
                        }
                        if (xlsd.GetCellValue(i, 6) != null)
                        {
                            WARE_CODE = xlsd.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            xlsd.SetCellValue(i, col, "Warehouse is mandatory");
                            errores = 1;
                            banerror = 1;
                        }

                        if (xlsd.GetCellValue(i, 14) != null)
                        {
                            SHIP_NUM = xlsd.GetCellValue(i, 14).ToString();
                        }
                        else
                        {
                            SHIP_NUM = "";
                            xlsd.SetCellValue(i, col, "Shipment number is mandatory");
                            errores = 1;
                            banerror = 1;
                        }
                        if (xlsd.GetCellValue(i, 19) != null)
                        {
                            LAND_COST = xlsd.GetCellValue(i, 19).ToString();
                        }
                        else
                        {
                            LAND_COST = "";
                            xlsd.SetCellValue(i, col, "Landed Cost is mandatory");
                            errores = 1;
                            banerror = 1;
                        }
                        // Columns 20 to 22 are optional. An empty cell clears the value, so
                        // nothing carries over from the previous row.
                        if (xlsd.GetCellValue(i, 20) != null)
                        {
                            LAND_ADJUST = xlsd.GetCellValue(i, 20).ToString();
                        }
                        else
                        {
                            LAND_ADJUST = "";
                        }
                        if (xlsd.GetCellValue(i, 21) != null)
                        {
                            LAND_METHOD = xlsd.GetCellValue(i, 21).ToString();
                        }
                        else
                        {
                            LAND_METHOD = "";
                        }
                        if (xlsd.GetCellValue(i, 22) != null)
                        {
                            FREIGHTDST = xlsd.GetCellValue(i, 22).ToString();
                        }
                        else
                        {
                            FREIGHTDST="";
                        }

                        if (xlsd.GetCellValue(i, 24) != null) // **** sku ****
                        {
                            // The column 24 value is held in COUNTRY_OF_ORIGIN and goes into that
                            // variable's position in the procedure call.
                            COUNTRY_OF_ORIGIN = xlsd.GetCellValue(i, 24).ToString();
                        }
                        else
                        {
                            xlsd.SetCellValue(i, col, "SKU is mandatory.");
                            errores = 1;
                            banerror = 1;
                         }

                        if (xlsd.GetCellValue(i, 31) != null)
                        {
                            // A filled column 31 or 32 is what resets the blank-row counter. A
                            // filled column 1 alone leaves cont_fin as it was.
                            PACK_TYPE = xlsd.GetCellValue(i, 31).ToString();
                            cont_fin = 0;
                        }
                        else
                        {
                            PACK_TYPE = "";
                            xlsd.SetCellValue(i, col, "Type of package is mandatory");
                            errores = 1;
                            banerror = 1;
                        }
                        if (xlsd.GetCellValue(i, 32) != null)
                        {
                            VOLUME = xlsd.GetCellValue(i, 32).ToString();
                            cont_fin = 0;
                        }
                        else
                        {
                            xlsd.SetCellValue(i, col, "Quantity is mandatory");
                            errores = 1;
                            banerror = 1;
                        }
                        // A row with any mandatory cell missing is not sent. Rows after a failed
                        // row are still sent, but errores is already 1, so all of them are rolled
                        // back at the end.
                        if (banerror == 0)// guardo los datos
                        {
                            // Arguments are positional: the row values, empty strings for fields
                            // this sheet does not carry, an empty literal, the file name,
                            // IDPersona and the sheet row number i. Cell values have their quotes
                            // doubled. IDPersona and i are placed without quotes, so IDPersona
                            // must be numeric text.
                            oData.Sentencia = @"execute sp_MELVIFEN_importacionAsn '" + HSRFIntracomp.Replace("'", "''") + "','" + CASE_QTY.Replace("'", "''") + "','" + CASE_COST + "','" + CONV_FACTOR + "','" + CMRDT + "','" +
                                WARE_CODE.Replace("'", "''") + "','" + CMRDL + "','" + CMRDV + "','" + VENDOR_NUM + "','" + INCO_TERM + "','" + ds + "','" + dwgdim + "','" +
                                SHIP_NUM.Replace("'", "''") + "','" + dwgnum + "','" + dwgqty + "','" + EXPIRE_DATE + "','" + DIRECTS + "','" +
                                LAND_COST.Replace("'", "''") + "','" + LAND_ADJUST.Replace("'", "''") + "','" + FREIGHTDST.Replace("'", "''") + "','" + ALT_SKU + "','" +
                                COUNTRY_OF_ORIGIN.Replace("'", "''") + "','" + BEST_BY_DATE + "','" + BILLING_WEIGHT + "','" + VOLUME.Replace("'", "''") + "','" +
                                PACK_TYPE.Replace("'", "''") + "','" + PROD_NUM + "','" + CUST_NUM + "','" + PACKAGE_WEIGHT + "','" + PACKAGE_WEIGHT_UOM + "','" + PACKAGE_WIDTH + "','" + PACKAGE_HEIGHT + "','" +
                                PACKAGE_LENGTH + "','" + PACKAGE_DIMENSION_UOM + "','" + LOT_NUM + "','" + SERIAL_NUM + "','" + PACKAGE_QTY + "','','" + archivo.ToString().Replace("'", "''") + "'," + IDPersona.ToString() + "," + i;
                    dsox = oData.GetData(conn, tran);

                            // The procedure's first result row must have an error column. "0"
                            // accepts the row; any other value, or no rows at all, marks the row
                            // and fails the file.
                            if (dsox.Tables[0].Rows.Count > 0)
                            {
                                if (dsox.Tables[0].Rows[0]["error"].ToString() =="0")
                                {
                                    xlsd.SetCellValue(i, col, "Datos Procesados");
                                }
                                else
                                {
                                    xlsd.SetCellValue(i, col, "No se Procesaron los Datos");
                                    errores = 1;                                
                                }
                            }

                            else
                            {                                
                                xlsd.SetCellValue(i, col, "No se guardaron los Datos");
                                errores = 1;
                            }
                        }
                    }
                }
                ///termina de guardar los datos y le mando ejecutar el SP_MELVIFEN_GeneraOrdenEntradaImp
                if (errores == 0)
                {
                        // Runs only when no row failed. It receives the user id and the file name,
                        // in the same transaction as the row inserts.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp "+IDPersona+",'" + archivo.ToString().Trim().Replace("'", "''") + "'";
                        dsox = oData.GetData(conn, tran);
                        if (dsox.Tables[0].Rows.Count > 0)                    
                        {
                            if (dsox.Tables[0].Rows[0]["error"].ToString() == "0") { 
                                // Even with error 0, any MELVIFEN_ImportacionCab row for this file
                                // with a non-null imp_Consumo blocks the commit. The select uses
                                // the same transaction, so it sees rows the procedures just wrote.
                                // Example: a row with imp_lineaExcel 7 puts its imp_Consumo text
                                // into cell (7, 50).
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + archivo.ToString().Replace("'", "''") + "' and imp_Consumo is not null";
                                DataSet dsercon;
                                dsercon = oData.GetData(conn, tran);
                                if (dsercon.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow RecordOrdenDetalle in dsercon.Tables[0].Rows)
                                    {
                                        // If imp_lineaExcel is not an integer, int.Parse throws
                                        // and the catch below handles it.
                                        xlsd.SetCellValue(int.Parse(RecordOrdenDetalle["imp_lineaExcel"].ToString().Trim()), col, RecordOrdenDetalle["imp_Consumo"].ToString().Trim());
                                    }
                                    // The rollback happens before the save. The messages are
                                    // already in the workbook in memory, so the log still records
                                    // them.
                                    tran.Rollback();
                                    conn.Close();
                                    xlsd.SetCellValue(1, col, "No se Genero la entrada");
                                    xlsd.Save(@"c:\tmp\log_" + archivo);
                                    return false;
                                }
                                else
                                {
                                    xlsd.SetCellValue(1, col, "Se Genero Entrada");
                                    // This is the only commit: every row was accepted, the
                                    // procedure returned error 0 and no line has a message.
                                    // Control then falls through to return true.
                                    tran.Commit();
                                    conn.Close();
                                    xlsd.Save(@"c:\tmp\log_" + archivo);
                                }
                            }
                            else
                            {
                                
                                // On a non-zero error, any per-line messages are copied to the
                                // sheet in the same way. With or without them, the transaction is
                                // rolled back.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + archivo.ToString().Replace("'", "''") + "' and imp_Consumo is not null";
                                DataSet dsercon;
                                dsercon = oData.GetData(conn, tran);
                                if (dsercon.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow RecordOrdenDetalle in dsercon.Tables[0].Rows)
                                    {
                                        xlsd.SetCellValue(int.Parse(RecordOrdenDetalle["imp_lineaExcel"].ToString().Trim()), col, RecordOrdenDetalle["imp_Consumo"].ToString().Trim());
                                    }
                                    tran.Rollback();
                                    conn.Close();
                                    xlsd.SetCellValue(1, col, "No se Genero la entrada");
                                    xlsd.Save(@"c:\tmp\log_" + archivo);
                                    return false;
                                }
                                else
                                {
                                    tran.Rollback();
                                    xlsd.SetCellValue(1, col, "No se Genero la entrada");
                                    xlsd.Save(@"c:\tmp\log_" + archivo);
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // A generating procedure that returns no rows counts as a failure.
                            tran.Rollback();
                            xlsd.SetCellValue(1, col, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                            xlsd.Save(@"c:\tmp\log_" + archivo);
                            conn.Close();
                            return false;
                        }
                }
                else
                {
                    // At least one row failed and its message is already in column 50, so only the
                    // log is saved before the rollback.
                    xlsd.Save(@"c:\tmp\log_" + archivo);
                    tran.Rollback();
                    conn.Close();
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception, including an empty header cell or an unparsable line number, puts
                // the exception text in (1, 50) and the last statement set on oData in (1, 51).
                xlsd.SetCellValue(1, col, e.ToString());               
                xlsd.SetCellValue(1, col + 1, oData.Sentencia.ToString());
                xlsd.Save(@"c:\tmp\log_" + archivo);
                tran.Rollback();
                conn.Close();
                xlsd.Save(@"c:\tmp\log_" + archivo);
                return false;
            }
        }
        else
        {
            // Without an upload, the opened transaction is discarded and the method still returns
            // true.
            tran.Rollback();
            conn.Close();
        }
        return true;
    }
}
