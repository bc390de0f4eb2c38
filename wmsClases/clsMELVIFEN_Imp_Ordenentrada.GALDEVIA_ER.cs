/*
 * Imports an uploaded spreadsheet of incoming goods as an entry order and writes a status copy of
 * the sheet back to disk. The upload is saved under c:\tmp, rejected if its file name is already
 * recorded in the import header table, and checked against fixed header cells before any row is
 * read. Each item row from row 22 on is validated and staged through sp_MELVIFEN_importacionAsn,
 * all inside one transaction opened at the start. Only if every row stages cleanly does
 * sp_MELVIFEN_GeneraOrdenEntradaImp build the order, and the transaction commits only when that
 * call succeeds and leaves no per-line messages. Every outcome is written into column 12 of the
 * workbook, which is saved as log_ plus the file name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.IO;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Returns true only on the single path that commits. Every other path rolls back, closes the
    /// connection and returns false. Status text goes into column renglon of the row it concerns,
    /// or into row 1 for file-level results.
    /// </summary>
    public bool OrdenDeEntradaArchivoGALDEVIA_ER(String Server_MapPath, String IDPersona, AsyncFileUpload fuLEnt, Page oPagina, String Entidad, Int32 id_entidad,
        String almacen, String servidorpro, String ID_Almacen, String ID_Localidad)
    {
        // Several of these strings are never assigned again in this method. They reach the staging
        // procedure as empty arguments, holding their positions in its parameter list.
        int numrastreo = 0;
        String clv_proveedor = "";
        String clv_productoS="";
        String claveproved = "";
        String clv_clte = "";
        String num_serie = "";
        String rep_clave = "";
        String repl_cve = "";
        String ordencom = "";
        String totalremi = "";
        int Cantidad = 0;
        String FAlta = "";
        String moneda = "";
        String NoExt = "";
        String NoInt = "";
        String cp = "";
        String CveTrans = "";
        String CveVend = "";
        String CvePed = "";
        String CveForPago = "";
        String Planta = "";
        String Cve_Distribuidor = "";
        String TipOpera = "";
        String OpeVta = "";
        String OrdenVta = "";
        String ObserVta = "";
        String ConsFac = "";
        String UsoCFDI = "";
        String ValImpIgual = "";
        String ValImpTasa = "";
        String ValImpuesto = "";
        String VIG = "";
        String TotalImps = "";
        String NoReq = "";
        String FecRq = "";
        String SuclienteEnv = "";
        String Cve_TipoEntrega = "";
        String Com_Archivo = "";
        String Com_Usrcap = "";
        String Descrip = "";
        String NomArch = "";
        String TipoArch = "";

        DataSet ds = new DataSet();
        // Base folder for both the saved upload and its log copy. The file name is appended below,
        // so Path ends up as the full path of the upload.
        String Path = @"c:\tmp\";
        String sentencia = "";
        String str_Detalles = "";
        int Errores = 0;
        int comproModi = 0;
        int repromo = 0;
        int moddd = 0;
        // Used as the column index for every status message, because SetCellValue takes row first
        // and column second. renglon + 1, column 13, is used only by the exception handler.
        int renglon = 12;
        int col = 0;
        int fila = 0;
        bool entradaGenerada = false;

        // str_cnx is set from the server and entity arguments before the connection is built from
        // it.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection conexion = new SqlConnection(str_cnx);
        conexion.Open();
        // One transaction covers the duplicate check, all staging calls and the order generation.
        // A rollback therefore removes every staged row of this file together.
        IDbTransaction transaccion = conexion.BeginTransaction();

        // With no file uploaded nothing is read. The transaction is rolled back and the method
        // falls through to return false.
        if (fuLEnt.HasFile)
        {
            #region Llenado Archivos
            String nombrearchivo = fuLEnt.FileName;

            #region Guardado de Archivos

            Path = Path + nombrearchivo;
            // The copy saved here is the one XlsFile opens below, so the checks and the log both
            // work on this file.
            fuLEnt.SaveAs(Path);

            #endregion

            // The true argument lets Save overwrite an existing log_ file of the same name.
            XlsFile excelFile = new XlsFile(true);

            #region Verificacià 1.- que no se encuentre ya guardado un archivo con los mismo datos
            //Stop 1.- que no se encuentre ya guardado un archivo con los mismo datos
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscapaComillasSql(nombrearchivo.ToString().Trim()) + "'";
            // The duplicate test matches only on the file name. Any earlier header row with that
            // name rejects the upload, whatever its contents.
            DataSet dsArchivo = oData.GetData(conexion, transaccion);

            // The rejection is written to row 1, column 12, of the log copy, and nothing is
            // imported.
            if (dsArchivo.Tables[0].Rows.Count > 0)
            {
                excelFile.Open(@"c:\tmp\" + nombrearchivo);
                excelFile.SetCellValue(1, renglon, "Anteriormente ya fue procesado este archivo");

                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                transaccion.Rollback();
                conexion.Close();
                return false;
            }
            #endregion

            // From here any exception is caught below. Its text and the last SQL sent are written
            // into the log before rolling back.
            try
            {
                excelFile.Open(@"c:\tmp\" + nombrearchivo);

                // 2.- verificacià de que se la hoja que se utiliza para Cargar es correcta 
                col = 1;
                fila = 18;

                #region verificar datos

                #region verificacià de los tipos de pedmento


                // Cell B18 must hold the invoice number. It is read again for every item row as
                // the order and reference key.
                col = 2;
                fila = 18;

          
                if (excelFile.GetCellValue(fila, col).ToString().Trim().Length == 0)
                {
                    // Reopening reloads the uploaded sheet from disk, so the log holds the upload
                    // plus this one message in column 12 of the checked row.
                    excelFile.Open(@"c:\tmp\" + nombrearchivo);
                    excelFile.SetCellValue(fila, renglon, "Se esperaba Invioce Number en la columna " + col.ToString() + " fila " + fila.ToString());
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }

                col = 4;
                fila = 18;

                // Cell D18 must hold the invoice date. Its trimmed text later becomes NomArch in
                // each staging call.
                if (excelFile.GetCellValue(fila, col).ToString().Trim().Length == 0)
                {
                    excelFile.Open(@"c:\tmp\" + nombrearchivo);
                    excelFile.SetCellValue(fila, renglon, "Se esperaba Invioce Date en la columna " + col.ToString() + " fila " + fila.ToString());
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }

  
                col = 2;
                fila = 21;

                // The column headers are compared exactly, with no trimming and case-sensitive. A
                // header of "code" or "Code " is rejected as a bad format.
                if (excelFile.GetCellValue(fila, col).ToString() != "Code")
                {
                    excelFile.Open(@"c:\tmp\" + nombrearchivo);
                    excelFile.SetCellValue(fila, renglon, "Archivo con formato incorrecto en la columna " + col.ToString() + " fila " + fila.ToString());
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }


    

                col = 5;
                if (excelFile.GetCellValue(fila, col).ToString() != "Serial number")
                {
                    excelFile.Open(@"c:\tmp\" + nombrearchivo);
                    excelFile.SetCellValue(fila, renglon, "Archivo con formato incorrecto en la columna " + col.ToString() + " fila " + fila.ToString());
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }


        

                col = 7;
                fila = 20;

                // Unlike the other headers, Quantity is expected on row 20 rather than row 21.
                if (excelFile.GetCellValue(fila, col).ToString() != "Quantity")
                {
                    excelFile.Open(@"c:\tmp\" + nombrearchivo);
                    excelFile.SetCellValue(fila, renglon, "Archivo con formato incorrecto en la columna " + col.ToString() + " fila " + fila.ToString());
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }


                col = 8;
                fila = 21;
                if (excelFile.GetCellValue(fila, col).ToString() != "Value")
                {
                    excelFile.Open(@"c:\tmp\" + nombrearchivo);
                    excelFile.SetCellValue(fila, renglon, "Archivo con formato incorrecto en la columna " + col.ToString() + " fila " + fila.ToString());
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }

                #endregion

                #endregion

                #region Guardado de Productos

                // finArchivoExcel counts consecutive rows whose column B is empty. For example, if
                // rows 40 and 41 are empty the counter reaches 2 and both are skipped, and an
                // empty row 42 then ends the loop. A row with a code resets the counter to 0 at
                // the B18 read, since B18 was required to be non-empty.
                int registro = 0;
                int finArchivoExcel = 0;
                for (registro = 22; registro <= excelFile.RowCount; registro++)
                {

                    // Cantidad counts the errors of the current row only. A row with any error is
                    // not staged, but the loop goes on so every bad row gets its own message.
                    Cantidad = 0;
                    if (excelFile.GetCellValue(registro, 2) == null)
                    {
                        if (finArchivoExcel == 2)
                        {
                            break;
                        }
                        else
                        {
                            finArchivoExcel = finArchivoExcel + 1;
                            continue;
                        }
                    }

                    // Every staged row is sent with the same description as the first procedure
                    // argument.
                    Descrip = "Entrada";

                    #region valores de los encabezados 

                    fila = 18;
                    col = 4;
                    NomArch = excelFile.GetCellValue(fila, col).ToString().Trim();

                    col = 2;

                    #endregion

                    #region valores de los productos de la orden

                    col = 2;
                    if (excelFile.GetCellValue(registro, col) != null)
                    {
                        claveproved = excelFile.GetCellValue(registro, col).ToString();
                        // The product code must exist in MELVIFEN_Producto, compared with trailing
                        // spaces removed on both sides. COUNT always returns one row, so a value
                        // of "0" means the code is absent.
                        oData.Sentencia = "SELECT COUNT(Prd_ClaveProducto) FROM MELVIFEN_Producto WITH(NOLOCK) WHERE RTRIM(Prd_ClaveProducto)=RTRIM('" + EscapaComillasSql(claveproved.Trim()) + "')";
                        DataSet dsExiste = oData.GetData(conexion, transaccion);
                        if (dsExiste.Tables[0].Rows[0][0].ToString().Trim() == "0")
                        {
                            excelFile.SetCellValue(registro, renglon, "Clave Producto no existe en el Sistema");
                            // Errores marks the whole file as failed. Once it is set, order
                            // generation is skipped and the transaction is rolled back after the
                            // loop.
                            Errores = 1;
                            Cantidad += 1;
                        }
                    }
                    else
                    {
                        excelFile.SetCellValue(registro, renglon, "Es necesaria la Clave de Producto");
                        Errores = 1;
                        Cantidad += 1;
                    }

                    col = 7;
                    if (excelFile.GetCellValue(registro, col) != null)
                    {
                        // num_serie takes the column 7 value, the same column checked for the
                        // Quantity header. A missing value is sent as an empty string without
                        // counting as an error.
                        num_serie = excelFile.GetCellValue(registro, col).ToString();
                        finArchivoExcel = 0;
                    }
                    else
                    {
                        num_serie = "";
                    }


                    col = 7;
                    if (excelFile.GetCellValue(registro, col) != null)
                    {
                        // repl_cve also reads column 7. Unlike num_serie, a missing value here is
                        // a row error.
                        repl_cve = excelFile.GetCellValue(registro, col).ToString();
                        finArchivoExcel = 0;
                    }
                    else
                    {
                        excelFile.SetCellValue(registro, renglon, "Es necesario Cantidad de la partida");
                        Errores = 1;
                        Cantidad += 1;
                    }

                    // FAlta carries the locality id passed in, not a value from the sheet.
                    FAlta = ID_Localidad;

                    col = 8;
                    if (excelFile.GetCellValue(registro, col) != null)
                    {
                        // NoInt takes column H, under the Value header, or an empty string.
                        NoInt = excelFile.GetCellValue(registro, col).ToString();
                        finArchivoExcel = 0;
                    }
                    else
                    {
                        NoInt = "";
                    }

                    col = 6;
                    if (excelFile.GetCellValue(18, col) != null)
                    {
                        // cp comes from header cell F18, so every row sends the same value.
                        cp = excelFile.GetCellValue(18, col).ToString();
                        finArchivoExcel = 0;
                    }
                    else
                    {
                        cp = "";
                    }

                    col = 5;
                    if (excelFile.GetCellValue(registro, col) != null)
                    {
                        // NoReq comes from column E, under the Serial number header, and is sent
                        // as the last procedure argument.
                        NoReq = excelFile.GetCellValue(registro, col).ToString();
                        finArchivoExcel = 0;
                    }
                    else
                    {
                        NoReq = "";
                    }

                    col = 2;
                    fila = 18;
                    if (excelFile.GetCellValue(fila, col) != null)
                    {
                        // ordencom and rep_clave both take the invoice number from B18 for every
                        // row.
                        ordencom = excelFile.GetCellValue(fila, col).ToString();
                        rep_clave = excelFile.GetCellValue(fila, col).ToString();
                        finArchivoExcel = 0;
                    }
                    else
                    {
                        ordencom = "";
                        rep_clave = "";
                    }

                    if (Cantidad == 0)
                    {
                        // The call is built from positional, quoted string arguments, so their
                        // order must match the procedure's parameter order. registro is passed
                        // unquoted as the Excel row number; it later comes back as imp_lineaExcel
                        // so messages can be placed on that row.
                        sentencia = "execute sp_MELVIFEN_importacionAsn '" + Descrip + "','" + EscapaComillasSql(ordencom) + "','" + EscapaComillasSql(rep_clave) + "','" + clv_proveedor + "','" +
                          moneda + "','" + EscapaComillasSql(ID_Almacen) + "','";
                        sentencia = sentencia + totalremi + "','" + Planta + "','" + Cve_Distribuidor + "','" + TipOpera + "','" + CveTrans + "','";
                        sentencia = sentencia + CveVend + "','" + CvePed + "','" + CveForPago + "','" + OpeVta + "','" + OrdenVta + "','";
                        sentencia = sentencia + ObserVta + "','" + ConsFac + "','" + UsoCFDI + "','" + ValImpIgual + "','" + EscapaComillasSql(claveproved) + "','";
                        sentencia = sentencia + ValImpTasa + "','" + ValImpuesto + "','" + EscapaComillasSql(num_serie) + "','" + VIG + "','" + TotalImps + "','" + FecRq + "','";
                        sentencia = sentencia + clv_productoS + "','" + EscapaComillasSql(repl_cve) + "','" + clv_clte + "','" + NoExt + "','" + SuclienteEnv + "','" + Cve_TipoEntrega + "','";
                        sentencia = sentencia + EscapaComillasSql(FAlta) + "','" + EscapaComillasSql(NomArch) + "','" + EscapaComillasSql(NoInt) + "','" + EscapaComillasSql(cp) + "','" +
                          EscapaComillasSql(nombrearchivo) + "','" + EscapaComillasSql(IDPersona) + "'," + registro + ",'" + EscapaComillasSql(NoReq) + "'";

                        oData.Sentencia = sentencia;
                        dsArchivo = oData.GetData(conexion, transaccion);

                        // The procedure is expected to return a row with error and descripcion
                        // columns, where "0" means staged. An empty result counts as a failure.
                        if (dsArchivo.Tables[0].Rows.Count > 0)
                        {
                            if (dsArchivo.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                excelFile.SetCellValue(registro, renglon, "Datos Procesados");
                            }
                            else
                            {
                                excelFile.SetCellValue(registro, renglon, "No se Procesaron los Datos: " + dsArchivo.Tables[0].Rows[0]["descripcion"].ToString());
                                Errores = 1;
                            }
                        }
                        else
                        {
                            excelFile.SetCellValue(registro, renglon, "No se guardaron los Datos");
                            Errores = 1;
                        }
                    }
                    #endregion
                }
                #endregion

                #region Proceso Ligar todo para hacerlo una Orden de entrada

                // Generation runs only when no row had a validation or staging error. It is called
                // with the user and file name so it links the rows just staged.
                if (Errores == 0)
                {

                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + EscapaComillasSql(IDPersona) + "','" + EscapaComillasSql(nombrearchivo.ToString().Trim()) + "'";
                    dsArchivo = oData.GetData(conexion, transaccion);

                    if (dsArchivo.Tables[0].Rows.Count > 0)
                    {
                        if (dsArchivo.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after a reported success, any header row of this file with a
                            // non-null imp_Consumo is a per-line message. Those messages mean the
                            // entry is not generated.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscapaComillasSql(nombrearchivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsImpUsuario = oData.GetData(conexion, transaccion);

                            if (dsImpUsuario.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow Fila in dsImpUsuario.Tables[0].Rows)
                                {
                                    // Each message goes onto the Excel row recorded for that line.
                                    // A non-numeric imp_lineaExcel makes int.Parse throw into the
                                    // catch block.
                                    excelFile.SetCellValue(int.Parse(Fila["imp_lineaExcel"].ToString().Trim()), renglon, Fila["imp_Consumo"].ToString().Trim());

                                }
                                // The messages are read before rolling back, because the staged
                                // rows exist only inside this transaction. Writing to the workbook
                                // afterwards is fine since it lives in memory.
                                transaccion.Rollback();
                                conexion.Close();
                                excelFile.SetCellValue(1, renglon, "No se Genero la entrada");
                                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                            }
                            else
                            {
                                excelFile.SetCellValue(1, renglon, "Se Genero Entrada");
                                // This is the only commit, reached when generation reports "0" and
                                // no line carries a message.
                                transaccion.Commit();
                                entradaGenerada = true;
                                conexion.Close();
                                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                            }
                        }
                        else
                        {
                            // When generation reports an error, any per-line messages are still
                            // copied to their rows before the rollback. This shows the user which
                            // lines caused it.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscapaComillasSql(nombrearchivo.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsImpUsuario = oData.GetData(conexion, transaccion);

                            if (dsImpUsuario.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow Fila in dsImpUsuario.Tables[0].Rows)
                                {
                                    excelFile.SetCellValue(int.Parse(Fila["imp_lineaExcel"].ToString().Trim()), renglon, Fila["imp_Consumo"].ToString().Trim());
                                }
                                transaccion.Rollback();
                                conexion.Close();
                                excelFile.SetCellValue(1, renglon, "No se Genero la entrada");
                                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                            }
                            else
                            {
                                // With no per-line messages, only the general failure note in row
                                // 1 is logged.
                                transaccion.Rollback();
                                excelFile.SetCellValue(1, renglon, "No se Genero la entrada");
                                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                                conexion.Close();
                            }
                        }
                    }
                    else
                    {
                        // An empty result from the generation procedure is treated as a failure of
                        // that call.
                        transaccion.Rollback();
                        excelFile.SetCellValue(1, renglon, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                        conexion.Close();
                    }

                }
                else
                {
                    // The per-row messages already written in the loop form the log here, and no
                    // summary is added in row 1.
                    excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                    transaccion.Rollback();
                    conexion.Close();

                }
                #endregion
            }
            catch (Exception er)
            {
                // Row 1 gets the exception text and column 13 the last SQL text assigned to oData,
                // which shows the step where it failed.
                excelFile.SetCellValue(1, renglon, er.ToString());
                excelFile.SetCellValue(1, renglon + 1, oData.Sentencia.ToString());
                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);
                transaccion.Rollback();
                conexion.Close();
                excelFile.Save(@"c:\tmp\log_" + nombrearchivo);

                return false;
            }
            #endregion
        }
        else
        {
            transaccion.Rollback();
            conexion.Close();
        }
        // Stays false on every path except the commit.
        return entradaGenerada;
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted T-SQL literal; for example,
    /// O'Neil becomes O''Neil. A null value is returned as null, and string concatenation then adds
    /// it as empty text.
    /// </summary>
    private static string EscapaComillasSql(string valor)
    {
        if (valor == null)
        {
            return null;
        }
        return valor.Replace("'", "''");
    }

}
