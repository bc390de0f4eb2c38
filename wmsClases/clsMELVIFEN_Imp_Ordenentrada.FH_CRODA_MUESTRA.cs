/*
 * Imports an uploaded spreadsheet of inbound shipment lines into staging rows, then asks the
 * database to build an entry order from them, all inside one transaction begun before any file
 * work. The upload is saved under c:\tmp. It is rejected if a staging row already carries the same
 * file name, or if row 1, column 1 does not hold the expected header text. Each data row from row
 * 2 on is read into local strings, checked for required cells, and, if nothing is missing, sent
 * alone to sp_MELVIFEN_importacionAsn. Every outcome is written back into the workbook, mostly in
 * column 48, and saved as a log_ copy. The transaction is committed only when the entry order is
 * generated and no consumption messages come back; every other path rolls back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using System.Web.UI;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Linq;
using System.Data.SqlTypes;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel;
using System.Diagnostics.CodeAnalysis;
using System.Data.Common;
using System.ServiceModel;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

	/// <summary>
	/// Returns true when the entry order is committed, and also when the upload control holds no
	/// file; every rejection, validation failure or exception returns false. Entidad picks the
	/// database and IDPersona is spliced unquoted into both stored procedure calls, so it must be a
	/// plain number.
	/// </summary>
	public bool OrdenDeEntradaArchivoFH_CRODA_MUESTRA(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
	{
		// Header-level values. They are declared outside the row loop, so each branch below either
		// overwrites them or marks the row as failed before they could be reused.
		string ClaveServicio = "";
		string ClaveAlmacen = "";
		string Referencia = "";
		string Factura = "";
		string Packinglist = "";
		string Job = "";
		string importacion = "";										
		string aduanasalida = "";
		string pedimentoexportacion = "";
		string pedimentoamericano = "";
		string numeropackinglist = "";
		string clavetransportista = "";
		string descripciontransportista = "";
		string remolque = "";
		string pesonetotscaja_rollo = "";
		string umpesonetotscaja_rollo = "";
		string pesobrutototcaja_rollo = "";
		string umpesobrutototscaja_rollo = "";
		string valorfactura = "";
		string clavecliente = "";
		string clavproveedor = "";
		string notas = "";
		string observaciones = "";
		
		// Line-level values for the current spreadsheet row, overwritten on every pass of the
		// loop.
		string ClaveProducto = "";
		string PO = "";
		string S_O = "";
		string CantidadEntradaPZ = "";
		string ClaveUnidadMedida = "";
		string Pallet = "";
		string Lote = "";
		string Caja_Rollo = "";
		string PesoNetoPorcajaoRollo = "";
		string UMPesoNetoPorcajaoRollo = "";
		string UMPesoBrutoPorcajaoRollo = "";
		string PesoBrutoPorCaja = "";
		string Ubicacion = "";
		string FechaFabricacion = "";
		string FechaExpiracion = "";
		string PrecioPorUnidadFactura = "";
		string UMPrecioPorUnidadFactura = "";
		string FechaLlegada = "";
		string cajaCantidad = "";
		string catidadRecibida = "";
		string umCantidadAsn = "";
		// Receives the result of sp_MELVIFEN_GeneraOrdenEntradaImp. Only its first table and its
		// error column are read.
		System.Data.DataSet Datas = new System.Data.DataSet();
		// Base folder. The client-supplied file name is appended to it, so two uploads with the
		// same name land on the same path.
		string Archivo = "c:\\tmp\\";

		// BaseDeDatos must be set before BeginTransaction, because every later GeneraSet and
		// ExecConResultadoStd call runs inside that transaction.
		BaseDeDatos = Entidad.Trim();
		BeginTransaction();
		if (fuLEnt.HasFile)
		{
			string archivo = fuLEnt.FileName;
			Archivo = Archivo + archivo;
			fuLEnt.SaveAs(Archivo);
			var xlBook = new XlsFile(true);
			// Duplicate guard: any staging row already tagged with this file name stops the
			// import. NOLOCK lets the read proceed without waiting on locks.
			Sentencia = "select top 1 * from melvifen_importacioncab WITH (NOLOCK) where imp_archivo='" + EscaparTextoSql(archivo.ToString().Trim()) + "'";
			System.Data.DataSet Datos = GeneraSet();
			if (Datos.Tables[0].Rows.Count > 0)
			{
				// The rejection note goes to row 1, column 45 of a log_ copy. The saved upload
				// itself is left unchanged.
				xlBook.Open("c:\\tmp\\" + archivo);
				xlBook.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
				xlBook.Save("c:\\tmp\\log_" + archivo);
				Rollback();
				ConnectionClose();
				return false;
			}

			try
			{
				xlBook.Open("c:\\tmp\\" + archivo);
				// A null header cell makes ToString throw, which lands in the catch below and is
				// logged there instead of here.
				if (xlBook.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
				{
					xlBook.Open("c:\\tmp\\" + archivo);

					xlBook.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
					xlBook.Save("c:\\tmp\\log_" + archivo);
					Rollback();
					ConnectionClose();
					return false;
				}

				int i;
				// File-level flag, "0" or "1", that decides at the end between building the entry
				// order and rolling back. error_row is the per-row counterpart.
				string error = "0";

				// Row 1 is the header, so data starts at row 2 and runs through the last used row.
				for (i = 2; i <= xlBook.RowCount; i++)
				{

					int error_row = 0;
					// Each required column writes its message into the same cell, column 48. When
					// several are missing, only the last one checked survives; for example, a row
					// missing columns 3 and 26 shows only the PO message.
					if (xlBook.GetCellValue(i, 1) != null)
					{
						ClaveServicio = xlBook.GetCellValue(i, 1).ToString();
					}
					else
					{
						xlBook.SetCellValue(i, 48, "Es necesario la Clave de Servicio (columna 1)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 2) != null)
					{
						Referencia = xlBook.GetCellValue(i, 2).ToString().Trim();
					}
					else
					{
						Referencia = "";
					}
					if (xlBook.GetCellValue(i, 3) != null)
					{
						Factura = xlBook.GetCellValue(i, 3).ToString();
					}
					else
					{
						Factura = "";
						xlBook.SetCellValue(i, 48, "Es necesario la factura (columna 3)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 4) != null)
					{
						Packinglist = xlBook.GetCellValue(i, 4).ToString();
					}
					else																						
					{
						Packinglist = "";
						xlBook.SetCellValue(i, 48, "Es necesario la referencia (columna 4)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 5) != null)
					{
						Job = xlBook.GetCellValue(i, 5).ToString();
					}
					else
					{
						Job = "";
					}
					if (xlBook.GetCellValue(i, 6) != null)
					{
						importacion = xlBook.GetCellValue(i, 6).ToString();
					}
					else
					{
						importacion = "";
					}
					if (xlBook.GetCellValue(i, 7) != null)
					{
						ClaveAlmacen = xlBook.GetCellValue(i, 7).ToString();
					}
					else
					{
						xlBook.SetCellValue(i, 48, "Es necesario el numero almacen (columna 7)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 8) != null)
					{
						aduanasalida = xlBook.GetCellValue(i, 8).ToString();
					}
					else
					{
						aduanasalida = "";
					}
					if (xlBook.GetCellValue(i, 9) != null)
					{
						pedimentoexportacion = xlBook.GetCellValue(i, 9).ToString();
					}
					else
					{
						pedimentoexportacion = "";
					}
					if (xlBook.GetCellValue(i, 10) != null)
					{
						pedimentoamericano = xlBook.GetCellValue(i, 10).ToString();
					}
					else
					{
						pedimentoamericano = "";
					}
					if (xlBook.GetCellValue(i, 11) != null)
					{
						numeropackinglist = xlBook.GetCellValue(i, 11).ToString();
					}
					else
					{
						numeropackinglist = "";
					}
					if (xlBook.GetCellValue(i, 12) != null)
					{
						clavetransportista = xlBook.GetCellValue(i, 12).ToString();
					}
					else
					{
						clavetransportista = "";
					}
					if (xlBook.GetCellValue(i, 13) != null)
					{
						descripciontransportista = xlBook.GetCellValue(i, 13).ToString();
					}
					else
					{
						descripciontransportista = "";
					}
					if (xlBook.GetCellValue(i, 14) != null)
					{
						remolque = xlBook.GetCellValue(i, 14).ToString();
					}
					else
					{
						remolque = "";
					}
					if (xlBook.GetCellValue(i, 15) != null)
					{
						pesonetotscaja_rollo = xlBook.GetCellValue(i, 15).ToString();
					}
					else
					{
						pesonetotscaja_rollo = "";
					}
					if (xlBook.GetCellValue(i, 16) != null)
					{
						umpesonetotscaja_rollo = xlBook.GetCellValue(i, 16).ToString();
					}
					else
					{
						umpesonetotscaja_rollo = "";
					}
					if (xlBook.GetCellValue(i, 17) != null)
					{
						pesobrutototcaja_rollo = xlBook.GetCellValue(i, 17).ToString();
					}
					else
					{
						pesobrutototcaja_rollo = "";
					}
					if (xlBook.GetCellValue(i, 18) != null)
					{
						umpesobrutototscaja_rollo = xlBook.GetCellValue(i, 18).ToString();
					}
					else
					{
						umpesobrutototscaja_rollo = "";
					}
					if (xlBook.GetCellValue(i, 19) != null)
					{
						valorfactura = xlBook.GetCellValue(i, 19).ToString();
					}
					else
					{
						valorfactura = "";
					}
					if (xlBook.GetCellValue(i, 20) != null)
					{
						clavecliente = xlBook.GetCellValue(i, 20).ToString();
					}
					else
					{
						clavecliente = "";
					}
					if (xlBook.GetCellValue(i, 21) != null)
					{
						clavproveedor = xlBook.GetCellValue(i, 21).ToString();
					}
					else
					{
						clavproveedor = "";
					}
					if (xlBook.GetCellValue(i, 22) != null)
					{
						notas = xlBook.GetCellValue(i, 22).ToString();
					}
					else
					{
						notas = "";
					}
					if (xlBook.GetCellValue(i, 23) != null)
					{
						observaciones = xlBook.GetCellValue(i, 23).ToString();
					}
					else
					{
						observaciones = "";
					}
					if (xlBook.GetCellValue(i, 24) != null)
					{
						FechaLlegada = xlBook.GetCellValue(i, 24).ToString();
					}
					else
					{
						xlBook.SetCellValue(i, 48, "Es necesario fecha de llegada (columna 24)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 25) != null)
					{
						ClaveProducto = xlBook.GetCellValue(i, 25).ToString();
					}
					else
					{
						xlBook.SetCellValue(i, 48, "Es necesario Clave Producto (columna 25)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 26) != null)
					{
						PO = xlBook.GetCellValue(i, 26).ToString();
					}
					else
					{
						PO = "";
						xlBook.SetCellValue(i, 48, "Es necesario el PO (columna 26)");
						error = "1";
						error_row = 1;
					}

					if (xlBook.GetCellValue(i, 27) != null)
					{
						S_O = xlBook.GetCellValue(i, 27).ToString();
					}
					else
					{
						S_O = "";
					}
					if (xlBook.GetCellValue(i, 28) != null)
					{
						CantidadEntradaPZ = xlBook.GetCellValue(i, 28).ToString();
					}
					else
					{
						CantidadEntradaPZ = "";
					}
					if (xlBook.GetCellValue(i, 29) != null)
					{
						ClaveUnidadMedida = xlBook.GetCellValue(i, 29).ToString();
					}
					else
					{
						ClaveUnidadMedida = "";
					}
					if (xlBook.GetCellValue(i, 30) != null)
					{
						Pallet = xlBook.GetCellValue(i, 30).ToString();
					}
					else
					{
						Pallet = "";
						xlBook.SetCellValue(i, 48, "Es necesario el pallet (columna 30)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 31) != null)
					{
						Lote = xlBook.GetCellValue(i, 31).ToString();
					}
					else
					{
						Lote = "";
						xlBook.SetCellValue(i, 48, "Es necesario el lote (columna 31)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 32) != null)
					{
						Caja_Rollo = xlBook.GetCellValue(i, 32).ToString();
					}
					else
					{
						// An empty column 32 defaults Caja_Rollo to "P" instead of failing the
						// row.
						Caja_Rollo = "P";
					}
					if (xlBook.GetCellValue(i, 33) != null)
					{
						cajaCantidad = xlBook.GetCellValue(i, 33).ToString();
					}
					else
					{
						// Only a missing cell is rejected here; any present value, including 0, is
						// passed on as text.
						xlBook.SetCellValue(i, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 34) != null)
					{
						catidadRecibida = xlBook.GetCellValue(i, 34).ToString();
					}
					else
					{
						catidadRecibida = "";
					}
					if (xlBook.GetCellValue(i, 35) != null)
					{
						umCantidadAsn = xlBook.GetCellValue(i, 35).ToString();
					}
					else
					{
						umCantidadAsn = "";
					}
					if (xlBook.GetCellValue(i, 36) != null)
					{
						PesoNetoPorcajaoRollo = xlBook.GetCellValue(i, 36).ToString();
					}
					else
					{
						PesoNetoPorcajaoRollo = "";
					}
					if (xlBook.GetCellValue(i, 37) != null)
					{
						UMPesoNetoPorcajaoRollo = xlBook.GetCellValue(i, 37).ToString();
					}
					else
					{
						UMPesoNetoPorcajaoRollo = "";
					}
					if (xlBook.GetCellValue(i, 38) != null)
					{
						PesoBrutoPorCaja = xlBook.GetCellValue(i, 38).ToString();
					}
					else
					{
						PesoBrutoPorCaja = "";
					}
					if (xlBook.GetCellValue(i, 39) != null)
					{
						UMPesoBrutoPorcajaoRollo = xlBook.GetCellValue(i, 39).ToString();
					}
					else
					{
						UMPesoBrutoPorcajaoRollo = "";
					}
					if (xlBook.GetCellValue(i, 40) != null)
					{
						Ubicacion = xlBook.GetCellValue(i, 40).ToString();
					}
					else
					{
						xlBook.SetCellValue(i, 48, "La ubicacion es necesaria (columna 40)");
						error = "1";
						error_row = 1;
					}
					if (xlBook.GetCellValue(i, 41) != null)
					{
						FechaFabricacion = xlBook.GetCellValue(i, 41).ToString();
					}
					else
					{
						FechaFabricacion = "";
					}
					if (xlBook.GetCellValue(i, 42) != null)
					{
						FechaExpiracion = xlBook.GetCellValue(i, 42).ToString();
					}
					else
					{
						FechaExpiracion = "";
					}
					if (xlBook.GetCellValue(i, 43) != null)
					{
						PrecioPorUnidadFactura = xlBook.GetCellValue(i, 43).ToString();
					}
					else
					{
						PrecioPorUnidadFactura = "";
					}
					if (xlBook.GetCellValue(i, 44) != null)
					{
						UMPrecioPorUnidadFactura = xlBook.GetCellValue(i, 44).ToString();
					}
					else
					{
						UMPrecioPorUnidadFactura = "";
					}
					// Rows with a missing required cell are skipped, not sent. They have already
					// set error, so the whole file will roll back later, but the loop continues so
					// every row gets a status.
					if (error_row == 0)
					{
						// Every value is trimmed, passed through EscaparTextoSql and sent as
						// quoted text. The loop index i goes in as imp_lineaExcel, which is how
						// later consumption messages find their way back to this spreadsheet row.
						Sentencia = "execute sp_MELVIFEN_importacionAsn @Id_Personausuario = " + IDPersona.ToString().Trim() +
						  ",@imp_ClaveServicio = '" + EscaparTextoSql(ClaveServicio.ToString().Trim()) +
						  "',@imp_Referencia = '" + EscaparTextoSql(Packinglist.ToString().Trim()) +
						  "',@imp_Factura = '" + EscaparTextoSql(Factura.ToString().Trim()) +
						  "',@imp_NumeroControl_FH\t = '" + EscaparTextoSql(Job.ToString().Trim()) +
						  "',@imp_NumeroJob_FHI = '" + EscaparTextoSql(importacion.ToString().Trim()) +
						  "',@imp_ClaveAlmacen\t = '" + EscaparTextoSql(ClaveAlmacen.ToString().Trim()) +
						  "',@imp_PedimentoImportacion = '" + EscaparTextoSql(aduanasalida.ToString().Trim()) +
						  "',@imp_AduanaSalida = '" + EscaparTextoSql(pedimentoexportacion.ToString().Trim()) +
						  "',@imp_Fecha_Pedimentoexportacion = '" + EscaparTextoSql(pedimentoamericano.ToString().Trim()) +
						  "',@imp_Pedimento_Americano = '" + EscaparTextoSql(numeropackinglist.ToString().Trim()) +
						  "',@imp_Numero_PackingList = '" + EscaparTextoSql(clavetransportista.ToString().Trim()) +
						  "',@imp_Clave_Transportista = '" + EscaparTextoSql(descripciontransportista.ToString().Trim()) +
						  "',@imp_DescripcionTransportista  = '" + EscaparTextoSql(remolque.ToString().Trim()) +
						  "',@imp_NumeroRemolque = '" + EscaparTextoSql(pesonetotscaja_rollo.ToString().Trim()) +
						  "',@imp_Peso_NetoTotalcaja_rollo = '" + EscaparTextoSql(umpesonetotscaja_rollo.ToString().Trim()) +
						  "',@imp_ClaveUnidadMedidaPesoNeto = '" + EscaparTextoSql(pesobrutototcaja_rollo.ToString().Trim()) +
						  "',@imp_PesoBrutoTotalcaja_rollo = '" + EscaparTextoSql(umpesobrutototscaja_rollo.ToString().Trim()) +
						  "',@imp_ClaveUnidadPesoBruto = '" + EscaparTextoSql(valorfactura.ToString().Trim()) +
						  "',@imp_valorFactura = '" + EscaparTextoSql(clavecliente.ToString().Trim()) +
						  "',@imp_ClaveCliete = '" + EscaparTextoSql(clavproveedor.ToString().Trim()) +
						  "',@imp_ClaveProveedor = '" + EscaparTextoSql(notas.ToString().Trim()) +
						  "',@imp_notas = '" + EscaparTextoSql(observaciones.ToString().Trim()) +
						  "',@imp_ClaveProducto = '" + EscaparTextoSql(ClaveProducto.ToString().Trim()) +
						  "',@imp_PO_ClienteContrato = '" + EscaparTextoSql(PO.ToString().Trim()) +
						  "',@imp_Sales_Order = '" + EscaparTextoSql(S_O.ToString().Trim()) +
						  "',@imp_CantidadEntrada = '" + EscaparTextoSql(CantidadEntradaPZ.ToString().Trim()) +
						  "',@imp_ClaveUnidadMedida = '" + EscaparTextoSql(ClaveUnidadMedida.ToString().Trim()) +
						  "',@imp_Pallet = '" + EscaparTextoSql(Pallet.ToString().Trim()) +
						  "',@imp_Lote = '" + EscaparTextoSql(Lote.ToString().Trim()) +
						  "',@imp_Caja_Rollo = '" + EscaparTextoSql(Caja_Rollo.ToString().Trim()) +
						  "',@imp_PesoNetoEnvase = '" + EscaparTextoSql(PesoNetoPorcajaoRollo.ToString().Trim()) +
						  "',@imp_UnidaMedidaPesoNetaEnvase = '" + EscaparTextoSql(UMPesoNetoPorcajaoRollo.ToString().Trim()) +
						  "',@imp_PesoBrutoEnvase = '" + EscaparTextoSql(PesoBrutoPorCaja.ToString().Trim()) +
						  "',@imp_UnidaMedidaPesoBruto = '" + EscaparTextoSql(UMPesoBrutoPorcajaoRollo.ToString().Trim()) +
						  "',@imp_Ubicacion = '" + EscaparTextoSql(Ubicacion.ToString().Trim()) +
						  "',@imp_FechaFabricación = '" + EscaparTextoSql(FechaFabricacion.ToString().Trim()) +
						  "',@imp_FechaExpiracion = '" + EscaparTextoSql(FechaExpiracion.ToString().Trim()) +
						  "',@imp_PreciounitariovalorfacturaBPM = '" + EscaparTextoSql(PrecioPorUnidadFactura.ToString().Trim()) +
						  "',@imp_MonedaunitariavalorfacturaBPM = '" + EscaparTextoSql(UMPrecioPorUnidadFactura.ToString().Trim()) +
						  "',@imp_FechaLlegada = '" + EscaparTextoSql(FechaLlegada.ToString().Trim()) +
						  "',@imp_lineaExcel = '" + i.ToString().Trim() +
						  "',@imp_Archivo\t = '" + EscaparTextoSql(archivo.ToString().Trim()) +
						  "',@cajaCantidad\t = '" + EscaparTextoSql(cajaCantidad.ToString().Trim()) +
						  "',@catidadRecibida = '" + EscaparTextoSql(catidadRecibida.ToString().Trim()) +
						  "',@umCantidadAsn  = '" + EscaparTextoSql(umCantidadAsn.ToString().Trim()) + "'";
						// A failing call writes MensajeDeResultado next to the row and sets the
						// file-level flag. Earlier successful inserts stay pending in the
						// transaction until the final rollback or commit.
						if (ExecConResultadoStd())
						{
							xlBook.SetCellValue(i, 48, "Datos Procesados");
						}
						else
						{
							xlBook.SetCellValue(i, 48, "No se Procesaron los Datos: " + MensajeDeResultado);
							error = "1";
						}
					}
				}

				// The entry order is attempted only when every row both passed validation and was
				// accepted by the procedure.
				if (error == "0")
				{
					Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + EscaparTextoSql(archivo.ToString().Trim()) + "'";
					Datas = GeneraSet();
					// An empty result from the procedure is treated as a failed run of the
					// procedure itself.
					if (Datas.Tables[0].Rows.Count > 0)
					{
						// The procedure reports success with the text "0" in the error column of
						// its first row.
						if (Datas.Tables[0].Rows[0]["error"].ToString() == "0")
						{
							// Even after a reported success, any staging row of this file with a
							// non-null imp_Consumo blocks the commit. For example, imp_lineaExcel
							// 7 with a message puts that message in cell (7, 48) and rolls back.
							Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparTextoSql(archivo.ToString()) + "' and imp_Consumo is not null";
							Datos = GeneraSet();
							if (Datos.Tables[0].Rows.Count > 0)
							{
								foreach (DataRow Fila in Datos.Tables[0].Rows)
								{
									// Int32.Parse throws on a non-numeric imp_lineaExcel, which
									// sends control to the catch.
									xlBook.SetCellValue(Int32.Parse(Fila["imp_lineaExcel"].ToString().Trim()), 48, Fila["imp_Consumo"].ToString().Trim());
								}
								Rollback();
								ConnectionClose();
								xlBook.SetCellValue(1, 48, "No se Genero la entrada");
								xlBook.Save("c:\\tmp\\log_" + archivo);
								return false;
							}
							else
							{
								// This is the only path that commits.
								xlBook.SetCellValue(1, 48, "Se Genero Entrada");
								Commit();
								ConnectionClose();
								xlBook.Save("c:\\tmp\\log_" + archivo);
							}
						}
						else
						{
							// When the procedure reports an error, the same consumption scan
							// supplies per-row reasons. If there are none, only the row 1 message
							// is written.
							Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscaparTextoSql(archivo.ToString()) + "' and imp_Consumo is not null";
							Datos = GeneraSet();
							if (Datos.Tables[0].Rows.Count > 0)
							{
								foreach (DataRow Fila in Datos.Tables[0].Rows)
								{
									xlBook.SetCellValue(Int32.Parse(Fila["imp_lineaExcel"].ToString().Trim()), 48, Fila["imp_Consumo"].ToString().Trim());
								}
								Rollback();
								ConnectionClose();
								xlBook.SetCellValue(1, 48, "No se Genero la entrada");
								xlBook.Save("c:\\tmp\\log_" + archivo);
								return false;
							}
							else
							{
								Rollback();
								xlBook.SetCellValue(1, 48, "No se Genero la entrada");
								xlBook.Save("c:\\tmp\\log_" + archivo);
								ConnectionClose();
								return false;
							}
						}

					}
					else
					{
						Rollback();
						xlBook.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
						xlBook.Save("c:\\tmp\\log_" + archivo);
						ConnectionClose();
						return false;
					}
				}
				else
				{
					// Validation or per-row procedure failures: the workbook already carries each
					// row's note in column 48.
					xlBook.Save("c:\\tmp\\log_" + archivo);
					Rollback();
					ConnectionClose();
					return false;
				}
			}

			catch (Exception e)
			{

				// Messages are capped at 5000 characters. The exception goes to column 48 and the
				// statement held in Sentencia to column 49, both in row 1, showing which SQL was
				// last built or run.
				if (e.Message.Length > 5000)
				{
					xlBook.SetCellValue(1, 48, e.Message.Substring(0, 5000));
				}
				else
				{
					xlBook.SetCellValue(1, 48, e.Message);
				}
				if (Sentencia.Length > 5000)
				{
					xlBook.SetCellValue(1, 49, Sentencia.Substring(0, 5000));
				}
				else
				{
					xlBook.SetCellValue(1, 49, Sentencia);
				}

				// The log is saved before Rollback and ConnectionClose, so it exists even if
				// either of them throws.
				xlBook.Save("c:\\tmp\\log_" + archivo);
				Rollback();
				ConnectionClose();
				xlBook.Save("c:\\tmp\\log_" + archivo);
				return false;
			}

		}

		// Reached only after a commit or when no file was uploaded.
		return true;
	}

}
