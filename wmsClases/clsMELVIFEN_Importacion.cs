/*
 * Imports inventory rows from an uploaded Excel workbook inside one transaction. Importar_deExcel
 * reads the database name from the session and opens a transaction. It saves the upload under
 * c:\tmp, rejects a file name already recorded in MELVIFEN_ImportacionInv and checks header cell
 * A1 against ValidaColumnaExcel. It then sends every data row through sp_MELVIFEN_ImportacionInv,
 * runs sp_MELVIFEN_GeneraImpInventario, and commits only when both steps succeed. Row values
 * travel in fresh instances of this class that CargarObjeto fills and CargarParametros turns into
 * SQL text, and status messages go into column ErrorCelda of a log_ copy of the workbook.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using FlexCel.Core;
using FlexCel.XlsAdapter;


public class clsMELVIFEN_Importacion : clsMELVIFEN_ClaseBase
{
    #region propiedades
    public XlsFile flxlPartidas 
    { 
        get { return this._flxlPartidas; } 
        set { this._flxlPartidas = value; } 
    } 
    public int Id_Importacion 
    { 
        get { return this._idImportacion; } 
        set { this._idImportacion = value; } 
    } 
    public string id_incidencia 
    { 
        get { return this._idIncidencia; } 
        set { this._idIncidencia = value; } 
    } 
    public int Id_Personausuario 
    { 
        get { return this._idPersonausuario; } 
        set { this._idPersonausuario = value; } 
    } 
    public string Imp_referencia 
    { 
        get { return this._impReferencia; } 
        set { this._impReferencia = value; } 
    } 
    public string Imp_TipoInventario 
    { 
        get { return this._impTipoInventario; } 
        set { this._impTipoInventario = value; } 
    } 
    public string Imp_FechaInicio 
    { 
        get { return this._impFechaInicio; } 
        set { this._impFechaInicio = value; } 
    } 
    public string Imp_FechaTermino 
    { 
        get { return this._impFechaTermino; } 
        set { this._impFechaTermino = value; } 
    } 
    public string Imp_ID_Incidencia 
    { 
        get { return this._impIdIncidencia; } 
        set { this._impIdIncidencia = value; } 
    } 
    public string Imp_Almacen 
    { 
        get { return this._impAlmacen; } 
        set { this._impAlmacen = value; } 
    } 
    public string Imp_ID_Localidad 
    { 
        get { return this._impIdLocalidad; } 
        set { this._impIdLocalidad = value; } 
    } 
    public string Imp_ID_Producto 
    { 
        get { return this._impIdProducto; } 
        set { this._impIdProducto = value; } 
    } 
    public string Imp_Serie 
    { 
        get { return this._impSerie; } 
        set { this._impSerie = value; } 
    } 
    public string Imp_Lote 
    { 
        get { return this._impLote; } 
        set { this._impLote = value; } 
    } 
    public string Imp_ID_InventarioConteoDetalleWMS 
    { 
        get { return this._impIdInventarioConteoDetalleWMS; } 
        set { this._impIdInventarioConteoDetalleWMS = value; } 
    } 
    public string Imp_ID_Estatus 
    { 
        get { return this._impIdEstatus; } 
        set { this._impIdEstatus = value; } 
    } 
    public int Imp_lineaExcel 
    { 
        get { return this._impLineaExcel; } 
        set { this._impLineaExcel = value; } 
    } 
    public DateTime Imp_FechaRegistro 
    { 
        get { return this._impFechaRegistro; } 
        set { this._impFechaRegistro = value; } 
    } 
    public string Imp_Archivo 
    { 
        get { return this._impArchivo; } 
        set { this._impArchivo = value; } 
    } 
    public string Imp_EstatusConsumo 
    { 
        get { return this._impEstatusConsumo; } 
        set { this._impEstatusConsumo = value; } 
    } 
    public string Server_MapPath 
    { 
        get { return this._serverMapPath; } 
        set { this._serverMapPath = value; } 
    } 
    /// <summary>
    /// The upload control must be set before Importar_deExcel runs; its FileName supplies both the
    /// saved file name and the name recorded per row.
    /// </summary>
    public AjaxControlToolkit.AsyncFileUpload fuLent 
    { 
        get { return this._fuLent; } 
        set { this._fuLent = value; } 
    } 
    public string Almacen 
    { 
        get { return this._almacen; } 
        set { this._almacen = value; } 
    } 
    public string ServidorPro 
    { 
        get { return this._servidorPro; } 
        set { this._servidorPro = value; } 
    } 
    public string NombreArchivo 
    { 
        get { return this._nombreArchivo; } 
        set { this._nombreArchivo = value; } 
    } 
    /// <summary>
    /// The exact text cell A1 must hold; an empty value cancels the import before any row is read.
    /// </summary>
    public string ValidaColumnaExcel 
    { 
        get { return this._validaColumnaExcel; } 
        set { this._validaColumnaExcel = value; } 
    } 
    /// <summary>
    /// Sheet column that receives status messages; CancelaImportacion also writes the failing
    /// statement text in column ErrorCelda + 1.
    /// </summary>
    public int ErrorCelda 
    { 
        get { return this._errorCelda; } 
        set { this._errorCelda = value; } 
    } 
    public string ID_PersonaUsuario 
    { 
        get { return this._idPersonaUsuarioTexto; } 
        set { this._idPersonaUsuarioTexto = value; } 
    } 
    
    #endregion
    /// <summary>
    /// The upload is saved and reopened from this folder, but the log copies and the reopen before
    /// the header check use a literal c:\tmp\ path, so the two must name the same folder.
    /// </summary>
    public string savePath = @"c:\tmp\";
    FlexCel.XlsAdapter.XlsFile _flxlPartidas;
    int _idImportacion;
    string _idIncidencia;
    int _idPersonausuario;
    string _impReferencia;
    string _impTipoInventario;
    string _impFechaInicio;
    string _impFechaTermino;
    string _impIdIncidencia;
    string _impAlmacen;
    string _impIdLocalidad;
    string _impIdProducto;
    string _impSerie;
    string _impLote;
    string _impIdInventarioConteoDetalleWMS;
    string _impIdEstatus;
    int _impLineaExcel;
    DateTime _impFechaRegistro;
    string _impArchivo;
    string _impEstatusConsumo;
    string _serverMapPath;
    AjaxControlToolkit.AsyncFileUpload _fuLent;
    string _almacen;
    string _servidorPro;
    string _nombreArchivo;
    string _validaColumnaExcel;
    int _errorCelda;
    string _idPersonaUsuarioTexto;

    #region Metodos
    /// <summary>
    /// Walks rows 2 through RowCount, treating row 1 as the header; with RowCount 5 it visits rows
    /// 2, 3, 4 and 5. A failing row marks the result false but the loop goes on, so every row is
    /// tried and each failure gets its own message. The result is true when no row failed,
    /// including when no row qualified.
    /// </summary>
    bool Importar_TablaTemporal(XlsFile flxlPartidas)
    {
        bool boo = true;

        for (int iLinea = 2; iLinea < flxlPartidas.RowCount + 1; iLinea++)
        {
            clsMELVIFEN_Importacion oImportar = new clsMELVIFEN_Importacion();
            // Set on every pass, even for skipped rows; Exportara_Productivo later reads it, and
            // it stays unset when the sheet has fewer than two rows.
            NombreArchivo = fuLent.FileName;
            // A missing Id_Persona session entry throws here; Importar_deExcel catches it and
            // rolls back.
            oImportar.ID_PersonaUsuario = System.Web.HttpContext.Current.Session["Id_Persona"].ToString();
            oImportar.Imp_Archivo = NombreArchivo;
            // A null or empty first cell skips the row entirely, so blank lines between data rows
            // are ignored.
            if (!string.IsNullOrEmpty(flxlPartidas.GetCellValue(iLinea, 1) != null ? flxlPartidas.GetCellValue(iLinea, 1).ToString() : ""))
            {
                // CargarObjeto reads this instance's flxlPartidas property, not the parameter;
                // Importar_deExcel keeps them the same object.
                oImportar = (clsMELVIFEN_Importacion)CargarObjeto(System.Web.HttpContext.Current.Session["sBase"].ToString(), oImportar, iLinea);

                // CargarParametros returns an empty string when the database name or row object
                // does not match, and that empty text is then run.
                Sentencia = CargarParametros(oImportar, iLinea);
                if (ExecConResultadoStd())
                    flxlPartidas.SetCellValue(iLinea, ErrorCelda, "Datos Procesados");
                else
                {
                    // The message lands on the same sheet row as the data, in column ErrorCelda.
                    flxlPartidas.SetCellValue(iLinea, ErrorCelda, MensajeDeResultado);
                    boo = false;
                }
            }
        }
        return boo;
    }


    /// <summary>
    /// Builds the exec text only when BaseDeDatos is set and contains one of two fixed markers, and
    /// the object's exact runtime type is this class; a subclass does not match. Every other case
    /// returns an empty string.
    /// </summary>
    string CargarParametros(object oImportar, int iLinea)
    {
        if (!string.IsNullOrEmpty(BaseDeDatos) && oImportar != null)
        {
            if (BaseDeDatos.Contains("RALTEVIO") || BaseDeDatos.Contains("DRALELIX"))
            {
                if (oImportar.GetType() == typeof(clsMELVIFEN_Importacion))
                {
                    clsMELVIFEN_Importacion oIng = (clsMELVIFEN_Importacion)oImportar;
                    // The third validarParametro argument is false only for the user id and the
                    // row number. Imp_ID_Incidencia and Imp_ID_InventarioConteoDetalleWMS are
                    // never filled by CargarObjeto, so they are passed as null. The row number is
                    // the sheet row, so the first data row sends 2. The registration date is
                    // today's short date in the current culture.
                    return RemoverUltimaComa("exec sp_MELVIFEN_ImportacionInv " +
                                validarParametro("@ID_PersonaUsuario", oIng.ID_PersonaUsuario.ToString(), false) +
                                validarParametro("@Imp_referencia", oIng.Imp_referencia, true) +
                                validarParametro("@Imp_TipoInventario", oIng.Imp_TipoInventario, true) +
                                validarParametro("@Imp_FechaInicio", oIng.Imp_FechaInicio.ToString(), true) +
                                validarParametro("@Imp_FechaTermino", oIng.Imp_FechaTermino.ToString(), true) +
                                validarParametro("@Imp_ID_Incidencia", oIng.Imp_ID_Incidencia, true) +
                                validarParametro("@Imp_Almacen", oIng.Imp_Almacen, true) +
                                validarParametro("@Imp_ID_Localidad", oIng.Imp_ID_Localidad, true) +
                                validarParametro("@Imp_ID_Producto", oIng.Imp_ID_Producto, true) +
                                validarParametro("@Imp_Serie", oIng.Imp_Serie, true) +
                                validarParametro("@Imp_Lote", oIng.Imp_Lote, true) +
                                validarParametro("@Imp_ID_InventarioConteoDetalleWMS", oIng.Imp_ID_InventarioConteoDetalleWMS, true) +
                                 validarParametro("@imp_lineaExcel", iLinea.ToString(), false) +
                                 validarParametro("@imp_FechaRegistro", DateTime.Now.ToShortDateString(), true) +
                                 validarParametro("@imp_Archivo", NombreArchivo, true)
                                 );
                }
            }
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Entry point. Every path after BeginTransaction ends in Commit or Rollback, and each failure
    /// path returns false.
    /// </summary>
    public bool Importar_deExcel()
    {
        
        // Throws if the session has no sBase entry, which happens before the transaction opens and
        // outside the try block.
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        BeginTransaction();
        this.flxlPartidas = new XlsFile(true);
        
        try
        {
            if (fuLent.HasFile)
            {
                // NombreArchivoLocal keeps only the bare file name, so a later upload with the
                // same name overwrites this copy.
                fuLent.SaveAs(savePath + NombreArchivoLocal());
                flxlPartidas.Open(savePath + NombreArchivoLocal());
                // True means a row for this file name already exists, so the import is refused
                // before the header is read.
                if(!ValidaArchivo_Procesado())
                { 
                    if (!string.IsNullOrEmpty(ValidaColumnaExcel))
                    {
                        flxlPartidas.Open("c:\\tmp\\" + NombreArchivoLocal());
                        // Exact, case-sensitive comparison with no trimming; an empty A1 returns
                        // null, throws here and is handled by the catch.
                        if (flxlPartidas.GetCellValue(1, 1).ToString() != ValidaColumnaExcel)
                        {
                            Rollback();
                            return CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)", ErrorCelda);
                        }

                        bool bImportado = false;
                        // Runs the load step only when every row succeeded, so one failed row
                        // keeps all of the sheet's rows out of the load.
                        if (Importar_TablaTemporal(flxlPartidas))
                        {
                            if (Exportara_Productivo())
                            {
                                // Success and failure summaries go in row 1, the header row, at
                                // column ErrorCelda.
                                flxlPartidas.SetCellValue(1, ErrorCelda, "Se registraron las importaciones");
                                Commit();
                                bImportado = true;
                            }
                            else
                            {
                                flxlPartidas.SetCellValue(1, ErrorCelda, "No se registraron las importaciones");
                                // Expects the last table of Resultado to hold a Fila column with a
                                // sheet row number in its first row. If it does not, the exception
                                // skips the next Rollback and the catch block rolls back instead.
                                flxlPartidas.SetCellValue(int.Parse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Fila"].ToString()), ErrorCelda, MensajeDeResultado);
                                Rollback();
                            }
                        }
                        else
                            Rollback();

                        // The log copy is written whether or not the import succeeded; the saved
                        // upload itself keeps its original content.
                        flxlPartidas.Save("c:\\tmp\\log_" + NombreArchivoLocal());
                        return bImportado;
                    }
                    else
                    {
                        Rollback();
                        return CancelaImportacion(flxlPartidas, "Especifique la columna a validar", ErrorCelda);
                    }

                }
                else
                {
                    Rollback();
                    return CancelaImportacion(flxlPartidas, "El archivo ya a sido procesado.", ErrorCelda);
                }
            }
            else
                Rollback();
        }
        catch (Exception ex)
        {
            // CancelaImportacion reopens the saved upload before writing, so any messages already
            // placed in memory are replaced by the exception text.
            CancelaImportacion(flxlPartidas, ex.Message, ErrorCelda);
            Rollback();
        }
        // Reached when no file was uploaded or after an exception.
        return false;
    }
    /// <summary>
    /// Treats the file as processed when a row with the same imp_Archivo exists and its id, aliased
    /// as Error, parses to 1 or more. For example, id 37 gives true; no row gives false.
    /// </summary>
    private bool ValidaArchivo_Procesado()
    {
        int ierror = 0;
        // Single quotes in the trimmed file name are doubled before it is placed in the query.
        Sentencia = " SELECT top 1 Id_Importacion Error FROM MELVIFEN_ImportacionInv WHERE imp_Archivo ='" + fuLent.FileName.ToString().Trim().Replace("'", "''") + "'";
        Resultado=GeneraSet();

        if(Resultado.Tables[0].Rows.Count > 0)
            if (int.TryParse(Resultado.Tables[0].Rows[0]["Error"].ToString(), out ierror))
                if(ierror >= 1)
                    return true;
       
        return false;

    }
    /// <summary>
    /// Copies sheet columns 1 through 9 into the nine Imp_ properties, from referencia to Lote,
    /// turning a null cell into "". It uses the same database and exact-type checks as
    /// CargarParametros; otherwise the object comes back with only its user id and file name set.
    /// </summary>
    object CargarObjeto(string BD, object oImportar, int iLinea)
    {
        if (BD.Contains("RALTEVIO") || BD.Contains("DRALELIX"))
        {
            if (oImportar.GetType() == typeof(clsMELVIFEN_Importacion))
            {
                clsMELVIFEN_Importacion oIng = (clsMELVIFEN_Importacion)oImportar;
                oIng.Imp_referencia = flxlPartidas.GetCellValue(iLinea, 1) != null ? flxlPartidas.GetCellValue(iLinea, 1).ToString() : "";
                oIng.Imp_TipoInventario = flxlPartidas.GetCellValue(iLinea, 2) != null ? flxlPartidas.GetCellValue(iLinea, 2).ToString() : "";
                oIng.Imp_FechaInicio = flxlPartidas.GetCellValue(iLinea, 3) != null ? flxlPartidas.GetCellValue(iLinea, 3).ToString() : "";
                oIng.Imp_FechaTermino = flxlPartidas.GetCellValue(iLinea, 4) != null ? flxlPartidas.GetCellValue(iLinea, 4).ToString() : "";
                oIng.Imp_Almacen = flxlPartidas.GetCellValue(iLinea, 5) != null ? flxlPartidas.GetCellValue(iLinea, 5).ToString() : "";
                oIng.Imp_ID_Localidad = flxlPartidas.GetCellValue(iLinea, 6) != null ? flxlPartidas.GetCellValue(iLinea, 6).ToString() : "";
                oIng.Imp_ID_Producto = flxlPartidas.GetCellValue(iLinea, 7) != null ? flxlPartidas.GetCellValue(iLinea, 7).ToString() : "";
                oIng.Imp_Serie = flxlPartidas.GetCellValue(iLinea, 8) != null ? flxlPartidas.GetCellValue(iLinea, 8).ToString() : "";
                oIng.Imp_Lote = flxlPartidas.GetCellValue(iLinea, 9) != null ? flxlPartidas.GetCellValue(iLinea, 9).ToString() : "";
            } 
        }

        return oImportar;
    }
    
    /// <summary>
    /// Reopens the saved upload and writes the message in row 1 at Celda and the current Sentencia
    /// at Celda + 1. It saves the result as the log_ copy and always returns false, so callers can
    /// return its result directly.
    /// </summary>
    bool CancelaImportacion(XlsFile flxlPartidas, string TextoError, int Celda)
    {
            flxlPartidas.Open(savePath + NombreArchivoLocal());
            flxlPartidas.SetCellValue(1, Celda, TextoError);
            flxlPartidas.SetCellValue(1, Celda + 1, Sentencia.ToString());
            flxlPartidas.Save("c:\\tmp\\log_" + NombreArchivoLocal());            
            return false;
    }

    private string NombreArchivoLocal()
    {
        // Drops any directory part the client sends; for example "C:\docs\inv.xlsx" gives
        // "inv.xlsx".
        return System.IO.Path.GetFileName(fuLent.FileName);
    }
    /// <summary>
    /// Must run after Importar_TablaTemporal, which sets NombreArchivo. The user id comes from the
    /// base class's ID_Persona, not from the session string used for the rows.
    /// </summary>
    public bool Exportara_Productivo()
    {
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_GeneraImpInventario " + validarParametro("@Archivo", NombreArchivo, true) + validarParametro("@ID_PersonaUsuario", ID_Persona.ToString(), true));
        if (ExecConResultadoStd()) return true;
            return false;
    }
    #endregion
}
