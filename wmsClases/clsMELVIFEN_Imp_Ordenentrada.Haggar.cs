/*
 * Imports an uploaded spreadsheet row by row into the warehouse database and then asks the
 * database to build an entry order from it, all inside one transaction. It follows the same
 * sequence as the HOLSTER import in this class. It opens a connection from servidorpro and
 * Entidad, saves the upload in c:\tmp, rejects a file name already in melvifen_importacioncab and
 * checks the A1 header. It then sends each accepted row to sp_MELVIFEN_importacionAsn, and only if
 * no row failed runs sp_MELVIFEN_GeneraOrdenEntradaImp. Text values pass through EscaparTextoSql
 * before going into SQL, status messages go to column 45, and the workbook is saved as a log_
 * copy.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
public partial class clsMELVIFEN_Imp_Ordenentrada:clsMELVIFEN_ClaseBase
{

	/// <summary>
	/// Returns exito, which is set only on the commit path, so every other outcome, including a
	/// missing upload, returns false. Server_MapPath, oPagina and id_entidad are not read, and
	/// almacen is overwritten by column 6 of each row.
	/// </summary>
	public bool OrdenDeEntradaArchivoHaggar(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
	{
		// Holds the values of the current row. Each optional column is reset to an empty string
		// when its cell is empty, so no value carries over between rows. print marks the current
		// row as invalid, and hayError marks the whole file.
		string nombre_archivo = "";
		string producto = "";
		string desc = "";
		string prov = "";
		string lote = "";
		string VFort = "";
		string codclas = "";
		string codtclas = "";
		string codreclas = "";
		string clas1 = "";
		string clas2 = "";
		string clas3 = "";
		string clas4 = "";
		string clas5 = "";
		string clas6 = "";
		string clas7 = "";
		string clas8 = "";
		string clas9 = "";
		string clas10 = "";
		string clas11 = "";
		string clas12 = "";
		string clas13 = "";
		string clas14 = "";
		string clas15 = "";
		string clas16 = "";
		string cantidad = "";
		string WMSLocation = "";
		string LPN = "";
		string CantLPN = "";
		string WOId = "";
		string xError = "";
		string pos_Mercancia = "";
		string ClaseCosto = "";
		string RescateTotal = "";
		string OReferencia = "";
		string TipoOrden = "";
		string Desprov = "";
		string destinatario = "";
		string UnidadCosto = "";
		string PDF = "";
		string DSGLN = "";
		string Clientes = "";
		int hayError = 0;
		int print = 0;
		bool exito = false;
		int numLinea = 0;
		DataSet oResultado = new DataSet();
		// Uploads are saved here under the client's file name, and logs are written beside them as
		// log_ plus that name.
		string PathTmp = "c:\\tmp\\";
		this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
		IDbConnection oConexion = new System.Data.SqlClient.SqlConnection(this.str_cnx);
		oConexion.Open();
		IDbTransaction tran = oConexion.BeginTransaction();
		if (fuLEnt.HasFile)
		{
			string nombreArchivo = fuLEnt.FileName;
			PathTmp += nombreArchivo;
			fuLEnt.SaveAs(PathTmp);
			ExcelFile xls = new XlsFile(true);
			// Duplicate guard: any existing row for this file name means it was imported before,
			// so the file is rejected before the sheet is read.
			this.oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + EscaparTextoSql(nombreArchivo.ToString().Trim()) + "'";
			DataSet oResultado2 = this.oData.GetData(oConexion, tran);
			if (oResultado2.Tables[0].Rows.Count > 0)
			{
				xls.Open("c:\\tmp\\" + nombreArchivo);
				xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
				xls.Save("c:\\tmp\\log_" + nombreArchivo);
				tran.Rollback();
				oConexion.Close();
				return false;
			}
			try
			{
				xls.Open("c:\\tmp\\" + nombreArchivo);
				// A1 must hold exactly this header text. If A1 is empty and GetCellValue returns
				// null, ToString throws and the catch below handles it.
				if (xls.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
				{
					xls.Open("c:\\tmp\\" + nombreArchivo);
					xls.SetCellValue(1, 45, "Archivo con formato incorrecto en la columna 1");
					xls.Save("c:\\tmp\\log_" + nombreArchivo);
					tran.Rollback();
					oConexion.Close();
					return false;
				}
				// Data starts on row 2 and runs to RowCount. There is no blank-row counter here,
				// so a row with an empty column 3 ends the loop through the break below and fails
				// the file. This includes a blank row inside RowCount.
				for (numLinea = 2; numLinea <= xls.RowCount; numLinea++)
				{
					print = 0;
					// Column 3 is checked first because a missing value ends the loop. The row is
					// flagged, hayError is set, and no later row is read or sent.
					if (xls.GetCellValue(numLinea, 3) != null)
					{
						desc = xls.GetCellValue(numLinea, 3).ToString();
					}
					else
					{
						xls.SetCellValue(numLinea, 45, "Es necesario la Referencia (columna 3)");
						hayError = 1;
						print = 1;
						break;
					}
					if (xls.GetCellValue(numLinea, 1) != null)
					{
						producto = xls.GetCellValue(numLinea, 1).ToString();
					}
					else
					{
						// The other mandatory columns (1, 6, 24, 28, 32 and 39) only flag the row.
						// They all write to the same cell (row, 45), so only the message of the
						// last missing column remains.
						xls.SetCellValue(numLinea, 45, "Es necesario la Clave de Servicio (columna 1)");
						hayError = 1;
						print = 1;
					}
					if (xls.GetCellValue(numLinea, 2) != null)
					{
						nombre_archivo = xls.GetCellValue(numLinea, 2).ToString();
					}
					else
					{
						nombre_archivo = "";
					}
					if (xls.GetCellValue(numLinea, 4) != null)
					{
						prov = xls.GetCellValue(numLinea, 4).ToString();
					}
					else
					{
						prov = "";
					}
					if (xls.GetCellValue(numLinea, 5) != null)
					{
						lote = xls.GetCellValue(numLinea, 5).ToString();
					}
					else
					{
						lote = "";
					}
					if (xls.GetCellValue(numLinea, 6) != null)
					{
						// The almacen parameter is reused for column 6, so the value sent to the
						// procedure comes from the sheet, not from the caller.
						almacen = xls.GetCellValue(numLinea, 6).ToString();
					}
					else
					{
						xls.SetCellValue(numLinea, 45, "Es necesario Clave Almacen (columna 6)");
						hayError = 1;
						print = 1;
					}
					if (xls.GetCellValue(numLinea, 7) != null)
					{
						VFort = xls.GetCellValue(numLinea, 7).ToString();
					}
					else
					{
						VFort = "";
					}
					if (xls.GetCellValue(numLinea, 8) != null)
					{
						codclas = xls.GetCellValue(numLinea, 8).ToString();
					}
					else
					{
						codclas = "";
					}
					if (xls.GetCellValue(numLinea, 9) != null)
					{
						codtclas = xls.GetCellValue(numLinea, 9).ToString();
					}
					else
					{
						codtclas = "";
					}
					if (xls.GetCellValue(numLinea, 10) != null)
					{
						codreclas = xls.GetCellValue(numLinea, 10).ToString();
					}
					else
					{
						codreclas = "";
					}
					if (xls.GetCellValue(numLinea, 11) != null)
					{
						clas1 = xls.GetCellValue(numLinea, 11).ToString();
					}
					else
					{
						clas1 = "";
					}
					if (xls.GetCellValue(numLinea, 12) != null)
					{
						clas2 = xls.GetCellValue(numLinea, 12).ToString();
					}
					else
					{
						clas2 = "";
					}
					if (xls.GetCellValue(numLinea, 13) != null)
					{
						clas3 = xls.GetCellValue(numLinea, 13).ToString();
					}
					else
					{
						clas3 = "";
					}
					if (xls.GetCellValue(numLinea, 14) != null)
					{
						clas4 = xls.GetCellValue(numLinea, 14).ToString();
					}
					else
					{
						clas4 = "";
					}
					if (xls.GetCellValue(numLinea, 15) != null)
					{
						clas5 = xls.GetCellValue(numLinea, 15).ToString();
					}
					else
					{
						clas5 = "";
					}
					if (xls.GetCellValue(numLinea, 16) != null)
					{
						clas6 = xls.GetCellValue(numLinea, 16).ToString();
					}
					else
					{
						clas6 = "";
					}
					if (xls.GetCellValue(numLinea, 17) != null)
					{
						clas7 = xls.GetCellValue(numLinea, 17).ToString();
					}
					else
					{
						clas7 = "";
					}
					if (xls.GetCellValue(numLinea, 18) != null)
					{
						clas8 = xls.GetCellValue(numLinea, 18).ToString();
					}
					else
					{
						clas8 = "";
					}
					if (xls.GetCellValue(numLinea, 19) != null)
					{
						clas9 = xls.GetCellValue(numLinea, 19).ToString();
					}
					else
					{
						clas9 = "";
					}
					if (xls.GetCellValue(numLinea, 20) != null)
					{
						clas10 = xls.GetCellValue(numLinea, 20).ToString();
					}
					else
					{
						clas10 = "";
					}
					if (xls.GetCellValue(numLinea, 21) != null)
					{
						clas11 = xls.GetCellValue(numLinea, 21).ToString();
					}
					else
					{
						clas11 = "";
					}
					if (xls.GetCellValue(numLinea, 22) != null)
					{
						clas12 = xls.GetCellValue(numLinea, 22).ToString();
					}
					else
					{
						clas12 = "";
					}
					if (xls.GetCellValue(numLinea, 23) != null)
					{
						ClaseCosto = xls.GetCellValue(numLinea, 23).ToString();
					}
					else
					{
						ClaseCosto = "";
					}
					if (xls.GetCellValue(numLinea, 24) != null)
					{
						clas13 = xls.GetCellValue(numLinea, 24).ToString();
					}
					else
					{
						xls.SetCellValue(numLinea, 45, "Es necesario Clave Producto (columna 24)");
						hayError = 1;
						print = 1;
					}
					if (xls.GetCellValue(numLinea, 25) != null)
					{
						clas14 = xls.GetCellValue(numLinea, 25).ToString();
					}
					else
					{
						clas14 = "";
					}
					if (xls.GetCellValue(numLinea, 26) != null)
					{
						clas15 = xls.GetCellValue(numLinea, 26).ToString();
					}
					else
					{
						clas15 = "";
					}
					if (xls.GetCellValue(numLinea, 27) != null)
					{
						clas16 = xls.GetCellValue(numLinea, 27).ToString();
					}
					else
					{
						clas16 = "";
					}
					if (xls.GetCellValue(numLinea, 28) != null)
					{
						RescateTotal = xls.GetCellValue(numLinea, 28).ToString();
					}
					else
					{

						xls.SetCellValue(numLinea, 45, "Es necesario unidad de medida del contenido por unidad (columna 28)");
						hayError = 1;
						print = 1;
					}
					if (xls.GetCellValue(numLinea, 29) != null)
					{
						cantidad = xls.GetCellValue(numLinea, 29).ToString();
					}
					else
					{
						cantidad = "";
					}
					if (xls.GetCellValue(numLinea, 30) != null)
					{
						LPN = xls.GetCellValue(numLinea, 30).ToString();
					}
					else
					{
						LPN = "";
					}
					if (xls.GetCellValue(numLinea, 31) != null)
					{
						CantLPN = xls.GetCellValue(numLinea, 31).ToString();
					}
					else
					{
						CantLPN = "";
					}
					if (xls.GetCellValue(numLinea, 32) != null)
					{
						WOId = xls.GetCellValue(numLinea, 32).ToString();
					}
					else
					{
						xls.SetCellValue(numLinea, 45, "Es necesario la cantidad mayor a 0 (columna 32)");
						hayError = 1;
						print = 1;
					}
					if (xls.GetCellValue(numLinea, 33) != null)
					{
						pos_Mercancia = xls.GetCellValue(numLinea, 33).ToString();
					}
					else
					{
						pos_Mercancia = "";
					}
					if (xls.GetCellValue(numLinea, 34) != null)
					{
						xError = xls.GetCellValue(numLinea, 34).ToString();
					}
					else
					{
						xError = "";
					}
					if (xls.GetCellValue(numLinea, 35) != null)
					{
						OReferencia = xls.GetCellValue(numLinea, 35).ToString();
					}
					else
					{
						OReferencia = "";
					}
					if (xls.GetCellValue(numLinea, 36) != null)
					{
						TipoOrden = xls.GetCellValue(numLinea, 36).ToString();
					}
					else
					{
						TipoOrden = "";
					}
					if (xls.GetCellValue(numLinea, 37) != null)
					{
						Desprov = xls.GetCellValue(numLinea, 37).ToString();
					}
					else
					{
						Desprov = "";
					}
					if (xls.GetCellValue(numLinea, 38) != null)
					{
						destinatario = xls.GetCellValue(numLinea, 38).ToString();
					}
					else
					{
						destinatario = "";
					}
					if (xls.GetCellValue(numLinea, 39) != null)
					{
						WMSLocation = xls.GetCellValue(numLinea, 39).ToString();
					}
					else
					{
						xls.SetCellValue(numLinea, 45, "La ubicacion es necesaria (columna 39)");
						hayError = 1;
						print = 1;
					}
					if (xls.GetCellValue(numLinea, 40) != null)
					{
						UnidadCosto = xls.GetCellValue(numLinea, 40).ToString();
					}
					else
					{
						UnidadCosto = "";
					}
					if (xls.GetCellValue(numLinea, 41) != null)
					{
						PDF = xls.GetCellValue(numLinea, 41).ToString();
					}
					else
					{
						PDF = "";
					}
					if (xls.GetCellValue(numLinea, 42) != null)
					{
						DSGLN = xls.GetCellValue(numLinea, 42).ToString();
					}
					else
					{
						DSGLN = "";
					}
					if (xls.GetCellValue(numLinea, 43) != null)
					{
						Clientes = xls.GetCellValue(numLinea, 43).ToString();
					}
					else
					{
						Clientes = "";
					}
					// Only rows with every mandatory cell filled are sent. Rows after a failed one
					// are still sent, but one failure means the whole transaction is rolled back
					// later.
					if (print == 0)
					{
						// The call is built in pieces on oData.Sentencia, and each dataAccess
						// local refers to the same oData object, so every line appends to one
						// statement. Arguments are positional: they start with IDPersona and end
						// with the sheet row number, file name, WOId, pos_Mercancia and xError,
						// each as a quoted literal.
						this.oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscaparTextoSql(IDPersona) + "','" + EscaparTextoSql(producto.ToString().Trim()) + "','" + EscaparTextoSql(desc.ToString().Trim()) + "','" + EscaparTextoSql(nombre_archivo.ToString().Trim()) + "','";
						DataAccess dataAccess = this.oData;
						dataAccess.Sentencia = dataAccess.Sentencia + EscaparTextoSql(prov) + "','" + EscaparTextoSql(lote) + "','" + EscaparTextoSql(almacen) + "','";
						DataAccess dataAccess2 = this.oData;
						dataAccess2.Sentencia = dataAccess2.Sentencia + EscaparTextoSql(VFort) + "','" + EscaparTextoSql(codclas) + "','" + EscaparTextoSql(codtclas) + "','";
						DataAccess dataAccess3 = this.oData;
						dataAccess3.Sentencia = dataAccess3.Sentencia + EscaparTextoSql(codreclas) + "','" + EscaparTextoSql(clas1) + "','" + EscaparTextoSql(clas2) + "','";
						DataAccess dataAccess4 = this.oData;
						dataAccess4.Sentencia = dataAccess4.Sentencia + EscaparTextoSql(clas3.ToString().Trim()) + "','" + EscaparTextoSql(clas4) + "','" + EscaparTextoSql(clas5) + "','" + EscaparTextoSql(clas6) + "','";
						DataAccess dataAccess5 = this.oData;
						dataAccess5.Sentencia = dataAccess5.Sentencia + EscaparTextoSql(clas7) + "','" + EscaparTextoSql(clas8) + "','" + EscaparTextoSql(clas9) + "','";
						DataAccess dataAccess6 = this.oData;
						dataAccess6.Sentencia = dataAccess6.Sentencia + EscaparTextoSql(clas10) + "','" + EscaparTextoSql(clas11) + "','" + EscaparTextoSql(clas12) + "','" + EscaparTextoSql(clas13) + "','";
						DataAccess dataAccess7 = this.oData;
						dataAccess7.Sentencia = dataAccess7.Sentencia + EscaparTextoSql(clas14) + "','" + EscaparTextoSql(clas15) + "','" + EscaparTextoSql(clas16) + "','" + EscaparTextoSql(RescateTotal) + "','" + EscaparTextoSql(cantidad) + "','";
						DataAccess dataAccess8 = this.oData;
						dataAccess8.Sentencia = dataAccess8.Sentencia + EscaparTextoSql(LPN) + "','" + EscaparTextoSql(CantLPN) + "','" + EscaparTextoSql(OReferencia) + "','" + EscaparTextoSql(TipoOrden) + "','";
						DataAccess dataAccess9 = this.oData;
						dataAccess9.Sentencia = dataAccess9.Sentencia + EscaparTextoSql(Desprov) + "','" + EscaparTextoSql(destinatario.ToString().Trim()) + "','";
						DataAccess dataAccess10 = this.oData;
						dataAccess10.Sentencia = dataAccess10.Sentencia + EscaparTextoSql(WMSLocation) + "','" + EscaparTextoSql(UnidadCosto) + "','" + EscaparTextoSql(PDF) + "','" + EscaparTextoSql(DSGLN) + "','" + EscaparTextoSql(Clientes.Trim()) + "','";
						DataAccess dataAccess11 = this.oData;
						dataAccess11.Sentencia = dataAccess11.Sentencia + EscaparTextoSql(ClaseCosto) + "','" + numLinea + "','" + EscaparTextoSql(nombreArchivo.Trim()) + "','" + EscaparTextoSql(WOId) + "','" + EscaparTextoSql(pos_Mercancia) + "','" + EscaparTextoSql(xError) + "'";
						oResultado = this.oData.GetData(oConexion, tran);
						// A first result row with error "0" accepts the row. Any other value, or
						// no rows at all, fails the file.
						if (oResultado.Tables[0].Rows.Count > 0)
						{
							if (oResultado.Tables[0].Rows[0]["error"].ToString() == "0")
							{
								xls.SetCellValue(numLinea, 45, "Datos Procesados");
							}
							else
							{
								xls.SetCellValue(numLinea, 45, "No se Procesaron los Datos");
								hayError = 1;
							}
						}
						else
						{
							xls.SetCellValue(numLinea, 45, "No se guardaron los Datos");
							hayError = 1;
						}
					}
				}
				// The generating procedure runs only when no row failed. It receives IDPersona as
				// an unquoted value and the escaped file name.
				if (hayError == 0)
				{
					this.oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparTextoSql(nombreArchivo.ToString().Trim()) + "'";
					oResultado = this.oData.GetData(oConexion, tran);
					if (oResultado.Tables[0].Rows.Count > 0)
					{
						if (oResultado.Tables[0].Rows[0]["error"].ToString() == "0")
						{
							// The select runs in the same transaction, so it sees the rows staged
							// above. Any line with a non-null imp_Consumo stops the commit, and
							// its text is written back to the sheet row named by imp_lineaExcel.
							this.oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparTextoSql(nombreArchivo.ToString()) + "' and imp_Consumo is not null";
							DataSet oResultado3 = this.oData.GetData(oConexion, tran);
							if (oResultado3.Tables[0].Rows.Count > 0)
							{
								foreach (DataRow dataRow in oResultado3.Tables[0].Rows)
								{
									xls.SetCellValue(int.Parse(dataRow["imp_lineaExcel"].ToString().Trim()), 41, dataRow["imp_Consumo"].ToString().Trim());
								}
								// This path does not return here. It falls through to return
								// exito, which is still false.
								tran.Rollback();
								oConexion.Close();
								xls.SetCellValue(1, 45, "No se Genero la entrada");
								xls.Save("c:\\tmp\\log_" + nombreArchivo);
							}
							else
							{
								xls.SetCellValue(1, 45, "Se Genero Entrada");
								// This is the only commit, and the only place where exito becomes
								// true.
								tran.Commit();
								exito = true;
								oConexion.Close();
								xls.Save("c:\\tmp\\log_" + nombreArchivo);
							}
						}
						else
						{
							// On a non-zero error, any per-line messages are copied into column 45
							// of their rows, and the transaction is rolled back with or without
							// them.
							this.oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparTextoSql(nombreArchivo.ToString()) + "' and imp_Consumo is not null";
							DataSet oResultado4 = this.oData.GetData(oConexion, tran);
							if (oResultado4.Tables[0].Rows.Count > 0)
							{
								foreach (DataRow dataRow in oResultado4.Tables[0].Rows)
								{
									xls.SetCellValue(int.Parse(dataRow["imp_lineaExcel"].ToString().Trim()), 45, dataRow["imp_Consumo"].ToString().Trim());
								}
								tran.Rollback();
								oConexion.Close();
								xls.SetCellValue(1, 45, "No se Genero la entrada");
								xls.Save("c:\\tmp\\log_" + nombreArchivo);
							}
							else
							{
								tran.Rollback();
								xls.SetCellValue(1, 45, "No se Genero la entrada");
								xls.Save("c:\\tmp\\log_" + nombreArchivo);
								oConexion.Close();
							}
						}
					}
					else
					{
						// An empty result from the generating procedure counts as a failure, so
						// the staged rows are rolled back.
						tran.Rollback();
						xls.SetCellValue(1, 45, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
						xls.Save("c:\\tmp\\log_" + nombreArchivo);
						oConexion.Close();
					}
				}
				else
				{
					// The row messages are already in column 45, so only the log is saved before
					// the rollback.
					xls.Save("c:\\tmp\\log_" + nombreArchivo);
					tran.Rollback();
					oConexion.Close();
				}
			}
			catch (Exception ex)
			{
				// The exception text goes to (1, 45) and the last statement set on oData goes to
				// (1, 46), then the log is saved and the transaction rolled back.
				xls.SetCellValue(1, 45, ex.ToString());
				xls.SetCellValue(1, 46, this.oData.Sentencia.ToString());
				xls.Save("c:\\tmp\\log_" + nombreArchivo);
				tran.Rollback();
				oConexion.Close();
				xls.Save("c:\\tmp\\log_" + nombreArchivo);
				return false;
			}
		}
		else
		{
			// With no upload, the empty transaction is discarded and exito stays false.
			tran.Rollback();
			oConexion.Close();
		}
		return exito;
	}
}
