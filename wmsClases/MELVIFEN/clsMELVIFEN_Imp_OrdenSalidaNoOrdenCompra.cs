/*
 * Imports an uploaded Excel layout of outbound orders into the database inside one transaction and
 * produces a log copy of the workbook with a result message for each row. OrdenSalidaNoOrdenCompra
 * drives the flow: a stored procedure first decides whether the file name may be processed, then
 * the file is saved and opened with FlexCel, validaColumnas checks the header row, and
 * generaParametros turns each data row into the argument list of a per-row procedure call.
 * Messages go into a column past the declared layout, shared through columnaEcribirError. The
 * transaction is committed only when every row and the closing procedure succeed;
 * escribeErroresPorLinea copies per-line results from the last result table into the log in both
 * outcomes.
 */
using System;
using System.Linq;
using System.Data;

using System.Data.SqlClient;



using System.Security.Cryptography;
using System.Web;
using System.Web.Caching;



namespace MELVIFEN
{
    /// <summary>
    /// Holds the column layout, paths and row positions used by one import run; statements and
    /// results pass through the inherited Sentencia, MensajeDeResultado and Resultado members.
    /// </summary>
    public class clsMELVIFEN_Imp_OrdenSalidaNoOrdenCompra : clsMELVIFEN_ClaseBase
    {
        public clsMELVIFEN_Imp_OrdenSalidaNoOrdenCompra()
        {

        }

        /// <summary>
        /// Returns true only on the commit path; every other exit rolls back when a transaction was
        /// opened and returns false, or rethrows when saving or opening the file fails.
        /// </summary>
        public bool OrdenSalidaNoOrdenCompra(string Server_MapPath, int ID_PersonaUsuario, AjaxControlToolkit.AsyncFileUpload fuFile, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
        {
            BaseDeDatos = "FH_ELVERIX";
            // Data rows start at 9, directly below the header row 8 set later, so both values must
            // move together if the layout changes.
            lineaInicial = 9;
            bool blnErrorValidacionFilas = true;

            //El nombre de la carpeta debe contener la diagonal al final para que la concatenación funcione
            if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0) carpetaGuardaArchivo = @"c:\tmp\";

            //Cabeceras del archivo EXCEL ACTUAL
            colExcel[] rgdeclaraColumnas = new colExcel[]
                      {
                            //Nombre Columna                    SP Columana                                 SP Tipo Dato
                            new colExcel("",      "", tipoDeDatos.tString ), //0
                            new colExcel("Ticket Salida",                   "@ImpOrdSalNoOrdCo_Ticket",             tipoDeDatos.tString ), //1
                            new colExcel("Referencia",                      "@ImpOrdSalNoOrdCo_Referencia",         tipoDeDatos.tString ), //2
                            new colExcel("Clave del destino",              "@ImpOrdSalNoOrdCo_ClaveDestino",     tipoDeDatos.tString ), //3
                            new colExcel("Destino",                       "@ImpOrdSalNoOrdCo_Destino",     tipoDeDatos.tString ), //4
                            new colExcel("Fecha Entrega",                   "@ImpOrdSalNoOrdCo_FechaEntrega", tipoDeDatos.tDateTime ), //5
                            new colExcel("No. de Caja",             "@ImpOrdSalNoOrdCo_NoDeCaja",         tipoDeDatos.tString ), //6
                            new colExcel("SKU / Estilo Elverix",                  "@ImpOrdSalNoOrdCo_SkuEstilo",         tipoDeDatos.tString ), //7
                            new colExcel("EAN Nordaza",                  "@ImpOrdSalNoOrdCo_EANNordaza",         tipoDeDatos.tString ), //8
                            new colExcel("Número de piezas",                  "@ImpOrdSalNoOrdCo_NumeroDePiezas",         tipoDeDatos.tString ), //9
                            new colExcel("Orden de Compra",                  "@ImpOrdSalNoOrdCo_OrdenCompra",         tipoDeDatos.tString ) //10
                     };


            // The layout declares 11 entries, so messages land in column 13, beyond the ten data
            // columns 1 to 10.
            columnaEcribirError = rgdeclaraColumnas.Length + 2;

            fileName = fuFile.FileName;
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

            // Created before the check so the rejection branch below can open the log copy; it is
            // replaced after the file is saved normally.
            FlexCel.XlsAdapter.XlsFile flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);



            if (fuFile.HasFile)
            {//Si el usuario subio un archivo

                // The transaction opens before the duplicate-file check, which is why every
                // failure exit below calls Rollback before returning.
                BeginTransaction();
                // Single quotes in the name are doubled for the SQL literal; a blank name is sent
                // as NULL.
                Sentencia = "EXEC sp_MELVIFEN_ImpOrdSalNoOrdCo_ArchivoProcesado @ImpOrdSalNoOrdCo_ArchivoExcel = " +
                    ((fileName == null || fileName.Trim().Length == 0) ? "NULL" : "'" + fileName.Trim().Replace("'", "''") + "'");
                if (ExecConResultadoStd() == false)
                {//Si la SP tuvo problema a la validar si el archivo ya fue procesado
                    Rollback();
                    // On rejection the upload is written straight to the log_ copy in
                    // carpetaGuardaArchivo and the procedure's message is put in row 1 of it.
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }


                //Si el archivo no ha sido procesado
                //Se guarda el archivo
                try
                {
                    fuFile.SaveAs(rutaGuardaArchivo);

                    //Se abre el archivo en FLEXCEL
                    flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
                    flxlPartidas.Open(rutaGuardaArchivo);
                }
                catch
                {
                    // The transaction is released before the exception propagates, so a failed
                    // save or open leaves nothing pending.
                    Rollback();
                    throw;
                }

                //La línea de la cabecera es la 8 para este proceso
                lineaCabecera = 8;

                //Se valida que los headers del archivo concuerden con el layout
                string strDetalleError = "";
                // On a mismatch validaColumnas has already written and saved the log, so only the
                // rollback and result remain here.
                if (!validaColumnas(flxlPartidas, rgdeclaraColumnas, out strDetalleError))
                {//Sí hay una diferencia entre el header del layout y el del archivo, se elimina todo, se muestra mensaje de error y ya no se procesa
                    Rollback();

                    generaResultado(1, strDetalleError);
                    return false;
                }

                //Se recorren las líneas del archivo.
                for (int i = lineaInicial; i <= flxlPartidas.RowCount; i++)
                {
                    if (flxlPartidas.GetCellValue(i, 1) == null || flxlPartidas.GetCellValue(i, 1).ToString().Trim().Length == 0)
                    {//Termina el ciclo en el momento en que ya no hay datos que procesar
                        break;
                    }

                    // generaParametros returns an empty string when a cell fails conversion,
                    // leaving only the bare prefix; the row then counts as failed, its message is
                    // already in the log, and the loop keeps going so later rows still get
                    // results.
                    Sentencia = "EXEC sp_MELVIFEN_ImpOrdSalNoOrdCo " + generaParametros(flxlPartidas, rgdeclaraColumnas, i);
                    if (Sentencia == "EXEC sp_MELVIFEN_ImpOrdSalNoOrdCo ")
                    {//es decir que en el fondo no se envió el ID_PersonaUsuario
                        generaResultado(1, "No hay datos que procesar.");
                        // True on this flag means no row has failed yet; clearing it forces the
                        // rollback after the loop.
                        blnErrorValidacionFilas = false;
                    }
                    else
                    {
                        // Appends the user, the file name and the Excel row number; the row
                        // parameter shares its name with the column escribeErroresPorLinea later
                        // reads back.
                        Sentencia = Sentencia + ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                        Sentencia = Sentencia + ",@ImpOrdSalNoOrdCo_ArchivoExcel = '" + fileName.Trim().Replace("'", "''") + "'";
                        Sentencia = Sentencia + ",@ImpOrdSalNoOrdCo_LineaExcel = " + i.ToString();
                        // The procedure's message is written to the row either way; only a failure
                        // is also added to the result list and clears the flag.
                        if (ExecConResultadoStd())
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, MensajeDeResultado);
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(i, columnaEcribirError, MensajeDeResultado);
                            generaResultado(1, "Error al procesar la linea " + i.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                            generaResultado(1, MensajeDeResultado); ;
                            blnErrorValidacionFilas = false;
                        }
                    }
                }

                // A single failed row discards the whole file, and the log is saved under c:\tmp
                // regardless of carpetaGuardaArchivo.
                if (!blnErrorValidacionFilas)
                {
                    Rollback();
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName.Trim());
                    return false;
                }

                // Runs once after all rows succeed, keyed by the same file name and user passed to
                // every row.
                Sentencia = "EXEC sp_MELVIFEN_ActualizaOrdenCompraASalida @ImpOrdSalNoOrdCo_ArchivoExcel = '" + fileName.ToString().Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                if (ExecConResultadoStd())
                {
                    Commit();
                    // Per-line messages from the closing procedure overwrite the row messages
                    // written during the loop, and row 1 receives its overall message.
                    escribeErroresPorLinea("ImpOrdSalNoOrdCo_LineaExcel", "ImpOrdSalNoOrdCo_Consumo", flxlPartidas);
                    flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName.Trim());
                    return true;
                }
                else
                {
                    Rollback();
                    escribeErroresPorLinea("ImpOrdSalNoOrdCo_LineaExcel", "ImpOrdSalNoOrdCo_Consumo", flxlPartidas);
                    flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName.Trim());
                    return false;
                }
            }
            else
            {
                // Reached when the upload control holds no file; no transaction was opened on this
                // path.
                generaResultado(1, "No hay ningún archivo para procesar.");
                return false;
            }
        }


        private void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, FlexCel.XlsAdapter.XlsFile flxlPartidas)
        {
            if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
            {
                foreach (DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
                {
                    flxlPartidas.SetCellValue(
                        int.Parse(dr[columnaLinea].ToString()), columnaEcribirError, dr[columnaConsumo].ToString()
                    );
                }
            }
        }


        /// <summary>
        /// Combines a dd/MM/yyyy date with an HH:mm time, using 00:00 when the time is blank; any
        /// parse failure, including a null argument, yields DateTime.MinValue.
        /// </summary>
        private DateTime EvaluaFecha(string _Fecha, string _Hora)
        {
            try
            {
                return DateTime.ParseExact(_Fecha.Trim() + " " + ((_Hora.Trim().Length == 0) ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Metodo para validar que los encabezados de las columnas sean las correctas
        /// </summary>
        /// <param name="archivoXls"></param>
        /// <param name="definicionColumnas"></param>
        /// <param name="strErrorDesc"></param>
        /// <returns></returns>
        private bool validaColumnas(FlexCel.XlsAdapter.XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
        {
            strErrorDesc = "";
            // Definition index i is compared with spreadsheet column i of the header row, so the
            // array order must match the file's column order; index 0 has an empty name and is
            // skipped.
            for (int i = 1; i < definicionColumnas.Length; i++)
            {
                if (definicionColumnas[i].strColExcel != "")
                {
                    // The match is a case-insensitive containment test, so a header such as
                    // "TICKET SALIDA (TS)" passes for "Ticket Salida", while a blank header fails.
                    if (archivoXls.GetCellValue(lineaCabecera, i) == null ||
                    archivoXls.GetCellValue(lineaCabecera, i).ToString().Trim().Length == 0 ||
                        !archivoXls.GetCellValue(lineaCabecera, i).ToString().Trim().ToUpper().Contains(definicionColumnas[i].strColExcel.ToUpper())
                    )
                    {
                        // Stops at the first mismatch, writes the message to row 1 of the log copy
                        // and saves it before returning false.
                        strErrorDesc = "Se esperaba " + definicionColumnas[i].strColExcel.Trim() + " como nombre de la columna " + i.ToString() + ".";
                        archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                        archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Returns the trimmed cell text, or an empty string when the cell is null.
        /// </summary>
        private static string getFlexString(FlexCel.XlsAdapter.XlsFile flxlPartidas, int iLinea, int iColumna)
        {
            return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
        }


        private string generaParametros(FlexCel.XlsAdapter.XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
        {
            string strSP = "";
            string strMensajeError = "";

            for (int i = 1; i < definicionColumnas.Length; i++)
            {
                if (definicionColumnas[i].strColExcel != "" && definicionColumnas[i].strParametroSql != "")
                {
                    if (archivoXls.GetCellValue(noDeLinea, i) == null || archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Length == 0)
                    {
                        strSP = strSP + definicionColumnas[i].strParametroSql + " = NULL, ";
                    }
                    else
                    {
                        string strValor = "";
                        Exception exTemp;
                        DateTime datTemp;
                        // The explicit-format branch applies only to entries built with the
                        // four-argument constructor; every entry in this layout uses the
                        // three-argument one, so its format is empty.
                        if (definicionColumnas[i].strFormatoFechaOpcional.Length > 0)
                        {
                            try
                            {
                                strValor = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim(), definicionColumnas[i].strFormatoFechaOpcional, System.Globalization.CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                            }
                            catch (Exception ex)
                            {
                                exTemp = ex;
                                strMensajeError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[i].strFormatoFechaOpcional + "'";
                            }
                        }
                        else
                        {
                            switch (definicionColumnas[i].colType)
                            {
                                case tipoDeDatos.tInt:
                                    try
                                    {
                                        strValor = Int64.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        exTemp = ex;
                                        strMensajeError = "Se esperaba un valor de tipo entero";
                                    }
                                    break;
                                case tipoDeDatos.tFloat:
                                    try
                                    {
                                        strValor = float.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        exTemp = ex;
                                        strMensajeError = "Se esperaba un valor de tipo numérico";
                                    }
                                    break;
                                case tipoDeDatos.fDouble:
                                    try
                                    {
                                        strValor = double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        exTemp = ex;
                                        strMensajeError = "Se esperaba un valor de tipo numérico";
                                    }
                                    break;
                                case tipoDeDatos.tDateTime:
                                    try
                                    {
                                        // The cell is read as an Excel serial day count added to
                                        // the base date, with the fractional part as time of day,
                                        // so a fraction of 0.5 gives 12:00:00; text that is not a
                                        // number fails and produces the date error.
                                        strValor = "'" + new DateTime(1899, 12, 30).AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                                    }
                                    catch (Exception ex)
                                    {
                                        exTemp = ex;
                                        strMensajeError = "Se esperaba un valor de tipo fecha";
                                    }
                                    break;
                                case tipoDeDatos.tDate:
                                    try
                                    {
                                        strValor = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString("yyyyMMdd") + "'";
                                    }
                                    catch (Exception ex)
                                    {
                                        exTemp = ex;
                                        strMensajeError = "Se esperaba un valor de tipo fecha";
                                    }
                                    break;
                                case tipoDeDatos.tTime:
                                    try
                                    {
                                        strValor = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString("HH:mm:ss") + "'";
                                    }
                                    catch (Exception ex)
                                    {
                                        exTemp = ex;
                                        strMensajeError = "Se esperaba un valor de tipo fecha";
                                    }
                                    break;
                                case tipoDeDatos.tString:
                                    // Single quotes are doubled inside the literal, so a'b is sent
                                    // as 'a''b'.
                                    strValor = "'" + archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Replace("'", "''") + "'";
                                    break;
                                default:
                                    strValor = "'" + archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Replace("'", "''") + "'";
                                    break;
                            }
                        }
                        // Every successful branch produces non-empty text (a blank string cell
                        // never gets here), so an empty value means the conversion above failed
                        // and strMensajeError holds the reason.
                        if (strValor.Length > 0)
                        {
                            strSP = strSP + definicionColumnas[i].strParametroSql + " = " + strValor + ", ";
                        }
                        else
                        {
                            // The column is named both by its header text and its index, e.g.
                            // "...en la columna Fecha Entrega(5).".
                            archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strMensajeError + " en la columna " + definicionColumnas[i].strColExcel + "(" + i.ToString() + ").");
                            archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                            return "";
                        }
                    }
                }
            }

            // Drops the trailing ", " left by the last appended pair.
            return strSP.Substring(0, strSP.Length - 2);
        }

        /// <summary>
        /// Selects how generaParametros converts and quotes a cell before it is placed in the
        /// statement.
        /// </summary>
        private enum tipoDeDatos { tInt, tFloat, fDouble, tDateTime, tDate, tTime, tString };

        /// <summary>
        /// One layout entry: the expected header text, the procedure parameter it feeds, its
        /// conversion type and an optional explicit date format.
        /// </summary>
        private struct colExcel
        {
            public string strColExcel;
            public string strParametroSql;
            public tipoDeDatos colType;
            public string strFormatoFechaOpcional;

            /// <summary>
            /// Leaves the date format empty so conversion is chosen by colType alone.
            /// </summary>
            public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
                : this(_strColExcel, _strParametroSql, _colType, "")
            {
            }

            public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
            {
                strColExcel = _strColExcel;
                strParametroSql = _strParametroSql;
                colType = _colType;
                strFormatoFechaOpcional = _strFormatoFechaOpcional;
            }


        }

        /// <summary>
        /// Column receiving per-row and overall messages, computed from the layout length before
        /// any validation or row processing writes to it.
        /// </summary>
        private int columnaEcribirError { get; set; }
        /// <summary>
        /// Folder for the saved upload and the early rejection log; it is forced to c:\tmp\ when
        /// blank, while other log saves use c:\tmp directly.
        /// </summary>
        public string carpetaGuardaArchivo { get; set; }
        public string rutaGuardaArchivo { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Row whose cells validaColumnas compares against the layout; set to 8 just before
        /// validation.
        /// </summary>
        public int lineaCabecera { get; set; }
        /// <summary>
        /// First row read by the import loop; set to 9 at the start of each run.
        /// </summary>
        public int lineaInicial { get; set; }
    }



}
