/*
 * Imports product records from an uploaded Excel workbook through FlexCel into the database. A
 * SqlConnection and transaction are held in the class's shared fields. Both methods run the same
 * sequence: open the connection and transaction, save the upload, reject a file name already in
 * melvifen_importacionProducto, and require A1 to read Clave Producto. Each data row's 36 columns
 * are loaded into fields before EjecutaSP_Importa_Producto is called with the row number, and
 * ExportaDatosATablaProductos follows the loop. Rejections and exceptions are written into the
 * sheet's column 40 (and 41), saved as a log_ copy under c:\tmp, and the transaction is rolled
 * back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using System.Net.Mail;
using FlexCel.Core;

using FlexCel.XlsAdapter;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;

	
public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns false for a repeated file name, a wrong A1 header or any exception. Otherwise it
    /// returns whether proce is still 0, which is false once a row without a product key has
    /// stopped the loop. The row values are kept in instance fields, not returned.
    /// </summary>
    public bool importaProductoRALTEVIO_EC(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Runs before anything else. Fields such as savePath and proce are not set to a starting
        // value anywhere below, so they hold what this call or an earlier call on the instance
        // left in them.
        mtdInicializaValores();
         

        // Builds the connection string from the trimmed server and entity arguments; surrounding
        // spaces are removed before the lookup.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new SqlConnection(str_cnx);
        odbConnection.Open();
        // The transaction is begun before the upload is inspected. The rejection and exception
        // paths below each roll it back and then close the connection.
        oTran = odbConnection.BeginTransaction();
        // Receives only the result of the duplicate-file query.
        DataSet t;



        // No uploaded file means no import at all; execution jumps to the final return of proce ==
        // 0.
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            // savePath must already end in a folder separator, because the file name is simply
            // appended to it. The workbook is read back from c:\tmp\ with the same name.
            savePath += fileName;
            fuLEnt.SaveAs(savePath);
            // true allows Save to overwrite an existing file, so an older log_ copy with this name
            // does not block a new one.
            flxlPartidas = new XlsFile(true);
            // Counts earlier imports recorded under this exact file name. Trimming plus doubled
            // single quotes keep the name a single SQL literal, so a name like a'b.xlsx is queried
            // as a''b.xlsx.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            // Runs on the open connection inside the transaction. SqlClient requires a command on
            // a connection with a pending local transaction to carry that transaction.
            t = oData.GetData(odbConnection, oTran);
            // COUNT(*) always returns one row. Any value above zero means this file was processed
            // before.
            if (int.Parse(t.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                // The message goes into row 1, column 40 and the workbook is saved as log_ plus
                // the file name, so the uploaded file on disk is not altered.
                flxlPartidas.Open(@"c:\tmp\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                // The rollback comes before the close, and false reports the refusal to the
                // caller.
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }
            try
            {
                // The header cell must equal Clave Producto exactly. An empty A1 returns null
                // here, and ToString then throws into the catch block, which logs it.
                flxlPartidas.Open(@"c:\tmp\" + fileName);
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    flxlPartidas.Open(@"c:\tmp\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }
                // FlexCel indexes rows from 1, and row 1 holds the header, so i runs over rows 2
                // through RowCount. A sheet with only the header row skips the loop and goes
                // straight to ExportaDatosATablaProductos.
                for (int i = 2; i <= flxlPartidas.RowCount; i++)
                {

                    // Cleared per row; it is set to 1 only together with the break below.
                    log = 0;
                    // Column 1 is required. The first row without a key gets a message in its
                    // column 40, proce is set to 1 and the loop ends. Rows already processed stay
                    // processed, later rows are never read, and the method returns false after
                    // ExportaDatosATablaProductos runs.
                    if (flxlPartidas.GetCellValue(i, 1) != null)
                        ClaveProducto = flxlPartidas.GetCellValue(i,1).ToString();
                    else
                    {
                        flxlPartidas.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                        proce = 1;
                        log = 1;
                        break;
                    }
                    // Columns 2 to 36 are optional. An empty cell gives an empty string, anything
                    // else its ToString text. Each field is assigned on both branches, so a blank
                    // cell clears the value left from the previous row.
                    if (flxlPartidas.GetCellValue(i, 2) != null)
                        ClaveProducto2 = flxlPartidas.GetCellValue(i,2).ToString();
                    else
                        ClaveProducto2 = "";

                    if (flxlPartidas.GetCellValue(i, 3) != null)
                        Descripcion = flxlPartidas.GetCellValue(i,3).ToString();
                    else
                        Descripcion = "";

                    if (flxlPartidas.GetCellValue(i, 4) != null)
                        MaterialPeligroso = flxlPartidas.GetCellValue(i,4).ToString();
                    else
                        MaterialPeligroso = "";

                    if (flxlPartidas.GetCellValue(i, 5) != null)
                        Pais = flxlPartidas.GetCellValue(i,5).ToString();
                    else
                        Pais = "";

                    if (flxlPartidas.GetCellValue(i, 6) != null)
                        ProductoFamilia = flxlPartidas.GetCellValue(i,6).ToString();
                    else
                        ProductoFamilia = "";

                    if (flxlPartidas.GetCellValue(i, 7) != null)
                        ProductoTipo = flxlPartidas.GetCellValue(i,7).ToString();
                    else
                        ProductoTipo = "";

                    if (flxlPartidas.GetCellValue(i, 8) != null)
                        Fabricante = flxlPartidas.GetCellValue(i,8).ToString();
                    else
                        Fabricante = "";

                    if (flxlPartidas.GetCellValue(i, 9) != null)
                        Marca = flxlPartidas.GetCellValue(i,9).ToString();
                    else
                        Marca = "";

                    if (flxlPartidas.GetCellValue(i, 10) != null)
                        ProductoPresentacion = flxlPartidas.GetCellValue(i,10).ToString();
                    else
                        ProductoPresentacion = "";

                    if (flxlPartidas.GetCellValue(i, 11) != null)
                        ProductoComportamiento = flxlPartidas.GetCellValue(i,11).ToString();
                    else
                        ProductoComportamiento = "";

                    if (flxlPartidas.GetCellValue(i, 12) != null)
                        EntidadNegocio = flxlPartidas.GetCellValue(i,12).ToString();
                    else
                        EntidadNegocio = "";

                    if (flxlPartidas.GetCellValue(i, 13) != null)
                        UnidadMedida = flxlPartidas.GetCellValue(i,13).ToString();
                    else
                        UnidadMedida = "";

                    if (flxlPartidas.GetCellValue(i, 14) != null)
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(i,14).ToString();
                    else
                        ContenidoPorUnidad = "";

                    if (flxlPartidas.GetCellValue(i, 15) != null)
                        ContenidoPorPallet = flxlPartidas.GetCellValue(i,15).ToString();
                    else
                        ContenidoPorPallet = "";

                    if (flxlPartidas.GetCellValue(i, 16) != null)
                        ContenidoPorCaja = flxlPartidas.GetCellValue(i,16).ToString();
                    else
                        ContenidoPorCaja = "";

                    if (flxlPartidas.GetCellValue(i, 17) != null)
                        PesoNeto = flxlPartidas.GetCellValue(i,17).ToString();
                    else
                        PesoNeto = "";

                    if (flxlPartidas.GetCellValue(i, 18) != null)
                        PesoBruto = flxlPartidas.GetCellValue(i,18).ToString();
                    else
                        PesoBruto = "";

                    if (flxlPartidas.GetCellValue(i, 19) != null)
                        Coleccion = flxlPartidas.GetCellValue(i,19).ToString();
                    else
                        Coleccion = "";

                    if (flxlPartidas.GetCellValue(i, 20) != null)
                        SubColeccion = flxlPartidas.GetCellValue(i,20).ToString();
                    else
                        SubColeccion = "";

                    if (flxlPartidas.GetCellValue(i, 21) != null)
                        Grupo = flxlPartidas.GetCellValue(i,21).ToString();
                    else
                        Grupo = "";

                   
                    if (flxlPartidas.GetCellValue(i, 22) != null)
                        SubGrupo = flxlPartidas.GetCellValue(i,22).ToString();
                    else
                        SubGrupo = "";

                    if (flxlPartidas.GetCellValue(i, 23) != null)
                        Temporada = flxlPartidas.GetCellValue(i,23).ToString();
                    else
                        Temporada = "";

                    if (flxlPartidas.GetCellValue(i, 24) != null)
                        Modelo = flxlPartidas.GetCellValue(i,24).ToString();
                    else
                        Modelo = "";

                    if (flxlPartidas.GetCellValue(i, 25) != null)
                        Color = flxlPartidas.GetCellValue(i,25).ToString();
                    else
                        Color = "";

                    if (flxlPartidas.GetCellValue(i, 26) != null)
                        Ancho = flxlPartidas.GetCellValue(i,26).ToString();
                    else
                        Ancho = "";

                    if (flxlPartidas.GetCellValue(i, 27) != null)
                        Largo = flxlPartidas.GetCellValue(i,27).ToString();
                    else
                        Largo = "";

                    if (flxlPartidas.GetCellValue(i, 28) != null)
                        Alto = flxlPartidas.GetCellValue(i,28).ToString();
                    else
                        Alto = "";

                    if (flxlPartidas.GetCellValue(i, 29) != null)
                        UPC = flxlPartidas.GetCellValue(i,29).ToString();
                    else
                        UPC = "";

                    // Columns 30 and 31 fill clienteGrupo and clienteGrupoValor independently;
                    // neither requires the other.
                    if (flxlPartidas.GetCellValue(i, 30) != null)
                        clienteGrupo = flxlPartidas.GetCellValue(i,30).ToString();
                    else
                        clienteGrupo = "";

                    if (flxlPartidas.GetCellValue(i, 31) != null)
                        clienteGrupoValor = flxlPartidas.GetCellValue(i,31).ToString();
                    else
                        clienteGrupoValor = "";

                    if (flxlPartidas.GetCellValue(i, 32) != null)
                        EAN = flxlPartidas.GetCellValue(i,32).ToString();
                    else
                        EAN = "";

                    if (flxlPartidas.GetCellValue(i, 33) != null)
                        SKU = flxlPartidas.GetCellValue(i,33).ToString();
                    else
                        SKU = "";

                    if (flxlPartidas.GetCellValue(i, 34) != null)
                        valorDinero = flxlPartidas.GetCellValue(i,34).ToString();
                    else
                        valorDinero = "";

                    if (flxlPartidas.GetCellValue(i, 35) != null)
                        conceptoDinero = flxlPartidas.GetCellValue(i,35).ToString();
                    else
                        conceptoDinero = "";

                    if (flxlPartidas.GetCellValue(i, 36) != null)
                        moneda = flxlPartidas.GetCellValue(i,36).ToString();
                    else
                        moneda = "";



                    // EjecutaSP_Importa_Producto receives IDPersona and the row index only. The
                    // parsed cell values are not passed and remain in the instance fields filled
                    // above.
                    if (log == 0)
                    {
                        EjecutaSP_Importa_Producto(IDPersona, i);
                    }

                }

                // Runs once per upload after the loop, whether every row was read or a missing key
                // ended it early.
                ExportaDatosATablaProductos(IDPersona);



            }

            catch (Exception ex)
            {
                // Exceptions from the header check, the cell reads or either import call are
                // caught here. The text goes to (1,40), oData's current statement to (1,41), the
                // log_ copy is saved, and the transaction is rolled back before the connection
                // closes.
                flxlPartidas.SetCellValue(1, 40, ex.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
         }
            // Reached after a finished loop or with no upload; true only while proce remains 0.
            return proce == 0;
    }

    /// <summary>
    /// Performs the same import as importaProductoRALTEVIO_EC, with identical checks, column layout
    /// and logging. A change to the expected columns has to be repeated in each such body.
    /// </summary>
    public bool importaProductoADS(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Runs first, as in the other import methods, before the connection and before savePath
        // and proce are used.
        mtdInicializaValores();


        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new SqlConnection(str_cnx);
        odbConnection.Open();
        oTran = odbConnection.BeginTransaction();
        DataSet t;

        // Without an uploaded file, the method skips the import and returns proce == 0.
        if (fuLEnt.HasFile)
        {

            fileName = fuLEnt.FileName;
            // The file name is appended to savePath for saving, while the workbook is opened from
            // c:\tmp\ under the same name.
            savePath += fileName;
            fuLEnt.SaveAs(savePath);

            // Overwriting is allowed, so saving the log_ copy replaces an older one.
            flxlPartidas = new XlsFile(true);
            // Duplicate check on ImpP_archivo with the trimmed name; doubled quotes keep it one
            // SQL literal.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            t = oData.GetData(odbConnection, oTran);
            // Exactly one count row comes back; a count above zero refuses the file after logging
            // into (1,40) and rolling back.
            if (int.Parse(t.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                flxlPartidas.Open(@"c:\tmp\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }
            try
            {
                // The upload is read from c:\tmp\ by file name for the header check and the row
                // loop.
                flxlPartidas.Open(@"c:\tmp\" + fileName);
                // A1 must read Clave Producto exactly. A null A1 throws on ToString and is logged
                // by the catch.
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    flxlPartidas.Open(@"c:\tmp\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }
                // Rows 2 through RowCount are data; the header row is skipped.
                for (int i=2;i<= flxlPartidas.RowCount;i++)
                {

                    log = 0;
                    // A missing key stops the loop after marking column 40 and setting proce to 1.
                    // Rows before it are already processed.
                    if (flxlPartidas.GetCellValue(i, 1) != null)
                        ClaveProducto = flxlPartidas.GetCellValue(i,1).ToString();
                    else
                    {
                        flxlPartidas.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                        proce = 1;
                        log = 1;
                        break;
                    }
                    // Optional columns default to empty strings and overwrite their field on every
                    // row.
                    if (flxlPartidas.GetCellValue(i, 2) != null)
                        ClaveProducto2 = flxlPartidas.GetCellValue(i,2).ToString();
                    else
                        ClaveProducto2 = "";

                    if (flxlPartidas.GetCellValue(i, 3) != null)
                        Descripcion = flxlPartidas.GetCellValue(i,3).ToString();
                    else
                        Descripcion = "";

                    if (flxlPartidas.GetCellValue(i, 4) != null)
                        MaterialPeligroso = flxlPartidas.GetCellValue(i,4).ToString();
                    else
                        MaterialPeligroso = "";

                    if (flxlPartidas.GetCellValue(i, 5) != null)
                        Pais = flxlPartidas.GetCellValue(i,5).ToString();
                    else
                        Pais = "";

                    if (flxlPartidas.GetCellValue(i, 6) != null)
                        ProductoFamilia = flxlPartidas.GetCellValue(i,6).ToString();
                    else
                        ProductoFamilia = "";

                    if (flxlPartidas.GetCellValue(i, 7) != null)
                        ProductoTipo = flxlPartidas.GetCellValue(i,7).ToString();
                    else
                        ProductoTipo = "";

                    if (flxlPartidas.GetCellValue(i, 8) != null)
                        Fabricante = flxlPartidas.GetCellValue(i,8).ToString();
                    else
                        Fabricante = "";

                    if (flxlPartidas.GetCellValue(i, 9) != null)
                        Marca = flxlPartidas.GetCellValue(i,9).ToString();
                    else
                        Marca = "";

                    if (flxlPartidas.GetCellValue(i, 10) != null)
                        ProductoPresentacion = flxlPartidas.GetCellValue(i,10).ToString();
                    else
                        ProductoPresentacion = "";

                    if (flxlPartidas.GetCellValue(i, 11) != null)
                        ProductoComportamiento = flxlPartidas.GetCellValue(i,11).ToString();
                    else
                        ProductoComportamiento = "";

                    if (flxlPartidas.GetCellValue(i, 12) != null)
                        EntidadNegocio = flxlPartidas.GetCellValue(i,12).ToString();
                    else
                        EntidadNegocio = "";

                    if (flxlPartidas.GetCellValue(i, 13) != null)
                        UnidadMedida = flxlPartidas.GetCellValue(i,13).ToString();
                    else
                        UnidadMedida = "";

                    if (flxlPartidas.GetCellValue(i, 14) != null)
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(i,14).ToString();
                    else
                        ContenidoPorUnidad = "";

                    if (flxlPartidas.GetCellValue(i, 15) != null)
                        ContenidoPorPallet = flxlPartidas.GetCellValue(i,15).ToString();
                    else
                        ContenidoPorPallet = "";

                    if (flxlPartidas.GetCellValue(i, 16) != null)
                        ContenidoPorCaja = flxlPartidas.GetCellValue(i,16).ToString();
                    else
                        ContenidoPorCaja = "";

                    if (flxlPartidas.GetCellValue(i, 17) != null)
                        PesoNeto = flxlPartidas.GetCellValue(i,17).ToString();
                    else
                        PesoNeto = "";

                    if (flxlPartidas.GetCellValue(i, 18) != null)
                        PesoBruto = flxlPartidas.GetCellValue(i,18).ToString();
                    else
                        PesoBruto = "";

                    if (flxlPartidas.GetCellValue(i, 19) != null)
                        Coleccion = flxlPartidas.GetCellValue(i,19).ToString();
                    else
                        Coleccion = "";

                    if (flxlPartidas.GetCellValue(i, 20) != null)
                        SubColeccion = flxlPartidas.GetCellValue(i,20).ToString();
                    else
                        SubColeccion = "";

                    if (flxlPartidas.GetCellValue(i, 21) != null)
                        Grupo = flxlPartidas.GetCellValue(i,21).ToString();
                    else
                        Grupo = "";


                    if (flxlPartidas.GetCellValue(i, 22) != null)
                        SubGrupo = flxlPartidas.GetCellValue(i,22).ToString();
                    else
                        SubGrupo = "";

                    if (flxlPartidas.GetCellValue(i, 23) != null)
                        Temporada = flxlPartidas.GetCellValue(i,23).ToString();
                    else
                        Temporada = "";

                    if (flxlPartidas.GetCellValue(i, 24) != null)
                        Modelo = flxlPartidas.GetCellValue(i,24).ToString();
                    else
                        Modelo = "";

                    if (flxlPartidas.GetCellValue(i, 25) != null)
                        Color = flxlPartidas.GetCellValue(i,25).ToString();
                    else
                        Color = "";

                    if (flxlPartidas.GetCellValue(i, 26) != null)
                        Ancho = flxlPartidas.GetCellValue(i,26).ToString();
                    else
                        Ancho = "";

                    if (flxlPartidas.GetCellValue(i, 27) != null)
                        Largo = flxlPartidas.GetCellValue(i,27).ToString();
                    else
                        Largo = "";

                    if (flxlPartidas.GetCellValue(i, 28) != null)
                        Alto = flxlPartidas.GetCellValue(i,28).ToString();
                    else
                        Alto = "";

                    if (flxlPartidas.GetCellValue(i, 29) != null)
                        UPC = flxlPartidas.GetCellValue(i,29).ToString();
                    else
                        UPC = "";

                    if (flxlPartidas.GetCellValue(i, 30) != null)
                        clienteGrupo = flxlPartidas.GetCellValue(i,30).ToString();
                    else
                        clienteGrupo = "";

                    if (flxlPartidas.GetCellValue(i, 31) != null)
                        clienteGrupoValor = flxlPartidas.GetCellValue(i,31).ToString();
                    else
                        clienteGrupoValor = "";

                    if (flxlPartidas.GetCellValue(i, 32) != null)
                        EAN = flxlPartidas.GetCellValue(i,32).ToString();
                    else
                        EAN = "";

                    if (flxlPartidas.GetCellValue(i, 33) != null)
                        SKU = flxlPartidas.GetCellValue(i,33).ToString();
                    else
                        SKU = "";

                    if (flxlPartidas.GetCellValue(i, 34) != null)
                        valorDinero = flxlPartidas.GetCellValue(i,34).ToString();
                    else
                        valorDinero = "";

                    if (flxlPartidas.GetCellValue(i, 35) != null)
                        conceptoDinero = flxlPartidas.GetCellValue(i,35).ToString();
                    else
                        conceptoDinero = "";

                    if (flxlPartidas.GetCellValue(i, 36) != null)
                        moneda = flxlPartidas.GetCellValue(i,36).ToString();
                    else
                        moneda = "";



                    // Only IDPersona and the row index are passed; the values sit in the shared
                    // fields.
                    if (log == 0)
                    {
                        EjecutaSP_Importa_Producto(IDPersona, i);
                    }

                }

                // Called once, after the loop ends for either reason.
                ExportaDatosATablaProductos(IDPersona);



            }

            catch (Exception ex)
            {
                // A failure writes the exception into (1,40) and the current statement into
                // (1,41), saves the log_ copy, rolls back and returns false.
                flxlPartidas.SetCellValue(1, 40, ex.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
         }
         // True only if no row lacked a product key, or if there was no upload and proce was
         // already 0.
         return proce == 0;
    }
}
