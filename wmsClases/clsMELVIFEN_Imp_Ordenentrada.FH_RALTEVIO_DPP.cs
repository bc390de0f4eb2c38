/*
 * Imports an uploaded Excel workbook of inbound ASN lines into the database as an entry order,
 * with all the work done in one transaction. The public method saves the upload under c:\tmp. It
 * rejects a file name already recorded in melvifen_importacioncab, and a sheet whose A1 header is
 * not the expected text. It then checks each data row and passes every complete row to
 * sp_MELVIFEN_importacionAsn. Only if no row failed does it call
 * sp_MELVIFEN_GeneraOrdenEntradaImp, and it commits only when that procedure reports success and
 * no import row has an imp_Consumo message; every other outcome rolls back. Per-row and per-file
 * results go to column 48 of the workbook, which is saved as a log_ copy next to the upload.
 */
using System;
using System.Data;
using System.Web;
using AjaxControlToolkit;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;


public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Makes a text value fit inside a single-quoted SQL literal by doubling each apostrophe, so
    /// a'b becomes a''b; a null input is returned as null. Every quoted value built into a
    /// statement below passes through here, but IDPersona and the row number are concatenated
    /// directly.
    /// </summary>
    private static string EscaparComillasSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns false whenever anything rejects the file or rolls back, and true after a commit. It
    /// also returns true when the upload holds no file, in which case no workbook is read and no
    /// statement runs. Server_MapPath, oPagina, id_entidad, almacen and servidorpro are not read in
    /// this body; the log copy of the workbook is the only place where the per-row results can be
    /// seen.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_DPP(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        
        // Column 2 is read into imp_CveProd but the value is never added to any statement; the
        // product key that is sent comes from column 25.
        string imp_CveProd = "";

        // These row fields are declared once outside the loop, so each row overwrites the previous
        // row's values. Where a required column is blank, the old value is not cleared, but the
        // row is then flagged and never sent, so a stale value is not passed on.
        String imp_ClaveServicio = "", imp_Referencia = "", imp_Factura = "", imp_NumeroControl_FH = "", imp_NumeroJob_FHI = "";
        String imp_ClaveAlmacen = "", imp_PedimentoImportacion = "", imp_AduanaSalida = "", imp_Fecha_Pedimentoexportacion = "", imp_Pedimento_Americano = "";
        String imp_Numero_PackingList = "", imp_Clave_Transportista = "", imp_DescripcionTransportista = "", imp_NumeroRemolque = "";
        String imp_Peso_NetoTotalcaja_rollo = "", imp_ClaveUnidadMedidaPesoNeto = "", imp_PesoBrutoTotalcaja_rollo = "", imp_ClaveUnidadPesoBruto = "", imp_valorFactura = "";
        String imp_ClaveCliete = "", imp_ClaveProveedor = "", imp_notas = "", imp_ClaveProducto = "", imp_PO_ClienteContrato = "", imp_Sales_Order = "";
        String imp_CantidadEntrada = "", imp_ClaveUnidadMedida = "", imp_Pallet = "", imp_Lote = "", imp_Caja_Rollo = "", imp_PesoNetoEnvase = "", imp_UnidaMedidaPesoNetaEnvase = "";
        String imp_PesoBrutoEnvase = "", imp_UnidaMedidaPesoBruto = "", imp_Ubicacion = "", imp_FechaFabricación = "", imp_FechaExpiracion = "", imp_PreciounitariovalorfacturaBPM = "", imp_MonedaunitariavalorfacturaBPM = "";
        String imp_CantidadMinistradaEmpaque = "", imp_CantidadRecibidaCorrecta = "", imp_UnidadMedidaCantidadASN = "", imp_ID_IncidenciaOrdenRecepcion = "";
        String imp_FechaLlegada = "", imp_CorreoDestinatario = "";
        // error_val is reset for each row and decides whether that row is sent. _error stays set
        // for the whole file once any row is flagged or any row's procedure call fails.
        Int16 error_val = 0;
        int _error = 0;
        DataSet dts = new DataSet();
        // The upload is saved under its original name in this folder, and every log is written
        // beside it as log_ plus the same name. A later upload with the same name overwrites the
        // file.
        string Archivo = @"c:\tmp\";
        // The database name comes from the trimmed entity and is assigned before the transaction
        // starts and before any statement is run.
        BaseDeDatos = Entidad.Trim();
        // Every statement below runs inside this transaction. Each path that returns false calls
        // Rollback and ConnectionClose before returning.
        BeginTransaction();
        if (fuLEnt.HasFile)
        {
            string fileName = fuLEnt.FileName;
            Archivo += fileName;
            fuLEnt.SaveAs(Archivo);
            // Passing true to the FlexCel constructor allows Save to overwrite an existing file,
            // so a second attempt with the same name replaces the earlier log_ file.
            XlsFile xls = new XlsFile(true);
            // Duplicate guard: if any import row already records this file name, the whole upload
            // is refused. The statement is placed in Sentencia before each GeneraSet or
            // ExecConResultadoStd call, and this pattern repeats throughout.
            Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparComillasSql(fileName.ToString().Trim()) + "'";
            DataSet dss = GeneraSet();
            if (dss.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + fileName);
                // The duplicate notice goes to row 1, column 45 of the log copy. No data row is
                // read or sent.
                xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + fileName);
                Rollback();
                ConnectionClose();
                return false;
            }

            try
            {
                xls.Open(@"c:\tmp\" + fileName);
                // Checks the header text in A1 and nothing else. If A1 is empty, GetCellValue
                // returns null and ToString throws, so the catch block at the end handles that
                // case.
                if ((xls.GetCellValue(1, 1)).ToString() != "Tipo de Servicio")
                {
                    xls.Open(@"c:\tmp\" + fileName);
                    // Column 48 is the status column for the whole method: row 1 holds the
                    // file-level result, and each data row i holds that row's own result.
                    xls.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    Rollback();
                    ConnectionClose();
                    return false;
                }

                //Valido que las filas traigan la información necesaria y correcta
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    error_val = 0;
                    // Required columns are 1, 3, 4, 7, 24, 25, 26, 30, 31, 33 and 40. Each missing
                    // one writes its message into the same column 48 cell, so when a row lacks
                    // several, only the message for the highest-numbered missing column remains.
                    // For example, a row missing columns 3 and 31 ends up showing only the lote
                    // message.
                    if ((xls.GetCellValue(i, 1)) != null) { imp_ClaveServicio = xls.GetCellValue(i, 1).ToString(); } else { xls.SetCellValue(i, 48, "Es necesario la Clave de Servicio (columna 1)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 2)) != null) { imp_CveProd = xls.GetCellValue(i, 2).ToString().Trim(); } else { imp_CveProd = ""; }
                    if ((xls.GetCellValue(i, 3)) != null) { imp_Factura = xls.GetCellValue(i, 3).ToString(); } else { imp_Factura = ""; xls.SetCellValue(i, 48, "Es necesario la factura (columna 3)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 4)) != null) { imp_Referencia = xls.GetCellValue(i, 4).ToString(); } else { imp_Referencia = ""; xls.SetCellValue(i, 48, "Es necesario la referencia (columna 4)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 5)) != null) { imp_NumeroControl_FH = xls.GetCellValue(i, 5).ToString(); } else { imp_NumeroControl_FH = ""; }
                    if ((xls.GetCellValue(i, 6)) != null) { imp_NumeroJob_FHI = xls.GetCellValue(i, 6).ToString(); } else { imp_NumeroJob_FHI = ""; }
                    if ((xls.GetCellValue(i, 7)) != null) { imp_ClaveAlmacen = xls.GetCellValue(i, 7).ToString(); } else { xls.SetCellValue(i, 48, "Es necesario el numero almacen (columna 7)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 8)) != null) { imp_PedimentoImportacion = xls.GetCellValue(i, 8).ToString(); } else { imp_PedimentoImportacion = ""; }
                    if ((xls.GetCellValue(i, 9)) != null) { imp_AduanaSalida = xls.GetCellValue(i, 9).ToString(); } else { imp_AduanaSalida = ""; }
                    if ((xls.GetCellValue(i, 10)) != null) { imp_Fecha_Pedimentoexportacion = xls.GetCellValue(i, 10).ToString(); } else { imp_Fecha_Pedimentoexportacion = ""; }
                    if ((xls.GetCellValue(i, 11)) != null) { imp_Pedimento_Americano = xls.GetCellValue(i, 11).ToString(); } else { imp_Pedimento_Americano = ""; }
                    if ((xls.GetCellValue(i, 12)) != null) { imp_Numero_PackingList = xls.GetCellValue(i, 12).ToString(); } else { imp_Numero_PackingList = ""; }
                    if ((xls.GetCellValue(i, 13)) != null) { imp_Clave_Transportista = xls.GetCellValue(i, 13).ToString(); } else { imp_Clave_Transportista = ""; }
                    if ((xls.GetCellValue(i, 14)) != null) { imp_DescripcionTransportista = xls.GetCellValue(i, 14).ToString(); } else { imp_DescripcionTransportista = ""; }
                    if ((xls.GetCellValue(i, 15)) != null) { imp_NumeroRemolque = xls.GetCellValue(i, 15).ToString(); } else { imp_NumeroRemolque = ""; }
                    if ((xls.GetCellValue(i, 16)) != null) { imp_Peso_NetoTotalcaja_rollo = xls.GetCellValue(i, 16).ToString(); } else { imp_Peso_NetoTotalcaja_rollo = ""; }
                    if ((xls.GetCellValue(i, 17)) != null) { imp_ClaveUnidadMedidaPesoNeto = xls.GetCellValue(i, 17).ToString(); } else { imp_ClaveUnidadMedidaPesoNeto = ""; }
                    if ((xls.GetCellValue(i, 18)) != null) { imp_PesoBrutoTotalcaja_rollo = xls.GetCellValue(i, 18).ToString(); } else { imp_PesoBrutoTotalcaja_rollo = ""; }
                    if ((xls.GetCellValue(i, 19)) != null) { imp_ClaveUnidadPesoBruto = xls.GetCellValue(i, 19).ToString(); } else { imp_ClaveUnidadPesoBruto = ""; }
                    if ((xls.GetCellValue(i, 20)) != null) { imp_valorFactura = xls.GetCellValue(i, 20).ToString(); } else { imp_valorFactura = ""; }
                    if ((xls.GetCellValue(i, 21)) != null) { imp_ClaveCliete = xls.GetCellValue(i, 21).ToString(); } else { imp_ClaveCliete = ""; }
                    if ((xls.GetCellValue(i, 22)) != null) { imp_ClaveProveedor = xls.GetCellValue(i, 22).ToString(); } else { imp_ClaveProveedor = ""; }
                    if ((xls.GetCellValue(i, 23)) != null) { imp_notas = xls.GetCellValue(i, 23).ToString(); } else { imp_notas = ""; }
                    if ((xls.GetCellValue(i, 24)) != null) { imp_FechaLlegada = xls.GetCellValue(i, 24).ToString(); }
                    else { xls.SetCellValue(i, 48, "Es necesario fecha de llegada (columna 24)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 25)) != null) { imp_ClaveProducto = xls.GetCellValue(i, 25).ToString(); } else { xls.SetCellValue(i, 48, "Es necesario Clave Producto (columna 25)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 26)) != null) { imp_PO_ClienteContrato = xls.GetCellValue(i, 26).ToString(); } else { imp_PO_ClienteContrato = ""; xls.SetCellValue(i, 48, "Es necesario el PO (columna 26)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 27)) != null) { imp_Sales_Order = xls.GetCellValue(i, 27).ToString(); } else { imp_Sales_Order = ""; }
                    if ((xls.GetCellValue(i, 28)) != null) { imp_CantidadEntrada = xls.GetCellValue(i, 28).ToString(); } else { imp_CantidadEntrada = ""; }
                    if ((xls.GetCellValue(i, 29)) != null) { imp_ClaveUnidadMedida = xls.GetCellValue(i, 29).ToString(); } else { imp_ClaveUnidadMedida = ""; }
                    if ((xls.GetCellValue(i, 30)) != null) { imp_Pallet = xls.GetCellValue(i, 30).ToString(); } else { imp_Pallet = ""; xls.SetCellValue(i, 48, "Es necesario el pallet (columna 30)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 31)) != null) { imp_Lote = xls.GetCellValue(i, 31).ToString(); } else { imp_Lote = ""; xls.SetCellValue(i, 48, "Es necesario el lote (columna 31)"); _error = 1; error_val = 1; }
                    // A blank column 32 is not an error; the row is sent with caja/rollo set to
                    // "P".
                    if ((xls.GetCellValue(i, 32)) != null) { imp_Caja_Rollo = xls.GetCellValue(i, 32).ToString(); } else { imp_Caja_Rollo = "P"; }
                    // The message mentions a value greater than 0, but only presence is checked
                    // here; a cell holding 0 still passes to the procedure.
                    if ((xls.GetCellValue(i, 33)) != null) { imp_CantidadMinistradaEmpaque = xls.GetCellValue(i, 33).ToString(); } else { xls.SetCellValue(i, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 34)) != null) { imp_CantidadRecibidaCorrecta = xls.GetCellValue(i, 34).ToString(); } else { imp_CantidadRecibidaCorrecta = ""; }
                    if ((xls.GetCellValue(i, 35)) != null) { imp_UnidadMedidaCantidadASN = xls.GetCellValue(i, 35).ToString(); } else { imp_UnidadMedidaCantidadASN = ""; }
                    if ((xls.GetCellValue(i, 36)) != null) { imp_PesoNetoEnvase = xls.GetCellValue(i, 36).ToString(); } else { imp_PesoNetoEnvase = ""; }
                    if ((xls.GetCellValue(i, 37)) != null) { imp_UnidaMedidaPesoNetaEnvase = xls.GetCellValue(i, 37).ToString(); } else { imp_UnidaMedidaPesoNetaEnvase = ""; }
                    if ((xls.GetCellValue(i, 38)) != null) { imp_PesoBrutoEnvase = xls.GetCellValue(i, 38).ToString(); } else { imp_PesoBrutoEnvase = ""; }
                    if ((xls.GetCellValue(i, 39)) != null) { imp_UnidaMedidaPesoBruto = xls.GetCellValue(i, 39).ToString(); } else { imp_UnidaMedidaPesoBruto = ""; }
                    if ((xls.GetCellValue(i, 40)) != null) { imp_Ubicacion = xls.GetCellValue(i, 40).ToString(); } else { xls.SetCellValue(i, 48, "La ubicacion es necesaria (columna 40)"); _error = 1; error_val = 1; }
                    if ((xls.GetCellValue(i, 41)) != null) { imp_FechaFabricación = xls.GetCellValue(i, 41).ToString(); } else { imp_FechaFabricación = ""; }
                    if ((xls.GetCellValue(i, 42)) != null) { imp_FechaExpiracion = xls.GetCellValue(i, 42).ToString(); } else { imp_FechaExpiracion = ""; }
                    if ((xls.GetCellValue(i, 43)) != null) { imp_PreciounitariovalorfacturaBPM = xls.GetCellValue(i, 43).ToString(); } else { imp_PreciounitariovalorfacturaBPM = ""; }
                    if ((xls.GetCellValue(i, 44)) != null) { imp_MonedaunitariavalorfacturaBPM = xls.GetCellValue(i, 44).ToString(); } else { imp_MonedaunitariavalorfacturaBPM = ""; }
                    if ((xls.GetCellValue(i, 45)) != null) { imp_ID_IncidenciaOrdenRecepcion = xls.GetCellValue(i, 45).ToString(); } else { imp_ID_IncidenciaOrdenRecepcion = ""; }

                    imp_CorreoDestinatario = (xls.GetCellValue(i, 46)) != null ? xls.GetCellValue(i, 46).ToString() : ""; 

                    if (error_val == 0)
                    {
                        // Builds one call to sp_MELVIFEN_importacionAsn per valid row. Every value
                        // is trimmed and wrapped in quotes, so numbers and dates reach the
                        // procedure as text, and the procedure is left to convert them.
                        Sentencia = "execute sp_MELVIFEN_importacionAsn";

                        Sentencia = Sentencia + " @Id_Personausuario = " + IDPersona.ToString().Trim();
                        Sentencia = Sentencia + ",@imp_ClaveServicio = '" + EscaparComillasSql(imp_ClaveServicio.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Referencia = '" + EscaparComillasSql(imp_Referencia.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Factura = '" + EscaparComillasSql(imp_Factura.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_NumeroControl_FH	 = '" + EscaparComillasSql(imp_NumeroControl_FH.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_NumeroJob_FHI = '" + EscaparComillasSql(imp_NumeroJob_FHI.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveAlmacen	 = '" + EscaparComillasSql(imp_ClaveAlmacen.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_PedimentoImportacion = '" + EscaparComillasSql(imp_PedimentoImportacion.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_AduanaSalida = '" + EscaparComillasSql(imp_AduanaSalida.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Fecha_Pedimentoexportacion = '" + EscaparComillasSql(imp_Fecha_Pedimentoexportacion.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Pedimento_Americano = '" + EscaparComillasSql(imp_Pedimento_Americano.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Numero_PackingList = '" + EscaparComillasSql(imp_Numero_PackingList.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Clave_Transportista = '" + EscaparComillasSql(imp_Clave_Transportista.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_DescripcionTransportista  = '" + EscaparComillasSql(imp_DescripcionTransportista.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_NumeroRemolque = '" + EscaparComillasSql(imp_NumeroRemolque.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Peso_NetoTotalcaja_rollo = '" + EscaparComillasSql(imp_Peso_NetoTotalcaja_rollo.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparComillasSql(imp_ClaveUnidadMedidaPesoNeto.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_PesoBrutoTotalcaja_rollo = '" + EscaparComillasSql(imp_PesoBrutoTotalcaja_rollo.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveUnidadPesoBruto = '" + EscaparComillasSql(imp_ClaveUnidadPesoBruto.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_valorFactura = '" + EscaparComillasSql(imp_valorFactura.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveCliete = '" + EscaparComillasSql(imp_ClaveCliete.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveProveedor = '" + EscaparComillasSql(imp_ClaveProveedor.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_notas = '" + EscaparComillasSql(imp_notas.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveProducto = '" + EscaparComillasSql(imp_ClaveProducto.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_PO_ClienteContrato = '" + EscaparComillasSql(imp_PO_ClienteContrato.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Sales_Order = '" + EscaparComillasSql(imp_Sales_Order.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_CantidadEntrada = '" + EscaparComillasSql(imp_CantidadEntrada.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_ClaveUnidadMedida = '" + EscaparComillasSql(imp_ClaveUnidadMedida.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Pallet = '" + EscaparComillasSql(imp_Pallet.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Lote = '" + EscaparComillasSql(imp_Lote.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Caja_Rollo = '" + EscaparComillasSql(imp_Caja_Rollo.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_PesoNetoEnvase = '" + EscaparComillasSql(imp_PesoNetoEnvase.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparComillasSql(imp_UnidaMedidaPesoNetaEnvase.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_PesoBrutoEnvase = '" + EscaparComillasSql(imp_PesoBrutoEnvase.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_UnidaMedidaPesoBruto = '" + EscaparComillasSql(imp_UnidaMedidaPesoBruto.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_Ubicacion = '" + EscaparComillasSql(imp_Ubicacion.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_FechaFabricación = '" + EscaparComillasSql(imp_FechaFabricación.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_FechaExpiracion = '" + EscaparComillasSql(imp_FechaExpiracion.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_PreciounitariovalorfacturaBPM = '" + EscaparComillasSql(imp_PreciounitariovalorfacturaBPM.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_MonedaunitariavalorfacturaBPM = '" + EscaparComillasSql(imp_MonedaunitariavalorfacturaBPM.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_FechaLlegada = '" + EscaparComillasSql(imp_FechaLlegada.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@imp_lineaExcel = '" + i.ToString().Trim() + "'";
                        Sentencia = Sentencia + ",@imp_Archivo	 = '" + EscaparComillasSql(fileName.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@cajaCantidad	 = '" + EscaparComillasSql(imp_CantidadMinistradaEmpaque.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@catidadRecibida = '" + EscaparComillasSql(imp_CantidadRecibidaCorrecta.ToString().Trim()) + "'";
                        Sentencia = Sentencia + ",@umCantidadAsn  = '" + EscaparComillasSql(imp_UnidadMedidaCantidadASN.ToString().Trim()) + "'";
                        // Unlike the other parameters, this one is passed as unquoted NULL when
                        // blank. Otherwise it is sent as a quoted, trimmed value.
                        Sentencia = Sentencia + ", @ID_IncidenciaOrdenRecepcion = " + ((imp_ID_IncidenciaOrdenRecepcion != null && imp_ID_IncidenciaOrdenRecepcion.Trim().Length > 0) ? "'" + EscaparComillasSql(imp_ID_IncidenciaOrdenRecepcion.Trim()) + "'" : "NULL");
                        // The destination mail parameter is appended through the base helpers
                        // validarParametro and RemoverUltimaComa. The result of that call is the
                        // final statement text.
                        Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia + "," + clsMELVIFEN_ClaseBase.validarParametro("@imp_CorreoDestinatario", imp_CorreoDestinatario, true));
                        // A failed call leaves the row's earlier inserts in place for now, but it
                        // sets _error. That later sends the file to the rollback branch, which
                        // undoes every row sent in this transaction.
                        if (ExecConResultadoStd())
                        {
                            xls.SetCellValue(i, 48, "Datos Procesados");
                        }
                        else
                        {
                            // MensajeDeResultado is read right after the failed call, so the cell
                            // shows that row's own failure message.
                            xls.SetCellValue(i, 48, "No se Procesaron los Datos: " + MensajeDeResultado);
                            _error = 1;
                        }
                    }
                }
                // Order generation runs only when no row was flagged and every procedure call
                // succeeded. One bad row keeps the whole file from being imported.
                if (_error == 0)
                {
                    // IDPersona goes in unquoted as the first positional argument. The file name
                    // links the procedure to the rows just inserted.
                    Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparComillasSql(fileName.ToString().Trim()) + "'";
                    dts = GeneraSet();
                    if (dts.Tables[0].Rows.Count > 0)
                    {
                        // Only the first returned row's error column is checked, and it must be
                        // the text "0". Any other value, including a null read as an empty string,
                        // takes the else branch.
                        if (dts.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after the procedure reports success, any import row of this
                            // file with an imp_Consumo value makes the entry fail. Each such
                            // message is written beside its sheet row before everything is rolled
                            // back.
                            Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillasSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet d = GeneraSet();
                            if (d.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow f in d.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(f["imp_lineaExcel"].ToString().Trim()), 48, f["imp_Consumo"].ToString().Trim());
                                }
                                Rollback();
                                ConnectionClose();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + fileName);
                                return false;
                            }
                            else
                            {
                                // This is the only branch that commits. It then saves the log and
                                // falls through to return true at the end of the method.
                                xls.SetCellValue(1, 48, "Se Genero Entrada");
                                Commit();
                                ConnectionClose();
                                xls.Save(@"c:\tmp\log_" + fileName);
                            }
                        }
                        else
                        {
                            // This is the same lookup as in the success branch. When the procedure
                            // reports an error, it shows any per-row imp_Consumo messages before
                            // the rollback.
                            Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillasSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet d = GeneraSet();
                            if (d.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow f in d.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(f["imp_lineaExcel"].ToString().Trim()), 48, f["imp_Consumo"].ToString().Trim());
                                }
                                Rollback();
                                ConnectionClose();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + fileName);
                                return false;
                            }
                            else
                            {
                                
                                // The procedure failed and no row has a message, so only the
                                // file-level notice in row 1 explains the rejection.
                                Rollback();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + fileName);
                                ConnectionClose();
                                return false;
                            }
                        }
                        
                    }
                    else
                    {
                        // An empty result from the generation procedure is treated as a failure of
                        // the whole file.
                        Rollback();
                        xls.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        ConnectionClose();
                        return false;
                    }
                }
                else
                {
                    // Validation or row failures: the log already holds each row's message in
                    // column 48, and no file-level text is added to row 1.
                    xls.Save(@"c:\tmp\log_" + fileName);
                    Rollback();
                    ConnectionClose();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception after the duplicate check lands here. The full exception text goes
                // to (1, 48), and the last statement attempted goes to (1, 49), which points to
                // the query that was running.
                xls.SetCellValue(1, 48, ex.ToString());
                xls.SetCellValue(1, 49, Sentencia.ToString());
                xls.Save(@"c:\tmp\log_" + fileName);
                // Rollback undoes every row already sent for this file, so a partly processed
                // upload leaves no import rows behind.
                Rollback();
                ConnectionClose();
                xls.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        // Reached after the commit branch, or when the upload held no file.
        return true;
    }
}
