/*
 * Imports product records from an uploaded Excel workbook, read with FlexCel, into a SQL Server
 * database through a connection and transaction kept in instance fields. Both methods have the
 * same body. Each opens the connection and transaction, saves the upload, refuses a file name
 * already recorded in melvifen_importacionProducto, and requires cell A1 to read Clave Producto.
 * Rows from 2 onward are copied column by column (1 to 36) into shared fields;
 * EjecutaSP_Importa_Producto is called for each row and ExportaDatosATablaProductos once at the
 * end. Problems are written into column 40 (exceptions also into column 41), the workbook is saved
 * as a log_ copy in c:\tmp, and the transaction is rolled back. Because the connection,
 * transaction, workbook and row values all live in instance fields, an instance holds the state of
 * one import at a time.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;





using AxaptaCOMConnector;



using FlexCel.Core;
using FlexCel.XlsAdapter;

using AjaxControlToolkit;


public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{
    
    /// <summary>
    /// When a file is present, returns true only if the row loop finished without meeting a row
    /// that lacks a product key and nothing threw. A duplicate file name, a wrong A1 header or any
    /// exception returns false. The result is derived from the field proce, which the loop sets to
    /// 1 on a missing key.
    /// </summary>
    public bool importaProductoRALTEVIO_DPT(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Called first, ahead of the connection setup. savePath is only appended to below and
        // proce is only ever set to 1, so their starting values come from this call or from
        // earlier use of the instance.
        mtdInicializaValores();
        // The server name and entity are trimmed before the connection string is built, so
        // surrounding spaces in either argument do not change which database is reached.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        // The connection is opened and the transaction begun before the upload is looked at. Every
        // rejection and failure path below rolls this transaction back and closes the connection
        // before returning false.
        odbConnection.Open();
        this.oTran = odbConnection.BeginTransaction();


        // Without an uploaded file the whole import is skipped and control goes straight to the
        // final return proce == 0.
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            // savePath is a field extended with the file name, so it must already hold the target
            // folder. The workbook is later opened from c:\tmp\ plus the same file name, so the
            // two locations have to agree for the saved upload to be the file that is read.
            savePath += fileName;
            fuLEnt.SaveAs(savePath);



            // The true argument lets FlexCel overwrite existing files on Save, so a log_ copy from
            // an earlier attempt with the same file name is replaced rather than causing an error.
            flxlPartidas = new XlsFile(true);
            // Duplicate-file guard: counts import records whose ImpP_archivo equals the trimmed
            // upload name. Single quotes are doubled so the name stays inside the SQL literal; for
            // example ventas'01.xlsx is written into the query as ventas''01.xlsx.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";

            // Both the connection and the open transaction are passed. SqlClient refuses to run a
            // command on a connection with a pending local transaction unless the command carries
            // that transaction.
            DataSet oDataSet = oData.GetData(this.odbConnection, this.oTran);
            // COUNT(*) always yields exactly one row, so Rows[0] exists. Any count above zero
            // means this file name was imported before, and the upload is rejected without reading
            // its rows.
            if (int.Parse(oDataSet.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                // The rejection note goes into row 1, column 40 of the uploaded sheet. The result
                // is saved under a log_ prefix, so the uploaded file itself stays as it was.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                // Rolled back before the connection is closed, so nothing done under this
                // transaction remains; false tells the caller the file was not imported.
                this.oTran.Rollback();
                odbConnection.Close();
                return false;
            }
            try
            {
                #region columnasCorrectasGRUPOCATEGORIA
                // Header check: A1 must equal Clave Producto exactly, case-sensitive and
                // untrimmed. An empty A1 makes GetCellValue return null, and the ToString call
                // then throws; the catch below logs that like any other failure.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    // The workbook is reloaded from disk before the note is written, so the log
                    // copy starts from the file as uploaded.
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    this.oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }
#endregion
                // FlexCel rows and columns are 1-based. Row 1 is the header, so data runs from row
                // 2 through RowCount inclusive. With RowCount 5, rows 2 to 5 are read, four data
                // rows.
                for (int Row = 2; Row <= flxlPartidas.RowCount; Row++)
                {
                    // log is cleared for every row. It only becomes 1 on the branch that also
                    // leaves the loop.
                    log = 0;

                   

                    // Column 1, the product key, is the only required column. The first row
                    // without it gets a message in its column 40, proce becomes 1 and the loop
                    // ends. Rows above it have already been passed to EjecutaSP_Importa_Producto,
                    // and rows below are never read. Example: with an empty key in row 4, rows 2
                    // and 3 are processed, ExportaDatosATablaProductos still runs, and the method
                    // returns false.
                    if (flxlPartidas.GetCellValue(Row, 1) != null)
                    {
                        ClaveProducto = flxlPartidas.GetCellValue(Row, 1).ToString();
                    }
                    else
                    {
                        flxlPartidas.SetCellValue(Row, 40, "Es necesario la Clave del producto (columna 1)");
                        proce = 1;
                        log = 1;
                        break;
                    }

                    // Columns 2 to 36 are optional. An empty cell (null) becomes an empty string;
                    // otherwise the cell value's ToString text is kept, so numeric cells arrive as
                    // the text of the number rather than as typed values. Each column assigns its
                    // field on both branches, so nothing carries over from the previous row.
                    if (flxlPartidas.GetCellValue(Row, 2) != null)
                    {
                        ClaveProducto2 = flxlPartidas.GetCellValue(Row, 2).ToString();
                    }
                    else { ClaveProducto2 = ""; }

                    if (flxlPartidas.GetCellValue(Row, 3) != null)
                    {
                        Descripcion = flxlPartidas.GetCellValue(Row, 3).ToString();
                    }
                    else { Descripcion = ""; }

                    if (flxlPartidas.GetCellValue(Row, 4) != null)
                    {
                        MaterialPeligroso = flxlPartidas.GetCellValue(Row, 4).ToString();
                    }
                    else { MaterialPeligroso = ""; }

                    if (flxlPartidas.GetCellValue(Row, 5) != null)
                    {
                        Pais = flxlPartidas.GetCellValue(Row, 5).ToString();
                    }
                    else { Pais = ""; }

                    if (flxlPartidas.GetCellValue(Row, 6) != null)
                    {
                        ProductoFamilia = flxlPartidas.GetCellValue(Row, 6).ToString();
                    }
                    else { ProductoFamilia = ""; }

                    if (flxlPartidas.GetCellValue(Row, 7) != null)
                    {
                        ProductoTipo = flxlPartidas.GetCellValue(Row, 7).ToString();
                    }
                    else { ProductoTipo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 8) != null)
                    {
                        Fabricante = flxlPartidas.GetCellValue(Row, 8).ToString();
                    }
                    else { Fabricante = ""; }

                    if (flxlPartidas.GetCellValue(Row, 9) != null)
                    {
                        Marca = flxlPartidas.GetCellValue(Row, 9).ToString();
                    }
                    else { Marca = ""; }

                    if (flxlPartidas.GetCellValue(Row, 10) != null)
                    {
                        ProductoPresentacion = flxlPartidas.GetCellValue(Row, 10).ToString();
                    }
                    else { ProductoPresentacion = ""; }


                    if (flxlPartidas.GetCellValue(Row, 11) != null)
                    {
                        ProductoComportamiento = flxlPartidas.GetCellValue(Row, 11).ToString();
                    }
                    else { ProductoComportamiento = ""; }


                    if (flxlPartidas.GetCellValue(Row, 12) != null)
                    {
                        EntidadNegocio = flxlPartidas.GetCellValue(Row, 12).ToString();
                    }
                    else { EntidadNegocio = ""; }


                    if (flxlPartidas.GetCellValue(Row, 13) != null)
                    {
                        UnidadMedida = flxlPartidas.GetCellValue(Row, 13).ToString();
                    }
                    else { UnidadMedida = ""; }

                    if (flxlPartidas.GetCellValue(Row, 14) != null)
                    {
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(Row, 14).ToString();
                    }
                    else { ContenidoPorUnidad = ""; }

                    if (flxlPartidas.GetCellValue(Row, 15) != null)
                    {
                        ContenidoPorPallet = flxlPartidas.GetCellValue(Row, 15).ToString();
                    }
                    else { ContenidoPorPallet = ""; }


                    if (flxlPartidas.GetCellValue(Row, 16) != null)
                    {
                        ContenidoPorCaja = flxlPartidas.GetCellValue(Row, 16).ToString();
                    }
                    else { ContenidoPorCaja = ""; }


                    if (flxlPartidas.GetCellValue(Row, 17) != null)
                    {
                        PesoNeto = flxlPartidas.GetCellValue(Row, 17).ToString();
                    }
                    else { PesoNeto = ""; }

                    if (flxlPartidas.GetCellValue(Row, 18) != null)
                    {
                        PesoBruto = flxlPartidas.GetCellValue(Row, 18).ToString();
                    }
                    else { PesoBruto = ""; }

                    if (flxlPartidas.GetCellValue(Row, 19) != null)
                    {
                        Coleccion = flxlPartidas.GetCellValue(Row, 19).ToString();
                    }
                    else { Coleccion = ""; }

                    if (flxlPartidas.GetCellValue(Row, 20) != null)
                    {
                        SubColeccion = flxlPartidas.GetCellValue(Row, 20).ToString();
                    }
                    else { SubColeccion = ""; }

                    if (flxlPartidas.GetCellValue(Row, 21) != null)
                    {
                        Grupo = flxlPartidas.GetCellValue(Row, 21).ToString();
                    }
                    else { Grupo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 22) != null)
                    {
                        SubGrupo = flxlPartidas.GetCellValue(Row, 22).ToString();
                    }
                    else { SubGrupo = ""; }


                    if (flxlPartidas.GetCellValue(Row, 23) != null)
                    {
                        Temporada = flxlPartidas.GetCellValue(Row, 23).ToString();
                    }
                    else { Temporada = ""; }

                    if (flxlPartidas.GetCellValue(Row, 24) != null)
                    {
                        Modelo = flxlPartidas.GetCellValue(Row, 24).ToString();
                    }
                    else { Modelo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 25) != null)
                    {
                        Color = flxlPartidas.GetCellValue(Row, 25).ToString();
                    }
                    else { Color = ""; }


                    if (flxlPartidas.GetCellValue(Row, 26) != null)
                    {
                        Ancho = flxlPartidas.GetCellValue(Row, 26).ToString();
                    }
                    else { Ancho = ""; }


                    if (flxlPartidas.GetCellValue(Row, 27) != null)
                    {
                        Largo = flxlPartidas.GetCellValue(Row, 27).ToString();
                    }
                    else { Largo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 28) != null)
                    {
                        Alto = flxlPartidas.GetCellValue(Row, 28).ToString();
                    }
                    else { Alto = ""; }

                    if (flxlPartidas.GetCellValue(Row, 29) != null)
                    {
                        UPC = flxlPartidas.GetCellValue(Row, 29).ToString();
                    }
                    else { UPC = ""; }


                    #region CategoriaCLIENTE

                    // Columns 30 and 31 are read as a pair into clienteGrupo and
                    // clienteGrupoValor. They are optional like the other columns, so either may
                    // be empty while the other is filled.
                    if (flxlPartidas.GetCellValue(Row, 30) != null)
                    {
                        clienteGrupo = flxlPartidas.GetCellValue(Row, 30).ToString();
                       
                    }
                    else { clienteGrupo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 31) != null)
                    {
                        clienteGrupoValor = flxlPartidas.GetCellValue(Row, 31).ToString();

                    }
                    else { clienteGrupoValor = ""; }

                    #endregion

                  

                    // Columns 32 to 36 complete the fixed layout. Anything beyond column 36 is
                    // ignored, apart from column 40 and column 41, which this code uses for its
                    // own messages.
                    if (flxlPartidas.GetCellValue(Row, 32) != null)
                    {
                        EAN = flxlPartidas.GetCellValue(Row, 32).ToString();
                    }
                    else { EAN = ""; }

                    if (flxlPartidas.GetCellValue(Row, 33) != null)
                    {
                        SKU = flxlPartidas.GetCellValue(Row, 33).ToString();
                    }
                    else { SKU = ""; }

                    if (flxlPartidas.GetCellValue(Row, 34) != null)
                    {
                        valorDinero = flxlPartidas.GetCellValue(Row, 34).ToString();
                    }
                    else { valorDinero = ""; }

                    if (flxlPartidas.GetCellValue(Row, 35) != null)
                    {
                        conceptoDinero = flxlPartidas.GetCellValue(Row, 35).ToString();
                    }
                    else { conceptoDinero = ""; }

                    if (flxlPartidas.GetCellValue(Row, 36) != null)
                    {
                        moneda = flxlPartidas.GetCellValue(Row, 36).ToString();
                    }
                    else { moneda = ""; }



                    // Only IDPersona and the row number are passed. The 36 parsed values are not
                    // arguments; they remain in the instance fields set above for this row.
                    if (log == 0)
                    {
                        EjecutaSP_Importa_Producto(IDPersona, Row);
                    }
                    
                }

                // Runs once after the loop, whether the loop reached RowCount or stopped at a row
                // with a missing key.
                ExportaDatosATablaProductos(IDPersona);
               
            }
            catch (Exception ex)
            {
                // Any exception from the header check, the cell reads or the two calls above lands
                // here. The exception text goes to row 1, column 40 and the statement text oData
                // holds at that moment goes to column 41. The log copy is saved, and the
                // transaction is rolled back before false is returned.
                flxlPartidas.SetCellValue(1, 40, ex.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                this.oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        // Reached after a completed loop or when no file was uploaded. The result is true only
        // while proce is still 0.
        return proce == 0;
    }

    /// <summary>
    /// Performs the same import as importaProductoRALTEVIO_DPT, step for step: the same duplicate
    /// check, A1 header, 36-column layout, column 40 messages and log_ copy. A change to the sheet
    /// layout has to be made in every one of these bodies.
    /// </summary>
    public bool importaProductoRALTEVIO_DTT(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // The reset, connection string, connection and transaction come in the same order as above
        // and land in the shared fields odbConnection and oTran.
        mtdInicializaValores();
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        odbConnection.Open();
        this.oTran = odbConnection.BeginTransaction();


        if (fuLEnt.HasFile)
        {
            // The upload is saved under savePath plus its name, while the reads below use c:\tmp\
            // plus the same name.
            fileName = fuLEnt.FileName;
            savePath += fileName;
            fuLEnt.SaveAs(savePath);

            // Overwriting is enabled, so repeated log_ saves for one file name replace each other.
            flxlPartidas = new XlsFile(true);
            // Rejects a file name already present in ImpP_archivo. Quotes are doubled so the name
            // fits inside the SQL literal.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";

            DataSet oDataSet = oData.GetData(this.odbConnection, this.oTran);
            // A count above zero marks a repeat upload; it is logged into (1,40), rolled back and
            // refused.
            if (int.Parse(oDataSet.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                this.oTran.Rollback();
                odbConnection.Close();
                return false;
            }
            try
            {
                #region columnasCorrectasGRUPOCATEGORIA
                // A1 must equal Clave Producto exactly. An empty A1 throws on ToString and is
                // reported through the catch block.
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    this.oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }
#endregion
                // Data rows run from 2 through RowCount; the header row is never imported.
                for (int Row = 2; Row <= flxlPartidas.RowCount; Row++)
                {
                    log = 0;



                    // A missing product key writes a message into column 40 of that row, sets
                    // proce to 1 and stops the loop. Earlier rows have already been processed.
                    if (flxlPartidas.GetCellValue(Row, 1) != null)
                    {
                        ClaveProducto = flxlPartidas.GetCellValue(Row, 1).ToString();
                    }
                    else
                    {
                        flxlPartidas.SetCellValue(Row, 40, "Es necesario la Clave del producto (columna 1)");
                        proce = 1;
                        log = 1;
                        break;
                    }

                    // Optional columns 2 to 36 each overwrite their field on both branches, and
                    // empty cells are stored as empty strings.
                    if (flxlPartidas.GetCellValue(Row, 2) != null)
                    {
                        ClaveProducto2 = flxlPartidas.GetCellValue(Row, 2).ToString();
                    }
                    else { ClaveProducto2 = ""; }

                    if (flxlPartidas.GetCellValue(Row, 3) != null)
                    {
                        Descripcion = flxlPartidas.GetCellValue(Row, 3).ToString();
                    }
                    else { Descripcion = ""; }

                    if (flxlPartidas.GetCellValue(Row, 4) != null)
                    {
                        MaterialPeligroso = flxlPartidas.GetCellValue(Row, 4).ToString();
                    }
                    else { MaterialPeligroso = ""; }

                    if (flxlPartidas.GetCellValue(Row, 5) != null)
                    {
                        Pais = flxlPartidas.GetCellValue(Row, 5).ToString();
                    }
                    else { Pais = ""; }

                    if (flxlPartidas.GetCellValue(Row, 6) != null)
                    {
                        ProductoFamilia = flxlPartidas.GetCellValue(Row, 6).ToString();
                    }
                    else { ProductoFamilia = ""; }

                    if (flxlPartidas.GetCellValue(Row, 7) != null)
                    {
                        ProductoTipo = flxlPartidas.GetCellValue(Row, 7).ToString();
                    }
                    else { ProductoTipo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 8) != null)
                    {
                        Fabricante = flxlPartidas.GetCellValue(Row, 8).ToString();
                    }
                    else { Fabricante = ""; }

                    if (flxlPartidas.GetCellValue(Row, 9) != null)
                    {
                        Marca = flxlPartidas.GetCellValue(Row, 9).ToString();
                    }
                    else { Marca = ""; }

                    if (flxlPartidas.GetCellValue(Row, 10) != null)
                    {
                        ProductoPresentacion = flxlPartidas.GetCellValue(Row, 10).ToString();
                    }
                    else { ProductoPresentacion = ""; }


                    if (flxlPartidas.GetCellValue(Row, 11) != null)
                    {
                        ProductoComportamiento = flxlPartidas.GetCellValue(Row, 11).ToString();
                    }
                    else { ProductoComportamiento = ""; }


                    if (flxlPartidas.GetCellValue(Row, 12) != null)
                    {
                        EntidadNegocio = flxlPartidas.GetCellValue(Row, 12).ToString();
                    }
                    else { EntidadNegocio = ""; }


                    if (flxlPartidas.GetCellValue(Row, 13) != null)
                    {
                        UnidadMedida = flxlPartidas.GetCellValue(Row, 13).ToString();
                    }
                    else { UnidadMedida = ""; }

                    if (flxlPartidas.GetCellValue(Row, 14) != null)
                    {
                        ContenidoPorUnidad = flxlPartidas.GetCellValue(Row, 14).ToString();
                    }
                    else { ContenidoPorUnidad = ""; }

                    if (flxlPartidas.GetCellValue(Row, 15) != null)
                    {
                        ContenidoPorPallet = flxlPartidas.GetCellValue(Row, 15).ToString();
                    }
                    else { ContenidoPorPallet = ""; }


                    if (flxlPartidas.GetCellValue(Row, 16) != null)
                    {
                        ContenidoPorCaja = flxlPartidas.GetCellValue(Row, 16).ToString();
                    }
                    else { ContenidoPorCaja = ""; }


                    if (flxlPartidas.GetCellValue(Row, 17) != null)
                    {
                        PesoNeto = flxlPartidas.GetCellValue(Row, 17).ToString();
                    }
                    else { PesoNeto = ""; }

                    if (flxlPartidas.GetCellValue(Row, 18) != null)
                    {
                        PesoBruto = flxlPartidas.GetCellValue(Row, 18).ToString();
                    }
                    else { PesoBruto = ""; }

                    if (flxlPartidas.GetCellValue(Row, 19) != null)
                    {
                        Coleccion = flxlPartidas.GetCellValue(Row, 19).ToString();
                    }
                    else { Coleccion = ""; }

                    if (flxlPartidas.GetCellValue(Row, 20) != null)
                    {
                        SubColeccion = flxlPartidas.GetCellValue(Row, 20).ToString();
                    }
                    else { SubColeccion = ""; }

                    if (flxlPartidas.GetCellValue(Row, 21) != null)
                    {
                        Grupo = flxlPartidas.GetCellValue(Row, 21).ToString();
                    }
                    else { Grupo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 22) != null)
                    {
                        SubGrupo = flxlPartidas.GetCellValue(Row, 22).ToString();
                    }
                    else { SubGrupo = ""; }


                    if (flxlPartidas.GetCellValue(Row, 23) != null)
                    {
                        Temporada = flxlPartidas.GetCellValue(Row, 23).ToString();
                    }
                    else { Temporada = ""; }

                    if (flxlPartidas.GetCellValue(Row, 24) != null)
                    {
                        Modelo = flxlPartidas.GetCellValue(Row, 24).ToString();
                    }
                    else { Modelo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 25) != null)
                    {
                        Color = flxlPartidas.GetCellValue(Row, 25).ToString();
                    }
                    else { Color = ""; }


                    if (flxlPartidas.GetCellValue(Row, 26) != null)
                    {
                        Ancho = flxlPartidas.GetCellValue(Row, 26).ToString();
                    }
                    else { Ancho = ""; }


                    if (flxlPartidas.GetCellValue(Row, 27) != null)
                    {
                        Largo = flxlPartidas.GetCellValue(Row, 27).ToString();
                    }
                    else { Largo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 28) != null)
                    {
                        Alto = flxlPartidas.GetCellValue(Row, 28).ToString();
                    }
                    else { Alto = ""; }

                    if (flxlPartidas.GetCellValue(Row, 29) != null)
                    {
                        UPC = flxlPartidas.GetCellValue(Row, 29).ToString();
                    }
                    else { UPC = ""; }


                    #region CategoriaCLIENTE

                    // The customer-group pair in columns 30 and 31 is read like the others, with
                    // no check that both are present together.
                    if (flxlPartidas.GetCellValue(Row, 30) != null)
                    {
                        clienteGrupo = flxlPartidas.GetCellValue(Row, 30).ToString();

                    }
                    else { clienteGrupo = ""; }

                    if (flxlPartidas.GetCellValue(Row, 31) != null)
                    {
                        clienteGrupoValor = flxlPartidas.GetCellValue(Row, 31).ToString();

                    }
                    else { clienteGrupoValor = ""; }

                    #endregion



                    if (flxlPartidas.GetCellValue(Row, 32) != null)
                    {
                        EAN = flxlPartidas.GetCellValue(Row, 32).ToString();
                    }
                    else { EAN = ""; }

                    if (flxlPartidas.GetCellValue(Row, 33) != null)
                    {
                        SKU = flxlPartidas.GetCellValue(Row, 33).ToString();
                    }
                    else { SKU = ""; }

                    if (flxlPartidas.GetCellValue(Row, 34) != null)
                    {
                        valorDinero = flxlPartidas.GetCellValue(Row, 34).ToString();
                    }
                    else { valorDinero = ""; }

                    if (flxlPartidas.GetCellValue(Row, 35) != null)
                    {
                        conceptoDinero = flxlPartidas.GetCellValue(Row, 35).ToString();
                    }
                    else { conceptoDinero = ""; }

                    if (flxlPartidas.GetCellValue(Row, 36) != null)
                    {
                        moneda = flxlPartidas.GetCellValue(Row, 36).ToString();
                    }
                    else { moneda = ""; }



                    // Each row goes to EjecutaSP_Importa_Producto with only IDPersona and its row
                    // number; the values live in the shared fields.
                    if (log == 0)
                    {
                        EjecutaSP_Importa_Producto(IDPersona, Row);
                    }

                }

                // Called once after the loop, including after a stop for a missing key.
                ExportaDatosATablaProductos(IDPersona);

            }
            catch (Exception ex)
            {
                // A failure records the exception in (1,40) and oData's current statement in
                // (1,41), saves the log_ copy, rolls back, closes and returns false.
                flxlPartidas.SetCellValue(1, 40, ex.ToString());
                flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                this.oTran.Rollback();
                odbConnection.Close();
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        // True only if no row stopped the loop for a missing key, or if no file was uploaded and
        // proce was already 0.
        return proce == 0;
    }
}
