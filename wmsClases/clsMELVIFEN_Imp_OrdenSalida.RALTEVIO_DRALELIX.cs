/*
 * Imports outbound order lines from an uploaded Excel workbook and then asks the database to
 * generate the outbound orders from them. The method saves the upload under c:\tmp and refuses a
 * file name that already has staged rows. It then reads each sheet row from row 2, checks the
 * required cells, and sends each complete row to sp_MELVIFEN_ImpSal tagged with its file name and
 * Excel line. Once a file is present, every statement runs on one connection and one transaction,
 * so the upload is either committed as a whole or rolled back as a whole. Per-row and overall
 * results are written into column 50 of the workbook, which is saved as a log_ copy next to the
 * upload.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Data.Odbc;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using AjaxControlToolkit;
using System.Web;
using System.Net.Mail;


public partial class clsMELVIFEN_Imp_OrdenSalida: clsMELVIFEN_ClaseBase_Importacion
{
   /// <summary>
   /// Returns true only while ColumnaError stays 0; with a file, that happens only on the commit
   /// path. A failed row, a failed generation step, a duplicate file name or an exception all give
   /// false. Entidad and servidorpro select the database, and IDPersona is passed to both stored
   /// procedures. The log workbook is where results reach the user: column 50 of each data row
   /// holds that row's outcome, and row 1 holds the overall outcome.
   /// </summary>
   public bool OrdenSalidaRALTEVIO_DRALELIX(string Server_MapPath,string IDPersona, AsyncFileUpload fuLEnt,System.Web.UI.Page oPagina,string Entidad,string servidorpro)
    {
        // Hold the cell values of the row being read; the column number is shown at each read
        // below, and columns 5 and 14 are never read.
        string ProAlmacen="";
        string ProDistribucion="";
        string Referencia="";
        string Pedido="";
        string Guia="";
        string ClaveAlmacenOrigen="";
        string ClaveAlmacenDestino="";
        string Transportista="";
        string EntidadOrigen="";
        string DirEntregaOrigen="";
        string EntidadDestino="";
        string DirEntregaDestino="";
        string Pais="";
        string Estado="";
        string Municipio="";
        string FechaEmbarque="";
        string FechaCompromisoInicio="";
        string FechaCompromisoTermino="";
        string Calle="";
        string Numero="";
        string CP="";
        string Colonia="";
        string Telefono="";
        string Email="";
        string Contacto="";
        string Observaciones="";
        string Vehiculo="";
        string ClaveProducto="";
        string PO="";
        string SalesOrder="";
        string Cantidad="";
        string Tarima="";
        string Lote="";
        string Serie="";
        string SerieFabrica="";
        string SerieKit="";
        string Proveedor="";
        string FechaRecepcion="";
	string IncidenciaOrden="";


        // Per-row flag: 0 means the row passed every required-cell check, and 1 means a required
        // cell was blank, so the row is not sent to sp_MELVIFEN_ImpSal. It is reset at the top of
        // each row.
        int Fecha_inicio = 0;
        // Sheet column where status text is written: row 1 gets the overall result, and each data
        // row gets its own result.
        int Columna = 50;
        // Holds the latest stored procedure result; it is reused for the per-row call and for the
        // generation call.
        DataSet result = new DataSet();
        // Folder for both the saved upload and its log_ copy; the file name is appended below.
        string path="c:\\tmp\\";
        // File-wide flag: once any row fails it stays 1, which blocks the generation step, forces
        // a rollback and makes the method return false.
        int ColumnaError = 0;
	// Counts consecutive rows whose column 1 is blank, and reading stops at the 11th such row.
	// Trace: blank rows 5 to 14 raise it from 0 to 10; row 15 is also blank, and the check for 10
	// breaks the loop before any increment.
	int ContadorColumnaVacia=0;
        // The connection and transaction are opened before the upload is inspected. Every later
        // query passes both, so they all share one unit of work.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection connection = new SqlConnection(str_cnx);
        connection.Open();
        IDbTransaction transaction = connection.BeginTransaction();
        // Without an uploaded file, none of the import runs and the method falls through to the
        // final return with ColumnaError still 0.
        if (fuLEnt.HasFile)
        {
            // The bare uploaded file name is the save target under c:\tmp. It is also the value
            // stored in ImpSal_Archivo, used for duplicate detection and for tying staged rows to
            // this upload.
            fileName = fuLEnt.FileName;
            path = @path + fileName;
            // The upload is written to disk first because XlsFile opens it by path below.
            fuLEnt.SaveAs(path);



            // The FlexCel constructor argument allows Save to overwrite an existing file, so
            // writing a log_ copy does not fail when one is already there.
            XlsFile xls = new XlsFile(true);
            // Any staged row already carrying this file name means the file was imported before.
            // The name is wrapped in single quotes with inner quotes doubled, so it stays inside
            // the SQL string literal.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet ds_valida = oData.GetData(connection, transaction);
            if (ds_valida.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + fileName);

                // The duplicate message goes into row 1 of the log copy only. Nothing has been
                // written yet, so the rollback just ends the transaction opened above.
                xls.SetCellValue(1, Columna, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + fileName);
                transaction.Rollback();
                connection.Close();
                return false;
            }
            // From here on, any exception lands in the catch below, which logs it, rolls back and
            // returns false.
            try { 
                // The workbook is opened from the saved upload. All status text goes into this
                // in-memory copy and is saved only under the log_ name.
                xls.Open(@"c:\tmp\" + fileName);


                // Row 1 is a header. Data starts at row 2 and runs to the last used row, unless a
                // run of blank rows ends it earlier.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    Fecha_inicio = 0;
                    // Optional fields with no else branch below are cleared here, so a blank
                    // optional cell is sent as NULL instead of the previous row's value.
                    Pais = ""; Estado = ""; Municipio = ""; Colonia = ""; CP = ""; Calle = ""; Numero = ""; Telefono = ""; Email = ""; Observaciones = ""; PO = ""; SalesOrder = ""; Tarima = "";

                    // A blank column 1 marks an empty row, which is skipped without status text
                    // and only counts toward the stop limit.
                    if (xls.GetCellValue(i, 1) == null)
                    {
                        if (ContadorColumnaVacia == 10)
                        {
                            break;
                        }
                        ContadorColumnaVacia++;
                    }
                    else
                    {
                        if (xls.GetCellValue(i,1) != null)
                        {
                            // A non-blank column 1 resets the blank-row counter, so the limit
                            // applies only to consecutive blank rows.
                            ProAlmacen = xls.GetCellValue(i, 1).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesario la Clave de Servicio de Almacen");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            ProDistribucion = xls.GetCellValue(i, 2).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            // Optional cells such as column 2 are cleared in their else branch, so
                            // a blank one becomes NULL in the statement.
                            ProDistribucion = "";
                        }
                        if (xls.GetCellValue(i, 3) != null)
                        {
                            Referencia = xls.GetCellValue(i, 3).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            // All error messages for a row go to the same cell, so when several
                            // required cells are blank only the last message remains. For example,
                            // a row missing both Referencia (column 3) and Lote (column 35) ends
                            // up showing only the Lote message.
                            xls.SetCellValue(i, Columna, "Es necesario el numero de Referencia");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            Pedido = xls.GetCellValue(i, 4).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            Pedido = "";
                        }
                        // The origin warehouse in column 6 is required, while the destination
                        // warehouse in column 7 may be blank.
                        if (xls.GetCellValue(i, 6) != null)
                        {
                            ClaveAlmacenOrigen = xls.GetCellValue(i, 6).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesario la clave de Almacen de Origen");
                            ColumnaError = 1;
                            Fecha_inicio = 1;

                        }
                        if (xls.GetCellValue(i, 7) != null)
                        {
                            ClaveAlmacenDestino = xls.GetCellValue(i, 7).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            ClaveAlmacenDestino = "";
                        }
                        if (xls.GetCellValue(i, 8) != null)
                        {
                            Transportista = xls.GetCellValue(i, 8).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            Transportista = "";
                        }
                        if (xls.GetCellValue(i, 9) != null)
                        {
                            Guia = xls.GetCellValue(i, 9).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            Guia = "";
                        }
                        // Columns 10 to 13, the origin and destination entity and address keys,
                        // are all required.
                        if (xls.GetCellValue(i, 10) != null)
                        {
                            EntidadOrigen = xls.GetCellValue(i, 10).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesario la Entidad Origen");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }

                        if (xls.GetCellValue(i, 11) != null)
                        {
                            DirEntregaOrigen = xls.GetCellValue(i, 11).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesaria la Clave de Direccion de Entrega");
                            ColumnaError = 1;
                            Fecha_inicio = 1;

                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            EntidadDestino = xls.GetCellValue(i, 12).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesario la Entidad Destino");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            DirEntregaDestino = xls.GetCellValue(i, 13).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            // This message is the same as the one for column 11, so the log text
                            // alone does not tell whether the origin or the destination address
                            // key was missing.
                            xls.SetCellValue(i, Columna, "Es necesaria la Clave de Direccion de Entrega");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }


                        // Columns 15 to 23 (address, phone and e-mail) are optional and rely on
                        // the reset at the top of the row when blank.
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            Pais = xls.GetCellValue(i, 15).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            Estado = xls.GetCellValue(i, 16).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            Municipio = xls.GetCellValue(i, 17).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            Colonia = xls.GetCellValue(i, 18).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            CP = xls.GetCellValue(i, 19).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 20) != null)
                        {
                            Calle = xls.GetCellValue(i, 20).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 21) != null)
                        {
                            Numero = xls.GetCellValue(i, 21).ToString();
                            ContadorColumnaVacia=0;
                        }

                        if (xls.GetCellValue(i, 22) != null)
                        {
                            Telefono = xls.GetCellValue(i, 22).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            Email = xls.GetCellValue(i, 23).ToString();
                            ContadorColumnaVacia=0;
                        }

                        // Contact, column 24, is cleared in its else branch rather than at the top
                        // of the row; either way a blank becomes NULL.
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            Contacto = xls.GetCellValue(i, 24).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            Contacto = "";
                        }

                        // The shipment date is optional, while both commitment dates in columns 26
                        // and 27 are required.
                        if (xls.GetCellValue(i, 25) != null)
                        {
                            FechaEmbarque = xls.GetCellValue(i, 25).ToString();
                            ContadorColumnaVacia=0;
                        }                    
                        else
                        {
                            FechaEmbarque = "";
                        }

                        if (xls.GetCellValue(i, 26) != null)
                        {
                            FechaCompromisoInicio = xls.GetCellValue(i, 26).ToString();
                            ContadorColumnaVacia=0;
                        }                    
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesaria la Fecha Compromiso Inicio");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }
                        // Unlike the other required cells, a blank end date also clears
                        // FechaCompromisoTermino; the row is skipped either way.
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            FechaCompromisoTermino = xls.GetCellValue(i, 27).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            FechaCompromisoTermino = "";
                            xls.SetCellValue(i, Columna, "Es necesaria  la Fecha Compromiso termino");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }
                        if (xls.GetCellValue(i, 28) != null)
                        {
                            Observaciones = xls.GetCellValue(i, 28).ToString();
                            ContadorColumnaVacia=0;
                        }

                        // The vehicle in column 29 is optional and is sent as @ID_Vehiculo.
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            Vehiculo = xls.GetCellValue(i, 29).ToString();
                            ContadorColumnaVacia=0;
                        }                    
                        else
                        {
                            Vehiculo = "";
                        }

                        // Product key (column 30) and quantity (column 33) are required. PO, sales
                        // order and pallet in columns 31, 32 and 34 are optional.
                        if (xls.GetCellValue(i, 30) != null)
                        {
                            ClaveProducto = xls.GetCellValue(i, 30).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesaria la Clave de Producto");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }

                        if (xls.GetCellValue(i, 31) != null)
                        {
                            PO = xls.GetCellValue(i, 31).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 32) != null)
                        {
                            SalesOrder = xls.GetCellValue(i, 32).ToString();
                            ContadorColumnaVacia=0;
                        }
                        if (xls.GetCellValue(i, 33) != null)
                        {
                            Cantidad = xls.GetCellValue(i, 33).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            xls.SetCellValue(i, Columna, "Es necesaria la Cantidad Solicitada");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }
                        if (xls.GetCellValue(i, 34) != null)
                        {
                            Tarima = xls.GetCellValue(i, 34).ToString();
                            ContadorColumnaVacia=0;
                        }
                        // The lot in column 35 is required for every row; the series, supplier and
                        // reception date columns after it are optional.
                        if (xls.GetCellValue(i, 35) != null)
                        {
                            Lote = xls.GetCellValue(i, 35).ToString();
                            ContadorColumnaVacia=0;
                        }                    
                        else
                        {
                            Lote = "";
                            xls.SetCellValue(i, Columna, "El lote es un campo obligatorio");
                            ColumnaError = 1;
                            Fecha_inicio = 1;
                        }

                        // Series values in columns 36 to 38 are cleared when blank and then sent
                        // as NULL.
                        if (xls.GetCellValue(i, 36) != null)
                        {
                            Serie = xls.GetCellValue(i, 36).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            Serie = "";
                        }

                        if (xls.GetCellValue(i, 37) != null)
                        {
                            SerieFabrica = xls.GetCellValue(i, 37).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            SerieFabrica = "";
                        }
                        if (xls.GetCellValue(i, 38) != null)
                        {
                            SerieKit = xls.GetCellValue(i, 38).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            SerieKit = "";
                        }
                        if (xls.GetCellValue(i, 39) != null)
                        {
                            Proveedor = xls.GetCellValue(i, 39).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            Proveedor = "";
                        }
                        // The reception date, like the other cells, is passed as the text of the
                        // cell value, with no date conversion in this method.
                        if (xls.GetCellValue(i, 40) != null)
                        {
                            FechaRecepcion = xls.GetCellValue(i, 40).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            FechaRecepcion = "";
                        }

                        if (xls.GetCellValue(i, 41) != null)
                        {
                            IncidenciaOrden = xls.GetCellValue(i, 41).ToString();
                            ContadorColumnaVacia=0;
                        }
                        else
                        {
                            IncidenciaOrden = "";
                        }

                        // CorreoDestinatario is a class member rather than a local. Unlike the
                        // other values, a blank cell here is sent as an empty quoted string, not
                        // NULL.
                        if (xls.GetCellValue(i, 42) != null)
                        {
                            CorreoDestinatario = xls.GetCellValue(i, 42).ToString();
                        }
                        else
                        {
                            CorreoDestinatario = "";
                        }
                        // Only rows with every required cell present are staged. A skipped row
                        // already set ColumnaError to 1, so later rows are still staged but the
                        // whole transaction is rolled back at the end.
                        if (Fecha_inicio == 0)
                        {
                            // Each value is trimmed; an empty result is sent as NULL, otherwise it
                            // is wrapped in single quotes with inner quotes doubled. For example,
                            // a cell holding " a'b " becomes 'a''b', and a blank Pais becomes
                            // NULL. ImpSal_LineaExcel carries sheet row i so later results can be
                            // written back to the right line.
                            oData.Sentencia =
                               " execute sp_MELVIFEN_ImpSal"
                            + " @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : ("'" + IDPersona.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ProcedimientoAlmacen = " + (ProAlmacen.ToString().Trim().Length == 0 ? "NULL" : ("'" + ProAlmacen.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ProcedimientoDistribucion = " + (ProDistribucion.ToString().Trim().Length == 0 ? "NULL" : ("'" + ProDistribucion.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_Almacen = " + (ClaveAlmacenOrigen.ToString().Trim().Length == 0 ? "NULL" : ("'" + ClaveAlmacenOrigen.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_AlmacenLDD = " + (ClaveAlmacenDestino.ToString().Trim().Length == 0 ? "NULL" : ("'" + ClaveAlmacenDestino.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_Transportista = " + (Transportista.ToString().Trim().Length == 0 ? "NULL" : ("'" + Transportista.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_EntidadNegocioClienteOrigen = " + (EntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : ("'" + EntidadOrigen.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_EntidadNegocioDireccionOrigen = " + (DirEntregaOrigen.ToString().Trim().Length == 0 ? "NULL" : ("'" + DirEntregaOrigen.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_EntidadNegocioClienteDestino = " + (EntidadDestino.ToString().Trim().Length == 0 ? "NULL" : ("'" + EntidadDestino.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_EntidadNegocioDireccionDestino = " + (DirEntregaDestino.ToString().Trim().Length == 0 ? "NULL" : ("'" + DirEntregaDestino.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_Pais = " + (Pais.ToString().Trim().Length == 0 ? "NULL" : ("'" + Pais.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_Estado = " + (Estado.ToString().Trim().Length == 0 ? "NULL" : ("'" + Estado.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_DelegacionMunicipio = " + (Municipio.ToString().Trim().Length == 0 ? "NULL" : ("'" + Municipio.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Referencia = " + (Referencia.ToString().Trim().Length == 0 ? "NULL" : ("'" + Referencia.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Pedido = " + (Pedido.ToString().Trim().Length == 0 ? "NULL" : ("'" + Pedido.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : ("'" + Guia.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : ("'" + Colonia.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : ("'" + Calle.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : ("'" + Numero.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : ("'" + CP.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : ("'" + Telefono.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : ("'" + Email.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : ("'" + Contacto.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : ("'" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : ("'" + FechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : ("'" + FechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : ("'" + Observaciones.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_Vehiculo = " + (Vehiculo.ToString().Trim().Length == 0 ? "NULL" : ("'" + Vehiculo.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : ("'" + ClaveProducto.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : ("'" + PO.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_SalesOrder = " + (SalesOrder.ToString().Trim().Length == 0 ? "NULL" : ("'" + SalesOrder.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Cantidad = " + (Cantidad.ToString().Trim().Length == 0 ? "NULL" : ("'" + Cantidad.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : ("'" + Tarima.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : ("'" + Lote.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : ("'" + Serie.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_SerieFabrica = " + (SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : ("'" + SerieFabrica.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : ("'" + SerieKit.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ID_Proveedor = " + (Proveedor.ToString().Trim().Length == 0 ? "NULL" : ("'" + Proveedor.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_FechaRecepcion = " + (FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : ("'" + FechaRecepcion.ToString().Trim().Replace("'", "''") + "'"))
                            + ", @ImpSal_LineaExcel = '" + i
                            + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''")
                            + "', @ID_IncidenciaOrdenEmbarque = " + ((IncidenciaOrden != null && IncidenciaOrden.Trim().Length > 0) ? "'" + IncidenciaOrden.Trim().Replace("'", "''") + "'" : "NULL")
                            + ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";

                            // The first result row reports the outcome. An error column equal to
                            // "0" means the row was staged; anything else puts DescripcionError in
                            // the row's status cell and marks the file as failed.
                            result = oData.GetData(connection, transaction);
                            if (result.Tables[0].Rows.Count > 0)
                            {
                                if (result.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, Columna, "Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, Columna, "No se Procesaron los Datos:"+result.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    ColumnaError = 1;
                                }
                            }
                            else
                            {
                                // A result with no rows at all is also treated as a failure of
                                // this line.
                                xls.SetCellValue(i, Columna, "Error al procesar los datos");
                                ColumnaError = 1;
                                Fecha_inicio = 1;
                            }
                        }
                    }
                }
                // Generation runs only if every non-empty row passed both the cell checks and
                // sp_MELVIFEN_ImpSal, so one bad row blocks the whole file.
                if (ColumnaError == 0)
                {
                    // The file name passed here is the same value each staged row carries in
                    // ImpSal_Archivo.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'"+fileName.ToString().Trim().Replace("'", "''")+"'";
                    result = oData.GetData(connection,transaction);
                    // An empty result from the generation procedure is treated as failure in the
                    // else branch below.
                    if (result.Tables[0].Rows.Count > 0)
                    {
                        // After generation, a non-null ImpSal_Consumo on a staged row of this file
                        // is read as a message for that row. The read uses the same transaction,
                        // so it sees the uncommitted rows written above.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        DataSet rs = oData.GetData(connection,transaction);
                        if (rs.Tables[0].Rows.Count > 0)
                        {

                            foreach (DataRow row in rs.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the sheet row number sent earlier, and
                                // int.Parse turns it back into the row whose status cell receives
                                // the message. For example, a stored 7 writes into row 7, column
                                // 50.
                                xls.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), Columna, row["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Any such message rolls back the staged rows and whatever generation
                            // produced. The log is saved after the connection closes because
                            // saving only touches the workbook.
                            transaction.Rollback();
                            connection.Close();

                            xls.SetCellValue(1, Columna, "No se Genero las Salidas");
                            ColumnaError = 1;
                            xls.Save(@"c:\tmp\log_" + fileName);
                        }
                        else
                        {
                            // With no messages, the log is saved before the commit; the commit is
                            // the only point where the import becomes permanent.
                            xls.SetCellValue(1, Columna, "Se generaron las Salidas");
                            xls.Save(@"c:\tmp\log_" + fileName);
                            transaction.Commit();
                            connection.Close();

                        }
                    }
                    else
                    {
                        // ColumnaError is set here so the method returns false even though every
                        // row was staged.
                        xls.SetCellValue(1, Columna, "No se generaron las salidas");
                        ColumnaError = 1;
                        xls.Save(@"c:\tmp\log_" + fileName);
                        transaction.Rollback();
                        connection.Close();
                    }
                }
                else
                {
                    // Reached when any row failed; nothing from this upload is kept, and each
                    // row's status cell already says which rows failed.
                    transaction.Rollback();
                    xls.SetCellValue(1, Columna, "No se Realizaron la salidas");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    connection.Close();

                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, and the last statement assigned to
                // oData.Sentencia goes to the next column. The log then shows which SQL was set
                // when the failure happened.
                xls.SetCellValue(1, Columna, ex.ToString());
                xls.SetCellValue(1, Columna + 1, oData.Sentencia.ToString());
                transaction.Rollback();
                connection.Close();
                xls.Save(@"c:\tmp\log_" + fileName);
                return false;  
            
            
            }
        }
        // With a file, this is true only on the commit path; with no file, it is true because
        // nothing set ColumnaError.
        return ColumnaError == 0;

    }
}
