/*
 * Loads a spreadsheet whose cell (1,1) reads Tipo de Servicio into the import table through
 * sp_MELVIFEN_importacionAsn, then turns the staged rows into an entry order with
 * sp_MELVIFEN_GeneraOrdenEntradaImp. OrdenDeEntradaArchivoEvroria saves the upload to c:\tmp and
 * rejects a name already in melvifen_importacioncab. It reads columns 1 to 43 of each row, flags
 * missing required cells, and sends complete rows, all inside one transaction. It commits only
 * when every row was accepted, generation reported error 0 and no staged row carries an
 * imp_Consumo message. Otherwise it rolls back and leaves a log_ copy of the sheet with the
 * reasons.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_Ordenentrada:clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns false on every logged failure, and true after a commit or when no file was uploaded.
    /// Two flags drive it: band marks the whole file as failed, and bandOrden, reset for each row,
    /// decides whether that row is sent.
    /// </summary>
    public bool OrdenDeEntradaArchivoEvroria(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Holders for columns 1 to 43 of the current row. The names don't always match the cell
        // they hold (strMoneda holds column 23, str_tcambio column 27), so go by the GetCellValue
        // index when changing the layout.
        string str_tiposervicio = ""; string strfactura = ""; string strmodofactura = "";
        string strClientepedido = ""; string str_Estado = ""; string strRequist = "";
        string strobs = ""; string str_Obsreq = ""; string strclaveproveedr = ""; string str_almOrigen = "";
        string str_Referencia = ""; string str_Org = ""; string str_Presen = ""; string str_Productox = "";
        string str_Isr = ""; string str_Num2 = ""; string str_Comision = ""; string str_Iva = "";
        string strMoneda = "";
        string str_Pedido = ""; string str_Preparado = ""; string str_Num = ""; string str_Num1 = "";
        string str_Iva1 = ""; string str_Royalti = ""; string str_tcambio = "";
        string strnomcliente = "";
        string strclaveprod = "";
        string strnomprod = "";
        string strcantidad = "";
        string strum1 = "";
        string strnumpedidcliente = "";
        string strfechapedidcli = "";
        string strlote = "";
        string streanvol = "";
        string strubicacion = "";
        string strclientedestino = "";
        string strfechacad = "";
        string strfechadev = "";
        string strPesoneto = "";
        string strnumpallet = "";
        string strcantpallet = "";
        string strPesobruto = "";
        int bandOrden = 0;
        int band = 0;
        DataSet dsdatostran = new DataSet();
        string sPath = "c:\\tmp\\";
        // Builds the connection string from the trimmed server and entity names and stores it in
        // the inherited str_cnx. The single connection and transaction opened here carry every
        // statement until an exit path commits or rolls back and closes it.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        IDbTransaction tr = cnx.BeginTransaction();
        // Everything below depends on an uploaded file; without one, the else branch only ends the
        // transaction.
        if (fuLEnt.HasFile == true)
        {
            string strNombreArchivo = fuLEnt.FileName;
            // The upload is saved under c:\tmp by its own name, which is also the key sent with
            // each staged row and checked for duplicates.
            sPath = sPath + strNombreArchivo;
            fuLEnt.SaveAs(sPath);
            // The true argument lets Save overwrite an existing log_ file with the same name.
            XlsFile xls = new XlsFile(true);
            oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + EscaparTextoSql(strNombreArchivo.ToString().Trim()) + "'";
            DataSet grf = oData.GetData(cnx, tr);
            // Any row already staged under this file name means it was imported before. The note
            // goes to row 1, column 45 of the log copy, and the method stops before writing to the
            // database.
            if (grf.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + strNombreArchivo);
                xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                tr.Rollback();
                cnx.Close();
                return false;
            }

            try
            {
                // Loaded from the saved copy; the log_ copy written later carries every message
                // set in memory.
                xls.Open("c:\\tmp\\" + strNombreArchivo);
                //validar si el excel tiene el formato correcto
                int rfila = 1;
                // The header cell must equal Tipo de Servicio exactly. A blank (1,1) makes
                // ToString throw, and the catch below logs it.
                if (xls.GetCellValue(rfila, 1).ToString() != "Tipo de Servicio")
                {
                    xls.Open("c:\\tmp\\" + strNombreArchivo);
                    xls.SetCellValue(1, 45, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                    tr.Rollback();
                    cnx.Close();
                    return false;
                }
                //fila inicial a partir de la segunda
                for (int z = 2; z <= xls.RowCount; z++)
                {
                    // Rows are read from 2 onward until the first row with an empty column 3,
                    // which ends the file; a blank row in the middle therefore drops every row
                    // after it.
                    bandOrden = 0;
                    if (xls.GetCellValue(z, 3) != null)
                    {
                        strfactura = xls.GetCellValue(z, 3).ToString();
                    }
                    else
                    {
                        break;
                    }
                    // Required cells are columns 1, 2, 6, 23, 24, 27, 28, 30, 32, 35, 36 and 39. A
                    // missing one writes a message, sets bandOrden to skip this row and band to
                    // fail the file. The variable keeps the previous row's value, but since the
                    // row isn't sent, that value goes nowhere.
                    if (xls.GetCellValue(z, 1) != null)
                        str_tiposervicio = xls.GetCellValue(z, 1).ToString();
                    else
                    {
                        // Messages land in column 45, and a later missing cell overwrites an
                        // earlier message there, so only the last problem on a row stays visible.
                        xls.SetCellValue(z, 45, "Es necesario la Clave de Servicio (columna 1)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 2) != null)
                        strmodofactura = xls.GetCellValue(z, 2).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario la factura (columna 3)");
                        band = 1; bandOrden = 1;
                    }
                    // Optional cells reset to empty, so a blank never inherits the previous row's
                    // value.
                    if (xls.GetCellValue(z, 4) != null)
                        strClientepedido = xls.GetCellValue(z, 4).ToString();
                    else
                        strClientepedido = "";
                    if (xls.GetCellValue(z, 5) != null)
                        strnomcliente = xls.GetCellValue(z, 5).ToString();
                    else
                        strnomcliente = "";
                    if (xls.GetCellValue(z, 6) != null)
                        strclaveproveedr = xls.GetCellValue(z, 6).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario Clave Almacen (columna 6)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 7) != null)
                        str_almOrigen = xls.GetCellValue(z, 7).ToString();
                    else
                        str_almOrigen = "";
                    if (xls.GetCellValue(z, 8) != null)
                        str_Estado = xls.GetCellValue(z, 8).ToString();
                    else
                        str_Estado = "";
                    if (xls.GetCellValue(z, 9) != null)
                        strRequist = xls.GetCellValue(z, 9).ToString();
                    else
                        strRequist = "";
                    if (xls.GetCellValue(z, 10) != null)
                        str_Org = xls.GetCellValue(z, 10).ToString();
                    else
                        str_Org = "";
                    if (xls.GetCellValue(z, 11) != null)
                        str_Pedido = xls.GetCellValue(z, 11).ToString();
                    else
                        str_Pedido = "";
                    if (xls.GetCellValue(z, 12) != null)
                        str_Preparado = xls.GetCellValue(z, 12).ToString();
                    else
                        str_Preparado = "";
                    if (xls.GetCellValue(z, 13) != null)
                        strobs = xls.GetCellValue(z, 13).ToString();
                    else
                        strobs = "";
                    if (xls.GetCellValue(z, 14) != null)
                        str_Obsreq = xls.GetCellValue(z, 14).ToString();
                    else
                        str_Obsreq = "";
                    if (xls.GetCellValue(z, 15) != null)
                        str_Num = xls.GetCellValue(z, 15).ToString();
                    else
                        str_Num = "";
                    if (xls.GetCellValue(z, 16) != null)
                        str_Num1 = xls.GetCellValue(z, 16).ToString();
                    else
                        str_Num1 = "";
                    if (xls.GetCellValue(z, 17) != null)
                        str_Num2 = xls.GetCellValue(z, 17).ToString();
                    else
                        str_Num2 = "";
                    if (xls.GetCellValue(z, 18) != null)
                        str_Comision = xls.GetCellValue(z, 18).ToString();
                    else
                        str_Comision = "";
                    if (xls.GetCellValue(z, 19) != null)
                        str_Iva = xls.GetCellValue(z, 19).ToString();
                    else
                        str_Iva = "";
                    if (xls.GetCellValue(z, 20) != null)
                        str_Iva1 = xls.GetCellValue(z, 20).ToString();
                    else
                        str_Iva1 = "";
                    if (xls.GetCellValue(z, 21) != null)
                        str_Royalti = xls.GetCellValue(z, 21).ToString();
                    else
                        str_Royalti = "";
                    if (xls.GetCellValue(z, 22) != null)
                        str_Isr = xls.GetCellValue(z, 22).ToString();
                    else
                        str_Isr = "";
                    if (xls.GetCellValue(z, 23) != null)
                        strMoneda = xls.GetCellValue(z, 23).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario fecha de llegada (columna 23)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 24) != null)
                        strclaveprod = xls.GetCellValue(z, 24).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario Clave Producto (columna 24)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 25) != null)
                        strnomprod = xls.GetCellValue(z, 25).ToString();
                    else
                        strnomprod = "";
                    if (xls.GetCellValue(z, 26) != null)
                        strcantidad = xls.GetCellValue(z, 26).ToString();
                    else
                        strcantidad = "";
                    if (xls.GetCellValue(z, 27) != null)
                        str_tcambio = xls.GetCellValue(z, 27).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario cantidad por Unidad (columna 27)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 28) != null)
                        strum1 = xls.GetCellValue(z, 28).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario unidad de medida del contenido por unidad (columna 28)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 29) != null)
                        strnumpedidcliente = xls.GetCellValue(z, 29).ToString();
                    else
                        strnumpedidcliente = "";
                    if (xls.GetCellValue(z, 30) != null)
                        strlote = xls.GetCellValue(z, 30).ToString();
                    else
                    {
                        // The Lote message goes to column 41 rather than 45, so later messages in
                        // column 45 don't overwrite it.
                        xls.SetCellValue(z, 41, "Es necesario Lote (columna 30)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 31) != null)
                        streanvol = xls.GetCellValue(z, 31).ToString();
                    else
                        streanvol = "";
                    if (xls.GetCellValue(z, 32) != null)
                        str_Referencia = xls.GetCellValue(z, 32).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario la cantidad mayor a 0 (columna 32)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 33) != null)
                        str_Productox = xls.GetCellValue(z, 33).ToString();
                    else
                        str_Productox = "";
                    if (xls.GetCellValue(z, 34) != null)
                        str_Presen = xls.GetCellValue(z, 34).ToString();
                    else
                        str_Presen = "";
                    if (xls.GetCellValue(z, 35) != null)
                        strPesobruto = xls.GetCellValue(z, 35).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario peso neta del producto (columna 35)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 36) != null)
                        strPesoneto = xls.GetCellValue(z, 36).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "Es necesario Unidad de medida de peso neto emvase (columna 36)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 37) != null)
                        strcantpallet = xls.GetCellValue(z, 37).ToString();
                    else
                        strcantpallet = "";
                    if (xls.GetCellValue(z, 38) != null)
                        strnumpallet = xls.GetCellValue(z, 38).ToString();
                    else
                        strnumpallet = "";
                    if (xls.GetCellValue(z, 39) != null)
                        strubicacion = xls.GetCellValue(z, 39).ToString();
                    else
                    {
                        xls.SetCellValue(z, 45, "La ubicacion es necesaria (columna 39)");
                        band = 1; bandOrden = 1;
                    }
                    if (xls.GetCellValue(z, 40) != null)
                        strclientedestino = xls.GetCellValue(z, 40).ToString();
                    else
                        strclientedestino = "";
                    if (xls.GetCellValue(z, 41) != null)
                        strfechapedidcli = xls.GetCellValue(z, 41).ToString();
                    else
                        strfechapedidcli = "";
                    if (xls.GetCellValue(z, 42) != null)
                        strfechacad = xls.GetCellValue(z, 42).ToString();
                    else
                        strfechacad = "";
                    if (xls.GetCellValue(z, 43) != null)
                        strfechadev = xls.GetCellValue(z, 43).ToString();
                    else
                        strfechadev = "";



                    // Only a row with every required cell is sent. The statement passes 46 quoted
                    // arguments in the procedure's positional order, which isn't the column order
                    // (column 23 comes after column 43, then the sheet row z and the file name),
                    // so a new column must be added at the position the procedure expects.
                    if (bandOrden == 0)
                    {
                        oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscaparTextoSql(IDPersona) + "','" +
                          EscaparTextoSql(str_tiposervicio.ToString().Trim()) + "','" + EscaparTextoSql(strfactura.ToString().Trim()) + "','" + EscaparTextoSql(strmodofactura.ToString().Trim()) + "','" +
                          EscaparTextoSql(strClientepedido) + "','" + EscaparTextoSql(strnomcliente) + "','" + EscaparTextoSql(strclaveproveedr) + "','" + EscaparTextoSql(str_almOrigen) + "','" +
                          EscaparTextoSql(str_Estado) + "','" + EscaparTextoSql(strRequist) + "','" + EscaparTextoSql(str_Org) + "','" + EscaparTextoSql(str_Pedido) + "','" + EscaparTextoSql(str_Preparado) + "','" + EscaparTextoSql(strobs.ToString().Trim()) + "','" +
                          EscaparTextoSql(str_Obsreq) + "','" + EscaparTextoSql(str_Num) + "','" + EscaparTextoSql(str_Num1) + "','" + EscaparTextoSql(str_Num2) + "','" +
                          EscaparTextoSql(str_Comision) + "','" + EscaparTextoSql(str_Iva) + "','" + EscaparTextoSql(str_Iva1) + "','" +
                          EscaparTextoSql(str_Royalti) + "','" + EscaparTextoSql(str_Isr) + "','" +
                          EscaparTextoSql(strclaveprod) + "','" + EscaparTextoSql(strnomprod) + "','" + EscaparTextoSql(strcantidad) + "','" +
                          EscaparTextoSql(str_tcambio) + "','" + EscaparTextoSql(strum1) + "','" + EscaparTextoSql(strnumpedidcliente) + "','" + EscaparTextoSql(strlote) + "','" +
                          EscaparTextoSql(streanvol) + "','" + EscaparTextoSql(strPesobruto) + "','" +
                          EscaparTextoSql(strPesoneto) + "','" + EscaparTextoSql(strcantpallet) + "','" + EscaparTextoSql(strnumpallet.ToString().Trim()) + "','" + EscaparTextoSql(strubicacion) + "','" +
                          EscaparTextoSql(strclientedestino) + "','" + EscaparTextoSql(strfechapedidcli) + "','" + EscaparTextoSql(strfechacad) + "','" +
                          EscaparTextoSql(strfechadev.Trim()) + "','" + EscaparTextoSql(strMoneda) + "','" + z + "','" + EscaparTextoSql(strNombreArchivo.Trim()) + "','" +
                          EscaparTextoSql(str_Referencia) + "','" + EscaparTextoSql(str_Productox) + "','" + EscaparTextoSql(str_Presen) + "'";
                        dsdatostran = oData.GetData(cnx, tr);
                        // Success is a first result row whose error column is "0". A different
                        // value or an empty result marks the file as failed, and the loop goes on
                        // so every row gets a status in column 45.
                        if (dsdatostran.Tables[0].Rows.Count > 0)
                        {
                            if (dsdatostran.Tables[0].Rows[0]["error"].ToString() == "0")
                                xls.SetCellValue(z, 45, "Datos Procesados");
                            else
                            {
                                xls.SetCellValue(z, 45, "No se Procesaron los Datos");
                                band = 1;
                            }
                        }
                        else
                        {
                            xls.SetCellValue(z, 45, "No se guardaron los Datos");
                            band = 1;
                        }
                    }
                }


                // Generation runs only if no row was skipped or rejected.
                if (band == 0)
                {
                    // Generates the order from all rows staged under this file name; they are
                    // visible here because the same transaction is still open.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + EscaparTextoSql(IDPersona) + "','" + EscaparTextoSql(strNombreArchivo.ToString().Trim()) + "'";
                    dsdatostran = oData.GetData(cnx, tr);
                    if (dsdatostran.Tables[0].Rows.Count > 0)
                    {
                        if (dsdatostran.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // After a successful generation, staged rows with a non-null
                            // imp_Consumo still block the commit. Each message is written to
                            // column 41 of the sheet row parsed from imp_lineaExcel, and
                            // everything is rolled back.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparTextoSql(strNombreArchivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dr55 = oData.GetData(cnx, tr);
                            if (dr55.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow drecy in dr55.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(drecy["imp_lineaExcel"].ToString().Trim()), 41, drecy["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback runs before the log is saved, but the messages were
                                // already set in memory, so the log still shows them.
                                tr.Rollback(); cnx.Close();
                                xls.SetCellValue(1, 45, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                                return false;
                            }
                            else
                            {
                                // The commit path: generation returned error 0 and no imp_Consumo
                                // messages exist, and execution falls through to the final return
                                // true.
                                xls.SetCellValue(1, 45, "Se Genero Entrada");
                                tr.Commit(); cnx.Close();
                                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                            }
                        }
                        else
                        {
                            // On a generator error, the imp_Consumo messages, if any, go to column
                            // 45 of their rows; the transaction is rolled back in both branches.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparTextoSql(strNombreArchivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dr55 = oData.GetData(cnx, tr);
                            if (dr55.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow drecy in dr55.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(drecy["imp_lineaExcel"].ToString().Trim()), 45, drecy["imp_Consumo"].ToString().Trim());
                                }
                                tr.Rollback(); cnx.Close();
                                xls.SetCellValue(1, 45, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                                return false;
                            }
                            else
                            {

                                tr.Rollback();
                                xls.SetCellValue(1, 45, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                                cnx.Close();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // An empty result from the generator counts as a failure and is noted in
                        // row 1.
                        tr.Rollback();
                        xls.SetCellValue(1, 45, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // Row-level failures: the log keeps each row's message, and nothing staged is
                    // kept.
                    xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                    tr.Rollback(); cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text and the last statement in oData.Sentencia go to row 1,
                // columns 45 and 46, to show which call failed.
                xls.SetCellValue(1, 45, ex.ToString());
                xls.SetCellValue(1, 46, oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                tr.Rollback(); cnx.Close();
                xls.Save("c:\\tmp\\log_" + strNombreArchivo);
                return false;
            }
        }
        else
        {
            // No upload: the unused transaction is rolled back and the connection closed, and the
            // method still returns true.
            tr.Rollback(); cnx.Close();
        }
        // Reached only after a commit or with no upload; every failure path has already returned
        // false.
        return true;

    }

    /// <summary>
    /// Same quote doubling as SqlText in this class: it's becomes it''s, and null stays null.
    /// </summary>
    private static string EscaparTextoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }
}
