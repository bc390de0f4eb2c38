/*
 * Imports an uploaded spreadsheet of import lines into the warehouse database and, if every row
 * passes, generates an entry order from them. It writes a status for each row back into a log copy
 * of the workbook. OrdenDeEntradaArchivoMirenia saves the upload under c:\tmp, rejects a file name
 * already recorded in melvifen_importacioncab and checks two header cells. It then sends each data
 * row to sp_MELVIFEN_importacionAsn and finally calls sp_MELVIFEN_GeneraOrdenEntradaImp. Every
 * statement runs on one connection and one transaction opened at the start, so the row inserts
 * persist only if the final step commits. DiasSql turns Excel serial-date cells into text for the
 * date queries.
 */
using System;
using System.Linq;
using System.Data;
using System.Web.UI;

   public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
    {

        private static string DiasSql(object valor)
        {
            return Convert.ToDouble(valor.ToString()).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns true only when the entry order was generated and the transaction committed, or
        /// when no file was uploaded. Every rejection, validation failure or caught exception
        /// returns false and writes the reasons to c:\tmp\log_ followed by the file name. IDPersona
        /// is spliced unquoted into both procedure calls. The connection is opened here and closed
        /// on each exit path below.
        /// </summary>
        public bool OrdenDeEntradaArchivoMirenia(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen,string servidorpro)
        {
            // Per-row values read from columns 1 to 39. They are declared once outside the loop,
            // so an empty required column keeps the previous row's value, but lveces then keeps
            // that row away from the database.
            string clavePedimento = "", tipoPedimento = "", noPedimento = "", dadIntroduccion = "", guia = "", motivoSalida = "", articulo = "", version = "", industria = "", claveCliente = "", importador = "", exportador = "", mercancia = "", curp = "", pais = "", cantidad = "", precioUnitario = "", pesoUnitario = "", importe = "", valorAduana = "", ieps = "", dta = "", igi = "", iva = "", ivapry = "";
            string cantidad2 = "";
            string clave = "", numeroFactura = "", orderNumber = "", numeroControl = "", DatCte = "";
            string cveAlmacenPCD = "", pedimentoImportacion = "", fechaPedimentoImportacion = "", cveAduanaSalida = "";
            DataSet dsRes;
            // Uploads are stored in this folder under their own file name. The log copy uses the
            // same folder with a log_ prefix, so the saved upload itself is not rewritten.
            string sFileDir = "c:\\tmp\\";
            string outi = "";
            string OutProd = "";
            string outtllg = "";
            string strlogistica = "";
            // Error applies to the whole file and decides whether the entry order is generated.
            // lveces flags a missing required column in the current row only. contador counts
            // blank rows to find the end of the sheet.
            int Error = 0, contador = 0, lveces = 0;
            // str_cnx is set from the trimmed server and entity before the connection is opened,
            // so every query below goes to that entity's connection.
            this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

            IDbConnection sqlConexion = new System.Data.SqlClient.SqlConnection(str_cnx);
            sqlConexion.Open();
            // One transaction spans the duplicate check, every row insert and the order
            // generation. oData.GetData receives both the connection and the transaction on every
            // call.
            IDbTransaction sqlTransaccion = sqlConexion.BeginTransaction();

            if (fuLEnt.HasFile == true)
            {
                string usuario;
               
                // The uploaded file's own name is the disk name, the key of the duplicate check,
                // the file identifier passed to both procedures and the value of the later
                // imp_Archivo lookups, so all of these stay in step.
                usuario = fuLEnt.FileName;

                sFileDir += usuario;

                System.Data.DataSet dsSaldoPedidoCompra;
                try
                {
                // The upload must be on disk before FlexCel opens it by path. If saving or the
                // duplicate query fails, the connection is closed and the exception propagates to
                // the caller without a log file.
                fuLEnt.SaveAs(sFileDir);

                // A file name that already has rows in melvifen_importacioncab counts as already
                // processed. The check compares the name only, not the contents.
                oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + EscaparSql(usuario.ToString().Trim()) + "'";
                dsSaldoPedidoCompra = oData.GetData(sqlConexion, sqlTransaccion);
                }
                catch
                {
                    sqlConexion.Close();
                    throw;
                }

                // XlsFile(true) allows Save to overwrite an existing file, so a repeated upload
                // replaces its earlier log. The same instance reads the rows and receives the
                // status texts.
                FlexCel.XlsAdapter.XlsFile Excel = new FlexCel.XlsAdapter.XlsFile(true);
                if (dsSaldoPedidoCompra.Tables[0].Rows.Count > 0)
                {
                    Excel.Open("c:\\tmp\\" + usuario);
                    // Row 1, column 41 holds the file-level message. Each data row gets its own
                    // status in column 41 of that row.
                    Excel.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                    Excel.Save("c:\\tmp\\log_" + usuario);
                    
                    sqlTransaccion.Rollback();
                    sqlConexion.Close();
                    return false;
                }
               
                    try
                    {

                        Excel.Open("c:\\tmp\\" + usuario);

                        // Only column 1 and column 38 of the header row are compared with the
                        // expected captions. An empty header cell makes ToString throw, which
                        // lands in the catch at the end and is logged in row 1.
                        if (Excel.GetCellValue(1, 1).ToString() != ("Clave de Servicio"))
                        {
                            Excel.Open("c:\\tmp\\" + usuario);
                            Excel.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                            Excel.Save("c:\\tmp\\log_" + usuario);
                            sqlTransaccion.Rollback();
                            sqlConexion.Close();
                            return false;
                        }
                        if (Excel.GetCellValue(1, 38).ToString() != ("Moneda unitaria de valor factura BPM"))
                        {
                            Excel.Open("c:\\tmp\\" + usuario);
                            Excel.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                            Excel.Save("c:\\tmp\\log_" + usuario);
                            sqlTransaccion.Rollback();
                            sqlConexion.Close();
                            return false;
                        }

                            // Data starts at row 2. An empty column 1 counts as a blank row, and
                            // each blank row adds one to contador, which any filled cell in
                            // columns 25 to 39 resets to zero. Once contador reaches 10, the next
                            // blank row stops the scan. Example: with data through row 9 and
                            // blanks from row 10, contador reaches 10 at row 19 and row 20 breaks.
                            for (int i = 2; i <= Excel.RowCount; i++)
                            {
                       
                                // lveces is cleared for each row, so one bad row does not stop
                                // later rows from being inserted. Error stays set, though, and
                                // blocks the order generation.
                                lveces = 0;
                                if (Excel.GetCellValue(i, 1) == null)
                                {
                                    if (contador == 10)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        contador++;
                                    }
                                }
                                else
                                {
                                    if (Excel.GetCellValue(i, 1) != null)
                                        clave = Excel.GetCellValue(i, 1).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario la Clave de Servicio");
                                        Error = 1;
                                        lveces = 1;
                                    }

                                    if (Excel.GetCellValue(i, 2) != null)
                                        numeroFactura = Excel.GetCellValue(i, 2).ToString();
                                    else
                                    {
                                        // Each empty required column writes its message to column
                                        // 41 and overwrites any earlier message for the same row,
                                        // so only the last missing field of a row is shown.
                                        Excel.SetCellValue(i, 41, "Es necesario la Factura");
                                        Error = 1;
                                        lveces = 1;
                                    }


                                    if (Excel.GetCellValue(i, 3) != null)
                                        orderNumber = Excel.GetCellValue(i, 3).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario el Order number");
                                        Error = 1;
                                        lveces = 1;
                                    }


                                    if (Excel.GetCellValue(i, 4) != null)
                                        numeroControl = Excel.GetCellValue(i, 4).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario Numero de Control FENRADEX");
                                        Error = 1;
                                        lveces = 1;
                                    }

                                    // Optional columns fall back to defaults instead of rejecting
                                    // the row. Here DatCte becomes empty.
                                    if (Excel.GetCellValue(i, 5) != null)
                                        DatCte = Excel.GetCellValue(i, 5).ToString();
                                    else
                                        DatCte = "";


                                    if (Excel.GetCellValue(i, 6) != null)
                                        cveAlmacenPCD = Excel.GetCellValue(i, 6).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario Clave Almacen");
                                        Error = 1;
                                        lveces = 1;
                                    }


                                    if (Excel.GetCellValue(i, 7) != null)
                                        pedimentoImportacion = Excel.GetCellValue(i, 7).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario Pedimento de Importacion");
                                        Error = 1;
                                        lveces = 1;
                                    }


                                    if (Excel.GetCellValue(i, 8) != null)
                                        cveAduanaSalida = Excel.GetCellValue(i, 8).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario Aduana de Salida");
                                        Error = 1;
                                        lveces = 1;
                                    }

                                    if (Excel.GetCellValue(i, 9) != null)
                                    {

                                        // Column 9 holds an Excel serial date. SQL Server adds
                                        // that many days to 1899-12-30, and style 112 gives
                                        // yyyymmdd text. Example: serial 2 gives 19000101. The
                                        // result is char(15), so the eight digits come back padded
                                        // with trailing spaces and are passed to the procedure
                                        // untrimmed.
                                        oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + DiasSql(Excel.GetCellValue(i, 9)) + ",'18991230'),112)";
                                        System.Data.DataSet dsFecha = oData.GetData(sqlConexion, sqlTransaccion);
                                        fechaPedimentoImportacion = dsFecha.Tables[0].Rows[0][0].ToString();
                                    }
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario Fecha de Pedimento de Importacion");
                                        Error = 1;
                                        lveces = 1;
                                    }



                                    if (Excel.GetCellValue(i, 10) != null)
                                        motivoSalida = Excel.GetCellValue(i, 10).ToString();
                                    else
                                        motivoSalida = "";

                                    if (Excel.GetCellValue(i, 11) != null)
                                        guia = Excel.GetCellValue(i, 11).ToString();
                                    else
                                        guia = "";

                                    // A missing column 12 defaults to "1". Columns 15, 17, 19, 31,
                                    // 33 and 37 default to "0", and column 16 defaults to "L".
                                    if (Excel.GetCellValue(i, 12) != null)
                                        cantidad2 = Excel.GetCellValue(i, 12).ToString();
                                    else
                                        cantidad2 = "1";

                                    if (Excel.GetCellValue(i, 13) != null)
                                        clavePedimento = Excel.GetCellValue(i, 13).ToString();
                                    else
                                        clavePedimento = "";

                                    if (Excel.GetCellValue(i, 14) != null)
                                        tipoPedimento = Excel.GetCellValue(i, 14).ToString();
                                    else
                                        tipoPedimento = "";

                                    if (Excel.GetCellValue(i, 15) != null)
                                        noPedimento = Excel.GetCellValue(i, 15).ToString();
                                    else
                                        noPedimento = "0";

                                    if (Excel.GetCellValue(i, 16) != null)
                                        dadIntroduccion = Excel.GetCellValue(i, 16).ToString();
                                    else
                                        dadIntroduccion = "L";

                                    if (Excel.GetCellValue(i, 17) != null)
                                        outi = Excel.GetCellValue(i, 17).ToString();
                                    else
                                        outi = "0";

                                    if (Excel.GetCellValue(i, 18) != null)
                                        outtllg = Excel.GetCellValue(i, 18).ToString();
                                    else
                                        outtllg = "";

                                    if (Excel.GetCellValue(i, 19) != null)
                                        OutProd = Excel.GetCellValue(i, 19).ToString();
                                    else
                                        OutProd = "0";

                                    if (Excel.GetCellValue(i, 20) != null)
                                        articulo = Excel.GetCellValue(i, 20).ToString();
                                    else
                                        articulo = "";

                                    if (Excel.GetCellValue(i, 21) != null)
                                        strlogistica = Excel.GetCellValue(i, 21).ToString();
                                    else
                                        strlogistica = "";

                                    // Column 22 is required. Its value, held in exportador, is
                                    // sent to the procedure right after strlogistica.
                                    if (Excel.GetCellValue(i, 22) != null)
                                        exportador = Excel.GetCellValue(i, 22).ToString();
                                    else
                                    {
                                        Excel.SetCellValue(i, 41, "Es necesario Clave Producto");
                                        Error = 1;
                                        lveces = 1;
                                    }

                                    if (Excel.GetCellValue(i, 23) != null)
                                        version = Excel.GetCellValue(i, 23).ToString();
                                    else
                                        version = "";

                                    if (Excel.GetCellValue(i, 24) != null)
                                        industria = Excel.GetCellValue(i, 24).ToString();
                                    else
                                        industria = "";

                                    if (Excel.GetCellValue(i, 25) != null)
                                    {
                                        claveCliente = Excel.GetCellValue(i, 25).ToString();
                                        // Filled cells from column 25 onward reset contador. Cells
                                        // in columns 1 to 24 do not, so a row that fills only
                                        // those columns leaves the blank-row count where it was.
                                        contador = 0;
                                    }
                                    else
                                        claveCliente = "";

                                    if (Excel.GetCellValue(i, 26) != null)
                                    {
                                        importador = Excel.GetCellValue(i, 26).ToString();
                                        contador = 0;
                                    }
                                    else
                                        importador = "";

                                    if (Excel.GetCellValue(i, 27) != null)
                                    {
                                        mercancia = Excel.GetCellValue(i, 27).ToString();
                                        contador = 0;
                                    }
                                    else
                                        mercancia = "";

                                    if (Excel.GetCellValue(i, 28) != null)
                                    {
                                        curp = Excel.GetCellValue(i, 28).ToString();
                                        contador = 0;
                                    }
                                    else
                                        curp = "";

                                    if (Excel.GetCellValue(i, 29) != null)
                                    {
                                        pais = Excel.GetCellValue(i, 29).ToString();
                                        contador = 0;
                                    }
                                    else
                                        pais = "";

                                    if (Excel.GetCellValue(i, 30) != null)
                                    {
                                        cantidad = Excel.GetCellValue(i, 30).ToString();
                                        contador = 0;
                                    }
                                    else
                                    {
                                            // Column 30 is required, so a row without a quantity
                                            // is never inserted.
                                            Excel.SetCellValue(i, 41, "Es necesario Cantidad ");
                                        Error = 1;
                                        lveces = 1;
                                    }

                                    if (Excel.GetCellValue(i, 31) != null)
                                    {
                                        precioUnitario = Excel.GetCellValue(i, 31).ToString();
                                        contador = 0;
                                    }
                                    else
                                        precioUnitario = "0";

                                    if (Excel.GetCellValue(i, 32) != null)
                                    {
                                        pesoUnitario = Excel.GetCellValue(i, 32).ToString();
                                        contador = 0;
                                    }
                                    else
                                        pesoUnitario = "";

                                    if (Excel.GetCellValue(i, 33) != null)
                                    {
                                        importe = Excel.GetCellValue(i, 33).ToString();
                                        contador = 0;
                                    }
                                    else
                                        importe = "0";

                                    if (Excel.GetCellValue(i, 34) != null)
                                    {
                                        valorAduana = Excel.GetCellValue(i, 34).ToString();
                                        contador = 0;
                                    }
                                    else
                                        valorAduana = "";

                                    if (Excel.GetCellValue(i, 35) != null)
                                    {
                                        ieps = Excel.GetCellValue(i, 35).ToString();
                                        contador = 0;
                                    }
                                    else
                                    {
                                        // A missing column 35 writes its message to column 40
                                        // instead of 41 and still rejects the row.
                                        Excel.SetCellValue(i, 40, "Ubicacion");
                                        Error = 1;
                                        lveces = 1;
                                    }

                                    if (Excel.GetCellValue(i, 36) != null)
                                    {



                                        // Column 36 is converted from an Excel serial date the
                                        // same way as column 9 and stored in dta. An empty cell
                                        // sends an empty string.
                                        oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + DiasSql(Excel.GetCellValue(i, 36)) + ",'18991230'),112)";
                                        System.Data.DataSet dsFecha = oData.GetData(sqlConexion, sqlTransaccion);

                                        dta = dsFecha.Tables[0].Rows[0][0].ToString();
                                        contador = 0;
                                    }
                                    else
                                        dta = "";

                                    if (Excel.GetCellValue(i, 37) != null)
                                    {
                                        igi = Excel.GetCellValue(i, 37).ToString();
                                        contador = 0;
                                    }
                                    else
                                        igi = "0";

                                    // When column 38 is empty, the four letters null are sent
                                    // inside quotes, so the procedure receives that text and not a
                                    // SQL NULL.
                                    if (Excel.GetCellValue(i, 38) != null)
                                    {
                                        iva = Excel.GetCellValue(i, 38).ToString();
                                        contador = 0;
                                    }
                                    else
                                        iva = "null";

                                    if (Excel.GetCellValue(i, 39) != null)
                                    {
                                        ivapry = Excel.GetCellValue(i, 39).ToString();
                                        contador = 0;
                                    }
                                    else
                                        ivapry = "";
                                    // Only rows with every required column present reach the
                                    // procedure. The statement is built as text, with each value
                                    // passed through EscaparSql and quoted, and with IDPersona and
                                    // the sheet row number i appended unquoted. The row number i
                                    // is what comes back later as imp_lineaExcel to place messages
                                    // on the right row.
                                    if (lveces == 0)
                                    {

                                        oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscaparSql(clave) + "','" + EscaparSql(numeroFactura) + "','" + EscaparSql(orderNumber) + "','" + EscaparSql(numeroControl) + "','" + EscaparSql(DatCte) + "','" + EscaparSql(cveAlmacenPCD) + "','";
                                        oData.Sentencia = oData.Sentencia + EscaparSql(pedimentoImportacion) + "','" + EscaparSql(cveAduanaSalida) + "','" + EscaparSql(fechaPedimentoImportacion) + "','" + EscaparSql(motivoSalida) + "','" + EscaparSql(guia) + "','" + EscaparSql(cantidad2) + "','";
                                        oData.Sentencia = oData.Sentencia + EscaparSql(tipoPedimento) + "','" + EscaparSql(noPedimento) + "','" + EscaparSql(dadIntroduccion) + "','" + EscaparSql(outi) + "','" + EscaparSql(outtllg) + "','" + EscaparSql(OutProd) + "','" + EscaparSql(articulo) + "','";
                                        oData.Sentencia = oData.Sentencia + EscaparSql(strlogistica) + "','" + EscaparSql(exportador) + "','" + EscaparSql(version) + "','" + EscaparSql(industria) + "','" + EscaparSql(claveCliente) + "','" + EscaparSql(importador) + "','" + EscaparSql(mercancia) + "','" + EscaparSql(curp) + "','" + EscaparSql(pais) + "','";
                                        oData.Sentencia = oData.Sentencia + EscaparSql(cantidad) + "','" + EscaparSql(precioUnitario) + "','" + EscaparSql(pesoUnitario) + "','" + EscaparSql(importe) + "','" + EscaparSql(valorAduana) + "','" + EscaparSql(ieps) + "','" + EscaparSql(dta) + "','" + EscaparSql(igi) + "','" + EscaparSql(iva) + "','" + EscaparSql(ivapry.Trim()) + "','" + EscaparSql(usuario.ToString()) + "'," + IDPersona.ToString() + "," + i + "";
                                        dsRes = oData.GetData(sqlConexion, sqlTransaccion);

                                        // The procedure's first result row carries an error
                                        // column, and "0" marks the row as accepted. Any other
                                        // value, or no row at all, marks the row in column 41 and
                                        // sets Error. The remaining rows are still tried.
                                        if (dsRes.Tables[0].Rows.Count > 0)
                                        {
                                            if (dsRes.Tables[0].Rows[0]["error"].ToString() == "0")
                                            {
                                                Excel.SetCellValue(i, 41, "Datos Procesados");
                                            }
                                            else
                                            {
                                                Excel.SetCellValue(i, 41, "No se Procesaron los Datos");
                                                Error = 1;
                                            }



                                        }
                                        else
                                        {
                                            Excel.SetCellValue(i, 41, "No se guardaron los Datos");
                                            Error = 1;
                                        }
                                    }
                                    }
                            }
                        
                        // The order is generated only if every processed row was accepted. Error
                        // is set to 1 first, so every outcome except the commit below leaves the
                        // method returning false.
                        if (Error == 0)
                        {

                            Error = 1;
                            // Runs in the same transaction as the row inserts, so the rows those
                            // calls wrote for this file are visible to it before any commit.
                            oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparSql(usuario.ToString().Trim()) + "'";
                            DataSet dsa = oData.GetData(sqlConexion, sqlTransaccion);

                            if (dsa.Tables[0].Rows.Count > 0)
                            {
                                if (dsa.Tables[0].Rows[0]["error"].ToString() == "0")
                                {


                                    // Even with a success code, any row of this file with
                                    // imp_Consumo filled counts as a failure. Each such text is
                                    // written to column 41 of the sheet row named by
                                    // imp_lineaExcel, and the transaction is rolled back. The work
                                    // is committed only when no such row exists.
                                    oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(usuario.ToString()) + "' and imp_Consumo is not null";
                                    DataSet dtsa = oData.GetData(sqlConexion, sqlTransaccion);

                                    if (dtsa.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow row in dtsa.Tables[0].Rows)
                                        {
                                            // imp_lineaExcel must parse as an integer, and a value
                                            // that does not throws into the catch below.
                                            Excel.SetCellValue(Int32.Parse(row["imp_lineaExcel"].ToString().Trim()), 41, row["imp_Consumo"].ToString().Trim());
                                        }

                                        // The rollback discards every insert for this file, so the
                                        // duplicate check at the start will not find it and a
                                        // corrected copy can be uploaded under the same name.
                                        sqlTransaccion.Rollback();
                                        sqlConexion.Close();

                                        Excel.SetCellValue(1, 41, "No se Genero la entrada");
                                        Excel.Save("c:\\tmp\\log_" + usuario);
                                    }
                                    else
                                    {
                                        Excel.SetCellValue(1, 41, "Se Genero Entrada");
                                        // This commit is the only place Error returns to zero,
                                        // which makes the method return true. The log is still
                                        // saved afterwards with the success message.
                                        sqlTransaccion.Commit();
                                        Error = 0;
                                        sqlConexion.Close();
                                        Excel.Save("c:\\tmp\\log_" + usuario);

                                    }
                                }
                                else
                                {
                                    // On a non-zero code from the generation procedure, any
                                    // imp_Consumo messages are copied into the sheet the same way,
                                    // and the transaction is rolled back in both branches.
                                    oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(usuario.ToString()) + "' and imp_Consumo is not null";
                                    DataSet dtsa = oData.GetData(sqlConexion, sqlTransaccion);
                                    if (dtsa.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow row in dtsa.Tables[0].Rows)
                                        {
                                            Excel.SetCellValue(Int32.Parse(row["imp_lineaExcel"].ToString().Trim()), 41, row["imp_Consumo"].ToString().Trim());
                                        }
                                        sqlTransaccion.Rollback();
                                        sqlConexion.Close();
                                        Excel.SetCellValue(1, 41, "No se Genero la entrada");
                                        Excel.Save("c:\\tmp\\log_" + usuario);


                                    }
                                    else
                                    {
                                        sqlTransaccion.Rollback();

                                        Excel.SetCellValue(1, 41, "No se Genero la entrada");
                                        Excel.Save("c:\\tmp\\log_" + usuario);
                                        sqlConexion.Close();

                                    }
                                    
                                }
                            }
                            else
                            {
                                // When the generation procedure returns no result row, the
                                // transaction is also rolled back, and the procedure name is
                                // written in row 1.
                                sqlTransaccion.Rollback();


                                Excel.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                                Excel.Save("c:\\tmp\\log_" + usuario);
                                sqlConexion.Close();

                            }
                        }
                        else
                        {
                            // When any row failed, the statuses already written in column 41 are
                            // saved to the log and nothing from the file is kept.
                            Excel.Save("c:\\tmp\\log_" + usuario);
                            sqlTransaccion.Rollback();
                            sqlConexion.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while reading, validating or calling the database puts the
                        // exception text in row 1, column 41 and the last SQL statement sent in
                        // column 42. That statement holds the values of the row being processed
                        // when the failure happened.
                        Excel.SetCellValue(1, 41, ex.ToString());
                        Excel.SetCellValue(1, 42, oData.Sentencia.ToString());
                        Excel.Save("c:\\tmp\\log_" + usuario);
                        sqlTransaccion.Rollback();
                        sqlConexion.Close();

                        Excel.Save("c:\\tmp\\log_" + usuario);
                        return false;
                    }
            }
            else
            {
                // Without an uploaded file nothing is read. The transaction, which holds no work,
                // is rolled back and the connection closed.
                sqlTransaccion.Rollback();
                sqlConexion.Close();
            }


            // Reached after the workbook branch ends without an exception, or when no file was
            // uploaded. Error is zero only after the commit or in the no-file case.
            return Error == 0;
        }

    }
