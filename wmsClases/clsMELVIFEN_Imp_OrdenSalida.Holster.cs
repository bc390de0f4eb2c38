/*
 * Imports an uploaded Excel workbook of outbound orders into the database and writes a per-row
 * status back into a log copy of that workbook. The upload is saved under c:\tmp, and a file name
 * already present in melvifen_importacionSal is refused. From row 2 on, each row is read across 39
 * columns and its required fields are checked. Each complete row is passed to sp_MELVIFEN_ImpSal,
 * and sp_MELVIFEN_GeneraImpSalida then runs only if every row succeeded. All database work shares
 * one connection and one transaction, which is committed only when generation reports no
 * consumption messages and rolled back on every other path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel;
using FlexCel.XlsAdapter;
using System.Web.UI;
using System.Web;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    #region "Propiedades"
    /// <summary>
    /// Gets and sets m_Coneccion; OrdenSalidaHolster below opens its own connection from str_cnx
    /// instead of using this one.
    /// </summary>
    public SqlConnection Coneccion
    {
        get { return m_Coneccion; }
        set { m_Coneccion = value; }
    }

    /// <summary>
    /// Gets and sets m_Transaccion; OrdenSalidaHolster uses its own local transaction, not this
    /// value.
    /// </summary>
    public SqlTransaction Transaccion
    {
        get { return m_Transaccion; }
        set { m_Transaccion = value; }
    }

    public string Servidor
    {
        get { return m_strServer; }
        set { m_strServer = value; }
    }

    public string DataBase
    {
        get { return m_strDataBase; }
        set { m_strDataBase = value; }
    }

    public string GUIAHouse
    {
        get { return afr; }
        set { afr = value; }
    }
    #endregion

    /// <summary>
    /// Doubles every single quote so a cell value can be placed inside a single-quoted T-SQL
    /// literal, e.g. O'Neil becomes O''Neil. A null argument is returned as null.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true when the upload holds no file, or after the transaction is committed. Returns
    /// false on a duplicate file name, on any row or generation failure, or on an exception. Status
    /// text goes to the log copy c:\tmp\log_ plus the file name. Server_MapPath, oPagina,
    /// id_entidad, almacen and fechaCorte are not read here.
    /// </summary>
    public bool OrdenSalidaHolster(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
        // These locals keep the last value read from each column and are declared once for the
        // whole sheet. An empty optional cell therefore leaves the previous row's value in place,
        // except for the three reset after each submitted row.
        string Ped = "";
        string NoCte = "";
        string Ref1 = "";
        string Ref2 = "";
        string Alm = "";
        string Alm2 = "";
        string Trans = "";
        string NoProv = "";
        string Prior = "";
        string TipSal = "";
        string EntOri = "";
        string DirEnt = "";
        string DirEntDes = "";
        string EntDes = "";
        string DirMerEnt = "";
        string DirSal = "";
        string HorEnt = "";
        string HorSal = "";
        string Recol = "";
        string Poliza = "";
        string Cont = "";
        string Cont2 = "";
        string InfContacto = "";
        string FecComIni = "";
        string FecComIni2 = "";
        string FecComTerm = "";
        string Notas = "";
        string Notas2 = "";
        string Prod = "";
        string Prod2 = "";
        string Cant = "";
        string Peso = "";
        string Vol = "";
        string LPN = "";
        string Lote = "";
        string Clave = "";
        string BoxMat = string.Empty;
        string Serie = string.Empty;
        string Operador = string.Empty;
        // Every row status and the overall result are written into column 50, past the 39 data
        // columns that are read.
        int Col = 50;
        // The upload is saved under this folder with its client file name, and later reopened by
        // the same literal path.
        string Archivo = @"c:\tmp\";
        // b marks the current row as incomplete or failed and is cleared at the start of each row.
        // cnt is set to 1 by any failure and never cleared, so one bad row blocks the whole file.
        // ctz counts consecutive rows whose column 1 is empty.
        int b = 0;
        int cnt = 0;
        int ctz = 0;
        // The connection string is built from the trimmed server and entity names passed in, not
        // from the Servidor or DataBase properties.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection oConexion = new SqlConnection(str_cnx);
        oConexion.Open();
        // One transaction covers the duplicate check, every row insert and the generation step, so
        // any Rollback below undoes all rows of the file together.
        IDbTransaction oTrans = oConexion.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            Archivo = Archivo + fileName;
            fuLEnt.SaveAs(Archivo);

            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicates are detected by file name alone, so a re-upload under the same name is
            // rejected whatever its content.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
            DataSet ttt = oData.GetData(oConexion, oTrans);
            if (ttt.Tables[0].Rows.Count > 0)
            {
                // The duplicate notice goes into cell (1,50) of a log copy, and the saved upload
                // itself is left unchanged.
                xls.Open(@"c:\tmp\" + fileName);
                xls.SetCellValue(1, Col, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + fileName);
                oTrans.Rollback();
                oConexion.Close();
                return false;
            }
            try
            {
                xls.Open(@"c:\tmp\" + fileName);
                // Row 1 is treated as a header and only receives the overall result in column 50.
                for (int fila = 2; fila <= xls.RowCount; fila++)
                {
                    b = 0;
                    // Blank column-1 rows are skipped. Trace: ctz goes 1..10 over ten consecutive
                    // blanks, and the eleventh blank finds ctz == 10 and ends the loop. A
                    // non-empty column 1 resets ctz to 0, so scattered blank rows never stop
                    // reading.
                    if (xls.GetCellValue(fila, 1) == null)
                    {
                        if (ctz == 10)
                        {
                            break;
                        }
                        ctz = ctz + 1;
                    }
                    else
                    {
                        // Each column follows the same pattern. A present cell is copied as text.
                        // A missing required cell writes a message to column 50 and sets both b
                        // and cnt. Because every message goes to the same cell, only the last
                        // missing required field's message remains visible for that row.
                        if ((xls.GetCellValue(fila, 1) != null))
                        {
                            Ped = xls.GetCellValue(fila, 1).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la Clave de Servicio de Almacen");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 2) != null))
                        {
                            NoCte = xls.GetCellValue(fila, 2).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la Clave de Servicio Distribucion");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 3) != null))
                        {
                            Ref1 = xls.GetCellValue(fila, 3).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario el numero de Referencia");
                            cnt = 1;
                            b = 1;
                        }
                        // Column 4 is optional; when empty, Ref2 keeps whatever it held before.
                        if ((xls.GetCellValue(fila, 4) != null))
                        {
                            Ref2 = xls.GetCellValue(fila, 4).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 5) != null))
                        {
                            TipSal = xls.GetCellValue(fila, 5).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario el lugar de entrega");
                            cnt = 1;
                            b = 1;
                        }
                        
                        // Column 6 is optional, and its value is passed as the last-but-one
                        // procedure argument.
                        if ((xls.GetCellValue(fila, 6) != null))
                        {
                            Operador = xls.GetCellValue(fila, 6).ToString();
                            ctz = 0;
                        }
                       
                        if ((xls.GetCellValue(fila, 7) != null))
                        {
                            Alm = xls.GetCellValue(fila, 7).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la clave de Almacen de Origen");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 8) != null))
                        {
                            Alm2 = xls.GetCellValue(fila, 8).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la clave de Almacen de destino");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 9) != null))
                        {
                            Trans = xls.GetCellValue(fila, 9).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la clave del Transportista");
                            cnt = 1;
                            b = 1;
                        }
                        // Column 10 is optional. Columns 15 through 24 that follow are also
                        // optional and never mark the row as failed.
                        if ((xls.GetCellValue(fila, 10) != null))
                        {
                            NoProv = xls.GetCellValue(fila, 10).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 11) != null))
                        {
                            EntOri = xls.GetCellValue(fila, 11).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la Entidad Origen");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 12) != null))
                        {
                            DirEnt = xls.GetCellValue(fila, 12).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la Clave de Direccion de Entrega");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 13) != null))
                        {
                            EntDes = xls.GetCellValue(fila, 13).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesario la Entidad Destino");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 14) != null))
                        {
                            DirEntDes = xls.GetCellValue(fila, 14).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la Clave de Direccion de Entrega");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 15) != null))
                        {
                            DirMerEnt = xls.GetCellValue(fila, 15).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 16) != null))
                        {
                            DirSal = xls.GetCellValue(fila, 16).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 17) != null))
                        {
                            HorEnt = xls.GetCellValue(fila, 17).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 18) != null))
                        {
                            HorSal = xls.GetCellValue(fila, 18).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 19) != null))
                        {
                            Prior = xls.GetCellValue(fila, 19).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 20) != null))
                        {
                            Recol = xls.GetCellValue(fila, 20).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 21) != null))
                        {
                            Poliza = xls.GetCellValue(fila, 21).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 22) != null))
                        {
                            Cont = xls.GetCellValue(fila, 22).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 23) != null))
                        {
                            Notas = xls.GetCellValue(fila, 23).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 24) != null))
                        {
                            Cont2 = xls.GetCellValue(fila, 24).ToString();
                            ctz = 0;
                        }
                        // Column 25 is required. After it, 26 and 31, 32, 34 to 39 are optional,
                        // while 27, 28, 29, 30 and 33 are required.
                        if ((xls.GetCellValue(fila, 25) != null))
                        {
                            InfContacto = xls.GetCellValue(fila, 25).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la información de Contacto");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 26) != null))
                        {
                            FecComIni = xls.GetCellValue(fila, 26).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 27) != null))
                        {
                            FecComIni2 = xls.GetCellValue(fila, 27).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la Fecha Compromiso Inicio");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 28) != null))
                        {
                            FecComTerm = xls.GetCellValue(fila, 28).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la Fecha Compromiso Termino");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 29) != null))
                        {
                            Notas2 = xls.GetCellValue(fila, 29).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Son necesarias las notas");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 30) != null))
                        {
                            Prod = xls.GetCellValue(fila, 30).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la Clave de Producto");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 31) != null))
                        {
                            Prod2 = xls.GetCellValue(fila, 31).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 32) != null))
                        {
                            Lote = xls.GetCellValue(fila, 32).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 33) != null))
                        {
                            Cant = xls.GetCellValue(fila, 33).ToString();
                            ctz = 0;
                        }
                        else
                        {
                            xls.SetCellValue(fila, Col, "Es necesaria la Cantidad Solicitada");
                            cnt = 1;
                            b = 1;
                        }
                        if ((xls.GetCellValue(fila, 34) != null))
                        {
                            Peso = xls.GetCellValue(fila, 34).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 35) != null))
                        {
                            Vol = xls.GetCellValue(fila, 35).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 36) != null))
                        {
                            LPN = xls.GetCellValue(fila, 36).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 37) != null))
                        {
                            Clave = xls.GetCellValue(fila, 37).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 38) != null))
                        {
                            BoxMat = xls.GetCellValue(fila, 38).ToString();
                            ctz = 0;
                        }
                        if ((xls.GetCellValue(fila, 39) != null))
                        {
                            Serie = xls.GetCellValue(fila, 39).ToString();
                            ctz = 0;
                        }
                       
                        // Only complete rows are sent to the procedure. Incomplete rows have
                        // already set cnt, so the loop still goes on and every remaining row gets
                        // its own status, but the file as a whole will be rolled back.
                        if (b == 0)
                        {
                            // Arguments follow the procedure's order, not the sheet's: TipSal from
                            // column 5 is passed near the end, after the row number and the file
                            // name. IDPersona is concatenated without quotes, and fila is passed
                            // as a quoted text value.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'" + SqlTexto(Ped.Trim()) + "','" + SqlTexto(NoCte.Trim()) + "','" + SqlTexto(Alm.Trim()) + "','" + SqlTexto(Alm2.Trim()) + "','" + SqlTexto(Trans.Trim()) + "','" + SqlTexto(EntOri.Trim()) + "','" + SqlTexto(DirEnt.Trim()) + "','" + SqlTexto(EntDes.Trim()) + "','" + SqlTexto(DirEntDes.Trim()) + "','" + SqlTexto(DirSal.Trim()) + "','" + SqlTexto(HorEnt.Trim()) + "','" + SqlTexto(HorSal.Trim()) + "','" + SqlTexto(Ref1.Trim()) + "','" + SqlTexto(Ref2.Trim()) + "','" + SqlTexto(NoProv.Trim()) + "','" + SqlTexto(Prior.Trim()) + "','" + SqlTexto(Poliza.Trim()) + "','" + SqlTexto(Cont.Trim()) + "','" + SqlTexto(Recol.Trim()) + "','" + SqlTexto(Notas.Trim()) + "','" + SqlTexto(Cont2.Trim()) + "','" + SqlTexto(InfContacto.Trim()) + "','" + SqlTexto(FecComIni.Trim()) + "','" + SqlTexto(FecComIni2.Trim()) + "','" + SqlTexto(FecComTerm.Trim()) + "','" + SqlTexto(Notas2.Trim()) + "','" + SqlTexto(Prod.Trim()) + "','" + SqlTexto(Prod2.Trim()) + "','" + SqlTexto(Lote.Trim()) + "','" + SqlTexto(Cant.Trim()) + "','" + SqlTexto(Peso.Trim()) + "','" + SqlTexto(Vol.Trim()) + "','" + SqlTexto(LPN.Trim()) + "','" + SqlTexto(Clave.Trim()) + "','" + SqlTexto(BoxMat.Trim()) + "','" + fila + "','" + SqlTexto(fileName.ToString().Trim()) + "', '" + SqlTexto(TipSal.Trim()) + "', '" + SqlTexto(Operador.Trim()) + "', '" + SqlTexto(Serie.Trim()) + "'";
                            ttt = oData.GetData(oConexion, oTrans);
                            // A result set with at least one row is needed to read the error
                            // column; an empty result falls to the branch at 454.
                            if (ttt.Tables[0].Rows.Count > 0)
                            {
                                // The error column is compared as text with "0". Any other value,
                                // including null rendered as an empty string, counts as a failed
                                // row.
                                if (ttt.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(fila, Col, "Datos Procesados");
                                }
                                else
                                {
                                    // A rejected row sets cnt but not b; b is not read again for
                                    // this row, so this only affects the file-level outcome.
                                    xls.SetCellValue(fila, Col, "No se Procesaron los Datos");
                                    cnt = 1;
                                }
                            }
                            else
                            {
                                xls.SetCellValue(fila, Col, "Error al procesar los datos");
                                cnt = 1;
                                b = 1;
                            }

                            // Only these three optional fields are cleared after each submitted
                            // row. Other optional fields still carry over into the next row when
                            // its cell is empty.
                            LPN = "";
                            BoxMat = "";
                            Clave = "";
                        }
                    }
                }

                // cnt is still 0 only if every non-blank row had all required fields and the
                // procedure returned error "0" for each.
                if (cnt == 0)
                {
                    // Generation runs on the same open transaction, so it works with the rows
                    // inserted above before anything is committed.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    DataSet prs = oData.GetData(oConexion, oTrans);
                    // An empty result from the generation procedure is treated as failure and
                    // rolls back all inserted rows.
                    if (prs.Tables[0].Rows.Count > 0)
                    {
                        // Any row for this file with a non-null ImpSal_Consumo counts as a
                        // generation problem. The query runs inside the same transaction, so it
                        // reads rows written above.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
                        DataSet sds = oData.GetData(oConexion, oTrans);
                        if (sds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in sds.Tables[0].Rows)
                            {
                                // Each message is written back to the sheet row named by
                                // ImpSal_LineaExcel. A value that is not an integer makes
                                // int.Parse throw, which reaches the catch block and rolls back.
                                xls.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), Col, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The rollback comes before the header text is set; that is harmless
                            // because the workbook is edited in memory and saved afterwards.
                            oTrans.Rollback();
                            oConexion.Close();
                            xls.SetCellValue(1, Col, "No se Genero las Salidas");
                            xls.Save(@"c:\tmp\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            xls.SetCellValue(1, Col, "Se generaron las Salidas");
                            xls.Save(@"c:\tmp\log_" + fileName);
                            // The log is saved before Commit. An exception thrown by Commit
                            // reaches the catch block, which then overwrites cell (1,50) with the
                            // exception text.
                            oTrans.Commit();
                            oConexion.Close();
                        }
                    }
                    else
                    {
                        xls.SetCellValue(1, Col, "No se generaron las salidas");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        oTrans.Rollback();
                        oConexion.Close();
                        return false;
                    }
                }
                else
                {
                    // At least one row failed, so nothing is inserted for this file. The per-row
                    // messages written in the loop stay in the saved log.
                    oTrans.Rollback();
                    xls.SetCellValue(1, Col, "No se Realizaron la salidas");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    oConexion.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to (1,50), and the last SQL text assigned to
                // oData.Sentencia goes to (1,51). That text may come from any earlier step, not
                // only the one that failed.
                xls.SetCellValue(1, Col, ex.ToString());
                xls.SetCellValue(1, Col + 1, oData.Sentencia.ToString());
                oTrans.Rollback();
                oConexion.Close();
                xls.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        // Reached after a successful commit, or straight away when the upload control holds no
        // file, in which case nothing is saved or imported.
        return true;
    }

}
