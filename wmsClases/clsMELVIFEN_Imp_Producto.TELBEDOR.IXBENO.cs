/*
 * Imports a product catalogue from an uploaded Excel workbook into the database, with two entry
 * points whose bodies are the same line for line. Each opens a connection and a transaction and
 * saves the upload to disk. It then rejects a file name already recorded in
 * melvifen_importacionProducto and checks the header cell. After that it reads columns 1 to 36 of
 * each data row into instance fields and calls EjecutaSP_Importa_Producto once per row, then
 * ExportaDatosATablaProductos once at the end. Rejections and exceptions are written into column
 * 40 (and 41) of the sheet, saved as a log_ copy, and the transaction is rolled back.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;
using System.Data;

public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{
	/// <summary>
	/// Returns true only when proce is still 0 at the end. The parameters used are IDPersona,
	/// fuLEnt, Entidad and servidorpro; the others are passed through unchanged by this body.
	/// Connection, transaction, file name and every row value live in inherited instance fields, so
	/// one instance should not run two imports at the same time.
	/// </summary>
	public bool importaProductoTELBEDOR(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
	{
		// Runs first so the fields shared with the helper methods start from the values that
		// method sets before this import's connection and transaction are assigned.
		mtdInicializaValores();
		// The connection string is built from the trimmed server and entity names, so surrounding
		// spaces in either argument do not change which database is used.
		str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
		odbConnection = new SqlConnection(str_cnx);
		odbConnection.Open();
		// Every query below, including the duplicate check, goes through this transaction; each
		// early return below rolls it back before closing the connection.
		oTran = odbConnection.BeginTransaction();
		if (fuLEnt.HasFile)
		{
			fileName = fuLEnt.FileName;
			// Appends to whatever savePath already holds, so the saved location depends on the
			// base path the field held on entry.
			savePath = savePath + fileName;
			fuLEnt.SaveAs(savePath);
			flxlPartidas = new XlsFile(true);
			// Any existing row for the same file name blocks the import. Single quotes are doubled
			// so the name stays one SQL literal, e.g. O'Brien.xlsx becomes 'O''Brien.xlsx'.
			oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
			DataSet oSerie = oData.GetData(odbConnection, oTran);
			// The count comes back as the Count column of the first row of the first table. Any
			// value above zero takes the rejection path.
			if (int.Parse(oSerie.Tables[0].Rows[0]["Count"].ToString()) > 0)
			{
				flxlPartidas.Open("c:\\tmp\\" + fileName);
				// Row 1, column 40 of the sheet holds the rejection message. The sheet is then
				// saved with a log_ prefix next to the file, so the original upload is not
				// overwritten.
				flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
				flxlPartidas.Save("c:\\tmp\\log_" + fileName);
				oTran.Rollback();
				odbConnection.Close();
				return false;
			}
			// Everything from here on runs inside the try, so any exception while reading cells or
			// running the helpers ends in the catch. The catch writes the log and rolls back.
			try
			{
				flxlPartidas.Open("c:\\tmp\\" + fileName);
				// The first cell must read exactly Clave Producto, case and spacing included. If
				// that cell is empty, ToString throws and the catch below records the exception
				// instead of this message.
				if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
				{
					flxlPartidas.Open("c:\\tmp\\" + fileName);
					flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
					flxlPartidas.Save("c:\\tmp\\log_" + fileName);
					oTran.Rollback();
					odbConnection.Close();
					return false;
				}
				// Row 1 is the header, so data starts at row 2. The loop includes RowCount itself;
				// with RowCount 5, rows 2, 3, 4 and 5 are read.
				int f = 2;
				while (!(f > flxlPartidas.RowCount))
				{
					// Reset for each row. It only becomes 1 just before the break below, so every
					// row that gets past column 1 reaches the stored-procedure call.
					log = 0;
					if (flxlPartidas.GetCellValue(f, 1) != null)
					{
						ClaveProducto = ((object)flxlPartidas.GetCellValue(f, 1)).ToString();
					}
					else
					{
						// An empty product key stops the whole loop, not just this row. Rows read
						// before it have already been sent to EjecutaSP_Importa_Producto. Setting
						// proce to 1 makes the method return false.
						flxlPartidas.SetCellValue(f, 40, "Es necesario la Clave del producto (columna 1)");
						proce = 1;
						log = 1;
						break;
					}
					if (flxlPartidas.GetCellValue(f, 2) != null)
					{
						ClaveProducto2 = ((object)flxlPartidas.GetCellValue(f, 2)).ToString();
					}
					else
					{
						// Columns 2 to 36 are optional. An empty cell becomes an empty string, so
						// each field holds this row's value and never keeps the one from the
						// previous row.
						ClaveProducto2 = "";
					}
					if (flxlPartidas.GetCellValue(f, 3) != null)
					{
						Descripcion = ((object)flxlPartidas.GetCellValue(f, 3)).ToString();
					}
					else
					{
						Descripcion = "";
					}
					if (flxlPartidas.GetCellValue(f, 4) != null)
					{
						MaterialPeligroso = ((object)flxlPartidas.GetCellValue(f, 4)).ToString();
					}
					else
					{
						MaterialPeligroso = "";
					}
					if (flxlPartidas.GetCellValue(f, 5) != null)
					{
						Pais = ((object)flxlPartidas.GetCellValue(f, 5)).ToString();
					}
					else
					{
						Pais = "";
					}
					if (flxlPartidas.GetCellValue(f, 6) != null)
					{
						ProductoFamilia = ((object)flxlPartidas.GetCellValue(f, 6)).ToString();
					}
					else
					{
						ProductoFamilia = "";
					}
					if (flxlPartidas.GetCellValue(f, 7) != null)
					{
						ProductoTipo = ((object)flxlPartidas.GetCellValue(f, 7)).ToString();
					}
					else
					{
						ProductoTipo = "";
					}
					if (flxlPartidas.GetCellValue(f, 8) != null)
					{
						Fabricante = ((object)flxlPartidas.GetCellValue(f, 8)).ToString();
					}
					else
					{
						Fabricante = "";
					}
					if (flxlPartidas.GetCellValue(f, 9) != null)
					{
						Marca = ((object)flxlPartidas.GetCellValue(f, 9)).ToString();
					}
					else
					{
						Marca = "";
					}
					if (flxlPartidas.GetCellValue(f, 10) != null)
					{
						ProductoPresentacion = ((object)flxlPartidas.GetCellValue(f, 10)).ToString();
					}
					else
					{
						ProductoPresentacion = "";
					}
					if (flxlPartidas.GetCellValue(f, 11) != null)
					{
						ProductoComportamiento = ((object)flxlPartidas.GetCellValue(f, 11)).ToString();
					}
					else
					{
						ProductoComportamiento = "";
					}
					if (flxlPartidas.GetCellValue(f, 12) != null)
					{
						EntidadNegocio = ((object)flxlPartidas.GetCellValue(f, 12)).ToString();
					}
					else
					{
						EntidadNegocio = "";
					}
					if (flxlPartidas.GetCellValue(f, 13) != null)
					{
						UnidadMedida = ((object)flxlPartidas.GetCellValue(f, 13)).ToString();
					}
					else
					{
						UnidadMedida = "";
					}
					if (flxlPartidas.GetCellValue(f, 14) != null)
					{
						ContenidoPorUnidad = ((object)flxlPartidas.GetCellValue(f, 14)).ToString();
					}
					else
					{
						ContenidoPorUnidad = "";
					}
					if (flxlPartidas.GetCellValue(f, 15) != null)
					{
						ContenidoPorPallet = ((object)flxlPartidas.GetCellValue(f, 15)).ToString();
					}
					else
					{
						ContenidoPorPallet = "";
					}
					if (flxlPartidas.GetCellValue(f, 16) != null)
					{
						ContenidoPorCaja = ((object)flxlPartidas.GetCellValue(f, 16)).ToString();
					}
					else
					{
						ContenidoPorCaja = "";
					}
					if (flxlPartidas.GetCellValue(f, 17) != null)
					{
						PesoNeto = ((object)flxlPartidas.GetCellValue(f, 17)).ToString();
					}
					else
					{
						PesoNeto = "";
					}
					if (flxlPartidas.GetCellValue(f, 18) != null)
					{
						PesoBruto = ((object)flxlPartidas.GetCellValue(f, 18)).ToString();
					}
					else
					{
						PesoBruto = "";
					}
					if (flxlPartidas.GetCellValue(f, 19) != null)
					{
						Coleccion = ((object)flxlPartidas.GetCellValue(f, 19)).ToString();
					}
					else
					{
						Coleccion = "";
					}
					if (flxlPartidas.GetCellValue(f, 20) != null)
					{
						SubColeccion = ((object)flxlPartidas.GetCellValue(f, 20)).ToString();
					}
					else
					{
						SubColeccion = "";
					}
					if (flxlPartidas.GetCellValue(f, 21) != null)
					{
						Grupo = ((object)flxlPartidas.GetCellValue(f, 21)).ToString();
					}
					else
					{
						Grupo = "";
					}
					if (flxlPartidas.GetCellValue(f, 22) != null)
					{
						SubGrupo = ((object)flxlPartidas.GetCellValue(f, 22)).ToString();
					}
					else
					{
						SubGrupo = "";
					}
					if (flxlPartidas.GetCellValue(f, 23) != null)
					{
						Temporada = ((object)flxlPartidas.GetCellValue(f, 23)).ToString();
					}
					else
					{
						Temporada = "";
					}
					if (flxlPartidas.GetCellValue(f, 24) != null)
					{
						Modelo = ((object)flxlPartidas.GetCellValue(f, 24)).ToString();
					}
					else
					{
						Modelo = "";
					}
					if (flxlPartidas.GetCellValue(f, 25) != null)
					{
						Color = ((object)flxlPartidas.GetCellValue(f, 25)).ToString();
					}
					else
					{
						Color = "";
					}
					if (flxlPartidas.GetCellValue(f, 26) != null)
					{
						Ancho = ((object)flxlPartidas.GetCellValue(f, 26)).ToString();
					}
					else
					{
						Ancho = "";
					}
					if (flxlPartidas.GetCellValue(f, 27) != null)
					{
						Largo = ((object)flxlPartidas.GetCellValue(f, 27)).ToString();
					}
					else
					{
						Largo = "";
					}
					if (flxlPartidas.GetCellValue(f, 28) != null)
					{
						Alto = ((object)flxlPartidas.GetCellValue(f, 28)).ToString();
					}
					else
					{
						Alto = "";
					}
					if (flxlPartidas.GetCellValue(f, 29) != null)
					{
						UPC = ((object)flxlPartidas.GetCellValue(f, 29)).ToString();
					}
					else
					{
						UPC = "";
					}
					if (flxlPartidas.GetCellValue(f, 30) != null)
					{
						clienteGrupo = ((object)flxlPartidas.GetCellValue(f, 30)).ToString();
					}
					else
					{
						clienteGrupo = "";
					}
					if (flxlPartidas.GetCellValue(f, 31) != null)
					{
						clienteGrupoValor = ((object)flxlPartidas.GetCellValue(f, 31)).ToString();
					}
					else
					{
						clienteGrupoValor = "";
					}
					if (flxlPartidas.GetCellValue(f, 32) != null)
					{
						EAN = ((object)flxlPartidas.GetCellValue(f, 32)).ToString();
					}
					else
					{
						EAN = "";
					}
					if (flxlPartidas.GetCellValue(f, 33) != null)
					{
						SKU = ((object)flxlPartidas.GetCellValue(f, 33)).ToString();
					}
					else
					{
						SKU = "";
					}
					if (flxlPartidas.GetCellValue(f, 34) != null)
					{
						valorDinero = ((object)flxlPartidas.GetCellValue(f, 34)).ToString();
					}
					else
					{
						valorDinero = "";
					}
					if (flxlPartidas.GetCellValue(f, 35) != null)
					{
						conceptoDinero = ((object)flxlPartidas.GetCellValue(f, 35)).ToString();
					}
					else
					{
						conceptoDinero = "";
					}
					if (flxlPartidas.GetCellValue(f, 36) != null)
					{
						moneda = ((object)flxlPartidas.GetCellValue(f, 36)).ToString();
					}
					else
					{
						moneda = "";
					}
					// Because log is set to 1 only on the path that breaks out of the loop, this
					// condition holds each time it is reached.
					if (log == 0)
					{
						// Only IDPersona and the row number are passed, so the row's values reach
						// this call through the fields just assigned. The row number identifies
						// the source row.
						EjecutaSP_Importa_Producto(IDPersona, f);
					}
					f += 1;
				}
				// Runs once after the loop, including after the break on a missing product key.
				// Rows already handled are therefore passed on even when the method returns false.
				ExportaDatosATablaProductos(IDPersona);
			}
			catch (Exception ex)
			{
				// Row 1 takes the full exception text in column 40 and the last SQL text held in
				// oData.Sentencia in column 41. Column 41 shows which statement was last set when
				// the failure happened.
				flxlPartidas.SetCellValue(1, 40, ex.ToString());
				flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
				flxlPartidas.Save("c:\\tmp\\log_" + fileName);
				oTran.Rollback();
				odbConnection.Close();
				flxlPartidas.Save("c:\\tmp\\log_" + fileName);
				return false;
			}
		}
		// Reached after a normal loop or when the upload had no file. The result reflects only the
		// proce flag, which the missing-key break sets to 1.
		return proce == 0;

	}
	/// <summary>
	/// Same steps, checks, column layout and return rule as importaProductoTELBEDOR above. It
	/// shares the same instance fields, so the notes there on ordering and shared state hold here
	/// too.
	/// </summary>
	public bool importaProductoIXBENO(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
	{
		// Must run before the connection and transaction fields are assigned, as in the method
		// above.
		mtdInicializaValores();
		str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
		odbConnection = new SqlConnection(str_cnx);
		odbConnection.Open();
		// As above, the duplicate check and all row inserts share this one transaction, and every
		// early return rolls it back.
		oTran = odbConnection.BeginTransaction();
		if (fuLEnt.HasFile)
		{
			fileName = fuLEnt.FileName;
			savePath = savePath + fileName;
			fuLEnt.SaveAs(savePath);
			flxlPartidas = new XlsFile(true);
			// The duplicate check runs on the file name alone, with quotes doubled. A second
			// upload under the same name is refused even if its contents differ.
			oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
			DataSet oSerie = oData.GetData(odbConnection, oTran);
			if (int.Parse(oSerie.Tables[0].Rows[0]["Count"].ToString()) > 0)
			{
				flxlPartidas.Open("c:\\tmp\\" + fileName);
				flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
				flxlPartidas.Save("c:\\tmp\\log_" + fileName);
				oTran.Rollback();
				odbConnection.Close();
				return false;
			}
			try
			{
				flxlPartidas.Open("c:\\tmp\\" + fileName);
				// The header check compares the exact text of cell A1. An empty A1 throws here and
				// is reported by the catch block.
				if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
				{
					flxlPartidas.Open("c:\\tmp\\" + fileName);
					flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
					flxlPartidas.Save("c:\\tmp\\log_" + fileName);
					oTran.Rollback();
					odbConnection.Close();
					return false;
				}
				int f = 2;
				// Loops from row 2 through RowCount inclusive, one product per row.
				while (!(f > flxlPartidas.RowCount))
				{
					log = 0;
					if (flxlPartidas.GetCellValue(f, 1) != null)
					{
						ClaveProducto = ((object)flxlPartidas.GetCellValue(f, 1)).ToString();
					}
					else
					{
						// The message goes into column 40 of the offending row. Processing stops
						// at this row, and proce is set to 1 so the method reports failure.
						flxlPartidas.SetCellValue(f, 40, "Es necesario la Clave del producto (columna 1)");
						proce = 1;
						log = 1;
						break;
					}
					if (flxlPartidas.GetCellValue(f, 2) != null)
					{
						ClaveProducto2 = ((object)flxlPartidas.GetCellValue(f, 2)).ToString();
					}
					else
					{
						// Columns 2 to 36 fall back to empty strings. No value from an earlier row
						// stays in a field when the current cell is empty.
						ClaveProducto2 = "";
					}
					if (flxlPartidas.GetCellValue(f, 3) != null)
					{
						Descripcion = ((object)flxlPartidas.GetCellValue(f, 3)).ToString();
					}
					else
					{
						Descripcion = "";
					}
					if (flxlPartidas.GetCellValue(f, 4) != null)
					{
						MaterialPeligroso = ((object)flxlPartidas.GetCellValue(f, 4)).ToString();
					}
					else
					{
						MaterialPeligroso = "";
					}
					if (flxlPartidas.GetCellValue(f, 5) != null)
					{
						Pais = ((object)flxlPartidas.GetCellValue(f, 5)).ToString();
					}
					else
					{
						Pais = "";
					}
					if (flxlPartidas.GetCellValue(f, 6) != null)
					{
						ProductoFamilia = ((object)flxlPartidas.GetCellValue(f, 6)).ToString();
					}
					else
					{
						ProductoFamilia = "";
					}
					if (flxlPartidas.GetCellValue(f, 7) != null)
					{
						ProductoTipo = ((object)flxlPartidas.GetCellValue(f, 7)).ToString();
					}
					else
					{
						ProductoTipo = "";
					}
					if (flxlPartidas.GetCellValue(f, 8) != null)
					{
						Fabricante = ((object)flxlPartidas.GetCellValue(f, 8)).ToString();
					}
					else
					{
						Fabricante = "";
					}
					if (flxlPartidas.GetCellValue(f, 9) != null)
					{
						Marca = ((object)flxlPartidas.GetCellValue(f, 9)).ToString();
					}
					else
					{
						Marca = "";
					}
					if (flxlPartidas.GetCellValue(f, 10) != null)
					{
						ProductoPresentacion = ((object)flxlPartidas.GetCellValue(f, 10)).ToString();
					}
					else
					{
						ProductoPresentacion = "";
					}
					if (flxlPartidas.GetCellValue(f, 11) != null)
					{
						ProductoComportamiento = ((object)flxlPartidas.GetCellValue(f, 11)).ToString();
					}
					else
					{
						ProductoComportamiento = "";
					}
					if (flxlPartidas.GetCellValue(f, 12) != null)
					{
						EntidadNegocio = ((object)flxlPartidas.GetCellValue(f, 12)).ToString();
					}
					else
					{
						EntidadNegocio = "";
					}
					if (flxlPartidas.GetCellValue(f, 13) != null)
					{
						UnidadMedida = ((object)flxlPartidas.GetCellValue(f, 13)).ToString();
					}
					else
					{
						UnidadMedida = "";
					}
					if (flxlPartidas.GetCellValue(f, 14) != null)
					{
						ContenidoPorUnidad = ((object)flxlPartidas.GetCellValue(f, 14)).ToString();
					}
					else
					{
						ContenidoPorUnidad = "";
					}
					if (flxlPartidas.GetCellValue(f, 15) != null)
					{
						ContenidoPorPallet = ((object)flxlPartidas.GetCellValue(f, 15)).ToString();
					}
					else
					{
						ContenidoPorPallet = "";
					}
					if (flxlPartidas.GetCellValue(f, 16) != null)
					{
						ContenidoPorCaja = ((object)flxlPartidas.GetCellValue(f, 16)).ToString();
					}
					else
					{
						ContenidoPorCaja = "";
					}
					if (flxlPartidas.GetCellValue(f, 17) != null)
					{
						PesoNeto = ((object)flxlPartidas.GetCellValue(f, 17)).ToString();
					}
					else
					{
						PesoNeto = "";
					}
					if (flxlPartidas.GetCellValue(f, 18) != null)
					{
						PesoBruto = ((object)flxlPartidas.GetCellValue(f, 18)).ToString();
					}
					else
					{
						PesoBruto = "";
					}
					if (flxlPartidas.GetCellValue(f, 19) != null)
					{
						Coleccion = ((object)flxlPartidas.GetCellValue(f, 19)).ToString();
					}
					else
					{
						Coleccion = "";
					}
					if (flxlPartidas.GetCellValue(f, 20) != null)
					{
						SubColeccion = ((object)flxlPartidas.GetCellValue(f, 20)).ToString();
					}
					else
					{
						SubColeccion = "";
					}
					if (flxlPartidas.GetCellValue(f, 21) != null)
					{
						Grupo = ((object)flxlPartidas.GetCellValue(f, 21)).ToString();
					}
					else
					{
						Grupo = "";
					}
					if (flxlPartidas.GetCellValue(f, 22) != null)
					{
						SubGrupo = ((object)flxlPartidas.GetCellValue(f, 22)).ToString();
					}
					else
					{
						SubGrupo = "";
					}
					if (flxlPartidas.GetCellValue(f, 23) != null)
					{
						Temporada = ((object)flxlPartidas.GetCellValue(f, 23)).ToString();
					}
					else
					{
						Temporada = "";
					}
					if (flxlPartidas.GetCellValue(f, 24) != null)
					{
						Modelo = ((object)flxlPartidas.GetCellValue(f, 24)).ToString();
					}
					else
					{
						Modelo = "";
					}
					if (flxlPartidas.GetCellValue(f, 25) != null)
					{
						Color = ((object)flxlPartidas.GetCellValue(f, 25)).ToString();
					}
					else
					{
						Color = "";
					}
					if (flxlPartidas.GetCellValue(f, 26) != null)
					{
						Ancho = ((object)flxlPartidas.GetCellValue(f, 26)).ToString();
					}
					else
					{
						Ancho = "";
					}
					if (flxlPartidas.GetCellValue(f, 27) != null)
					{
						Largo = ((object)flxlPartidas.GetCellValue(f, 27)).ToString();
					}
					else
					{
						Largo = "";
					}
					if (flxlPartidas.GetCellValue(f, 28) != null)
					{
						Alto = ((object)flxlPartidas.GetCellValue(f, 28)).ToString();
					}
					else
					{
						Alto = "";
					}
					if (flxlPartidas.GetCellValue(f, 29) != null)
					{
						UPC = ((object)flxlPartidas.GetCellValue(f, 29)).ToString();
					}
					else
					{
						UPC = "";
					}
					if (flxlPartidas.GetCellValue(f, 30) != null)
					{
						clienteGrupo = ((object)flxlPartidas.GetCellValue(f, 30)).ToString();
					}
					else
					{
						clienteGrupo = "";
					}
					if (flxlPartidas.GetCellValue(f, 31) != null)
					{
						clienteGrupoValor = ((object)flxlPartidas.GetCellValue(f, 31)).ToString();
					}
					else
					{
						clienteGrupoValor = "";
					}
					if (flxlPartidas.GetCellValue(f, 32) != null)
					{
						EAN = ((object)flxlPartidas.GetCellValue(f, 32)).ToString();
					}
					else
					{
						EAN = "";
					}
					if (flxlPartidas.GetCellValue(f, 33) != null)
					{
						SKU = ((object)flxlPartidas.GetCellValue(f, 33)).ToString();
					}
					else
					{
						SKU = "";
					}
					if (flxlPartidas.GetCellValue(f, 34) != null)
					{
						valorDinero = ((object)flxlPartidas.GetCellValue(f, 34)).ToString();
					}
					else
					{
						valorDinero = "";
					}
					if (flxlPartidas.GetCellValue(f, 35) != null)
					{
						conceptoDinero = ((object)flxlPartidas.GetCellValue(f, 35)).ToString();
					}
					else
					{
						conceptoDinero = "";
					}
					if (flxlPartidas.GetCellValue(f, 36) != null)
					{
						moneda = ((object)flxlPartidas.GetCellValue(f, 36)).ToString();
					}
					else
					{
						moneda = "";
					}
					// Always true when reached, as explained for the loop above. Each row that
					// passes the column 1 check is imported.
					if (log == 0)
					{
						// The row data is passed implicitly through the fields set above, with the
						// row number f.
						EjecutaSP_Importa_Producto(IDPersona, f);
					}
					f += 1;
				}
				// Called once after the loop ends, whether it ran to RowCount or stopped at a
				// missing product key.
				ExportaDatosATablaProductos(IDPersona);
			}
			catch (Exception ex)
			{
				// Records the exception in column 40 and the pending SQL text in column 41 of row
				// 1, then saves the log copy and rolls back.
				flxlPartidas.SetCellValue(1, 40, ex.ToString());
				flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
				flxlPartidas.Save("c:\\tmp\\log_" + fileName);
				oTran.Rollback();
				odbConnection.Close();
				flxlPartidas.Save("c:\\tmp\\log_" + fileName);
				return false;
			}
		}
		// True only if no row lacked a product key. Also reached when the upload had no file, in
		// which case the import block is skipped.
		return proce == 0;

	}
}
