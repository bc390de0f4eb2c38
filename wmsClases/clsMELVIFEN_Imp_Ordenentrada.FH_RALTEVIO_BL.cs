using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using FlexCel;
using FlexCel.Core;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Only Entidad, IDPersona and fuLEnt are read here; the other parameters are not used in this
    /// method. It returns false on every failure path. It returns true either after a commit or
    /// when fuLEnt has no file, in which case the transaction is opened but neither committed nor
    /// rolled back here.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_BL(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen, string servidorpro)
    {
        #region declara
        string tipoServicio = "";
        string clave_servicio = "";
        string numero_refren = "";
        string factura = "";
        string numero_control_fh = "";
        string job_BL = "";
        string PedimentoImp = "";
        string AduanaEntrada = "";
        string Packing = "";
        string FechaPedimentoExportacion = "";
        string Pedimento_Americano = "";
        string Clave_Transportista = "";
        string Des_Transportista = "";
        string NumeroRemolque = "";
        string PesoNeto = "";
        string UnidadMedidaPesoNeto = "";
        string PesoBruto = "";
        string UnidadMedidaPesoBruto = "";
        string ValorFactura = "";
        string clave_cliente = "";
        string clave_proveedor = "";
        string notas = "";
        string ClaveProducto = "";
        string Po = "";
        string So = "";
        string QtyTransaccion = "";
        string UnidadMedidaTransaccion = "";
        string Pallet = "";
        string Lote = "";
        string caja_rollo = "";
        string PesoNetoTotalCaja = "";
        string UnidadMedidaPesoNetoCaja = "";
        string clave_almacen = "";
        string UnidadMedidaPesoBrutoCaja = "";
        string Ubicacion = "";
        string cantidadasn = "";
        string CONTENIDO_RECIBIDO = "";
        string umCantidadAsn = "";
        string PesoBrutoTotalCaja = "";
        string FechaFabricación = "";
        string FechaExpiración = "";
        string valorUnitarioCompra = "";
        string MonedaValorUnitarioCompra = "";
        string FechaLlegada = "";
        string id_incidenciaretorno = "";
        // Per-row flag that is reset to 0 at the top of each loop pass. It is set to 1 when any
        // required cell of that row is empty, and it stops that row from being sent to the stored
        // procedure.
        int iErrorCeldaDato = 0;
        // File-wide flag that is never reset once set. It becomes 1 when any row misses a required
        // cell or when the per-row procedure reports failure. While it is 1, order generation is
        // skipped and the whole import is rolled back.
        Int32 iFin = 0;
        // Read from column 46 and passed through validarParametro rather than the inline quoting
        // used for the other parameters.
        string CorreoDestinatario = "";
        #endregion

        // Receives the result of sp_MELVIFEN_GeneraOrdenEntradaImp. Its first row's "error" column
        // decides between the commit path and the rollback paths.
        System.Data.DataSet oDataSetNVDetalle = new System.Data.DataSet();
        // Starts as the folder only; the uploaded file name is appended below. For an upload named
        // "entradas.xlsx", the saved path is c:\tmp\entradas.xlsx and the log is
        // c:\tmp\log_entradas.xlsx.
        String Rutaymbre = "c:\\tmp\\";

        // BaseDeDatos is assigned from the trimmed entity name before the transaction starts and
        // before any statement is built, so all the queries and procedure calls below follow it.
        this.BaseDeDatos = Entidad.Trim();
        // The transaction is opened before the duplicate check, so even the early exits below must
        // call Rollback and ConnectionClose.
        BeginTransaction();
        if (fuLEnt.HasFile)
        {
            String uploadedFileName = fuLEnt.FileName;
            Rutaymbre = Rutaymbre + uploadedFileName;
            // The upload is written to disk before the duplicate check, so a repeated upload
            // overwrites the earlier copy with the same name in c:\tmp.
            fuLEnt.SaveAs(Rutaymbre);


            // A single workbook object is reused for the duplicate log, the validation and the
            // final log. All status text is written into it and saved under the log_ prefix, so
            // the original saved upload is never overwritten.
            FlexCel.XlsAdapter.XlsFile flFormato = new FlexCel.XlsAdapter.XlsFile(true);
            // The file name is the duplicate key, because each row is later stored with
            // @imp_Archivo set to the same trimmed name. Any earlier row with that name blocks the
            // import.
            this.Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparComillas(uploadedFileName.ToString().Trim()) + "'";
            System.Data.DataSet ds1 = this.GeneraSet();

            if (ds1.Tables[0].Rows.Count > 0)
            {

                flFormato.Open("c:\\tmp\\" + uploadedFileName);
                // The duplicate notice goes to row 1, column 45. All other status messages in this
                // method use column 48.
                flFormato.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                this.Rollback();
                this.ConnectionClose();
                return false;

            }

            try
            {
                flFormato.Open("c:\\tmp\\" + uploadedFileName);
                // Row 1 is treated as a header row, and its first cell must read exactly "Tipo de
                // Servicio". If that cell is empty, GetCellValue returns null and ToString throws,
                // so the catch block logs the exception instead.
                if (flFormato.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                {
                    flFormato.Open("c:\\tmp\\" + uploadedFileName);
                    flFormato.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                    this.Rollback();
                    this.ConnectionClose();
                    return false;
                }


 //INICIO DEL CORAZON DEL PROGRAMA

                for (int x = 2; x <= flFormato.RowCount; x++)
                {
                    // Data starts at row 2 and runs to FlexCel's RowCount. Every row gets a fresh
                    // error flag, but the field variables keep their values from the previous row.
                    iErrorCeldaDato = 0;

                    // When a required cell is empty, its variable is not always cleared, so it can
                    // still hold the previous row's value. That stale value is never sent, because
                    // iErrorCeldaDato blocks the procedure call for this row. If a row misses
                    // several required cells, each message overwrites column 48, so only the last
                    // one stays visible.
                    if (flFormato.GetCellValue(x, 1) != null)
                    {
                        clave_servicio = flFormato.GetCellValue(x, 1).ToString();
                    }
                    else
                    {
                        flFormato.SetCellValue(x, 48, "Es necesario la Clave de Servicio (columna 1)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    // Optional columns are read with a null check and fall back to "". This resets
                    // them on every row, so an empty optional cell never inherits the previous
                    // row's value.
                    tipoServicio = flFormato.GetCellValue(x, 2) != null ? flFormato.GetCellValue(x, 2).ToString().Trim() : "";

                    if (flFormato.GetCellValue(x, 3) != null)
                    {
                        factura = flFormato.GetCellValue(x, 3).ToString();
                    }
                    else
                    {
                        factura = "";
                        flFormato.SetCellValue(x, 48, "Es necesario la factura (columna 3)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    if (flFormato.GetCellValue(x, 4) != null)
                    {
                        numero_refren = flFormato.GetCellValue(x, 4).ToString();
                    }
                    else
                    {
                        numero_refren = "";
                        flFormato.SetCellValue(x, 48, "Es necesario la referencia (columna 4)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    // Columns 5 and 6 are optional. They feed @imp_NumeroControl_FH and
                    // @imp_NumeroJob_FHI respectively.
                    numero_control_fh = flFormato.GetCellValue(x, 5) != null ? flFormato.GetCellValue(x, 5).ToString() : "";
                    job_BL = flFormato.GetCellValue(x, 6) != null ? flFormato.GetCellValue(x,6).ToString() : "";

                    if (flFormato.GetCellValue(x, 7) != null)
                    {
                        clave_almacen = flFormato.GetCellValue(x, 7).ToString();
                    }
                    else
                    {
                        flFormato.SetCellValue(x, 48, "Es necesario el numero almacen (columna 7)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    PedimentoImp = flFormato.GetCellValue(x, 8) != null ? flFormato.GetCellValue(x, 8).ToString() : "";
                    AduanaEntrada = flFormato.GetCellValue(x, 9) != null ? flFormato.GetCellValue(x, 9).ToString() : "";
                    FechaPedimentoExportacion = flFormato.GetCellValue(x, 10) != null ? flFormato.GetCellValue(x, 10).ToString() : "";
                    Pedimento_Americano = flFormato.GetCellValue(x, 11) != null ? flFormato.GetCellValue(x, 11).ToString() : "";
                    Packing = flFormato.GetCellValue(x, 12) != null ? flFormato.GetCellValue(x, 12).ToString() : "";
                    Clave_Transportista = flFormato.GetCellValue(x, 13) != null ? flFormato.GetCellValue(x, 13).ToString() : "";
                    Des_Transportista = flFormato.GetCellValue(x, 14) != null ? flFormato.GetCellValue(x, 14).ToString() : "";
                    NumeroRemolque = flFormato.GetCellValue(x, 15) != null ? flFormato.GetCellValue(x, 15).ToString() : "";
                    PesoNeto = flFormato.GetCellValue(x, 16) != null ? flFormato.GetCellValue(x, 16).ToString() : "";
                    UnidadMedidaPesoNeto = flFormato.GetCellValue(x, 17) != null ? flFormato.GetCellValue(x, 17).ToString() : "";
                    PesoBruto = flFormato.GetCellValue(x, 18) != null ? flFormato.GetCellValue(x, 18).ToString() : "";
                    UnidadMedidaPesoBruto = flFormato.GetCellValue(x, 19) != null ? flFormato.GetCellValue(x, 19).ToString() : "";
                    ValorFactura = flFormato.GetCellValue(x, 20) != null ? flFormato.GetCellValue(x, 20).ToString() : "";
                    clave_cliente = flFormato.GetCellValue(x, 21) != null ? flFormato.GetCellValue(x, 21).ToString() : "";
                    clave_proveedor = flFormato.GetCellValue(x, 22) != null ? flFormato.GetCellValue(x, 22).ToString() : "";
                    notas = flFormato.GetCellValue(x, 23) != null ? flFormato.GetCellValue(x, 23).ToString() : "";

                    if (flFormato.GetCellValue(x, 24) != null)
                    {
                        FechaLlegada = flFormato.GetCellValue(x, 24).ToString();
                    }
                    else
                    {
                        flFormato.SetCellValue(x, 48, "Es necesario fecha de llegada (columna 24)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    if (flFormato.GetCellValue(x, 25) != null)
                    {
                        ClaveProducto = flFormato.GetCellValue(x, 25).ToString();
                    }
                    else
                    {
                        flFormato.SetCellValue(x, 48, "Es necesario Clave Producto (columna 25)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    if (flFormato.GetCellValue(x, 26) != null)
                    {
                        Po = flFormato.GetCellValue(x, 26).ToString();
                    }
                    else
                    {
                        Po = "";
                        flFormato.SetCellValue(x, 48, "Es necesario el PO (columna 26)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    So = flFormato.GetCellValue(x, 27) != null ? flFormato.GetCellValue(x, 27).ToString() : "";
                    QtyTransaccion = flFormato.GetCellValue(x, 28) != null ? flFormato.GetCellValue(x, 28).ToString() : "";
                    UnidadMedidaTransaccion = flFormato.GetCellValue(x, 29) != null ? flFormato.GetCellValue(x, 29).ToString() : "";

                    // Pallet (column 30) and Lote (column 31) are both required. A missing one
                    // marks the row and the whole file as failed.
                    if (flFormato.GetCellValue(x, 30) != null)
                    {
                        Pallet = flFormato.GetCellValue(x, 30).ToString();
                    }
                    else
                    {
                        Pallet = "";
                        flFormato.SetCellValue(x, 48, "Es necesario el pallet (columna 30)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    if (flFormato.GetCellValue(x, 31) != null)
                    {
                        Lote = flFormato.GetCellValue(x, 31).ToString();
                    }
                    else
                    {
                        Lote = "";
                        flFormato.SetCellValue(x, 48, "Es necesario el lote (columna 31)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    if (flFormato.GetCellValue(x, 32) != null)
                    {
                        caja_rollo = flFormato.GetCellValue(x, 32).ToString();
                    }
                    else
                    {
                        // An empty column 32 does not fail the row; it defaults to "P" before
                        // being sent as @imp_Caja_Rollo.
                        caja_rollo = "P";
                    }

                    if (flFormato.GetCellValue(x, 33) != null)
                    {
                        cantidadasn = flFormato.GetCellValue(x, 33).ToString();
                    }
                    else
                    {
                        // Only the presence of column 33 is checked here. The message mentions a
                        // value greater than 0, but no numeric comparison is made in this method.
                        flFormato.SetCellValue(x, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    CONTENIDO_RECIBIDO = flFormato.GetCellValue(x, 34) != null ? flFormato.GetCellValue(x, 34).ToString() : "";
                    umCantidadAsn = flFormato.GetCellValue(x, 35) != null ? flFormato.GetCellValue(x, 35).ToString() : "";
                    PesoNetoTotalCaja = flFormato.GetCellValue(x, 36) != null ? flFormato.GetCellValue(x, 36).ToString() : "";
                    UnidadMedidaPesoNetoCaja = flFormato.GetCellValue(x, 37) != null ? flFormato.GetCellValue(x, 37).ToString() : "";
                    PesoBrutoTotalCaja = flFormato.GetCellValue(x, 38) != null ? flFormato.GetCellValue(x, 38).ToString() : "";
                    UnidadMedidaPesoBrutoCaja = flFormato.GetCellValue(x, 39) != null ? flFormato.GetCellValue(x, 39).ToString() : "";

                    if (flFormato.GetCellValue(x, 40) != null)
                    {
                        Ubicacion = flFormato.GetCellValue(x, 40).ToString();
                    }
                    else
                    {
                        flFormato.SetCellValue(x, 48, "La ubicacion es necesaria (columna 40)");
                        iFin = 1;
                        iErrorCeldaDato = 1;
                    }

                    FechaFabricación = flFormato.GetCellValue(x, 41) != null ? flFormato.GetCellValue(x, 41).ToString() : "";
                    FechaExpiración = flFormato.GetCellValue(x, 42) != null ? flFormato.GetCellValue(x, 42).ToString() : "";
                    valorUnitarioCompra = flFormato.GetCellValue(x, 43) != null ? flFormato.GetCellValue(x, 43).ToString() : "";
                    MonedaValorUnitarioCompra = flFormato.GetCellValue(x, 44) != null ? flFormato.GetCellValue(x, 44).ToString() : "";
                    // Column 45 is optional. When it is blank, the procedure receives SQL NULL
                    // instead of an empty string (see the statement below).
                    id_incidenciaretorno = flFormato.GetCellValue(x, 45) != null ? flFormato.GetCellValue(x, 45).ToString() : "";
                    CorreoDestinatario = flFormato.GetCellValue(x, 46) != null ? flFormato.GetCellValue(x, 46).ToString() : "";

                    // A row that failed validation skips the procedure call but still sets iFin,
                    // so the loop continues over the remaining rows. That way every row of the
                    // sheet gets its own message in column 48 before the file is rejected.
                    if (iErrorCeldaDato == 0)
                    {
                        // Every text value is trimmed and has its single quotes doubled by
                        // EscaparComillas before being placed between quotes. IDPersona is
                        // inserted unquoted. @imp_lineaExcel carries the sheet row number x, which
                        // is later read back to place error messages on the right row. For the
                        // incident id, "  17 " becomes '17', while "" or whitespace becomes the
                        // literal NULL.
                        Sentencia = "execute sp_MELVIFEN_importacionAsn "
                                                  + "@Id_Personausuario = " + IDPersona.ToString().Trim()
                                                  + ",@imp_ClaveServicio = '" + EscaparComillas(clave_servicio.ToString().Trim())
                                                  + "',@imp_Referencia = '" + EscaparComillas(numero_refren.ToString().Trim())
                                                  + "',@imp_Factura = '" + EscaparComillas(factura.ToString().Trim())
                                                  + "',@imp_NumeroControl_FH\t = '" + EscaparComillas(numero_control_fh.ToString().Trim())
                                                  + "',@imp_NumeroJob_FHI = '" + EscaparComillas(job_BL.ToString().Trim())
                                                  + "',@imp_ClaveAlmacen\t = '" + EscaparComillas(clave_almacen.ToString().Trim())
                                                  + "',@imp_PedimentoImportacion = '" + EscaparComillas(PedimentoImp.ToString().Trim())
                                                  + "',@imp_AduanaSalida = '" + EscaparComillas(AduanaEntrada.ToString().Trim())
                                                  + "',@imp_Fecha_Pedimentoexportacion = '" + EscaparComillas(FechaPedimentoExportacion.ToString().Trim())
                                                  + "',@imp_Pedimento_Americano = '" + EscaparComillas(Pedimento_Americano.ToString().Trim())
                                                  + "',@imp_Numero_PackingList = '" + EscaparComillas(Packing.ToString().Trim())
                                                  + "',@imp_Clave_Transportista = '" + EscaparComillas(Clave_Transportista.ToString().Trim())
                                                  + "',@imp_DescripcionTransportista  = '" + EscaparComillas(Des_Transportista.ToString().Trim())
                                                  + "',@imp_NumeroRemolque = '" + EscaparComillas(NumeroRemolque.ToString().Trim())
                                                  + "',@imp_Peso_NetoTotalcaja_rollo = '" + EscaparComillas(PesoNeto.ToString().Trim())
                                                  + "',@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparComillas(UnidadMedidaPesoNeto.ToString().Trim())
                                                  + "',@imp_PesoBrutoTotalcaja_rollo = '" + EscaparComillas(PesoBruto.ToString().Trim())
                                                  + "',@imp_ClaveUnidadPesoBruto = '" + EscaparComillas(UnidadMedidaPesoBruto.ToString().Trim())
                                                  + "',@imp_valorFactura = '" + EscaparComillas(ValorFactura.ToString().Trim())
                                                  + "',@imp_ClaveCliete = '" + EscaparComillas(clave_cliente.ToString().Trim())
                                                  + "',@imp_ClaveProveedor = '" + EscaparComillas(clave_proveedor.ToString().Trim())
                                                  + "',@imp_notas = '" + EscaparComillas(notas.ToString().Trim())
                                                  + "',@imp_ClaveProducto = '" + EscaparComillas(ClaveProducto.ToString().Trim())
                                                  + "',@imp_PO_ClienteContrato = '" + EscaparComillas(Po.ToString().Trim())
                                                  + "',@imp_Sales_Order = '" + EscaparComillas(So.ToString().Trim())
                                                  + "',@imp_CantidadEntrada = '" + EscaparComillas(QtyTransaccion.ToString().Trim())
                                                  + "',@imp_ClaveUnidadMedida = '" + EscaparComillas(UnidadMedidaTransaccion.ToString().Trim())
                                                  + "',@imp_Pallet = '" + EscaparComillas(Pallet.ToString().Trim())
                                                  + "',@imp_Lote = '" + EscaparComillas(Lote.ToString().Trim())
                                                  + "',@imp_Caja_Rollo = '" + EscaparComillas(caja_rollo.ToString().Trim())
                                                  + "',@imp_PesoNetoEnvase = '" + EscaparComillas(PesoNetoTotalCaja.ToString().Trim())
                                                  + "',@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparComillas(UnidadMedidaPesoNetoCaja.ToString().Trim())
                                                  + "',@imp_PesoBrutoEnvase = '" + EscaparComillas(PesoBrutoTotalCaja.ToString().Trim())
                                                  + "',@imp_UnidaMedidaPesoBruto = '" + EscaparComillas(UnidadMedidaPesoBrutoCaja.ToString().Trim())
                                                  + "',@imp_Ubicacion = '" + EscaparComillas(Ubicacion.ToString().Trim())
                                                  + "',@imp_FechaFabricación = '" + EscaparComillas(FechaFabricación.ToString().Trim())
                                                  + "',@imp_FechaExpiracion = '" + EscaparComillas(FechaExpiración.ToString().Trim())
                                                  + "',@imp_PreciounitariovalorfacturaBPM = '" + EscaparComillas(valorUnitarioCompra.ToString().Trim())
                                                  + "',@imp_MonedaunitariavalorfacturaBPM = '" + EscaparComillas(MonedaValorUnitarioCompra.ToString().Trim())
                                                  + "',@imp_FechaLlegada = '" + EscaparComillas(FechaLlegada.ToString().Trim())
                                                  + "',@imp_lineaExcel = '" + x.ToString().Trim()
                                                  + "',@imp_Archivo\t = '" + EscaparComillas(uploadedFileName.ToString().Trim())
                                                  + "',@cajaCantidad\t = '" + EscaparComillas(cantidadasn.ToString().Trim())
                                                  + "',@catidadRecibida = '" + EscaparComillas(CONTENIDO_RECIBIDO.ToString().Trim())
                                                  + "',@umCantidadAsn  = '" + EscaparComillas(umCantidadAsn.ToString().Trim())
                                                  + "', @ID_IncidenciaOrdenRecepcion = " + ((id_incidenciaretorno != null && id_incidenciaretorno.Trim().Length > 0)
                                                       ? "'" + EscaparComillas(id_incidenciaretorno.Trim()) + "'" : "NULL");
                        // The correo parameter is appended after a comma using validarParametro.
                        // The whole statement then passes through RemoverUltimaComa before it is
                        // executed.
                        this.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(this.Sentencia
                                                                               + "," + clsMELVIFEN_ClaseBase.validarParametro("@imp_CorreoDestinatario", CorreoDestinatario, true));

                        // Success writes "Datos Procesados" on the row, while failure writes
                        // MensajeDeResultado. A failed row sets iFin, so the file is still rolled
                        // back later even though earlier rows were accepted by the procedure.
                        if (this.ExecConResultadoStd())
                        {
                            flFormato.SetCellValue(x, 48, "Datos Procesados");
                        }
                        else
                        {
                            // Unlike the validation branch, a procedure failure does not set
                            // iErrorCeldaDato. The flag is no longer read for this row, so only
                            // iFin matters from here on.
                            flFormato.SetCellValue(x, 48, "No se Procesaron los Datos: " + this.MensajeDeResultado);
                            iFin = 1;
                        }
                    }
                }
                //fin del for
                //comprobamos que no este incrustado un error en el arvivo
                if (iFin == 0)
                {
                    // This runs only when every row was valid and accepted. The procedure is keyed
                    // by the user and the same trimmed file name that each row was stored with.
                    Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparComillas(uploadedFileName.ToString().Trim()) + "'";
                    // GeneraSet returns the procedure's result set. An empty first table is
                    // handled further below as a failure of the procedure itself.
                    oDataSetNVDetalle = GeneraSet();

                    if (oDataSetNVDetalle.Tables[0].Rows.Count > 0)
                    {

                        // An "error" value of "0" in the first row means the procedure reported
                        // success. Even then, the rows are checked for per-line consumption
                        // messages before committing.
                        if (oDataSetNVDetalle.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            //verificar si hay error en lo generado
                            Sentencia = "select imp_lineaExcel,imp_Consumo " +
                                        "from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillas(uploadedFileName.ToString()) + "' " +
                                        "and imp_Consumo is not null";
                            // This lists the rows of this file whose imp_Consumo was filled in.
                            // Any such row means the generated entry has a problem, even though
                            // the procedure's error code was "0".
                            DataSet ds = GeneraSet();
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in ds.Tables[0].Rows)
                                {
                                    flFormato.SetCellValue(Convert.ToInt32(dr["imp_lineaExcel"].ToString().Trim()), 48, dr["imp_Consumo"].ToString().Trim());
                                }
                                // A single problem row rejects the whole file. The rollback covers
                                // the order generation and the per-row inserts, and the summary
                                // goes to row 1 of the log.
                                this.Rollback();
                                this.ConnectionClose();
                                flFormato.SetCellValue(1, 48, "No se Genero la entrada");
                                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                                return false;
                            }
                            else
                            {
                                // Commit happens only on this path: no validation or procedure
                                // errors, an error code of "0", and no imp_Consumo messages.
                                // Execution then falls through to return true.
                                flFormato.SetCellValue(1, 48, "Se Genero Entrada");
                                this.Commit();
                                this.ConnectionClose();
                                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                            }
                        }
                        else
                        {
                            Sentencia = "select imp_lineaExcel,imp_Consumo " +
                                    "from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillas(uploadedFileName.ToString()) + "' " +
                                    "and imp_Consumo is not null";
                            // The procedure reported a non-zero error, so the same per-row query
                            // copies any imp_Consumo messages back onto their rows before rolling
                            // back.
                            DataSet ds = GeneraSet();
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in ds.Tables[0].Rows)
                                {
                                    flFormato.SetCellValue(Convert.ToInt32(dr["imp_lineaExcel"].ToString().Trim()), 48, dr["imp_Consumo"].ToString().Trim());
                                }
                                this.Rollback();
                                this.ConnectionClose();
                                flFormato.SetCellValue(1, 48, "No se Genero la entrada");
                                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                                return false;
                            }
                            else
                            {
                                // A non-zero error with no per-row messages still rolls back. In
                                // that case the only explanation in the log is the summary in row
                                // 1.
                                this.Rollback();
                                flFormato.SetCellValue(1, 48, "No se Genero la entrada");
                                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                                this.ConnectionClose();
                                return false;
                            }

                        }
                    }
                    else
                    {
                        // An empty result set from the generation procedure is treated as a
                        // failure. Its name is written into row 1 of the log.
                        this.Rollback();
                        flFormato.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                        this.ConnectionClose();
                        return false;

                    }
                }
                else
                {
                    // This branch is reached when at least one row failed. The per-row messages
                    // are already in column 48, so only the log is saved before rolling back.
                    flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                    this.Rollback();
                    this.ConnectionClose();
                    return false;
                }
            }

            catch (Exception e01)
            {
                // The full exception text goes to row 1, column 48, and the SQL statement being
                // built or run at that moment goes to column 49. This shows which row's statement
                // was involved.
                flFormato.SetCellValue(1, 48, e01.ToString());
                flFormato.SetCellValue(1, 49, Sentencia.ToString());

                // The log is saved before Rollback, so it exists on disk even if the rollback or
                // the connection close throws. It is then saved again after them.
                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                this.Rollback();
                this.ConnectionClose();
                flFormato.Save("c:\\tmp\\log_" + uploadedFileName);
                return false;

            }
        }
        // This is reached after a commit, or directly when fuLEnt has no file. The caller cannot
        // tell these two cases apart from the return value.
        return true;

    }

    /// <summary>
    /// Doubles every single quote so that values can sit inside single-quoted SQL literals. For
    /// example, O'Neil becomes O''Neil; null is returned unchanged as null.
    /// </summary>
    private static string EscaparComillas(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

}
