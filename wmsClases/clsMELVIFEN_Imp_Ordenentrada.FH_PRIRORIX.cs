/*
 * Imports a warehouse-entry spreadsheet uploaded through a web page into the database, then asks
 * the database to build an entry order from the imported rows. The upload is saved to a temporary
 * folder and rejected if its file name was imported before or if two header cells do not match.
 * Otherwise each data row is validated and sent to a stored procedure. A per-row flag decides
 * whether a row is sent, and a file-wide flag decides whether the order is generated. Every query
 * shares one connection and one transaction opened at the start, so a failure rolls back all rows
 * together, and only the commit path returns true. Status messages go into a column of the
 * workbook, which is saved beside the upload as a log copy.
 */
using System;
using System.Linq;
using System.Web;
using AjaxControlToolkit;
using System.Web.UI;
using System.Data;
using System.Globalization;
using FlexCel.Core;
using FlexCel.XlsAdapter;


public partial class clsMELVIFEN_Imp_Ordenentrada: clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// The connection is built from servidorpro and Entidad. IDPersona is stored on each imported
    /// row and passed to order generation, while the optional Afecta step reads the person from the
    /// session instead.
    /// </summary>
    public bool OrdenDeEntradaArchivoFH_PRIRORIX(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {

        // Row values are declared outside the loop, so each keeps its content until a later row
        // overwrites it. Optional columns reset to an empty string when blank, and a row with a
        // blank required column is never sent. numeroJob, clavePedimento, guiaMaster and guiaHouse
        // are never assigned from a column, so they always reach the procedure as empty strings.
        string claveServicio = "";
        string referencia = "";
        string factura = "";
        string numeroControl = "";
        string numeroJob = "";
        string claveAlmacen = "";
        string pedimento = "";
        string aduanaSalida = "";
        string fechaPedimento = "";
        string pedimentoAmericano = "";
        string numeroPackingList = "";
        string claveTransportista = "";
        string remolques = "";
        string numeroRemolque = "";
        string pesoNetoTotal = "";
        string unidadPesoNeto = "";
        string pesoBrutoTotal = "";
        string unidadPesoBruto = "";
        string valorTotalFactura = "";
        string idCliente = "";
        string idProveedor = "";
        string clavePedimento = "";
        string guiaMaster = "";
        string guiaHouse = "";
        string notas = "";
        string claveProducto = "";
        string poClienteContrato = "";
        string salesOrder = "";
        string cantidadEntrada = "";
        string claveUnidadMedida = "";
        string pallet = "";
        string lote = "";
        string cajaRollo = "";
        string cantidadCajaRollo = "";
        string pesoNetoCajaRollo = "";
        string unidadPesoNetoCajaRollo = "";
        string pesoBrutoCajaRollo = "";
        string unidadPesoBrutoCajaRollo = "";
        string ubicacion = "";
        string fechaFabricacion = "";
        string ingeniero = "";
        string precioUnitario = "";
        string monedaUnitaria = "";
        string serie = "";
        string serieFabrica = "";
        string fechaCaducidad = "";
        string claveCortaProducto = "";
        string upn = "";
        string fechaLlegada = "";

        DataSet DS = new DataSet();
        // Upload folder. The client file name is appended to it, and the log copy is written to
        // the same folder with "log_" before the name.
        string sa = "c:\\tmp\\";
        string archivoxls = "";
        // File-wide flag. Once any row fails validation or the row procedure, the entry order is
        // not generated and the transaction is rolled back.
        int error = 0;
        // Per-row flag, reset to 0 at the start of every row. Only rows that finish all checks
        // with 0 are sent to the database.
        int conta;
        // Counts rows with an empty first column since the last reset. Only a data row with a
        // value in some column from 28 to 45 resets it, and a count of ten stops the scan.
        int fileExists = 0;
        // Column 50 receives every status message. Row 1 holds the file-level result, and each
        // data row holds its own result.
        int encabezado = 50;

        // The connection and transaction are opened before the upload is checked, so even the
        // no-file branch has to roll back and close. Every later query passes cnx and oTran, so
        // the row inserts, the order generation and the Afecta step commit or roll back as one
        // unit.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new System.Data.SqlClient.SqlConnection(this.str_cnx);
        cnx.Open();
        IDbTransaction oTran = cnx.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            // Only the client's file name is kept. It is the key for the duplicate check, the
            // @Archivo value on every row, the argument to order generation and the base of the
            // log name. Two uploads with the same name are therefore treated as the same file.
            archivoxls = fuLEnt.FileName;
            sa = sa + archivoxls;
            fuLEnt.SaveAs(sa);
            XlsFile xls = new XlsFile(true);

            // Any existing melvifen_importacioncab row with this file name rejects the upload
            // before any cell is read. Texto doubles quotes in the name so it fits inside the
            // literal.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + Texto(archivoxls.ToString().Trim()) + "'";
            DataSet procesado = oData.GetData(cnx, oTran);
            if (procesado.Tables[0].Rows.Count > 0)
            {
                // Reopens the saved upload only to mark row 1 with the reason and save it as the
                // log copy. Nothing has been written to the database on this path.
                xls.Open("c:\\tmp\\" + archivoxls);
                xls.SetCellValue(1, encabezado, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + archivoxls);
                oTran.Rollback();
                cnx.Close();
                return false;
            }

            try
            {
                // FlexCel cell addresses are 1-based (row, column), so (1,1) is the first header
                // cell.
                xls.Open("c:\\tmp\\" + archivoxls);
                conta = 1;
                // Only column 1 and column 43 are checked. The other columns are read below in a
                // fixed order with no header check. An empty cell (1,1) returns null, and ToString
                // then throws, so that case ends in the catch block instead of getting this
                // message.
                if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls.Open("c:\\tmp\\" + archivoxls);
                    xls.SetCellValue(1, encabezado, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + archivoxls);
                    oTran.Rollback();
                    cnx.Close();
                    return false;

                }
                if (xls.GetCellValue(1, 43).ToString() != "Serie Fabrica")
                {
                    xls.Open("c:\\tmp\\" + archivoxls);
                    xls.SetCellValue(1, encabezado, "Archivo con formato incorrecto en la columna 43");
                    xls.Save("c:\\tmp\\log_" + archivoxls);
                    oTran.Rollback();
                    cnx.Close();
                    return false;
                }

                // Data starts at row 2 and the scan ends at RowCount or earlier. For example, with
                // no reset between them, ten empty rows raise the counter from 1 to 10, and the
                // eleventh finds 10 and breaks.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    conta = 0;
                    // A row with an empty first column is skipped entirely. It gets no status
                    // message and is not counted as an error.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (fileExists == 10)
                        { break; }
                        else
                        { fileExists = fileExists + 1; }
                    }
                    else
                    {

                        // Each required column (1 to 7, 23, 34, 39, 44 and 45) writes its message
                        // into column 50 and sets both flags. All messages share that one cell, so
                        // a row missing several values shows only the message of the last failing
                        // check.
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            claveServicio = xls.GetCellValue(i, 1).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario la Clave de Servicio");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            referencia = xls.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesaria la referencia");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            factura = xls.GetCellValue(i, 3).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario la Factura ");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 4) != null)
                        {
                            numeroControl = xls.GetCellValue(i, 4).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario Numero de Control FENRADEX");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 5) != null)
                        {
                            claveAlmacen = xls.GetCellValue(i, 5).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario Clave Almacen");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            pedimento = xls.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario Pedimento de Importacion");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 7) != null)
                        {
                            aduanaSalida = xls.GetCellValue(i, 7).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario Aduana de Salida");
                            error = 1;
                            conta = 1;
                        }
                        // Optional columns fall back to an empty string. The procedure therefore
                        // receives '' rather than the value left from a previous row.
                        if (xls.GetCellValue(i, 8) != null)
                        {
                            fechaPedimento = xls.GetCellValue(i, 8).ToString();
                        }
                        else
                        {
                            fechaPedimento = "";
                        }
                        if (xls.GetCellValue(i, 9) != null)
                        {
                            pedimentoAmericano = xls.GetCellValue(i, 9).ToString();
                        }
                        else
                        {
                            pedimentoAmericano = "";
                        }
                        if (xls.GetCellValue(i, 10) != null)
                        {
                            numeroPackingList = xls.GetCellValue(i, 10).ToString();
                        }
                        else
                        {
                            numeroPackingList = "";
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            claveTransportista = xls.GetCellValue(i, 11).ToString();
                        }
                        else
                        {
                            claveTransportista = "";
                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            remolques = xls.GetCellValue(i, 12).ToString();
                        }
                        else
                        {
                            remolques = "";
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            numeroRemolque = xls.GetCellValue(i, 13).ToString();
                        }
                        else
                        {
                            numeroRemolque = "";
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            pesoNetoTotal = xls.GetCellValue(i, 14).ToString();
                        }
                        else
                        {
                            pesoNetoTotal = "";
                        }
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            unidadPesoNeto = xls.GetCellValue(i, 15).ToString();
                        }
                        else
                        {
                            unidadPesoNeto = "";
                        }
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            pesoBrutoTotal = xls.GetCellValue(i, 16).ToString();
                        }
                        else
                        {
                            pesoBrutoTotal = "";
                        }
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            unidadPesoBruto = xls.GetCellValue(i, 17).ToString();
                        }
                        else
                        {
                            unidadPesoBruto = "";
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            valorTotalFactura = xls.GetCellValue(i, 18).ToString();
                        }
                        else
                        {
                            valorTotalFactura = "";
                        }
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            idCliente = xls.GetCellValue(i, 19).ToString();
                        }
                        else
                        {
                            idCliente = "";
                        }
                        if (xls.GetCellValue(i, 20) != null)
                        {
                            idProveedor = xls.GetCellValue(i, 20).ToString();
                        }
                        else
                        {
                            idProveedor = "";
                        }
                        if (xls.GetCellValue(i, 21) != null)
                        {
                            fechaLlegada = xls.GetCellValue(i, 21).ToString();
                        }
                        else
                        {
                            fechaLlegada = "";
                        }

                        if (xls.GetCellValue(i, 22) != null)
                        {
                            notas = xls.GetCellValue(i, 22).ToString();
                        }
                        else
                        {
                            notas = "";
                        }
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            claveProducto = xls.GetCellValue(i, 23).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesaria la Clave de Producto");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            claveCortaProducto = xls.GetCellValue(i, 24).ToString();
                        }
                        else
                        {
                            claveCortaProducto = "";
                        }
                        if (xls.GetCellValue(i, 25) != null)
                        {
                            upn = xls.GetCellValue(i, 25).ToString();
                        }
                        else
                        {
                            upn = "";
                        }
                        if (xls.GetCellValue(i, 26) != null)
                        {
                            poClienteContrato = xls.GetCellValue(i, 26).ToString();
                        }
                        else
                        {
                            poClienteContrato = "";
                        }
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            salesOrder = xls.GetCellValue(i, 27).ToString();
                        }
                        else
                        {
                            salesOrder = "";
                        }
                        if (xls.GetCellValue(i, 28) != null)
                        {
                            // From column 28 on, any value present resets the blank-row counter.
                            // Only rows filled in this part of the sheet keep the scan going past
                            // runs of empty rows.
                            cantidadEntrada = xls.GetCellValue(i, 28).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            cantidadEntrada = "";
                        }
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            claveUnidadMedida = xls.GetCellValue(i, 29).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            claveUnidadMedida = "";
                        }
                        if (xls.GetCellValue(i, 30) != null)
                        {
                            pallet = xls.GetCellValue(i, 30).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            pallet = "";
                        }
                        if (xls.GetCellValue(i, 31) != null)
                        {
                            lote = xls.GetCellValue(i, 31).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            lote = "";
                        }
                        if (xls.GetCellValue(i, 32) != null)
                        {
                            // A non-empty serial number requires the quantity in column 34 to be
                            // exactly "1" after trimming. A numeric 1 prints as "1" and passes,
                            // while 2 prints as "2" and marks the row. A blank column 34 here
                            // makes ToString throw, which sends the whole import to the catch
                            // block and its rollback.
                            if (xls.GetCellValue(i, 32).ToString().Length > 0)
                            {
                                serie = xls.GetCellValue(i, 32).ToString();
                                fileExists = 0;
                                if (xls.GetCellValue(i, 34).ToString().Trim() != "1")
                                {
                                    xls.SetCellValue(i, encabezado, "La cantidad de esta serie no puede ser mayor a uno");
                                    error = 1;
                                    conta = 1;
                                }
                            }
                            else
                                serie = "";
                        }
                        else
                        {
                            serie = "";
                        }
                        if (xls.GetCellValue(i, 33) != null)
                        {
                            cajaRollo = xls.GetCellValue(i, 33).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            cajaRollo = "";
                        }
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            // Column 34 holds the line quantity and is required. The entry
                            // quantity in column 28 is optional.
                            cantidadCajaRollo = xls.GetCellValue(i, 34).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario Cantidad de la partida");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 35) != null)
                        {
                            pesoNetoCajaRollo = xls.GetCellValue(i, 35).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            pesoNetoCajaRollo = "";
                        }
                        if (xls.GetCellValue(i, 36) != null)
                        {
                            unidadPesoNetoCajaRollo = xls.GetCellValue(i, 36).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            unidadPesoNetoCajaRollo = "";
                        }
                        if (xls.GetCellValue(i, 37) != null)
                        {
                            pesoBrutoCajaRollo = xls.GetCellValue(i, 37).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            pesoBrutoCajaRollo = "";
                        }
                        if (xls.GetCellValue(i, 38) != null)
                        {
                            unidadPesoBrutoCajaRollo = xls.GetCellValue(i, 38).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            unidadPesoBrutoCajaRollo = "";
                        }
                        if (xls.GetCellValue(i, 39) != null)
                        {
                            ubicacion = xls.GetCellValue(i, 39).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario establecer la Ubicacion ");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 40) != null)
                        {
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + Convert.ToDouble(xls.GetCellValue(i, 40)).ToString(CultureInfo.InvariantCulture) + ",'18991230'),112)";
                            DataSet fecha = oData.GetData(cnx, oTran);
                            fechaFabricacion = fecha.Tables[0].Rows[0][0].ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            fechaFabricacion = "";
                        }

                        if (xls.GetCellValue(i, 41) != null)
                        {
                            precioUnitario = xls.GetCellValue(i, 41).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            precioUnitario = "";
                        }
                        if (xls.GetCellValue(i, 42) != null)
                        {
                            monedaUnitaria = xls.GetCellValue(i, 42).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            monedaUnitaria = "";
                        }
                        if (xls.GetCellValue(i, 43) != null)
                        {
                            serieFabrica = xls.GetCellValue(i, 43).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            serieFabrica = "";
                        }
                        if (xls.GetCellValue(i, 44) != null)
                        {
                            // Same conversion as the manufacturing date, but this column is
                            // required. Its result is later passed without Trim, so it keeps the
                            // char(15) padding.
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + Convert.ToDouble(xls.GetCellValue(i, 44)).ToString(CultureInfo.InvariantCulture) + ",'18991230'),112)";
                            DataSet fecha = oData.GetData(cnx, oTran);
                            fechaCaducidad = fecha.Tables[0].Rows[0][0].ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario establecer la Fecha de caducidad");
                            error = 1;
                            conta = 1;
                        }
                        if (xls.GetCellValue(i, 45) != null)
                        {
                            ingeniero = xls.GetCellValue(i, 45).ToString();
                            fileExists = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, encabezado, "Es necesario establecer el representante");
                            error = 1;
                            conta = 1;
                        }
                        // Only rows that passed every check are sent. @Linea carries the sheet row
                        // number i, which lets database messages be written back to the same row
                        // later.
                        if (conta == 0)
                        {
                            // Each value is trimmed and passed through Texto so quotes are doubled
                            // inside the single-quoted literals. Every parameter, numbers
                            // included, is sent as text. Parameter names do not always match the
                            // variables: referencia goes to @Factura_Largo and pedimento to
                            // @PedimentoExportacion.
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn @ClaveServicio= '" + Texto(claveServicio.ToString().Trim()) +
                                                                              "',@Factura= '" + Texto(factura.ToString().Trim()) +
                                                                              "',@Factura_Largo= '" + Texto(referencia.ToString().Trim()) +
                                                                              "',@NumeroControl_FH= '" + Texto(numeroControl.ToString().Trim()) +
                                                                              "',@NumeroJob_FHI= '" + Texto(numeroJob.ToString().Trim()) +
                                                                              "',@ClaveAlmacen= '" + Texto(claveAlmacen.ToString().Trim()) +
                                                                              "',@PedimentoExportacion= '" + Texto(pedimento.ToString().Trim()) +
                                                                              "',@AduanaSalida= '" + Texto(aduanaSalida.ToString().Trim()) +
                                                                              "',@Fecha_Pedimentoexportacion= '" + Texto(fechaPedimento.ToString().Trim()) +
                                                                              "',@Pedimento_Americano= '" + Texto(pedimentoAmericano.ToString().Trim()) +
                                                                              "',@Numero_PackingList= '" + Texto(numeroPackingList.ToString().Trim()) +
                                                                              "',@Clave_Transportista= '" + Texto(claveTransportista.ToString().Trim()) +
                                                                              "',@NumeroRemolque= '" + Texto(numeroRemolque.ToString().Trim()) +
                                                                              "',@Peso_NetoTotalcaja_rollo= '" + Texto(pesoNetoTotal.ToString().Trim()) +
                                                                              "',@ClaveUnidadMedidaPesoNeto= '" + Texto(unidadPesoNeto.ToString().Trim()) +
                                                                              "',@PesoBrutoTotalcaja_rollo= '" + Texto(pesoBrutoTotal.ToString().Trim()) +
                                                                              "',@ClaveUnidadPesoBruto= '" + Texto(unidadPesoBruto.ToString().Trim()) +
                                                                              "',@valorTotalFactura= '" + Texto(valorTotalFactura.ToString().Trim()) +
                                                                              "',@id_cliente= '" + Texto(idCliente.ToString().Trim()) +
                                                                              "',@id_proveedor= '" + Texto(idProveedor.ToString().Trim()) +
                                                                              "',@ClavePedimento= '" + Texto(clavePedimento.ToString().Trim()) +
                                                                              "',@GuiaMaster= '" + Texto(guiaMaster.ToString().Trim()) +
                                                                              "',@GuiaHouse= '" + Texto(guiaHouse.ToString().Trim()) +
                                                                              "',@notas= '" + Texto(notas.ToString().Trim()) +
                                                                              "',@ClaveProducto_SAP= '" + Texto(claveProducto.ToString().Trim()) +
                                                                              "',@PO_ClienteContrato= '" + Texto(poClienteContrato.ToString().Trim()) +
                                                                              "',@Sales_OrderRenvevel= '" + Texto(salesOrder.ToString().Trim()) +
                                                                              "',@CantidadEntrada= '" + Texto(cantidadEntrada.ToString().Trim()) +
                                                                              "',@ClaveUnidadMedida= '" + Texto(claveUnidadMedida.ToString().Trim()) +
                                                                              "',@Pallet= '" + Texto(pallet.ToString().Trim()) +
                                                                              "',@LoteRenvevel= '" + Texto(lote.ToString().Trim()) +
                                                                              "',@Caja_Rollo= '" + Texto(cajaRollo.ToString().Trim()) +
                                                                              "',@CantidadCaja_Rollo= '" + Texto(cantidadCajaRollo.ToString().Trim()) +
                                                                              "',@pesonetocaja_rollo= '" + Texto(pesoNetoCajaRollo.ToString().Trim()) +
                                                                              "',@id_UnidadMedidaPesoNetocajarollo= '" + Texto(unidadPesoNetoCajaRollo.ToString().Trim()) +
                                                                              "',@pesoBrutoCajaRollo= '" + Texto(pesoBrutoCajaRollo.ToString().Trim()) +
                                                                              "',@UnidadMedidaPesoBrutocaja_rollo= '" + Texto(unidadPesoBrutoCajaRollo.ToString().Trim()) +
                                                                              "',@Ubicacion= '" + Texto(ubicacion.ToString().Trim()) +
                                                                              "',@FechaFabricación= '" + Texto(fechaFabricacion.ToString().Trim()) +
                                                                              "',@PreciounitariovalorfacturaBPM= '" + Texto(precioUnitario.ToString().Trim()) +
                                                                              "',@MonedaunitariavalorfacturaBPM= '" + Texto(monedaUnitaria.ToString().Trim()) +
                                                                              "',@Serie= '" + Texto(serie.ToString().Trim()) +
                                                                              "',@SerieFabrica= '" + Texto(serieFabrica.ToString().Trim()) +
                                                                              "',@Archivo= '" + Texto(archivoxls.ToString().Trim()) +
                                                                              "',@id_personaUsuario= '" + Texto(IDPersona.ToString().Trim()) +
                                                                              "',@Linea= '" + i.ToString().Trim() +
                                                                              "',@Ingeniero= '" + Texto(ingeniero.ToString().Trim()) +
                                                                              "',@FechaCaducidad= '" + Texto(fechaCaducidad) + "',@ClaveCortaProducto='" + Texto(claveCortaProducto.Trim()) + "',@UPN='" + Texto(upn.Trim()) + "',@fechaLlegadaFH='" + Texto(fechaLlegada) + "'";
                            // The "error" column of the first result row decides the outcome, and
                            // "0" marks the row as processed. Any other value, or no row at all,
                            // sets the file-wide flag. The loop still continues, so every row gets
                            // its own status before the file-wide decision.
                            DS = oData.GetData(cnx, oTran);
                            if (DS.Tables[0].Rows.Count > 0)
                            {
                                if (DS.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, encabezado, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, encabezado, "No se Procesaron los Datos");
                                    error = 1;
                                }

                            }
                            else
                            {
                                xls.SetCellValue(i, encabezado, "No se guardaron los Datos");
                                error = 1;

                            }

                        }

                    }
                }
                // Order generation runs only when no row failed. It receives the person and the
                // same file name that was stored on each row.
                if (error == 0)
                {
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + Texto(IDPersona) + "','" + Texto(archivoxls.ToString().Trim()) + "'";
                    DS = oData.GetData(cnx, oTran);
                    if (DS.Tables[0].Rows.Count > 0)
                    {
                        if (DS.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even when generation reports "0", any imported row still carrying a
                            // non-null imp_Consumo causes a rollback. Each such text is written to
                            // column 50 of the sheet row named by imp_lineaExcel; for example, a
                            // value of "7" lands in row 7.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + Texto(archivoxls.ToString()) + "' and imp_Consumo is not null";
                            DataSet consumos = oData.GetData(cnx, oTran);
                            if (consumos.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in consumos.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), encabezado, row["imp_Consumo"].ToString().Trim());
                                }
                                oTran.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, encabezado, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + archivoxls);
                                return false;
                            }
                            else
                            {
                                xls.SetCellValue(1, encabezado, "Se Genero Entrada");
                                // AfectaEntrada is an instance member. When it is 1, the Afecta
                                // step runs inside the same transaction before the commit. If it
                                // throws, the catch block rolls back and the method returns false.
                                if (this.AfectaEntrada == 1)
                                    this.Afecta_ImportacionEntrada(archivoxls.ToString().Trim(), cnx, oTran);

                                // The transaction is committed and the connection closed before
                                // the log copy is saved.
                                oTran.Commit();
                                cnx.Close();
                                xls.Save("c:\\tmp\\log_" + archivoxls);
                            }

                        }

                        else
                        {
                            // When generation reports a nonzero error, any imp_Consumo texts are
                            // first copied to their rows. Both branches then roll back and return
                            // false with the same row 1 message.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + Texto(archivoxls.ToString()) + "' and imp_Consumo is not null";
                            DataSet consumos = oData.GetData(cnx, oTran);
                            if (consumos.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in consumos.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), encabezado, row["imp_Consumo"].ToString().Trim());
                                }
                                oTran.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, encabezado, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + archivoxls);
                                return false;
                            }
                            else
                            {
                                oTran.Rollback();
                                xls.SetCellValue(1, encabezado, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + archivoxls);
                                cnx.Close();
                                return false;
                            }

                        }
                    }
                    else{
                        // A generation procedure that returns no rows is treated as a failure.
                        oTran.Rollback();
                        xls.SetCellValue(1, encabezado, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + archivoxls);
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // At least one row failed. The log carries each row's message in column 50,
                    // and nothing from this upload is committed.
                    xls.Save("c:\\tmp\\log_" + archivoxls);
                    oTran.Rollback();
                    cnx.Close();
                    return false;
                }


            }
            catch (Exception ex)
            {
                // Any exception from parsing or database work ends here. Row 1 gets the full
                // exception text and column 51 gets the last SQL statement assembled, then the log
                // is saved and the transaction rolled back.
                xls.SetCellValue(1, encabezado, ex.ToString());
                xls.SetCellValue(1, encabezado + 1, oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + archivoxls);
                oTran.Rollback();
                cnx.Close();
                xls.Save("c:\\tmp\\log_" + archivoxls);
                return false;
            }
        }
        else
        {
            // The upload control has no file, so the transaction opened above is discarded and no
            // log is written.
            oTran.Rollback();
            cnx.Close();
            return false;
        }



        // Only the commit path reaches this return. Every other path returns false earlier.
        return true;

    }

    /// <summary>
    /// Runs sp_MELVIFEN_AfectanEntrada_Importacion for the file on the caller's connection and
    /// transaction, so its changes commit or roll back with the import. It needs a current HTTP
    /// session with "sBase" and "ID_Persona" set, because a missing key throws inside the try. A
    /// null or empty file name skips the call without notice.
    /// </summary>
    private void Afecta_ImportacionEntrada(string Archivo, IDbConnection oConec, IDbTransaction sqlTran)
    {
        if (string.IsNullOrEmpty(Archivo) == false)
        {
            try
            {
                // The database name and the person both come from the session, not from the
                // caller's parameters.
                oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
                oData.Sentencia = "exec sp_MELVIFEN_AfectanEntrada_Importacion @id_persona = '" + Texto(HttpContext.Current.Session["ID_Persona"].ToString().Trim()) + "',@Archivo = '" + Texto(Archivo) + "'";
                oData.GetData(oConec, sqlTran);
            }
            catch (Exception ex)
            {
                // Any failure is rewrapped with only the inner message. The caller's catch block
                // writes that text into row 1 and rolls back the import.
                throw new InvalidProgramException("Error al Afectar la entrada de importacion: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a single-quoted SQL literal; for
    /// example, 12'A becomes 12''A. A null value stays null, and concatenating it into the
    /// statement yields an empty literal ''.
    /// </summary>
    private static string Texto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }
}
