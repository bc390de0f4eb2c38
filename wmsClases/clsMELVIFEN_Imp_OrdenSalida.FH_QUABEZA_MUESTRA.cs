/*
 * Imports outbound-order lines from an uploaded Excel sheet into the database within one
 * transaction, and writes a per-row status log workbook. The upload is saved under c:\tmp and
 * rejected if its file name is already recorded in melvifen_importacionSal. Otherwise it is read
 * from row 2 onward: each row's cells are checked and, when every required one is present, passed
 * to sp_MELVIFEN_ImpSal. Only if no row failed does sp_MELVIFEN_GeneraImpSalida run for the whole
 * file, and a follow-up query for lines with an ImpSal_Consumo value then decides between commit
 * and rollback. Every outcome writes messages into column 50 of the sheet and saves it as "log_"
 * plus the file name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data.Sql;
using System.Net.NetworkInformation;
using System.IO.Compression;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Web.Configuration;
using AjaxControlToolkit;




public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns false when the file name was already imported, when any row fails, when generation
    /// yields no rows or reports consumo messages, or when an exception is caught inside the try;
    /// the result workbook is saved in each of those cases. The instance fields str_cnx, oData and
    /// fileName are overwritten by this call, so their values reflect the last import run.
    /// </summary>
    public bool OrdenSalidaFH_QUABEZA_MUESTRA(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, string servidorpro)
    {
        // Holds the current row's cell values. Optional columns are reset to "" when their cell is
        // empty, but several required ones keep the previous row's value. Because error2 then
        // blocks the call for that row, those leftover values never reach the stored procedure.
        string procedimientoAlmacen = "",
            procedimientoDistribucion = "",
            referencia = "",
            pedido = "",
            guia = "",
            almaceno = "",
            almacenlDD = "",
            transportista = "",
            entidadClienteOrigen = "",
            entidadDireccionOrigen = "",
            entidadClienteDestino = "",
            entidadDireccionDestino = "",
            pais = "",
            estado = "",
            delegacionM = "",
            colonia = "",
            calle = "",
            numero = "",
            cp = "",
            telefono = "",
            email = "",
            contacto = "",
            fechaEmbarque = "",
            fechaCompromisoInicio = "",
            fechaCompromisoTermino = "",
            obsevaciones = "",
            vehiculo = "",
            claveProducto = "",
            po = "",
            salesOrder = "",
            cantidadSalida = "",
            tarima = "",
            lote = "",
            serie = "",
            seriefabrica = "",
            serieKit = "",
            claveProveedor = "",
            Mode = "";

        // Column 50 of each row receives that row's status message. Row 1, column 50 receives the
        // overall result, and in the catch block column 51 also gets the failing SQL text.
        int cantidadColumnas = 50;
        DataSet dSetImportacion = new DataSet();
        // Both the uploaded file and its "log_" copy are written to this folder. Later lines
        // repeat the same path as a literal instead of using this constant.
        const string dir = @"c:\tmp\";
        // error is sticky across the whole sheet and gates the generation step. error2 is reset
        // for every row and gates that row's insert. error3 counts consecutive rows whose column 1
        // is empty.
        int error = 0, error2 = 0, error3 = 0;

        // Builds the connection string from the trimmed server and entity values and keeps it in
        // the instance field, so it remains set after the method returns.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(this.str_cnx);  // usar cualquier proveedor.
        cnx.Open();
        // Every statement in this method runs through this one transaction. As a result, a
        // rollback on any failure path discards all rows sent to sp_MELVIFEN_ImpSal and
        // sp_MELVIFEN_GeneraImpSalida during this run, as far as they were written through tr.
        IDbTransaction tr = cnx.BeginTransaction();

        // The connection and transaction are opened before this check, so the else branch at the
        // end has to roll back and close them even though no work was done.
        if (fuLEnt.HasFile)
        {
            // fileName is an instance field. It identifies the import both in the duplicate check
            // and in every stored-procedure call as @ImpSal_Archivo.
            fileName = fuLEnt.FileName;
            string dirExcel = dir + fileName;

            // A file with the same name already in c:\tmp is replaced by this upload.
            fuLEnt.SaveAs(dirExcel);

            XlsFile xls = new XlsFile(true);
            // Revisar si ya fue procesado el archivo
            this.oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet dsExistefile = this.oData.GetData(cnx, tr);

            // When the name is already recorded, nothing is imported. The message goes into row 1
            // of the log copy and the transaction is rolled back. Exceptions thrown before the try
            // block, here or while saving or querying, are not handled by the catch below.
            if (dsExistefile.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + fileName);
                // Writes into column 50 of the header row, which is where the overall status
                // appears in every outcome.
                xls.SetCellValue(1, cantidadColumnas, "Anteriormente ya fue procesado este archivo");

                xls.Save(@"c:\tmp\" + "log_" + fileName);
                tr.Rollback();
                cnx.Close();
                return false;
            }

            // Any exception raised while reading rows or running SQL from here on is caught below.
            // The catch writes the exception and the last SQL text into row 1, then rolls back.
            try
            {
                xls.Open(@"c:\tmp\" + fileName);
                // Starts at row 2 because row 1 is treated as the header and carries the overall
                // status message.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    // Reset for every row, so one bad row blocks only its own insert. Any failure
                    // also sets error, which stops the generation step after the loop.
                    error2 = 0;
                    // Column 1 decides whether a row counts as blank. error3 is not reset here,
                    // only when a row with column 1 is read. So after ten consecutive blank rows,
                    // for example rows 50 to 59, the eleventh blank row (row 60) ends the loop.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        // Rows past this point are never read, even if data appears again further
                        // down the sheet.
                        if (error3 == 10)
                        {
                            break;
                        }
                        else
                        {
                            error3++;
                        }
                    }
                    else
                    {
                        // Reads columns 1–4, 6–13 and 15–40 in turn. Every required column that is
                        // empty writes its message to the same column-50 cell. If both the
                        // Referencia and the Almacen Origen are missing, only the later Almacen
                        // message survives in the log.
                        if (xls.GetCellValue(i, 1) != null) { procedimientoAlmacen = xls.GetCellValue(i, 1).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesario la Clave de Servicio de Almacen"); error = 1; error2 = 1; }
                        // Optional fields are set to "" when their cell is empty. Empty strings
                        // are later sent to the procedure as NULL.
                        if (xls.GetCellValue(i, 2) != null) { procedimientoDistribucion = xls.GetCellValue(i, 2).ToString(); error3 = 0; }
                        else
                        {
                            procedimientoDistribucion = "";
                        }
                        if (xls.GetCellValue(i, 3) != null) { referencia = xls.GetCellValue(i, 3).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesario el numero de Referencia"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 4) != null) { pedido = xls.GetCellValue(i, 4).ToString(); error3 = 0; }
                        else
                        {
                            pedido = "";
                        }
                        // Column 5 is not read. Each value is taken with ToString on the cell
                        // object, so numeric cells arrive as their text form.
                        if (xls.GetCellValue(i, 6) != null) { almaceno = xls.GetCellValue(i, 6).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesario la clave de Almacen de Origen"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 7) != null) { almacenlDD = xls.GetCellValue(i, 7).ToString(); error3 = 0; }
                        else
                        {
                            almacenlDD = "";
                        }
                        // Transportista is required, and the message is written only when column 8
                        // is empty. A cell containing just spaces passes this check, then trims to
                        // empty and is sent as NULL.
                        if (xls.GetCellValue(i, 8) != null) { transportista = xls.GetCellValue(i, 8).ToString(); error3 = 0; }
                        else
                        {
                            transportista = "";
                            xls.SetCellValue(i, cantidadColumnas, "Es necesario especificar el transportista"); error = 1; error2 = 1;
                        }

                        if (xls.GetCellValue(i, 9) != null) { guia = xls.GetCellValue(i, 9).ToString(); error3 = 0; }
                        else
                        {
                            guia = "";
                        }
                        if (xls.GetCellValue(i, 10) != null) { entidadClienteOrigen = xls.GetCellValue(i, 10).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesario la Entidad Origen"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 11) != null) { entidadDireccionOrigen = xls.GetCellValue(i, 11).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesaria la Clave de Direccion de Entrega"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 12) != null) { entidadClienteDestino = xls.GetCellValue(i, 12).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesario la Entidad Destino"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 13) != null) { entidadDireccionDestino = xls.GetCellValue(i, 13).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesaria la Clave de Direccion de Entrega"); error = 1; error2 = 1; }
                        // The address columns 15 through 24 are all optional. Column 14 is not
                        // read.
                        if (xls.GetCellValue(i, 15) != null) { pais = xls.GetCellValue(i, 15).ToString(); error3 = 0; } else { pais = ""; }
                        if (xls.GetCellValue(i, 16) != null) { estado = xls.GetCellValue(i, 16).ToString(); error3 = 0; } else { estado = ""; }
                        if (xls.GetCellValue(i, 17) != null) { delegacionM = xls.GetCellValue(i, 17).ToString(); error3 = 0; } else { delegacionM = ""; }
                        if (xls.GetCellValue(i, 18) != null) { colonia = xls.GetCellValue(i, 18).ToString(); error3 = 0; } else { colonia = ""; }
                        if (xls.GetCellValue(i, 19) != null) { cp = xls.GetCellValue(i, 19).ToString(); error3 = 0; } else { cp = ""; }
                        if (xls.GetCellValue(i, 20) != null) { calle = xls.GetCellValue(i, 20).ToString(); error3 = 0; } else { calle = ""; }
                        if (xls.GetCellValue(i, 21) != null) { numero = xls.GetCellValue(i, 21).ToString(); error3 = 0; } else { numero = ""; }
                        if (xls.GetCellValue(i, 22) != null) { telefono = xls.GetCellValue(i, 22).ToString(); error3 = 0; } else { telefono = ""; }
                        if (xls.GetCellValue(i, 23) != null) { email = xls.GetCellValue(i, 23).ToString(); error3 = 0; } else { email = ""; }
                        if (xls.GetCellValue(i, 24) != null) { contacto = xls.GetCellValue(i, 24).ToString(); error3 = 0; }
                        else
                        {
                            contacto = "";
                        }
                        // The date cells are passed through as the text that ToString produces,
                        // without any parsing here. Whether the procedure accepts that format is
                        // decided on the database side.
                        if (xls.GetCellValue(i, 25) != null) { fechaEmbarque = xls.GetCellValue(i, 25).ToString(); error3 = 0; }
                        else
                        {
                            fechaEmbarque = "";
                        }

                        // Both commitment dates are required. A missing Fecha Compromiso Inicio
                        // keeps the previous row's value, but the row is still skipped because
                        // error2 is set.
                        if (xls.GetCellValue(i, 26) != null) { fechaCompromisoInicio = xls.GetCellValue(i, 26).ToString(); error3 = 0; }
                        else { xls.SetCellValue(i, cantidadColumnas, "Es necesaria la Fecha Compromiso Inicio"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 27) != null) { fechaCompromisoTermino = xls.GetCellValue(i, 27).ToString(); error3 = 0; }
                        else
                        {
                            fechaCompromisoTermino = "";
                            xls.SetCellValue(i, cantidadColumnas, "Es necesaria  la Fecha Compromiso termino"); error = 1; error2 = 1;
                        }
                        if (xls.GetCellValue(i, 28) != null) { obsevaciones = xls.GetCellValue(i, 28).ToString(); error3 = 0; } else { obsevaciones = ""; }
                        if (xls.GetCellValue(i, 29) != null) { vehiculo = xls.GetCellValue(i, 29).ToString(); error3 = 0; }
                        else { vehiculo = ""; }
                        if (xls.GetCellValue(i, 30) != null) { claveProducto = xls.GetCellValue(i, 30).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesaria la Clave de Producto"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 31) != null) { po = xls.GetCellValue(i, 31).ToString(); error3 = 0; } else { po = ""; }
                        if (xls.GetCellValue(i, 32) != null) { salesOrder = xls.GetCellValue(i, 32).ToString(); error3 = 0; } else { salesOrder = ""; }

                        // Cantidad is required and is sent as a quoted string, not as a number.
                        // Converting it is left to the procedure.
                        if (xls.GetCellValue(i, 33) != null) { cantidadSalida = xls.GetCellValue(i, 33).ToString(); error3 = 0; }
                        else
                        { xls.SetCellValue(i, cantidadColumnas, "Es necesaria la Cantidad Solicitada"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 34) != null) { tarima = xls.GetCellValue(i, 34).ToString(); error3 = 0; } else { tarima = ""; }
                        // Lote is required for every row, while the three serial columns after it
                        // are optional.
                        if (xls.GetCellValue(i, 35) != null) { lote = xls.GetCellValue(i, 35).ToString(); error3 = 0; }
                        else
                        { lote = ""; xls.SetCellValue(i, cantidadColumnas, "El lote es un campo obligatorio"); error = 1; error2 = 1; }
                        if (xls.GetCellValue(i, 36) != null) { serie = xls.GetCellValue(i, 36).ToString(); error3 = 0; }
                        else
                        { serie = ""; }
                        if (xls.GetCellValue(i, 37) != null) { seriefabrica = xls.GetCellValue(i, 37).ToString(); error3 = 0; }
                        else
                        {
                            seriefabrica = "";
                        }
                        if (xls.GetCellValue(i, 38) != null) { serieKit = xls.GetCellValue(i, 38).ToString(); error3 = 0; }
                        else { serieKit = ""; }
                        if (xls.GetCellValue(i, 39) != null) { claveProveedor = xls.GetCellValue(i, 39).ToString(); error3 = 0; }
                        else { claveProveedor = ""; }
                        // Mode is trimmed as it is read. It is the one value always sent quoted
                        // and never as NULL, so a space-only cell reaches the procedure as an
                        // empty string.
                        if (xls.GetCellValue(i, 40) != null) { Mode = xls.GetCellValue(i, 40).ToString().Trim(); error3 = 0; }
                        else
                        {
                            Mode = "";
                            xls.SetCellValue(i, cantidadColumnas, "Especifique el modo envio operación"); error = 1; error2 = 1;
                        }
                        // Only rows with every required column present are sent. Failed rows have
                        // already marked error, so the generation step will not run for this file.
                        if (error2 == 0)
                        {
                            // Builds the call by text concatenation. Each value is trimmed, sent
                            // as NULL when it is empty, and otherwise quoted with single quotes
                            // doubled. The sheet row number i is passed as @ImpSal_LineaExcel, so
                            // later results can be written back to the same row.
                            this.oData.Sentencia =
                                " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = "
                                + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ProcedimientoAlmacen = " + (procedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + procedimientoAlmacen.ToString().Trim().Replace("'", "''") + "'")
                               +", @ProcedimientoDistribucion = " + (procedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + procedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Almacen = " + (almaceno.ToString().Trim().Length == 0 ? "NULL" : "'" + almaceno.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_AlmacenLDD = " + (almacenlDD.ToString().Trim().Length == 0 ? "NULL" : "'" + almacenlDD.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Transportista = " + (transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + transportista.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioClienteOrigen = " + (entidadClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + entidadClienteOrigen.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioDireccionOrigen = " + (entidadDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + entidadDireccionOrigen.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioClienteDestino = " + (entidadClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + entidadClienteDestino.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioDireccionDestino = " + (entidadDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + entidadDireccionDestino.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Pais = " + (pais.ToString().Trim().Length == 0 ? "NULL" : "'" + pais.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Estado = " + (estado.ToString().Trim().Length == 0 ? "NULL" : "'" + estado.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_DelegacionMunicipio = " + (delegacionM.ToString().Trim().Length == 0 ? "NULL" : "'" + delegacionM.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Referencia = " + (referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + referencia.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Pedido = " + (pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + pedido.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Guia = " + (guia.ToString().Trim().Length == 0 ? "NULL" : "'" + guia.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Colonia = " + (colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + colonia.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Calle = " + (calle.ToString().Trim().Length == 0 ? "NULL" : "'" + calle.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Numero = " + (numero.ToString().Trim().Length == 0 ? "NULL" : "'" + numero.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_CP = " + (cp.ToString().Trim().Length == 0 ? "NULL" : "'" + cp.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Telefono = " + (telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + telefono.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Email = " + (email.ToString().Trim().Length == 0 ? "NULL" : "'" + email.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Contacto = " + (contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + contacto.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaEmbarque = " + (fechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + fechaEmbarque.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaCompromisoInicio = " + (fechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + fechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaCompromisoTermino = " + (fechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + fechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Observaciones = " + (obsevaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + obsevaciones.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Vehiculo = " + (vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + vehiculo.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_ClaveProducto = " + (claveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + claveProducto.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_PO = " + (po.ToString().Trim().Length == 0 ? "NULL" : "'" + po.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_SalesOrder = " + (salesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + salesOrder.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Cantidad = " + (cantidadSalida.ToString().Trim().Length == 0 ? "NULL" : "'" + cantidadSalida.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Tarima = " + (tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + tarima.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Lote = " + (lote.ToString().Trim().Length == 0 ? "NULL" : "'" + lote.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Serie = " + (serie.ToString().Trim().Length == 0 ? "NULL" : "'" + serie.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_SerieFabrica = " + (seriefabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + seriefabrica.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_SerieKit = " + (serieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + serieKit.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Proveedor  = " + (claveProveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + claveProveedor.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_LineaExcel = '" + i + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''")
                                + "', @ID_TipoServicioDistribucion = '" + Mode.Replace("'", "''") + "'";
                            // Runs inside tr, so whatever the procedure writes stays uncommitted
                            // until the decision after the loop.
                            dSetImportacion = this.oData.GetData(cnx, tr);
                            if (dSetImportacion.Tables[0].Rows.Count > 0)
                            {
                                // The procedure reports its outcome in the first result row. An
                                // "error" value of "0" means success, and any other value puts
                                // DescripcionError into the row's log cell.
                                if (dSetImportacion.Tables[0].Rows[0]["error"].ToString() == "0") { xls.SetCellValue(i, cantidadColumnas, "Datos Procesados"); }
                                else
                                {
                                    // A rejected row sets only error, so the remaining rows are
                                    // still sent. The sheet is fully logged even though the file
                                    // as a whole will be rolled back.
                                    xls.SetCellValue(i, cantidadColumnas, "No se Procesaron los Datos:" + dSetImportacion.Tables[0].Rows[0]["DescripcionError"].ToString()); error = 1;
                                }
                            }
                            else
                            {
                                // An empty result set is treated as a failure of that row.
                                xls.SetCellValue(i, cantidadColumnas, "Error al procesar los datos");
                                error = 1; error2 = 1;
                            }
                        }
                    }
                }//fin del ciclo para ver cada una de las lineas del excel para guardarlas                
                // Generation runs only when every non-blank row passed both the cell checks and
                // sp_MELVIFEN_ImpSal. Otherwise the whole run is rolled back.
                if (error == 0)
                {
                    // Generates the outbound orders for everything staged under this person and
                    // file name. Here IDPersona is not trimmed, unlike in the per-row call.
                    this.oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    dSetImportacion = this.oData.GetData(cnx, tr);
                    if (dSetImportacion.Tables[0].Rows.Count > 0)
                    {
                        // Any staged line of this file that now carries an ImpSal_Consumo value
                        // counts as a problem, and the file is rolled back. If no line has one,
                        // the file is committed.
                        this.oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        DataSet dSetMuestraProcesados = this.oData.GetData(cnx, tr);
                        if (dSetMuestraProcesados.Tables[0].Rows.Count > 0)
                        {
                            // ImpSal_LineaExcel holds the sheet row number sent earlier, so each
                            // message lands beside the row it concerns. For example, a value of 7
                            // writes to row 7, column 50.
                            foreach (DataRow item in dSetMuestraProcesados.Tables[0].Rows)
                            {
                                xls.SetCellValue(int.Parse(item["ImpSal_LineaExcel"].ToString().Trim()), cantidadColumnas, item["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The rollback happens before the log is saved. The messages written
                            // above survive only in the log workbook, not in the database.
                            tr.Rollback();
                            cnx.Close();
                            xls.SetCellValue(1, cantidadColumnas, "No se Genero las Salidas");
                            xls.Save(@"c:\tmp\" + "log_" + fileName); 
                            return false;

                        }
                        else
                        {
                            // This is the only path that commits. The log is saved before the
                            // commit, so a failing commit is caught below after the success
                            // message has already been written to disk.
                            xls.SetCellValue(1, cantidadColumnas, "Se generaron las Salidas");
                            xls.Save(@"c:\tmp\" + "log_" + fileName);
                            // Control falls through to the final return true after this.
                            tr.Commit();
                            cnx.Close();
                        }
                    }
                    else
                    {
                        // Generation returned no rows, which is treated as a failure even though
                        // every line was accepted individually.
                        xls.SetCellValue(1, cantidadColumnas, "No se generaron las salidas");

                        xls.Save(@"c:\tmp\" + "log_" + fileName);
                        tr.Rollback();
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // Reached when at least one row failed validation or was rejected by
                    // sp_MELVIFEN_ImpSal. The per-row messages explain which rows failed.
                    tr.Rollback();
                    xls.SetCellValue(1, cantidadColumnas, "No se Realizaron la salidas");

                    xls.Save(@"c:\tmp\" + "log_" + fileName);
                    cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Overwrites any overall status already written to row 1. The full exception text
                // goes into column 50, and the last SQL statement attempted goes into column 51
                // next to it.
                xls.SetCellValue(1, cantidadColumnas, ex.ToString());
                // oData.Sentencia holds whichever statement was set last, which may be the one
                // that raised the exception.
                xls.SetCellValue(1, cantidadColumnas + 1, this.oData.Sentencia.ToString());

                tr.Rollback();
                cnx.Close();

                xls.Save(@"c:\tmp\" + "log_" + fileName);
                return false;
            }
        }
        else
        {
            // No file was uploaded, so the transaction that was opened is rolled back and the
            // connection is closed without any work done.
            tr.Rollback();
            cnx.Close();
        }
        // Reached both after a committed import and when no file was uploaded. Every failure path
        // returns false earlier.
        return true;
    }
}
