/*
 * Imports bundle rows from an uploaded spreadsheet into the database inside one transaction.
 * ImportarEntidadNegocioExcel saves the upload under savePath, clears earlier staged rows for that
 * file name with Tipo 3, checks that cell A1 reads "No.", then lets ImportarBultosTemporal stage
 * each row with Tipo 1 before ExportarBultoProductivo runs Tipo 2. Success commits and saves a
 * "log_" copy of the workbook with a message in row 1, column 5. Failures roll back, and most of
 * them also write that log. The methods share Sentencia, MensajeDeResultado and NombreArchivo, and
 * callers must set fuLent and the session keys "sBase" and "Id_Persona" first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;

public class clsMELVIFEN_Imp_Bulto : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Holds one spreadsheet row as strings, and a null cell becomes an empty string.
    /// </summary>
    public class csBulto
    {
        #region Propiedades bulto

        public string ID_Bulto = string.Empty;
        public string Bul_Control = string.Empty;
        public string Bul_Bultos = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string NombreArchivo = string.Empty;

        #endregion
}

    /// <summary>
    /// The upload is saved under this folder, but the reopen and log saves use the literal c:\tmp\
    /// path instead of this field.
    /// </summary>
    public string savePath = @"c:\tmp\";
    #region Propiedad

        public string Server_MapPath { get; set; }
    public AsyncFileUpload fuLent { get; set; }
    public DataSet ds { get; set; }
    public Page oPagina { get; set; }
    public string Almacen { get; set; }
    public string ServidorPro { get; set; }
    public string NombreArchivo { get; set; }


    #endregion

    /// <summary>
    /// Row 1 is the header, so rows run from 2 through RowCount inclusive; with RowCount 4, rows 2,
    /// 3 and 4 are read. A failing row gets its error in column 5 and makes the result false, but
    /// the loop keeps going through the remaining rows.
    /// </summary>
    private bool ImportarBultosTemporal(XlsFile flxlPartidas)
    {
        bool ok = true;
        // Leer info 
        for (int i = 2; i < flxlPartidas.RowCount + 1; i++)
        {
            csBulto obj = new csBulto();
            NombreArchivo = fuLent.FileName;

            // If the session key is missing, this throws, and the caller's catch rolls back.
            obj.ID_PersonaUsuario = HttpContext.Current.Session["Id_Persona"].ToString();
            obj.NombreArchivo = NombreArchivo;
            obj.ID_Bulto = flxlPartidas.GetCellValue(i, 1) != null ? flxlPartidas.GetCellValue(i, 1).ToString() : "";
            obj.Bul_Control = flxlPartidas.GetCellValue(i, 2) != null ? flxlPartidas.GetCellValue(i, 2).ToString() : "";
            obj.Bul_Bultos = flxlPartidas.GetCellValue(i, 3) != null ? flxlPartidas.GetCellValue(i, 3).ToString() : "";

            // Inserta informacion en temporal
            Sentencia = "exec sp_MELVIFEN_Imp_Bultos @Tipo = 1 "
                        + ValidaParametro(",@ID_Bulto", obj.ID_Bulto, false)
                        + ValidaParametro(",@ID_PersonaUsuario", obj.ID_PersonaUsuario, false)
                        + ValidaParametro(",@Bul_Control", obj.Bul_Control, true)
                        + ValidaParametro(",@Bul_Bultos", obj.Bul_Bultos, true)
                        + ValidaParametro(",@NombreArchivo", obj.NombreArchivo, true);

            // A row is sent only when columns 2 and 3 are both filled, and column 1 may be empty.
            // Skipped rows still get their statement built but never run.
            if (obj.Bul_Control != string.Empty && obj.Bul_Bultos != string.Empty)
            {
                if (ExecConResultadoStd()) { flxlPartidas.SetCellValue(i, 5, "Datos Procesados"); }
                else { flxlPartidas.SetCellValue(i, 5, MensajeDeResultado); ok = false; }
            }
        }
        return ok;
    }

    // Pasa informacion a productivo
    public bool ExportarBultoProductivo()
    {
        // NombreArchivo is set only inside the row loop, so when there are no data rows it keeps
        // its earlier value.
        Sentencia = "exec sp_MELVIFEN_Imp_Bultos @Tipo = 2 " + ValidaParametro(",@NombreArchivo", NombreArchivo, true);
        if (ExecConResultadoStd()) return true;
        else return false;
    }

    // En algun momento de la importacion, se cancela la insercion del archivo
    private bool CancelaImportacion(XlsFile flxlPartidas, string TextoError)
    {
        // Reopening the saved upload drops any row statuses written in memory. The log then holds
        // the error text in E1 and the last statement in F1.
        flxlPartidas.Open(savePath + fuLent.FileName);
        flxlPartidas.SetCellValue(1, 5, TextoError);
        flxlPartidas.SetCellValue(1, 6, Sentencia.ToString());
        flxlPartidas.Save(@"c:\tmp\log_" + fuLent.FileName);
        return false;
    }

    // Pasa archivo a productivo
    public bool ImportarEntidadNegocioExcel()
    {
        // The database must be chosen before BeginTransaction.
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        BeginTransaction();   // Inicia Transaccion

        // Created outside the try so the catch block can still write the log.
        XlsFile flxlPartidas = new XlsFile(true);
        try
        {
            if (fuLent.HasFile)
            {
                // Carga el archivo al servidor
                fuLent.SaveAs(savePath + fuLent.FileName);
                flxlPartidas.Open(savePath + fuLent.FileName);

                // Limpia tabla temporal
                Sentencia = "exec sp_MELVIFEN_Imp_Bultos @Tipo = 3"
                            + ValidaParametro(",@NombreArchivo", fuLent.FileName.ToString().Trim(), true);

                if (ExecConResultadoStd())
                {
                    // Abre el archivo excel
                    flxlPartidas.Open(@"c:\tmp\" + fuLent.FileName);
                    // An empty A1 makes ToString throw, which ends up in the catch.
                    if (flxlPartidas.GetCellValue(1, 1).ToString() != "No.") { CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)"); Rollback(); }
                    else
                    { // archivo con formato correcto 
                        // Inicia extraccion de informacion
                        if (ImportarBultosTemporal(flxlPartidas))
                        {
                            // Pasa informacion a temporal a produtivo
                            if (ExportarBultoProductivo())
                            {
                                flxlPartidas.SetCellValue(1, 5, "Se registraron los Bultos");
                                flxlPartidas.Save(@"c:\tmp\log_" + fuLent.FileName);
                                Commit();// Ejecuta transaccion
                                return true;
                            }
                            else
                            {
								// No log file is written on this path.
								Rollback();     // Cancela transaccion
                                return false;
                            }
                        }
                        else
                        {
                            flxlPartidas.SetCellValue(1, 5, "No se generaron los registros");
                            flxlPartidas.Save(@"c:\tmp\log_" + fuLent.FileName);
                            Rollback();     // Cancela transaccion
                        }
                    }
                }
                else
                {
                    CancelaImportacion(flxlPartidas, MensajeDeResultado);
                    Rollback();     // Cancela transaccion
                }
            }
            else Rollback();     // Cancela transaccion
        }
        catch (Exception ex)
        {
            // The rollback runs first, so the transaction is closed even if writing the log
            // throws.
            Rollback();     // Cancela transaccion
            CancelaImportacion(flxlPartidas, ex.Message);
        }
        // Every path except the commit ends here.
        return false;
    }
}
