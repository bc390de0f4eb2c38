/*
 * Imports an uploaded spreadsheet of inbound import order lines into the database within one
 * transaction, and writes a status workbook named log_ plus the original file name. The upload is
 * saved to a temporary folder. A file name already present in the import header table is refused.
 * The header cell A1 is checked, then each data row is read into string variables, and missing
 * required cells are flagged in column 48 of that row. Complete rows are staged one at a time by
 * sp_MELVIFEN_importacionAsn; if every row succeeded, sp_MELVIFEN_GeneraOrdenEntradaImp builds the
 * entry order for the whole file. The transaction is committed only when that step reports error 0
 * and leaves no per-line messages; every other path rolls back.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Drawing.Imaging;
using System.Web;
using FlexCel.Core;
using System.Net.Mail;

/// <summary>
/// Metodos para Ordenes de Entradas Importaciones
/// </summary>
public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Metodo para instrucciones de ordern de entrada desacrgados de archivo
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_PIP(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad , string almacen, string servidorpro)
    {
        // Each field of the current row is held as text, and the variables are reused from row to
        // row. Most optional fields are reset to "" when their cell is blank (column 32 gets "P"
        // instead). A blank service key, warehouse, arrival date, product, box quantity or
        // location keeps the previous row's value, but that row is then skipped because
        // Numerdolinea is set.
        string ordDatoColumna2 = "";
        string ordClaveServicio = "";
        string ordReferencia = "";
        string ordFactura = "";
        string ordNumeroControl = "";
        string ordNumeroJob = "";
        string ordPedimentoImportacion = "";
        string ordAduanaSalida = "";
        string ordNumeroPackingList = "";
        string ordClaveTransportista = "";
        string ordFechaPedimentoExportacion = "";
        string ordPedimentoAmericano = "";
        string ordDescripcionTransportista = "";
        string ordNumeroRemolque = "";
        string ordPesoNetoTotal = "";
        string ordUnidadPesoNetoTotal = "";
        string ordPesoBrutoTotal = "";
        string ordUnidadPesoBrutoTotal = "";
        string ordValorFactura = "";
        string ordClaveCliente = "";
        string ordClaveProveedor = "";
        string ordNotas = "";
        string ordProductoClave = "";
        string ordPO = "";
        string ordSalesOrder = "";
        string ordCantidadEntrada = "";
        string ordUnidadMedida = "";
        string ordPallet = "";
        string ordLote = "";
        string ordCajaRollo = "";
        string ordPesoNetoEnvase = "";
        string ordUnidadPesoNetoEnvase = "";
        string ordClaveAlmacen = "";
        string ordUnidadPesoBrutoEnvase = "";
        string ordUbicacion = "";
        string ordCajaCantidad = "";
        string ordCantidadRecibida = "";
        string ordUnidadCantidadAsn = "";
        string ordPesoBrutoEnvase = "";
        string ordFechaFabricacion = "";
        string ordFechaExpiracion = "";
        string ordPrecioUnitario = "";
        string ordMoneda = "";
        string ordFechaLlegada = "";
        string ordIncidenciaOrdenRecepcion = "";
        string ordCorreoDestinatario = "";

        // Per-row flag: 0 means every required cell of the current row is present, so the row is
        // sent to the staging procedure; 1 means it is skipped.
        int Numerdolinea = 0;
        // File-wide flag: any missing required cell or failed staging call sets it to 1. That
        // blocks the second stage and makes the method return false.
        int error = 0;
        // Holds the result set of sp_MELVIFEN_GeneraOrdenEntradaImp, whose first row carries an
        // "error" column.
        DataSet Resultado = new DataSet();
        // Folder where the upload is stored; the file name is appended below. Later reads and log
        // saves spell out "c:\\tmp\\" separately, so the two must stay in step.
        string dirAplicacion = "c:\\tmp\\";

        // Set before BeginTransaction and before every query below, so that Entidad chooses the
        // database used for the whole import.
        BaseDeDatos = Entidad.Trim();
        // The transaction is opened before the upload is checked. Because of that, even the
        // no-file branch at the end calls Rollback.
        BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // The client-supplied name is used both as the saved file name and as the imp_Archivo
            // key that links staged rows to this upload.
            string fileName = fuLEnt.FileName;
            dirAplicacion += fileName;
            // The file is saved under its own name, and the duplicate check just below runs before
            // any row is read.
            fuLEnt.SaveAs(dirAplicacion);
            // The true argument lets FlexCel overwrite existing files when saving, which the
            // repeated saves to the same log_ name rely on.
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            
            // Rejects a re-upload. For example, if entradas.xlsx was staged before, its name is
            // already in melvifen_importacioncab and this query returns a row.
            Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
            DataSet Existe = this.GeneraSet();
            // On a duplicate, the message is written into row 1 and a log copy is saved. The
            // transaction is then ended and the method returns false before any data row is
            // touched.
            if (Existe.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + fileName);
                xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                Rollback();
                ConnectionClose();
                return false;
            }
            // Any exception raised while reading cells, parsing line numbers or running the
            // procedures lands in the catch block. That block writes the exception and the last
            // SQL text into row 1 of the log.
            try
            {
                //bloque temporal para validad el resive en columna 1
                xls.Open("c:\\tmp\\" + fileName);
                // The format check is an exact, case-sensitive match on A1. An empty A1 makes
                // ToString throw, which goes to the catch block instead of this message.
                if (xls.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                {
                    // Only the log_ copy receives the message; the uploaded file on disk is left
                    // as saved.
                    xls.Open("c:\\tmp\\" + fileName);
                    xls.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    Rollback();
                    ConnectionClose();
                    return false;
                }

                // Row 1 is the header and also holds whole-file messages in column 48. Data rows
                // run from 2 up to the sheet's last used row, and column 48 of each row is that
                // row's status cell.
                for (int n = 2; n <= xls.RowCount; n++)
                {
                    // Reset for every row, so a missing cell on one row does not cause later rows
                    // to be skipped.
                    Numerdolinea = 0;
                    // GetCellValue returns null for an empty cell. Each required check below
                    // writes its message to column 48 and sets both flags. Because they all write
                    // to the same cell, only the last failing check's message remains. For
                    // example, a row missing both the invoice (3) and the PO (26) shows only the
                    // PO message.
                    if (xls.GetCellValue(n, 1) != null)
                    {
                        ordClaveServicio = xls.GetCellValue(n, 1).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(n, 48, "Es necesario la Clave de Servicio (columna 1)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 2) != null)
                    {
                        ordDatoColumna2 = xls.GetCellValue(n, 2).ToString().Trim();
                    }
                    else
                    {
                        ordDatoColumna2 = "";
                    }
                    // Invoice is required; when blank it is also reset to "" so the previous row's
                    // invoice is not carried over.
                    if (xls.GetCellValue(n, 3) != null)
                    {
                        ordFactura = xls.GetCellValue(n, 3).ToString();
                    }
                    else
                    {
                        ordFactura = "";
                        xls.SetCellValue(n, 48, "Es necesario la factura (columna 3)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 4) != null)
                    {
                        ordReferencia = xls.GetCellValue(n, 4).ToString();
                    }
                    else
                    {
                        ordReferencia = "";
                        xls.SetCellValue(n, 48, "Es necesario la referencia (columna 4)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 5) != null)
                    {
                        ordNumeroControl = xls.GetCellValue(n, 5).ToString();
                    }
                    else
                    {
                        ordNumeroControl = "";
                    }
                    if (xls.GetCellValue(n, 6) != null)
                    {
                        ordNumeroJob = xls.GetCellValue(n, 6).ToString();
                    }
                    else
                    {
                        ordNumeroJob = "";
                    }
                    // Warehouse key is required; when blank, the previous row's value stays in the
                    // variable, but the row is not staged.
                    if (xls.GetCellValue(n, 7) != null)
                    {
                        ordClaveAlmacen = xls.GetCellValue(n, 7).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(n, 48, "Es necesario el numero almacen (columna 7)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 8) != null)
                    {
                        ordPedimentoImportacion = xls.GetCellValue(n, 8).ToString();
                    }
                    else
                    {
                        ordPedimentoImportacion = "";
                    }
                    if (xls.GetCellValue(n, 9) != null)
                    {
                        ordAduanaSalida = xls.GetCellValue(n, 9).ToString();
                    }
                    else
                    {
                        ordAduanaSalida = "";
                    }
                    if (xls.GetCellValue(n, 10) != null)
                    {
                        ordFechaPedimentoExportacion = xls.GetCellValue(n, 10).ToString();
                    }
                    else
                    {
                        ordFechaPedimentoExportacion = "";
                    }
                    if (xls.GetCellValue(n, 11) != null)
                    {
                        ordPedimentoAmericano = xls.GetCellValue(n, 11).ToString();
                    }
                    else
                    {
                        ordPedimentoAmericano = "";
                    }
                    if (xls.GetCellValue(n, 12) != null)
                    {
                        ordNumeroPackingList = xls.GetCellValue(n, 12).ToString();
                    }
                    else
                    {
                        ordNumeroPackingList = "";
                    }
                    if (xls.GetCellValue(n, 13) != null)
                    {
                        ordClaveTransportista = xls.GetCellValue(n, 13).ToString();
                    }
                    else
                    {
                        ordClaveTransportista = "";
                    }
                    if (xls.GetCellValue(n, 14) != null)
                    {
                        ordDescripcionTransportista = xls.GetCellValue(n, 14).ToString();
                    }
                    else
                    {
                        ordDescripcionTransportista = "";
                    }
                    if (xls.GetCellValue(n, 15) != null)
                    {
                        ordNumeroRemolque = xls.GetCellValue(n, 15).ToString();
                    }
                    else
                    {
                        ordNumeroRemolque = "";
                    }
                    if (xls.GetCellValue(n, 16) != null)
                    {
                        ordPesoNetoTotal = xls.GetCellValue(n, 16).ToString();
                    }
                    else
                    {
                        ordPesoNetoTotal = "";
                    }
                    if (xls.GetCellValue(n, 17) != null)
                    {
                        ordUnidadPesoNetoTotal = xls.GetCellValue(n, 17).ToString();
                    }
                    else
                    {
                        ordUnidadPesoNetoTotal = "";
                    }
                    if (xls.GetCellValue(n, 18) != null)
                    {
                        ordPesoBrutoTotal = xls.GetCellValue(n, 18).ToString();
                    }
                    else
                    {
                        ordPesoBrutoTotal = "";
                    }
                    if (xls.GetCellValue(n, 19) != null)
                    {
                        ordUnidadPesoBrutoTotal = xls.GetCellValue(n, 19).ToString();
                    }
                    else
                    {
                        ordUnidadPesoBrutoTotal = "";
                    }
                    if (xls.GetCellValue(n, 20) != null)
                    {
                        ordValorFactura = xls.GetCellValue(n, 20).ToString();
                    }
                    else
                    {
                        ordValorFactura = "";
                    }
                    if (xls.GetCellValue(n, 21) != null)
                    {
                        ordClaveCliente = xls.GetCellValue(n, 21).ToString();
                    }
                    else
                    {
                        ordClaveCliente = "";
                    }
                    if (xls.GetCellValue(n, 22) != null)
                    {
                        ordClaveProveedor = xls.GetCellValue(n, 22).ToString();
                    }
                    else
                    {
                        ordClaveProveedor = "";
                    }
                    if (xls.GetCellValue(n, 23) != null)
                    {
                        ordNotas = xls.GetCellValue(n, 23).ToString();
                    }
                    else
                    {
                        ordNotas = "";
                    }
                    // Arrival date is required and is passed to the procedure as text, in whatever
                    // form the cell's ToString produces.
                    if (xls.GetCellValue(n, 24) != null)
                    {
                        ordFechaLlegada = xls.GetCellValue(n, 24).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(n, 48, "Es necesario fecha de llegada (columna 24)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    // Product key is required.
                    if (xls.GetCellValue(n, 25) != null)
                    {
                        ordProductoClave = xls.GetCellValue(n, 25).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(n, 48, "Es necesario Clave Producto (columna 25)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    // PO is required; when blank it is reset to "".
                    if (xls.GetCellValue(n, 26) != null)
                    {
                        ordPO = xls.GetCellValue(n, 26).ToString();
                    }
                    else
                    {
                        ordPO = "";
                        xls.SetCellValue(n, 48, "Es necesario el PO (columna 26)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 27) != null)
                    {
                        ordSalesOrder = xls.GetCellValue(n, 27).ToString();
                    }
                    else
                    {
                        ordSalesOrder = "";
                    }
                    if (xls.GetCellValue(n, 28) != null)
                    {
                        ordCantidadEntrada = xls.GetCellValue(n, 28).ToString();
                    }
                    else
                    {
                        ordCantidadEntrada = "";
                    }
                    if (xls.GetCellValue(n, 29) != null)
                    {
                        ordUnidadMedida = xls.GetCellValue(n, 29).ToString();
                    }
                    else
                    {
                        ordUnidadMedida = "";
                    }
                    // Pallet and lot (next block) are required; when blank each is reset to "".
                    if (xls.GetCellValue(n, 30) != null)
                    {
                        ordPallet = xls.GetCellValue(n, 30).ToString();
                    }
                    else
                    {
                        ordPallet = "";
                        xls.SetCellValue(n, 48, "Es necesario el pallet (columna 30)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 31) != null)
                    {
                        ordLote = xls.GetCellValue(n, 31).ToString();
                    }
                    else
                    {
                        ordLote = "";
                        xls.SetCellValue(n, 48, "Es necesario el lote (columna 31)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    // An empty box/roll cell defaults to "P", so @imp_Caja_Rollo is never sent
                    // empty.
                    if (xls.GetCellValue(n, 32) != null)
                    {
                        ordCajaRollo = xls.GetCellValue(n, 32).ToString();
                    }
                    else
                    {
                        ordCajaRollo = "P";
                    }
                    // Only the presence of the cell is tested: a cell holding 0 passes and is sent
                    // as "0".
                    if (xls.GetCellValue(n, 33) != null)
                    {
                        ordCajaCantidad = xls.GetCellValue(n, 33).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(n, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 34) != null)
                    {
                        ordCantidadRecibida = xls.GetCellValue(n, 34).ToString();
                    }
                    else
                    {
                        ordCantidadRecibida = "";
                    }
                    if (xls.GetCellValue(n, 35) != null)
                    {
                        ordUnidadCantidadAsn = xls.GetCellValue(n, 35).ToString();
                    }
                    else
                    {
                        ordUnidadCantidadAsn = "";
                    }
                    if (xls.GetCellValue(n, 36) != null)
                    {
                        ordPesoNetoEnvase = xls.GetCellValue(n, 36).ToString();
                    }
                    else
                    {
                        ordPesoNetoEnvase = "";
                    }
                    if (xls.GetCellValue(n, 37) != null)
                    {
                        ordUnidadPesoNetoEnvase = xls.GetCellValue(n, 37).ToString();
                    }
                    else
                    {
                        ordUnidadPesoNetoEnvase = "";
                    }
                    if (xls.GetCellValue(n, 38) != null)
                    {
                        ordPesoBrutoEnvase = xls.GetCellValue(n, 38).ToString();
                    }
                    else
                    {
                        ordPesoBrutoEnvase = "";
                    }
                    if (xls.GetCellValue(n, 39) != null)
                    {
                        ordUnidadPesoBrutoEnvase = xls.GetCellValue(n, 39).ToString();
                    }
                    else
                    {
                        ordUnidadPesoBrutoEnvase = "";
                    }
                    // Location is required.
                    if (xls.GetCellValue(n, 40) != null)
                    {
                        ordUbicacion = xls.GetCellValue(n, 40).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(n, 48, "La ubicacion es necesaria (columna 40)");
                        error = 1;
                        Numerdolinea = 1;
                    }
                    if (xls.GetCellValue(n, 41) != null)
                    {
                        ordFechaFabricacion = xls.GetCellValue(n, 41).ToString();
                    }
                    else
                    {
                        ordFechaFabricacion = "";
                    }
                    if (xls.GetCellValue(n, 42) != null)
                    {
                        ordFechaExpiracion = xls.GetCellValue(n, 42).ToString();
                    }
                    else
                    {
                        ordFechaExpiracion = "";
                    }
                    if (xls.GetCellValue(n, 43) != null)
                    {
                        ordPrecioUnitario = xls.GetCellValue(n, 43).ToString();
                    }
                    else
                    {
                        ordPrecioUnitario = "";
                    }
                    if (xls.GetCellValue(n, 44) != null)
                    {
                        ordMoneda = xls.GetCellValue(n, 44).ToString();
                    }
                    else
                    {
                        ordMoneda = "";
                    }
                    // Incidence is optional; a blank value becomes SQL NULL when the call is
                    // built.
                    if (xls.GetCellValue(n, 45) != null)
                    {
                        ordIncidenciaOrdenRecepcion = xls.GetCellValue(n, 45).ToString();
                    }
                    else
                    {
                        ordIncidenciaOrdenRecepcion = "";
                    }
                    // Column 46 is optional and becomes "" when empty. It is added as a separate
                    // parameter after the main call text.
                    ordCorreoDestinatario = xls.GetCellValue(n, 46) != null ? xls.GetCellValue(n, 46).ToString() : "";

                    // Only complete rows are staged. Incomplete rows have already set error, so
                    // the second stage will not run, but later rows are still read and staged so
                    // that every row gets a status.
                    if (Numerdolinea == 0)
                    {
                        // Every text field is trimmed, passed through EscaparSql and sent as a
                        // quoted literal; IDPersona is inserted unquoted. The row number n goes in
                        // as @imp_lineaExcel so that per-line messages can be mapped back later.
                        // Incidence is quoted when non-blank and NULL otherwise: "  7 " becomes
                        // '7', and "" becomes NULL.
                        Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = " + IDPersona.ToString().Trim()
                            + ",@imp_ClaveServicio = '" + EscaparSql(ordClaveServicio.ToString().Trim())
                            + "',@imp_Referencia = '" + EscaparSql(ordReferencia.ToString().Trim())
                            + "',@imp_Factura = '" + EscaparSql(ordFactura.ToString().Trim())
                            + "',@imp_NumeroControl_FH\t = '" + EscaparSql(ordNumeroControl.ToString().Trim())
                            + "',@imp_NumeroJob_FHI = '" + EscaparSql(ordNumeroJob.ToString().Trim())
                            + "',@imp_ClaveAlmacen\t = '" + EscaparSql(ordClaveAlmacen.ToString().Trim())
                            + "',@imp_PedimentoImportacion = '" + EscaparSql(ordPedimentoImportacion.ToString().Trim())
                            + "',@imp_AduanaSalida = '" + EscaparSql(ordAduanaSalida.ToString().Trim())
                            + "',@imp_Fecha_Pedimentoexportacion = '" + EscaparSql(ordFechaPedimentoExportacion.ToString().Trim())
                            + "',@imp_Pedimento_Americano = '" + EscaparSql(ordPedimentoAmericano.ToString().Trim())
                            + "',@imp_Numero_PackingList = '" + EscaparSql(ordNumeroPackingList.ToString().Trim())
                            + "',@imp_Clave_Transportista = '" + EscaparSql(ordClaveTransportista.ToString().Trim())
                            + "',@imp_DescripcionTransportista  = '" + EscaparSql(ordDescripcionTransportista.ToString().Trim())
                            + "',@imp_NumeroRemolque = '" + EscaparSql(ordNumeroRemolque.ToString().Trim())
                            + "',@imp_Peso_NetoTotalcaja_rollo = '" + EscaparSql(ordPesoNetoTotal.ToString().Trim())
                            + "',@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparSql(ordUnidadPesoNetoTotal.ToString().Trim())
                            + "',@imp_PesoBrutoTotalcaja_rollo = '" + EscaparSql(ordPesoBrutoTotal.ToString().Trim())
                            + "',@imp_ClaveUnidadPesoBruto = '" + EscaparSql(ordUnidadPesoBrutoTotal.ToString().Trim())
                            + "',@imp_valorFactura = '" + EscaparSql(ordValorFactura.ToString().Trim())
                            + "',@imp_ClaveCliete = '" + EscaparSql(ordClaveCliente.ToString().Trim())
                            + "',@imp_ClaveProveedor = '" + EscaparSql(ordClaveProveedor.ToString().Trim())
                            + "',@imp_notas = '" + EscaparSql(ordNotas.ToString().Trim())
                            + "',@imp_ClaveProducto = '" + EscaparSql(ordProductoClave.ToString().Trim())
                            + "',@imp_PO_ClienteContrato = '" + EscaparSql(ordPO.ToString().Trim())
                            + "',@imp_Sales_Order = '" + EscaparSql(ordSalesOrder.ToString().Trim())
                            + "',@imp_CantidadEntrada = '" + EscaparSql(ordCantidadEntrada.ToString().Trim())
                            + "',@imp_ClaveUnidadMedida = '" + EscaparSql(ordUnidadMedida.ToString().Trim())
                            + "',@imp_Pallet = '" + EscaparSql(ordPallet.ToString().Trim())
                            + "',@imp_Lote = '" + EscaparSql(ordLote.ToString().Trim())
                            + "',@imp_Caja_Rollo = '" + EscaparSql(ordCajaRollo.ToString().Trim())
                            + "',@imp_PesoNetoEnvase = '" + EscaparSql(ordPesoNetoEnvase.ToString().Trim())
                            + "',@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparSql(ordUnidadPesoNetoEnvase.ToString().Trim())
                            + "',@imp_PesoBrutoEnvase = '" + EscaparSql(ordPesoBrutoEnvase.ToString().Trim())
                            + "',@imp_UnidaMedidaPesoBruto = '" + EscaparSql(ordUnidadPesoBrutoEnvase.ToString().Trim())
                            + "',@imp_Ubicacion = '" + EscaparSql(ordUbicacion.ToString().Trim())
                            + "',@imp_FechaFabricación = '" + EscaparSql(ordFechaFabricacion.ToString().Trim())
                            + "',@imp_FechaExpiracion = '" + EscaparSql(ordFechaExpiracion.ToString().Trim())
                            + "',@imp_PreciounitariovalorfacturaBPM = '" + EscaparSql(ordPrecioUnitario.ToString().Trim())
                            + "',@imp_MonedaunitariavalorfacturaBPM = '" + EscaparSql(ordMoneda.ToString().Trim())
                            + "',@imp_FechaLlegada = '" + EscaparSql(ordFechaLlegada.ToString().Trim())
                            + "',@imp_lineaExcel = '" + n.ToString().Trim()
                            + "',@imp_Archivo\t = '" + EscaparSql(fileName.ToString().Trim())
                            + "',@cajaCantidad\t = '" + EscaparSql(ordCajaCantidad.ToString().Trim())
                            + "',@catidadRecibida = '" + EscaparSql(ordCantidadRecibida.ToString().Trim())
                            + "',@umCantidadAsn  = '" + EscaparSql(ordUnidadCantidadAsn.ToString().Trim())
                            + "', @ID_IncidenciaOrdenRecepcion = " + (ordIncidenciaOrdenRecepcion != null && ordIncidenciaOrdenRecepcion.Trim().Length > 0 ? "'" + EscaparSql(ordIncidenciaOrdenRecepcion.Trim()) + "'" : "NULL");
                        // The email parameter text from validarParametro is appended after a
                        // comma, and the combined statement is passed through RemoverUltimaComa
                        // before it runs.
                        this.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(this.Sentencia
                                        + "," + clsMELVIFEN_ClaseBase.validarParametro("@imp_CorreoDestinatario", ordCorreoDestinatario, true));
                        // A failed staging call records the procedure's message on that row and
                        // sets error. The loop still goes on, so every remaining row is staged and
                        // reported.
                        if (ExecConResultadoStd())
                        {
                            xls.SetCellValue(n, 48, "Datos Procesados");
                        }
                        else
                        {
                            xls.SetCellValue(n, 48, "No se Procesaron los Datos: " + this.MensajeDeResultado);
                            error = 1;
                        }
                    }
                }
                //  Segudno Bloque Ultima validacion 
                if (error == 0)
                {
                    // error is set to 1 up front, so every outcome below except the commit branch
                    // leaves the method returning false. Only the commit path sets it back to 0.
                    error = 1;
                    // The procedure receives the same file name that was sent as @imp_Archivo for
                    // each row, which is how it finds this upload's staged rows.
                    Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparSql(fileName.ToString().Trim()) + "'";
                    Resultado = this.GeneraSet();
                    // An empty result set is treated as a failure of the procedure itself (see the
                    // else branch).
                    if (Resultado.Tables[0].Rows.Count > 0)
                    {
                        // The "error" value is compared as text, so only the exact string "0"
                        // counts as success.
                        if (Resultado.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even when the procedure reports success, any staged row of this file
                            // with a non-null imp_Consumo blocks the commit.
                            this.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet Errores = this.GeneraSet();
                            if (Errores.Tables[0].Rows.Count > 0)
                            {
                                // Each message goes to column 48 of the sheet row stored in
                                // imp_lineaExcel. For example, imp_lineaExcel 5 writes to cell
                                // (5,48). A non-numeric value makes int.Parse throw into the catch
                                // block.
                                foreach (DataRow row in Errores.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 48, row["imp_Consumo"].ToString().Trim());
                                }
                                // The workbook is held in memory, so writing the file-level note
                                // after the connection closes still reaches the saved log.
                                Rollback();
                                ConnectionClose();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + fileName);
                            }
                            else
                            {
                                // The only path that commits: the procedure returned error "0" and
                                // no staged row carries a message. Row 1 records the success.
                                xls.SetCellValue(1, 48, "Se Genero Entrada");
                                error = 0;
                                Commit();
                                ConnectionClose();
                                xls.Save("c:\\tmp\\log_" + fileName);
                            }
                        }
                        else
                        {
                            // When the procedure reports an error, the same per-line lookup runs
                            // so that row-level reasons appear in the log next to the file-level
                            // note.
                            this.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet Errores = this.GeneraSet();
                            if (Errores.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in Errores.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 48, row["imp_Consumo"].ToString().Trim());
                                }
                                Rollback();
                                ConnectionClose();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + fileName);
                            }
                            else
                            {
                                // No per-line messages were left, so only the file-level note in
                                // row 1 explains the failure.
                                Rollback();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                ConnectionClose();
                            }
                        }
                    }
                    else
                    {
                        // The procedure returned no rows, so its outcome is unknown and the
                        // transaction is rolled back.
                        Rollback();
                        xls.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        ConnectionClose();
                    }
                }
                else
                {
                    // First-stage failures already wrote their reasons into column 48 row by row,
                    // so the log only needs saving before the rollback.
                    xls.Save("c:\\tmp\\log_" + fileName);
                    Rollback();
                    ConnectionClose();
                }
            }
            catch (Exception ex)
            {
                // Row 1 receives the full exception text in column 48 and the last statement held
                // in Sentencia in column 49, which shows which query was running.
                xls.SetCellValue(1, 48, ex.ToString());
                xls.SetCellValue(1, 49, this.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + fileName);
                Rollback();
                ConnectionClose();
                xls.Save("c:\\tmp\\log_" + fileName);
                // The exception path returns false directly, whatever the error flag holds.
                return false;

            }
        }
        else
        {
            // With no uploaded file, nothing is read or saved; the transaction opened above is
            // simply rolled back.
            Rollback();
        }
        // True after the commit branch, and also when no file was uploaded, because error was
        // never set. Every failure path that reaches this line has left error at 1.
        return error == 0;
    }

}
