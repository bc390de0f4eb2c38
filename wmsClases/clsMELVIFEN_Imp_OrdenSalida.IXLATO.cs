/*
 * Imports outbound orders from an uploaded Excel workbook: the upload is saved under c:\tmp, its
 * product keys are checked, and then each data row is validated and sent to a stored procedure
 * inside one SQL transaction. OrdenSalidaIXLATO drives the flow and calls ValidaProductos before
 * it opens its own connection, so product validation runs on a separate connection and the later
 * rollback does not undo it. Per-row outcomes go into column 50 of the workbook, which is saved as
 * a log_ copy, and a final procedure generates the orders only when no row reported an error.
 * ValidaProductos and ValidaProductos_old both load the sheet's product keys into a staging table,
 * run a validation procedure and write its messages into a Notas column of a Log_ copy; they
 * differ in how the keys are loaded and which object runs the procedure.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using AjaxControlToolkit;
using System.Web;
using System.Web.UI;
using System.IO;
using FlexCel;
using FlexCel.XlsAdapter;
using FlexCel.Core;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Funcion que realiza la importación de ordenes de salida
    /// </summary>
    public bool OrdenSalidaIXLATO(String Server_MapPath, String IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
        #region variables
        // Each var_ variable holds the text of one sheet column for the current row. The ones
        // never assigned from the sheet below (direccion origen, cliente and direccion destino,
        // fecha embarque and the three serie values) stay empty, so the procedure always receives
        // '' for those parameters.
        string var_ProcedimientoAlmacen = "";
        string var_ProcedimientoDistribucion = "";
        string var_ImpSal_Referencia = "";
        string var_ImpSal_Pedido = "";
        string var_Columna5 = "";
        string var_Almacen = "";
        string var_ID_AlmacenLDD = "";
        string var_Transportista = "";
        string var_EntidadNegocioClienteOrigen = "";
        string var_ID_EntidadNegocioDireccionOrigen = "";
        string var_EntidadNegocioClienteDestino = "";
        string var_EntidadNegocioDireccionDestino = "";
        string var_Columna14 = "";
        string var_ID_Pais = "";
        string var_Estado = "";
        string var_DelegacionMunicipio = "";
        string var_guiaTransportista = "";
        string var_colonia = "";
        string var_calle = "";
        string var_numero = "";
        string var_cp = "";
        string var_telefono = "";
        string var_email = "";
        string var_cnotactp = "";
        string var_ImpSal_FechaEmbarque = "";
        string var_ImpSal_FechaCompromisoInicio = "";
        string var_ImpSal_FechaCompromisoTermino = "";
        string var_ImpSal_Observaciones = "";
        string var_cveprod = "";
        string var_episo = "";
        string var_salesso = "";
        string var_cantsol = "";
        string var_tarima = "";
        string var_lote = "";
        string var_ImpSal_Serie = "";
        string var_ImpSal_SerieFabrica = "";
        string var_ImpSal_SerieKit = "";
        // Every status message lands in this column. Per-row results go in the row itself, and
        // overall results go in row 1, overwriting whatever the header row holds there.
        int columnaError = 50;
        DataSet dsOut = new DataSet();

        // The upload is saved into this folder, and the log_ copy is written beside it later.
        String tmpArchivo = @"c:\tmp\";

        // renglonError flags the current row only and is cleared at the start of each row.
        // errorEncontrado is never cleared, so one bad row blocks generation for the whole file.
        // finArchivo counts consecutive rows whose column 1 is empty.
        int renglonError = 0;
        int errorEncontrado = 0;
        int finArchivo = 0;
        #endregion
        //Variables
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        // The connection is built here but opened only after product validation passes. When no
        // file was uploaded it is never opened.
        IDbConnection con = new SqlConnection(str_cnx);

        // With no file the method skips everything and the final return yields false.
        if (fuLEnt.HasFile)
        {
            this.fileName = fuLEnt.FileName;
            // This is the same c:\tmp\ path that the workbook is reopened from for the duplicate
            // check and for reading.
            tmpArchivo = tmpArchivo + fileName;

            Bitacora("Subir archivo...");
            fuLEnt.SaveAs(tmpArchivo);
            String Resultado = "";
            // Product validation runs before the transaction exists, on its own connection. Its
            // Resultado text is not handed back to the caller. When it fails, the only feedback is
            // the Log_ copy that ValidaProductos writes.
            if (this.ValidaProductos(tmpArchivo, ref Resultado) == false)
            {
                Bitacora("Error al validar productos...");
                return false;
            }
            else
            {
                Bitacora("Abre conexion...");
                con.Open();

                Bitacora("Comienza transaccion");
                // All per-row procedure calls and the final generation share this transaction.
                // Every failure path below rolls it back, and only the success branch commits, so
                // a file is imported entirely or not at all.
                IDbTransaction tran = con.BeginTransaction();

                Bitacora("Crea objeto XlsFile");
                // The workbook object is created before the duplicate check so that check can also
                // write its message into a log copy.
                FlexCel.XlsAdapter.XlsFile Arch = new XlsFile(true);
                // Any existing row with the same file name rejects the upload. The match uses the
                // name only, so a renamed copy of an already imported workbook is not caught here.
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";

                Bitacora("Obtiene datos select * from melvifen_importacionSal where ImpSal_Archivo ...");
                DataSet dsvalidaArchivo = oData.GetData(con, tran);

                if (dsvalidaArchivo.Tables[0].Rows.Count > 0)
                {
                    Bitacora("Archivo ya fue genrado...");
                    // The rejection is written into row 1 of a log_ copy. The uploaded file itself
                    // is left unchanged.
                    Arch.Open(@"c:\tmp\" + fileName);
                    Arch.SetCellValue(1, columnaError, "Anteriormente ya fue procesado este archivo");
                    Arch.Save(@"c:\tmp\log_" + fileName);
                    tran.Rollback();
                    con.Close();
                    return false;
                }

                try
                {
                    #region Lectura de excel
                    Bitacora("Abre archivo...");
                    Arch.Open(@"c:\tmp\" + fileName);
                    Bitacora("Comienza recoleccion de datos...");

                    // Row 1 is the header, so data starts at row 2. The loop can also end early
                    // through the blank-row break below.
                    for (int i = 2; i <= Arch.RowCount; i++)
                    {
                        #region recoleccion de datos

                        renglonError = 0;
                        // Only optional fields are cleared here. Required fields keep the previous
                        // row's value, but a missing required field sets renglonError, so a stale
                        // value is never sent to the procedure.
                        var_Columna5 = var_ID_AlmacenLDD = var_Columna14 = var_ID_Pais = var_Estado = var_DelegacionMunicipio = var_colonia = var_cp = var_calle = var_numero = var_telefono = var_email = var_cnotactp = var_ImpSal_Observaciones = var_episo = var_salesso = var_tarima = var_lote = "";
                        // Renglon

                        if (Arch.GetCellValue(i, 1) == null)    // columna 1
                        {
                            // Only column 1 decides whether a row counts as blank. A row with data
                            // in other columns but not column 1 is skipped without any message.
                            // Example: if rows 20–29 are blank, finArchivo reaches 10 and a blank
                            // row 30 ends the loop. A non-blank column 1 resets the count to 0.
                            if (finArchivo == 10)
                            {
                                break;
                            }
                            else
                            {
                                finArchivo = finArchivo + 1;
                            }
                        }
                        else
                        {
                            //Columna 1
                            if (Arch.GetCellValue(i, 1) != null)
                            {
                                var_ProcedimientoAlmacen = Arch.GetCellValue(i, 1).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesario la Clave de Servicio de Almacen");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 2
                            if (Arch.GetCellValue(i, 2) != null)
                            {
                                var_ProcedimientoDistribucion = Arch.GetCellValue(i, 2).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                // All missing-field messages write to the same cell, so when
                                // several are missing only the last one checked remains. For
                                // example, with columns 2 and 8 empty, the row shows only the
                                // Transportista message.
                                Arch.SetCellValue(i, columnaError, "Es necesario la Clave de Servicio Distribucion");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 3
                            if (Arch.GetCellValue(i, 3) != null)
                            {
                                var_ImpSal_Referencia = Arch.GetCellValue(i, 3).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesario el numero de Referencia");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }
                            //Columna 4
                            if (Arch.GetCellValue(i, 4) != null)
                            {
                                var_ImpSal_Pedido = Arch.GetCellValue(i, 4).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesario el numero de Factura");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 5
                            if (Arch.GetCellValue(i, 5) != null)
                            {
                                var_Columna5 = Arch.GetCellValue(i, 5).ToString();
                                finArchivo = 0;
                            }

                            //Columna 6
                            if (Arch.GetCellValue(i, 6) != null)
                            {
                                var_Almacen = Arch.GetCellValue(i, 6).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesario la clave de Almacen de Origen");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 7
                            if (Arch.GetCellValue(i, 7) != null)
                            {
                                // This column is optional, and an empty cell sends '' because the
                                // variable was cleared at the start of the row.
                                var_ID_AlmacenLDD = Arch.GetCellValue(i, 7).ToString();
                                finArchivo = 0;
                            }

                            //Columna 8
                            if (Arch.GetCellValue(i, 8) != null)
                            {
                                var_Transportista = Arch.GetCellValue(i, 8).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesario la clave del Transportista");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 9
                            if (Arch.GetCellValue(i, 9) != null)
                            {
                                var_guiaTransportista = Arch.GetCellValue(i, 9).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                // The guía is not in the per-row reset list, so it is cleared
                                // explicitly here. Without this, a blank guía would reuse the
                                // previous row's value.
                                var_guiaTransportista = "";
                            }

                            //Columna 10
                            if (Arch.GetCellValue(i, 10) != null)
                            {
                                // Columns 11–13 and 25 are not read by this import.
                                var_EntidadNegocioClienteOrigen = Arch.GetCellValue(i, 10).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesario la Entidad Origen");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 14
                            if (Arch.GetCellValue(i, 14) != null)
                            {
                                var_Columna14 = Arch.GetCellValue(i, 14).ToString();
                                finArchivo = 0;
                            }

                            //Columna 15
                            if (Arch.GetCellValue(i, 15) != null)
                            {
                                // País, Estado and Delegación are each sent twice to the
                                // procedure, under the ID_/plain names and again as ImpSal_Pais,
                                // ImpSal_Ciudad and ImpSal_Delegacion.
                                var_ID_Pais = Arch.GetCellValue(i, 15).ToString();
                                finArchivo = 0;
                            }

                            //Columna 16
                            if (Arch.GetCellValue(i, 16) != null)
                            {
                                var_Estado = Arch.GetCellValue(i, 16).ToString();
                                finArchivo = 0;
                            }

                            //Columna 17
                            if (Arch.GetCellValue(i, 17) != null)
                            {
                                var_DelegacionMunicipio = Arch.GetCellValue(i, 17).ToString();
                                finArchivo = 0;
                            }

                            //Columna 18
                            if (Arch.GetCellValue(i, 18) != null)
                            {
                                var_colonia = Arch.GetCellValue(i, 18).ToString();
                                finArchivo = 0;
                            }

                            //Columna 19
                            if (Arch.GetCellValue(i, 19) != null)
                            {
                                var_cp = Arch.GetCellValue(i, 19).ToString();
                                finArchivo = 0;
                            }

                            //Columna 20
                            if (Arch.GetCellValue(i, 20) != null)
                            {
                                var_calle = Arch.GetCellValue(i, 20).ToString();
                                finArchivo = 0;
                            }

                            //Columna 21
                            if (Arch.GetCellValue(i, 21) != null)
                            {
                                var_numero = Arch.GetCellValue(i, 21).ToString();
                                finArchivo = 0;
                            }

                            //Columna 22
                            if (Arch.GetCellValue(i, 22) != null)
                            {
                                var_telefono = Arch.GetCellValue(i, 22).ToString();
                                finArchivo = 0;
                            }

                            //Columna 23
                            if (Arch.GetCellValue(i, 23) != null)
                            {
                                var_email = Arch.GetCellValue(i, 23).ToString();
                                finArchivo = 0;
                            }

                            //Columna 24
                            if (Arch.GetCellValue(i, 24) != null)
                            {
                                var_cnotactp = Arch.GetCellValue(i, 24).ToString();
                                finArchivo = 0;
                            }

                            //Columna 26
                            if (Arch.GetCellValue(i, 26) != null)
                            {
                                // Both dates are passed as the ToString text of the cell value. No
                                // date parsing or range check happens here, so the procedure
                                // receives whatever text form the cell's value produces.
                                var_ImpSal_FechaCompromisoInicio = Arch.GetCellValue(i, 26).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesaria la Fecha Compromiso Inicio");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 27
                            if (Arch.GetCellValue(i, 27) != null)
                            {
                                var_ImpSal_FechaCompromisoTermino = Arch.GetCellValue(i, 27).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesaria la Fecha Compromiso Termino");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 28
                            if (Arch.GetCellValue(i, 28) != null)
                            {
                                var_ImpSal_Observaciones = Arch.GetCellValue(i, 28).ToString();
                                finArchivo = 0;
                            }

                            //Columna 29
                            if (Arch.GetCellValue(i, 29) != null)
                            {
                                var_cveprod = Arch.GetCellValue(i, 29).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesaria la Clave de Producto");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 30
                            if (Arch.GetCellValue(i, 30) != null)
                            {
                                var_episo = Arch.GetCellValue(i, 30).ToString();
                                finArchivo = 0;
                            }

                            //Columna 31
                            if (Arch.GetCellValue(i, 31) != null)
                            {
                                var_salesso = Arch.GetCellValue(i, 31).ToString();
                                finArchivo = 0;
                            }

                            //Columna 32
                            if (Arch.GetCellValue(i, 32) != null)
                            {
                                // The quantity is passed as text. Any numeric check is left to the
                                // procedure.
                                var_cantsol = Arch.GetCellValue(i, 32).ToString();
                                finArchivo = 0;
                            }
                            else
                            {
                                Arch.SetCellValue(i, columnaError, "Es necesaria la Cantidad Solicitada");
                                errorEncontrado = 1;
                                renglonError = 1;
                            }

                            //Columna 33
                            if (Arch.GetCellValue(i, 33) != null)
                            {
                                var_tarima = Arch.GetCellValue(i, 33).ToString();
                                finArchivo = 0;
                            }

                            //Columna 34
                            if (Arch.GetCellValue(i, 34) != null)
                            {
                                var_lote = Arch.GetCellValue(i, 34).ToString();
                                finArchivo = 0;
                            }
                        #endregion

                            // Rows missing a required column are marked but do not stop the loop,
                            // so every row gets its own status before the overall decision is
                            // made.
                            if (renglonError == 0)
                            {
                                #region ejecucion de procedimiento de importacion
                                // Each value is trimmed and passed through TextoSql before being
                                // placed between quotes. ImpSal_LineaExcel receives the sheet row
                                // number i, which the consumption query later uses to write
                                // messages back onto the same row.
                                oData.Sentencia = string.Concat(" EXEC sp_MELVIFEN_ImpSal @ID_PersonaUsuario = ", IDPersona.ToString()
                                    , ",@ProcedimientoAlmacen = '", TextoSql(var_ProcedimientoAlmacen.Trim())
                                    , "',@ProcedimientoDistribucion = '", TextoSql(var_ProcedimientoDistribucion.Trim())
                                    , "',@Almacen = '", TextoSql(var_Almacen.Trim())
                                    , "',@ID_AlmacenLDD = '", TextoSql(var_ID_AlmacenLDD.Trim())
                                    , "',@Transportista = '", TextoSql(var_Transportista.Trim())
                                    , "',@EntidadNegocioClienteOrigen = '", TextoSql(var_EntidadNegocioClienteOrigen.Trim())
                                    , "',@ID_EntidadNegocioDireccionOrigen = '", TextoSql(var_ID_EntidadNegocioDireccionOrigen.Trim())
                                    , "',@EntidadNegocioClienteDestino = '", TextoSql(var_EntidadNegocioClienteDestino.Trim())
                                    , "',@EntidadNegocioDireccionDestino = '", TextoSql(var_EntidadNegocioDireccionDestino.Trim())
                                    , "',@ID_Pais = '", TextoSql(var_ID_Pais.Trim())
                                    , "',@Estado = '", TextoSql(var_Estado.Trim())
                                    , "',@DelegacionMunicipio = '", TextoSql(var_DelegacionMunicipio.Trim())
                                    , "',@ImpSal_Referencia = '", TextoSql(var_ImpSal_Referencia.Trim())
                                    , "',@ImpSal_Pedido = '", TextoSql(var_ImpSal_Pedido.Trim())
                                    , "',@ImpSal_Guia = '", TextoSql(var_guiaTransportista.Trim())
                                    , "',@ImpSal_Colonia = '", TextoSql(var_colonia.Trim())
                                    , "',@ImpSal_Calle = '", TextoSql(var_calle.Trim())
                                    , "',@ImpSal_Numero = '", TextoSql(var_numero.Trim())
                                    , "',@ImpSal_CP = '", TextoSql(var_cp.Trim())
                                    , "',@ImpSal_Telefono = '", TextoSql(var_telefono.Trim())
                                    , "',@ImpSal_Email = '", TextoSql(var_email.Trim())
                                    , "',@ImpSal_Contacto = '", TextoSql(var_cnotactp.Trim())
                                    , "',@ImpSal_FechaEmbarque = '", TextoSql(var_ImpSal_FechaEmbarque.Trim())
                                    , "',@ImpSal_FechaCompromisoInicio = '", TextoSql(var_ImpSal_FechaCompromisoInicio.Trim())
                                    , "',@ImpSal_FechaCompromisoTermino = '", TextoSql(var_ImpSal_FechaCompromisoTermino.Trim())
                                    , "',@ImpSal_Observaciones = '", TextoSql(var_ImpSal_Observaciones.Trim())
                                    , "',@ImpSal_ClaveProducto = '", TextoSql(var_cveprod.Trim())
                                    , "',@ImpSal_PO = '", TextoSql(var_episo.Trim())
                                    , "',@ImpSal_SalesOrder = '", TextoSql(var_salesso.Trim())
                                    , "',@ImpSal_Cantidad = '", TextoSql(var_cantsol.Trim())
                                    , "',@ImpSal_Tarima = '", TextoSql(var_tarima.Trim())
                                    , "',@ImpSal_Lote = '", TextoSql(var_lote.Trim())
                                    , "',@ImpSal_Serie = '", TextoSql(var_ImpSal_Serie.Trim())
                                    , "',@ImpSal_SerieFabrica = '", TextoSql(var_ImpSal_SerieFabrica.Trim())
                                    , "',@ImpSal_SerieKit = '", TextoSql(var_ImpSal_SerieKit.Trim())
                                    , "',@ImpSal_LineaExcel = '", i
                                    , "',@ImpSal_Archivo = '", TextoSql(fileName.ToString().Trim())
                                    , "',@ImpSal_Pais = '", TextoSql(var_ID_Pais.Trim())
                                    , "',@ImpSal_Ciudad = '", TextoSql(var_Estado.Trim())
                                    , "',@ImpSal_Delegacion = '", TextoSql(var_DelegacionMunicipio.Trim()), "'"
                                    );

                                Bitacora("Ejecuta sentencia " + oData.Sentencia);
                                // The result is read from the first row of the last returned
                                // table. If the returned DataSet has no tables, the index Count -
                                // 1 is -1 and the exception goes to the catch, which rolls back.
                                dsOut = oData.GetData(con, tran);
                                if (dsOut.Tables[dsOut.Tables.Count - 1].Rows.Count > 0)
                                {
                                    // An error value of "0" marks the row as processed. Any other
                                    // value puts the procedure's Descripcion into column 50 and
                                    // marks the file as failed.
                                    if (dsOut.Tables[dsOut.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                                    {
                                        Bitacora("Datos procesados");
                                        Arch.SetCellValue(i, columnaError, "Datos Procesados");
                                    }
                                    else
                                    {
                                        Bitacora("No se procesaron los datos por: " + dsOut.Tables[dsOut.Tables.Count - 1].Rows[0]["Descripcion"].ToString());
                                        Arch.SetCellValue(i, columnaError, "No se Procesaron los Datos, por: " + dsOut.Tables[dsOut.Tables.Count - 1].Rows[0]["Descripcion"].ToString());
                                        errorEncontrado = 1;
                                    }
                                }
                                else
                                {
                                    // An empty result table is also treated as a failure for this
                                    // row.
                                    Bitacora("Error al procesar los datos");
                                    Arch.SetCellValue(i, columnaError, "Error al procesar los datos");
                                    errorEncontrado = 1;
                                    renglonError = 1;

                                }
                                #endregion
                            }//if renglonerror==0
                        }
                    }
                    #endregion
                    Bitacora("Proceso: " + errorEncontrado);
                    // A single error in any row skips generation and rolls back the procedure
                    // calls already made for the other rows.
                    if (errorEncontrado == 0)
                    {
                        Bitacora("se proceso correctamente, se generara la orden de salida ");
                        // Generation runs in the same transaction, identified by the user and the
                        // file name, so it sees the rows inserted by the per-row calls even though
                        // they are not yet committed.
                        oData.Sentencia = "EXEC sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + TextoSql(fileName.ToString().Trim()) + "'";
                        dsOut = oData.GetData(con, tran);

                        // A non-empty last table means generation ran and its results must be
                        // checked. An empty one is treated as "no orders generated" and rolls
                        // back.
                        if (dsOut.Tables[dsOut.Tables.Count - 1].Rows.Count > 0)
                        {
                            Bitacora("Inicia Validacion ...");
                            // Rows of this file with a non-null ImpSal_Consumo are treated as
                            // failures. For example, a row with ImpSal_LineaExcel 7 and a Consumo
                            // message gets that message in row 7, column 50.
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
                            DataSet dserrores = oData.GetData(con, tran);

                            if (dserrores.Tables[dserrores.Tables.Count - 1].Rows.Count > 0)
                            {
                                Bitacora("Paso Validacion y hubo errores ");
                                foreach (DataRow dr in dserrores.Tables[dserrores.Tables.Count - 1].Rows)
                                {
                                    // int.Parse throws if the stored line number is not numeric,
                                    // which sends the flow to the catch and its rollback.
                                    Arch.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), columnaError, dr["ImpSal_Consumo"].ToString().Trim());
                                    Bitacora("LineaExcel: " + dr["ImpSal_LineaExcel"].ToString() + ", ColumnaExcel: " + columnaError.ToString() + ", Cosumo: " + dr["ImpSal_Consumo"].ToString().Trim());
                                }
                                // Even one consumption message discards the whole import,
                                // including the generated orders.
                                tran.Rollback();
                                con.Close();
                                Arch.SetCellValue(1, columnaError, "No se Genero las Salidas");
                                Arch.Save(@"c:\tmp\log_" + fileName);
                                Bitacora("Guardo Log: " + @"c:\tmp\log_" + fileName);
                                return false;
                            }
                            else
                            {
                                Bitacora("Se Genero orden de salida");
                                Arch.SetCellValue(1, columnaError, "Se generaron las Salidas");
                                // The log is saved before the commit. After the commit the method
                                // falls through to the final return, which yields true because a
                                // file was uploaded.
                                Arch.Save(@"c:\tmp\log_" + fileName);
                                tran.Commit();
                                con.Close();
                                Bitacora("Se hizo commit");
                            }

                        }
                        else
                        {
                            Bitacora("No se Genero orden de salida");
                            Arch.SetCellValue(1, columnaError, "No se generaron las salidas");
                            Arch.Save(@"c:\tmp\log_" + fileName);
                            tran.Rollback();
                            con.Close();
                            return false;
                        }

                    }
                    else
                    {
                        tran.Rollback();
                        // Per-row messages are already in the sheet, and row 1 gets the overall
                        // failure before the log is saved.
                        Arch.SetCellValue(1, columnaError, "No se Realizaron la salidas");
                        Arch.Save(@"c:\tmp\log_" + fileName);
                        con.Close();
                        Bitacora("No se proceso Proce=1, se guardo el archivo: " + @"c:\tmp\log_" + fileName);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // The full exception text goes to row 1, column 50, and the last SQL text sent
                    // goes to column 51, so the log shows which statement was running when the
                    // failure happened.
                    Arch.SetCellValue(1, columnaError, ex.ToString());
                    Arch.SetCellValue(1, columnaError + 1, oData.Sentencia.ToString());
                    tran.Rollback();
                    con.Close();
                    Arch.Save(@"c:\tmp\log_" + fileName);
                    Bitacora("catch: OrdenSAoidaIXLATO:" + ex.Message);
                    return false;
                }
            }
        }

        // Reached only when no file was uploaded (false) or after a successful commit (true).
        // Every other path returns false earlier.
        return fuLEnt.HasFile;
    }
    /// <summary>
    /// Loads the sheet's product keys into a staging table, runs the validation procedure, and
    /// returns true only when the procedure reports no rows. Resultado collects an HTML trace with
    /// &lt;br/&gt; separators, is cleared on success, and gets the exception text appended on
    /// failure.
    /// </summary>
    private bool ValidaProductos(string Archivo, ref string Resultado)
    {
        if (!File.Exists(Archivo))
        {
            Bitacora("No existe el archivo " + Archivo + " de Excel");
            // A missing file fails before any database work. The staging table is left as the
            // previous run left it.
            Resultado = "No existe el archivo " + Archivo + " de Excel";
            return false;
        }
        else
        {
            Bitacora("Crea objeto clsMELVIFENAxDataAccess");
            clsMELVIFEN_AxDataAccess clsMELVIFENAx = new clsMELVIFEN_AxDataAccess();
            bool res = false;
            Resultado = "inicia Carga<br/>";
            // Only the file name is used here. The directory of the uploaded file is prepended
            // once errors are found.
            string ArchivoLog = "Log_" + System.IO.Path.GetFileName(Archivo);
            string TablaSQL = "MELVIFEN_Paso_ValidaProducto";
            Resultado = Resultado + "Abre la hoja<br/>";
            // With hdr=yes, row 1 supplies the column names, so the sheet must be named Hoja1 and
            // have a column headed exactly "Clave Producto".
            string consulta = "select [Clave Producto] from [Hoja1$]";
            try
            {
                string excelconnectionstring = "provider=microsoft.jet.oledb.4.0;data source=" + Archivo + ";extended properties=\"excel 8.0;hdr=yes;\"";
                // The staging table and validation procedure live in the database named here, not
                // in the one selected by the caller's servidorpro and Entidad.
                string sqlconnectionstring = DataAccess.CadenaConeccion("10.10.4.4", "fh_IXLATO") + ";connection reset=false";
                Resultado = Resultado + "incio cadena conexion XLS y SQL <br/>";


                // The whole staging table is emptied before each load, so keys from an earlier
                // file do not affect this check. This runs outside any transaction.
                string eliminacion = "delete from " + TablaSQL;
                SqlConnection verificar = new SqlConnection(sqlconnectionstring);
                SqlCommand comando = new SqlCommand(eliminacion, verificar);
                Resultado = Resultado + "Abriendo conexiones<br/>";
                Bitacora("Abre conexion...");
                verificar.Open();
                Bitacora("Ejecuta qry...");
                comando.ExecuteNonQuery();
                Bitacora("Cierra Conexion");
                Resultado = Resultado + "SQL conexion, cerrado<br/>";

                Bitacora("Abre conexion bulk...");
                OleDbConnection sexcelconnection = new OleDbConnection(excelconnectionstring);
                Resultado = Resultado + "sexcelconnectionstring, iniciado<br/>";
                OleDbCommand oledbcmd = new OleDbCommand(consulta, sexcelconnection);
                Resultado = Resultado + "oledbcmd, iniciado<br/>";
                Bitacora("Abre conexion bulk...");
                sexcelconnection.Open();
                Resultado = Resultado + "sexcelconnectionstring, abierto<br/>";
                Resultado = Resultado + "inicia el sqlBulkCopy<br/>";
                Bitacora("Crea un objeto reader...");
                OleDbDataReader dr = oledbcmd.ExecuteReader();
                Bitacora("Crea un objeto bulk...");
                SqlBulkCopy bulkcopy = new SqlBulkCopy(sqlconnectionstring);
                Resultado = Resultado + "sqlBulkcopy, iniciado<br/>";
                bulkcopy.DestinationTableName = TablaSQL;

                // The batch text is built in this instance's Sentencia field, one insert per key,
                // each ending with a semicolon. For example, keys A and B give "insert ...
                // values('A');insert ... values('B');", which is later run as a single batch.
                Sentencia = "";
                Bitacora("Inicia la carga...");
                while (dr.Read())
                {
                    // Blank key cells are skipped, so they never reach the staging table.
                    if (dr[0].ToString().Trim().Length > 0)
                    {
                        Bitacora("Escribe...");
                        Resultado = Resultado + dr[0].ToString() + "<br/>";
                        this.Sentencia = this.Sentencia + "insert into MELVIFEN_Paso_ValidaProducto(prd_Claveproducto) values('" + TextoSql(dr[0].ToString()) + "');";
                    }
                }
                Resultado = Resultado + "Termino sqlBulCopy<br/>";
                Bitacora("Cierra la conexion...");
                sexcelconnection.Close();
                verificar.Close();

                // Replacing semicolons with <br/> puts each insert on its own line in the HTML
                // trace.
                Resultado = Resultado + Sentencia.Replace(";", "<br/>");
                // The inserts and the validation procedure run through a separate data-access
                // object bound to the FH_IXLATO database.
                clsMELVIFENAx.BaseDeDatos = "FH_IXLATO";
                clsMELVIFENAx.Sentencia = Sentencia;
                Bitacora("Ejecuta la sentencia");
                DataSet rs = clsMELVIFENAx.GeneraSet();
                clsMELVIFENAx.Sentencia = "exec sp_MELVIFEN_ValidaCargaProductos";
                Bitacora("Ejecuta el sp para la validacion de la carga...");
                rs = clsMELVIFENAx.GeneraSet();
                // Any row returned by the procedure means at least one key failed validation. Its
                // prd_descripcion and Prd_ClaveProducto columns drive the notes written below.
                if (rs.Tables[0].Rows.Count > 0)
                {
                    Bitacora("Se encontraron errores...");
                    Bitacora("Valida que exista el archivo");
                    if (File.Exists(Archivo))
                    {
                        // The log copy sits next to the uploaded file. Overwrite is true, so
                        // re-uploading the same file name replaces the earlier log.
                        ArchivoLog = Path.GetDirectoryName(Archivo) + @"\" + ArchivoLog;
                        Bitacora("Copia el archivo: " + Archivo + "-->" + ArchivoLog);
                        File.Copy(Archivo, ArchivoLog, true);
                    }
                    excelconnectionstring = "provider=microsoft.jet.oledb.4.0;data source=" + ArchivoLog + ";extended properties=\"excel 8.0;hdr=yes;\"";
                    sexcelconnection = new OleDbConnection(excelconnectionstring);
                    Bitacora("Abre excel para escribir el log...");
                    sexcelconnection.Open();

                    foreach (DataRow dr1 in rs.Tables[0].Rows)
                    {
                        Bitacora("Escribe en la hoja...");
                        // The description is written into the Notas column of every sheet row
                        // whose key matches, so a key repeated on three rows gets the note three
                        // times. If the sheet has no Notas column the command throws and the catch
                        // returns false.
                        consulta = "update [hoja1$] set Notas='" + TextoSql(dr1["prd_descripcion"].ToString()) + "' where [Clave Producto]='" + TextoSql(dr1["Prd_ClaveProducto"].ToString()) + "'";
                        oledbcmd = new OleDbCommand(consulta, sexcelconnection);
                        Bitacora("Ejecuta el qry...");
                        oledbcmd.ExecuteNonQuery();
                    }
                    Bitacora("Cierra la conexion...");
                    sexcelconnection.Close();
                    res = false;
                }
                else
                {
                    Bitacora("No hay errores");
                    Bitacora("Resultado: " + Resultado);
                    // Clearing Resultado on success lets callers treat an empty string as "no
                    // problems".
                    Resultado = "";
                    res = true;
                }

            }
            catch (Exception dfsf)
            {
                // Any failure, including OLE DB or SQL errors, ends with false, and the exception
                // text is appended to the trace.
                Resultado = Resultado + dfsf.ToString();
                res = false;
                Bitacora("Excepcion: " + dfsf.Message);
                Bitacora("Resultado: " + Resultado);
            }
            Bitacora(res.ToString());
            return res;
        }
    }
    /// <summary>
    /// Follows the same contract as ValidaProductos, but loads the keys with SqlBulkCopy and runs
    /// the procedure through this instance's own BaseDeDatos, Sentencia and GeneraSet, which leaves
    /// those fields changed after the call. Resultado is assigned only on success, where it is
    /// cleared.
    /// </summary>
    private bool ValidaProductos_old(string Archivo, ref string Resultado)
    {
        bool res = false;
        string ArchivoLog = "Log_" + System.IO.Path.GetFileName(Archivo);
        string TablaSQL = "MELVIFEN_Paso_ValidaProducto";
        string consulta = "select [Clave Producto] from [Hoja1$]";
        try
        {
            string excelconnectionstring = "provider=microsoft.jet.oledb.4.0;data source=" + Archivo + ";extended properties=\"excel 8.0;hdr=yes;\"";
            string sqlconnectionstring = DataAccess.CadenaConeccion("10.10.4.4", "fh_IXLATO") + ";connection reset=false";
            // The staging table is emptied outside any transaction before the load, as in
            // ValidaProductos.
            string eliminacion = "delete from " + TablaSQL;
            SqlConnection verificar = new SqlConnection(sqlconnectionstring);

            SqlCommand comando = new SqlCommand(eliminacion, verificar);

            verificar.Open();
            comando.ExecuteNonQuery();
            verificar.Close();

            OleDbConnection sexcelconnection = new OleDbConnection(excelconnectionstring);
            OleDbCommand oledbcmd = new OleDbCommand(consulta, sexcelconnection);
            sexcelconnection.Open();
            OleDbDataReader dr = oledbcmd.ExecuteReader();
            // SqlBulkCopy without column mappings maps by ordinal, so the single Clave Producto
            // column goes into the table's first column.
            SqlBulkCopy bulkcopy = new SqlBulkCopy(sqlconnectionstring);
            bulkcopy.DestinationTableName = TablaSQL;

            while (dr.Read())
            {
                bulkcopy.WriteToServer(dr);
            }
            sexcelconnection.Close();
            verificar.Close();

            // These assignments persist on the object, so later calls that use Sentencia or
            // BaseDeDatos start from these values.
            this.BaseDeDatos = "FH_IXLATO";
            this.Sentencia = "exec sp_MELVIFEN_ValidaCargaProductos";
            DataSet rs = GeneraSet();
            if (rs.Tables[0].Rows.Count > 0)
            {
                // Same error handling as ValidaProductos: a Log_ copy is made next to the upload
                // and the Notas column is filled with the procedure's descriptions.
                if (File.Exists(Archivo))
                {
                    ArchivoLog = Path.GetDirectoryName(Archivo) + @"\" + ArchivoLog;
                    File.Copy(Archivo, ArchivoLog, true);
                }
                excelconnectionstring = "provider=microsoft.jet.oledb.4.0;data source=" + ArchivoLog + ";extended properties=\"excel 8.0;hdr=yes;\"";
                sexcelconnection = new OleDbConnection(excelconnectionstring);
                sexcelconnection.Open();
                foreach (DataRow dr1 in rs.Tables[0].Rows)
                {
                    consulta = "update [hoja1$] set Notas='" + TextoSql(dr1["prd_descripcion"].ToString()) + "' where [Clave Producto]='" + TextoSql(dr1["Prd_ClaveProducto"].ToString()) + "'";
                    oledbcmd = new OleDbCommand(consulta, sexcelconnection);
                    oledbcmd.ExecuteNonQuery();
                }
                sexcelconnection.Close();
                res = false;
            }
            else
            {
                Resultado = "";
                res = true;
            }
        }
        catch (Exception)
        {
            // The exception is discarded and Resultado keeps whatever the caller passed in, so the
            // only signal of failure is the false result.
            res = false;
        }
        return res;
    }
}
