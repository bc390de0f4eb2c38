/*
 * Imports product rows from an uploaded Excel workbook into the database through two entry points,
 * importaProductoRALTEVIO_BL and importaProductoRALTEVIO_DPP, whose bodies run the same steps.
 * Each resets the object's fields with mtdInicializaValores, opens a SQL connection and
 * transaction held in the fields odbConnection and oTran, saves the upload, and refuses a file
 * name already recorded in melvifen_importacionProducto. It then checks the header cell, reads
 * columns 1 to 36 of each data row into instance fields, calls EjecutaSP_Importa_Producto once per
 * accepted row, and calls ExportaDatosATablaProductos once after the loop. File-level failures are
 * written into row 1 of the sheet, saved as a log_ copy under c:\tmp, rolled back, and reported by
 * returning false.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using System.Web.UI;
using System.Web.Security;
using ICSharpCode.SharpZipLib.Zip;

using dsOperacion = System.Data.DataSet;
using FlexCel.Core;
using System.Net.Mail;

/// <summary>
/// Descripción breve de clsMELVIFEN_Imp_Producto
/// </summary>
public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase {

    /*
     * Esto es el importador particular para BL
     */
    public bool importaProductoRALTEVIO_BL(String Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro) {
        // Runs before the connection is built, so every field set further down starts from the
        // values mtdInicializaValores assigns rather than from an earlier import on this same
        // object.
        mtdInicializaValores();
        // opcion apuntando a BD
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        // Connection and transaction are kept in fields, not locals, so the duplicate check and
        // the helper calls in the loop all run under this one oTran; each early failure return
        // rolls it back and closes the connection.
        odbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        odbConnection.Open();
        oTran = odbConnection.BeginTransaction();

        // Without an uploaded file nothing is read; the else branch only rolls back and closes,
        // and the method then returns proce == 0.
        if (fuLEnt.HasFile) {
            // GetFileName keeps only the last path segment, so a client-sent name like
            // C:\docs\lista.xlsx becomes lista.xlsx; this bare name is the key of the duplicate
            // check and the name the workbook is opened by.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            // Appends to savePath instead of replacing it, so savePath has to hold only the target
            // folder when this line runs.
            savePath += fileName;
            fuLEnt.SaveAs(savePath);

            //Traer los datos de el archivo excel
            flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

            //Validamos que el archivo no fué procesado antes
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            // The file name is placed in the SQL text with each single quote doubled, so a name
            // such as a'b.xlsx is compared as 'a''b.xlsx'; the query runs on the open connection
            // inside oTran.
            DataSet tbDData = oData.GetData(odbConnection, oTran);

            // Count comes back as a cell value, is turned to text and parsed; any value above zero
            // means this exact file name was imported before, so the whole upload is refused
            // before any row is read.
            if (int.Parse(tbDData.Tables[0].Rows[0]["Count"].ToString()) > 0) {
                //Asignamos el mensaje de error
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                // Row 1, column 40 receives file-level messages; row-level messages go to column
                // 40 of the row being read.
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                // The message is not written back into the uploaded workbook but into a copy
                // prefixed log_ in c:\tmp; the true passed when creating the XlsFile lets Save
                // overwrite an older log of the same name.
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Only the duplicate query has run under oTran at this point, so the rollback just
                // ends the transaction before the connection is closed.
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }

            // Everything from opening the workbook to the export is inside this try, so any
            // exception ends in the catch, which logs it, rolls back and returns false.
            try {
                // The workbook is read from c:\tmp under the bare file name, not through savePath.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                //Hay que preguntar si la primera columna
                //Si no es producto directamente lo excluimos
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto") {
                    // Cell A1 must hold exactly Clave Producto, case and spacing included; an
                    // empty A1 makes GetCellValue return null, the ToString call above throws, and
                    // the run goes to the catch instead of reaching this branch.
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    // Reloading the workbook first means the log copy holds the file as uploaded
                    // plus this one message.
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }

                //Recorrido por filas
                for (int reg = 2; reg <= flxlPartidas.RowCount; reg++) {

                    //Reiniciamos el log
                    log = 0;

                    // Data rows start at 2 because row 1 is the header, and the loop includes
                    // RowCount because FlexCel rows are 1-based. Column 1, the product key, is the
                    // only required column.
                    if (flxlPartidas.GetCellValue(reg, 1) != null) {
                        ClaveProducto = flxlPartidas.GetCellValue(reg, 1).ToString();
                    }
                    else {
                        // A missing key stops the whole import, not just this row: with RowCount 5
                        // and an empty A4, rows 2 and 3 have already gone to
                        // EjecutaSP_Importa_Producto, row 5 is never read,
                        // ExportaDatosATablaProductos still runs after the loop, and the method
                        // returns false because proce is 1.
                        flxlPartidas.SetCellValue(reg, 40, "Es necesario la Clave del producto (columna 1)");
                        // proce is the flag the final return tests, and this is the only
                        // assignment to it in the method.
                        proce = 1;
                        // log marks the current row as incomplete; it is reset to 0 at the top of
                        // every row.
                        log = 1;
                        break;
                    }

                    // Columns 2 through 36 are optional; a null cell becomes an empty string.
                    if (flxlPartidas.GetCellValue(reg, 2) != null) {
                        ClaveProducto2 = flxlPartidas.GetCellValue(reg, 2).ToString();
                    }
                    else {
                        // Assigning empty instead of skipping matters because these are instance
                        // fields: without it a blank cell would keep the value read from the
                        // previous row.
                        ClaveProducto2 = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 3) != null) {
                        Descripcion = flxlPartidas.GetCellValue(reg, 3).ToString();
                    }
                    else {
                        Descripcion = "";
                    }

                    // Every cell goes through ToString, so numeric and date cells arrive as text
                    // formatted by the current thread culture, for example 1.5 may become 1,5.
                    if (flxlPartidas.GetCellValue(reg, 4) != null) {
                        MaterialPeligroso = flxlPartidas.GetCellValue(reg, 4).ToString();
                    }
                    else {
                        MaterialPeligroso = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 5) != null) {
                        Pais = flxlPartidas.GetCellValue(reg, 5).ToString();
                    }
                    else {
                        Pais = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 6) != null) {
                        ProductoFamilia = flxlPartidas.GetCellValue(reg, 6).ToString();
                    }
                    else {
                        ProductoFamilia = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 7) != null) {
                        ProductoTipo = flxlPartidas.GetCellValue(reg, 7).ToString();
                    }
                    else {
                        ProductoTipo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 8) != null) {
                        Fabricante = flxlPartidas.GetCellValue(reg, 8).ToString();
                    }
                    else {
                        Fabricante = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 9) != null) {
                        Marca = flxlPartidas.GetCellValue(reg, 9).ToString();
                    }
                    else {
                        Marca = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 10) != null) {
                        ProductoPresentacion = flxlPartidas.GetCellValue(reg, 10).ToString();
                    }
                    else {
                        ProductoPresentacion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 11) != null) {
                        ProductoComportamiento = flxlPartidas.GetCellValue(reg, 11).ToString();
                    }
                    else {
                        ProductoComportamiento = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 12) != null) {
                        EntidadNegocio = flxlPartidas.GetCellValue(reg, 12).ToString();
                    }
                    else {
                        EntidadNegocio = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 13) != null) {
                        UnidadMedida = flxlPartidas.GetCellValue(reg, 13).ToString();
                    }
                    else {
                        UnidadMedida = "";
                    }

                    // The contents per unit, pallet and box in columns 14 to 16 are read as text
                    // like every other column; nothing here checks that they are numbers.
                    if (flxlPartidas.GetCellValue(reg, 14) != null) {
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(reg, 14).ToString();
                    }
                    else {
                        ContenidoPorUnidad = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 15) != null) {
                        ContenidoPorPallet = flxlPartidas.GetCellValue(reg, 15).ToString();
                    }
                    else {
                        ContenidoPorPallet = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 16) != null) {
                        ContenidoPorCaja = flxlPartidas.GetCellValue(reg, 16).ToString();
                    }
                    else {
                        ContenidoPorCaja = "";
                    }

                    // Net and gross weight, columns 17 and 18, are taken as text with no check
                    // that gross is not below net.
                    if (flxlPartidas.GetCellValue(reg, 17) != null) {
                        PesoNeto = flxlPartidas.GetCellValue(reg, 17).ToString();
                    }
                    else {
                        PesoNeto = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 18) != null) {
                        PesoBruto = flxlPartidas.GetCellValue(reg, 18).ToString();
                    }
                    else {
                        PesoBruto = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 19) != null) {
                        Coleccion = flxlPartidas.GetCellValue(reg, 19).ToString();
                    }
                    else {
                        Coleccion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 20) != null) {
                        SubColeccion = flxlPartidas.GetCellValue(reg, 20).ToString();
                    }
                    else {
                        SubColeccion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 21) != null) {
                        Grupo = flxlPartidas.GetCellValue(reg, 21).ToString();
                    }
                    else {
                        Grupo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 22) != null) {
                        SubGrupo = flxlPartidas.GetCellValue(reg, 22).ToString();
                    }
                    else {
                        SubGrupo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 23) != null) {
                        Temporada = flxlPartidas.GetCellValue(reg, 23).ToString();
                    }
                    else {
                        Temporada = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 24) != null) {
                        Modelo = flxlPartidas.GetCellValue(reg, 24).ToString();
                    }
                    else {
                        Modelo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 25) != null) {
                        Color = flxlPartidas.GetCellValue(reg, 25).ToString();
                    }
                    else {
                        Color = "";
                    }

                    // Ancho, Largo and Alto in columns 26 to 28 are read as text; no range or unit
                    // check is made at this point.
                    if (flxlPartidas.GetCellValue(reg, 26) != null) {
                        Ancho = flxlPartidas.GetCellValue(reg, 26).ToString();
                    }
                    else {
                        Ancho = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 27) != null) {
                        Largo = flxlPartidas.GetCellValue(reg, 27).ToString();
                    }
                    else {
                        Largo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 28) != null) {
                        Alto = flxlPartidas.GetCellValue(reg, 28).ToString();
                    }
                    else {
                        Alto = "";
                    }

                    // A UPC or EAN code stored in the sheet as a number loses its leading zeros on
                    // ToString, so 0123 arrives as 123; codes entered as text keep them.
                    if (flxlPartidas.GetCellValue(reg, 29) != null) {
                        UPC = flxlPartidas.GetCellValue(reg, 29).ToString();
                    }
                    else {
                        UPC = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 30) != null) {
                        clienteGrupo = flxlPartidas.GetCellValue(reg, 30).ToString();
                    }
                    else {
                        clienteGrupo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 31) != null) {
                        clienteGrupoValor = flxlPartidas.GetCellValue(reg, 31).ToString();
                    }
                    else {
                        clienteGrupoValor = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 32) != null) {
                        EAN = flxlPartidas.GetCellValue(reg, 32).ToString();
                    }
                    else {
                        EAN = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 33) != null) {
                        SKU = flxlPartidas.GetCellValue(reg, 33).ToString();
                    }
                    else {
                        SKU = "";
                    }

                    // Columns 34 to 36 carry an amount, its concept and the currency; the amount
                    // stays text and is not validated here.
                    if (flxlPartidas.GetCellValue(reg, 34) != null) {
                        valorDinero = flxlPartidas.GetCellValue(reg, 34).ToString();
                    }
                    else {
                        valorDinero = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 35) != null) {
                        conceptoDinero = flxlPartidas.GetCellValue(reg, 35).ToString();
                    }
                    else {
                        conceptoDinero = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 36) != null) {
                        moneda = flxlPartidas.GetCellValue(reg, 36).ToString();
                    }
                    else {
                        moneda = "";
                    }

                    //No se ejecuta el SP cuando hay falta de datos
                    if (log == 0) {
                        // Only IDPersona and the row number are passed, so the 36 values just read
                        // reach the call only through the instance fields and all of them must be
                        // assigned before it. log is set to 1 only on the path that breaks out of
                        // the loop, so every row that reaches this check is sent.
                        EjecutaSP_Importa_Producto(IDPersona, reg);
                    }
                }

                //Exportar datos a su tabla
                ExportaDatosATablaProductos(IDPersona);

            }
            catch (Exception farc) {
                // The exception text goes into row 1, column 40 and oData.Sentencia into column
                // 41; Sentencia holds the last SQL text assigned to it, the duplicate query or
                // whatever a helper set, which shows which statement was active.
                flxlPartidas.SetCellValue(1, 40, farc.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Whatever ran under oTran before the failure is undone here, after the log copy
                // has been saved.
                oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else {
            // Reached when the upload control holds no file: no name is checked and nothing is
            // logged, and the return below reports success only if proce is still 0.
            oTran.Rollback();
            odbConnection.Close();
        }
        // True means the loop never met a row without a product key; every other failure path has
        // already returned false.
        return proce == 0;
    }

    /*
     * Esto es el importador particular para DPP
     */
    public bool importaProductoRALTEVIO_DPP(String Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro) {
        // Same sequence as importaProductoRALTEVIO_BL; this reset has to come before the
        // connection setup so the fields start fresh.
        mtdInicializaValores();
        // opcion apuntando a BD
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        odbConnection.Open();
        // odbConnection and oTran are fields replaced here, so two imports running at the same
        // time on one instance would overwrite each other's connection and transaction.
        oTran = odbConnection.BeginTransaction();

        if (fuLEnt.HasFile) {
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            // As above, savePath gets the file name appended, so it must hold only the folder
            // beforehand.
            savePath += fileName;
            fuLEnt.SaveAs(savePath);

            //Traer los datos de el archivo excel
            flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

            //Validamos que el archivo no fué procesado antes
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            // The upload has already been saved by this point; the duplicate check runs afterwards
            // against melvifen_importacionProducto with quotes doubled in the name.
            DataSet tbDData = oData.GetData(odbConnection, oTran);

            // Any positive count refuses the file before any row is read.
            if (int.Parse(tbDData.Tables[0].Rows[0]["Count"].ToString()) > 0) {
                //Asignamos el mensaje de error
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                // The message goes to a log_ copy in c:\tmp, not into the uploaded workbook.
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }

            try {
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                //Hay que preguntar si la primera columna
                //Si no es producto directamente lo excluimos
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto") {
                    // A1 must equal Clave Producto exactly; an empty A1 throws in the comparison
                    // above and lands in the catch.
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }

                //Recorrido por filas
                for (int reg = 2; reg <= flxlPartidas.RowCount; reg++) {

                    //Reiniciamos el log
                    log = 0;

                    // Same row rules as the BL importer: column 1 is required, and an empty key
                    // ends the loop for all remaining rows.
                    if (flxlPartidas.GetCellValue(reg, 1) != null) {
                        ClaveProducto = flxlPartidas.GetCellValue(reg, 1).ToString();
                    }
                    else {
                        // The row-level message goes into column 40 of the row being read, not row
                        // 1.
                        flxlPartidas.SetCellValue(reg, 40, "Es necesario la Clave del producto (columna 1)");
                        // Setting proce here is what makes the final return false, even though the
                        // rows before this one were already sent.
                        proce = 1;
                        log = 1;
                        break;
                    }

                    if (flxlPartidas.GetCellValue(reg, 2) != null) {
                        ClaveProducto2 = flxlPartidas.GetCellValue(reg, 2).ToString();
                    }
                    else {
                        // Empty strings for blank optional cells keep values from leaking into the
                        // next row through the shared fields.
                        ClaveProducto2 = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 3) != null) {
                        Descripcion = flxlPartidas.GetCellValue(reg, 3).ToString();
                    }
                    else {
                        Descripcion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 4) != null) {
                        MaterialPeligroso = flxlPartidas.GetCellValue(reg, 4).ToString();
                    }
                    else {
                        MaterialPeligroso = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 5) != null) {
                        Pais = flxlPartidas.GetCellValue(reg, 5).ToString();
                    }
                    else {
                        Pais = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 6) != null) {
                        ProductoFamilia = flxlPartidas.GetCellValue(reg, 6).ToString();
                    }
                    else {
                        ProductoFamilia = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 7) != null) {
                        ProductoTipo = flxlPartidas.GetCellValue(reg, 7).ToString();
                    }
                    else {
                        ProductoTipo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 8) != null) {
                        Fabricante = flxlPartidas.GetCellValue(reg, 8).ToString();
                    }
                    else {
                        Fabricante = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 9) != null) {
                        Marca = flxlPartidas.GetCellValue(reg, 9).ToString();
                    }
                    else {
                        Marca = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 10) != null) {
                        ProductoPresentacion = flxlPartidas.GetCellValue(reg, 10).ToString();
                    }
                    else {
                        ProductoPresentacion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 11) != null) {
                        ProductoComportamiento = flxlPartidas.GetCellValue(reg, 11).ToString();
                    }
                    else {
                        ProductoComportamiento = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 12) != null) {
                        EntidadNegocio = flxlPartidas.GetCellValue(reg, 12).ToString();
                    }
                    else {
                        EntidadNegocio = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 13) != null) {
                        UnidadMedida = flxlPartidas.GetCellValue(reg, 13).ToString();
                    }
                    else {
                        UnidadMedida = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 14) != null) {
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(reg, 14).ToString();
                    }
                    else {
                        ContenidoPorUnidad = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 15) != null) {
                        ContenidoPorPallet = flxlPartidas.GetCellValue(reg, 15).ToString();
                    }
                    else {
                        ContenidoPorPallet = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 16) != null) {
                        ContenidoPorCaja = flxlPartidas.GetCellValue(reg, 16).ToString();
                    }
                    else {
                        ContenidoPorCaja = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 17) != null) {
                        PesoNeto = flxlPartidas.GetCellValue(reg, 17).ToString();
                    }
                    else {
                        PesoNeto = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 18) != null) {
                        PesoBruto = flxlPartidas.GetCellValue(reg, 18).ToString();
                    }
                    else {
                        PesoBruto = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 19) != null) {
                        Coleccion = flxlPartidas.GetCellValue(reg, 19).ToString();
                    }
                    else {
                        Coleccion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 20) != null) {
                        SubColeccion = flxlPartidas.GetCellValue(reg, 20).ToString();
                    }
                    else {
                        SubColeccion = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 21) != null) {
                        Grupo = flxlPartidas.GetCellValue(reg, 21).ToString();
                    }
                    else {
                        Grupo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 22) != null) {
                        SubGrupo = flxlPartidas.GetCellValue(reg, 22).ToString();
                    }
                    else {
                        SubGrupo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 23) != null) {
                        Temporada = flxlPartidas.GetCellValue(reg, 23).ToString();
                    }
                    else {
                        Temporada = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 24) != null) {
                        Modelo = flxlPartidas.GetCellValue(reg, 24).ToString();
                    }
                    else {
                        Modelo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 25) != null) {
                        Color = flxlPartidas.GetCellValue(reg, 25).ToString();
                    }
                    else {
                        Color = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 26) != null) {
                        Ancho = flxlPartidas.GetCellValue(reg, 26).ToString();
                    }
                    else {
                        Ancho = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 27) != null) {
                        Largo = flxlPartidas.GetCellValue(reg, 27).ToString();
                    }
                    else {
                        Largo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 28) != null) {
                        Alto = flxlPartidas.GetCellValue(reg, 28).ToString();
                    }
                    else {
                        Alto = "";
                    }

                    // Numeric UPC and EAN cells lose leading zeros on ToString, the same as in the
                    // BL importer.
                    if (flxlPartidas.GetCellValue(reg, 29) != null) {
                        UPC = flxlPartidas.GetCellValue(reg, 29).ToString();
                    }
                    else {
                        UPC = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 30) != null) {
                        clienteGrupo = flxlPartidas.GetCellValue(reg, 30).ToString();
                    }
                    else {
                        clienteGrupo = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 31) != null) {
                        clienteGrupoValor = flxlPartidas.GetCellValue(reg, 31).ToString();
                    }
                    else {
                        clienteGrupoValor = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 32) != null) {
                        EAN = flxlPartidas.GetCellValue(reg, 32).ToString();
                    }
                    else {
                        EAN = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 33) != null) {
                        SKU = flxlPartidas.GetCellValue(reg, 33).ToString();
                    }
                    else {
                        SKU = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 34) != null) {
                        valorDinero = flxlPartidas.GetCellValue(reg, 34).ToString();
                    }
                    else {
                        valorDinero = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 35) != null) {
                        conceptoDinero = flxlPartidas.GetCellValue(reg, 35).ToString();
                    }
                    else {
                        conceptoDinero = "";
                    }

                    if (flxlPartidas.GetCellValue(reg, 36) != null) {
                        moneda = flxlPartidas.GetCellValue(reg, 36).ToString();
                    }
                    else {
                        moneda = "";
                    }

                    //No se ejecuta el SP cuando hay falta de datos
                    if (log == 0) {
                        // The call gets only IDPersona and reg, so the row's values travel through
                        // the fields assigned above.
                        EjecutaSP_Importa_Producto(IDPersona, reg);
                    }
                }

                //Exportar datos a su tabla
                ExportaDatosATablaProductos(IDPersona);

            }
            catch (Exception farc) {
                // Row 1 gets the exception text in column 40 and the last SQL text in column 41
                // before the log copy is saved.
                flxlPartidas.SetCellValue(1, 40, farc.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Rolls back whatever ran under oTran for this file before closing the connection.
                oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else {
            // No file was uploaded, so the transaction is ended without any query having run under
            // it.
            oTran.Rollback();
            odbConnection.Close();
        }
        // Returns true unless a row without a product key stopped the loop.
        return proce == 0;
    }

}
