/*
 * Imports one uploaded spreadsheet of inbound goods as a warehouse entry order, inside a single
 * database transaction that is committed only when every step succeeds. The upload is saved under
 * c:\tmp and checked against earlier imports by file name and against two header captions. Each
 * data row is then validated cell by cell and passed to a staging procedure. If no row failed, a
 * second procedure builds the order. Result messages go into column 41 of the workbook, saved as
 * log_ plus the file name, while ObtenerDatos runs each SQL call on the shared connection and
 * records the last statement for the error log.
 */
#region "Librerias usadas"

using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web.Security;
using System.Data.SqlClient;
using FlexCel;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using ICSharpCode.SharpZipLib.Zip;
using AjaxControlToolkit;

#endregion

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    #region "Metodos"

    /// <summary>
    /// Returns true only when the order procedure reports error "0", no staged row carries an
    /// imp_Consumo value, and the transaction is committed; every other path rolls back and returns
    /// false. The connection string is built from servidorpro and Entidad and kept in str_cnx. Con
    /// and Tran are opened before the upload is checked, so each exit must roll back and close
    /// them.
    /// </summary>
    public bool OrdenDeEntradaArchivoCalranexDallatec(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string  almacen,string servidorpro)
    {

        // Working values for one sheet row, one per column read below. Optional columns assign a
        // default in their else branch, so no value carries over from the previous row. Required
        // columns keep an old value only in rows that are then skipped, because ln_columna is set.
        string lm_cveserv = "";
        string lm_factura = "";
        string lm_plant = "";
        string lm_NOControlFH = "";
        string lm_PartNumber = "";
        string lm_CveAlmacen="";
        string lm_Pedimento = "";
        string lm_Aduana = "";
        string lm_FecPedimento = "";
        string lm_Division = "";
        string lm_Cpais = "";
        string lm_TpCambio = "";
        string lm_Moneda = "";
        string lm_DifCambiar = "";
        string lm_TolTpCambio = "";
        string lm_VTomado = "";
        string lm_4CTomado = "";
        string lm_M2018V2 = "";
        string lm_TotFolios = "";
        string lm_OrderNumber = "";
        string lm_IBMnumRefere = "";
        string lm_cvpred = "";
        string lm_nsolped = "";

        string lm_numdoc = "";
        string lm_fenomeno2 = "";
        string lm_fenomeno3 = "";
        string lm_fecvenimp = "";
        string lm_nopartedesc = "";
        string lm_nparte = "";
        string lm_cvcia = "";
        string lm_cant = "";
        string lm_cve_alm = "";
        string lm_cod_lot = "";
        string lm_cod_lot2 = "";
        string lm_uninternas = "";
        string lm_ordendecompra = "";
        string lm_SerialIBM = "";
        string lm_DIRECCION = "";
        DataSet dsDatos = new DataSet();
        // Upload folder; the file name is appended below, and the log copy is written to the same
        // folder with a log_ prefix.
        string directorio = "c:\\tmp\\" ;
        string nombrearchivo = "";
        string lm_directorioimportacionPOST = "";
        int ln_lineasarchivo = 0;
        int ln_linea = 0;
        // Reset for each row and set to 1 when that row lacks a required cell, which keeps the row
        // out of the staging call.
        int ln_columna = 0;
        // Becomes 1 once any row lacks a required cell or is rejected by the staging procedure; it
        // decides at the end whether the order is generated.
        int ln_error = 0;
        // Counts rows whose first cell is empty and ends the scan after enough of them; see the
        // loop.
        int ln_vacias = 0;
        // Return value; set to true only right after the commit.
        bool lb_generada = false;
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection  Con;  
        IDbTransaction Tran;
        Con = new SqlConnection(str_cnx);
        Con.Open();
        // The transaction spans the duplicate check, every staging call and the order generation,
        // so a rollback undoes all work done for this file.
        Tran = Con.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            // GetFileName drops any client-side path, so only the bare name is joined to c:\tmp
            // and sent to the database as the file key.
            nombrearchivo = System.IO.Path.GetFileName(fuLEnt.FileName);
            directorio += nombrearchivo;
            // The file is written to disk before the duplicate check, so even a refused upload is
            // stored under c:\tmp.
            fuLEnt.SaveAs(directorio);
            // The true argument lets Save overwrite a log_ file left by an earlier run of the same
            // file name.
            XlsFile xls = new XlsFile(true);
            // A name already present in melvifen_importacioncab means the file was imported
            // before. The match is on the trimmed name only, so a new upload under the same name
            // is refused whatever its content.
            DataSet dsImp = ObtenerDatos(Con, Tran, "select * from melvifen_importacioncab where imp_archivo=@p0", nombrearchivo.ToString().Trim());
            if (dsImp.Tables[0].Rows.Count>0)
            {
                xls.Open("c:\\tmp\\" + nombrearchivo);
                // Messages go to row 1, column 41, and the annotated workbook is saved as a
                // separate log_ copy; the uploaded file itself is not changed.
                xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + nombrearchivo);
                Tran.Rollback();
                Con.Close();
                return false;
            }
            
            try
            {
                xls.Open("c:\\tmp\\" + nombrearchivo);
                ln_linea = 1;
                // Checks the caption text of cells (1,1) and (1,38). An empty header cell returns
                // null and ToString throws, which lands in the catch block and is logged there.
                if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls.Open("c:\\tmp\\" + nombrearchivo);
                    xls.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + nombrearchivo);
                    Tran.Rollback();
                    Con.Close();
                    return false;

                }
                if (xls.GetCellValue(1, 38).ToString() != "Moneda unitaria de valor factura BPM")
                {
                    xls.Open("c:\\tmp\\" + nombrearchivo);
                    xls.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + nombrearchivo);
                    Tran.Rollback();
                    Con.Close();
                    return false;
                }
                // Rows are read from 2 up to RowCount, since row 1 is the header. Row and column
                // indices for GetCellValue and SetCellValue are 1-based.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    ln_columna = 0;
                    {
                        // A row counts as blank when column 1 is empty. ln_vacias is reset only by
                        // a value in one of columns 25 to 39, not by column 1 alone. Example: with
                        // no reset, blank rows one to ten raise the count to 10, and the eleventh
                        // blank row hits the break.
                        if (xls.GetCellValue(i, 1) == null)
                        {
                            if (ln_vacias==10)
                                break;
                            ln_vacias++;
                        }
                        else 
                        {
                            // For a required cell left empty, the row gets a message in column 41
                            // and both error flags are set. The remaining cells are still read, so
                            // the last missing cell decides the message.
                            if (xls.GetCellValue(i, 1) != null)
                                lm_cveserv = xls.GetCellValue(i, 1).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario la Clave de Servicio");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 2) != null)
                                lm_factura = xls.GetCellValue(i, 2).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario la Factura");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 3) != null)
                                lm_NOControlFH = xls.GetCellValue(i, 3).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario el Order number");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 4) != null)
                                lm_PartNumber = xls.GetCellValue(i, 4).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Numero de Control FENRADEX");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            // Optional cell; an empty cell becomes an empty string.
                            if (xls.GetCellValue(i, 5) != null)
                                lm_plant = xls.GetCellValue(i, 5).ToString();
                            else
                                lm_plant = "";
                            if (xls.GetCellValue(i, 6) != null)
                                lm_CveAlmacen = xls.GetCellValue(i, 6).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Clave Almacen");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 7) != null)
                                lm_Pedimento = xls.GetCellValue(i, 7).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Pedimento de Importacion");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 8) != null)
                                lm_Aduana = xls.GetCellValue(i, 8).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Aduana de Salida");
                                ln_error = 1;
                                ln_columna=1;
                            }

                            // Column 9 holds an Excel date serial. SQL Server adds that many days
                            // to the base date in the query, and style 112 formats the result as
                            // yyyymmdd inside char(15): eight digits followed by trailing spaces.
                            // A cell that is not a number makes convert(float) fail, and the catch
                            // block then aborts the whole import.
                            if (xls.GetCellValue(i, 9) != null)
                            {
                                DataSet dsfecha = ObtenerDatos(Con, Tran, "SELECT  convert(char(15),DATEADD (DAY,convert(float,@p0),'18991230'),112)", xls.GetCellValue(i, 9).ToString());
                                lm_FecPedimento = dsfecha.Tables[0].Rows[0][0].ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Fecha de Pedimento de Importacion");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i,10)!=null)
                                lm_Division = xls.GetCellValue(i, 10).ToString();
                            else
                                lm_Division = "";
                            if (xls.GetCellValue(i, 11) != null)
                                lm_Cpais = xls.GetCellValue(i, 11).ToString();
                            else
                                lm_Cpais="";
                            // Some defaults for empty optional cells are not empty strings: the
                            // exchange rate becomes "1", the tolerance "0" and column 16 "L".
                            if (xls.GetCellValue(i, 12) != null)
                                lm_TpCambio = xls.GetCellValue(i, 12).ToString();
                            else
                                lm_TpCambio="1";

                            if (xls.GetCellValue(i, 13) != null)
                                lm_Moneda = xls.GetCellValue(i, 13).ToString();
                            else
                                lm_Moneda="";
                            if (xls.GetCellValue(i, 14) != null)
                                lm_DifCambiar = xls.GetCellValue(i, 14).ToString();
                            else
                                lm_DifCambiar="";
                            if (xls.GetCellValue(i, 15) != null)
                                lm_TolTpCambio = xls.GetCellValue(i, 15).ToString();
                            else
                                lm_TolTpCambio="0";
                            if (xls.GetCellValue(i, 16) != null)
                                lm_VTomado = xls.GetCellValue(i, 16).ToString();
                            else
                                lm_VTomado = "L";
                            if (xls.GetCellValue(i, 17) != null)
                                lm_4CTomado = xls.GetCellValue(i, 17).ToString();
                            else
                                lm_4CTomado = "0";
                            if (xls.GetCellValue(i, 18) != null)
                                lm_M2018V2 = xls.GetCellValue(i, 18).ToString();
                            else
                                lm_M2018V2 = "";
                            if (xls.GetCellValue(i, 19) != null)
                                lm_TotFolios = xls.GetCellValue(i, 19).ToString();
                            else
                                lm_TotFolios = "0";
                            if (xls.GetCellValue(i, 20) != null)
                                lm_OrderNumber = xls.GetCellValue(i, 20).ToString();
                            else
                                lm_OrderNumber = "";
                            
                            if (xls.GetCellValue(i, 21) != null)
                                lm_IBMnumRefere = xls.GetCellValue(i, 21).ToString();
                            else
                                lm_IBMnumRefere = "";
                            if (xls.GetCellValue(i, 22) != null)
                                lm_cvpred = xls.GetCellValue(i, 22).ToString();
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Clave Producto");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 23) != null)
                                lm_nsolped = xls.GetCellValue(i, 23).ToString();
                            else
                                lm_nsolped = "";
                            
                            if (xls.GetCellValue(i, 24) != null)
                                lm_fenomeno2 = xls.GetCellValue(i, 24).ToString();
                            else
                                lm_fenomeno2 = "";
                            // From column 25 on, any non-empty cell also resets ln_vacias, so a
                            // populated row restarts the blank-row count.
                            if (xls.GetCellValue(i, 25) != null)
                            { lm_fenomeno3 = xls.GetCellValue(i, 25).ToString(); ln_vacias = 0; }
                            else
                                lm_fenomeno3 = "";
                            if (xls.GetCellValue(i,26) != null)
                            { lm_numdoc = xls.GetCellValue(i, 26).ToString(); ln_vacias = 0; }
                            else
                                lm_numdoc = "";
                            if (xls.GetCellValue(i,27) != null)
                            { lm_fecvenimp = xls.GetCellValue(i, 27).ToString(); ln_vacias = 0; }
                            else
                                lm_fecvenimp = "";
                            if (xls.GetCellValue(i,28) != null)
                            { lm_nopartedesc = xls.GetCellValue(i, 28).ToString(); ln_vacias = 0; }
                            else
                                lm_nopartedesc = "";
                            if (xls.GetCellValue(i,29) != null)
                            { lm_cvcia = xls.GetCellValue(i, 29).ToString(); ln_vacias = 0; }
                            else
                                lm_cvcia = "";
                            // The quantity is required and kept as the cell text; it is not
                            // checked as a number here, so the staging procedure receives a
                            // string.
                            if (xls.GetCellValue(i, 30) != null)
                            { lm_cant = xls.GetCellValue(i, 30).ToString(); ln_vacias = 0; }
                            else
                            {
                                xls.SetCellValue(i,41,"Es necesario Cantidad ");
                                ln_error = 1;
                                ln_columna=1;
                            }
                            if (xls.GetCellValue(i, 31) != null)
                            { lm_cve_alm = xls.GetCellValue(i, 31).ToString(); ln_vacias = 0; }
                            else
                                lm_cve_alm = "0";
                            if (xls.GetCellValue(i, 32) != null)
                            { lm_cod_lot = xls.GetCellValue(i, 32).ToString(); ln_vacias = 0; }
                            else
                                lm_cod_lot = "";
                            if (xls.GetCellValue(i, 33) != null)
                            { lm_cod_lot2 = xls.GetCellValue(i, 33).ToString(); ln_vacias = 0; }
                            else
                                lm_cod_lot2 = "0";
                            if (xls.GetCellValue(i, 34) != null)
                            { lm_nparte = xls.GetCellValue(i, 34).ToString(); ln_vacias = 0; }
                            else
                                lm_nparte = "";
                            if (xls.GetCellValue(i, 35) != null)
                            { lm_uninternas = xls.GetCellValue(i, 35).ToString(); ln_vacias = 0; }
                            else
                            {
                                xls.SetCellValue(i, 40, "Ubicacion");
                                ln_error = 1;
                                ln_columna = 1;
                            }
                            // Column 36 is converted from a date serial in the same way as column
                            // 9, but an empty cell is allowed and yields an empty string.
                            if (xls.GetCellValue(i, 36) != null)
                            { 
                                DataSet dsfecv = ObtenerDatos(Con, Tran, "SELECT  convert(char(15),DATEADD (DAY,convert(float,@p0),'18991230'),112)", xls.GetCellValue(i, 36).ToString()); 
                                lm_ordendecompra = dsfecv.Tables[0].Rows[0][0].ToString(); 
                                ln_vacias = 0; }
                            else
                                lm_ordendecompra = "";
                            if (xls.GetCellValue(i, 37) != null)
                            { lm_SerialIBM = xls.GetCellValue(i, 37).ToString(); ln_vacias = 0; }
                            else
                                lm_SerialIBM = "0";
                            // An empty column 38 becomes the four-letter text "null", not a
                            // database NULL, because ObtenerDatos maps only a C# null to DBNull.
                            if (xls.GetCellValue(i, 38) != null)
                            { lm_DIRECCION = xls.GetCellValue(i, 38).ToString(); ln_vacias = 0; }
                            else
                                lm_DIRECCION = "null";
                            if (xls.GetCellValue(i, 39) != null)
                            { lm_directorioimportacionPOST = xls.GetCellValue(i, 39).ToString(); ln_vacias = 0; }
                            else
                                lm_directorioimportacionPOST = "";
                            // Only rows with every required cell reach the staging procedure.
                            if (ln_columna == 0)
                            {
                                // Binds 41 values by position to @p0 through @p40. The list ends
                                // with the trimmed column 39 text, the file name, IDPersona and
                                // the sheet row index i.
                                dsDatos = ObtenerDatos(Con, Tran, "execute sp_MELVIFEN_importacionAsn @p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,"
                                       + "@p14,@p15,@p16,@p17,@p18,@p19,@p20,@p21,@p22,@p23,@p24,@p25,@p26,@p27,"
                                       + "@p28,@p29,@p30,@p31,@p32,@p33,@p34,@p35,@p36,@p37,@p38,@p39,@p40",
                                       lm_cveserv, lm_factura, lm_NOControlFH, lm_PartNumber, lm_plant, lm_CveAlmacen,
                                       lm_Pedimento, lm_Aduana, lm_FecPedimento, lm_Division, lm_Cpais, lm_TpCambio,
                                       lm_DifCambiar, lm_TolTpCambio, lm_VTomado, lm_4CTomado, lm_M2018V2, lm_TotFolios,
                                       lm_OrderNumber, lm_IBMnumRefere, lm_cvpred, lm_nsolped, lm_fenomeno2,
                                       lm_fenomeno3, lm_numdoc, lm_fecvenimp, lm_nopartedesc, lm_cvcia, lm_cant,
                                       lm_cve_alm, lm_cod_lot, lm_cod_lot2, lm_nparte, lm_uninternas,
                                       lm_ordendecompra, lm_SerialIBM, lm_DIRECCION, lm_directorioimportacionPOST.Trim(), nombrearchivo.ToString(), IDPersona, i);
                                // The procedure's first result set must have an error column, and
                                // "0" in its first row means the row was staged. Any other value,
                                // or no rows at all, fails the file. The loop still continues, so
                                // every row gets its own message.
                                if (dsDatos.Tables[0].Rows.Count > 0)
                                {
                                    if (dsDatos.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        xls.SetCellValue(i, 41, "Datos Procesados");
                                    }
                                    else
                                    {
                                        xls.SetCellValue(i, 41, "No se Procesaron los Datos");
                                        ln_error = 1;
                                    }
                                }
                                else
                                {
                                    xls.SetCellValue(i, 41, "No se guardaron los Datos");
                                    ln_error = 1;
                                }
                            }
                        }
                    }
                }
                // The order is generated only if no row failed. Otherwise the annotated log is
                // saved and everything staged is rolled back.
                if (ln_error==0)
                {
                    // Runs in the same transaction, so it sees the rows staged above even though
                    // nothing is committed yet.
                    dsDatos = ObtenerDatos(Con, Tran, "execute sp_MELVIFEN_GeneraOrdenEntradaImp @p0,@p1", IDPersona, nombrearchivo.ToString().Trim());
                    if (dsDatos.Tables[0].Rows.Count > 0)
                    {
                        if (dsDatos.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Se guardaron los Datos Correctamente
                            DataSet dslineas = ObtenerDatos(Con, Tran, "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo=@p0 and imp_Consumo is not null", nombrearchivo.ToString());
                            // The lookup runs before Rollback, so it can still read rows written
                            // in this transaction. Any row with imp_Consumo set blocks the order.
                            // Its text is copied into column 41 of the sheet row named by
                            // imp_lineaExcel, which must parse as an int.
                            if (dslineas.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dslineas.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()),41,dr["imp_Consumo"].ToString().Trim());
                                }
                                Tran.Rollback();
                                Con.Close();
                                xls.SetCellValue(1,41,"No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombrearchivo);
                            }
                            else
                            {
                                // No staged row carries an imp_Consumo value, so the work is
                                // committed and the method will return true.
                                xls.SetCellValue(1,41,"Se Genero Entrada");
                                Tran.Commit();
                                lb_generada = true;
                                Con.Close();
                                xls.Save("c:\\tmp\\log_" + nombrearchivo);    
                            }
                            
                        }
                        else
                        {
                            //No se Guardaron los Datos, Mostrar error
                            DataSet dslineas = ObtenerDatos(Con, Tran, "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo=@p0 and imp_Consumo is not null", nombrearchivo.ToString());
                            // Gives the same per-row feedback as the success branch, here
                            // explaining the failure the order procedure reported.
                            if (dslineas.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dslineas.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), 41, dr["imp_Consumo"].ToString().Trim());
                                }
                                Tran.Rollback();
                                Con.Close();
                                xls.SetCellValue(1, 41, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombrearchivo);
                                
                            }
                            else
                            {
                                // Failure without row detail: only the summary in row 1 is
                                // written.
                                Tran.Rollback();
                                xls.SetCellValue(1, 41, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombrearchivo);
                                Con.Close();
                            }
                            
                        }
                    }
                    else
                    {
                        // An empty result from the order procedure counts as failure.
                        Tran.Rollback();
                        xls.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + nombrearchivo);
                        Con.Close();
                    }
                        
                    
                    
                    
                }
                else
                {
                    // Row failures: the log keeps the per-row messages from the scan, and the
                    // rollback discards whatever the staging procedure wrote for the valid rows.
                    xls.Save("c:\\tmp\\log_" + nombrearchivo);
                    Tran.Rollback();
                    Con.Close();
                }
            }                                                              

            catch (Exception excp) 
            {
                // Any exception, whether from SQL or from a malformed cell, is logged as follows.
                // Its full text goes to row 1, column 41, and the last statement sent through
                // ObtenerDatos goes to column 42. The transaction is then rolled back and false
                // returned.
                xls.SetCellValue(1,41,excp.ToString());
                xls.SetCellValue(1,42,oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + nombrearchivo);
                Tran.Rollback();
                Con.Close();
                xls.Save("c:\\tmp\\log_" + nombrearchivo);
                return false;     
            }  
        }
        else
        {
            // No upload: the transaction opened above is rolled back unused, and the method
            // returns false because lb_generada is still false.
            Tran.Rollback();
            Con.Close();
        }
        return lb_generada;

    }

    private DataSet ObtenerDatos(IDbConnection Con, IDbTransaction Tran, string sentencia, params object[] valores)
    {
        // Stored before execution, so the caller's catch block can log the statement that was
        // running when an error was thrown.
        oData.Sentencia = sentencia;
        using (SqlCommand cmd = new SqlCommand(sentencia, (SqlConnection)Con, (SqlTransaction)Tran))
        {
            for (int n = 0; n < valores.Length; n++)
                cmd.Parameters.AddWithValue("@p" + n, valores[n] ?? (object)DBNull.Value);
            DataSet ds = new DataSet();
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                // Fill adds one DataTable per result set. Callers read Tables[0], so each
                // statement they pass must return at least one result set.
                da.Fill(ds);
            }
            return ds;
        }
    }
    #endregion
}    
