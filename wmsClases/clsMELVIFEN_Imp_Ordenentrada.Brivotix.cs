/*
 * Imports a spreadsheet of entry lines uploaded through an AsyncFileUpload and turns it into a
 * warehouse entry order. The upload is saved to c:\tmp, checked against earlier imports by file
 * name, and checked for its header cells. Each data row is then validated and passed to
 * sp_MELVIFEN_importacionAsn. If every row was accepted, sp_MELVIFEN_GeneraOrdenEntradaImp builds
 * the entry. All SQL runs on one connection and one transaction, so a single commit or rollback at
 * the end decides whether anything is kept. Outcome messages go into column 41 of a copy saved as
 * log_ plus the file name.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    public bool OrdenDeEntradaArchivoBrivotix(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        string cliente = "", invoice = "", ordernumber = "", NumeroPO = "", columna5 = "", claveAlmacen = "", pedimento = "", aduanaSalida = "", fechaPedimento = "", columna10 = "", reftype = "",
             columna12 = "", columna14 = "", columna15 = "", columna16 = "", columna17 = "", columna18 = "", columna19 = "", columna20 = "", columna21 = "", artnum = "", diam = "",
             columna24 = "", columna25 = "", columna26 = "", columna27 = "", columna28 = "", columna29 = "", cantidad = "", columna31 = "", columna32 = "", columna33 = "", columna34 = "",
             location = "", columna36 = "", columna37 = "", columna38 = "";
        string archivo_Completo = "c:\\tmp\\";
        string _error = "";
        string archivo_Completo_ASN = "";
        int error = 0;
        int ordenentradadetalle = 0;
        int bultosporsku = 0;
        int ares = 0;
        int primero = 0,vacio=0,errore=0;

        // The connection string comes from the trimmed server and entity names and is kept in the
        // shared str_cnx field.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection conn;
        System.Data.IDbTransaction trans;

        // Conexion
        conn = new SqlConnection(this.str_cnx);
        conn.Open();
        // Each query below is passed this transaction, so the staged import rows and the generated
        // entry are all kept or all discarded by the final Commit or Rollback.
        trans = conn.BeginTransaction();

         // Siguiente paso
        if (fuLEnt.HasFile)
        {
            
            string nom_archivo = fuLEnt.FileName;
            // The upload is written under its own name in c:\tmp, so a later upload with the same
            // name replaces it on disk.
            archivo_Completo = archivo_Completo + nom_archivo;
            fuLEnt.SaveAs(archivo_Completo);

            // Abre el archivo .XLS que se vaya a actualizar

            FlexCel.XlsAdapter.XlsFile Archivo = new FlexCel.XlsAdapter.XlsFile(true);

            ////Paso 0 .- Verifica si ya fue aplicado anteriormente
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscapaSql(nom_archivo.ToString().Trim()) + "'";
            // The pattern used throughout is to set oData.Sentencia and then call GetData with the
            // open connection and transaction. Finding any row for this file name in
            // melvifen_importacioncab stops the import.
            System.Data.DataSet Ds_Provee = oData.GetData(conn, trans);
            if (Ds_Provee.Tables[0].Rows.Count > 0)
            {
                // The saved upload is reopened so the message can be written into column 41 of the
                // header row. It is then saved as a separate log_ copy, which leaves the uploaded
                // file unchanged.
                Archivo.Open("c:\\tmp\\" + nom_archivo);
                Archivo.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                trans.Rollback();
                conn.Close();
                return false;
            }

            try
            {
                //paso 1 valida que el formato sea correcto
                Archivo.Open("c:\\tmp\\" + nom_archivo);
                primero = 1;
               
                // The header texts in columns 1, 35 and 38 of row 1 act as the format check, and
                // each mismatch returns with its own message. A null header cell makes ToString
                // throw, and that case is handled by the catch block.
                if (Archivo.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    Archivo.Open("c:\\tmp\\" + nom_archivo);
                    Archivo.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                    Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }
                if (Archivo.GetCellValue(1, 35).ToString() != "Ubicacion")
                {
                    Archivo.Open("c:\\tmp\\" + nom_archivo);
                    Archivo.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 35");
                    Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }
                if (Archivo.GetCellValue(1, 38).ToString() != "Moneda unitaria de valor factura BPM")
                {
                    Archivo.Open("c:\\tmp\\" + nom_archivo);
                    Archivo.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 38");
                    Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }

                // Paso 2 Validación de datos
                for (int i = 2; i <= Archivo.RowCount; i++)
                {
                    // bultosporsku marks a failure on the current row and decides whether that row
                    // is sent to the stored procedure. ares marks a failure anywhere in the file
                    // and decides whether the entry is generated.
                    bultosporsku = 0;
                    // A row with an empty column 1 is skipped and raises the blank counter. vacio
                    // goes back to 0 only on a row that has a quantity or a location. For example,
                    // if rows 5 to 14 are blank, vacio reaches 10, and a blank row 15 ends the
                    // loop.
                    if (Archivo.GetCellValue(i, 1) == null)
                    {
                        if (vacio == 10)
                            break;
                        else
                            vacio = vacio + 1;
                    }
                    else
                    {
                        // All the required columns write their message into the same cell. When
                        // several are missing, only the last message survives: a row without
                        // invoice and quantity shows only the quantity message.
                        if (Archivo.GetCellValue(i, 1) != null)
                            cliente = Archivo.GetCellValue(i, 1).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario la Clave de Servicio");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 2) != null)
                            invoice = Archivo.GetCellValue(i, 2).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario la Factura");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 3) != null)
                            ordernumber = Archivo.GetCellValue(i, 3).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario el Order number");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 4) != null)
                            NumeroPO = Archivo.GetCellValue(i, 4).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Numero de Control FENRADEX");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 6) != null)
                            claveAlmacen = Archivo.GetCellValue(i, 6).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Clave Almacen");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 7) != null)
                            pedimento = Archivo.GetCellValue(i, 7).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Pedimento de Importacion");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 8) != null)
                            aduanaSalida = Archivo.GetCellValue(i, 8).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Aduana de Salida");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 9) != null)
                            fechaPedimento = Archivo.GetCellValue(i, 9).ToString();
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Fecha de Pedimento de Importacion");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 22) != null)
                        {
                            artnum = Archivo.GetCellValue(i, 22).ToString();
                            // The product key is trimmed on both sides before comparing. A count
                            // of "0" means the key is unknown, and the row is rejected the same
                            // way as a missing value.
                            oData.Sentencia = "SELECT COUNT(Prd_ClaveProducto) FROM MELVIFEN_Producto WITH(NOLOCK) WHERE RTRIM(Prd_ClaveProducto)=RTRIM('" + EscapaSql(artnum.Trim()) + "')";
                            System.Data.DataSet ExisteProducto = oData.GetData(conn, trans);
                            if (ExisteProducto.Tables[0].Rows[0][0].ToString().Trim() == "0")
                            {
                                Archivo.SetCellValue(i, 41, "Clave Producto no existe en el Sistema");
                                ares = 1;
                                bultosporsku = 1;
                            }
                        }
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Clave Producto");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        // Column 23 is optional and is reset to empty each time. Without the
                        // reset, a value from the previous row would be carried into this row's
                        // stored procedure call.
                        if (Archivo.GetCellValue(i, 23) != null)
                            diam = Archivo.GetCellValue(i, 23).ToString();
                        else
                            diam = "";
                        if (Archivo.GetCellValue(i, 30) != null)
                        {
                            cantidad = Archivo.GetCellValue(i, 30).ToString();
                            vacio = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(i, 41, "Es necesario Cantidad ");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        if (Archivo.GetCellValue(i, 35) != null)
                        {
                            location = Archivo.GetCellValue(i, 35).ToString();
                            vacio = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(i, 40, "Es necesario la Ubicación");
                            ares = 1;
                            bultosporsku = 1;
                        }
                        // Column 11 is optional in the same way and is reset per row for the same
                        // reason.
                        reftype = Archivo.GetCellValue(i, 11) != null ? Archivo.GetCellValue(i, 11).ToString() : "";
                        // Only rows that passed every check are staged. Rejected rows keep their
                        // message, and through ares they block generation of the entry for the
                        // whole file.
                        if (bultosporsku == 0)
                        {
                            // Values are passed in spreadsheet column order, and columns the
                            // method does not read go as empty strings. The file name, the user id
                            // and the row number i follow. The later error lookup writes messages
                            // back to the row stored in imp_lineaExcel. Each read text value is
                            // quoted through EscapaSql.
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscapaSql(cliente) + "','" + EscapaSql(invoice) + "','" + EscapaSql(ordernumber) + "','" + EscapaSql(NumeroPO) + "','" + columna5 + "','" + EscapaSql(claveAlmacen) + "','" +
                                EscapaSql(pedimento) + "','" + EscapaSql(aduanaSalida) + "','" + EscapaSql(fechaPedimento) + "','" + columna10 + "','" + EscapaSql(reftype) + "','" + columna12 + "','" +
                                columna14 + "','" + columna15 + "','" + columna16 + "','" + columna17 + "','" + columna18 + "','" + columna19 + "','" +
                                columna20 + "','" + columna21 + "','" + EscapaSql(artnum) + "','" + EscapaSql(diam) + "','" + columna24 + "','" +
                                columna25 + "','" + columna26 + "','" + columna27 + "','" + columna28 + "','" + columna29 + "','" + EscapaSql(cantidad) + "','" +
                                columna31 + "','" + columna32 + "','" + columna33 + "','" + columna34 + "','" + EscapaSql(location) + "','" +
                                columna36 + "','" + columna37 + "','" + columna38 + "','" +
                                 EscapaSql(nom_archivo.ToString()) + "'," + IDPersona.ToString() + "," + i;

                            System.Data.DataSet ejecuta_sp = oData.GetData(conn, trans);
                            // An empty result and a non-"0" value in the first row's error column
                            // both count as a failure for this row.
                            if (ejecuta_sp.Tables[0].Rows.Count > 0)
                            {
                                if (ejecuta_sp.Tables[0].Rows[0]["error"].ToString() == "0")
                                    Archivo.SetCellValue(i, 41, "Datos Procesados");
                                else
                                {
                                    Archivo.SetCellValue(i, 41, "No se Procesaron los Datos");
                                    ares = 1;
                                }
                            }
                            else
                            {
                                Archivo.SetCellValue(i, 41, "No se guardaron los Datos");
                                ares = 1;
                            }
                        }

                    }
                }

                // An entry is generated only when no row failed validation or staging. Otherwise
                // the row messages already written are saved, and everything is rolled back.
                if (ares == 0)
                {
                    // Paso 3 Ejecutar genera ordenentrada

                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscapaSql(nom_archivo.ToString().Trim()) + "'";

                    // This procedure receives only the user id and the file name, so it works on
                    // the rows staged above under this file name.
                    System.Data.DataSet ejecuta_sp = oData.GetData(conn, trans);

                    if (ejecuta_sp.Tables[0].Rows.Count > 0)
                    {
                        if (ejecuta_sp.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // This query runs inside the same, still open transaction, so it sees
                            // the staged rows before any rollback. A non-null imp_Consumo is a
                            // per-line message. Any such message rejects the whole file, even when
                            // the procedure reported error 0.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscapaSql(nom_archivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet Ds_error = oData.GetData(conn, trans);
                            if (Ds_error.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in Ds_error.Tables[0].Rows)
                                {
                                    // imp_lineaExcel must parse as an integer row number. Each
                                    // message is written into column 41 of that row.
                                    Archivo.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 41, row["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback also removes the staged import rows. A later upload
                                // under the same file name therefore does not hit the duplicate
                                // check at the start.
                                trans.Rollback();
                                conn.Close();

                                Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                                return false;
                            }
                            else
                            {
                                Archivo.SetCellValue(1, 41, "Se Genero Entrada");
                                // This is the only commit. It is reached when the procedure
                                // returns error 0 and no staged line carries a message. Control
                                // then falls through to return true.
                                trans.Commit();
                                conn.Close();
                                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                            }

                        }
                        else
                        {
                            // When the procedure reports an error, the same per-line lookup runs.
                            // Line messages are shown if there are any, and the header row gets a
                            // general failure note in any case.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscapaSql(nom_archivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet Ds_error = oData.GetData(conn, trans);
                            if (Ds_error.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow row in Ds_error.Tables[0].Rows)
                                {
                                    Archivo.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), 41, row["imp_Consumo"].ToString().Trim());
                                }
                                trans.Rollback();
                                conn.Close();

                                Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                                return false;
                            }
                            else
                            {
                                // With no per-line messages there is nothing to map back to rows,
                                // so only the header row records the failure.
                                trans.Rollback();
                                Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                                conn.Close();
                                return false;
                            }

                            
                        }
                    }
                    else
                    {
                        // An empty result set from the generating procedure is treated as a
                        // failure of the procedure call itself.
                        trans.Rollback();
                        Archivo.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                        conn.Close();
                        return false;
                    }
                }
                else
                {
                    // Each failed row already has its message in column 41, so only the log copy
                    // needs to be saved before the rollback.
                    Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // The exception text goes into column 41 of row 1, and the last SQL statement set
                // in oData.Sentencia goes into column 42. This shows which step failed, for
                // example which row's procedure call.
                Archivo.SetCellValue(1, 41, ex.ToString());
                Archivo.SetCellValue(1, 42, this.oData.Sentencia.ToString());
                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                trans.Rollback();
                conn.Close();
                Archivo.Save("c:\\tmp\\log_" + nom_archivo);
                return false;
            }

        }
        // Reached after the commit above, or directly when the upload holds no file.
        return true;

    }

    /// <summary>
    /// Doubles every single quote so the value can sit inside a quoted T-SQL literal, and turns
    /// null into an empty string. For example, O'Brien becomes O''Brien.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }
}
