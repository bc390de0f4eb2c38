/*
 * Imports one spreadsheet of entry rows into the database and builds an entry order from them only
 * if every row is accepted, writing a result for each row to a log copy of the workbook. The main
 * method first saves the upload under c:\tmp and rejects a file name that already appears in
 * melvifen_importacioncab. It then checks two header cells and walks the data rows, validating
 * each row's cells and sending each valid row to sp_MELVIFEN_importacionAsn. After the loop it
 * calls sp_MELVIFEN_GeneraOrdenEntradaImp and commits only on a clean result. All SQL runs on one
 * connection and one transaction opened at the start, and TextoSql and NumeroSql prepare values
 * for embedding in the SQL text.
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
using System.Drawing.Text;
using System.Transactions;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Globalization; 
public partial class clsMELVIFEN_Imp_Ordenentrada:clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns true after the single commit, or straight away when the uploader holds no file. Each
    /// path that returns false first rolls back the transaction and closes the connection. Its
    /// reasons go into column icolError of the workbook, which is saved as log_ plus the upload
    /// name in c:\tmp, so the caller reads the details from that file rather than from the return
    /// value.
    /// </summary>
    public bool OrdenDeEntradaArchivoCalranexPreventa(string Server_MapPath, string IDPersona,AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen,string servidorpro) 
    {

        //Variables
        string ls_cveServicio="";
        // These hold columns 2 to 44 of the current row in column order, with ls_cveServicio above
        // as column 1. Optional cells are reset to "" when empty. Empty required cells keep the
        // previous row's value, but the row is then flagged and never sent to the procedure.
        string ls_referencia="";
        string ls_factura="";
        string ls_clavedoc="";
        string ls_pedimentoOrigen = "";
        string ls_fechaPagoOrigen = "";
        string ls_pedimentoDestino = "";
        string ls_fechaPagoDestino="";
        string ls_proveedor = "";
        string ls_pedimentoEntrada = "";
        string ls_fechaPagoEntrada = "";
        string ls_almacen = "";
        string ls_pedimentoExportacion = "";
        string ls_fechaPagoExportacion = "";
        string ls_clavePedimento = "";
        string ls_guiaMaster = "";
        string ls_guiaHouse = "";
        string ls_claveProducto = "";        
        string ls_npedImpDest="";
        string ls_fechaFabricacion = "";
        string ls_fechaPagoImpDest = "";
        string ls_cvePedimentoPartida = "";
        string ls_guiaMasterPartida = "";
        string ls_guiaHousePartida = "";
        string ls_columna25 = "";
        string ls_claveProductoPartida = "";
        string ls_columna27 = "";
        string ls_columna28 = "";
        string ls_columna29 = "";
        string ls_columna30 = "";
        string ls_columna31 = "";
        string ls_columna32 = "";
        string ls_columna33 = "";
        string ls_cantidad="";
        string ls_columna35 = "";
        string ls_columna36 = "";
        string ls_columna37 = "";
        string ls_columna38 = "";
        string ls_cveUbicacion = "";
        string ls_fechaCaducidad="";
        string ls_cons = "";
        string ls_columna42 = "";
        string ls_noserie="";
        string ls_seriefabrica="";

        // Upload file name without a folder. It names the temp copy and the log_ file, drives the
        // duplicate check, and is passed to both stored procedures as the key that groups this
        // import's rows.
        string ls_archivo = "";
        System.Data.DataSet ldsResultado = new DataSet();
        // Base folder for the upload; the later Open and Save calls repeat the same folder as a
        // literal instead of using this variable.
        string ls_ruta = "c:\\tmp\\";

        // File-level failure flag. It starts at 0 and becomes 1 as soon as any row fails
        // validation or is rejected by the procedure, and nothing sets it back. A single bad row
        // therefore blocks order generation for the whole file.
        int rowslog = 0;
        // Row-level flag, cleared at the start of each row. A value of 1 means a required cell was
        // missing or the serial-number rule failed, so the row is not sent to
        // sp_MELVIFEN_importacionAsn.
        int ncolumnaerror = 0;
        // Counts rows whose column 1 is empty; it decides when the row loop gives up on the rest
        // of the sheet.
        int noservicio = 0;
        // Column 50 of each row receives that row's result text, and row 1 of the same column
        // receives the file-level result. The catch block also uses column 51 for the failing SQL.
        int icolError = 50;

        // The connection string is built from the trimmed server and entity names and stored in
        // the inherited str_cnx field.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        //Creamos coneccion
        System.Data.IDbConnection IDC = new System.Data.SqlClient.SqlConnection(str_cnx);
        IDC.Open();
        // Every query below passes IDC and IDT to oData.GetData, so the duplicate check, the date
        // conversion and both procedures share this one transaction and commit or roll back
        // together.
        IDbTransaction IDT = IDC.BeginTransaction();



        // With no file attached, nothing below runs and the method goes directly to the final
        // return true.
        if (fuLEnt.HasFile)
        { 
            //Validaciones
            //primero valida el archivo

            ls_archivo = fuLEnt.FileName;
            ls_ruta = ls_ruta + ls_archivo;
            // The uploaded bytes are written to c:\tmp under their original name; FlexCel opens
            // that copy and the log is saved next to it.
            fuLEnt.SaveAs(ls_ruta);

            // The true argument lets FlexCel's Save overwrite an existing log_ file, for example
            // one left by an earlier rejected attempt with the same name.
            XlsFile xls = new XlsFile(true);

            //Validamos que no se haya cargado anteriormente el archivo
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + TextoSql(ls_archivo.ToString().Trim()) + "'";
            // Any row in melvifen_importacioncab whose imp_archivo equals this trimmed,
            // quote-doubled file name rejects the upload. Sending the same data again therefore
            // needs a different file name.
            DataSet ds = oData.GetData(IDC, IDT);
            if (ds.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + ls_archivo);
                // Row 1 of the result column carries messages that concern the whole file, since
                // there is no data row to attach them to.
                xls.SetCellValue(1, icolError, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                IDT.Rollback();
                IDC.Close();
                return false;
            }

            // Only the steps from here on are guarded. A failure while saving the upload or
            // running the duplicate query is not caught by this block.
            try
            {

                // Row 1 is the header row. Column 1 must read exactly "Clave de Servicio" and
                // column 44 exactly "Serie Fabrica", or the file is refused before any row is
                // processed.
                xls.Open(@"c:\tmp\" + ls_archivo);
                //Validamos formato del archivo 
                if(xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls.Open(@"c:\tmp\" + ls_archivo);
                    xls.SetCellValue(1, icolError, "Archivo con formato incorrecto en la columna 1");
                    xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                    IDT.Rollback();
                    IDC.Close();
                    return false;
                }

                if (xls.GetCellValue(1, 44).ToString() != "Serie Fabrica")
                {
                    xls.Open(@"c:\tmp\" + ls_archivo);
                    xls.SetCellValue(1,icolError, "Archivo con formato incorrecto en la columna 44");
                    xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                    IDT.Rollback();
                    IDC.Close();
                    return false;
                }

              
                //para cada renglon del archivo excel
                for (int rows = 2; rows <= xls.RowCount; rows++)
                {

                    // Reset per row so that one row's missing cell does not stop the next row from
                    // being sent.
                    ncolumnaerror = 0;
                    // An empty column 1 does not count as an error; it only advances the counter.
                    // Trace: ten counted empty rows raise noservicio to 10, and the eleventh one
                    // leaves the loop, so rows after it are never read. The counter resets only
                    // when a row with column 1 filled also has a value in any of columns 29 to 44.
                    // Empty rows separated by rows lacking those columns therefore keep adding up.
                    if (xls.GetCellValue(rows, 1) == null)
                    {
                        if (noservicio == 10)
                        {
                            break;
                           
                        }
                        else
                        {
                            noservicio = noservicio + 1;
                            
                        }



                    }
                    else
                    {
                               

                 
                    //Validamos datos del archivo
                    if (xls.GetCellValue(rows, 1) != null)
                        {
                            // Column 1 is known to be present on this branch, so the service key
                            // is always taken from the cell here.
                            ls_cveServicio = xls.GetCellValue(rows, 1).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows,icolError, "Es necesario la Clave de Servicio");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        // Columns 2, 3, 4, 6, 7, 9, 22, 23, 24, 26, 34 and 39 are required. An
                        // empty one writes a message to column 50 and sets both flags. Because
                        // every message for a row goes to the same cell, only the last one written
                        // stays visible when several cells are missing.
                        if (xls.GetCellValue(rows, 2) != null)
                        {
                            ls_referencia = xls.GetCellValue(rows, 2).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesaria la referencia");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 3) != null)
                        {
                            ls_factura = xls.GetCellValue(rows, 3).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario la Factura ");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 4) != null)
                        {
                            ls_clavedoc = xls.GetCellValue(rows, 4).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Numero de Control FENRADEX");
                            rowslog = 1;
                            ncolumnaerror = 1;

                        }
                        // Optional columns such as 5 and 8 are reset to "" when empty, so a blank
                        // cell is sent as an empty string rather than as the previous row's value.
                        if (xls.GetCellValue(rows, 5) != null)
                        {
                            ls_pedimentoOrigen = xls.GetCellValue(rows, 5).ToString();
                        }
                        else
                        {
                            ls_pedimentoOrigen = "";
                        }
                        if (xls.GetCellValue(rows, 6) != null)
                        {
                            ls_fechaPagoOrigen = xls.GetCellValue(rows, 6).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Clave Almacen");
                            rowslog = 1;
                            ncolumnaerror = 1;

                        }
                        if (xls.GetCellValue(rows, 7) != null)
                        {
                            ls_pedimentoDestino = xls.GetCellValue(rows, 7).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Pedimento de Exportacion");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 8) != null)
                        {
                            ls_fechaPagoDestino = xls.GetCellValue(rows, 8).ToString();
                        }
                        else
                        {
                            ls_fechaPagoDestino = "";
                        }
                        if (xls.GetCellValue(rows, 9) != null)
                        {
                            ls_proveedor = xls.GetCellValue(rows, 9).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Fecha de Pago Pedimento de exportacion");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 10) != null)
                        {
                            ls_pedimentoEntrada = xls.GetCellValue(rows, 10).ToString();
                        } 
                        else
                        {
                             ls_pedimentoEntrada="";
                        }
                        if (xls.GetCellValue(rows, 11) != null)
                        {
                            ls_fechaPagoEntrada = xls.GetCellValue(rows, 11).ToString();
                        }
                        else
                        {
                            ls_fechaPagoEntrada = "";
                        }
                        if (xls.GetCellValue(rows, 12) != null)
                        {
                            ls_almacen = xls.GetCellValue(rows, 12).ToString();                            
                        }
                        else
                        {
                            ls_almacen = "";
                        } 
                        if (xls.GetCellValue(rows, 13) != null)
                        {
                            ls_pedimentoExportacion = xls.GetCellValue(rows, 13).ToString();
                        }
                        else
                        {
                            ls_pedimentoExportacion = "";
                        }
                        if (xls.GetCellValue(rows, 14) != null)
                        {
                            ls_fechaPagoExportacion = xls.GetCellValue(rows, 14).ToString();
                        }
                        else
                        {
                            ls_fechaPagoExportacion = "";
                        }
                        if (xls.GetCellValue(rows, 15) != null)
                        {
                            ls_clavePedimento = xls.GetCellValue(rows, 15).ToString();
                        }
                        else
                        {
                            ls_clavePedimento = "";
                        }
                        if (xls.GetCellValue(rows, 16) != null)
                        {
                            ls_guiaMaster = xls.GetCellValue(rows, 16).ToString();
                        }
                        else
                        {
                            ls_guiaMaster="";
                        }
                        if (xls.GetCellValue(rows, 17) != null)
                        {
                            ls_guiaHouse = xls.GetCellValue(rows, 17).ToString();
                        }
                        else
                        {
                            ls_guiaHouse ="";
                        }
                        if (xls.GetCellValue(rows, 18) != null)
                        {
                            ls_claveProducto = xls.GetCellValue(rows, 18).ToString();
                        }
                        else
                        {
                            ls_claveProducto = "";
                        }
                        if (xls.GetCellValue(rows, 19) != null)
                        {
                            ls_npedImpDest = xls.GetCellValue(rows, 19).ToString();
                        }
                        else
                        {
                            ls_npedImpDest = "";
                        }
                        if (xls.GetCellValue(rows, 20) != null)
                        {
                            ls_fechaFabricacion = xls.GetCellValue(rows, 20).ToString();
                        }
                        else
                        {
                            ls_fechaFabricacion = "";
                        }
                        if (xls.GetCellValue(rows, 21) != null)
                        {
                            ls_fechaPagoImpDest = xls.GetCellValue(rows, 21).ToString();
                        }
                        else
                        {
                            ls_fechaPagoImpDest = "";                        
                        }
                        if (xls.GetCellValue(rows, 22) != null)
                        {
                            ls_cvePedimentoPartida = xls.GetCellValue(rows, 22).ToString();
                        }
                        else
                        {
                            ls_cvePedimentoPartida = "";
                            xls.SetCellValue(rows, icolError, "Es necesario  la Clave de Pedimento");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 23) != null)
                        {
                            ls_guiaMasterPartida = xls.GetCellValue(rows, 23).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Guía Master");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 24) != null)
                        {
                            ls_guiaHousePartida = xls.GetCellValue(rows, 24).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Guía House");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 25) != null)
                        {
                            ls_columna25 = xls.GetCellValue(rows, 25).ToString();
                        }
                        else
                        {
                            ls_columna25 = "";
                        }
                        if (xls.GetCellValue(rows, 26) != null)
                        {
                            ls_claveProductoPartida = xls.GetCellValue(rows, 26).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesaria la Clave de Producto");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 27) != null)
                        {
                            ls_columna27 = xls.GetCellValue(rows, 27).ToString();
                        }
                        else
                        {
                            ls_columna27 = "";
                        }
                        if (xls.GetCellValue(rows, 28) != null)
                        {
                            ls_columna28 = xls.GetCellValue(rows, 28).ToString();
                        }
                        else
                        {
                            ls_columna28 = "";
                        }
                        if (xls.GetCellValue(rows, 29) != null)
                        {
                            ls_columna29 = xls.GetCellValue(rows, 29).ToString();
                            // A value in any of columns 29 to 44 resets the empty-row counter,
                            // which is what keeps a long sheet with occasional blank rows from
                            // being cut off early.
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna29 = "";
                        }
                        if (xls.GetCellValue(rows, 30) != null)
                        {
                            ls_columna30 = xls.GetCellValue(rows, 30).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna30 = "";
                        }
                        if (xls.GetCellValue(rows, 31) != null)
                        {
                            ls_columna31 = xls.GetCellValue(rows, 31).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna31 = "";
                        }
                        if (xls.GetCellValue(rows, 32) != null)
                        {
                            ls_columna32 = xls.GetCellValue(rows, 32).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna32 = "";
                        }
                        if (xls.GetCellValue(rows, 33) != null)
                        {
                            ls_columna33 = xls.GetCellValue(rows, 33).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna33 = "";
                        }
                        if (xls.GetCellValue(rows, 34) != null)
                        {
                            ls_cantidad = xls.GetCellValue(rows, 34).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario Cantidad de la partida");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 35) != null)
                        {
                            ls_columna35 = xls.GetCellValue(rows, 35).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna35 = "";
                        }
                        if (xls.GetCellValue(rows, 36) != null)
                        {
                            ls_columna36 = xls.GetCellValue(rows, 36).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna36 = "";
                        }
                        if (xls.GetCellValue(rows, 37) != null)
                        {
                            ls_columna37 = xls.GetCellValue(rows, 37).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna37 = "";
                        }
                        if (xls.GetCellValue(rows, 38) != null)
                        {
                            ls_columna38 = xls.GetCellValue(rows, 38).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna38 = "";
                        }
                        if (xls.GetCellValue(rows, 39) != null)
                        {
                            ls_cveUbicacion = xls.GetCellValue(rows, 39).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(rows, icolError, "Es necesario establecer la Ubicacion ");
                            rowslog = 1;
                            ncolumnaerror = 1;
                        }
                        if (xls.GetCellValue(rows, 40) != null)
                        {
                            //consulta por dias y nos da la fecha
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + NumeroSql(xls.GetCellValue(rows, 40).ToString()) + ",'18991230'),112)";
                            DataSet dsfecha = oData.GetData(IDC, IDT);
                            // The conversion query returns one row with one column, and that
                            // single value becomes the expiry string sent to the procedure.
                            ls_fechaCaducidad = dsfecha.Tables[0].Rows[0][0].ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_fechaCaducidad = "";                        
                        }
                        if (xls.GetCellValue(rows, 41) != null)
                        {
                            ls_cons = xls.GetCellValue(rows, 41).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_cons = "";
                        }
                        if (xls.GetCellValue(rows, 42) != null)
                        {
                            ls_columna42 = xls.GetCellValue(rows, 42).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_columna42 = "";
                        }
                        if (xls.GetCellValue(rows, 43) != null)
                        {
                            ls_noserie = xls.GetCellValue(rows, 43).ToString();
                            noservicio = 0;
                            // A filled serial number in column 43 requires the quantity in column
                            // 34 to read exactly "1" after trimming. A quantity of 2, for example,
                            // sets the message and flags the row.
                            if (xls.GetCellValue(rows, 34).ToString().Trim() != "1")
                            {
                                xls.SetCellValue(rows, icolError, "La cantidad de esta serie no puede ser mayor a uno");
                                rowslog = 1;
                                ncolumnaerror = 1;
                            }
                        }
                        else
                        {
                            ls_noserie = "";
                        }
                        if (xls.GetCellValue(rows, 44) != null)
                        {
                            ls_seriefabrica = xls.GetCellValue(rows, 44).ToString();
                            noservicio = 0;
                        }
                        else
                        {
                            ls_seriefabrica = "";
                        }

                        // Rows with a missing required cell are skipped here but are still counted
                        // through rowslog, so the file as a whole will not produce an entry order.
                        if (ncolumnaerror == 0)
                        {
                            //ejecuta consultas
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + TextoSql(ls_cveServicio) + "','" + TextoSql(ls_referencia) + "','" + TextoSql(ls_factura) + "','" + TextoSql(ls_clavedoc) + "','" + TextoSql(ls_pedimentoOrigen) + "','" + TextoSql(ls_fechaPagoOrigen) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(ls_pedimentoDestino) + "','" + TextoSql(ls_fechaPagoDestino) + "','" + TextoSql(ls_proveedor) + "','" + TextoSql(ls_pedimentoEntrada) + "','" + TextoSql(ls_fechaPagoEntrada) + "','" + TextoSql(ls_almacen) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(ls_fechaPagoExportacion) + "','" + TextoSql(ls_clavePedimento) + "','" + TextoSql(ls_guiaMaster) + "','" + TextoSql(ls_guiaHouse) + "','" + TextoSql(ls_claveProducto) + "','" + TextoSql(ls_npedImpDest) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(ls_fechaFabricacion) + "','" + TextoSql(ls_fechaPagoImpDest) + "','" + TextoSql(ls_cvePedimentoPartida) + "','" + TextoSql(ls_guiaMasterPartida) + "','" + TextoSql(ls_guiaHousePartida) + "','" + TextoSql(ls_columna25) + "','" + TextoSql(ls_claveProductoPartida) + "','" + TextoSql(ls_columna27) + "','" + TextoSql(ls_columna28) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(ls_columna29) + "','" + TextoSql(ls_columna30) + "','" + TextoSql(ls_columna31) + "','" + TextoSql(ls_columna32) + "','" + TextoSql(ls_columna33) + "','" + TextoSql(ls_cantidad) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(ls_columna35) + "','" + TextoSql(ls_columna36) + "','" + TextoSql(ls_columna37) + "','" + TextoSql(ls_columna38) + "','" + TextoSql(ls_cveUbicacion) + "','";
                            oData.Sentencia = oData.Sentencia + TextoSql(ls_fechaCaducidad) + "','" + TextoSql(ls_cons) + "','" + TextoSql(ls_columna42) + "','" + TextoSql(ls_noserie) + "','" + TextoSql(ls_seriefabrica) + "','" + TextoSql(ls_archivo.ToString()) + "'," + NumeroSql(IDPersona.ToString()) + "," + rows;
                            // The procedure is expected to return a result set with an "error"
                            // column. A missing column or an empty table is handled below or ends
                            // in the catch block.
                            ldsResultado = oData.GetData(IDC, IDT);
                            if (ldsResultado.Tables[0].Rows.Count > 0)
                            {                                
                                // An "error" of "0" marks the row as accepted. Any other value
                                // marks it rejected and sets rowslog, but the remaining rows are
                                // still sent.
                                if (ldsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                                {

                                    xls.SetCellValue(rows, icolError, "Datos Procesados");
                                    
                                }
                                else
                                {
                                    xls.SetCellValue(rows, icolError, "No se Procesaron los Datos");
                                    rowslog = 1;
                                }

                            }
                            else
                            {
                                // The procedure returned no rows at all for this line; this counts
                                // as a failure in the same way as a non-zero error.
                                xls.SetCellValue(rows, icolError, "No se guardaron los Datos");
                                rowslog = 1;
                            }
                        }
                    }
                }
                // The entry order is attempted only when no row failed. Otherwise the log already
                // holds each row's reason and everything is rolled back below.
                if (rowslog == 0)
                {
                    // This second procedure takes the user id and the file name, so it works on
                    // everything stored under this import's name in the current transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + NumeroSql(IDPersona) + ",'" + TextoSql(ls_archivo.ToString().Trim()) + "'";
                    ldsResultado = oData.GetData(IDC, IDT);
                    if (ldsResultado.Tables[0].Rows.Count > 0)
                    {
                        if (ldsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            //consulta mensaje de que no se genero la entrada
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + TextoSql(ls_archivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsLinea = oData.GetData(IDC, IDT);
                            if(dsLinea.Tables[0].Rows.Count>0)
                            {
                                foreach (DataRow dw in dsLinea.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dw["imp_lineaExcel"].ToString().Trim()), icolError, dw["imp_Consumo"].ToString().Trim());

                                }
                                // The rollback and close happen before the log is saved, so the
                                // log file still reflects the rejection if saving fails.
                                IDT.Rollback();
                                IDC.Close();
                                xls.SetCellValue(1, icolError, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                                return false;
                            }
                            else
                            {
                                xls.SetCellValue(1, icolError, "Se Genero Entrada");
                                // This is the only commit. After it, execution leaves the try
                                // block and reaches the final return true.
                                IDT.Commit();
                                IDC.Close();
                                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                            }
                        }
                        else
                        {
                            // On a non-zero error the same per-line messages are collected. When
                            // the procedure left none, only the file-level message in row 1
                            // explains the failure.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + TextoSql(ls_archivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsLinea = oData.GetData(IDC, IDT);
                            if (dsLinea.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dw in dsLinea.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dw["imp_lineaExcel"].ToString().Trim()), icolError, dw["imp_Consumo"].ToString().Trim());

                                }
                                IDT.Rollback();
                                IDC.Close();
                                xls.SetCellValue(1, icolError, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                                return false;
                            }
                            else
                            {
                                IDT.Rollback();
                                xls.SetCellValue(1, icolError, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                                IDC.Close();
                                return false;
                            }                            

                        }
                    }
                    else
                    {
                        // The procedure returned no result rows, so its outcome is unknown and the
                        // import is treated as failed.
                        IDT.Rollback();
                        xls.SetCellValue(1, icolError, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                        IDC.Close();
                        return false;
                    }
                }
                else
                {
                    // Row failures already wrote their messages, so only the log is saved. The
                    // rollback then undoes everything this transaction ran, including procedure
                    // calls for rows marked Datos Procesados.
                    xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                    IDT.Rollback();                    
                    IDC.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, column 50, and the SQL text last assigned to
                // oData.Sentencia goes to column 51. That text is the statement that failed only
                // if the failure came from the database.
                xls.SetCellValue(1, icolError, ex.ToString());
                xls.SetCellValue(1, icolError+1, oData.Sentencia.ToString());
                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                IDT.Rollback();
                IDC.Close();
                xls.Save(@"c:\tmp\" + "log_" + ls_archivo);
                return false;
            }
        }
        

        // This is reached after the commit or when no file was uploaded; every rejection returns
        // false earlier.
        return true;
    }

    /// <summary>
    /// Doubles each single quote so the value cannot end the surrounding SQL literal; for example,
    /// O'Neil becomes O''Neil. A null input returns null, which string concatenation then turns
    /// into an empty string.
    /// </summary>
    private static string TextoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Parses with the server's current culture and prints with the invariant culture, so the
    /// decimal mark in the SQL text is always a dot. For example, "1,5" read under a comma-decimal
    /// culture becomes "1.5". NumberStyles.Float does not accept thousands separators, so a value
    /// like "1,000" under a dot-decimal culture throws a FormatException.
    /// </summary>
    private static string NumeroSql(string valor)
    {
        return decimal.Parse(valor, NumberStyles.Float, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture);
    }
}
