/*
 * Imports an uploaded Excel sheet of outbound order lines into a staging table, then runs the
 * generation of the outbound movements, all inside one SQL transaction that is committed only when
 * every step succeeds. OrdenSalidaEvroria saves the upload under c:\tmp and refuses a file name
 * already recorded in melvifen_importacionSal. It then reads each data row from row 2, checks the
 * required columns and sends valid rows to sp_MELVIFEN_ImpSal. If no row failed, it runs
 * sp_MELVIFEN_GeneraImpSalida and reads the staged rows back for ImpSal_Consumo values. Results go
 * into column 50 of the sheet, which is saved as log_ plus the original name; EscaparTexto doubles
 * single quotes in the quoted SQL text values.
 */
#region Using Directives

using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Data;

using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.IO.Compression;
using System.Net.Mail;

#endregion Using Directives
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true when the sheet was staged, generated and committed, and false on a repeated
    /// file name, any row error, an empty generation result, ImpSal_Consumo values or an exception;
    /// each false path rolls back the transaction and closes the connection. The connection and
    /// transaction are opened before the upload is checked, so they are created even when no file
    /// came in, and that case also ends in true.
    /// </summary>
    public bool OrdenSalidaEvroria(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, Int32 id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
        // Per-row values read from the sheet; each row overwrites them, and the optional columns
        // that have no else branch below are cleared at the start of every row.
        string Clave_serviciodealmacen = "";
        string ConsecutivoOrigen = "";
        string NumeroReferencia = "";
        string almacenodestino = "";
        string claveproducto = "";
        string idcliente = "";
        string almacenorigen = "";
        string codigobarras = "";
        string clavedirEnt = "";
        string clavedirEntDestino = "";
        string Entidadorigen = "";
        string entidaddestino = "";
        string LineaClienteDireccionDestino = "";
        string LineaClienteDireccionEntrega = "";
        string clavedireccionOrigen = "";
        string LineaClienteDireccionEntregaOrigen = "";
        string FacturaCliente = "";
        string Unidad = "";
        string FacturaProveedor = "";
        string CartaPorte = "";
        string PedidoCliente = "";
        string PedidoProveedor = "";
        string Contacto = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoFin = "";
        string FechaSolicitudEntrada = "";
        string FechaRecepcionDestino = "";
        string cliente = "";
        string Articulo = "";
        string anagrama = "";
        string Etiqueta = "";
        string CantidadSolicitada = "";
        string color = "";
        string tamano = "";
        string direccionclienteDestino = "";
        string direccionclienteEntrega = "";
        string representante = "";



        // Despite the name this is a column index: FlexCel's SetCellValue takes row, column,
        // value, so every message lands in column 50 of the row it concerns, and row 1 of that
        // column holds the overall result.
        int linea_excel = 50; //posicion donde escribira el log de la importacion
        // Reused for each staging call inside the loop and then for the generation result after
        // it.
        DataSet Ds_Datos = new DataSet();
        string rutaFisicaGestion = @"c:\tmp\"; //ruta donde se guardara el archivo excel importado


        // A file-wide failure flag rather than a count: it only ever goes from 0 to 1, and once
        // any row sets it the generation step after the loop is skipped.
        Int32 Contador = 0;
        // Counts consecutive rows with an empty column 1; any row with a value in column 1 resets
        // it to 0.
        Int32 ContadorTotalVacios = 0;


        // The single connection and transaction opened here carry every statement of the import,
        // so nothing staged or generated becomes permanent until the Commit after generation.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        IDbTransaction tran = cnx.BeginTransaction();
       
        // Without an uploaded file the else branch at the end rolls back the unused transaction
        // and the method falls through to return true.
        if (fuLEnt.HasFile)
        {

            #region Obtiene archivo excel
            // guardamos el archivo a la carpeta de trabajo y obtenemos el nombre y extencion del mismo
            fileName = fuLEnt.FileName;
            // The upload's own name is used as-is, so the saved copy, the duplicate query and the
            // log_ file all key on this same string.
            rutaFisicaGestion = rutaFisicaGestion + fileName;

            // The sheet is read from this saved copy on disk, not from the upload stream.
            fuLEnt.SaveAs(rutaFisicaGestion);
            #endregion
            #region valida que el archivo no sea procesado anteriormente

            // The true argument lets Save overwrite an existing file, so a log_ copy with the same
            // name from an earlier run is replaced.
            FlexCel.XlsAdapter.XlsFile archivo = new FlexCel.XlsAdapter.XlsFile(true);

            // Any staging row already carrying this file name means it was imported before; the
            // check compares only the name, not the contents.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparTexto(fileName.ToString().Trim()) + "'";
            DataSet Ds_Archivo = oData.GetData(cnx, tran);
            if (Ds_Archivo.Tables[0].Rows.Count > 0)
            {
                // For a repeated file only row 1 gets a message; no data row is read or validated.
                archivo.Open(@"c:\tmp\" + fileName);
                archivo.SetCellValue(1, linea_excel, "Anteriormente ya fue procesado este archivo");
                archivo.Save(@"c:\tmp\log_" + fileName);
                // Code before the try below, including SaveAs and this query, is outside its
                // catch, so exceptions here propagate to the caller.
                tran.Rollback();
                cnx.Close();
                return false;
            }
            #endregion

            // From here on any exception is written into the log sheet together with the last SQL
            // statement, and the transaction is rolled back.
            try
            {
                int Estatus = 0;
                #region Lee archivo excel
                //abrimos el archivo de excel y rrecorremos todas las hojas y columnas
                archivo.Open(@"c:\tmp\" + fileName);

                //recorremos todas las lineas del bucle
                for (int Fila = 2; Fila <= archivo.RowCount; Fila++)
                {
                    // Estatus is the per-row flag: 1 means this row is not sent to staging. It is
                    // reset for every row, while Contador is never reset, so one bad row still
                    // fails the whole file.
                    Estatus = 0;
                    // Clears exactly the optional columns with no else branch (14 to 23, 28, 31,
                    // 32, 34 and 35); without this reset a blank cell in one of them would reuse
                    // the previous row's value. Other columns either clear themselves in an else
                    // branch or block the row when missing.
                    direccionclienteDestino = LineaClienteDireccionDestino = direccionclienteEntrega = LineaClienteDireccionEntrega = clavedireccionOrigen = LineaClienteDireccionEntregaOrigen = idcliente = cliente = representante = PedidoCliente = FechaSolicitudEntrada = Articulo = anagrama = color = tamano = string.Empty;
                    #region Datos excel

                    //se captura cada celda del excel a una variable para despues enviar dichos datos por medio de esas variables
                    if (archivo.GetCellValue(Fila, 1) == null)
                    {
                        // The tenth consecutive empty row only raises the counter to 10; the
                        // eleventh ends the loop. For example, data in rows 2 to 40 followed by
                        // blank rows stops the read at row 51. A row with data but an empty column
                        // 1 is skipped the same way, gets no message and counts toward the ten.
                        if (ContadorTotalVacios == 10) //se valida con un contador para que no se considere el archivo como terminado hasta que encunetre 10 lineas vacias
                        {
                            break;
                        }
                        else
                        {
                            ContadorTotalVacios++;
                        }
                    }
                    else
                    {

                        if (archivo.GetCellValue(Fila, 1) != null)
                        {
                            // Column 1 is known to be filled in this branch, so this read always
                            // resets the blank-row counter.
                            Clave_serviciodealmacen = archivo.GetCellValue(Fila, 1).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {

                            archivo.SetCellValue(Fila, linea_excel, "Es necesario la Clave de Servicio de Almacen");
                            Contador = 1;
                            Estatus = 1;
                        }

                        // Optional columns like this one are set to empty when blank, so a
                        // previous row's value never leaks into this row.
                        if (archivo.GetCellValue(Fila, 2) != null)
                        {

                            ConsecutivoOrigen = archivo.GetCellValue(Fila, 2).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {
                            ConsecutivoOrigen = string.Empty;
                        }


                        if (archivo.GetCellValue(Fila, 3) != null)
                        {

                            NumeroReferencia = archivo.GetCellValue(Fila, 3).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {
                            // All required-field failures write into the same column 50 cell, so
                            // when several are missing the log keeps only the message of the last
                            // one checked; each failure marks both the row and the file as failed.
                            archivo.SetCellValue(Fila, linea_excel, "Es necesario el numero de Referencia");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 4) != null)
                        {

                            FacturaCliente = archivo.GetCellValue(Fila, 4).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {
                            FacturaCliente = string.Empty;
                        }

                        if (archivo.GetCellValue(Fila, 5) != null)
                        {

                            Unidad = archivo.GetCellValue(Fila, 5).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {
                            Unidad = string.Empty;
                        }

                        if (archivo.GetCellValue(Fila, 6) != null)
                        {

                            almacenorigen = archivo.GetCellValue(Fila, 6).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {
                            // The source warehouse key is required; missing it keeps the row out
                            // of staging like the other required columns.
                            archivo.SetCellValue(Fila, linea_excel, "Es necesario la clave de Almacen de Origen");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 7) != null)
                        {

                            FacturaProveedor = archivo.GetCellValue(Fila, 7).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {
                            FacturaProveedor = String.Empty;
                        }

                        if (archivo.GetCellValue(Fila, 8) != null)
                        {

                            CartaPorte = archivo.GetCellValue(Fila, 8).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {
                            CartaPorte = String.Empty;
                        }

                        if (archivo.GetCellValue(Fila, 9) != null)
                        {

                            almacenodestino = archivo.GetCellValue(Fila, 9).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {
                            almacenodestino = String.Empty;
                        }


                        if (archivo.GetCellValue(Fila, 10) != null)
                        {

                            Entidadorigen = archivo.GetCellValue(Fila, 10).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            archivo.SetCellValue(Fila, linea_excel, "Es necesario la Entidad Origen");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 11) != null)
                        {

                            clavedirEnt = archivo.GetCellValue(Fila, 11).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            archivo.SetCellValue(Fila, linea_excel, "Es necesaria la Clave de Direccion de Entrega");
                            Contador = 1;
                            Estatus = 1;
                        }




                        if (archivo.GetCellValue(Fila, 12) != null)
                        {

                            entidaddestino = archivo.GetCellValue(Fila, 12).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            archivo.SetCellValue(Fila, linea_excel, "Es necesario la Entidad Destino");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 13) != null)
                        {

                            clavedirEntDestino = archivo.GetCellValue(Fila, 13).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            // Column 13 reports the same text as column 11, so the message alone
                            // does not show which delivery-address key was blank.
                            archivo.SetCellValue(Fila, linea_excel, "Es necesaria la Clave de Direccion de Entrega");
                            Contador = 1;
                            Estatus = 1;
                        }

                        // Columns 14 to 23 are optional and have no else branch; they depend on
                        // the reset at the top of the row to start empty.
                        if (archivo.GetCellValue(Fila, 14) != null)
                        {

                            direccionclienteDestino = archivo.GetCellValue(Fila, 14).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 15) != null)
                        {

                            LineaClienteDireccionDestino = archivo.GetCellValue(Fila, 15).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 16) != null)
                        {

                            direccionclienteEntrega = archivo.GetCellValue(Fila, 16).ToString();
                            ContadorTotalVacios = 0;

                        }


                        if (archivo.GetCellValue(Fila, 17) != null)
                        {

                            LineaClienteDireccionEntrega = archivo.GetCellValue(Fila, 17).ToString();
                            ContadorTotalVacios = 0;

                        }
                        if (archivo.GetCellValue(Fila, 18) != null)
                        {

                            clavedireccionOrigen = archivo.GetCellValue(Fila, 18).ToString();
                            ContadorTotalVacios = 0;

                        }


                        if (archivo.GetCellValue(Fila, 19) != null)
                        {

                            LineaClienteDireccionEntregaOrigen = archivo.GetCellValue(Fila, 19).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 20) != null)
                        {

                            idcliente = archivo.GetCellValue(Fila, 20).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 21) != null)
                        {

                            cliente = archivo.GetCellValue(Fila, 21).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 22) != null)
                        {

                            representante = archivo.GetCellValue(Fila, 22).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 23) != null)
                        {

                            PedidoCliente = archivo.GetCellValue(Fila, 23).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 24) != null)
                        {

                            Contacto = archivo.GetCellValue(Fila, 24).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {

                            // Column 24 is required even though the columns on either side of it
                            // are optional.
                            archivo.SetCellValue(Fila, linea_excel, "Es necesario el contacto");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 25) != null)
                        {

                            PedidoProveedor = archivo.GetCellValue(Fila, 25).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {

                            PedidoProveedor = string.Empty;
                        }


                        if (archivo.GetCellValue(Fila, 26) != null)
                        {

                            // Dates are passed on as the ToString text of the raw cell value; no
                            // parsing or format check happens in this method.
                            FechaCompromisoInicio = archivo.GetCellValue(Fila, 26).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            archivo.SetCellValue(Fila, linea_excel, "Es necesaria la Fecha Compromiso Inicio");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 27) != null)
                        {

                            FechaCompromisoFin = archivo.GetCellValue(Fila, 27).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            FechaCompromisoFin = String.Empty;
                        }

                        // Optional and cleared by the per-row reset, while columns 27 and 29 clear
                        // themselves in an else branch.
                        if (archivo.GetCellValue(Fila, 28) != null)
                        {

                            FechaSolicitudEntrada = archivo.GetCellValue(Fila, 28).ToString();
                            ContadorTotalVacios = 0;
                        }

                        if (archivo.GetCellValue(Fila, 29) != null)
                        {

                            FechaRecepcionDestino = archivo.GetCellValue(Fila, 29).ToString();
                            ContadorTotalVacios = 0;
                        }
                        else
                        {

                            FechaRecepcionDestino = string.Empty;
                        }

                        if (archivo.GetCellValue(Fila, 30) != null)
                        {

                            claveproducto = archivo.GetCellValue(Fila, 30).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {

                            // The product key is required; without it the row is flagged and not
                            // staged.
                            archivo.SetCellValue(Fila, linea_excel, "Es necesaria la Clave de Producto");
                            Contador = 1;
                            Estatus = 1;
                        }

                        if (archivo.GetCellValue(Fila, 31) != null)
                        {

                            Articulo = archivo.GetCellValue(Fila, 31).ToString();
                            ContadorTotalVacios = 0;
                        }
                        if (archivo.GetCellValue(Fila, 32) != null)
                        {

                            anagrama = archivo.GetCellValue(Fila, 32).ToString();
                            ContadorTotalVacios = 0;
                        }

                        if (archivo.GetCellValue(Fila, 33) != null)
                        {

                            // The quantity is also kept as text and is not checked as a number
                            // here.
                            CantidadSolicitada = archivo.GetCellValue(Fila, 33).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {

                            archivo.SetCellValue(Fila, linea_excel, "Es necesaria la Cantidad Solicitada");
                            Contador = 1;
                            Estatus = 1;
                        }


                        if (archivo.GetCellValue(Fila, 34) != null)
                        {

                            color = archivo.GetCellValue(Fila, 34).ToString();
                            ContadorTotalVacios = 0;

                        }

                        if (archivo.GetCellValue(Fila, 35) != null)
                        {

                            tamano = archivo.GetCellValue(Fila, 35).ToString();
                            ContadorTotalVacios = 0;
                        }

                        if (archivo.GetCellValue(Fila, 36) != null)
                        {

                            Etiqueta = archivo.GetCellValue(Fila, 36).ToString();
                            ContadorTotalVacios = 0;

                        }
                        else
                        {

                            Etiqueta = string.Empty;
                        }

                        // Only rows with every required column filled reach the staging call;
                        // others keep their column 50 message and are not sent.
                        if (Estatus == 0)
                        {
                            #region inserta datos en tabla temporal

                            // Values are spliced into the statement text: IDPersona goes in
                            // unquoted, every other argument is quoted, and each text value passes
                            // through EscaparTexto so an embedded apostrophe becomes two. The
                            // argument order differs from the sheet's column order, and the sheet
                            // row number and the file name are passed last.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                                + IDPersona.ToString() + ",'"
                                + EscaparTexto(Clave_serviciodealmacen.Trim()) + "','"
                                + EscaparTexto(ConsecutivoOrigen.Trim()) + "','"
                                + EscaparTexto(almacenorigen.Trim()) + "','"
                                + EscaparTexto(FacturaProveedor.Trim()) + "','"
                                + EscaparTexto(CartaPorte.Trim()) + "','"
                                + EscaparTexto(Entidadorigen.Trim()) + "','"
                                + EscaparTexto(clavedirEnt.Trim()) + "','"
                                + EscaparTexto(entidaddestino.Trim()) + "','"
                                + EscaparTexto(clavedirEntDestino.Trim()) + "','"
                                + EscaparTexto(LineaClienteDireccionDestino.Trim()) + "','"
                                + EscaparTexto(direccionclienteEntrega.Trim()) + "','"
                                + EscaparTexto(LineaClienteDireccionEntrega.Trim()) + "','"
                                + EscaparTexto(NumeroReferencia.Trim()) + "','"
                                + EscaparTexto(FacturaCliente.Trim()) + "','"
                                + EscaparTexto(almacenodestino.Trim()) + "','"
                                + EscaparTexto(clavedireccionOrigen.Trim()) + "','"
                                + EscaparTexto(idcliente.Trim()) + "','"
                                + EscaparTexto(cliente.Trim()) + "','"
                                + EscaparTexto(LineaClienteDireccionEntregaOrigen.Trim()) + "','"
                                + EscaparTexto(representante.Trim()) + "','"
                                + EscaparTexto(PedidoCliente.Trim()) + "','"
                                + EscaparTexto(Contacto.Trim()) + "','"
                                + EscaparTexto(PedidoProveedor.Trim()) + "','"
                                + EscaparTexto(FechaCompromisoInicio.Trim()) + "','"
                                + EscaparTexto(FechaCompromisoFin.Trim()) + "','"
                                + EscaparTexto(FechaSolicitudEntrada.Trim()) + "','"
                                + EscaparTexto(FechaRecepcionDestino.Trim()) + "','"
                                + EscaparTexto(claveproducto.Trim()) + "','"
                                + EscaparTexto(Articulo.Trim()) + "','"
                                + EscaparTexto(anagrama.Trim()) + "','"
                                + EscaparTexto(CantidadSolicitada.Trim()) + "','"
                                + EscaparTexto(color.Trim()) + "','"
                                + EscaparTexto(tamano.Trim()) + "','"
                                + EscaparTexto(Etiqueta.Trim()) + "','"
                                + EscaparTexto(codigobarras.Trim()) + "','"
                                + EscaparTexto(codigobarras.Trim()) + "','"
                                + Fila + "','" + EscaparTexto(fileName.ToString().Trim()) + "'";
                            // The first row of the first result table must carry an error column;
                            // the text "0" means the row was accepted, anything else is reported
                            // with DescripcionError.
                            Ds_Datos = oData.GetData(cnx, tran);
                            if (Ds_Datos.Tables[0].Rows.Count > 0)
                            {
                                // A rejection by the procedure fails the file through Contador but
                                // leaves Estatus at 0; either way nothing more happens for this
                                // row.
                                if (Ds_Datos.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    archivo.SetCellValue(Fila, linea_excel, "Datos Procesados");
                                }
                                else
                                {
                                    archivo.SetCellValue(Fila, linea_excel, "No se Procesaron los Datos:" + Ds_Datos.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    Contador = 1;
                                }
                            }
                            else
                            {
                                // An empty result table is treated as a failure of both the row
                                // and the file.
                                archivo.SetCellValue(Fila, linea_excel, "Error al procesar los datos");
                                Contador = 1;
                                Estatus = 1;
                            }



                            #endregion
                        }



                    }
                    #endregion




                }
                #endregion


                #region genera salida
                // Generation runs only when no row was rejected by validation or by
                // sp_MELVIFEN_ImpSal; a single bad row means nothing is generated and the rows
                // staged above are rolled back.
                if (Contador == 0)  //si no hay errores en la validacion comienza el proceso de generar la salida
                {
                    // Receives only IDPersona and the file name, and shares the open transaction
                    // with the staging calls above.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscaparTexto(fileName.ToString().Trim()) + "'";
                    Ds_Datos = oData.GetData(cnx, tran);
                    // Any returned row counts as the generation having run; an empty result leads
                    // to rollback and false.
                    if (Ds_Datos.Tables[0].Rows.Count > 0)
                    {
                        #region consulta las salidas generadas en el excel

                        // Staged rows of this file whose ImpSal_Consumo is filled are read back on
                        // the same transaction, so this import's uncommitted rows are included.
                        // Finding any of them is treated as failure; finding none is treated as
                        // success.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparTexto(fileName.ToString().Trim()) + "'";
                        DataSet Ds_Entrada = oData.GetData(cnx, tran);
                        if (Ds_Entrada.Tables[0].Rows.Count > 0)
                        {

                            foreach (DataRow dr in Ds_Entrada.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds a sheet row number, so each
                                // ImpSal_Consumo text lands in column 50 of its own row; a
                                // non-numeric value would make Int32.Parse throw and send control
                                // to the catch, which also rolls back.
                                archivo.SetCellValue(Int32.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), linea_excel, dr["ImpSal_Consumo"].ToString().Trim());


                            }
                            // Rolling back discards both the staged rows and whatever the
                            // generation call did inside this transaction.
                            tran.Rollback();
                            cnx.Close();
                            //se le indica que no se generaron las salidas
                            archivo.SetCellValue(1, linea_excel, "No se Genero las Salidas");
                            archivo.Save(@"c:\tmp\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            //se le indica que se generaron las salidas
                            archivo.SetCellValue(1, linea_excel, "Se generaron las Salidas");
                            // The log is saved before Commit; after closing, the method falls
                            // through to the final return true.
                            archivo.Save(@"c:\tmp\log_" + fileName);
                            tran.Commit();
                            cnx.Close();

                        }
                        #endregion
                    }
                    else
                    {
                        // The generation call returned nothing; only row 1 gets this message, and
                        // the data rows keep their per-row staging text.
                        archivo.SetCellValue(1, linea_excel, "No se generaron las salidas");
                        archivo.Save(@"c:\tmp\log_" + fileName);
                        tran.Rollback();
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // Rows that staged successfully are rolled back too, even though their log
                    // cells still read Datos Procesados.
                    tran.Rollback();

                    archivo.SetCellValue(1, linea_excel, "No se Realizaron la salidas");
                    archivo.Save(@"c:\tmp\log_" + fileName);
                    cnx.Close();
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Exception text goes in row 1, column 50, and the statement last assigned to
                // oData.Sentencia in column 51, which identifies the SQL running or last run when
                // the failure happened.
                archivo.SetCellValue(1, linea_excel, ex.ToString());
                archivo.SetCellValue(1, linea_excel + 1, oData.Sentencia.ToString());
                tran.Rollback();
                cnx.Close();
                // The log is saved after the rollback; if Save itself throws, that exception
                // leaves the method.
                archivo.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        else
        {
            // Nothing was read or written, so this only ends the transaction; execution continues
            // to return true.
            tran.Rollback();
            cnx.Close();
        }

        // Reached only after a successful commit or when no file was uploaded.
        return true;
    }

    /// <summary>
    /// Doubles every single quote so a value stays inside its SQL string literal, for example it's
    /// becomes it''s. Null is returned unchanged, though every call here passes a string produced
    /// by ToString, Trim or an empty initial value.
    /// </summary>
    private static string EscaparTexto(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }



}
