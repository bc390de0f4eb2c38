/*
 * Imports business entities and their addresses from an uploaded Excel workbook into the database
 * through the stored procedure sp_MELVIFEN_Imp_EntidadNegocio, all inside one transaction.
 * ImportarEntidadNegocioExcel saves the upload to disk and opens it with FlexCel. It calls the
 * procedure with @Tipo = 1 for the file and checks the header cell. ImportarEntidadNegocioTemporal
 * then sends each data row with @Tipo = 2, and ExportarEntidadesProductivo finishes with @Tipo =
 * 4. Each command is built in the shared Sentencia field and run by ExecConResultadoStd, and
 * status text goes to column 43 of a log_ copy of the workbook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;

using FlexCel.Core;

/// <summary>
/// Sentencia, ValidaParametro, ExecConResultadoStd, MensajeDeResultado, BaseDeDatos and the
/// transaction calls are used here without being declared, so they come from clsMELVIFEN_ClaseBase;
/// every procedure call in this class goes through them.
/// </summary>
public class clsMELVIFEN_Imp_EntidadNegocio : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Holds one spreadsheet row: the entity columns 1 to 6 plus one address in oDireccion. It
    /// derives from the outer class, so each instance also carries the outer class's members.
    /// </summary>
    public class EntidadNegocio : clsMELVIFEN_Imp_EntidadNegocio
    {
        public string ID_EntidadNegocio = string.Empty;
        public string ID_EntidadNegocioGrupo = string.Empty;
        public string ID_EntidadNegocioTipo = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string Ene_Referencia = string.Empty;
        public string Ene_RazonSocial = string.Empty;
        public string Ene_FechaRegistro = string.Empty;
        public string Ene_RFC = string.Empty;

        /// <summary>
        /// Created with the entity, so code that fills a row can write address fields straight away
        /// without a null check.
        /// </summary>
        public EntidadNegocioDireccion oDireccion = new EntidadNegocioDireccion();
        public List<EntidadNegocioDireccion> lstDirecciones = new List<EntidadNegocioDireccion>();
    }

    /// <summary>
    /// Address part of a row, filled from spreadsheet columns 7 to 39. Every field defaults to an
    /// empty string, so a blank cell and an unset field look the same.
    /// </summary>
    public class EntidadNegocioDireccion
    {
        public string ID_EntidadNegocio = string.Empty;
        public string ID_EntidadNegocioDireccion = string.Empty;
        public string ID_EntidadNegocioPartner = string.Empty;
        public string ID_EntidadNegocioPartnerDireccion = string.Empty;
        public string ID_Estatus = string.Empty;
        public string ID_Zona = string.Empty;
        public string ID_Pais = string.Empty;
        public string ID_Estado = string.Empty;
        public string ID_DelegacionMunicipio = string.Empty;
        public string ID_Colonia = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string End_FechaRegistro = string.Empty;
        public string End_Confirmado = string.Empty;
        public string End_Pais = string.Empty;
        public string End_Estado = string.Empty;
        public string End_Ciudad = string.Empty;
        public string End_Colonia = string.Empty;
        public string End_Calle = string.Empty;
        public string End_Numero = string.Empty;
        public string End_CP = string.Empty;
        public string End_Telefono = string.Empty;
        public string End_Telefono2 = string.Empty;
        public string End_Telefono3 = string.Empty;
        public string End_NoCelular = string.Empty;
        public string End_Fax = string.Empty;
        public string End_Contacto = string.Empty;
        public string End_Contacto2 = string.Empty;
        public string End_Contacto3 = string.Empty;
        public string End_ContactoTerciado = string.Empty;
        public string End_Email = string.Empty;
        public string End_ForaneoLocal = string.Empty;
        public string End_Referencia = string.Empty;
        public string End_Area = string.Empty;
        public string End_ZonaCliente = string.Empty;
        public string End_InstruccionesEntrega = string.Empty;
    }

    public string Server_MapPath { get; set; }
    public AsyncFileUpload fuLent { get; set; }
    public DataSet ds { get; set; }
    public System.Web.UI.Page oPagina { get; set; }
    public string Almacen { get;set;}
    
    public string ServidorPro { get; set; }
    /// <summary>
    /// Assigned from fuLent.FileName inside the row loop of ImportarEntidadNegocioTemporal and read
    /// later by ExportarEntidadesProductivo, so that method depends on the loop having run first.
    /// </summary>
    public string NombreArchivo { get; set; }
    /// <summary>
    /// Folder prefix where the upload is saved and reopened. The file name is appended directly, so
    /// the value needs its trailing backslash.
    /// </summary>
    public string savePath = "c:\\tmp\\";

    private bool ImportarEntidadNegocioTemporal(XlsFile flxlPartidas)
    {
        // Starts true and is only ever set to false. One failing row is enough to make the whole
        // import roll back in the caller.
        bool exito = true;
        // Row 1 is the header, so data starts at row 2 and the loop includes RowCount. For
        // example, a header plus three data rows gives RowCount 4, and r runs 2, 3, 4.
        for (int r = 2; r < flxlPartidas.RowCount + 1; r++)
        {
            EntidadNegocio oEntidad = new EntidadNegocio();

            // Read from the session on every row, so this needs a live HTTP request with a session
            // that contains Id_Persona.
            oEntidad.ID_PersonaUsuario = HttpContext.Current.Session["Id_Persona"].ToString();
            NombreArchivo = fuLent.FileName;

            // Empty cells come back as null and are turned into an empty string. The check before
            // the procedure call depends on this, because it compares Referencia and RazonSocial
            // with string.Empty.
            oEntidad.ID_EntidadNegocio          = flxlPartidas.GetCellValue(r, 1) != null ? flxlPartidas.GetCellValue(r, 1).ToString() : "";
            oEntidad.ID_EntidadNegocioGrupo     = flxlPartidas.GetCellValue(r, 2) != null ? flxlPartidas.GetCellValue(r, 2).ToString() : "";
            oEntidad.ID_EntidadNegocioTipo      = flxlPartidas.GetCellValue(r, 3) != null ? flxlPartidas.GetCellValue(r, 3).ToString() : "";
            oEntidad.Ene_Referencia             = flxlPartidas.GetCellValue(r, 4) != null ? flxlPartidas.GetCellValue(r, 4).ToString() : "";
            oEntidad.Ene_RazonSocial            = flxlPartidas.GetCellValue(r, 5) != null ? flxlPartidas.GetCellValue(r, 5).ToString() : "";
            oEntidad.Ene_RFC                    = flxlPartidas.GetCellValue(r, 6) != null ? flxlPartidas.GetCellValue(r, 6).ToString() : "";

            oEntidad.oDireccion.ID_EntidadNegocio = flxlPartidas.GetCellValue(r, 7) != null ? flxlPartidas.GetCellValue(r, 7).ToString() : "";
            oEntidad.oDireccion.ID_EntidadNegocioDireccion = flxlPartidas.GetCellValue(r, 8) != null ? flxlPartidas.GetCellValue(r, 8).ToString() : "";
            oEntidad.oDireccion.ID_EntidadNegocioPartner = flxlPartidas.GetCellValue(r, 9) != null ? flxlPartidas.GetCellValue(r, 9).ToString() : "";
            oEntidad.oDireccion.ID_EntidadNegocioPartnerDireccion = flxlPartidas.GetCellValue(r, 10) != null ? flxlPartidas.GetCellValue(r, 10).ToString() : "";
            oEntidad.oDireccion.ID_Estatus = flxlPartidas.GetCellValue(r, 11) != null ? flxlPartidas.GetCellValue(r, 11).ToString() : "";
            oEntidad.oDireccion.ID_Zona = flxlPartidas.GetCellValue(r, 12) != null ? flxlPartidas.GetCellValue(r, 12).ToString() : "";
            oEntidad.oDireccion.ID_Pais = flxlPartidas.GetCellValue(r, 13) != null ? flxlPartidas.GetCellValue(r, 13).ToString() : "";
            oEntidad.oDireccion.ID_Estado = flxlPartidas.GetCellValue(r, 14) != null ? flxlPartidas.GetCellValue(r, 14).ToString() : "";
            oEntidad.oDireccion.ID_DelegacionMunicipio = flxlPartidas.GetCellValue(r, 15) != null ? flxlPartidas.GetCellValue(r, 15).ToString() : "";
            oEntidad.oDireccion.ID_Colonia = flxlPartidas.GetCellValue(r, 16) != null ? flxlPartidas.GetCellValue(r, 16).ToString() : "";
            oEntidad.oDireccion.End_Confirmado = flxlPartidas.GetCellValue(r, 17) != null ? flxlPartidas.GetCellValue(r, 17).ToString() : "";
            oEntidad.oDireccion.End_Pais = flxlPartidas.GetCellValue(r, 18) != null ? flxlPartidas.GetCellValue(r, 18).ToString() : "";
            oEntidad.oDireccion.End_Estado = flxlPartidas.GetCellValue(r, 19) != null ? flxlPartidas.GetCellValue(r, 19).ToString() : "";
            oEntidad.oDireccion.End_Ciudad = flxlPartidas.GetCellValue(r, 20) != null ? flxlPartidas.GetCellValue(r, 20).ToString() : "";
            oEntidad.oDireccion.End_Colonia = flxlPartidas.GetCellValue(r, 21) != null ? flxlPartidas.GetCellValue(r, 21).ToString() : "";
            oEntidad.oDireccion.End_Calle = flxlPartidas.GetCellValue(r, 22) != null ? flxlPartidas.GetCellValue(r, 22).ToString() : "";
            oEntidad.oDireccion.End_Numero = flxlPartidas.GetCellValue(r, 23) != null ? flxlPartidas.GetCellValue(r, 23).ToString() : "";
            oEntidad.oDireccion.End_CP = flxlPartidas.GetCellValue(r, 24) != null ? flxlPartidas.GetCellValue(r, 24).ToString() : "";
            oEntidad.oDireccion.End_Telefono = flxlPartidas.GetCellValue(r, 25) != null ? flxlPartidas.GetCellValue(r, 25).ToString() : "";
            oEntidad.oDireccion.End_Telefono2 = flxlPartidas.GetCellValue(r, 26) != null ? flxlPartidas.GetCellValue(r, 26).ToString() : "";
            oEntidad.oDireccion.End_Telefono3 = flxlPartidas.GetCellValue(r, 27) != null ? flxlPartidas.GetCellValue(r, 27).ToString() : "";
            oEntidad.oDireccion.End_NoCelular = flxlPartidas.GetCellValue(r, 28) != null ? flxlPartidas.GetCellValue(r, 28).ToString() : "";
            oEntidad.oDireccion.End_Fax = flxlPartidas.GetCellValue(r, 29) != null ? flxlPartidas.GetCellValue(r, 29).ToString() : "";
            oEntidad.oDireccion.End_Contacto = flxlPartidas.GetCellValue(r, 30) != null ? flxlPartidas.GetCellValue(r, 30).ToString() : "";
            oEntidad.oDireccion.End_Contacto2 = flxlPartidas.GetCellValue(r, 31) != null ? flxlPartidas.GetCellValue(r, 31).ToString() : "";
            oEntidad.oDireccion.End_Contacto3 = flxlPartidas.GetCellValue(r, 32) != null ? flxlPartidas.GetCellValue(r, 32).ToString() : "";
            oEntidad.oDireccion.End_ContactoTerciado = flxlPartidas.GetCellValue(r, 33) != null ? flxlPartidas.GetCellValue(r, 33).ToString() : "";
            oEntidad.oDireccion.End_Email = flxlPartidas.GetCellValue(r, 34) != null ? flxlPartidas.GetCellValue(r, 34).ToString() : "";
            oEntidad.oDireccion.End_ForaneoLocal = flxlPartidas.GetCellValue(r, 35) != null ? flxlPartidas.GetCellValue(r, 35).ToString() : "";
            oEntidad.oDireccion.End_Referencia = flxlPartidas.GetCellValue(r, 36) != null ? flxlPartidas.GetCellValue(r, 36).ToString() : "";
            oEntidad.oDireccion.End_Area = flxlPartidas.GetCellValue(r, 37) != null ? flxlPartidas.GetCellValue(r, 37).ToString() : "";
            oEntidad.oDireccion.End_ZonaCliente = flxlPartidas.GetCellValue(r, 38) != null ? flxlPartidas.GetCellValue(r, 38).ToString() : "";
            oEntidad.oDireccion.End_InstruccionesEntrega = flxlPartidas.GetCellValue(r, 39) != null ? flxlPartidas.GetCellValue(r, 39).ToString() : "";

            // Row-level insert. @ImpP_LineaExcel passes r, which is the row number as shown in the
            // spreadsheet, so the procedure's results can be matched to a row. Each
            // ValidaParametro call adds one named argument after @Tipo.
            Sentencia = "exec sp_MELVIFEN_Imp_EntidadNegocio @Tipo = 2 "
              + ValidaParametro(",@ID_Imp_EntidadNegocio", oEntidad.ID_EntidadNegocio, true)
              + ValidaParametro(",@ID_Imp_EntidadNegocioTipo", oEntidad.ID_EntidadNegocioTipo, true)
              + ValidaParametro(",@ID_PersonaUsuario", oEntidad.ID_PersonaUsuario, false)
              + ValidaParametro(",@Imp_Ene_Referencia", oEntidad.Ene_Referencia, true)
              + ValidaParametro(",@Imp_Ene_RazonSocial", oEntidad.Ene_RazonSocial, true)
              + ValidaParametro(",@Imp_Ene_RFC", oEntidad.Ene_RFC, true)
              + ValidaParametro(",@Imp_Ene_Archivo", NombreArchivo, true)

              + ValidaParametro(",@ImpP_LineaExcel", r.ToString(), false)
              + ValidaParametro(",@Imp_ID_EntidadNegocioDireccion", oEntidad.oDireccion.ID_EntidadNegocioDireccion, false)
              + ValidaParametro(",@Imp_ID_EntidadNegocioPartner", oEntidad.oDireccion.ID_EntidadNegocioPartner, false)
              + ValidaParametro(",@Imp_ID_EntidadNegocioPartnerDireccion", oEntidad.oDireccion.ID_EntidadNegocioPartnerDireccion, false)
              + ValidaParametro(",@Imp_ID_Estatus", oEntidad.oDireccion.ID_Estatus, false)
              + ValidaParametro(",@Imp_ID_Zona", oEntidad.oDireccion.ID_Zona, false)
              + ValidaParametro(",@Imp_ID_Pais", oEntidad.oDireccion.ID_Pais, true)
              + ValidaParametro(",@Imp_ID_Estado", oEntidad.oDireccion.ID_Estado, false)
              + ValidaParametro(",@Imp_ID_DelegacionMunicipio", oEntidad.oDireccion.ID_DelegacionMunicipio, false)
              + ValidaParametro(",@Imp_ID_Colonia", oEntidad.oDireccion.ID_Colonia, false)
              + ValidaParametro(",@Imp_ID_PersonaUsuario", oEntidad.ID_PersonaUsuario, false)
              + ValidaParametro(",@Imp_End_Confirmado", oEntidad.oDireccion.End_Confirmado, false)
              + ValidaParametro(",@Imp_End_Pais", oEntidad.oDireccion.End_Pais, true)
              + ValidaParametro(",@Imp_End_Estado", oEntidad.oDireccion.End_Estado, true)
              + ValidaParametro(",@Imp_End_Ciudad", oEntidad.oDireccion.End_Ciudad, true)
              + ValidaParametro(",@Imp_End_Colonia", oEntidad.oDireccion.End_Colonia, true)
              + ValidaParametro(",@Imp_End_Calle", oEntidad.oDireccion.End_Calle, true)
              + ValidaParametro(",@Imp_End_Numero", oEntidad.oDireccion.End_Numero, true)
              + ValidaParametro(",@Imp_End_CP", oEntidad.oDireccion.End_CP, true)
              + ValidaParametro(",@Imp_End_Telefono", oEntidad.oDireccion.End_Telefono, true)
              + ValidaParametro(",@Imp_End_Telefono2", oEntidad.oDireccion.End_Telefono2, true)
              + ValidaParametro(",@Imp_End_Telefono3", oEntidad.oDireccion.End_Telefono3, true)
              + ValidaParametro(",@Imp_End_NoCelular", oEntidad.oDireccion.End_NoCelular, true)
              + ValidaParametro(",@Imp_End_Fax", oEntidad.oDireccion.End_Fax, true)
              + ValidaParametro(",@Imp_End_Contacto", oEntidad.oDireccion.End_Contacto, true)
              + ValidaParametro(",@Imp_End_Contacto2", oEntidad.oDireccion.End_Contacto2, true)
              + ValidaParametro(",@Imp_End_Contacto3", oEntidad.oDireccion.End_Contacto3, true)
              + ValidaParametro(",@Imp_End_ContactoTerciado", oEntidad.oDireccion.End_ContactoTerciado, true)
              + ValidaParametro(",@Imp_End_Email", oEntidad.oDireccion.End_Email, true)
              + ValidaParametro(",@Imp_End_ForaneoLocal", oEntidad.oDireccion.End_ForaneoLocal, false)
              + ValidaParametro(",@Imp_End_Referencia", oEntidad.oDireccion.End_Referencia, true)
              + ValidaParametro(",@Imp_End_Area", oEntidad.oDireccion.End_Area, true)
              + ValidaParametro(",@Imp_End_ZonaCliente", oEntidad.oDireccion.End_ZonaCliente, true)
              + ValidaParametro(",@Imp_End_InstruccionesEntrega", oEntidad.oDireccion.End_InstruccionesEntrega, true)
            ;

            // A row goes to the procedure only when both Referencia and RazonSocial are filled in.
            // Other rows get no call, no status in column 43 and no effect on exito. If a call
            // fails, the error text from MensajeDeResultado replaces the success message in that
            // row.
            if (oEntidad.Ene_Referencia != string.Empty && oEntidad.Ene_RazonSocial != string.Empty)
            { if (ExecConResultadoStd()) flxlPartidas.SetCellValue(r, 43, "Datos Procesados"); else { flxlPartidas.SetCellValue(r, 43, MensajeDeResultado); exito = false; } }
        }
        return exito;
    }
         
    /// <summary>
    /// Runs the whole import and returns true only after a commit. The database is chosen from the
    /// session before BeginTransaction, and every later procedure call runs inside that transaction
    /// until Commit or Rollback ends it.
    /// </summary>
    public bool ImportarEntidadNegocioExcel()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        BeginTransaction();

        // Created before the try block so that the catch block can pass it to CancelaImportacion.
        XlsFile flxlPartidas = new XlsFile(true);
        
        try
        {
            if (fuLent.HasFile)
            {
                // The upload is written to disk first because FlexCel opens the workbook from a
                // file path.
                fuLent.SaveAs(savePath + fuLent.FileName);

                flxlPartidas.Open(savePath + fuLent.FileName);

                // Call for the file as a whole, before any rows are read. If it fails, the import
                // stops through CancelaImportacion and MensajeDeResultado becomes the log text.
                Sentencia = "exec sp_MELVIFEN_Imp_EntidadNegocio @Tipo = 1"
                    + ValidaParametro(",@Imp_Ene_Archivo", fuLent.FileName.ToString().Trim(), true)
                    ;

                if (ExecConResultadoStd())
                {
                    // Reopens the workbook from the literal c:\tmp path, which is the same as the
                    // default value of savePath.
                    flxlPartidas.Open("c:\\tmp\\" + fuLent.FileName);

                    // Cell A1 must read exactly ID_EntidadNegocio. Any other value cancels the
                    // import before any row is sent to the procedure.
                    if (flxlPartidas.GetCellValue(1, 1).ToString() != "ID_EntidadNegocio") CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)");
                    else
                    {
                        if (ImportarEntidadNegocioTemporal(flxlPartidas))
                        {
                            // Runs only when every row that was sent succeeded. The commit happens
                            // only if this final step succeeds too.
                            if (ExportarEntidadesProductivo())
                            {
                                // Row 1, column 43 carries the overall outcome, and the rows below
                                // it carry their own status in the same column.
                                flxlPartidas.SetCellValue(1, 43, "Se generaron las Entidades");
                                flxlPartidas.Save("c:\\tmp\\log_" + fuLent.FileName);

                                Commit();
                                return true;
                            }
                            else
                            {
                                // When this final step fails, the transaction is rolled back but
                                // no log_ file is written on this path.
                                Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            // Some row failed. The log keeps each row's column 43 status, so
                            // whoever uploaded the file can see which rows were rejected.
                            flxlPartidas.SetCellValue(1, 43, "No se generaron las Entidades");
                            flxlPartidas.Save("c:\\tmp\\log_" + fuLent.FileName);

                            Rollback();
                        }
                    }
                }
                else CancelaImportacion(flxlPartidas, MensajeDeResultado);
            }
            else Rollback();
        }
        catch (Exception ex)
        {
            // Any exception in the steps above ends here. CancelaImportacion rolls back and
            // records the exception message in the log.
            CancelaImportacion(flxlPartidas, ex.Message);
        }

        // Reached on every outcome except the commit path, so callers only get true when the data
        // was committed.
        return false;
    }

    public bool ExportarEntidadesProductivo()
    {
        Sentencia = "exec sp_MELVIFEN_Imp_EntidadNegocio @Tipo = 4 "
         + ValidaParametro(",@Imp_Ene_Archivo", NombreArchivo, true)
        ;

        if (ExecConResultadoStd()) return true;
        else return false;
    }


    /// <summary>
    /// Ends a failed import. It rolls back, writes TextoError to row 1 column 43 and the last
    /// command text to column 44, and saves the log_ copy. It always returns false, and its callers
    /// ignore the value.
    /// </summary>
    private bool CancelaImportacion(XlsFile flxlPartidas, string TextoError)
    {
        Rollback();
        // Opening the saved upload again replaces the workbook loaded in memory, so any row status
        // already written is dropped and only the error text reaches the log.
        flxlPartidas.Open(savePath + fuLent.FileName);
        flxlPartidas.SetCellValue(1, 43, TextoError);
        // Sentencia still holds the last command that was built, so the log shows which procedure
        // call was running when the import stopped.
        flxlPartidas.SetCellValue(1, 44, Sentencia.ToString());
        flxlPartidas.Save("c:\\tmp\\log_" + fuLent.FileName);
        return false;
    }


}
