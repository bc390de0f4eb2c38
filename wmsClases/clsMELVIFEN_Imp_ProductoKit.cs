/*
 * Imports kit product lines from an uploaded Excel workbook into SQL Server inside one
 * transaction, and writes an annotated log copy of the workbook. It registers the file name with
 * one stored procedure, then saves and opens the upload, and checks the headers through the
 * inherited validaColumnas. Each data row then goes to a second procedure along with the user id,
 * file name and row number. A final procedure runs over the whole file, and the transaction is
 * committed only if every step succeeds. Each failure path rolls back, records a message and
 * returns false.
 */
using AjaxControlToolkit;

using FlexCel.Core;

using FlexCel.XlsAdapter;

using System;



using System.IO;


using System.Web.UI;

public class clsMELVIFEN_Imp_ProductoKit : clsMELVIFEN_ClaseBase_Importacion
{
    public bool ImportaProductoKit(AsyncFileUpload fuFile)
    {
        // Data rows are read from row 2 onward, and row 1 is where the summary messages land in
        // the error column.
        this.lineaInicial = 2;

        if (this.carpetaGuardaArchivo == null || this.carpetaGuardaArchivo.Trim().Length == 0)
        {
            // With no folder set, files go under c:\tmp\, then the trimmed database name, then
            // ProductoKitImportacion\. The trailing separator is needed because file names are
            // appended to this path directly.
            this.carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + this.BaseDeDatos.Trim() + Path.DirectorySeparatorChar + "ProductoKitImportacion" + Path.DirectorySeparatorChar;
        }
        try
        {
            // If the folder cannot be created or checked, the import ends before any transaction
            // is opened.
            if (!Directory.Exists(this.carpetaGuardaArchivo))
            {
                Directory.CreateDirectory(this.carpetaGuardaArchivo);
            }
        }
        catch (Exception ex)
        {
            this.generaResultado(1, "No fue posible crear o comprobar la existencia de la carpeta de salida '" + this.carpetaGuardaArchivo + "'. " + ex.Message);
            return false;
        }

        // Each entry pairs an expected header text with a stored procedure parameter and a
        // conversion type. Entry 0 is blank and holds the place of a column 0.
        clsMELVIFEN_ClaseBase_Importacion.colExcel[] definicionColumnas = new clsMELVIFEN_ClaseBase_Importacion.colExcel[]
        {
            new clsMELVIFEN_ClaseBase_Importacion.colExcel("", "", clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString),
            new clsMELVIFEN_ClaseBase_Importacion.colExcel("Nombre Almacen", "@ImpPk_NombreAlmacen", clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString),
            new clsMELVIFEN_ClaseBase_Importacion.colExcel("Nombre Maleta", "@ImpPk_NombreMaleta", clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString),
            new clsMELVIFEN_ClaseBase_Importacion.colExcel("Nombre Bulto", "@ImpPk_NombreBulto", clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString),
            new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave Producto", "@ImpPk_ClaveProducto", clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString),
            new clsMELVIFEN_ClaseBase_Importacion.colExcel("Cantidad", "@ImpPk_Cantidad", clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)
        };
        // Six definitions give error column 6, the column right after Cantidad in column 5.
        this.columnaEcribirError = definicionColumnas.Length;
        this.fileName = fuFile.FileName;
        rutaGuardaArchivo = this.carpetaGuardaArchivo + this.fileName.Trim();

        // This is created before the upload check so the early failure path below can open the log
        // copy with it.
        XlsFile xlPackage = new XlsFile(true);

        if (fuFile.HasFile)
        {
            if (!this.BeginTransaction())
            {
                this.generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + this.MensajeDeResultado);
                return false;
            }

            // Single quotes are doubled so the name stays one T-SQL string literal, and an empty
            // name is sent as NULL.
            this.Sentencia = "EXEC sp_MELVIFEN_ImpProductoKit_ArchivoProcesado @ImpPk_Archivo = " + (this.fileName != null && this.fileName.Trim().Length != 0 ? "'" + this.fileName.Trim().Replace("'", "''") + "'" : "NULL");
            if (!this.ExecConResultadoStd())
            {
                // On failure the raw upload is stored as log_ plus the file name, with the
                // procedure's message in row 1 of the error column.
                this.Rollback();

                fuFile.SaveAs(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());

                xlPackage.Open(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());
                xlPackage.SetCellValue(1, this.columnaEcribirError, this.MensajeDeResultado);
                xlPackage.Save(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());

                return false;
            }

            try
            {
                // If saving or opening fails, the code rolls back and rethrows so the open
                // transaction is not left behind.
                fuFile.SaveAs(this.rutaGuardaArchivo);

                xlPackage = new XlsFile(true);
                xlPackage.Open(this.rutaGuardaArchivo);
            }
            catch
            {
                this.Rollback();
                throw;
            }

            string strErrorDesc;
            if (!this.validaColumnas(xlPackage, definicionColumnas, out strErrorDesc))
            {
                this.Rollback();
                this.generaResultado(1, strErrorDesc);

                return false;
            }

            int lineaActual;


            for (lineaActual = this.lineaInicial; lineaActual <= xlPackage.RowCount; lineaActual++)
            {
                // The first row with an empty column 1 ends the data, even if later rows hold
                // values.
                if (xlPackage.GetCellValue(lineaActual, 1) == null || xlPackage.GetCellValue(lineaActual, 1).ToString().Trim().Length == 0)
                    break;

                this.Sentencia = "EXEC sp_MELVIFEN_ImpProductoKit " + this.generaParametros(xlPackage, definicionColumnas, lineaActual);
                // An empty parameter list for this row stops the whole import and rolls back every
                // row already sent.
                if (this.Sentencia == "EXEC sp_MELVIFEN_ImpProductoKit ")
                {
                    this.Rollback();
                    this.generaResultado(1, "No hay datos que procesar.");
                    return false;
                }

                // The user id, file name and Excel row number follow the column parameters on
                // every row call.
                this.Sentencia = this.Sentencia + ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString();
                this.Sentencia = this.Sentencia + ", @ImpPk_Archivo = '" + this.fileName.Trim().Replace("'", "''") + "'";
                this.Sentencia = this.Sentencia + ", @ImpPk_LineaExcel = " + lineaActual.ToString();



                // On success the procedure's message is still written beside the row. The first
                // failing row instead saves the log, records the error and rolls back all earlier
                // rows.
                if (this.ExecConResultadoStd())
                {
                    xlPackage.SetCellValue(lineaActual, this.columnaEcribirError, this.MensajeDeResultado);
                    continue;
                }

                xlPackage.SetCellValue(lineaActual, this.columnaEcribirError, this.MensajeDeResultado);
                xlPackage.Save(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());
                this.generaResultado(1, "Error al procesar la linea " + lineaActual.ToString() + " del archivo '" + this.fileName.Trim() + "': " + this.MensajeDeResultado);
                this.generaResultado(1, this.MensajeDeResultado);
                this.Rollback();
                return false;
            }

            // ARITHABORT is switched on in the same batch, right before the procedure that
            // processes the whole file.
            this.Sentencia = "SET ARITHABORT ON;EXEC sp_MELVIFEN_GeneraImpProductoKit @ImpPk_Archivo = '" + this.fileName.Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString();
            if (!this.ExecConResultadoStd())
            {
                this.Rollback();

                // Per-line messages from the last result set are written even after the rollback,
                // and the summary follows in row 1.
                this.escribeErroresPorLinea("ImpPk_LineaExcel", "ImpPk_Consumo", xlPackage);

                xlPackage.SetCellValue(1, this.columnaEcribirError, this.MensajeDeResultado);
                xlPackage.Save(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());

                return false;
            }

            // The commit comes before the log is written, so a failure while saving the log cannot
            // undo the import.
            this.Commit();

            this.escribeErroresPorLinea("ImpPk_LineaExcel", "ImpPk_Consumo", xlPackage);

            xlPackage.SetCellValue(1, this.columnaEcribirError, this.MensajeDeResultado);
            xlPackage.Save(this.carpetaGuardaArchivo + "log_" + this.fileName.Trim());

            return true;
        }

        this.generaResultado(1, "No hay ningún archivo para procesar.");

        return false;
    }
}
