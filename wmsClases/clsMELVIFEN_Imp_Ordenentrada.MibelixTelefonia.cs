/*
 * Imports an uploaded spreadsheet of incoming serialized items into the warehouse database and
 * turns it into an entry order, writing a status log workbook next to the upload. The single
 * method opens one SQL connection and one transaction, saves the upload under c:\tmp, rejects a
 * file name already recorded in the import table and checks two header cells. It then walks the
 * data rows, reads fixed columns, validates the required ones and calls a stored procedure for
 * each clean row. Only if no row failed does it run a second procedure that generates the order,
 * then commits or rolls back based on that result. Rejections and results go into column 45 of the
 * workbook, which is saved as log_ plus the file name, and the inherited oData and str_cnx fields
 * carry the SQL text and connection string between steps.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;



    public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
    {

        /// <summary>
        /// Returns true when the order is committed, and also when no file was uploaded. Returns
        /// false after rolling back when the file is rejected, any row fails, order generation
        /// reports problems, or an exception is caught inside the try block.
        /// </summary>
        public bool OrdenDeEntradaArchivoMibelixTelefonia(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen, string servidorpro)
        {
            // Row values live in these method-level variables and are reused across rows. A blank
            // optional column is reset to an empty string. A blank required column keeps the
            // previous row's value but also marks the row as failed, so that leftover value is
            // never sent to the insert procedure.
            string ID_PRODUCTO = "";
            string des_Producto = "";
            string Prd_Serie = "";
            string Prd_PedimentoNumero = "";
            string Prd_Cantidad = "";
            string Prd_ClaveAlmacen = "";
            string Prd_DescripcionAlmacen = "";
            string Prd_UbicacionAlmacen = "";
            string Prd_DescripcionUbicacionAlmacen = "";
            string Prd_LicenciaAlmacenaje = "";
            string Prd_DescripcionLicenciaAlmacenaje = "";
            string Prd_RefarenciaExterior = "";
            string Prd_Caducidad = "";
            string Prd_CantidadPiezas = "";
            string Prd_Modelo = "";
            string Prd_OC = "";
            string Prd_DescripcionPropietario = "";
            string Prd_DescripcionTransportador = "";
            string Prd_ClaveEstadiResiduo = "";
            string Prd_DescripcionEstadoResiduo = "";
            string Prd_OrdenTransporte = "";
            string Prd_ClaveImpExp = "";
            string Prd_DescripcionImpExp = "";
            string Prd_DescripcionTipoTercero = "";
            string Prd_MonedaDestino = "";
            string Prd_FechaCambio = "";
            string Prd_DescripcionProveedor = "";
            string Prd_ClaveUM = "";
            string Prd_DescripcionUM = "";
            string Prd_tipoServicio = "";
            string Prd_tercerRubro = "";
            string Prd_PrecioCosto = "";
            string Prd_ClaveProducto = "";
            string Prd_DescripcionProducto = "";
            string Prd_DescripcionATEmpresa = "";
            string Prd_TipoAgenteAduanal = "";
            string Prd_aduana = "";
            string Prd_moneda = "";
            string Prd_FechaLlegada = "";
            // erroresEntrada flags the current row and is cleared at the top of each iteration.
            // erroresArchivo flags the whole file and is never cleared once set to 1, so the order
            // is not generated and the transaction is rolled back.
            int erroresEntrada = 0;
            int erroresArchivo = 0;
            // Counts rows whose first column is blank; the loop below explains how it ends the
            // scan.
            int contReferenciaSalto = 0;
            string Prd_FolioMSDS = "";
            string Prd_DescBreveMSDS = "";
            string Prd_CotilizacionCliente = "";
            System.Data.DataSet oDatos = new System.Data.DataSet();
            // The upload is saved in this folder under its own file name, and the log copy goes to
            // the same folder with a log_ prefix.
            string rutaerror = @"c:\tmp\";

            // This is a column index, not a row. Each status message is written into column 45 of
            // the row it concerns, row 1 holds the file-level result, and the exception handler
            // also uses column 46 of row 1.
            int rowdonde = 45;

            // The connection string is built from the server and entity names and stored in the
            // inherited str_cnx field. All queries below run on this one connection inside one
            // transaction, so nothing imported is kept unless the commit near the end is reached.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            System.Data.IDbConnection conexion = new System.Data.SqlClient.SqlConnection(str_cnx);

            conexion.Open();
            // The transaction begins before the file is inspected, so each early return below
            // rolls it back and closes the connection itself.
            System.Data.IDbTransaction transaccion = conexion.BeginTransaction();

            if (fuLEnt.HasFile)
            {
                // GetFileName strips any client-side directory, so only the bare name is used,
                // both for the saved path and as the key in the import table.
                string nameArchivo = System.IO.Path.GetFileName(fuLEnt.FileName);
                rutaerror = rutaerror + nameArchivo;
                // Saving happens before the duplicate check, and that check compares the file name
                // only, not the contents.
                fuLEnt.SaveAs(rutaerror);
                // This XlsFile instance both reads the uploaded sheet and serves as the log.
                // Status cells are written into the same workbook, which is then saved under the
                // log_ name.
                FlexCel.XlsAdapter.XlsFile logerrores = new FlexCel.XlsAdapter.XlsFile(true);    
            
            // A file name already present in melvifen_importacioncab means the sheet was imported
            // before. The method writes a notice, saves the log and rolls back before reading any
            // row. This check runs outside the try block, so a failure here does not reach the
            // handler below.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscaparTextoSql(nameArchivo.ToString().Trim()) + "'"; 
            System.Data.DataSet existec = oData.GetData(conexion, transaccion);
            if (existec.Tables[0].Rows.Count > 0) {
                logerrores.Open("c:\\tmp\\" + nameArchivo);
                logerrores.SetCellValue(1, rowdonde, "Anteriormente ya fue procesado este archivo");
                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                transaccion.Rollback();
                conexion.Close();
                return false;
            }
            try
            {   
                // Opens the copy saved above. GetCellValue(row, column) is one-based, so (1, 1) is
                // the first header cell.
                logerrores.Open("c:\\tmp\\" + nameArchivo);
     
            // The header must hold these exact texts in columns 1 and 35. A blank header cell
            // returns null, ToString then throws, and the catch block logs the exception.
            if (logerrores.GetCellValue(1, 1).ToString() != "Clave de Servicio")
            {
                logerrores.Open("c:\\tmp\\" + nameArchivo);
                logerrores.SetCellValue(1, rowdonde, "Archivo con formato incorrecto en la columna 1");
                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                transaccion.Rollback();
                conexion.Close();
                return false;
            }
            // Column 35 is also the required location column read for each data row further down.
            if(logerrores.GetCellValue(1, 35).ToString() != "Ubicacion") 
            {
                logerrores.Open("c:\\tmp\\" + nameArchivo);
                logerrores.SetCellValue(1, rowdonde, "Archivo con formato incorrecto en la columna 35");
                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                transaccion.Rollback();
                conexion.Close();
                return false;
            } 
            // Data starts at row 2 and runs to the last used row that FlexCel reports.
            for (int contRow = 2; contRow <= logerrores.RowCount; contRow++)
            {
                erroresEntrada=0;
                // A blank first column counts as an empty row. The counter resets to zero only
                // when a processed row has a value in one of columns 26 to 41. Without such a
                // reset, ten blank rows raise the counter from 0 to 10 and the eleventh blank row
                // breaks out of the loop.
                if ((logerrores.GetCellValue(contRow, 1)) == null)
                {
                    if (contReferenciaSalto == 10)
                    {
                        break;
                    }
                    else
                    {
                        contReferenciaSalto++;
                    }  
                }
                else 
                {
                    // The required columns are 1, 2, 3, 6, 23, 27, 30, 35 and 39. A blank one
                    // writes a message into column 45 and sets both error flags.
                    if(logerrores.GetCellValue(contRow, 1) != null)
                    {
                        ID_PRODUCTO = logerrores.GetCellValue(contRow, 1).ToString();
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario la Clave de Servicio");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }                    
                    if(logerrores.GetCellValue(contRow, 2)!=null)
                    {
                        des_Producto=logerrores.GetCellValue(contRow, 2).ToString();
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario la Referencia");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    } 
                    // Column 3 is required and its value is passed on as Prd_PedimentoNumero.
                    if(logerrores.GetCellValue(contRow, 3)!=null)
                    {
                        Prd_PedimentoNumero=logerrores.GetCellValue(contRow, 3).ToString();
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario el Numero de Factura");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    } 
                    if(logerrores.GetCellValue(contRow, 4)!=null)
                    {
                        Prd_Cantidad=logerrores.GetCellValue(contRow, 4).ToString();
                    }
                    else
                    {
                       Prd_Cantidad="";
                    } 
                    // Column 5 is skipped; column 6 is the next required one.
                    if(logerrores.GetCellValue(contRow, 6)!=null)
                    {
                        Prd_ClaveAlmacen=logerrores.GetCellValue(contRow, 6).ToString();
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario Clave Almacen");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }
                    if(logerrores.GetCellValue(contRow, 7)!=null)
                    {
                        Prd_DescripcionAlmacen=logerrores.GetCellValue(contRow, 7).ToString();
                    }
                    else
                    {
                       Prd_DescripcionAlmacen="";
                    } 

                     if(logerrores.GetCellValue(contRow, 8)!=null)
                    {
                        Prd_DescripcionUbicacionAlmacen=logerrores.GetCellValue(contRow, 8).ToString();
                    }
                    else
                    {
                       Prd_DescripcionUbicacionAlmacen="";
                    } 

                    if(logerrores.GetCellValue(contRow, 9)!=null)
                    {
                        Prd_LicenciaAlmacenaje=logerrores.GetCellValue(contRow, 9).ToString();
                    }
                    else
                    {
                       Prd_LicenciaAlmacenaje="";
                    } 

                       if(logerrores.GetCellValue(contRow, 10)!=null)
                    {
                        Prd_DescripcionLicenciaAlmacenaje=logerrores.GetCellValue(contRow, 10).ToString();
                    }
                    else
                    {
                       Prd_DescripcionLicenciaAlmacenaje="";
                    } 

                    if(logerrores.GetCellValue(contRow, 11)!=null)
                    {
                        Prd_RefarenciaExterior=logerrores.GetCellValue(contRow, 11).ToString();
                    }
                    else
                    {
                       Prd_RefarenciaExterior="";
                    } 

                    if(logerrores.GetCellValue(contRow, 12)!=null)
                    {
                        Prd_Caducidad=logerrores.GetCellValue(contRow, 12).ToString();
                    }
                    else
                    {
                       Prd_Caducidad="";
                    } 

                    if(logerrores.GetCellValue(contRow, 13)!=null){
                        Prd_CantidadPiezas=logerrores.GetCellValue(contRow, 13).ToString();
                    }else{
                        Prd_CantidadPiezas="";
                    } 

                    if(logerrores.GetCellValue(contRow, 14)!=null){
                        Prd_Modelo=logerrores.GetCellValue(contRow, 14).ToString();
                    }else{
                        Prd_Modelo="";
                    } 

                    if(logerrores.GetCellValue(contRow, 15)!=null){
                        Prd_OC=logerrores.GetCellValue(contRow, 15).ToString();
                    }else{
                        Prd_OC="";
                    } 

                    if(logerrores.GetCellValue(contRow, 16)!=null){
                        Prd_DescripcionPropietario=logerrores.GetCellValue(contRow, 16).ToString();
                    }else{
                        Prd_DescripcionPropietario="";
                    } 

                    if(logerrores.GetCellValue(contRow, 17)!=null){
                        Prd_DescripcionTransportador=logerrores.GetCellValue(contRow, 17).ToString();
                    }else{
                        Prd_DescripcionTransportador="";
                    } 

                       if(logerrores.GetCellValue(contRow, 18)!=null){
                        Prd_ClaveEstadiResiduo=logerrores.GetCellValue(contRow, 18).ToString();
                    }else{
                        Prd_ClaveEstadiResiduo="";
                    } 

                    if(logerrores.GetCellValue(contRow, 19)!=null){
                        Prd_DescripcionEstadoResiduo=logerrores.GetCellValue(contRow, 19).ToString();
                    }else{
                        Prd_DescripcionEstadoResiduo="";
                    } 

                  
                    if(logerrores.GetCellValue(contRow, 20)!=null){
                        Prd_OrdenTransporte=logerrores.GetCellValue(contRow, 20).ToString();
                    }else{
                        Prd_OrdenTransporte="";
                    } 
                    
                    if(logerrores.GetCellValue(contRow, 21)!=null){
                        Prd_ClaveImpExp=logerrores.GetCellValue(contRow, 21).ToString();
                    }else{
                        Prd_ClaveImpExp="";
                    }

                    if(logerrores.GetCellValue(contRow, 22)!=null){
                        Prd_DescripcionImpExp=logerrores.GetCellValue(contRow, 22).ToString();
                    }else{
                        Prd_DescripcionImpExp="";
                    }

                    
                    // Column 23 is the product key. It is checked for existence here and also used
                    // later for the price fallback.
                    if(logerrores.GetCellValue(contRow, 23)!=null){
                        Prd_DescripcionTipoTercero=logerrores.GetCellValue(contRow, 23).ToString();
                        // The match is done on MELVIFEN_Producto with spaces trimmed on both
                        // sides. COUNT always returns one row, so Rows[0][0] always exists, and
                        // "0" means the key is unknown.
                        oData.Sentencia = "SELECT COUNT(Prd_ClaveProducto) FROM MELVIFEN_Producto WITH(NOLOCK) WHERE RTRIM(LTRIM(Prd_ClaveProducto))=RTRIM(LTRIM('" + EscaparTextoSql(Prd_DescripcionTipoTercero.Trim()) + "'))";  
                        System.Data.DataSet cocientef = oData.GetData(conexion, transaccion);
                        if (cocientef.Tables[0].Rows[0][0].ToString().Trim()=="0"){
                        logerrores.SetCellValue(contRow, rowdonde, "Clave Producto no existe en el Sistema");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                        }                       
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario Clave Producto");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }

                    if(logerrores.GetCellValue(contRow, 24)!=null)
                    {
                        Prd_MonedaDestino=logerrores.GetCellValue(contRow, 24).ToString();
                    }
                    else
                    {
                        Prd_MonedaDestino="";
                    }

                    if(logerrores.GetCellValue(contRow, 25)!=null)
                    {
                        Prd_FechaCambio=logerrores.GetCellValue(contRow, 25).ToString();
                    }
                    else
                    {
                        Prd_FechaCambio="";
                    }

                    // From here on, any non-blank cell resets the blank-row counter. Blank
                    // first-column rows therefore end the scan only when no such row comes between
                    // them.
                    if(logerrores.GetCellValue(contRow, 26)!=null)
                    {
                        Prd_FolioMSDS=logerrores.GetCellValue(contRow, 26).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_FolioMSDS="";
                    }    
                    if(logerrores.GetCellValue(contRow, 27)!=null)
                    {
                        Prd_DescBreveMSDS=logerrores.GetCellValue(contRow, 27).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario Clave de Unidad de Medida unidad de venta");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }    
                    if(logerrores.GetCellValue(contRow, 28)!=null)
                    {
                        Prd_CotilizacionCliente=logerrores.GetCellValue(contRow, 28).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_CotilizacionCliente="";
                    }                
                    
                    if(logerrores.GetCellValue(contRow, 29)!=null)
                    {
                        Prd_DescripcionProveedor=logerrores.GetCellValue(contRow, 29).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_DescripcionProveedor="";
                    }

                    // Column 30 is required here and checked again below: when a serial is present
                    // it must read exactly 1.
                    if(logerrores.GetCellValue(contRow, 30)!=null)
                    {
                        Prd_ClaveUM=logerrores.GetCellValue(contRow, 30).ToString();
                        contReferenciaSalto=0;
                    }else{
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesaria la Cantidad ");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }
                    if(logerrores.GetCellValue(contRow, 31)!=null)
                    {
                        Prd_DescripcionUM=logerrores.GetCellValue(contRow, 31).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_DescripcionUM="";
                    }

                    if(logerrores.GetCellValue(contRow, 32)!=null)
                    {
                        Prd_tipoServicio=logerrores.GetCellValue(contRow,  32).ToString();
                        contReferenciaSalto=0;
                    }else{
                        Prd_tipoServicio="";
                    }

                    if(logerrores.GetCellValue(contRow, 33)!=null)
                    {
                        Prd_tercerRubro=logerrores.GetCellValue(contRow,  33).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_tercerRubro="";
                    }

                    if(logerrores.GetCellValue(contRow, 34)!=null)
                    {
                        Prd_ClaveProducto=logerrores.GetCellValue(contRow,  34).ToString();
                        contReferenciaSalto=0;
                    }else{
                        Prd_ClaveProducto="";
                    }

                    // Column 35 holds the location, and a blank cell fails the row.
                    if(logerrores.GetCellValue(contRow, 35)!=null)
                    {
                        Prd_DescripcionProducto=logerrores.GetCellValue(contRow,  35).ToString();
                        contReferenciaSalto=0;
                    }else{
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario la Ubicación");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }

                    if(logerrores.GetCellValue(contRow, 36)!=null)
                    {
                        // Column 36 holds a spreadsheet date serial. The server adds that many
                        // days to the '18991230' base and formats the result with style 112 as an
                        // eight-digit year-month-day value, so serial 2 becomes the base plus two
                        // days. InvariantCulture makes the number reach SQL with a dot decimal
                        // separator. A non-numeric cell makes double.Parse throw, and the catch
                        // block handles it.
                        oData.Sentencia="SELECT  convert(char(15),DATEADD (DAY," +double.Parse(logerrores.GetCellValue(contRow, 36).ToString()).ToString(System.Globalization.CultureInfo.InvariantCulture)+ ",'18991230'),112)";
                        System.Data.DataSet Dias= oData.GetData(conexion,transaccion);

                        // char(15) pads the eight-digit result with trailing spaces, and no Trim
                        // is applied before the value is passed on.
                        Prd_FechaLlegada=Dias.Tables[0].Rows[0][0].ToString();

                        contReferenciaSalto=0;
                    }
                    else
                    {
                         Prd_FechaLlegada="";
                    }

                    if(logerrores.GetCellValue(contRow, 37)!=null)
                    {
                        Prd_PrecioCosto=logerrores.GetCellValue(contRow,  37).ToString();
                        contReferenciaSalto=0;
                    }
                     else
                    {
                        // When column 37 is blank, the price falls back to prd_costounitario of
                        // the product named in column 23. Only trailing spaces are trimmed here,
                        // unlike the existence check above. If no product row matches, the row
                        // fails.
                        oData.Sentencia="SELECT prd_costounitario FROM MELVIFEN_Producto WITH(NOLOCK) WHERE RTRIM(Prd_ClaveProducto)=RTRIM('"+EscaparTextoSql(Prd_DescripcionTipoTercero.Trim())+"')";
                        System.Data.DataSet Precio= oData.GetData(conexion,transaccion);

                        if (Precio.Tables[0].Rows.Count>0)
                        {
                            Prd_PrecioCosto=Precio.Tables[0].Rows[0][0].ToString().Trim();
                        }
                        else
                        {
                            logerrores.SetCellValue(contRow, rowdonde, "Precio unitario valor fatura respecto a la unidad de venta");
                            erroresArchivo = 1;
                            erroresEntrada = 1;
                        }
                    }

                    if(logerrores.GetCellValue(contRow, 38)!=null)
                    {
                        Prd_DescripcionATEmpresa=logerrores.GetCellValue(contRow,  38).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_DescripcionATEmpresa="";
                    }

                    if(logerrores.GetCellValue(contRow, 39)!=null)
                    {
                        Prd_Serie=logerrores.GetCellValue(contRow, 39).ToString();
                        contReferenciaSalto=0;
                        // A serial already recorded in MELVIFEN_ImportacionCab counts as a
                        // duplicate. The left join keeps each import row at least once, so any
                        // earlier import of the serial gives a nonzero count.
                        oData.Sentencia="select count(imp_Serie) from MELVIFEN_ImportacionCab oed  with(nolock) " ;
                        oData.Sentencia+="left outer join MELVIFEN_OrdenEntradaDetalle im with(nolock) on rtrim(Oed_Serie)=RTRIM(imp_Serie)";
                        oData.Sentencia+="where RTRIM(imp_Serie)=RTRIM('"+EscaparTextoSql(Prd_Serie.Trim())+"')";

                        System.Data.DataSet serie= oData.GetData(conexion,transaccion);
                        if (serie.Tables[0].Rows[0][0].ToString().Trim()!="0"){
                        logerrores.SetCellValue(contRow, rowdonde, "La serie ya existe");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                        }
                        // A serialized row needs the text "1" in column 30. A numeric cell holding
                        // 1 reads as "1" and passes. A 2 fails, and so does a blank cell, because
                        // Convert.ToString of null gives an empty string.
                        if(Convert.ToString(logerrores.GetCellValue(contRow, 30)).Trim()!="1"){
                            logerrores.SetCellValue(contRow, rowdonde, "La cantidad de esta serie no puede ser mayor a uno");
                            erroresArchivo = 1;
                            erroresEntrada = 1;
                        }                      
                    }
                    else
                    {
                        logerrores.SetCellValue(contRow, rowdonde, "Es necesario establecer la Serie");
                        erroresArchivo = 1;
                        erroresEntrada = 1;
                    }

                     if(logerrores.GetCellValue(contRow, 40)!=null)
                    {
                        Prd_moneda=logerrores.GetCellValue(contRow,  40).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_moneda="";
                    }

                    if(logerrores.GetCellValue(contRow, 41)!=null)
                    {
                        Prd_UbicacionAlmacen=logerrores.GetCellValue(contRow,  41).ToString();
                        contReferenciaSalto=0;
                    }
                    else
                    {
                        Prd_UbicacionAlmacen="";
                    }          

                    // Only a row with no errors is sent to the procedure. A failed row is skipped,
                    // but erroresArchivo stays at 1, so the generation step never runs for this
                    // file while every remaining row still gets checked and annotated.
                    if (erroresEntrada ==0)
                    {                      

                        // This is a positional call, so the argument order must match the
                        // parameter list of sp_MELVIFEN_importacionAsn. Text values go through
                        // EscaparTextoSql and are quoted, while the user id and the sheet row
                        // number go in unquoted. Prd_TipoAgenteAduanal and Prd_aduana are never
                        // filled from the sheet, so they are always sent as empty strings.
                        oData.Sentencia="execute sp_MELVIFEN_importacionAsn '"+EscaparTextoSql(ID_PRODUCTO)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(des_Producto)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_PedimentoNumero)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_Cantidad)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_TipoAgenteAduanal)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_ClaveAlmacen)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionAlmacen)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionUbicacionAlmacen)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_LicenciaAlmacenaje)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionLicenciaAlmacenaje)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_RefarenciaExterior)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_Caducidad)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_Modelo)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_OC)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionPropietario)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionTransportador)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_ClaveEstadiResiduo)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionEstadoResiduo)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_OrdenTransporte)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_ClaveImpExp)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionImpExp)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionTipoTercero)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_MonedaDestino)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_FechaCambio)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_FolioMSDS)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescBreveMSDS)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_CotilizacionCliente)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionProveedor)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_aduana)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_ClaveUM)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionUM)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_tipoServicio)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_tercerRubro)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_ClaveProducto)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionProducto)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_FechaLlegada)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_PrecioCosto)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_DescripcionATEmpresa)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_Serie)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_moneda)+"'";
                        oData.Sentencia+=",'"+EscaparTextoSql(nameArchivo.ToString())+"'";
                        // int.Parse throws on a non-numeric IDPersona, and the catch block then
                        // rolls everything back.
                        oData.Sentencia+=","+ int.Parse(IDPersona) +"";
                        // The sheet row number is passed to the procedure. After generation,
                        // imp_lineaExcel values read from the import table are used as row numbers
                        // in this same sheet.
                        oData.Sentencia+=","+ contRow;
                        oData.Sentencia+=",'"+EscaparTextoSql(Prd_UbicacionAlmacen)+"'";


                        // The procedure must return a result set with an "error" column, where "0"
                        // means the row was accepted. Any other value fails the file, but the loop
                        // continues so every row still gets a status.
                        System.Data.DataSet oDatos2 = oData.GetData(conexion, transaccion);
                        if (oDatos2.Tables[0].Rows.Count > 0)
                        {
                            if(oDatos2.Tables[0].Rows[0]["error"].ToString() == "0") 
                            {                              
                                logerrores.SetCellValue(contRow, rowdonde, "Datos Procesados");                                
                            }
                            else
                            {
                                logerrores.SetCellValue(contRow, rowdonde, "No se Procesaron los Datos");                                
                                erroresArchivo = 1;
                            }
                        }
                        else
                        {
                            // An empty result set writes a message on both the header row and this
                            // row, and fails the file.
                            logerrores.SetCellValue(1, rowdonde, "No se Genero la entrada");
                            logerrores.SetCellValue(contRow, rowdonde, "No se guardaron los Datos");
                            erroresArchivo = 1;
                        }
                    }                                         
                }
            }
            // Order generation runs only when every row passed validation and was accepted by the
            // procedure. It receives the same user id and file name used for the rows.
            if (erroresArchivo == 0)
            { 
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + int.Parse(IDPersona) + ",'" + EscaparTextoSql(nameArchivo.ToString().Trim()) + "'";
                    // This result set is read like the per-row one: it must contain a row, and
                    // that row's "error" column decides which branch runs.
                    oDatos = oData.GetData(conexion, transaccion);
                    if (oDatos.Tables[0].Rows.Count > 0)
                    {
                        if (oDatos.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even when generation reports success, any import row of this file
                            // with a non-null imp_Consumo blocks the commit. Each such message is
                            // written to the sheet row given by imp_lineaExcel, and the whole
                            // transaction, including the generated order, is rolled back. For
                            // example, a row with imp_lineaExcel 7 gets its imp_Consumo text in
                            // column 45 of row 7.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparTextoSql(nameArchivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet dtt = oData.GetData(conexion, transaccion);
                            if (dtt.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow rw in dtt.Tables[0].Rows)
                                {
                                    logerrores.SetCellValue(Int32.Parse(rw["imp_lineaExcel"].ToString().Trim()), rowdonde, rw["imp_Consumo"].ToString().Trim());
                                }
                                // Rolling back before saving does not lose anything, because the
                                // messages are already in the in-memory workbook.
                                transaccion.Rollback();
                                conexion.Close();
                                logerrores.SetCellValue(1, rowdonde, "No se Genero la entrada");
                                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                                return false;
                            }
                            else
                            {
                                // This is the only path that commits: generation returned error
                                // "0" and no import row carries an imp_Consumo message.
                                logerrores.SetCellValue(1, rowdonde, "Se Genero Entrada");
                                transaccion.Commit();
                                conexion.Close();
                                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                            }
                        }
                        else
                        {
                            // When generation reports an error, the same per-line messages are
                            // copied into the sheet if there are any. In both branches the
                            // transaction is rolled back and false is returned.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparTextoSql(nameArchivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet dtt = oData.GetData(conexion, transaccion);
                            if (dtt.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow rw in dtt.Tables[0].Rows)
                                {
                                    logerrores.SetCellValue(Int32.Parse(rw["imp_lineaExcel"].ToString().Trim()), rowdonde, rw["imp_Consumo"].ToString().Trim());
                                }
                                transaccion.Rollback();
                                conexion.Close();
                                logerrores.SetCellValue(1, rowdonde, "No se Genero la entrada");
                                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                                return false;


                            }
                            else
                            {
                                transaccion.Rollback();
                                logerrores.SetCellValue(1, rowdonde, "No se Genero la entrada");
                                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                                conexion.Close();
                                return false;
                            }
                        } 
                    }
                    else
                    {
                        // A missing result set from the generation procedure fails the whole file.
                        transaccion.Rollback();
                        logerrores.SetCellValue(1, rowdonde, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                        conexion.Close();
                        return false;
                    }
            }
            else
            {
                // Reached when any row failed validation or was rejected by the procedure. Per-row
                // messages are already in column 45, and row 1 receives the overall result here.
                logerrores.SetCellValue(1, rowdonde, "No se Genero la entrada");
                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                transaccion.Rollback();
                conexion.Close();
                return false;
            }
            }      
            catch (Exception ex)
            {
                // Any exception inside the try block is logged here. Its full text goes in column
                // 45 of row 1, the last SQL text assigned to oData.Sentencia goes in column 46,
                // and the transaction is then rolled back.
                logerrores.SetCellValue(1, rowdonde, ex.ToString());
                logerrores.SetCellValue(1, rowdonde + 1, oData.Sentencia.ToString());
                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                transaccion.Rollback();
                conexion.Close();
                logerrores.Save("c:\\tmp\\log_" + nameArchivo);
                return false;
            }
        }
        else
        {
            // With no uploaded file, nothing is read or written. The transaction opened above is
            // rolled back, the connection is closed and the method goes on to return true.
            transaccion.Rollback();
            conexion.Close();
        }
        // Reached only after the commit path or the no-file path, because every failure path
        // returns false earlier.
        return true;   
        }   
    }
