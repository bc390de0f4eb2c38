/*
 * Imports an uploaded Excel workbook of inbound goods in one SQL transaction and writes a per-row
 * result log next to it. OrdenDeEntradaArchivoTALTEDEX saves the upload to c:\tmp\ and rejects a
 * file name that is already in melvifen_importacioncab. It then checks the header cell and reads
 * each data row, and passes every complete row to sp_MELVIFEN_importacionAsn. If no row failed, it
 * calls sp_MELVIFEN_GeneraOrdenEntradaImp to build the entry order. It commits only when that
 * procedure reports success and leaves no imp_Consumo messages; every other path rolls back and
 * returns false. Messages go into column 50 of the workbook, which is saved as log_ plus the
 * original name.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data;



public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{



    /// <summary>
    /// Returns true after a committed import, and also when the upload control holds no file.
    /// Returns false on every failure, after writing the reason into the saved log workbook.
    /// </summary>
    public Boolean OrdenDeEntradaArchivoTALTEDEX(
            String Server_MapPath,
            String IDPersona,
            AjaxControlToolkit.AsyncFileUpload fuLEnt,
            System.Web.UI.Page oPagina,
            String Entidad,
            int id_entidad,
            String almacen,
            String servidorpro   )
    {
       


        //VARIABLES DE LA ENTRADA
        String imp_TipoServicioEntrada = "";
        String imp_CustomerEntrada = "";
        String imp_invoice = "";
        String imp_invDate = "";
        String imp_factura = "";
        String imp_shipTo = "";
        String imp_warehouse = "";
        // This and many of the other imp_ fields, such as shipping marks, purchase order, port,
        // vessel, zone and incoterms, are never read from the sheet. They reach the stored
        // procedure as empty strings.
        String imp_celencDireccion = "";
        String imp_sHippingMarks = "";
        String imp_tipoembarqueEntrada = "";
        String imp_ordencompra = "";
        String imp_fechacompra = "";
        String imp_shipFrom = "";
        String imp_semana = "";
        String imp_puerto = "";
        String imp_etaCliente = "";
        String imp_HiredVessel = "";
        String imp_TipoPedimento = "";
        String imp_Pedimento = "";
        String imp_FechaPedimento = "";
        String imp_osp = "";
        String imp_etaalmacen = "";
        String imp_ShipInstructions = "";
        String imp_metier = "";
        String imp_CodeM3 = "";
        String imp_nameM3 = "";
        String imp_EAN13 = "";
        String imp_SKU = "";
        String imp_DescripProducto = "";
        String imp_fechavencimiento = "";
        String imp_Noserie = "";
        String imp_PedimentoDet = "";
        String imp_NumberToOrder = "";
        String imp_quantity = "";
        String imp_TotalLandetCost = "";
        String imp_CategoriaInventario = "";
        String imp_ToLocationID = "";
        String imp_zona = "";
        String imp_GrupoEsp = "";
        String imp_caja_master = "";
        String imp_referencia_caja = "";
        String imp_tar = "";
        String imp_fraccion = "";
        String imp_destino = "";
        String imp_incoterms = "";
        String imp_contenedor = "";





        // Reused for the result of each stored procedure call: the per-row ASN insert and, later,
        // the order generation.
        DataSet dsImportacion = new DataSet();



        // Upload folder. The file is saved here and reopened by the same literal path, and the log
        // copy is written beside it with a log_ prefix.
        string carpeta = @"c:\tmp\";
        string rutaarchivo = "";
        int fila = 0;

        // File-level failure flag. Any missing mandatory cell or rejected row sets it to 1, and at
        // the end that turns the whole import into a rollback.
        int error = 0;
        // Counts consecutive rows whose column 1 is empty. The loop stops on the eleventh such
        // row, because the check for 10 runs before the increment. Any non-blank row resets it to
        // 0 through the column 44 branch.
        int contador = 0;


        // Per-row flag. It is cleared at the start of each row and set when a mandatory cell is
        // missing, so that row is not sent to the database.
        int vacio = 0;

        // Worksheet column that receives status and error messages. Column 51 is also used, in row
        // 1, for the failing SQL text when an exception is caught.
        int log = 50;



 // armar la cadena de conexion usando el servidor productivo
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());


        // A single connection and transaction carry every query and stored procedure call below,
        // so the duplicate check, the row inserts and the order generation see each other's
        // uncommitted work.
        SqlConnection conn;
        SqlTransaction miTrans;

        conn = new SqlConnection(str_cnx);
        conn.Open();
        // The transaction starts before the upload is checked. Each exit path inside the file
        // branch ends it with Rollback or Commit and closes the connection.
        miTrans = conn.BeginTransaction();
       




        if (fuLEnt.HasFile)
        {

            String nombre = fuLEnt.FileName;

            ///guardar el archivo
            rutaarchivo += @carpeta + nombre;
            // The file is saved under its client-supplied name. A later upload with the same name
            // overwrites it on disk, but the database check below rejects it anyway.
            fuLEnt.SaveAs(rutaarchivo);

            ExcelFile xls = new XlsFile(true);

            // Duplicate guard keyed only on the file name. If any import row already carries this
            // name, the file is refused before any data is read.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + TextoSql(nombre.ToString().Trim()) + "'";
            DataSet dsarchivo = oData.GetData(conn,miTrans);
            if (dsarchivo.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + nombre);
                // Row 1, column 50 holds the file-level message. The source file stays unchanged,
                // and the annotated copy is saved as log_ plus the name.
                xls.SetCellValue(1, log, "Anteriormente ya fue procesado este archivo" );
                xls.Save(@"c:\tmp\log_" + nombre);
                miTrans.Rollback();
                conn.Close();
                return false;

            }

            try
            {

                xls.Open(@"c:\tmp\" + nombre);

                fila = 1;

                // Format check on the first header cell only. Data is read from row 3 onward, so
                // rows 1 and 2 are never treated as data.
                if (Convert.ToString(xls.GetCellValue(1, 1)) != "Clave de Servicio")
                {
                    xls.Open(@"c:\tmp\" + nombre);
                    xls.SetCellValue(1, log, "Incorrect file format in column 1");
                    xls.Save(@"c:\tmp\log_" + nombre);
                    miTrans.Rollback();
                    conn.Close();
                    return false;
                }

                // Rows are 1-based FlexCel indices. The loop runs to RowCount unless the blank-row
                // counter stops it first.
                for (int i = 3; i <= xls.RowCount; i++)
                {
                    vacio = 0;

                    // An empty column 1 marks a blank row. It is skipped without logging and only
                    // counted toward the stop condition.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (contador == 10)
                        {
                            break;
                        }
                        contador+=1;
                    }
                    else
                    {
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            imp_TipoServicioEntrada = TextoSql(Convert.ToString(xls.GetCellValue(i, 1)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "Type of service is mandatory");
                            error = 1;
                            vacio = 1;
                        }

                        // Customer is optional. When column 2 is empty, the value from the
                        // previous processed row is kept, or an empty string on the first row.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            imp_CustomerEntrada = TextoSql(Convert.ToString(xls.GetCellValue(i, 2)));
                        }

                        if (xls.GetCellValue(i, 3) != null)
                        {
                            imp_invoice = TextoSql(Convert.ToString(xls.GetCellValue(i, 3)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "Invoice Number is mandatory");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            imp_invDate = TextoSql(Convert.ToString(xls.GetCellValue(i, 4)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "Invoice Date is mandatory");
                            error = 1;
                            vacio = 1;
                        }


                        // Column 5 is not read. Each mandatory check that fails writes its message
                        // into the same log cell, so only the last missing field's message remains
                        // visible for that row.
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            imp_shipTo = TextoSql(Convert.ToString(xls.GetCellValue(i, 6)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "Custmer name for delivery is mandatory");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 7) != null)
                        {
                            imp_factura = TextoSql(Convert.ToString(xls.GetCellValue(i, 7)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "La factura es requerida");
                            error = 1;
                            vacio = 1;
                        }


                        if (xls.GetCellValue(i, 8) != null)
                        {
                            imp_warehouse = TextoSql(Convert.ToString(xls.GetCellValue(i, 8)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "Warehouse is mandatory");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            imp_PedimentoDet = TextoSql(Convert.ToString(xls.GetCellValue(i, 9)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "El pedimento es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 10) != null)
                        {
                            imp_FechaPedimento = TextoSql(Convert.ToString(xls.GetCellValue(i, 10)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "La fecha de pedimento es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        // Columns 11 to 16 and 18 to 23 are skipped. The mandatory fields continue
                        // at 17, 24 and 26 to 31.
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            imp_osp = TextoSql(Convert.ToString(xls.GetCellValue(i, 17)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "El numero de embarque es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 24) != null)
                        {
                            imp_etaalmacen = TextoSql(Convert.ToString(xls.GetCellValue(i, 24)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "La fecha entrada al almacen es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 26) != null)
                        {
                            imp_metier = TextoSql(Convert.ToString(xls.GetCellValue(i, 26)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "El metier es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 27) != null)
                        {
                            imp_CodeM3 = TextoSql(Convert.ToString(xls.GetCellValue(i, 27)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "La clave de familia es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 28) != null)
                        {
                            imp_nameM3 = TextoSql(Convert.ToString(xls.GetCellValue(i, 28)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "El nombre de familia es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 29) != null)
                        {
                            imp_EAN13 = TextoSql(Convert.ToString(xls.GetCellValue(i, 29)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "El EAN13 es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }


                        if (xls.GetCellValue(i, 30) != null)
                        {
                            imp_SKU = TextoSql(Convert.ToString(xls.GetCellValue(i, 30)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "SKU is mandatory.");
                            error = 1;
                            vacio = 1;
                        }

                        if (xls.GetCellValue(i, 31) != null)
                        {
                            imp_DescripProducto = TextoSql(Convert.ToString(xls.GetCellValue(i, 31)));
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "La descripcion del producto es un dato requerido");
                            error = 1;
                            vacio = 1;
                        }

                        // Container (column 36) is optional and is reset to empty for each row,
                        // unlike the customer field.
                        if (xls.GetCellValue(i, 36) != null)
                        {
                            imp_contenedor = TextoSql(Convert.ToString(xls.GetCellValue(i, 36)));
                         }
                        else
                        {
                            imp_contenedor = "";
                        }

                        // A present quantity also resets the blank-row counter.
                        if (xls.GetCellValue(i, 38) != null)
                        {
                            imp_quantity = TextoSql(Convert.ToString(xls.GetCellValue(i, 38)));
                            contador = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, log, "Quantity is mandatory");
                            error = 1;
                            vacio = 1;
                        }

                        // Landed cost is mandatory. It is cleared before the row is marked as
                        // failed.
                        if (xls.GetCellValue(i, 39) != null)
                        {
                            imp_TotalLandetCost = TextoSql(Convert.ToString(xls.GetCellValue(i, 39)));
                        }
                        else
                        {
                            imp_TotalLandetCost = "";
                            xls.SetCellValue(i, log, "Landed Cost is mandatory");
                            error = 1;
                            vacio = 1;
                        }


                        // Inventory category defaults to "PASILLO" when column 44 is empty.
                        // Because column 1 is known to be filled here, every non-blank row resets
                        // the blank-row counter in this block.
                        if (xls.GetCellValue(i, 44) != null)
                        {
                            imp_CategoriaInventario = TextoSql(Convert.ToString(xls.GetCellValue(i, 44)));
                            contador = 0;
                        }
                        else
                        {

                            if (xls.GetCellValue(i, 44) == null && xls.GetCellValue(i, 1) != null)
                            {
                                imp_CategoriaInventario = "PASILLO";
                                contador = 0;
                            }
                            else
                            {
                                error = 1;
                                vacio = 1;
                            }

                        }

                        // Target location is optional and is cleared per row, so it never carries
                        // over from the previous row.
                        if (xls.GetCellValue(i, 45) != null)
                        {
                            imp_ToLocationID = TextoSql(Convert.ToString(xls.GetCellValue(i, 45)));
                            contador = 0;
                        }
                        else
                        {
                            imp_ToLocationID = string.Empty;
                        }

                        // Only complete rows are inserted. Incomplete ones have already set error,
                        // so the file will still be rolled back after the loop.
                        if (vacio == 0)
                        {
                            //Guardar los datos del excel en la tabla
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + imp_TipoServicioEntrada + "','" +
                                        imp_CustomerEntrada + "','" + imp_invoice + "','" + imp_factura + "','" +
                                        imp_celencDireccion + "','" + imp_warehouse + "','";

                            // The argument list is positional. Its order must match
                            // sp_MELVIFEN_importacionAsn's parameters exactly, and every text
                            // value is quoted and passed through TextoSql first.
                            oData.Sentencia += imp_PedimentoDet + "','" + imp_sHippingMarks + "','" + imp_FechaPedimento + "','" +
                                         imp_ordencompra + "','" + imp_fechacompra + "','" + imp_shipFrom + "','";

                            oData.Sentencia += imp_puerto + "','" + imp_etaCliente + "','" + imp_HiredVessel + "','" +
                                        imp_TipoPedimento + "','" + imp_Pedimento + "','" + imp_TotalLandetCost + "','";

                            oData.Sentencia += imp_semana + "','" + imp_fraccion + "','" + imp_ShipInstructions + "','" +
                                        imp_SKU + "','" + imp_caja_master + "','" + imp_referencia_caja + "','";

                            oData.Sentencia += imp_quantity + "','" + imp_tar + "','" + imp_contenedor + "','" +
                                        imp_fechavencimiento + "','" + imp_Noserie + "','" + imp_destino + "','";

                            oData.Sentencia += imp_NumberToOrder + "','" + imp_incoterms + "','" + imp_zona + "','" +
                                         imp_GrupoEsp + "','" + imp_CategoriaInventario + "','";

                            // The file name, the user id and the Excel row number i are stored
                            // with each row. IDPersona and i are inserted unquoted as numbers. The
                            // row number lets later messages be written back to the right line.
                            oData.Sentencia += imp_ToLocationID + "','" + imp_tipoembarqueEntrada + "','','" + TextoSql(nombre.ToString()) + "'," + IDPersona.ToString() + "," + i;

                            // Nine more fields that come from the sheet are appended after the row
                            // number, again in the procedure's parameter order.
                            oData.Sentencia +=", '" + imp_invDate + "','" + imp_shipTo + "','" + imp_osp + "','" +
                                imp_metier + "','" + imp_CodeM3 + "','" + imp_nameM3 + "','" + imp_EAN13 + "','" +
                                imp_DescripProducto + "','" + imp_etaalmacen + "'";

                            dsImportacion = oData.GetData(conn,miTrans);
                            // The procedure is expected to return a result set whose first row has
                            // an "error" column. "0" means the row was accepted, and any other
                            // value or an empty result marks the file as failed.
                            if (dsImportacion.Tables[0].Rows.Count > 0)
                            {
                                if (dsImportacion.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, log, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, log, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                xls.SetCellValue(i, log, "No se guardaron los Datos");
                                error = 1;
                            }
                        }
                    }
                }

                // The entry order is generated only when every row passed validation and
                // insertion. Otherwise the annotated log is saved and everything is rolled back.
                if (error == 0)
                {
                    // Works on all rows inserted above for this file name, inside the same open
                    // transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + TextoSql(nombre.ToString().Trim()) + "'";
                    dsImportacion = oData.GetData(conn,miTrans);

                    if (dsImportacion.Tables[0].Rows.Count > 0)
                    {

                        //  Genera OE
                        if (dsImportacion.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after success, the generation can leave per-row messages in
                            // imp_Consumo. Any such row blocks the commit.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) " +
                                    "where imp_Archivo='" + TextoSql(nombre.ToString()) + "' and imp_Consumo is not null";
                            DataSet ds = oData.GetData(conn,miTrans);
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    // imp_lineaExcel holds the Excel row number stored during
                                    // insertion. Each message is placed back on the row it belongs
                                    // to in column 50.
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), log, row["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback discards both the generated order and the inserted
                                // import rows, so the same file name can be uploaded again.
                                miTrans.Rollback();
                                conn.Close();
                                xls.SetCellValue(1, log, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + nombre);
                                return false;


                            }
                            else
                            {
                                // The success path is the only place where Commit is called. The
                                // log copy still records "Se Genero Entrada" in row 1.
                                xls.SetCellValue(1, log, "Se Genero Entrada");
                                miTrans.Commit();
                                conn.Close();
                                xls.Save(@"c:\tmp\log_" + nombre);
                            }
                        }
                        else
                        {

                            // When the generation reports an error, the same per-row messages are
                            // looked up so that the user sees why. The rollback happens whether or
                            // not any are found.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) " +
                                    "where imp_Archivo='" + TextoSql(nombre.ToString()) + "' and imp_Consumo is not null";
                            DataSet ds = oData.GetData(conn,miTrans);
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), log, row["imp_Consumo"].ToString().Trim());
                                }
                                miTrans.Rollback();
                                conn.Close();
                                xls.SetCellValue(1, log, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + nombre);
                                return false;


                            }
                            else
                            {
                                // With no per-row messages available, only the file-level message
                                // in row 1 explains the failure.
                                miTrans.Rollback();
                                xls.SetCellValue(1, log, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + nombre);
                                conn.Close();
                                return false;
                            }
                        }
                    }
                      else
                      {
                          // An empty result from the generation procedure is treated as failure,
                          // and its name is written into the log.
                          miTrans.Rollback();
                          xls.SetCellValue(1, log, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                          xls.Save(@"c:\tmp\log_" + nombre);
                          conn.Close();
                          return false;
                      }
                }
                else
                {
                    // Per-row messages were already written during the loop, so only the save and
                    // the rollback are needed here.
                    xls.Save(@"c:\tmp\log_" + nombre);
                    miTrans.Rollback();
                    conn.Close();
                    return false;
                }
            }

            catch (Exception e)
            {
                // The exception text goes to row 1, column 50, and the last SQL statement built
                // goes to column 51, so the failing call can be identified from the log file.
                xls.SetCellValue(1, log, e.ToString());

                xls.SetCellValue(1, log + 1, oData.Sentencia.ToString());
                xls.Save(@"c:\tmp\log_" + nombre);
                miTrans.Rollback();
                conn.Close();
                xls.Save(@"c:\tmp\log_" + nombre);
                return false;
            }

        }
        // Reached after the commit, or directly when the upload control holds no file.
        return true;

    }



}
