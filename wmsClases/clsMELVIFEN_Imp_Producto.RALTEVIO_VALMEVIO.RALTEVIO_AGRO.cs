/*
 * Imports product master rows from an uploaded Excel workbook into the entity's SQL Server
 * database, through two public methods that run the same steps. Each call opens a connection and
 * one transaction, saves the upload, rejects a file name already recorded in
 * melvifen_importacionProducto, and checks that cell A1 holds the "Clave Producto" header. It then
 * reads columns 1 to 36 of each following row into shared instance fields and hands the row to
 * EjecutaSP_Importa_Producto, with ExportaDatosATablaProductos running once after the loop. Early
 * rejections and exceptions write a message into column 40, save a log_ copy of the workbook and
 * roll back; otherwise the transaction is committed and the result reports whether a row lacked
 * its product key.
 */
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;


public partial class clsMELVIFEN_Imp_Producto:clsMELVIFEN_ClaseBase
{
    #region Métodos
    
    /// <summary>
    /// Returns false when the file was already imported, when A1 is not the expected header, when
    /// any exception is caught, or when a row without a product key stopped the loop; returns true
    /// only when proce is still 0 at the end. The connection, transaction, workbook and row values
    /// are instance fields, so the helper calls below share them, and two imports must not run at
    /// once on the same instance.
    /// </summary>
    public Boolean importaProductoRALTEVIO_VALMEVIO(String Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,
        string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Runs first so the connection, transaction and row fields below start from the values
        // mtdInicializaValores sets, not from an earlier import on this instance.
        mtdInicializaValores();
        // The connection string is picked by the trimmed server and entity names, so the import
        // writes into that entity's database.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new SqlConnection(str_cnx);
        odbConnection.Open();
        // The transaction begins before the upload is even checked; the duplicate query and every
        // later database call in this method pass oTran, so one Rollback undoes them all.
        oTran = odbConnection.BeginTransaction();
        // With no uploaded file, the whole block is skipped and the method falls through to commit
        // the empty transaction and return based on proce.
        if (fuLEnt.HasFile)
        {   fileName = fuLEnt.FileName;
            // Appends the client's file name to savePath and writes the upload there; the workbook
            // reads and log writes below use the same name under c:\tmp\.
            savePath += fileName;
            fuLEnt.SaveAs(savePath);
            // The true argument lets the Save calls below overwrite an existing log_ file of the
            // same name.
            flxlPartidas = new XlsFile(true);
            // Apostrophes are doubled so the name stays inside the SQL string literal, e.g.
            // O'Brien.xlsx becomes 'O''Brien.xlsx'.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";

            DataSet DataRecordsExistentes = oData.GetData(odbConnection, oTran);

            // A count above zero means this exact file name was imported before, so the file is
            // rejected even if its contents differ; the check is by name only.
            if (int.Parse(DataRecordsExistentes.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                // The rejection message goes into row 1, column 40, past the 36 data columns, and
                // the marked copy is saved with a log_ prefix so the uploaded file itself is left
                // as is.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Nothing has been written yet, but the rollback ends the open transaction before
                // the connection closes.
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }

            try
            {
                // Everything from opening the workbook to ExportaDatosATablaProductos is inside
                // the try, so a read error, a failed procedure call or a bad header cell all end
                // in the same catch.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                // Only the exact text "Clave Producto" in A1 passes; an empty A1 makes
                // GetCellValue return null, ToString then throws, and the catch writes that
                // exception into the log instead of this message.
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }

                // Rows are 1-based and row 1 is the header, so data starts at row 2; RowCount is
                // the last used row, so a sheet with only the header runs no iterations and goes
                // straight to the export.
                for (int r = 2; r <= flxlPartidas.RowCount; r++)
                {
                    // log is cleared at the top of each row and set to 1 only on the missing-key
                    // path, which also breaks, so each row that reaches the log check below is
                    // imported.
                    log = 0;
                    // Column 1 is the only required column; every other column falls back to an
                    // empty string.
                    if (flxlPartidas.GetCellValue(r, 1) != null)
                    {
                        ClaveProducto = flxlPartidas.GetCellValue(r, 1).ToString();
                        
                    }
                    else
                    {
                        // A row without a product key stops the whole loop: rows before it have
                        // already been sent to the procedure, rows after it are not read, and
                        // proce = 1 makes the method return false even though the transaction is
                        // still committed.
                        flxlPartidas.SetCellValue(r, 40, "Es necesario la Clave del producto (columna 1)");
                        proce = 1;
                        log = 1;
                        break;
                    }
                    // Each optional column is assigned on every row, with "" when the cell is
                    // empty, so a blank cell never keeps the value from the previous row. Cell
                    // values of any type are turned into text with their own ToString.
                    if (flxlPartidas.GetCellValue(r, 2) != null)
                    {
                        ClaveProducto2 = flxlPartidas.GetCellValue(r, 2).ToString();
                    }
                    else
                    {
                        ClaveProducto2 = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 3) != null)
                    {
                        Descripcion = flxlPartidas.GetCellValue(r, 3).ToString();
                    }
                    else
                    {
                        Descripcion = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 4) != null)
                    {
                        MaterialPeligroso = flxlPartidas.GetCellValue(r, 4).ToString();
                    }
                    else
                    {
                        MaterialPeligroso = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 5) != null)
                    {
                        Pais = flxlPartidas.GetCellValue(r, 5).ToString();
                    }
                    else
                    {
                        Pais = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 6) != null)
                    {
                        ProductoFamilia = flxlPartidas.GetCellValue(r, 6).ToString();
                    }
                    else
                    {
                        ProductoFamilia = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 7) != null)
                    {
                        ProductoTipo = flxlPartidas.GetCellValue(r, 7).ToString();
                    }
                    else
                    {
                        ProductoTipo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 8) != null)
                    {
                        Fabricante = flxlPartidas.GetCellValue(r, 8).ToString();
                    }
                    else
                    {
                        Fabricante = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 9) != null)
                    {
                        Marca = flxlPartidas.GetCellValue(r, 9).ToString();
                    }
                    else
                    {
                        Marca = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 10) != null)
                    {
                        ProductoPresentacion = flxlPartidas.GetCellValue(r, 10).ToString();
                    }
                    else
                    {
                        ProductoPresentacion = "";
                    }


                    // Columns 11 to 18 follow the same pattern; the contents and weights are kept
                    // as text here, not parsed as numbers.
                    if (flxlPartidas.GetCellValue(r, 11) != null)
                    {
                        ProductoComportamiento = flxlPartidas.GetCellValue(r, 11).ToString();
                    }
                    else
                    {
                        ProductoComportamiento = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 12) != null)
                    {
                        EntidadNegocio = flxlPartidas.GetCellValue(r, 12).ToString();
                    }
                    else
                    {
                        EntidadNegocio = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 13) != null)
                    {
                        UnidadMedida = flxlPartidas.GetCellValue(r, 13).ToString();
                    }
                    else
                    {
                        UnidadMedida = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 14) != null)
                    {
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(r, 14).ToString();
                    }
                    else
                    {
                        ContenidoPorUnidad = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 15) != null)
                    {
                        ContenidoPorPallet = flxlPartidas.GetCellValue(r, 15).ToString();
                    }
                    else
                    {
                        ContenidoPorPallet = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 16) != null)
                    {
                        ContenidoPorCaja = flxlPartidas.GetCellValue(r, 16).ToString();
                    }
                    else
                    {
                        ContenidoPorCaja = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 17) != null)
                    {
                        PesoNeto = flxlPartidas.GetCellValue(r, 17).ToString();
                    }
                    else
                    {
                        PesoNeto = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 18) != null)
                    {
                        PesoBruto = flxlPartidas.GetCellValue(r, 18).ToString();
                    }
                    else
                    {
                        PesoBruto = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 19) != null)
                    {
                        Coleccion = flxlPartidas.GetCellValue(r, 19).ToString();
                    }
                    else
                    {
                        Coleccion = "";
                    }

                    // Columns 20 to 29 carry the grouping, season, model, color, dimensions and
                    // UPC, all read as text.
                    if (flxlPartidas.GetCellValue(r, 20) != null)
                    {
                        SubColeccion = flxlPartidas.GetCellValue(r, 20).ToString();
                    }
                    else
                    {
                        SubColeccion = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 21) != null)
                    {
                        Grupo = flxlPartidas.GetCellValue(r, 21).ToString();
                    }
                    else
                    {
                        Grupo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 22) != null)
                    {
                        SubGrupo = flxlPartidas.GetCellValue(r, 22).ToString();
                    }
                    else
                    {
                        SubGrupo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 23) != null)
                    {
                        Temporada = flxlPartidas.GetCellValue(r, 23).ToString();
                    }
                    else
                    {
                        Temporada = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 24) != null)
                    {
                        Modelo = flxlPartidas.GetCellValue(r, 24).ToString();
                    }
                    else
                    {
                        Modelo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 25) != null)
                    {
                        Color = flxlPartidas.GetCellValue(r, 25).ToString();
                    }
                    else
                    {
                        Color = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 26) != null)
                    {
                        Ancho = flxlPartidas.GetCellValue(r, 26).ToString();
                    }
                    else
                    {
                        Ancho = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 27) != null)
                    {
                        Largo = flxlPartidas.GetCellValue(r, 27).ToString();
                    }
                    else
                    {
                        Largo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 28) != null)
                    {
                        Alto = flxlPartidas.GetCellValue(r, 28).ToString();
                    }
                    else
                    {
                        Alto = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 29) != null)
                    {
                        UPC = flxlPartidas.GetCellValue(r, 29).ToString();
                    }
                    else
                    {
                        UPC = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 30) != null)
                    {
                        clienteGrupo = flxlPartidas.GetCellValue(r, 30).ToString();
                    }
                    else
                    {
                        clienteGrupo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 31) != null)
                    {
                        clienteGrupoValor = flxlPartidas.GetCellValue(r, 31).ToString();
                    }
                    else
                    {
                        clienteGrupoValor = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 32) != null)
                    {
                        EAN = flxlPartidas.GetCellValue(r, 32).ToString();
                    }
                    else
                    {
                        EAN = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 33) != null)
                    {
                        SKU = flxlPartidas.GetCellValue(r,33).ToString();
                    }
                    else
                    {
                        SKU = "";
                    }
                    // Columns 34 to 36 are the last data columns; columns 37 to 39 are not read,
                    // and 40 and 41 are kept for messages.
                    if (flxlPartidas.GetCellValue(r, 34) != null)
                    {
                        valorDinero = flxlPartidas.GetCellValue(r, 34).ToString();
                    }
                    else
                    {
                        valorDinero = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 35) != null)
                    {
                        conceptoDinero = flxlPartidas.GetCellValue(r, 35).ToString();
                    }
                    else
                    {
                        conceptoDinero = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 36) != null)
                    {
                        moneda = flxlPartidas.GetCellValue(r, 36).ToString();
                    }
                    else
                    {
                        moneda = "";
                    }
                    // The values just read stay in the instance fields for this call, which
                    // receives only IDPersona and the row number r.
                    if (log == 0)
                    {
                        EjecutaSP_Importa_Producto(IDPersona, r);
                    }
                }
                // Runs once after the loop, including when the loop stopped early on a missing
                // key, so rows already passed to the procedure still go through this step.
                ExportaDatosATablaProductos(IDPersona);
            }
            catch (Exception ex)
            {
                // Column 40 of row 1 gets the full exception text and column 41 the last SQL held
                // in oData.Sentencia, which shows which statement was running when the failure
                // happened.
                flxlPartidas.SetCellValue(1, 40, ex.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Rolling back undoes every statement sent through oTran in this call, including
                // the rows already imported before the exception.
                oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        // SqlTransaction.Connection becomes null once the transaction has been committed or rolled
        // back, so Commit runs only if it is still open.
        if (oTran.Connection != null)
        {
            oTran.Commit();
        }
        odbConnection.Close();
        // true only when no row stopped the loop for lack of a product key; a file with only a
        // header also returns true.
        return proce == 0;
    }

    /// <summary>
    /// Follows the same steps as importaProductoRALTEVIO_VALMEVIO against the same
    /// melvifen_importacionProducto check and the same two helpers, and returns false on the same
    /// cases. Its connection, transaction, workbook and row values are the same shared instance
    /// fields, so it must not run at the same time as the other import on one instance.
    /// </summary>
    public Boolean importaProductoRALTEVIO_AGRO(String Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,
        string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Resets the shared state before a new connection and transaction replace any left from an
        // earlier call.
        mtdInicializaValores();
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new SqlConnection(str_cnx);
        odbConnection.Open();
        // Every database step of this import, from the duplicate check to the export, uses this
        // one transaction.
        oTran = odbConnection.BeginTransaction();
        // Without a file the method still reaches the commit at the end and returns true unless
        // proce is already nonzero.
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            savePath += fileName;
            // The upload is written to savePath, while the checks below open the same file name
            // under c:\tmp\.
            fuLEnt.SaveAs(savePath);
            flxlPartidas = new XlsFile(true);
            // The file name is compared after trimming and with apostrophes doubled, so a name
            // such as A'B.xlsx is matched as the literal 'A''B.xlsx'.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";

            DataSet DataRecordsExistentes = oData.GetData(odbConnection, oTran);

            // A file name seen before is rejected before its contents are read; the message is
            // saved in the log_ copy and the transaction is rolled back.
            if (int.Parse(DataRecordsExistentes.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }

            try
            {
                // From here to the export, any exception lands in the catch below, which logs it
                // into the workbook.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                // The header must match exactly, case and spaces included; a null A1 throws here
                // and is handled by the catch.
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }

                // Starts at row 2, below the header, and runs to the last used row of the sheet.
                for (int r = 2; r <= flxlPartidas.RowCount; r++)
                {
                    // Cleared per row; it can only become 1 together with the break, so it never
                    // skips a row and keeps the loop going.
                    log = 0;
                    if (flxlPartidas.GetCellValue(r, 1) != null)
                    {
                        ClaveProducto = flxlPartidas.GetCellValue(r, 1).ToString();

                    }
                    else
                    {
                        // The message is set on the row that lacks column 1; proce = 1 makes the
                        // final result false while the rows before it stay imported when the
                        // transaction commits.
                        flxlPartidas.SetCellValue(r, 40, "Es necesario la Clave del producto (columna 1)");
                        proce = 1;
                        log = 1;
                        break;
                    }
                    // Columns 2 to 36 are optional and reset to "" when empty, so no value carries
                    // over from the row before.
                    if (flxlPartidas.GetCellValue(r, 2) != null)
                    {
                        ClaveProducto2 = flxlPartidas.GetCellValue(r, 2).ToString();
                    }
                    else
                    {
                        ClaveProducto2 = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 3) != null)
                    {
                        Descripcion = flxlPartidas.GetCellValue(r, 3).ToString();
                    }
                    else
                    {
                        Descripcion = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 4) != null)
                    {
                        MaterialPeligroso = flxlPartidas.GetCellValue(r, 4).ToString();
                    }
                    else
                    {
                        MaterialPeligroso = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 5) != null)
                    {
                        Pais = flxlPartidas.GetCellValue(r, 5).ToString();
                    }
                    else
                    {
                        Pais = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 6) != null)
                    {
                        ProductoFamilia = flxlPartidas.GetCellValue(r, 6).ToString();
                    }
                    else
                    {
                        ProductoFamilia = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 7) != null)
                    {
                        ProductoTipo = flxlPartidas.GetCellValue(r, 7).ToString();
                    }
                    else
                    {
                        ProductoTipo = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 8) != null)
                    {
                        Fabricante = flxlPartidas.GetCellValue(r, 8).ToString();
                    }
                    else
                    {
                        Fabricante = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 9) != null)
                    {
                        Marca = flxlPartidas.GetCellValue(r, 9).ToString();
                    }
                    else
                    {
                        Marca = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 10) != null)
                    {
                        ProductoPresentacion = flxlPartidas.GetCellValue(r, 10).ToString();
                    }
                    else
                    {
                        ProductoPresentacion = "";
                    }


                    if (flxlPartidas.GetCellValue(r, 11) != null)
                    {
                        ProductoComportamiento = flxlPartidas.GetCellValue(r, 11).ToString();
                    }
                    else
                    {
                        ProductoComportamiento = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 12) != null)
                    {
                        EntidadNegocio = flxlPartidas.GetCellValue(r, 12).ToString();
                    }
                    else
                    {
                        EntidadNegocio = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 13) != null)
                    {
                        UnidadMedida = flxlPartidas.GetCellValue(r, 13).ToString();
                    }
                    else
                    {
                        UnidadMedida = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 14) != null)
                    {
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(r, 14).ToString();
                    }
                    else
                    {
                        ContenidoPorUnidad = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 15) != null)
                    {
                        ContenidoPorPallet = flxlPartidas.GetCellValue(r, 15).ToString();
                    }
                    else
                    {
                        ContenidoPorPallet = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 16) != null)
                    {
                        ContenidoPorCaja = flxlPartidas.GetCellValue(r, 16).ToString();
                    }
                    else
                    {
                        ContenidoPorCaja = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 17) != null)
                    {
                        PesoNeto = flxlPartidas.GetCellValue(r, 17).ToString();
                    }
                    else
                    {
                        PesoNeto = "";
                    }
                    if (flxlPartidas.GetCellValue(r, 18) != null)
                    {
                        PesoBruto = flxlPartidas.GetCellValue(r, 18).ToString();
                    }
                    else
                    {
                        PesoBruto = "";
                    }
                     // Columns 19 to 29 are read the same way as the earlier columns, each as
                     // text.
                     if (flxlPartidas.GetCellValue(r, 19) != null)
                    {
                        Coleccion = flxlPartidas.GetCellValue(r, 19).ToString();
                    }
                    else
                    {
                        Coleccion="";
                    }
                    if (flxlPartidas.GetCellValue(r, 20) != null)
                    {
                        SubColeccion = flxlPartidas.GetCellValue(r, 20).ToString();
                    }
                    else
                    {
                        SubColeccion="";
                    }
                    if (flxlPartidas.GetCellValue(r, 21) != null)
                    {
                        Grupo = flxlPartidas.GetCellValue(r, 21).ToString();
                    }
                    else
                    {
                        Grupo="";
                    }
                    if (flxlPartidas.GetCellValue(r, 22) != null)
                    {
                        SubGrupo = flxlPartidas.GetCellValue(r, 22).ToString();
                    }
                    else
                    {
                        SubGrupo="";
                    }
                    if (flxlPartidas.GetCellValue(r, 23) != null)
                    {
                        Temporada = flxlPartidas.GetCellValue(r, 23).ToString();
                    }
                    else
                    {
                        Temporada="";
                    }
                    if (flxlPartidas.GetCellValue(r, 24) != null)
                    {
                        Modelo = flxlPartidas.GetCellValue(r, 24).ToString();
                    }
                    else
                    {
                        Modelo="";
                    }
                    if (flxlPartidas.GetCellValue(r, 25) != null)
                    {
                        Color = flxlPartidas.GetCellValue(r, 25).ToString();
                    }
                    else
                    {
                        Color="";
                    }
                    if (flxlPartidas.GetCellValue(r, 26) != null)
                    {
                        Ancho = flxlPartidas.GetCellValue(r, 26).ToString();
                    }
                    else
                    {
                        Ancho="";
                    }
                    if (flxlPartidas.GetCellValue(r, 27) != null)
                    {
                        Largo = flxlPartidas.GetCellValue(r, 27).ToString();
                    }
                    else
                    {
                        Largo="";
                    }
                    if (flxlPartidas.GetCellValue(r, 28) != null)
                    {
                        Alto = flxlPartidas.GetCellValue(r, 28).ToString();
                    }
                    else
                    {
                        Alto="";
                    }
                    if (flxlPartidas.GetCellValue(r, 29) != null)
                    {
                        UPC = flxlPartidas.GetCellValue(r, 29).ToString();
                    }
                    else
                    {
                        UPC="";
                    }
                    if (flxlPartidas.GetCellValue(r, 30) != null)
                    {
                        clienteGrupo = flxlPartidas.GetCellValue(r, 30).ToString();
                    }
                    else
                    {
                        clienteGrupo="";
                    }
                    if (flxlPartidas.GetCellValue(r, 31) != null)
                    {
                        clienteGrupoValor = flxlPartidas.GetCellValue(r, 31).ToString();
                    }
                    else
                    {
                        clienteGrupoValor="";
                    }
                    if (flxlPartidas.GetCellValue(r, 32) != null)
                    {
                        EAN = flxlPartidas.GetCellValue(r, 32).ToString();
                    }
                    else
                    {
                        EAN="";
                    }
                    if (flxlPartidas.GetCellValue(r, 33) != null)
                    {
                        SKU = flxlPartidas.GetCellValue(r,33).ToString();
                    }
                    else
                    {
                        SKU="";
                    }
                    if (flxlPartidas.GetCellValue(r, 34) != null)
                    {
                        valorDinero = flxlPartidas.GetCellValue(r, 34).ToString();
                    }
                    else
                    {
                        valorDinero="";
                    }
                    if (flxlPartidas.GetCellValue(r, 35) != null)
                    {
                        conceptoDinero = flxlPartidas.GetCellValue(r, 35).ToString();
                    }
                    else
                    {
                        conceptoDinero="";
                    }
                    if (flxlPartidas.GetCellValue(r, 36) != null)
                    {
                        moneda = flxlPartidas.GetCellValue(r, 36).ToString();
                    }
                    else
                    {
                        moneda = "";
                    }
                    // Always true when reached, since log is set to 1 only just before the break;
                    // the row's values are handed over through the instance fields.
                    if (log == 0)
                    {
                        EjecutaSP_Importa_Producto(IDPersona, r);
                    }
                }
                // Called once after the loop ends, whether it reached the last row or stopped at a
                // row without a key.
                ExportaDatosATablaProductos(IDPersona);
            }
            catch (Exception ex)
            {
                // The exception text and the last SQL statement are written next to the header, in
                // columns 40 and 41, before the log_ copy is saved.
                flxlPartidas.SetCellValue(1, 40, ex.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Rolls back all rows imported so far through oTran in this call, so a failure
                // mid-file leaves none of them committed by this transaction.
                oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        // Commit is skipped when the transaction has already ended, since Connection is null once
        // it has been committed or rolled back.
        if (oTran.Connection != null)
        {
            oTran.Commit();
        }
        odbConnection.Close();
        // Returns false only when a row without a product key stopped the loop; the data read
        // before that row has been committed above.
        return proce == 0;
    }
    #endregion
}
