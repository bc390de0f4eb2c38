/*
 * Imports an uploaded spreadsheet of outgoing-order lines into the database inside one SQL
 * transaction, and writes a row-by-row result log into a copy of the workbook.
 * OrdenDeSalidaDalrotro saves the upload under c:\tmp and refuses a file name already present in
 * melvifen_importacioncab. It checks the A1 header, then sends each complete data row to
 * sp_MELVIFEN_ImportacionSal, with every text value passed through EscSql. If every row was
 * accepted, it runs sp_MELVIFEN_GeneraImpSalida and commits only when that reports success and no
 * line carries an imp_Consumo message. Every other outcome rolls back, and the annotated workbook
 * is saved as log_ plus the uploaded name.
 */
using Ajax = AjaxControlToolkit;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Doubles each single quote so the value can be placed between quotes in a T-SQL string, for
    /// example it's becomes it''s. A null comes back as null, and string concatenation then treats
    /// it as empty.
    /// </summary>
    private static string EscSql(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true only on the path that commits the transaction; every other exit rolls back and
    /// returns false. Entidad and servidorpro select the connection string, and IDPersona is the
    /// first argument of both stored procedures. The almacen argument is overwritten by column 14
    /// of each row before it is used.
    /// </summary>
    public bool OrdenDeSalidaDalrotro(string Server_MapPath, string IDPersona, Ajax.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // These buffers live outside the row loop. When a required cell is empty, its variable
        // keeps the previous row's value, but banvacias then stops that row from being sent, so
        // the stale value never reaches the database.
        string RazonSocial = "";
        string DirEntrega = "";
        string Ean12 = "";
        string Sku = "";
        string Referencia = "";
        string Serie = "";
        string Temporada = "";
        string Disponibilidad = "";
        string Ano = "";
        string Seccion = "";
        string Coleccion = "";
        string Sobre = "";
        string Cantidad = "";
        string CantSerie = "";
        string numbox = "";
        string lote = "";
        string localidad = "";


        // Holds the result of the most recent stored-procedure call; both the per-row insert and
        // the final generation step reuse it.
        DataSet dcabImpORdenSalida = new DataSet();

        // All later Open and Save calls rebuild paths in this same folder from fileName, so the
        // upload and its log_ copy always sit side by side.
        string dirMap = "c:\\tmp\\";

        // banError turns on at the first rejected or failed row and blocks the generation step.
        // cont counts blank rows, and banvacias marks a row with a missing required cell.
        int banError = 0;
        int cont = 0;
        int banvacias = 0;

        // str_cnx is a base-class field; it is filled here from the server and entity names before
        // the connection below is opened.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        // Every query in the method runs on this one connection and transaction, so all rows of
        // the file are committed or rolled back together.
        IDbConnection _conTrans = new SqlConnection(this.str_cnx);
        _conTrans.Open();
        IDbTransaction _transaccion = _conTrans.BeginTransaction();


        // Aqui inicia el Proceso
        if (fuLEnt.HasFile)
        {
            // fileName is a base-class field; it is also the key of the duplicate check and is
            // passed to both stored procedures.
            fileName = fuLEnt.FileName;
            dirMap += fileName;
            fuLEnt.SaveAs(dirMap);
            // The constructor argument is true so that the log_ file can be written over when the
            // same name is processed again.
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            // Verificar si ya se ha sido importado el Archivo
            this.oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + EscSql(fileName.ToString().Trim()) + "'";
            // The query runs inside the transaction before anything is inserted. A match means the
            // name is already recorded, so the import stops with a note in row 1, column 41 of the
            // log copy.
            DataSet dscab = this.oData.GetData(_conTrans, _transaccion);
            if (dscab.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + fileName);
                xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                _transaccion.Rollback();
                _conTrans.Close();
                return false;
            }
            try
            {
                xls.Open("c:\\tmp\\" + fileName);
                // Data is accepted only when cell A1 reads exactly Escaneo. An empty A1 makes
                // ToString throw, and the catch below writes that exception into the log instead.
                if (xls.GetCellValue(1, 1).ToString() != "Escaneo")
                {
                    xls.Open("c:\\tmp\\" + fileName);
                    xls.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna 1");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    _transaccion.Rollback();
                    _conTrans.Close();
                    return false;
                }
                // FlexCel rows and columns are 1-based, so row 1 is the header and data starts at
                // row 2.
                for (int i = 2; i <= xls.RowCount; ++i)
                {
                    // Proceso de Recorrido de datos del Excel

                    banvacias = 0;
                    // A row counts as blank when column 1 is empty. cont is never reset by data
                    // rows, so blank rows anywhere in the sheet add up. The first ten raise cont
                    // from 0 to 10, and the eleventh blank row ends the loop.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (cont == 10)
                        {
                            break;
                        }
                        cont++;
                    }
                    else
                    {
                        #region Recorre verificando datos correctos
                        banvacias = 0;

                        // Always true here, because the else branch is only reached when column 1
                        // has a value.
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            Ean12 = xls.GetCellValue(i, 1).ToString();
                        }

                        // Columns 2, 5, 13, 14, 16, 17 and 18 are required. Every missing one
                        // writes its message to the same cell, column 21, so only the last message
                        // remains. A row missing both column 2 and column 13 shows only the
                        // cantidad message.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            Sku = xls.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario el Ean12");
                            banError = 1;
                            banvacias = 1;
                        }

                        // Optional columns are cleared to an empty string when blank, so they
                        // never carry over from the previous row.
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            Referencia = xls.GetCellValue(i, 3).ToString();
                        }
                        else
                        {
                            Referencia = "";
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            Serie = xls.GetCellValue(i, 4).ToString();
                        }
                        else
                        {
                            Serie = "";
                        }

                        // No Box
                        if (xls.GetCellValue(i, 5) != null)
                        {
                            numbox = xls.GetCellValue(i, 5).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario el No.Box");
                            banError = 1;
                            banvacias = 1;
                        }

                        // Lote
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            lote = xls.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            lote = "";
                        }


                        if (xls.GetCellValue(i, 7) != null)
                        {
                            Temporada = xls.GetCellValue(i, 7).ToString();
                        }
                        else
                        {
                            Temporada = "";
                        }

                        if (xls.GetCellValue(i, 8) != null)
                        {
                            Disponibilidad = xls.GetCellValue(i, 8).ToString();
                        }
                        else
                        {
                            Disponibilidad = "";
                        }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            Ano = xls.GetCellValue(i, 9).ToString();
                        }
                        else
                        {
                            Ano = "";
                        }

                        if (xls.GetCellValue(i, 10) != null)
                        {
                            Seccion = xls.GetCellValue(i, 10).ToString();
                        }
                        else
                        {
                            Seccion = "";
                        }

                        if (xls.GetCellValue(i, 11) != null)
                        {
                            Coleccion = xls.GetCellValue(i, 11).ToString();
                        }
                        else
                        {
                            Coleccion = "";
                        }


                        if (xls.GetCellValue(i, 12) != null)
                        {
                            Sobre = xls.GetCellValue(i, 12).ToString();
                        }
                        else
                        {
                            Sobre = "";
                        }


                        if (xls.GetCellValue(i, 13) != null)
                        {
                            Cantidad = xls.GetCellValue(i, 13).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario la cantidad");
                            banError = 1;
                            banvacias = 1;
                        }


                        if (xls.GetCellValue(i, 14) != null)
                        {
                            // The method's almacen argument is replaced by this cell, so each row
                            // uses its own warehouse value.
                            almacen = xls.GetCellValue(i, 14).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario el almacen");
                            banError = 1;
                            banvacias = 1;
                        }

                        if (xls.GetCellValue(i, 15) != null)
                        {
                            CantSerie = xls.GetCellValue(i, 15).ToString();
                        }
                        else
                        {
                            CantSerie = "";
                        }

                        if (xls.GetCellValue(i, 16) != null)
                        {
                            RazonSocial = xls.GetCellValue(i, 16).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario la razon social");
                            banError = 1;
                            banvacias = 1;
                        }

                        if (xls.GetCellValue(i, 17) != null)
                        {
                            DirEntrega = xls.GetCellValue(i, 17).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario la Dirección");
                            banError = 1;
                            banvacias = 1;
                        }
                        // Localidad

                        if (xls.GetCellValue(i, 18) != null)
                        {
                            localidad = xls.GetCellValue(i, 18).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 21, "Es necesario la Localidad");
                            banError = 1;
                            banvacias = 1;
                        }




                        // llamar clase o insertar datos sp_MELVIFEN_ImportacionSal
                        if (banvacias == 0)
                        {
                            // A blank series quantity is sent as 0 rather than as an empty string.
                            if (CantSerie == "")
                            {
                                CantSerie = "0";
                            }

                            // The stored procedure takes its arguments by position, so this order
                            // must match its parameter list. The row number i is sent as a quoted
                            // value followed by the literal SALIDA, which lets later steps point
                            // back to the Excel line.
                            this.oData.Sentencia = "execute sp_MELVIFEN_ImportacionSal " + IDPersona.ToString() + ",'" + EscSql(Ean12) + "','" + EscSql(Sku) + "','" + EscSql(Referencia) + "','" + EscSql(Serie) + "','";
                            this.oData.Sentencia += EscSql(numbox) + "','" + EscSql(lote) + "','";
                            this.oData.Sentencia += EscSql(Temporada) + "','" + EscSql(Disponibilidad) + "','" + EscSql(Ano) + "','" + EscSql(Seccion) + "','";
                            this.oData.Sentencia += EscSql(Coleccion) + "','" + EscSql(Sobre) + "','";
                            this.oData.Sentencia += EscSql(Cantidad) + "','" + EscSql(almacen) + "','" + EscSql(CantSerie) + "','" + EscSql(RazonSocial) + "','" + EscSql(DirEntrega) + "','";
                            this.oData.Sentencia += i + "','SALIDA','" + EscSql(fileName.ToString()) + "','" + EscSql(localidad.ToString()) + "'";
                            dcabImpORdenSalida = this.oData.GetData(_conTrans, _transaccion);
                            // Success means a first result row whose error column is the text 0.
                            // Any other value, or an empty result, marks the row in column 41 and
                            // sets banError. The loop still goes on, so all rows are annotated.
                            if (dcabImpORdenSalida.Tables[0].Rows.Count > 0)
                            {
                                if (dcabImpORdenSalida.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, 41, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, 41, "No se Procesaron los Datos");
                                    banError = 1;
                                }

                            }
                            else
                            {
                                xls.SetCellValue(i, 41, "No se guardaron los Datos");
                                banError = 1;
                            }
                        }
                        #endregion
                    }

                }


                // si no hay errores graba la entrada final
                if (banError == 0)
                {
                    // Runs only when every non-blank row was complete and accepted, still inside
                    // the same transaction.
                    this.oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona + ",'" + EscSql(fileName.ToString().Trim()) + "'";
                    dcabImpORdenSalida = this.oData.GetData(_conTrans, _transaccion);
                    if (dcabImpORdenSalida.Tables[0].Rows.Count > 0)
                    {
                        int cant;
                        // The status is read from the last table returned, so the error flag is
                        // taken from the final result set even when the procedure returns several.
                        cant = dcabImpORdenSalida.Tables.Count;
                        cant--;
                        if (dcabImpORdenSalida.Tables[cant].Rows[0]["error"].ToString() == "0")
                        {
                            // Header rows for this file with a non-null imp_Consumo value carry a
                            // per-line message. Each one is written back at its imp_lineaExcel row
                            // in column 41. Any such row prevents the commit even though the
                            // procedure reported success.
                            this.oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet diserr = this.oData.GetData(_conTrans, _transaccion);
                            if (diserr.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow result in diserr.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(result["imp_lineaExcel"].ToString().Trim()), 41, result["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback undoes every row inserted for this file, so the
                                // same name can pass the duplicate check on a later upload.
                                _transaccion.Rollback();
                                _conTrans.Close();
                                xls.SetCellValue(1, 41, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                return false;
                            }
                            else
                            {

                                // This is the only branch that commits; execution then falls
                                // through to the final return true.
                                xls.SetCellValue(1, 41, "Se Genero Entrada");
                                _transaccion.Commit();
                                _conTrans.Close();
                                xls.Save("c:\\tmp\\log_" + fileName);
                            }
                        }
                        else
                        {

                            // The generation step reported an error. Line messages are still
                            // copied into the log so the user can see which rows caused it.
                            this.oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet diserr = this.oData.GetData(_conTrans, _transaccion);
                            if (diserr.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow result in diserr.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(result["imp_lineaExcel"].ToString().Trim()), 41, result["imp_Consumo"].ToString().Trim());
                                }
                                _transaccion.Rollback();
                                _conTrans.Close();
                                xls.SetCellValue(1, 41, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                return false;
                            }
                            else
                            {
                                // An error was reported but no line carries a message, so only the
                                // row 1 summary is written.
                                _transaccion.Rollback();
                                xls.SetCellValue(1, 41, "No se Genero la entrada");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                _conTrans.Close();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // The generation step returned no rows, so there is no status to read and
                        // the import is abandoned.
                        _transaccion.Rollback();
                        xls.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        _conTrans.Close();
                        return false;
                    }
                }
                else
                {
                    // At least one row failed validation or insertion. The log already holds the
                    // per-row messages in columns 21 and 41, so it is only saved.
                    xls.Save("c:\\tmp\\log_" + fileName);
                    _transaccion.Rollback();
                    _conTrans.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, column 41, and the last statement that was
                // built goes to column 42, to show which call failed.
                xls.SetCellValue(1, 41, ex.ToString());
                xls.SetCellValue(1, 42, this.oData.Sentencia.ToString());
                xls.Save("c:\\tmp\\log_" + fileName);
                _transaccion.Rollback();
                _conTrans.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // No file was uploaded, so the transaction that was opened is released without any
            // work.
            _transaccion.Rollback();
            _conTrans.Close();
            return false;
        }

        // Aqui termina el Proceso
        return true;
    }
}
