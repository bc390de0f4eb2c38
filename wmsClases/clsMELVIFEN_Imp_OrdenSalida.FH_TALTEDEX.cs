/*
 * Imports an uploaded Excel sheet of outbound order lines into the database inside one SQL
 * transaction. The upload is saved and its columns are checked with validaColumnas against a fixed
 * header-to-parameter map. Each data row is then sent to a staging stored procedure, and a second
 * procedure runs over the file once all rows are sent; only that final call decides whether the
 * transaction commits. Server messages are written into an extra column of the workbook, and a
 * "log_" copy is saved when something fails. The steps share inherited state such as the statement
 * text, the result message and the transaction helpers.
 */
using System;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only after the final procedure succeeds and the transaction commits. A failure
    /// while saving or opening the file rolls back and rethrows; every other path returns false.
    /// </summary>
    public bool OrdenSalidaFH_TALTEDEX(AsyncFileUpload fuFile)
    {
        // Data rows are read from row 3 on, while row 1 receives file-level messages.
        lineaInicial = 3;

        // When no folder is set, the default is c:\tmp\<database>\Salidas\ built with the platform
        // separator. The trailing separator matters because file names are appended to it
        // directly.
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)        
            carpetaGuardaArchivo = @"c:" + System.IO.Path.DirectorySeparatorChar + "tmp" + System.IO.Path.DirectorySeparatorChar + BaseDeDatos.Trim() + System.IO.Path.DirectorySeparatorChar +
                                        "Salidas" + System.IO.Path.DirectorySeparatorChar;
        
        if (!creaRuta())
            return false;
        
        // Each entry pairs an expected header text with the stored-procedure parameter it feeds,
        // optionally with a data type. The first entry is empty.
        estructuraColumnaExcel = new colExcel[] {
         new colExcel("","")
        ,new colExcel("Whare house Service","@ProcedimientoAlmacen")
        ,new colExcel("Distribution Service","@ProcedimientoDistribucion")
        ,new colExcel("Reference","@ImpSal_Referencia")
        ,new colExcel("Invoice","@ImpSal_Pedido")
        ,new colExcel("Shipment number","@ImpSal_NumeroEmbarque")
        ,new colExcel("Clave Cliente Destino","@ID_EntidadNegocioClienteDestino",tipoDeDatos.tInt)
        ,new colExcel("Ship to","@ImpSal_entrega")
        ,new colExcel("Priority","@ImpSal_clavePrioridad")
        ,new colExcel("Whare House Origin Key","@ID_Almacen",tipoDeDatos.tInt)
        ,new colExcel("Whare House target Key","@ID_AlmacenLDD",tipoDeDatos.tInt)
        ,new colExcel("Carrier","@ID_Transportista",tipoDeDatos.tInt)        
        ,new colExcel("waybill carrier","@ImpSal_Guia")
        ,new colExcel("Origin Entity","@ID_EntidadNegocioClienteOrigen")
        ,new colExcel("Origin Entity Address Key","@ID_EntidadNegocioDireccionOrigen",tipoDeDatos.tInt)
        ,new colExcel("Target Entity Address Key","@ID_EntidadNegocioDireccionDestino",tipoDeDatos.tInt)
        ,new colExcel("Customer","@ImpSal_ClienteFinal")
        ,new colExcel("Country","@ID_Pais")
        ,new colExcel("City","@ID_Estado",tipoDeDatos.tInt)
        ,new colExcel("Location","@ID_DelegacionMunicipio",tipoDeDatos.tInt)
        ,new colExcel("Suburb","@ImpSal_Colonia",tipoDeDatos.tInt)
        ,new colExcel("ZIP","@ImpSal_CP")
        ,new colExcel("Street","@ImpSal_Calle")
        ,new colExcel("Number","@ImpSal_Numero")
        ,new colExcel("Phone","@ImpSal_Telefono")
        ,new colExcel("mail","@ImpSal_Email")
        ,new colExcel("Contact","@ImpSal_Contacto")
        ,new colExcel("Commitment Date Boarding","@ImpSal_FechaEmbarque")
        ,new colExcel("Date Start Delivery Commitment","@ImpSal_FechaCompromisoInicio")
        ,new colExcel("Date Finish Delivery Commitment","@ImpSal_FechaCompromisoTermino")
        ,new colExcel("Notes","@ImpSal_Observaciones")
        ,new colExcel("Métier","@ImpSal_JobNumer")
        ,new colExcel("Clave Familia","@ImpSal_Clavefamilia")
        ,new colExcel("Nombre Familia","@ImpSal_Nombrefamilia")
        ,new colExcel("Ean 13","@ImpSal_Ean13")
        ,new colExcel("Product Key (SKU)","@ImpSal_ClaveProducto")
        ,new colExcel("Producto Descripcion","@ImpSal_ProductoDescripcion")
        ,new colExcel("Customer PO ","@ImpSal_PO")
        ,new colExcel("Sales Order","@ImpSal_SalesOrder")
        ,new colExcel("Requested Quantity","@ImpSal_Cantidad",tipoDeDatos.tFloat)
        ,new colExcel("Pallet/Bulk number","@ImpSal_Tarima")
        ,new colExcel("Batch","@ImpSal_Lote")
        ,new colExcel("Serial","@ImpSal_Serie")
        ,new colExcel("Factory Serial","@ImpSal_SerieFabrica")
        ,new colExcel("Serial Kit","@ImpSal_SerieKit")
        ,new colExcel("Related Business Entity","@ImpSal_entidadNegocioRelacionado")
        
       };

        // With 46 entries (45 mapped plus the empty one), messages are written to column 46.
        columnaEcribirError = estructuraColumnaExcel.Length;
        fileName = fuFile.FileName;
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

        // A workbook object exists before the duplicate-file check so that its failure branch can
        // open the log copy into it.
        flxlPartidas = new XlsFile(true);
        if (fuFile.HasFile)
        {           
            // Every later failure path calls Rollback before returning.
            if (!BeginTransaction())
            {
                generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                return false;
            } 
            else
            {
                // Asks the server whether this file name may be processed, quoting the name with
                // doubled single quotes or passing NULL when it is blank. On refusal, the server
                // message is written into row 1 of a log_ copy of the upload.
                Sentencia = "EXEC sp_MELVIFEN_ImportacionOS_ArchivoProcesado @ImpOS_Archivo = " + (fileName == null || fileName.Trim().Length == 0 ? "NULL" : ("'" + fileName.Trim().Replace("'", "''") + "'"));
                if (!ExecConResultadoStd())
                {
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    Rollback();
                    return false;
                }
            }
                        
            //guardar archivo
            try
            {
                fuFile.SaveAs(rutaGuardaArchivo);

                // A fresh XlsFile reads the saved upload, and any save or open error rolls back
                // and then propagates to the caller.
                flxlPartidas = new XlsFile(true);
                flxlPartidas.Open(rutaGuardaArchivo);
            }
            catch
            {
                Rollback();
                throw;
            }

            //Validar Columnas
            if (!validaColumnas())
            {
                Rollback();
                generaResultado(1, errorDeValidacion);
                return false;
            }
            // The loop stops at the first row whose column 1 is empty, so rows after a gap are
            // never sent.
            for (int i = lineaInicial; i <= flxlPartidas.RowCount; i++)
            {
                if (flxlPartidas.GetCellValue(i, 1) == null || flxlPartidas.GetCellValue(i, 1).ToString().Trim().Length == 0)
                    break;
                Sentencia = "EXEC sp_MELVIFEN_ImpSal " + generaParametros(i);

                // If generaParametros adds nothing, only the prefix remains and the whole import
                // is aborted as having no data.
                if (Sentencia == "EXEC sp_MELVIFEN_ImpSal ")
                {
                    Rollback();
                    generaResultado(1, "No hay datos que procesar.");
                    return false;
                }                

                // Each row call also passes the user, the escaped file name and the sheet row
                // number, linking staged data to its source line.
                Sentencia = Sentencia + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia = Sentencia + ", @ImpSal_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia = Sentencia + ", @ImpSal_LineaExcel = " + i.ToString();

                

                // Either way the server message goes into the row's message column. A failed row
                // neither stops the loop nor rolls back; the log copy is re-saved with the
                // messages so far and an error is recorded.
                if (ExecConResultadoStd())
                {
                    flxlPartidas.SetCellValue(i, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    flxlPartidas.SetCellValue(i, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    generaResultado(1, "Error al procesar la linea " + i.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                }
            }

            // The user ID and escaped file name are passed positionally, and this call's result
            // alone chooses between commit and rollback.
            Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " +  ID_PersonaUsuario.ToString() +",'"+fileName.ToString().Trim().Replace("'", "''")+"'";
                       
            if (ExecConResultadoStd())
            {
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
            }
            else
            {
                // On failure, per-line errors are written using the staging column names, then row
                // 1 gets the message, the log copy is saved and the transaction is rolled back.
                escribeErroresPorLinea("ImpTab_LineaExcel", "ImpTab_Consumo");

                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                generaResultado(1, MensajeDeResultado);
                Rollback();
                return false;
            }

            // The commit happens even if some rows reported errors in the loop above.
            Commit();

            escribeErroresPorLinea("ImpTab_LineaExcel", "ImpTab_Consumo");

            return true;
        }

        // Reached when the control holds no file, so no transaction was started.
        generaResultado(1, "No hay ningún archivo para procesar.");
        return false;
    }   
    
}
