/*
 * Imports a spreadsheet of inbound-order rows into the database inside one SQL transaction and
 * writes a status message for each row into a copy of the workbook. The upload is saved under
 * c:\tmp and rejected if its file name already appears in melvifen_importacioncab. It is also
 * rejected unless two header captions match. Each data row is read from columns 1 to 45, its
 * required cells are checked, and valid rows go to sp_MELVIFEN_importacionAsn. Only if no row
 * failed does sp_MELVIFEN_GeneraOrdenEntradaImp build the order, and the transaction commits only
 * when no imp_Consumo messages come back. Status text lands in column 50, and the annotated
 * workbook is saved with a log_ prefix.
 */
#region Librerias
using System;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.UI;
using System.Security.Cryptography;
using System.Xml.Serialization;
using AjaxControlToolkit; 
using FlexCel.Core;
using FlexCel.XlsAdapter;


#endregion Librerias

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    #region Cargando Excel Nuevo CALRANEX

    /// <summary>
    /// Returns true only when the order was generated and committed, or when the upload control
    /// holds no file. Other paths roll back and return false, except that a failure of the
    /// duplicate-check query is rethrown after rollback. The file is saved to disk before any
    /// check, so it stays in c:\tmp even when the import is rejected.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_CALRANEX_PREVENTA2014(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt ,
          System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen,string servidorpro)
    {
        // Per-row cell values, declared outside the row loop. A missing required cell leaves the
        // previous row's value in place, which is harmless only because such a row is flagged and
        // never sent to the database.
        string ClaveServicio = "";
        string Factura = "";
        string Factura_largo = "";
        string numeroControl_Fh = "";
        string NumeroJob_FHI = "";
        string ClaveAlmacen = "";
        string PedimentoExportacion = "";
        string AduanaSalida = "";
        string Fecha_PedimentoExportacion = "";
        string Pedimento_Americano = "";
        string Numero_PackingList = "";
        string Clave_Transportista = "";
        string Columna13 = "";
        string NumeroRemolque = "";
        string Peso_NetoTotalCaja_Rollo = "";
        string ClaveUnidadMedidaPesoNeto = "";
        string PesoBrutoTotalCaja_Rollo = "";
        string ClaveUnidadPesoBruto = "";
        string TotalValorFactura = "";
        string cliente = "";
        string proveedor = "";
        string ClavePedimento = "";
        string GuiaMaster = "";
        string GuiaHouse = "";
        string Notas = "";
        string ClaveProducto = "";
        string PO_ClienteContrato = "";
        string SalesOrderRenvevel = "";
        string CantidadEntrada = "";
        string ClaveUnidadMedida = "";
        string Pallet = "";
        string LoteRenvevel = "";
        string Caja_Rollo = "";
        string CantidadCaja_Rollo = "";
        string PesoNetocaja_rollo = "";
        string UnidadMedidaPesoNetocajarollo = "";
        string pesoBrutoCajaRollo = "";
        string UnidadMedidaPesoBrutocaja_rollo = "";
        string Ubicacion = "";
        string FechaFabricación = "";
        string PreciounitariovalorfacturaBPM = "";
        string MonedaunitariavalorfacturaBPM = "";
        string Serie = "";
        string SerieFabrica = "";
        string Archivo = "";

        // Reused to hold the result of each stored procedure call, first per row and then for the
        // order generation.
        DataSet ds = new DataSet();

        // Base folder for the upload; it becomes the full path of the saved file, and later code
        // rebuilds the same path from the folder and the file name.
        string rutalog = "c:\\tmp\\";

        string markError = "";
        // Stays 0 until any row fails validation or its insert reports an error; once it is 1,
        // order generation is skipped and the whole transaction is rolled back.
        int markSuccess = 0;
        // Set to 1 only after a commit or when no file was uploaded; the method's return value is
        // derived from it.
        int markBandera = 0;
        int markErrorGeneralExcel = 0;
        // Set to 1 when the current row misses a required cell, which keeps that row from being
        // inserted.
        int markFlagBlankLine = 0;
        // Counts empty column-1 rows since the last reset and ends the loop once the count reaches
        // 10.
        int markFlagEndLine = 0;

        // Column where every row's status text is written; row 1 of this column holds the overall
        // result, and the catch block also uses the next column.
        int celdaResultadoExcel = 50;

        // The connection string is built from the trimmed server and entity values and stored in
        // the class-level field before the connection opens.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        System.Data.IDbConnection cnx = new System.Data.SqlClient.SqlConnection(str_cnx);
        cnx.Open();

        // A single transaction covers the duplicate check, every row insert, the order generation
        // and the read-back of messages, so one rollback undoes all rows of the file.
        System.Data.IDbTransaction transaccion = cnx.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            //guardamos archivo  Excel
            string nombreArchivo = fuLEnt.FileName;
            // The file is saved under its client-supplied name, so a later upload with the same
            // name replaces it on disk.
            rutalog = rutalog + nombreArchivo;
            fuLEnt.SaveAs(rutalog);

            // In FlexCel the true argument allows Save to overwrite an existing file, so a log_
            // copy left by an earlier attempt is replaced.
            XlsFile xls = new XlsFile(true);

            // The uploaded file name is the key for this duplicate check and for reading back
            // imp_Consumo messages later, so any earlier rows with that file name cause the
            // rejection.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + SqlTexto(nombreArchivo.ToString().Trim()) + "'";
            DataSet dstArchivoAnterior;
            // A failed lookup rolls back and closes the connection before rethrowing, so the
            // caller sees the original exception.
            try { dstArchivoAnterior = oData.GetData(cnx, transaccion); }
            catch { transaccion.Rollback(); cnx.Close(); throw; }

            //validamos si no se ha cargado este archivo Anteriormente
            if (dstArchivoAnterior.Tables[0].Rows.Count == 0)
            {
            }
            else {
                // The rejection note is written to row 1 of the result column in the log copy; the
                // database is left untouched.
                xls.Open("c:\\tmp\\" + nombreArchivo);                
                xls.SetCellValue(1, celdaResultadoExcel, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                transaccion.Rollback();
                cnx.Close();
                return false;
            } 
            
            
            // From here any exception is caught below, logged into the workbook and turned into a
            // false return.
            try
            {
                //abrimos archivo
                xls.Open("c:\\tmp\\" + nombreArchivo);

                //empezaremos a formatear y validar
                markErrorGeneralExcel = 1;


                //hacemos primero una validación de formato
                if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    // Only the captions of columns 1 and 44 are checked. An empty header cell in
                    // column 1 makes ToString throw and reach the catch instead of this message.
                    xls.Open("c:\\tmp\\" + nombreArchivo);
                    xls.SetCellValue(1, celdaResultadoExcel, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + nombreArchivo);
                    transaccion.Rollback();
                    cnx.Close();
                    return false;
                }

                // Same header check for column 44; the same message format names the column that
                // failed.
                if (xls.GetCellValue(1, 44).ToString() != "Serie Fabrica") 
                {
                    xls.Open("c:\\tmp\\" + nombreArchivo);
                    xls.SetCellValue(1, celdaResultadoExcel, "Archivo con formato incorrecto en la columna 44");
                    xls.Save("c:\\tmp\\log_" + nombreArchivo);
                    transaccion.Rollback();
                    cnx.Close();
                    return false;
                }

     

                //iteramos los excel   
                for (int i = 2; i <= xls.RowCount; i++)
                {     
                   
                    // Cleared for each row; any missing required cell below sets it again.
                    markFlagBlankLine = 0;                   

                    // Rows start at 2 because row 1 holds headers. Example: with the counter at 0,
                    // ten empty rows raise it to 10 and the eleventh empty row breaks the loop. A
                    // filled row resets it only when at least one of columns 29 to 45 has a value.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (markFlagEndLine == 10) break;
                        markFlagEndLine = markFlagEndLine + 1;

                    }
                    else
                    {

                        if (xls.GetCellValue(i, 1) != null) ClaveServicio = xls.GetCellValue(i, 1).ToString(); 
                        else { xls.SetCellValue(i, celdaResultadoExcel, "Es necesario la Clave de Servicio"); markSuccess = 1; markFlagBlankLine = 1; }

                        // Each missing required cell overwrites the row's status cell, so only the
                        // last missing field's message survives. Example: a row lacking columns 2
                        // and 3 ends up showing the Factura message, not the referencia one.
                        if (xls.GetCellValue(i, 2) != null) Factura = xls.GetCellValue(i, 2).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesaria la referencia"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 3) != null) Factura_largo = xls.GetCellValue(i, 3).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario la Factura "); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 4) != null) numeroControl_Fh = xls.GetCellValue(i, 4).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Numero de Control FENRADEX"); markSuccess = 1; markFlagBlankLine = 1;}

                        // Optional fields are reset to empty when absent, so a value from the
                        // previous row never carries into this row's insert.
                        if (xls.GetCellValue(i, 5) != null) NumeroJob_FHI = xls.GetCellValue(i, 5).ToString();
                        else NumeroJob_FHI = "";

                        if (xls.GetCellValue(i, 6) != null) ClaveAlmacen = xls.GetCellValue(i, 6).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Clave Almacen"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 7) != null) PedimentoExportacion = xls.GetCellValue(i, 7).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Pedimento de Exportacion"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 8) != null) AduanaSalida = xls.GetCellValue(i, 8).ToString();
                        else AduanaSalida = "";

                        if (xls.GetCellValue(i, 9) != null) Fecha_PedimentoExportacion = xls.GetCellValue(i, 9).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Fecha de Pago Pedimento de exportacion"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 10) != null) Pedimento_Americano = xls.GetCellValue(i, 10).ToString();
                        else Pedimento_Americano = "";

                        if (xls.GetCellValue(i, 11) != null) Numero_PackingList = xls.GetCellValue(i, 11).ToString();
                        else Numero_PackingList = "";

                        if (xls.GetCellValue(i, 12) != null) Clave_Transportista = xls.GetCellValue(i, 12).ToString();
                        else Clave_Transportista = "";

                        if (xls.GetCellValue(i, 13) != null) Columna13 = xls.GetCellValue(i, 13).ToString();
                        else Columna13 = "";

                        if (xls.GetCellValue(i, 14) != null) NumeroRemolque = xls.GetCellValue(i, 14).ToString();
                        else NumeroRemolque = "";

                        if (xls.GetCellValue(i, 15) != null) Peso_NetoTotalCaja_Rollo = xls.GetCellValue(i, 15).ToString();
                        else Peso_NetoTotalCaja_Rollo = "";

                        if (xls.GetCellValue(i, 16) != null) ClaveUnidadMedidaPesoNeto = xls.GetCellValue(i, 16).ToString();
                        else ClaveUnidadMedidaPesoNeto = "";

                        if (xls.GetCellValue(i, 17) != null) PesoBrutoTotalCaja_Rollo = xls.GetCellValue(i, 17).ToString();
                        else PesoBrutoTotalCaja_Rollo = "";
                        
                        if (xls.GetCellValue(i, 18) != null) ClaveUnidadPesoBruto = xls.GetCellValue(i, 18).ToString();
                        else ClaveUnidadPesoBruto = "";

                        if (xls.GetCellValue(i, 19) != null) TotalValorFactura = xls.GetCellValue(i, 19).ToString();
                        else TotalValorFactura = "";

                        if (xls.GetCellValue(i, 20) != null) cliente = xls.GetCellValue(i, 20).ToString();
                        else cliente = "";

                        if (xls.GetCellValue(i, 21) != null) proveedor = xls.GetCellValue(i, 21).ToString();
                        else proveedor = "";

                        // Required like the others, but also reset to empty, so no earlier row's
                        // value survives in it.
                        if (xls.GetCellValue(i, 22) != null) ClavePedimento = xls.GetCellValue(i, 22).ToString();
                        else { ClavePedimento = ""; xls.SetCellValue(i, celdaResultadoExcel, "Es necesario  la Clave de Pedimento"); markSuccess = 1; markFlagBlankLine = 1; }

                        if (xls.GetCellValue(i, 23) != null) GuiaMaster = xls.GetCellValue(i, 23).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Guía Master"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 24) != null) GuiaHouse = xls.GetCellValue(i, 24).ToString();
                        else{xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Guía House"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 25) != null) Notas = xls.GetCellValue(i, 25).ToString();
                        else Notas = "";

                        if (xls.GetCellValue(i, 26) != null) ClaveProducto = xls.GetCellValue(i, 26).ToString();
                        else { xls.SetCellValue(i, celdaResultadoExcel, "Es necesaria la Clave de Producto"); markSuccess = 1; markFlagBlankLine = 1; }

                        if (xls.GetCellValue(i, 27) != null) PO_ClienteContrato = xls.GetCellValue(i, 27).ToString();
                        else PO_ClienteContrato = "";

                        if (xls.GetCellValue(i, 28) != null) SalesOrderRenvevel = xls.GetCellValue(i, 28).ToString();
                        else SalesOrderRenvevel = "";

                        // Any value from column 29 onward shows the row holds data and restarts
                        // the empty-row count that ends the loop.
                        if (xls.GetCellValue(i, 29) != null) { CantidadEntrada = xls.GetCellValue(i, 29).ToString(); markFlagEndLine = 0; }
                        else CantidadEntrada = "";

                        if (xls.GetCellValue(i, 30) != null) { ClaveUnidadMedida = xls.GetCellValue(i, 30).ToString(); markFlagEndLine = 0; }
                        else ClaveUnidadMedida = "";

                        if (xls.GetCellValue(i, 31) != null) { Pallet = xls.GetCellValue(i, 31).ToString(); markFlagEndLine = 0; }
                        else Pallet = "";

                        if (xls.GetCellValue(i, 32) != null) { LoteRenvevel = xls.GetCellValue(i, 32).ToString(); markFlagEndLine = 0; }
                        else LoteRenvevel = "";

                        if (xls.GetCellValue(i, 33) != null) { Caja_Rollo = xls.GetCellValue(i, 33).ToString(); markFlagEndLine = 0; }
                        else Caja_Rollo = "";

                        // The quantity in column 34 is required, and the serial-number rule
                        // further down also reads it.
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            CantidadCaja_Rollo = xls.GetCellValue(i, 34).ToString(); markFlagEndLine = 0;
                        }
                        else {xls.SetCellValue(i, celdaResultadoExcel, "Es necesario Cantidad de la partida"); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 35) != null) { PesoNetocaja_rollo = xls.GetCellValue(i, 35).ToString(); markFlagEndLine = 0; }
                        else PesoNetocaja_rollo = "";

                        if (xls.GetCellValue(i, 36) != null) { UnidadMedidaPesoNetocajarollo = xls.GetCellValue(i, 36).ToString(); markFlagEndLine = 0; }
                        else UnidadMedidaPesoNetocajarollo = "";

                        if (xls.GetCellValue(i, 37) != null) { pesoBrutoCajaRollo = xls.GetCellValue(i, 37).ToString(); markFlagEndLine = 0; }
                        else pesoBrutoCajaRollo = "";

                        if (xls.GetCellValue(i, 38) != null) { UnidadMedidaPesoBrutocaja_rollo = xls.GetCellValue(i, 38).ToString(); markFlagEndLine = 0; }
                        else UnidadMedidaPesoBrutocaja_rollo = "";

                        if (xls.GetCellValue(i, 39) != null) { Ubicacion = xls.GetCellValue(i, 39).ToString(); markFlagEndLine = 0; }
                        else {xls.SetCellValue(i, celdaResultadoExcel, "Es necesario establecer la Ubicacion "); markSuccess = 1; markFlagBlankLine = 1;}

                        if (xls.GetCellValue(i, 40) != null) 
                        { 
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + Convert.ToDouble(xls.GetCellValue(i, 40).ToString()).ToString(CultureInfo.InvariantCulture) + ",'18991230'),112)";
                            DataSet dsFechaF = oData.GetData(cnx, transaccion);
                            // The char(15) conversion pads the eight-digit date with trailing
                            // spaces; the Trim applied when building the procedure call removes
                            // them.
                            FechaFabricación = dsFechaF.Tables[0].Rows[0][0].ToString(); 

                            markFlagEndLine = 0;
                        }
                        else FechaFabricación = "";   

                        if (xls.GetCellValue(i, 41) != null) { PreciounitariovalorfacturaBPM = xls.GetCellValue(i, 41).ToString(); markFlagEndLine = 0; }
                        else PreciounitariovalorfacturaBPM = "";

                        if (xls.GetCellValue(i, 42) != null) { MonedaunitariavalorfacturaBPM = xls.GetCellValue(i, 42).ToString(); markFlagEndLine = 0; }
                        else MonedaunitariavalorfacturaBPM = "";

                        if (xls.GetCellValue(i, 43) != null) 
                        {
                            Serie = xls.GetCellValue(i, 43).ToString(); markFlagEndLine = 0;

                            // A row that carries a serial number must have a quantity of exactly
                            // "1" as text, so "1.0" or "2" flag the row. If column 34 is empty,
                            // GetCellValue returns null here and the call throws, sending control
                            // to the outer catch.
                            if (xls.GetCellValue(i, 34).ToString().Trim() != "1") 
                            {
                                xls.SetCellValue(i, celdaResultadoExcel, "La cantidad de esta serie no puede ser mayor a uno"); markSuccess = 1; markFlagBlankLine = 1;
                            }
                        }
                        else Serie = "";

                        if (xls.GetCellValue(i, 44) != null) { SerieFabrica = xls.GetCellValue(i, 44).ToString(); markFlagEndLine = 0; }
                        else SerieFabrica = "";

                        // The column 45 value is sent as @Ingeniero, while @Archivo receives the
                        // uploaded file name.
                        if (xls.GetCellValue(i, 45) != null) { Archivo = xls.GetCellValue(i, 45).ToString(); markFlagEndLine = 0; }
                        else Archivo = "";


                         
                         

                        // Only rows with every required cell present are inserted. All values go
                        // through SqlTexto and Trim, are passed as quoted text, and @Linea carries
                        // the sheet row number i. That row number later lets imp_lineaExcel map
                        // stored messages back onto the right row.
                        if (markFlagBlankLine == 0)
                        {
                            //hacemos las inserciones y guardamos la linea del excel
                            //hacemos las inserciones a la base de datos con sus validaciones correspondientes 

                            oData.Sentencia =
                                "execute sp_MELVIFEN_importacionAsn @ClaveServicio= '" + SqlTexto(ClaveServicio.ToString().Trim()) +
                                "',@Factura= '" + SqlTexto(Factura.ToString().Trim()) +
                                "',@Factura_Largo= '" + SqlTexto(Factura_largo.ToString().Trim()) +
                                "',@NumeroControl_FH= '" + SqlTexto(numeroControl_Fh.ToString().Trim()) +
                                "',@NumeroJob_FHI= '" + SqlTexto(NumeroJob_FHI.ToString().Trim()) +
                                "',@ClaveAlmacen= '" + SqlTexto(ClaveAlmacen.ToString().Trim()) +
                                "',@PedimentoExportacion= '" + SqlTexto(PedimentoExportacion.ToString().Trim()) +
                                "',@AduanaSalida= '" + SqlTexto(AduanaSalida.ToString().Trim()) +
                                "',@Fecha_Pedimentoexportacion= '" + SqlTexto(Fecha_PedimentoExportacion.ToString().Trim()) +
                                "',@Pedimento_Americano= '" + SqlTexto(Pedimento_Americano.ToString().Trim()) +
                                "',@Numero_PackingList= '" + SqlTexto(Numero_PackingList.ToString().Trim()) +
                                "',@Clave_Transportista= '" + SqlTexto(Clave_Transportista.ToString().Trim()) +
                                "',@NumeroRemolque= '" + SqlTexto(NumeroRemolque.ToString().Trim()) +
                                "',@Peso_NetoTotalcaja_rollo= '" + SqlTexto(Peso_NetoTotalCaja_Rollo.ToString().Trim()) +
                                "',@ClaveUnidadMedidaPesoNeto= '" + SqlTexto(ClaveUnidadMedidaPesoNeto.ToString().Trim()) +
                                "',@PesoBrutoTotalcaja_rollo= '" + SqlTexto(PesoBrutoTotalCaja_Rollo.ToString().Trim()) +
                                "',@ClaveUnidadPesoBruto= '" + SqlTexto(ClaveUnidadPesoBruto.ToString().Trim()) +
                                "',@valorTotalFactura= '" + SqlTexto(TotalValorFactura.ToString().Trim()) +
                                "',@id_cliente= '" + SqlTexto(cliente.ToString().Trim()) +
                                "',@id_proveedor= '" + SqlTexto(proveedor.ToString().Trim()) +
                                "',@ClavePedimento= '" + SqlTexto(ClavePedimento.ToString().Trim()) +
                                "',@GuiaMaster= '" + SqlTexto(GuiaMaster.ToString().Trim()) +
                                "',@GuiaHouse= '" + SqlTexto(GuiaHouse.ToString().Trim()) +
                                "',@notas= '" + SqlTexto(Notas.ToString().Trim()) +
                                "',@ClaveProducto_SAP= '" + SqlTexto(ClaveProducto.ToString().Trim()) +
                                "',@PO_ClienteContrato= '" + SqlTexto(PO_ClienteContrato.ToString().Trim()) +
                                "',@Sales_OrderRenvevel= '" + SqlTexto(SalesOrderRenvevel.ToString().Trim()) +
                                "',@CantidadEntrada= '" + SqlTexto(CantidadEntrada.ToString().Trim()) +
                                "',@ClaveUnidadMedida= '" + SqlTexto(ClaveUnidadMedida.ToString().Trim()) +
                                "',@Pallet= '" + SqlTexto(Pallet.ToString().Trim()) +
                                "',@LoteRenvevel= '" + SqlTexto(LoteRenvevel.ToString().Trim()) +
                                "',@Caja_Rollo= '" + SqlTexto(Caja_Rollo.ToString().Trim()) +//Caja_Rollo
                                "',@CantidadCaja_Rollo= '" + SqlTexto(CantidadCaja_Rollo.ToString().Trim()) +
                                "',@pesonetocaja_rollo= '" + SqlTexto(PesoNetocaja_rollo.ToString().Trim()) +
                                "',@id_UnidadMedidaPesoNetocajarollo= '" + SqlTexto(UnidadMedidaPesoNetocajarollo.ToString().Trim()) +
                                "',@pesoBrutoCajaRollo= '" + SqlTexto(pesoBrutoCajaRollo.ToString().Trim()) +
                                "',@UnidadMedidaPesoBrutocaja_rollo= '" + SqlTexto(UnidadMedidaPesoBrutocaja_rollo.ToString().Trim()) +
                                "',@Ubicacion= '" + SqlTexto(Ubicacion.ToString().Trim()) +
                                "',@FechaFabricación= '" + SqlTexto(FechaFabricación.ToString().Trim()) +
                                "',@PreciounitariovalorfacturaBPM= '" + SqlTexto(PreciounitariovalorfacturaBPM.ToString().Trim()) +
                                "',@MonedaunitariavalorfacturaBPM= '" + SqlTexto(MonedaunitariavalorfacturaBPM.ToString().Trim()) +
                                "',@Serie= '" + SqlTexto(Serie.ToString().Trim()) +
                                "',@SerieFabrica= '" + SqlTexto(SerieFabrica.ToString().Trim()) +
                                "',@Archivo= '" + SqlTexto(nombreArchivo.ToString().Trim()) +
                                "',@id_personaUsuario= '" + SqlTexto(IDPersona.ToString().Trim()) +
                                "',@Linea= '" + i.ToString().Trim() +
                                "',@Ingeniero= '" + SqlTexto(Archivo.ToString().Trim()) +
                                "'";

                            // The procedure is expected to return a row with an error column; the
                            // text "0" means the row was accepted.
                            ds = oData.GetData(cnx, transaccion);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                { //Se cargaron los datos correctamente
                                    xls.SetCellValue(i, celdaResultadoExcel, "Datos Procesados");
                                }
                                else
                                {//error al insertar
                                    // A rejected insert does not stop the loop; later rows are
                                    // still processed, but markSuccess now blocks order
                                    // generation.
                                    xls.SetCellValue(i, celdaResultadoExcel, "No se Procesaron los Datos");
                                    markSuccess = 1;
                                }
                            }
                            else
                            {//datos incorrectos
                                // An empty result set counts as a failure in the same way as a
                                // non-zero error.
                                xls.SetCellValue(i, celdaResultadoExcel, "No se guardaron los Datos");
                                markSuccess = 1;
                            }
                        }//termina el if de que no viene la linea en blanco
                    }//termina else de que la linea viene vacia            
                }//termina ciclo de renglones



                
                // Any row that failed validation or insertion skips generation entirely, so a file
                // is imported in full or not at all.
                if (markSuccess == 0)
                {

                    // Runs in the same transaction, so it works on the rows inserted above before
                    // anything is committed.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + SqlTexto(nombreArchivo.ToString().Trim()) + "'";

                    // As with the row inserts, an error column holding "0" signals success.
                    ds = oData.GetData(cnx, transaccion);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //Valdiamos si no existe error en si mismo
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        { 
                           
                            // Rows of this file with a non-null imp_Consumo carry messages
                            // recorded for particular sheet rows; finding any means the order
                            // cannot be committed.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + SqlTexto(nombreArchivo.ToString()) + "' and imp_Consumo is not null";

                            DataSet dtConsumoArchivo = oData.GetData(cnx, transaccion);

                            if (dtConsumoArchivo.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dtConsumoArchivo.Tables[0].Rows)
                                {
                                    // imp_lineaExcel holds the value passed as @Linea, so each
                                    // message lands in the status cell of the sheet row it came
                                    // from. A non-numeric value makes Convert.ToInt32 throw into
                                    // the catch.
                                    xls.SetCellValue(Convert.ToInt32(row["imp_lineaExcel"].ToString().Trim()), celdaResultadoExcel, row["imp_Consumo"].ToString().Trim());                                
                                
                                }
                                                                
                                // Even though the procedure reported success, these messages cause
                                // a rollback that undoes both the row inserts and the generated
                                // order.
                                transaccion.Rollback();
                                cnx.Close();

                                xls.SetCellValue(1, celdaResultadoExcel, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                            }
                            else 
                            {
                                // The success note is set before Save, so it appears in the saved
                                // log copy.
                                xls.SetCellValue(1, celdaResultadoExcel, "Se Genero Entrada");
                                // This commit is the only one in the method; the true return
                                // depends on the flag set next.
                                transaccion.Commit();
                                markBandera = 1;
                                cnx.Close();
                                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                            }
                        }
                        else
                        {
                            //Si existe error, buscamos la descripción del error en el Consumo
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + SqlTexto(nombreArchivo.ToString()) + "' and imp_Consumo is not null";

                            // On a procedure error, the per-row messages are read back the same
                            // way so the log shows which rows caused it.
                            DataSet dtConsumoArchivo = oData.GetData(cnx, transaccion);

                            if (dtConsumoArchivo.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dtConsumoArchivo.Tables[0].Rows)
                                {
                                    xls.SetCellValue(Convert.ToInt32(row["imp_lineaExcel"].ToString().Trim()), celdaResultadoExcel, row["imp_Consumo"].ToString().Trim());

                                }

                                transaccion.Rollback();
                                cnx.Close();

                                xls.SetCellValue(1, celdaResultadoExcel, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                                 
                            }
                            else
                            {
                                // No per-row messages were found, so only the general failure note
                                // is written to row 1.
                                transaccion.Rollback();
                                xls.SetCellValue(1, celdaResultadoExcel, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                                cnx.Close();
                            } 
                            
                        }
                    }
                    else
                    {
                        // An empty result from the generation procedure is treated as a failure
                        // and rolled back.
                        transaccion.Rollback();
                        xls.SetCellValue(1, celdaResultadoExcel, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + nombreArchivo);
                        cnx.Close();
                    }
 
                }
                else
                {
                    // Validation and insert messages were written into the workbook during the
                    // loop, so saving it is enough to report them.
                    xls.Save("c:\\tmp\\log_" + nombreArchivo);
                    transaccion.Rollback();
                    cnx.Close();
                }

            }
            catch (Exception ex)
            {
                // Row 1 receives the full exception text in the result column and the last SQL
                // statement in the next column, which shows the statement running when the failure
                // occurred.
                xls.SetCellValue(1, celdaResultadoExcel, ex.ToString());
                // Sentencia still holds the last statement assigned, which may belong to an
                // earlier step if the failure came from workbook handling.
                xls.SetCellValue(1, celdaResultadoExcel+1, oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                transaccion.Rollback();
                cnx.Close();
                // The log copy is saved again after rollback and close; with overwriting allowed,
                // this simply rewrites the same content.
                xls.Save("c:\\tmp\\log_" + nombreArchivo);
                return false;
            }
        }
        else
        {
            // With no uploaded file nothing was read or written; the transaction is discarded and
            // the method reports true.
            transaccion.Rollback();
            cnx.Close();
            markBandera = 1;
        }


    
    // True results only from the commit branch or the no-file branch, the two places that set
    // markBandera to 1.
    return markBandera == 1;
    }

    #endregion
} 
