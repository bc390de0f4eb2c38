/*
 * Imports an uploaded Excel workbook of outbound order lines and, when every line is accepted,
 * generates the exits for them inside one SQL transaction. The upload is saved under c:\tmp and
 * rejected if its file name is already recorded in melvifen_importacionSal. Each data row is then
 * read across columns 1 to 42, checked for required cells, and sent to sp_MELVIFEN_ImpSal.
 * sp_MELVIFEN_GeneraImpSalida runs once for the whole file, and the transaction commits only if no
 * row failed and no line came back with an ImpSal_Consumo message. Per-row and overall status text
 * is written into column 50 of the workbook, which is saved beside the upload as a log_ copy; the
 * fields str_cnx, fileName and CorreoDestinatario are assigned here rather than declared as
 * locals.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FlexCel.Core;
using FlexCel.XlsAdapter;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true when no file is attached or when the import commits; every rejection, failure
    /// or exception rolls back and returns false. Entidad and servidorpro choose the connection
    /// string, and IDPersona is passed to both stored procedures as the acting user.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_BL(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // One holder per sheet column for the row being read; each is overwritten when its cell
        // has a value, and otherwise handled as described at the reset below.
        string ProcedimientoAlmacen = "";
        string ProcedimientoDistribucion = "";
        string impsal_referencia = "";
        string impsal_pedido = "";
        string DatoColumna5 = "";
        string Guia = "";
        string Almacen = "";
        string AlmacenLDD = "";
        string Transportista = "";
        string EntidadOrigen = "";
        string DireccionEntidadOrigen = "";
        string Colonia = "";
        string Calle = "";
        string EntidadDestino = "";
        string DireccionEntidadDestino = "";
        string DatoColumna14 = "";
        string Pais = "";
        string Estado = "";
        string DelegacionMunicipio = "";
        string Numero = "";
        string CP = "";
        string Telefono = "";
        string Email = "";
        string Contacto = "";
        string FechaEmbarque = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoTermino = "";
        string Observaciones = "";
        string Vehiculo = "";
        string ClaveProducto = "";
        string PO = "";
        string SalesOrder = "";
        string Cantidad = "";
        string Tarima = "";
        string Lote = "";
        string Serie = "";
        string SerieFabrica = "";
        string SerieKit = "";
        string Proveedor = "";
        string FechaRecepcion = "";
        string ClaveIncidenciaOrden = "";
        // Despite its name, this is the column number (50) where status text is written, both per
        // row and in row 1 for the whole file; the catch block also writes into column 51.
        Int32 totalFilas = 50;
        // Holds the result of the most recent stored-procedure call, first for each row and then
        // for the generation step.
        DataSet dsTMP = new DataSet();

        // Folder prefix for the saved upload; the later Open and Save calls spell out the same
        // folder literally instead of reusing this variable, so moving the folder means changing
        // each of them.
        string strPath = "c:\\tmp\\";
        // FilaConERROR flags only the current row and is cleared at the start of each one, while
        // ERROR stays 1 for the rest of the file once any row fails.
        int FilaConERROR = 0;
        int ERROR = 0;
        // Counts consecutive rows whose column 1 is empty; it is how the loop stops before
        // reaching RowCount on sheets with trailing blank rows.
        int SalgaPorLineasVacias = 0;
        // The connection string is built from the trimmed server and entity names.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());


        IDbConnection conn = new SqlConnection(str_cnx);


        // One connection and one transaction span the duplicate check, every row call, the
        // generation call and the status query, so a single Commit or Rollback decides the outcome
        // of the whole file.
        conn.Open();

        IDbTransaction transa = conn.BeginTransaction();

        // Without an attached file nothing is read or written, and execution falls through to
        // return true.
        if (fuLEnt.HasFile)
        {
            // valido que el archivo no exista en la BD
            fileName = fuLEnt.FileName;
            // strPath becomes c:\tmp\ followed by the uploaded name, and that name is also what is
            // stored and checked in the database.
            strPath = strPath + fileName;

            fuLEnt.SaveAs(strPath);

            // The workbook lives in memory: every status message goes into this object and reaches
            // disk only when it is saved as the log_ copy, so the uploaded file itself keeps its
            // original contents.
            var excelDoc = new XlsFile(true);

            // The duplicate check compares the trimmed file name only, not the contents. For
            // example, pedidos.xlsx with recorded rows is rejected, while the same sheet renamed
            // to pedidos2.xlsx passes.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";

            var ds = oData.GetData(conn, transa);

            // On a repeated name, the message goes to row 1, column 50 of the log copy, the
            // transaction is rolled back, and no data row is read.
            if (ds.Tables[0].Rows.Count > 0)
            {
                excelDoc.Open("c:\\tmp\\" + fileName);
                excelDoc.SetCellValue(1, totalFilas, "Anteriormente ya fue procesado este archivo");
                excelDoc.Save("c:\\tmp\\log_" + fileName);

                transa.Rollback();
                conn.Close();

                return false;
            }

            // Reading, the row calls and the generation step share this try, so any exception,
            // including one from a stored procedure or a parse, ends in the catch below with a
            // rollback.
            try
            {
                excelDoc.Open("c:\\tmp\\" + fileName);
                // Data starts at row 2 because row 1 is not read as data; it receives the
                // file-wide status in column 50.
                for (int Linea = 2; Linea <= excelDoc.RowCount; Linea++)
                {
                    FilaConERROR = 0;
                    // Optional columns that have no else branch below are cleared here so that one
                    // row's value cannot carry into the next. Required columns are not cleared,
                    // but a row missing any of them is flagged and never sent.
                    DatoColumna14 = Pais = Estado = DelegacionMunicipio = Colonia = CP = Calle = Numero = Telefono = Email = Observaciones = PO = SalesOrder = Tarima = "";


                    // Only column 1 decides whether a row is empty, so a row with data in other
                    // columns but nothing in column 1 is skipped without any status message.
                    if (excelDoc.GetCellValue(Linea, 1) == null)
                    {
                        // Trace: ten consecutive empty rows raise the counter from 0 to 10, and
                        // the eleventh one breaks the loop. Any non-empty row resets the counter
                        // to 0 when its cells are read.
                        if (SalgaPorLineasVacias == 10)
                            break;


                        SalgaPorLineasVacias = SalgaPorLineasVacias + 1;
                    }
                    else
                    {
                        {
                            if (excelDoc.GetCellValue(Linea, 1) != null)
                            {
                                // Column 1 feeds @ProcedimientoAlmacen, and a present cell resets
                                // the empty-row counter.
                                ProcedimientoAlmacen = excelDoc.GetCellValue(Linea, 1).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                // Every missing required cell writes to the same column-50 cell,
                                // so when several are missing only the last message survives. For
                                // example, if columns 3 and 33 are both empty, the row shows "Es
                                // necesaria la Cantidad Solicitada".
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesario la Clave de Servicio de Almacen");
                                // Setting ERROR does not stop the loop: later rows are still
                                // checked and sent, but the generation step is skipped and
                                // everything is rolled back.
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            // Optional columns fall back to an empty string, which the call below
                            // turns into SQL NULL.
                            if (excelDoc.GetCellValue(Linea, 2) != null)
                            {
                                ProcedimientoDistribucion = excelDoc.GetCellValue(Linea, 2).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                ProcedimientoDistribucion = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 3) != null)
                            {
                                impsal_referencia = excelDoc.GetCellValue(Linea, 3).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesario el numero de Referencia");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 4) != null)
                            {
                                impsal_pedido = excelDoc.GetCellValue(Linea, 4).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                impsal_pedido = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 5) != null)
                            {
                                DatoColumna5 = excelDoc.GetCellValue(Linea, 5).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                DatoColumna5 = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 6) != null)
                            {
                                Almacen = excelDoc.GetCellValue(Linea, 6).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesario la clave de Almacen de Origen");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 7) != null)
                            {
                                AlmacenLDD = excelDoc.GetCellValue(Linea, 7).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                AlmacenLDD = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 8) != null)
                            {
                                Transportista = excelDoc.GetCellValue(Linea, 8).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Transportista = "";
                            }
                            if (excelDoc.GetCellValue(Linea, 9) != null)
                            {
                                Guia = excelDoc.GetCellValue(Linea, 9).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Guia = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 10) != null)
                            {
                                EntidadOrigen = excelDoc.GetCellValue(Linea, 10).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesario la Entidad Origen");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }
                            if (excelDoc.GetCellValue(Linea, 11) != null)
                            {
                                DireccionEntidadOrigen = excelDoc.GetCellValue(Linea, 11).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesaria la Clave de Direccion de Entrega");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 12) != null)
                            {
                                EntidadDestino = excelDoc.GetCellValue(Linea, 12).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesario la Entidad Destino");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 13) != null)
                            {
                                DireccionEntidadDestino = excelDoc.GetCellValue(Linea, 13).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesaria la Clave de Direccion de Entrega");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            // Columns 14 to 23 have no else branch and rely on the reset at the
                            // top of the row loop to become empty when absent.
                            if (excelDoc.GetCellValue(Linea, 14) != null)
                            {
                                DatoColumna14 = excelDoc.GetCellValue(Linea, 14).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            if (excelDoc.GetCellValue(Linea, 15) != null)
                            {
                                Pais = excelDoc.GetCellValue(Linea, 15).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            if (excelDoc.GetCellValue(Linea, 16) != null)
                            {
                                Estado = excelDoc.GetCellValue(Linea, 16).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            if (excelDoc.GetCellValue(Linea, 17) != null)
                            {
                                DelegacionMunicipio = excelDoc.GetCellValue(Linea, 17).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            if (excelDoc.GetCellValue(Linea, 18) != null)
                            {
                                Colonia = excelDoc.GetCellValue(Linea, 18).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            if (excelDoc.GetCellValue(Linea, 19) != null)
                            {
                                CP = excelDoc.GetCellValue(Linea, 19).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            if (excelDoc.GetCellValue(Linea, 20) != null)
                            {
                                Calle = excelDoc.GetCellValue(Linea, 20).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            if (excelDoc.GetCellValue(Linea, 21) != null)
                            {
                                Numero = excelDoc.GetCellValue(Linea, 21).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            if (excelDoc.GetCellValue(Linea, 22) != null)
                            {
                                Telefono = excelDoc.GetCellValue(Linea, 22).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            if (excelDoc.GetCellValue(Linea, 23) != null)
                            {
                                Email = excelDoc.GetCellValue(Linea, 23).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            // Contacto is not in the reset list, so its else branch clears it
                            // explicitly.
                            if (excelDoc.GetCellValue(Linea, 24) != null)
                            {
                                Contacto = excelDoc.GetCellValue(Linea, 24).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Contacto = "";
                            }


                            if (excelDoc.GetCellValue(Linea, 25) != null)
                            {
                                FechaEmbarque = excelDoc.GetCellValue(Linea, 25).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                FechaEmbarque = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 26) != null)
                            {
                                FechaCompromisoInicio = excelDoc.GetCellValue(Linea, 26).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesaria la Fecha Compromiso Inicio");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            // Column 27 is required, so a missing cell both clears the value and
                            // flags the row.
                            if (excelDoc.GetCellValue(Linea, 27) != null)
                            {
                                FechaCompromisoTermino = excelDoc.GetCellValue(Linea, 27).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                FechaCompromisoTermino = "";

                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesaria  la Fecha Compromiso termino");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 28) != null)
                            {
                                Observaciones = excelDoc.GetCellValue(Linea, 28).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            if (excelDoc.GetCellValue(Linea, 29) != null)
                            {
                                Vehiculo = excelDoc.GetCellValue(Linea, 29).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Vehiculo = "";
                            }


                            // Column 30 (product key) and column 33 (quantity) are required; both
                            // are passed to the procedure as quoted text without any numeric check
                            // here.
                            if (excelDoc.GetCellValue(Linea, 30) != null)
                            {
                                ClaveProducto = excelDoc.GetCellValue(Linea, 30).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesaria la Clave de Producto");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 31) != null)
                            {
                                PO = excelDoc.GetCellValue(Linea, 31).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            if (excelDoc.GetCellValue(Linea, 32) != null)
                            {
                                SalesOrder = excelDoc.GetCellValue(Linea, 32).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            if (excelDoc.GetCellValue(Linea, 33) != null)
                            {
                                Cantidad = excelDoc.GetCellValue(Linea, 33).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                excelDoc.SetCellValue(Linea, totalFilas, "Es necesaria la Cantidad Solicitada");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }


                            if (excelDoc.GetCellValue(Linea, 34) != null)
                            {
                                Tarima = excelDoc.GetCellValue(Linea, 34).ToString();

                                SalgaPorLineasVacias = 0;
                            }

                            // Column 35 is required too, so a row without it is never sent.
                            if (excelDoc.GetCellValue(Linea, 35) != null)
                            {
                                Lote = excelDoc.GetCellValue(Linea, 35).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Lote = "";
                                excelDoc.SetCellValue(Linea, totalFilas, "El lote es un campo obligatorio");
                                ERROR = 1;
                                FilaConERROR = 1;
                            }

                            if (excelDoc.GetCellValue(Linea, 36) != null)
                            {
                                Serie = excelDoc.GetCellValue(Linea, 36).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Serie = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 37) != null)
                            {
                                SerieFabrica = excelDoc.GetCellValue(Linea, 37).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                SerieFabrica = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 38) != null)
                            {
                                SerieKit = excelDoc.GetCellValue(Linea, 38).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                SerieKit = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 39) != null)
                            {
                                Proveedor = excelDoc.GetCellValue(Linea, 39).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                Proveedor = "";
                            }
                            if (excelDoc.GetCellValue(Linea, 40) != null)
                            {
                                FechaRecepcion = excelDoc.GetCellValue(Linea, 40).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                FechaRecepcion = "";
                            }

                            if (excelDoc.GetCellValue(Linea, 41) != null)
                            {
                                ClaveIncidenciaOrden = excelDoc.GetCellValue(Linea, 41).ToString();

                                SalgaPorLineasVacias = 0;
                            }
                            else
                            {
                                ClaveIncidenciaOrden = "";
                            }


                            // Column 42 is always sent as a quoted string, so an empty cell
                            // arrives as '' rather than NULL, unlike every other column.
                            CorreoDestinatario = excelDoc.GetCellValue(Linea, 42) != null ? excelDoc.GetCellValue(Linea, 42).ToString() : "";

                            // Only rows with all required cells reach the database; a flagged row
                            // keeps its message in column 50 and adds nothing to the transaction.
                            if (FilaConERROR == 0)
                            {
                                // Each value is trimmed, and an empty result is sent as an
                                // unquoted NULL; otherwise it goes through EscaparSql and is
                                // wrapped in single quotes. For example, a cell holding " 123 "
                                // becomes @ImpSal_CP = '123', and a blank cell becomes @ImpSal_CP
                                // = NULL. The sheet row number is sent as @ImpSal_LineaExcel so
                                // that later messages can be written back to the right row.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(IDPersona.ToString().Trim()) + "'") + ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(ProcedimientoAlmacen.ToString().Trim()) + "'") + ", @ProcedimientoDistribucion = " + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(ProcedimientoDistribucion.ToString().Trim()) + "'") + ", @ID_Almacen = " + (Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Almacen.ToString().Trim()) + "'") + ", @ID_AlmacenLDD = " + (AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(AlmacenLDD.ToString().Trim()) + "'") + ", @ID_Transportista = " + (Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Transportista.ToString().Trim()) + "'") + ", @ID_EntidadNegocioClienteOrigen = " + (EntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(EntidadOrigen.ToString().Trim()) + "'") + ", @ID_EntidadNegocioDireccionOrigen = " + (DireccionEntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(DireccionEntidadOrigen.ToString().Trim()) + "'") + ", @ID_EntidadNegocioClienteDestino = " + (EntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(EntidadDestino.ToString().Trim()) + "'") + ", @ID_EntidadNegocioDireccionDestino = " + (DireccionEntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(DireccionEntidadDestino.ToString().Trim()) + "'") + ", @ID_Pais = " + (Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Pais.ToString().Trim()) + "'") + ", @ID_Estado = " + (Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Estado.ToString().Trim()) + "'") + ", @ID_DelegacionMunicipio = " + (DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(DelegacionMunicipio.ToString().Trim()) + "'") + ", @ImpSal_Referencia = " + (impsal_referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(impsal_referencia.ToString().Trim()) + "'") + ", @ImpSal_Pedido = " + (impsal_pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(impsal_pedido.ToString().Trim()) + "'") + ", @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Guia.ToString().Trim()) + "'") + ", @ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Colonia.ToString().Trim()) + "'") + ", @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Calle.ToString().Trim()) + "'") + ", @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Numero.ToString().Trim()) + "'") + ", @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(CP.ToString().Trim()) + "'") + ", @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Telefono.ToString().Trim()) + "'") + ", @ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Email.ToString().Trim()) + "'") + ", @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Contacto.ToString().Trim()) + "'") + ", @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaEmbarque.ToString().Trim()) + "'") + ", @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaCompromisoInicio.ToString().Trim()) + "'") + ", @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaCompromisoTermino.ToString().Trim()) + "'") + ", @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Observaciones.ToString().Trim()) + "'") + ", @ID_Vehiculo = " + (Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Vehiculo.ToString().Trim()) + "'") + ", @ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(ClaveProducto.ToString().Trim()) + "'") + ", @ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(PO.ToString().Trim()) + "'") + ", @ImpSal_SalesOrder = " + (SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(SalesOrder.ToString().Trim()) + "'") + ", @ImpSal_Cantidad = " + (Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Cantidad.ToString().Trim()) + "'") + ", @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Tarima.ToString().Trim()) + "'") + ", @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Lote.ToString().Trim()) + "'") + ", @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Serie.ToString().Trim()) + "'") + ", @ImpSal_SerieFabrica = " + (SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(SerieFabrica.ToString().Trim()) + "'") + ", @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(SerieKit.ToString().Trim()) + "'") + ", @ID_Proveedor  = " + (Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Proveedor.ToString().Trim()) + "'") + ", @ImpSal_FechaRecepcion = " + (FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaRecepcion.ToString().Trim()) + "'") + ", @ImpSal_LineaExcel = '" + Linea + "', @ImpSal_Archivo = '" + EscaparSql(fileName.ToString().Trim()) + "', @ID_IncidenciaOrdenEmbarque = " + (ClaveIncidenciaOrden != null && ClaveIncidenciaOrden.Trim().Length != 0 ? "'" + EscaparSql(ClaveIncidenciaOrden.Trim()) + "'" : "NULL") + ", @imp_CorreoDestinatario = '" + EscaparSql(CorreoDestinatario.ToString().Trim()) + "'";
                                dsTMP = oData.GetData(conn, transa);

                                // The first returned row must carry an error column whose text "0"
                                // means accepted, plus a DescripcionError column that explains any
                                // other value.
                                if (dsTMP.Tables[0].Rows.Count > 0)
                                {
                                    if (dsTMP.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        excelDoc.SetCellValue(Linea, totalFilas, "Datos Procesados");
                                    }
                                    else
                                    {
                                        // A rejection by the procedure marks the file as failed,
                                        // but the loop continues with the next row.
                                        excelDoc.SetCellValue(Linea, totalFilas, "No se Procesaron los Datos:" + dsTMP.Tables[0].Rows[0]["DescripcionError"].ToString());
                                        ERROR = 1;
                                    }
                                }
                                else
                                {
                                    // An empty result set is treated as a failure of this row.
                                    excelDoc.SetCellValue(Linea, totalFilas, "Error al procesar los datos");
                                    FilaConERROR = 1;
                                    ERROR = 1;
                                }
                            }
                        }
                    }
                }

                // valido que no haya error
                if (ERROR == 0)
                {
                    // Generation runs once for the whole file, keyed by user and file name, and
                    // only when no row was flagged or rejected. Here IDPersona is quoted as is,
                    // with no NULL substitution.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + EscaparSql(IDPersona.ToString()) + "','" + EscaparSql(fileName.ToString().Trim()) + "'";
                    dsTMP = oData.GetData(conn, transa);

                    // The procedure must return at least one row for the import to continue; an
                    // empty result leads to the rollback below.
                    if (dsTMP.Tables[0].Rows.Count > 0)
                    {
                        // Any line of this file that now has ImpSal_Consumo set counts as a
                        // problem. Because the query runs on the same transaction, it sees the
                        // rows written by this run.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                        var dsErrores = oData.GetData(conn, transa);

                        if (dsErrores.Tables[0].Rows.Count > 0)
                        {
                            // Each message is written back to its original sheet row, replacing
                            // the "Datos Procesados" text there; a line number that does not parse
                            // as an integer throws and lands in the catch.
                            foreach (DataRow fila in dsErrores.Tables[0].Rows)
                            {
                                excelDoc.SetCellValue(int.Parse(fila["ImpSal_LineaExcel"].ToString().Trim()), totalFilas, fila["ImpSal_Consumo"].ToString().Trim());
                            }

                            // A single line with a consumption message undoes every row and the
                            // generation step, so the log copy shows which lines blocked the file.
                            transa.Rollback();
                            conn.Close();
                            excelDoc.SetCellValue(1, totalFilas, "No se Genero las Salidas");
                            excelDoc.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // Success path: the log copy is saved, then the transaction commits,
                            // and execution falls through to return true.
                            excelDoc.SetCellValue(1, totalFilas, "Se generaron las Salidas");
                            excelDoc.Save("c:\\tmp\\log_" + fileName);
                            transa.Commit();
                            conn.Close();
                        }
                    }
                    else
                    {
                        // No result from the generation procedure is treated as a failure for the
                        // whole file.
                        excelDoc.SetCellValue(1, totalFilas, "No se generaron las salidas");
                        excelDoc.Save("c:\\tmp\\log_" + fileName);

                        transa.Rollback();
                        conn.Close();
                        return false;
                    }
                }
                else
                {
                    // Reached when at least one row was missing a required cell or was rejected by
                    // sp_MELVIFEN_ImpSal; the per-row messages are already in column 50.
                    transa.Rollback();
                    excelDoc.SetCellValue(1, totalFilas, "No se Realizaron la salidas");
                    excelDoc.Save("c:\\tmp\\log_" + fileName);
                    conn.Close();
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // The full exception text goes to row 1, column 50, and the last statement
                // assigned to oData goes to column 51. That is the statement that failed when the
                // exception came from GetData.
                excelDoc.SetCellValue(1, totalFilas, ex.ToString());
                excelDoc.SetCellValue(1, totalFilas + 1, oData.Sentencia.ToString());

                // Rolling back here undoes every row already inserted, so an exception partway
                // through the sheet leaves nothing from this file behind in the transaction.
                transa.Rollback();
                conn.Close();
                excelDoc.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }

        // Reached either when no file was attached or after the commit on the success path.
        return true;
    }

}
