/*
 * Imports an uploaded spreadsheet that pairs client product codes (EAN, SKU, size, color, style)
 * with internal style, EAN, size and color. ProductoRelacion runs the whole import inside one
 * database transaction: it logs the file, saves and opens it with FlexCel, checks the header row
 * with validaColumnas, then turns each data row into a stored-procedure parameter list with
 * generaParametros and runs it. Messages for each row go into a spare column to the right of the
 * data, and the marked-up workbook is saved as a "log_" copy. If any row fails, the whole file is
 * rolled back. The transaction is committed only after every row and the final update procedure
 * succeed.
 */
using System;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Globalization;
using System.Data;
using System.Web.UI;
using System.Web;

public class clsMELVIFEN_Imp_ProductoRelacion : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Column that receives messages. ProductoRelacion sets it to the definition count plus one (11
    /// entries give column 12), and it must be set before validaColumnas or generaParametros write
    /// to it.
    /// </summary>
    int columnaEcribirError;
    public string carpetaGuardaArchivo { get; set; }
    public string rutaGuardaArchivo { get; set; }
    public string fileName { get; set; }
    /// <summary>
    /// Row holding the column titles and first data row; ProductoRelacion overwrites both on every
    /// call, so values assigned beforehand are not kept.
    /// </summary>
    public int lineaCabecera { get; set; }
    public int lineaInicial { get; set; }
    /// <summary>
    /// Decides how generaParametros checks a cell and renders it as a SQL literal; the current
    /// definition table uses only tString.
    /// </summary>
    enum tipoDeDatos
    {
        tInt,
        tFloat,
        fDouble,
        tDateTime,
        tDate,
        tTime,
        tString,
    };
    /// <summary>
    /// Position in the definition array equals the sheet column number. A non-empty
    /// strFormatoFechaOpcional makes generaParametros parse the cell as a date in that exact format
    /// instead of switching on colType.
    /// </summary>
    struct colExcel
    {
        /// <summary>
        /// Passes an empty date format, so the colType switch decides the conversion.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        {
        }
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            this.strColExcel = _strColExcel;
            this.strParametroSql = _strParametroSql;
            this.colType = _colType;
            this.strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
        public String strColExcel;
        public String strParametroSql;
        public tipoDeDatos colType;
        public String strFormatoFechaOpcional;
    }

    public clsMELVIFEN_Imp_ProductoRelacion()
    {
    }

    /// <summary>
    /// Returns true only after the final procedure succeeds and the transaction is committed; every
    /// other path rolls back or never opens a transaction and returns false, except a failure
    /// saving or opening the upload, which is rethrown.
    /// </summary>
    public Boolean ProductoRelacion(String Server_MapPath, Int32 ID_PersonaUsuario, AsyncFileUpload fuFile, Page oPagina, String Entidad, String servidorpro)
    {
        BaseDeDatos = "FH_ELVERIX";
        lineaCabecera = 2;
        // Se inicia en 3 porque la Fila 1 se utiliza para desplegar los errores de cada procesamiento.
        lineaInicial = 3;
        Boolean blnResultado = true;

        // The folder is concatenated directly with the file name, so it needs a trailing
        // separator.
        if ((carpetaGuardaArchivo == null) || (carpetaGuardaArchivo.Trim().Length == 0))
        {
            carpetaGuardaArchivo = @"c:\tmp\";
        }
        //                                                      Excel                                                           Variable de SQL                     Tipo de dato

        colExcel[] DefinicionExcel = new colExcel[] 
	            {
                    new colExcel("",                        "", 				                    tipoDeDatos.tString),				// Cuidador de columna 0 cero.
                    new colExcel("Código EAN",              "@Ipr_Cliente_EAN",                     tipoDeDatos.tString),
                    new colExcel("Código SKU Liverpool",    "@Ipr_Cliente_SKU",                     tipoDeDatos.tString),
                    new colExcel("Talla",                   "@Ipr_Cliente_Talla",                   tipoDeDatos.tString),
                    new colExcel("Color",                   "@Ipr_Cliente_Color",                   tipoDeDatos.tString),
                    new colExcel("Número de estilo",        "@Ipr_Cliente_Estilo",                  tipoDeDatos.tString),
                    new colExcel("Concatenando Estilo y Talla", "@Ipr_Cliente_Concatenado",         tipoDeDatos.tString),
                    new colExcel("Estilo",                  "@Ipr_WSM_Estilo",                      tipoDeDatos.tString),
                    new colExcel("Código EAN",              "@Ipr_WSM_EAN",                         tipoDeDatos.tString),
                    new colExcel("Talla",                   "@Ipr_WSM_Talla",                       tipoDeDatos.tString),
                    new colExcel("Color",                   "@Ipr_WSM_Color",                       tipoDeDatos.tString),
		            };

        // With 11 definitions, columns 1 to 10 hold data and messages go to column 12.
        columnaEcribirError = DefinicionExcel.Length + 1;
        String strErrorDesc;

        fileName = fuFile.FileName;
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

        // This instance is only used on the logging-failure path; it is replaced after the upload
        // is saved.
        XlsFile flxlPartidas = new XlsFile(true);

        if (fuFile.HasFile)
        {
            // The transaction starts before the file-log procedure, so that log entry is undone by
            // any later rollback.
            BeginTransaction();
            //Log de calga de archivos de excel.
            Sentencia = "EXEC sp_MELVIFEN_ImpProductoRelacion_ArchivoProcesado "
                	+ "@Ipr_ArchivoExcel = " + ((fileName != null && fileName.Trim().Length != 0) ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL");
			// If the file cannot be logged, the upload is still saved under the "log_" name with
			// the message in row 1.
			if (ExecConResultadoStd() == false)
			{
				Rollback();
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
			}

            // Rolling back before rethrowing keeps a save or open failure from leaving the
            // transaction open.
            try
            {
                fuFile.SaveAs(rutaGuardaArchivo);
                flxlPartidas = new XlsFile(true);
                flxlPartidas.Open(rutaGuardaArchivo);
            }
            catch
            {
                Rollback();
                throw;
            }

            // Válida las columnas del reporte.
            if (!validaColumnas(flxlPartidas, DefinicionExcel, out strErrorDesc))
            {
                Rollback();
                generaResultado(1, strErrorDesc);
                return false;
            }

            int iLinea = lineaInicial;
            // Reading stops at the first row whose column 1 is blank, so rows after a gap are
            // ignored even when RowCount is larger.
            for (; iLinea <= flxlPartidas.RowCount; iLinea++)
            {
        		// Si el primer valor (Código) de la partida está vacio no es una línea de detalle y se sale de la importación.
				if ((flxlPartidas.GetCellValue(iLinea, 1) == null) || (flxlPartidas.GetCellValue(iLinea, 1)).ToString().Trim().Length == 0)
				{
					break;
				}
                Sentencia = "EXEC sp_MELVIFEN_ImpProductoRelacion " + generaParametros(flxlPartidas, DefinicionExcel, iLinea);
                // A bare statement means generaParametros returned "" after a cell failed
                // conversion. That row is marked failed, and the loop continues so later rows
                // still get checked and annotated.
                if (Sentencia == "EXEC sp_MELVIFEN_ImpProductoRelacion ")
                {
                    generaResultado(1, "No hay datos que procesar.");
                    blnResultado = false;
                    continue;
                }

                // User, file name and sheet row are appended after the cell parameters; the file
                // name gets the same quote doubling as string cells.
                Sentencia += ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia += ",@Ipr_ArchivoExcel = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia += ",@Ipr_LineaExcel = " + iLinea.ToString();


				// Ejecuta el Stored procedure.
                if (ExecConResultadoStd() == true)
                {
                    flxlPartidas.SetCellValue(iLinea, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    flxlPartidas.SetCellValue(iLinea, columnaEcribirError, MensajeDeResultado);
                    generaResultado(1, "Error al procesar la linea " + iLinea.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                    blnResultado = false;
                    continue;
                }

            } // for linea

            // Any failed row undoes every row already executed and the file-log entry.
            if (blnResultado == false)
            {
                // Regresa todas las transacciones del loop porque hubo inconsistencias en el archivo.
                Rollback();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName.Trim());
                return false;
            }

            //Concreta lo ya ejecutado temporalmente.
			Sentencia = "EXEC sp_MELVIFEN_ImpProductoRelacion_Actualiza "
				+ "@Ipr_ArchivoExcel = '" + fileName.ToString().Trim().Replace("'", "''") + "'"
				+ ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
			if (ExecConResultadoStd() == false)
			{
				Rollback();
				// Even on failure, the per-line messages from the procedure's result are written
				// before saving the log copy.
				escribeErroresPorLinea("Ipr_LineaExcel", "Ipr_Consumo", flxlPartidas);
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save("c:\\tmp\\log_" + fileName.Trim());
				return false;
			}
            Commit();
            escribeErroresPorLinea("Ipr_LineaExcel", "Ipr_Consumo", flxlPartidas);
            flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
            flxlPartidas.Save("c:\\tmp\\log_" + fileName.Trim());
            return true;

        }
        else
        {
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }

    /// <summary>
    /// Reads the last table in Resultado. Each row gives a sheet line number in columnaLinea and a
    /// message in columnaConsumo, and the message is written to that line's message column. With no
    /// tables or no rows nothing is written; a line value that is not integer text makes int.Parse
    /// throw.
    /// </summary>
    private void escribeErroresPorLinea(String columnaLinea, String columnaConsumo, XlsFile flxlPartidas)
    {
        if ((
            (Resultado != null)
            && (Resultado.Tables.Count > 0)
            && (Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)))
        {
            foreach (DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                flxlPartidas.SetCellValue(int.Parse(dr[columnaLinea].ToString()), columnaEcribirError, dr[columnaConsumo].ToString());
            }
        }
    }

    /// <summary>
    /// Evalua si la cadena encontrada en el archivo de excel es una fecha o hora válida.
    /// </summary>
    /// <param name="_Fecha"> Fecha en formato dd/MM/yyyy.</param>
    /// <param name="_Hora"> Hora en formato HH:mm.</param>
    /// <returns></returns>
    private DateTime EvaluaFecha(String _Fecha, String _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + (_Hora.Trim().Length == 0 ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }

    }
    /// <summary>
    /// Válida las cabeceras de las columnas en la primera fila del reporte de excel.
    /// </summary>
    /// <param name="archivoXls">Archivo de excel abierto.</param>
    /// <param name="definicionColumnas">Definición de las columnas.</param>
    /// <param name="strErrorDesc">Mensaje de error encontrado en la primera fila del excel.</param>
    /// <returns>Booleano con el resultado de la evaluación.</returns>
    private Boolean validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";
        // Column 0 is the placeholder, so checking starts at 1. Each title must contain the
        // expected text ignoring case, so "Código EAN cliente" passes for "Código EAN". Both
        // "Código EAN" entries are checked at their own positions. The first mismatch writes its
        // message to row 1, saves the log copy and stops.
        for (int iCol = 1; iCol < definicionColumnas.Length; iCol++)
        {
            if (definicionColumnas[iCol].strColExcel != "")
            {
                if ((archivoXls.GetCellValue(lineaCabecera, iCol) == null) || (archivoXls.GetCellValue(lineaCabecera, iCol).ToString().Trim().Length == 0) || (!archivoXls.GetCellValue(lineaCabecera, iCol).ToString().Trim().ToUpper().Contains(definicionColumnas[iCol].strColExcel.ToUpper())))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[iCol].strColExcel.Trim() + " como nombre de la columna " + iCol.ToString() + ".";
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the trimmed cell text, or "" for an empty cell.
    /// </summary>
    private static string getFlexString(XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ?
            flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim()
            : "";
    }

    private String generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        String strParametros = "";
        String strError = "";
        for (int iPar = 1; iPar < definicionColumnas.Length; iPar++)
        {
            String strValorFinal = "";

            if (definicionColumnas[iPar].strColExcel != "" && definicionColumnas[iPar].strParametroSql != "")
            {
                if ((archivoXls.GetCellValue(noDeLinea, iPar) == null) || (archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim().Length == 0))
                {
                    strParametros += definicionColumnas[iPar].strParametroSql + " = NULL, ";

                    continue;
                }
                // An exact-format date is re-emitted as 'yyyyMMdd HH:mm:ss'; a parse failure
                // leaves strValorFinal empty so the check below reports it.
                if (definicionColumnas[iPar].strFormatoFechaOpcional.Length > 0)
                {
                    // Validar formato de fecha
                    try
                    {
                        strValorFinal = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim(), definicionColumnas[iPar].strFormatoFechaOpcional, CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                    }
                    catch (Exception ex)
                    {
                        strError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[iPar].strFormatoFechaOpcional + "'";
                    }
                }
                else
                {
                    // Válida el tipo de datos vs el parámetro que se define en sql.
                    switch (definicionColumnas[iPar].colType)
                    {
                        case tipoDeDatos.tInt:
                            try
                            {
                                // Parsing as long and re-emitting normalises the text, so "007" is
                                // sent as 7.
                                strValorFinal = long.Parse(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim()).ToString();
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo entero";
                            }
                            break;

                        case tipoDeDatos.tFloat:
                            try
                            {
                                strValorFinal = float.Parse(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim()).ToString();
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo numérico";
                            }
                            break;

                        case tipoDeDatos.fDouble:
                            try
                            {
                                strValorFinal = double.Parse(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim()).ToString();
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo numérico";
                            }
                            break;

                        case tipoDeDatos.tDateTime:
                            try
                            {
                                // Treats the cell as a spreadsheet serial day count added to the
                                // 30/12/1899 base: 1.5 gives '18991231 12:00:00'.
                                strValorFinal = "'" + DateTime.Parse("30/12/1899").AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            }
                            break;
                        case tipoDeDatos.tDate:
                            try
                            {
                                // Parses culture-dependent date text and sends only the date part
                                // as 'yyyyMMdd'.
                                strValorFinal = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim()).ToString("yyyyMMdd") + "'";
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            }
                            break;

                        case tipoDeDatos.tTime:
                            try
                            {
                                // Sends only the time part of the parsed value as 'HH:mm:ss'.
                                strValorFinal = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim()).ToString("HH:mm:ss") + "'";
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            }
                            break;
                        case tipoDeDatos.tString:
                            // Blank cells were already turned into NULL, so here the result is
                            // never empty, at least "''".
                            strValorFinal = "'" + archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim().Replace("'", "''") + "'";
                            break;
                        default:
                            strValorFinal = "'" + archivoXls.GetCellValue(noDeLinea, iPar).ToString().Trim().Replace("'", "''") + "'";
                            break;
                    }
                }
                // An empty value here can only come from a failed conversion, because blank cells
                // were handled earlier.
                if (strValorFinal.Length > 0)
                {
                    strParametros += definicionColumnas[iPar].strParametroSql + " = " + strValorFinal + ", ";
                }
                else
                {
                    archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strError + " en la columna " + definicionColumnas[iPar].strColExcel + "(" + iPar.ToString() + ").");
                    archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                    return "";
                }
            }
        }

        // Drops the trailing ", ": "@A = 'x', @B = NULL, " becomes "@A = 'x', @B = NULL".
        return strParametros.Substring(0, strParametros.Length - 2);
    }
}
