/*
 * Imports an outbound-order spreadsheet uploaded through an AsyncFileUpload into the database, one
 * row at a time, and then asks the database to generate the outputs from those staged rows, all
 * inside a single transaction. OrdenSalidaMibelix saves the upload under c:\tmp and refuses a file
 * name already present in melvifen_importacionSal. It then reads columns 1 to 34 of each row from
 * row 2 on, checks the required ones, and sends each valid row to sp_MELVIFEN_ImpSal along with
 * its row number and the file name. Status text for every row is written to column 50 of the same
 * workbook, which is saved as a log_ copy next to the upload. sp_MELVIFEN_GeneraImpSalida runs
 * only when no row failed, and the transaction commits only if that step leaves no ImpSal_Consumo
 * message for the file; every other path with an open connection rolls back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Security.Cryptography;
using AjaxControlToolkit;


using FlexCel.Core;
using FlexCel.XlsAdapter;

using MELVIFEN.wmsClases;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Doubles every single quote so the value can be placed inside the quoted literals of the SQL
    /// text built below; for example O'Neil becomes O''Neil. A null input comes back as null.
    /// </summary>
    private static string EscaparComillasSal(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns false when the file name was already staged, when any row fails, when output
    /// generation returns nothing or leaves consumption messages, or when an exception is caught.
    /// Returns true after a commit, and also when the upload holds no file, in which case the
    /// transaction is simply rolled back.
    /// </summary>
    public bool OrdenSalidaMibelix(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,
        string fechaCorte
        )
    {
        string strCveServAlm = "";
        string strCveServDis = "";
        string strNoRef = "";
        string strNoFactura = "";
        string strFecEntrega = "";
        string strCveAlmOriginal= "";
        string strClaFiscal = "";
        string strCveTransp = "";
        string strReferencia1 = "";
        string strEntOri = "";
        string strCveAlmOri = "";
        string strCveAlmDes = "";
        string strEntDes = "";
        string strFecHAlm = "";
        string strTipoMovto = "";
        string strNoGuia = "";
        string strTipoServ = "";
        string strFolioPicking = "";
        string strColumna19 = "";
        string strColumna20 = "";
        string strColumna21 = "";
        string strColumna22 = "";
        string strColumna23 = "";
        string strColumna24 = "";

        string strFecCompEmb = "";
        string strFecCompIni = "";
        string strFecCompTer = "";
        string strColumna28 = "";
        string strCveProducto = "";
        string strClaveLote = "";
        string strNoSerie = "";
        string strCantSol = "";
        string strFaltanteAuto = "";
        string strLote2 = "";
        string strLote3 = "";
        string strLote4 = "";

        // Column of the workbook that receives status messages: row 1 gets the result for the
        // whole file, and each data row gets its own result. Later writes to the same cell replace
        // earlier ones, so a row missing both the product (column 29) and the quantity (column 32)
        // shows only the quantity message.
        int ilinea = 50;
        // Holds the result set of the most recent stored-procedure call.
        DataSet ods = new DataSet();
        // Folder that the upload is saved in; the uploaded file name is appended to it to form the
        // full path.
        string direc = @"c:\tmp\";

        // ibandera marks the current row as failed so it is not sent. ibandera_corte marks the
        // whole file so that generation is skipped and the transaction is rolled back.
        // ibandera_blanco counts consecutive rows whose first column is empty.
        int ibandera = 0;
        int ibandera_corte = 0;
        int ibandera_blanco = 0;


        // The connection string is built from the trimmed server and entity names and kept in
        // str_cnx.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(str_cnx);
        // The connection and the transaction are opened before the upload is checked, so every
        // exit path below has to roll back or commit and then close the connection.
        cnx.Open();
        IDbTransaction T = cnx.BeginTransaction();
        
        if (fuLEnt.HasFile)
            {

                // fileName serves as the key for the duplicate check, as an argument to both
                // procedures and as part of the log file's name.
                fileName = fuLEnt.FileName;
                direc = direc + fileName;


                // The upload is written to disk before the duplicate check, so a repeated name
                // overwrites the copy already in c:\tmp even though its import is then refused.
                fuLEnt.SaveAs(direc);

                // The true argument allows Save to overwrite an existing log_ file that has the
                // same name.
                XlsFile excelfile = new XlsFile(true);



                // If any staged row already carries this trimmed file name, the whole file is
                // refused before any row is read.
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparComillasSal(fileName.ToString().Trim()) + "'";
                DataSet oDataAux = oData.GetData(cnx, T);
                if (oDataAux.Tables[0].Rows.Count > 0)
                {

                    // The refusal is recorded in row 1, column 50, and saved as the log before the
                    // transaction is rolled back.
                    excelfile.Open(@"c:\tmp\" + fileName);
                    excelfile.SetCellValue(1, ilinea, "Anteriormente ya fue procesado este archivo");
                    excelfile.Save(@"c:\tmp\log_" + fileName);
                    T.Rollback();
                    cnx.Close();
                    return false;
                }
                try
                {

                // The workbook is opened inside the try block, so read and write errors reach the
                // catch block, which logs them and rolls back.
                excelfile.Open(@"c:\tmp\" + fileName);

                 // Row 1 is treated as the header; data rows run from row 2 to the last row the
                 // workbook reports.
                 for (int x = 2; x <= excelfile.RowCount; x++)
                    {

                        ibandera = 0;
                        // The optional columns are cleared so that an empty cell does not reuse
                        // the previous row's text. Required columns are not cleared, because an
                        // empty one marks the row as failed and stops it from being sent.
                        strFecEntrega = strClaFiscal = strReferencia1 = strFecHAlm = strTipoMovto = strNoGuia = strTipoServ = strFolioPicking = "";
                        strColumna19 = strColumna20 = strColumna21 = strColumna22 = strColumna23 = strColumna24 = strColumna28 = "";
                        strClaveLote = strNoSerie = strFaltanteAuto = strLote2 = "";

                        // Cve Serv Alm
                        if (excelfile.GetCellValue(x, 1) == null)
                        {

                            // A row whose column 1 is empty is skipped entirely, and none of its
                            // other columns are read. After ten such rows in a row the counter
                            // stands at 10, so the eleventh consecutive one ends the loop; any
                            // value read from a later row resets the counter.
                            if (ibandera_blanco == 10)
                            {
                                break;
                            }
                            else {
                                ibandera_blanco = ibandera_blanco + 1;
                            }

                        }
                        else {
                        
                             if (excelfile.GetCellValue(x, 1) != null)
                            {
                                strCveServAlm = excelfile.GetCellValue(x, 1).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario la Clave de Servicio de Almacen");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }

                        

                        // Cve Servicio Distribucion
                        if (excelfile.GetCellValue(x, 2) != null)
                         {
                                strCveServDis = excelfile.GetCellValue(x, 2).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario la Clave de Servicio Distribucion");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // No. Referencia
                        if (excelfile.GetCellValue(x, 3) != null)
                         {
                                strNoRef = excelfile.GetCellValue(x, 3).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario el numero de Referencia");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // No. Factura
                        if (excelfile.GetCellValue(x, 4) != null)
                         {
                                strNoFactura = excelfile.GetCellValue(x, 4).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario el numero de Factura");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Fec. Entrega
                        if (excelfile.GetCellValue(x, 5) != null)
                         {
                                // The delivery date is optional: an empty cell leaves it blank and
                                // raises no error.
                                strFecEntrega = excelfile.GetCellValue(x, 5).ToString();

                                ibandera_blanco = 0;
                        }


                        // Cve Almacen Origen
                        if ((excelfile.GetCellValue(x, 6)  != null))
                         {
                                // Each required column follows the same pattern: a value is taken
                                // as text, and an empty cell writes a message to column 50 and
                                // marks both the row and the file as failed.
                                strCveAlmOriginal = excelfile.GetCellValue(x, 6).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario la clave de Almacen de Origen");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // No. Cve Fiscal
                        if (excelfile.GetCellValue(x, 7) != null)
                         {
                                 // The fiscal key is optional, so no message is written when it is
                                 // missing.
                                 strClaFiscal = excelfile.GetCellValue(x, 7).ToString();

                                ibandera_blanco = 0;
                        }


                        // Cve Transportista
                        if (excelfile.GetCellValue(x, 8) != null)
                        {
                                strCveTransp = excelfile.GetCellValue(x, 8).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario la clave del Transportista");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Referencia1
                        if (excelfile.GetCellValue(x, 9) != null)
                        {
                                // Reference 1 is optional.
                                strReferencia1 = excelfile.GetCellValue(x, 9).ToString();

                                ibandera_blanco = 0;
                            }


                        // Ent Origen
                        if (excelfile.GetCellValue(x, 10) != null)
                        {
                                strEntOri = excelfile.GetCellValue(x, 10).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario la Entidad Origen");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Cve Almacen Orige
                        if (excelfile.GetCellValue(x, 11) != null)
                        {
                                strCveAlmOri = excelfile.GetCellValue(x, 11).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Clave de Direccion de Entrega");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Ent Destino
                        if (excelfile.GetCellValue(x, 12) != null)
                        {
                                strEntDes = excelfile.GetCellValue(x, 12).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesario la Entidad Destino");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }

                        // Column 13 is required; its empty-cell message is the same one used for
                        // column 11.
                        if (excelfile.GetCellValue(x, 13) != null)
                        {
                                strCveAlmDes = excelfile.GetCellValue(x, 13).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Clave de Direccion de Entrega");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Fec. Hor. Alm
                        if (excelfile.GetCellValue(x, 14) != null)
                        {
                                // Columns 14 to 24 are all optional and raise no error when they
                                // are empty.
                                strFecHAlm = excelfile.GetCellValue(x, 14).ToString();

                                ibandera_blanco = 0;
                            }


                        // Tipo Movimiento
                        if (excelfile.GetCellValue(x, 15) != null)
                        {
                                strTipoMovto = excelfile.GetCellValue(x, 15).ToString();

                                ibandera_blanco = 0;
                            }


                        // No Guia
                        if (excelfile.GetCellValue(x, 16) != null)
                        {
                                strNoGuia = excelfile.GetCellValue(x, 16).ToString();

                                ibandera_blanco = 0;
                            }


                        // Tipo Serv.
                        if (excelfile.GetCellValue(x, 17) != null)
                        {
                                strTipoServ = excelfile.GetCellValue(x, 17).ToString();

                                ibandera_blanco = 0;
                            }


                        // Folio Picking
                        if (excelfile.GetCellValue(x, 18) != null)
                        {
                                strFolioPicking = excelfile.GetCellValue(x, 18).ToString();

                                ibandera_blanco = 0;
                            }


                        // Columns 19 to 24 are stored under generic names. The procedure call
                        // passes column 20 and 21 before column 19, so the argument order does not
                        // follow the column order.
                        if (excelfile.GetCellValue(x, 19) != null)
                        {
                                strColumna19 = excelfile.GetCellValue(x, 19).ToString();

                                ibandera_blanco = 0;
                            }

                        if (excelfile.GetCellValue(x, 20) != null)
                        {
                                strColumna20 = excelfile.GetCellValue(x, 20).ToString();

                                ibandera_blanco = 0;
                            }

                        if (excelfile.GetCellValue(x, 21) != null)
                        {
                                strColumna21 = excelfile.GetCellValue(x, 21).ToString();

                                ibandera_blanco = 0;
                            }

                        if (excelfile.GetCellValue(x, 22) != null)
                        {
                                strColumna22 = excelfile.GetCellValue(x, 22).ToString();

                                ibandera_blanco = 0;
                            }

                        if (excelfile.GetCellValue(x, 23) != null)
                        {
                                strColumna23 = excelfile.GetCellValue(x, 23).ToString();

                                ibandera_blanco = 0;
                            }

                        if (excelfile.GetCellValue(x, 24) != null)
                        {
                                strColumna24 = excelfile.GetCellValue(x, 24).ToString();

                                ibandera_blanco = 0;
                            }



                        // Fech Compromiso de empaque
                        if (excelfile.GetCellValue(x, 25) != null)
                        {
                                // Columns 25 to 27 hold required date values, which are taken as
                                // the text of the cell without being parsed.
                                strFecCompEmb = excelfile.GetCellValue(x, 25).ToString();

                                ibandera_blanco = 0;
                        }
                        else
                        {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Fecha Compromiso de Empbarque");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Fech Comp Inicia Empaque
                        if (excelfile.GetCellValue(x, 26) != null)
                        {
                                strFecCompIni = excelfile.GetCellValue(x, 26).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Fecha Compromiso Inicio");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Fech Comp Termino de Empaque
                        if (excelfile.GetCellValue(x, 27) != null)
                        {
                                strFecCompTer = excelfile.GetCellValue(x, 27).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Fecha Compromiso Termino");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }

                        // Column 28 is optional.
                        if (excelfile.GetCellValue(x, 28) != null)
                        {
                                strColumna28 = excelfile.GetCellValue(x, 28).ToString();

                                ibandera_blanco = 0;
                            }

                        // Cve Product
                        if (excelfile.GetCellValue(x, 29) != null)
                        {
                                // The product key is required.
                                strCveProducto = excelfile.GetCellValue(x, 29).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Clave de Producto");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Cve Lote
                        if (excelfile.GetCellValue(x, 30) != null)
                        {
                                // The lot key and, below it, the serial number are optional.
                                strClaveLote = excelfile.GetCellValue(x, 30).ToString();

                                ibandera_blanco = 0;
                        }


                        // Nuero Serie
                        if (excelfile.GetCellValue(x, 31) != null)
                        {
                                strNoSerie = excelfile.GetCellValue(x, 31).ToString();

                                ibandera_blanco = 0;
                            }


                        // Cantidad Solicitada
                        if (excelfile.GetCellValue(x, 32) != null)
                        {
                                // The requested quantity is required. It is passed on as text,
                                // with no numeric check done here.
                                strCantSol = excelfile.GetCellValue(x, 32).ToString();

                                ibandera_blanco = 0;
                            }
                            else
                            {
                                excelfile.SetCellValue(x, ilinea, "Es necesaria la Cantidad Solicitada");
                                ibandera_corte = 1;
                                ibandera = 1;
                            }


                        // Faltante Auto
                        if (excelfile.GetCellValue(x, 33) != null)
                        {
                                // Columns 33 and 34 are optional; column 34 is the last column
                                // read.
                                strFaltanteAuto = excelfile.GetCellValue(x, 33).ToString();

                                ibandera_blanco = 0;
                            }
                            

                        // Lote 2
                        if (excelfile.GetCellValue(x, 34) != null)
                        {
                                strLote2 = excelfile.GetCellValue(x, 34).ToString();

                                ibandera_blanco = 0;
                            }
                        

                            // Only rows with every required value are sent. Failed rows are still
                            // logged, and the loop continues, so the log lists all problems in a
                            // single pass.
                            if (ibandera == 0)
                            {

                                // Every value is trimmed, has its quotes doubled and is wrapped in
                                // single quotes, so the procedure receives all arguments as
                                // strings, including the row number x. The row number and the file
                                // name are what let later results be mapped back to sheet rows
                                // through ImpSal_LineaExcel. strLote3 and strLote4 are never
                                // assigned, so they go as empty strings.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal '" + EscaparComillasSal(IDPersona.ToString()) + "','" + EscaparComillasSal(strCveServAlm.Trim()) + "','" + EscaparComillasSal(strCveServDis.Trim()) + "','" +
                                    EscaparComillasSal(strCveAlmOriginal.Trim()) + "','" + EscaparComillasSal(strClaFiscal.Trim()) + "','" + EscaparComillasSal(strCveTransp.Trim()) + "','" + EscaparComillasSal(strEntOri.Trim()) + "','" + EscaparComillasSal(strCveAlmOri.Trim()) + "','" + 
                                    EscaparComillasSal(strEntDes.Trim()) + "','" + EscaparComillasSal(strCveAlmDes.Trim()) + "','" + EscaparComillasSal(strTipoMovto.Trim()) + "','" + EscaparComillasSal(strNoGuia.Trim()) + "','" + EscaparComillasSal(strTipoServ.Trim()) + "','" +
                                    EscaparComillasSal(strNoRef.Trim()) + "','" + EscaparComillasSal(strNoFactura.Trim()) + "','" + EscaparComillasSal(strReferencia1.Trim()) + "','" + EscaparComillasSal(strFolioPicking.Trim()) + "','" + EscaparComillasSal(strColumna20.Trim()) + 
                                    "','" + EscaparComillasSal(strColumna21.Trim()) + "','" + EscaparComillasSal(strColumna19.Trim()) + "','" + EscaparComillasSal(strColumna22.Trim()) + "','" + EscaparComillasSal(strColumna23.Trim()) + "','" + EscaparComillasSal(strColumna24.Trim()) + "','" +
                                    EscaparComillasSal(strFecCompEmb.Trim()) + "','" + EscaparComillasSal(strFecCompIni.Trim()) + "','" + EscaparComillasSal(strFecCompTer.Trim()) + "','" + EscaparComillasSal(strColumna28.Trim()) + "','" +
                                    EscaparComillasSal(strCveProducto.Trim()) + "','" + EscaparComillasSal(strClaveLote.Trim()) + "','" + EscaparComillasSal(strNoSerie.Trim()) + "','" + EscaparComillasSal(strCantSol.Trim()) + "','" + EscaparComillasSal(strFaltanteAuto.Trim()) + "','" +
                                    EscaparComillasSal(strLote2.Trim()) + "','" + EscaparComillasSal(strLote3.Trim()) + "','" + EscaparComillasSal(strLote4.Trim()) + "','" + EscaparComillasSal(strLote4.Trim()) + "','" + x + "','" + EscaparComillasSal(fileName.ToString().Trim()) + "'";

                                // The call is given the same connection and transaction, so its
                                // work is undone together with the rest if the file is rolled
                                // back.
                                ods = oData.GetData(cnx, T);

                                if (ods.Tables[0].Rows.Count > 0)
                                {
                                    // The row counts as processed only when the first result row's
                                    // error column reads exactly "0". Any other text marks the
                                    // file for rollback, but the loop still goes on to the next
                                    // row.
                                    if (ods.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        excelfile.SetCellValue(x, ilinea, "Datos Procesados");

                                    }
                                    else
                                    {
                                        excelfile.SetCellValue(x, ilinea, "No se Procesaron los Datos");
                                        ibandera_corte = 1;
                                    }
                                }
                                else
                                {
                                    // A result set with no rows is also treated as a failure of
                                    // both the row and the file.
                                    excelfile.SetCellValue(x, ilinea, "Error al procesar los datos");
                                    ibandera_corte = 1;
                                    ibandera = 1;
                                }


                            }
                        }

                    }

                 // Outputs are generated only when every non-blank row passed; otherwise all
                 // staged rows are undone together by the rollback.
                 if (ibandera_corte == 0)
                 {

                     // Generation works from the rows staged under this person and file name; an
                     // empty result set is treated as failure.
                     oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + EscaparComillasSal(IDPersona.ToString()) + "','" + EscaparComillasSal(fileName.ToString().Trim()) + "'";

                     ods = oData.GetData(cnx, T);

                     if (ods.Tables[0].Rows.Count > 0)
                         {

                             // Reads any consumption messages left on this file's staged rows. A
                             // single non-null ImpSal_Consumo is enough to make the whole file
                             // fail.
                             oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparComillasSal(fileName.ToString().Trim()) + "'";
                             DataSet oDataAuxM = oData.GetData(cnx, T);
                             if (oDataAuxM.Tables[0].Rows.Count > 0)
                             {

                                 foreach (DataRow row in oDataAuxM.Tables[0].Rows)
                                 {
                                     // Each message goes to the sheet row stored in
                                     // ImpSal_LineaExcel, which is the x passed earlier. A value
                                     // that is not an integer throws and is handled by the catch
                                     // block.
                                     excelfile.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), ilinea, row["ImpSal_Consumo"].ToString().Trim());
                                 }


                                 // The generated outputs are undone, and the per-row messages
                                 // already written stay in the log saved below.
                                 T.Rollback();
                                 cnx.Close();

                                 excelfile.SetCellValue(1, ilinea, "No se Genero las Salidas");
                                 excelfile.Save(@"c:\tmp\log_" + fileName);
                                 return false;



                             }
                             else
                             {
                                 // Success path: the log is saved, the transaction is committed,
                                 // and execution falls through to return true.
                                 excelfile.SetCellValue(1, ilinea, "Se generaron las Salidas");
                                 excelfile.Save(@"c:\tmp\log_" + fileName);
                                 T.Commit();
                                 cnx.Close();
                               }


                         }
                         else
                         {
                             // The generation procedure returned no rows, so nothing is kept.
                             excelfile.SetCellValue(1, ilinea, "No se generaron las salidas");
                             excelfile.Save(@"c:\tmp\log_" + fileName);
                             T.Rollback();
                             cnx.Close();
                             return false;

                         }

                 }
                 else
                 {
                     // At least one row failed; the rollback removes the rows already staged, so a
                     // corrected file with the same name can be imported again.
                     T.Rollback();
                     excelfile.SetCellValue(1, ilinea, "No se Realizaron la salidas");
                     excelfile.Save(@"c:\tmp\log_" + fileName);
                     cnx.Close();
                     return false;


                 }


                }
                catch (Exception ex)
                {
                    // The exception text goes to row 1, column 50, and the last SQL statement
                    // attempted goes to column 51, so the log shows which statement was running
                    // when it failed.
                    excelfile.SetCellValue(1, ilinea, ex.ToString());
                    excelfile.SetCellValue(1, ilinea+1, oData.Sentencia.ToString());
                    T.Rollback();
                    cnx.Close();
                    excelfile.Save(@"c:\tmp\log_" + fileName);
                    return false;
                }

            
            }
        else
            {
                // No file was uploaded: the unused transaction is rolled back, and the method
                // still returns true below.
                T.Rollback();
                cnx.Close();
            }



            // Reached after a successful commit, or when the upload had no file.
            return true;
    }


}
