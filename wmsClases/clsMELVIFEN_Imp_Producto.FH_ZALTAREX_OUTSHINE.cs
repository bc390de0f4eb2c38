/*
 * Imports product records from an uploaded spreadsheet into the database inside one transaction,
 * and writes a per-row status log workbook next to the upload. The uploaded file is saved to a
 * fixed temporary folder and rejected if its name is already recorded in the import table. Each
 * data row is staged through sp_MELVIFEN_ImportacionProducto in mode 0. Mode 1 then finalizes the
 * whole file. Rows the database flags in impP_Consumo have their messages copied into column 40 of
 * the log. Work is committed only when every step succeeds; otherwise it is rolled back. In every
 * case the connection is closed.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using FlexCel.Core;
using System.Data.SqlTypes; 
using FlexCel.Report;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
/// <summary>
/// Description of clsMELVIFEN_Imp_Producto.
/// </summary>
public partial class clsMELVIFEN_Imp_Producto:clsMELVIFEN_ClaseBase
{
	#region Métodos
	
	/// <summary>
	/// Reads the uploaded workbook and sends its rows to the database, returning false on any
	/// rejection or failure and true after a commit. When fuLEnt holds no file, the method rolls
	/// back, closes the connection and still returns true, so callers cannot tell that case from
	/// success by the result alone. Of the parameters, only servidorpro, Entidad, IDPersona and
	/// fuLEnt are read here; the method has no try/finally, so each exit path closes the connection
	/// itself.
	/// </summary>
	public bool importaProductoFH_ZALTAREX_OUTSHINE(
		string Server_MapPath,string IDPersona, AsyncFileUpload fuLEnt,  
		System.Web.UI.Page oPagina, string Entidad,int id_entidad, 
		string almacen,string servidorpro){//almacen le podemos mandar una cadena vacia
		// Per-row cell values, reassigned for each sheet row; empty cells become "" so every
		// stored-procedure argument is a quoted string.
		string sClaveFabricante="";
		string sClaveInterna="";
		string sClaveAlterna="";
		string sClaveLineaMELVIFEN="";
		string sClasificacion="";
		string sClaveProveedorPri="";
		string sClaveProveedorSec="";
		string sCodigoBarras="";
		string sCodigoEAN="";
		string sCodigoUPC="";
		string sDescripcionIngles="";
		string sProveedorArancel="";
		string sProveedorMandarina="";
		string sFraccionArancel="";
		string sTipoProducto="";
		string sDesCorta="";
		string sDescLarga="";
		string sTallaProducto="";
		string sPeso="";
		string sAlto="";
		string sLargo="";
		string sAncho="";
		string sUnidadva="";
		string scatMarcaid="";
		string scatUnidadPade="";
		string scomisionAgente="";
		string scatUsoCFDi="";
		string scatTipoFactor="";
		string scatTipoCartera="";
		string scatExportacion="";
		string scatZonaVigenciaPrecios="";
		string scatTipoProducto="";
		string scatClaveProductoSat="";
		string scatEstadoProducto="";
		string scatOrigenFraccion="";
		string scatImportacionTemporal="";
		string scatTipoCampana="";
		string scatClientePonderacion="";
		// Row-level flag: reset to 0 for each row and set to 1 when the required key in column 1
		// is missing.
		int proce=0;
		// File-level flag: stays 0 only if every row was stored; any row failure sets it to 1, and
		// the finalize step is then skipped.
		int intSalida=0;
		System.Data.DataSet dsCarga=new System.Data.DataSet();//creamos el dataset
		// Upload folder; the file name is appended below, and logs are written in the same folder
		// with a "log_" prefix.
		string sRutaCargaArchivo="c:\\tmp\\";
		System.Data.IDbConnection odbConnection;
		System.Data.IDbTransaction oTran;
		FlexCel.XlsAdapter.XlsFile flxlPartidas;
		int bIndice;

		//conectamos a la db
		str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
		// The connection and transaction opened here are shared by every query below, so the
		// duplicate check, row staging and finalize step are all covered by one commit or
		// rollback.
		odbConnection=new SqlConnection(str_cnx);
		odbConnection.Open();
		
		//abrimos la transaccion
		oTran=odbConnection.BeginTransaction();
		
		//validamos que exista el archivo
		if (fuLEnt.HasFile) {
			string sNombreAr=fuLEnt.FileName;
			sRutaCargaArchivo=sRutaCargaArchivo+sNombreAr;
			// SaveAs runs before the duplicate check, so an earlier upload with the same name is
			// overwritten on disk even when the import is then rejected.
			fuLEnt.SaveAs(sRutaCargaArchivo);
			
			//definimos los archivos excel
			flxlPartidas=new FlexCel.XlsAdapter.XlsFile(true);
			//regresamos a la transaccion iniciada en el dataset
			oData.Sentencia="select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='"+fn_EscapaComillas(sNombreAr.ToString().Trim())+"'";
			DataSet datReporte=oData.GetData(odbConnection,oTran);
			// For a rejected duplicate such as "prod.xlsx", the message goes to row 1, column 40,
			// and the workbook is saved as "log_prod.xlsx".
			if(int.Parse(datReporte.Tables[0].Rows[0]["Count"].ToString())>0){
				((FlexCel.Core.ExcelFile)flxlPartidas).Open("c:\\tmp\\"+sNombreAr);
				((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"Anteriormente ya fue procesado este archivo");
				((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
				oTran.Rollback();
				odbConnection.Close();
				return false;
			}
			try{
				((FlexCel.Core.ExcelFile)flxlPartidas).Open("c:\\tmp\\"+sNombreAr);
					
				// Header check: only cell A1 must read exactly "Clave Producto"; the other header
				// cells are not checked.
				if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(1,1).ToString()!="Clave Producto"){
					((FlexCel.Core.ExcelFile)flxlPartidas).Open("c:\\tmp\\"+sNombreAr);
					((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"Archivo con formato incorrecto en la columna 1");
					((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
					oTran.Rollback();
					odbConnection.Close();
					return false;
				}
				// Row 1 is the header, so data runs from row 2 through the last used row reported
				// by RowCount.
				for (bIndice=2;bIndice<=((FlexCel.Core.ExcelFile)flxlPartidas).RowCount;bIndice++){
					proce=0;//inicializar la bandera principal validador de linea
					// Column 1 is the only required cell; a null value stops the loop at that row,
					// so rows below it are neither staged nor given a status.
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,1)!=null){
						sClaveInterna=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,1).ToString();
					}else{
						((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(bIndice,40,"Es necesario la Clave del producto (columna 1)");
						intSalida=1;
						proce=1;
						break;
					}
					// Columns 2 through 36 are optional; each null cell becomes an empty string,
					// and columns 37 to 39 are not read.
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,2)!=null){
						sClaveAlterna=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,2).ToString();
					}else{
						sClaveAlterna="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,3)!=null){
						sClaveLineaMELVIFEN=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,3).ToString();
					}else{
						sClaveLineaMELVIFEN="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,4)!=null){
						sClasificacion=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,4).ToString();
					}else{
						sClasificacion="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,5)!=null){
						sDescLarga=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,5).ToString();
					}else{
						sDescLarga="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,6)!=null){
						sDesCorta=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,6).ToString();
					}else{
						sDesCorta="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,7)!=null){
						sClaveFabricante=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,7).ToString();
					}else{
						sClaveFabricante="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,8)!=null){
						sClaveProveedorPri=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,8).ToString();
					}else{
						sClaveProveedorPri="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,9)!=null){
						sClaveProveedorSec=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,9).ToString();
					}else{
						sClaveProveedorSec="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,10)!=null){
						sCodigoBarras=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,10).ToString();
					}else{
						sCodigoBarras="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,11)!=null){
						sCodigoEAN=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,11).ToString();
					}else{
						sCodigoEAN="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,12)!=null){
						sCodigoUPC=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,12).ToString();
					}else{
						sCodigoUPC="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,13)!=null){
						sDescripcionIngles=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,13).ToString();
					}else{
						sDescripcionIngles="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,14)!=null){
						sProveedorArancel=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,14).ToString();
					}else{
						sProveedorArancel="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,15)!=null){
						sProveedorMandarina=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,15).ToString();
					}else{
						sProveedorMandarina="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,16)!=null){
						sFraccionArancel=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,16).ToString();
					}else{
						sFraccionArancel="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,17)!=null){
						sTipoProducto=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,17).ToString();
					}else{
						sTipoProducto="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,18)!=null){
						sTallaProducto=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,18).ToString();
					}else{
						sTallaProducto="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,19)!=null){
						sPeso=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,19).ToString();
					}else{
						sPeso="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,20)!=null){
						sAlto=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,20).ToString();
					}else{
						sAlto="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,21)!=null){
						sLargo=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,21).ToString();
					}else{
						sLargo="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,22)!=null){
						sAncho=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,22).ToString();
					}else{
						sAncho="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,23)!=null){
						sUnidadva=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,23).ToString();
					}else{
						sUnidadva="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,24)!=null){
						scatMarcaid=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,24).ToString();
					}else{
						scatMarcaid="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,25)!=null){
						scatUnidadPade=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,25).ToString();
					}else{
						scatUnidadPade="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,26)!=null){
						scomisionAgente=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,26).ToString();
					}else{
						scomisionAgente="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,27)!=null){
						scatUsoCFDi=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,27).ToString();
					}else{
						scatUsoCFDi="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,28)!=null){
						scatTipoFactor=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,28).ToString();
					}else{
						scatTipoFactor="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,29)!=null){
						scatTipoCartera=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,29).ToString();
					}else{
						scatTipoCartera="";
					}
					
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,30)!=null){
						scatExportacion=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,30).ToString();
					}else{
						scatExportacion="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,31)!=null){
						scatZonaVigenciaPrecios=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,31).ToString();
					}else{
						scatZonaVigenciaPrecios="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,32)!=null){
						scatTipoProducto=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,32).ToString();
					}else{
						scatTipoProducto="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,33)!=null){
						scatClaveProductoSat=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,33).ToString();
					}else{
						scatClaveProductoSat="";
					}
					
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,34)!=null){
						scatOrigenFraccion=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,34).ToString();
					}else{
						scatOrigenFraccion="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,35)!=null){
						scatImportacionTemporal=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,35).ToString();
					}else{
						scatImportacionTemporal="";
					}
					if(((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,36)!=null){
						scatTipoCampana=((FlexCel.Core.ExcelFile)flxlPartidas).GetCellValue(bIndice,36).ToString();
					}else{
						scatTipoCampana="";
					}
					// Reached only when column 1 had a value, because the missing-key path leaves
					// the loop with break before this check.
					if(proce==0){//no hubo error de validacion en los campos
						// Mode 0 stages one row. Arguments follow the procedure's positional
						// order, not the sheet's column order (for example the short description
						// from column 6 comes before the long one from column 5), so any edit must
						// keep both sides aligned. Every value is trimmed and has its quotes
						// doubled, and the sheet row number bIndice is passed last.
						oData.Sentencia=@"execute sp_MELVIFEN_ImportacionProducto 0,'"+fn_EscapaComillas(sNombreAr.ToString().Trim())+"','"+fn_EscapaComillas(IDPersona)+"','"
							+fn_EscapaComillas(sDesCorta.Trim())+"','"+fn_EscapaComillas(sClaveProveedorPri.Trim())+"','"+fn_EscapaComillas(sDescLarga.Trim())+"','"
							+fn_EscapaComillas(sClaveFabricante.Trim())+"','"+fn_EscapaComillas(sClaveProveedorSec.Trim())+"','"+fn_EscapaComillas(sDescripcionIngles.Trim())+"','"
							+fn_EscapaComillas(sCodigoUPC.Trim())+"','"+fn_EscapaComillas(sCodigoBarras.Trim())+"','"+fn_EscapaComillas(sCodigoEAN.Trim())+"','"
							+fn_EscapaComillas(sClasificacion.Trim())+"','"+fn_EscapaComillas(sClaveInterna.Trim())+"','"+fn_EscapaComillas(sClaveAlterna.Trim())+"','"
							+fn_EscapaComillas(sClaveLineaMELVIFEN.Trim())+"','"+fn_EscapaComillas(sProveedorArancel.Trim())+"','"+fn_EscapaComillas(sProveedorMandarina.Trim())+"','"
							+fn_EscapaComillas(sFraccionArancel.Trim())+"','"+fn_EscapaComillas(scatUnidadPade.Trim())+"','"+fn_EscapaComillas(sTipoProducto.Trim())+"','"
							+fn_EscapaComillas(sTallaProducto.Trim())+"','"+fn_EscapaComillas(sPeso.Trim())+"','"+fn_EscapaComillas(sAlto.Trim())+"','"
							+fn_EscapaComillas(sLargo.Trim())+"','"+fn_EscapaComillas(sAncho.Trim())+"','"+fn_EscapaComillas(sUnidadva.Trim())+"','"
							+fn_EscapaComillas(scatMarcaid.Trim())+"','"+fn_EscapaComillas(scatTipoFactor.Trim())+"','"+fn_EscapaComillas(scatUsoCFDi.Trim())+"','"
							+fn_EscapaComillas(scomisionAgente.Trim())+"','"+fn_EscapaComillas(scatTipoCartera.Trim())+"','"+fn_EscapaComillas(scatEstadoProducto.Trim())+"','"
							+fn_EscapaComillas(scatClientePonderacion.Trim())+"','"+fn_EscapaComillas(scatTipoProducto.Trim())+"','"+fn_EscapaComillas(scatClaveProductoSat.Trim())+"','"
							+fn_EscapaComillas(scatExportacion.Trim())+"','"+fn_EscapaComillas(scatZonaVigenciaPrecios.Trim())+"','"
							+fn_EscapaComillas(scatOrigenFraccion.Trim())+"','"+fn_EscapaComillas(scatImportacionTemporal.Trim())+"','"+fn_EscapaComillas(scatTipoCampana.Trim())+"','"
							+bIndice+"'";
						// The procedure must return a result set whose first row has an "error"
						// column; "0" means the row was accepted.
						dsCarga=oData.GetData(odbConnection,oTran);
						if(dsCarga.Tables[0].Rows.Count>0){
							// A rejected or empty result marks only this row in column 40 and sets
							// intSalida, but the loop keeps going so every later row still gets
							// its own status.
							if(dsCarga.Tables[0].Rows[0]["error"].ToString()=="0"){
								((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(bIndice,40,"Datos Procesados");
							}else{
								((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(bIndice,40,"No se Procesaron los Datos");
								intSalida=1;
							}
						}else{
							((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(bIndice,40,"No se guardaron los Datos");
							intSalida=1;
						}
					}
				}
				// Finalization (mode 1) runs only when all rows were staged; otherwise the log is
				// saved and everything is rolled back.
				if(intSalida==0){
					// Mode 1 takes only the file name and the person, so it works on all rows
					// staged under this file name in this transaction.
					oData.Sentencia=@"execute sp_MELVIFEN_ImportacionProducto 1,'"+fn_EscapaComillas(sNombreAr.ToString().Trim())+"','"+fn_EscapaComillas(IDPersona)+"'";
					dsCarga=oData.GetData(odbConnection,oTran);
					if(dsCarga.Tables[0].Rows.Count>0){
						// Even when finalize reports "0", the rows with a non-null impP_Consumo
						// decide the outcome. Any such row makes the whole import fail and roll
						// back.
						if(dsCarga.Tables[0].Rows[0]["error"].ToString()=="0")
						{
							// impP_lineaExcel is parsed as a sheet row number, so each message in
							// impP_Consumo lands in column 40 of the row it came from, for example
							// a value of 7 writes to row 7.
							oData.Sentencia="select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='"+fn_EscapaComillas(sNombreAr.ToString())+"' and impP_Consumo is not null";
							DataSet datosTabla=oData.GetData(odbConnection,oTran);
							if(datosTabla.Tables[0].Rows.Count>0)
							{
								foreach(DataRow row in datosTabla.Tables[0].Rows)
								{
									((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()),40,row["impP_Consumo"].ToString().Trim());
								}
								
								// The rollback also removes this file's staged rows, so the same
								// file name can be uploaded again after it is corrected.
								oTran.Rollback();
								odbConnection.Close();
								((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"No se generaron los productos");
								((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
								return false;
							}
							else
							{
								((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"Se generaron los productos");
								// Commit only when finalize reports "0" and no row carries an
								// impP_Consumo message; the method then returns true.
								oTran.Commit();
								odbConnection.Close();
								((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
							}
						}
						else
						{
							// Finalize reported an error, and the per-row messages are still
							// collected so the log shows which rows caused it.
							oData.Sentencia="select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='"+fn_EscapaComillas(sNombreAr.ToString())+"' and impP_Consumo is not null";
							DataSet datosTabla=oData.GetData(odbConnection,oTran);
							if(datosTabla.Tables[0].Rows.Count>0)
							{
								foreach(DataRow row in datosTabla.Tables[0].Rows)
								{
									((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()),40,row["impP_Consumo"].ToString().Trim());
								}
								
								oTran.Rollback();
								odbConnection.Close();
								((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"No se generaron los productos");
								((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
								return false;
							}
							else
							{
								// With an error and no row messages, only the row 1 notice
								// explains the failure.
								oTran.Rollback();
								((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"No se generaron los productos");
								((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
								odbConnection.Close();
								return false;
							}
						}
					}
					else
					{
						// An empty result from the finalize call is treated as a procedure
						// failure.
						oTran.Rollback();
						((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"Error al correr el sp_MELVIFEN_ImportacionProducto");
						((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
						odbConnection.Close();
						return false;
					}
				}
				else
				{
					((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
					// Row statuses were already written during the loop, so this log shows column
					// 40 messages for each processed row.
					oTran.Rollback();
					odbConnection.Close();
					return false;
				}
			}catch(Exception error){
				((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,error.ToString());
				((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,41,oData.Sentencia.ToString());
				((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
				// On any exception, the error text goes to row 1, column 40, and the last SQL sent
				// goes to column 41, which makes it possible to see which statement failed.
				oTran.Rollback();
				odbConnection.Close();
				((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+sNombreAr);
				return false;
			}
		}else{
			// No uploaded file: the transaction opened above is discarded, and nothing is read or
			// logged.
			oTran.Rollback();
			odbConnection.Close();
		}
		return true;
	}	
	
	#endregion Métodos
	
	/// <summary>
	/// Doubles each single quote so that a value can sit inside a T-SQL string literal, for example
	/// O'Neil becomes O''Neil. A null input is returned as null.
	/// </summary>
	private static string fn_EscapaComillas(string sValor)
	{
		if(sValor==null){
			return sValor;
		}
		return sValor.Replace("'","''");
	}
	
	/// <summary>
	/// Repeats the finalize-and-report sequence of the import method but works on class fields
	/// (fileName, dsImp, odbConnection, oTran, flxlPartidas, proce) instead of locals. Those fields
	/// must already hold an open connection, a live transaction and an opened workbook before it is
	/// called. It returns nothing; callers read proce afterwards, which is set to 1 on every
	/// failure path and left unchanged on commit.
	/// </summary>
	private void ExportaDatosATablaProductos(string IDPersona)
    {
		// Proce equal to 0 means staging had no failures; any other value only saves the log and
		// rolls back.
		if(proce==0){
			oData.Sentencia=@"execute sp_MELVIFEN_ImportacionProducto 1,'"+fn_EscapaComillas(fileName.ToString().Trim())+"','"+fn_EscapaComillas(IDPersona)+"'";
			dsImp=oData.GetData(odbConnection,oTran);
			if(dsImp.Tables[0].Rows.Count>0){
				if(dsImp.Tables[0].Rows[0]["error"].ToString()=="0")
				{
					oData.Sentencia="select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='"+fn_EscapaComillas(fileName.ToString())+"' and impP_Consumo is not null";
					DataSet datosTabla=oData.GetData(odbConnection,oTran);
					if(datosTabla.Tables[0].Rows.Count>0)
					{
						foreach(DataRow row in datosTabla.Tables[0].Rows)
						{
							((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()),40,row["impP_Consumo"].ToString().Trim());
						}
						
						// Row-level messages from impP_Consumo fail the whole file, as in the
						// import method, and the failure is signalled through proce instead of a
						// return value.
						proce=1;
						oTran.Rollback();
						odbConnection.Close();
						((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"No se generaron los productos");
						((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+fileName);
					}
					else
					{
						((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"Se generaron los productos");
						// Success path: proce keeps its value of 0, and the transaction is
						// committed before the log is saved.
						oTran.Commit();
						odbConnection.Close();
						((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+fileName);
					}
				}
				else
				{
					oData.Sentencia="select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='"+fn_EscapaComillas(fileName.ToString())+"' and impP_Consumo is not null";
					DataSet datosTabla=oData.GetData(odbConnection,oTran);
					if(datosTabla.Tables[0].Rows.Count>0)
					{
						foreach(DataRow row in datosTabla.Tables[0].Rows)
						{
							((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()),40,row["impP_Consumo"].ToString().Trim());
						}
						
						proce=1;
						oTran.Rollback();
						odbConnection.Close();
						((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"No se generaron los productos");
						((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+fileName);
					}
					else
					{
						// Finalize error with no per-row messages: the log carries only the row 1
						// notice.
						proce=1;
						oTran.Rollback();
						((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"No se generaron los productos");
						((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+fileName);
						odbConnection.Close();
					}
				}
			}
			else
			{
				// An empty result set from the finalize call means the procedure gave no status,
				// and this is handled as a failure.
				proce=1;
				oTran.Rollback();
				((FlexCel.Core.ExcelFile)flxlPartidas).SetCellValue(1,40,"Error al correr el sp_MELVIFEN_ImportacionProducto");
				((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+fileName);
				odbConnection.Close();
			}
		}
		else
		{
			((FlexCel.Core.ExcelFile)flxlPartidas).Save("c:\\tmp\\log_"+fileName);
			// Staging had already failed, so the log is saved with its existing row statuses
			// before the rollback.
			oTran.Rollback();
			odbConnection.Close();
		}
    }
}
