/*
 * Imports outbound orders from an uploaded Excel workbook into the database inside one SQL
 * transaction, and writes a status log back beside the upload. OrdenSalidaRALTEVIO_PIP saves the
 * upload under c:\tmp and refuses a file name already recorded in melvifen_importacionSal. It then
 * reads each data row from row 2, checks the required columns and stages valid rows through
 * sp_MELVIFEN_ImpSal. Only when every row staged cleanly does it call sp_MELVIFEN_GeneraImpSalida,
 * and it commits only if no staged row of the file then carries an ImpSal_Consumo message. Each
 * path that returns false rolls the whole transaction back and writes its messages into column 50
 * of a log_ copy of the workbook.
 */
#region
using System;
using System.Data.SqlClient;
using System.Data;
using AjaxControlToolkit;
#endregion

#region
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Web;
#endregion

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Returns false for a repeated file name, any row error, a failed generation step or an
    /// exception caught after the duplicate check. Returns true after a commit, and also when
    /// fuLEnt holds no file, in which case nothing is written. IDPersona is sent as NULL to the
    /// staging procedure when blank, but is always quoted when sent to the generation procedure.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_PIP(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // Per-row cell values. They live outside the loop, so a field that is never reassigned for
        // an empty cell keeps the previous row's value.
        string ProcedimientoAlmacen="";
        string ProcedimientoDistribucion="";
        string ReferenciaCruce="";
        string Pedido="";
        string FechaProduccion="";
		string ClaveAlmacen="";
		string ClaveAlmacenLDD="";
		string ClaveTransportista="";
		string EntidadClienteOrigen="";
		string ClaveDireccionOrigen="";
		string EntidadClienteDestino="";
		string ClaveDireccionDestino="";
		string Guia="";
		string ClaveTipoVehiculo="";
		string Pais="";
		string Estado="";
		string Delegacion="";
		string Calle="";
		string Colonia="";
		string Numero="";
		string CP="";
		string Telefono="";
		string Email="";
		string Contacto="";
		string FechaEmbarque="";
		string FechaCompromisoInicio="";
		string FechaCompromisoTermino="";
		string Observaciones="";
		string ClaveVehiculo="";
		string ClaveProducto="";
		string PO="";
		string SalesOrder="";
		string Cantidad="";
		string Tarima="";
		string Lote="";
		string Serie="";
		string SerieFabrica="";
		string SerieKit="";
		string ClaveProveedor="";
		string FechaRecepcion="";
		string IncidenciaOrdenEmbarque="";
		// File-wide failure flag. Once any row sets it to 1, the loop still finishes so every row
		// gets its status, but generation is skipped and the transaction is rolled back.
		int error = 0;
		DataSet dsDatosConsulta = new DataSet();
		// The upload is saved at this folder plus the bare file name, and the later Open calls
		// rebuild that same path literally.
		string TallerFile = @"c:\tmp\";
		// Per-row flag. It is reset at the top of each iteration and, when 1, stops that row from
		// being sent to the database.
		int ErrorFila=0;
		// Counts consecutive rows whose first cell is empty. Reading any non-empty cell in a row
		// resets it to 0.
		int cFilaVacia=0;
		// Column where each row's status message is written. Row 1 of this column receives the
		// file-level outcome, and the next column holds the failing SQL text after an exception.
		int colExit=50;
        // The connection string is rebuilt on every call from the trimmed server and entity names,
        // so each import can target a different database.
        str_cnx=DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

		SqlConnection conn = new SqlConnection(this.str_cnx);
		conn.Open();
		// The transaction starts before the upload is checked, which is why the no-file branch
		// below must still roll it back and close the connection.
		IDbTransaction _dbTran = (IDbTransaction)conn.BeginTransaction();
		if(fuLEnt.HasFile) 
		{
			// GetFileName drops any client-supplied directory part. The bare name is both the key
			// for the duplicate check and the ImpSal_Archivo value stored on every staged row.
			fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
			TallerFile=TallerFile + fileName;
			fuLEnt.SaveAs(TallerFile);
			FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
			// A file name counts as already imported if any staging row carries it, whatever that
			// earlier import's outcome was.
			oData.Sentencia="select * from melvifen_importacionSal where ImpSal_Archivo='"+EscaparSql(fileName.ToString().Trim())+"'";
			DataSet ds = oData.GetData(conn,_dbTran);
			if (ds.Tables[0].Rows.Count>0)
			{
				xls.Open("c:\\tmp\\"+fileName);
				// The duplicate notice goes into the header row, and the log is saved before
				// returning, so the user gets feedback without any row being read.
				xls.SetCellValue(1,colExit,"Anteriormente ya fue procesado este archivo");
				xls.Save("c:\\tmp\\log_" + fileName);
				_dbTran.Rollback();
				conn.Close();
				return false;
			}
			try
			{
				xls.Open("c:\\tmp\\"+fileName);
				// Row 1 is treated as a header. RowCount bounds the scan, but trailing blank rows
				// can end it earlier.
				for (int fila=2; fila<=xls.RowCount; fila++)
				{
					ErrorFila=0;
					// A row counts as blank only by its first column. Rows with values elsewhere
					// but an empty column 1 are counted as blank and never staged.
					if(xls.GetCellValue(fila,1)==null)
					{
						// The check comes before the increment, so ten blank rows in a row are
						// tolerated and the eleventh ends the scan. For example, with data on rows
						// 2 to 5 and nothing after, rows 6 to 15 raise the count to 10 and row 16
						// breaks.
						if(cFilaVacia==10)
						{
							break;
						}
						cFilaVacia=cFilaVacia+1;
					}
					else
                    {
					if (xls.GetCellValue(fila,1)!=null)
					{
						ProcedimientoAlmacen=xls.GetCellValue(fila,1).ToString();
						cFilaVacia=0;
					}
					else
					{
						// Required columns (1, 3, 6, 10 to 13, 26, 27, 30, 33, 35) share the one
						// status cell, so when several are missing only the last message written
						// stays visible.
						xls.SetCellValue(fila,colExit,"Es necesario la Clave de Servicio de Almacen");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,2)!=null)
					{
						ProcedimientoDistribucion=xls.GetCellValue(fila,2).ToString();
						cFilaVacia=0;
					}
					else
					{
						// Optional columns with an else branch are cleared when empty, so they
						// never carry the previous row's value into this row's call.
						ProcedimientoDistribucion="";
					}
					if (xls.GetCellValue(fila,3)!=null)
					{
						ReferenciaCruce=xls.GetCellValue(fila,3).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesario el numero de Referencia");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,4)!=null)
					{
						Pedido=xls.GetCellValue(fila,4).ToString();
						cFilaVacia=0;
					}
					else
					{
						Pedido="";
					}
					if (xls.GetCellValue(fila,5)!=null)
					{
						FechaProduccion=xls.GetCellValue(fila,5).ToString();
						cFilaVacia=0;
					}
					else
					{
						FechaProduccion="";
					}
					if (xls.GetCellValue(fila,6)!=null)
					{
						ClaveAlmacen=xls.GetCellValue(fila,6).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesario la clave de Almacen de Origen");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,7)!=null)
					{
						ClaveAlmacenLDD=xls.GetCellValue(fila,7).ToString();
						cFilaVacia=0;
					}
					else
					{
						ClaveAlmacenLDD="";
					}
					if (xls.GetCellValue(fila,8)!=null)
					{
						ClaveTransportista=xls.GetCellValue(fila,8).ToString();
						cFilaVacia=0;
					}
					else
					{
						ClaveTransportista="";
					}
					if (xls.GetCellValue(fila,9)!=null)
					{
						Guia=xls.GetCellValue(fila,9).ToString();
						cFilaVacia=0;
					}
					else
					{
						Guia="";
					}
					if (xls.GetCellValue(fila,10)!=null)
					{
						EntidadClienteOrigen=xls.GetCellValue(fila,10).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesario la Entidad Origen");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,11)!=null)
					{
						ClaveDireccionOrigen=xls.GetCellValue(fila,11).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesaria la Clave de Direccion de Entrega");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,12)!=null)
					{
						EntidadClienteDestino=xls.GetCellValue(fila,12).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesario la Entidad Destino");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,13)!=null)
					{
						ClaveDireccionDestino=xls.GetCellValue(fila,13).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesaria la Clave de Direccion de Entrega");
						error=1;
						ErrorFila=1;
					}
					// These optional fields have no else branch below, so they are cleared here
					// first. Otherwise an empty cell would silently reuse the prior row's value in
					// the stored procedure call.
					ClaveTipoVehiculo=""; Pais=""; Estado=""; Delegacion=""; Colonia=""; CP=""; Calle=""; Numero=""; Telefono=""; Email=""; Observaciones=""; PO=""; SalesOrder=""; Tarima="";
					if (xls.GetCellValue(fila,14)!=null)
					{
						ClaveTipoVehiculo=xls.GetCellValue(fila,14).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,15)!=null)
					{
						Pais=xls.GetCellValue(fila,15).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,16)!=null)
					{
						Estado=xls.GetCellValue(fila,16).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,17)!=null)
					{
						Delegacion=xls.GetCellValue(fila,17).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,18)!=null)
					{
						Colonia=xls.GetCellValue(fila,18).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,19)!=null)
					{
						CP=xls.GetCellValue(fila,19).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,20)!=null)
					{
						Calle=xls.GetCellValue(fila,20).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,21)!=null)
					{
						Numero=xls.GetCellValue(fila,21).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,22)!=null)
					{
						Telefono=xls.GetCellValue(fila,22).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,23)!=null)
					{
						Email=xls.GetCellValue(fila,23).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,24)!=null)
					{
						Contacto=xls.GetCellValue(fila,24).ToString();
						cFilaVacia=0;
					}
					else
					{
						Contacto="";
					}
					if (xls.GetCellValue(fila,25)!=null)
					{
						FechaEmbarque=xls.GetCellValue(fila,25).ToString();
						cFilaVacia=0;
					}
					else
					{
						FechaEmbarque="";
					}
					if (xls.GetCellValue(fila,26)!=null)
					{
						FechaCompromisoInicio=xls.GetCellValue(fila,26).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesaria la Fecha Compromiso Inicio");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,27)!=null)
					{
						FechaCompromisoTermino=xls.GetCellValue(fila,27).ToString();
						cFilaVacia=0;
					}
					else
					{
						FechaCompromisoTermino="";
						xls.SetCellValue(fila,colExit,"Es necesaria  la Fecha Compromiso termino");
						error=1;
						ErrorFila=1;
					}
					// Observaciones was cleared above, so an empty cell here is sent as NULL.
					if (xls.GetCellValue(fila,28)!=null)
					{
						Observaciones=xls.GetCellValue(fila,28).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,29)!=null)
					{
						ClaveVehiculo=xls.GetCellValue(fila,29).ToString();
						cFilaVacia=0;
					}
					else
					{
						ClaveVehiculo="";
					}
					if (xls.GetCellValue(fila,30)!=null)
					{
						ClaveProducto=xls.GetCellValue(fila,30).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesaria la Clave de Producto");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,31)!=null)
					{
						PO=xls.GetCellValue(fila,31).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,32)!=null)
					{
						SalesOrder=xls.GetCellValue(fila,32).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,33)!=null)
					{
						// Cantidad is passed to the procedure as text, and any numeric check is
						// left to the stored procedure.
						Cantidad=xls.GetCellValue(fila,33).ToString();
						cFilaVacia=0;
					}
					else
					{
						xls.SetCellValue(fila,colExit,"Es necesaria la Cantidad Solicitada");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,34)!=null)
					{
						Tarima=xls.GetCellValue(fila,34).ToString();
						cFilaVacia=0;
					}
					if (xls.GetCellValue(fila,35)!=null)
					{
						Lote=xls.GetCellValue(fila,35).ToString();
						cFilaVacia=0;
					}
					else
					{
						Lote="";
						xls.SetCellValue(fila,colExit,"El lote es un campo obligatorio");
						error=1;
						ErrorFila=1;
					}
					if (xls.GetCellValue(fila,36)!=null)
					{
						Serie=xls.GetCellValue(fila,36).ToString();
						cFilaVacia=0;
					}
					else
					{
						Serie="";
					}
					if (xls.GetCellValue(fila,37)!=null)
					{
						SerieFabrica=xls.GetCellValue(fila,37).ToString();
						cFilaVacia=0;
					}
					else
					{
						SerieFabrica="";
					}
					if (xls.GetCellValue(fila,38)!=null)
					{
						SerieKit=xls.GetCellValue(fila,38).ToString();
						cFilaVacia=0;
					}
					else
					{
						SerieKit="";
					}
					if (xls.GetCellValue(fila,39)!=null)
					{
						ClaveProveedor=xls.GetCellValue(fila,39).ToString();
						cFilaVacia=0;
					}
					else
					{
						ClaveProveedor="";
					}
					if (xls.GetCellValue(fila,40)!=null)
					{
						FechaRecepcion=xls.GetCellValue(fila,40).ToString();
						cFilaVacia=0;
					}
					else
					{
						FechaRecepcion="";
					}
					if (xls.GetCellValue(fila,41)!=null)
					{
						IncidenciaOrdenEmbarque=xls.GetCellValue(fila,41).ToString();
						cFilaVacia=0;
					}
					else
					{
						IncidenciaOrdenEmbarque="";
					}
                    // The recipient column does not reset the blank-row counter, so a row whose
                    // only value is here is still treated as blank.
                    if (xls.GetCellValue(fila, 42) != null)
                    {
                        CorreoDestinatario = xls.GetCellValue(fila, 42).ToString();
                    }
                    else
                    {
                        CorreoDestinatario = "";
                    }
                    // Only rows that passed every required-column check reach the database. Rows
                    // with missing data never hit the procedure, so their possibly stale field
                    // values are never used.
                    if (ErrorFila == 0)
					{
						// Each value is trimmed, and an empty result becomes the bare SQL literal
						// NULL, otherwise it is passed through EscaparSql and single-quoted. For
						// example, a Pedido of "  " goes as NULL while "A1 " goes as 'A1'. The
						// spreadsheet row number is passed as ImpSal_LineaExcel, so later results
						// can be written back to the right line. The recipient is always quoted,
						// even when empty.
						oData.Sentencia=" execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = "+(IDPersona.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(IDPersona.ToString().Trim()) + "'")+", @ProcedimientoAlmacen = "+(ProcedimientoAlmacen.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ProcedimientoAlmacen.ToString().Trim()) + "'")+", @ProcedimientoDistribucion = "+(ProcedimientoDistribucion.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ProcedimientoDistribucion.ToString().Trim()) + "'")+", @ID_Almacen = "+(ClaveAlmacen.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveAlmacen.ToString().Trim()) + "'")+", @ID_AlmacenLDD = "+(ClaveAlmacenLDD.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveAlmacenLDD.ToString().Trim()) + "'")+", @ID_Transportista = "+(ClaveTransportista.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveTransportista.ToString().Trim()) + "'")+", @ID_EntidadNegocioClienteOrigen = "+(EntidadClienteOrigen.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(EntidadClienteOrigen.ToString().Trim()) + "'")+", @ID_EntidadNegocioDireccionOrigen = "+(ClaveDireccionOrigen.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveDireccionOrigen.ToString().Trim()) + "'")+", @ID_EntidadNegocioClienteDestino = "+(EntidadClienteDestino.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(EntidadClienteDestino.ToString().Trim()) + "'")+", @ID_EntidadNegocioDireccionDestino = "+(ClaveDireccionDestino.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveDireccionDestino.ToString().Trim()) + "'")+", @ID_Pais = "+(Pais.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Pais.ToString().Trim()) + "'")+", @ID_Estado = "+(Estado.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Estado.ToString().Trim()) + "'")+", @ID_DelegacionMunicipio = "+(Delegacion.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Delegacion.ToString().Trim()) + "'")+", @ImpSal_Referencia = "+(ReferenciaCruce.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ReferenciaCruce.ToString().Trim()) + "'")+", @ImpSal_Pedido = "+(Pedido.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Pedido.ToString().Trim()) + "'")+", @ImpSal_Guia = "+(Guia.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Guia.ToString().Trim()) + "'")+", @ImpSal_Colonia = "+(Colonia.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Colonia.ToString().Trim()) + "'")+", @ImpSal_Calle = "+(Calle.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Calle.ToString().Trim()) + "'")+", @ImpSal_Numero = "+(Numero.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Numero.ToString().Trim()) + "'")+", @ImpSal_CP = "+(CP.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(CP.ToString().Trim()) + "'")+", @ImpSal_Telefono = "+(Telefono.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Telefono.ToString().Trim()) + "'")+", @ImpSal_Email = "+(Email.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Email.ToString().Trim()) + "'")+", @ImpSal_Contacto = "+(Contacto.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Contacto.ToString().Trim()) + "'")+", @ImpSal_FechaEmbarque = "+(FechaEmbarque.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(FechaEmbarque.ToString().Trim()) + "'")+", @ImpSal_FechaCompromisoInicio = "+(FechaCompromisoInicio.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(FechaCompromisoInicio.ToString().Trim()) + "'")+", @ImpSal_FechaCompromisoTermino = "+(FechaCompromisoTermino.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(FechaCompromisoTermino.ToString().Trim()) + "'")+", @ImpSal_Observaciones = "+(Observaciones.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Observaciones.ToString().Trim()) + "'")+", @ID_Vehiculo = "+(ClaveVehiculo.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveVehiculo.ToString().Trim()) + "'")+", @ImpSal_ClaveProducto = "+(ClaveProducto.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveProducto.ToString().Trim()) + "'")+", @ImpSal_PO = "+(PO.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(PO.ToString().Trim()) + "'")+", @ImpSal_SalesOrder = "+(SalesOrder.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(SalesOrder.ToString().Trim()) + "'")+", @ImpSal_Cantidad = "+(Cantidad.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Cantidad.ToString().Trim()) + "'")+", @ImpSal_Tarima = "+(Tarima.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Tarima.ToString().Trim()) + "'")+", @ImpSal_Lote = "+(Lote.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Lote.ToString().Trim()) + "'")+", @ImpSal_Serie = "+(Serie.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(Serie.ToString().Trim()) + "'")+", @ImpSal_SerieFabrica = "+(SerieFabrica.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(SerieFabrica.ToString().Trim()) + "'")+", @ImpSal_SerieKit = "+(SerieKit.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(SerieKit.ToString().Trim()) + "'")+", @ID_Proveedor  = "+(ClaveProveedor.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(ClaveProveedor.ToString().Trim()) + "'")+", @ImpSal_FechaRecepcion = "+(FechaRecepcion.ToString().Trim().Length==0?"NULL":"'" + EscaparSql(FechaRecepcion.ToString().Trim()) + "'")+", @ImpSal_LineaExcel = '" + fila + "', @ImpSal_Archivo = '"+EscaparSql(fileName.ToString().Trim())+"', @ID_IncidenciaOrdenEmbarque = "+(IncidenciaOrdenEmbarque!=null && IncidenciaOrdenEmbarque.Trim().Length>0?"'" + EscaparSql(IncidenciaOrdenEmbarque.Trim())+ "'":"NULL")+", @imp_CorreoDestinatario = '"+EscaparSql(CorreoDestinatario.ToString().Trim())+"'";
						// The call runs on the same connection and transaction as the earlier
						// work, so staged rows stay uncommitted until the final commit or
						// rollback.
						dsDatosConsulta=oData.GetData(conn,_dbTran);
						if (dsDatosConsulta.Tables[0].Rows.Count>0)
						{
							// Only the first result row is read. A procedure failure sets the
							// file-wide flag so generation is skipped, but the loop continues to
							// report the remaining rows.
							if (dsDatosConsulta.Tables[0].Rows[0]["error"].ToString()=="0")
							{
								xls.SetCellValue(fila,colExit,"Datos Procesados");
							}
							else
							{
								xls.SetCellValue(fila,colExit,"No se Procesaron los Datos:"+dsDatosConsulta.Tables[0].Rows[0]["DescripcionError"].ToString());
								error=1;
							}
						}
						else
						{
							// An empty result is treated as failure, because no success or error
							// code came back.
							xls.SetCellValue(fila,colExit,"Error al procesar los datos");
							error=1;
							ErrorFila=1;
						}
                    }   }
				}
				// Generation runs only if every processed row staged successfully.
				if (error==0)
				{
					// The generation step works from the rows staged under this file name within
					// the current transaction.
					oData.Sentencia="execute sp_MELVIFEN_GeneraImpSalida '"+EscaparSql(IDPersona.ToString())+"','"+EscaparSql(fileName.ToString().Trim())+"'";
					dsDatosConsulta=oData.GetData(conn,_dbTran);
					// An empty result from generation means failure, and everything staged is
					// rolled back.
					if (dsDatosConsulta.Tables[0].Rows.Count>0)
					{
						// Any staged row of this file that now has ImpSal_Consumo set is treated
						// as a problem, and its text becomes that row's status. with(nolock) does
						// not hide this transaction's own uncommitted rows.
						oData.Sentencia="select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='"+EscaparSql(fileName.ToString().Trim())+"'";
						dsDatosConsulta=oData.GetData(conn,_dbTran);
						if (dsDatosConsulta.Tables[0].Rows.Count>0)
						{
							foreach (DataRow row in dsDatosConsulta.Tables[0].Rows)
							{
								// ImpSal_LineaExcel holds the original spreadsheet row, so the
								// message lands beside the row it belongs to. A non-numeric value
								// would throw and end in the catch block.
								xls.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()),colExit,row["ImpSal_Consumo"].ToString().Trim());
							}
							// The rollback also discards every row staged during the loop, so a
							// file is either imported whole or not at all.
							_dbTran.Rollback();
							conn.Close();
							xls.SetCellValue(1,colExit,"No se Genero las Salidas");
							xls.Save("c:\\tmp\\log_" + fileName);
							return false;
						}
						else
						{
							// The log is saved before the commit. If the commit throws, the catch
							// block writes the exception to row 1 and saves the log again.
							xls.SetCellValue(1,colExit,"Se generaron las Salidas");
							xls.Save("c:\\tmp\\log_" + fileName);
							_dbTran.Commit();
							conn.Close();
						}
					}
					else
					{
						xls.SetCellValue(1,colExit,"No se generaron las salidas");
						xls.Save("c:\\tmp\\log_" + fileName);
						_dbTran.Rollback();
						conn.Close();
						return false;
					}
				}
				else
				{
					// Rollback undoes the rows that did stage. The per-row messages already
					// written show which lines failed and why.
					_dbTran.Rollback();
					xls.SetCellValue(1,colExit,"No se Realizaron la salidas");
					xls.Save("c:\\tmp\\log_" + fileName);
					conn.Close();
					return false;
				}
			}
			catch (Exception ex)
			{
				// The full exception text and the last SQL text built go into row 1. That SQL text
				// is the statement being run, or the last one run, when the failure happened.
				xls.SetCellValue(1,colExit,ex.ToString());
				xls.SetCellValue(1,colExit+1,oData.Sentencia.ToString());
				// The catch block covers only work after the duplicate check. Failures while
				// saving or opening the upload leave this method without rolling back here.
				_dbTran.Rollback();
				conn.Close();
				xls.Save("c:\\tmp\\log_" + fileName);
				return false;
			}
		}
		else
		{
			// With no uploaded file, the empty transaction is discarded and the method falls
			// through to return true.
			_dbTran.Rollback();
			conn.Close();
		}
		// Reached after a successful commit, or when there was no file to import.
		return true;
	}
}
