/*
 * Imports an uploaded spreadsheet of outbound order lines. It checks each row, sends every valid
 * row to sp_MELVIFEN_ImpSal, and then asks sp_MELVIFEN_GeneraImpSalida to generate outputs for the
 * whole file. All database work shares one connection and one transaction opened at the start, so
 * staged rows are kept only when every row was accepted and the generation step left no
 * consumption messages; every other outcome rolls back. Per-row results go into column 50 of the
 * workbook and the overall result into row 1 of that column, and the annotated copy is saved under
 * c:\tmp as log_ plus the uploaded name. A file name that already appears in
 * melvifen_importacionSal is rejected before any row is read.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Data.OleDb;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_OrdenSalida:clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only on the commit path. It returns false when no file was uploaded, when the
    /// file name was already imported, when any row is missing a required value or is refused by
    /// the staging procedure, when generation fails or reports consumption messages, or when an
    /// exception occurs.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_DPT(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad,string servidorpro)
    {
      
        // Holds one string per spreadsheet column, declared outside the row loop. Each row
        // overwrites these values, clears them at the top of the loop or in an else branch, or,
        // for required columns, flags the row so a leftover value from the previous row is never
        // sent.
        string ProcedimientoAlmacen = "";
        string ProcedimientoDistribucion = "";
        string ID_Referencia = "";
        string ID_Pedido = "";
        string ImpSal_Guia = "";
        string ImpSal_GuiaEmbarque = "";
        string ID_Almacen = "";
        string ID_AlmacenLDD = "";
        string ID_Transportista = "";
        string ID_EntidadNegocioClienteOrigen = "";
        string ID_EntidadNegocioDireccionOrigen = "";
        string ID_EntidadNegocioClienteDestino = "";
        string ID_EntidadNegocioDireccionDestino = "";
        string ID_Pais = "";
        string ID_Estado = "";
        string ID_DelegacionMunicipio = "";
        string ImpSal_Colonia = "";
        string ImpSal_Calle = "";
        string ImpSal_Numero = "";
        string ImpSal_CP = "";
        string ImpSal_Telefono = "";
        string ImpSal_Email = "";
        string ImpSal_Contacto = "";
        string ImpSal_RFC = "";
        string ImpSal_FechaEmbarque = "";
        string ImpSal_FechaCompromisoInicio = "";
        string ImpSal_FechaCompromisoTermino = "";
        string ImpSal_Observaciones = "";
        string ID_Vehiculo = "";
        string ImpSal_ClaveProducto = "";
        string ImpSal_PO = "";
        string ImpSal_SalesOrder = "";
        string ImpSal_Cantidad = "";
        string ImpSal_Tarima = "";
        string ImpSal_Lote = "";
        string ImpSal_Serie = "";
        string ImpSal_SerieFabrica = "";
        string ImpSal_SerieKit = "";
        string ID_Proveedor = "";
        string ImpSal_FechaRecepcion = "";
        string ID_IncidenciaOrdenEmbarque = "";

        // Each row's outcome message is written to column 50 of that row, and the file-wide result
        // goes to row 1 of the same column. The exception handler also uses the column to its
        // right for the SQL text.
        int columnabanderaerror = 50;
        System.Data.DataSet dsInventario = new System.Data.DataSet();

        // Uploads are saved here under their original name, so the saved copy, the duplicate check
        // and the log file all key on that name.
        String rutaOri = @"c:\tmp\";
        // Per-row flag: when it is 1, the row is not sent to the staging procedure.
        int banderaerror;
        // File-wide flag: it decides between commit and rollback and becomes the return value. Any
        // single failing row sets it to 1.
        int banderaerrorgeneral = 0;
        // The connection string is built from the trimmed server and entity arguments. The
        // connection is opened and a transaction begun before the upload is checked, so the
        // no-file branch at the end still has to roll back and close.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim()); 

        System.Data.IDbConnection dbcn = new System.Data.SqlClient.SqlConnection(str_cnx);
        dbcn.Open();


        // Every query below passes this transaction to oData.GetData. Rows staged by
        // sp_MELVIFEN_ImpSal are therefore visible to the generation procedure and the error
        // query, and any Rollback discards them all together.
        System.Data.IDbTransaction dbtr = dbcn.BeginTransaction(); 

        // With no uploaded file, control goes straight to the final else, which rolls back, closes
        // the connection and returns false without writing a log.
        if (fuLEnt.HasFile)            
        {
            // fileName feeds the duplicate check, the log file name and the @ImpSal_Archivo
            // parameter, so all three use the raw uploaded name.
            fileName = fuLEnt.FileName;            
            rutaOri += fileName;
            // The file is written to c:\tmp plus its name. The later Open calls build the same
            // path from a literal, so rutaOri and those literals must stay in step.
            fuLEnt.SaveAs(rutaOri);
     

        // The true argument lets Save overwrite a log_ file left by an earlier run with the same
        // name.
        XlsFile archivo = new XlsFile(true);

     
        // A file counts as already imported when any staged row carries its name. Single quotes in
        // the name are doubled so it stays a single SQL literal.
        oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
        System.Data.DataSet dsInventario1 = oData.GetData(dbcn, dbtr);
        // On a repeat, the rejection message goes to row 1 and a log copy is saved, but no data
        // row is read. This block is outside the try, so exceptions here are not caught in this
        // method.
        if (dsInventario1.Tables[0].Rows.Count > 0)
        {
            archivo.Open("c:\\tmp\\" + fileName);
            archivo.SetCellValue(1, columnabanderaerror, "Anteriormente ya fue procesado este archivo");
            archivo.Save("c:\\tmp\\log_" + fileName);
            dbtr.Rollback();
            dbcn.Close();
            return false;

           
        }

            try
            {
                archivo.Open("c:\\tmp\\" + fileName);
                // Counts consecutive rows whose first column is empty; a row with a value in
                // column 1 resets it to zero.
                int limitearchivos = 0;
                
                // Row 1 is the header row. Data starts at row 2 and runs to RowCount unless the
                // blank-row limit ends the loop first.
                for (int fila = 2; fila <= archivo.RowCount; ++fila)
                {
                    banderaerror = 0;
                    // Optional columns with no else branch below are cleared here, so a blank cell
                    // in this row sends NULL instead of the previous row's value.
                    ImpSal_RFC = ID_Pais = ID_Estado = ID_DelegacionMunicipio = ImpSal_Colonia = ImpSal_CP = ImpSal_Calle = ImpSal_Numero = ImpSal_Telefono = ImpSal_Email = ImpSal_Observaciones = ImpSal_PO = ImpSal_SalesOrder = ImpSal_Tarima = "";
                    // A row with an empty first column is skipped and gets no message. Starting
                    // from 0, ten blank rows raise the count to 10, and the eleventh consecutive
                    // blank row breaks out of the loop.
                    if (archivo.GetCellValue(fila, 1) == null)
                    {
                        if (limitearchivos == 10)
                        {
                            break;
                        }
                        else
                        {
                            limitearchivos = limitearchivos + 1;
                        }
                    }
                    else
                    {

                        if (archivo.GetCellValue(fila, 1) != null)
                        {
                            // Column 1 is non-empty on this path, so the service code is read and
                            // the blank count goes back to zero. For example, 5 blank rows, then a
                            // data row, then 10 blank rows does not stop the loop; an eleventh
                            // blank row in that final run would.
                            ProcedimientoAlmacen = archivo.GetCellValue(fila, 1).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesario la Clave de Servicio de Almacen");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        // Optional columns that have an else branch fall back to an empty string,
                        // which the procedure call later turns into NULL.
                        if (archivo.GetCellValue(fila, 2) != null)
                        {
                            ProcedimientoDistribucion = archivo.GetCellValue(fila, 2).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ProcedimientoDistribucion = "";                         
                        }
                        if (archivo.GetCellValue(fila, 3) != null)
                        {
                            ID_Referencia = archivo.GetCellValue(fila, 3).ToString();
                            limitearchivos = 0;
                        }
                        else {
                            // Required columns (3, 6, 10 to 13, 26, 27, 30, 33 and 35) write a
                            // message and set both flags when empty. They all share the status
                            // cell, so a row missing several shows only the last message; a row
                            // missing columns 3 and 6 ends up with only the column 6 message.
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesario el numero de Referencia");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;                            
                        }
                        if (archivo.GetCellValue(fila, 4) != null)
                        {
                            ID_Pedido = archivo.GetCellValue(fila, 4).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ID_Pedido = "";
                        }
                        if (archivo.GetCellValue(fila, 5) != null)
                        {
                            ImpSal_Guia = archivo.GetCellValue(fila, 5).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_Guia = "";
                        }
                        if (archivo.GetCellValue(fila, 6) != null)
                        {
                            ID_Almacen = archivo.GetCellValue(fila, 6).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesario la clave de Almacen de Origen");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        if (archivo.GetCellValue(fila, 7) != null)
                        {
                            ID_AlmacenLDD = archivo.GetCellValue(fila, 7).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ID_AlmacenLDD = "";
                        }
                        if (archivo.GetCellValue(fila, 8) != null)
                        {
                            ID_Transportista = archivo.GetCellValue(fila, 8).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ID_Transportista = "";
                        }
                        if (archivo.GetCellValue(fila, 9) != null)
                        {
                            ImpSal_GuiaEmbarque = archivo.GetCellValue(fila, 9).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_GuiaEmbarque = "";
                        }
                        if (archivo.GetCellValue(fila, 10) != null)
                        {
                            ID_EntidadNegocioClienteOrigen = archivo.GetCellValue(fila, 10).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesario la Entidad Origen");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        if (archivo.GetCellValue(fila, 11) != null)
                        {
                            ID_EntidadNegocioDireccionOrigen = archivo.GetCellValue(fila, 11).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesaria la Clave de Direccion de Entrega");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        if (archivo.GetCellValue(fila, 12) != null)
                        {
                            ID_EntidadNegocioClienteDestino = archivo.GetCellValue(fila, 12).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesario la Entidad Destino");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        
                        }
                        if (archivo.GetCellValue(fila, 13) != null)
                        {
                            ID_EntidadNegocioDireccionDestino = archivo.GetCellValue(fila, 13).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesaria la Clave de Direccion de Entrega");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        // Columns 14 to 23 have no else branch and rely on the reset at the top of
                        // the row loop, as do columns 28, 31, 32 and 34.
                        if (archivo.GetCellValue(fila, 14) != null)
                        {
                            ImpSal_RFC = archivo.GetCellValue(fila, 14).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 15) != null)
                        {
                            ID_Pais = archivo.GetCellValue(fila, 15).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 16) != null)
                        {
                            ID_Estado = archivo.GetCellValue(fila, 16).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 17) != null)
                        {
                            ID_DelegacionMunicipio = archivo.GetCellValue(fila, 17).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 18) != null)
                        {
                            ImpSal_Colonia = archivo.GetCellValue(fila, 18).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 19) != null)
                        {
                            ImpSal_CP = archivo.GetCellValue(fila, 19).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 20) != null)
                        {
                            ImpSal_Calle = archivo.GetCellValue(fila, 20).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 21) != null)
                        {
                            ImpSal_Numero = archivo.GetCellValue(fila, 21).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 22) != null)
                        {
                            ImpSal_Telefono = archivo.GetCellValue(fila, 22).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 23) != null)
                        {
                            ImpSal_Email = archivo.GetCellValue(fila, 23).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 24) != null)
                        {
                            ImpSal_Contacto = archivo.GetCellValue(fila, 24).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_Contacto = "";
                        }
                        if (archivo.GetCellValue(fila, 25) != null)
                        {
                            ImpSal_FechaEmbarque = archivo.GetCellValue(fila, 25).ToString();
                            limitearchivos = 0;
                        }
                        else {
                            ImpSal_FechaEmbarque = "";
                        }
                        // The commitment start date is required, while the shipment date in the
                        // previous column is optional.
                        if (archivo.GetCellValue(fila, 26) != null)
                        {
                            ImpSal_FechaCompromisoInicio = archivo.GetCellValue(fila, 26).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesaria la Fecha Compromiso Inicio");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        
                        }
                        if (archivo.GetCellValue(fila, 27) != null)
                        {
                            ImpSal_FechaCompromisoTermino = archivo.GetCellValue(fila, 27).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_FechaCompromisoTermino = "";
                            // The end date is cleared as well as flagged, but the flag alone
                            // already keeps this row away from the staging procedure.
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesaria  la Fecha Compromiso termino");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        
                        }
                        if (archivo.GetCellValue(fila, 28) != null)
                        {
                            ImpSal_Observaciones = archivo.GetCellValue(fila, 28).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 29) != null)
                        {
                            ID_Vehiculo = archivo.GetCellValue(fila, 29).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ID_Vehiculo = "";
                        }
                        if (archivo.GetCellValue(fila, 30) != null)
                        {
                            ImpSal_ClaveProducto = archivo.GetCellValue(fila, 30).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesaria la Clave de Producto");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        if (archivo.GetCellValue(fila, 31) != null)
                        {
                            ImpSal_PO = archivo.GetCellValue(fila, 31).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 32) != null)
                        {
                            ImpSal_SalesOrder = archivo.GetCellValue(fila, 32).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 33) != null)
                        {
                            ImpSal_Cantidad = archivo.GetCellValue(fila, 33).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            archivo.SetCellValue(fila, columnabanderaerror, "Es necesaria la Cantidad Solicitada");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        }
                        if (archivo.GetCellValue(fila, 34) != null)
                        {
                            ImpSal_Tarima = archivo.GetCellValue(fila, 34).ToString();
                            limitearchivos = 0;
                        }
                        if (archivo.GetCellValue(fila, 35) != null)
                        {
                            ImpSal_Lote = archivo.GetCellValue(fila, 35).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_Lote = "";
                            // Lot is required; a missing lot blocks the row the same way as the
                            // other required columns.
                            archivo.SetCellValue(fila, columnabanderaerror, "El lote es un campo obligatorio");
                            banderaerrorgeneral = 1;
                            banderaerror = 1;
                        
                        }
                        if (archivo.GetCellValue(fila, 36) != null)
                        {
                            ImpSal_Serie = archivo.GetCellValue(fila, 36).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_Serie = "";
                        }
                        if (archivo.GetCellValue(fila, 37) != null)
                        {
                            ImpSal_SerieFabrica = archivo.GetCellValue(fila, 37).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_SerieFabrica = "";

                        }
                        if (archivo.GetCellValue(fila, 38) != null)
                        {
                            ImpSal_SerieKit = archivo.GetCellValue(fila, 38).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_SerieKit = "";
                        }
                        if (archivo.GetCellValue(fila, 39) != null)
                        {
                            ID_Proveedor = archivo.GetCellValue(fila, 39).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ID_Proveedor = "";
                        }
                        if (archivo.GetCellValue(fila, 40) != null)
                        {
                            ImpSal_FechaRecepcion = archivo.GetCellValue(fila, 40).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ImpSal_FechaRecepcion = "";
                        }
                        if (archivo.GetCellValue(fila, 41) != null)
                        {
                            ID_IncidenciaOrdenEmbarque = archivo.GetCellValue(fila, 41).ToString();
                            limitearchivos = 0;
                        }
                        else
                        {
                            ID_IncidenciaOrdenEmbarque = "";
                        }
                        // Column 42 fills CorreoDestinatario, which is sent as a quoted string
                        // even when empty, whereas the other parameters become NULL when empty.
                        if (archivo.GetCellValue(fila, 42) != null)
                        {
                            CorreoDestinatario = archivo.GetCellValue(fila, 42).ToString();
                        } else
                        {
                            CorreoDestinatario = "";
                        }
                        // Only rows with every required column present reach the staging
                        // procedure. Flagged rows keep their message, and the file-wide flag
                        // already rules out generation.
                        if (banderaerror == 0)
                        {
                            
                           
                            // Each value is trimmed and its single quotes doubled, and a value
                            // that is empty after trimming becomes the SQL keyword NULL; for
                            // example " A'B " becomes 'A''B' and "   " becomes NULL. The
                            // spreadsheet row number and file name go in as @ImpSal_LineaExcel and
                            // @ImpSal_Archivo, which lets the post-generation query map messages
                            // back to rows and lets the duplicate check find the file.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoAlmacen.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ProcedimientoDistribucion = " + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_Almacen = " + (ID_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Almacen.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_AlmacenLDD = " + (ID_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_AlmacenLDD.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_Transportista = " + (ID_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Transportista.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_EntidadNegocioClienteOrigen = " + (ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioClienteOrigen.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_EntidadNegocioDireccionOrigen = " + (ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioDireccionOrigen.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_EntidadNegocioClienteDestino = " + (ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioClienteDestino.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_EntidadNegocioDireccionDestino = " + (ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioDireccionDestino.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_Pais = " + (ID_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Pais.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_Estado = " + (ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Estado.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_DelegacionMunicipio = " + (ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_DelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Referencia = " + (ID_Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Referencia.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Pedido = " + (ID_Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Pedido.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Guia = " + (ImpSal_GuiaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_GuiaEmbarque.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Colonia = " + (ImpSal_Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Colonia.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Calle = " + (ImpSal_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Calle.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Numero = " + (ImpSal_Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Numero.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_CP = " + (ImpSal_CP.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_CP.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Telefono = " + (ImpSal_Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Telefono.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Email = " + (ImpSal_Email.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Email.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Contacto = " + (ImpSal_Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Contacto.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_FechaEmbarque = " + (ImpSal_FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaEmbarque.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_FechaCompromisoInicio = " + (ImpSal_FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_FechaCompromisoTermino = " + (ImpSal_FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Observaciones = " + (ImpSal_Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Observaciones.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_Vehiculo = " + (ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Vehiculo.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_ClaveProducto = " + (ImpSal_ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_ClaveProducto.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_PO = " + (ImpSal_PO.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_PO.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_SalesOrder = " + (ImpSal_SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_SalesOrder.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Cantidad = " + (ImpSal_Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Cantidad.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Tarima = " + (ImpSal_Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Tarima.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Lote = " + (ImpSal_Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Lote.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Serie = " + (ImpSal_Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Serie.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_SerieFabrica = " + (ImpSal_SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_SerieFabrica.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_SerieKit = " + (ImpSal_SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_SerieKit.ToString().Trim().Replace("'", "''") + "'") +
                                                        ", @ID_Proveedor  = " + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Proveedor.ToString().Trim().Replace("'", "''") + "'") +
                                                        ", @ImpSal_FechaRecepcion = " + (ImpSal_FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaRecepcion.ToString().Trim().Replace("'", "''") + "'") +
                                                       ", @ImpSal_LineaExcel = '" + fila + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "', @ID_IncidenciaOrdenEmbarque = " + (ID_IncidenciaOrdenEmbarque == null || ID_IncidenciaOrdenEmbarque.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'") +
                                                        ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";
                            // The first row of the first result table decides the outcome; the
                            // column named error must read exactly "0" as text for the row to
                            // count as accepted.
                            dsInventario = oData.GetData(dbcn, dbtr);
                            if (dsInventario.Tables[0].Rows.Count > 0)
                            {
                                if (dsInventario.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                        archivo.SetCellValue(fila, columnabanderaerror, "Datos Procesados");
                                }
                                else
                                {
                                    // A refused row sets only the file-wide flag. The remaining
                                    // rows are still staged, so every row gets its own message
                                    // before the transaction is rolled back.
                                    archivo.SetCellValue(fila, columnabanderaerror, "No se Procesaron los Datos:" + dsInventario.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    banderaerrorgeneral = 1;
                                }
                            }
                            else
                            {
                                // An empty result set counts as a failure for this row, in the
                                // same way as a nonzero error value.
                                archivo.SetCellValue(fila, columnabanderaerror, "Error al procesar los datos");
                                banderaerrorgeneral = 1;
                                banderaerror = 1;
                            }
                        
                        }


                    }
                }

                // Generation runs only when no row was flagged or refused, so one bad row stops
                // the whole file.
                if (banderaerrorgeneral == 0)
                {
                    // IDPersona goes in as written, without quotes or trimming, unlike in the
                    // staging call; the file name is quoted with its single quotes doubled.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    dsInventario = oData.GetData(dbcn, dbtr);
                    // An empty result from the generator is treated as failure. A non-empty result
                    // is followed by a check for per-row consumption messages.
                    if (dsInventario.Tables[0].Rows.Count > 0)
                    {
                        // Reads back, within the same transaction, the staged rows of this file
                        // whose ImpSal_Consumo was filled during generation; with(nolock) reads
                        // them without taking shared locks.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'"; 
                        System.Data.DataSet busca_errores = oData.GetData(dbcn, dbtr);
                        if (busca_errores.Tables[0].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow row1 in busca_errores.Tables[0].Rows)
                            {
                                // Each message goes to the spreadsheet row stored in
                                // ImpSal_LineaExcel. A stored value that int.Parse cannot read
                                // throws, and control lands in the catch block.
                                archivo.SetCellValue(int.Parse(row1["ImpSal_LineaExcel"].ToString().Trim()), columnabanderaerror, row1["ImpSal_Consumo"].ToString().Trim()); 
                            }
                            // Any consumption message discards the whole import, so the rows
                            // staged in this run are gone and a later upload of the same file name
                            // will not be rejected as a repeat.
                            dbtr.Rollback();
                            dbcn.Close();
                            archivo.SetCellValue(1, columnabanderaerror, "No se Genero las Salidas");
                            banderaerrorgeneral = 1;
                            archivo.Save("c:\\tmp\\log_" + fileName);
                        }
                        else
                        {
                            // This is the only commit path: the generator returned rows and none
                            // of the staged rows carries a consumption message. The log is saved
                            // before the commit.
                            archivo.SetCellValue(1, columnabanderaerror, "Se generaron las Salidas");
                            archivo.Save("c:\\tmp\\log_" + fileName);
                            dbtr.Commit();
                            dbcn.Close();
                        }




                    }
                    else
                    {
                        // The generator returned nothing, so the file-wide flag is set and the
                        // staged rows are rolled back.
                        archivo.SetCellValue(1, columnabanderaerror, "No se generaron las salidas");
                        banderaerrorgeneral = 1;
                       
                        archivo.Save("c:\\tmp\\log_" + fileName);
                        dbtr.Rollback();
                        dbcn.Close();
                    }
                }
                else
                {
                    // Some row was flagged or refused, so nothing is generated. Per-row messages
                    // are already in column 50, and only the overall message is added before
                    // saving.
                    dbtr.Rollback();
                    archivo.SetCellValue(1, columnabanderaerror, "No se Realizaron la salidas");
                    archivo.Save("c:\\tmp\\log_" + fileName);
                    dbcn.Close();
                }

            }
            catch (Exception ex12)
            {
                // The full exception text goes to row 1. The last statement assigned to
                // oData.Sentencia goes in the next column, which points to the running query when
                // the failure came from the database.
                archivo.SetCellValue(1, columnabanderaerror, ex12.ToString());
                archivo.SetCellValue(1, (columnabanderaerror+1), oData.Sentencia.ToString());
                
                dbtr.Rollback();
                dbcn.Close();
                archivo.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // No upload: the transaction opened at the start is rolled back and the connection
            // closed. Setting the flag makes the method return false without writing any workbook.
            dbtr.Rollback();
            dbcn.Close();
            banderaerrorgeneral = 1;
        }
        // True only when the commit branch ran; every failure path above sets the flag or returns
        // false directly.
        return banderaerrorgeneral == 0;
        

    }
}
