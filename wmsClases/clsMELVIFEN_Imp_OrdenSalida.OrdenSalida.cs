/*
 * Imports an uploaded outbound-order spreadsheet with 27 input columns inside one database
 * transaction, binding every value as a SQL parameter through ObtenerDatosImportacion. The upload
 * is saved under c:\tmp and rejected if its name is already in melvifen_importacioncab. Otherwise,
 * each row from 2 down whose required columns are filled is passed to sp_MELVIFEN_ImpSal.
 * Missing-field messages go to column 30 and per-row results to column 41; the final status goes
 * to row 1, column 17. sp_MELVIFEN_GeneraImpSalida runs only if no row failed, and the transaction
 * commits only when that call returns rows.
 */
using System;

using System.Data;



using System.Linq;




using System.Web.UI;

using System.Web.UI.HtmlControls;

using System.Data.SqlClient;


using System.Web;

using FlexCel.Core;



using FlexCel.Report;



using FlexCel.XlsAdapter;





public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion

{

    /// <summary>
    /// Rolls back, closes the connection and returns false on each failure path. Returns true after
    /// the commit, and also when the control holds no file, because that branch does not return.
    /// </summary>
    public bool OrdenSalida(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)



    {



        // The row variables live across the whole loop, and optional ones are assigned only when
        // their cell is filled. An empty optional cell therefore leaves the value read from an
        // earlier row in place.
        string ctecode = "";

        string custlocation = "";

        string shippingwarehouse = "";

        string RequestedShippingDate = "";

        string Customer = "";

        string RequestedShippingTime = "";

        string Contenedor_BoxID = "";

        string cb = "";

        string di = "";

        string Columna10 = "";

        string Columna11 = "";

        string Columna12 = "";

        string Columna13 = "";

        string Columna14 = "";

        string Columna15 = "";

        string Columna16 = "";

        string Columna17 = "";

        string Ordertype = "";

        string Ordenumber = "";

        string Itemnumber = "";

        string DescripArt = "";

        string Quantity = "";

        string Qty = "";

        string Number = "";

        string ShippingLocation = "";

        string Columna26 = "";

        string Pedimento = "";

        DataSet ds_det = new DataSet();

        string ruta = @"c:\tmp\";

        // Errors flags the current row and is reset at the top of each iteration. error flags the
        // whole file and is never reset, so one bad row blocks generation. con counts consecutive
        // rows whose column 1 is empty.
        int Errors = 0;

        int error = 0;

        int con = 0;

        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection conexion = new System.Data.SqlClient.SqlConnection(str_cnx);

        conexion.Open();

        // Opened before the upload is checked, so each exit below ends with a commit or a rollback
        // and a close.
        IDbTransaction Transaccion = conexion.BeginTransaction();

        if (fuLEnt.HasFile)

        {

            fileName = fuLEnt.FileName;

            ruta = ruta + fileName;

            fuLEnt.SaveAs(ruta);

            XlsFile xls = new XlsFile(true);

            // Duplicate detection is by file name only, with the name bound as @p0.
            DataSet dtscab = ObtenerDatosImportacion(conexion, Transaccion, "select * from melvifen_importacioncab where imp_archivo=@p0", fileName.ToString().Trim());

            if (dtscab.Tables[0].Rows.Count > 0)

            {

                // The saved upload is reopened to write the rejection in row 1, column 41, and
                // stored as the log_ copy, leaving the upload itself unchanged.
                xls.Open(@"c:\tmp\" + fileName);

                xls.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");

                xls.Save(@"c:\tmp\log_" + fileName);

                Transaccion.Rollback();

                conexion.Close();

                return false;

            }



            try

            {

                xls.Open(@"c:\tmp\" + fileName);

                // Row 1 is a header that holds file-level messages. Data starts at row 2 and runs
                // to the sheet's RowCount.
                int RowNum = 2;

                while (RowNum <= xls.RowCount)

                {

                    Errors = 0;

                    // A row is blank when column 1 is empty, whatever else it holds. con rises by
                    // one per blank row; once it is 10, the next blank row stops the loop, so the
                    // eleventh consecutive blank ends the read. Any filled cell sets con back to
                    // 0.
                    if (xls.GetCellValue(RowNum, 1) == null)

                    {

                        if (con == 10)

                        {

                            break;

                        }

                        else

                        {

                            con = con + 1;



                        }

                    }

                    else

                    {



                        if (xls.GetCellValue(RowNum, 1) != null)

                        {

                            ctecode = xls.GetCellValue(RowNum, 1).ToString();

                            con = 0;

                        }

                        else

                        {

                            xls.SetCellValue(RowNum, 30, "Es necesario la Clave de Servicio");

                            error = 1;

                            Errors = 1;

                            con = 0;

                        }



                        // Optional columns like this one have no else branch: an empty cell writes
                        // no message and sets no flag.
                        if (xls.GetCellValue(RowNum, 2) != null)

                        {

                            custlocation = xls.GetCellValue(RowNum, 2).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 3) != null)

                        {

                            shippingwarehouse = xls.GetCellValue(RowNum, 3).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 4) != null)

                        {

                            RequestedShippingDate = xls.GetCellValue(RowNum, 4).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 5) != null)

                        {

                            Customer = xls.GetCellValue(RowNum, 5).ToString();

                            con = 0;

                        }

                        else

                        {

                            // Required columns write their message into column 30 and set both
                            // flags. Later messages overwrite earlier ones, so a row missing both
                            // Customer and Pedimento shows only the Pedimento message.
                            xls.SetCellValue(RowNum, 30, "Es necesario el customer");

                            error = 1;

                            Errors = 1;

                        }

                        if (xls.GetCellValue(RowNum, 6) != null)

                        {

                            RequestedShippingTime = xls.GetCellValue(RowNum, 6).ToString();

                            con = 0;

                        }

                        if (xls.GetCellValue(RowNum, 7) != null)

                        {

                            Contenedor_BoxID = xls.GetCellValue(RowNum, 7).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 8) != null)

                        {

                            cb = xls.GetCellValue(RowNum, 8).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 9) != null)

                        {

                            di = xls.GetCellValue(RowNum, 9).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 10) != null)

                        {

                            Columna10 = xls.GetCellValue(RowNum, 10).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 11) != null)

                        {

                            Columna11 = xls.GetCellValue(RowNum, 11).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 12) != null)

                        {

                            Columna12 = xls.GetCellValue(RowNum, 12).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 13) != null)

                        {

                            Columna13 = xls.GetCellValue(RowNum, 13).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 14) != null)

                        {

                            Columna14 = xls.GetCellValue(RowNum, 14).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 15) != null)

                        {

                            Columna15 = xls.GetCellValue(RowNum, 15).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 16) != null)

                        {

                            Columna16 = xls.GetCellValue(RowNum, 16).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 17) != null)

                        {

                            Columna17 = xls.GetCellValue(RowNum, 17).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 18) != null)

                        {

                            Ordertype = xls.GetCellValue(RowNum, 18).ToString();

                            con = 0;

                        }

                        else

                        {

                            xls.SetCellValue(RowNum, 30, "Es necesario el order type");

                            error = 1;

                            Errors = 1;

                        }

                        if (xls.GetCellValue(RowNum, 19) != null)

                        {

                            Ordenumber = xls.GetCellValue(RowNum, 19).ToString();

                            con = 0;

                        }

                        else

                        {

                            xls.SetCellValue(RowNum, 30, "Es necesario el order number");

                            error = 1;

                            Errors = 1;

                        }



                        if (xls.GetCellValue(RowNum, 20) != null)

                        {

                            Itemnumber = xls.GetCellValue(RowNum, 20).ToString();

                            con = 0;

                        }

                        else

                        {

                            xls.SetCellValue(RowNum, 30, "Es necesario el Item number");

                            error = 1;

                            Errors = 1;

                        }



                        if (xls.GetCellValue(RowNum, 21) != null)

                        {

                            DescripArt = xls.GetCellValue(RowNum, 21).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 22) != null)

                        {

                            Quantity = xls.GetCellValue(RowNum, 22).ToString();

                            con = 0;

                        }

                        else

                        {

                            xls.SetCellValue(RowNum, 30, "Es necesario el Quantity");

                            error = 1;

                            Errors = 1;

                        }

                        if (xls.GetCellValue(RowNum, 23) != null)

                        {

                            Qty = xls.GetCellValue(RowNum, 23).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 24) != null)

                        {

                            Number = xls.GetCellValue(RowNum, 24).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 25) != null)

                        {

                            ShippingLocation = xls.GetCellValue(RowNum, 25).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 26) != null)

                        {

                            Columna26 = xls.GetCellValue(RowNum, 26).ToString();

                            con = 0;

                        }



                        if (xls.GetCellValue(RowNum, 27) != null)

                        {

                            Pedimento = xls.GetCellValue(RowNum, 27).ToString();

                            con = 0;

                        }

                        else

                        {

                            xls.SetCellValue(RowNum, 30, "Es necesario el Pedimento");

                            error = 1;

                            Errors = 1;

                        }



                        // Only complete rows are staged. An incomplete row has already set error,
                        // so the file will not be generated either way.
                        if (Errors == 0)

                        {

                            // Thirty values bind to @p0..@p29 by position. @p0 is IDPersona, @p1
                            // to @p27 match sheet columns 1 to 27 one for one, @p28 is the sheet
                            // row and @p29 the file name. The order must stay in step with the
                            // stored procedure's parameter list. A few values, such as Quantity
                            // and Ordertype, are passed without trimming.
                            ds_det = ObtenerDatosImportacion(conexion, Transaccion,
                                " execute sp_MELVIFEN_ImpSal @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28, @p29",
                                IDPersona, ctecode.Trim(), custlocation.Trim(), shippingwarehouse.Trim(), RequestedShippingDate, Customer.Trim(), RequestedShippingTime.Trim(),
                                Contenedor_BoxID.Trim(), cb.Trim(), di.Trim(), Columna10.Trim(), Columna11.Trim(), Columna12.Trim(), Columna13, Columna14.Trim(),
                                Columna15.Trim(), Columna16.Trim(), Columna17.Trim(), Ordertype, Ordenumber, Itemnumber.Trim(), DescripArt.Trim(), Quantity, Qty,
                                Number.Trim(), ShippingLocation.Trim(), Columna26.Trim(), Pedimento.Trim(), RowNum, fileName.ToString().Trim());

                            if (ds_det.Tables[0].Rows.Count > 0)

                            {

                                // The first returned row's error column decides: the text "0" is
                                // success, and anything else marks the whole file as failed.
                                if (ds_det.Tables[0].Rows[0]["error"].ToString() == "0")

                                {

                                    xls.SetCellValue(RowNum, 41, "Datos Procesados");

                                }

                                else

                                {

                                    xls.SetCellValue(RowNum, 41, "No se Procesaron los Datos");

                                    error = 1;

                                }



                            }

                            else

                            {

                                // An empty result is reported in column 17 of that row rather than
                                // column 41, and it counts as a file failure.
                                xls.SetCellValue(RowNum, 17, "Error al procesar los datos");

                                error = 1;

                                Errors = 1;

                            }



                        }







                    }



                    RowNum = RowNum + 1;

                }



                // error is still 0 only if every non-blank row was complete and accepted.
                if (error == 0)

                {

                            // Generation is requested for the rows staged under this file name; a
                            // non-empty result is taken as success.
                            ds_det = ObtenerDatosImportacion(conexion, Transaccion, "execute sp_MELVIFEN_GeneraImpSalida @p0, @p1", IDPersona.ToString(), fileName.ToString().Trim());



                            if (ds_det.Tables[0].Rows.Count > 0)

                            {

                                // Status goes to row 1, column 17, and the log is saved before the
                                // commit.
                                xls.SetCellValue(1, 17, "Se generaron las Salidas");
                                xls.Save(@"c:\tmp\log_" + fileName);

                                Transaccion.Commit();

                                conexion.Close();


                            }

                            else

                            {


                                xls.SetCellValue(1, 17, "No se generaron las salidas");
                                xls.Save(@"c:\tmp\log_" + fileName);
                                Transaccion.Rollback();

                                conexion.Close();

                                return false;

                            }


                }


                else

                {

                    // Any failed row ends here: all staged rows are rolled back, and row 1 reports
                    // that no outputs were made.
                    Transaccion.Rollback();

                    xls.SetCellValue(1, 17, "No se Realizaron la salidas");

                    xls.Save(@"c:\tmp\log_" + fileName);

                    conexion.Close();

                    return false;

                }

            }



            catch (Exception ex)

            {

                // Row 1 gets the exception in column 41. Column 42 gets the statement text last
                // recorded by ObtenerDatosImportacion, which holds @p placeholders rather than the
                // bound values.
                xls.SetCellValue(1, 41, ex.ToString());

                xls.SetCellValue(1, 42, oData.Sentencia.ToString());

                Transaccion.Rollback();

                conexion.Close();

                xls.Save(@"c:\tmp\log_" + fileName);

                return false;



            }



        }
        else
        {
            // Without a file nothing is read. The unused transaction is rolled back, and execution
            // falls through to return true.
            Transaccion.Rollback();
            conexion.Close();
        }



        return true;



    }



    private DataSet ObtenerDatosImportacion(IDbConnection conexion, IDbTransaction transaccion, string sentencia, params object[] valores)

    {

        // The text is stored in oData.Sentencia so the callers' catch blocks can write the last
        // statement attempted into the log.
        this.oData.Sentencia = sentencia;

        // The casts require SqlClient objects. The command must carry the transaction, because
        // SqlCommand refuses to run on a connection with a pending transaction unless it is
        // enlisted in it.
        SqlCommand comando = new SqlCommand(sentencia, (SqlConnection)conexion, (SqlTransaction)transaccion);

        for (int i = 0; i < valores.Length; i++)

        {

            // Each value is named by its index, so the values ("A", null) bind @p0 = 'A' and @p1 =
            // NULL. Null is replaced by DBNull.Value because a parameter whose value is null
            // counts as not supplied. AddWithValue infers the SQL type from the .NET type, so
            // RowNum binds as an int and strings as nvarchar.
            comando.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);

        }

        DataSet resultado = new DataSet();

        SqlDataAdapter adaptador = new SqlDataAdapter(comando);

        // Fill leaves an already open connection open, so the caller's connection and transaction
        // stay usable for the next statement.
        adaptador.Fill(resultado);

        return resultado;

    }





}
