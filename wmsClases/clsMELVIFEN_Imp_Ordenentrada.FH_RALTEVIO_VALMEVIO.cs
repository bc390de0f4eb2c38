/*
 * Imports an uploaded Excel sheet of inbound receipt lines into the entity's database inside one
 * transaction. It writes each row's outcome back into a log copy of the workbook. The upload is
 * saved under c:\tmp\, and it is refused if its file name is already in melvifen_importacioncab or
 * if row 1 column 1 does not read "Tipo de Servicio". Each data row is read into local strings,
 * checked for required columns and sent to sp_MELVIFEN_importacionAsn; if no row failed,
 * sp_MELVIFEN_GeneraOrdenEntradaImp builds the order. Only one path commits, every other exit
 * rolls back, and results go to c:\tmp\log_ plus the file name.
 */
using System;
using System.Linq;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.ServiceModel;
using AjaxControlToolkit;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AxaptaCOMConnector;
using System.Xml.Xsl;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    #region funciones de importacion de entradas
    /// <summary>
    /// Returns true when the order was generated and committed, and also when the upload control
    /// holds no file, after a rollback. Every refusal or failure returns false. Callers must read
    /// the log workbook for per-row messages in column 48; an exception's text and the statement
    /// last assigned go in row 1, columns 48 and 49.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_VALMEVIO(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {

        // These locals hold one row's cell text at a time and are declared outside the loop. An
        // empty optional column is reset to "" on each row. A required column with no
        // else-assignment keeps the previous row's value, but that row then has error set and is
        // never sent.
        string imp_datoEmpresa = "";
        string imp_ClaveServicio = "";
        string imp_Referencia = "";
        string imp_Factura = "";
        string imp_NumeroControl_FH = "";
        string imp_NumeroJob_FHI = "";
        string imp_PedimentoImportacion = "";
        string imp_AduanaSalida = "";
        string imp_Fecha_Pedimentoexportacion = "";
        string imp_Pedimento_Americano = "";
        string imp_Numero_PackingList = "";
        string imp_Clave_Transportista = "";
        string imp_DescripcionTransportista = "";
        string imp_NumeroRemolque = "";
        string imp_Peso_NetoTotalcaja_rollo = "";
        string imp_ClaveUnidadMedidaPesoNeto = "";
        string imp_PesoBrutoTotalcaja_rollo = "";
        string imp_ClaveUnidadPesoBruto = "";
        string imp_valorFactura = "";
        string imp_ClaveCliete = "";
        string imp_ClaveProveedor = "";
        string imp_notas = "";
        string imp_ClaveProducto = "";
        string imp_PO_ClienteContrato = "";
        string imp_Sales_Order = "";
        string imp_CantidadEntrada = "";
        string imp_ClaveUnidadMedida = "";
        string imp_Pallet = "";
        string imp_Lote = "";
        string imp_Caja_Rollo = "";
        string imp_PesoNetoEnvase = "";
        string imp_UnidaMedidaPesoNetaEnvase = "";
        string imp_PesoBrutoEnvase = "";
        string imp_UnidaMedidaPesoBruto = "";
        string imp_Ubicacion = "";
        string imp_FechaFabricación = "";
        string imp_FechaExpiracion = "";
        string imp_PreciounitariovalorfacturaBPM = "";
        string imp_MonedaunitariavalorfacturaBPM = "";
        string imp_FechaLlegada = "";
        // Column 7 is read into cajaCantidad and sent as @imp_ClaveAlmacen. Column 33 goes into
        // catidadRecibida and is sent as @cajaCantidad. Column 34 goes into cantidadRecibida and
        // is sent as @catidadRecibida. Keep this mapping in mind when changing parameters.
        string cajaCantidad = "";
        string catidadRecibida = "";
        string cantidadRecibida = "";
        string umCantidadAsn = "";
        string imp_CorreoDestinatario = "";
        string imp_IncidenciaOrdenRecepcion = "";

        // error flags the current row and is reset for each row. error1 stays set for the whole
        // file, so one bad row still lets later valid rows make their procedure call, but it
        // blocks generating the order and ends in a rollback.
        int error = 0;
        int error1 = 0;
        // Holds the result of the order-generation procedure; its first table is expected to have
        // a row with an "error" column.
        DataSet dslineas = new DataSet();

        // The upload and its log both live in this fixed folder. The upload is saved before the
        // duplicate check runs, so uploading the same name again overwrites the saved copy even
        // when the file is then refused.
        string archivoOri = @"c:\tmp\";
        BaseDeDatos = Entidad.Trim();

        // The transaction opens before any check, so each early return below calls Rollback and
        // ConnectionClose; only the success branch commits.
        BeginTransaction();

        // With no file the method only rolls back and closes the connection, then falls through to
        // the final return true.
        if (fuLEnt.HasFile)
        {
            // The uploaded name becomes the saved path suffix, the duplicate-check key, the
            // @imp_Archivo value, the generation procedure's argument and part of the log name.
            string fileNameFull = fuLEnt.FileName;
            archivoOri += fileNameFull;
            fuLEnt.SaveAs(archivoOri);
            // One XlsFile object serves the duplicate notice, the header check, the row validation
            // and the log; each Open call loads the saved upload into it.
            XlsFile archivo = new XlsFile(true);


            // The duplicate guard goes by file name only: if any row in melvifen_importacioncab
            // already has this imp_archivo, the whole file is refused whatever it contains. Single
            // quotes in the name are doubled so the SQL literal stays closed.
            Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + fileNameFull.ToString().Trim().Replace("'", "''") + "'";
            DataSet dsA = GeneraSet();
            if (dsA.Tables[0].Rows.Count > 0)
            {
                // Opens the saved upload only to write the refusal notice into the log copy; the
                // uploaded file on disk is left as it was.
                archivo.Open(@"c:\tmp\" + fileNameFull);
                // Unlike the other messages, this notice goes in column 45 of row 1. The log is
                // written and the method returns false before any row is read.
                archivo.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                archivo.Save(@"c:\tmp\log_" + fileNameFull);
                Rollback();
                ConnectionClose();
                return false;
            }

            // Any exception while reading cells, calling procedures or generating the order lands
            // in the catch below. That includes an empty header cell at row 1 column 1, because
            // calling ToString on a null value throws.
            try
            {
                archivo.Open(@"c:\tmp\" + fileNameFull);
                // Only the first header cell is compared, and it must match exactly; extra spaces
                // or a different case count as a wrong format.
                if (archivo.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                {
                    archivo.Open(@"c:\tmp\" + fileNameFull);
                    archivo.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    archivo.Save(@"c:\tmp\log_" + fileNameFull);
                    Rollback();
                    ConnectionClose();
                    return false;
                }
                // Row 1 is the header, so data runs from row 2 through RowCount inclusive. For a
                // header plus three data rows, RowCount is 4 and rows 2, 3 and 4 are processed; i
                // is later sent as @imp_lineaExcel.
                for (int i = 2; i <= archivo.RowCount; i++)
                {

                    error = 0;
                    // Cleared for each row before that row's procedure call, whose failure text is
                    // appended to the row's column 48 message.
                    MensajeDeResultado = "";
                    // Required columns are 1, 3, 4, 7, 24, 25, 26, 30, 31, 33 and 40. When one is
                    // empty, a message is written to column 48 and both flags are set. Each
                    // message overwrites the same cell, so the log names only the last missing
                    // column checked.
                    if (archivo.GetCellValue(i, 1) != null)
                    {
                        imp_ClaveServicio = archivo.GetCellValue(i, 1).ToString();
                    }
                    else
                    {
                        archivo.SetCellValue(i, 48, "Es necesario la Clave de Servicio (columna 1)");
                        error1 = 1; error = 1;
                    }
                    // Optional columns are read as text and default to "" when empty; no format or
                    // range checks are made on them here.
                    if (archivo.GetCellValue(i, 2) != null)
                    {
                        imp_datoEmpresa = archivo.GetCellValue(i, 2).ToString().Trim();
                    }
                    else
                    {
                        imp_datoEmpresa = "";
                    }
                    if (archivo.GetCellValue(i, 3) != null)
                    {
                        imp_Factura = archivo.GetCellValue(i, 3).ToString();
                    }
                    else
                    {
                        imp_Factura = "";
                        archivo.SetCellValue(i, 48, "Es necesario la factura (columna 3)");
                        error1 = 1; error = 1;
                    }
                    if (archivo.GetCellValue(i, 4) != null)
                    {
                        imp_Referencia = archivo.GetCellValue(i, 4).ToString();
                    }
                    else
                    {
                        imp_Referencia = "";
                        archivo.SetCellValue(i, 48, "Es necesario la referencia (columna 4)");
                        error1 = 1; error = 1;
                    }
                    if (archivo.GetCellValue(i, 5) != null)
                    {
                        imp_NumeroControl_FH = archivo.GetCellValue(i, 5).ToString();
                    }
                    else
                    {
                        imp_NumeroControl_FH = "";
                    }
                    if (archivo.GetCellValue(i, 6) != null)
                    {
                        imp_NumeroJob_FHI = archivo.GetCellValue(i, 6).ToString();
                    }
                    else
                    {
                        imp_NumeroJob_FHI = "";
                    }

                    // Column 7 is required; its message asks for the warehouse number, and the
                    // value is passed as @imp_ClaveAlmacen.
                    if (archivo.GetCellValue(i, 7) != null)
                    {
                        cajaCantidad = archivo.GetCellValue(i, 7).ToString();
                    }
                    else
                    {
                        archivo.SetCellValue(i, 48, "Es necesario el numero almacen (columna 7)");
                        error1 = 1; error = 1;
                    }

                    if (archivo.GetCellValue(i, 8) != null)
                    {
                        imp_PedimentoImportacion = archivo.GetCellValue(i, 8).ToString();
                    }
                    else
                    {
                        imp_PedimentoImportacion = "";
                    }
                    if (archivo.GetCellValue(i, 9) != null)
                    {
                        imp_AduanaSalida = archivo.GetCellValue(i, 9).ToString();
                    }
                    else
                    {
                        imp_AduanaSalida = "";
                    }
                    if (archivo.GetCellValue(i, 10) != null)
                    {
                        imp_Fecha_Pedimentoexportacion = archivo.GetCellValue(i, 10).ToString();
                    }
                    else
                    {
                        imp_Fecha_Pedimentoexportacion = "";
                    }
                    if (archivo.GetCellValue(i, 11) != null)
                    {
                        imp_Pedimento_Americano = archivo.GetCellValue(i, 11).ToString();
                    }
                    else
                    {
                        imp_Pedimento_Americano = "";
                    }
                    if (archivo.GetCellValue(i, 12) != null)
                    {
                        imp_Numero_PackingList = archivo.GetCellValue(i, 12).ToString();
                    }
                    else
                    {
                        imp_Numero_PackingList = "";
                    }
                    if (archivo.GetCellValue(i, 13) != null)
                    {
                        imp_Clave_Transportista = archivo.GetCellValue(i, 13).ToString();
                    }
                    else
                    {
                        imp_Clave_Transportista = "";
                    }
                    if (archivo.GetCellValue(i, 14) != null)
                    {
                        imp_DescripcionTransportista = archivo.GetCellValue(i, 14).ToString();
                    }
                    else
                    {
                        imp_DescripcionTransportista = "";
                    }
                    if (archivo.GetCellValue(i, 15) != null)
                    {
                        imp_NumeroRemolque = archivo.GetCellValue(i, 15).ToString();
                    }
                    else
                    {
                        imp_NumeroRemolque = "";
                    }
                    if (archivo.GetCellValue(i, 16) != null)
                    {
                        imp_Peso_NetoTotalcaja_rollo = archivo.GetCellValue(i, 16).ToString();
                    }
                    else
                    {
                        imp_Peso_NetoTotalcaja_rollo = "";
                    }
                    if (archivo.GetCellValue(i, 17) != null)
                    {
                        imp_ClaveUnidadMedidaPesoNeto = archivo.GetCellValue(i, 17).ToString();
                    }
                    else
                    {
                        imp_ClaveUnidadMedidaPesoNeto = "";
                    }
                    if (archivo.GetCellValue(i, 18) != null)
                    {
                        imp_PesoBrutoTotalcaja_rollo = archivo.GetCellValue(i, 18).ToString();
                    }
                    else
                    {
                        imp_PesoBrutoTotalcaja_rollo = "";
                    }
                    if (archivo.GetCellValue(i, 19) != null)
                    {
                        imp_ClaveUnidadPesoBruto = archivo.GetCellValue(i, 19).ToString();
                    }
                    else
                    {
                        imp_ClaveUnidadPesoBruto = "";
                    }
                    if (archivo.GetCellValue(i, 20) != null)
                    {
                        imp_valorFactura = archivo.GetCellValue(i, 20).ToString();
                    }
                    else
                    {
                        imp_valorFactura = "";
                    }
                    if (archivo.GetCellValue(i, 21) != null)
                    {
                        imp_ClaveCliete = archivo.GetCellValue(i, 21).ToString();
                    }
                    else
                    {
                        imp_ClaveCliete = "";
                    }
                    if (archivo.GetCellValue(i, 22) != null)
                    {
                        imp_ClaveProveedor = archivo.GetCellValue(i, 22).ToString();
                    }
                    else
                    {
                        imp_ClaveProveedor = "";
                    }
                    if (archivo.GetCellValue(i, 23) != null)
                    {
                        imp_notas = archivo.GetCellValue(i, 23).ToString();
                    }
                    else
                    {
                        imp_notas = "";
                    }

                    // Column 24 (arrival date) is required. No date parsing happens here; the
                    // cell's ToString text is sent as read.
                    if (archivo.GetCellValue(i, 24) != null)
                    {
                        imp_FechaLlegada = archivo.GetCellValue(i, 24).ToString();
                    }
                    else
                    {
                        archivo.SetCellValue(i, 48, "Es necesario fecha de llegada (columna 24)");
                        error1 = 1; error = 1;
                    }

                    if (archivo.GetCellValue(i, 25) != null)
                    {
                        imp_ClaveProducto = archivo.GetCellValue(i, 25).ToString();
                    }
                    else
                    {
                        archivo.SetCellValue(i, 48, "Es necesario Clave Producto (columna 25)");
                        error1 = 1; error = 1;
                    }
                    if (archivo.GetCellValue(i, 26) != null)
                    {
                        imp_PO_ClienteContrato = archivo.GetCellValue(i, 26).ToString();
                    }
                    else
                    {
                        imp_PO_ClienteContrato = "";
                        archivo.SetCellValue(i, 48, "Es necesario el PO (columna 26)");
                        error1 = 1; error = 1;
                    }



                    if (archivo.GetCellValue(i, 27) != null)
                    {
                        imp_Sales_Order = archivo.GetCellValue(i, 27).ToString();
                    }
                    else
                    {
                        imp_Sales_Order = "";
                    }
                    if (archivo.GetCellValue(i, 28) != null)
                    {
                        imp_CantidadEntrada = archivo.GetCellValue(i, 28).ToString();
                    }
                    else
                    {
                        imp_CantidadEntrada = "";
                    }
                    if (archivo.GetCellValue(i, 29) != null)
                    {
                        imp_ClaveUnidadMedida = archivo.GetCellValue(i, 29).ToString();
                    }
                    else
                    {
                        imp_ClaveUnidadMedida = "";
                    }


                    // Pallet and lot, in columns 30 and 31, are both required for every row.
                    if (archivo.GetCellValue(i, 30) != null)
                    {
                        imp_Pallet = archivo.GetCellValue(i, 30).ToString();
                    }
                    else
                    {
                        imp_Pallet = "";
                        archivo.SetCellValue(i, 48, "Es necesario el pallet (columna 30)");
                        error1 = 1; error = 1;
                    }
                    if (archivo.GetCellValue(i, 31) != null)
                    {
                        imp_Lote = archivo.GetCellValue(i, 31).ToString();
                    }
                    else
                    {
                        imp_Lote = "";
                        archivo.SetCellValue(i, 48, "Es necesario el lote (columna 31)");
                        error1 = 1; error = 1;
                    }

                    // An empty column 32 defaults to "P"; it is the only optional column here with
                    // a non-empty default.
                    if (archivo.GetCellValue(i, 32) != null)
                    {
                        imp_Caja_Rollo = archivo.GetCellValue(i, 32).ToString();
                    }
                    else
                    {
                        imp_Caja_Rollo = "P";
                    }
                    // Only presence is tested here; any value in column 33 is passed on as text to
                    // the procedure.
                    if (archivo.GetCellValue(i, 33) != null)
                    {
                        catidadRecibida = archivo.GetCellValue(i, 33).ToString();
                    }
                    else
                    {
                        archivo.SetCellValue(i, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");
                        error1 = 1; error = 1;
                    }
                    if (archivo.GetCellValue(i, 34) != null)
                    {
                        cantidadRecibida = archivo.GetCellValue(i, 34).ToString();
                    }
                    else
                    {
                        cantidadRecibida = "";
                    }
                    if (archivo.GetCellValue(i, 35) != null)
                    {
                        umCantidadAsn = archivo.GetCellValue(i, 35).ToString();
                    }
                    else
                    {
                        umCantidadAsn = "";
                    }
                    if (archivo.GetCellValue(i, 36) != null)
                    {
                        imp_PesoNetoEnvase = archivo.GetCellValue(i, 36).ToString();
                    }
                    else
                    {
                        imp_PesoNetoEnvase = "";
                    }
                    if (archivo.GetCellValue(i, 37) != null)
                    {
                        imp_UnidaMedidaPesoNetaEnvase = archivo.GetCellValue(i, 37).ToString();
                    }
                    else
                    {
                        imp_UnidaMedidaPesoNetaEnvase = "";
                    }
                    if (archivo.GetCellValue(i, 38) != null)
                    {
                        imp_PesoBrutoEnvase = archivo.GetCellValue(i, 38).ToString();
                    }
                    else
                    {
                        imp_PesoBrutoEnvase = "";
                    }
                    if (archivo.GetCellValue(i, 39) != null)
                    {
                        imp_UnidaMedidaPesoBruto = archivo.GetCellValue(i, 39).ToString();
                    }
                    else
                    {
                        imp_UnidaMedidaPesoBruto = "";
                    }
                    if (archivo.GetCellValue(i, 40) != null)
                    {
                        imp_Ubicacion = archivo.GetCellValue(i, 40).ToString();
                    }
                    else
                    {
                        archivo.SetCellValue(i, 48, "La ubicacion es necesaria (columna 40)");
                        error1 = 1; error = 1;
                    }
                    if (archivo.GetCellValue(i, 41) != null)
                    {
                        imp_FechaFabricación = archivo.GetCellValue(i, 41).ToString();
                    }
                    else
                    {
                        imp_FechaFabricación = "";
                    }
                    if (archivo.GetCellValue(i, 42) != null)
                    {
                        imp_FechaExpiracion = archivo.GetCellValue(i, 42).ToString();
                    }
                    else
                    {
                        imp_FechaExpiracion = "";
                    }
                    if (archivo.GetCellValue(i, 43) != null)
                    {
                        imp_PreciounitariovalorfacturaBPM = archivo.GetCellValue(i, 43).ToString();
                    }
                    else
                    {
                        imp_PreciounitariovalorfacturaBPM = "";
                    }
                    if (archivo.GetCellValue(i, 44) != null)
                    {
                        imp_MonedaunitariavalorfacturaBPM = archivo.GetCellValue(i, 44).ToString();
                    }
                    else
                    {
                        imp_MonedaunitariavalorfacturaBPM = "";
                    }

                    // Column 45 is optional; when it is blank or only spaces, the call below sends
                    // a SQL NULL instead of a quoted empty string.
                    if (archivo.GetCellValue(i, 45) != null)
                    {
                        imp_IncidenciaOrdenRecepcion = archivo.GetCellValue(i, 45).ToString();
                    }
                    else
                    {
                        imp_IncidenciaOrdenRecepcion = "";
                    }
                    // Column 46 follows the same rule as the other optional columns: an empty cell
                    // gives "".
                    imp_CorreoDestinatario = archivo.GetCellValue(i, 46) != null ? archivo.GetCellValue(i, 46).ToString() : "";

                    // Only rows with every required column present reach the procedure; a flagged
                    // row keeps its column 48 message and is skipped.
                    if (error == 0)
                    {
                        // Builds one EXEC statement by concatenation. Each text value is trimmed,
                        // its single quotes are doubled and it is wrapped in quotes, so a cell
                        // holding O'Neil becomes 'O''Neil'. IDPersona and the incidence value's
                        // NULL case go in without quotes. A column 45 value of " 7 " becomes '7'.
                        Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = " + IDPersona.ToString().Trim() +
                            ",@imp_ClaveServicio = '" + imp_ClaveServicio.ToString().Trim().Replace("'", "''") +
                             "',@imp_Referencia = '" + imp_Referencia.ToString().Trim().Replace("'", "''") +
                            "',@imp_Factura = '" + imp_Factura.ToString().Trim().Replace("'", "''") +
                            "',@imp_NumeroControl_FH\t = '" + imp_NumeroControl_FH.ToString().Trim().Replace("'", "''") +
                            "',@imp_NumeroJob_FHI = '" + imp_NumeroJob_FHI.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveAlmacen\t = '" + cajaCantidad.ToString().Trim().Replace("'", "''") +
                            "',@imp_PedimentoImportacion = '" + imp_PedimentoImportacion.ToString().Trim().Replace("'", "''") +
                            "',@imp_AduanaSalida = '" + imp_AduanaSalida.ToString().Trim().Replace("'", "''") +
                            "',@imp_Fecha_Pedimentoexportacion = '" + imp_Fecha_Pedimentoexportacion.ToString().Trim().Replace("'", "''") +
                            "',@imp_Pedimento_Americano = '" + imp_Pedimento_Americano.ToString().Trim().Replace("'", "''") +
                            "',@imp_Numero_PackingList = '" + imp_Numero_PackingList.ToString().Trim().Replace("'", "''") +
                            "',@imp_Clave_Transportista = '" + imp_Clave_Transportista.ToString().Trim().Replace("'", "''") +
                            "',@imp_DescripcionTransportista  = '" + imp_DescripcionTransportista.ToString().Trim().Replace("'", "''") +
                            "',@imp_NumeroRemolque = '" + imp_NumeroRemolque.ToString().Trim().Replace("'", "''") +
                            "',@imp_Peso_NetoTotalcaja_rollo = '" + imp_Peso_NetoTotalcaja_rollo.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveUnidadMedidaPesoNeto = '" + imp_ClaveUnidadMedidaPesoNeto.ToString().Trim().Replace("'", "''") +
                            "',@imp_PesoBrutoTotalcaja_rollo = '" + imp_PesoBrutoTotalcaja_rollo.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveUnidadPesoBruto = '" + imp_ClaveUnidadPesoBruto.ToString().Trim().Replace("'", "''") +
                            "',@imp_valorFactura = '" + imp_valorFactura.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveCliete = '" + imp_ClaveCliete.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveProveedor = '" + imp_ClaveProveedor.ToString().Trim().Replace("'", "''") +
                            "',@imp_notas = '" + imp_notas.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveProducto = '" + imp_ClaveProducto.ToString().Trim().Replace("'", "''") +
                            "',@imp_PO_ClienteContrato = '" + imp_PO_ClienteContrato.ToString().Trim().Replace("'", "''") +
                            "',@imp_Sales_Order = '" + imp_Sales_Order.ToString().Trim().Replace("'", "''") +
                            "',@imp_CantidadEntrada = '" + imp_CantidadEntrada.ToString().Trim().Replace("'", "''") +
                            "',@imp_ClaveUnidadMedida = '" + imp_ClaveUnidadMedida.ToString().Trim().Replace("'", "''") +
                            "',@imp_Pallet = '" + imp_Pallet.ToString().Trim().Replace("'", "''") +
                            "',@imp_Lote = '" + imp_Lote.ToString().Trim().Replace("'", "''") +
                            "',@imp_Caja_Rollo = '" + imp_Caja_Rollo.ToString().Trim().Replace("'", "''") +
                            "',@imp_PesoNetoEnvase = '" + imp_PesoNetoEnvase.ToString().Trim().Replace("'", "''") +
                            "',@imp_UnidaMedidaPesoNetaEnvase = '" + imp_UnidaMedidaPesoNetaEnvase.ToString().Trim().Replace("'", "''") +
                            "',@imp_PesoBrutoEnvase = '" + imp_PesoBrutoEnvase.ToString().Trim().Replace("'", "''") +
                            "',@imp_UnidaMedidaPesoBruto = '" + imp_UnidaMedidaPesoBruto.ToString().Trim().Replace("'", "''") +
                            "',@imp_Ubicacion = '" + imp_Ubicacion.ToString().Trim().Replace("'", "''") +
                            "',@imp_FechaFabricación = '" + imp_FechaFabricación.ToString().Trim().Replace("'", "''") +
                            "',@imp_FechaExpiracion = '" + imp_FechaExpiracion.ToString().Trim().Replace("'", "''") +
                            "',@imp_PreciounitariovalorfacturaBPM = '" + imp_PreciounitariovalorfacturaBPM.ToString().Trim().Replace("'", "''") +
                            "',@imp_MonedaunitariavalorfacturaBPM = '" + imp_MonedaunitariavalorfacturaBPM.ToString().Trim().Replace("'", "''") +
                            "',@imp_FechaLlegada = '" + imp_FechaLlegada.ToString().Trim().Replace("'", "''") +
                            "',@imp_lineaExcel = '" + i.ToString().Trim() +
                            "',@imp_Archivo\t = '" + fileNameFull.ToString().Trim().Replace("'", "''") +
                            "',@cajaCantidad\t = '" + catidadRecibida.ToString().Trim().Replace("'", "''") +
                            "',@catidadRecibida = '" + cantidadRecibida.ToString().Trim().Replace("'", "''") +
                            "',@umCantidadAsn  = '" + umCantidadAsn.ToString().Trim().Replace("'", "''") +
                            "', @ID_IncidenciaOrdenRecepcion = " + (imp_IncidenciaOrdenRecepcion == null || imp_IncidenciaOrdenRecepcion.Trim().Length == 0 ? "NULL" : "'" + imp_IncidenciaOrdenRecepcion.Trim().Replace("'", "''") + "'");
                        // The recipient parameter is built by validarParametro, with true as its
                        // third argument, and joined after a comma. RemoverUltimaComa then
                        // receives the whole statement.
                        Sentencia = RemoverUltimaComa(Sentencia + "," + validarParametro("@imp_CorreoDestinatario", imp_CorreoDestinatario, true));
                        // A successful call marks the row "Datos Procesados". A failed one writes
                        // the returned message and sets error1, so the file ends in a rollback
                        // without generating the order.
                        if (ExecConResultadoStd())
                        {
                            archivo.SetCellValue(i, 48, "Datos Procesados");
                        }
                        else
                        {
                            archivo.SetCellValue(i, 48, "No se Procesaron los Datos: " + MensajeDeResultado);
                            error1 = 1;
                        }
                    }
                }
                // The order is generated only when every row passed validation and its own
                // procedure call. The procedure gets the user id and the same file name sent
                // earlier as @imp_Archivo.
                if (error1 == 0)
                {
                    Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + fileNameFull.ToString().Trim().Replace("'", "''") + "'";
                    dslineas = GeneraSet();
                    // An empty result from the generation procedure is handled by the else branch
                    // further down as a failure.
                    if (dslineas.Tables[0].Rows.Count > 0)
                    {
                        // Success is reported through an "error" column equal to "0" in the first
                        // row; any other value goes to the failure branch.
                        if (dslineas.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after a "0" result, MELVIFEN_ImportacionCab rows for this file
                            // that have a non-null imp_Consumo are read. Any such row turns the
                            // outcome into a failure.
                            Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + fileNameFull.ToString().Replace("'", "''") + "'" +
                                    " and imp_Consumo is not null";
                            DataSet dslineasErr = GeneraSet();
                            if (dslineasErr.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow item in dslineasErr.Tables[0].Rows)
                                {
                                    // imp_lineaExcel holds the sheet row number sent earlier as i,
                                    // so int.Parse maps each message back to its row. A stored
                                    // value of "3" puts the text in row 3, column 48.
                                    archivo.SetCellValue(int.Parse(item["imp_lineaExcel"].ToString().Trim()), 48, item["imp_Consumo"].ToString().Trim());
                                }
                                // Rolls back before saving the log. Row 1 column 48 gets the
                                // summary "No se Genero la entrada", replacing whatever was there.
                                Rollback();
                                ConnectionClose();
                                archivo.SetCellValue(1, 48, "No se Genero la entrada");
                                archivo.Save(@"c:\tmp\log_" + fileNameFull);
                                return false;
                            }
                            else
                            {
                                // This is the only commit in the method, reached when generation
                                // reported "0" and no row has an imp_Consumo message. The method
                                // then falls through to return true.
                                archivo.SetCellValue(1, 48, "Se Genero Entrada");
                                Commit(); ConnectionClose();
                                archivo.Save(@"c:\tmp\log_" + fileNameFull);

                            }
                        }
                        else
                        {
                            // On a non-zero result, any per-row imp_Consumo messages are copied
                            // into the log; otherwise only the row 1 summary is written. Both
                            // paths roll back and return false.
                            Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + fileNameFull.ToString().Replace("'", "''") + "'" +
                                " and imp_Consumo is not null";
                            DataSet dslineasErr = GeneraSet();
                            if (dslineasErr.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow item in dslineasErr.Tables[0].Rows)
                                {
                                    archivo.SetCellValue(int.Parse(item["imp_lineaExcel"].ToString().Trim()), 48, item["imp_Consumo"].ToString().Trim());
                                }
                                Rollback();
                                ConnectionClose();
                                archivo.SetCellValue(1, 48, "No se Genero la entrada");
                                archivo.Save(@"c:\tmp\log_" + fileNameFull);
                                return false;
                            }
                            else
                            {
                                Rollback();
                                archivo.SetCellValue(1, 48, "No se Genero la entrada");
                                archivo.Save(@"c:\tmp\log_" + fileNameFull);
                                ConnectionClose();
                                return false;
                            }

                        }
                    }
                    else
                    {
                        // When the generation procedure returns no rows, row 1 column 48 gets a
                        // message naming it.
                        Rollback();
                        archivo.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        archivo.Save(@"c:\tmp\log_" + fileNameFull);
                        ConnectionClose();
                        return false;
                    }
                }
                else
                {
                    // Reached when any row was flagged or its call failed; the column 48 messages
                    // already written for each row are saved as the log before the rollback.
                    archivo.Save(@"c:\tmp\log_" + fileNameFull);
                    Rollback();
                    ConnectionClose();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Writes the full exception text and the statement last assigned to Sentencia into
                // row 1. If the failure came while reading cells, that statement may belong to an
                // earlier row.
                archivo.SetCellValue(1, 48, ex.ToString());
                archivo.SetCellValue(1, 49, Sentencia.ToString());
                archivo.Save(@"c:\tmp\log_" + fileNameFull);
                Rollback();
                ConnectionClose();
                archivo.Save(@"c:\tmp\log_" + fileNameFull);

                return false;

            }
        }
        else
        {
            Rollback();
            ConnectionClose();
        }
        // Reached after the commit branch or when no file was uploaded; both cases return true.
        return true;
    }
    #endregion





}
