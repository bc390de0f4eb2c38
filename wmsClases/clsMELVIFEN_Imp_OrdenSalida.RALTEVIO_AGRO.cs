/*
 * Imports outgoing orders from an uploaded Excel sheet. The file is saved under c:\tmp, checked
 * against melvifen_importacionSal so the same file name is not loaded twice, and then read row by
 * row from row 2; each complete row is passed to sp_MELVIFEN_ImpSal inside one SQL transaction.
 * Every row gets a status text in column 50 of the sheet, and the marked workbook is saved as log_
 * plus the file name so the user can see what happened to each line. Only when no row failed does
 * sp_MELVIFEN_GeneraImpSalida run for the whole file; any row that then has a value in
 * ImpSal_Consumo causes a rollback, and otherwise the work is committed. Each return path closes
 * the connection after committing or rolling back, and true is returned only after a commit or
 * when no file was uploaded.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Web.UI;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

     /// <summary>
     /// IDPersona goes to both stored procedures as the acting user, and Entidad and servidorpro
     /// pick the database through DataAccess.CadenaConeccion. The result is false whenever the file
     /// is rejected or its work is rolled back, and true after a commit or when fuLEnt holds no
     /// file, so per-row detail is only in the log_ workbook written to c:\tmp.
     /// </summary>
     public bool OrdenSalidaRALTEVIO_AGRO(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
     {
        // One variable per sheet column, filled from the current row. They live outside the row
        // loop, so a value read on one row stays until it is overwritten. The reset at the top of
        // the loop and the else branches below keep a row from inheriting another row's values.
        string ProcedimientoAlmacen = "";
        string ProcedimientoDistribucion = "";
        string ReferenciaER = "";
        string ReferenciaRemision = "";
        string NumeroPedido = "";
        string ID_Almacen = "";
        string ID_AlmacenLDD = "";
        string ID_Transportista = "";
        string NumeroGuia = "";
        string ID_EntidadNegocioClienteOrigen = "";
        string ID_EntidadNegocioDireccionOrigen = "";
        string ID_EntidadNegocioClienteDestino = "";
        string ID_EntidadNegocioDireccionDestino = "";
        string ImpSal_Destino = "";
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

        // Status column: each processed row's outcome, and the file-level outcome on row 1, is
        // written to column 50, so the sheet's own data has to end before it.
        int columnaerror = 50;
        DataSet dsError = new DataSet();
        // Upload folder; the same c:\\tmp prefix is also written out literally wherever the file
        // or its log_ copy is opened or saved.
        string path = "c:\\tmp\\";
        // Error marks the current row as incomplete and blocks its procedure call. ErrorSave is
        // never cleared once set and forces a rollback of the whole file after the loop.
        // errorInformacionEnBlanco counts consecutive rows whose column 1 is empty.
        int Error = 0;
        int ErrorSave = 0;
        int errorInformacionEnBlanco = 0;
        // The connection string is kept in str_cnx on the instance, so later work on this object
        // uses the database chosen here.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection conexionBaseDatos = new SqlConnection(str_cnx);
        conexionBaseDatos.Open();
        // A single transaction spans the duplicate check, every row insert and the final
        // generation step, so a rollback discards all of this file's rows together.
        System.Data.IDbTransaction t = conexionBaseDatos.BeginTransaction();
        // With no uploaded file nothing is read; the else branch at the end rolls back the unused
        // transaction and the method returns true.
        if (fuLEnt.HasFile)
        {
            // fileName is a class member and is reused for the duplicate check, the ImpSal_Archivo
            // parameter and the name of the log_ file.
            fileName = fuLEnt.FileName;
          
            path = path + fileName;
            fuLEnt.SaveAs(path);
            // XlsFile(true) lets Save overwrite an existing log_ file left by an earlier attempt
            // with the same name.
            ExcelFile ManejoExcel = new XlsFile(true);
            // A file name already present in ImpSal_Archivo means the file was imported before;
            // only the name is compared, not the content.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
            DataSet ds;
            try
            {
                // If the lookup throws, the transaction and connection are released before the
                // exception is rethrown to the caller.
                ds = oData.GetData(conexionBaseDatos, t);
            }
            catch
            {
                t.Rollback();
                conexionBaseDatos.Close();
                throw;
            }
            // Duplicate file: the message goes into row 1 of the status column, and the log is
            // saved before the rollback. No data row is read on this path.
            if (ds.Tables[0].Rows.Count > 0)
            {
                ManejoExcel.Open("c:\\tmp\\" + fileName);
                ManejoExcel.SetCellValue(1, columnaerror, "Anteriormente ya fue procesado este archivo");
                // The marked copy gets the log_ prefix, so the uploaded file itself stays as it
                // was saved.
                ManejoExcel.Save("c:\\tmp\\log_" + fileName);
                t.Rollback();
                conexionBaseDatos.Close();
                return false;
            }
           
            try
            {
                // Row 1 is treated as the header, so data starts at row 2 and runs to the last
                // used row FlexCel reports, unless the blank-row limit below stops the loop
                // earlier.
                ManejoExcel.Open("c:\\tmp\\" + fileName);
                for (int i = 2; i <= ManejoExcel.RowCount; i++)
                {
                    Error = 0;
                    // Only the columns that have no else branch below are cleared here. Without
                    // this, an empty optional cell such as the phone or the PO would reuse the
                    // previous row's value in the procedure call.
                    ImpSal_Destino = ID_Pais = ID_Estado = ID_DelegacionMunicipio = ImpSal_Colonia = ImpSal_CP = ImpSal_Calle = ImpSal_Numero = ImpSal_Telefono = ImpSal_Email = ImpSal_Observaciones = ImpSal_PO = ImpSal_SalesOrder = ImpSal_Tarima = "";
                    // An empty column 1 marks a blank row. Starting from zero, ten blank rows in a
                    // row raise the counter to 10, and the eleventh blank row stops the loop, so
                    // rows after eleven consecutive blanks are never imported. Any row with column
                    // 1 filled resets the count.
                    if (ManejoExcel.GetCellValue(i, 1) == null)
                    {
                        if (errorInformacionEnBlanco == 10)
                        {
                            break;
                        }
                        errorInformacionEnBlanco++;
                    }
                    else
                    {
                        if (ManejoExcel.GetCellValue(i, 1) != null)
                        {
                            ProcedimientoAlmacen = ManejoExcel.GetCellValue(i, 1).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesario la Clave de Servicio de Almacen");
                            ErrorSave = 1;
                            Error = 1;
                        }


                        // Optional column: a blank cell becomes an empty string, which the
                        // procedure call later turns into NULL.
                        if (ManejoExcel.GetCellValue(i, 2) != null)
                        {
                            ProcedimientoDistribucion = ManejoExcel.GetCellValue(i, 2).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ProcedimientoDistribucion = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 3) != null)
                        {
                            ReferenciaER = ManejoExcel.GetCellValue(i, 3).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                         else
                        {
                            // Required columns write a message and set both flags when the cell is
                            // blank. All messages go to the same status cell, so a row missing
                            // several required values shows only the last one checked; for
                            // example, a row missing only the reference (column 3) and the product
                            // key (column 30) shows the product key message.
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesario el numero de Referencia");
                            ErrorSave = 1;
                            Error = 1;

                        }
                        if (ManejoExcel.GetCellValue(i, 4) != null)
                        {
                            ReferenciaRemision = ManejoExcel.GetCellValue(i, 4).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ReferenciaRemision = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 5) != null)
                        {
                            NumeroPedido = ManejoExcel.GetCellValue(i, 5).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                         else
                        {
                            NumeroPedido = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 6) != null)
                        {
                            // The origin warehouse in column 6 is required, while the warehouse in
                            // column 7, carrier and guide in columns 7 to 9 are optional and fall
                            // back to empty strings.
                            ID_Almacen = ManejoExcel.GetCellValue(i, 6).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                         else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesario la clave de Almacen de Origen");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 7) != null)
                        {

                            ID_AlmacenLDD = ManejoExcel.GetCellValue(i, 7).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                         else
                        {
                            ID_AlmacenLDD = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 8) != null)
                        {
                            ID_Transportista = ManejoExcel.GetCellValue(i, 8).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ID_Transportista = "";
                        }

                        if (ManejoExcel.GetCellValue(i, 9) != null)
                        {
                            NumeroGuia = ManejoExcel.GetCellValue(i, 9).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            NumeroGuia = "";
                        }
                        // Columns 10 to 13 hold the origin and destination business entities and
                        // their address keys, and all four are required.
                        if (ManejoExcel.GetCellValue(i, 10) != null)
                        {
                            ID_EntidadNegocioClienteOrigen = ManejoExcel.GetCellValue(i, 10).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                         else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesario la Entidad Origen");
                            ErrorSave = 1;
                            Error = 1;
                        }

                        if (ManejoExcel.GetCellValue(i, 11) != null)
                        {
                            ID_EntidadNegocioDireccionOrigen = ManejoExcel.GetCellValue(i, 11).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                         else
                        {
                            // Columns 11 and 13 share the same message text, so the status cell
                            // alone does not tell which address key is missing.
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesaria la Clave de Direccion de Entrega");
                            ErrorSave = 1;
                            Error = 1;
                        }

                        if (ManejoExcel.GetCellValue(i, 12) != null)
                        {
                            ID_EntidadNegocioClienteDestino = ManejoExcel.GetCellValue(i, 12).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesario la Entidad Destino");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 13) != null)
                        {
                            ID_EntidadNegocioDireccionDestino = ManejoExcel.GetCellValue(i, 13).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesaria la Clave de Direccion de Entrega");
                            ErrorSave = 1;
                            Error = 1;
                        }

                        // Columns 14 to 23 have no else branch and rely on the reset at the top of
                        // the loop to be empty when their cell is blank.
                        if (ManejoExcel.GetCellValue(i, 14) != null)
                        {
                            ImpSal_Destino = ManejoExcel.GetCellValue(i, 14).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 15) != null)
                        {
                            ID_Pais = ManejoExcel.GetCellValue(i, 15).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 16) != null)
                        {
                            ID_Estado = ManejoExcel.GetCellValue(i, 16).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 17) != null)
                        {
                            ID_DelegacionMunicipio = ManejoExcel.GetCellValue(i, 17).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 18) != null)
                        {
                            ImpSal_Colonia = ManejoExcel.GetCellValue(i, 18).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 19) != null)
                        {
                            ImpSal_CP = ManejoExcel.GetCellValue(i, 19).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 20) != null)
                        {
                            ImpSal_Calle = ManejoExcel.GetCellValue(i, 20).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 21) != null)
                        {
                            ImpSal_Numero = ManejoExcel.GetCellValue(i, 21).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 22) != null)
                        {
                            ImpSal_Telefono = ManejoExcel.GetCellValue(i, 22).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 23) != null)
                        {
                            ImpSal_Email = ManejoExcel.GetCellValue(i, 23).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 24) != null)
                        {
                            ImpSal_Contacto = ManejoExcel.GetCellValue(i, 24).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_Contacto = "";
                        }
                        // The shipment date is optional, while both commitment dates below are
                        // required.
                        if (ManejoExcel.GetCellValue(i, 25) != null)
                        {
                            ImpSal_FechaEmbarque = ManejoExcel.GetCellValue(i, 25).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_FechaEmbarque = "";
                        }

                        if (ManejoExcel.GetCellValue(i, 26) != null)
                        {
                            ImpSal_FechaCompromisoInicio = ManejoExcel.GetCellValue(i, 26).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesaria la Fecha Compromiso Inicio");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 27) != null)
                        {
                            ImpSal_FechaCompromisoTermino = ManejoExcel.GetCellValue(i, 27).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_FechaCompromisoTermino = "";
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesaria  la Fecha Compromiso termino");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 28) != null)
                        {
                            ImpSal_Observaciones = ManejoExcel.GetCellValue(i, 28).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        // The vehicle is optional; columns 36 to 41 below are optional as well,
                        // and their blanks become NULL in the call.
                        if (ManejoExcel.GetCellValue(i, 29) != null)
                        {
                            ID_Vehiculo = ManejoExcel.GetCellValue(i, 29).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ID_Vehiculo = "";
                        }

                        if (ManejoExcel.GetCellValue(i, 30) != null)
                        {
                            ImpSal_ClaveProducto = ManejoExcel.GetCellValue(i, 30).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesaria la Clave de Producto");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 31) != null)
                        {
                            ImpSal_PO = ManejoExcel.GetCellValue(i, 31).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 32) != null)
                        {
                            ImpSal_SalesOrder = ManejoExcel.GetCellValue(i, 32).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        // The quantity is passed on as the cell's ToString text; no numeric check
                        // is made here, so the stored procedure receives whatever the cell holds.
                        if (ManejoExcel.GetCellValue(i, 33) != null)
                        {
                            ImpSal_Cantidad = ManejoExcel.GetCellValue(i, 33).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ManejoExcel.SetCellValue(i, columnaerror, "Es necesaria la Cantidad Solicitada");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 34) != null)
                        {
                            ImpSal_Tarima = ManejoExcel.GetCellValue(i, 34).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        if (ManejoExcel.GetCellValue(i, 35) != null)
                        {
                            ImpSal_Lote = ManejoExcel.GetCellValue(i, 35).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_Lote = "";
                            // The lot is required, unlike the series columns that follow it.
                            ManejoExcel.SetCellValue(i, columnaerror, "El lote es un campo obligatorio");
                            ErrorSave = 1;
                            Error = 1;
                        }
                        if (ManejoExcel.GetCellValue(i, 36) != null)
                        {
                            ImpSal_Serie = ManejoExcel.GetCellValue(i, 36).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_Serie = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 37) != null)
                        {
                            ImpSal_SerieFabrica = ManejoExcel.GetCellValue(i, 37).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_SerieFabrica = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 38) != null)
                        {
                            ImpSal_SerieKit = ManejoExcel.GetCellValue(i, 38).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ImpSal_SerieKit = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 39) != null)
                        {
                            ID_Proveedor = ManejoExcel.GetCellValue(i, 39).ToString();
                            errorInformacionEnBlanco = 0;

                        }
                        else
                        {
                            ID_Proveedor = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 40) != null)
                        {
                            ImpSal_FechaRecepcion = ManejoExcel.GetCellValue(i, 40).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ImpSal_FechaRecepcion = "";
                        }
                        if (ManejoExcel.GetCellValue(i, 41) != null)
                        {
                            ID_IncidenciaOrdenEmbarque = ManejoExcel.GetCellValue(i, 41).ToString();
                            errorInformacionEnBlanco = 0;
                        }
                        else
                        {
                            ID_IncidenciaOrdenEmbarque = "";
                        }

                        // CorreoDestinatario is a class member. Unlike the other columns, a blank
                        // cell is sent as an empty quoted string rather than as NULL.
                        CorreoDestinatario = (ManejoExcel.GetCellValue(i, 42) != null ? ManejoExcel.GetCellValue(i, 42).ToString() : "");

                        // Rows with any missing required value skip the procedure call but keep
                        // their message in the log.
                        if (Error == 0)
                        {
                        
                                // Each value is trimmed; an empty result becomes NULL, and any
                                // other value is passed through EscapaSql and wrapped in single
                                // quotes. For example, an ID_Almacen cell of ' A01 ' gives
                                // @ID_Almacen = 'A01' if EscapaSql leaves it unchanged, and a
                                // blank phone gives @ImpSal_Telefono = NULL. The sheet row i goes
                                // in as @ImpSal_LineaExcel so that results can later be written
                                // back to the right row, and @ImpSal_Pedido takes the column 4
                                // value.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(IDPersona.ToString().Trim()) + "'") + ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ProcedimientoAlmacen.ToString().Trim()) + "'") + ", @ProcedimientoDistribucion = " + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ProcedimientoDistribucion.ToString().Trim()) + "'") + ", @ID_Almacen = " + (ID_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_Almacen.ToString().Trim()) + "'") + ", @ID_AlmacenLDD = " + (ID_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_AlmacenLDD.ToString().Trim()) + "'") + ", @ID_Transportista = " + (ID_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_Transportista.ToString().Trim()) + "'") + ", @ID_EntidadNegocioClienteOrigen = " + (ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_EntidadNegocioClienteOrigen.ToString().Trim()) + "'") + ", @ID_EntidadNegocioDireccionOrigen = " + (ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_EntidadNegocioDireccionOrigen.ToString().Trim()) + "'") + ", @ID_EntidadNegocioClienteDestino = " + (ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_EntidadNegocioClienteDestino.ToString().Trim()) + "'") + ", @ID_EntidadNegocioDireccionDestino = " + (ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_EntidadNegocioDireccionDestino.ToString().Trim()) + "'") + ", @ID_Pais = " + (ID_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_Pais.ToString().Trim()) + "'") + ", @ID_Estado = " + (ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_Estado.ToString().Trim()) + "'") + ", @ID_DelegacionMunicipio = " + (ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_DelegacionMunicipio.ToString().Trim()) + "'") + ", @ImpSal_Referencia = " + (ReferenciaER.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ReferenciaER.ToString().Trim()) + "'") + ", @ImpSal_Pedido = " + (ReferenciaRemision.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ReferenciaRemision.ToString().Trim()) + "'") + ", @ImpSal_Guia = " + (NumeroGuia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(NumeroGuia.ToString().Trim()) + "'") + ", @ImpSal_Colonia = " + (ImpSal_Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Colonia.ToString().Trim()) + "'") + ", @ImpSal_Calle = " + (ImpSal_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Calle.ToString().Trim()) + "'") + ", @ImpSal_Numero = " + (ImpSal_Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Numero.ToString().Trim()) + "'") + ", @ImpSal_CP = " + (ImpSal_CP.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_CP.ToString().Trim()) + "'") + ", @ImpSal_Telefono = " + (ImpSal_Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Telefono.ToString().Trim()) + "'") + ", @ImpSal_Email = " + (ImpSal_Email.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Email.ToString().Trim()) + "'") + ", @ImpSal_Contacto = " + (ImpSal_Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Contacto.ToString().Trim()) + "'") + ", @ImpSal_FechaEmbarque = " + (ImpSal_FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_FechaEmbarque.ToString().Trim()) + "'") + ", @ImpSal_FechaCompromisoInicio = " + (ImpSal_FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_FechaCompromisoInicio.ToString().Trim()) + "'") + ", @ImpSal_FechaCompromisoTermino = " + (ImpSal_FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_FechaCompromisoTermino.ToString().Trim()) + "'") + ", @ImpSal_Observaciones = " + (ImpSal_Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Observaciones.ToString().Trim()) + "'") + ", @ID_Vehiculo = " + (ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_Vehiculo.ToString().Trim()) + "'") + ", @ImpSal_ClaveProducto = " + (ImpSal_ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_ClaveProducto.ToString().Trim()) + "'") + ", @ImpSal_PO = " + (ImpSal_PO.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_PO.ToString().Trim()) + "'") + ", @ImpSal_SalesOrder = " + (ImpSal_SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_SalesOrder.ToString().Trim()) + "'") + ", @ImpSal_Cantidad = " + (ImpSal_Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Cantidad.ToString().Trim()) + "'") + ", @ImpSal_Tarima = " + (ImpSal_Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Tarima.ToString().Trim()) + "'") + ", @ImpSal_Lote = " + (ImpSal_Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Lote.ToString().Trim()) + "'") + ", @ImpSal_Serie = " + (ImpSal_Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_Serie.ToString().Trim()) + "'") + ", @ImpSal_SerieFabrica = " + (ImpSal_SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_SerieFabrica.ToString().Trim()) + "'") + ", @ImpSal_SerieKit = " + (ImpSal_SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_SerieKit.ToString().Trim()) + "'") + ", @ID_Proveedor = " + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ID_Proveedor.ToString().Trim()) + "'") + ", @ImpSal_FechaRecepcion = " + (ImpSal_FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + EscapaSql(ImpSal_FechaRecepcion.ToString().Trim()) + "'") + ", @ImpSal_LineaExcel = '" + i + "', @ImpSal_Archivo = '" + EscapaSql(fileName.ToString().Trim()) + "', @ID_IncidenciaOrdenEmbarque = " + ((ID_IncidenciaOrdenEmbarque != null && ID_IncidenciaOrdenEmbarque.Trim().Length != 0) ? "'" + EscapaSql(ID_IncidenciaOrdenEmbarque.Trim()) + "'" : "NULL") + ", @imp_CorreoDestinatario = '" + EscapaSql(CorreoDestinatario.ToString().Trim()) + "'";
                                dsError = oData.GetData(conexionBaseDatos, t);

                                // The procedure answers with a result row: error = '0' means the
                                // row was accepted, and any other value carries the reason in
                                // DescripcionError.
                                if (dsError.Tables[0].Rows.Count > 0)
                                {
                                    if (dsError.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        ManejoExcel.SetCellValue(i, columnaerror, "Datos Procesados");

                                    }
                                    else
                                    {
                                        ManejoExcel.SetCellValue(i, columnaerror, "No se Procesaron los Datos:" + dsError.Tables[0].Rows[0]["DescripcionError"].ToString());
                                        // A rejected row does not stop the loop. Later rows are
                                        // still sent so the log shows every row's outcome, but
                                        // ErrorSave forces the final rollback.
                                        ErrorSave = 1;
                                    }
                                }
                                else
                                {
                                    // An empty result set is treated as a failure of the row and
                                    // also blocks the whole file.
                                    ManejoExcel.SetCellValue(i, columnaerror, "Error al procesar los datos");
                                    ErrorSave = 1;
                                    Error = 1;
                                }
                        
                        }
                    }
                }
                // Generation runs only if every row was complete and accepted; otherwise the
                // rollback below also discards the rows that were accepted.
                if (ErrorSave == 0)
                {

                    // IDPersona is placed unquoted and without the empty-to-NULL mapping used in
                    // the row call, so an empty value produces a statement that fails and lands in
                    // the catch below.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscapaSql(fileName.ToString().Trim()) + "'";
                    // Runs on the same transaction as the row inserts, so it sees the rows just
                    // added for this file.
                    dsError = oData.GetData(conexionBaseDatos, t);
                    // An empty result from the generation step counts as failure and leads to the
                    // else branch below.
                    if (dsError.Tables[0].Rows.Count > 0)
                    {
                        // After generation, any imported row of this file with ImpSal_Consumo
                        // filled fails the import. This read has to run before the rollback,
                        // because the rows it reads exist only inside the transaction.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
                        DataSet dsSal = oData.GetData(conexionBaseDatos, t);
                        if (dsSal.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in dsSal.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the i sent for that row, so int.Parse
                                // turns it back into the sheet row whose status cell receives the
                                // ImpSal_Consumo text. For example, a stored '7' overwrites the
                                // 'Datos Procesados' on row 7.
                                ManejoExcel.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), columnaerror, row["ImpSal_Consumo"].ToString().Trim());
                            }
                            // One such row fails the whole file: everything is rolled back and row
                            // 1 notes that the exits were not generated.
                            t.Rollback();
                            conexionBaseDatos.Close();
                            ManejoExcel.SetCellValue(1, columnaerror, "No se Genero las Salidas");
                            ManejoExcel.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // The log is saved before the commit, so if Save throws, the catch
                            // below rolls back instead of committing.
                            ManejoExcel.SetCellValue(1, columnaerror, "Se generaron las Salidas");
                            ManejoExcel.Save("c:\\tmp\\log_" + fileName);
                            // After the commit, execution continues past the outer else to the
                            // final return true.
                            t.Commit();
                            conexionBaseDatos.Close();
                        }
                    }
                    else
                    {
                        ManejoExcel.SetCellValue(1, columnaerror, "No se generaron las salidas");
                        ManejoExcel.Save("c:\\tmp\\log_" + fileName);
                        t.Rollback();
                        conexionBaseDatos.Close();
                        return false;
                    }
                }
                else
                {
                    // The rollback comes first here; the per-row messages already written show
                    // which rows held up the file.
                    t.Rollback();
                    ManejoExcel.SetCellValue(1, columnaerror, "No se Realizaron la salidas");
                    ManejoExcel.Save("c:\\tmp\\log_" + fileName);
                    conexionBaseDatos.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {

                // Any exception during reading or the database calls lands here. The exception
                // text goes into row 1 of the status column, and the last statement assigned to
                // oData.Sentencia goes into the next column; that statement may belong to an
                // earlier row if the failure happened while reading cells. The work is then rolled
                // back and the log saved.
                ManejoExcel.SetCellValue(1, columnaerror, ex.ToString());
                ManejoExcel.SetCellValue(1, columnaerror + 1, oData.Sentencia.ToString());
                t.Rollback();
                conexionBaseDatos.Close();
                ManejoExcel.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // No file: the transaction is rolled back unused, and execution continues to return
            // true.
            t.Rollback();
            conexionBaseDatos.Close();
        }
        // Reached only after a commit or when no file was uploaded.
        return true;
    }
}
