/*
 * Imports an uploaded Excel workbook of inbound shipment lines into the database and, when every
 * line is accepted, asks a stored procedure to generate the entry order from them. The upload is
 * saved under c:\tmp, rejected if its file name is already recorded in melvifen_importacioncab,
 * and checked for the expected header in cell A1. Then columns 1 to 46 of each data row are read
 * into local strings, and valid rows are sent one by one to sp_MELVIFEN_importacionAsn. All
 * statements share one transaction opened with BeginTransaction, and the branches that finish the
 * import end with Commit or Rollback followed by ConnectionClose. The outcome is reported by
 * saving a copy of the workbook, with a message per row in column 48, as "log_" plus the original
 * file name.
 */
using System;
using System.Data;
using FlexCel.XlsAdapter;
using ICSharpCode.SharpZipLib.Zip;
using FlexCel.Core;
using AxaptaCOMConnector;
using AjaxControlToolkit;
using System.Web;

/// <summary>
/// DESCRIPCION DE LA CLASE
/// Reglas de negocio
/// </summary> 
public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /* Sentencias sql*/
    #region Sentencias
    #endregion

    #region Funciones
       
    #region Importacion excel orden de entrada

  
public bool OrdenDeEntradaArchivoFH_RALTEVIO_DPT(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
{
    // These locals hold one row's cells and are reused for every row; optional columns are reset
    // to "" when empty, while required ones keep the previous row's value, which is harmless
    // because a missing required cell sets error and the row is never sent.
    string ClaveServicio = "";
    string ClaveCliente = "";
    string Referencia = "";
    string Factura = "";
    string NumeroJob_FH = "";
    string NumeroJob_FHI = "";
    string PedimentoImportacion = "";
    string AduanaSalida = "";
    string Fecha_PedimentoExportacion = "";
    string Pedimento_Americano = "";
    string Numero_PackingList = "";
    string Clave_Transportista = "";
    string DescripcionTransportista = "";
    string NumeroRemolque = "";
    string Peso_NetoTotalcaja_rollo = "";
    string ClaveUnidadMedidaPesoNeto = "";
    string PesoBrutoTotalcaja_rollo = "";
    string ClaveUnidadPesoBruto = "";
    string valorFactura = "";
    string Clave_Producto = "";
    string Inco_term = "";
    string Notas = "";
    string Po = "";
    string So = "";
    string Caja_Rollo = "";
    string ClaveUnidadMedida = "";
    string Pallet = "";
    string Lote = "";
    string PesoNetoEnvase = "";
    string UnidaMedidaPesoNetaEnvase = "";
    string PesoBrutoEnvase = "";
    string UnidaMedidaPesoBruto = "";
    string Ubicacion = "";
    string FechaFabricación = "";
    string FechaExpiracion = "";
    string PreciounitariovalorfacturaBPM = "";
    string MonedaunitariavalorfacturaBPM = "";
    string FechaLlegada = "";
    string CajaCantidad = "";
    string CatidadRecibida = "";
    string umCantidadAsn = "";
    string IdIncidenciaOrden = "";
    string ClaveAlmacen = "";
    string ClaveProveedor = "";
    string CorreoDestinatario = "";
    // num_fila_imp is a file-wide flag: once any row fails validation or insertion it stays 1, and
    // the entry order is not generated; error is per row and is reset at the top of each
    // iteration.
    int num_fila_imp = 0;
    int error = 0;
    string CantidadEntrada = "";
    // Receives the result set of sp_MELVIFEN_GeneraOrdenEntradaImp, whose first row's "error"
    // column decides the outcome further down.
    System.Data.DataSet vDataSet_Procesar = new System.Data.DataSet();

    // The upload is stored under the client's file name in c:\tmp, and every log copy is written
    // beside it as "log_" plus that name, so the uploaded file itself is never modified.
    string file = "c:\\tmp\\";
    // BaseDeDatos is set from the trimmed Entidad before any statement is built or executed in
    // this method.
    BaseDeDatos = Entidad.Trim();

    // Without an uploaded file nothing is opened or queried, and the method falls through to
    // return true at the end.
    if (fuLEnt.HasFile)
    {
        // The transaction starts before the duplicate check so that the check, every row insert
        // and the order generation run on the same connection and can be undone together.
        BeginTransaction();
        string archivo = fuLEnt.FileName;
        file += archivo;
        fuLEnt.SaveAs(file);

        XlsFile xls = new XlsFile(true);
        // The file name is the duplicate key: re-uploading a file with the same name is refused
        // even if its contents differ, and a renamed copy of an already imported file is accepted.
        Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparSql(archivo.ToString().Trim()) + "'";
        System.Data.DataSet vDataSet = GeneraSet();
        if (vDataSet.Tables[0].Rows.Count > 0)
        {
            xls.Open("c:\\tmp\\" + archivo);
            // The duplicate notice goes into row 1, column 45 of the log copy, not into column 48
            // where the other messages are written.
            xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
            xls.Save("c:\\tmp\\log_" + archivo);
            Rollback();
            ConnectionClose();
            return false;
        }

        try
        {
            xls.Open("c:\\tmp\\" + archivo);
            // Only cell A1 is checked for the header text; if A1 is empty GetCellValue gives null,
            // ToString throws, and the catch block writes the exception to the log instead.
            if (xls.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
            {
                xls.Open("c:\\tmp\\" + archivo);
                xls.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                xls.Save("c:\\tmp\\log_" + archivo);
                Rollback();
                ConnectionClose();
                return false;
            }
            // Row 1 is the header, so data starts at row 2 and runs to RowCount inclusive; for
            // example, RowCount 5 processes rows 2, 3, 4 and 5.
            for (int i = 2; i <= xls.RowCount; i++)
            {

                error = 0;
                // Each cell follows the same pattern: a null value means an empty cell. Required
                // columns (1, 3, 4, 7, 24, 25, 26, 30, 31, 33, 40) write a message to column 48
                // and raise both flags; optional ones default to "". Each message overwrites the
                // previous one, so a row missing both the invoice and the lot ends up showing only
                // the lot message.
                if (xls.GetCellValue(i, 1) != null)
                {ClaveServicio = xls.GetCellValue(i, 1).ToString();}
                else { xls.SetCellValue(i, 48, "Es necesario la Clave de Servicio (columna 1)"); num_fila_imp = 1; error = 1;}

                // The client key is optional and is the only value trimmed as it is read; every
                // value is trimmed again when the statement is built.
                if (xls.GetCellValue(i, 2) != null)
                { ClaveCliente = xls.GetCellValue(i, 2).ToString().Trim(); }
                else { ClaveCliente = ""; }

                if (xls.GetCellValue(i, 3) != null)
                {Factura = xls.GetCellValue(i, 3).ToString();}
                else { Factura = ""; xls.SetCellValue(i, 48, "Es necesario la factura (columna 3)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 4) != null)
                { Referencia = xls.GetCellValue(i, 4).ToString(); }
                else { Referencia = ""; xls.SetCellValue(i, 48, "Es necesario la referencia (columna 4)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 5) != null)
                { NumeroJob_FH = xls.GetCellValue(i, 5).ToString(); }
                else { NumeroJob_FH = ""; }

                if (xls.GetCellValue(i, 6) != null)
                { NumeroJob_FHI = xls.GetCellValue(i, 6).ToString(); }
                else { NumeroJob_FHI = ""; }

                if (xls.GetCellValue(i, 7) != null)
                { ClaveAlmacen = xls.GetCellValue(i,7).ToString(); }
                else { xls.SetCellValue(i, 48, "Es necesario el numero almacen (columna 7)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 8) != null)
                { PedimentoImportacion = xls.GetCellValue(i, 8).ToString(); }
                else {PedimentoImportacion = "" ; }

                if (xls.GetCellValue(i, 9) != null)
                { AduanaSalida = xls.GetCellValue(i, 9).ToString(); }
                else { AduanaSalida = ""; }

                if (xls.GetCellValue(i, 10) != null)
                { Fecha_PedimentoExportacion = xls.GetCellValue(i, 10).ToString(); }
                else { Fecha_PedimentoExportacion = ""; }

                if (xls.GetCellValue(i, 11) != null)
                { Pedimento_Americano = xls.GetCellValue(i, 11).ToString(); }
                else { Pedimento_Americano = ""; }

                if (xls.GetCellValue(i, 12) != null)
                { Numero_PackingList = xls.GetCellValue(i, 12).ToString(); }
                else { Numero_PackingList = ""; }

                if (xls.GetCellValue(i, 13) != null)
                { Clave_Transportista = xls.GetCellValue(i, 13).ToString(); }
                else { Clave_Transportista = ""; }

                if (xls.GetCellValue(i, 14) != null)
                { DescripcionTransportista = xls.GetCellValue(i, 14).ToString(); }
                else { DescripcionTransportista = ""; }

                if (xls.GetCellValue(i, 15) != null)
                { NumeroRemolque = xls.GetCellValue(i, 15).ToString(); }
                else { NumeroRemolque = ""; }

                if (xls.GetCellValue(i, 16) != null)
                {
                    Peso_NetoTotalcaja_rollo = xls.GetCellValue(i, 16).ToString();
                }
                else { Peso_NetoTotalcaja_rollo = ""; }

                if (xls.GetCellValue(i, 17) != null)
                { ClaveUnidadMedidaPesoNeto = xls.GetCellValue(i, 17).ToString(); }
                else { ClaveUnidadMedidaPesoNeto = ""; }

                if (xls.GetCellValue(i, 18) != null)
                {
                    PesoBrutoTotalcaja_rollo = xls.GetCellValue(i, 18).ToString();
                }
                else { PesoBrutoTotalcaja_rollo = ""; }

                if (xls.GetCellValue(i, 19) != null)
                { ClaveUnidadPesoBruto = xls.GetCellValue(i, 19).ToString(); }
                else { ClaveUnidadPesoBruto = ""; }

                if (xls.GetCellValue(i, 20) != null)
                { valorFactura = xls.GetCellValue(i, 20).ToString(); }
                else { valorFactura = ""; }

                if (xls.GetCellValue(i, 21) != null)
                { Inco_term = xls.GetCellValue(i, 21).ToString(); }
                else { Inco_term = ""; }

                if (xls.GetCellValue(i, 22) != null)
                { ClaveProveedor = xls.GetCellValue(i, 22).ToString(); }
                else { ClaveProveedor = ""; }

                if (xls.GetCellValue(i, 23) != null)
                { Notas = xls.GetCellValue(i, 23).ToString(); }
                else { Notas = ""; }

                if (xls.GetCellValue(i, 24) != null)
                {
                    // Concatenating with "" just yields the cell's text, as for the other columns.
                    FechaLlegada = "" + xls.GetCellValue(i, 24).ToString();
                }
                else
                {
                    xls.SetCellValue(i, 48, "Es necesario fecha de llegada (columna 24)"); num_fila_imp = 1; error = 1;
                }

                if (xls.GetCellValue(i, 25) != null)
                { Clave_Producto = xls.GetCellValue(i, 25).ToString(); }
                else { xls.SetCellValue(i, 48, "Es necesario Clave Producto (columna 25)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 26) != null)
                { Po = xls.GetCellValue(i, 26).ToString(); }
                else { Po = ""; xls.SetCellValue(i, 48, "Es necesario el PO (columna 26)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 27) != null)
                { So = xls.GetCellValue(i, 27).ToString(); }
                else { So = ""; }

                if (xls.GetCellValue(i, 28) != null)
                { CantidadEntrada = xls.GetCellValue(i, 28).ToString(); }
                else { CantidadEntrada = ""; }

                if (xls.GetCellValue(i, 29) != null)
                { ClaveUnidadMedida = xls.GetCellValue(i, 29).ToString(); }
                else { ClaveUnidadMedida = ""; }


                if (xls.GetCellValue(i, 30) != null)
                { Pallet = xls.GetCellValue(i, 30).ToString(); }
                else { Pallet = ""; xls.SetCellValue(i, 48, "Es necesario el pallet (columna 30)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 31) != null)
                { Lote = xls.GetCellValue(i, 31).ToString(); }
                else { Lote = ""; xls.SetCellValue(i, 48, "Es necesario el lote (columna 31)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 32) != null)
                { Caja_Rollo = xls.GetCellValue(i, 32).ToString(); }
                else {
                    // An empty column 32 is not an error; the value "P" is sent instead.
                    Caja_Rollo = "P";
                }

                if (xls.GetCellValue(i, 33) != null)
                { CajaCantidad = xls.GetCellValue(i, 33).ToString(); }
                else { xls.SetCellValue(i, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 34) != null)
                { CatidadRecibida = xls.GetCellValue(i, 34).ToString(); }
                else { CatidadRecibida = ""; }

                if (xls.GetCellValue(i, 35) != null)
                { umCantidadAsn = xls.GetCellValue(i, 35).ToString(); }
                else { umCantidadAsn = ""; }


                if (xls.GetCellValue(i, 36) != null)
                { PesoNetoEnvase = xls.GetCellValue(i, 36).ToString(); }
                else { PesoNetoEnvase = ""; }


                if (xls.GetCellValue(i, 37) != null)
                { UnidaMedidaPesoNetaEnvase = xls.GetCellValue(i, 37).ToString(); }
                else { UnidaMedidaPesoNetaEnvase = ""; }

                if (xls.GetCellValue(i, 38) != null)
                { PesoBrutoEnvase = xls.GetCellValue(i, 38).ToString(); }
                else { PesoBrutoEnvase = ""; }

                if (xls.GetCellValue(i, 39) != null)
                { UnidaMedidaPesoBruto = xls.GetCellValue(i, 39).ToString(); }
                else { UnidaMedidaPesoBruto = ""; }


                if (xls.GetCellValue(i, 40) != null)
                { Ubicacion = xls.GetCellValue(i, 40).ToString(); }
                else { xls.SetCellValue(i, 48, "La ubicacion es necesaria (columna 40)"); num_fila_imp = 1; error = 1; }

                if (xls.GetCellValue(i, 41) != null)
                { FechaFabricación = xls.GetCellValue(i, 41).ToString(); }
                else { FechaFabricación = ""; }

                if (xls.GetCellValue(i, 42) != null)
                { FechaExpiracion = xls.GetCellValue(i, 42).ToString(); }
                else { FechaExpiracion = ""; }


                if (xls.GetCellValue(i, 43) != null)
                { PreciounitariovalorfacturaBPM = xls.GetCellValue(i, 43).ToString(); }
                else { PreciounitariovalorfacturaBPM = ""; }

                if (xls.GetCellValue(i, 44) != null)
                { MonedaunitariavalorfacturaBPM = xls.GetCellValue(i, 44).ToString(); }
                else { MonedaunitariavalorfacturaBPM = ""; }

                if (xls.GetCellValue(i, 45) != null)
                { IdIncidenciaOrden = xls.GetCellValue(i, 45).ToString(); }
                else { IdIncidenciaOrden = ""; }

                if (xls.GetCellValue(i, 46) != null)
                { CorreoDestinatario = xls.GetCellValue(i, 46).ToString(); }
                else { CorreoDestinatario = ""; }

                // Rows with a validation error are skipped but the loop continues, so every row of
                // the file receives its own message in column 48.
                if (error == 0)
                {
                    // Every value is escaped with EscaparSql and sent as a quoted string, except
                    // IDPersona, which is inserted unquoted. imp_lineaExcel carries the row number
                    // i so later messages from the database can be written back to the right row,
                    // and imp_Archivo ties the row to this file. A blank incident id is sent as
                    // the SQL literal NULL, otherwise as a quoted string.
                    Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = "
                    + IDPersona.ToString().Trim() + ",@imp_ClaveServicio = '" + EscaparSql(ClaveServicio.ToString().Trim())
                    + "',@imp_Referencia = '" + EscaparSql(Referencia.ToString().Trim())
                    + "',@imp_Factura = '" + EscaparSql(Factura.ToString().Trim())
                    + "',@imp_NumeroControl_FH\t = '" + EscaparSql(NumeroJob_FH.ToString().Trim())
                    + "',@imp_NumeroJob_FHI = '" + EscaparSql(NumeroJob_FHI.ToString().Trim())
                    + "',@imp_ClaveAlmacen\t = '" + EscaparSql(ClaveAlmacen.ToString().Trim())
                    + "',@imp_PedimentoImportacion = '" + EscaparSql(PedimentoImportacion.ToString().Trim())
                    + "',@imp_AduanaSalida = '" + EscaparSql(AduanaSalida.ToString().Trim())
                    + "',@imp_Fecha_Pedimentoexportacion = '" + EscaparSql(Fecha_PedimentoExportacion.ToString().Trim())
                    + "',@imp_Pedimento_Americano = '" + EscaparSql(Pedimento_Americano.ToString().Trim())
                    + "',@imp_Numero_PackingList = '" + EscaparSql(Numero_PackingList.ToString().Trim())
                    + "',@imp_Clave_Transportista = '" + EscaparSql(Clave_Transportista.ToString().Trim())
                    + "',@imp_DescripcionTransportista  = '" + EscaparSql(DescripcionTransportista.ToString().Trim())
                    + "',@imp_NumeroRemolque = '" + EscaparSql(NumeroRemolque.ToString().Trim())
                    + "',@imp_Peso_NetoTotalcaja_rollo = '" + EscaparSql(Peso_NetoTotalcaja_rollo.ToString().Trim())
                    + "',@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparSql(ClaveUnidadMedidaPesoNeto.ToString().Trim())
                    + "',@imp_PesoBrutoTotalcaja_rollo = '" + EscaparSql(PesoBrutoTotalcaja_rollo.ToString().Trim())
                    + "',@imp_ClaveUnidadPesoBruto = '" + EscaparSql(ClaveUnidadPesoBruto.ToString().Trim())
                    + "',@imp_valorFactura = '" + EscaparSql(valorFactura.ToString().Trim())
                    + "',@imp_ClaveCliete = '" + EscaparSql(ClaveCliente.ToString().Trim())
                    + "',@imp_ClaveProveedor = '" + EscaparSql(ClaveProveedor.ToString().Trim())
                    + "',@imp_notas = '" + EscaparSql(Notas.ToString().Trim())
                    + "',@imp_ClaveProducto = '" + EscaparSql(Clave_Producto.ToString().Trim())
                    + "',@imp_PO_ClienteContrato = '" + EscaparSql(Po.ToString().Trim())
                    + "',@imp_Sales_Order = '" + EscaparSql(So.ToString().Trim())
                    + "',@imp_CantidadEntrada = '" + EscaparSql(CantidadEntrada.ToString().Trim())
                    + "',@imp_ClaveUnidadMedida = '" + EscaparSql(ClaveUnidadMedida.ToString().Trim())
                    + "',@imp_Pallet = '" + EscaparSql(Pallet.ToString().Trim())
                    + "',@imp_Lote = '" + EscaparSql(Lote.ToString().Trim())
                    + "',@imp_Caja_Rollo = '" + EscaparSql(Caja_Rollo.ToString().Trim())
                    + "',@imp_PesoNetoEnvase = '" + EscaparSql(PesoNetoEnvase.ToString().Trim())
                    + "',@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparSql(UnidaMedidaPesoNetaEnvase.ToString().Trim())
                    + "',@imp_PesoBrutoEnvase = '" + EscaparSql(PesoBrutoEnvase.ToString().Trim())
                    + "',@imp_UnidaMedidaPesoBruto = '" + EscaparSql(UnidaMedidaPesoBruto.ToString().Trim())
                    + "',@imp_Ubicacion = '" + EscaparSql(Ubicacion.ToString().Trim())
                    + "',@imp_FechaFabricación = '" + EscaparSql(FechaFabricación.ToString().Trim())
                    + "',@imp_FechaExpiracion = '" + EscaparSql(FechaExpiracion.ToString().Trim())
                    + "',@imp_PreciounitariovalorfacturaBPM = '" + EscaparSql(PreciounitariovalorfacturaBPM.ToString().Trim())
                    + "',@imp_MonedaunitariavalorfacturaBPM = '" + EscaparSql(MonedaunitariavalorfacturaBPM.ToString().Trim())
                    + "',@imp_FechaLlegada = '" + EscaparSql(FechaLlegada.ToString().Trim())
                    + "',@imp_lineaExcel = '" + i.ToString().Trim()
                    + "',@imp_Archivo\t = '" + EscaparSql(archivo.ToString().Trim())
                    + "',@cajaCantidad\t = '" + EscaparSql(CajaCantidad.ToString().Trim())
                    + "',@catidadRecibida = '" + EscaparSql(CatidadRecibida.ToString().Trim())
                    + "',@umCantidadAsn  = '" + EscaparSql(umCantidadAsn.ToString().Trim())
                    + "', @ID_IncidenciaOrdenRecepcion = "
                    + (IdIncidenciaOrden != null && IdIncidenciaOrden.Trim().Length != 0 ? "'" + EscaparSql(IdIncidenciaOrden.Trim()) + "'" : "NULL");

                    // The destination e-mail parameter is added through the base class helpers
                    // validarParametro and RemoverUltimaComa, after a comma following the incident
                    // id parameter.
                    Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia + "," + clsMELVIFEN_ClaseBase.validarParametro("@imp_CorreoDestinatario", CorreoDestinatario, true));
                    // A failed insert writes MensajeDeResultado to the row and sets num_fila_imp,
                    // which prevents order generation for the whole file even though error is not
                    // set for this row.
                    if (ExecConResultadoStd())
                        { xls.SetCellValue(i, 48, "Datos Procesados"); }
                    else
                        { xls.SetCellValue(i, 48, "No se Procesaron los Datos: " + MensajeDeResultado); num_fila_imp = 1; }
                }
            }

       
            //realizar orden de entrada
            if (num_fila_imp == 0)
            {
                // Reached only when every row validated and was inserted; the procedure receives
                // the user and the file name, which identify the rows inserted above in this same
                // transaction.
                Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparSql(archivo.ToString().Trim()) + "'";
                vDataSet_Procesar = GeneraSet();
                if (vDataSet_Procesar.Tables[0].Rows.Count > 0)
                {
                    // "0" in the first row's error column is the procedure's success signal, but
                    // even then per-line problems recorded in imp_Consumo cancel the import, as
                    // checked next.
                    if (vDataSet_Procesar.Tables[0].Rows[0]["error"].ToString() == "0")
                    {
                        // imp_lineaExcel maps each problem back to its spreadsheet row and
                        // imp_Consumo supplies the text written into column 48; a non-numeric line
                        // value makes int.Parse throw into the catch block.
                        Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(archivo.ToString()) + "' and imp_Consumo is not null";
                        DataSet dll_debug = GeneraSet();
                        if (dll_debug.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow VarDll_i in dll_debug.Tables[0].Rows)
                            { xls.SetCellValue(int.Parse(VarDll_i["imp_lineaExcel"].ToString().Trim()), 48, VarDll_i["imp_Consumo"].ToString().Trim()); }
                            // A single reported line rolls back everything, including the rows
                            // inserted earlier, and the method then returns false at the end of
                            // the try.
                            Rollback();
                            ConnectionClose();
                            xls.SetCellValue(1, 48, "No se Genero la entrada");
                            xls.Save("c:\\tmp\\log_" + archivo);
                        }
                        else
                        {
                            // The only path that commits: no validation failures, procedure error
                            // "0", and no imp_Consumo messages; the log is saved and true is
                            // returned.
                            xls.SetCellValue(1, 48, "Se Genero Entrada");
                            Commit();
                            ConnectionClose();
                            xls.Save("c:\\tmp\\log_" + archivo);
                            return true;
                        }

                    }
                    else
                    {
                        // Same per-line lookup as the success branch, so line messages from the
                        // procedure are shown whichever error value it reports.
                        Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(archivo.ToString()) + "' and imp_Consumo is not null";
                        DataSet dll_debug = GeneraSet();
                        if (dll_debug.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow VarDll_i in dll_debug.Tables[0].Rows)
                            { xls.SetCellValue(int.Parse(VarDll_i["imp_lineaExcel"].ToString().Trim()), 48, VarDll_i["imp_Consumo"].ToString().Trim()); }
                            Rollback();
                            ConnectionClose();
                            xls.SetCellValue(1, 48, "No se Genero la entrada");
                            xls.Save("c:\\tmp\\log_" + archivo);
                        }
                        else
                        {
                            // The procedure reported an error without line details, so only the
                            // general message in row 1 explains the failure.
                            Rollback();
                            xls.SetCellValue(1, 48, "No se Genero la entrada");
                            xls.Save("c:\\tmp\\log_" + archivo);
                            ConnectionClose();
                        }
                    }

                }
                else
                {
                    // The procedure returned no rows at all; the row 1 message names it so the log
                    // shows where the import stopped.
                    Rollback();
                    xls.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                    xls.Save("c:\\tmp\\log_" + archivo);
                    ConnectionClose();
                }
            }
            else
            {
                // Validation or insert failures: the log already holds each row's message, and the
                // rollback also removes the rows that were inserted successfully.
                xls.Save("c:\\tmp\\log_" + archivo);
                Rollback(); ConnectionClose();
            }
            // Every outcome other than the commit branch ends here with false.
            return false;

        }//fin de try
        catch (Exception ex)
        {
            // The exception text goes to row 1, column 48 and the last SQL statement built to
            // column 49, which shows the statement that was running when the error occurred.
            xls.SetCellValue(1, 48, ex.ToString());
            xls.SetCellValue(1, 49, Sentencia.ToString());
            xls.Save("c:\\tmp\\log_" + archivo);
            Rollback(); ConnectionClose();
            xls.Save("c:\\tmp\\log_" + archivo);
            return false; 
        }

    }//fin de file has
    // Also returned when no file was uploaded, so a caller cannot tell a missing upload from a
    // successful import by this value alone.
    return true;
}



    #endregion
    
    #endregion
}
