/*
 * Imports one spreadsheet of inbound lines into the database and, only if every line is accepted,
 * turns the imported rows into an entry order inside a single transaction. The uploaded workbook
 * is saved to a local folder, rejected if a row for the same file name already exists, then read
 * row by row from row 2, with columns 1 to 46 mapped to import fields. Each row's outcome is
 * written into column 48 of the sheet, and a "log_" copy is saved beside the upload. Valid rows
 * are sent one by one to sp_MELVIFEN_importacionAsn, and sp_MELVIFEN_GeneraOrdenEntradaImp then
 * builds the order. Any failure rolls everything back and returns false.
 */
using System;
using FlexCel.XlsAdapter;
using System.Data;
using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_Ordenentrada: clsMELVIFEN_ClaseBase
    {

    /// <summary>
    /// imp_TipoServicio
    /// imp_ClaveServicio
    /// imp_Referencia
    /// imp_Factura
    /// imp_NumeroControl_FH	
    /// imp_NumeroJob_FHI
    /// imp_ClaveAlmacen	
    /// imp_PedimentoImportacion
    /// imp_AduanaSalida
    /// imp_Fecha_Pedimentoexportacion
    /// imp_Pedimento_Americano
    /// imp_Numero_PackingList
    /// imp_Clave_Transportista
    /// imp_DescripcionTransportista 
    /// imp_NumeroRemolque
    /// imp_Peso_NetoTotalcaja_rollo
    /// imp_ClaveUnidadMedidaPesoNeto
    /// imp_PesoBrutoTotalcaja_rollo
    /// imp_ClaveUnidadPesoBruto
    /// imp_valorFactura
    /// imp_ClaveCliete
    /// imp_ClaveProveedor
    /// imp_notas
    /// imp_ClaveProducto
    /// imp_PO_ClienteContrato
    /// imp_Sales_Order
    /// imp_CantidadEntrada
    /// imp_ClaveUnidadMedida
    /// imp_Pallet
    /// imp_Lote
    /// imp_Caja_Rollo
    /// imp_PesoNetoEnvase
    /// imp_UnidaMedidaPesoNetaEnvase
    /// imp_PesoBrutoEnvase
    /// imp_UnidaMedidaPesoBruto
    /// imp_Ubicacion
    /// imp_FechaFabricación
    /// imp_FechaExpiracion
    /// imp_PreciounitariovalorfacturaBPM
    /// imp_MonedaunitariavalorfacturaBPM
    /// imp_FechaLlegada
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_RALTEVIO_DTT(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Per-row import values are declared once, outside the row loop, so each optional field is
        // explicitly reset to "" when its cell is empty. Otherwise the previous row's value would
        // carry over into the stored procedure call.
        string imp_TipoServicio ="";
        string imp_ClaveServicio="";
        string imp_Referencia="";
        string imp_Factura="";
        string imp_NumeroControl_FH ="";
        string imp_NumeroJob_FHI="";
        string imp_ClaveAlmacen="";
        string imp_PedimentoImportacion="";
        string imp_AduanaSalida="";
        string imp_Fecha_Pedimentoexportacion="";
        string imp_Pedimento_Americano="";
        string imp_Numero_PackingList="";
        string imp_Clave_Transportista="";
        string imp_DescripcionTransportista="";
        string imp_NumeroRemolque="";
        string imp_Peso_NetoTotalcaja_rollo="";
        string imp_ClaveUnidadMedidaPesoNeto="";
        string imp_PesoBrutoTotalcaja_rollo="";
        string imp_ClaveUnidadPesoBruto="";
        string imp_valorFactura="";
        string imp_ClaveCliete="";
        string imp_ClaveProveedor="";
        string imp_notas="";
        string imp_ClaveProducto="";
        string imp_PO_ClienteContrato="";
        string imp_Sales_Order="";
        string imp_CantidadEntrada ="";
        string imp_ClaveUnidadMedida="";
        string imp_Pallet ="";
        string imp_Lote="";
        string imp_Caja_Rollo="";
        string imp_PesoNetoEnvase="";
        string imp_UnidaMedidaPesoNetaEnvase="";
        string imp_PesoBrutoEnvase="";
        string imp_UnidaMedidaPesoBruto="";
        string imp_Ubicacion="";
        string imp_FechaFabricación="";
        string imp_FechaExpiracion="";
        string imp_PreciounitariovalorfacturaBPM="";
        string imp_MonedaunitariavalorfacturaBPM="";
        // These four fields come from columns 33, 34, 35 and 45. They are sent to the stored
        // procedure but are not named in the summary list above the method.
        string imp_cajacantidad="";
        string imp_cantidadrecibida="";
        string imp_umcantidadasn="";
        string id_incidenciaorden="";

        // hayerrores flags the current row only and is cleared at the start of each row.
        // hayerroresenlinea is never cleared, so one bad row anywhere keeps it at 1 and blocks
        // order generation for the whole file.
        string imp_FechaLlegada = "";
        int hayerrores;
        int hayerroresenlinea=0;
        // Read from column 46 and passed through validarParametro rather than as a quoted literal.
        string imp_CorreoDestinatario = "";
        DataSet EntradaSet = new DataSet();

        // Working folder for both the saved upload and the "log_" result copy. Later calls repeat
        // the same literal path instead of reading this variable.
        string urllocal = @"c:\tmp\";

          

        // BaseDeDatos is assigned from the trimmed Entidad before the transaction is opened and
        // before any query is built.
        BaseDeDatos = Entidad.Trim();
            // With no uploaded file, nothing is opened or written and the method returns false.
            if (fuLEnt.HasFile)
            {
                // The transaction is opened before the duplicate check, so every later exit must
                // call Rollback or Commit and then ConnectionClose. Each branch below does so.
                BeginTransaction();
                string namearchivo = fuLEnt.FileName;

                // The upload keeps its client-side file name. That name is also the key used to
                // find earlier imports and this import's rows in MELVIFEN_ImportacionCab.
                urllocal = urllocal + namearchivo;

                fuLEnt.SaveAs(urllocal);
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicate guard: any existing import header row with the same file name makes the
            // whole file be rejected before any row is read.
            Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparComillasSql(namearchivo.Trim()) + "'";
            DataSet arc = GeneraSet();
            // This early exit sits outside the try block, so an exception thrown here is not
            // caught by the handler below.
            if (arc.Tables[0].Rows.Count > 0)
            {
            
                // On a duplicate, the message goes into row 1, column 45 of the log copy, and the
                // uploaded sheet itself is left unchanged.
                xls.Open(@"c:\tmp\" + namearchivo.ToString());
                xls.SetCellValue(1, 45,"Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\"+ "log_" + namearchivo.ToString());
                Rollback();
                ConnectionClose();
                return false;
            }
            // Everything from the header check to order generation is wrapped here. Any exception
            // writes its text into the log copy and rolls the transaction back.
            try
                {


                    xls.Open(@"c:\tmp\" + namearchivo.ToString());
                    // Format check: cell A1 must read exactly "Tipo de Servicio". A shifted or
                    // renamed header rejects the file before any row is imported.
                    if (xls.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                    {
                        xls.Open(@"c:\tmp\" + namearchivo.ToString());
                        xls.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                        xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());
                        Rollback();
                        ConnectionClose();
                        return false;
                    }
                    // Row 1 is the header, so data starts at row 2 and runs to the sheet's last
                    // used row, inclusive.
                    for (int y = 2; y <= xls.RowCount; y++)
                    {

                        // Reset per row: a row is sent to the stored procedure only if none of its
                        // required cells were empty.
                        hayerrores = 0;
                        // Required columns are 1, 3, 4, 7, 24, 25, 26, 30, 31, 33 and 40. Each one
                        // that is missing overwrites the same cell in column 48, so only the last
                        // message stays. For example, a row missing both columns 3 and 25 shows
                        // only the Clave Producto message.
                        if (xls.GetCellValue(y, 1) != null){
                            imp_ClaveServicio = xls.GetCellValue(y, 1).ToString() ;
                        }else
                        {
                           
                            xls.SetCellValue(y, 48, "Es necesario la Clave de Servicio (columna 1)") ;
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        // Optional column: an empty cell becomes "" and does not block the row.
                        // Columns 2 and 31 are the only ones trimmed here, although every value is
                        // trimmed later when the call text is built.
                        if (xls.GetCellValue(y, 2) != null)
                        {
                            imp_TipoServicio = xls.GetCellValue(y, 2).ToString().Trim();
                        }
                        else
                        {
                            imp_TipoServicio = "";

                        }

                        if (xls.GetCellValue(y, 3) != null)
                        {
                            imp_Factura = xls.GetCellValue(y, 3).ToString();
                        }
                        else
                        {
                            imp_Factura = "";
                            xls.SetCellValue(y, 48, "Es necesario la factura (columna 3)");
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        if (xls.GetCellValue(y, 4) != null)
                        {
                            imp_Referencia = xls.GetCellValue(y, 4).ToString();
                        }
                        else
                        {
                            imp_Referencia = "";
                            xls.SetCellValue(y, 48, "Es necesario la referencia (columna 4)");
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        if (xls.GetCellValue(y, 5) != null)
                        {
                            imp_NumeroControl_FH = xls.GetCellValue(y, 5).ToString();
                        }
                        else
                        {
                            imp_NumeroControl_FH = "";
                        }

                        if (xls.GetCellValue(y, 6) != null)
                        {
                            imp_NumeroJob_FHI = xls.GetCellValue(y, 6).ToString();
                        }
                        else
                        {
                            imp_NumeroJob_FHI = "";
                        }



                        // Unlike the other required fields, imp_ClaveAlmacen is not reset to ""
                        // when empty. The row is still skipped, because hayerrores is set.
                        if (xls.GetCellValue(y, 7) != null)
                        {
                            imp_ClaveAlmacen = xls.GetCellValue(y, 7).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(y, 48, "Es necesario el numero almacen (columna 7)");
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }





                        if (xls.GetCellValue(y, 8) != null)
                        {
                            imp_PedimentoImportacion = xls.GetCellValue(y, 8).ToString();
                        }
                        else
                        {
                            imp_PedimentoImportacion = "";
                        }


                        if (xls.GetCellValue(y, 9) != null)
                        {
                            imp_AduanaSalida = xls.GetCellValue(y, 9).ToString();
                        }
                        else
                        {
                            imp_AduanaSalida = "";
                        }





                        if (xls.GetCellValue(y, 10) != null)
                        {
                            imp_Fecha_Pedimentoexportacion = xls.GetCellValue(y, 10).ToString();
                        }
                        else
                        {
                            imp_Fecha_Pedimentoexportacion = "";
                        }





                        if (xls.GetCellValue(y, 11) != null)
                        {
                            imp_Pedimento_Americano = xls.GetCellValue(y, 11).ToString();
                        }
                        else
                        {
                            imp_Pedimento_Americano = "";
                        }





                        if (xls.GetCellValue(y, 12) != null)
                        {
                            imp_Numero_PackingList = xls.GetCellValue(y, 12).ToString();
                        }
                        else
                        {
                            imp_Numero_PackingList = "";
                        }



                        if (xls.GetCellValue(y, 13) != null)
                        {
                            imp_Clave_Transportista = xls.GetCellValue(y, 13).ToString();
                        }
                        else
                        {
                            imp_Clave_Transportista = "";
                        }





                        if (xls.GetCellValue(y, 14) != null)
                        {
                            imp_DescripcionTransportista = xls.GetCellValue(y, 14).ToString();
                        }
                        else
                        {
                            imp_DescripcionTransportista = "";
                        }





                        if (xls.GetCellValue(y, 15) != null)
                        {
                            imp_NumeroRemolque = xls.GetCellValue(y, 15).ToString();
                        }
                        else
                        {
                            imp_NumeroRemolque = "";
                        }





                        if (xls.GetCellValue(y, 16) != null)
                        {
                            imp_Peso_NetoTotalcaja_rollo = xls.GetCellValue(y, 16).ToString();
                        }
                        else
                        {
                            imp_Peso_NetoTotalcaja_rollo = "";
                        }



                        if (xls.GetCellValue(y, 17) != null)
                        {
                            imp_ClaveUnidadMedidaPesoNeto = xls.GetCellValue(y, 17).ToString();
                        }
                        else
                        {
                            imp_ClaveUnidadMedidaPesoNeto = "";
                        }





                        if (xls.GetCellValue(y, 18) != null)
                        {
                            imp_PesoBrutoTotalcaja_rollo = xls.GetCellValue(y, 18).ToString();
                        }
                        else
                        {
                            imp_PesoBrutoTotalcaja_rollo = "";
                        }

                        if (xls.GetCellValue(y, 19) != null)
                        {
                            imp_ClaveUnidadPesoBruto = xls.GetCellValue(y, 19).ToString();
                        }
                        else
                        {
                            imp_ClaveUnidadPesoBruto = "";
                        }

                        if (xls.GetCellValue(y, 20) != null)
                        {
                            imp_valorFactura = xls.GetCellValue(y, 20).ToString();
                        }
                        else
                        {
                            imp_valorFactura = "";
                        }

                        if (xls.GetCellValue(y, 21) != null)
                        {
                            imp_ClaveCliete = xls.GetCellValue(y, 21).ToString();
                        }
                        else
                        {
                            imp_ClaveCliete = "";
                        }


                        if (xls.GetCellValue(y, 22) != null)
                        {
                            imp_ClaveProveedor = xls.GetCellValue(y, 22).ToString();
                        }
                        else
                        {
                            imp_ClaveProveedor = "";
                        }




                        if (xls.GetCellValue(y, 23) != null)
                        {
                            imp_notas = xls.GetCellValue(y, 23).ToString();
                        }
                        else
                        {
                            imp_notas = "";
                        }

                        // The arrival date is required, but it is kept as the cell's string form
                        // and is not parsed here.
                        if (xls.GetCellValue(y, 24) != null)
                        {
                            imp_FechaLlegada = xls.GetCellValue(y, 24).ToString();
                        }
                        else
                        {
                            imp_FechaLlegada = "";
                            xls.SetCellValue(y, 48, "Es necesario fecha de llegada (columna 24)");
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        // Columns 25 and 26 (product key and PO) are both required. Either one
                        // missing prevents the row from being imported.
                        if (xls.GetCellValue(y, 25) != null)
                        {
                            imp_ClaveProducto = xls.GetCellValue(y, 25).ToString();
                        }
                        else
                        {
                            imp_ClaveProducto = "";
                            xls.SetCellValue(y, 48, "Es necesario Clave Producto (columna 25)");
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }


                        if (xls.GetCellValue(y, 26) != null)
                        {
                            imp_PO_ClienteContrato = xls.GetCellValue(y, 26).ToString();
                        }
                        else
                        {
                            imp_PO_ClienteContrato = "";
                            xls.SetCellValue(y, 48, "Es necesario el PO (columna 26)");
                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        if (xls.GetCellValue(y, 27) != null)
                        {
                            imp_Sales_Order = xls.GetCellValue(y, 27).ToString();
                        }
                        else
                        {
                            imp_Sales_Order = "";
                        }



                        if (xls.GetCellValue(y, 28) != null)
                        {
                            imp_CantidadEntrada = xls.GetCellValue(y, 28).ToString();
                        }
                        else
                        {
                            imp_CantidadEntrada = "";
                        }





                        if (xls.GetCellValue(y, 29) != null)
                        {
                            imp_ClaveUnidadMedida = xls.GetCellValue(y, 29).ToString();
                        }
                        else
                        {
                            imp_ClaveUnidadMedida = "";
                        }



                        // Columns 30 and 31 are required. The lot value is trimmed at read time.
                        if (xls.GetCellValue(y, 30) != null)
                        {
                            imp_Pallet = xls.GetCellValue(y, 30).ToString();
                        }
                        else
                        {
                            imp_Pallet = "";
                            xls.SetCellValue(y, 48, "Es necesario el pallet (columna 30)");

                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }



                        if (xls.GetCellValue(y, 31) != null)
                        {
                            imp_Lote = xls.GetCellValue(y, 31).ToString().Trim();
                        }
                        else
                        {
                            imp_Lote = "";
                            xls.SetCellValue(y, 48, "Es necesario el lote (columna 31)");

                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        // An empty column 32 defaults to "P" instead of "", so the stored
                        // procedure always receives a value for imp_Caja_Rollo.
                        if (xls.GetCellValue(y, 32) != null)
                        {
                            imp_Caja_Rollo = xls.GetCellValue(y, 32).ToString();
                        }
                        else
                        {
                            imp_Caja_Rollo = "P";
                        }

                        // Only an empty cell is rejected here. A zero or negative quantity passes
                        // this check, despite the wording of the message.
                        if (xls.GetCellValue(y, 33) != null)
                        {
                            imp_cajacantidad = xls.GetCellValue(y, 33).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(y, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");

                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }

                        // Columns 34 and 35 are optional and go to @catidadRecibida and
                        // @umCantidadAsn.
                        if (xls.GetCellValue(y, 34) != null)
                        {
                            imp_cantidadrecibida = xls.GetCellValue(y, 34).ToString();
                        }
                        else
                        {
                            imp_cantidadrecibida = "";

                        }

                        if (xls.GetCellValue(y, 35) != null)
                        {
                            imp_umcantidadasn = xls.GetCellValue(y, 35).ToString();
                        }
                        else
                        {
                            imp_umcantidadasn = "";

                        }






                        if (xls.GetCellValue(y, 36) != null)
                        {
                            imp_PesoNetoEnvase = xls.GetCellValue(y, 36).ToString();
                        }
                        else
                        {
                            imp_PesoNetoEnvase = "";
                        }

                        if (xls.GetCellValue(y, 37) != null)
                        {
                            imp_UnidaMedidaPesoNetaEnvase = xls.GetCellValue(y, 37).ToString();
                        }
                        else
                        {
                            imp_UnidaMedidaPesoNetaEnvase = "";
                        }







                        if (xls.GetCellValue(y, 38) != null)
                        {
                            imp_PesoBrutoEnvase = xls.GetCellValue(y, 38).ToString();
                        }
                        else
                        {
                            imp_PesoBrutoEnvase = "";
                        }




                        if (xls.GetCellValue(y, 39) != null)
                        {
                            imp_UnidaMedidaPesoBruto = xls.GetCellValue(y, 39).ToString();
                        }
                        else
                        {
                            imp_UnidaMedidaPesoBruto = "";
                        }

                        // The location in column 40 is the last required field checked before the
                        // optional date, price and currency columns.
                        if (xls.GetCellValue(y, 40) != null)
                        {
                            imp_Ubicacion = xls.GetCellValue(y, 40).ToString();
                        }
                        else
                        {
                            imp_Ubicacion = "";
                            xls.SetCellValue(y, 48, "La ubicacion es necesaria (columna 40)");

                            hayerroresenlinea = 1;
                            hayerrores = 1;
                        }




                        if (xls.GetCellValue(y, 41) != null)
                        {
                            imp_FechaFabricación = xls.GetCellValue(y, 41).ToString();
                        }
                        else
                        {
                            imp_FechaFabricación = "";
                        }





                        if (xls.GetCellValue(y, 42) != null)
                        {
                            imp_FechaExpiracion = xls.GetCellValue(y, 42).ToString();
                        }
                        else
                        {
                            imp_FechaExpiracion = "";
                        }





                        if (xls.GetCellValue(y, 43) != null)
                        {
                            imp_PreciounitariovalorfacturaBPM = xls.GetCellValue(y, 43).ToString();
                        }
                        else
                        {
                            imp_PreciounitariovalorfacturaBPM = "";
                        }


                        if (xls.GetCellValue(y, 44) != null)
                        {
                            imp_MonedaunitariavalorfacturaBPM = xls.GetCellValue(y, 44).ToString();
                        }
                        else
                        {
                            imp_MonedaunitariavalorfacturaBPM = "";
                        }

                        // Column 45 is optional. Its value decides whether the incident parameter
                        // is sent quoted or as NULL.
                        if (xls.GetCellValue(y, 45) != null)
                        {
                            id_incidenciaorden = xls.GetCellValue(y, 45).ToString();
                        }
                        else
                        {
                            id_incidenciaorden = "";
                        }

                        // Column 46 is read last. It is appended to the call text separately after
                        // the main parameter list is built.
                        if (xls.GetCellValue(y, 46) != null)
                        {
                            imp_CorreoDestinatario = xls.GetCellValue(y, 46).ToString();
                        }
                        else
                        {
                            imp_CorreoDestinatario = "";
                        }

                        // Rows with a missing required cell are skipped, not sent, and keep their
                        // error text. Later rows are still checked and imported inside the same
                        // transaction.
                        if (hayerrores == 0)
                        {
                            // The call text is assembled with every value trimmed and passed
                            // through EscaparComillasSql, plus the Excel row number and file name.
                            // These are later used to map database messages back to sheet rows.
                            // For the incident id, "  " trims to length 0 and becomes NULL, while
                            // "17" becomes '17'.
                            Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = " + IDPersona.ToString().Trim() + ","
                            + "@imp_ClaveServicio = '" + EscaparComillasSql(imp_ClaveServicio.ToString().Trim()) + "'"
                            + ",@imp_Referencia = '" + EscaparComillasSql(imp_Referencia.ToString().Trim()) + "'"
                            + ",@imp_Factura = '" + EscaparComillasSql(imp_Factura.ToString().Trim()) + "'"
                            + ",@imp_NumeroControl_FH	 = '" + EscaparComillasSql(imp_NumeroControl_FH.ToString().Trim()) + "'"
                            + ",@imp_NumeroJob_FHI = '" + EscaparComillasSql(imp_NumeroJob_FHI.ToString().Trim()) + "'"
                            + ",@imp_ClaveAlmacen	 = '" + EscaparComillasSql(imp_ClaveAlmacen.ToString().Trim()) + "'"
                            + ",@imp_PedimentoImportacion = '" + EscaparComillasSql(imp_PedimentoImportacion.ToString().Trim()) + "'"
                            + ",@imp_AduanaSalida = '" + EscaparComillasSql(imp_AduanaSalida.ToString().Trim()) + "'"
                            + ",@imp_Fecha_Pedimentoexportacion = '" + EscaparComillasSql(imp_Fecha_Pedimentoexportacion.ToString().Trim()) + "'"
                            + ",@imp_Pedimento_Americano = '" + EscaparComillasSql(imp_Pedimento_Americano.ToString().Trim()) + "'"
                            + ",@imp_Numero_PackingList = '" + EscaparComillasSql(imp_Numero_PackingList.ToString().Trim()) + "'"
                            + ",@imp_Clave_Transportista = '" + EscaparComillasSql(imp_Clave_Transportista.ToString().Trim()) + "'"
                            + ",@imp_DescripcionTransportista  = '" + EscaparComillasSql(imp_DescripcionTransportista.ToString().Trim()) + "'"
                            + ",@imp_NumeroRemolque = '" + EscaparComillasSql(imp_NumeroRemolque.ToString().Trim()) + "'"
                            + ",@imp_Peso_NetoTotalcaja_rollo = '" + EscaparComillasSql(imp_Peso_NetoTotalcaja_rollo.ToString().Trim()) + "'"
                            + ",@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparComillasSql(imp_ClaveUnidadMedidaPesoNeto.ToString().Trim()) + "'"
                            + ",@imp_PesoBrutoTotalcaja_rollo = '" + EscaparComillasSql(imp_PesoBrutoTotalcaja_rollo.ToString().Trim()) + "'"
                            + ",@imp_ClaveUnidadPesoBruto = '" + EscaparComillasSql(imp_ClaveUnidadPesoBruto.ToString().Trim()) + "'"
                            + ",@imp_valorFactura = '" + EscaparComillasSql(imp_valorFactura.ToString().Trim()) + "'"
                            + ",@imp_ClaveCliete = '" + EscaparComillasSql(imp_ClaveCliete.ToString().Trim()) + "'"
                            + ",@imp_ClaveProveedor = '" + EscaparComillasSql(imp_ClaveProveedor.ToString().Trim()) + "'"
                            + ",@imp_notas = '" + EscaparComillasSql(imp_notas.ToString().Trim()) + "'"
                            + ",@imp_ClaveProducto = '" + EscaparComillasSql(imp_ClaveProducto.ToString().Trim()) + "'"
                            + ",@imp_PO_ClienteContrato = '" + EscaparComillasSql(imp_PO_ClienteContrato.ToString().Trim()) + "'"
                            + ",@imp_Sales_Order = '" + EscaparComillasSql(imp_Sales_Order.ToString().Trim()) + "'"
                            + ",@imp_CantidadEntrada = '" + EscaparComillasSql(imp_CantidadEntrada.ToString().Trim()) + "'"
                            + ",@imp_ClaveUnidadMedida = '" + EscaparComillasSql(imp_ClaveUnidadMedida.ToString().Trim()) + "'"
                            + ",@imp_Pallet = '" + EscaparComillasSql(imp_Pallet.ToString().Trim()) + "'"
                            + ",@imp_Lote = '" + EscaparComillasSql(imp_Lote.ToString().Trim()) + "'"
                            + ",@imp_Caja_Rollo = '" + EscaparComillasSql(imp_Caja_Rollo.ToString().Trim()) + "'"
                            + ",@imp_PesoNetoEnvase = '" + EscaparComillasSql(imp_PesoNetoEnvase.ToString().Trim()) + "'"
                            + ",@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparComillasSql(imp_UnidaMedidaPesoNetaEnvase.ToString().Trim()) + "'"
                            + ",@imp_PesoBrutoEnvase = '" + EscaparComillasSql(imp_PesoBrutoEnvase.ToString().Trim()) + "'"
                            + ",@imp_UnidaMedidaPesoBruto = '" + EscaparComillasSql(imp_UnidaMedidaPesoBruto.ToString().Trim()) + "'"
                            + ",@imp_Ubicacion = '" + EscaparComillasSql(imp_Ubicacion.ToString().Trim()) + "'"
                            + ",@imp_FechaFabricación = '" + EscaparComillasSql(imp_FechaFabricación.ToString().Trim()) + "'"
                            + ",@imp_FechaExpiracion = '" + EscaparComillasSql(imp_FechaExpiracion.ToString().Trim()) + "'"
                            + ",@imp_PreciounitariovalorfacturaBPM = '" + EscaparComillasSql(imp_PreciounitariovalorfacturaBPM.ToString().Trim()) + "'"
                            + ",@imp_MonedaunitariavalorfacturaBPM = '" + EscaparComillasSql(imp_MonedaunitariavalorfacturaBPM.ToString().Trim()) + "'"
                            + ",@imp_FechaLlegada = '" + EscaparComillasSql(imp_FechaLlegada.ToString().Trim()) + "'"
                            + ",@imp_lineaExcel = '" + y.ToString().Trim() + "'"
                            + ",@imp_Archivo	 = '" + EscaparComillasSql(namearchivo.ToString().Trim()) + "'"
                            + ",@cajaCantidad	 = '" + EscaparComillasSql(imp_cajacantidad.ToString().Trim()) + "'"
                            + ",@catidadRecibida = '" + EscaparComillasSql(imp_cantidadrecibida.ToString().Trim()) + "'"
                            + ",@umCantidadAsn  = '" + EscaparComillasSql(imp_umcantidadasn.ToString().Trim()) + "'"
                            + ", @ID_IncidenciaOrdenRecepcion = " + ((id_incidenciaorden != null && id_incidenciaorden.Trim().Length > 0) ? "'" + EscaparComillasSql(id_incidenciaorden.Trim()) + "'" : "NULL");

                            // The result of validarParametro for the recipient field is appended
                            // after a comma, and RemoverUltimaComa is then applied to the whole
                            // call text.
                            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia + "," + clsMELVIFEN_ClaseBase.validarParametro("@imp_CorreoDestinatario", imp_CorreoDestinatario, true));

                            // "Datos Procesados" only means this row's call succeeded. If any
                            // other row fails, the later Rollback still discards it.
                            if (ExecConResultadoStd())
                            {
                                xls.SetCellValue(y, 48, "Datos Procesados");
                            } else
                            {
                                // A failed call sets the file-wide flag, so order generation is
                                // skipped. The database message is kept in the row's column 48.
                                xls.SetCellValue(y, 48,"No se Procesaron los Datos: "+ MensajeDeResultado);
                                hayerroresenlinea = 1;
                            }
                        }

                }
                    // The entry order is generated only if every row passed both the
                    // required-field check and its stored procedure call.
                    if (hayerroresenlinea==0)
                    {
                        // The order is built from the rows imported under this file name.
                        // IDPersona and the file name are passed by position.
                        Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparComillasSql(namearchivo.ToString().Trim()) + "'";
                        EntradaSet = GeneraSet();
                        // No rows returned from the order procedure is treated as a failure,
                        // handled in the else branch further down.
                        if (EntradaSet.Tables[0].Rows.Count > 0)
                        {
                            // An "error" value of "0" in the first row means the procedure
                            // reported success. Per-row problems are still checked before
                            // committing.
                            if (EntradaSet.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                // Any import row for this file with a non-null imp_Consumo is
                                // treated as a per-row problem, even when the procedure returned
                                // "0".
                                Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillasSql(namearchivo.ToString()) + "' and imp_Consumo is not null";
                                DataSet rowserr = GeneraSet();
                                if (rowserr.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow rowerror in rowserr.Tables[0].Rows)
                                    {
                                        // imp_lineaExcel holds the sheet row number sent earlier
                                        // as @imp_lineaExcel, so each message lands back on its
                                        // source row in column 48.
                                        xls.SetCellValue(int.Parse(rowerror["imp_lineaExcel"].ToString().Trim()), 48, rowerror["imp_Consumo"].ToString().Trim());
                                    }
                                    // One flagged row discards the whole import and the generated
                                    // order. Nothing from this file is kept.
                                    Rollback();
                                    ConnectionClose();
                                    xls.SetCellValue(1, 48, "No se Genero la entrada");
                                    xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());
                                    return false;

                                }
                                else
                                {
                                    // This is the only path that commits. It is also the only one
                                    // that reaches the final return true.
                                    xls.SetCellValue(1, 48, "Se Genero Entrada");
                                    // Commit comes before ConnectionClose, and the log copy is
                                    // saved last, after the connection is closed.
                                    Commit();
                                    ConnectionClose();
                                    xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());
                                }


                            }
                            else 
                            {
                                // The procedure reported an error, so the per-row messages are
                                // looked up the same way. Either way the transaction is rolled
                                // back and false is returned.
                                Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparComillasSql(namearchivo.ToString()) + "' and imp_Consumo is not null";
                                DataSet rowserr = GeneraSet();
                                if (rowserr.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow rowerror in rowserr.Tables[0].Rows)
                                    {
                                        xls.SetCellValue(int.Parse(rowerror["imp_lineaExcel"].ToString().Trim()), 48, rowerror["imp_Consumo"].ToString().Trim());
                                    }
                                    Rollback();
                                    ConnectionClose();
                                    xls.SetCellValue(1, 48, "No se Genero la entrada");
                                    xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());
                                    return false;
                            }
                                else
                                {
                                    // The procedure failed but no row carries an imp_Consumo
                                    // message, so only the general message in row 1 explains the
                                    // failure.
                                    Rollback();
                                    xls.SetCellValue(1, 48, "No se Genero la entrada");
                                    xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());
                                    ConnectionClose();
                                    return false;

                                }
                            }

                    }
                    else
                    {
                        // The order procedure returned no rows, so its outcome is unknown and the
                        // whole import is discarded.
                        Rollback();
                        xls.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());

                        ConnectionClose();
                        return false;
                    }
                }
                else
                {
                    // Per-row messages were already written to column 48 during the loop. The log
                    // copy is saved so those messages can be read, and everything is rolled back.
                    xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());

                    Rollback();
                    ConnectionClose();
                    return false;
                }


            }

            catch (Exception erroraccess)
            {
                // The exception text goes into row 1, column 48, and the last call text built
                // (Sentencia) into column 49. This shows which statement was being built or run
                // when the failure happened.
                xls.SetCellValue(1, 48, erroraccess.ToString());
                xls.SetCellValue(1, 49, Sentencia.ToString());
                xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());

                Rollback();
                ConnectionClose();
                // The log copy is saved a second time after Rollback and ConnectionClose.
                xls.Save(@"c:\tmp\" + "log_" + namearchivo.ToString());
                return false;
            }
        }
            else
                return false;
            // Reached only after the commit branch above, since every other path inside the upload
            // branch returns false.
            return true;
    }

}
