/*
 * Imports one uploaded spreadsheet of arrival (ASN) rows into the warehouse tables inside a single
 * database transaction, and writes a per-row result log back into a copy of the spreadsheet. Each
 * data row is read with FlexCel, checked for its required cells, and, if complete, passed to
 * sp_MELVIFEN_importacionAsn. If every row passes, sp_MELVIFEN_GeneraOrdenEntradaImp builds the
 * entry order from the staged rows. Any per-line messages it leaves in imp_Consumo are copied back
 * next to their rows. Work is committed only when no row failed and no message came back; every
 * other path rolls back. All database calls go through the inherited Sentencia, GeneraSet and
 * ExecConResultadoStd members, so Sentencia must be set right before each call.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Linq;
using System.Web;
using FlexCel.Core;
using FlexCel.XlsAdapter; //paquete de office
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;
using System.Xml.Serialization;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns true only when the file was staged and the entry order committed. Every failure ends
    /// with Rollback and ConnectionClose, with the reason written into the log_ copy of the
    /// spreadsheet in c:\tmp.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_JH(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // One variable per spreadsheet column. They are reused across rows, and each optional
        // column is reset to an empty string when its cell is null.
        string serviceKey = "", referencia = "", factura = "", controlFH = "", jobFH = "", almacen_FH = "";
        string pedimento_importacion = "", aduana_salida_FH = "", fecha_pedimento_exportacion = "", pedimento_Americano = "", numeroLote = "";
        string packing_list = "", clave_transportista = "", desc_transportista = "", numero_remolque = "", peso_netoTotal = "", clv_udm_peso_net = "";
        string peso_brutoTotal = "", clv_udm_peso_bruto = "", valor_factura = "", clv_cliente = "", cve_cliente = "", cve_proveedor = "", notas = "", cveProducto = "";
        string poContrato = "", soCliente = "", cantidad_entrada = "", clv_udm_entrada = "", pallet = "", lote = "", cajaRollo = "", peso_netoEnvase = "";
        string udm_peso_netoenvase = "", peso_brutoEnvase = "", udm_peso_bruto = "", ubicacion = "", fecha_Fab = "", fecha_Exp = "", preciounitvalorFactura = "";
        string cantidadAsn = "", fechaLLegada = "", catidadRecibida = "", umCantidadAsn = "";
        string ID_IncidenciaOrdenRecepcion = "";
        // error is a file-level flag. Once any row or later step sets it to 1, the whole import is
        // rolled back.
        int error = 0, linea;
        DataSet ds;
        // The upload is saved under c:\tmp with its own file name. The log is written beside it as
        // log_ plus that name.
        string nArchLog = "c:\\tmp\\";

        // Chooses the database the inherited connection members work on, so it has to be set
        // before the first query below.
        BaseDeDatos = Entidad.Trim();

        if (fuLEnt.HasFile)
        {
            // The transaction is opened before the duplicate-file check, so each early return must
            // roll it back and close the connection, as the branches below do.
            BeginTransaction();

            string nombre = fuLEnt.FileName;

            nArchLog = nArchLog + nombre;
            // The saved copy is what XlsFile opens later, so all reads and result messages work on
            // this local file, not on the upload stream.
            fuLEnt.SaveAs(nArchLog);

            // The true argument allows Save to overwrite existing files, so a later run replaces
            // an earlier log_ copy of the same name.
            XlsFile xls = new XlsFile(true);


            // Rejects a file whose name already appears in melvifen_importacioncab, because each
            // staged row stores the file name as imp_Archivo.
            Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + nombre.ToString().Trim().Replace("'", "''") + "'";
            DataSet dv = GeneraSet();
            if (dv.Tables[0].Rows.Count > 0)
            {
                // For a duplicate, the message goes into the log copy and the method returns false
                // without reading any rows.
                xls.Open("c:\\tmp\\" + nombre);
                xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + nombre);
                Rollback();
                ConnectionClose();
                return false;
            }

            try
            {
                xls.Open("c:\\tmp\\" + nombre);
                // Cell A1 must hold the exact header text. If A1 is empty, GetCellValue returns
                // null and ToString throws, which lands in the catch block below.
                if (xls.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                {
                    xls.Open("c:\\tmp\\" + nombre);
                    xls.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + nombre);
                    Rollback();
                    ConnectionClose();
                    return false;
                }
                error = 0;
                // Row 1 is the header, so data starts at row 2 and runs to the last used row. A
                // sheet with only the header stages nothing, and the code goes straight to order
                // generation with error still 0.
                for (linea = 2; linea <= xls.RowCount; linea++)
                {
                    // errorlinea decides whether this row is sent to the database. error records
                    // that at least one row in the file failed.
                    int errorlinea = 0;
                    // Cleared for each row so that a failure message from ExecConResultadoStd on
                    // an earlier row is not shown on this one.
                    MensajeDeResultado = "";
                    // Required columns write their message into column 48 of the same row. Every
                    // check writes to that one cell, so when several required values are missing,
                    // the cell keeps only the last message. Some required variables are not reset
                    // when their cell is empty and keep the previous row's value. That row is not
                    // sent, so the old value does not reach the database.
                    if (xls.GetCellValue(linea, 1) != null) { serviceKey = xls.GetCellValue(linea, 1).ToString(); } else { xls.SetCellValue(linea, 48, "Es necesario la Clave de Servicio (columna 1)"); error = 1; errorlinea = 1; }
                    // Column 2 is optional and is read into referencia, but the stored procedure
                    // call below takes its reference value from controlFH.
                    if (xls.GetCellValue(linea, 2) != null) { referencia = xls.GetCellValue(linea, 2).ToString().Trim(); } else { referencia = ""; } 
                    if (xls.GetCellValue(linea, 3) != null) { factura = xls.GetCellValue(linea, 3).ToString(); } else { factura = ""; xls.SetCellValue(linea, 48, "Es necesario la factura (columna 3)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 4) != null) { controlFH = xls.GetCellValue(linea, 4).ToString(); } else { controlFH = ""; xls.SetCellValue(linea, 48, "Es necesario la referencia (columna 4)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 5) != null) { jobFH = xls.GetCellValue(linea, 5).ToString(); } else { jobFH = ""; }
                    if (xls.GetCellValue(linea, 6) != null) { almacen_FH = xls.GetCellValue(linea, 6).ToString(); } else { almacen_FH = ""; }
                    if (xls.GetCellValue(linea, 7) != null) { clv_cliente = xls.GetCellValue(linea, 7).ToString(); } else { xls.SetCellValue(linea, 48, "Es necesario el numero almacen (columna 7)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 8) != null) { pedimento_importacion = xls.GetCellValue(linea, 8).ToString(); } else { pedimento_importacion = ""; }
                    if (xls.GetCellValue(linea, 9) != null) { aduana_salida_FH = xls.GetCellValue(linea, 9).ToString(); } else { aduana_salida_FH = ""; }
                    if (xls.GetCellValue(linea, 10) != null) { fecha_pedimento_exportacion = xls.GetCellValue(linea, 10).ToString(); } else { fecha_pedimento_exportacion = ""; }
                    if (xls.GetCellValue(linea, 11) != null) { pedimento_Americano = xls.GetCellValue(linea, 11).ToString(); } else { pedimento_Americano = ""; }
                    if (xls.GetCellValue(linea, 12) != null) { packing_list = xls.GetCellValue(linea, 12).ToString(); } else { packing_list = ""; }
                    if (xls.GetCellValue(linea, 13) != null) { clave_transportista = xls.GetCellValue(linea, 13).ToString(); } else { clave_transportista = ""; }
                    if (xls.GetCellValue(linea, 14) != null) { desc_transportista = xls.GetCellValue(linea, 14).ToString(); } else { desc_transportista = ""; }
                    if (xls.GetCellValue(linea, 15) != null) { numero_remolque = xls.GetCellValue(linea, 15).ToString(); } else { numero_remolque = ""; }
                    if (xls.GetCellValue(linea, 16) != null) { peso_netoTotal = xls.GetCellValue(linea, 16).ToString(); } else { peso_netoTotal = ""; }
                    if (xls.GetCellValue(linea, 17) != null) { clv_udm_peso_net = xls.GetCellValue(linea, 17).ToString(); } else { clv_udm_peso_net = ""; }
                    if (xls.GetCellValue(linea, 18) != null) { peso_brutoTotal = xls.GetCellValue(linea, 18).ToString(); } else { peso_brutoTotal = ""; }
                    if (xls.GetCellValue(linea, 19) != null) { clv_udm_peso_bruto = xls.GetCellValue(linea, 19).ToString(); } else { clv_udm_peso_bruto = ""; }
                    if (xls.GetCellValue(linea, 20) != null) { valor_factura = xls.GetCellValue(linea, 20).ToString(); } else { valor_factura = ""; }
                    if (xls.GetCellValue(linea, 21) != null) { cve_cliente = xls.GetCellValue(linea, 21).ToString(); } else { cve_cliente = ""; }
                    if (xls.GetCellValue(linea, 22) != null) { cve_proveedor = xls.GetCellValue(linea, 22).ToString(); } else { cve_proveedor = ""; }
                    if (xls.GetCellValue(linea, 23) != null) { notas = xls.GetCellValue(linea, 23).ToString(); } else { notas = ""; }
                    if (xls.GetCellValue(linea, 24) != null) { fechaLLegada = xls.GetCellValue(linea, 24).ToString(); } else { xls.SetCellValue(linea, 48, "Es necesario fecha de llegada (columna 24)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 25) != null) { cveProducto = xls.GetCellValue(linea, 25).ToString(); } else { xls.SetCellValue(linea, 48, "Es necesario Clave Producto (columna 25)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 26) != null) { poContrato = xls.GetCellValue(linea, 26).ToString(); } else { poContrato = ""; xls.SetCellValue(linea, 48, "Es necesario el PO (columna 26)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 27) != null) { soCliente = xls.GetCellValue(linea, 27).ToString(); } else { soCliente = ""; }
                    if (xls.GetCellValue(linea, 28) != null) { cantidad_entrada = xls.GetCellValue(linea, 28).ToString(); } else { cantidad_entrada = ""; }
                    if (xls.GetCellValue(linea, 29) != null) { clv_udm_entrada = xls.GetCellValue(linea, 29).ToString(); } else { clv_udm_entrada = ""; }
                    if (xls.GetCellValue(linea, 30) != null) { pallet = xls.GetCellValue(linea, 30).ToString(); } else { pallet = ""; xls.SetCellValue(linea, 48, "Es necesario el pallet (columna 30)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 31) != null) { lote = xls.GetCellValue(linea, 31).ToString(); } else { lote = ""; xls.SetCellValue(linea, 48, "Es necesario el lote (columna 31)"); error = 1; errorlinea = 1; }
                    // An empty column 32 defaults to "P" instead of an empty string, so the
                    // procedure always gets a value for @imp_Caja_Rollo.
                    if (xls.GetCellValue(linea, 32) != null) { cajaRollo = xls.GetCellValue(linea, 32).ToString(); } else { cajaRollo = "P"; }
                    // Only a null cell is rejected here. A zero or other value is passed through
                    // for the stored procedure to judge.
                    if (xls.GetCellValue(linea, 33) != null) { cantidadAsn = xls.GetCellValue(linea, 33).ToString(); } else { xls.SetCellValue(linea, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 34) != null) { catidadRecibida = xls.GetCellValue(linea, 34).ToString(); } else { catidadRecibida = ""; }
                    if (xls.GetCellValue(linea, 35) != null) { umCantidadAsn = xls.GetCellValue(linea, 35).ToString(); } else { umCantidadAsn = ""; }
                    if (xls.GetCellValue(linea, 36) != null) { peso_netoEnvase = xls.GetCellValue(linea, 36).ToString(); } else { peso_netoEnvase = ""; }
                    if (xls.GetCellValue(linea, 37) != null) { udm_peso_netoenvase = xls.GetCellValue(linea, 37).ToString(); } else { udm_peso_netoenvase = ""; }
                    if (xls.GetCellValue(linea, 38) != null) { peso_brutoEnvase = xls.GetCellValue(linea, 38).ToString(); } else { peso_brutoEnvase = ""; }
                    if (xls.GetCellValue(linea, 39) != null) { udm_peso_bruto = xls.GetCellValue(linea, 39).ToString(); } else { udm_peso_bruto = ""; }
                    if (xls.GetCellValue(linea, 40) != null) { ubicacion = xls.GetCellValue(linea, 40).ToString(); } else { xls.SetCellValue(linea, 48, "La ubicacion es necesaria (columna 40)"); error = 1; errorlinea = 1; }
                    if (xls.GetCellValue(linea, 41) != null) { fecha_Fab = xls.GetCellValue(linea, 41).ToString(); } else { fecha_Fab = ""; }
                    if (xls.GetCellValue(linea, 42) != null) { fecha_Exp = xls.GetCellValue(linea, 42).ToString(); } else { fecha_Exp = ""; }
                    if (xls.GetCellValue(linea, 43) != null) { preciounitvalorFactura = xls.GetCellValue(linea, 43).ToString(); } else { preciounitvalorFactura = ""; }
                    if (xls.GetCellValue(linea, 44) != null) { numeroLote = xls.GetCellValue(linea, 44).ToString(); } else { numeroLote = ""; }
                    if (xls.GetCellValue(linea, 45) != null) { ID_IncidenciaOrdenRecepcion = xls.GetCellValue(linea, 45).ToString(); } else { ID_IncidenciaOrdenRecepcion = ""; }

                    // A row with any missing required cell is skipped, but later rows are still
                    // read and checked. The log therefore lists every bad row, and the final
                    // rollback discards the valid rows that were staged.
                    if (errorlinea == 0)
                    {
                        // Every value is trimmed, has single quotes doubled and is wrapped in
                        // quotes as a string literal. The current row number goes in as
                        // @imp_lineaExcel and the file name as @imp_Archivo, which lets the
                        // lookups below map messages back to spreadsheet rows. A blank incident ID
                        // is sent as SQL NULL instead of an empty string.
                        Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = "+IDPersona.ToString().Trim()+ ",@imp_ClaveServicio = '"+serviceKey.ToString().Trim().Replace("'", "''")+ "',@imp_Referencia = '"+controlFH.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_Factura = '" + factura.ToString().Trim().Replace("'", "''")+ "',@imp_NumeroControl_FH\t = '" + jobFH.ToString().Trim().Replace("'", "''")+ "',@imp_NumeroJob_FHI = '" + almacen_FH.ToString().Trim().Replace("'", "''")+ "',@imp_ClaveAlmacen\t = '" + clv_cliente.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_PedimentoImportacion = '" + pedimento_importacion.ToString().Trim().Replace("'", "''")+ "',@imp_AduanaSalida = '" + aduana_salida_FH.ToString().Trim().Replace("'", "''")+ "',@imp_Fecha_Pedimentoexportacion = '" + fecha_pedimento_exportacion.ToString().Trim().Replace("'", "''")+ "',@imp_Pedimento_Americano = '" + pedimento_Americano.ToString().Trim().Replace("'", "''")+ "',@imp_Numero_PackingList = '" + packing_list.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_Clave_Transportista = '" + clave_transportista.ToString().Trim().Replace("'", "''")+ "',@imp_DescripcionTransportista  = '" + desc_transportista.ToString().Trim().Replace("'", "''")+ "',@imp_NumeroRemolque = '" + numero_remolque.ToString().Trim().Replace("'", "''")+ "',@imp_Peso_NetoTotalcaja_rollo = '" + peso_netoTotal.ToString().Trim().Replace("'", "''")+ "',@imp_ClaveUnidadMedidaPesoNeto = '" + clv_udm_peso_net.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_PesoBrutoTotalcaja_rollo = '" + peso_brutoTotal.ToString().Trim().Replace("'", "''")+ "',@imp_ClaveUnidadPesoBruto = '" + clv_udm_peso_bruto.ToString().Trim().Replace("'", "''")+ "',@imp_valorFactura = '" + valor_factura.ToString().Trim().Replace("'", "''")+ "',@imp_ClaveCliete = '" + cve_cliente.ToString().Trim().Replace("'", "''")+ "',@imp_ClaveProveedor = '" + cve_proveedor.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_notas = '" + notas.ToString().Trim().Replace("'", "''")+ "',@imp_ClaveProducto = '" + cveProducto.ToString().Trim().Replace("'", "''")+ "',@imp_PO_ClienteContrato = '" + poContrato.ToString().Trim().Replace("'", "''")+ "',@imp_Sales_Order = '" + soCliente.ToString().Trim().Replace("'", "''")+ "',@imp_CantidadEntrada = '" + cantidad_entrada.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_ClaveUnidadMedida = '" + clv_udm_entrada.ToString().Trim().Replace("'", "''")+ "',@imp_Pallet = '" + pallet.ToString().Trim().Replace("'", "''")+ "',@imp_Lote = '" + lote.ToString().Trim().Replace("'", "''")+ "',@imp_Caja_Rollo = '" + cajaRollo.ToString().Trim().Replace("'", "''")+ "',@imp_PesoNetoEnvase = '" + peso_netoEnvase.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_UnidaMedidaPesoNetaEnvase = '" + udm_peso_netoenvase.ToString().Trim().Replace("'", "''")+ "',@imp_PesoBrutoEnvase = '" + peso_brutoEnvase.ToString().Trim().Replace("'", "''")+ "',@imp_UnidaMedidaPesoBruto = '" + udm_peso_bruto.ToString().Trim().Replace("'", "''")+ "',@imp_Ubicacion = '" + ubicacion.ToString().Trim().Replace("'", "''")+ "',@imp_FechaFabricación = '" + fecha_Fab.ToString().Trim().Replace("'", "''")+ "'"
                            + ",@imp_FechaExpiracion = '" + fecha_Exp.ToString().Trim().Replace("'", "''")+ "',@imp_PreciounitariovalorfacturaBPM = '" + preciounitvalorFactura.ToString().Trim().Replace("'", "''")+ "',@imp_MonedaunitariavalorfacturaBPM = '" + numeroLote.ToString().Trim().Replace("'", "''")+ "',@imp_FechaLlegada = '" + fechaLLegada.ToString().Trim().Replace("'", "''")+ "',@imp_lineaExcel = '" + linea.ToString().Trim()+ "'"
                            + ",@imp_Archivo\t = '" + nombre.ToString().Trim().Replace("'", "''")+ "',@cajaCantidad\t = '" + cantidadAsn.ToString().Trim().Replace("'", "''")+ "',@catidadRecibida = '" + catidadRecibida.ToString().Trim().Replace("'", "''")+ "',@umCantidadAsn  = '" + umCantidadAsn.ToString().Trim().Replace("'", "''")+ "'"
                         + ", @ID_IncidenciaOrdenRecepcion = " + (ID_IncidenciaOrdenRecepcion != null && ID_IncidenciaOrdenRecepcion.Trim().Length > 0 ? "'" + ID_IncidenciaOrdenRecepcion.Trim().Replace("'", "''") + "'" : "NULL");
                        // On failure, MensajeDeResultado carries the reason into the row's log
                        // cell. Setting error makes the file roll back at the end even though the
                        // loop goes on.
                        if (ExecConResultadoStd()) { xls.SetCellValue(linea, 48, "Datos Procesados"); }
                        else { xls.SetCellValue(linea, 48, "No se Procesaron los Datos: " + MensajeDeResultado); error = 1; }
                    }
                }


                // Order generation runs only if every row passed both the cell checks and the
                // staging call.
                if (error == 0)
                {
                    // The procedure is expected to return a row with an "error" column, where "0"
                    // means success. An empty result set is handled as a failure in the else
                    // branch further down.
                    Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + nombre.ToString().Trim().Replace("'", "''") + "'";
                    ds = GeneraSet();
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                              // Even when the procedure reports success, any staged row of this
                              // file that has imp_Consumo filled counts as a problem. Those
                              // messages go into column 48 of the recorded rows, and the entry is
                              // rolled back.
                              Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + nombre.ToString().Replace("'", "''") + "' and imp_Consumo is not null";
                              DataSet ds2 = GeneraSet();
                              if (ds2.Tables[0].Rows.Count > 0)
                              {
                                  foreach (DataRow row in ds2.Tables[0].Rows)
                                  {
                                      // imp_lineaExcel holds the value written from linea, so it
                                      // parses back to a row number. A value that does not parse
                                      // throws and is handled by the catch block.
                                      xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 48, row["imp_Consumo"].ToString().Trim());
                                  }
                                  // error is set to 1 here so the method returns false even though
                                  // the procedure returned "0".
                                  Rollback();
                                  ConnectionClose();
                                  error = 1;
                                  xls.SetCellValue(1, 48, "No se Genero la entrada");
                                  xls.Save("c:\\tmp\\log_" + nombre);
                              }
                              else
                              {
                                  // This is the only path that commits. The log copy is still
                                  // saved afterwards so the user sees "Se Genero Entrada" in row
                                  // 1.
                                  xls.SetCellValue(1, 48, "Se Genero Entrada");
                                  Commit();
                                  ConnectionClose();
                                  xls.Save("c:\\tmp\\log_" + nombre);
                              }
                        }
                        else
                        {
                            // On a nonzero error from the procedure, per-line imp_Consumo messages
                            // are copied back in the same way when present. Either way the
                            // transaction is rolled back and row 1 of the log records the failure.
                            error = 1;
                            Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + nombre.ToString().Replace("'", "''") + "' and imp_Consumo is not null";
                            DataSet ds2 = GeneraSet();
                            if (ds2.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds2.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 48, row["imp_Consumo"].ToString().Trim());
                                }
                                Rollback();
                                ConnectionClose();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombre);
                            }
                            else 
                            {
                                // No per-line messages exist here, so only the row 1 message
                                // explains the failure.
                                Rollback();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombre);
                                ConnectionClose();
                            }
                            
                      }
                    }
                    else
                    {
                        // An empty result means the generation procedure gave no status row. The
                        // file is treated as failed and rolled back.
                        Rollback();
                        error = 1;
                        xls.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + nombre);
                        ConnectionClose();
                    }
                }
                else { xls.Save("c:\\tmp\\log_" + nombre); Rollback(); ConnectionClose(); }
            }

            catch (System.Exception ex)
            {
                    // Row 1 gets the exception text in column 48 and the last statement held in
                    // Sentencia in column 49, which shows which query or step was running when it
                    // failed.
                    xls.SetCellValue(1, 48, ex.ToString());
                    xls.SetCellValue(1, 49, Sentencia.ToString());
                    xls.Save("c:\\tmp\\log_" + nombre);
                    Rollback();
                    ConnectionClose();

                xls.Save("c:\\tmp\\log_" + nombre);
                return false;
            }
        }



        // error is 1 if any row failed its checks or staging, or if order generation failed or
        // reported per-line messages.
        return error == 0;
    }

}
