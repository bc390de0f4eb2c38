/*
 * Imports an uploaded spreadsheet of outbound orders. The file is saved under c:\tmp and rejected
 * if its name already appears in MELVIFEN_ImportacionSal. Cell A1 must hold the expected header,
 * and then each data row is sent to sp_MELVIFEN_ImpSal. All database work shares one transaction
 * on a connection built from servidorpro and Entidad, so a rollback discards every row staged for
 * the file. Row results are written into column 24. If no row failed, sp_MELVIFEN_GeneraImpSalida
 * builds the order, and the transaction is committed only when no MELVIFEN_ImportacionCab line for
 * the file carries an imp_Consumo message. Each handled outcome for an uploaded file is saved as a
 * log_ copy in c:\tmp, while EscaparSql and ValorNumericoSql shape the values spliced into the SQL
 * text.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.Mail;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FlexCel;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using ICSharpCode;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    private SqlConnection m_Coneccion;
    private SqlTransaction m_Transaccion;
    private string afr;
    /// <summary>
    /// Shared data helper: Sentencia holds the SQL text that GetData runs, so the catch block can
    /// log the last statement attempted by reading it back.
    /// </summary>
    DataAccess oData = new DataAccess();
    ClsUtilities oUtl = new ClsUtilities();

    //ATRIBUTOS PARA LA CONEXION CON AXAPTA
    private string m_strServer = "";
    private string m_strDataBase = "";
    /// <summary>
    /// Overwritten at the start of each import call from CadenaConeccion, so it always reflects the
    /// latest servidorpro/Entidad pair.
    /// </summary>
    private String str_cnx = "";
    string CorreoDestinatario = "";

    public clsMELVIFEN_Imp_OrdenSalida()
    {
    }

    /// <summary>
    /// Returns false for a duplicate file, a bad header, any row failure, a failed generation or a
    /// caught exception. Returns true either after a commit or when no file was uploaded (after
    /// rolling back the empty transaction).
    /// </summary>
    public Boolean OrdenDeSalidaLorsaVo(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // Declared outside the row loop, so each variable keeps the previous row's value until
        // overwritten. Optional columns are reset to "" when empty, and a missing required column
        // sets val, so a stale value never reaches the procedure.
        string num_Factura = "";
        string num_Lote = "";
        string num_Pedimento = "";
        string cve_articuloCliente = "";
        string numCliente = "";
        string razonSocial = "";
        string destinoEstado = "";
        string destinoCiudad = "";
        string destinoCalle = "";
        string destinoNumeroExt = "";
        string destinoNumeroInt = "";
        string destinoColonia = "";
        string destinoCP = "";
        string destinoLocalidad = "";
        string destinoReferencia = "";
        string numCajas = "";
        string observaciones = "";
        string ordenTipoAnterior = "";
        string recoleccion = "";

        DataSet rse = new DataSet();
        // Starts as the folder only; the uploaded file name is appended before saving.
        string path = @"c:\tmp\";
        // Error is sticky across the whole sheet (any failed row blocks generation), while Error2
        // counts blank rows in column 1 and is never reset.
        int Error = 0;
        int Error2 = 0;

        //DECALARA CONEXION
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection oConn2 = new SqlConnection(this.str_cnx);
        oConn2.Open();
        // One transaction spans the duplicate check, every row insert and the generation step;
        // every exit path either rolls it back or commits it and then closes the connection.
        IDbTransaction tx2 = oConn2.BeginTransaction();

        if (fuLEnt.HasFile) // DETERMINA SI EXISTE ARCHIVO
        {
            fileName = fuLEnt.FileName;
            path = path + fileName;
            fuLEnt.SaveAs(path);
            XlsFile XLS = new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicate detection is by file name only; the name is trimmed and quote-escaped
            // before being embedded in the query.
            oData.Sentencia = "select * from MELVIFEN_ImportacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
            DataSet xy = new DataSet();
            xy = oData.GetData(oConn2, tx2);
            // A match writes the message into row 1, column 24 and saves it as log_<name>; the
            // uploaded file itself is left unchanged.
            if (xy.Tables[0].Rows.Count > 0)
            {
                XLS.Open(@"c:\tmp\" + fileName);
                XLS.SetCellValue(1, 24, "Anteriormente ya fue procesado este archivo");
                XLS.Save(@"c:\tmp\log_" + fileName);
                tx2.Rollback();
                oConn2.Close();
                return false;
            }
            else
            {
                try
                {
                    XLS.Open(@"c:\tmp\" + fileName);//OPCION PARA ABRIRLO DESDE EL SERVIDOR
                    // A1 must equal this text exactly. An empty A1 makes ToString throw, which
                    // lands in the catch and is logged there.
                    if (XLS.GetCellValue(1, 1).ToString() != "Tipo Servicio Distribución")
                    {
                        XLS.Open(@"c:\tmp\" + fileName);//OPCION PARA ABRIRLO DESDE EL SERVIDOR
                        XLS.SetCellValue(1, 24, "Archivo con formato incorrecto en la columna 1");
                        XLS.Save(@"c:\tmp\log_" + fileName);
                        tx2.Rollback();
                        oConn2.Close();
                        return false;
                    }
                    else
                    {
                        // Row 1 is the header, so data starts at row 2 and runs to the sheet's
                        // RowCount unless the blank-row limit stops it earlier.
                        for (int i = 2; i <= XLS.RowCount; i++) // Recorrido de lineas
                        {
                            int val = 0;

                            // Because Error2 is never reset, blank rows count across the whole
                            // sheet: the first ten increment it to 10 and the eleventh ends the
                            // scan, even if data rows lie between them.
                            if (XLS.GetCellValue(i, 1) == null)
                            {
                                if (Error2 == 10)
                                    break;
                                else
                                    Error2++;
                            }
                            else
                            {
                                if (XLS.GetCellValue(i, 1) != null)
                                    numCliente = XLS.GetCellValue(i,1).ToString();

                                // Column 2 is optional and becomes "" when empty.
                                if (XLS.GetCellValue(i, 2) != null)
                                    num_Factura = XLS.GetCellValue(i, 2).ToString();
                                else
                                    num_Factura = "";

                                // Each required column that is empty writes its message into
                                // column 24 and sets both flags. Since every message targets the
                                // same cell, only the last missing column's text remains visible
                                // for that row.
                                if (XLS.GetCellValue(i, 3) != null)
                                    num_Lote = XLS.GetCellValue(i, 3).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario la factura");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 4) != null)
                                    num_Pedimento = XLS.GetCellValue(i, 4).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario el No. Orden");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 5) != null)
                                    cve_articuloCliente = XLS.GetCellValue(i, 5).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario el Numero Cliente");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 6) != null)
                                    razonSocial = XLS.GetCellValue(i, 6).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario la Razon Social");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 7) != null)
                                    destinoCiudad = XLS.GetCellValue(i, 7).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario la ciudad");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 8) != null)
                                    destinoCalle = XLS.GetCellValue(i, 8).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario la calle");
                                    Error = 1;
                                    val = 1;
                                }

                                // Optional columns (9, 12, 13, 14, 16–19) fall back to "" so the
                                // previous row's value is not reused.
                                if (XLS.GetCellValue(i, 9) != null)
                                    destinoNumeroExt = XLS.GetCellValue(i, 9).ToString();
                                else
                                {
                                    destinoNumeroExt = "";
                                }

                                if (XLS.GetCellValue(i, 10) != null)
                                    destinoColonia = XLS.GetCellValue(i, 10).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario la Colonia");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 11) != null)
                                    destinoCP = XLS.GetCellValue(i, 11).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario el cp");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 12) != null)
                                    destinoLocalidad = XLS.GetCellValue(i, 12).ToString();
                                else
                                {
                                    destinoLocalidad = "";
                                }

                                if (XLS.GetCellValue(i, 13) != null)
                                    destinoReferencia = XLS.GetCellValue(i, 13).ToString();
                                else
                                {
                                    destinoReferencia = "";
                                }

                                if (XLS.GetCellValue(i, 14) != null)
                                    destinoEstado = XLS.GetCellValue(i, 14).ToString();
                                else
                                {
                                    destinoEstado = "";
                                }

                                if (XLS.GetCellValue(i, 15) != null)
                                    numCajas = XLS.GetCellValue(i, 15).ToString();
                                else
                                {
                                    XLS.SetCellValue(i, 24, "Es necesario el numCajas");
                                    Error = 1;
                                    val = 1;
                                }

                                if (XLS.GetCellValue(i, 16) != null)
                                    recoleccion = XLS.GetCellValue(i, 16).ToString();
                                else
                                {
                                    recoleccion = "";
                                }

                                if (XLS.GetCellValue(i, 17) != null)
                                    observaciones = XLS.GetCellValue(i, 17).ToString();
                                else
                                {
                                    observaciones = "";
                                }

                                if (XLS.GetCellValue(i, 18) != null)
                                    ordenTipoAnterior = XLS.GetCellValue(i, 18).ToString();
                                else
                                {
                                    ordenTipoAnterior = "";
                                }

                                if (XLS.GetCellValue(i, 19) != null)
                                    destinoNumeroInt = XLS.GetCellValue(i, 19).ToString();
                                else
                                {
                                    destinoNumeroInt = "";
                                }

                                // The procedure receives positional arguments, so this order must
                                // match its parameter list. Column 2 is sent before column 1,
                                // numCajas goes unquoted through ValorNumericoSql, and recoleccion
                                // and observaciones are not trimmed.
                                if (val == 0)
                                {
                                    oData.Sentencia = "execute sp_MELVIFEN_ImpSal " + ValorNumericoSql(IDPersona.ToString()) + ",'" + EscaparSql(num_Factura.Trim()) + "','" + EscaparSql(numCliente.Trim()) + "','" + EscaparSql(num_Lote.Trim()) + "','" + EscaparSql(num_Pedimento.Trim()) + "','" + EscaparSql(cve_articuloCliente.Trim()) + "','";
                                    oData.Sentencia = oData.Sentencia + EscaparSql(razonSocial.Trim()) + "','" + EscaparSql(destinoCiudad.Trim()) + "','" + EscaparSql(destinoCalle.Trim()) + "','" + EscaparSql(destinoNumeroExt.Trim()) + "','" + EscaparSql(destinoColonia.Trim()) + "','" + EscaparSql(destinoCP.Trim()) + "','";
                                    oData.Sentencia = oData.Sentencia + EscaparSql(destinoLocalidad.Trim()) + "','" + EscaparSql(destinoReferencia.Trim()) + "','" + EscaparSql(destinoEstado.Trim()) + "'," + ValorNumericoSql(numCajas) + ",'" + EscaparSql(recoleccion) + "','" + EscaparSql(observaciones) + "','" + EscaparSql(ordenTipoAnterior.Trim()) + "','";
                                    // The sheet row number i travels with each row, and the
                                    // imp_lineaExcel values read back later are used directly as
                                    // row numbers for messages, so they must refer to these same
                                    // rows.
                                    oData.Sentencia = oData.Sentencia + EscaparSql(destinoNumeroInt.Trim()) + "'," + i + ",'" + EscaparSql(fileName.ToString()) + "'";
                                    rse = oData.GetData(oConn2, tx2);
                                    // An empty result counts as a failure, as does any value other
                                    // than "0" in the first row's error column.
                                    if (rse.Tables[0].Rows.Count > 0)
                                    {
                                        if (rse.Tables[0].Rows[0]["error"].ToString() == "0")
                                        {
                                            XLS.SetCellValue(i, 24, "Datos Procesados");
                                        }
                                        else
                                        {
                                            XLS.SetCellValue(i, 24, "No se Procesaron los Datos");
                                            Error = 1;
                                        }
                                    }
                                    else
                                    {
                                        XLS.SetCellValue(i, 24, "No se guardaron los Datos");
                                        Error = 1;
                                    }
                                }
                            }
                        }
                        // Generation runs only when every data row was staged without error.
                        if (Error == 0)
                        {
                            oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + ValorNumericoSql(IDPersona) + ",'" + EscaparSql(fileName.ToString().Trim()) + "'";
                            rse = oData.GetData(oConn2, tx2);
                            if (rse.Tables[0].Rows.Count > 0)
                            {
                                // The row count is checked on the first result table, but the
                                // error flag is read from the last table the procedure returned.
                                int num = rse.Tables.Count;
                                num = num - 1;
                                if (rse.Tables[num].Rows[0]["error"].ToString() == "0")
                                {
                                    // Any MELVIFEN_ImportacionCab line for this file with a
                                    // non-null imp_Consumo is treated as a rejection: its text is
                                    // copied to that row's column 24 and the whole import is
                                    // rolled back.
                                    oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(fileName.ToString()) + "' and imp_Consumo is not null";
                                    DataSet res = new DataSet();
                                    res = oData.GetData(oConn2, tx2);
                                    if (res.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow dr in res.Tables[0].Rows)
                                        {
                                            // int.Parse throws if imp_lineaExcel is not an
                                            // integer; that exception is caught below and logged
                                            // in row 1.
                                            XLS.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), 24, dr["imp_Consumo"].ToString().Trim());
                                        }
                                        tx2.Rollback();
                                        oConn2.Close();
                                        XLS.SetCellValue(1, 24, "No se Genero la Orden");
                                        XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                                        return false;
                                    }
                                    else
                                    {
                                        XLS.SetCellValue(1, 24, "Se Genero Orden");
                                        // The commit happens here only, when generation reported
                                        // "0" and no line carries a consumption message.
                                        tx2.Commit();
                                        oConn2.Close();
                                        XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                                    }
                                }
                                else
                                {
                                    // When generation reports a nonzero error, this branch and the
                                    // ones that follow write into column 41 rather than column 24.
                                    oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparSql(fileName.ToString()) + "' and imp_Consumo is not null";
                                    DataSet res = new DataSet();
                                    res = oData.GetData(oConn2, tx2);
                                    if (res.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow dr in res.Tables[0].Rows)
                                        {
                                            XLS.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), 41, dr["imp_Consumo"].ToString().Trim());
                                        }
                                        tx2.Rollback();
                                        oConn2.Close();
                                        XLS.SetCellValue(1, 41, "No se Genero la Orden");
                                        XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                                        return false;
                                    }
                                    else
                                    {
                                        tx2.Rollback();
                                        XLS.SetCellValue(1, 41, "No se Genero la Orden");
                                        XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                                        oConn2.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                tx2.Rollback();
                                XLS.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                                XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                                oConn2.Close();
                                return false;
                            }
                        }
                        else
                        {
                            // Per-row messages are already in column 24; the log is saved and
                            // nothing staged is kept.
                            XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                            tx2.Rollback();
                            oConn2.Close();
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exception text goes to row 1, column 41 and the last SQL statement to column
                    // 42, so the failing call can be read from the log file.
                    XLS.SetCellValue(1, 41, ex.ToString());
                    XLS.SetCellValue(1, 42, oData.Sentencia.ToString());
                    XLS.Save(@"c:\tmp\log_" + fileName);
                    tx2.Rollback();
                    oConn2.Close();
                    XLS.Save(@"c:\tmp\log_" + fileName);//OPCION PARA GUARDAR ARCHIVO EN EL SERVIDOR
                    return false;
                }
            }
        }
        else
        {
            tx2.Rollback();
            oConn2.Close();
        }
        // Reached after a successful commit or when no file was uploaded.
        return true;
    }

    /// <summary>
    /// Doubles every single quote so the value stays inside a quoted T-SQL literal (O'Neil becomes
    /// O''Neil). Null is returned unchanged, and string concatenation turns it into an empty
    /// literal.
    /// </summary>
    private static string EscaparSql(string valor)
    {
        if (valor == null)
            return valor;
        return valor.Replace("'", "''");
    }

    /// <summary>
    /// Leaves text unquoted when it parses as an invariant-culture float ("12" or "3.5" stay as
    /// is). Otherwise it returns an escaped quoted literal, so "3,5", "12 cajas" or "" become
    /// '3,5', '12 cajas' and ''.
    /// </summary>
    private static string ValorNumericoSql(string valor)
    {
        if (valor == null)
            return valor;
        double numero;
        if (double.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
            return valor;
        return "'" + EscaparSql(valor) + "'";
    }
}
