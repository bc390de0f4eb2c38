/*
 * Imports one uploaded spreadsheet of outbound orders into the database inside a single
 * transaction, or rejects it, and leaves a copy of the sheet with a status message on each row.
 * The file is saved under c:\tmp and checked by name against melvifen_importacionSal. Each data
 * row is then read from columns 1 to 34, its required cells are checked, and valid rows are sent
 * to sp_MELVIFEN_ImpSal. If every row passed, sp_MELVIFEN_GeneraImpSalida runs, and any
 * ImpSal_Consumo messages it leaves decide between commit and rollback. The class-level fields
 * str_cnx, fileName and oData carry the connection string, the upload name and the statement
 * runner through all of these steps.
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


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only on the path that commits the generated outbound orders. Every other
    /// outcome rolls back and returns false, and once the sheet has been opened it also saves a log
    /// copy named log_ plus the upload name. Entidad and servidorpro choose the connection,
    /// IDPersona is passed to both procedures, and fuLEnt supplies the file.
    /// </summary>
    public bool OrdenSalidaLIQUI_BOX(
        string Server_MapPath,
        string IDPersona,
        AjaxControlToolkit.AsyncFileUpload fuLEnt,
        System.Web.UI.Page oPagina,
        string Entidad,
        int id_entidad,
        string almacen,
        string servidorpro,
        string fechaCorte)
    {
        //varianbles excel
        string sclave_serv_alm_ori = "";
        string sclave_serv_dist = "";
        string sReferencia = "";
        string sfactura = "";
        string sFecha_factura = "";
        string sServAlmOri = "";
        string scuenta_almOri = "";
        string sLiquidaEstatus = "";
        string sColumna09 = "";
        string sEntidad_origen_clave = "";
        string sDirEnt_clave_origen = "";
        string sEntidad_destino_clave = "";
        string sDirEnt_clave_destino = "";
        string sColumna14 = "";
        string sServ_almDes = "";
        string sCuentaAlmDes = "";
        string sColumna17 = "";
        string sColumna18 = "";
        string sColumna19 = "";
        string sColumna20 = "";
        string sColumna21 = "";
        string sColumna22 = "";
        string sColumna23 = "";
        string sColumna24 = "";
        string sFecha_embarque = "";
        string sFecha_comp_inicio = "";
        string sFecha_comp_termino = "";
        string sFecha_cita = "";
        string sClave_prod_ent = "";
        string sColumna30 = "";
        string sColumna31 = "";
        string sCantidad_sol = "";
        string sRuta = "";
        string sClaveTipo = "";
        string sModalidad = "";
        string sTransportista = "";


        // Column 50 of each data row receives that row's status message, and column 50 of row 1
        // receives the overall outcome. Column 51 of row 1 gets the last SQL text when an
        // exception is caught.
        int iColCajas = 50;
        DataSet dsErroresExcel = new DataSet();
        // The upload is saved here under its own name, and the log copy goes to the same folder
        // with a log_ prefix.
        string sRutaSaveTemp = "c:\\tmp\\";

        // bExcel is the current sheet row, which is also passed to the procedure as the line
        // number. bErrorFila flags the current row, bGenError flags the whole file, and
        // bLineaVacio counts consecutive rows whose column 1 is empty.
        int bExcel;
        int bErrorFila = 0;
        int bGenError = 0;
        int bLineaVacio = 0;
        // Doubles every single quote so a value can sit inside a quoted literal in the statement
        // text, so O'Neil becomes O''Neil.
        Func<string, string> sqlTexto = v => v.Replace("'", "''");
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection dbConnection;
        IDbTransaction dbTransaction;
        XlsFile xls;
        DataSet ds_valida_xls_serv;
        dbConnection = new SqlConnection(str_cnx);
        dbConnection.Open();
        // One transaction covers the duplicate check, the row staging and the generation step.
        // Each return below either commits or rolls it back and then closes the connection.
        dbTransaction = dbConnection.BeginTransaction();
        DataSet dsErroresSql;
        DataSet dserrores;

        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            sRutaSaveTemp += fileName;
            // The later Open calls build c:\tmp\ plus fileName again, which is the same path as
            // sRutaSaveTemp.
            fuLEnt.SaveAs(sRutaSaveTemp);


            xls = new XlsFile(true);


            // The duplicate test matches on file name alone, so a different file uploaded under a
            // name already recorded is rejected as already processed.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + sqlTexto(fileName.ToString().Trim()) + "'";
            ds_valida_xls_serv = oData.GetData(dbConnection, dbTransaction);
            if (ds_valida_xls_serv.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + fileName);
                // The rejection message goes into row 1 of the upload and is saved as the log
                // copy, and no row is read.
                xls.SetCellValue(1, iColCajas, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                dbTransaction.Rollback();
                dbConnection.Close();
                return false;
            }

            try
            {
                xls.Open("c:\\tmp\\" + fileName);
                //recorremos todas las filas
                for (bExcel = 2; bExcel <= xls.RowCount; bExcel++)
                {
                    bErrorFila = 0;
                    // Only optional cells are cleared here. Each value not cleared (for example
                    // the reference, the dates, the product and the quantity) comes from a
                    // required column, and a row missing one is never sent, so a stale value from
                    // an earlier row cannot reach the procedure.
                    sFecha_factura = ""; scuenta_almOri = ""; sColumna09 = ""; sColumna14 = ""; sServ_almDes = ""; sCuentaAlmDes = ""; sColumna17 = ""; sColumna18 = ""; sColumna19 = ""; sColumna20 = ""; sColumna21 = ""; sColumna22 = ""; sColumna23 = ""; sColumna24 = ""; sFecha_cita = ""; sColumna30 = ""; sColumna31 = ""; sRuta = ""; sClaveTipo = "";

                    // A row counts as empty when column 1 is empty, and its other cells are
                    // ignored. For example, with bLineaVacio at 0, ten empty rows raise it to 10,
                    // and the eleventh consecutive one breaks the loop. Any row with column 1
                    // filled resets the count to 0.
                    if (xls.GetCellValue(bExcel, 1) == null)
                    {
                        if (bLineaVacio == 10)
                        {
                            break;
                        }
                        else { bLineaVacio++; }
                    }
                    else
                    {
                        //clave serv_al_ori
                        if (xls.GetCellValue(bExcel, 1) != null)
                        {
                            sclave_serv_alm_ori = xls.GetCellValue(bExcel, 1).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            // Each missing required cell overwrites column 50, so when several are
                            // missing, the log shows only the message of the last column checked.
                            xls.SetCellValue(bExcel, iColCajas, "Es necesario la Clave de Servicio de Almacen");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //sclave_serv_dist
                        if (xls.GetCellValue(bExcel, 2) != null)
                        {
                            sclave_serv_dist = xls.GetCellValue(bExcel, 2).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesario la Clave de Servicio Distribucion");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //Referencia 
                        if (xls.GetCellValue(bExcel, 3) != null)
                        {
                            sReferencia = xls.GetCellValue(bExcel, 3).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesario el numero de Referencia");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //factura
                        if (xls.GetCellValue(bExcel, 4) != null)
                        {
                            sfactura = xls.GetCellValue(bExcel, 4).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesario el numero de Factura");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //fecha_factura
                        if (xls.GetCellValue(bExcel, 5) != null)
                        {
                            // Columns 5, 7, 9, 14 to 24, 28, 30, 31, 33 and 34 are optional. When
                            // they are empty, no error is raised and the cleared empty string is
                            // kept.
                            sFecha_factura = xls.GetCellValue(bExcel, 5).ToString(); bLineaVacio = 0;
                        }
                        //clave_servicio_alm_orig
                        if (xls.GetCellValue(bExcel, 6) != null)
                        {
                            sServAlmOri = xls.GetCellValue(bExcel, 6).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesario la clave de Almacen de Origen");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //cuenta_alm_orig
                        if (xls.GetCellValue(bExcel, 7) != null)
                        {
                            scuenta_almOri = xls.GetCellValue(bExcel, 7).ToString(); bLineaVacio = 0;
                        }
                        //liqui_estau_id
                        sLiquidaEstatus = "1";
                        if (xls.GetCellValue(bExcel, 9) != null)
                        {
                            sColumna09 = xls.GetCellValue(bExcel, 9).ToString(); bLineaVacio = 0;
                        }
                        //entidas_origen_clave
                        if (xls.GetCellValue(bExcel, 10) != null)
                        {
                            sEntidad_origen_clave = xls.GetCellValue(bExcel, 10).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesario la Entidad Origen");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //direnti_clave_origen
                        if (xls.GetCellValue(bExcel, 11) != null)
                        {
                            sDirEnt_clave_origen = xls.GetCellValue(bExcel, 11).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Clave de Direccion de Entrega");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //entidad_destino_clave
                        if (xls.GetCellValue(bExcel, 12) != null)
                        {
                            sEntidad_destino_clave = xls.GetCellValue(bExcel, 12).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesario la Entidad Destino");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //direnti_clave_destino
                        if (xls.GetCellValue(bExcel, 13) != null)
                        {
                            sDirEnt_clave_destino = xls.GetCellValue(bExcel, 13).ToString(); bLineaVacio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Clave de Direccion de Entrega");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        if (xls.GetCellValue(bExcel, 14) != null)
                        {
                            sColumna14 = xls.GetCellValue(bExcel, 14).ToString(); bLineaVacio = 0;
                        }
                        //serv_al_des
                        if (xls.GetCellValue(bExcel, 15) != null)
                        {
                            sServ_almDes = xls.GetCellValue(bExcel, 15).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 16) != null)
                        {
                            sCuentaAlmDes = xls.GetCellValue(bExcel, 16).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 17) != null)
                        {
                            sColumna17 = xls.GetCellValue(bExcel, 17).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 18) != null)
                        {
                            sColumna18 = xls.GetCellValue(bExcel, 18).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 19) != null)
                        {
                            sColumna19 = xls.GetCellValue(bExcel, 19).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 20) != null)
                        {
                            sColumna20 = xls.GetCellValue(bExcel, 20).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 21) != null)
                        {
                            sColumna21 = xls.GetCellValue(bExcel, 21).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 22) != null)
                        {
                            sColumna22 = xls.GetCellValue(bExcel, 22).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 23) != null)
                        {
                            sColumna23 = xls.GetCellValue(bExcel, 23).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 24) != null)
                        {
                            sColumna24 = xls.GetCellValue(bExcel, 24).ToString(); bLineaVacio = 0;
                        }
                        //fecha compromiso de embarque
                        if (xls.GetCellValue(bExcel, 25) != null)
                        {
                            sFecha_embarque = xls.GetCellValue(bExcel, 25).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Fecha Compromiso de Empbarque");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //fecha compromiso inicio
                        if (xls.GetCellValue(bExcel, 26) != null)
                        {
                            sFecha_comp_inicio = xls.GetCellValue(bExcel, 26).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Fecha Compromiso Inicio");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //fecha compromiso termino
                        if (xls.GetCellValue(bExcel, 27) != null)
                        {
                            sFecha_comp_termino = xls.GetCellValue(bExcel, 27).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Fecha Compromiso Termino");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        //fecha cita
                        if (xls.GetCellValue(bExcel, 28) != null)
                        {
                            sFecha_cita = xls.GetCellValue(bExcel, 28).ToString(); bLineaVacio = 0;
                        }
                        //clave de producto
                        if (xls.GetCellValue(bExcel, 29) != null)
                        {
                            sClave_prod_ent = xls.GetCellValue(bExcel, 29).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Clave de Producto");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        if (xls.GetCellValue(bExcel, 30) != null)
                        {
                            sColumna30 = xls.GetCellValue(bExcel, 30).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 31) != null)
                        {
                            sColumna31 = xls.GetCellValue(bExcel, 31).ToString(); bLineaVacio = 0;
                        }
                        //cantidad solicitada
                        if (xls.GetCellValue(bExcel, 32) != null)
                        {
                            sCantidad_sol = xls.GetCellValue(bExcel, 32).ToString(); bLineaVacio = 0;
                        }
                        else
                        {

                            xls.SetCellValue(bExcel, iColCajas, "Es necesaria la Cantidad Solicitada");
                            bGenError = 1;
                            bErrorFila = 1;
                        }
                        if (xls.GetCellValue(bExcel, 33) != null)
                        {
                            sRuta = xls.GetCellValue(bExcel, 33).ToString(); bLineaVacio = 0;
                        }
                        if (xls.GetCellValue(bExcel, 34) != null)
                        {
                            sClaveTipo = xls.GetCellValue(bExcel, 34).ToString(); bLineaVacio = 0;
                        }

                        // Only rows with every required cell present are staged. A row with a
                        // missing cell keeps its message but still counts toward bGenError, which
                        // later blocks generation for the whole file.
                        if (bErrorFila == 0)
                        {
                            // Arguments are positional, and their order follows the procedure, not
                            // the sheet. For example, the reference and invoice come after column
                            // 17, and column 19 comes after columns 20 and 21. The row number
                            // bExcel is sent as a quoted value alongside the file name. Reordering
                            // these lines changes which value lands in each parameter.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + "," +
                                "'" + sqlTexto(sclave_serv_alm_ori.Trim()) + "'," +
                                "'" + sqlTexto(sclave_serv_dist.Trim()) + "'," +
                                "'" + sqlTexto(sServAlmOri.Trim()) + "'," +
                                "'" + sqlTexto(scuenta_almOri.Trim()) + "'," +
                                "'" + sqlTexto(sLiquidaEstatus.Trim()) + "'," +
                                "'" + sqlTexto(sEntidad_origen_clave.Trim()) + "'," +
                                "'" + sqlTexto(sDirEnt_clave_origen.Trim()) + "'," +
                                "'" + sqlTexto(sEntidad_destino_clave.Trim()) + "'," +
                                "'" + sqlTexto(sDirEnt_clave_destino.Trim()) + "'," +
                                "'" + sqlTexto(sServ_almDes.Trim()) + "'," +
                                "'" + sqlTexto(sCuentaAlmDes.Trim()) + "'," +
                                "'" + sqlTexto(sColumna17.Trim()) + "'," +
                                "'" + sqlTexto(sReferencia.Trim()) + "'," +
                                "'" + sqlTexto(sfactura.Trim()) + "'," +
                                "'" + sqlTexto(sColumna09.Trim()) + "'," +
                                "'" + sqlTexto(sColumna18.Trim()) + "'," +
                                "'" + sqlTexto(sColumna20.Trim()) + "'," +
                                "'" + sqlTexto(sColumna21.Trim()) + "'," +
                                "'" + sqlTexto(sColumna19.Trim()) + "'," +
                                "'" + sqlTexto(sColumna22.Trim()) + "'," +
                                "'" + sqlTexto(sColumna23.Trim()) + "'," +
                                "'" + sqlTexto(sColumna24.Trim()) + "'," +
                                "'" + sqlTexto(sFecha_embarque.Trim()) + "'," +
                                "'" + sqlTexto(sFecha_comp_inicio.Trim()) + "'," +
                                "'" + sqlTexto(sFecha_comp_termino.Trim()) + "'," +
                                "'" + sqlTexto(sFecha_cita.Trim()) + "'," +
                                "'" + sqlTexto(sClave_prod_ent.Trim()) + "'," +
                                "'" + sqlTexto(sColumna30.Trim()) + "'," +
                                "'" + sqlTexto(sColumna31.Trim()) + "'," +
                                "'" + sqlTexto(sCantidad_sol.Trim()) + "'," +
                                "'" + sqlTexto(sRuta.Trim()) + "'," +
                                "'" + sqlTexto(sClaveTipo.Trim()) + "'," +
                                "'" + sqlTexto(sModalidad.Trim()) + "'," +
                                "'" + sqlTexto(sTransportista.Trim()) + "'," +
                                "'" + sqlTexto(sTransportista.Trim()) + "'," +
                                "'" + bExcel + "'," +
                                "'" + sqlTexto(fileName.ToString().Trim()) + "'";

                            // The first result row's error field decides the outcome: "0" marks
                            // the row as processed, and any other value marks it as not processed
                            // and fails the file. An empty result also fails the file. Later rows
                            // are still read either way, so every row gets a message.
                            dsErroresSql = oData.GetData(dbConnection, dbTransaction);
                            if (dsErroresSql.Tables[0].Rows.Count > 0)
                            {
                                if (dsErroresSql.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(bExcel, iColCajas, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(bExcel, iColCajas, "No se Procesaron los Datos");
                                    bGenError = 1;
                                }
                            }
                            else { xls.SetCellValue(bExcel, iColCajas, "Error al procesar los datos"); bGenError = 1; bErrorFila = 1; }
                        }

                    }

                }
                // Generation runs only when no row failed at any step. A single bad row rolls back
                // every row already staged from this file.
                if (bGenError == 0)
                {
                    // Runs against the rows staged from this file name by this person, inside the
                    // same open transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + sqlTexto(fileName.ToString().Trim()) + "'";
                    dserrores = oData.GetData(dbConnection, dbTransaction);

                    // An empty result from the generation step is treated as failure and rolled
                    // back.
                    if (dserrores.Tables[0].Rows.Count > 0)
                    {
                       
                        oData.Sentencia = @"select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + sqlTexto(fileName.ToString().Trim()) + "'";
                        DataSet ds_err_pedi = oData.GetData(dbConnection, dbTransaction);
                        if (ds_err_pedi.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow rr in ds_err_pedi.Tables[0].Rows)
                            {
                            // The stored line value is parsed as an integer sheet row. A value
                            // that does not parse throws and ends in the catch block below, which
                            // also rolls back.
                            xls.SetCellValue(int.Parse(rr["ImpSal_LineaExcel"].ToString().Trim()), iColCajas, rr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Rolls back before saving, so the log shows the per-line messages
                            // against a database left unchanged.
                            dbTransaction.Rollback();
                            dbConnection.Close();
                            xls.SetCellValue(1, iColCajas, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            return false;

                        }
                        else
                        {
                           
                            xls.SetCellValue(1, iColCajas, "Se generaron las Salidas");
                            // The log is saved before Commit. If saving throws, the catch block
                            // rolls the transaction back and nothing is committed.
                            xls.Save("c:\\tmp\\log_" + fileName);
                            dbTransaction.Commit();
                            dbConnection.Close();
                        }
                    }
                    else { xls.SetCellValue(1, iColCajas, "No se generaron las salidas");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    dbTransaction.Rollback();
                    dbConnection.Close();
                    return false;
                    }
                }
                else { dbTransaction.Rollback();  xls.SetCellValue(1, iColCajas, "No se Realizaron la salidas");
                xls.Save("c:\\tmp\\log_" + fileName);
                dbConnection.Close();
                return false;
                }

            }
            catch (Exception err)
            {
                // Any exception in the read, stage or generate steps ends here. The exception text
                // and the statement last assigned to oData.Sentencia are written to row 1, the
                // transaction is rolled back and the log is saved.
                xls.SetCellValue(1, iColCajas, err.ToString());
                xls.SetCellValue(1, iColCajas + 1, oData.Sentencia.ToString());
                dbTransaction.Rollback();
                dbConnection.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;

            }
        }
        else
        {
            // Without an uploaded file, the transaction opened above is rolled back, no log is
            // written, and the method returns false.
            dbTransaction.Rollback();
            dbConnection.Close();
            return false;
        }
        // Only the commit path reaches this line, since every other branch returns false first.
        return true;
    }
}
