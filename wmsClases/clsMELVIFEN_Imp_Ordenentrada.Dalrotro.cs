/*
 * Imports a spreadsheet of scanned goods into the database as an entry order, and writes a
 * marked-up copy of the sheet named log_ plus the file name next to the upload in c:\tmp.
 * OrdenDeEntradaArchivoDalrotro opens one SQL connection and one transaction. It rejects a file
 * name already recorded in melvifen_importacioncab, checks the header cell, then sends each filled
 * row to sp_MELVIFEN_ImportacionCab while writing a note into that row of the sheet. If every row
 * succeeded, it calls sp_MELVIFEN_GeneraOrdenEntradaImp and commits only when no staged row came
 * back with an imp_Consumo message; every other outcome rolls back. SqlText doubles the quotes in
 * each text value spliced into these statements.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web;
using System.Net.Mail;
using AjaxControlToolkit;


public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Doubles each single quote so the value can sit inside a '...' literal in the concatenated
    /// statements; for example it's becomes it''s, and null comes back as null.
    /// </summary>
    private static string SqlText(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true when the import was committed or when no file was uploaded. Returns false for a
    /// repeated file name, a bad header, any row or procedure error, or a caught exception. The
    /// almacen argument is overwritten by each row's column 14 before it is sent.
    /// </summary>
    public bool OrdenDeEntradaArchivoDalrotro(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina
        , string Entidad, int id_entidad, string almacen, string servidorpro) 
    {
        // Per-row values read from the sheet. They live across iterations, and the optional ones
        // are reset to empty when their cell is blank, so a blank never inherits the previous
        // row's value.
        string codigo = "";
        string ean12 = "";
        string PCL = "";
        string lote = "";
        string noBox = "";
        string fechaExpira = "";
        string CJ = "";
        string Ucxcj = "";
        string CPSCJ = "";
        string Par = "";
        string Upar = "";
        string Forma = "";
        string cantidad = "";
        string referencia = "";
        string DetallePar = "";
        string Adicionales = "";
        // Whole-file flag held as a string. It turns "1" on any missing required cell or failed
        // procedure call, and it decides both whether the entry order is generated and what the
        // method returns.
        string error = "0";
        DataSet ds = new DataSet();

        // Upload folder: the file name is appended to it, and the log copy is saved in the same
        // folder with a log_ prefix.
        string fullFileName = @"c:\tmp\";
        string retorno = "";
        string orden = "";
        int contador = 0;
        int consecu = 0;
        int consecu_ = 0;
        int errores = 0;
        int LineaVacia = 0;
        int ErroresTexto = 0;
        int VaciosX = 0;
        // Builds the connection string from the trimmed server and entity names and keeps it in
        // the inherited str_cnx field.
        this.str_cnx =
                     DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());


        System.Data.IDbConnection connection;
        System.Data.IDbTransaction transaction;
        // One connection and one transaction cover the duplicate check, every row insert and the
        // order generation, so any rollback discards all of them; each exit path below has to end
        // the transaction and close the connection.
        connection = new System.Data.SqlClient.SqlConnection(str_cnx);
        //Abre la conexión
        connection.Open();
        transaction = connection.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // The upload is written to disk first because FlexCel opens it by path below.
            string filename = fuLEnt.FileName;
            fullFileName += filename;
            fuLEnt.SaveAs(fullFileName);

            // The true argument lets Save overwrite a log_ file left by an earlier run with the
            // same name.
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            // consulta si ya fue procesado 
            oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + SqlText(filename.ToString().Trim()) + "'";
            DataSet ds_consulta;
            try
            {
                // Runs inside the open transaction; if it fails, the transaction is rolled back
                // and the connection closed before the exception is rethrown to the caller.
                ds_consulta = oData.GetData(connection, transaction);
            }
            catch
            {
                transaction.Rollback();
                connection.Close();
                throw;
            }
            // A file name already present in the import table means this upload was processed
            // before. The note goes into row 1, column 41 of the log copy, and nothing is written
            // to the database.
            if (ds_consulta.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + filename);
                xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + filename);
                transaction.Rollback();
                connection.Close();
                return false;

            }

            //abre XLS  valida formato 
            try
            {

                xls.Open(@"c:\tmp\" + filename);
                consecu_ = 1;
                // The header in cell (1,1) must read exactly Escaneo. An empty cell makes ToString
                // throw, which lands in the catch below and is logged there.
                if (xls.GetCellValue(1, 1).ToString() != "Escaneo")
                {
                    xls.Open(@"c:\tmp\" + filename);
                    xls.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna 1");
                    xls.Save(@"c:\tmp\log_" + filename);
                    transaction.Rollback();
                    connection.Close();
                    return false;
                }


                //ya valido formato 
                for (int y = 2; y <= xls.RowCount; y++)
                {
                    // Data starts at row 2. errores is the per-row flag, while LineaVacia counts
                    // blank column-1 cells and is never reset, so the loop stops at the eleventh
                    // blank row seen, whether consecutive or not: blanks 1 to 10 raise it from 0
                    // to 10, and the next one breaks.
                    errores = 0;
                    // A row counts as empty only when column 1 is blank; otherwise its other cells
                    // are read and validated.
                    if (xls.GetCellValue(y, 1) == null)
                    {
                        if (LineaVacia == 10)
                        {
                            break;
                        }
                        LineaVacia++;
                    }

                    else
                    {

                        //codigo
                        if (xls.GetCellValue(y, 1) != null)
                        {
                            codigo = xls.GetCellValue(y, 1).ToString();
                        }


                        //ean12
                        if (xls.GetCellValue(y, 2) != null)
                        {
                            ean12 = xls.GetCellValue(y, 2).ToString();
                        }
                        else
                        {
                            // Ean12 (column 2), No.Box (5), cantidad (13) and almacen (14) are
                            // required, and their messages all go to column 21, so a later missing
                            // cell overwrites an earlier message. Their variables are not reset
                            // when missing, but the row is then skipped, so an earlier row's value
                            // is never sent.
                            xls.SetCellValue(y, 21, "Es necesarion el Ean12");
                            error = "1";
                            errores = 1;
                        }
                        //PCL
                        if (xls.GetCellValue(y, 3) != null)
                        {
                            PCL = xls.GetCellValue(y, 3).ToString();
                        }
                        else
                        {
                            PCL = "";
                        }
                        //lote
                        if (xls.GetCellValue(y, 4) != null)
                        {
                            lote = xls.GetCellValue(y, 4).ToString();
                        }
                        else
                        {
                            lote = "";
                        }
                        //noBox
                        if (xls.GetCellValue(y, 5) != null)
                        {
                            noBox = xls.GetCellValue(y, 5).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(y, 21, "Es necesarion el No.Box");
                            error = "1";
                            errores = 1;
                        }
                        //fechaExpira
                        if (xls.GetCellValue(y, 6) != null)
                        {
                            fechaExpira = xls.GetCellValue(y, 6).ToString();
                        }
                        else
                        {
                            fechaExpira = "";
                        }
                        //CJ
                        if (xls.GetCellValue(y, 7) != null)
                        {
                            CJ = xls.GetCellValue(y, 7).ToString();
                        }
                        else
                        {
                            CJ = "";
                        }
                        //Ucxcj
                        if (xls.GetCellValue(y, 8) != null)
                        {
                            Ucxcj = xls.GetCellValue(y, 8).ToString();
                        }
                        else
                        {
                            Ucxcj = "";
                        }
                        //CPSCJ
                        if (xls.GetCellValue(y, 9) != null)
                        {
                            CPSCJ = xls.GetCellValue(y, 9).ToString();
                        }
                        else
                        {
                            CPSCJ = "";
                        }
                        //Par
                        if (xls.GetCellValue(y, 10) != null)
                        {
                            Par = xls.GetCellValue(y, 10).ToString();
                        }
                        else
                        {
                            Par = "";
                        }
                        //Upar
                        if (xls.GetCellValue(y, 11) != null)
                        {
                            Upar = xls.GetCellValue(y, 11).ToString();
                        }
                        else
                        {
                            Upar = "";
                        }
                        //Forma 
                        if (xls.GetCellValue(y, 12) != null)
                        {
                            Forma = xls.GetCellValue(y, 12).ToString();
                        }
                        else
                        {
                            Forma = "";
                        }
                        //cantidad
                        if (xls.GetCellValue(y, 13) != null)
                        {
                            cantidad = xls.GetCellValue(y, 13).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(y, 21, "Es necesario la cantidad");
                            error = "1";
                            errores = 1;
                        }
                        //Almacen
                        if (xls.GetCellValue(y, 14) != null)
                        {
                            almacen = xls.GetCellValue(y, 14).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(y, 21, "Es necesario el almacen");
                            error = "1";
                            errores = 1;
                        }

                        //orden Procedencia
                        if (xls.GetCellValue(y, 16) != null)
                        {
                            referencia = xls.GetCellValue(y, 16).ToString();
                        }
                        else
                        {
                            referencia = "";
                        }
                        //Adicionales
                        if (xls.GetCellValue(y, 18) != null)
                        {
                            Adicionales = xls.GetCellValue(y, 18).ToString();
                        }
                        else
                        {
                            Adicionales = "";
                        }






                        // Only rows with every required cell reach the procedure. A failing row
                        // still marks the whole file through error, and the loop continues so
                        // every row gets its message.
                        if (errores == 0)
                        {

                            // Arguments are positional and built in three pieces; a new column has
                            // to be inserted at the position the procedure expects.
                            oData.Sentencia = "execute sp_MELVIFEN_ImportacionCab "
                                                        + IDPersona.ToString()
                                                        + @",'" + SqlText(codigo.Trim())
                                                        + @"','" + SqlText(ean12.Trim())
                                                        + @"','" + SqlText(PCL.Trim())
                                                        + @"','" + SqlText(lote.Trim())
                                                        + @"','" + SqlText(noBox.Trim())
                                                        + @"','";

                            oData.Sentencia = oData.Sentencia
                                                        + SqlText(fechaExpira.Trim())
                                                        + @"','" + SqlText(CJ.Trim())
                                                        + @"','" + SqlText(Ucxcj.Trim())
                                                        + @"','" + SqlText(CPSCJ.Trim())
                                                        + @"','" + SqlText(Par.Trim())
                                                        + @"','" + SqlText(Upar.Trim())
                                                        + @"','";
                            // After the data come the sheet row y, the fixed text ENTRADA and the
                            // file name; the file name is what the duplicate check and the later
                            // imp_Consumo query look rows up by.
                            oData.Sentencia = oData.Sentencia
                                                        + SqlText(Forma.Trim())
                                                        + @"','"
                                                        + SqlText(cantidad)
                                                        + @"','" + SqlText(almacen.Trim())
                                                        + @"','" + y
                                                        + @"','ENTRADA','"
                                                        + SqlText(filename.ToString())
                                                        + "','"
                                                        + SqlText(referencia.Trim())
                                                        + "','','" + SqlText(Adicionales.Trim()) + @"'";
                            ds = oData.GetData(connection, transaction);
                            // Success is a first result row whose error column is "0". Any other
                            // value, or no row at all, marks the file as failed without stopping
                            // the loop; the status goes to column 41 of that row.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(y, 41, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(y, 41, "No se Procesaron los Datos");
                                    error = "1";

                                }
                            }
                            else
                            {
                                xls.SetCellValue(y, 41, "No se guardaron los Datos");
                                error = "1";
                            }



                        }








                    }



                }



                // The entry order is generated only when every row was complete and every insert
                // reported error 0.
                if (error == "0")
                {
                    // Generates the order from all rows staged under this file name; they are
                    // visible because the same uncommitted transaction is still open.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + @",'" + SqlText(filename.ToString().Trim()) + "'";
                    ds = oData.GetData(connection, transaction);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after a successful generation, any staged row with a non-null
                            // imp_Consumo blocks the commit. Its text is copied into column 21 of
                            // the sheet row parsed from imp_lineaExcel (a non-numeric value would
                            // throw into the catch), and everything is rolled back.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + SqlText(filename.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsValidacionUbica = oData.GetData(connection, transaction);
                            if (dsValidacionUbica.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsValidacionUbica.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dr[@"imp_lineaExcel"].ToString().Trim()), 21, dr[@"imp_Consumo"].ToString().Trim());
                                }
                                error = "1";
                                transaction.Rollback();
                                connection.Close();
                                xls.SetCellValue(1, 21, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + filename);
                            }
                            else
                            {
                                xls.SetCellValue(1, 21, "Se Genero Entrada");
                                // The only commit, reached when generation returned error 0 and no
                                // row carries an imp_Consumo message; error stays "0", so the
                                // method returns true.
                                transaction.Commit();
                                connection.Close();
                                xls.Save(@"c:\tmp\log_" + filename);
                            }
                        }
                        else
                        {
                            // On a generator error, the imp_Consumo messages are copied to their
                            // rows when there are any; in both branches the transaction is rolled
                            // back and row 1 says no entry was generated.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + SqlText(filename.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsValidacionUbica = oData.GetData(connection, transaction);
                            if (dsValidacionUbica.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsValidacionUbica.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(dr[@"imp_lineaExcel"].ToString().Trim()), 21, dr[@"imp_Consumo"].ToString().Trim());
                                }
                                error = "1";
                                transaction.Rollback();
                                connection.Close();
                                xls.SetCellValue(1, 21, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + filename);
                            }
                            else
                            {
                                error = "1";
                                transaction.Rollback();
                                
                                xls.SetCellValue(1, 21, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + filename);
                                connection.Close();
                            }

                        }
                    }
                    else
                    {
                        // An empty result from the generator counts as a failure and is noted in
                        // row 1, column 41.
                        error = "1";
                        transaction.Rollback();
                        xls.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save(@"c:\tmp\log_" + filename);
                        connection.Close();
                        
                    }

                }
                else
                {
                    // Row errors: the log keeps the per-row messages written in the loop, and then
                    // every staged insert is undone.
                    xls.Save(@"c:\tmp\log_" + filename);
                    transaction.Rollback();
                    connection.Close();
                    

                }

            }

            catch (Exception ex)
            {
                // The exception text and the last statement sent, still held in oData.Sentencia,
                // go to row 1, columns 41 and 42, so the log shows which call failed.
                xls.SetCellValue(1, 41, ex.ToString());
                xls.SetCellValue(1, 42, oData.Sentencia.ToString());
                xls.Save(@"c:\tmp\log_" + filename);
                transaction.Rollback();
                connection.Close();
                xls.Save(@"c:\tmp\log_" + filename);
                return false;

            }
        }
        // Without an upload nothing was done, so the open transaction is rolled back and the
        // connection closed.
        if (!fuLEnt.HasFile)
        {
            transaction.Rollback();
            connection.Close();
        }
        // Returns true after a commit or when no file was uploaded, since error stays "0" in both
        // cases; every logged failure has either set it to "1" or already returned false.
        return error == "0";

    }
}
