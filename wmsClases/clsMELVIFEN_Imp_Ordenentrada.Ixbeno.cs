/*
 * Imports an uploaded spreadsheet of inbound receipt lines into the database inside one
 * transaction, and writes a result for each row into a log copy of the workbook. The file is saved
 * to a temp folder and rejected if its name was already imported. It must also carry two expected
 * header texts. Each data row is then read column by column: blank required cells are marked, and
 * complete rows go to one stored procedure together with their row number. If no row failed, a
 * second procedure builds the receipt from everything staged under the file name, and any per-row
 * messages it leaves are copied back onto the sheet. The work commits only when that step succeeds
 * with no messages; otherwise it rolls back, saves c:\tmp\log_<name> and returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ServiceModel;
using System.Globalization;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns false whenever the import is rejected or rolled back. It returns true after a
    /// commit, and also when the upload control holds no file. The caller reads per-row outcomes
    /// from the saved log workbook, not from the return value.
    /// </summary>
    public bool OrdenDeEntradaArchivoIxbeno(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt,
            System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Per-row cell values, read as text and reused across rows. A required column that is
        // blank keeps the previous row's value, but that row is also flagged with err and so is
        // never sent to the database.
        string clave = "", factura = "", ordernumber = "", control = "", ordenprod = "", claveAlmacen = "", pedimentoI = "", aduanaS = "", pedimentoS = "", fechaPI = "", FechaPS = "", packing = "", fechasurt = "", PezoNetoTotal = "", ClaveUnidad = "", PezoBurtoTotal = "",
               ClaveUnidadP = "", TIPODOC = "", clavepro = "", clilote = "", articulos = "", claveproducto = "", descproducto = "", lote = "", codigolote = "", caja = "", cantidad = "", empaque = "", cantidademp = "", nclaveumub = "", FechaCaducidad = "", sist_cambio = "", autorizar = "", contenedor = "", valorfactura = "", ubicacion = "", valorunitario = "", moneda = "";


        // err flags the current row only. filaerror, once set by any row, stays set for the whole
        // file and blocks the final generation step. nerr counts consecutive rows whose first
        // column is empty.
        int err = 0;
        int lineas = 0;
        int filaerror = 0;
        int nerr = 0;
        DataSet Dat = new DataSet();

        // Base folder for the uploaded copy. The file name is appended to it before saving, and
        // the log is written beside it with a log_ prefix.
        string str = "c:\\tmp\\";
        string archivo = "";
        // Doubles single quotes so a cell value stays inside the quoted SQL literals built below,
        // and turns null into empty text. For example, O'Neil becomes O''Neil.
        Func<string, string> sqlTexto = v => v == null ? "" : v.Replace("'", "''");

        // Sets the inherited connection string from the trimmed server and entity names. Every
        // query in this method runs on this one connection.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection mconComando = new SqlConnection(str_cnx);
        mconComando.Open();
        // A single transaction covers the duplicate check, every row insert and the final
        // generation. A rollback therefore undoes rows that had already been stored successfully,
        // not just the failing one.
        IDbTransaction mTransaccion = mconComando.BeginTransaction();
        {
            if (fuLEnt.HasFile)
            {
                // GetFileName keeps only the name part of the uploaded path. That name is the key
                // used for the duplicate check, the staging rows and the log file name.
                string Filename = Path.GetFileName(fuLEnt.FileName);
                str = str + Filename;
                // The upload is written to disk before the duplicate check, so even a rejected
                // file is saved in the temp folder.
                fuLEnt.SaveAs(str);
                XlsFile xls = new XlsFile(true);
                // Any existing header row with the same imp_archivo means this file name was
                // already imported. The comparison uses the trimmed name.
                oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + sqlTexto(Filename.ToString().Trim()) + "'";
                /*Verifica que el archivo no se haya procesado anteriormente*/
                DataSet valfile = oData.GetData(mconComando, mTransaccion);
                // On a repeat, the message goes into row 1, column 41 of a log copy. Nothing is
                // written and the method returns false.
                if (valfile.Tables[0].Rows.Count > 0)
                {
                    xls.Open("c:\\tmp\\" + Filename);
                    xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                    xls.Save("c:\\tmp\\log_" + Filename);
                    mTransaccion.Rollback();
                    mconComando.Close();
                    return false;
                }


               
                int i = 0;


                // Everything from opening the workbook to the final commit runs inside this try.
                // Any exception, such as an empty header cell, a non-numeric expiry date or a
                // database error, ends in the catch block below with a full rollback.
                try
                {
                    xls.Open("c:\\tmp\\" + Filename);
                    lineas = 1;
                    // Format check on the first header cell. If that cell is empty, ToString
                    // throws, and the catch block handles it instead of this branch.
                    if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                    {
                        xls.Open("c:\\tmp\\" + Filename);
                        xls.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                        xls.Save("c:\\tmp\\log_" + Filename);
                        mTransaccion.Rollback();
                        mconComando.Close();
                        return false;
                    }
                    // Second format check, against header column 38. Its message text is the same
                    // as the column 1 check, so the log does not say which header failed.
                    if (xls.GetCellValue(1, 38).ToString() != "Moneda unitaria de valor factura BPM")
                    {
                        xls.Open("c:\\tmp\\" + Filename);
                        xls.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                        xls.Save("c:\\tmp\\log_" + Filename);
                        mTransaccion.Rollback();
                        mconComando.Close();
                        return false;
                    }

                    // Row 1 is the header, so data starts at row 2. RowCount is taken from the
                    // workbook, so the loop also visits blank rows inside the used range.
                    for (i = 2; i <= xls.RowCount; i++)
                    {
                        // Reset per row, so one incomplete row does not stop later rows from being
                        // validated and stored.
                        err = 0;
                        // A row with an empty first column is skipped rather than flagged. After
                        // ten such rows counted in a row, the next empty one ends the loop. nerr
                        // is only reset when one of columns 25 to 38 has a value, so a row with
                        // data only in earlier columns does not reset the count.
                        if (xls.GetCellValue(i, 1) == null)
                        {
                            if (nerr == 10)
                            {
                                break;
                            }
                            nerr++;
                        }
                        else
                        {
                            if (xls.GetCellValue(i, 1) != null)
                            {
                                // Required text columns follow this pattern: a value is copied as
                                // text, and a blank writes a message into column 41 and flags both
                                // the row and the file.
                                clave = xls.GetCellValue(i, 1).ToString();

                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario la Clave de Servicio");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 2) != null)
                            {
                                factura = xls.GetCellValue(i, 2).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario la Factura");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 3) != null)
                            {
                                ordernumber = xls.GetCellValue(i, 3).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario el Order number");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 4) != null)
                            {
                                control = xls.GetCellValue(i, 4).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Numero de Control FH");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 5) != null)
                            {
                                // Optional column: a blank becomes empty text instead of flagging
                                // the row.
                                ordenprod = xls.GetCellValue(i, 5).ToString();
                            }
                            else
                            {
                                ordenprod = "";
                            }
                            if (xls.GetCellValue(i, 6) != null)
                            {
                                claveAlmacen = xls.GetCellValue(i, 6).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Clave Almacen");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 7) != null)
                            {
                                pedimentoI = xls.GetCellValue(i, 7).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Pedimento de Importacion");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 8) != null)
                            {
                                aduanaS = xls.GetCellValue(i, 8).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Aduana de Salida");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 9) != null)
                            {
                                pedimentoS = xls.GetCellValue(i, 9).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Fecha de Pedimento de Importacion");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 10) != null)
                            {
                                fechaPI = xls.GetCellValue(i, 10).ToString();
                            }
                            else
                            {
                                fechaPI = "";
                            }
                            if (xls.GetCellValue(i, 11) != null)
                            {
                                FechaPS = xls.GetCellValue(i, 11).ToString();
                            }
                            else
                            {
                                // The message texts do not always name the variable being filled.
                                // Column 11 fills FechaPS but reports a packing list number, so go
                                // by the column number when changing a check.
                                xls.SetCellValue(i, 41, "Es necesario Numero de Packing List");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 12) != null)
                            {
                                packing = xls.GetCellValue(i, 12).ToString();
                            }
                            else
                            {
                                // Optional columns with defaults: a blank packing becomes "1", and
                                // the same pattern below turns blanks into "0" or empty text
                                // before they reach the procedure.
                                packing = "1";
                            }
                            if (xls.GetCellValue(i, 13) != null)
                            {
                                fechasurt = xls.GetCellValue(i, 13).ToString();
                            }
                            else
                            {
                                fechasurt = "";
                            }
                            if (xls.GetCellValue(i, 14) != null)
                            {
                                PezoNetoTotal = xls.GetCellValue(i, 14).ToString();
                            }
                            else
                            {
                                PezoNetoTotal = "";
                            }
                            if (xls.GetCellValue(i, 15) != null)
                            {
                                ClaveUnidad = xls.GetCellValue(i, 15).ToString();
                            }
                            else
                            {
                                // Columns 15 and 16 are both required. Their messages refer to net
                                // weight and its unit, while the values land in ClaveUnidad and
                                // PezoBurtoTotal.
                                xls.SetCellValue(i, 41, "Es necesario Peso Neto Total ");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 16) != null)
                            {
                                PezoBurtoTotal = xls.GetCellValue(i, 16).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Clave de Unidad de Medida Peso Neto");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 17) != null)
                            {
                                ClaveUnidadP = xls.GetCellValue(i, 17).ToString();
                            }
                            else
                            {
                                ClaveUnidadP = "0";
                            }
                            if (xls.GetCellValue(i, 18) != null)
                            {
                                TIPODOC = xls.GetCellValue(i, 18).ToString();
                            }
                            else
                            {
                                TIPODOC = "";
                            }
                            if (xls.GetCellValue(i, 19) != null)
                            {
                                clavepro = xls.GetCellValue(i, 19).ToString();
                            }
                            else
                            {
                                clavepro = "0";
                            }
                            if (xls.GetCellValue(i, 20) != null)
                            {
                                clilote = xls.GetCellValue(i, 20).ToString();
                            }
                            else
                            {
                                clilote = "";
                            }
                            if (xls.GetCellValue(i, 21) != null)
                            {
                                articulos = xls.GetCellValue(i, 21).ToString();
                            }
                            else
                            {
                                articulos = "";
                            }
                            if (xls.GetCellValue(i, 22) != null)
                            {
                                claveproducto = xls.GetCellValue(i, 22).ToString();
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Clave Producto");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 23) != null)
                            {
                                descproducto = xls.GetCellValue(i, 23).ToString();
                            }
                            else
                            {
                                descproducto = "";
                            }
                            if (xls.GetCellValue(i, 24) != null)
                            {
                                lote = xls.GetCellValue(i, 24).ToString();
                            }
                            else
                            {
                                lote = "";
                            }
                            if (xls.GetCellValue(i, 25) != null)
                            {
                                codigolote = xls.GetCellValue(i, 25).ToString();
                                // From column 25 on, any non-empty cell resets the blank-row
                                // counter, marking the row as real data.
                                nerr = 0;
                            }
                            else
                            {
                                codigolote = "";
                            }
                            if (xls.GetCellValue(i, 26) != null)
                            {
                                caja = xls.GetCellValue(i, 26).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                caja = "";
                            }
                            if (xls.GetCellValue(i, 27) != null)
                            {
                                cantidad = xls.GetCellValue(i, 27).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                cantidad = "";
                            }
                            if (xls.GetCellValue(i, 28) != null)
                            {
                                empaque = xls.GetCellValue(i, 28).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                // Columns 28 to 30 are required. Their messages mention lot, box
                                // and quantity, while the values fill empaque, cantidademp and
                                // nclaveumub.
                                xls.SetCellValue(i, 41, "Es necesario Lote ");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 29) != null)
                            {
                                cantidademp = xls.GetCellValue(i, 29).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario caja ");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 30) != null)
                            {
                                nclaveumub = xls.GetCellValue(i, 30).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "Es necesario Cantidad ");
                                filaerror = 1;
                                err = 1;
                            }
                            if (xls.GetCellValue(i, 31) != null)
                            {
                                sist_cambio = xls.GetCellValue(i, 31).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                // sist_cambio and contenedor default to "0" when blank, and
                                // autorizar and valorfactura default to empty text.
                                sist_cambio = "0";
                            }
                            if (xls.GetCellValue(i, 32) != null)
                            {
                                autorizar = xls.GetCellValue(i, 32).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                autorizar = "";
                            }
                            if (xls.GetCellValue(i, 33) != null)
                            {
                                contenedor = xls.GetCellValue(i, 33).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                contenedor = "0";
                            }
                            if (xls.GetCellValue(i, 34) != null)
                            {
                                valorfactura = xls.GetCellValue(i, 34).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                valorfactura = "";
                            }
                            if (xls.GetCellValue(i, 35) != null)
                            {
                                ubicacion = xls.GetCellValue(i, 35).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                // A missing location writes its note into column 40, not 41, but
                                // still flags the row and the file like the other required
                                // columns.
                                xls.SetCellValue(i, 40, "Ubicacion");
                                filaerror = 1;
                                err = 1;
                            }


                            if (xls.GetCellValue(i, 36) != null)
                            {
                                oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + Convert.ToDouble(xls.GetCellValue(i, 36).ToString()).ToString(CultureInfo.InvariantCulture) + ",'18991230'),112)";
                                DataSet DatFecha = oData.GetData(mconComando, mTransaccion);
                                // Takes the single scalar the conversion query returns. It is
                                // padded, because char(15) is wider than the eight date digits.
                                FechaCaducidad = DatFecha.Tables[0].Rows[0][0].ToString();
                                nerr = 0;
                            }
                            else
                            {
                                FechaCaducidad = "";
                            }
                            if (xls.GetCellValue(i, 37) != null)
                            {
                                valorunitario = xls.GetCellValue(i, 37).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                valorunitario = "0";
                            }
                            if (xls.GetCellValue(i, 38) != null)
                            {
                                moneda = xls.GetCellValue(i, 38).ToString();
                                nerr = 0;
                            }
                            else
                            {
                                // A blank currency becomes the four-letter text null. Because it
                                // is quoted like every other argument, the procedure receives a
                                // string, not SQL NULL.
                                moneda = "null";
                            }

                            // Only rows with every required column filled are staged. Flagged rows
                            // already carry their message in the sheet and have set filaerror.
                            if (err == 0)
                            {
                                // Arguments are positional, quoted literals, so their order must
                                // match the procedure's parameter list. The values follow column
                                // order, then the file name and user id, and the current row
                                // number i goes last, unquoted. That row number is what later lets
                                // database messages be written back onto the right spreadsheet
                                // row.
                                oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + sqlTexto(clave) + "','" + sqlTexto(factura) + "','" + sqlTexto(ordernumber) + "','" + sqlTexto(control) + "','" + sqlTexto(ordenprod) + "','" + sqlTexto(claveAlmacen) + "','";
                                oData.Sentencia += sqlTexto(pedimentoI) + "','" + sqlTexto(aduanaS) + "','" + sqlTexto(pedimentoS) + "','" + sqlTexto(fechaPI) + "','" + sqlTexto(FechaPS) + "','" + sqlTexto(packing) + "','";
                                oData.Sentencia += sqlTexto(PezoNetoTotal) + "','" + sqlTexto(ClaveUnidad) + "','" + sqlTexto(PezoBurtoTotal) + "','" + sqlTexto(ClaveUnidadP) + "','" + sqlTexto(TIPODOC) + "','" + sqlTexto(clavepro) + "','";
                                oData.Sentencia += sqlTexto(clilote) + "','" + sqlTexto(articulos) + "','" + sqlTexto(claveproducto) + "','" + sqlTexto(descproducto) + "','" + sqlTexto(lote) + "','";
                                oData.Sentencia += sqlTexto(codigolote) + "','" + sqlTexto(caja) + "','" + sqlTexto(cantidad) + "','" + sqlTexto(empaque) + "','" + sqlTexto(cantidademp) + "','" + sqlTexto(nclaveumub) + "','";
                                oData.Sentencia += sqlTexto(sist_cambio) + "','" + sqlTexto(autorizar) + "','" + sqlTexto(contenedor) + "','" + sqlTexto(valorfactura) + "','" + sqlTexto(ubicacion.Trim()) + "','";
                                oData.Sentencia += sqlTexto(FechaCaducidad) + "','" + sqlTexto(valorunitario) + "','" + sqlTexto(moneda) + "','" + sqlTexto(Filename.ToString()) + "',";
                                oData.Sentencia += "'" + sqlTexto(IDPersona) + "'," + i;
                                // Runs inside the shared transaction. Staged rows stay invisible
                                // to other connections until the final commit and vanish on
                                // rollback.
                                Dat = oData.GetData(mconComando, mTransaccion);
                                if (Dat.Tables[0].Rows.Count > 0)
                                {
                                    // The procedure is expected to return a result set whose first
                                    // row has an error column. "0" means the row was accepted, and
                                    // any other value marks the row and blocks generation.
                                    if (Dat.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        xls.SetCellValue(i, 41, "Datos Procesados");

                                    }
                                    else
                                    {
                                        xls.SetCellValue(i, 41, "No se Procesaron los Datos");
                                        filaerror = 1;
                                    }
                                }
                                else
                                {
                                     // No result set rows at all is treated as a failure of that
                                     // row, and it also blocks generation.
                                     xls.SetCellValue(i, 41, "No se guardaron los Datos");
                                     filaerror = 1;
                                }
                            }
                        }
                    }
                    // Generation runs only if every non-blank row was complete and accepted. A
                    // single bad row sends the file to the rollback branch below.
                    if (filaerror == 0)
                    {

                        // Builds the receipt from all rows staged under this user and file name.
                        // Like the row procedure, it reports through an error column in its first
                        // result row.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + sqlTexto(IDPersona) + "','" + sqlTexto(Filename.ToString().Trim()) + "'";
                        Dat = oData.GetData(mconComando, mTransaccion);
                        if (Dat.Tables[0].Rows.Count > 0)
                        {
                            if (Dat.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                // Even when generation reports "0", any staging row for this file
                                // left with a non-null imp_Consumo message counts as a failure.
                                // This query runs before the rollback because it has to see rows
                                // written earlier in the same uncommitted transaction.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + sqlTexto(Filename.ToString()) + "' and imp_Consumo is not null";
                                DataSet Dat2 = oData.GetData(mconComando, mTransaccion);
                                if (Dat2.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow rError in Dat2.Tables[0].Rows)
                                    {
                                        // imp_lineaExcel holds the row number passed as the last
                                        // argument when the row was staged. Its message goes back
                                        // into column 41 of that row; a non-integer value there
                                        // would throw and reach the catch block.
                                        xls.SetCellValue(int.Parse(rError["imp_lineaExcel"].ToString().Trim()), 41, rError["imp_Consumo"].ToString().Trim());                                    

                                    }
                                    mTransaccion.Rollback();
                                    mconComando.Close();
                                    // On this path the overall status goes into column 45 of the
                                    // header row, so it does not overwrite the header-level
                                    // message column 41 that other paths use.
                                    xls.SetCellValue(1, 45, "No se Genero la entrada");
                                    xls.Save("c:\\tmp\\log_" + Filename);
                                    return false;
                                    
                                }
                                else
                                {
                                    // The only commit in the method: generation returned "0" and
                                    // no row carries a message. The log still records "Se Genero
                                    // Entrada" in column 45.
                                    xls.SetCellValue(1, 45, "Se Genero Entrada");
                                    mTransaccion.Commit();
                                    mconComando.Close();
                                    xls.Save("c:\\tmp\\log_" + Filename);
                                }
                            }
                            else
                            {
                                // Generation reported an error. Row messages, if any, are copied
                                // back the same way before rolling back, and the overall status
                                // goes into column 41 of row 1.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + sqlTexto(Filename.ToString()) + "' and imp_Consumo is not null";
                                DataSet Dat2 = oData.GetData(mconComando, mTransaccion);
                                if (Dat2.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow rError in Dat2.Tables[0].Rows)
                                    {
                                        xls.SetCellValue(int.Parse(rError["imp_lineaExcel"].ToString().Trim()), 41, rError["imp_Consumo"].ToString().Trim());
                                    }
                                    mTransaccion.Rollback();
                                    mconComando.Close();
                                    xls.SetCellValue(1, 41, "No se Genero la entrada");
                                    xls.Save("c:\\tmp\\log_" + Filename);
                                    return false;
                                }
                                else
                                {
                                    mTransaccion.Rollback();
                                    xls.SetCellValue(1, 41, "No se Genero la entrada");
                                    xls.Save("c:\\tmp\\log_" + Filename);
                                    mconComando.Close();
                                    return false;
                                }
                                
                            }
                        }
                        else
                        {
                            // No result set from generation is reported by naming the procedure in
                            // the header row, and everything is undone.
                            mTransaccion.Rollback();
                            xls.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                            xls.Save("c:\\tmp\\log_" + Filename);
                            mconComando.Close();
                            return false;
                        }                       
                    }
                    else
                    {
                        // At least one row was flagged or rejected. The log already holds each
                        // row's message in column 41, and the rollback removes the rows that were
                        // accepted.
                        xls.Save("c:\\tmp\\log_" + Filename);
                        mTransaccion.Rollback();
                        mconComando.Close();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Writes the exception text into column 41 and the last SQL text attempted
                    // into column 42 of the header row, so the log shows which statement was
                    // running. The workbook is saved both before and after the rollback.
                    xls.SetCellValue(1, 41, ex.ToString());
                    xls.SetCellValue(1, 42, oData.Sentencia.ToString());
                    xls.Save("c:\\tmp\\log_" + Filename);
                    mTransaccion.Rollback();
                    mconComando.Close();
                    xls.Save("c:\\tmp\\log_" + Filename);
                    return false;
                }
            }
            else
            {
                // With no uploaded file nothing was read or written. The transaction is discarded
                // and execution falls through to return true.
                mTransaccion.Rollback();
                mconComando.Close();
            }
        }
        // Reached after the commit path, or when no file was uploaded. Every rejection path
        // returns false before this point.
        return true;
    }
}
