/*
 * Imports an uploaded spreadsheet of inbound-order lines into staging tables and, if every line is
 * accepted, generates an entry order, all inside one SQL transaction. The workbook is saved under
 * c:\tmp, rejected if its file name is already recorded in melvifen_importacioncab, and checked
 * for two header texts. Each data row is read into local strings and its required cells are
 * checked; valid rows go to sp_MELVIFEN_importacionAsn, and then sp_MELVIFEN_GeneraOrdenEntradaImp
 * builds the order. Status text is written into column 50 of the workbook, which is saved as a
 * log_ copy, and the transaction is committed only on full success.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;

    public partial class clsMELVIFEN_Imp_Ordenentrada :clsMELVIFEN_ClaseBase 
    {

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted T-SQL literal; for
        /// example a'b becomes a''b. A null value yields an empty string, so a missing value never
        /// puts null into the statement text. Every value concatenated into SQL in this method
        /// passes through it.
        /// </summary>
        private static string EscapaTextoSql(string valor)
        {
            return valor == null ? "" : valor.Replace("'", "''");
        }

        /// <summary>
        /// Returns false after rolling back on any rejection, row error, generation failure or
        /// exception. Returns true when the entry order is committed, and also when the upload
        /// control holds no file. The connection string is built from servidorpro and Entidad.
        /// IDPersona is sent to both stored procedures, and the workbook's file name identifies the
        /// import in the staging table.
        /// </summary>
        public bool OrdenDeEntradaArchivoMELVETIX(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen,string servidorpro)
        {
            string clave_servicio = "";
            string referencia = "";
            string factura = "";
            string factura_fecha = "";
            string referencia_cli = "";
            string clave_alm = "";
            string motivo = "";
            string tipo = "";
            string contenedor = "";
            string cita = "";
            string citaingreso = "";
            string tracker = "";
            string paqueteria = "";
            string observaciones = "";
            string serie_prod = "";
            string serie_agente = "";
            string campo17 = "";
            string campo18 = "";
            string campo19 = "";
            string campo20 = "";
            string campo21 = "";
            string campo22 = "";
            string clave_producto = "";
            string descr_producto = "";
            string campo25 = "";
            string cantidad_uv = "";
            string clave_u_medida_uv = "";
            string lote = "";
            string serie = "";
            string fecha_caducidad = "";
            string cantidad_partida = "";
            string campo32 = "";
            string campo33 = "";
            string campo34 = "";
            string campo35 = "";
            string ubicacion = "";
            string fecha_campo37 = "";
            string campo38 = "";
            string campo39 = "";
            string campo40 = "";
            string serie_fabrica = "";

            // Working folder for both the uploaded copy and the log workbook. The file name is
            // appended to it below, so a later upload with the same name overwrites the saved
            // copy.
            string path = @"c:\tmp\";

            // File-wide error flag. Any row with a missing required cell or a rejected insert sets
            // it to 1, and the entry order is generated only while it stays 0.
            int noRegerr = 0;
            // Column 50 of the workbook receives status messages. Each data row gets its own
            // result, and row 1 gets the overall result. On an exception, row 1 also gets the last
            // SQL text in column 51.
            int Consecutivo = 50;

            // One connection and one transaction carry every query below, including the duplicate
            // check and the date conversions, so a rollback discards all rows staged from this
            // file.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            IDbConnection cnx1 = new SqlConnection(str_cnx);
            cnx1.Open();
            IDbTransaction tran = cnx1.BeginTransaction();

            // The finally block closes the connection on every exit, including the early returns
            // that have already closed it. Closing an already closed SqlConnection has no effect.
            try
            {
            // Without a file nothing is read or written, and control falls through to return true.
            if (fuLEnt.HasFile)
            {
                string filename = fuLEnt.FileName;
                path = path + filename;
                // The upload is stored as c:\tmp plus the client-supplied file name, and FlexCel
                // reopens it from that path below.
                fuLEnt.SaveAs(@path);

                // The true argument lets Save replace an existing file, so a repeated run
                // overwrites an earlier log_ workbook.
                XlsFile templateArchivo = new XlsFile(true);



                // Rejects a file whose name, trimmed, already appears in imp_archivo, so the same
                // workbook name cannot be imported twice.
                oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscapaTextoSql(filename.ToString().Trim()) + "'";
                DataSet Dt_Consulta = oData.GetData(cnx1, tran);
                if (Dt_Consulta.Tables[0].Rows.Count > 0)
                {
                    // The rejection is reported by writing into the opened workbook and saving it
                    // as log_ plus the name. The uploaded copy itself is not overwritten.
                    templateArchivo.Open(@"c:\tmp\" + filename);
                    templateArchivo.SetCellValue(1, Consecutivo, "Anteriormente ya fue procesado este archivo");
                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                    tran.Rollback();
                    cnx1.Close();
                    return false;
                }




                // Any exception from here on, such as an empty header cell or an unparseable date,
                // is caught below, written into the log and rolled back.
                try
                {
                    templateArchivo.Open(@"c:\tmp\" + filename);
                    // Row 1 must hold fixed header texts. If the header cell is empty,
                    // GetCellValue returns null and ToString throws, so control lands in the catch
                    // block instead of this branch.
                    if (templateArchivo.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                    {
                        templateArchivo.Open(@"c:\tmp\" + filename);
                        templateArchivo.SetCellValue(1, Consecutivo, "Archivo con formato incorrecto en la columna 1");
                        templateArchivo.Save(@"c:\tmp\log_" + filename);
                        tran.Rollback();
                        cnx1.Close();
                        return false;
                    }
                    // Column 41 is the last column read for each row, and its header must match as
                    // well.
                    if (templateArchivo.GetCellValue(1, 41).ToString() != "Serie Fabrica")
                    {
                        templateArchivo.Open(@"c:\tmp\" + filename);
                        templateArchivo.SetCellValue(1, Consecutivo, "Archivo con formato incorrecto en la columna 35");
                        templateArchivo.Save(@"c:\tmp\log_" + filename);
                        tran.Rollback();
                        cnx1.Close();
                        return false;
                    }


                    // norows counts consecutive rows with an empty column 1. existeerr marks the
                    // current row as invalid and is reset at the start of each row.
                    int norows = 0;
                    int existeerr = 0;
                    // Data starts in row 2 and runs to the last row FlexCel reports, unless the
                    // blank-row limit stops it earlier.
                    for (int row = 2; row <= templateArchivo.RowCount; row++)
                    {
                        existeerr = 0;

                        // A row with an empty column 1 counts as blank. The tenth consecutive
                        // blank raises norows to 10, and the eleventh ends the loop. The counter
                        // is reset only when a later row has a value in one of columns 26 to 41.
                        if (templateArchivo.GetCellValue(row, 1) == null)
                        {
                            if (norows == 10) //Si no hay ninguno se sale
                            {
                                break;
                            }
                            else
                                norows++;
                        }
                        else
                        {
                            //Los datos más importantes
                            //---------------------------------------
                            if (templateArchivo.GetCellValue(row, 1) != null) { clave_servicio = templateArchivo.GetCellValue(row, 1).ToString(); }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesario la Clave de Servicio"); noRegerr = 1; existeerr = 1; }

                            // Required cells are columns 1, 2, 3, 6, 23, 26, 27, 31 and 36; when
                            // one is empty the code writes a message and flags the row. Optional
                            // cells fall back to an empty string. A required variable keeps the
                            // previous row's value when its cell is empty, but such a row is never
                            // sent to the database. Several empty required cells overwrite each
                            // other's message, so the log shows only the rightmost one.
                            if (templateArchivo.GetCellValue(row, 2) != null) { referencia = templateArchivo.GetCellValue(row, 2).ToString(); }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesaria la referencia"); noRegerr = 1; existeerr = 1; }

                            if (templateArchivo.GetCellValue(row, 3) != null) { factura = templateArchivo.GetCellValue(row, 3).ToString(); }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesario la Factura "); noRegerr = 1; existeerr = 1; }
                            
                            if (templateArchivo.GetCellValue(row, 4) != null) { factura_fecha = templateArchivo.GetCellValue(row, 4).ToString(); }
                            else {factura_fecha = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 5) != null) { referencia_cli = templateArchivo.GetCellValue(row, 5).ToString(); }
                            else { referencia_cli = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 6) != null) { clave_alm = templateArchivo.GetCellValue(row, 6).ToString(); }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesario Clave Almacen"); noRegerr = 1; existeerr = 1; }
                            
                            if (templateArchivo.GetCellValue(row, 7) != null) { motivo = templateArchivo.GetCellValue(row, 7).ToString(); }
                            else { motivo = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 8) != null) { tipo = templateArchivo.GetCellValue(row, 8).ToString(); }
                            else { tipo = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 9) != null) { contenedor = templateArchivo.GetCellValue(row, 9).ToString(); }
                            else { contenedor = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 10) != null) { cita = templateArchivo.GetCellValue(row, 10).ToString(); }
                            else { cita = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 11) != null) { citaingreso = templateArchivo.GetCellValue(row, 11).ToString(); }
                            else { citaingreso = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 12) != null) { tracker = templateArchivo.GetCellValue(row, 12).ToString(); }
                            else { tracker = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 13) != null) { paqueteria = templateArchivo.GetCellValue(row, 13).ToString(); }
                            else { paqueteria = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 14) != null) { observaciones = templateArchivo.GetCellValue(row, 14).ToString(); }
                            else { observaciones = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 15) != null) { serie_prod = templateArchivo.GetCellValue(row, 15).ToString(); }
                            else { serie_prod = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 16) != null) { serie_agente = templateArchivo.GetCellValue(row, 16).ToString(); }
                            else { serie_agente = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 17) != null) { campo17 = templateArchivo.GetCellValue(row, 17).ToString(); }
                            else { campo17 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 18) != null) { campo18 = templateArchivo.GetCellValue(row, 18).ToString(); }
                            else { campo18 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 19) != null) { campo19 = templateArchivo.GetCellValue(row, 19).ToString(); }
                            else { campo19 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 20) != null) { campo20 = templateArchivo.GetCellValue(row, 20).ToString(); }
                            else { campo20 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 21) != null) { campo21 = templateArchivo.GetCellValue(row, 21).ToString(); }
                            else { campo21 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 22) != null) { campo22 = templateArchivo.GetCellValue(row, 22).ToString(); }
                            else { campo22 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 23) != null) { clave_producto = templateArchivo.GetCellValue(row, 23).ToString(); }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesaria la Clave de Producto"); noRegerr = 1; existeerr = 1; }
                            
                            if (templateArchivo.GetCellValue(row, 24) != null) { descr_producto = templateArchivo.GetCellValue(row, 24).ToString(); }
                            else { descr_producto = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 25) != null) { campo25 = templateArchivo.GetCellValue(row, 25).ToString(); }
                            else { campo25 = ""; }
                            
                            // From column 26 on, any present value also resets the blank-row
                            // counter.
                            if (templateArchivo.GetCellValue(row, 26) != null) { cantidad_uv = templateArchivo.GetCellValue(row, 26).ToString(); norows = 0; }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesario Cantidad de  Entrada en unidad de venta"); noRegerr = 1; existeerr = 1; }
                            
                            if (templateArchivo.GetCellValue(row, 27) != null) { clave_u_medida_uv = templateArchivo.GetCellValue(row, 27).ToString(); norows = 0; }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesario Clave de Unidad de Medida unidad de venta"); noRegerr = 1; existeerr = 1; }
                            
                            if (templateArchivo.GetCellValue(row, 28) != null) { lote = templateArchivo.GetCellValue(row, 28).ToString(); norows = 0; }
                            else { lote = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 29) != null) { serie = templateArchivo.GetCellValue(row, 29).ToString(); norows = 0; }
                            else { serie = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 30) != null) { fecha_caducidad = templateArchivo.GetCellValue(row, 30).ToString(); norows = 0; }
                            else { fecha_caducidad = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 31) != null) { cantidad_partida = templateArchivo.GetCellValue(row, 31).ToString(); norows = 0; }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "Es necesario Cantidad de la partida"); noRegerr = 1; existeerr = 1; }
                            
                            if (templateArchivo.GetCellValue(row, 32) != null) { campo32 = templateArchivo.GetCellValue(row, 32).ToString(); norows = 0; }
                            else { campo32 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 33) != null) { campo33 = templateArchivo.GetCellValue(row, 33).ToString(); norows = 0; }
                            else { campo33 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 34) != null) { campo34 = templateArchivo.GetCellValue(row, 34).ToString(); norows = 0; }
                            else { campo34 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 35) != null) { campo35 = templateArchivo.GetCellValue(row, 35).ToString(); norows = 0; }
                            else { campo35 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 36) != null) { ubicacion = templateArchivo.GetCellValue(row, 36).ToString(); norows = 0; }
                            else { templateArchivo.SetCellValue(row, Consecutivo, "es necesario establecer la Ubicacion "); noRegerr = 1; existeerr = 1; }

                            if (templateArchivo.GetCellValue(row, 37) != null) { 
                                // Column 37 holds a day count. It is parsed with the current
                                // culture and written with the invariant culture, so the SQL text
                                // always uses a dot as decimal separator. Text that does not parse
                                // throws, and the catch block logs it.
                                double diasFecha = double.Parse(templateArchivo.GetCellValue(row, 37).ToString());
                                // DATEADD counts the days from the 18991230 base, and style 112
                                // formats the result as yyyymmdd. For example, a value of 2 yields
                                // the text for two days after that base. DATEADD truncates any
                                // fractional part of the count.
                                oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + diasFecha.ToString(CultureInfo.InvariantCulture) + ",'18991230'),112)";
                                DataSet Dsfecha = oData.GetData(cnx1, tran);
                                // The char(15) result is right-padded with spaces and kept without
                                // trimming.
                                fecha_campo37 = Dsfecha.Tables[0].Rows[0][0].ToString(); norows = 0; }
                            else { fecha_campo37 = ""; }

                            if (templateArchivo.GetCellValue(row, 38) != null) { campo38 = templateArchivo.GetCellValue(row, 38).ToString(); norows = 0; }
                            else { campo38 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 39) != null) { campo39 = templateArchivo.GetCellValue(row, 39).ToString(); norows = 0; }
                            else { campo39 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 40) != null) { campo40 = templateArchivo.GetCellValue(row, 40).ToString(); norows = 0; }
                            else { campo40 = ""; }
                            
                            if (templateArchivo.GetCellValue(row, 41) != null) { serie_fabrica = templateArchivo.GetCellValue(row, 41).ToString(); norows = 0; }
                            else { serie_fabrica = ""; }

                            //Empieza la magia
                            if (existeerr == 0)
                            {

                                //sp_MELVIFEN_importacionAsn
                                oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscapaTextoSql(clave_servicio) + "','" + EscapaTextoSql(referencia) + "','" + EscapaTextoSql(factura) + "','" + EscapaTextoSql(factura_fecha) + "','" + EscapaTextoSql(referencia_cli) + "','" + EscapaTextoSql(clave_alm) + "','";
                                // The remaining cell values are appended, each quoted and escaped,
                                // in the positional order the procedure receives them. Moving any
                                // piece shifts every later argument.
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(motivo) + "','" + EscapaTextoSql(tipo) + "','" + EscapaTextoSql(contenedor) + "','" + EscapaTextoSql(cita) + "','" + EscapaTextoSql(citaingreso) + "','" + EscapaTextoSql(tracker) + "','";
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(observaciones) + "','" + EscapaTextoSql(serie_prod) + "','" + EscapaTextoSql(serie_agente) + "','" + EscapaTextoSql(campo17) + "','" + EscapaTextoSql(campo18) + "','" + EscapaTextoSql(campo19) + "','";
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(campo20) + "','" + EscapaTextoSql(campo21) + "','" + EscapaTextoSql(campo22) + "','" + EscapaTextoSql(clave_producto) + "','" + EscapaTextoSql(descr_producto) + "','" + EscapaTextoSql(campo25) + "','";
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(cantidad_uv) + "','" + EscapaTextoSql(clave_u_medida_uv) + "','" + EscapaTextoSql(lote) + "','" + EscapaTextoSql(serie) + "','" + EscapaTextoSql(fecha_caducidad) + "','" + EscapaTextoSql(cantidad_partida) + "','";
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(campo32) + "','" + EscapaTextoSql(campo33) + "','" + EscapaTextoSql(campo34) + "','" + EscapaTextoSql(campo35) + "','" + EscapaTextoSql(ubicacion) + "','";
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(fecha_campo37) + "','" + EscapaTextoSql(campo38) + "','" + EscapaTextoSql(campo39) + "','" + EscapaTextoSql(campo40) + "','" + EscapaTextoSql(serie_fabrica) + "','";
                                // The row number is the only unquoted argument. Messages written
                                // back after generation are placed by the imp_lineaExcel values
                                // read from the staging table.
                                oData.Sentencia = oData.Sentencia + "" + EscapaTextoSql(filename.ToString()) + "','" + EscapaTextoSql(IDPersona) + "'," + row;

                                // Only the first row of the procedure's first result set is
                                // inspected.
                                DataSet Dt_consulta = oData.GetData(cnx1, tran);

                                if (Dt_consulta.Tables[0].Rows.Count > 0)
                                {
                                    // An error value of "0" counts as accepted. Any other value
                                    // sets noRegerr, which blocks order generation, although later
                                    // rows are still read and sent.
                                    if (Dt_consulta.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        templateArchivo.SetCellValue(row, Consecutivo, "Datos Procesados");
                                    }
                                    else
                                    {

                                        templateArchivo.SetCellValue(row, Consecutivo, "No se Procesaron los Datos");
                                        noRegerr = 1; 
                                    }
                                }
                                else
                                {
                                    // A call that returns no rows is treated like a rejection.
                                    templateArchivo.SetCellValue(row, Consecutivo, "No se guardaron los Datos");
                                    noRegerr = 1;
                                }
                                
                                
                            }
                        }
                    }

                    // Generation runs only when every non-blank row was accepted. Otherwise the
                    // row messages are saved and everything staged is rolled back.
                    if (noRegerr == 0)
                    {
                        
                        // Runs within the same transaction, so it sees the uncommitted staging
                        // rows inserted for this file name.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + EscapaTextoSql(IDPersona) + "','" + EscapaTextoSql(filename.ToString().Trim()) + "'";
                        DataSet Dt_consulta1 = oData.GetData(cnx1, tran);

                        if (Dt_consulta1.Tables[0].Rows.Count > 0)
                        {
                            // Even with error "0", the import fails if any staging row of this
                            // file has an imp_Consumo value.
                            if (Dt_consulta1.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                // Rows of this file with a filled imp_Consumo carry a message for
                                // their spreadsheet row.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscapaTextoSql(filename.ToString()) + "' and imp_Consumo is not null";
                                DataSet Dt_consulta2 = oData.GetData(cnx1, tran);
                                if (Dt_consulta2.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow consulta in Dt_consulta2.Tables[0].Rows)
                                    {
                                        // imp_lineaExcel must parse as an integer. Each message
                                        // replaces the earlier status in column 50 of that row.
                                        templateArchivo.SetCellValue(int.Parse(consulta["imp_lineaExcel"].ToString().Trim()), Consecutivo, consulta["imp_Consumo"].ToString().Trim());
                                    }

                                    // The messages are read before the rollback, since the
                                    // rollback discards the staging rows that hold them.
                                    tran.Rollback();
                                    cnx1.Close();
                                    templateArchivo.SetCellValue(1, Consecutivo, "No se Genero la entrada");
                                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                                    return false;
                                }
                                else
                                {
                                    // This is the only path that commits. After it the method
                                    // leaves the try and returns true.
                                    templateArchivo.SetCellValue(1, Consecutivo, "Se Genero Entrada");
                                    tran.Commit();
                                    cnx1.Close();
                                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                                }
                                
                            }
                            else
                            {

                                // With a non-zero error, any imp_Consumo messages are copied into
                                // the log, and the import is rolled back in either case.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscapaTextoSql(filename.ToString()) + "' and imp_Consumo is not null";
                                DataSet Dt_consulta2 = oData.GetData(cnx1, tran);
                                if (Dt_consulta2.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow consulta in Dt_consulta2.Tables[0].Rows)
                                    {
                                        templateArchivo.SetCellValue(int.Parse(consulta["imp_lineaExcel"].ToString().Trim()), Consecutivo, consulta["imp_Consumo"].ToString().Trim());
                                    }

                                    tran.Rollback();
                                    cnx1.Close();
                                    templateArchivo.SetCellValue(1, Consecutivo, "No se Genero la entrada");
                                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                                    return false;
                                }else{
                                    tran.Rollback();
                                    templateArchivo.SetCellValue(1, Consecutivo, "No se Genero la entrada");
                                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                                    cnx1.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // A generation call that returns no rows is reported in row 1 as a
                            // failure to run the procedure.
                            tran.Rollback();
                            templateArchivo.SetCellValue(1, Consecutivo, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                            templateArchivo.Save(@"c:\tmp\log_" + filename);
                            cnx1.Close();
                            return false;
                        }
                    }
                    else
                    {
                        // Row errors were already written into column 50 during the loop, so the
                        // workbook is saved as it stands.
                        templateArchivo.Save(@"c:\tmp\log_" + filename);
                        tran.Rollback();
                        cnx1.Close();
                        return false;
                    }

                }
                catch (Exception Ex)
                {
                    // The exception text goes to row 1, column 50. The last text assigned to
                    // oData.Sentencia goes to column 51, which shows the statement that was
                    // running or was built last.
                    templateArchivo.SetCellValue(1, Consecutivo, Ex.ToString());
                    templateArchivo.SetCellValue(1, Consecutivo + 1, oData.Sentencia.ToString());
                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                    tran.Rollback();
                    cnx1.Close();
                    templateArchivo.Save(@"c:\tmp\log_" + filename);
                    return false;
                }
            }
            }
            finally
            {
                // Also closes the connection for paths that reach here without returning, such as
                // the commit and the no-file case.
                cnx1.Close();
            }

            // Reached only after a commit or when no file was uploaded.
            return true;
        }

    }
