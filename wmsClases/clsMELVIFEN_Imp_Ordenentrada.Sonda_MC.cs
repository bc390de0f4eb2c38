/*
 * Validates a spreadsheet layout of inbound goods and imports it into an entry order, all within
 * one database transaction. The upload is saved to c:\tmp. It is rejected if its file name is
 * already in melvifen_importacioncab, or if any of three header cells does not match. Each data
 * row is checked, including a lookup of its product key, and staged through
 * sp_MELVIFEN_importacionAsn. sp_MELVIFEN_GeneraOrdenEntradaImp then builds the order only when no
 * row failed. Status text goes to column 41, with row 1 holding the overall result, and the
 * workbook is saved as log_ plus the file name.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Web;
using AjaxControlToolkit;


public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example,
    /// O'Neil becomes O''Neil. A null stays null, and string concatenation then turns it into an
    /// empty string. Every spreadsheet value placed into SQL text in this method passes through
    /// here.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true when no file was uploaded, or when the entry order was generated and committed.
    /// Returns false for a repeated file name, a wrong header, any failed row, a failed or empty
    /// order result, consumption messages, or an exception.
    /// </summary>
    public bool OrdenDeEntradaArchivoSonda_MC(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina,string Entidad,int id_entidad,string almacen,string servidorpro)
    {
        // Fields are reused across rows. Those never read from the sheet, such as batchnumber,
        // valorFactura or det_PesoNetoKG, stay empty and are sent as empty positional arguments.
        string clave_servicio = "";
        string factura = "";
        string order_number = "";
        string  numeroControl = "";
        string batchnumber = "";
        string claveAlmacen = "";
        string pedimentoImport = "";
        string aduanaSalida = "";
        string fechaPedimentoImport = "";
        string fechaSalida = "";
        string monedaUnitario = "";
        string valorFactura = "";
        string totalPartidas = "";
        string monedaFlete = "";
        string fletePrecio = "";
        string totalSeguro = "";
        string fechaRecepcion = "";
        string fechasalida = "";
        string monedaSeguro = "";
        string clavePpto = "";
        string claveProd = "";
        string det_description = "";
        string categoria = "";
        string det_ClasfProd = "";
        string det_itemName = "";
        string det_PesoNetoKG = "";
        string det_PesoBrutoKG = "";
        string det_PrecioPrimando = "";
        string det_PrecioSegundos = "";
        string det_MontoPrimando = "";
        string det_MontoSegundos = "";
        string det_FechaCaducidad = "";
        string cantidad = "";
        string peso = "";
        string unidadMedida = "";
        string ubicacion = "";
        string det_NoProvedor = "";
        // Holds the result of the latest staging call and later the order-generation result.
        DataSet ds_ArchivoTemporal = new DataSet();
        // Starts as the folder and becomes the full saved path once the file name is appended.
        string pCarpetaArchivosEnviados = @"c:\tmp\";
        String archivo_guardar = "";
        // error flags the current row, restart counts blank column-1 rows, and error_general
        // blocks order generation and commit for the whole file.
        int error;
        int restart=0;
        int error_general = 0; 

        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection con_central = new SqlConnection(str_cnx);
        con_central.Open();
        // The transaction begins before the upload is checked, so the whole import, including the
        // staging calls, succeeds or is discarded as one unit.
        IDbTransaction tran_central = con_central.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            archivo_guardar = fuLEnt.FileName;
            pCarpetaArchivosEnviados = pCarpetaArchivosEnviados + archivo_guardar;
            fuLEnt.SaveAs(pCarpetaArchivosEnviados);
            // The true argument lets Save overwrite an existing file, so each attempt replaces the
            // previous log_ file.
            XlsFile xls_Archivo = new XlsFile(true);

            // Duplicate detection compares only the trimmed file name, so renaming a file lets it
            // through.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + SqlTexto(archivo_guardar.ToString().Trim()) + "'";
            DataSet ds_archivo = oData.GetData(con_central, tran_central);
            if (ds_archivo.Tables[0].Rows.Count > 0)
            {
                xls_Archivo.Open("c:\\tmp\\" + archivo_guardar);
                xls_Archivo.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar); 
                tran_central.Rollback();
                con_central.Close();
                return false;  
            }

            try
            {   
                xls_Archivo.Open("c:\\tmp\\" + archivo_guardar);
                // Three header cells are checked in turn: A1, column 35 and column 38. Any
                // mismatch rejects the file before a data row is read. A blank header cell makes
                // ToString throw, and the catch block reports that case.
                if (xls_Archivo.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xls_Archivo.Open("c:\\tmp\\" + archivo_guardar);
                    xls_Archivo.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 1");
                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar); 
                    tran_central.Rollback();
                    con_central.Close();
                    return false; 
                }
                if (xls_Archivo.GetCellValue(1, 35).ToString() != "Ubicacion")
                {
                    xls_Archivo.Open("c:\\tmp\\" + archivo_guardar);
                    xls_Archivo.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 35");
                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                    tran_central.Rollback();
                    con_central.Close();
                    return false;
                }

                if (xls_Archivo.GetCellValue(1, 38).ToString() != "Moneda unitaria de valor factura BPM")
                {
                    xls_Archivo.Open("c:\\tmp\\" + archivo_guardar);
                    xls_Archivo.SetCellValue(1, 41, "Archivo con formato incorrecto en la columna 38");
                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                    tran_central.Rollback();
                    con_central.Close();
                    return false;
                }


                // Data starts at row 2 below one header row. restart is reset only when column 30
                // or 35 has a value. For example, 4 blank rows, then a row missing both columns,
                // then 7 blank rows: restart reaches 10 and the seventh blank ends the loop.
                for (int i = 2; i <= xls_Archivo.RowCount; i++)
                {
                    // Reset per row so later rows are still checked and staged; error_general
                    // keeps the record of earlier failures.
                    error = 0;

                
                    if (xls_Archivo.GetCellValue(i, 1) == null)
                    {
                        if (restart == 10) {
                            break;     
                        }
                        else{
                            restart++;
                        }
                    }
                    else
                    {
                        if (xls_Archivo.GetCellValue(i, 1) != null)
                        {
                            clave_servicio = xls_Archivo.GetCellValue(i, 1).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario la Clave de Servicio");
                            error_general = 1;
                            error = 1;
                        }

                        // A blank mandatory column writes its message and flags the row and the
                        // file. Several blanks overwrite one another in column 41, so the last
                        // message wins. The variable keeps the previous row's value, but error
                        // stops the staging call.
                        if (xls_Archivo.GetCellValue(i, 2) != null)
                        {
                            factura = xls_Archivo.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario la Factura");
                            error_general = 1;
                            error = 1;
                        }
                        if (xls_Archivo.GetCellValue(i, 3) != null)
                        {
                            order_number = xls_Archivo.GetCellValue(i, 3).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario el Order number");
                            error_general = 1;
                            error = 1;
                        }
                        if (xls_Archivo.GetCellValue(i, 4) != null)
                        {
                            numeroControl = xls_Archivo.GetCellValue(i, 4).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Numero de Control FENRADEX");
                            error_general = 1;
                            error = 1;
                        }
                        if (xls_Archivo.GetCellValue(i, 6) != null)
                        {
                            claveAlmacen = xls_Archivo.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Clave Almacen");
                            error_general = 1;  
                            error = 1;
                        }
                        if (xls_Archivo.GetCellValue(i, 7) != null)
                        {
                            pedimentoImport = xls_Archivo.GetCellValue(i, 7).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Pedimento de Importacion");
                            error_general = 1;  
                            error = 1;
                        }
                        if (xls_Archivo.GetCellValue(i, 8) != null)
                        {
                            aduanaSalida = xls_Archivo.GetCellValue(i, 8).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Aduana de Salida");
                            error_general = 1;  
                            error = 1;
                        }
                        if (xls_Archivo.GetCellValue(i, 9) != null)
                        {
                            fechaPedimentoImport = xls_Archivo.GetCellValue(i, 9).ToString();
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Fecha de Pedimento de Importacion");
                            error_general = 1;  
                            error = 1;
                        }
                        // The product key must exist in MELVIFEN_Producto, compared after trimming
                        // trailing spaces. COUNT always returns one row, so Rows[0][0] is safe to
                        // read, and "0" means unknown. The query runs inside the same transaction
                        // through oData.Sentencia, so if it throws, the catch block reports this
                        // statement.
                        if (xls_Archivo.GetCellValue(i, 22) != null)
                        {
                            claveProd = xls_Archivo.GetCellValue(i, 22).ToString();
                            oData.Sentencia = "SELECT COUNT(Prd_ClaveProducto) FROM MELVIFEN_Producto WITH(NOLOCK) WHERE RTRIM(Prd_ClaveProducto)=RTRIM('" + SqlTexto(claveProd.Trim()) + "')";
                            DataSet ds_prod = oData.GetData(con_central, tran_central);
                            if (ds_prod.Tables[0].Rows[0][0].ToString().Trim() == "0") 
                            {
                                xls_Archivo.SetCellValue(i, 41, "Clave Producto no existe en el Sistema");
                                error_general = 1; 
                                error = 1;
                            }
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Clave Producto");
                            error_general = 1;  
                            error = 1;
                        }
                        // The description in column 23 is optional; a blank cell becomes an empty
                        // string.
                        if (xls_Archivo.GetCellValue(i, 23) != null)
                        {
                            det_description = xls_Archivo.GetCellValue(i, 23).ToString();
                        }
                        else
                        {
                            det_description = "";
                        }
                        // Quantity in column 30 is mandatory, and a value there also resets the
                        // blank-row counter.
                        if (xls_Archivo.GetCellValue(i, 30) != null)
                        {
                            cantidad = xls_Archivo.GetCellValue(i, 30).ToString();
                            restart=0; 
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 41, "Es necesario Cantidad ");
                            error_general = 1;
                            error = 1;
                        }

                        // The location in column 35 is mandatory, and a value there also resets
                        // the blank-row counter.
                        if (xls_Archivo.GetCellValue(i, 35) != null)
                        {
                            ubicacion = xls_Archivo.GetCellValue(i, 35).ToString();
                            restart = 0; 
                        }
                        else
                        {
                            xls_Archivo.SetCellValue(i, 40, "Es necesario la Ubicación");
                            error_general = 1;
                            error = 1;
                        }

                        // The currency in column 11 is optional and is sent empty when blank.
                        monedaUnitario = xls_Archivo.GetCellValue(i, 11) != null ? xls_Archivo.GetCellValue(i, 11).ToString() : "";
                           
                        // Only rows passing every check are staged. Arguments are positional; the
                        // slots this layout does not fill are sent as constant empty strings. The
                        // file name, the user id and the row number i come last. IDPersona is
                        // concatenated unquoted, so it must be numeric text.
                        if (error == 0)
                        {
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + SqlTexto(clave_servicio) + "','" + SqlTexto(factura) + "','" + SqlTexto(order_number) + "','" + SqlTexto(numeroControl) + "','" + batchnumber
                                + "','" + SqlTexto(claveAlmacen) + "','" + SqlTexto(pedimentoImport) + "','" + SqlTexto(aduanaSalida) + "','" + SqlTexto(fechaPedimentoImport) + "','" + fechaSalida + "','" + SqlTexto(monedaUnitario)
                                + "','" + valorFactura + "','" + totalPartidas + "','" + monedaFlete + "','" + fletePrecio + "','"+ totalSeguro + "','" + fechaRecepcion 
                                + "','" + fechasalida + "','" + monedaSeguro + "','" + clavePpto + "','" + SqlTexto(claveProd) + "','" + SqlTexto(det_description)
                                + "','" + categoria + "','" + det_ClasfProd + "','" + det_itemName + "','" + det_PesoNetoKG + "','" + det_PesoBrutoKG
                                + "','" + det_PrecioPrimando + "','" + SqlTexto(cantidad) + "','" + det_PrecioSegundos + "','" + det_MontoPrimando + "','" + det_MontoSegundos
                                + "','" + det_FechaCaducidad + "','" + SqlTexto(ubicacion)
                                + "','" + peso + "','" + unidadMedida + "','" + det_NoProvedor + "','"

                                + SqlTexto(archivo_guardar.ToString()) + "'," + IDPersona.ToString() + "," + i;
                           ds_ArchivoTemporal = oData.GetData(con_central, tran_central);

                            // Success requires a result row whose error column is "0". Both a
                            // nonzero value and an empty result mark the file as failed.
                            if (ds_ArchivoTemporal.Tables[0].Rows.Count > 0)
                            {
                                if (ds_ArchivoTemporal.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls_Archivo.SetCellValue(i, 41, "Datos Procesados");
                                }
                                else
                                {
                                    xls_Archivo.SetCellValue(i, 41, "No se Procesaron los Datos");
                                    error_general = 1;  
                                }
                            }
                            else
                            {
                                xls_Archivo.SetCellValue(i, 41, "No se guardaron los Datos");
                                error_general = 1;
                            }                           
                        }                       
                    }

                }
                // Order generation runs only when every row passed validation and staging. It
                // receives the user id and the same file name the staged rows carry.
                if (error_general == 0)
                {
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + SqlTexto(archivo_guardar.ToString().Trim()) + "'"; 
                    ds_ArchivoTemporal = oData.GetData(con_central, tran_central);
                    if (ds_ArchivoTemporal.Tables[0].Rows.Count > 0)
                        {
                            // A success reported by the procedure still fails if any staged row of
                            // this file has a non-null imp_Consumo.
                            if (ds_ArchivoTemporal.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + SqlTexto(archivo_guardar.ToString())+"' and imp_Consumo is not null";
                                DataSet ds_consumo = oData.GetData(con_central, tran_central);
                                if (ds_consumo.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow row in ds_consumo.Tables[0].Rows)
                                    {
                                        // Each consumption message is written to the sheet row
                                        // stored in imp_lineaExcel, which corresponds to the row
                                        // number i passed during staging. A non-numeric value
                                        // there throws and ends in the catch block.
                                        xls_Archivo.SetCellValue(Int32.Parse(row["imp_lineaExcel"].ToString().Trim()), 41, row["imp_Consumo"].ToString().Trim());
                                    }
                                    // Rollback discards the staged rows together with the
                                    // generated order.
                                    tran_central.Rollback();
                                    con_central.Close();
                                    xls_Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                                    return false;
                                }
                                
                                else{                           
                                   
                                    xls_Archivo.SetCellValue(1, 41, "Se Genero Entrada");
                                    // This is the only commit path.
                                    tran_central.Commit();
                                    con_central.Close();
                                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                                }

                            }
                            else
                            {
                                // The procedure reported failure. Per-row consumption messages are
                                // written when present; otherwise only row 1 gets the general
                                // message.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + SqlTexto(archivo_guardar.ToString()) + "' and imp_Consumo is not null";
                                DataSet ds_consumo = oData.GetData(con_central, tran_central);
                                if (ds_consumo.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow row in ds_consumo.Tables[0].Rows)
                                    {
                                        xls_Archivo.SetCellValue(Int32.Parse(row["imp_lineaExcel"].ToString().Trim()), 41, row["imp_Consumo"].ToString().Trim());
                                    }
                                    tran_central.Rollback();
                                    con_central.Close();
                                    xls_Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                                    return false;
                                }
                                
                                
                                else
                                {
                                    tran_central.Rollback();
                                    xls_Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar); 
                                    con_central.Close();
                                    return false;
                                }
                            }

                            
                        }
                        else
                        {
                            // An empty result from the order procedure is treated as a failure.
                            tran_central.Rollback();
                            xls_Archivo.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                            xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                            con_central.Close();
                            return false;
                        }
                }
                else
                {
                   
                    // Per-row messages are already in column 41. The log is saved and everything
                    // staged is rolled back.
                    xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar); 
                    tran_central.Rollback();
                    con_central.Close();
                    return false;
                }
            }

            catch (Exception es )
            {
                
                // Writes the exception text in column 41 of row 1 and the last assigned SQL
                // statement in column 42, which shows which query was running.
                xls_Archivo.SetCellValue(1, 41, es.ToString());
                xls_Archivo.SetCellValue(1, 42, oData.Sentencia.ToString());
                xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar);
                tran_central.Rollback();
                con_central.Close();
                xls_Archivo.Save("c:\\tmp\\log_" + archivo_guardar); 
                return false;

            }

           
        }
        // Reached after a commit, or when no file was uploaded.
        return true;
    }




}
