/*
 * Imports an Excel sheet in the RALTEVIO_AGRO layout of inbound shipment lines into the database
 * inside one transaction, and writes a result for each row into a log copy of the workbook. The
 * uploaded file is saved under c:\tmp. It is rejected if its name already appears in
 * melvifen_importacioncab or if its A1 header is wrong. Otherwise each data row is read column by
 * column, checked for required cells and sent to sp_MELVIFEN_importacionAsn. Only when every row
 * passes does sp_MELVIFEN_GeneraOrdenEntradaImp build the entry order, and any staged row left
 * with a non-null imp_Consumo forces a rollback. The method commits and returns true only on the
 * full-success path; every other exit rolls back and closes the connection.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Security;
using System.Net.Mail;

using FlexCel.Core;
using FlexCel.XlsAdapter;
public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Reads the uploaded workbook, stages each valid row through sp_MELVIFEN_importacionAsn, then
    /// asks sp_MELVIFEN_GeneraOrdenEntradaImp to create the entry order for the whole file. It
    /// returns true only after Commit; every false return has already called Rollback and
    /// ConnectionClose. Per-row status text is written into column 48 of the sheet, which is saved
    /// as log_ plus the uploaded name in the same folder.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_AGRO(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, String almacen, String servidorpro)
    {

        //ESTE ARCHIVO PROCESA EL LAYAOUT RALTEVIO_AGRO
        String correo_destinatario = "", imp_Columna2 = "", imp_Referencia = "", imp_ClaveServicio = "", imp_Factura = "", imp_NumeroControl_FH = "", imp_NumeroJob_LORRINOR = "", imp_ClaveAlmacen = "", imp_PedimentoImportacion = "", imp_AduanaSalida = "", imp_Fecha_Pedimentoexportacion = "", imp_Pedimento_Americano = "", imp_Numero_PackingList = "", imp_ClaveTransportista = "", imp_DescripcionTransportista = "", imp_NumeroRemolque = "", imp_PesoNetoTotal = "", imp_ClaveUnidadMedidaPesoNeto = "", imp_PesoBrutoTotal = "", imp_ClaveUnidadPesoBruto = "", imp_ValorFactura = "", imp_ClaveCliete = "", imp_ClaveProveedor = "", imp_notas = "", imp_FechaLlegada = "", imp_ClaveProducto = "", imp_PO_ClienteContrato = "", imp_Sales_Order = "", imp_CantidadEntrada = "", imp_ClaveUnidadMedida = "", imp_Pallet = "", imp_Lote = "", imp_Caja_Rollo = "", imp_Cantidad = "", imp_CatidadRecibida = "", imp_UMCantidadAsn = "", imp_PesoNetoEnvase = "", imp_UnidaMedidaPesoNetaEnvase = "", imp_PesoBrutoEnvase = "", imp_UnidaMedidaPesoBruto = "", imp_Ubicacion = "", imp_FechaFabricacion = "", imp_FechaExpiracion = "", imp_PreciounitariovalorFacturaBPM = "", imp_MonedaunitariavalorfacturaBPM = "", imp_IncidenciaOrdenRecepcion = "";

        // Whole-file failure flag: set to 1 by any missing required cell in any row or by any
        // failed stored procedure call, and once set it stays set. It decides whether order
        // generation is attempted after the loop.
        int error = 0;
        // Per-row flag, cleared at the top of each row; it decides whether that row is sent to the
        // staging procedure.
        int errorfila = 0;
        DataSet ds = new DataSet();

        // Fixed folder for both the uploaded copy and the log_ workbook; the file name is appended
        // to this path below.
        string Ruta_Destino = "c:\\tmp\\";
        // The trimmed entity name is assigned before the transaction is begun, and every statement
        // below runs inside that one transaction.
        BaseDeDatos = Entidad.Trim();
        // From here on, each exit path must end the transaction. The success branch commits and
        // all others roll back, so rows staged by earlier iterations are undone whenever the file
        // as a whole fails.
        BeginTransaction();

        //Guardar en la carpeta el archivo excel
        if (fuLEnt.HasFile)
        {

            // The client-side file name is used as is, both for the saved path and as the key that
            // marks the file as imported.
            String nombreDocumento_EntOri = fuLEnt.FileName; //me recibe el nombre del archivo
            Ruta_Destino = Ruta_Destino + nombreDocumento_EntOri; //concatena la ruta paraguardar el archivo
            // The upload is written to disk first because FlexCel opens the workbook from that
            // path rather than from the upload stream.
            fuLEnt.SaveAs(Ruta_Destino);                //guarda
            //crear la instancia a flexcel
            XlsFile archivoXLS = new XlsFile(true);

            // Duplicate check by file name only. If any staged row already carries this
            // imp_archivo, the file is refused even when its contents differ; for example,
            // uploading entradas.xlsx a second time stops here.
            this.Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparComillas(nombreDocumento_EntOri.ToString().Trim()) + "'";
            DataSet ds_validacion_archivo = this.GeneraSet();
            // The duplicate path still produces a log_ workbook so the user gets a marked copy
            // back, and it rolls back the still-empty transaction before returning false.
            if (ds_validacion_archivo.Tables[0].Rows.Count > 0)
            {
                archivoXLS.Open("c:\\tmp\\" + nombreDocumento_EntOri);
                archivoXLS.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                this.Rollback();
                ConnectionClose();
                return false;
            }

            // Everything from opening the workbook to committing sits in this try, so any
            // exception, including one raised by a stored procedure call or by int.Parse below,
            // lands in the catch and is logged into the sheet.
            try
            {
                archivoXLS.Open("c:\\tmp\\" + nombreDocumento_EntOri);
                //validacion de layaout del archivo
                if (archivoXLS.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                {
                    archivoXLS.Open("c:\\tmp\\" + nombreDocumento_EntOri);
                    archivoXLS.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                    this.Rollback();
                    ConnectionClose();
                    return false;
                }
                // Row 1 is the header, so data starts at row 2 and runs through RowCount. Every
                // row is visited even after errors, so the log marks all problem rows in one pass.
                for (int iRow = 2; iRow <= archivoXLS.RowCount; iRow++)
                {

                    errorfila = 0;
                    // Cleared so that a failure message written for this row comes only from this
                    // row's own procedure call.
                    MensajeDeResultado = "";
                    if (archivoXLS.GetCellValue(iRow, 1) != null)
                    {
                        // Required columns such as this one are not reset when empty. A stale
                        // value from an earlier row cannot reach the procedure, because an empty
                        // required cell sets errorfila and the row is skipped.
                        imp_ClaveServicio = archivoXLS.GetCellValue(iRow, 1).ToString();
                    }
                    else
                    {
                        // Every missing required cell writes to the same column 48 cell, so when
                        // several are missing in one row, only the message from the right-most
                        // missing column remains.
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario la Clave de Servicio (columna 1)");
                        error = 1;
                        errorfila = 1;
                    }

                    // Column 2 is read and trimmed but is not among the parameters passed to the
                    // staging procedure below.
                    if (archivoXLS.GetCellValue(iRow, 2) != null)
                    {
                        imp_Columna2 = archivoXLS.GetCellValue(iRow, 2).ToString().Trim();
                    }
                    else
                    {
                        imp_Columna2 = "";
                    }

                    // Pattern for the remaining columns: optional cells fall back to an empty
                    // string. Required cells (1, 3, 4, 7, 24, 25, 26, 30, 31, 33, 40) write a
                    // message into column 48 and flag both the row and the file.
                    if (archivoXLS.GetCellValue(iRow, 3) != null)
                    {
                        imp_Factura = archivoXLS.GetCellValue(iRow, 3).ToString();
                    }
                    else
                    {
                        imp_Factura = "";
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario la factura (columna 3)");
                        error = 1;
                        errorfila = 1;
                    }
                    if (archivoXLS.GetCellValue(iRow, 4) != null)
                    {
                        imp_Referencia = archivoXLS.GetCellValue(iRow, 4).ToString();
                    }
                    else
                    {
                        imp_Referencia = "";
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario la referencia (columna 4)");
                        error = 1;
                        errorfila = 1;
                    }

                    // Columns 5 and 6 are optional, so a blank cell is sent as an empty quoted
                    // string rather than as NULL.
                    if (archivoXLS.GetCellValue(iRow, 5) != null)
                    {
                        imp_NumeroControl_FH = archivoXLS.GetCellValue(iRow, 5).ToString();
                    }
                    else
                    {
                        imp_NumeroControl_FH = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 6) != null)
                    {
                        imp_NumeroJob_LORRINOR = archivoXLS.GetCellValue(iRow, 6).ToString();
                    }
                    else
                    {
                        imp_NumeroJob_LORRINOR = "";
                    }

                    // The warehouse key comes from the sheet on each row; the almacen argument of
                    // the method is not used in its place.
                    if (archivoXLS.GetCellValue(iRow, 7) != null)
                    {
                        imp_ClaveAlmacen = archivoXLS.GetCellValue(iRow, 7).ToString();
                    }
                    else
                    {
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario el numero almacen (columna 7)");
                        error = 1;
                        errorfila = 1;
                    }

                    // Columns 8 through 23 are all optional free text and become empty strings
                    // when blank; no type or format checking happens here, and the procedure
                    // receives them as quoted text.
                    if (archivoXLS.GetCellValue(iRow, 8) != null)
                    {
                        imp_PedimentoImportacion = archivoXLS.GetCellValue(iRow, 8).ToString();
                    }
                    else
                    {
                        imp_PedimentoImportacion = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 9) != null)
                    {
                        imp_AduanaSalida = archivoXLS.GetCellValue(iRow, 9).ToString();
                    }
                    else
                    {
                        imp_AduanaSalida = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 10) != null)
                    {
                        imp_Fecha_Pedimentoexportacion = archivoXLS.GetCellValue(iRow, 10).ToString();
                    }
                    else
                    {
                        imp_Fecha_Pedimentoexportacion = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 11) != null)
                    {
                        imp_Pedimento_Americano = archivoXLS.GetCellValue(iRow, 11).ToString();
                    }
                    else
                    {
                        imp_Pedimento_Americano = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 12) != null)
                    {
                        imp_Numero_PackingList = archivoXLS.GetCellValue(iRow, 12).ToString();
                    }
                    else
                    {
                        imp_Numero_PackingList = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 13) != null)
                    {
                        imp_ClaveTransportista = archivoXLS.GetCellValue(iRow, 13).ToString();
                    }
                    else
                    {
                        imp_ClaveTransportista = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 14) != null)
                    {
                        imp_DescripcionTransportista = archivoXLS.GetCellValue(iRow, 14).ToString();
                    }
                    else
                    {
                        imp_DescripcionTransportista = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 15) != null)
                    {
                        imp_NumeroRemolque = archivoXLS.GetCellValue(iRow, 15).ToString();
                    }
                    else
                    {
                        imp_NumeroRemolque = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 16) != null)
                    {
                        imp_PesoNetoTotal = archivoXLS.GetCellValue(iRow, 16).ToString();
                    }
                    else
                    {
                        imp_PesoNetoTotal = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 17) != null)
                    {
                        imp_ClaveUnidadMedidaPesoNeto = archivoXLS.GetCellValue(iRow, 17).ToString();
                    }
                    else
                    {
                        imp_ClaveUnidadMedidaPesoNeto = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 18) != null)
                    {
                        imp_PesoBrutoTotal = archivoXLS.GetCellValue(iRow, 18).ToString();
                    }
                    else
                    {
                        imp_PesoBrutoTotal = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 19) != null)
                    {
                        imp_ClaveUnidadPesoBruto = archivoXLS.GetCellValue(iRow, 19).ToString();
                    }
                    else
                    {
                        imp_ClaveUnidadPesoBruto = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 20) != null)
                    {
                        imp_ValorFactura = archivoXLS.GetCellValue(iRow, 20).ToString();
                    }
                    else
                    {
                        imp_ValorFactura = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 21) != null)
                    {
                        imp_ClaveCliete = archivoXLS.GetCellValue(iRow, 21).ToString();
                    }
                    else
                    {
                        imp_ClaveCliete = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 22) != null)
                    {
                        imp_ClaveProveedor = archivoXLS.GetCellValue(iRow, 22).ToString();
                    }
                    else
                    {
                        imp_ClaveProveedor = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 23) != null)
                    {
                        imp_notas = archivoXLS.GetCellValue(iRow, 23).ToString();
                    }
                    else
                    {
                        imp_notas = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 24) != null)
                    {
                        imp_FechaLlegada = archivoXLS.GetCellValue(iRow, 24).ToString();
                    }
                    else
                    {
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario fecha de llegada (columna 24)");
                        error = 1;
                        errorfila = 1;
                    }
                    // The product key in column 25 is required; without it the row is not staged.
                    if (archivoXLS.GetCellValue(iRow, 25) != null)
                    {
                        imp_ClaveProducto = archivoXLS.GetCellValue(iRow, 25).ToString();
                    }
                    else
                    {
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario Clave Producto (columna 25)");
                        error = 1;
                        errorfila = 1;
                    }

                    // Column 26 is required: its else branch both blanks the value and flags the
                    // row.
                    if (archivoXLS.GetCellValue(iRow, 26) != null)
                    {
                        imp_PO_ClienteContrato = archivoXLS.GetCellValue(iRow, 26).ToString();
                    }
                    else
                    {
                        imp_PO_ClienteContrato = "";
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario el PO (columna 26)");
                        error = 1;
                        errorfila = 1;
                    }
                    if (archivoXLS.GetCellValue(iRow, 27) != null)
                    {
                        imp_Sales_Order = archivoXLS.GetCellValue(iRow, 27).ToString();
                    }
                    else
                    {
                        imp_Sales_Order = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 28) != null)
                    {
                        imp_CantidadEntrada = archivoXLS.GetCellValue(iRow, 28).ToString();
                    }
                    else
                    {
                        imp_CantidadEntrada = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 29) != null)
                    {
                        imp_ClaveUnidadMedida = archivoXLS.GetCellValue(iRow, 29).ToString();
                    }
                    else
                    {
                        imp_ClaveUnidadMedida = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 30) != null)
                    {
                        imp_Pallet = archivoXLS.GetCellValue(iRow, 30).ToString();
                    }
                    else
                    {
                        imp_Pallet = "";
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario el pallet (columna 30)");
                        error = 1;
                        errorfila = 1;
                    }
                    if (archivoXLS.GetCellValue(iRow, 31) != null)
                    {
                        imp_Lote = archivoXLS.GetCellValue(iRow, 31).ToString();
                    }
                    else
                    {
                        imp_Lote = "";
                        archivoXLS.SetCellValue(iRow, 48, "Es necesario el lote (columna 31)");
                        error = 1;
                        errorfila = 1;
                    }
                    // Column 32 is the one optional column with a non-empty default.
                    if (archivoXLS.GetCellValue(iRow, 32) != null)
                    {
                        imp_Caja_Rollo = archivoXLS.GetCellValue(iRow, 32).ToString();
                    }
                    else
                    {
                        // A blank column 32 is sent as "P" instead of an empty string.
                        imp_Caja_Rollo = "P";
                    }
                    // Column 33 is only checked for presence here; the message asks for a value
                    // above zero, but a zero in the cell still passes this check and is sent as
                    // is.
                    if (archivoXLS.GetCellValue(iRow, 33) != null)
                    {
                        imp_Cantidad = archivoXLS.GetCellValue(iRow, 33).ToString();
                    }
                    else
                    {

                        archivoXLS.SetCellValue(iRow, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");
                        error = 1;
                        errorfila = 1;
                    }
                    if (archivoXLS.GetCellValue(iRow, 34) != null)
                    {
                        imp_CatidadRecibida = archivoXLS.GetCellValue(iRow, 34).ToString();
                    }
                    else
                    {
                        imp_CatidadRecibida = "";

                    }
                    if (archivoXLS.GetCellValue(iRow, 35) != null)
                    {
                        imp_UMCantidadAsn = archivoXLS.GetCellValue(iRow, 35).ToString();
                    }
                    else
                    {
                        imp_UMCantidadAsn = "";

                    }
                    if (archivoXLS.GetCellValue(iRow, 36) != null)
                    {
                        imp_PesoNetoEnvase = archivoXLS.GetCellValue(iRow, 36).ToString(); ;
                    }
                    else
                    {
                        imp_PesoNetoEnvase = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 37) != null)
                    {
                        imp_UnidaMedidaPesoNetaEnvase = archivoXLS.GetCellValue(iRow, 37).ToString(); ;
                    }
                    else
                    {
                        imp_UnidaMedidaPesoNetaEnvase = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 38) != null)
                    {
                        imp_PesoBrutoEnvase = archivoXLS.GetCellValue(iRow, 38).ToString();
                    }
                    else
                    {
                        imp_PesoBrutoEnvase = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 39) != null)
                    {
                        imp_UnidaMedidaPesoBruto = archivoXLS.GetCellValue(iRow, 39).ToString();
                    }
                    else
                    {
                        imp_UnidaMedidaPesoBruto = "";
                    }
                    // Location in column 40 is required, while the manufacture and expiry dates in
                    // columns 41 and 42 that follow are optional.
                    if (archivoXLS.GetCellValue(iRow, 40) != null)
                    {
                        imp_Ubicacion = archivoXLS.GetCellValue(iRow, 40).ToString();
                    }
                    else
                    {
                        archivoXLS.SetCellValue(iRow, 48, "La ubicacion es necesaria (columna 40)");
                        error = 1;
                        errorfila = 1;
                    }
                    if (archivoXLS.GetCellValue(iRow, 41) != null)
                    {
                        imp_FechaFabricacion = archivoXLS.GetCellValue(iRow, 41).ToString(); ;
                    }
                    else
                    {
                        imp_FechaFabricacion = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 42) != null)
                    {
                        imp_FechaExpiracion = archivoXLS.GetCellValue(iRow, 42).ToString();
                    }
                    else
                    {
                        imp_FechaExpiracion = "";
                    }
                    if (archivoXLS.GetCellValue(iRow, 43) != null)
                    {
                        imp_PreciounitariovalorFacturaBPM = archivoXLS.GetCellValue(iRow, 43).ToString();
                    }
                    else
                    {
                        imp_PreciounitariovalorFacturaBPM = "";
                    }

                    if (archivoXLS.GetCellValue(iRow, 44) != null)
                    {
                        imp_MonedaunitariavalorfacturaBPM = archivoXLS.GetCellValue(iRow, 44).ToString();
                    }
                    else
                    {
                        imp_MonedaunitariavalorfacturaBPM = "";
                    }
                    // Column 45 is optional. Below, an empty value turns into an unquoted SQL NULL
                    // instead of an empty string.
                    if (archivoXLS.GetCellValue(iRow, 45) != null)
                    {
                        imp_IncidenciaOrdenRecepcion = archivoXLS.GetCellValue(iRow, 45).ToString();
                    }
                    else
                    {
                        imp_IncidenciaOrdenRecepcion = "";
                    }



                    // Column 46 holds the recipient address, read even for rows that will be
                    // skipped; it is empty when the cell is blank.
                    correo_destinatario = archivoXLS.GetCellValue(iRow, 46) != null ? archivoXLS.GetCellValue(iRow, 46).ToString() : "";

                    // Only rows with every required cell present are staged; skipped rows keep the
                    // message written above in column 48.
                    if (errorfila == 0)
                    {

                        // Builds one EXEC call with every cell as a quoted string parameter;
                        // numbers and dates go as text too. @imp_lineaExcel carries iRow and
                        // @imp_Archivo the file name; the order-generation step and the
                        // imp_Consumo lookup depend on both to map staged rows back to sheet rows.
                        // Example: for row 7 with column 45 blank, the statement ends with
                        // @imp_lineaExcel = '7', … @ID_IncidenciaOrdenRecepcion = NULL.
                        this.Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = " + IDPersona.ToString().Trim() + ",@imp_ClaveServicio = '" + EscaparComillas(imp_ClaveServicio.ToString().Trim()) + "',@imp_Referencia = '" + EscaparComillas(imp_Referencia.ToString().Trim()) + "',@imp_Factura = '" + EscaparComillas(imp_Factura.ToString().Trim()) + "',@imp_NumeroControl_FH\t = '" + EscaparComillas(imp_NumeroControl_FH.ToString().Trim()) + "',@imp_NumeroJob_LORRINOR = '" + EscaparComillas(imp_NumeroJob_LORRINOR.ToString().Trim()) + "',@imp_ClaveAlmacen\t = '" + EscaparComillas(imp_ClaveAlmacen.ToString().Trim()) + "',@imp_PedimentoImportacion = '" + EscaparComillas(imp_PedimentoImportacion.ToString().Trim()) + "',@imp_AduanaSalida = '" + EscaparComillas(imp_AduanaSalida.ToString().Trim()) + "',@imp_Fecha_Pedimentoexportacion = '" + EscaparComillas(imp_Fecha_Pedimentoexportacion.ToString().Trim()) + "',@imp_Pedimento_Americano = '" + EscaparComillas(imp_Pedimento_Americano.ToString().Trim()) + "',@imp_Numero_PackingList = '" + EscaparComillas(imp_Numero_PackingList.ToString().Trim()) + "',@imp_Clave_Transportista = '" + EscaparComillas(imp_ClaveTransportista.ToString().Trim()) + "',@imp_DescripcionTransportista  = '" + EscaparComillas(imp_DescripcionTransportista.ToString().Trim()) + "',@imp_NumeroRemolque = '" + EscaparComillas(imp_NumeroRemolque.ToString().Trim()) + "',@imp_Peso_NetoTotalcaja_rollo = '" + EscaparComillas(imp_PesoNetoTotal.ToString().Trim()) + "',@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparComillas(imp_ClaveUnidadMedidaPesoNeto.ToString().Trim()) + "',@imp_PesoBrutoTotalcaja_rollo = '" + EscaparComillas(imp_PesoBrutoTotal.ToString().Trim()) + "',@imp_ClaveUnidadPesoBruto = '" + EscaparComillas(imp_ClaveUnidadPesoBruto.ToString().Trim()) + "',@imp_valorFactura = '" + EscaparComillas(imp_ValorFactura.ToString().Trim()) + "',@imp_ClaveCliete = '" + EscaparComillas(imp_ClaveCliete.ToString().Trim()) + "',@imp_ClaveProveedor = '" + EscaparComillas(imp_ClaveProveedor.ToString().Trim()) + "',@imp_notas = '" + EscaparComillas(imp_notas.ToString().Trim()) + "',@imp_ClaveProducto = '" + EscaparComillas(imp_ClaveProducto.ToString().Trim()) + "',@imp_PO_ClienteContrato = '" + EscaparComillas(imp_PO_ClienteContrato.ToString().Trim()) + "',@imp_Sales_Order = '" + EscaparComillas(imp_Sales_Order.ToString().Trim()) + "',@imp_CantidadEntrada = '" + EscaparComillas(imp_CantidadEntrada.ToString().Trim()) + "',@imp_ClaveUnidadMedida = '" + EscaparComillas(imp_ClaveUnidadMedida.ToString().Trim()) + "',@imp_Pallet = '" + EscaparComillas(imp_Pallet.ToString().Trim()) + "',@imp_Lote = '" + EscaparComillas(imp_Lote.ToString().Trim()) + "',@imp_Caja_Rollo = '" + EscaparComillas(imp_Caja_Rollo.ToString().Trim()) + "',@imp_PesoNetoEnvase = '" + EscaparComillas(imp_PesoNetoEnvase.ToString().Trim()) + "',@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparComillas(imp_UnidaMedidaPesoNetaEnvase.ToString().Trim()) + "',@imp_PesoBrutoEnvase = '" + EscaparComillas(imp_PesoBrutoEnvase.ToString().Trim()) + "',@imp_UnidaMedidaPesoBruto = '" + EscaparComillas(imp_UnidaMedidaPesoBruto.ToString().Trim()) + "',@imp_Ubicacion = '" + EscaparComillas(imp_Ubicacion.ToString().Trim()) + "',@imp_FechaFabricación = '" + EscaparComillas(imp_FechaFabricacion.ToString().Trim()) + "',@imp_FechaExpiracion = '" + EscaparComillas(imp_FechaExpiracion.ToString().Trim()) + "',@imp_PreciounitariovalorfacturaBPM = '" + EscaparComillas(imp_PreciounitariovalorFacturaBPM.ToString().Trim()) + "',@imp_MonedaunitariavalorfacturaBPM = '" + EscaparComillas(imp_MonedaunitariavalorfacturaBPM.ToString().Trim()) + "',@imp_FechaLlegada = '" + EscaparComillas(imp_FechaLlegada.ToString().Trim()) + "',@imp_lineaExcel = '" + iRow.ToString().Trim() + "',@imp_Archivo\t = '" + EscaparComillas(nombreDocumento_EntOri.ToString().Trim()) + "',@cajaCantidad\t = '" + EscaparComillas(imp_Cantidad.ToString().Trim()) + "',@catidadRecibida = '" + EscaparComillas(imp_CatidadRecibida.ToString().Trim()) + "',@umCantidadAsn  = '" + EscaparComillas(imp_UMCantidadAsn.ToString().Trim()) + "', @ID_IncidenciaOrdenRecepcion = " + (imp_IncidenciaOrdenRecepcion.Trim().Length != 0 ? "'" + EscaparComillas(imp_IncidenciaOrdenRecepcion.Trim()) + "'" : "NULL");

                        // The recipient parameter is appended after a comma using
                        // validarParametro, and the whole statement is then passed through
                        // RemoverUltimaComa before execution.
                        this.Sentencia = RemoverUltimaComa(Sentencia + "," + clsMELVIFEN_ClaseBase.validarParametro("@imp_CorreoDestinatario", correo_destinatario, true));

                        correo_destinatario = archivoXLS.GetCellValue(iRow, 46) != null ? archivoXLS.GetCellValue(iRow, 46).ToString() : "";

                        // A failed call marks the file as failed, but the loop continues so that
                        // later rows are still checked and logged.
                        if (this.ExecConResultadoStd() == true)
                        {
                            archivoXLS.SetCellValue(iRow, 48, "Datos Procesados");
                        }
                        else
                        {
                            // The row's status cell shows the message left in MensajeDeResultado
                            // by this row's call, which was cleared at the start of the row.
                            archivoXLS.SetCellValue(iRow, 48, "No se Procesaron los Datos: " + this.MensajeDeResultado);
                            error = 1;
                        }
                    }
                }
                // Order generation runs only if no row had a missing cell or a failed staging
                // call; a single bad row stops the whole file.
                if (error == 0)
                {
                    // Creates the entry order from all rows staged under this file name, inside
                    // the same transaction as the staging calls.
                    this.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparComillas(nombreDocumento_EntOri.ToString().Trim()) + "'";
                    ds = this.GeneraSet();
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The first returned row's error column must be the text "0" to count as
                        // success. Even then, the imp_Consumo check below can still turn it into a
                        // failure.
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Staged rows of this file that have imp_Consumo filled are treated as
                            // rejected lines; the query returns their sheet row numbers and
                            // messages.
                            this.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillas(nombreDocumento_EntOri.ToString()) + "' and imp_Consumo is not null";
                            DataSet ds1 = this.GeneraSet();
                            if (ds1.Tables[0].Rows.Count > 0)
                            {
                                // Each message goes into column 48 of the sheet row whose number
                                // was stored earlier in imp_lineaExcel, so it replaces that row's
                                // "Datos Procesados" text.
                                foreach (DataRow row in ds1.Tables[0].Rows)
                                {
                                    // int.Parse relies on imp_lineaExcel being the iRow text sent
                                    // earlier; a non-numeric value would throw into the catch.
                                    archivoXLS.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 48, row["imp_Consumo"].ToString().Trim());
                                }
                                // Any single imp_Consumo message rolls back the order and every
                                // staged row of the file.
                                this.Rollback();
                                ConnectionClose();
                                archivoXLS.SetCellValue(1, 48, "No se Genero la entrada");
                                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                                return false;
                            }
                            else
                            {
                                // Only success path: no imp_Consumo messages and error "0". The
                                // commit makes the staged rows and the generated order permanent,
                                // and the method then falls through to return true.
                                archivoXLS.SetCellValue(1, 48, "Se Genero Entrada");
                                this.Commit();
                                ConnectionClose();
                                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                            }
                        }
                        else
                        {
                            // Failure reported by the procedure: the same imp_Consumo lookup runs
                            // so that per-line reasons reach the log when the procedure left any.
                            this.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillas(nombreDocumento_EntOri.ToString()) + "' and imp_Consumo is not null";
                            DataSet ds1 = this.GeneraSet();
                            if (ds1.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds1.Tables[0].Rows)
                                {
                                    archivoXLS.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 48, row["imp_Consumo"].ToString().Trim());
                                }
                                this.Rollback();
                                ConnectionClose();
                                archivoXLS.SetCellValue(1, 48, "No se Genero la entrada");
                                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                                return false;
                            }
                            else
                            {
                                // No per-line reasons were found, so only the row 1 summary
                                // records the failure.
                                this.Rollback();
                                archivoXLS.SetCellValue(1, 48, "No se Genero la entrada");
                                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                                ConnectionClose();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // An empty result set from the order procedure is treated as a failure of
                        // that procedure.
                        this.Rollback();
                        archivoXLS.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                        ConnectionClose();
                        return false;
                    }
                }
                else
                {
                    // Row-level errors already sit in column 48 of their rows, so only the
                    // workbook is saved before rolling back.
                    archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                    this.Rollback();
                    ConnectionClose();
                    return false;
                }


            }
            catch (Exception e)
            {
                // The full exception text goes to row 1, column 48, and the statement that was
                // last assigned goes to column 49. That statement is not necessarily the one that
                // threw, since Sentencia keeps whatever was set most recently.
                archivoXLS.SetCellValue(1, 48, e.ToString());
                archivoXLS.SetCellValue(1, 49, Sentencia.ToString());
                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                this.Rollback();
                ConnectionClose();
                archivoXLS.Save("c:\\tmp\\log_" + nombreDocumento_EntOri);
                return false;
            }
        }
        else
        {
            // Without an uploaded file there is nothing to import; the transaction opened above is
            // rolled back before returning false.
            this.Rollback();
            ConnectionClose();
            return false;
        }

        // Reached only after the success branch has committed and closed the connection, since
        // every other branch returns false earlier.
        return true;
    }


}
