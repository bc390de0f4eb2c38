/*
 * Imports outbound orders from an uploaded spreadsheet into the database and reports the outcome
 * by writing messages back into a copy of the workbook. The method saves the upload under c:\tmp,
 * opens one SQL connection and transaction, and rejects a file name already recorded in
 * melvifen_importacionSal. It then reads each data row, checks its required cells and passes the
 * row to sp_MELVIFEN_ImpSal. Only when every row was accepted does it run
 * sp_MELVIFEN_GeneraImpSalida and look for ImpSal_Consumo messages; the transaction is committed
 * only if none exist, otherwise everything is rolled back. Per-row and overall messages go to
 * column 50, and the annotated workbook is saved as log_ plus the uploaded file name.
 */
using System;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using ICSharpCode.SharpZipLib.Zip;
using System.ServiceModel;



public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Returns true when the outputs were generated and committed, and also when the upload control
    /// holds no file. Returns false for a file name already imported, any row error, a generation
    /// step that returns nothing or leaves consumo messages, or an exception. Entidad and
    /// servidorpro select the database, and IDPersona is passed as the user to both stored
    /// procedures.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_VALMEVIO(String Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, global::System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // Each of these holds one spreadsheet column of the current row. They live outside the row
        // loop, so optional ones are reset to empty when their cell is blank. Required ones are
        // left as they were, because a blank required cell keeps the row from being sent at all.
        string procedimientoalmacen = "";
        string procedimientodistribucion = "";
        string claveorigen = "";
        string pedido = "";
        string columna5 = "";
        string id_almacen = "";
        string id_almacenldd = "";
        string transportista = "";
        string guia = "";

        string id_entidadnegocioclienteorigen = "";
        string id_entidadnegocioDireccionorigen = "";
        string id_entidadnegocioclientedestino = "";
        string id_entidadnegocioDirecciondestino = "";
        string columna14 = "";
        string id_pais = "";
        string id_estado = "";

        string id_DelegacionMunicipio = "";
        string colonia = "";
        string codigopostal = "";
        string calle = "";
        string numero = "";
        string telefono = "";
        string email = "";
        string contacto = "";
        string fechaembarque = "";
        string fechacompromisoinicio = "";
        string fechacompromisotermino = "";
        string observaciones = "";
        string id_vehiculo = "";
        string claveproducto = "";
        string po = "";
        string salesorder = "";
        string cantidad = "";
        string tarima = "";
        string lote = "";
        string serie = "";
        string seriefabrica = "";
        string seriekit = "";
        string id_proveedor = "";
        string fecharecepcion = "";
        string id_incidencia = "";
        // Column that receives every status message: the per-row result on each data row and the
        // overall result on row 1. The catch block also uses the next column, 51, for the last SQL
        // statement built.
        int columnalog = 50;
        // Reused for the duplicate check, each row's procedure result and the generation step;
        // only Tables[0] is read each time.
        DataSet dsResultado = new DataSet();
        // Holds the rows of this file that the generation step marked with an ImpSal_Consumo text.
        DataSet dsConsumo;

        // Folder for both the saved upload and the log copy; TempDir becomes the full upload path
        // once the file name is appended.
        string TempDir = "c:\\tmp\\";
        // error marks the whole file as failed and decides the rollback after the loop; error2
        // marks only the current row and keeps it from being sent; consecutivoerror2 counts
        // back-to-back rows whose first cell is empty.
        int error = 0;
        int error2 = 0;
        int consecutivoerror2 = 0;
        // The connection string is built from the server and entity names and kept in the shared
        // str_cnx field before the connection is opened with it.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());


        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        // One transaction spans the duplicate check, every row insert and the generation step, so
        // the import is all or nothing: any exit that rolls back also discards the rows already
        // sent for this file.
        IDbTransaction IDTransaccion = cnx.BeginTransaction();



        // With no uploaded file nothing is read; the else branch only rolls back the unused
        // transaction and closes the connection, and the method still returns true.
        if (fuLEnt.HasFile)
        {
            // fileName is a shared field; the same value names the saved upload, is the key stored
            // in ImpSal_Archivo for every row, and forms the log file name.
            fileName = fuLEnt.FileName;
            TempDir = TempDir + fileName;
            // The upload is written to c:\tmp under its own name, replacing any earlier upload
            // with that name, and is opened from there below.
            fuLEnt.SaveAs(TempDir);
            //aqui ir por los renglones y tomar los datos
            FlexCel.XlsAdapter.XlsFile Archivo1 = new FlexCel.XlsAdapter.XlsFile(true);

            
            // A file name already present in ImpSal_Archivo means this workbook was imported
            // before. Single quotes in the name are doubled so it stays one SQL string literal;
            // for example a'b.xlsx is sent as 'a''b.xlsx'.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            dsResultado = oData.GetData(cnx, IDTransaccion);
            // This check sits outside the try block, so a failure here is not written to the log.
            // On a match the workbook is opened only to stamp the message in row 1 and save the
            // log copy; no data row is processed.
            if (dsResultado.Tables[0].Rows.Count > 0)
            {
                Archivo1.Open("c:\\tmp\\" + fileName);

                Archivo1.SetCellValue(1, columnalog, "Anteriormente ya fue procesado este archivo");

                Archivo1.Save("c:\\tmp\\" + "log_" + fileName);
                // Nothing has been written yet, but the transaction is still rolled back and the
                // connection closed before returning false.
                IDTransaccion.Rollback();
                cnx.Close();
                return false;

            }


            try
            {
                Archivo1.Open("c:\\tmp\\" + fileName);
                // Row 1 is kept for headers and the overall status, so data starts at row 2 and
                // runs to the last used row that FlexCel reports.
                for (int f = 2; f <= Archivo1.RowCount; f++)
                {
                    // Cleared for each row so a missing cell on one row does not keep the next row
                    // from being sent.
                    error2 = 0;
                    // A row with an empty first cell is skipped. Each such row raises the counter,
                    // and when it already stands at 10 the next empty row ends the loop. Eleven
                    // blank rows in a row therefore stop the scan before RowCount is reached. A
                    // row with a first cell resets the count to 0.
                    if (Archivo1.GetCellValue(f, 1) == null)
                    {
                        if (consecutivoerror2 == 10)
                        {
                            break;
                        }
                        else
                        {
                            consecutivoerror2 = consecutivoerror2 + 1;
                        }
                    }
                    else
                    {
                        if (Archivo1.GetCellValue(f, 1) != null)
                        {
                            // Columns 1 to 41 are read in order. Each required column that is
                            // blank writes its message to column 50 and sets both error flags.
                            // When several required cells are blank, each message overwrites the
                            // last, so only the message of the right-most missing column remains
                            // in the log.
                            procedimientoalmacen = Archivo1.GetCellValue(f, 1).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            Archivo1.SetCellValue(f, columnalog, "Es necesario la Clave de Servicio de Almacen");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 2) != null)
                        {
                            // Optional cells are reset to empty when blank because the variables
                            // outlive the row; without this a blank cell would reuse the previous
                            // row's value.
                            procedimientodistribucion = Archivo1.GetCellValue(f, 2).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            procedimientodistribucion = "";
                        }
                        if (Archivo1.GetCellValue(f, 3) != null)
                        {
                            claveorigen = Archivo1.GetCellValue(f, 3).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            // The reference is required; it is sent as @ImpSal_Referencia.
                            Archivo1.SetCellValue(f, columnalog, "Es necesario el numero de Referencia");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 4) != null)
                        {
                            pedido = Archivo1.GetCellValue(f, 4).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            pedido = "";
                        }
                        if (Archivo1.GetCellValue(f, 5) != null)
                        {
                            columna5 = Archivo1.GetCellValue(f, 5).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            columna5 = "";
                        }
                        if (Archivo1.GetCellValue(f, 6) != null)
                        {
                            id_almacen = Archivo1.GetCellValue(f, 6).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            // The origin warehouse is required and goes to @ID_Almacen; column 7,
                            // sent as @ID_AlmacenLDD, is optional.
                            Archivo1.SetCellValue(f, columnalog, "Es necesario la clave de Almacen de Origen");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 7) != null)
                        {
                            id_almacenldd = Archivo1.GetCellValue(f, 7).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            id_almacenldd = "";
                        }

                        if (Archivo1.GetCellValue(f, 8) != null)
                        {
                            transportista = Archivo1.GetCellValue(f, 8).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            transportista = "";
                        }
                        if (Archivo1.GetCellValue(f, 9) != null)
                        {
                            guia = Archivo1.GetCellValue(f, 9).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            guia = "";
                        }
                        if (Archivo1.GetCellValue(f, 10) != null)
                        {
                            id_entidadnegocioclienteorigen = Archivo1.GetCellValue(f, 10).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            // Columns 10 to 13 give origin and destination entity and address, and
                            // all four are required.
                            Archivo1.SetCellValue(f, columnalog, "Es necesario la Entidad Origen");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 11) != null)
                        {
                            id_entidadnegocioDireccionorigen = Archivo1.GetCellValue(f, 11).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            Archivo1.SetCellValue(f, columnalog, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 12) != null)
                        {
                            id_entidadnegocioclientedestino = Archivo1.GetCellValue(f, 12).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            Archivo1.SetCellValue(f, columnalog, "Es necesario la Entidad Destino");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 13) != null)
                        {
                            id_entidadnegocioDirecciondestino = Archivo1.GetCellValue(f, 13).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            Archivo1.SetCellValue(f, columnalog, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 14) != null)
                        {
                            columna14 = Archivo1.GetCellValue(f, 14).ToString();
                            consecutivoerror2 = 0;
                        }

                        if (Archivo1.GetCellValue(f, 15) != null)
                        {
                            id_pais = Archivo1.GetCellValue(f, 15).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            id_pais = "";
                        }

                        if (Archivo1.GetCellValue(f, 16) != null)
                        {
                            id_estado = Archivo1.GetCellValue(f, 16).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            id_estado = "";
                        }

                        if (Archivo1.GetCellValue(f, 17) != null)
                        {
                            id_DelegacionMunicipio = Archivo1.GetCellValue(f, 17).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            id_DelegacionMunicipio = "";
                        }

                        if (Archivo1.GetCellValue(f, 18) != null)
                        {
                            colonia = Archivo1.GetCellValue(f, 18).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            colonia = "";
                        }

                        if (Archivo1.GetCellValue(f, 19) != null)
                        {
                            codigopostal = Archivo1.GetCellValue(f, 19).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            codigopostal = "";
                        }

                        if (Archivo1.GetCellValue(f, 20) != null)
                        {
                            calle = Archivo1.GetCellValue(f, 20).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            calle = "";
                        }

                        if (Archivo1.GetCellValue(f, 21) != null)
                        {
                            numero = Archivo1.GetCellValue(f, 21).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            numero = "";
                        }

                        if (Archivo1.GetCellValue(f, 22) != null)
                        {
                            telefono = Archivo1.GetCellValue(f, 22).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            telefono = "";
                        }

                        if (Archivo1.GetCellValue(f, 23) != null)
                        {
                            email = Archivo1.GetCellValue(f, 23).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            email = "";
                        }

                        if (Archivo1.GetCellValue(f, 24) != null)
                        {
                            contacto = Archivo1.GetCellValue(f, 24).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            contacto = "";
                        }
                        if (Archivo1.GetCellValue(f, 25) != null)
                        {
                            // Dates are passed as the text of whatever value the cell holds; no
                            // date parsing or format check is done here.
                            fechaembarque = Archivo1.GetCellValue(f, 25).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            fechaembarque = "";
                        }

                        if (Archivo1.GetCellValue(f, 26) != null)
                        {
                            fechacompromisoinicio = Archivo1.GetCellValue(f, 26).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            // Both commitment dates, columns 26 and 27, are required, while the
                            // shipping date in column 25 is optional.
                            Archivo1.SetCellValue(f, columnalog, "Es necesaria la Fecha Compromiso Inicio");
                            error = 1;
                            error2 = 1;
                        }

                        if (Archivo1.GetCellValue(f, 27) != null)
                        {
                            fechacompromisotermino = Archivo1.GetCellValue(f, 27).ToString();
                            consecutivoerror2 = 0;
                        }

                        else
                        {
                            fechacompromisotermino = "";
                            Archivo1.SetCellValue(f, columnalog, "Es necesaria  la Fecha Compromiso termino");
                            error = 1;
                            error2 = 1;
                        }

                        if (Archivo1.GetCellValue(f, 28) != null)
                        {
                            observaciones = Archivo1.GetCellValue(f, 28).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            observaciones = "";
                        }


                        if (Archivo1.GetCellValue(f, 29) != null)
                        {
                            id_vehiculo = Archivo1.GetCellValue(f, 29).ToString();
                            consecutivoerror2 = 0;
                        }

                        else
                        {
                            id_vehiculo = "";
                        }
                        if (Archivo1.GetCellValue(f, 30) != null)
                        {
                            claveproducto = Archivo1.GetCellValue(f, 30).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            // The product key is required; it is sent as @ImpSal_ClaveProducto.
                            Archivo1.SetCellValue(f, columnalog, "Es necesaria la Clave de Producto");
                            error = 1;
                            error2 = 1;
                        }

                        if (Archivo1.GetCellValue(f, 31) != null)
                        {
                            po = Archivo1.GetCellValue(f, 31).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            po = "";
                        }

                        if (Archivo1.GetCellValue(f, 32) != null)
                        {
                            salesorder = Archivo1.GetCellValue(f, 32).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            salesorder = "";
                        }

                        if (Archivo1.GetCellValue(f, 33) != null)
                        {
                            // The quantity is sent as text with no numeric check here; a rejection
                            // by the procedure comes back through its error column.
                            cantidad = Archivo1.GetCellValue(f, 33).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            Archivo1.SetCellValue(f, columnalog, "Es necesaria la Cantidad Solicitada");
                            error = 1;
                            error2 = 1;
                        }

                        if (Archivo1.GetCellValue(f, 34) != null)
                        {
                            tarima = Archivo1.GetCellValue(f, 34).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            tarima = "";
                        }
                        if (Archivo1.GetCellValue(f, 35) != null)
                        {
                            lote = Archivo1.GetCellValue(f, 35).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            lote = "";
                            // The lot is required, while the serial columns 36 to 38 are optional.
                            Archivo1.SetCellValue(f, columnalog, "El lote es un campo obligatorio");
                            error = 1;
                            error2 = 1;
                        }
                        if (Archivo1.GetCellValue(f, 36) != null)
                        {
                            serie = Archivo1.GetCellValue(f, 36).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            serie = "";
                        }
                        if (Archivo1.GetCellValue(f, 37) != null)
                        {
                            seriefabrica = Archivo1.GetCellValue(f, 37).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            seriefabrica = "";
                        }
                        if (Archivo1.GetCellValue(f, 38) != null)
                        {
                            seriekit = Archivo1.GetCellValue(f, 38).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            seriekit = "";
                        }
                        if (Archivo1.GetCellValue(f, 39) != null)
                        {
                            id_proveedor = Archivo1.GetCellValue(f, 39).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            id_proveedor = "";
                        }
                        if (Archivo1.GetCellValue(f, 40) != null)
                        {
                            fecharecepcion = Archivo1.GetCellValue(f, 40).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            fecharecepcion = "";
                        }

                        if (Archivo1.GetCellValue(f, 41) != null)
                        {
                            // Column 41 is optional, and the incidence value is checked again for
                            // null when the statement is built.
                            id_incidencia = Archivo1.GetCellValue(f, 41).ToString();
                            consecutivoerror2 = 0;
                        }
                        else
                        {
                            id_incidencia = "";
                        }
                        //correo
                        CorreoDestinatario= Archivo1.GetCellValue(f, 42) != null ? Archivo1.GetCellValue(f, 42).ToString() : "";

                        // Only rows with all required cells reach the stored procedure. A skipped
                        // row has already set error, so the file will be rolled back after the
                        // loop, but the remaining rows are still checked so their messages appear
                        // in the log.
                        if (error2 == 0)
                        {
                            // Every value is trimmed; an empty one is sent as the bare word NULL,
                            // and any other is wrapped in single quotes with inner quotes doubled,
                            // so a lote of ' A'7 ' becomes 'A''7' and a blank telefono becomes
                            // NULL. @ImpSal_LineaExcel carries the spreadsheet row number so later
                            // results can be written back to the same row, and @ImpSal_Archivo
                            // ties the row to this file. Unlike the others, the recipient email
                            // from column 42 is always sent quoted, as '' when blank.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ProcedimientoAlmacen = " + (procedimientoalmacen.ToString().Trim().Length == 0 ? "NULL" : "'" +
                                procedimientoalmacen.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoDistribucion = " +
                                (procedimientodistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + procedimientodistribucion.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Almacen = " +
                                (id_almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + id_almacen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_AlmacenLDD = " +
                                (id_almacenldd.ToString().Trim().Length == 0 ? "NULL" : "'" + id_almacenldd.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Transportista = " +
                                (transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + transportista.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteOrigen = " +
                                 (id_entidadnegocioclienteorigen.ToString().Trim().Length == 0 ? "NULL" : "'" + id_entidadnegocioclienteorigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionOrigen = " +
                                 (id_entidadnegocioDireccionorigen.ToString().Trim().Length == 0 ? "NULL" : "'" + id_entidadnegocioDireccionorigen.ToString().Trim().Replace("'", "''") + "'") +
                                 ", @ID_EntidadNegocioClienteDestino = " + (id_entidadnegocioclientedestino.ToString().Trim().Length == 0 ? "NULL" : "'" + id_entidadnegocioclientedestino.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ID_EntidadNegocioDireccionDestino = " + (id_entidadnegocioDirecciondestino.ToString().Trim().Length == 0 ? "NULL" : "'" + id_entidadnegocioDirecciondestino.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ID_Pais = " + (id_pais.ToString().Trim().Length == 0 ? "NULL" : "'" + id_pais.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ID_Estado = " + (id_estado.ToString().Trim().Length == 0 ? "NULL" : "'" + id_estado.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ID_DelegacionMunicipio = " + (id_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + id_DelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ImpSal_Referencia = " + (claveorigen.ToString().Trim().Length == 0 ? "NULL" : "'" + claveorigen.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ImpSal_Pedido = " + (pedido.ToString().Trim().Length == 0 ? "NULL" : "'" +
                                pedido.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Guia = " + (guia.ToString().Trim().Length == 0 ? "NULL" : "'" + guia.ToString().Trim().Replace("'", "''") + "'") + 
                                ", @ImpSal_Colonia = " + (colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + colonia.ToString().Trim().Replace("'", "''") + "'") +
                                 ", @ImpSal_Calle = " + (calle.ToString().Trim().Length == 0 ? "NULL" : "'" + calle.ToString().Trim().Replace("'", "''") + "'") +
                                ", @ImpSal_Numero = " + (numero.ToString().Trim().Length == 0 ? "NULL" : "'" + numero.ToString().Trim().Replace("'", "''") + "'") +
                                  ", @ImpSal_CP = " + (codigopostal.ToString().Trim().Length == 0 ? "NULL" : "'" + codigopostal.ToString().Trim().Replace("'", "''") + "'") +
                                   ", @ImpSal_Telefono = " + (telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + telefono.ToString().Trim().Replace("'", "''") + "'") +
                                    ", @ImpSal_Email = " + (email.ToString().Trim().Length == 0 ? "NULL" : "'" + email.ToString().Trim().Replace("'", "''") + "'") +
                                      ", @ImpSal_Contacto = " + (contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + contacto.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_FechaEmbarque = " + (fechaembarque.ToString().Trim().Length == 0 ? "NULL" : "'" + fechaembarque.ToString().Trim().Replace("'", "''") + "'") +
                                         ", @ImpSal_FechaCompromisoInicio = " + (fechacompromisoinicio.ToString().Trim().Length == 0 ? "NULL" : "'" + fechacompromisoinicio.ToString().Trim().Replace("'", "''") + "'") +
                                          ", @ImpSal_FechaCompromisoTermino = " + (fechacompromisotermino.ToString().Trim().Length == 0 ? "NULL" : "'" + fechacompromisotermino.ToString().Trim().Replace("'", "''") + "'") +
                                            ", @ImpSal_Observaciones = " + (observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + observaciones.ToString().Trim().Replace("'", "''") + "'") +
                                              ", @ID_Vehiculo = " + (id_vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + id_vehiculo.ToString().Trim().Replace("'", "''") + "'") +
                                                 ", @ImpSal_ClaveProducto = " + (claveproducto.ToString().Trim().Length == 0 ? "NULL" : "'" + claveproducto.ToString().Trim().Replace("'", "''") + "'") +
                                                    ", @ImpSal_PO = " + (po.ToString().Trim().Length == 0 ? "NULL" : "'" + po.ToString().Trim().Replace("'", "''") + "'") +
                                                     ", @ImpSal_SalesOrder = " + (salesorder.ToString().Trim().Length == 0 ? "NULL" : "'" + salesorder.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Cantidad = " + (cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + cantidad.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Tarima = " + (tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + tarima.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Lote = " + (lote.ToString().Trim().Length == 0 ? "NULL" : "'" + lote.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_Serie = " + (serie.ToString().Trim().Length == 0 ? "NULL" : "'" + serie.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_SerieFabrica = " + (seriefabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + seriefabrica.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_SerieKit = " + (seriekit.ToString().Trim().Length == 0 ? "NULL" : "'" + seriekit.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ID_Proveedor = " + (id_proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + id_proveedor.ToString().Trim().Replace("'", "''") + "'") +
                                                         ", @ImpSal_FechaRecepcion = " + (fecharecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + fecharecepcion.ToString().Trim().Replace("'", "''") + "'") +
                                                           ", @ImpSal_LineaExcel = '" + f +
                                    "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") +
                                    "', @ID_IncidenciaOrdenEmbarque = " + ((id_incidencia != null && id_incidencia.Trim().Length != 0) ? "'" + id_incidencia.Trim().Replace("'", "''") + "'" : "NULL") +
                                     ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";


                            // The procedure runs inside the shared transaction, so its changes are
                            // visible to later queries on this connection but are undone by any
                            // rollback.
                            dsResultado = oData.GetData(cnx, IDTransaccion);
                            if (dsResultado.Tables[0].Rows.Count > 0)
                            {
                                // Only the first result row is read. An error value of "0" means
                                // accepted; anything else puts the procedure's DescripcionError
                                // text into the log and fails the file without stopping the loop.
                                if (dsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    // A consumo message from the generation step can later
                                    // overwrite this text on the same row.
                                    Archivo1.SetCellValue(f, columnalog, "Datos Procesados");
                                }
                                else
                                {
                                    Archivo1.SetCellValue(f, columnalog, "No se Procesaron los Datos:" + dsResultado.Tables[0].Rows[0][
                                        "DescripcionError"].ToString());
                                    error = 1;
                                }
                            }
                            else
                            {
                                // An empty result is also treated as a failure for this row and
                                // for the file.
                                Archivo1.SetCellValue(f, columnalog, "Error al procesar los datos");
                                error = 1;
                                error2 = 1;
                            }

                        }
                    }


                }

                // Generation runs only when no row failed; otherwise every insert is rolled back
                // and the overall reason is left in row 1.
                if (error == 0)
                {
                    // The user and file name are passed as two positional quoted arguments; the
                    // file name is the same trimmed, quote-doubled value stored in @ImpSal_Archivo
                    // for each row.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";

                    dsResultado = oData.GetData(cnx, IDTransaccion);

                    // An empty result from the generation step is treated as failure and rolls
                    // everything back.
                    if (dsResultado.Tables[0].Rows.Count > 0)
                    {
                        // Rows of this file that now carry an ImpSal_Consumo text are read back on
                        // the same connection and transaction, so changes made by the procedures
                        // above are visible here.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) " +
                        "where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        dsConsumo = oData.GetData(cnx, IDTransaccion);
                        if (dsConsumo.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in dsConsumo.Tables[0].Rows)
                            {
                                Archivo1.SetCellValue(int.Parse( row["ImpSal_LineaExcel"].ToString().Trim()), columnalog, row["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The rollback discards every row insert and the generation work, so
                            // the file can be fixed and uploaded again under the same name.
                            IDTransaccion.Rollback();
                            cnx.Close();
                            // Row 1 is stamped after the per-row messages so the log shows both
                            // the overall result and the reason on each affected row.
                            Archivo1.SetCellValue(1, columnalog, "No se Genero las Salidas");
                            Archivo1.Save("c:\\tmp\\" + "log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // Success path: the log is saved before Commit, and execution then
                            // falls through to return true.
                            Archivo1.SetCellValue(1, columnalog, "Se generaron las Salidas");
                            Archivo1.Save("c:\\tmp\\" + "log_" + fileName); ;
                            IDTransaccion.Commit();
                            cnx.Close();
                        }

                    }
                    else
                    {
                        // A generation step that returns no rows writes no per-row detail; only
                        // row 1 records the failure.
                        Archivo1.SetCellValue(1, columnalog, "No se generaron las salidas");
                        Archivo1.Save("c:\\tmp\\" + "log_" + fileName);
                        IDTransaccion.Rollback();
                        cnx.Close();
                        return false;
                    }

                }
                else
                {
                    // At least one row failed its checks or was refused by the procedure, so all
                    // inserted rows are discarded and the per-row messages explain why.
                    IDTransaccion.Rollback();
                    Archivo1.SetCellValue(1, columnalog, "No se Realizaron la salidas");
                    Archivo1.Save("c:\\tmp\\" + "log_" + fileName);
                    cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {

                // The full exception text goes to row 1, column 50, replacing any overall status,
                // and the last SQL statement built goes to column 51 to show which step failed.
                Archivo1.SetCellValue(1, columnalog, ex.ToString());
                Archivo1.SetCellValue(1, (columnalog + 1), oData.Sentencia.ToString());
                // The rollback comes before the log is saved, so an error while saving the log
                // still leaves the database unchanged.
                IDTransaccion.Rollback();
                cnx.Close();
                Archivo1.Save("c:\\tmp\\" +
                                        "log_"
                                        + fileName);

                return false;

            }

        }
        else
        {
            IDTransaccion.Rollback();
            cnx.Close();
        }

        // Reached after a commit, or when no file was uploaded.
        return true;

    }



}
