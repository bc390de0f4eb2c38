/*
 * Loads spreadsheets of outbound orders uploaded through an AsyncFileUpload. Each data row becomes
 * one staging call to a stored procedure, and all rows run inside a single database transaction.
 * Each method saves the upload under c:\tmp, refuses a file name already in its staging table, and
 * walks the rows until ten blank rows in a row have been seen. It writes a per-row status into one
 * fixed column and a summary into row 1, then saves the sheet as a log_ copy. It commits only when
 * every row was accepted and the follow-up generation procedure returned rows; otherwise it rolls
 * back and returns false. The first loader uses the inherited Sentencia/BeginTransaction/Commit
 * helpers, and the second opens its own SqlConnection and transaction and goes through oData.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Data.SqlClient;
using System.Data.OleDb;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Linq;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
    /// becomes O''Neil. A null input comes back as null, so callers that concatenate it get an
    /// empty piece of text.
    /// </summary>
    private static string EscaparTextoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Turns text into an unquoted integer literal or the keyword NULL. The input is trimmed first
    /// and a null is treated as empty, so " 42 " gives 42 and "abc", "" or null give NULL. Unlike
    /// the inline ID checks further down, it keeps zero and negative numbers, so "0" gives 0.
    /// </summary>
    private static string NumeroSqlSeguro(string valor)
    {
        int numero;
        return int.TryParse(valor == null ? "" : valor.Trim(), out numero) ? numero.ToString() : "NULL";
    }

    /// <summary>
    /// Imports an outbound-order sheet into melvifen_importacionSal one row per procedure call,
    /// then runs sp_MELVIFEN_GeneraImpSalida for the whole file. It returns true after a commit,
    /// and also when no file was uploaded. Every false return is preceded by a rollback and a saved
    /// log sheet.
    /// </summary>
    public bool OrdenADUANA_AEPTOstandar(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string servidorpro)
    {
        string c_ProcedimientoAlmacen = "" ;
        string c_ProcedimientoDistribucion = "" ;
        string c_Referencia = "" ;
        string c_Factura = "" ;
        string c_Pedido = "" ;
        string c_ID_Almacen = "" ;
        string c_ID_AlmacenLDD = "" ;
        string c_ID_Transportista = "" ;
        string c_ID_EntidadNegocioClienteOrigen = "" ;
        string c_ID_EntidadNegocioDireccionOrigen = "" ;
        string c_ID_EntidadNegocioClienteDestino = "" ;
        string c_Guia = "" ;
        string c_ID_EntidadNegocioDireccionDestino = "" ;
        string c_ID_DelegacionMunicipio = "" ;
        string c_ID_Estado = "" ;
        string c_ID_Pais = "" ;
        string c_ImpSal_RazonSocial = "" ;
        string c_ImpSal_FechaEmbarque = "" ;
        string c_ImpSal_FechaCompromisoInicio = "" ;
        string c_ImpSal_FechaCompromisoTermino = "" ;
        string c_ImpSal_CP = "" ;
        string c_ImpSal_Colonia = "" ;
        string c_ImpSal_Calle = "" ;
        string c_ImpSal_Numero = "" ;
        string c_ImpSal_Telefono = "" ;
        string c_ImpSal_Email = "" ;
        string c_ImpSal_Contacto = "" ;
        string c_ImpSal_Observaciones = "";
        string c_ID_Vehiculo = "" ;
        string c_ImpSal_ClaveProducto = "" ;
        string c_ImpSal_Cantidad = "" ;
        string c_ImpSal_Tarima = "" ;
        string c_ImpSal_Lote = "" ;
        string c_ImpSal_Serie = "" ;
        string c_ImpSal_SerieFabrica = "" ;
        string c_ImpSal_SerieKit = "" ;
        string c_ImpSal_PO = "" ;
        string c_ImpSal_SalesOrder = "" ;
        string c_ImpSal_IDEntidadNegocioProveedor = "" ;

        // Column index of the sheet where each row's status is written. Row 1 of this column holds
        // the overall result, and column 51 receives the failing SQL text when an exception is
        // caught.
        int fianza = 50;

        DataSet dsExiste = new DataSet();
        // After the file name is appended, this is the same path that later XF.Open calls rebuild
        // as c:\tmp\ plus fileName.
        string pathFin = @"c:\tmp\";

        // v_valor counts consecutive blank rows. v_error_Fin becomes 1 as soon as any row fails
        // and then blocks the generation step.
        int v_valor;
        int v_error;
        int v_error_Fin;

        v_valor = 0;
        v_error = 0;
        v_error_Fin = 0;

        // The inherited helpers take the target database from BaseDeDatos, so it must be set
        // before BeginTransaction and before any Sentencia is run.
        BaseDeDatos = Entidad.Trim();
        // Every later statement in this method runs inside this transaction. The duplicate check,
        // the row inserts and the generation call are therefore committed or rolled back together.
        BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // Only the file-name part of the client path is kept. The same name is the key for the
            // duplicate check and for the ImpSal_Archivo value that the follow-up queries filter
            // on.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            pathFin += fileName;
            fuLEnt.SaveAs(pathFin);

            XlsFile XF = new XlsFile(true);

            //Analisis de Existencia
            Sentencia = "SELECT top 1 * FROM melvifen_importacionSal WHERE ImpSal_Archivo = '" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
            // A row coming back means a previous upload with the same file name reached the
            // staging table, so this upload is rejected before any row is read.
            DataSet dso = GeneraSet();

            if (dso.Tables[0].Rows.Count > 0)
            {
                XF.Open(@"c:\tmp\" + fileName);
                XF.SetCellValue(1, fianza, "Anteriormente ya fue procesado este archivo");
                XF.Save(@"c:\tmp\log_" + fileName);
                Rollback();
                return false;
            }

            // Any exception inside this block ends in the catch below. That includes a non-numeric
            // line number during the int.Parse calls further down.
            try
            {
                XF.Open(@"c:\tmp\" + fileName);

                // Row 1 is treated as a header, so data starts at row 2 and ImpSal_LineaExcel
                // always records a value of 2 or more.
                for (int i = 2; i <= XF.RowCount; i++)
                {
                    // Reset per row so a failure on one row does not affect the check for the
                    // next.
                    v_error = 0;
                    //Para q nos regrese un registro vacío
                    if (XF.GetCellValue(i, 1) == null)
                    {
                        // A blank first cell counts toward the stop rule. If rows 5 to 14 are
                        // blank, v_valor climbs from 1 to 10, and a blank row 15 ends the loop.
                        // Any non-blank row in between resets the count to 0.
                        if (v_valor == 10)
                        {
                            break;
                        }
                        else
                        {
                            v_valor = v_valor + 1;
                        }
                    }
                    else
                    {
                        // A filled row clears the blank-row count, so only an unbroken run of
                        // blanks ends the scan.
                        v_valor = 0;
                        // The sheet's column order does not follow the order of these variables.
                        // Guia comes from column 9, RazonSocial from 14, Pais/Estado/Municipio
                        // from 15/16/17, Colonia before CP in 18/19, the dates from 25 to 27, and
                        // supplier from 40.
                        c_ProcedimientoAlmacen = getFlexString(XF, i, 1);
                        c_ProcedimientoDistribucion = getFlexString(XF, i, 2);
                        c_Referencia = getFlexString(XF, i, 3);
                        c_Factura = getFlexString(XF, i, 4);
                        c_Pedido = getFlexString(XF, i, 5);
                        c_ID_Almacen = getFlexString(XF, i, 6);
                        c_ID_AlmacenLDD = getFlexString(XF, i, 7);
                        c_ID_Transportista = getFlexString(XF, i, 8);
                        c_ID_EntidadNegocioClienteOrigen = getFlexString(XF, i, 10);
                        c_ID_EntidadNegocioDireccionOrigen = getFlexString(XF, i, 11);
                        c_ID_EntidadNegocioClienteDestino = getFlexString(XF, i, 12);
                        c_Guia = getFlexString(XF, i, 9);
                        c_ID_EntidadNegocioDireccionDestino = getFlexString(XF, i, 13);
                        c_ID_DelegacionMunicipio = getFlexString(XF, i, 17);
                        c_ID_Estado = getFlexString(XF, i, 16);
                        c_ID_Pais = getFlexString(XF, i, 15);
                        c_ImpSal_RazonSocial = getFlexString(XF, i, 14);
                        c_ImpSal_FechaEmbarque = getFlexString(XF, i, 25);
                        c_ImpSal_FechaCompromisoInicio = getFlexString(XF, i, 26);
                        c_ImpSal_FechaCompromisoTermino = getFlexString(XF, i, 27);
                        c_ImpSal_CP = getFlexString(XF, i, 19);
                        c_ImpSal_Colonia = getFlexString(XF, i, 18);
                        c_ImpSal_Calle = getFlexString(XF, i, 20);
                        c_ImpSal_Numero = getFlexString(XF, i, 21);
                        c_ImpSal_Telefono = getFlexString(XF, i, 22);
                        c_ImpSal_Email = getFlexString(XF, i, 23);
                        c_ImpSal_Contacto = getFlexString(XF, i, 24);
                        c_ImpSal_Observaciones = getFlexString(XF, i, 28);
                        c_ID_Vehiculo = getFlexString(XF, i, 29);
                        // GUIAHouse is a class member rather than a local, so its value stays on
                        // the object after the method returns.
                        GUIAHouse = getFlexString(XF, i, 30);
                        c_ImpSal_ClaveProducto = getFlexString(XF, i, 31);
                        c_ImpSal_PO = getFlexString(XF, i, 32);
                        c_ImpSal_SalesOrder = getFlexString(XF, i, 33);
                        c_ImpSal_Cantidad = getFlexString(XF, i, 34);
                        c_ImpSal_Tarima = getFlexString(XF, i, 35);
                        c_ImpSal_Lote = getFlexString(XF, i, 36);
                        c_ImpSal_Serie = getFlexString(XF, i, 37);
                        c_ImpSal_SerieFabrica = getFlexString(XF, i, 38);
                        c_ImpSal_SerieKit = getFlexString(XF, i, 39);
                        c_ImpSal_IDEntidadNegocioProveedor = getFlexString(XF, i, 40);


                        if (v_error == 0)
                        {
                            int valor;
                            // Each argument is normalized before it goes into the SQL text.
                            // Numeric IDs and Cantidad are parsed and sent bare only when greater
                            // than zero, so "15" gives 15 while "0", "-3" or "abc" give NULL.
                            // Every other field is trimmed, quote-escaped and quoted, and an empty
                            // cell becomes NULL. The sheet row number and the file name travel
                            // with each row so later queries can map results back to cells.
                            Sentencia = "EXEC sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " +
                                    (int.TryParse(IDPersona.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ProcedimientoAlmacen = " +
                                     (c_ProcedimientoAlmacen.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ProcedimientoAlmacen.Trim()) + "'") + ",@ProcedimientoDistribucion = " +
                                     (c_ProcedimientoDistribucion.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ProcedimientoDistribucion.Trim()) + "'") + ",@ID_Almacen = " +
                                     (int.TryParse(c_ID_Almacen.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_AlmacenLDD = " +
                                     (int.TryParse(c_ID_AlmacenLDD.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_Transportista = " +
                                     (int.TryParse(c_ID_Transportista.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_EntidadNegocioClienteOrigen\t = " +
                                     (int.TryParse(c_ID_EntidadNegocioClienteOrigen.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_EntidadNegocioDireccionOrigen = " +
                                     (int.TryParse(c_ID_EntidadNegocioDireccionOrigen.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_EntidadNegocioClienteDestino = " +
                                     (int.TryParse(c_ID_EntidadNegocioClienteDestino.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_EntidadNegocioDireccionDestino = " +
                                     (int.TryParse(c_ID_EntidadNegocioDireccionDestino.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ID_Pais = " +
                                     (c_ID_Pais.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ID_Pais.Trim()) + "'") + ",@ID_Estado = " +
                                     (c_ID_Estado.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ID_Estado.Trim()) + "'") + ",@ID_DelegacionMunicipio = " +
                                     (c_ID_DelegacionMunicipio.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ID_DelegacionMunicipio.Trim()) + "'") + ",@ImpSal_Referencia = " +
                                     (c_Referencia.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_Referencia.Trim()) + "'") + ",@ImpSal_Pedido = " +
                                     (c_Pedido.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_Pedido.Trim()) + "'") + ",@ImpSal_Guia = " +
                                     (c_Guia.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_Guia.Trim()) + "'") + ",@ImpSal_Colonia\t = " +
                                     (c_ImpSal_Colonia.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Colonia.Trim()) + "'") + ",@ImpSal_Calle = " +
                                     (c_ImpSal_Calle.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Calle.Trim()) + "'") + ",@ImpSal_Numero = " +
                                     (c_ImpSal_Numero.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Numero.Trim()) + "'") + ",@ImpSal_CP = " +
                                     (c_ImpSal_CP.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_CP.Trim()) + "'") + ",@ImpSal_Telefono = " +
                                     (c_ImpSal_Telefono.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Telefono.Trim()) + "'") + ",@ImpSal_Email = " +
                                     (c_ImpSal_Email.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Email.Trim()) + "'") + ",@ImpSal_Contacto = " +
                                     (c_ImpSal_Contacto.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Contacto.Trim()) + "'") + ",@ImpSal_FechaEmbarque = " +
                                     (c_ImpSal_FechaEmbarque.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_FechaEmbarque.Trim()) + "'") + ",@ImpSal_FechaCompromisoInicio = " +
                                     (c_ImpSal_FechaCompromisoInicio.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_FechaCompromisoInicio.Trim()) + "'") + ",@ImpSal_FechaCompromisoTermino = " +
                                     (c_ImpSal_FechaCompromisoTermino.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_FechaCompromisoTermino.Trim()) + "'") + ",@ImpSal_Observaciones = " +
                                     (c_ImpSal_Observaciones.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Observaciones.Trim()) + "'") + ",@ID_Vehiculo = " +
                                     (c_ID_Vehiculo.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ID_Vehiculo.Trim()) + "'") + ",@ImpSal_ClaveProducto = " +
                                     (c_ImpSal_ClaveProducto.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_ClaveProducto.Trim()) + "'") + ",@ImpSal_PO = " +
                                     (c_ImpSal_PO.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_PO.Trim()) + "'") + ",@ImpSal_SalesOrder = " +
                                     (c_ImpSal_SalesOrder.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_SalesOrder.Trim()) + "'") + ",@ImpSal_Cantidad = " +
                                     (int.TryParse(c_ImpSal_Cantidad.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@ImpSal_Tarima = " +
                                     (c_ImpSal_Tarima.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Tarima.Trim()) + "'") + ",@ImpSal_Lote = " +
                                     (c_ImpSal_Lote.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Lote.Trim()) + "'") + ",@ImpSal_Serie = " +
                                     (c_ImpSal_Serie.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_Serie.Trim()) + "'") + ",@ImpSal_SerieFabrica = " +
                                     (c_ImpSal_SerieFabrica.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_SerieFabrica.Trim()) + "'") + ",@ImpSal_SerieKit = " +
                                     (c_ImpSal_SerieKit.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_SerieKit.Trim()) + "'") + ",@ImpSal_LineaExcel = " +
                                     (i > 0 ? i.ToString() : "NULL") + ",@ImpSal_Archivo\t = " +
                                     (fileName.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(fileName.Trim()) + "'") + ",@ImpSal_IDEntidadNegocioProveedor = " +
                                     (int.TryParse(c_ImpSal_IDEntidadNegocioProveedor.Trim(), out valor) == true ? (valor > 0 ? valor.ToString() : "NULL") : "NULL") + ",@Imp_Factura = " + (c_Factura.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_Factura.Trim()) + "'") + ",@Imp_RazonSocial = " + (c_ImpSal_RazonSocial.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(c_ImpSal_RazonSocial.Trim()) + "'") + ",@ImpSal_GUIAHouse = " + (GUIAHouse.Trim().Length == 0 ? "NULL" : "'" + EscaparTextoSql(GUIAHouse.Trim()) + "'");


                            // On success the row is marked as processed. On failure the
                            // procedure's message is written beside the row and the file is
                            // flagged as failed, but the loop keeps going so every row gets its
                            // own status.
                            if (ExecConResultadoStd())
                            {
                                XF.SetCellValue(i, fianza, "Datos Procesados");
                            }
                            else
                            {
                                XF.SetCellValue(i, fianza, MensajeDeResultado);
                                v_error_Fin = 1;
                            }
                        }
                    }
                }
                if (v_error_Fin == 0)
                {
                    // Runs only when every row was accepted. It turns the staged rows for this
                    // file into outbound orders, passing the person ID through NumeroSqlSeguro and
                    // the file name quote-escaped.
                    Sentencia = "EXEC sp_MELVIFEN_GeneraImpSalida " + NumeroSqlSeguro(IDPersona) + ",'" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                    dsExiste = GeneraSet();

                    // An empty result is read as "nothing generated" and leads to the rollback
                    // branch below.
                    if (dsExiste.Tables[0].Rows.Count > 0)
                    {
                        //Para mostrar los errores de Provisión,usamos la misma hoja para mostrar los mensajes de error.


                        Sentencia = "SELECT ImpSal_Consumo,ImpSal_LineaExcel FROM MELVIFEN_ImportacionSal WITH(NOLOCK) WHERE ImpSal_Consumo IS NOT NULL AND ImpSal_Archivo = '" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                        // Rows whose ImpSal_Consumo is filled are the ones the generation
                        // procedure could not supply. Their text is copied back to the sheet line
                        // stored in ImpSal_LineaExcel.
                        DataSet ds2 = GeneraSet();

                        // Even one such row rolls back the whole file, including every row that
                        // was accepted.
                        if (ds2.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row2 in ds2.Tables[0].Rows)
                            {
                                // The stored line number addresses the cell directly. A value of 7
                                // writes the message into row 7, column 50.
                                XF.SetCellValue(int.Parse(row2["ImpSal_LineaExcel"].ToString().Trim()), fianza, row2["ImpSal_Consumo"].ToString().Trim());
                            }

                            // The rollback comes before the log is saved, so the sheet records the
                            // outcome while nothing remains in the database.
                            Rollback();
                            XF.SetCellValue(1, fianza, "No se Genero las Salidas");
                            XF.Save(@"c:\tmp\log_" + fileName);
                            return false;
                        }
                        else
                        {

                            // The incident IDs are informative only. Any failure while reading or
                            // writing them is swallowed, and the commit still goes ahead.
                            try
                            {
                                Sentencia = "SELECT ID_Incidencia,ImpSal_LineaExcel FROM MELVIFEN_ImportacionSal WITH(NOLOCK) WHERE ImpSal_Consumo IS NULL AND ImpSal_Archivo = '" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                                DataSet ds3 = GeneraSet();

                                // For every staged line without a consumption message, the
                                // ID_Incidencia assigned during generation is shown in that line's
                                // status cell.
                                foreach (DataRow row3 in ds3.Tables[0].Rows)
                                {
                                    XF.SetCellValue(int.Parse(row3["ImpSal_LineaExcel"].ToString().Trim()), fianza, row3["ID_Incidencia"].ToString().Trim());
                                }
                            }
                            catch
                            {
                            }

                            XF.SetCellValue(1, fianza, "Se generaron las Salidas");
                            XF.Save(@"c:\tmp\log_" + fileName);
                            // This is the only commit in this method. It comes after the log is
                            // saved, so the sheet is written even if the commit itself throws and
                            // the handler takes over.
                            Commit();

                        }
                    }
                    else
                    {
                        XF.SetCellValue(1, fianza, "No se generaron las salidas");
                        XF.Save(@"c:\tmp\log_" + fileName);
                        Rollback();
                        return false;
                    }
                }
                else
                {
                    Rollback();
                    XF.SetCellValue(1, fianza, "No se Realizaron la salidas");
                    XF.Save(@"c:\tmp\log_" + fileName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes into row 1's status cell and the last SQL text into
                // the next column, which helps locate the statement that failed.
                XF.SetCellValue(1, fianza, ex.ToString());
                XF.SetCellValue(1, fianza + 1, Sentencia.ToString());
                Rollback();
                XF.Save(@"c:\tmp\log_" + fileName);
                return false;
            }

        }
        // Reached after the commit path, or directly when no file was uploaded.
        return true;
    }
    
    public bool OrdenUNIKentregas(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string servidorpro, string tipoCarga, string archivo)
    {

        string c_ClaveAsesora = "";
        string c_ImpFtp_NomAsesora = "";
        string c_ImpFtp_ZonTerColCp = "";
        string c_ImpFtp_Direccion = "";
        string c_ImpFtp_Colonia = "";
        string c_ImpFtp_Ciudad = "";
        string c_ImpFtp_Referencia = "";
        string c_ImpFtp_CP = "";
        string c_ImpFtp_Sector = "";
        string c_ImpFtp_Campana = "";
        string c_ImpFtp_Fecha = "";
        string c_ImpFtp_Telefonos = "";
        string c_ImpFtp_Pedido = "";
        string c_ImpFtp_TotalCajas = "";
        string c_ImpFtp_TipoCaja = "";
        string c_ImpFtp_Estado = "";
        string c_ImpFtp_Transportista = "";
        string c_ImpFtp_Documentos = "";
        string c_ImpFtp_Guia = "";
        string c_ImpFtp_Porteador = "";
        string c_ImpFtp_FechaEmbarque = "";
        string c_ImpFtp_FechaEntrega = "";
        string c_ImpFtp_Contacto = "";


        // The status column for this layout is 16, and column 17 receives the SQL text on an
        // exception.
        int fianza = 16;
        
        DataSet dsExiste = new DataSet();
        DataSet dsImpFtp = new DataSet();

        string pathFin = @"c:\tmp\";

        int v_valor;
        int v_error;
        int v_error_Fin;

        v_valor = 0;
        v_error = 0;
        v_error_Fin = 0;

        // The connection string is built from the server and entity names, so this loader can
        // target a server other than the one the inherited helpers use.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        System.Data.IDbConnection conn;
        System.Data.IDbTransaction tran;

        // Every oData.GetData call below receives this connection and transaction. Each exit path
        // below that was reached with a file ends with a rollback or commit followed by Close.
        conn = new SqlConnection(str_cnx);
        conn.Open();
        tran = conn.BeginTransaction();
        
        if (fuLEnt.HasFile)
        {
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            pathFin += fileName;
            fuLEnt.SaveAs(pathFin);

            XlsFile XF = new XlsFile(true);

            //Analisis de Existencia
            this.oData.Sentencia = "select top 1 * from melvifen_importacionFtp where ImpFtp_Archivo='" + EscaparTextoSql(fileName.ToString().Trim()) + "'";

            // The duplicate check runs inside the new transaction, against ImpFtp_Archivo in the
            // FTP staging table.
            DataSet dso = this.oData.GetData(conn,tran);

            if (dso.Tables[0].Rows.Count > 0)
            {
                XF.Open(@"c:\tmp\" + fileName);
                XF.SetCellValue(1, fianza, "Anteriormente ya fue procesado este archivo");
                XF.Save(@"c:\tmp\log_" + fileName);
                tran.Rollback();
                conn.Close();
                return false;
            }
            
            try
            {
                XF.Open(@"c:\tmp\" + fileName);

                // Same scan rule as the first loader: data starts at row 2, and the loop ends on
                // the 11th consecutive row whose first cell is blank.
                for (int i = 2; i <= XF.RowCount; i++)
                {
                    v_error = 0;
                    //Para q nos regrese un registro vacío
                    if (XF.GetCellValue(i, 1) == null)
                    {
                        if (v_valor == 10)
                        {
                            break;
                        }
                        else
                        {
                            v_valor = v_valor + 1;
                        }
                    }
                    else
                    {
                        // The enclosing else already guarantees column 1 holds a value, so the key
                        // is read here and the blank-row count is reset.
                        if (XF.GetCellValue(i, 1) != null)
                        {
                            c_ClaveAsesora = XF.GetCellValue(i, 1).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            XF.SetCellValue(i, fianza, "Es necesario la clave de la Konsultora columna (1)");
                            v_error = 1;
                            v_error_Fin = 1;
                        }
                        // Optional columns left blank become empty strings, not NULL. The
                        // procedure therefore receives '' for them.
                        if (XF.GetCellValue(i, 2) != null)
                        {
                            c_ImpFtp_NomAsesora = XF.GetCellValue(i, 2).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_NomAsesora = "";
                        }
                        if (XF.GetCellValue(i, 3) != null)
                        {
                            c_ImpFtp_Telefonos = XF.GetCellValue(i, 3).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Telefonos = "";
                        }
                        if (XF.GetCellValue(i, 4) != null)
                        {
                            c_ImpFtp_ZonTerColCp = XF.GetCellValue(i, 4).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_ZonTerColCp = "";
                        }
                        if (XF.GetCellValue(i, 5) != null)
                        {
                            c_ImpFtp_Sector = XF.GetCellValue(i, 5).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Sector = "";
                        }
                        if (XF.GetCellValue(i, 6) != null)
                        {
                            c_ImpFtp_Campana = XF.GetCellValue(i, 6).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Campana = "";
                        }
                        if (XF.GetCellValue(i, 7) != null)
                        {
                            c_ImpFtp_Pedido = XF.GetCellValue(i, 7).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            // A missing order number marks this row and the whole file as failed.
                            // The row is skipped, and the loop continues so later rows still get a
                            // status.
                            XF.SetCellValue(i, fianza, "Es necesario el pedido columna(7)");
                            v_error = 1;
                            v_error_Fin = 1;
                        }
                        if (XF.GetCellValue(i, 8) != null)
                        {
                            c_ImpFtp_Direccion = XF.GetCellValue(i, 8).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Direccion = "";
                        }
                        if (XF.GetCellValue(i, 9) != null)
                        {
                            c_ImpFtp_Colonia = XF.GetCellValue(i, 9).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Colonia = "";
                        }
                        if (XF.GetCellValue(i, 10) != null)
                        {
                            c_ImpFtp_Ciudad = XF.GetCellValue(i, 10).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Ciudad = "";
                        }
                        if (XF.GetCellValue(i, 11) != null)
                        {
                            c_ImpFtp_Estado = XF.GetCellValue(i, 11).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Estado = "";
                        }
                        if (XF.GetCellValue(i, 12) != null)
                        {
                            c_ImpFtp_CP = XF.GetCellValue(i, 12).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_CP = "";
                        }
                        if (XF.GetCellValue(i, 13) != null)
                        {
                            c_ImpFtp_Referencia = XF.GetCellValue(i, 13).ToString();
                            v_valor = 0;
                        }
                        else
                        {
                            c_ImpFtp_Referencia = "";
                        }
                        // Documentos, TotalCajas, Fecha, TipoCaja, Transportista, Porteador,
                        // FechaEmbarque, Guia, FechaEntrega and Contacto are never read from the
                        // sheet here. They stay empty strings and reach the procedure as ''.
                        if (v_error == 0)
                        {
                            // Text values are trimmed, quote-escaped and always quoted. The person
                            // ID and load type go through NumeroSqlSeguro, so a non-numeric value
                            // becomes NULL. Columns not in this layout are passed as literal null,
                            // and NumLinea carries the sheet row so results can be written back.
                            this.oData.Sentencia = " execute sp_MELVIFEN_GuardaImportacion @ID_personaUsuario = "+NumeroSqlSeguro(IDPersona)+", @ID_TipoCarga = "+NumeroSqlSeguro(tipoCarga)+
                            ", @Zon_ter_col_cp  = '"+EscaparTextoSql(c_ImpFtp_ZonTerColCp.Trim())+"', @sector  = '"+EscaparTextoSql(c_ImpFtp_Sector.Trim())+"', @Claveasesora  = '"+EscaparTextoSql(c_ClaveAsesora.Trim())+"', @Asesora  = '"+EscaparTextoSql(c_ImpFtp_NomAsesora.Trim())+
                            "', @Clasificacion  = null, @Direccion   = '"+EscaparTextoSql(c_ImpFtp_Direccion.Trim())+"', @Colonia  = '"+EscaparTextoSql(c_ImpFtp_Colonia.Trim()) +
                            "', @Ciudad  = '"+EscaparTextoSql(c_ImpFtp_Ciudad.Trim()) +"', @ReferenciaDir = '"+EscaparTextoSql(c_ImpFtp_Referencia.Trim())+"', @Telefonos = '"+EscaparTextoSql(c_ImpFtp_Telefonos.Trim()) +
                            "', @Pedido = '"+EscaparTextoSql(c_ImpFtp_Pedido.Trim()) +"', @TipoPedido  = null, @TipoEntrega = null, @Documentos  = '"+EscaparTextoSql(c_ImpFtp_Documentos.Trim()) +
                            "', @TotalFC  = null, @DescripcionFC  = NULL, @TotalCajas  = '"+EscaparTextoSql(c_ImpFtp_TotalCajas.Trim()) +
                            "', @Cubicaje  = null, @PesoCaja  = null, @Campaña  = '"+EscaparTextoSql(c_ImpFtp_Campana.Trim()) +
                            "', @Fecha = '"+EscaparTextoSql(c_ImpFtp_Fecha.Trim()) +"', @Zona = null, @TipoCaja = '"+EscaparTextoSql(c_ImpFtp_TipoCaja.Trim()) +
                            "', @Codigobarras = null, @Transportista = '"+EscaparTextoSql(c_ImpFtp_Transportista.ToString().Trim()) +
                            "', @ImpFtp_Estado = '"+EscaparTextoSql(c_ImpFtp_Estado.Trim()) +"', @ImpFtp_CP = '"+EscaparTextoSql(c_ImpFtp_CP.Trim()) +
                            "', @ImpFtp_Porteador = '"+EscaparTextoSql(c_ImpFtp_Porteador.Trim()) +"', @ImpFtp_FechaEmbarque = '"+EscaparTextoSql(c_ImpFtp_FechaEmbarque.Trim()) +
                            "', @ImpFtp_Guia = '"+EscaparTextoSql(c_ImpFtp_Guia.Trim()) +"', @ImpFtp_FechaEntrega = '"+EscaparTextoSql(c_ImpFtp_FechaEntrega.Trim()) +
                            "', @ImpFtp_Contacto = '"+EscaparTextoSql(c_ImpFtp_Contacto.Trim()) +"', @NumLinea = "+ i.ToString().Trim() +", @archivo = '"+EscaparTextoSql(fileName.ToString().Trim())+"', @archivoComp = '"+EscaparTextoSql(archivo.ToString().Trim())+"'";
                            
                            // The procedure answers with a result set whose first row has Error
                            // and ErrorDesc columns.
                            dsExiste = this.oData.GetData(conn, tran);

                            if (dsExiste.Tables[0].Rows.Count > 0)
                            {
                                // The value "0" in Error means the row was staged. Any other value
                                // shows ErrorDesc beside the row and flags the file as failed.
                                if (dsExiste.Tables[0].Rows[0]["Error"].ToString() == "0")
                                {
                                    XF.SetCellValue(i, fianza, "Datos Procesados");
                                }
                                else
                                {
                                    XF.SetCellValue(i, fianza, dsExiste.Tables[0].Rows[0]["ErrorDesc"].ToString());
                                    v_error_Fin = 1;
                                }
                            }
                            else
                            {
                                // No result row at all is treated as a failure of that row.
                                XF.SetCellValue(i, fianza, "Error al procesar los datos");
                                v_error_Fin = 1;
                                v_error = 1;
                            }
                        }
                    }
                }
                if (v_error_Fin == 0)
                {
                    // Runs only when every row was accepted. It generates the deliveries for this
                    // file and person, and an empty result leads to the rollback branch.
                    this.oData.Sentencia = "execute sp_MELVIFEN_GeneraImpFTP  @Archivo  = '"+EscaparTextoSql(fileName.ToString().Trim())+"', @ID_PersonaUsuario  = "+NumeroSqlSeguro(IDPersona);
                    dsExiste = this.oData.GetData(conn, tran);

                    if (dsExiste.Tables[0].Rows.Count > 0)
                    {
                        // The tariff procedure runs in the same transaction right after
                        // generation. Its result set is not inspected here.
                        this.oData.Sentencia = "execute  sp_MELVIFEN_GeneraImpFTP_Tarifas  @Archivo  = '"+EscaparTextoSql(fileName.ToString().Trim())+"', @ID_PersonaUsuario  = "+NumeroSqlSeguro(IDPersona);
                        dsImpFtp = this.oData.GetData(conn, tran);

                        // Any line whose ImpFtp_StatusConsumo was filled by the generation steps
                        // has that text copied to its status cell through ImpFtp_NumLinea.
                        this.oData.Sentencia = "select ImpFtp_NumLinea ,ImpFtp_StatusConsumo  from MELVIFEN_ImportacionFtp with(nolock)  where ImpFtp_StatusConsumo is not null and ImpFtp_Archivo='" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                        DataSet ds2 = this.oData.GetData(conn, tran);

                        if (ds2.Tables[0].Rows.Count > 0)
                        {
                           // Unlike the first loader, these messages do not stop the commit. The
                           // file is committed even when some lines report a consumption status.
                           foreach (DataRow row2 in ds2.Tables[0].Rows)
                           {
                               XF.SetCellValue(int.Parse(row2["ImpFtp_NumLinea"].ToString().Trim()), fianza, row2["ImpFtp_StatusConsumo"].ToString().Trim());
                           }
                        }
                           
                            // The summary is saved before the commit, so the log exists even if
                            // the commit then throws.
                            XF.SetCellValue(1, fianza, "Se generaron las Salidas");
                            XF.Save(@"c:\tmp\log_" + fileName);
                            tran.Commit();
                            conn.Close();
                            
                    }
                    else
                    {
                        // Generation returned no rows, so all staged rows for this file are
                        // discarded.
                        XF.SetCellValue(1, fianza, "No se generaron las salidas");
                        XF.Save(@"c:\tmp\log_" + fileName);
                        tran.Rollback();
                        conn.Close();
                        return false;
                    }
                }
                else
                {
                    // At least one row failed to stage, so nothing from this upload is kept. The
                    // per-row messages already written explain which rows failed.
                    tran.Rollback();
                    XF.SetCellValue(1, fianza, "No se Realizaron la salidas");
                    XF.Save(@"c:\tmp\log_" + fileName);
                    conn.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text and the last oData.Sentencia go into row 1. The transaction
                // is then rolled back and the connection closed before the log is saved.
                XF.SetCellValue(1, fianza, ex.ToString());
                XF.SetCellValue(1, fianza + 1, this.oData.Sentencia.ToString());
                tran.Rollback();
                conn.Close();
                XF.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }

        // Reached after the commit path, or when no file was uploaded.
        return true;
    }
}
