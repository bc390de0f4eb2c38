/*
 * Writes rows returned by report stored procedures into text files, one line per row taken from
 * the first column, for BCD order files and EDI 944/945 files keyed by ID_Incidencia. Each public
 * entry point sets TipoArchivo, Sentencia and RutaDeSalida. procesoTxtStd then calls the base
 * class GeneraSet, writes Resultado to RutaDeSalida and attempts a backup copy under C:\TMP. The
 * EDI paths first ask a DebeGenerar procedure whether to produce anything, and after writing they
 * register the file through loClssEdi, deleting it if any later step fails.
 */
using System;
using System.Data;
using System.IO;
using MELVIFEN.wmsClases;

public class clsMELVIFEN_GeneraTXT : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Read only by the EDI methods; when null or blank they build the path under
    /// c:\tmp\&lt;BaseDeDatos&gt;\EDI_944 or EDI_945 instead.
    /// </summary>
    private string lStCarpetaDeSalida;

    public string CarpetaDeSalida
    {
        get { return lStCarpetaDeSalida; }
        set { lStCarpetaDeSalida = value; }
    }

    /// <summary>
    /// Set by each entry point before writing. On success it is passed to generaResultado with code
    /// 0, and the EDI paths delete it on failure.
    /// </summary>
    private string lStRutaDeSalida;

    public string RutaDeSalida
    {
        get { return lStRutaDeSalida; }
        set { lStRutaDeSalida = value; }
    }

    /// <summary>
    /// Sent to every procedure here, with null or blank sent as SQL NULL. The file-name steps call
    /// Trim on it unguarded, so a null value throws there and the caller's catch reports a failure.
    /// </summary>
    private string lStID_Incidencia;

    public string ID_Incidencia
    {
        get { return lStID_Incidencia; }
        set { lStID_Incidencia = value; }
    }

    private int lIID_PersonaUsuario;

    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }

    /// <summary>
    /// Names the backup subfolder and is set first by each public generator; blank means the backup
    /// goes directly under C:\TMP\&lt;BaseDeDatos&gt;.
    /// </summary>
    private string lStTipoArchivo;

    public string TipoArchivo
    {
        get { return lStTipoArchivo; }
        set { lStTipoArchivo = value; }
    }

    public clsMELVIFEN_GeneraTXT()
    {
    }

    /// <summary>
    /// Returns true only when procesoTxtStd wrote at least one line; any exception becomes a code-1
    /// result and a false return.
    /// </summary>
    public bool OrdenEntrada_BCD()
    {
        this.TipoArchivo = "OrdenEntrada_BCD";
        bool lb_OrdenEntrada_BCD = false;
        try
        {
            // The trimmed id is quote-doubled and single-quoted, e.g. A'1 gives @ID_Incidencia =
            // 'A''1'.
            this.Sentencia = "EXEC sp_MELVIFEN_RPT_OrdenEntrada_BCD @ID_Incidencia = " + ((this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0) ? "NULL" : ("'" + this.ID_Incidencia.Trim().Replace("'", "''") + "'"));
            // The file name is a second-resolution timestamp, then the id with hyphens turned into
            // underscores ("IN-0042" becomes "IN_0042"), then a fixed suffix. Writing appends, so
            // two calls in the same second for one id add to the same file.
            this.RutaDeSalida = @"c:\tmp\" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + @"_FHI           -APLTAM         _0000001574P.BCD";
            lb_OrdenEntrada_BCD = procesoTxtStd();
        }
        catch (Exception ex)
        {
            this.generaResultado(1, "No se pudo generar el archivo. " + ex.Message);
        }
        return lb_OrdenEntrada_BCD;
    }    

    /// <summary>
    /// The backup runs only after the main write succeeds, and its exceptions are swallowed so it
    /// cannot change the returned value. Code 0 is recorded with the output path only on this
    /// success branch.
    /// </summary>
    private bool procesoTxtStd()
    {
        bool lb_procesoTxtStd = false;
        this.GeneraSet();

        if (!escrituraTxtStd())
        {
            lb_procesoTxtStd = false;
            return lb_procesoTxtStd;
        }
        else
        {
            lb_procesoTxtStd = true;
            try
            {
                this.escrituraTxtRespaldoStd();
            }
            catch { }
            this.generaResultado(0, this.RutaDeSalida);
            return lb_procesoTxtStd;
        }
    }

    /// <summary>
    /// Builds C:\TMP\&lt;BaseDeDatos&gt;\&lt;TipoArchivo&gt;\&lt;output file name&gt;. For example,
    /// BaseDeDatos WMS, TipoArchivo EDI_944 and output D:\out\x.EDI give C:\TMP\WMS\EDI_944\x.EDI.
    /// It then appends the same first-column lines and returns true if at least one was written, a
    /// value procesoTxtStd ignores.
    /// </summary>
    private bool escrituraTxtRespaldoStd()
    {
        bool lb_escrituraTxtRespaldoStd = false;
        string pStrRutaRespaldo = @"C:\TMP\" + this.BaseDeDatos + @"\";
        if (this.TipoArchivo != null && this.TipoArchivo.Trim().Length > 0)
        {
            pStrRutaRespaldo = pStrRutaRespaldo + this.TipoArchivo.Trim() + @"\";
        }
        pStrRutaRespaldo += Path.GetFileName(this.RutaDeSalida);
        // The result of the folder creation is not checked. If the folder is missing, AppendText
        // throws, and procesoTxtStd's empty catch absorbs that.
        this.creaRutaDeSalida(pStrRutaRespaldo);

        if (this.Resultado != null && this.Resultado.Tables.Count > 0)
        {
            foreach (DataTable ldtDatos in this.Resultado.Tables)
            {
                foreach (DataRow ldr in ldtDatos.Rows)
                {
                    // The file is opened, appended and closed once per row, so lines already
                    // written stay in place if a later row fails.
                    using (StreamWriter sw = File.AppendText(pStrRutaRespaldo))
                    {
                        sw.WriteLine(ldr[0].ToString());
                        lb_escrituraTxtRespaldoStd = true;
                    }
                }
            }
        }
        return lb_escrituraTxtRespaldoStd;
    }

    /// <summary>
    /// Same flow as OrdenEntrada_BCD but with the OrdenSalida report procedure and backup
    /// subfolder; the output name uses the same format and fixed suffix.
    /// </summary>
    public bool OrdenSalida_BCD()
    {
        this.TipoArchivo = "OrdenSalida_BCD";
        bool lb_OrdenSalida_BCD = false;
        try
        {
            this.Sentencia = "EXEC sp_MELVIFEN_RPT_OrdenSalida_BCD @ID_Incidencia = " + ((this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0) ? "NULL" : ("'" + this.ID_Incidencia.Trim().Replace("'", "''") + "'"));
            this.RutaDeSalida = @"c:\tmp\" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + @"_FHI           -APLTAM         _0000001574P.BCD";
            lb_OrdenSalida_BCD = procesoTxtStd();
        }
        catch (Exception ex)
        {
            this.generaResultado(1, "No se pudo generar el archivo. " + ex.Message);
        }
        return lb_OrdenSalida_BCD;
    }

    private bool escrituraTxtStd()
    {
        return escrituraTxtStd(this.Resultado);
    }

    /// <summary>
    /// Appends ldr[0] of every row, table by table in order, to RutaDeSalida, creating the file if
    /// absent. Returns true only if at least one line was written. A null or table-less set records
    /// code 1. Tables with no rows return false without a message. An I/O error records code 1 and
    /// leaves earlier lines in the file.
    /// </summary>
    public bool escrituraTxtStd(DataSet dsTxt)
    {
        bool lb_escrituraTxtStd = false;
        if (dsTxt != null && dsTxt.Tables.Count > 0)
        {
            try
            {
                foreach (DataTable ldtDatos in dsTxt.Tables)
                {
                    foreach (DataRow ldr in ldtDatos.Rows)
                    {
                        using (StreamWriter sw = File.AppendText(this.RutaDeSalida))
                        {
                            sw.WriteLine(ldr[0].ToString());
                            lb_escrituraTxtStd = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.generaResultado(1, "Error al intentar la escritura del archivo de salida. " + ex.Message);
                lb_escrituraTxtStd = false;
            }
        }
        else
        {
            this.generaResultado(1, "No hay datos para la escritura del archivo de salida.");
            lb_escrituraTxtStd = false;
        }
        return lb_escrituraTxtStd;
    }

    public bool OrdenEntrada_ToEdi944()
    {
        this.TipoArchivo = "EDI_944";
        bool lb_OrdenEntrada_ToEdi944 = false;
        try
        {
            // When the procedure says no 944 is needed this counts as success: true is returned
            // and no file or record is produced.
            if (!this.debeGenerar944())
            {
                lb_OrdenEntrada_ToEdi944 = true;
                return lb_OrdenEntrada_ToEdi944;
            }

            // Assigned after debeGenerar944, because that call overwrites Sentencia with its own
            // statement.
            this.Sentencia = "EXEC sp_MELVIFEN_OrdenEntrada_EDI_944 @ID_Incidencia = " + ((this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0) ? "NULL" : ("'" + this.ID_Incidencia.Trim().Replace("'", "''") + "'"));

            if (this.CarpetaDeSalida != null && this.CarpetaDeSalida.Trim().Length > 0)
            {
                // Example: CarpetaDeSalida D:\out and id "IN-0042" give
                // D:\out\<yyyyMMdd_HHmmss>_IN_0042.EDI.
                this.RutaDeSalida = CarpetaDeSalida + Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }
            else
            {
                this.RutaDeSalida = @"c:\tmp\" + this.BaseDeDatos + @"\EDI_944\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }

            // CreateDirectory builds every missing level. On failure creaRutaDeSalida has already
            // recorded code 1, and false is returned before anything is written.
            if (!this.creaRutaDeSalida())
            {
                return lb_OrdenEntrada_ToEdi944;
            }

            // A failed write may leave a partial file, so it is removed.
            if (!this.procesoTxtStd())
            {
                tryDelete(this.RutaDeSalida);
                return false;
            }

            // The transaction and connection are handed over only while one is open here, so
            // loClssEdi.Guarda can use the caller's open transaction.
            clsMELVIFEN_Prc_Edi_Saliente loClssEdi = new clsMELVIFEN_Prc_Edi_Saliente();
            if (transaccionIniciada)
            {
                loClssEdi.transaccionIniciada = transaccionIniciada;
                loClssEdi.oTran = this.oTran;
                loClssEdi.oConexion = this.oConexion;
            }
            loClssEdi.BaseDeDatos = this.BaseDeDatos;
            // The group segment is 10 here and 11 in the 945 path; ID_Estatus is 1 in both.
            loClssEdi.ID_Edi_GrupoSegmento = 10;
            loClssEdi.ID_Incidencia = this.ID_Incidencia;
            loClssEdi.ID_PersonaUsuario = this.ID_PersonaUsuario;
            loClssEdi.ID_Estatus = 1;
            // Only the file name is stored, not the folder.
            loClssEdi.Eds_NombreArchivoEdi = Path.GetFileName(this.RutaDeSalida);
            if (!loClssEdi.Guarda())
            {
                // The registration's result and message replace this object's, so callers see that
                // error, and the written file is removed.
                this.Resultado = loClssEdi.Resultado;
                this.MensajeDeResultado = loClssEdi.MensajeDeResultado;
                tryDelete(this.RutaDeSalida);
                return false;
            }
            // Final check that the file is still on disk after registration; only then is true
            // returned.
            if (!File.Exists(this.RutaDeSalida))
            {
                this.generaResultado(1, "No fue posible comprobar la generación exitosa de la transacción 944 de salida.");
                tryDelete(this.RutaDeSalida);
                return false;
            }
            lb_OrdenEntrada_ToEdi944 = true;
        }
        catch (Exception ex)
        {
            // Deletes whatever RutaDeSalida holds when the exception is raised, then records code
            // 1.
            tryDelete(this.RutaDeSalida);
            this.generaResultado(1, "No se pudo generar el archivo. " + ex.Message);
        }
        return lb_OrdenEntrada_ToEdi944;
    }

    /// <summary>
    /// Mirrors OrdenEntrada_ToEdi944 with the 945 procedures, the EDI_945 fallback folder and group
    /// segment 11.
    /// </summary>
    public bool OrdenSalida_ToEdi945()
    {
        this.TipoArchivo = "EDI_945";
        bool lb_OrdenSalida_ToEdi945 = false;
        try
        {
            if (!this.debeGenerar945())
            {
                lb_OrdenSalida_ToEdi945 = true;
                return lb_OrdenSalida_ToEdi945;
            }
            this.Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_EDI_945 @ID_Incidencia = " + ((this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0) ? "NULL" : ("'" + this.ID_Incidencia.Trim().Replace("'", "''") + "'"));

            if (this.CarpetaDeSalida != null && this.CarpetaDeSalida.Trim().Length > 0)
            {
                this.RutaDeSalida = CarpetaDeSalida + Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }
            else
            {
                this.RutaDeSalida = @"c:\tmp\" + this.BaseDeDatos + @"\EDI_945\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }

            if (!this.creaRutaDeSalida())
            {
                return lb_OrdenSalida_ToEdi945;
            }

            if (!this.procesoTxtStd())
            {
                tryDelete(this.RutaDeSalida);
                return false;
            }

            clsMELVIFEN_Prc_Edi_Saliente loClssEdi = new clsMELVIFEN_Prc_Edi_Saliente();
            if (transaccionIniciada)
            {
                loClssEdi.transaccionIniciada = transaccionIniciada;
                loClssEdi.oTran = this.oTran;
                loClssEdi.oConexion = this.oConexion;
            }
            loClssEdi.BaseDeDatos = this.BaseDeDatos;
            loClssEdi.ID_Edi_GrupoSegmento = 11;
            loClssEdi.ID_Incidencia = this.ID_Incidencia;
            loClssEdi.ID_PersonaUsuario = this.ID_PersonaUsuario;
            loClssEdi.ID_Estatus = 1;
            
            loClssEdi.Eds_NombreArchivoEdi = Path.GetFileName(this.RutaDeSalida);
            if (!loClssEdi.Guarda())
            {
                this.Resultado = loClssEdi.Resultado;
                this.MensajeDeResultado = loClssEdi.MensajeDeResultado;
                tryDelete(this.RutaDeSalida);
                return false;
            }
            if (!File.Exists(this.RutaDeSalida))
            {
                this.generaResultado(1, "No fue posible comprobar la generación exitosa de la transacción 945 de salida.");
                tryDelete(this.RutaDeSalida);
                return false;
            }
            lb_OrdenSalida_ToEdi945 = true;
        }
        catch (Exception ex)
        {
            tryDelete(this.RutaDeSalida);
            this.generaResultado(1, "No se pudo generar el archivo. " + ex.Message);
        }
        return lb_OrdenSalida_ToEdi945;
    }

    /// <summary>
    /// A true result from ExecConResultadoStd means a 944 should be generated; false makes the
    /// caller return success without output.
    /// </summary>
    private bool debeGenerar944()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_OrdenEntrada_EDI_944_DebeGenerar @ID_Incidencia = " + ((this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0) ? "NULL" : ("'" + this.ID_Incidencia.Trim().Replace("'", "''") + "'"));
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Same check for the 945 path; it also overwrites Sentencia before the caller sets its own.
    /// </summary>
    private bool debeGenerar945()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_EDI_945_DebeGenerar @ID_Incidencia = " + ((this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0) ? "NULL" : ("'" + this.ID_Incidencia.Trim().Replace("'", "''") + "'"));
        return ExecConResultadoStd();
    }

    /// <summary>
    /// File.Delete does nothing for a missing file, and any other error, including a null path, is
    /// swallowed so that cleanup does not replace the failure already recorded.
    /// </summary>
    private void tryDelete(string strRutaDeSalida)
    {
        try
        {
            File.Delete(strRutaDeSalida);
        }
        catch { }
    }

    public bool creaRutaDeSalida()
    {
        return this.creaRutaDeSalida(this.RutaDeSalida);
    }

    /// <summary>
    /// Works on the directory part of the path, e.g. c:\tmp\WMS\EDI_944 for
    /// c:\tmp\WMS\EDI_944\x.EDI. An existing folder returns true at once. A null path fails in
    /// CreateDirectory and is reported as code 1.
    /// </summary>
    public bool creaRutaDeSalida(string rutaACrear)
    {
        if (Directory.Exists(Path.GetDirectoryName(rutaACrear)))
        {
            return true;
        }
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(rutaACrear));
            return true;
        }
        catch (Exception ex)
        {
            this.generaResultado(1, "No fue posible crear la ruta de salida. " + ex.Message);
            return false;
        }
    }
}
