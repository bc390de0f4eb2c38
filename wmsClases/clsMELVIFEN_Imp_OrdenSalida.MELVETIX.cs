/*
 * A second import routine for a wider spreadsheet. It reads up to 38 columns per row, writes
 * status text into column 50 and stages each valid row through sp_MELVIFEN_ImpSal inside one
 * transaction. If no row failed, it runs sp_MELVIFEN_GeneraImpSalida and commits only when no
 * MELVIFEN_ImportacionSal line for the file carries an ImpSal_Consumo message. The annotated sheet
 * is saved as log_<name> in c:\tmp. The helpers after it support a definition-driven import:
 * validaColumnas checks header names against a colExcel array, generaParametros turns one row into
 * a named-parameter list, escribeErroresPorLinea copies database messages back onto rows, and
 * EvaluaFecha parses dd/MM/yyyy HH:mm text.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;

using FlexCel.Core;
using FlexCel.XlsAdapter;

using AjaxControlToolkit;
using System.ServiceModel;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns error == 0, so it also returns true when no file was uploaded. Exceptions from the
    /// duplicate query are rethrown after rollback, while exceptions during row processing are
    /// logged and return false.
    /// </summary>
    public bool OrdenSalidaMELVETIX(string Server_MapPath, 
        string IDPersona, 
        AsyncFileUpload fuLEnt, Page oPagina, 
        string Entidad, 
        int id_entidad, 
        string almacen,
        string servidorpro,
        string fechaCorte)
    {
        string trax_tran = "";
        string alr_cveAlmacen = "";
        string serv_cveServicioTec = "";
        string trax_referencia = "";
        string ie_consecutivo = "";
        string ie_notas = "";
        string claveEntOrigen = "";
        string rece_noDeSerie = "";
        string sto_modelo = "";
        string sto_cveProductoSku = "";
        string maxie_tipoSistema = "";
        string prod_claveExterna = "";
        string prod_claveExterna2 = "";
        string linea2 = "";
        string Entidad_Origen_Cve_InterCia = "";
        string claveEntDestino = "";
        string clave = "";
        string getTimeOut = "";
        string Entidad_cveInterCia = "";
        string claveTransportista = "";
        string comentariosOrden = "";
        string campo1 = "";
        string campo2 = "";
        string fechaCompromisoEmbarque = "";
        string fecha_inicialcompromiso = "";
        string fecha_finalcompromiso = "";
        string campo3 = "";
        string claveProducto = "";
        string fcp_ramo = "";
        string fcp_subRamo = "";
        string cantidadSolicitada = ""; // Cantidad
        string fcp_entidadLogistica = "";
        string zona = "";
        string claveProducto2 = "";
        string claveProducto3 = "";
        string rampa = string.Empty;
        string area = string.Empty;

        // All row and summary messages land in column 50; the catch block also uses column 51 for
        // the last SQL text.
        int columnaEcribirError = 50;
        DataSet ds = new DataSet();

        string rutaPedidosMELVIFEN = @"c:\tmp\";

        int filaValida = 0;
        int error = 0;
        // Counts consecutive blank rows in column 1; any row with data resets it, so eleven blank
        // rows in a row end the scan.
        int salto = 0;

        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        System.Data.IDbConnection iConexion = new System.Data.SqlClient.SqlConnection(str_cnx);
        iConexion.Open();
        System.Data.IDbTransaction iTransaccion = iConexion.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            this.fileName = fuLEnt.FileName;
            rutaPedidosMELVIFEN = rutaPedidosMELVIFEN + fileName + "";
            fuLEnt.SaveAs(rutaPedidosMELVIFEN);
            FlexCel.XlsAdapter.XlsFile flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + textoSql(this.fileName.ToString().Trim()) +  "'";
            DataSet Resultado;
            try
            {
                // If this query fails, the transaction is rolled back and the connection closed
                // before the exception goes to the caller, because it runs outside the main try
                // block.
                Resultado = oData.GetData(iConexion, iTransaccion);
            }
            catch
            {
                iTransaccion.Rollback();
                iConexion.Close();
                throw;
            }
            // Same name-only duplicate guard as the LorsaVo import, with the message written to
            // column 50 of row 1.
            if (Resultado.Tables[0].Rows.Count > 0)
            {
                flxlPartidas.Open("c:\\tmp\\" + this.fileName);
                flxlPartidas.SetCellValue(1, columnaEcribirError, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save("c:\\tmp\\log_" + this.fileName);
                iTransaccion.Rollback();
                iConexion.Close();
                return false;
            }


            try
            {


                flxlPartidas.Open("c:\\tmp\\" + this.fileName);
                // Row 1 is treated as a header without any content check; data rows start at row
                // 2.
                for (int i = 2; i <= flxlPartidas.RowCount; i++)
                {
                    Boolean isValid = true;
                    if (flxlPartidas.GetCellValue(i, 1) == null)
                    {
                        if (salto == 10)
                            break;
                        else
                            salto++;

                    }
                    else
                    {
                        // Chained assignment clears the optional fields at the start of each
                        // non-blank row.
                        claveEntOrigen = sto_modelo = linea2 = Entidad_Origen_Cve_InterCia = claveEntDestino = Entidad_cveInterCia = clave = getTimeOut = claveTransportista = comentariosOrden = campo1 = campo2 = campo3 = fcp_ramo = fcp_subRamo = fcp_entidadLogistica = zona = claveProducto2 = claveProducto3 = rampa = area = "";
                        if (flxlPartidas.GetCellValue(i, 1) != null) // Clave de Servicio de Almacen
                        {
                            trax_tran = flxlPartidas.GetCellValue(i, 1).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario la Clave de Servicio de Almacen");
                            error = 1;
                            isValid = false;
                        }

                        // Required columns (2, 3, 4, 6, 8, 10, 11, 12, 13, 25, 26, 27, 29, 32)
                        // each write a message into column 50 and mark the row invalid. Only the
                        // last missing column's message survives in that cell.
                        if (flxlPartidas.GetCellValue(i, 2) != null)
                        {
                            alr_cveAlmacen = flxlPartidas.GetCellValue(i, 2).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario la Clave de Servicio Distribucion");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 3) != null)
                        {
                            serv_cveServicioTec = flxlPartidas.GetCellValue(i, 3).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario el numero de Referencia");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 4) != null)
                        {
                            trax_referencia = flxlPartidas.GetCellValue(i, 4).ToString();

                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario el numero de Factura");
                            error = 1;
                            isValid = false;
                        }

                        // Column 5 is read, but ie_consecutivo is not part of the procedure call
                        // below.
                        if (flxlPartidas.GetCellValue(i, 5) != null)
                        {
                            ie_consecutivo = flxlPartidas.GetCellValue(i, 5).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 6) != null)
                        {
                            ie_notas = flxlPartidas.GetCellValue(i, 6).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario la clave de Almacen de Origen");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 7) != null)
                        {
                            claveEntOrigen = flxlPartidas.GetCellValue(i, 7).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 8) != null)
                        {
                            rece_noDeSerie = flxlPartidas.GetCellValue(i, 8).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario la clave del Transportista");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 9) != null)
                        {
                            sto_modelo = flxlPartidas.GetCellValue(i, 9).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 10) != null)
                        {
                            sto_cveProductoSku = flxlPartidas.GetCellValue(i, 10).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario la Entidad Origen");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 11) != null)
                        {
                            prod_claveExterna = flxlPartidas.GetCellValue(i, 11).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 12) != null)
                        {
                            maxie_tipoSistema = flxlPartidas.GetCellValue(i, 12).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesario la Entidad Destino");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 13) != null)
                        {
                            prod_claveExterna2 = flxlPartidas.GetCellValue(i, 13).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 14) != null)
                        {
                            // A value in column 14 replaces the fechaCorte argument for the rest
                            // of the call, and an empty cell leaves the previous value in place;
                            // fechaCorte is not sent to the procedure.
                            fechaCorte = flxlPartidas.GetCellValue(i, 14).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 15) != null)
                        {
                            linea2 = flxlPartidas.GetCellValue(i, 15).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 16) != null)
                        {
                            Entidad_Origen_Cve_InterCia = flxlPartidas.GetCellValue(i, 16).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 17) != null)
                        {
                            claveEntDestino = flxlPartidas.GetCellValue(i, 17).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 18) != null)
                        {
                            Entidad_cveInterCia = flxlPartidas.GetCellValue(i, 18).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 19) != null)
                        {
                            claveTransportista = flxlPartidas.GetCellValue(i, 19).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 20) != null)
                        {
                            clave = flxlPartidas.GetCellValue(i, 20).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 21) != null)
                        {
                            getTimeOut = flxlPartidas.GetCellValue(i, 21).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 22) != null)
                        {
                            comentariosOrden = flxlPartidas.GetCellValue(i, 22).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 23) != null)
                        {
                            campo1 = flxlPartidas.GetCellValue(i, 23).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 24) != null)
                        {
                            campo2 = flxlPartidas.GetCellValue(i, 24).ToString();
                            salto = 0;
                        }

                        // The three date columns are passed as the cell object's ToString text,
                        // with no date parsing in this method.
                        if (flxlPartidas.GetCellValue(i, 25) != null) // Fecha
                        {
                            fechaCompromisoEmbarque = flxlPartidas.GetCellValue(i, 25).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Fecha Compromiso de Empbarque");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 26) != null) // Fecha
                        {
                            fecha_inicialcompromiso = flxlPartidas.GetCellValue(i, 26).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Fecha Compromiso Inicio");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 27) != null) // Fecha
                        {
                            fecha_finalcompromiso = flxlPartidas.GetCellValue(i, 27).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Fecha Compromiso Termino");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 28) != null)
                        {
                            campo3 = flxlPartidas.GetCellValue(i, 28).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 29) != null)
                        {
                            claveProducto = flxlPartidas.GetCellValue(i, 29).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Clave de Producto");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 30) != null)
                        {
                            fcp_ramo = flxlPartidas.GetCellValue(i, 30).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 31) != null)
                        {
                            fcp_subRamo = flxlPartidas.GetCellValue(i, 31).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 32) != null) // Cantidad
                        {
                            cantidadSolicitada = flxlPartidas.GetCellValue(i, 32).ToString();
                            salto = 0;
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, "Es necesaria la Cantidad Solicitada");
                            error = 1;
                            isValid = false;
                        }

                        if (flxlPartidas.GetCellValue(i, 33) != null)
                        {
                            fcp_entidadLogistica = flxlPartidas.GetCellValue(i, 33).ToString();

                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 34) != null)
                        {
                            zona = flxlPartidas.GetCellValue(i, 34).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 35) != null)
                        {
                            claveProducto2 = flxlPartidas.GetCellValue(i, 35).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 36) != null)
                        {
                            claveProducto3 = flxlPartidas.GetCellValue(i, 36).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 37) != null)
                        {
                            rampa = flxlPartidas.GetCellValue(i, 37).ToString();
                            salto = 0;
                        }

                        if (flxlPartidas.GetCellValue(i, 38) != null)
                        {
                            area = flxlPartidas.GetCellValue(i, 38).ToString();
                            salto = 0;
                        }
                        if (isValid == true)
                        {
                            // Sends 39 positional arguments: IDPersona unquoted, then columns 1,
                            // 2, 6, 7, 8, 10, 11, 12, 13, 15, 16, 17, 3, 4, 9, 18, 20, 21, 19 and
                            // 22–38 in that order, then the row number as text and the file name.
                            // The LorsaVo import calls a procedure of the same name with 22
                            // arguments, so each list must match the procedure in the database
                            // selected by Entidad.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'"
                                + textoSql(trax_tran.Trim()) + "','"
                                + textoSql(alr_cveAlmacen.Trim()) + "','"
                                + textoSql(ie_notas.Trim()) + "','"
                                + textoSql(claveEntOrigen.Trim()) + "','"
                                + textoSql(rece_noDeSerie.Trim()) + "','"
                                + textoSql(sto_cveProductoSku.Trim()) + "','"
                                + textoSql(prod_claveExterna.Trim()) + "','"
                                + textoSql(maxie_tipoSistema.Trim()) + "','"
                                + textoSql(prod_claveExterna2.Trim()) + "','"
                                + textoSql(linea2.Trim()) + "','"
                                + textoSql(Entidad_Origen_Cve_InterCia.Trim()) + "','"
                                + textoSql(claveEntDestino.Trim()) + "','"
                                + textoSql(serv_cveServicioTec.Trim()) + "','"
                                + textoSql(trax_referencia.Trim()) + "','"
                                + textoSql(sto_modelo.Trim()) + "','"
                                + textoSql(Entidad_cveInterCia.Trim()) + "','"
                                + textoSql(clave.Trim()) + "','"
                                + textoSql(getTimeOut.Trim()) + "','"
                                + textoSql(claveTransportista.Trim()) + "','"
                                + textoSql(comentariosOrden.Trim()) + "','"
                                + textoSql(campo1.Trim()) + "','"
                                + textoSql(campo2.Trim()) + "','"
                                + textoSql(fechaCompromisoEmbarque.Trim()) + "','"
                                + textoSql(fecha_inicialcompromiso.Trim()) + "','"
                                + textoSql(fecha_finalcompromiso.Trim()) + "','"
                                + textoSql(campo3.Trim()) + "','"
                                + textoSql(claveProducto.Trim()) + "','"
                                + textoSql(fcp_ramo.Trim()) + "','"
                                + textoSql(fcp_subRamo.Trim()) + "','"
                                + textoSql(cantidadSolicitada.Trim()) + "','"
                                + textoSql(fcp_entidadLogistica.Trim()) + "','"
                                + textoSql(zona.Trim()) + "','"
                                + textoSql(claveProducto2.Trim()) + "','"
                                + textoSql(claveProducto3.Trim()) + "','"
                                + textoSql(rampa.Trim()) + "','"
                                + textoSql(area.Trim()) + "','"
                                + i + "','" + textoSql(this.fileName.ToString().Trim()) + "'";
                            ds = oData.GetData(iConexion, iTransaccion);
                            // An empty result and a first-row error other than "0" both set error,
                            // which blocks generation and makes the method return false.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                    flxlPartidas.SetCellValue(i, columnaEcribirError, "Datos Procesados");
                                else
                                {
                                    flxlPartidas.SetCellValue(i, columnaEcribirError, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                flxlPartidas.SetCellValue(i, columnaEcribirError, "Error al procesar los datos");
                                error = 1;
                                isValid = false;
                            }

                            claveProducto2 = "";
                            claveProducto3 = "";
                            rampa = "";
                            area = "";
                        }


                    }
                }

                // Generation runs only if every non-blank row passed validation and staging.
                if (error == 0)
                {
    
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + textoSql(this.fileName.ToString().Trim()) + "'";
                    ds = oData.GetData(iConexion, iTransaccion);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Lines of this file whose ImpSal_Consumo is not null are treated as
                        // rejections. Each message is written to the row given by
                        // ImpSal_LineaExcel, and int.Parse throws into the catch if that value is
                        // not an integer.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + textoSql(this.fileName.ToString().Trim()) + "'";
                        DataSet Resultado1 = oData.GetData(iConexion, iTransaccion);
                        if (Resultado1.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow rlinea in Resultado1.Tables[0].Rows)
                            {
                                flxlPartidas.SetCellValue(int.Parse(rlinea["ImpSal_LineaExcel"].ToString().Trim()), columnaEcribirError, rlinea["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Setting error here makes the final return false even though no
                            // exception occurred.
                            error = 1;
                            iTransaccion.Rollback();
                            iConexion.Close();
                            flxlPartidas.SetCellValue(1, columnaEcribirError, "No se Genero las Salidas");
                            flxlPartidas.Save("c:\\tmp\\log_" + this.fileName);
                        }
                        else
                        {
                            // The sheet is saved before Commit; if Commit throws, the catch
                            // overwrites row 1 with the exception text and saves the log again.
                            flxlPartidas.SetCellValue(1, columnaEcribirError, "Se generaron las Salidas");
                            flxlPartidas.Save("c:\\tmp\\log_" + this.fileName);
                            iTransaccion.Commit();
                            iConexion.Close();
                        }
                    }
                    else
                    {
                        // An empty first table from the generation procedure counts as failure and
                        // discards all staged rows.
                        error = 1;
                        flxlPartidas.SetCellValue(1, columnaEcribirError, "No se generaron las salidas");
                        flxlPartidas.Save("c:\\tmp\\log_" + this.fileName);
                        iTransaccion.Rollback();
                        iConexion.Close();
                    }



                }
                else
                {
                    iTransaccion.Rollback();
                    flxlPartidas.SetCellValue(1, columnaEcribirError, "No se Realizaron la salidas");
                    flxlPartidas.Save("c:\\tmp\\log_" + this.fileName);
                    iConexion.Close();
                }


            }
            catch (Exception e)
            {

                // Exception text goes to row 1, column 50 and the last SQL statement to column 51,
                // so the failing call can be read from the log file.
                flxlPartidas.SetCellValue(1, columnaEcribirError, "" + e + "");
                flxlPartidas.SetCellValue(1, columnaEcribirError + 1, "" + oData.Sentencia.ToString() + "");
                iTransaccion.Rollback();
                iConexion.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + this.fileName);
                return false;
            }





        }
        // With no upload the transaction was never used; it is rolled back, and the method returns
        // true because error is still 0.
        if (!fuLEnt.HasFile)
        {
            iTransaccion.Rollback();
            iConexion.Close();
        }
        return error == 0;

    }

    private static string textoSql(string valor)
    {
        // Same quoting rule as EscaparSql: single quotes are doubled and null is returned as null.
        return valor == null ? valor : valor.Replace("'", "''");
    }


    /// <summary>
    ///  Escribe los errores encontrados en la base de datos en el formato en el que fueron leídos.
    /// </summary>
    /// <param name="columnaLinea">Número de linea del Excel (a partir de 1)</param>
    /// <param name="columnaConsumo">Columna en la cual se escribirá el error</param>
    /// <param name="flxlPartidas">Archivo de Excel</param>
    private void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, FlexCel.XlsAdapter.XlsFile flxlPartidas)
    {
        // Reads the last table of the Resultado member, not the local Resultado of
        // OrdenSalidaMELVETIX. Rows with a blank line value are skipped, and a non-integer line
        // value makes int.Parse throw; messages go to the columnaEcribirError member.
        if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count>0)
            foreach (DataRow r in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
                if (r[columnaLinea].ToString().Trim() != "")
                {
                    flxlPartidas.SetCellValue(int.Parse(r[columnaLinea].ToString()), columnaEcribirError, r[columnaConsumo].ToString());
                }
    }

    /// <summary>
    /// Regresa la fecha y hora. En formato de fecha regresa la fecha MinValue, si no puede parsear la fecha correctamente.
    /// </summary>
    /// <param name="_Fecha">Fecha en formato dd/MM/yyyy </param>
    /// <param name="_Hora">Hora en formato HH:mm, si la hora viene vacia o en null retorna las 0:00 hrs.</param>
    /// <returns></returns>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            // The hour must be two digits: "09:30" parses but "9:30" does not, and an empty hour
            // becomes "00:00". A null _Fecha or _Hora throws inside the try, so the result is
            // MinValue in those cases too.
            return DateTime.ParseExact(_Fecha.Trim() + " " + (_Hora.Trim().Length == 0 ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }

    }

    private bool validaColumnas(FlexCel.XlsAdapter.XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";
        // Index 0 of the definition array is ignored; index i is both the array position and the
        // sheet column number.
        for (int i = 1; i < definicionColumnas.Length; i++)
            if (definicionColumnas[i].strColExcel != "")
            {
                //comprobamos que la primera linea coincida con la definición de como debe venir el archivo
                if (getFlexString(archivoXls, 1, i).Length == 0 ||
                    !getFlexString(archivoXls, 1, i).ToUpper().Contains(definicionColumnas[i].strColExcel.ToUpper()))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[i].strColExcel.Trim() + " como nombre de la columna " + i.ToString() + ".";
                    // Uses the columnaEcribirError member. The first mismatch writes the message
                    // into row 1, saves the log and stops checking.
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                    return false;
                }
            }
        return true;
    }

    private static string getFlexString(FlexCel.XlsAdapter.XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        // Returns "" for an empty cell and the trimmed text otherwise, so callers never have to
        // handle null.
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
    }

    /// <summary>
    /// Builds "name = value, " pairs for every column that has both a header and a parameter name,
    /// using NULL for empty cells. The first conversion failure writes a message on that row, saves
    /// the log under carpetaGuardaArchivo and returns "".
    /// </summary>
    private string generaParametros(FlexCel.XlsAdapter.XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string parametros = "";
        string strErrorDesc = "";

        for (int i = 1; i < definicionColumnas.Length; i++)
            if (definicionColumnas[i].strColExcel != "" && definicionColumnas[i].strParametroSql != "")
            {
                if (archivoXls.GetCellValue(noDeLinea, i) == null || archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Length == 0)
                    parametros += definicionColumnas[i].strParametroSql + " = NULL ,";
                else
                {
                    string tmp = "";
                    #region Comprueba si trae formato de fecha opcional

                    // An optional date format takes precedence over colType. The text must match
                    // that format exactly and is sent quoted as 'yyyyMMdd HH:mm:ss'.
                    if (definicionColumnas[i].strFormatoFechaOpcional.Length > 0)
                    {
                        try
                        {
                            tmp = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim(), definicionColumnas[i].strFormatoFechaOpcional, System.Globalization.CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                        }
                        catch (Exception errFecha)
                        {
                            strErrorDesc = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[i].strFormatoFechaOpcional + "'";
                        }
                        if (tmp.Length > 0)
                        {
                            parametros += definicionColumnas[i].strParametroSql + " = " + tmp + ", ";
                        }
                        else
                        {
                            archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strErrorDesc + " en la columna " + definicionColumnas[i].strColExcel + "(" + i.ToString() + ").");
                            archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                            return "";
                        }

                        continue;
                    }

                    #endregion

                    #region Por tipo de columna
                    switch (definicionColumnas[i].colType)
                    {
                        // Integers are parsed with the current culture and sent unquoted, so
                        // "12.0" fails and produces the error message.
                        case tipoDeDatos.tInt:
                            try
                            {
                                tmp = long.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                            }
                            catch (Exception errInt)
                            {
                                strErrorDesc = "Se esperaba un valor de tipo entero";
                            }
                            break;
                        case tipoDeDatos.tFloat:
                            try
                            {
                                // The value goes through float and back to text in the current
                                // culture, so under a dot-decimal culture "2.50" is sent unquoted
                                // as 2.5.
                                tmp = float.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                            }
                            catch (Exception errInt)
                            {
                                strErrorDesc = "Se esperaba un valor de tipo numérico";
                            }
                            break;
                        case tipoDeDatos.fDouble:
                            try
                            {
                                tmp = double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                            }
                            catch (Exception errDouble)
                            {
                                strErrorDesc = "Se esperaba un valor de tipo numérico";
                            }
                            break;
                        case tipoDeDatos.tDateTime:
                            try
                            {

                                // Treats the cell as a day count from the base date, which is
                                // itself parsed in the current culture. For example, 1.5 adds one
                                // day and twelve hours and is sent as '18991231 12:00:00'.
                                tmp = "'" + DateTime.Parse("30/12/1899").AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                            }
                            catch (Exception errDateTime)
                            {
                                strErrorDesc = "Se esperaba un valor de tipo fecha";
                            }
                            break;

                        case tipoDeDatos.tDate:
                            try
                            {
                                // Parses the cell text in the current culture and keeps only the
                                // date part, quoted as 'yyyyMMdd'.
                                tmp = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString("yyyyMMdd") + "'";
                            }
                            catch (Exception errDate)
                            {
                                strErrorDesc = "Se esperaba un valor de tipo fecha";
                            }
                            break;

                        case tipoDeDatos.tTime:
                            try
                            {
                                // Keeps only the time of day, quoted as 'HH:mm:ss'.
                                tmp = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString("HH:mm:ss") + "'";
                            }
                            catch (Exception errTime)
                            {
                                strErrorDesc = "Se esperaba un valor de tipo fecha";
                            }
                            break;

                        case tipoDeDatos.tString:
                            // Text is trimmed and quote-escaped; the surrounding quotes mean tmp
                            // can never be empty on this path.
                            tmp = "'" + textoSql(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()) + "'";
                            break;

                        default:
                            tmp = "'" + textoSql(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()) + "'";
                            break;
                    }
                    #endregion

                    // An empty tmp means the conversion above failed, so strErrorDesc holds the
                    // reason for this column.
                    if (tmp.Length > 0)
                    {
                        parametros += definicionColumnas[i].strParametroSql + " = " + tmp + ", ";
                    }
                    else
                    {
                        archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strErrorDesc + " en la columna " + definicionColumnas[i].strColExcel + "(" + i.ToString() + ").");
                        archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                        return "";
                    }
                }

            }

        // Drops the trailing two characters (", " or " ,"), so "A = 'x', B = NULL ," becomes "A =
        // 'x', B = NULL". If no column qualified, the string is empty and Substring throws
        // ArgumentOutOfRangeException.
        return parametros.Substring(0, parametros.Length - 2);
    }
}
