/*
 * Imports a spreadsheet of inbound shipment lines and turns it into an entry order, writing a
 * status copy of the sheet back to disk. OrdenDeEntradaArchivoMIBELIXTPE saves the upload, rejects
 * a file whose name is already in melvifen_importacioncab, checks two header cells, then sends
 * each complete row to sp_MELVIFEN_importacionAsn and puts a per-row status in column 50. If no
 * row failed, sp_MELVIFEN_GeneraOrdenEntradaImp builds the order. Every database call shares one
 * connection and one transaction, which is committed only on full success and rolled back on every
 * other path. ValidarNumeroSql guards the values that are placed into SQL text without quotes.
 */
using System;
using Microsoft.VisualBasic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Returns the input unchanged when it parses as a double under invariant culture, otherwise
    /// the literal NULL, so the result can be put into SQL text without quotes. Examples: "12.5"
    /// gives "12.5", while "12,5" and "abc" give "NULL", because NumberStyles.Float has no
    /// thousands separator. The original string is returned, not the parsed number, so leading or
    /// trailing spaces that Float accepts are kept.
    /// </summary>
    private static string ValidarNumeroSql(string valor)
    {
        double numero;
        return double.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out numero) ? valor : "NULL";
    }

    /// <summary>
    /// Returns true only when the entry order was generated and the transaction committed. Every
    /// false result comes with a rollback and a closed connection, and in most cases with a log_
    /// copy of the sheet in c:\tmp holding the messages. Server_MapPath, oPagina, id_entidad and
    /// almacen are not read in the body shown.
    /// </summary>
    public Boolean OrdenDeEntradaArchivoMIBELIXTPE(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Row fields live outside the loop and carry over between rows. Optional columns are reset
        // to "" when empty. A missing required column keeps the previous row's value, but that row
        // is never sent to the database because ContadorVacio is set.
        string almacen_ = ""; string ServicioExterno = ""; string Referencia = ""; string factura = ""; string REremision = "";
        string ReferenciaEmbarque = ""; string ID_Producto = ""; string ID_Traficking = ""; string serie_producto = ""; string CB_Producto = ""; string id_unidad = ""; string id_uni_control = ""; string id_uni_Logi = ""; string id_uni_importe = "";
        string id_uni_venta = ""; string Cantrecibida = ""; string id_uni_medida = ""; string p1_CajasMaster = ""; string P1_CajasInner = ""; string P1_PorProdsxMaster = ""; string P1_PorProdsxInner = ""; string P1_PorProdsxUnimed = ""; string FechaExp = ""; string lote = ""; string cantidad = "";
        string ubicacion = ""; string P2_Traficking = ""; string P2_CajasInner = ""; string P2_PorProdsxMaster = ""; string P2_PorProdsxInner = ""; string P2_PorProdsxUnimed = ""; string fechaexp2 = ""; string lote2 = ""; string cantidad2 = ""; string p3_Traficking = ""; string serieproducto = "";
        string ubicacion2 = ""; string procedencia = ""; string dato39 = ""; string dato40 = ""; string serieFabrica = "";

        System.Data.DataSet ds2 = new System.Data.DataSet();
        // The upload is saved here under its own file name. The status copy uses the same name
        // with a log_ prefix.
        String Archivo = "c:\\tmp\\";
        string nombreArchivo = "";
        string linea = "";
        // Per-row flag: 1 means a required column was missing, so the row is skipped. It is reset
        // at the start of each row.
        int ContadorVacio = 0;
        // File-wide flag that is never reset. One bad or rejected row stops the order from being
        // generated and rolls back every row already imported.
        int lineaError = 0;
        int Bandera = 0;
        int conte = 0;
        // Counts rows whose column 1 is empty. It is reset only when a non-empty row has a value
        // in any of columns 26 to 41, so the count is not strictly of consecutive blank rows.
        int linvacio = 0;
        // Column that receives status and error text, both in row 1 for the whole file and in each
        // data row. The catch block also uses the next column, 51.
        int limite = 50;

        // str_cnx is assigned here and is not declared in this method. The connection and
        // transaction open before the upload is checked, so the no-file branch must also roll back
        // and close.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection cnx = new System.Data.SqlClient.SqlConnection(str_cnx);
        cnx.Open();
        System.Data.IDbTransaction trans;
        trans = cnx.BeginTransaction();

        // Without an uploaded file the method goes straight to rollback and returns false, and no
        // log is written.
        if (fuLEnt.HasFile)
        {
            string nombreArchivoTemp = System.IO.Path.GetFileName(fuLEnt.FileName);
            Archivo = Archivo + nombreArchivoTemp;
            // The saved copy is what FlexCel opens below, so later reads see the uploaded
            // contents.
            fuLEnt.SaveAs(Archivo);

            XlsFile xls = new XlsFile(true);
            // Duplicate detection compares only the file name, so the same data uploaded under a
            // new name passes this check.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscaparTextoSql(nombreArchivoTemp.ToString().Trim()) + "'";
            System.Data.DataSet dsTemp1 = oData.GetData(cnx, trans);

            // The rejection message goes into row 1 and is saved as the log copy before the method
            // returns false.
            if (dsTemp1.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + nombreArchivoTemp);
                xls.SetCellValue(1, limite, "Anteriormente ya fue procesado este archivo");

                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                trans.Rollback();
                cnx.Close();
                return false;
            }

            //Validar archivo con formato correcto
            try
            {
                // Header validation runs inside the try. If header cell (1,1) is empty, ToString()
                // throws and the catch block records the exception in the log.
                xls.Open("c:\\tmp\\" + nombreArchivoTemp);
                conte = 1;

                // The sheet must start with the expected column 1 caption. Otherwise row 1 column
                // 50 is marked, the log is saved and the method returns false.
                if (xls.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls.Open("c:\\tmp\\" + nombreArchivoTemp);
                    xls.SetCellValue(1, 50, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + nombreArchivoTemp);
                    trans.Rollback();
                    cnx.Close();

                    return false;
                }

                // The last expected caption is checked at column 41, the final column read for
                // each row.
                if (xls.GetCellValue(1, 41).ToString() != "Serie Fabrica")
                {
                    xls.Open("c:\\tmp\\" + nombreArchivoTemp);
                    xls.SetCellValue(1, 50, "Archivo con formato incorrecto en la columna 35");
                    xls.Save("c:\\tmp\\log_" + nombreArchivoTemp);
                    trans.Rollback();
                    cnx.Close();

                    return false;
                }

                // Data starts at row 2. RowCount bounds the loop, and the blank-row counter can
                // end it earlier.
                for (int fila = 2; fila <= xls.RowCount; fila++)
                {
                    ContadorVacio = 0;

                    // An empty column 1 marks the row as blank. When ten blanks have already been
                    // counted, the next blank stops the scan. For example, ten blank rows followed
                    // by an eleventh blank row break the loop at the eleventh.
                    if (xls.GetCellValue(fila, 1) == null)
                    {
                        if (linvacio == 10)
                            break;

                        linvacio++;
                    }
                    else
                    {
                        //-----------------------------------------------------------------------
                        //--Datos embarque-----------------------------------------------
                        if (xls.GetCellValue(fila, 1) != null)
                            ServicioExterno = xls.GetCellValue(fila, 1).ToString();
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesario la Clave de Servicio");
                            lineaError = 1; ContadorVacio = 1;
                        }
                        if (xls.GetCellValue(fila, 2) != null)
                            Referencia = xls.GetCellValue(fila, 2).ToString();
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesaria la referencia");
                            lineaError = 1; ContadorVacio = 1;
                        }
                        if (xls.GetCellValue(fila, 3) != null)
                            factura = xls.GetCellValue(fila, 3).ToString();
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesario la Factura ");
                            lineaError = 1; ContadorVacio = 1;
                        }
                        // Optional columns such as this one become "" when empty and do not affect
                        // ContadorVacio.
                        if (xls.GetCellValue(fila, 4) != null)
                            REremision = xls.GetCellValue(fila, 4).ToString();
                        else
                            REremision = "";
                        if (xls.GetCellValue(fila, 5) != null)
                            ReferenciaEmbarque = xls.GetCellValue(fila, 5).ToString();
                        else
                            ReferenciaEmbarque = "";
                        if (xls.GetCellValue(fila, 6) != null)
                            almacen_ = xls.GetCellValue(fila, 6).ToString();
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesario Clave Almacen");
                            lineaError = 1; ContadorVacio = 1;
                        }

                        if (xls.GetCellValue(fila, 7) != null)
                            ID_Producto = xls.GetCellValue(fila, 7).ToString();
                        else
                            ID_Producto = "";
                        if (xls.GetCellValue(fila, 8) != null)
                            ID_Traficking = xls.GetCellValue(fila, 8).ToString();
                        else
                            ID_Traficking = "";
                        if (xls.GetCellValue(fila, 9) != null)
                            serie_producto = xls.GetCellValue(fila, 9).ToString();
                        else
                            serie_producto = "";
                        if (xls.GetCellValue(fila, 10) != null)
                            CB_Producto = xls.GetCellValue(fila, 10).ToString();
                        else
                            CB_Producto = "";
                        if (xls.GetCellValue(fila, 11) != null)
                            id_unidad = xls.GetCellValue(fila, 11).ToString();
                        else
                            id_unidad = "";
                        if (xls.GetCellValue(fila, 12) != null)
                            id_uni_control = xls.GetCellValue(fila, 12).ToString();
                        else
                            id_uni_control = "";

                        // Column 13 is read into id_uni_Logi, but that variable is not among the
                        // arguments sent to sp_MELVIFEN_importacionAsn.
                        if (xls.GetCellValue(fila, 13) != null)
                            id_uni_Logi = xls.GetCellValue(fila, 13).ToString();
                        else
                            id_uni_Logi = "";


                        if (xls.GetCellValue(fila, 14) != null)
                            id_uni_importe = xls.GetCellValue(fila, 14).ToString();
                        else
                            id_uni_importe = "";

                        if (xls.GetCellValue(fila, 15) != null)
                            id_uni_venta = xls.GetCellValue(fila, 15).ToString();
                        else
                            id_uni_venta = "";



                        if (xls.GetCellValue(fila, 16) != null)
                            Cantrecibida = xls.GetCellValue(fila, 16).ToString();
                        else
                            Cantrecibida = "";

                        if (xls.GetCellValue(fila, 17) != null)
                            id_uni_medida = xls.GetCellValue(fila, 17).ToString();
                        else
                            id_uni_medida = "";

                        if (xls.GetCellValue(fila, 18) != null)
                            p1_CajasMaster = xls.GetCellValue(fila, 18).ToString();
                        else
                            p1_CajasMaster = "";

                        if (xls.GetCellValue(fila, 19) != null)
                            P1_CajasInner = xls.GetCellValue(fila, 19).ToString();
                        else
                            P1_CajasInner = "";

                        if (xls.GetCellValue(fila, 20) != null)
                            P1_PorProdsxMaster = xls.GetCellValue(fila, 20).ToString();
                        else
                            P1_PorProdsxMaster = "";

                        if (xls.GetCellValue(fila, 21) != null)
                            P1_PorProdsxInner = xls.GetCellValue(fila, 21).ToString();
                        else
                            P1_PorProdsxInner = "";

                        if (xls.GetCellValue(fila, 22) != null)
                            P1_PorProdsxUnimed = xls.GetCellValue(fila, 22).ToString();
                        else
                            P1_PorProdsxUnimed = "";

                        // Column 23 is required. When it is missing, the row is flagged like the
                        // other required columns.
                        if (xls.GetCellValue(fila, 23) != null)
                            FechaExp = xls.GetCellValue(fila, 23).ToString();
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesaria la Clave de Producto");
                            lineaError = 1; ContadorVacio = 1;
                        }

                        if (xls.GetCellValue(fila, 24) != null)
                            lote = xls.GetCellValue(fila, 24).ToString();
                        else
                            lote = "";

                        if (xls.GetCellValue(fila, 25) != null)
                            cantidad = xls.GetCellValue(fila, 25).ToString();
                        else
                            cantidad = "";

                        // segundo tramo

                        if (xls.GetCellValue(fila, 26) != null)
                        {
                            ubicacion = xls.GetCellValue(fila, 26).ToString();                           
                            // From column 26 on, any non-empty cell resets the blank-row counter.
                            // A row filled only in columns 1 to 25 leaves the counter unchanged.
                            linvacio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesario Cantidad de  Entrada en unidad de venta");
                            lineaError = 1; ContadorVacio = 1;
                        }

                        if (xls.GetCellValue(fila, 27) != null)
                        {
                            P2_Traficking = xls.GetCellValue(fila, 27).ToString();
                            linvacio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesario Clave de Unidad de Medida unidad de venta");
                            lineaError = 1; ContadorVacio = 1;
                        }
                        if (xls.GetCellValue(fila, 28) != null)
                        {
                            P2_CajasInner = xls.GetCellValue(fila, 28).ToString();
                            linvacio = 0;
                        }
                        else
                            P2_CajasInner = "";

                        if (xls.GetCellValue(fila, 29) != null)
                        {
                            P2_PorProdsxMaster = xls.GetCellValue(fila, 29).ToString();
                            linvacio = 0;
                        }
                        else
                            P2_PorProdsxMaster = "";

                        if (xls.GetCellValue(fila, 30) != null)
                        {
                            P2_PorProdsxInner = xls.GetCellValue(fila, 30).ToString();
                            linvacio = 0;
                        }
                        else
                            P2_PorProdsxInner = "";

                        if (xls.GetCellValue(fila, 31) != null)
                        {
                            P2_PorProdsxUnimed = xls.GetCellValue(fila, 31).ToString();
                            linvacio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, limite, "Es necesario Cantidad de la partida");
                            lineaError = 1; ContadorVacio = 1;
                        }
                        if (xls.GetCellValue(fila, 32) != null)
                        {
                            fechaexp2 = xls.GetCellValue(fila, 32).ToString();
                            linvacio = 0;
                        }
                        else
                            fechaexp2 = "";

                        if (xls.GetCellValue(fila, 33) != null)
                        {
                            lote2 = xls.GetCellValue(fila, 33).ToString();
                            linvacio = 0;
                        }
                        else
                            lote2 = "";

                        if (xls.GetCellValue(fila, 34) != null)
                        {
                            cantidad2 = xls.GetCellValue(fila, 34).ToString();
                            linvacio = 0;
                        }
                        else
                            cantidad2 = "";

                        if (xls.GetCellValue(fila, 35) != null)
                        {
                            p3_Traficking = xls.GetCellValue(fila, 35).ToString();
                            linvacio = 0;
                        }
                        else
                            p3_Traficking = "";

                        if (xls.GetCellValue(fila, 36) != null)
                        {
                            ubicacion2 = xls.GetCellValue(fila, 36).ToString();
                            linvacio = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, limite, "es necesario establecer la Ubicacion ");
                            lineaError = 1; ContadorVacio = 1;
                        }

                        if (xls.GetCellValue(fila, 37) != null)
                        {
                            // Turns the cell into a date string by adding its value as days to
                            // 1899-12-30, the base of Excel date serials, and formatting it with
                            // style 112 (yyyymmdd). For example, 1 gives 18991231 and 0 gives
                            // 18991230. A non-numeric cell becomes NULL through ValidarNumeroSql,
                            // DATEADD then yields NULL, and the value read back becomes "".
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + ValidarNumeroSql(xls.GetCellValue(fila, 37).ToString()) + ",'18991230'),112)";
                            DataSet dsprocedencia = oData.GetData(cnx, trans);

                            // The query runs inside the open transaction and always returns one
                            // row. char(15) pads the eight-digit date with trailing spaces, and
                            // those spaces are passed to the procedure as they stand.
                            procedencia = dsprocedencia.Tables[0].Rows[0][0].ToString();
                            linvacio = 0;
                        }
                        else
                            procedencia = "";

                        if (xls.GetCellValue(fila, 38) != null)
                        {
                            serieproducto = xls.GetCellValue(fila, 38).ToString();
                            linvacio = 0;
                        }
                        else
                            serieproducto = "";

                        if (xls.GetCellValue(fila, 39) != null)
                        {
                            dato39 = xls.GetCellValue(fila, 39).ToString();
                            linvacio = 0;
                        }
                        else
                            dato39 = "";

                        if (xls.GetCellValue(fila, 40) != null)
                        {
                            dato40 = xls.GetCellValue(fila, 40).ToString();
                            linvacio = 0;
                        }
                        else
                            dato40 = "";

                        if (xls.GetCellValue(fila, 41) != null)
                        {
                            serieFabrica = xls.GetCellValue(fila, 41).ToString();
                            linvacio = 0;
                        }
                        else
                            serieFabrica = "";

                        // Only rows with every required column present are sent. Flagged rows
                        // already carry their message and have set lineaError.
                        if (ContadorVacio == 0)
                        {
                            // Arguments are positional, so their order must match the procedure's
                            // parameter order. Text values go through EscaparTextoSql inside
                            // quotes. IDPersona goes through ValidarNumeroSql without quotes, and
                            // the sheet row number is passed last as a bare integer.
                            oData.Sentencia = @"execute sp_MELVIFEN_importacionAsn '" + EscaparTextoSql(ServicioExterno) + "',"
                                + "'" + EscaparTextoSql(Referencia) + "',"
                                + "'" + EscaparTextoSql(factura) + "',"
                                + "'" + EscaparTextoSql(REremision) + "',"
                                + "'" + EscaparTextoSql(ReferenciaEmbarque) + "',"
                                + "'" + EscaparTextoSql(almacen_) + "',"
                                + "'" + EscaparTextoSql(ID_Producto) + "',"
                                + "'" + EscaparTextoSql(ID_Traficking) + "',"
                                + "'" + EscaparTextoSql(serie_producto) + "',"
                                + "'" + EscaparTextoSql(CB_Producto) + "',"
                                + "'" + EscaparTextoSql(id_unidad) + "',"
                                + "'" + EscaparTextoSql(id_uni_control) + "',"
                                + "'" + EscaparTextoSql(id_uni_importe) + "',"
                                + "'" + EscaparTextoSql(id_uni_venta) + "',"
                                + "'" + EscaparTextoSql(Cantrecibida) + "',"
                                + "'" + EscaparTextoSql(id_uni_medida) + "',"
                                + "'" + EscaparTextoSql(p1_CajasMaster) + "',"
                                + "'" + EscaparTextoSql(P1_CajasInner) + "',"
                                + "'" + EscaparTextoSql(P1_PorProdsxMaster) + "',"
                                + "'" + EscaparTextoSql(P1_PorProdsxInner) + "',"
                                + "'" + EscaparTextoSql(P1_PorProdsxUnimed) + "',"
                                + "'" + EscaparTextoSql(FechaExp) + "',"
                                + "'" + EscaparTextoSql(lote) + "',"
                                + "'" + EscaparTextoSql(cantidad) + "',"
                                + "'" + EscaparTextoSql(ubicacion) + "',"
                                + "'" + EscaparTextoSql(P2_Traficking) + "',"
                                + "'" + EscaparTextoSql(P2_CajasInner) + "',"
                                + "'" + EscaparTextoSql(P2_PorProdsxMaster) + "',"
                                + "'" + EscaparTextoSql(P2_PorProdsxInner) + "',"
                                + "'" + EscaparTextoSql(P2_PorProdsxUnimed) + "',"
                                + "'" + EscaparTextoSql(fechaexp2) + "',"
                                + "'" + EscaparTextoSql(lote2) + "',"
                                + "'" + EscaparTextoSql(cantidad2) + "',"
                                + "'" + EscaparTextoSql(p3_Traficking) + "',"
                                + "'" + EscaparTextoSql(ubicacion2) + "',"
                                + "'" + EscaparTextoSql(procedencia) + "',"
                                + "'" + EscaparTextoSql(serieproducto) + "',"
                                + "'" + EscaparTextoSql(dato39) + "',"
                                + "'" + EscaparTextoSql(dato40) + "',"
                                + "'" + EscaparTextoSql(serieFabrica) + "',"
                                + "'" + EscaparTextoSql(nombreArchivoTemp.ToString()) + "',"
                                + ValidarNumeroSql(IDPersona.ToString()) + "," + fila;

                            // The result's first row must have an error column. A value of "0"
                            // means the row was accepted, and any other value marks the row and
                            // the whole file as failed.
                            ds2 = oData.GetData(cnx, trans);
                            if (ds2.Tables[0].Rows.Count > 0)
                            {
                                if (ds2.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(fila, limite, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(fila, limite, "No se Procesaron los Datos");
                                    lineaError = 1;
                                }
                            }
                            else
                            {
                                // An empty result set is also treated as a failure for that row.
                                xls.SetCellValue(fila, limite, "No se guardaron los Datos");
                                lineaError = 1;
                            }

                        }
                    }
                }

                // Order generation runs only if no row was flagged or rejected. Otherwise the
                // annotated sheet is saved and everything is rolled back.
                if (lineaError == 0)
                {
                    // Builds the order from the rows just imported under this file name, inside
                    // the same transaction, so it sees the uncommitted rows.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + ValidarNumeroSql(IDPersona) + ",'" + EscaparTextoSql(nombreArchivoTemp.ToString().Trim()) + "'";

                    ds2 = oData.GetData(cnx, trans);
                    if (ds2.Tables[0].Rows.Count > 0)
                    {
                        // Even when the procedure reports error "0", any imported row with a
                        // non-null imp_Consumo blocks the commit.
                        if (ds2.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // This query must run before the rollback, because afterwards the rows
                            // imported in this transaction no longer exist.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparTextoSql(nombreArchivoTemp.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsConsumo = oData.GetData(cnx, trans);

                            if (dsConsumo.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsConsumo.Tables[0].Rows)
                                {
                                    // imp_lineaExcel is used directly as a sheet row number, so
                                    // each message lands beside its source row. A non-integer
                                    // value makes int.Parse throw, which leads to the catch block.
                                    xls.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), limite, dr["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback also undoes every row inserted by
                                // sp_MELVIFEN_importacionAsn, so the file's name is not recorded
                                // and the same file can be uploaded again.
                                trans.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, limite, "No se Genero la entrada");
                                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                                return false;
                            }
                            else
                            {
                                xls.SetCellValue(1, limite, "Se Genero Entrada");
                                // This is the only commit. The log is saved after it, and
                                // execution falls through to return true.
                                trans.Commit();
                                cnx.Close();
                                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                            }
                        }
                        else
                        {
                            // When generation reports an error, the imp_Consumo messages are still
                            // copied into the sheet before rolling back, giving per-row reasons
                            // where the procedure recorded any.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparTextoSql(nombreArchivoTemp.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsConsumo = oData.GetData(cnx, trans);

                            if (dsConsumo.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsConsumo.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), limite, dr["imp_Consumo"].ToString().Trim());
                                }
                                trans.Rollback();
                                cnx.Close();
                                xls.SetCellValue(1, limite, "No se Genero la entrada");
                                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                                return false;
                            }
                            else
                            {
                                // No per-row reasons were found, so only the row 1 message
                                // explains the failure.
                                trans.Rollback();
                                xls.SetCellValue(1, limite, "No se Genero la entrada");
                                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                                cnx.Close();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // An empty result from the generation procedure is treated as failure,
                        // with the procedure's name written in row 1.
                        trans.Rollback();
                        xls.SetCellValue(1, limite, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                        cnx.Close();
                        return false;
                    }

                }
                else
                {
                    ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                    // Here the per-row messages from the loop are the only explanation. Row 1 is
                    // not written on this path.
                    trans.Rollback();
                    cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception in validation or processing ends up here. The full exception text
                // goes into row 1 column 50.
                xls.SetCellValue(1, limite, ex.ToString());
                // Records the last SQL text built. This may be an earlier statement if the failure
                // happened outside a database call.
                xls.SetCellValue(1, limite + 1, oData.Sentencia.ToString());

                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                trans.Rollback();
                cnx.Close();

                ((FlexCel.Core.ExcelFile)xls).Save(@"c:\tmp\log_" + nombreArchivoTemp);
                return false;
            }
        } //Fin validar archivo
        else
        {
            // Rolls back the transaction opened before the file check, even though nothing was
            // executed in it.
            trans.Rollback();
            cnx.Close();
            return false;
        }

        // Reached only after the commit in the success branch. Every other path has already
        // returned false.
        return true;
    }
}
