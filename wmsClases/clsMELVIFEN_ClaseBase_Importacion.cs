/*
 * Shared groundwork for importing Excel sheets through FlexCel. A subclass fills
 * estructuraColumnaExcel, flxlPartidas, columnaEcribirError, carpetaGuardaArchivo and fileName
 * before it calls anything. validaColumnas then checks the header cells, generaParametros turns
 * one data row into a "@param = value" list, and escribeErroresPorLinea copies messages from the
 * last table of Resultado back onto sheet rows. Definition index i maps to sheet column i and
 * index 0 is never read, so element 0 only holds a place. Validation and conversion errors are
 * written into the error column of the row concerned, and a copy is saved as "log_" plus fileName
 * inside carpetaGuardaArchivo; creaRuta makes sure that folder exists.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.IO;
using System.Globalization;


public class clsMELVIFEN_ClaseBase_Importacion : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Describes one sheet column: the header text it must have (empty skips the column), the SQL
    /// parameter it feeds (empty leaves it out of the parameter list), the type used to convert it,
    /// and an optional exact date format that takes priority over the type.
    /// </summary>
    public struct colExcel
    {
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;
        public string strFormatoFechaOpcional;

        /// <summary>
        /// Shorter constructors default to tString and to no date format.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql) :
            this(_strColExcel, _strParametroSql, tipoDeDatos.tString, "")
        { }

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType) :
            this(_strColExcel, _strParametroSql, _colType, "")
        { }

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            strColExcel = _strColExcel;
            strParametroSql = _strParametroSql;
            colType = _colType;
            strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }

    public enum tipoDeDatos
    {
        tInt, tFloat, fDouble, tDateTime, tDate, tTime, tString
    }

    /// <summary>
    /// Filled through the out argument by the parameterless and header-row overloads of
    /// validaColumnas.
    /// </summary>
    protected string errorDeValidacion; //Si la validación de columnas falla, guardar la descripción del error aquí

    /// <summary>
    /// Sheet column number where every error message is written, for header and data rows alike.
    /// </summary>
    private int wwcolumnaEcribirError;
    private string wwfileName;
    private string wwrutaGuardaArchivo;
    private string wwcarpetaGuardaArchivo;
    private int wwlineaInicial;
    private int wwID_Persona_Usuario;
    // Definicion de las estructuras de columnas del archivo excel

    private colExcel[] wwestructuraColumnaExcel; //Definición de columnas de excel (sobreescribir en clases hijas que se requieran) 

    protected colExcel[] estructuraColumnaExcel
    {
        get { return wwestructuraColumnaExcel; }
        set { wwestructuraColumnaExcel = value; }
    }

    private FlexCel.XlsAdapter.XlsFile wwflxlPartidas;

    protected XlsFile flxlPartidas
    {
        get { return wwflxlPartidas; }
        set { wwflxlPartidas = value; }
    }

    public clsMELVIFEN_ClaseBase_Importacion()
    {
    }

    protected void escribeErroresPorLinea(string columnaLinea, string columnaConsumo)
    {
        escribeErroresPorLinea(columnaLinea, columnaConsumo, flxlPartidas);
    }

    /// <summary>
    /// Reads the last table of Resultado; each row with a non-blank columnaLinea value gives a
    /// sheet row number through int.Parse, and its columnaConsumo text goes into that row's error
    /// column. For example, a row with line "7" and message "Sin existencia" writes that message at
    /// (7, columnaEcribirError). Nothing happens when Resultado is null, has no tables or its last
    /// table is empty, and the workbook is not saved here.
    /// </summary>
    protected void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, XlsFile flxlPartidas)
    {
        //Escribir errores.
        if ((Resultado != null) && (Resultado.Tables.Count > 0) && (Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0))
        {
            foreach (DataRow row in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                if (row[columnaLinea].ToString().Trim() != "")
                {
                    flxlPartidas.SetCellValue(int.Parse(row[columnaLinea].ToString()), columnaEcribirError, row[columnaConsumo].ToString());
                }
            }
        }

    }


    /// <summary>
    /// Uses row 1 as the header row and keeps the message in errorDeValidacion.
    /// </summary>
    protected bool validaColumnas()
    {
        return validaColumnas(flxlPartidas, estructuraColumnaExcel, out errorDeValidacion);
    }

    /// <summary>
    /// Each header cell is matched by containment, ignoring case and surrounding spaces, so "Clave
    /// del vehiculo" passes for an expected "CLAVE". The first mismatch, including an empty cell,
    /// writes the message in the error column, saves the log copy and returns false without
    /// checking later columns.
    /// </summary>
    protected bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {        
        strErrorDesc = "";

        for (int i = 1; i < definicionColumnas.Length; i++)
        {
            if (definicionColumnas[i].strColExcel != "")
            {
                if ((archivoXls.GetCellValue(1, i) == null) || (archivoXls.GetCellValue(1, i).ToString().Trim().Length == 0) || !(archivoXls.GetCellValue(1, i).ToString().Trim().ToUpper().Contains(definicionColumnas[i].strColExcel.ToUpper().Trim())))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[i].strColExcel.Trim() + " como nombre de la columna " + i.ToString() + ".";

                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    protected bool validaColumnas(int filaCabeceras)
    {
        return validaColumnas(flxlPartidas, estructuraColumnaExcel, out errorDeValidacion, filaCabeceras);
    }

    /// <summary>
    /// Same check as the row-1 overload, but the caller picks the header row, which also receives
    /// the error message.
    /// </summary>
    protected bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc, int filaCabeceras)
    {        
        strErrorDesc = "";
        for (int i = 1; i < definicionColumnas.Length; i++)
        {
            if (definicionColumnas[i].strColExcel != "")
            {
                if ((archivoXls.GetCellValue(filaCabeceras, i) == null) || (archivoXls.GetCellValue(filaCabeceras, i).ToString().Trim().Length == 0) || !(archivoXls.GetCellValue(filaCabeceras, i).ToString().Trim().ToUpper().Contains(definicionColumnas[i].strColExcel.ToUpper().Trim())))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[i].strColExcel.Trim() + " como nombre de la columna " + i.ToString() + ".";

                    archivoXls.SetCellValue(filaCabeceras, columnaEcribirError, strErrorDesc);
                    archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }


    /// <summary>
    /// Static helper that gives the trimmed cell text, or "" when the cell holds no value.
    /// </summary>
    protected static string getFlexString(XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
    }

    protected int columnaEcribirError
    {
        get { return wwcolumnaEcribirError; }
        set { wwcolumnaEcribirError = value; }
    }

    protected string fileName
    {
        get { return wwfileName; } 
        set { wwfileName = value; }
    }

    protected string rutaGuardaArchivo
    {
        get { return wwrutaGuardaArchivo; }
        set { wwrutaGuardaArchivo = value; }
    }

    public string carpetaGuardaArchivo
    {
        get { return wwcarpetaGuardaArchivo; } 
        set { wwcarpetaGuardaArchivo = value; }
    }

    protected int lineaInicial
    {
        get { return wwlineaInicial; } 
        set { wwlineaInicial = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return wwID_Persona_Usuario; }
        set { wwID_Persona_Usuario = value; }
    }

    /// <summary>
    /// Applies the class sheet and column definition to the given row.
    /// </summary>
    protected string generaParametros(int noDeLinea)
    {
        return generaParametros(flxlPartidas, estructuraColumnaExcel, noDeLinea);
    }

    protected string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string parametros = "";
        string errMessage = "";

        for (int i = 1; i < definicionColumnas.Length; i++)
        {
            if (definicionColumnas[i].strColExcel != "")
            {
                if (definicionColumnas[i].strParametroSql != "")
                {
                    if ((archivoXls.GetCellValue(noDeLinea, i) == null) || (archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Length == 0))
                    {
                        parametros = parametros + definicionColumnas[i].strParametroSql + " = NULL ,";
                    }
                    else
                    {
                        String campo = "";
                        //Checar si se agregó un formato personalizado para la fecha
                        if (definicionColumnas[i].strFormatoFechaOpcional.Length > 0)
                        {
                            try
                            {
                                // Parses the text exactly with the given format and the current
                                // culture, then sends it quoted as yyyyMMdd HH:mm:ss.
                                campo = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim(), definicionColumnas[i].strFormatoFechaOpcional,
                                    CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                            }
                            catch (Exception e)
                            {
                                errMessage = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[i].strFormatoFechaOpcional + "'";
                            }
                        }
                        else
                        {
                            switch (definicionColumnas[i].colType)
                            {
                                case tipoDeDatos.tInt:
                                    try
                                    {
                                        // Parsed as long, so values beyond the int range pass;
                                        // text with decimals fails, and leading zeros disappear
                                        // when the value is formatted again.
                                        campo = long.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        errMessage = "Se esperaba un valor de tipo entero";
                                    }
                                    break;
                                case tipoDeDatos.tFloat:
                                    try
                                    {
                                        // Parsed and formatted again using the current culture's
                                        // number format.
                                        campo = float.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        errMessage = "Se esperaba un valor de tipo numérico";
                                    }
                                    break;
                                case tipoDeDatos.fDouble:
                                    try
                                    {
                                        campo = Double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        errMessage = "Se esperaba un valor de tipo numérico";
                                    }
                                    break;
                                case tipoDeDatos.tDateTime:
                                    try
                                    {
                                        // Treats the cell as an Excel serial day count from the
                                        // base day, so 1.5 adds one day and twelve hours; the
                                        // result is quoted with both date and time.
                                        campo = "'" + new DateTime(1899, 12, 30).AddDays(Double.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                                    }
                                    catch (Exception e)
                                    {
                                        errMessage = "Se esperaba un valor de tipo fecha";
                                    }
                                    break;
                                case tipoDeDatos.tDate:
                                    try
                                    {
                                        // A numeric cell is read as an OLE Automation date and
                                        // anything else is parsed as text; the time part is
                                        // dropped and only yyyyMMdd is sent.
                                        campo = "'" + (archivoXls.GetCellValue(noDeLinea, i) is double ? DateTime.FromOADate((double)archivoXls.GetCellValue(noDeLinea, i)) : DateTime.Parse( archivoXls.GetCellValue(noDeLinea, i).ToString().Trim() )).ToString("yyyyMMdd") + "'"; 
                                    }
                                    catch (Exception e)
                                    {
                                        errMessage = "Se esperaba un valor de tipo fecha";
                                    }
                                    break;
                                case tipoDeDatos.tTime:
                                    try
                                    {
                                        // Only the time of day is kept, as HH:mm:ss.
                                        campo = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, i).ToString().Trim()).ToString("HH:mm:ss") + "'";
                                    }
                                    catch (Exception e)
                                    {
                                        errMessage = "Se esperaba un valor de tipo fecha";
                                    }
                                    break;
                                case tipoDeDatos.tString:
                                    // Text is trimmed and its single quotes doubled before
                                    // quoting, the same as any unlisted type in the default
                                    // branch.
                                    campo = "'" + archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Replace("'", "''") + "'";
                                    break;
                                default:
                                    campo = "'" + archivoXls.GetCellValue(noDeLinea, i).ToString().Trim().Replace("'", "''") + "'";
                                    break;
                            }
                        }
                        //Concatenar el resultado valido con el parametro
                        if (campo.Length > 0)
                        {
                            // A failed conversion leaves campo empty, so a non-empty value here
                            // means the cell converted.
                            parametros = parametros + definicionColumnas[i].strParametroSql + " = " + campo + ", ";
                        }
                        else
                        {
                            // The row gets the conversion message plus the column header and
                            // number, e.g. "Se esperaba un valor de tipo entero en la columna
                            // Clave(1).", before the log copy is saved.
                            archivoXls.SetCellValue(noDeLinea, columnaEcribirError, errMessage + " en la columna " + definicionColumnas[i].strColExcel + "(" + i.ToString() + ").");
                            archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                            return "";
                        }
                    }
                }
            }
        }
        return parametros.Substring(0, parametros.Length - 2);
    }

    /// <summary>
    /// Creates the output folder when missing and reports whether it exists afterwards; any
    /// exception is passed to generaResultado with code 1 together with its message, and false is
    /// returned.
    /// </summary>
    protected bool creaRuta()
    {
        try
        {
            if (!Directory.Exists(carpetaGuardaArchivo))
            {
                Directory.CreateDirectory(carpetaGuardaArchivo);
            }
            return Directory.Exists(carpetaGuardaArchivo);
        }
        catch (Exception e)
        {
            generaResultado(1, "No fue posible crear o comprobar la existencia de la carpeta de salida '" + carpetaGuardaArchivo + "'. " + e.Message);
            return false;
        }
    }
}
