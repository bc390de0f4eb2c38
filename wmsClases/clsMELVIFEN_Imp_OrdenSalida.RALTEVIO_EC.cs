/*
 * Imports an uploaded spreadsheet of outbound orders into a staging table row by row, then
 * generates the outbound orders from the staged rows, all inside one database transaction. The
 * upload is saved under c:\tmp and rejected if its file name was already imported. Each data row
 * from the second onward has columns 1 to 42 read, checked for required values, and passed to
 * sp_MELVIFEN_ImpSal. sp_MELVIFEN_GeneraImpSalida runs only when every row staged without error;
 * rows it marks with a consumption message cause a rollback, and otherwise the transaction
 * commits. Status text goes into column 50 of each row and of row 1, and the workbook is saved as
 * a log_ copy in the same folder.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;


using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;

using AjaxControlToolkit;
using System.Web.UI;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Doubles every single quote so a value can sit inside a quoted T-SQL literal built by string
    /// concatenation; for example O'Neil becomes O''Neil. A null input returns null instead of
    /// throwing.
    /// </summary>
    private static string EscaparComillasSalidaEC(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns false when the file name was already imported, when an exception is caught, or when
    /// any row or the generation step failed, which leaves error at 1. Otherwise it returns true,
    /// including when fuLEnt holds no file.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_EC(
        String Server_MapPath,
        String IDPersona,
        AjaxControlToolkit.AsyncFileUpload fuLEnt,
        Page oPagina,
        string Entidad,
        string servidorpro)
    {
        // The ImpSal_ locals hold one spreadsheet row's cell text at a time. They are declared
        // outside the loop, so a value carries over to the next row unless it is reset at the top
        // of the loop or reassigned in an else branch.
        string ImpSal_ProcedimientoAlmacen = "";

        string ImpSal_ProcedimientoDistribucion = "";

        string ImpSal_Referencia = "";

        string ImpSal_Pedido = "";

        string ImpSal_ProveedorOrigen = "";

        string ImpSal_Almacen = "";

        string ImpSal_Guia = "";

        string ImpSal_AlmacenLDD = "";

        string ImpSal_Transportista = "";

        string ImpSal_EntidadOrigen = "";

        string ImpSal_DireccionOrigen = "";

        string ImpSal_EntidadDestino = "";

        string ImpSal_DireccionDestino = "";

        string ImpSal_ClavePais = "";

        string ImpSal_ClaveEstado = "";

        string ImpSal_ClaveMunicipio = "";

        string ImpSal_Colonia = "";

        string ImpSal_Calle = "";

        string ImpSal_Numero = "";

        string ImpSal_CP = "";

        string ImpSal_Telefono = "";

        string ImpSal_Email = "";

        string ImpSal_Contacto = "";

        string ImpSal_FechaEmbarque = "";

        string ImpSal_FechaCompromisoInicio = "";

        string ImpSal_FechaCompromisoTermino = "";

        string ImpSal_Observaciones = "";

        string ImpSal_Vehiculo = "";

        string ImpSal_ClaveProducto = "";

        string ImpSal_PO = "";

        string ImpSal_SalesOrder = "";

        string ImpSal_Cantidad = "";

        string ImpSal_Tarima = "";

        string ImpSal_Lote = "";

        string ImpSal_Serie = "";

        string ImpSal_SerieFabrica = "";

        string ImpSal_SerieKit = "";

        string ImpSal_ClaveProveedor = "";

        string ImpSal_FechaRecepcion = "";

        string ImpSal_ClaveIncidenciaOrdenEmbarque = "";

        string ImpSal_Cargo = "";

        // This is a column index, not a row count. Each data row's status message goes to column
        // 50 of that row, overall results go to row 1 column 50, and the catch block also writes
        // to column 51.
        Int32 filas = 50;

        // Holds the result set of the most recent stored procedure call; both the per-row staging
        // call and the generation call reuse it.
        DataSet dsResultado = new DataSet();

        // Folder the upload is saved to; fileName is appended before saving.
        string directorio = @"c:\tmp\";

        // error marks a failure anywhere in the file and decides commit versus rollback and the
        // return value. error1 marks a failure on the current row only and, when set, skips that
        // row's staging call. con_blancoexcel counts consecutive rows whose first column is empty.
        int error = 0;
        int error1 = 0;
        int con_blancoexcel = 0;

        // The connection string is built from trimmed servidorpro and Entidad. str_cnx is a class
        // member, so it keeps this value after the call.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection conn = new SqlConnection(str_cnx);
        conn.Open();
        // One transaction covers the duplicate check, every row's staging call and the generation
        // call. A rollback at any exit therefore discards every row staged from this file, not
        // only the failing one.
        IDbTransaction st = conn.BeginTransaction();
        
        // With no uploaded file, the whole import is skipped, and because error is still 0 the
        // method returns true.
        if (fuLEnt.HasFile)
        {
            // GetFileName strips any client path. Only the bare name is used for the saved copy,
            // the duplicate check, the log file name and the ImpSal_Archivo value.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);

            directorio = directorio + fileName;
            // XlsFile later opens this saved copy by path, and the log is written beside it as
            // log_ plus the same name.
            fuLEnt.SaveAs(directorio);
            // Passing true lets Save replace an existing log_ workbook of the same name.
            XlsFile archivo = new XlsFile(true);

            // Re-imports are detected by file name alone. Any staging row already carrying this
            // ImpSal_Archivo blocks the import, even if the new file's contents differ.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparComillasSalidaEC(fileName.ToString().Trim()) + "'";
            DataSet ds_Archivos = oData.GetData(conn,st);
            // On a duplicate, the message goes to row 1 column 50 of a log copy, the transaction
            // is rolled back, and false is returned before any data row is read.
            if (ds_Archivos.Tables[0].Rows.Count > 0)
            {
                archivo.Open(@"c:\tmp\" + fileName);
                archivo.SetCellValue(1, filas, "Anteriormente ya fue procesado este archivo");

                archivo.Save(@"c:\tmp\log_" + fileName);
                // Rolling back and closing here leaves nothing from this upload in the database.
                st.Rollback();
                conn.Close();

                return false;
            }
            int x;

            try
            {
                // Row 1 is treated as a header. Data is read from row 2 up to RowCount unless the
                // blank-row limit ends the loop earlier.
                archivo.Open(@"c:\tmp\" + fileName);

                //Aquí se verifica que hasta el final exista un renglon vacio para terminar el ciclo del FOR
                
                for (x = 2; x <= archivo.RowCount; x++)
                {
                    // error1 is cleared for each row so that one bad row does not block the
                    // staging call for the next.
                    error1 = 0;
                    // These optional fields have no else branch below, so they are cleared here.
                    // Without this, a row with an empty Email cell would send the previous row's
                    // Email. Required fields are not cleared, but an empty required cell sets
                    // error1, so a stale value never reaches the procedure.
                    ImpSal_ClavePais = ""; ImpSal_ClaveEstado = ""; ImpSal_ClaveMunicipio = ""; ImpSal_Colonia = ""; ImpSal_CP = "";
                    ImpSal_Calle = ""; ImpSal_Numero = ""; ImpSal_Telefono = ""; ImpSal_Email = ""; ImpSal_PO = ""; ImpSal_SalesOrder = ""; ImpSal_Observaciones = ""; ImpSal_Tarima = "";
                    // A row whose column 1 is empty is skipped, not failed, even if its other
                    // cells hold data. Each skipped row increments con_blancoexcel, any row with a
                    // value resets it, and the loop stops on the eleventh consecutive blank. For
                    // example, blanks at rows 5 to 14 are skipped and a blank at row 15 ends the
                    // loop.
                    if (archivo.GetCellValue(x, 1) == null)
                    {
                        if (con_blancoexcel == 10)
                        {
                            break;
                        }
                        else
                        {
                            con_blancoexcel = con_blancoexcel + 1;
                        }
                        continue;
                    }

                    if (archivo.GetCellValue(x, 1) != null)
                    {
                        ImpSal_ProcedimientoAlmacen = archivo.GetCellValue(x, 1).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesario la Clave de Servicio de Almacen");
                        error = 1;
                        error1 = 1;
                    }

                    // Optional columns like this one fall back to an empty string, which the
                    // staging call later sends as SQL NULL.
                    if (archivo.GetCellValue(x, 2) != null)
                    {
                        ImpSal_ProcedimientoDistribucion = archivo.GetCellValue(x, 2).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_ProcedimientoDistribucion = "";
                    }
                    if (archivo.GetCellValue(x, 3) != null)
                    {
                        ImpSal_Referencia = archivo.GetCellValue(x, 3).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        // Required columns (Referencia 3, Almacen 6, EntidadOrigen 10,
                        // DireccionOrigen 11, EntidadDestino 12, DireccionDestino 13,
                        // FechaCompromisoInicio 26, FechaCompromisoTermino 27, ClaveProducto 30,
                        // Cantidad 33, Lote 35) set both error and error1. Every message writes to
                        // the same cell, so only the last missing field shows. With Referencia and
                        // Cantidad both empty, the row reads "Es necesaria la Cantidad
                        // Solicitada".
                        archivo.SetCellValue(x, filas, "Es necesario el numero de Referencia");
                        error = 1;
                        error1 = 1;
                    }
                    if (archivo.GetCellValue(x, 4) != null)
                    {
                        ImpSal_Pedido = archivo.GetCellValue(x, 4).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Pedido = "";
                    }

                    if (archivo.GetCellValue(x, 5) != null)
                    {
                        ImpSal_ProveedorOrigen = archivo.GetCellValue(x, 5).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_ProveedorOrigen = "";
                    }

                    if (archivo.GetCellValue(x, 6) != null)
                    {
                        ImpSal_Almacen = archivo.GetCellValue(x, 6).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesario la clave de Almacen de Origen");
                        error = 1;
                        error1 = 1;
                    }
                    if (archivo.GetCellValue(x, 7) != null)
                    {
                        ImpSal_AlmacenLDD = archivo.GetCellValue(x, 7).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_AlmacenLDD = "";
                    }

                    if (archivo.GetCellValue(x, 8) != null)
                    {
                        ImpSal_Transportista = archivo.GetCellValue(x, 8).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Transportista = "";
                    }
                    if (archivo.GetCellValue(x, 9) != null)
                    {
                        ImpSal_Guia = archivo.GetCellValue(x, 9).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Guia = "";
                    }
                    if (archivo.GetCellValue(x, 10) != null)
                    {
                        ImpSal_EntidadOrigen = archivo.GetCellValue(x, 10).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesario la Entidad Origen");
                        error = 1;
                        error1 = 1;
                    }

                    if (archivo.GetCellValue(x, 11) != null)
                    {
                        ImpSal_DireccionOrigen = archivo.GetCellValue(x, 11).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesaria la Clave de Direccion de Entrega");
                        error = 1;
                        error1 = 1;
                    }
                    if (archivo.GetCellValue(x, 12) != null)
                    {
                        ImpSal_EntidadDestino = archivo.GetCellValue(x, 12).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesario la Entidad Destino");
                        error = 1;
                        error1 = 1;
                    }

                    if (archivo.GetCellValue(x, 13) != null)
                    {
                        ImpSal_DireccionDestino = archivo.GetCellValue(x, 13).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesaria la Clave de Direccion de Entrega");
                        error = 1;
                        error1 = 1;
                    }

                    if (archivo.GetCellValue(x, 14) != null)
                    {
                        ImpSal_Cargo = archivo.GetCellValue(x, 14).ToString();
                        con_blancoexcel = 0;
                    }
                    // Columns 15 to 23 hold address and contact details. They were cleared at the
                    // top of the row, so an empty cell leaves an empty string and becomes NULL in
                    // the call.
                    if (archivo.GetCellValue(x, 15) != null)
                    {
                        ImpSal_ClavePais = archivo.GetCellValue(x, 15).ToString();
                        con_blancoexcel = 0;
                    }

                    if (archivo.GetCellValue(x, 16) != null)
                    {
                        ImpSal_ClaveEstado = archivo.GetCellValue(x, 16).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 17) != null)
                    {
                        ImpSal_ClaveMunicipio = archivo.GetCellValue(x, 17).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 18) != null)
                    {
                        ImpSal_Colonia = archivo.GetCellValue(x, 18).ToString();
                        con_blancoexcel = 0;
                    }

                    if (archivo.GetCellValue(x, 19) != null)
                    {
                        ImpSal_CP = archivo.GetCellValue(x, 19).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 20) != null)
                    {
                        ImpSal_Calle = archivo.GetCellValue(x, 20).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 21) != null)
                    {
                        ImpSal_Numero = archivo.GetCellValue(x, 21).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 22) != null)
                    {
                        ImpSal_Telefono = archivo.GetCellValue(x, 22).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 23) != null)
                    {
                        ImpSal_Email = archivo.GetCellValue(x, 23).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 24) != null)
                    {
                        ImpSal_Contacto = archivo.GetCellValue(x, 24).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Contacto = "";
                    }
                    if (archivo.GetCellValue(x, 25) != null)
                    {
                        ImpSal_FechaEmbarque = archivo.GetCellValue(x, 25).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_FechaEmbarque = "";
                    }
                    if (archivo.GetCellValue(x, 26) != null)
                    {
                        ImpSal_FechaCompromisoInicio = archivo.GetCellValue(x, 26).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesaria la Fecha Compromiso Inicio");
                        error = 1;
                        error1 = 1;
                    }
                    if (archivo.GetCellValue(x, 27) != null)
                    {
                        ImpSal_FechaCompromisoTermino = archivo.GetCellValue(x, 27).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_FechaCompromisoTermino = "";
                        archivo.SetCellValue(x, filas, "Es necesaria  la Fecha Compromiso termino");
                        error = 1;
                        error1 = 1;
                    }

                    if (archivo.GetCellValue(x, 28) != null)
                    {
                        ImpSal_Observaciones = archivo.GetCellValue(x, 28).ToString();
                        con_blancoexcel = 0;
                    }

                    if (archivo.GetCellValue(x, 29) != null)
                    {
                        ImpSal_Vehiculo = archivo.GetCellValue(x, 29).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Vehiculo = "";
                    }
                    if (archivo.GetCellValue(x, 30) != null)
                    {
                        ImpSal_ClaveProducto = archivo.GetCellValue(x, 30).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesaria la Clave de Producto");
                        error = 1;
                        error1 = 1;
                    }
                    if (archivo.GetCellValue(x, 31) != null)
                    {
                        ImpSal_PO = archivo.GetCellValue(x, 31).ToString();
                        con_blancoexcel = 0;
                    }
                    if (archivo.GetCellValue(x, 32) != null)
                    {
                        ImpSal_SalesOrder = archivo.GetCellValue(x, 32).ToString();
                        con_blancoexcel = 0;
                    }

                    if (archivo.GetCellValue(x, 33) != null)
                    {
                        // Dates, quantities and every other value are taken as the cell's ToString
                        // text. Nothing is parsed or range-checked here, so the stored procedure
                        // receives them as quoted strings and does any conversion itself.
                        ImpSal_Cantidad = archivo.GetCellValue(x, 33).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        archivo.SetCellValue(x, filas, "Es necesaria la Cantidad Solicitada");
                        error = 1;
                        error1 = 1;
                    }
                    if (archivo.GetCellValue(x, 34) != null)
                    {
                        ImpSal_Tarima = archivo.GetCellValue(x, 34).ToString();
                        con_blancoexcel = 0;
                    }

                    if (archivo.GetCellValue(x, 35) != null)
                    {
                        ImpSal_Lote = archivo.GetCellValue(x, 35).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Lote = "";
                        archivo.SetCellValue(x, filas, "El lote es un campo obligatorio");
                        error = 1;
                        error1 = 1;
                    }

                    if (archivo.GetCellValue(x, 36) != null)
                    {
                        ImpSal_Serie = archivo.GetCellValue(x, 36).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_Serie = "";
                    }
                    if (archivo.GetCellValue(x, 37) != null)
                    {
                        ImpSal_SerieFabrica = archivo.GetCellValue(x, 37).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_SerieFabrica = "";
                    }
                    if (archivo.GetCellValue(x, 38) != null)
                    {
                        ImpSal_SerieKit = archivo.GetCellValue(x, 38).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_SerieKit = "";
                    }
                    if (archivo.GetCellValue(x, 39) != null)
                    {
                        ImpSal_ClaveProveedor = archivo.GetCellValue(x, 39).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_ClaveProveedor = "";
                    }
                    if (archivo.GetCellValue(x, 40) != null)
                    {
                        ImpSal_FechaRecepcion = archivo.GetCellValue(x, 40).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_FechaRecepcion = "";
                    }
                    if (archivo.GetCellValue(x, 41) != null)
                    {
                        ImpSal_ClaveIncidenciaOrdenEmbarque = archivo.GetCellValue(x, 41).ToString();
                        con_blancoexcel = 0;
                    }
                    else
                    {
                        ImpSal_ClaveIncidenciaOrdenEmbarque = "";
                    }

                    // Column 42 fills CorreoDestinatario, a class member. Unlike the other
                    // optional values, it is always sent as a quoted string, so an empty cell
                    // reaches the procedure as '' rather than NULL.
                    if (archivo.GetCellValue(x, 42) != null)
                    {
                        CorreoDestinatario = archivo.GetCellValue(x, 42).ToString();
                    }
                    else
                    {
                        CorreoDestinatario = "";
                    }
                    
                    // Only rows with every required value reach the staging procedure. A row with
                    // a missing value keeps just its message in column 50, but it has already set
                    // error, which blocks generation for the whole file.
                    if (error1 == 0)
                    {
                        // Each value is trimmed, then sent as NULL if empty, or quote-escaped and
                        // wrapped in single quotes. For example, a Referencia cell of " AB'7 "
                        // becomes @ImpSal_Referencia = 'AB''7'. @ImpSal_LineaExcel carries the
                        // sheet row number x and @ImpSal_Archivo the file name; the consumption
                        // query below reads that pair back to place messages on the right rows.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                        + " @ID_PersonaUsuario = " +
                            (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparComillasSalidaEC(IDPersona.ToString().Trim()) + "'")
                        + ", @ProcedimientoAlmacen = " +
                            ((ImpSal_ProcedimientoAlmacen.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ProcedimientoAlmacen.ToString().Trim()) + "'")
                        + ", @ProcedimientoDistribucion = " +
                            ((ImpSal_ProcedimientoDistribucion.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ProcedimientoDistribucion.ToString().Trim()) + "'")
                        + ", @ID_Almacen = " +
                            ((ImpSal_Almacen.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Almacen.ToString().Trim()) + "'")
                        + ", @ID_AlmacenLDD = " +
                            ((ImpSal_AlmacenLDD.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_AlmacenLDD.ToString().Trim()) + "'")
                        + ", @ID_Transportista = " +
                            ((ImpSal_Transportista.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Transportista.ToString().Trim()) + "'")
                        + ", @ID_EntidadNegocioClienteOrigen = " +
                            ((ImpSal_EntidadOrigen.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_EntidadOrigen.ToString().Trim()) + "'")
                        + ", @ID_EntidadNegocioDireccionOrigen = " +
                            ((ImpSal_DireccionOrigen.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_DireccionOrigen.ToString().Trim()) + "'")
                        + ", @ID_EntidadNegocioClienteDestino = " +
                            ((ImpSal_EntidadDestino.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_EntidadDestino.ToString().Trim()) + "'")
                        + ", @ID_EntidadNegocioDireccionDestino = " +
                            ((ImpSal_DireccionDestino.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_DireccionDestino.ToString().Trim()) + "'")
                        + ", @ID_Pais = " +
                            ((ImpSal_ClavePais.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ClavePais.ToString().Trim()) + "'")
                        + ", @ID_Estado = " +
                            ((ImpSal_ClaveEstado.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ClaveEstado.ToString().Trim()) + "'")
                        + ", @ID_DelegacionMunicipio = " +
                            ((ImpSal_ClaveMunicipio.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ClaveMunicipio.ToString().Trim()) + "'")
                        + ", @ImpSal_Referencia = " +
                            ((ImpSal_Referencia.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Referencia.ToString().Trim()) + "'")
                        + ", @ImpSal_Pedido = " +
                            ((ImpSal_Pedido.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Pedido.ToString().Trim()) + "'")
                        + ", @ImpSal_Guia = " +
                            ((ImpSal_Guia.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Guia.ToString().Trim()) + "'")
                        + ", @ImpSal_Colonia = " +
                            ((ImpSal_Colonia.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Colonia.ToString().Trim()) + "'")
                        + ", @ImpSal_Calle = " +
                            ((ImpSal_Calle.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Calle.ToString().Trim()) + "'")
                        + ", @ImpSal_Numero = " +
                            ((ImpSal_Numero.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Numero.ToString().Trim()) + "'")
                        + ", @ImpSal_CP = " +
                            ((ImpSal_CP.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_CP.ToString().Trim()) + "'")
                        + ", @ImpSal_Telefono = " +
                            ((ImpSal_Telefono.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Telefono.ToString().Trim()) + "'")
                        + ", @ImpSal_Email = " +
                            ((ImpSal_Email.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Email.ToString().Trim()) + "'")
                        + ", @ImpSal_Contacto = " +
                            ((ImpSal_Contacto.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Contacto.ToString().Trim()) + "'")
                        + ", @ImpSal_FechaEmbarque = " +
                            ((ImpSal_FechaEmbarque.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_FechaEmbarque.ToString().Trim()) + "'")
                        + ", @ImpSal_FechaCompromisoInicio = " +
                            ((ImpSal_FechaCompromisoInicio.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_FechaCompromisoInicio.ToString().Trim()) + "'")
                        + ", @ImpSal_FechaCompromisoTermino = " +
                            ((ImpSal_FechaCompromisoTermino.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_FechaCompromisoTermino.ToString().Trim()) + "'")
                        + ", @ImpSal_Observaciones = " +
                            ((ImpSal_Observaciones.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Observaciones.ToString().Trim()) + "'")
                        + ", @ID_Vehiculo = " +
                            ((ImpSal_Vehiculo.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Vehiculo.ToString().Trim()) + "'")
                        + ", @ImpSal_ClaveProducto = " +
                            ((ImpSal_ClaveProducto.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ClaveProducto.ToString().Trim()) + "'")
                        + ", @ImpSal_PO = " +
                            ((ImpSal_PO.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_PO.ToString().Trim()) + "'")
                        + ", @ImpSal_SalesOrder = " +
                            ((ImpSal_SalesOrder.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_SalesOrder.ToString().Trim()) + "'")
                        + ", @ImpSal_Cantidad = " +
                            ((ImpSal_Cantidad.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Cantidad.ToString().Trim()) + "'")
                        + ", @ImpSal_Tarima = " +
                            ((ImpSal_Tarima.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Tarima.ToString().Trim()) + "'")
                        + ", @ImpSal_Lote = " +
                            ((ImpSal_Lote.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Lote.ToString().Trim()) + "'")
                        + ", @ImpSal_Serie = " +
                            ((ImpSal_Serie.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_Serie.ToString().Trim()) + "'")
                        + ", @ImpSal_SerieFabrica = " +
                            ((ImpSal_SerieFabrica.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_SerieFabrica.ToString().Trim()) + "'")
                        + ", @ImpSal_SerieKit = " +
                            ((ImpSal_SerieKit.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_SerieKit.ToString().Trim()) + "'")
                        + ", @ID_Proveedor = " +
                            ((ImpSal_ClaveProveedor.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_ClaveProveedor.ToString().Trim()) + "'")
                        + ", @ImpSal_FechaRecepcion = " +
                           ((ImpSal_FechaRecepcion.ToString().Trim().Length == 0) ? "NULL" : "'" + EscaparComillasSalidaEC(ImpSal_FechaRecepcion.ToString().Trim()) + "'")
                        + ", @ImpSal_LineaExcel = '" + x.ToString()
                        + "', @ImpSal_Archivo = '" + EscaparComillasSalidaEC(fileName.ToString().Trim())
                        + "', @ID_IncidenciaOrdenEmbarque = " + (!string.IsNullOrEmpty(ImpSal_ClaveIncidenciaOrdenEmbarque.Trim()) ? "'" + EscaparComillasSalidaEC(ImpSal_ClaveIncidenciaOrdenEmbarque.Trim()) + "'": "NULL" )
                        + ", @imp_CorreoDestinatario = '" + EscaparComillasSalidaEC(CorreoDestinatario.ToString().Trim()) + "'";

                        // Runs on conn inside transaction st, so the staged row is visible to the
                        // later generation call in the same transaction and disappears on
                        // rollback.
                        dsResultado = oData.GetData(conn, st);

                        if (dsResultado.Tables[0].Rows.Count > 0)
                        {
                            // The procedure reports its outcome in the first result row. An error
                            // value of "0" means the row was staged. Any other value writes
                            // DescripcionError beside the row and sets error, which later blocks
                            // generation for the file.
                            if (dsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                archivo.SetCellValue(x, filas, "Datos Procesados");
                            }
                            else
                            {
                                archivo.SetCellValue(x, filas, "No se Procesaron los Datos:" + dsResultado.Tables[0].Rows[0]["DescripcionError"].ToString());
                                error = 1;
                            }
                        }
                        else
                        {
                            // An empty result set is treated as a failure of this row.
                            archivo.SetCellValue(x, filas, "Error al procesar los datos");
                            error = 1;
                            error1 = 1;
                        }

                    }
                }//end for

                // Generation runs only when no row failed; a single bad row rolls back every row
                // staged from the file.
                if (error == 0)
                {
                    // A positional call with the user and the file name, so it works on the rows
                    // staged under this ImpSal_Archivo within the same transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida "
                                    + "'" + EscaparComillasSalidaEC(IDPersona.ToString().Trim()) + "'"
                                    + ",'" + EscaparComillasSalidaEC(fileName.ToString().Trim())
                                    + "'";
                    dsResultado = oData.GetData(conn, st);

                    // An empty result from generation counts as failure and leads to the rollback
                    // in the else branch.
                    if (dsResultado.Tables[0].Rows.Count > 0)
                    {
                        // After generation, staging rows of this file that have ImpSal_Consumo set
                        // are treated as rejected, and any such row causes a full rollback.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparComillasSalidaEC(fileName.ToString().Trim()) + "'";
                        DataSet ds_Consumos = oData.GetData(conn, st);

                        if (ds_Consumos.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow linea in ds_Consumos.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel, stored earlier from x, gives the sheet row,
                                // and the ImpSal_Consumo text is written into its column 50. For
                                // example, a staging row with ImpSal_LineaExcel 7 puts its message
                                // in row 7. The value must parse as an integer, or Int32.Parse
                                // throws and the catch block reports it.
                                archivo.SetCellValue(Int32.Parse(linea["ImpSal_LineaExcel"].ToString().Trim()), filas, linea["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The messages were written to the workbook before this rollback. The
                            // rollback affects only the database, so the saved log still shows why
                            // each row was rejected.
                            error = 1;
                            st.Rollback();
                            conn.Close();

                            archivo.SetCellValue(1, filas, "No se Genero las Salidas");
                            archivo.Save(@"c:\tmp\log_" + fileName);
                        }
                        else
                        {
                            // Only this path commits. Every other exit after the upload is saved
                            // rolls the transaction back.
                            archivo.SetCellValue(1, filas, "Se generaron las Salidas");
                            archivo.Save(@"c:\tmp\log_" + fileName);
                            st.Commit();
                            conn.Close();
                        }
                    }
                    else
                    {
                        // Marks the file as failed so the method returns false while the row-level
                        // messages stay in the log.
                        error = 1;
                        archivo.SetCellValue(1, filas, "No se generaron las salidas");
                        archivo.Save(@"c:\tmp\log_" + fileName);
                        st.Rollback();
                        conn.Close();
                    }                    
                }
                else
                {
                    // Reached when any row failed validation or staging. The per-row reasons are
                    // already in column 50, and row 1 gets the overall message.
                    st.Rollback();
                    archivo.SetCellValue(1, filas, "No se Realizaron la salidas");
                    archivo.Save(@"c:\tmp\log_" + fileName);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to row 1 column 50, and the last SQL text assigned
                // to oData.Sentencia goes to column 51. That text shows the statement that was
                // running or last prepared when the exception occurred.
                archivo.SetCellValue(1, filas, ex.ToString());
                archivo.SetCellValue(1, filas + 1, oData.Sentencia.ToString());
                st.Rollback();
                conn.Close();
                // The log is saved after the rollback and close, so a maintainer reading log_ sees
                // the exception even though no database change remains.
                archivo.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }

        // error stays 0 only when generation committed or no file was uploaded; this is the value
        // the caller receives.
        return error == 0;
    }

}
