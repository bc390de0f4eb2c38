/*
 * Imports product prices from an uploaded Excel workbook into SQL Server, checking headers in row
 * 6 and reading data from row 7, and writes an annotated log copy. Every data row is sent to the
 * row procedure, and a failure only clears a flag, so each row still gets its own message. If any
 * row failed, the whole batch is rolled back; otherwise an update procedure runs and the
 * transaction commits. Private helpers turn typed cells into the parameter list, check the headers
 * and copy per-line messages from the last result set into the sheet.
 */
using System;


using System.Data;


using FlexCel.Core;

using System.Globalization;

using FlexCel.XlsAdapter;

using AjaxControlToolkit;

using System.Web.UI;

using System.IO;


/// <summary>
/// Keeps file paths, row positions and the error column in properties, so the private helpers share
/// the state that ProductoPrecio sets.
/// </summary>
public class clsMELVIFEN_Imp_ProductoPrecio : clsMELVIFEN_ClaseBase
{
    #region variables locales
    /// <summary>
    /// These are backing fields for the properties at the end. The helpers only give sensible
    /// results after ProductoPrecio has filled them.
    /// </summary>
    private int _columnaEcribirError;
    private string _carpetaGuardaArchivo;
    private string _rutaGuardaArchivo;
    private string _fileName;
    private int _lineaCabecera;
    private int _lineaInicial;

    /// <summary>
    /// fDouble is the double-precision case. tDateTime expects an Excel day count rather than date
    /// text.
    /// </summary>
    private enum tipoDeDatos
    {
        tInt, tFloat, fDouble, tDateTime, tDate, tTime, tString
    }

    /// <summary>
    /// Describes one column: the header text matched in the header row, the parameter name, the
    /// conversion type, and an optional exact date format that overrides the type.
    /// </summary>
    private struct colExcel
    {
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;
        public string strFormatoFechaOpcional;

        /// <summary>
        /// Chains to the full constructor with an empty format, which sends generaParametros down
        /// the type switch.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        { }

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            this.strColExcel = _strColExcel;
            this.strParametroSql = _strParametroSql;
            this.colType = _colType;
            this.strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }


    #endregion

    public clsMELVIFEN_Imp_ProductoPrecio()
    {
    }

    /// <summary>
    /// ID_PersonaUsuario goes with every row call and with the final update call. The method
    /// returns true only after the commit.
    /// </summary>
    public bool ProductoPrecio(string Server_MapPath, int ID_PersonaUsuario, AsyncFileUpload fuFile, Page oPagina, string Entidad, string servidorpro)
    {

        bool correcto;

        // The database name is set before any transaction or SQL call.
        this.BaseDeDatos = "FH_ELVERIX";



        // Headers are expected in row 6 and data starts in row 7. Row 1 receives the summary
        // messages in the error column.
        this.lineaCabecera = 6;
        this.lineaInicial = 7;

        correcto = true;

        if (this.carpetaGuardaArchivo == null || this.carpetaGuardaArchivo.Trim().Length == 0)
        {
            // The default folder keeps a trailing separator because file names are appended to it
            // directly.
            this.carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar;
        }


        // Index i matches Excel column i, since both the header check and the parameter loop start
        // at 1. Clave Producto WMS is parsed as a long and Precio as a float.
        colExcel[] definicionColumnas = new colExcel[] {
            new colExcel("", "", tipoDeDatos.tString),
            new colExcel("Clave Producto WMS", "@Ipp_ID_Producto_WMS", tipoDeDatos.tInt),
            new colExcel("Descripción", "@Ipp_Descripcion", tipoDeDatos.tString),
            new colExcel("Estilo", "@Ipp_Estilo", tipoDeDatos.tString),
            new colExcel("Código EAN", "@Ipp_EAN", tipoDeDatos.tString),
            new colExcel("Talla", "@Ipp_Talla", tipoDeDatos.tString),
            new colExcel("Color", "@Ipp_Color", tipoDeDatos.tString),
            new colExcel("Precio", "@Ipp_Precio", tipoDeDatos.tFloat)
        };

        // Eight definitions give error column 9, which leaves column 8 between Precio in column 7
        // and the messages.
        this.columnaEcribirError = definicionColumnas.Length + 1;

        this.fileName = fuFile.FileName;

        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

        // This is created before the upload check so the first failure path can open the log copy
        // with it.
        XlsFile xlPackage = new XlsFile(true);
        if (fuFile.HasFile)
        {
            this.BeginTransaction();
            // Single quotes are doubled so the name stays one T-SQL literal, and an empty name
            // becomes NULL.
            this.Sentencia = "EXEC sp_MELVIFEN_ImpProductoPrecio_ArchivoProcesado @Ipp_ArchivoExcel = " + (this.fileName != null && this.fileName.Trim().Length != 0 ? "'" + this.fileName.Trim().Replace("'", "''") + "'" : "NULL");
            if (!this.ExecConResultadoStd())
            {
                this.Rollback();
                // The raw upload is stored as a log copy in carpetaGuardaArchivo, with the
                // procedure's message in row 1 of the error column.
                fuFile.SaveAs(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());

                xlPackage.Open(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());
                xlPackage.SetCellValue(1, this.columnaEcribirError, this.MensajeDeResultado);
                xlPackage.Save(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());

                return false;
            }

            try
            {
                // If saving or opening the upload fails, the code rolls back before rethrowing so
                // no transaction is left open.
                fuFile.SaveAs(rutaGuardaArchivo);

                xlPackage = new XlsFile(true);
                xlPackage.Open(rutaGuardaArchivo);
            }
            catch
            {
                this.Rollback();
                throw;
            }

            string strErrorDesc;
            // On a header mismatch, validaColumnas has already written the message to row 1 and
            // saved the log.
            if (!this.validaColumnas(xlPackage, definicionColumnas, out strErrorDesc))
            {
                this.Rollback();
                generaResultado(1, strErrorDesc);

                return false;
            }




            int lineaActual;

            for (lineaActual = this.lineaInicial; lineaActual <= xlPackage.RowCount; lineaActual++)
            {
                // A blank column 1 ends the data, and any later non-blank rows are ignored.
                if (xlPackage.GetCellValue(lineaActual, 1) == null || xlPackage.GetCellValue(lineaActual, 1).ToString().Trim().Length == 0)
                    break;

                this.Sentencia = "EXEC sp_MELVIFEN_ImpProductoPrecio " + this.generaParametros(xlPackage, definicionColumnas, lineaActual);
                // An empty parameter list means a cell failed conversion, and generaParametros has
                // already written the reason into that row and saved the log. The loop goes on so
                // the remaining rows are still checked.
                if (this.Sentencia == "EXEC sp_MELVIFEN_ImpProductoPrecio ")
                {
                    generaResultado(1, "No hay datos que procesar.");
                    correcto = false;
                    continue;
                }

                // The user id, file name and Excel row number follow the column parameters on
                // every row call.
                Sentencia += ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia += ",@Ipp_ArchivoExcel = '" + this.fileName.Trim().Replace("'", "''") + "'";
                Sentencia += ",@Ipp_LineaExcel = " + lineaActual.ToString();



                // Every row gets the procedure's message in the error column, whether it succeeded
                // or not. A failure only clears correcto, so the loop keeps checking the rest of
                // the rows.
                if (this.ExecConResultadoStd())
                {
                    xlPackage.SetCellValue(lineaActual, this.columnaEcribirError, this.MensajeDeResultado);
                    continue;
                }


                xlPackage.SetCellValue(lineaActual, this.columnaEcribirError, this.MensajeDeResultado);
                this.generaResultado(1, "Error al procesar la linea " + lineaActual.ToString() + " del archivo '" + this.fileName.Trim() + "': " + this.MensajeDeResultado);
                this.generaResultado(1, this.MensajeDeResultado);
                correcto = false;

            } // for

            // A single failed row rolls back every row sent in this batch, while the log keeps
            // each row's message.
            if (!correcto)
            {
                this.Rollback();

                xlPackage.Save("c:\\tmp\\log_" + this.fileName.Trim());
                return false;
            }

            // This runs only when every row call succeeded, and it receives the file name and user
            // id rather than row data.
            this.Sentencia = "EXEC sp_MELVIFEN_ImpProductoPrecio_Actualiza @Ipp_ArchivoExcel = '" + this.fileName.ToString().Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            if (!this.ExecConResultadoStd())
            {
                this.Rollback();

                // Per-line messages from the last result set are written even after the rollback,
                // before the summary goes into row 1.
                this.escribeErroresPorLinea("Ipp_LineaExcel", "Ipp_Consumo", xlPackage);

                xlPackage.SetCellValue(1, this.columnaEcribirError, this.MensajeDeResultado);
                xlPackage.Save("c:\\tmp\\log_" + this.fileName.Trim());

                return false;
            }

            // The commit comes before the log is written, so a failure while saving the log cannot
            // undo the import.
            this.Commit();

            this.escribeErroresPorLinea("Ipp_LineaExcel", "Ipp_Consumo", xlPackage);

            xlPackage.SetCellValue(1, this.columnaEcribirError, this.MensajeDeResultado);
            xlPackage.Save("c:\\tmp\\log_" + this.fileName.Trim());

            return true;
        }
        else
        {
            this.generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }

    /// <summary>
    /// Reads the last table of Resultado, where each row names a sheet row in columnaLinea and a
    /// message in columnaConsumo. That message is placed in the error column. Nothing is written
    /// when there is no table or no rows, and a non-numeric line value makes int.Parse throw.
    /// </summary>
    private void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, XlsFile flxlPartidas)
    {
        //
        // Proceso de asignar los errores que se identificaron como asociados a una linea
        //
        if (this.Resultado != null && this.Resultado.Tables.Count > 0 && this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            foreach (DataRow dr in this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows)
            {
                flxlPartidas.SetCellValue(int.Parse(dr[columnaLinea].ToString()), this.columnaEcribirError, dr[columnaConsumo].ToString());
            }
        }
    }

    /// <summary>
    /// Joins a dd/MM/yyyy date with an HH:mm time, using 00:00 when the time is blank, so a date
    /// with an empty time gives that day at midnight. Any parse failure, including a null argument
    /// reaching Trim, returns DateTime.MinValue.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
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
    /// Checks row lineaCabecera, columns 1 to Length-1, without regard to case, and the cell only
    /// has to contain the expected text, so "Precio Unitario" passes for Precio. At the first
    /// mismatch it writes the message to row 1 of the error column, saves the log to c:\tmp and
    /// returns false.
    /// </summary>
    private bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";

        for (int c = 1; c < definicionColumnas.Length; c++)
        {
            if (definicionColumnas[c].strColExcel != "")
            {
                if (archivoXls.GetCellValue(this.lineaCabecera, c) == null || archivoXls.GetCellValue(this.lineaCabecera, c).ToString().Trim().Length == 0 || !archivoXls.GetCellValue(this.lineaCabecera, c).ToString().Trim().ToUpper().Contains(definicionColumnas[c].strColExcel.ToUpper()))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[c].strColExcel.Trim() + " como nombre de la columna " + c.ToString() + ".";
                    archivoXls.SetCellValue(1, this.columnaEcribirError, strErrorDesc);
                    archivoXls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                    return false;
                }
            }
        }

        return true;
    }

    private static string getFlexString(XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        // Returns the trimmed cell text, or an empty string for an empty cell.
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
    }

    private string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string sentencia = "";
        string tmpError = "";

        System.Exception ex;

        for (int cCol = 1; cCol < definicionColumnas.Length; cCol++)
        {
            if (definicionColumnas[cCol].strColExcel != "" && definicionColumnas[cCol].strParametroSql != "")
            {
                if (archivoXls.GetCellValue(noDeLinea, cCol) == null || archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim().Length == 0)
                {
                    sentencia += definicionColumnas[cCol].strParametroSql + " = NULL, ";
                }
                else
                {
                    string tmpValor = "";

                    // An exact date format takes precedence over the column type, and the value is
                    // sent quoted as yyyyMMdd HH:mm:ss.
                    if (definicionColumnas[cCol].strFormatoFechaOpcional.Length > 0)
                    {
                        try
                        {
                            tmpValor = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim(), definicionColumnas[cCol].strFormatoFechaOpcional, CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                        }
                        catch (Exception exc)
                        {
                            ex = exc;
                            tmpError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[cCol].strFormatoFechaOpcional + "'";
                        }
                    }
                    else
                    {
                        switch (definicionColumnas[cCol].colType)
                        {
                            case tipoDeDatos.tInt:
                                try
                                {
                                    // The value round-trips through long, so a cell reading "007"
                                    // is sent unquoted as 7. Text or an overflow leaves tmpValor
                                    // empty.
                                    tmpValor = long.Parse(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim()).ToString();
                                }
                                catch (Exception exc)
                                {
                                    ex = exc;
                                    tmpError = "Se esperaba un valor de tipo entero";
                                }
                                break;

                            case tipoDeDatos.tFloat:
                                try
                                {
                                    // The value is parsed and printed under the current culture
                                    // and sent unquoted.
                                    tmpValor = float.Parse(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim()).ToString();

                                }
                                catch (Exception exc)
                                {
                                    ex = exc;
                                    tmpError = "Se esperaba un valor de tipo numérico";
                                }
                                break;

                            case tipoDeDatos.fDouble:
                                try
                                {
                                    tmpValor = double.Parse(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim()).ToString();
                                }
                                catch (Exception exc)
                                {
                                    ex = exc;
                                    tmpError = "Se esperaba un valor de tipo numérico";
                                }
                                break;

                            case tipoDeDatos.tDateTime:
                                try
                                {
                                    string strVal;
                                    DateTime tmpDate;

                                    strVal = "'";
                                    // Excel stores dates as day counts from this base, so a cell
                                    // of 1.5 gives noon on the day after it. The base text itself
                                    // is parsed under the current culture.
                                    tmpDate = DateTime.Parse("30/12/1899");
                                    tmpDate = tmpDate.AddDays(Double.Parse(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim()));
                                    tmpValor = strVal + tmpDate.ToString("yyyyMMdd HH:mm:ss") + "'";
                                }
                                catch (Exception exc)
                                {
                                    ex = exc;
                                    tmpError = "Se esperaba un valor de tipo fecha";
                                }
                                break;

                            case tipoDeDatos.tDate:
                                try
                                {
                                    string strVal;
                                    DateTime tmpDate;

                                    strVal = "'";
                                    tmpDate = DateTime.Parse(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim());
                                    tmpValor = strVal + tmpDate.ToString("yyyyMMdd") + "'";
                                }
                                catch (Exception exc)
                                {
                                    ex = exc;
                                    tmpError = "Se esperaba un valor de tipo fecha";
                                }
                                break;

                            case tipoDeDatos.tTime:
                                try
                                {
                                    string strVal;
                                    DateTime tmpDate;

                                    strVal = "'";
                                    tmpDate = DateTime.Parse(archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim());
                                    tmpValor = strVal + tmpDate.ToString("HH:mm:ss") + "'";
                                }
                                catch (Exception exc)
                                {
                                    ex = exc;
                                    tmpError = "Se esperaba un valor de tipo fecha";
                                }
                                break;

                            case tipoDeDatos.tString:
                                // Text is quoted with any inner single quotes doubled, and the
                                // default branch does the same.
                                tmpValor = "'" + archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim().Replace("'", "''") + "'";
                                break;

                            default:
                                tmpValor = "'" + archivoXls.GetCellValue(noDeLinea, cCol).ToString().Trim().Replace("'", "''") + "'";
                                break;
                        }
                    }


                    // tmpValor is empty only after a failed conversion, because every successful
                    // branch produces a non-empty string.
                    if (tmpValor.Length > 0)
                        sentencia = sentencia + definicionColumnas[cCol].strParametroSql + " = " + tmpValor + ", ";
                    else
                    {
                        archivoXls.SetCellValue(noDeLinea, this.columnaEcribirError, tmpError + " en la columna " + definicionColumnas[cCol].strColExcel + "(" + cCol.ToString() + ").");
                        archivoXls.Save("c:\\tmp\\log_" + this.fileName.Trim());
                        return "";
                    }
                }
            }
        }

        // Removes the trailing ", " left by the last parameter.
        return sentencia.Substring(0, sentencia.Length - 2);
    }

    /// <summary>
    /// This is the column index for messages, and ProductoPrecio sets it before any helper writes
    /// to it.
    /// </summary>
    private int columnaEcribirError
    {
        set
        {
            this._columnaEcribirError = value;
        }
        get
        {
            return this._columnaEcribirError;
        }
    }

    public string carpetaGuardaArchivo
    {
        set
        {
            this._carpetaGuardaArchivo = value;
        }
        get
        {
            return this._carpetaGuardaArchivo;
        }
    }

    public string rutaGuardaArchivo
    {
        set
        {
            this._rutaGuardaArchivo = value;
        }
        get
        {
            return this._rutaGuardaArchivo;
        }
    }

    public string fileName
    {
        set
        {
            this._fileName = value;
        }
        get
        {
            return this._fileName;
        }
    }

    public int lineaCabecera
    {
        set
        {
            this._lineaCabecera = value;
        }
        get
        {
            return this._lineaCabecera;
        }
    }

    public int lineaInicial
    {
        set
        {
            this._lineaInicial = value;
        }
        get
        {
            return this._lineaInicial;
        }
    }
}
