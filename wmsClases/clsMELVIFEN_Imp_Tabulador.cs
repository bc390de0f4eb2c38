/*
 * Imports an uploaded Excel workbook into SQL Server one row at a time through stored procedures,
 * all inside one transaction, and writes each row's server message into an extra column of the
 * sheet. Both import methods follow the same sequence: pick a default folder, define the expected
 * columns, open a transaction, send the file name to a check procedure, save and open the
 * workbook, and validate its headings. They then call a per-row procedure until the first blank
 * row. Any failure rolls back and returns false, and success commits. The methods share inherited
 * fields such as carpetaGuardaArchivo, Sentencia and flxlPartidas, which each call reuses or
 * overwrites.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using AjaxControlToolkit;
using System.IO;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;
using System.Web;

public class clsMELVIFEN_Imp_Tabulador : clsMELVIFEN_ClaseBase_Importacion
{
    public clsMELVIFEN_Imp_Tabulador()
    {
    }

    /// <summary>
    /// Returns true only after every row up to the first blank one was accepted and the transaction
    /// committed; the report settings for the processed file are then left in the session.
    /// </summary>
    public Boolean importaTST_FH_BOSTON(AjaxControlToolkit.AsyncFileUpload fuFile)
    {
        // Row 1 holds the headings, so data starts at row 2.
        lineaInicial = 2;

        // The default folder applies only when none is set, and the field persists, so an instance
        // that already ran importaTabulador_FH_CLIENTE keeps its TabuladorImportacion folder here.
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar +
                                    "tmp" + Path.DirectorySeparatorChar +
                                    BaseDeDatos.Trim() + Path.DirectorySeparatorChar +
                                    "SystemToSystem" + Path.DirectorySeparatorChar;
        }

        // When creaRuta reports failure, the method stops before any transaction is opened.
        if (!creaRuta()) { return false; }


        // Index 0 is an empty placeholder, so the three named entries sit at indexes 1 to 3,
        // matching FlexCel's 1-based column numbers; Cantidad is marked as an integer.
        estructuraColumnaExcel = new colExcel[4] {
            new colExcel("", ""),
            new colExcel("Clave Producto", "@ImpSTS_ClaveProducto"),
            new colExcel("Almacen", "@ImpSTS_Almacen"),
            new colExcel("Cantidad", "@ImpSTS_Cantidad", tipoDeDatos.tInt) };
        // Length is 4, so result messages go to column 4, the first column after the three named
        // entries.
        columnaEcribirError = estructuraColumnaExcel.Length;

        fileName = fuFile.FileName;
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
        // Created here so that the rejection branch below can open and annotate the log copy; the
        // workbook is opened again from the saved upload afterwards.
        flxlPartidas = new XlsFile(true);

        if (fuFile.HasFile)
        {
            if (!BeginTransaction())
            {
                generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                return false;
            }

            // Sends the file name to the server before any row is read, and a failed call stops
            // the import. Single quotes in the name are doubled so it stays a valid SQL literal,
            // e.g. O'Neil.xlsx becomes 'O''Neil.xlsx'.
            Sentencia = "EXEC sp_MELVIFEN_ImportacionSTS_ArchivoProcesado " +
                                "@ImpSTS_Archivo = " + (fileName != null && fileName.Trim().Length != 0 ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL") + "";

            if (!ExecConResultadoStd())
            {
                // On rejection the upload is saved as log_ plus its name, with the server's
                // message in row 1 of the result column, and then the transaction is rolled back;
                // this branch records no generaResultado message.
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                Rollback();
                return false;
            }

            fuFile.SaveAs(rutaGuardaArchivo);

            // A fresh XlsFile is opened on the saved upload itself.
            flxlPartidas = new XlsFile(true);
            flxlPartidas.Open(rutaGuardaArchivo);

            // Validation runs after the upload was saved, so a rejected layout still leaves the
            // copy on disk; the message reported comes from errorDeValidacion.
            if (!validaColumnas())
            {
                Rollback();
                generaResultado(1, errorDeValidacion);
                return false;
            }

            // Reading stops at the first row whose column 1 is blank, so rows after a gap are
            // never imported even though RowCount reaches them. Example: data in rows 2 to 5, a
            // blank row 6 and data in row 7 means only rows 2 to 5 are processed.
            for (int r = lineaInicial; r <= flxlPartidas.RowCount; r++)
            {
                if (flxlPartidas.GetCellValue(r, 1) == null || flxlPartidas.GetCellValue(r, 1).ToString().Trim().Length == 0)
                {
                    break;
                }

                Sentencia = "EXEC sp_MELVIFEN_ImportacionSTS " + generaParametros(r);
                // If generaParametros contributes nothing, only the bare procedure name is left;
                // that is reported as no data and also undoes rows already sent in this
                // transaction.
                if (Sentencia == "EXEC sp_MELVIFEN_ImportacionSTS ")
                {
                    Rollback();
                    generaResultado(1, "No hay datos que procesar.");
                    return false;
                }

                // Each row's call also carries the user id, the quoted file name and its sheet row
                // number.
                Sentencia = Sentencia + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia = Sentencia + ", @ImpSTS_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia = Sentencia + ", @ImpSTS_LineaExcel = " + r.ToString();

                // On success the server's message goes into the row's result column in memory
                // only; in this method the workbook is written to disk only on failure.
                if (ExecConResultadoStd())
                {
                    flxlPartidas.SetCellValue(r, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    // On failure the log copy is saved with messages for all rows up to and
                    // including this one, and the whole import is rolled back, so no row of the
                    // file stays committed.
                    flxlPartidas.SetCellValue(r, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    generaResultado(1, "Error al procesar la linea " + r.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);

                    generaResultado(1, MensajeDeResultado);
                    Rollback();
                    return false;
                }
            }

            // Reached only after every row up to the first blank one succeeded.
            Commit();

            string lsSentencia = "", lsPlantilla = "", reporte = "";
            string NombreArchivo = "FH_BOSTON";

            // Informes is given the trimmed file name and the report name SystemToSystem, and it
            // fills the three strings through its ref parameters.
            clsMELVIFEN_Informes reporteSEG = new clsMELVIFEN_Informes();
            reporteSEG.ticket = fileName.Trim();
            reporteSEG.Reporte = "SystemToSystem";
            reporteSEG.Informes(ref lsSentencia,ref lsPlantilla, ref reporte, NombreArchivo);
            // The report name returned in reporte, not the local NombreArchivo, becomes
            // GeneraRptExcel's NombreArchivo argument.
            GeneraRptExcel(lsSentencia, lsPlantilla, reporte);

            return true;
        }
        else
        {
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }

    }

    /// <summary>
    /// Stores the report query, template and name in the current ASP.NET session under fixed keys;
    /// HttpSessionState.Add replaces an existing value, so each import overwrites the previous
    /// one's entries.
    /// </summary>
    private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string NombreArchivo)
    {
        HttpContext.Current.Session.Add("XlsSentencia", lsSentencia);
        HttpContext.Current.Session.Add("XlsPlantilla", lsPlantilla);
        HttpContext.Current.Session.Add("XlsNomArchivo", NombreArchivo);
        HttpContext.Current.Session.Add("XlsBase", "");
    }

    /// <summary>
    /// Imports tariff rows of 25 columns, then runs a processing procedure over all staged rows in
    /// the same transaction before committing.
    /// </summary>
    public Boolean importaTabulador_FH_CLIENTE(AjaxControlToolkit.AsyncFileUpload fuFile)
    {
        lineaInicial = 2;

        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar +
                                    "tmp" + Path.DirectorySeparatorChar +
                                    BaseDeDatos.Trim() + Path.DirectorySeparatorChar +
                                    "TabuladorImportacion" + Path.DirectorySeparatorChar;
        }

        if (!creaRuta()) { return false; }


        // 26 slots: the empty placeholder at index 0 plus 25 named columns, the numeric ones typed
        // as int or float.
        estructuraColumnaExcel = new colExcel[26] {
            new colExcel("", ""),

            new colExcel("CEDIS", "@ImpTab_Cedis"),
            new colExcel("Tipo Servicio", "@ImpTab_Tipo_Servicio"),
            new colExcel("Modo de envio", "@ImpTab_Modo_envio"),
            new colExcel("Tipo de Mercancía", "@ImpTab_Tipo_Mercancía"),
            new colExcel("ID Origen", "@ID_EstadoOrigen", tipoDeDatos.tInt),
            new colExcel("Origen", "@ImpTab_Origen"),
            new colExcel("ID Destino", "@ID_EstadoDestino", tipoDeDatos.tInt),
            new colExcel("Destino", "@ImpTab_Destino"),
            new colExcel("Zona", "@ImpTab_Zona"),
            new colExcel("Familia Vehiculo", "@ImpTab_VehiculoFamilia"),

            new colExcel("Costo Flete Directo", "@ImpTab_Flete_Directo_Costo", tipoDeDatos.tFloat),
            new colExcel("# de Personas de maniobras", "@ImpTab_Maniobra_Cantidad", tipoDeDatos.tInt),
            new colExcel("Costo x persona de maniobras", "@ImpTab_Maniobra_CostoUnitario", tipoDeDatos.tFloat),
            new colExcel("Total a facturar maniobras de servicio directo", "@ImpTab_Maniobra_Total", tipoDeDatos.tFloat),
            new colExcel("Unidad de medida", "@ImpTab_UnidadMedida"),
            new colExcel("Peso Inicial", "@ImpTab_UnidadMedida_Cantidad_Inicial", tipoDeDatos.tFloat),
            new colExcel("Peso Final", "@ImpTab_UnidadMedida_Cantidad_Final", tipoDeDatos.tFloat),
            new colExcel("Costo Unitario por Unidad de medida", "@ImpTab_UnidadMedida_CostoUnitario", tipoDeDatos.tFloat),
            new colExcel("Minimo a facturar flete", "@ImpTab_Flete_Minimo_Facturar", tipoDeDatos.tFloat),
            new colExcel("Costo de maniobra x kilo Consolidado", "@ImpTab_Maniobra_Costo_Por_Kilo", tipoDeDatos.tFloat),
            new colExcel("Costo x pallet para servicio en ruta", "@ImpTab_Costo_Por_Pallet", tipoDeDatos.tFloat),
            new colExcel("Moneda", "@ImpTab_Moneda"),
            new colExcel("Tiempo de entrega", "@ImpTab_Tiempo_entrega", tipoDeDatos.tFloat),
            new colExcel("Cliente", "@ImpTab_Cliente"),
            new colExcel("Costo Unitario por Tiro dentro del rango correspondiente", "@ImpTab_CostoUnitario_Por_Tiro", tipoDeDatos.tFloat)

        };
        // Result messages go to column 26, right after the last named column.
        columnaEcribirError = estructuraColumnaExcel.Length;

        fileName = fuFile.FileName;
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
        flxlPartidas = new XlsFile(true);

        if (fuFile.HasFile)
        {
            if (!BeginTransaction())
            {
                generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                return false;
            }

            Sentencia = "EXEC sp_MELVIFEN_ImportacionTabulador_ArchivoProcesado " +
                        "@ImpTab_Archivo = " + (fileName != null && fileName.Trim().Length != 0 ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL") + "";

            if (!ExecConResultadoStd())
            {
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                Rollback();
                return false;
            }

            fuFile.SaveAs(rutaGuardaArchivo);

            flxlPartidas = new XlsFile(true);
            flxlPartidas.Open(rutaGuardaArchivo);

            if (!validaColumnas())
            {
                Rollback();
                generaResultado(1, errorDeValidacion);
                return false;
            }

            for (int r = lineaInicial; r <= flxlPartidas.RowCount; r++)
            {
                if (flxlPartidas.GetCellValue(r, 1) == null || flxlPartidas.GetCellValue(r, 1).ToString().Trim().Length == 0)
                {
                    break;
                }

                Sentencia = "EXEC sp_MELVIFEN_ImportacionTabulador " + generaParametros(r);
                if (Sentencia == "EXEC sp_MELVIFEN_ImportacionTabulador ")
                {
                    Rollback();
                    generaResultado(1, "No hay datos que procesar.");
                    return false;
                }

                Sentencia = Sentencia + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia = Sentencia + ", @ImpTab_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia = Sentencia + ", @ImpTab_LineaExcel = " + r.ToString();

                if (ExecConResultadoStd())
                {
                    flxlPartidas.SetCellValue(r, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    flxlPartidas.SetCellValue(r, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    generaResultado(1, "Error al procesar la linea " + r.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);

                    generaResultado(1, MensajeDeResultado);
                    Rollback();
                    return false;
                }
            }
            // After all rows are staged, one more procedure handles the whole file under the same
            // transaction, and its failure rolls back every staged row.
            Sentencia = "EXEC sp_MELVIFEN_ImportacionTabulador_Procesa " +
                        "@ImpTab_Archivo = '" + fileName.Trim().Replace("'", "''") + "'," + 
                        "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            if (!ExecConResultadoStd())
            {
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                generaResultado(1, MensajeDeResultado);
                Rollback();
                return false;
            }
            Commit();
            // Unlike the FH_BOSTON import, the log copy is also saved after a successful commit,
            // holding every row's message.
            flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
            return true;
        }
        else
        {
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }

    }

}
