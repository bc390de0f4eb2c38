/*
 * Imports a spreadsheet of outbound orders and writes a per-row status log back into a copy of
 * that spreadsheet. The upload is saved to disk and rejected if its file name was already
 * imported. Each data row is then checked for required columns and sent to sp_MELVIFEN_ImpSal.
 * Only when no row failed does sp_MELVIFEN_GeneraImpSalida run, and any row that then reports a
 * consumption message makes the whole import roll back. All database work shares one connection
 * and one transaction, which is either committed once at the end or rolled back on any failure.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    #region "modifico"

    #endregion

    #region "Evnenor"

    /// <summary>
    /// Doubles every single quote so the value can sit inside a quoted T-SQL literal built by
    /// string concatenation. A null input returns null rather than throwing. For example, O'Brien
    /// becomes O''Brien.
    /// </summary>
    private static string TextoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true only when the import committed or when no file was uploaded; every failure
    /// returns false. Results are reported in a log workbook rather than to the caller. Uses the
    /// members str_cnx, fileName, oData and CorreoDestinatario, so calls on the same instance must
    /// not overlap.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_JH(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, string servidorpro)
    {
        string programaalmacen = "";
        string programadistribucion = "";
        string referencia = "";
        string guia = "";
        string proveedor = "";
        string sapid = "";
        string clavecliente = "";
        string clavedirdestino = "";
        string almacen = "";
        string lpn = "";
        string transportista = "";
        string iddestino = "";
        string iddesdirdest = "";
        string idpais = "";
        string idestado = "";
        string iddelegmunicipio = "";
        string colonia = "";
        string calle = "";
        string numero = "";
        string cp = "";
        string cantidadsoli = "";
        string cantidadsurtir = "";
        string cantidadembarque = "";
        string telefono = "";
        string email = "";
        string contacto = "";
        string fechaembarque = "";
        string fcompromisoini = "";
        string fcompromisotermino = "";
        string observaciones = "";
        string idvehiculo = "";
        string po = "";
        string so = "";
        string tarima = "";
        string lote = "";
        string serie = "";
        string nserie = "";
        string nkit = "";
        string idproveedor = "";
        string fecharecepcion = "";
        string clave = "";

        // Column 50 of the workbook receives the status text. Row 1 holds the overall result and
        // each data row holds its own result.
        int column = 50;
        DataSet oDataSet = new DataSet();
        // The uploaded file is stored in this temp folder under its own name, so a later upload
        // with the same name overwrites the stored copy.
        string ruta = "c:\\tmp\\";
        // error stays 1 for the whole file once any row fails, which blocks the final generation
        // step. errordata applies only to the current row and decides whether that row is sent to
        // the database. break10 counts consecutive rows whose first column is empty.
        int error = 0;
        int errordata = 0;
        int break10 = 0;

        // The connection string is built from the trimmed server and entity names and kept in the
        // str_cnx member.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        // The transaction starts before the upload is even checked, so every exit path below must
        // roll back or commit it and close the connection.
        IDbTransaction Trans = cnx.BeginTransaction();
        
        // Without a file, execution goes to the final else branch, which rolls back the empty
        // transaction and still returns true.
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            ruta += fileName;
            // The file is saved to disk first so FlexCel can open it from the path both for the
            // duplicate message and for the row scan.
            fuLEnt.SaveAs(ruta);
           
            XlsFile xls = new XlsFile(true);
            // A file name already present in melvifen_importacionSal counts as already imported.
            // The query runs inside the open transaction.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
            oDataSet = oData.GetData(cnx, Trans);
            if (oDataSet.Tables[0].Rows.Count > 0)
            {
                xls.Open(ruta);
                // On a duplicate, the rejection note goes into row 1, column 50 of the uploaded
                // sheet. The sheet is then saved as log_ plus the file name in the same folder,
                // and nothing is written to the database.
                xls.SetCellValue(1, column, "Anteriormente ya fue procesado este archivo");
                xls.Save("c" + ":\\tmp\\log_" + fileName);
                Trans.Rollback();
                cnx.Close();
                return false;
            }

            try
            {
                xls.Open(ruta);

                // Row 1 is treated as a header, so scanning starts at row 2. The loop ends at
                // RowCount or earlier through the empty-row counter.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    errordata = 0;
                    // Optional columns that have no else branch below are cleared here. Every
                    // other value is either set to an empty string in its else branch or, when
                    // missing, marks the row with errordata. As a result, a value from an earlier
                    // row never reaches the procedure.
                    idpais = idestado = iddelegmunicipio = colonia = calle = numero = cp = telefono = email = contacto = idvehiculo = tarima = cantidadsoli = cantidadsurtir = "";
                    //programaalmacen
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        // Trace: each empty row increments break10 from 0 up to 10. The 11th
                        // consecutive row with an empty first column sees break10 equal to 10 and
                        // stops the scan. Any filled row resets the counter to 0, so isolated
                        // blank rows are skipped and processing continues.
                        if (break10 == 10)
                        {
                            break;
                        }
                        else
                        {
                            break10 = break10 + 1;
                        }
                    }
                    else
                    {
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            // Column 1 is filled on this branch, which also restarts the empty-row
                            // count.
                            programaalmacen = xls.GetCellValue(i, 1).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesario la Clave de Servicio de Almacen");
                            error = 1;
                            errordata = 1;
                        }
                        //programadistribucion
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            // Optional columns such as this one fall back to an empty string. The
                            // procedure call later turns an empty string into SQL NULL.
                            programadistribucion = xls.GetCellValue(i, 2).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            programadistribucion = "";
                        }
                        //referencia
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            referencia = xls.GetCellValue(i, 3).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            // A required column that is missing writes its message to column 50
                            // and flags both the file and the row. Later messages in the same row
                            // overwrite the cell. For example, a row missing both column 3 and
                            // column 6 shows only the column 6 message.
                            xls.SetCellValue(i, column, "Es necesario el numero de Referencia");
                            error = 1;
                            errordata = 1;
                        }
                        //guia
                        if (xls.GetCellValue(i, 4) != null)
                        {
                            guia = xls.GetCellValue(i, 4).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            guia = "";
                        }
                        //proveedor
                        if (xls.GetCellValue(i, 5) != null)
                        {
                            proveedor = xls.GetCellValue(i, 5).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            proveedor = "";
                        }
                        //sapid
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            sapid = xls.GetCellValue(i, 6).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesario la clave de Almacen de Origen");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 7) != null)
                        {
                            clavecliente = xls.GetCellValue(i, 7).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            clavecliente = "";
                        }
                        if (xls.GetCellValue(i, 8) != null)
                        {
                            clavedirdestino = xls.GetCellValue(i, 8).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            clavedirdestino = "";
                        }
                        if (xls.GetCellValue(i, 9) != null)
                        {
                            almacen = xls.GetCellValue(i, 9).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            almacen = "";
                        }
                        if (xls.GetCellValue(i, 10) != null)
                        {
                            lpn = xls.GetCellValue(i, 10).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesario la Entidad Origen");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            transportista = xls.GetCellValue(i, 11).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            iddestino = xls.GetCellValue(i, 12).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesario la Entidad Destino");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            iddesdirdest = xls.GetCellValue(i, 13).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            // Columns 14 through 23 have no else branch. An empty cell leaves the
                            // empty string set by the reset at the top of the loop.
                            idpais = xls.GetCellValue(i, 14).ToString();
                            break10 = 0;
                        }
                        
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            idestado = xls.GetCellValue(i, 15).ToString();
                            break10 = 0;
                        }
                        
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            iddelegmunicipio = xls.GetCellValue(i, 16).ToString();
                            break10 = 0;
                        }
        
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            colonia = xls.GetCellValue(i, 17).ToString();
                            break10 = 0;
                        }
                        
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            calle = xls.GetCellValue(i, 18).ToString();
                            break10 = 0;
                        }
                       
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            numero = xls.GetCellValue(i, 19).ToString();
                            break10 = 0;
                        }
                        
                        if (xls.GetCellValue(i, 20) != null)
                        {
                            cp = xls.GetCellValue(i, 20).ToString();
                            break10 = 0;
                        }
                       
                        if (xls.GetCellValue(i, 21) != null)
                        {
                            telefono = xls.GetCellValue(i, 21).ToString();
                            break10 = 0;
                        }
                        
                        if (xls.GetCellValue(i, 22) != null)
                        {
                            email = xls.GetCellValue(i, 22).ToString();
                            break10 = 0;
                        }
                       
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            contacto = xls.GetCellValue(i, 23).ToString();
                            break10 = 0;
                        }
                       
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            // Dates and quantities are taken as the cell value's ToString text.
                            // They are not parsed or validated here, so any conversion happens in
                            // the stored procedure.
                            fechaembarque = xls.GetCellValue(i, 24).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            fechaembarque = "";
                        }
                        if (xls.GetCellValue(i, 25) != null)
                        {
                            fcompromisoini = xls.GetCellValue(i, 25).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            fcompromisoini = "";
                        }
                        if (xls.GetCellValue(i, 26) != null)
                        {
                            fcompromisotermino = xls.GetCellValue(i, 26).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesaria la Fecha Compromiso Inicio");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            // Column 27 is required: when it is missing, the value is cleared and
                            // the row is flagged in the same way.
                            observaciones = xls.GetCellValue(i, 27).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            observaciones = "";
                            xls.SetCellValue(i, column, "Es necesaria  la Fecha Compromiso termino");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 28) != null)
                        {
                            idvehiculo = xls.GetCellValue(i, 28).ToString();
                            break10 = 0;
                        }
                       
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            po = xls.GetCellValue(i, 29).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            po = "";
                        }
                        if (xls.GetCellValue(i, 30) != null)
                        {
                            so = xls.GetCellValue(i, 30).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesaria la Clave de Producto");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 31) != null)
                        {
                            tarima = xls.GetCellValue(i, 31).ToString();
                            break10 = 0;
                        }
                      
                        if (xls.GetCellValue(i, 32) != null)
                        {
                            cantidadsoli = xls.GetCellValue(i, 32).ToString();
                            break10 = 0;
                        }
                       
                        if (xls.GetCellValue(i, 33) != null)
                        {
                            cantidadembarque = xls.GetCellValue(i, 33).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, column, "Es necesaria la Cantidad Solicitada");
                            error = 1;
                            errordata = 1;
                        }
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            cantidadsurtir = xls.GetCellValue(i, 34).ToString();
                            break10 = 0;
                        }
                      
                        if (xls.GetCellValue(i, 35) != null)
                        {
                            lote = xls.GetCellValue(i, 35).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            lote = "";
                           
                                // The lot column is required, so a blank lot blocks the row from
                                // being sent.
                                xls.SetCellValue(i, column, "El lote es un campo obligatorio");
                                error = 1;
                                errordata = 1;
                            
                        }
                        if (xls.GetCellValue(i, 36) != null)
                        {
                            serie = xls.GetCellValue(i, 36).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            serie = "";
                        }
                        if (xls.GetCellValue(i, 37) != null)
                        {
                            nserie = xls.GetCellValue(i, 37).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            nserie = "";
                        }
                        if (xls.GetCellValue(i, 38) != null)
                        {
                            nkit = xls.GetCellValue(i, 38).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            nkit = "";
                        }
                        if (xls.GetCellValue(i, 39) != null)
                        {
                            idproveedor = xls.GetCellValue(i, 39).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            idproveedor = "";
                        }
                        if (xls.GetCellValue(i, 40) != null)
                        {
                            fecharecepcion = xls.GetCellValue(i, 40).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            fecharecepcion = "";
                        }
                        if (xls.GetCellValue(i, 41) != null)
                        {
                            clave = xls.GetCellValue(i, 41).ToString();
                            break10 = 0;
                        }
                        else
                        {
                            clave = "";
                        }

                        // Column 42 is stored in the CorreoDestinatario member, and an empty cell
                        // becomes an empty string. Unlike the other values, it is always sent as a
                        // quoted literal, never as NULL.
                        CorreoDestinatario = (xls.GetCellValue(i, 42) != null ? xls.GetCellValue(i, 42).ToString() : "");
                        
                        // Only rows with every required column present are sent, so a flagged row
                        // never reaches the database.
                        if (errordata == 0)
                        {
                            // Each argument is trimmed. An empty result is sent as the literal
                            // NULL, and anything else is escaped by TextoSql and quoted. The loop
                            // index i goes in as ImpSal_LineaExcel, which lets later query results
                            // be written back to the correct spreadsheet row.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " +
                                    "@ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(IDPersona.ToString().Trim()) + "'") +
                                    ", @ProcedimientoAlmacen = " + (programaalmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(programaalmacen.ToString().Trim()) + "'") +
                                    ", @ProcedimientoDistribucion = " + (programadistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(programadistribucion.ToString().Trim()) + "'") +
                                    ", @ID_Almacen = " + (sapid.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(sapid.ToString().Trim()) + "'") +
                                    ", @ID_AlmacenLDD = " + (clavecliente.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(clavecliente.ToString().Trim()) + "'") +
                                    ", @ID_Transportista = " + (clavedirdestino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(clavedirdestino.ToString().Trim()) + "'") +
                                    ", @ID_EntidadNegocioClienteOrigen = " + (lpn.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(lpn.ToString().Trim()) + "'") +
                                    ", @ID_EntidadNegocioDireccionOrigen = " + (transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(transportista.ToString().Trim()) + "'") +
                                    ", @ID_EntidadNegocioClienteDestino = " + (iddestino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(iddestino.ToString().Trim()) + "'") +
                                    ", @ID_EntidadNegocioDireccionDestino = " + (iddesdirdest.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(iddesdirdest.ToString().Trim()) + "'") +
                                    ", @ID_Pais = " + (idestado.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(idestado.ToString().Trim()) + "'") +
                                    ", @ID_Estado = " + (iddelegmunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(iddelegmunicipio.ToString().Trim()) + "'") +
                                    ", @ID_DelegacionMunicipio = " + (colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(colonia.ToString().Trim()) + "'") +
                                    ", @ImpSal_Referencia = " + (referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(referencia.ToString().Trim()) + "'") +
                                    ", @ImpSal_Pedido = " + (guia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(guia.ToString().Trim()) + "'") +
                                    ", @ImpSal_Guia = " + (almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(almacen.ToString().Trim()) + "'") +
                                    ", @ImpSal_Colonia = " + (calle.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(calle.ToString().Trim()) + "'") +
                                    ", @ImpSal_Calle = " + (cp.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(cp.ToString().Trim()) + "'") +
                                    ", @ImpSal_Numero = " + (telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(telefono.ToString().Trim()) + "'") +
                                    ", @ImpSal_CP = " + (numero.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(numero.ToString().Trim()) + "'") +
                                    ", @ImpSal_Telefono = " + (email.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(email.ToString().Trim()) + "'") +
                                    ", @ImpSal_Email = " + (contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(contacto.ToString().Trim()) + "'") +
                                    ", @ImpSal_Contacto = " + (fechaembarque.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(fechaembarque.ToString().Trim()) + "'") +
                                    ", @ImpSal_FechaEmbarque = " + (fcompromisoini.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(fcompromisoini.ToString().Trim()) + "'") +
                                    ", @ImpSal_FechaCompromisoInicio = " + (fcompromisotermino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(fcompromisotermino.ToString().Trim()) + "'") +
                                    ", @ImpSal_FechaCompromisoTermino = " + (observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(observaciones.ToString().Trim()) + "'") +
                                    ", @ImpSal_Observaciones = " + (idvehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(idvehiculo.ToString().Trim()) + "'") +
                                    ", @ID_Vehiculo = " + (po.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(po.ToString().Trim()) + "'") +
                                    ", @ImpSal_ClaveProducto = " + (so.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(so.ToString().Trim()) + "'") +
                                    ", @ImpSal_PO = " + (tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(tarima.ToString().Trim()) + "'") +
                                    ", @ImpSal_SalesOrder = " + (cantidadsoli.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(cantidadsoli.ToString().Trim()) + "'") +
                                    ", @ImpSal_Cantidad = " + (cantidadembarque.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(cantidadembarque.ToString().Trim()) + "'") +
                                    ", @ImpSal_Tarima = " + (cantidadsurtir.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(cantidadsurtir.ToString().Trim()) + "'") +
                                    ", @ImpSal_Lote = " + (lote.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(lote.ToString().Trim()) + "'") +
                                    ", @ImpSal_Serie = " + (serie.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(serie.ToString().Trim()) + "'") +
                                    ", @ImpSal_SerieFabrica = " + (nserie.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(nserie.ToString().Trim()) + "'") +
                                    ", @ImpSal_SerieKit = " + (nkit.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(nkit.ToString().Trim()) + "'") +
                                    ", @ID_Proveedor = " + (idproveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(idproveedor.ToString().Trim()) + "'") +
                                    ", @ImpSal_FechaRecepcion = " + (fecharecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(fecharecepcion.ToString().Trim()) + "'") +
                                    ", @ImpSal_LineaExcel = '" + i + "', @ImpSal_Archivo = '" + TextoSql(fileName.ToString().Trim()) + "'" +
                                    ", @ID_IncidenciaOrdenEmbarque = " + (clave != null && clave.Trim().Length > 0 ? "'" + TextoSql(clave.Trim()) + "'" : "NULL") +
                                    ", @imp_CorreoDestinatario = '" + TextoSql(CorreoDestinatario.ToString().Trim()) + "'";
                            // Runs inside the shared transaction, so everything a row inserts is
                            // undone if the import later rolls back.
                            oDataSet = oData.GetData(cnx, Trans);
                            if (oDataSet.Tables[0].Rows.Count > 0)
                            {
                                // The procedure is expected to return a row with an error column.
                                // The text "0" means success, and any other value comes with
                                // DescripcionError, which is copied into the row's log cell.
                                if (oDataSet.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, column, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, column, "No se Procesaron los Datos:" + oDataSet.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    // A rejected row sets only error, not errordata. The scan
                                    // continues so the log lists every problem, but the generation
                                    // step will be skipped.
                                    error = 1;
                                }
                            }
                            else
                            {
                                // An empty result set is treated as a failure of that row.
                                xls.SetCellValue(i, column, "Error al procesar los datos");
                                error = 1;
                                errordata = 1;
                            }
                        }
                    }

                }
                // error is never reset inside the loop, so one failed row anywhere in the file
                // skips generation and rolls back every row already inserted.
                if (error == 0)
                {
                    // The generation procedure receives the person id unquoted and the file name
                    // as a quoted literal. It works on the rows just inserted in this transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + TextoSql(fileName.ToString().Trim()) + "'";
                    oDataSet = oData.GetData(cnx, Trans);

                    // An empty result from generation counts as failure and goes to the rollback
                    // branch below.
                    if (oDataSet.Tables[0].Rows.Count > 0)
                    {
                        // Rows of this file with a non-null ImpSal_Consumo are problems reported
                        // by generation. The query runs inside the transaction, so it sees the
                        // uncommitted rows.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
                        DataSet dsCon;
                        dsCon = oData.GetData(cnx, Trans);

                        if (dsCon.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow drCon in dsCon.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the loop index sent earlier, so each
                                // consumption message lands in the column 50 cell of its original
                                // spreadsheet row. A value that is not an integer makes int.Parse
                                // throw, and the catch block handles it.
                                xls.SetCellValue(int.Parse(drCon["ImpSal_LineaExcel"].ToString().Trim()), column, drCon["ImpSal_Consumo"].ToString().Trim());
                            }
                            // A single consumption message rolls back the whole import, including
                            // the orders that were generated.
                            Trans.Rollback();
                            cnx.Close();

                            xls.SetCellValue(1, column, "No se Genero las Salidas");
                            xls.Save("c" + ":\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {

                            // Success path: the log is saved before the commit. Execution then
                            // falls through to the final return true.
                            xls.SetCellValue(1, column, "Se generaron las Salidas");
                            xls.Save("c" + ":\\tmp\\log_" + fileName);
                            Trans.Commit();
                            cnx.Close();
                        }

                    }
                    else
                    {
                        // The log is written before the rollback here, unlike the no-consumption
                        // branch. Either way nothing from this file stays in the database.
                        xls.SetCellValue(1, column, "No se generaron las salidas");
                        xls.Save("c" + ":\\tmp\\log_" + fileName);
                        Trans.Rollback();
                        cnx.Close();
                        return false;
                    }

                }
                else
                {

                    // Reached when at least one row failed. The row messages are already in column
                    // 50, and row 1 gets the overall failure note.
                    Trans.Rollback();
                    xls.SetCellValue(1, column, "No se Realizaron la salidas");
                    xls.Save("c" + ":\\tmp\\log_" + fileName);

                    cnx.Close();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception writes its full text to row 1, column 50 and the last SQL
                // statement built to row 1, column 51. The log is saved after the rollback and the
                // connection close.
                xls.SetCellValue(1, column, ex.ToString());
                xls.SetCellValue(1, column + 1, oData.Sentencia.ToString());
                Trans.Rollback();
                cnx.Close();
                xls.Save("c" + ":\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            Trans.Rollback();
            cnx.Close();
        }

        // Reached after a committed import and also when no file was uploaded, so true does not by
        // itself mean data was imported.
        return true;
    }
    #endregion

}
