/*
 * Imports an uploaded spreadsheet of outbound order lines into the database inside one
 * transaction, and saves an annotated copy as c:\tmp\log_<name> so each row shows its outcome in
 * column 50. A file whose name is already recorded in melvifen_importacionSal is refused. Each
 * data row from row 3 on that has all its required columns goes to sp_MELVIFEN_ImpSal with its row
 * number. If no row failed, sp_MELVIFEN_GeneraImpSalida runs, and the work is committed only when
 * it leaves no ImpSal_Consumo messages for the file. Bitacora appends timestamped lines to a text
 * log, and ValidarFecha normalizes date strings; the import calls neither.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Web.UI;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_OrdenSalida:clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Appends one line to a text log under c:\tmp whose name comes from the current time to the
    /// minute, so calls in the same minute share a file and each new minute starts another. Any
    /// failure to open or write is swallowed, so logging cannot interrupt the caller.
    /// </summary>
    public void Bitacora(string Mensaje)
    {
        string strBitacora = "";
        string carpetaimp = "";
        // carpetaimp is always empty at this point, so the name is always twelve digits in
        // yyyyMMddHHmm form plus .melvifen. The Replace below finds no "xml" in such a name and
        // leaves it as is.
        if (carpetaimp.Trim().Length == 0)
            carpetaimp = String.Format("{0:yyyyMMddHHmm}", DateTime.Now) + ".melvifen";
        strBitacora = @"c:\tmp\" + "WMSBit_" + Path.GetFileName(carpetaimp).Replace("xml", "melvifen");
        try
        {
            // The writer opens in append mode and creates the file when it is absent, so earlier
            // lines written in the same minute are kept.
            FileInfo oFileInfo = new FileInfo(strBitacora); StreamWriter oStreamWriter = new StreamWriter(strBitacora, true);
            // Each line is prefixed with the time as HHmmss and an exclamation mark: at 9:05:07
            // the message Hola is written as 090507!Hola.
            Mensaje = DateTime.Now.Hour.ToString().PadLeft(2, '0') +
            DateTime.Now.Minute.ToString().PadLeft(2, '0') +
            DateTime.Now.Second.ToString().PadLeft(2, '0') +
            "!" +
            Mensaje;
            oStreamWriter.WriteLine(Mensaje);
            oStreamWriter.Close();
        }
        catch { }
    }

    // Metodo para validar el formato de la fechas
    public string ValidarFecha(string fecha)
    {
        // Returns a date string, or an empty string when the input cannot be read. Any exception
        // in the branches below is caught and also yields an empty string. Examples are an
        // out-of-range month, non-digit characters in a fixed-width string, or a null input
        // reaching fecha.Length.
        string fechaValidada = string.Empty;

        try
        {
            int noFecha;    // fecha
            DateTime fechaComoDate; // ya es una fecha con formato

            // validar la fecha si es valida del tipo fecha
            if (DateTime.TryParse(fecha, out fechaComoDate))
            {
                // Anything the current culture can parse wins over the fixed formats below, and
                // ToShortDateString drops any time part.
                fechaValidada = fechaComoDate.ToShortDateString();
            }
            else
            {
                DateTime fechaAux;
                // Eight characters are read as yyyyMMdd, so 20131231 becomes 31 December 2013.
                // Because this check comes first, an eight-digit number never reaches the
                // day-count branch.
                if (fecha.Length == 8)  // 20131231
                {
                    fechaAux = new DateTime(Convert.ToInt32(fecha.Substring(0, 4)),
                             Convert.ToInt32(fecha.Substring(4, 2)),
                             Convert.ToInt32(fecha.Substring(6, 2)));    // 20131231
                    fechaValidada = fechaAux.ToShortDateString();
                }
                else if (fecha.Length == 14)  // 20141030131605 año,mes,dia,hora,minuto
                {
                    // Fourteen characters are read as yyyyMMddHHmmss, but the seconds are ignored.
                    // 20141030131605 is formatted as dd/MM/yyyy H:mm, which gives 30/10/2014 13:16
                    // under a culture that uses / as its date separator.
                    fechaAux = new DateTime(Convert.ToInt32(fecha.Substring(0, 4)),
                             Convert.ToInt32(fecha.Substring(4, 2)),
                             Convert.ToInt32(fecha.Substring(6, 2)),
                             Convert.ToInt32(fecha.Substring(8, 2)),
                             Convert.ToInt32(fecha.Substring(10, 2)), 0);
                    fechaValidada = fechaAux.ToString("dd/MM/yyyy H:mm");
                }
                else if (int.TryParse(fecha, out noFecha))
                {
                    // se empieza en el 1-enero-1999 y se le adicionan los dias
                    // a la fecha de referencia
                    fechaAux = new DateTime(1999, 1, 1);
                    // Any other integer is a day count from 1 January 1999: 31 gives 1 February
                    // 1999 and -1 gives 31 December 1998. A count beyond the DateTime range throws
                    // and ends in the catch.
                    fechaAux = fechaAux.AddDays(noFecha);
                    fechaValidada = fechaAux.ToShortDateString();
                }
                else
                {
                    fechaValidada = string.Empty;
                }
            }
        }
        catch (Exception e)
        {
            string Mensaje = e.Message;
            fechaValidada = string.Empty;
        }

        return fechaValidada;
    }

    /// <summary>
    /// Returns false after any refusal, validation failure, generation failure or exception, and
    /// each of those paths rolls back and closes the connection first. It returns true after a
    /// commit.
    /// </summary>
    public bool OrdenSalidaFH_SOLTERIO(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,string fechaCorte)
    {
        String ProcedimientoAlmacen = "";
        String ProcedimientoDistribucion = "";
        String Referencia = "";
        String Pedido = "";
        String Lugarentrega = "";
        String ClaveAlmacen = "";
        String ClaveAlmacenLDD = "";
        String ClaveTransportista = "";
        String ClaveEntidadOrigen = "";
        String ClaveDirOrigen = "";
        String ClaveEntidadDestino = "";
        String ClaveDirDestino = "";
        String ClavePais = "";
        String ClaveEstado = "";
        String ClaveDelegacion = "";
        String ClaveProducto = "";
        String NumeroPO = "";
        String NumeroSO = "";
        String Contacto = "";
        String FechaEmbarque = "";
        String FechaCompromisoInicio = "";
        String FechaCompromisoTermino = "";
        String Observaciones = "";
        String Cantidad = "";
        String Guia = "";
        String NumeroTarima = "";
        String Lote = "";
        String Serie = "";
        String Colonia = "";
        String Calle = "";
        String Numero = "";
        String CodigoPostal = "";
        String Telefono = "";
        String Correo = "";
        String NumeroFabrica = "";
        String ClaveKit = string.Empty;

        String clavePrioridad = string.Empty;
        // Stays empty for every row and is sent as an empty @ImpSal_entidadNegocioRelacionado.
        String entidadNegocioRelacionado = string.Empty;

        // Status column. Each data row gets its message here and row 1 gets the file-level result;
        // after an exception, the SQL text goes one column to the right.
        const int colInicial = 50;
        DataSet ds = new DataSet();

        string carpetaimp = @"c:\tmp\";
        // Set when any row fails validation or is refused by sp_MELVIFEN_ImpSal. It stays set for
        // the rest of the file and blocks output generation.
        int error = 0;

        // Failure flag for the current row only. It is reset at the top of each row and checked
        // before calling the procedure.
        int error1 = 0;
        // Counts consecutive rows whose column 1 is empty; any non-empty cell read in a row sets
        // it back to 0.
        int error2 = 0;
        
        // Builds the connection string from the server and entity names. The same connection and
        // transaction carry every query below, so a later rollback also undoes lines inserted for
        // earlier rows.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

               
        IDbConnection cnx = new SqlConnection(str_cnx);
  
        cnx.Open();
        IDbTransaction transaccion = cnx.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // The client-supplied file name serves as the local copy's name and as the key that
            // marks the file as imported.
            fileName = fuLEnt.FileName;
            carpetaimp += fileName;
            // The upload is written to c:\tmp\<name> and reopened from there by FlexCel.
            fuLEnt.SaveAs( carpetaimp);

            XlsFile xls = new XlsFile(true);

            //Validamos que no se halla subido el mismo archivo 
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
            DataSet ds_Log = oData.GetData(cnx, transaccion);


            if (ds_Log.Tables[0].Rows.Count > 0)
            {
                // The refusal message is written to a separate copy, log_<name>, and the uploaded
                // copy is not modified.
                xls.Open(@"c:\tmp\" + fileName);
                xls.SetCellValue(1, colInicial, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + fileName);

                transaccion.Rollback();
                cnx.Close();

                return false;
            }

            try
            {
                xls.Open(@"c:\tmp\" + fileName);

                // Data starts at row 3, so rows 1 and 2 are not read as data; row 1 receives the
                // overall status. RowCount spans the sheet's used range, and the blank-row guard
                // below can end the loop before that.
                for (int i = 3; i <= xls.RowCount; i++)
                {
                    error1 = 0;
                    // Optional fields are cleared so a row without them does not inherit the
                    // previous row's values. Required fields are either overwritten or fail the
                    // row.
                    Pedido = clavePrioridad = Guia = ClavePais = ClaveEstado = ClaveDelegacion = Colonia = CodigoPostal = Calle = Numero = Telefono = Correo = FechaEmbarque = NumeroPO = NumeroSO = Lote = "";
                    // A row with an empty column 1 is skipped as blank. After ten blank rows in a
                    // row error2 is 10, so the eleventh ends the loop; a filled row in between
                    // resets the count.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (error2 == 10)
                        {
                            break;
                        }
                        error2++;
                    }
                    else
                    {
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            ProcedimientoAlmacen = xls.GetCellValue(i, 1).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario la Clave de Servicio de Almacen");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 2) != null)
                        {
                            ProcedimientoDistribucion = xls.GetCellValue(i, 2).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            // Every missing-field message is written to the same cell. When
                            // several required columns are empty, the row shows only the last one
                            // checked, while error1 still records the failure.
                            xls.SetCellValue(i, colInicial, "Es necesario la Clave de Servicio Distribucion");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 3) != null)
                        {
                            Referencia = xls.GetCellValue(i, 3).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario el numero de Referencia");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            // Order number (column 4) is optional and was cleared at the top of
                            // the row.
                            Pedido = xls.GetCellValue(i, 4).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 5) != null)
                        {
                            Lugarentrega = xls.GetCellValue(i, 5).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario el lugar de entrega");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 6) != null)
                        {
                            clavePrioridad = xls.GetCellValue(i, 6).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 7) != null)
                        {
                            ClaveAlmacen = xls.GetCellValue(i, 7).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario la clave de Almacen de Origen");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 8) != null)
                        {
                            ClaveAlmacenLDD = xls.GetCellValue(i, 8).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario la clave de Almacen de destino");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            ClaveTransportista = xls.GetCellValue(i, 9).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario la clave del Transportista");
                            error = 1;
                            error1 = 1;
                        }


                        if (xls.GetCellValue(i, 10) != null)
                        {
                            Guia = xls.GetCellValue(i, 10).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 11) != null)
                        {
                            ClaveEntidadOrigen = xls.GetCellValue(i, 11).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario la Entidad Origen");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 12) != null)
                        {
                            ClaveDirOrigen = xls.GetCellValue(i, 12).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesaria la Clave de Direccion de Entrega Origen");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 13) != null)
                        {
                            ClaveEntidadDestino = xls.GetCellValue(i, 13).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesario la Entidad Destino");
                            error = 1;
                            error1 = 1;
                        }


                        if (xls.GetCellValue(i, 14) != null)
                        {
                            ClaveDirDestino = xls.GetCellValue(i, 14).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesaria la Clave de Direccion de Entrega");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 15) != null)
                        {
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 16) != null)
                        {
                            ClavePais = xls.GetCellValue(i, 16).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 17) != null)
                        {
                            ClaveEstado = xls.GetCellValue(i, 17).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 18) != null)
                        {
                            ClaveDelegacion = xls.GetCellValue(i, 18).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 19) != null)
                        {
                            Colonia = xls.GetCellValue(i, 19).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 20) != null)
                        {
                            CodigoPostal = xls.GetCellValue(i, 20).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 21) != null)
                        {
                            Calle = xls.GetCellValue(i, 21).ToString();
                            error2 = 0;
                        }
                        if (xls.GetCellValue(i, 22) != null)
                        {
                            Numero = xls.GetCellValue(i, 22).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 23) != null)
                        {
                            Telefono = xls.GetCellValue(i, 23).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 24) != null)
                        {
                            Correo = xls.GetCellValue(i, 24).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 25) != null)
                        {
                            Contacto = xls.GetCellValue(i, 25).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesaria la información de Contacto");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 26) != null)
                        {
                            FechaEmbarque = xls.GetCellValue(i, 26).ToString();
                            error2 = 0;
                        }

                        // Dates are passed on as the cell's text; ValidarFecha is not applied to
                        // them.
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            FechaCompromisoInicio = xls.GetCellValue(i, 27).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesaria la Fecha Compromiso Inicio");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 28) != null)
                        {
                            FechaCompromisoTermino = xls.GetCellValue(i, 28).ToString();
                            error2 = 0;

                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesaria la Fecha Compromiso Termino");
                            error = 1;
                            error1 = 1;
                        }
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            Observaciones = xls.GetCellValue(i, 29).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Son necesarias las notas");
                            error = 1;
                            error1 = 1;
                        }

                        if (xls.GetCellValue(i, 30) != null)
                        {
                            ClaveProducto = xls.GetCellValue(i, 30).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            // Column 30 may be empty when column 34 holds a pallet number; the row
                            // is then sent with an empty product key. When both are empty, the row
                            // fails.
                            if (xls.GetCellValue(i, 34) == null)
                            {
                                xls.SetCellValue(i, colInicial, "Es necesaria la Clave de Producto");
                                error = 1;
                                error1 = 1;
                            }
                            else
                            {
                                ClaveProducto = "";
                                error2 = 0;
                            }
                        }

                        if (xls.GetCellValue(i, 31) != null)
                        {
                            NumeroPO = xls.GetCellValue(i,31).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 32) != null)
                        {
                            NumeroSO = xls.GetCellValue(i, 32).ToString();
                            error2 = 0;
                        }

                        // Quantity is passed as text, and its format is not checked here.
                        if (xls.GetCellValue(i, 33) != null)
                        {
                            Cantidad = xls.GetCellValue(i, 33).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, colInicial, "Es necesaria la Cantidad Solicitada");
                            error = 1;
                            error1 = 1;
                        }



                        // The pallet number is optional and becomes an empty string when column 34
                        // is empty.
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            NumeroTarima = xls.GetCellValue(i, 34).ToString();
                            error2 = 0;
                        }
                        else
                        {
                            NumeroTarima = "";
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 35) != null)
                        {
                            Lote = xls.GetCellValue(i, 35).ToString();
                            error2 = 0;
                        }


                        if (xls.GetCellValue(i, 36) != null)
                        {
                            Serie = xls.GetCellValue(i, 36).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 37) != null)
                        {
                            NumeroFabrica = xls.GetCellValue(i, 37).ToString();
                            error2 = 0;
                        }

                        if (xls.GetCellValue(i, 38) != null)
                        {
                            ClaveKit = xls.GetCellValue(i, 38).ToString();
                            error2 = 0;
                        }

                        // Only rows that passed every check reach the procedure. A failed row is
                        // not sent, but later rows are still checked, so the log lists every
                        // problem in the file.
                        if (error1 == 0)
                        {
                            // Every text value is trimmed and passed through SqlTexto before being
                            // quoted. The row number i goes in as @ImpSal_LineaExcel, which lets
                            // later ImpSal_Consumo messages be mapped back to their rows.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario=" + IDPersona.ToString() + ",@ProcedimientoAlmacen='" + SqlTexto(ProcedimientoAlmacen.Trim()) + "',@ProcedimientoDistribucion='" + SqlTexto(ProcedimientoDistribucion.Trim()) + "',@ID_Almacen='" + SqlTexto(ClaveAlmacen.Trim()) + "',@ID_AlmacenLDD='" + SqlTexto(ClaveAlmacenLDD.Trim()) + "',@ID_Transportista='" + SqlTexto(ClaveTransportista.Trim()) + "',@ID_EntidadNegocioClienteOrigen='" + SqlTexto(ClaveEntidadOrigen.Trim()) + "',@ID_EntidadNegocioDireccionOrigen='" + SqlTexto(ClaveDirOrigen.Trim()) + "',@ID_EntidadNegocioClienteDestino='" + SqlTexto(ClaveEntidadDestino.Trim()) + "',@ID_EntidadNegocioDireccionDestino='" + SqlTexto(ClaveDirDestino.Trim()) + "',@ID_Pais='" + SqlTexto(ClavePais.Trim()) + "',@ID_Estado='" + SqlTexto(ClaveEstado.Trim()) + "',@ID_DelegacionMunicipio='" + SqlTexto(ClaveDelegacion.Trim()) + "',@ImpSal_Referencia='" + SqlTexto(Referencia.Trim()) + "',@ImpSal_Pedido='" + SqlTexto(Pedido.Trim()) + "',@ImpSal_Guia='" + SqlTexto(Guia.Trim()) + "',@ImpSal_Colonia='" + SqlTexto(Colonia.Trim()) + "',@ImpSal_Calle='" + SqlTexto(Calle.Trim()) + "',@ImpSal_Numero='" + SqlTexto(Numero.Trim()) + "',@ImpSal_CP='" + SqlTexto(CodigoPostal.Trim()) + "',@ImpSal_Telefono='" + SqlTexto(Telefono.Trim()) + "',@ImpSal_Email='" + SqlTexto(Correo.Trim()) + "',@ImpSal_Contacto='" + SqlTexto(Contacto.Trim()) + "',@ImpSal_FechaEmbarque='" + SqlTexto(FechaEmbarque.Trim()) + "',@ImpSal_FechaCompromisoInicio='" + SqlTexto(FechaCompromisoInicio.Trim()) + "',@ImpSal_FechaCompromisoTermino='" + SqlTexto(FechaCompromisoTermino.Trim()) + "',@ImpSal_Observaciones='" + SqlTexto(Observaciones.Trim()) + "',@ImpSal_ClaveProducto='" + SqlTexto(ClaveProducto.Trim()) + "',@ImpSal_PO='" + SqlTexto(NumeroPO.Trim()) + "',@ImpSal_SalesOrder='" + SqlTexto(NumeroSO.Trim()) + "',@ImpSal_Cantidad='" + SqlTexto(Cantidad.Trim()) + "',@ImpSal_Tarima='" + SqlTexto(NumeroTarima.Trim()) + "',@ImpSal_Lote='" + SqlTexto(Lote.Trim()) + "',@ImpSal_Serie='" + SqlTexto(Serie.Trim()) + "',@ImpSal_SerieFabrica='" + SqlTexto(NumeroFabrica.Trim()) + "',@ImpSal_SerieKit='" + SqlTexto(ClaveKit.Trim()) + "',@ImpSal_LineaExcel='" + i + "',@ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "', @ImpSal_entrega='" + SqlTexto(Lugarentrega.Trim()) + "',@ImpSal_clavePrioridad= '" + SqlTexto(clavePrioridad.Trim()) + "', @ImpSal_entidadNegocioRelacionado='" + SqlTexto(entidadNegocioRelacionado.Trim()) + "'";
                            ds = oData.GetData(cnx, transaccion);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // The procedure's first result row carries an error column. "0"
                                // means the line was accepted; any other value fails the file
                                // without stopping the loop.
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, colInicial, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, colInicial, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                // A call that returns no rows also counts as a failure of this
                                // line.
                                xls.SetCellValue(i, colInicial, "Error al procesar los datos");
                                error = 1;
                                error1 = 1;
                            }

                            // Series, factory number and kit key are cleared only after a call, so
                            // the next row starts without them.
                            NumeroFabrica = "";
                            ClaveKit = "";
                            Serie = "";

                        }
                    }
                }

                //Se generan Salidas
                if (error == 0)
                {

                    // Generation runs once for the whole file and only when no row failed. It sees
                    // the lines inserted above because it shares the transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    ds = oData.GetData(cnx, transaccion);

                    // An empty result from the generation procedure counts as failure and rolls
                    // everything back.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // A line of this file with a non-null ImpSal_Consumo carries a message
                        // from generation. The query runs inside the open transaction, so it sees
                        // those uncommitted values.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
                        DataSet ds_consumo = oData.GetData(cnx, transaccion);

                        if (ds_consumo.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds_consumo.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the row number stored at insert, so each
                                // message lands on its own row. A value that is not an integer
                                // makes int.Parse throw; the catch below then rolls back.
                                xls.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), colInicial, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // A single consumption message aborts the whole file: nothing is
                            // committed, and the log shows which rows were affected.
                            transaccion.Rollback();
                            cnx.Close();
                            xls.SetCellValue(1, colInicial, "No se Genero las Salidas");
                            xls.Save(@"c:\tmp\log_" + fileName);
                            return false;
                        }
                        else
                        {                            
                            xls.SetCellValue(1, colInicial, "Se generaron las Salidas");
                            xls.Save(@"c:\tmp\log_" + fileName);
                            // The only commit. It is reached when every row was accepted and
                            // generation left no consumption messages, and the log copy is saved
                            // just before it.
                            transaccion.Commit();
                            cnx.Close();
                        }
                    }
                    else
                    {
                        xls.SetCellValue(1, colInicial, "No se generaron las salidas");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        transaccion.Rollback();
                        cnx.Close();
                        return false;
                    }

                }
                else
                {
                    // At least one row failed, so nothing from this file is kept; the per-row
                    // messages already written show which rows.
                    transaccion.Rollback();                    
                    xls.SetCellValue(1, colInicial, "No se Realizaron la salidas");
                    xls.Save(@"c:\tmp\log_" + fileName);                    
                    cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, from FlexCel or the database, writes its full text to row 1 and
                // the last SQL statement to the next column. Every line inserted so far is then
                // undone.
                xls.SetCellValue(1,colInicial, ex.ToString());
                xls.SetCellValue(1, colInicial+1, oData.Sentencia.ToString());
                transaccion.Rollback();
                cnx.Close();
                xls.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }

        // Reached after a commit, and also when the upload control holds no file.
        return true;
    }
}
