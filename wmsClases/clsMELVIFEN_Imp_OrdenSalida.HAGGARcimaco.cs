/*
 * Reads an uploaded fixed-width text file of tagged records, stages each detail record through a
 * stored procedure, then asks a second procedure to turn the staged rows for that file into an
 * outbound order. One connection and transaction are opened first and shared by the duplicate
 * check, every staging call and the generation call. Header-type lines (SB, HD, CM) set values
 * that persist across lines and are copied into each later DT line's staging call. Every exit path
 * writes a status line to a log file, closes it, and then commits or rolls back before closing the
 * connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.SqlClient;

using AjaxControlToolkit;
using System.Net.Mail;

/// <summary>
/// Clase donde se implementa el metodo para recibir el archivo 
/// del sistema de BRALENIX y generar la orden de salida de mercancia
/// </summary>
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    #region MetodosBRALENIX telvovan
    /// <summary>
    /// Returns true when the order is generated or when no file was attached, and false on a
    /// duplicate file name, a staging failure, a generation failure or any exception inside the try
    /// block. tipoSalida must contain at least one comma, because its second element is indexed
    /// before the try block.
    /// </summary>
    public bool OrdenSalidaHAGGARcimaco(
        string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt,
        System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,
        string tipoSalida)
    {
        String tipo_reg, dia, mes, anho, exp, fecha, fraccion, piezas, cantidad22;
        String pedimento = "";
        String descripcion = "";
        String pedimentoAnt = "";
        String fechaInicial = "";
        String fechaFinal = "";
        String finicial = "";
        String ffinal = "";
        String cantidad = "";
        String Entrada = "";
        String @aduana = "";
        String folio = "";
        String estado = "";
        String fechaComprobante = "";
        String conceptoComprobante = "";
        String nocomprobante = "";
        String @facturaExtranjera = "";
        String nombre = "";
        String @domicilio = "";
        String @ciudad = "";
        String email = "";

        int error = 0;
        DataSet ds = new DataSet();

        // The connection string is built from the trimmed server and entity names.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        System.Data.IDbConnection longConexion;
        longConexion = new System.Data.SqlClient.SqlConnection(str_cnx);
        longConexion.Open();
        // Because one transaction covers all the work, any failure rolls back every row already
        // staged for this file.
        System.Data.IDbTransaction longTransaccion = longConexion.BeginTransaction();
        string lineaLeida = "";

        //Aqui viene el separador depertinente
        String str_tipoSalida = tipoSalida;
        // tipoSalida is split as "key,description": for example "5,Ground" gives cveTipoSalida "5"
        // and tipoSalidaFedex "Ground", and both are trimmed when passed to the procedure.
        String[] arr_tipoSalidaFedex = str_tipoSalida.Split(',');
        String cveTipoSalida = arr_tipoSalidaFedex[0];
        String tipoSalidaFedex = arr_tipoSalidaFedex[1];

        //'**donde vamos a guardar el archivo
        fileName = fuLEnt.FileName;

        string path = @"c:\tmp\";
        // For an upload named "orden.txt", the log is c:\tmp\Log_orden.txt and the upload is saved
        // as c:\tmp\orden.txt. This StreamWriter constructor overwrites any existing log.
        string pathLog = path + "Log_" + fileName;

        //Se agrega en la creacion del archivo el path c:\\tmp\\
        //para que no lo cree en el Server_MapPath, sino en el C

        StreamWriter sw = new StreamWriter(pathLog);

        //revisar si el archivo ya fue integrado
        if (fuLEnt.HasFile)
        {
            //valida que no se esta procesando un archivo existente
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";

            // Any row with the same archive name means the file was already imported, so the
            // method logs, rolls back and returns false without saving the upload.
            DataSet ds1 = oData.GetData(longConexion, longTransaccion);
            if (ds1.Tables[0].Rows.Count > 0)
            {
                sw.WriteLine("Anteriormente ya fue procesado este archivo");
                sw.Close();
                longTransaccion.Rollback();
                longConexion.Close();
                return false;
            }

            try
            {
                path = path + fileName;
                fuLEnt.SaveAs(path);
                System.IO.StreamReader sr = new StreamReader(path);

                ArrayList alLines = new ArrayList();
                // The whole file is read into memory and the reader is closed before any database
                // call. The loop ends when ReadLine returns null at end of file.
                while (lineaLeida != null)
                {
                    lineaLeida = sr.ReadLine();

                    if (lineaLeida != null)
                        alLines.Add(lineaLeida);
                }
                sr.Close();
                // The counter counts every line, not only DT lines, so the value sent with each DT
                // record is its 1-based position in the file.
                int counter = 0;

                foreach (string strLinea in alLines)
                {
                    counter++;
                    // The first two characters select the record type, and unknown types are
                    // ignored. A line shorter than two characters makes Substring throw, which is
                    // caught and logged as Error 0.
                    tipo_reg = strLinea.Substring(0, 2);

                    switch (tipo_reg)
                    {
                        case "SB":
                            folio = strLinea.Substring(18, 2);
                            estado = strLinea.Substring(20, 15);
                            aduana = strLinea.Substring(35, 12);
                            dia = strLinea.Substring(47, 2);
                            mes = strLinea.Substring(49, 2);
                            anho = strLinea.Substring(51, 2);
                            break;
                        case "HD":
                            // HD sets the entry number and copies the same six characters into
                            // both pedimento and pedimentoAnt. Its dates come from positions
                            // 152–159 and 168–175, so HD lines must be at least 176 characters
                            // long.
                            Entrada = strLinea.Substring(2, 7);
                            pedimento = strLinea.Substring(28, 6);
                            pedimentoAnt = strLinea.Substring(28, 6);

                            dia = strLinea.Substring(152, 4);
                            mes = strLinea.Substring(156, 2);
                            anho = strLinea.Substring(158, 2);
                            fecha = dia + mes + anho;

                            dia = strLinea.Substring(152, 4);
                            mes = strLinea.Substring(156, 2);
                            anho = strLinea.Substring(158, 2);
                            // The start date gets " 00:00" and the end date " 23:59", so the range
                            // spans whole days.
                            fechaInicial = dia + mes + anho + " 00:00";

                            dia = strLinea.Substring(168, 4);
                            mes = strLinea.Substring(172, 2);
                            anho = strLinea.Substring(174, 2);
                            fechaFinal = dia + mes + anho + " 23:59";
                            break;

                        case "CM":
                            // Takes the text after the tag, using the trimmed length minus two, so
                            // trailing spaces are dropped. The text is appended with no separator,
                            // so descripcion grows across all CM lines and every later DT call
                            // receives the accumulated text.
                            dia = strLinea.Substring(2, (strLinea.ToString().Trim().Length-2));
                            descripcion += dia;
                            break;

                        case "DT":
                            // Fields are fixed character slices, and the email slice ends at
                            // position 224, so a DT line must be at least 224 characters long or
                            // the catch block logs Error 0.
                            fraccion = strLinea.Substring(2, 7);
                            finicial = strLinea.Substring(10, 4);

                            ffinal = strLinea.Substring(14, 4);

                            piezas = strLinea.Substring(18, 19);

                            cantidad = strLinea.Substring(37, 20);
                            cantidad22 = strLinea.Substring(60, 10);
                            nombre = strLinea.Substring(70, 16);
                            domicilio = strLinea.Substring(85, 50);
                            email = strLinea.Substring(215, 9);
                            exp = strLinea.Substring(202, 11);
                            // Each "X" becomes two spaces, so the value gets longer before it is
                            // added to the address text and sent on its own.
                            cantidad22 = cantidad22.Replace("X", "  ");

                            // The procedure takes positional arguments, so their order must match
                            // its parameter list. The address argument is domicilio, nombre and
                            // cantidad22 joined by single spaces, and the trailing nulls fill the
                            // remaining parameters.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'','" + EscapaSql(Entrada.ToString().Trim()) +
                                                "','','" + EscapaSql(Entrada.ToString().Trim()) + "','" +
                                                "','','','" + facturaExtranjera.ToString().Trim() + "','" +
                                                EscapaSql(domicilio.Trim() + " " + nombre.Trim() + " " + cantidad22) + "','','" +
                                                EscapaSql(exp.ToString().Trim()) + "','" + ciudad.Trim() + "','','','" +
                                                "','','','','" + EscapaSql(pedimento.Trim()) + " ','','','','','','','','" +
                                                EscapaSql(descripcion.Trim()) + "','" + EscapaSql(fechaInicial.Trim()) + "','" +
                                                EscapaSql(fechaFinal.Trim()) + "','" + fechaComprobante.Trim() + "','" +
                                                EscapaSql(pedimentoAnt) + "','" + conceptoComprobante + "','" + facturaExtranjera + "','" +
                                                EscapaSql(fraccion) + "','" + nocomprobante + "','" + EscapaSql(cveTipoSalida.Trim()) + "','" +
                                                EscapaSql(tipoSalidaFedex.Trim()) + "','" + EscapaSql(piezas.Trim()) + "','" +
                                                EscapaSql(cantidad22.Trim()) + "','" + counter.ToString().Trim() + "','" + EscapaSql(fileName.Trim()) + "'," +
                                                "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null," +
                                                "null,null,null,null,null,null,null,null,null,null,null,'" + EscapaSql(email.ToString().Trim()) + "'";

                            // The first result row's "error" column must be "0". A non-zero value
                            // logs Error 1 and an empty result logs Error 2, and both roll back
                            // everything staged so far.
                            ds = oData.GetData(longConexion, longTransaccion);
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() != "0")
                                {
                                    sw.WriteLine("Error 1, al guardar datos en tabla temporal");
                                    error = 1;
                                    sw.Close();
                                    longTransaccion.Rollback();
                                    longConexion.Close();
                                    return false;
                                }
                            }
                            else
                            {
                                sw.WriteLine("Error 2, al guardar datos en tabla temporal");
                                sw.WriteLine("");
                                error = 1;
                                sw.Close();
                                longTransaccion.Rollback();
                                longConexion.Close();
                                return false;
                            }
                            break;

                        default:
                            break;
                    }
                }

                if (error == 0)
                {
                    //Se manda a procesar en la tabla temporal la entrada
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscapaSql(fileName.ToString().Trim()) + "'";


                    ds = oData.GetData(longConexion, longTransaccion);
                    // Any returned row lets processing continue; an empty result logs Error 4 and
                    // rolls back.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //Nos traemos si hubo errores
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) " +
                                                "where ImpSal_Consumo is not null " +
                                                "and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";

                        DataSet ds2 = oData.GetData(longConexion, longTransaccion);
                        //Si trae registros es por errores
                        if (ds2.Tables[0].Rows.Count > 0)
                        {
                            sw.WriteLine("Error 3, al generar Orden de salida");
                            sw.WriteLine(" ");
                            foreach (DataRow dr in ds2.Tables[0].Rows)
                            {
                                // Each error is logged as the line number followed by its message.
                                // int.Parse throws if ImpSal_LineaExcel is not numeric, which
                                // sends control to the catch block.
                                sw.WriteLine(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()) + "  " +
                                                dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            sw.Close();
                            longTransaccion.Rollback();
                            longConexion.Close();
                            return false;
                        }
                        else
                        {
                            sw.WriteLine("Orden de salida generada exitosamenrte");
                            sw.Close();
                            // This is the only commit that follows a processed file; every failure
                            // path above rolls back.
                            longTransaccion.Commit();
                            longConexion.Close();
                            return true;
                        }
                    }
                    else
                    {
                        sw.WriteLine("Error 4, al generar Orden de salida");
                        sw.Close();
                        longTransaccion.Rollback();
                        longConexion.Close();
                        return false;
                    }
                }
                else
                {
                    sw.WriteLine("Error 5, al generar Orden de salida");
                    sw.Close();
                    longTransaccion.Rollback();
                    longConexion.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log before the rollback, so parse and
                // substring failures can be traced there.
                sw.WriteLine("Error 0, durante el proceso para generar la orden de salida ");
                sw.WriteLine(ex.ToString());
                sw.Close();
                longTransaccion.Rollback();
                longConexion.Close();
                return false;
            }
        }
        else
        {
            // With no file attached, the log is left empty, the unused transaction is committed
            // and the method reports success.
            sw.Close();
            longTransaccion.Commit();
            longConexion.Close();
            return true;
        }
    }
    #endregion

    private static string EscapaSql(string valor)
    {
        // Doubles each single quote so a value stays inside its SQL string literal, for example
        // O'Neil becomes O''Neil. A null value is returned unchanged.
        return valor == null ? valor : valor.Replace("'", "''");
    }
}
