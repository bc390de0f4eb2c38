/*
 * Imports an uploaded spreadsheet of inbound shipment rows into the database inside a single
 * transaction and writes a status workbook beside it. The upload is saved to a temp folder. A file
 * name that was already imported is rejected, and the header cell is checked. Each data row from
 * row 3 on is then validated and passed to a staging stored procedure, with its result written to
 * column tope. If no row failed, a second procedure generates the entry order, and a follow-up
 * query can still force a rollback by reporting per-row messages. Every outcome except a missing
 * upload saves a "log_" copy of the workbook, and the commit happens in only one branch.
 */
using System;
using System.Linq;

using System.Data;

using FlexCel;
using FlexCel.XlsAdapter;

using AjaxControlToolkit;



public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Returns false when the file was imported before, the header is wrong, any row fails
    /// validation or staging, entry generation fails, or an exception is caught. Returns true after
    /// the commit or when the upload holds no file. The connection is chosen from servidorpro and
    /// Entidad, and IDPersona is passed to both stored procedures.
    /// </summary>
    public bool OrdenDeEntradaArchivoOUTSHINE(String Server_MapPath,  string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Row values live outside the loop and carry over between rows. Optional columns are reset
        // to "" when blank, but a blank mandatory column keeps the previous row's value; such a
        // row is never sent, because kk_cont is set. Fields with no source column stay "" and are
        // sent as empty quoted arguments.
        String Clave = "";
        String Pedido = "";
        String Consignado = "";
        String Factura = "";
        String Ocompra = "";
        String Referencia = "";
        String Reclave = "";
        String ClaveReferencia = "";
        String Almacen = "";
        String Telefono = "";
        String Ciudad = "";
        String CodigoPostal = "";
        String NombreCondigo = "";
        String Contacto = "";
        String Moneda = "";
        String UnidadMedidaCompra = "";
        String FactorCompra = "";
        String OrdenEntrada = "";
        String FechaArribo = "";
        String Envio = "";
        String Pedimento = "";
        String RazonImportacion = "";
        String CreditCharges = "";
        String LandedCost = "";
        String Contenedor = "";
        String Sello = "";
        String ClienteCruce = "";
        String Concepto = "";
        String NumeroParte = "";
        String Descripcion = "";
        String Imperfecto = "";
        String Etiqueta = "";
        String ConsumoKit = "";
        String Serie = "";
        String Cantidad = "";
        String ConsumoMaterial = "";
        String LoteCompra = "";
        String Caducidad = "";
        String Fabricacion = "";
        String NumeroCaja = "";
        String Ubicacion = "";
        String Colector = "";
        DataSet ds = new DataSet();
        // The upload is saved here under its own name, and every log is saved here with a "log_"
        // prefix.
        String nombretmp = "c:\\tmp\\";
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection cn = new System.Data.SqlClient.SqlConnection(str_cnx);
        string nombrecajaf = "";
        String nombreArchivo = "";
        int nomCaja = 0;
        int x_cont = 0;
        int y_cont = 0;
        int yy_cont = 0;
        // z_cont marks the whole file as failed, kk_cont marks only the current row, and xNormas
        // counts consecutive blank rows.
        int z_cont = 0;
        int kk_cont = 0;
        int rrr = 0;
        int xNormas = 0;
        // Column 50 receives all status messages, and column 51 receives the last SQL text on an
        // exception.
        int tope = 50;

        cn.Open();
        // One transaction covers the duplicate check, the staging of all rows and the generation
        // step, so any rollback also discards rows staged earlier in the same run.
        System.Data.IDbTransaction transaccion = cn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            String NombreArchivo = "";
            NombreArchivo = fuLEnt.FileName;
            nombretmp = nombretmp + NombreArchivo;
            fuLEnt.SaveAs(nombretmp);



            FlexCel.XlsAdapter.XlsFile Excel = new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicates are detected by file name in the import header table, the same table
            // later read for per-row consumption messages.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscaparSql(NombreArchivo.ToString().Trim()) + "'";
            ds = oData.GetData(cn, transaccion);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The message goes in row 1 of the uploaded copy, which is saved as the log.
                Excel.Open("c:\\tmp\\" + NombreArchivo);
                Excel.SetCellValue(1, tope, "Anteriormente ya fue procesado este archivo");
                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                transaccion.Rollback();
                cn.Close();
                return false;
            }
            try
            {
                Excel.Open("c:\\tmp\\" + NombreArchivo);
                x_cont = 1;
                // Row 1 column 1 must hold exactly this text. A null cell throws on ToString, and
                // the catch block below logs and rolls back.
                if (Excel.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    Excel.Open("c:\\tmp\\" + NombreArchivo);
                    Excel.SetCellValue(1, tope, "Incorrect file format in column 1");
                    Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                    transaccion.Rollback();
                    cn.Close();
                    return false;
                }



                // Rows 1 and 2 are headers. Data is read from row 3 up to the last used row.
                for (int i = 3; i <= Excel.RowCount; i++)
                {
                    kk_cont = 0;
                    // A blank column 1 counts toward xNormas, which every non-blank row resets to
                    // 0 via the Serie, quantity or lot branches. Tracing from 0, ten blank rows
                    // raise it to 10, and the eleventh consecutive blank row ends the scan.
                    // Shorter gaps are skipped.
                    if (Excel.GetCellValue(i, 1) == null)
                    {
                        if (xNormas == 10)
                        {
                            break;
                        }
                        else
                        {
                            xNormas = xNormas + 1;
                        }
                    }
                    else
                    {
                        if (Excel.GetCellValue(i, 1) != null)
                        {
                            Clave = Excel.GetCellValue(i, 1).ToString();
                        }
                        else
                        {
                            // Every failing check writes to the same cell, so the log keeps only
                            // the last failed check's message for a row.
                            Excel.SetCellValue(i, tope, "Type of service is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        // Only columns 1, 2, 3, 4, 6, 7, 14, 19, 20, 21, 22, 24, 30, 32 and 37 are
                        // read. Other columns are ignored.
                        if (Excel.GetCellValue(i, 2) != null)
                        {
                            Pedido = Excel.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "PO Number is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 3) != null)
                        {
                            Consignado = Excel.GetCellValue(i, 3).ToString();
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "PO Number is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 4) != null)
                        {
                            Factura = Excel.GetCellValue(i, 4).ToString();
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "La factura es requerida");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 6) != null)
                        {
                            Almacen = Excel.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "Warehouse is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 7) != null)
                        {
                            Pedimento = Excel.GetCellValue(i, 7).ToString();
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "El pedimento es un dato requerido");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 14) != null)
                        {
                            OrdenEntrada = Excel.GetCellValue(i, 14).ToString();
                        }
                        else
                        {
                            OrdenEntrada = "";
                            Excel.SetCellValue(i, tope, "Shipment number is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 19) != null)
                        {
                            LandedCost = Excel.GetCellValue(i, 19).ToString();
                        }
                        else
                        {
                            LandedCost = "";
                            Excel.SetCellValue(i, tope, "Landed Cost is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        // Columns 20 to 22 are optional. A blank cell becomes "" so the previous
                        // row's value is not sent.
                        if (Excel.GetCellValue(i, 20) != null)
                        {
                            Contenedor = Excel.GetCellValue(i, 20).ToString();
                        }
                        else
                        {
                            Contenedor = "";
                        }
                        if (Excel.GetCellValue(i, 21) != null)
                        {
                            Sello = Excel.GetCellValue(i, 21).ToString();
                        }
                        else
                        {
                            Sello = "";
                        }
                        if (Excel.GetCellValue(i, 22) != null)
                        {
                            ClienteCruce = Excel.GetCellValue(i, 22).ToString();
                        }
                        else
                        {
                            ClienteCruce = "";
                        }
                        if (Excel.GetCellValue(i, 24) != null)
                        {
                            NumeroParte = Excel.GetCellValue(i, 24).ToString();
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "SKU is mandatory.");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        // Column 30 fills Serie. When it is blank, the row is marked failed with
                        // the box-number message.
                        if (Excel.GetCellValue(i, 30) != null)
                        {
                            Serie = Excel.GetCellValue(i, 30).ToString();
                            xNormas = 0;
                        }
                        else
                        {
                            NumeroCaja = "";
                            Excel.SetCellValue(i, tope, "Numero de Caja es requerido");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        if (Excel.GetCellValue(i, 32) != null)
                        {
                            Cantidad = Excel.GetCellValue(i, 32).ToString();
                            xNormas = 0;
                        }
                        else
                        {
                            Excel.SetCellValue(i, tope, "Quantity is mandatory");
                            z_cont = 1;
                            kk_cont = 1;
                        }
                        // Column 37 is the purchase lot.
                        if (Excel.GetCellValue(i, 37) != null)
                        {
                            LoteCompra = Excel.GetCellValue(i, 37).ToString();
                            xNormas = 0;
                        }
                        else
                        {
                            // In this branch column 1 is already non-null, so a blank lot is
                            // replaced by "PASILLO" and the row is not failed.
                            if (Excel.GetCellValue(i, 37) == null && Excel.GetCellValue(i, 1) != null)
                            {
                                LoteCompra = "PASILLO";
                                xNormas = 0;
                            }
                            else
                            {
                                z_cont = 1;
                                kk_cont = 1;
                            }
                        }


                        // Only rows with every mandatory value are staged. A failed row still sets
                        // z_cont, which blocks generation, but scanning continues so the log shows
                        // the status of every row.
                        if (kk_cont == 0)
                        {
                            // Values read from the sheet pass through EscaparSql, while the fixed
                            // empty fields are concatenated as they are. IDPersona and the row
                            // index i go last without quotes, and the sheet line is later read
                            // back through imp_lineaExcel.
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscaparSql(Clave) + "','" + EscaparSql(Pedido) + "','" + EscaparSql(Consignado) + "','" + EscaparSql(Factura) + "','" + Ocompra + "','" + EscaparSql(Almacen) + "','" + Referencia + "','" + Reclave + "','" + ClaveReferencia + "','"
                                    + EscaparSql(Pedimento) + "','" + Telefono + "','" + Ciudad + "','" + EscaparSql(OrdenEntrada) + "','" + CodigoPostal + "','" + NombreCondigo + "','" + Contacto + "','" + Moneda + "','" + EscaparSql(LandedCost) + "','"
                                    + EscaparSql(Contenedor) + "','" + EscaparSql(ClienteCruce) + "','" + UnidadMedidaCompra + "','" + EscaparSql(NumeroParte) + "','" + FactorCompra + "','" + FechaArribo + "','" + EscaparSql(Cantidad) + "','" + NumeroCaja + "','" + Envio + "','"
                                    + RazonImportacion + "','" + EscaparSql(Serie) + "','" + CreditCharges + "','" + Concepto + "','" + Descripcion + "','" + Imperfecto + "','" + Etiqueta + "','" + EscaparSql(LoteCompra) + "','" + ConsumoKit + "','"
                                    + ConsumoMaterial + "','','" + EscaparSql(NombreArchivo.ToString()) + "'," + IDPersona.ToString() + "," + i;
                            ds = oData.GetData(cn, transaccion);
                            // The procedure reports success when its first result row has "error"
                            // equal to "0". An empty result is also treated as a failure.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    Excel.SetCellValue(i, tope, "Datos Procesados");
                                }
                                else
                                {
                                    Excel.SetCellValue(i, tope, "No se Procesaron los Datos");
                                    z_cont = 1;

                                }
                            }
                            else
                            {
                                Excel.SetCellValue(i, tope, "No se guardaron los Datos");

                                z_cont = 1;
                            }
                        }
                    }

                }

                // The entry order is generated only when every row passed validation and staging.
                if (z_cont == 0)
                {
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparSql(NombreArchivo.ToString().Trim()) + "'";
                    ds = oData.GetData(cn, transaccion);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Even when generation reports success, the entry is kept only if no
                        // imported row carries an imp_Consumo message.
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            //generar log con generacion de recibo si es error no generar recibo
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(NombreArchivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet dstmp = oData.GetData(cn, transaccion);
                            if (dstmp.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in dstmp.Tables[0].Rows)
                                {
                                    // Each message goes to the sheet row named by imp_lineaExcel.
                                    // A non-numeric value makes int.Parse throw, which the catch
                                    // block turns into a rollback.
                                    Excel.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), tope, row["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback does not touch the workbook in memory, so the
                                // per-row messages written above are still saved in the log.
                                transaccion.Rollback();
                                cn.Close();
                                Excel.SetCellValue(1, tope, "No se Genero la entrada");
                                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                                return false;
                            }
                            else
                            {
                                Excel.SetCellValue(1, tope, "Se Genero Entrada");
                                // This is the only commit. Execution then falls through to return
                                // true.
                                transaccion.Commit();
                                cn.Close();
                                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                            }

                        }
                        else
                        {

                            // Generation failed. If rows carry consumption messages, they are
                            // copied to their lines. Otherwise only the row 1 message is written,
                            // and the import is rolled back either way.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(NombreArchivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet dstmp = oData.GetData(cn, transaccion);
                            if (dstmp.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in dstmp.Tables[0].Rows)
                                {
                                    Excel.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), tope, row["imp_Consumo"].ToString().Trim());
                                }
                                transaccion.Rollback();
                                cn.Close();
                                Excel.SetCellValue(1, tope, "No se Genero la entrada");
                                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                                return false;
                            }
                            else
                            {
                                transaccion.Rollback();
                                Excel.SetCellValue(1, tope, "No se Genero la entrada");
                                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                                cn.Close();
                                return false;
                            }

                        }
                    }
                    else
                    {
                        // An empty result from the generation procedure counts as failure.
                        transaccion.Rollback();
                        Excel.SetCellValue(1, tope, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                        cn.Close();
                        return false;
                    }
                }
                else
                {
                    // The per-row messages were already written during the scan, so the log is
                    // saved without a summary in row 1.
                    Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                    transaccion.Rollback();
                    cn.Close();
                    return false;
                }
            }
            catch (Exception e)
            {
                // Records the exception text in row 1 and the last statement set on oData, which
                // may belong to an earlier step rather than the failing one.
                Excel.SetCellValue(1, tope, e.ToString());
                Excel.SetCellValue(1, tope + 1, oData.Sentencia.ToString());
                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                transaccion.Rollback();
                cn.Close();
                Excel.Save("c:\\tmp\\log_" + NombreArchivo);
                return false;
            }



        }


        else
        {
            // With no uploaded file, the empty transaction is undone and the method still returns
            // true.
            transaccion.Rollback();
            cn.Close();
        }

        // Reached only after the commit or when no file was uploaded.
        return true;
    }


}
