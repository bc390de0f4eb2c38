/*
 * Imports an uploaded spreadsheet of outbound stock orders into the database row by row, and
 * writes a status for each row into a log copy of the sheet. OrdenSalidaRALTEVIO_DPP saves the
 * upload under c:\tmp and refuses a file name already recorded in melvifen_importacionSal. It then
 * reads columns 1 to 42 of each row from row 2 on, checks the required cells and calls
 * sp_MELVIFEN_ImpSal for each row that passes. All row inserts and the final
 * sp_MELVIFEN_GeneraImpSalida call share one connection and one transaction, so the import is
 * committed only when no row failed and no consumption message came back; otherwise everything is
 * rolled back. Status text goes to column 50 of each row and a summary to row 1, and the sheet is
 * saved as log_ plus the file name.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Net.Mail;

using AjaxControlToolkit;

using iTextSharp.text;
using iTextSharp.text.pdf;

using CrystalDecisions.CrystalReports.Engine;


using System.IO.Compression;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web;
using System.ServiceModel;




using System.Data.SqlClient;
using System.Net.Mail;
using setting = System.Configuration;
using MELVIFEN;


/// <summary> 
/// OC_ -> DPP OUT STOCK FILE 
/// </summary> 
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
    {

        /// <summary>
        /// Returns true only on the commit branch. It returns false when no file was uploaded, when
        /// the file name was imported before, when any row or the generation step failed, or when
        /// an exception was thrown. IDPersona is sent as the user id, and servidorpro with Entidad
        /// selects the connection string.
        /// </summary>
        public Boolean OrdenSalidaRALTEVIO_DPP(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt
            , System.Web.UI.Page oPagina, string Entidad, string servidorpro)
        {       
            // Hold the current row's cells as text. A blank required column flags the row instead
            // of being assigned. Most optional columns are reset to empty when blank, but some are
            // not, so those keep what an earlier row put there.
            string _ProcedimientoAlamcen =""; 
            string _ProcedimientoDistribucion ="";
            string _ImpSal_Referencia ="";
            string _ImpSal_Pedido ="";
            string _imp_Columna5 ="";
            string _ID_Almacen ="";
            string _ID_AlmacenLDD ="";
            string _ID_Transportista ="";
            string _ID_EntidadNegocioClienteOrigen ="";
            string _ID_EntidadNegocioDireccionOrigen ="";
            string _ID_EntidadNegocioClienteDestino ="";
            string _ID_EntidadNegocioDireccionDestino ="";
            string _imp_Columna14 ="";
            string _ID_Pais ="";
            string _ID_Estado ="";
            string _ID_DelegacionMunicipio ="";
            string _ImpSal_Guia ="";
            string _ImpSal_Colonia ="";
            string _ImpSal_Calle ="";
            string _ImpSal_Numero ="";
            string _ImpSal_CP ="";
            string _ImpSal_Telefono ="";
            string _inpSal_Email ="";
            string _ImpSal_Contacto ="";
            string _ImpSal_FechaEmbarque ="";
            string _ImpSal_FechaCompromisioInicio ="";
            string _ImpSal_FechaCompromisioTermino ="";
            string _imp_Observaciones ="";
            string _ID_Vehiculo ="";
            string _imp_ClaveProducto ="";
            string _imp_PO ="";
            string _imp_SalesOrder ="";
            string _imp_Cantidad ="";
            string _imp_Tarima="";
            string _ImpSal_Lote="";
            string _ImpSal_Serie="";
            string _imp_SerieFabrica="";
            string _imp_SerieKit="";
            string _ID_Proveedor="";
            string _ImpSal_FechaRecepcion="";
            string _ID_IncidenciaOrdenEmbarque="";
            
            // Column 50 is the status column: each data row gets its own result there and row 1
            // gets the overall result. After an exception, column 51 of row 1 gets the last SQL
            // text.
            int idenLineaError = 50;


            // Reused for the result of each stored procedure call; the code inspects the first row
            // of its first table.
            System.Data.DataSet ds = new System.Data.DataSet();
            // The upload is saved here under its own file name, so a later upload with the same
            // name overwrites the earlier copy. The log is written beside it with a log_ prefix.
            string carpetaAdjunta ="c:\\tmp\\";
            // bError covers the whole file and only ever moves from 0 to 1; once any row fails,
            // the generation step is skipped and the transaction is rolled back.
            // bError_Provisional is reset for each row and decides whether that row is sent to
            // sp_MELVIFEN_ImpSal.
            int bError = 0;
            int bError_Provisional = 0;
            // Counts consecutive rows whose column 1 is empty; reading any non-empty cell resets
            // it to 0.
            int bMuestraCabecera = 0;
            // Stays false unless the commit branch runs.
            Boolean bExito = false;

            // The str_cnx member is filled from the trimmed server and entity names; oData queries
            // below run on the connection built from it.
            this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

            System.Data.IDbConnection oConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
            // The connection is opened and the transaction begun before the upload is checked, so
            // every exit path below, including the no-file branch, rolls back and closes it.
            oConnection.Open();
            System.Data.IDbTransaction oTransaction = oConnection.BeginTransaction();
            if (fuLEnt.HasFile)
            {
                
                // fileName is a class member, not a local. It is the ImpSal_Archivo key in every
                // query below and ties together the duplicate check, each row insert and the
                // generation step.
                fileName = fuLEnt.FileName;
                carpetaAdjunta += fileName;
                fuLEnt.SaveAs(carpetaAdjunta);
                XlsFile xls = new XlsFile(true);

                // Any row already stored under this file name means the file was imported before.
                // Single quotes in the name are doubled, so a name like a'b.xlsx becomes
                // 'a''b.xlsx' inside the literal.
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                DataSet dsExiste;
                dsExiste = oData.GetData(oConnection, oTransaction);
                // On a duplicate, no data rows are read. The saved upload is opened only to stamp
                // row 1 and save it as the log, then the transaction is rolled back and false is
                // returned.
                if (dsExiste.Tables[0].Rows.Count > 0)
                {
                    xls.Open(@"c:\tmp\" + fileName);
                    xls.SetCellValue(1, idenLineaError, "Anteriormente ya fue procesado este archivo");
                    xls.Save(@"c:\tmp\" + "log_" + fileName);
                    oTransaction.Rollback();
                    oConnection.Close();
                    return false;  
                }


                // An exception from reading cells, running SQL or parsing line numbers lands in
                // the catch below, which rolls back and records the exception in the log.
                try
                {
                    // The sheet is reopened from the saved copy; this workbook collects every
                    // status message and is later saved as the log.
                    xls.Open(@"c:\tmp\" + fileName);
                    // Row 1 is treated as a header. Data starts at row 2 and runs to the sheet's
                    // RowCount unless the blank-row rule stops it earlier.
                    for (int i = 2; i <= xls.RowCount; i++)
                    {
                       // Cleared for each row so that one bad row does not keep later rows from
                       // being sent.
                       bError_Provisional = 0;
                        // A row with an empty first cell is skipped as blank. From 0, blank rows
                        // take the counter to 1, 2, ..., 10; the eleventh consecutive blank row
                        // finds it at 10 and ends the loop. Gaps of up to ten blank rows between
                        // data rows are therefore tolerated.
                        if (xls.GetCellValue(i, 1) == null)
                        {
                            if (bMuestraCabecera == 10)
                            {
                                break;
                            }
                            bMuestraCabecera++;
                            
                        }
                        else
                        {
                            if (xls.GetCellValue(i, 1) != null)
                            {
                                // Each column that is read also resets the blank-row counter, the
                                // same as here.
                                _ProcedimientoAlamcen = xls.GetCellValue(i, 1).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                
                                xls.SetCellValue(i, idenLineaError, "Es necesario la Clave de Servicio de Almacen");
                                bError = 1;
                                bError_Provisional = 1;
                            }
    
                            if (xls.GetCellValue(i, 2) != null)
                            {
                                // Optional column: a blank becomes an empty string, which the
                                // stored procedure call later turns into NULL.
                                _ProcedimientoDistribucion = xls.GetCellValue(i, 2).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ProcedimientoDistribucion = "";
                            }
    
                            if (xls.GetCellValue(i, 3) != null)
                            {
                                _ImpSal_Referencia = xls.GetCellValue(i, 3).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                
                                // Required columns (3, 6, 10 to 13, 26, 27, 30, 33 and 35) write a
                                // message into column 50 and mark both the row and the file as
                                // failed. Each message overwrites the same cell, so only the last
                                // missing field's message survives.
                                xls.SetCellValue(i, idenLineaError, "Es necesario el numero de Referencia");
                                bError = 1;
                                bError_Provisional = 1;
                            }
    
                            if (xls.GetCellValue(i, 4) != null)
                            {
                                _ImpSal_Pedido = xls.GetCellValue(i, 4).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_Pedido = "";
                            }

                            if (xls.GetCellValue(i, 5) != null)
                            {
                                _imp_Columna5 = xls.GetCellValue(i, 5).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _imp_Columna5 = "";
                            }
    
                            if (xls.GetCellValue(i, 6) != null)
                            {
                                _ID_Almacen = xls.GetCellValue(i, 6).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                
                                xls.SetCellValue(i, idenLineaError, "Es necesario la clave de Almacen de Origen");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 7) != null)
                            {
                                _ID_AlmacenLDD = xls.GetCellValue(i, 7).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ID_AlmacenLDD = "";
                            }

                            if (xls.GetCellValue(i, 8) != null)
                            {
                                _ID_Transportista = xls.GetCellValue(i, 8).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ID_Transportista = "";
                            }

                            if (xls.GetCellValue(i, 9) != null)
                            {
                                _ImpSal_Guia = xls.GetCellValue(i, 9).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_Guia = "";
                            }

                            if (xls.GetCellValue(i, 10) != null)
                            {
                                _ID_EntidadNegocioClienteOrigen = xls.GetCellValue(i, 10).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesario la Entidad Origen");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 11) != null)
                            {
                                _ID_EntidadNegocioDireccionOrigen = xls.GetCellValue(i, 11).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesaria la Clave de Direccion de Entrega");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 12) != null)
                            {
                                _ID_EntidadNegocioClienteDestino = xls.GetCellValue(i, 12).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesario la Entidad Destino");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 13) != null)
                            {
                                _ID_EntidadNegocioDireccionDestino = xls.GetCellValue(i, 13).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesaria la Clave de Direccion de Entrega");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            // Columns 14 to 17, and later 28, 32 and 34, are not reset when blank.
                            // A blank cell keeps the value read from an earlier row, and that is
                            // the value sent for this row.
                            if (xls.GetCellValue(i, 14) != null)
                            {
                                _imp_Columna14 = xls.GetCellValue(i, 14).ToString();
                                bMuestraCabecera = 0;
                            }

                            if (xls.GetCellValue(i, 15) != null)
                            {
                                _ID_Pais = xls.GetCellValue(i, 15).ToString();
                                bMuestraCabecera = 0;
                            }

                            if (xls.GetCellValue(i, 16) != null)
                            {
                                _ID_Estado = xls.GetCellValue(i, 16).ToString();
                                bMuestraCabecera = 0;
                            }

                            if (xls.GetCellValue(i, 17) != null)
                            {
                                _ID_DelegacionMunicipio = xls.GetCellValue(i, 17).ToString();
                                bMuestraCabecera = 0;
                            }

                            // The address and contact fields in columns 18 to 23 are cleared
                            // before reading, so a blank cell here always goes out as NULL, unlike
                            // columns 15 to 17.
                            _ImpSal_Colonia = ""; _ImpSal_CP = ""; _ImpSal_Calle = ""; _ImpSal_Numero = ""; _ImpSal_Telefono = ""; _inpSal_Email = "";
                            if (xls.GetCellValue(i, 18) != null)
                            {
                                _ImpSal_Colonia = xls.GetCellValue(i, 18).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 19) != null)
                            {
                                _ImpSal_CP = xls.GetCellValue(i, 19).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 20) != null)
                            {
                                _ImpSal_Calle = xls.GetCellValue(i, 20).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 21) != null)
                            {
                                _ImpSal_Numero = xls.GetCellValue(i, 21).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 22) != null)
                            {
                                _ImpSal_Telefono = xls.GetCellValue(i, 22).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 23) != null)
                            {
                                _inpSal_Email = xls.GetCellValue(i, 23).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 24) != null)
                            {
                                _ImpSal_Contacto = xls.GetCellValue(i, 24).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_Contacto = "";
                            }
                            
                            if (xls.GetCellValue(i, 25) != null)
                            {
                                _ImpSal_FechaEmbarque = xls.GetCellValue(i, 25).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_FechaEmbarque = "";
                            }

                            if (xls.GetCellValue(i, 26) != null)
                            {
                                // Dates are not parsed here. The cell value's ToString text is
                                // passed as a quoted literal and converted on the SQL side.
                                _ImpSal_FechaCompromisioInicio = xls.GetCellValue(i, 26).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesaria la Fecha Compromiso Inicio");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 27) != null)
                            {
                                _ImpSal_FechaCompromisioTermino = xls.GetCellValue(i, 27).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_FechaCompromisioTermino = "";
                                xls.SetCellValue(i, idenLineaError, "Es necesaria  la Fecha Compromiso termino");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 28) != null)
                            {
                                _imp_Observaciones = xls.GetCellValue(i, 28).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 29) != null)
                            {
                                _ID_Vehiculo = xls.GetCellValue(i, 29).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ID_Vehiculo = "";
                            }


                            if (xls.GetCellValue(i, 30) != null)
                            {
                                _imp_ClaveProducto = xls.GetCellValue(i, 30).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesaria la Clave de Producto");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            // Cleared first so that a blank column 31 sends NULL rather than the
                            // previous row's PO.
                            _imp_PO = "";
                            if (xls.GetCellValue(i, 31) != null)
                            {
                                _imp_PO = xls.GetCellValue(i, 31).ToString();
                                bMuestraCabecera = 0;
                            }

                            if (xls.GetCellValue(i, 32) != null)
                            {
                                _imp_SalesOrder = xls.GetCellValue(i, 32).ToString();
                                bMuestraCabecera = 0;
                            }
                            if (xls.GetCellValue(i, 33) != null)
                            {
                                // The quantity is passed as text without a numeric check here; the
                                // procedure's result decides whether it is acceptable.
                                _imp_Cantidad = xls.GetCellValue(i, 33).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, idenLineaError, "Es necesaria la Cantidad Solicitada");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            if (xls.GetCellValue(i, 34) != null)
                            {
                                _imp_Tarima = xls.GetCellValue(i, 34).ToString();
                                bMuestraCabecera = 0;
                            }

                            if (xls.GetCellValue(i, 35) != null)
                            {
                                _ImpSal_Lote = xls.GetCellValue(i, 35).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_Lote = "";
                                xls.SetCellValue(i, idenLineaError, "El lote es un campo obligatorio");
                                bError = 1;
                                bError_Provisional = 1;
                            }

                            // Columns 36 to 41 are optional and are cleared when blank, so they go
                            // out as NULL.
                            if (xls.GetCellValue(i, 36) != null)
                            {
                                _ImpSal_Serie = xls.GetCellValue(i, 36).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_Serie = "";
                            }

                            if (xls.GetCellValue(i, 37) != null)
                            {
                                _imp_SerieFabrica = xls.GetCellValue(i, 37).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _imp_SerieFabrica = "";
                            }

                            if (xls.GetCellValue(i, 38) != null)
                            {
                                _imp_SerieKit = xls.GetCellValue(i, 38).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _imp_SerieKit = "";
                            }

                            if (xls.GetCellValue(i, 39) != null)
                            {
                                _ID_Proveedor = xls.GetCellValue(i, 39).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ID_Proveedor = "";
                            }

                            if (xls.GetCellValue(i, 40) != null)
                            {
                                _ImpSal_FechaRecepcion = xls.GetCellValue(i, 40).ToString();
                                bMuestraCabecera = 0;
                            }
                            else
                            {
                                _ImpSal_FechaRecepcion = "";
                            }


                             if (xls.GetCellValue(i, 41) != null)
                            {
                                _ID_IncidenciaOrdenEmbarque = xls.GetCellValue(i, 41).ToString();
                                bMuestraCabecera = 0;
                            }
                              else
                            {
                                _ID_IncidenciaOrdenEmbarque = "";
                            }

                        
                            // Column 42 fills the CorreoDestinatario member. Unlike the other
                            // values it is always quoted, so a blank cell reaches the procedure as
                            // '' rather than NULL.
                            CorreoDestinatario = xls.GetCellValue(i, 42) != null ? xls.GetCellValue(i, 42).ToString() : "";



                            // Only rows that passed every required-column check are sent. A
                            // flagged row is skipped but the loop continues, so the log lists
                            // every bad row in one pass.
                            if (bError_Provisional == 0)
                            {
                                // Each value is trimmed, has its single quotes doubled and is
                                // wrapped in quotes, or becomes NULL when it trims to empty. For
                                // example, a cell reading " A'B " goes out as 'A''B', and "   "
                                // goes out as NULL. @ImpSal_LineaExcel carries the sheet row
                                // number i as a quoted string, and the generation step later uses
                                // it to map messages back to rows.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                                    + "@ID_PersonaUsuario = "+ (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'"+ IDPersona.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ProcedimientoAlmacen = " + (_ProcedimientoAlamcen.ToString().Trim().Length == 0 ? "NULL" : "'" + _ProcedimientoAlamcen.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ProcedimientoDistribucion = " + (_ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + _ProcedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_Almacen = " + (_ID_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_Almacen.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_AlmacenLDD = " + (_ID_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_AlmacenLDD.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_Transportista = " + (_ID_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_Transportista.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_EntidadNegocioClienteOrigen = " + (_ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_EntidadNegocioClienteOrigen.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_EntidadNegocioDireccionOrigen = " + (_ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_EntidadNegocioDireccionOrigen.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_EntidadNegocioClienteDestino = " + (_ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_EntidadNegocioClienteDestino.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_EntidadNegocioDireccionDestino = " + (_ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_EntidadNegocioDireccionDestino.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_Pais = " + (_ID_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_Pais.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_Estado = " + (_ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_Estado.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_DelegacionMunicipio = " + (_ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_DelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Referencia = " + (_ImpSal_Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Referencia.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Pedido = " + (_ImpSal_Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Pedido.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Guia = " + (_ImpSal_Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Guia.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Colonia = " + (_ImpSal_Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Colonia.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Calle = " + (_ImpSal_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Calle.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Numero = " + (_ImpSal_Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Numero.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_CP = " + (_ImpSal_CP.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_CP.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Telefono = " + (_ImpSal_Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Telefono.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Email = " + (_inpSal_Email.ToString().Trim().Length == 0 ? "NULL" : "'" + _inpSal_Email.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Contacto = " + (_ImpSal_Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Contacto.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_FechaEmbarque = " + (_ImpSal_FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_FechaEmbarque.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_FechaCompromisoInicio = " + (_ImpSal_FechaCompromisioInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_FechaCompromisioInicio.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_FechaCompromisoTermino = " + (_ImpSal_FechaCompromisioTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_FechaCompromisioTermino.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Observaciones = " + (_imp_Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_Observaciones.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_Vehiculo = " + (_ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_Vehiculo.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_ClaveProducto = " + (_imp_ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_ClaveProducto.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_PO = " + (_imp_PO.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_PO.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_SalesOrder = " + (_imp_SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_SalesOrder.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Cantidad = " + (_imp_Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_Cantidad.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Tarima = " + (_imp_Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_Tarima.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Lote = " + (_ImpSal_Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Lote.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_Serie = " + (_ImpSal_Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_Serie.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_SerieFabrica = " + (_imp_SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_SerieFabrica.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_SerieKit = " + (_imp_SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + _imp_SerieKit.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ID_Proveedor = " + (_ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + _ID_Proveedor.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_FechaRecepcion = " + (_ImpSal_FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + _ImpSal_FechaRecepcion.ToString().Trim().Replace("'", "''") + "'")
                                    + ", @ImpSal_LineaExcel = '" + i
                                    + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''")
                                    + "', @ID_IncidenciaOrdenEmbarque = " + ((_ID_IncidenciaOrdenEmbarque != null && _ID_IncidenciaOrdenEmbarque.Trim().Length != 0) ? ("'" + _ID_IncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'") : "NULL")
                                     + ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";
                                // The row insert runs inside the shared transaction, so it is
                                // visible only on this connection until the final commit.
                                ds = oData.GetData(oConnection, oTransaction);
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    // The procedure reports success with an error column equal to
                                    // "0". Any other value is a failure: its DescripcionError text
                                    // goes into the row's status cell and the file is marked as
                                    // failed.
                                    if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        xls.SetCellValue(i, idenLineaError, "Datos Procesados");
                                    }
                                    else
                                    {
                                        xls.SetCellValue(i, idenLineaError, "No se Procesaron los Datos:" + ds.Tables[0].Rows[0]["DescripcionError"].ToString());
                                        bError = 1;
                                    }
                                }
                                else
                                {
                                    // A call that returns no result rows also counts as a failure
                                    // for this row and for the file.
                                    xls.SetCellValue(i, idenLineaError, "Error al procesar los datos");
                                    bError = 1;
                                    bError_Provisional = 1;
                                }
                            }
                        }
                    }

                    // Generation runs only when every row was inserted without error, and it
                    // receives the user id and the file name.
                    if (bError == 0)
                    {
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        ds = oData.GetData(oConnection, oTransaction);
                        // Rows returned by the generation procedure mean it ran. An empty result
                        // leads to the rollback branch below.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Read on the same connection and transaction before any rollback,
                            // because the rows exist only inside this uncommitted transaction.
                            // with(nolock) is a SQL Server hint that reads without taking shared
                            // locks.
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            System.Data.DataSet dsConsumo = new DataSet();
                            dsConsumo = oData.GetData(oConnection, oTransaction);
                            // Any non-null ImpSal_Consumo for this file means the outputs cannot
                            // be completed. Each message is written to its sheet row, and then the
                            // whole import is rolled back.
                            if (dsConsumo.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow r in dsConsumo.Tables[0].Rows)
                                {
                                    // ImpSal_LineaExcel holds the row number i sent with each row,
                                    // so "7" parses to 7 and the message lands in column 50 of row
                                    // 7. A value that does not parse throws and is handled by the
                                    // catch.
                                    xls.SetCellValue(int.Parse(r["ImpSal_LineaExcel"].ToString().Trim()), idenLineaError, r["ImpSal_Consumo"].ToString().Trim());
                                }
                                oTransaction.Rollback();
                                oConnection.Close();
                                // Row 1 gets the overall outcome after the per-row consumption
                                // messages are in place.
                                xls.SetCellValue(1, idenLineaError, "No se Genero las Salidas");
                                xls.Save(@"c:\tmp\" + "log_" + fileName);
                            }
                            else
                            {
                                // This is the only branch that commits and sets bExito, so it is
                                // the only path that returns true. The log is saved before the
                                // commit.
                                xls.SetCellValue(1, idenLineaError, "Se generaron las Salidas");
                                xls.Save(@"c:\tmp\" + "log_" + fileName);
                                oTransaction.Commit();
                                oConnection.Close();
                                bExito = true;
                            }

                        }
                        else
                        {
                            // Generation returned nothing, so the row inserts are undone and only
                            // the summary in row 1 explains why.
                            xls.SetCellValue(1, idenLineaError, "No se generaron las salidas");
                            xls.Save(@"c:\tmp\" + "log_" + fileName);
                            oTransaction.Rollback();
                            oConnection.Close();
                        }
                    }
                    else
                    {
                        // At least one row failed, so generation is not attempted and every
                        // inserted row is undone. The per-row messages already in column 50 are
                        // kept in the saved log.
                        oTransaction.Rollback();
                        xls.SetCellValue(1, idenLineaError, "No se Realizaron la salidas");
                        xls.Save(@"c:\tmp\" + "log_" + fileName);
                        oConnection.Close();
                    }
                }
                catch (Exception Ex)
                {
                    // The exception text goes to row 1, column 50, and the last SQL statement held
                    // in oData.Sentencia goes to column 51. The log then shows which statement was
                    // running when the failure happened.
                    xls.SetCellValue(1, idenLineaError, Ex.ToString());
                    xls.SetCellValue(1, idenLineaError + 1, oData.Sentencia.ToString());
                    oTransaction.Rollback();
                    oConnection.Close();
                    xls.Save(@"c:\tmp\" + "log_" + fileName);
                    return false;
                }
            }
            else
            {
                // Without an uploaded file there is nothing to import. The transaction opened
                // above is rolled back and the method falls through with bExito still false.
                oTransaction.Rollback();
                oConnection.Close();
            }

             // True only after the commit branch; every other path that reaches here returns
             // false.
             return bExito;

        }


}
