/*
 * Handles the product and document work of the warehouse start page: searching products to
 * classify or verify, opening a chosen product on another page, paging the result grids, and
 * finding, attaching and mailing files linked to a product or exit ticket. State is shared through
 * the session. Most handlers first require an account in sClienteContable and a customs base in
 * sBaseAduana other than "0", and take the database name from sBase. Search results are cached
 * under session keys so that paging handlers can rebind without running the query again. Row
 * commands store the chosen product in ID_Producto before redirecting. File work runs from search
 * to upload to selection to sending.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
namespace WMS_m
{
	public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
	{
		/// <summary>
		/// Runs the product catalogue search with the five filter checkboxes, caches the first
		/// result table and binds grdProducto from that cache. It also clears the control and
		/// invoice fields used by the document search.
		/// </summary>
		protected void imgBuscaProductos_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				// The account check comes before the customs check, and a customs value of "0"
				// counts as none chosen. Either failure returns before any query runs or any grid
				// changes.
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
					return;
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
					return;
				}
				// Each checkbox becomes one search flag, and the product key is trimmed. The
				// database comes from sBase, not from the customs base.
				System.Data.DataSet dataSet = new clsMELVIFEN_Prc_ProductoClasificacion
				{
					BaseDeDatos = this.Session["sBase"].ToString(),
					prd_ClaveProducto = this.txtBuscaProducto.Value.Trim(),
					prd_Clasificados = this.chkClasificadosP.Checked,
					prd_Confimados = this.chkConfirmadosP.Checked,
					prd_Previo = this.chkPrevioP.Checked,
					prd_PrimeraVez = this.chkPrimeraVezP.Checked,
					prd_Discrepancia = this.chkDiscrepanciaP.Checked
				}.BuscaProductosClasificacion(5);
				// The counts are worked out from the whole DataSet before only its first table is
				// cached.
				this.CuentaElementosClasificacionCatalogo(dataSet);
				// grdProducto_RowCommand later copies this cached table into
				// dsProductosClasificar, so the classification page receives the same rows the
				// user saw.
				this.Session["dsPaginacionP"] = dataSet.Tables[0];
				this.grdProducto.DataSource = (System.Data.DataTable)this.Session["dsPaginacionP"];
				this.grdProducto.DataBind();
				this.txtControlDoc.Value = string.Empty;
				this.txtFacturaDoc.Value = string.Empty;
				// After every rebind, tableSelection is applied again to the four classification
				// grids, with indexes 1 to 4. The verification grids use 5 to 8 and the file grid
				// uses 9.
				this.tableSelection(this.grdClasificacionControl, 1);
				this.tableSelection(this.grdProductoControlClasificacion, 2);
				this.tableSelection(this.grdRutaOptimaClasificacion, 3);
				this.tableSelection(this.grdProducto, 4);
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		protected void imgActualizaFotable_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
		}
		/// <summary>
		/// After the same account and customs checks, clears the control and invoice fields and
		/// calls CargarControlesVerificar with 7.
		/// </summary>
		protected void imgProductoVerifica_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					this.txtControlDoc.Value = string.Empty;
					this.txtFacturaDoc.Value = string.Empty;
					this.CargarControlesVerificar(7);
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Acts only on the "Select" command. It stores the product key from the row's
		/// CommandArgument, builds a label from the active filters and moves to the classification
		/// page.
		/// </summary>
		protected void grdProducto_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else if (e.CommandName == "Select")
				{
					// Both branches leave the trimmed CommandArgument in ID_Producto. The Add is
					// used only when the key is not present yet.
					if (this.Session["ID_Producto"] != null)
					{
						this.Session["ID_Producto"] = e.CommandArgument.ToString().Trim();
					}
					else
					{
						this.Session.Add("ID_Producto", e.CommandArgument.ToString().Trim());
					}
					// Joins the labels of the checked filters, each ending in a comma. For
					// example, with only "Primera Vez" and "Previo" checked, the result is
					// "Primera Vez, Confirmó Previo," before the trailing comma is removed.
					string text = ((this.chkPrimeraVezP.Checked ? "Primera Vez," : "") + (this.chkPrevioP.Checked ? " Confirmó Previo," : "") + (this.chkClasificadosP.Checked ? " Con Clasificación," : "") + (this.chkConfirmadosP.Checked ? " Con Confirmación," : "") + (this.chkDiscrepanciaP.Checked ? " Con Discrepancia," : "")).Trim();
					// Drops the last character, which is always the trailing comma when any filter
					// is checked. With no filter checked the string is empty and stays empty.
					text = ((text.Length > 0) ? text.Substring(0, text.Length - 1) : "");
					this.Session["sNavegacion"] = text;
					// Clearing the control number and invoice means the next page works by product
					// alone.
					this.Session["sNumeroControl"] = string.Empty;
					this.Session["sFactura"] = string.Empty;
					// Passes the current search result to the next page only when a search has
					// been cached. Otherwise dsProductosClasificar keeps whatever it held before.
					if (this.Session["dsPaginacionP"] != null)
						this.Session["dsProductosClasificar"] = (System.Data.DataTable)this.Session["dsPaginacionP"];
					// The redirect comes last, so all the session values above are written before
					// leaving the page.
					this.Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx");
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Verification counterpart of grdProducto_RowCommand. It stores the selected product and
		/// clears the control number and invoice, but builds no filter label and copies no result
		/// list before redirecting.
		/// </summary>
		protected void grdProductoVerifica_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else if (e.CommandName == "Select")
				{
					if (this.Session["ID_Producto"] != null)
					{
						this.Session["ID_Producto"] = e.CommandArgument.ToString().Trim();
					}
					else
					{
						this.Session.Add("ID_Producto", e.CommandArgument.ToString().Trim());
					}
					this.Session["sNumeroControl"] = string.Empty;
					this.Session["sFactura"] = string.Empty;
					this.Response.Redirect("MELVIFEN_Prc_Verificacion.aspx");
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Looks up the invoice and product for an exit-order search and box number, and shows the
		/// classification status. If the status text says the product is not classified, it
		/// redirects to the classification page.
		/// </summary>
		private void BusquedaProductosPorCaja()
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					clsMELVIFEN_Prc_ProductoClasificacion productoClasificacion = new clsMELVIFEN_Prc_ProductoClasificacion
					{
						prd_busqueda = this.txtBuscaOrdenSalida.Value.Trim(),
						BaseDeDatos = this.Session["sBase"].ToString(),
						prd_numerocaja = this.txtCajaNaranja.Value.Trim(),
						ID_Roll = ((this.Session["ID_Roll"] == null) ? 0 : int.Parse(this.Session["ID_Roll"].ToString()))
					};
					System.Data.DataSet dataSet = productoClasificacion.BuscaFacturaCajaProducto();
					// Only the first row is read. When there are no rows, sFactura and ID_Producto
					// keep their earlier session values, so the label below can show an invoice
					// from an earlier lookup.
					if (dataSet.Tables[0].Rows.Count > 0)
					{
						this.Session["sNumeroControl"] = string.Empty;
						this.Session["sFactura"] = ((dataSet.Tables[0].Rows[0]["Imp_COMMERCIAL_INVOICE_NO"] != System.DBNull.Value) ? dataSet.Tables[0].Rows[0]["Imp_COMMERCIAL_INVOICE_NO"].ToString() : null);
						this.Session["ID_Producto"] = ((dataSet.Tables[0].Rows[0]["Prd_ClaveProducto"] != System.DBNull.Value) ? dataSet.Tables[0].Rows[0]["Prd_ClaveProducto"].ToString() : null);
					}
					this.lblFacturaClasificacion.Text = ((this.Session["sFactura"] != null) ? this.Session["sFactura"].ToString() : string.Empty);
					// The second query reuses the same object and filters. It reads ErrorDesc from
					// the first row, so it depends on at least one row being returned.
					dataSet = productoClasificacion.BuscarProductosClasificados();
					string value = dataSet.Tables[0].Rows[0]["ErrorDesc"].ToString();
					// A plain text match on the returned message decides the redirect. Any other
					// message is shown in lblResultado as HTML.
					if (value.Contains("no esta clasificado"))
					{
						this.Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx");
					}
					this.lblResultado.InnerHtml = value;
					this.txtProductoClasificacion.Value = "";
					this.txtProductoClasificacion.Focus();
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Finds the products in a box under the current control number and filters the cached
		/// classification list down to them. The result is bound to grdProductoControlClasificacion
		/// and cached for paging. Unlike the other searches, it uses sBaseAduana as the database.
		/// </summary>
		private void BusquedaPorCaja()
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					System.Data.DataSet dataSet = new clsMELVIFEN_Prc_ProductoClasificacion
					{
						BaseDeDatos = this.Session["sBaseAduana"].ToString(),
						cla_NumeroControl = this.lblControlClasificacion.Text.Trim(),
						prd_numerocaja = this.txtCajaNaranja.Value.Trim()
					}.ConsultaProductoCaja();
					if (dataSet.Tables[0].Rows.Count > 0)
					{
						this.Session["sNumeroControl"] = string.Empty;
						this.Session["sFactura"] = ((dataSet.Tables[0].Rows[0]["Factura"] != System.DBNull.Value) ? dataSet.Tables[0].Rows[0]["Factura"].ToString() : null);
						this.Session["ID_Producto"] = ((dataSet.Tables[0].Rows[0]["Producto"] != System.DBNull.Value) ? dataSet.Tables[0].Rows[0]["Producto"].ToString() : null);
					}
					// The array has one slot per returned row, with a minimum of one slot. For
					// example, 3 rows give 3 product keys, while 0 rows give a single null slot
					// that no ID can equal, so the filter below matches nothing.
					string[] array = new string[(dataSet.Tables.Count > 0) ? ((dataSet.Tables[0].Rows.Count > 0) ? dataSet.Tables[0].Rows.Count : 1) : 1];
					int num = 0;
					foreach (System.Data.DataRow dataRow in dataSet.Tables[0].Rows)
					{
						array[num] = dataRow["Producto"].ToString();
						num++;
					}
					System.Data.DataTable dataTable = null;
					if (this.Session["dsProductosClasificacion"] != null)
					{
						// Keeps only the cached rows whose "ID" column equals one of the box's
						// product keys. The comparison is exact and case-sensitive.
						System.Data.EnumerableRowCollection<System.Data.DataRow> enumerableRowCollection = ((System.Data.DataSet)this.Session["dsProductosClasificacion"]).Tables[0].AsEnumerable().Where(delegate (System.Data.DataRow r)
						{
							string[] array2 = array;
							for (int i = 0; i < array2.Length; i++)
							{
								string text = array2[i];
								if (r.Field<string>("ID").ToString().Equals(text))
								{
									return true;
								}
							}
							return false;
						});
						// CopyToDataTable throws when it has no rows to copy, so an empty match
						// leaves dataTable null instead.
						if (enumerableRowCollection.Count<System.Data.DataRow>() > 0)
						{
							dataTable = enumerableRowCollection.CopyToDataTable<System.Data.DataRow>();
						}
						if (dataTable != null)
						{
							this.grdProductoControlClasificacion.DataSource = dataTable;
							this.grdProductoControlClasificacion.DataBind();
							// grdProductoControlClasificacion_PageIndexChanging rebinds from this
							// cached table.
							this.Session["dsPaginacion"] = dataTable;
						}
						else
						{
							this.grdProductoControlClasificacion.Dispose();
							this.grdProductoControlClasificacion.DataBind();
						}
					}
					this.lblFacturaClasificacion.Text = ((this.Session["sFactura"] != null) ? this.Session["sFactura"].ToString() : string.Empty);
					this.txtProductoClasificacion.Value = "";
					this.txtProductoClasificacion.Focus();
					this.tableSelection(this.grdClasificacionControl, 1);
					this.tableSelection(this.grdProductoControlClasificacion, 2);
					this.tableSelection(this.grdRutaOptimaClasificacion, 3);
					this.tableSelection(this.grdProducto, 4);
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Moves the box-product grid to the requested page and rebinds it from the table that
		/// BusquedaPorCaja cached, without querying again.
		/// </summary>
		protected void grdProductoControlClasificacion_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					System.Web.UI.WebControls.GridView gridView = (System.Web.UI.WebControls.GridView)sender;
					gridView.PageIndex = e.NewPageIndex;
					gridView.DataSource = (System.Data.DataTable)this.Session["dsPaginacion"];
					gridView.DataBind();
					this.tableSelection(this.grdClasificacionControl, 1);
					this.tableSelection(this.grdProductoControlClasificacion, 2);
					this.tableSelection(this.grdRutaOptimaClasificacion, 3);
					this.tableSelection(this.grdProducto, 4);
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Paging for the verification product grid. It rebinds from the table cached under
		/// dsPaginacionV and then applies tableSelection again to the verification grids, with
		/// indexes 5 to 8.
		/// </summary>
		protected void grdProductoControlVerificacion_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					System.Web.UI.WebControls.GridView gridView = (System.Web.UI.WebControls.GridView)sender;
					gridView.PageIndex = e.NewPageIndex;
					gridView.DataSource = (System.Data.DataTable)this.Session["dsPaginacionV"];
					gridView.DataBind();
					this.tableSelection(this.grdVerificacionControl, 5);
					this.tableSelection(this.grdProductoControlVerificacion, 6);
					this.tableSelection(this.grdRutaOptimaVerificacion, 7);
					this.tableSelection(this.grdProductoVerifica, 8);
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Sends the verification search text, untrimmed, to BuscarProductosEtiquetados and shows
		/// the ErrorDesc of the first result row as HTML. It then clears and focuses the product
		/// input for the next scan.
		/// </summary>
		private void BusquedaProductosPorCajaVerificacion()
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					this.lblResultadoVerificacion.InnerHtml = new clsMELVIFEN_Prc_ProductoClasificacion
					{
						BaseDeDatos = this.Session["sBase"].ToString(),
						prd_busqueda = this.txtBuscarVerficacion.Value
					}.BuscarProductosEtiquetados().Tables[0].Rows[0]["ErrorDesc"].ToString();
					this.txtProductoVerificacion.Value = "";
					this.txtProductoVerificacion.Focus();
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Pages the control-number grid. The outer grid lists distinct control numbers, and each
		/// of its rows gets a nested grdFacturaControl bound to the cached rows for that number.
		/// </summary>
		protected void grdClasificacionControl_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					System.Data.DataTable dataTable = null;
					System.Data.DataSet dataSet = (System.Data.DataSet)this.Session["dsControlesC"];
					System.Web.UI.WebControls.GridView gridView = (System.Web.UI.WebControls.GridView)sender;
					gridView.PageIndex = e.NewPageIndex;
					// ToTable with distinct set to true keeps one row for each NumeroControl
					// value, so a control number that appears with several invoices is listed
					// once.
					gridView.DataSource = dataSet.Tables[0].DefaultView.ToTable(true, new string[]
					{ "NumeroControl"
					});
					gridView.DataBind();
					foreach (System.Web.UI.WebControls.GridViewRow gvr in gridView.Rows)
					{
						// The nested grid is found inside each rendered row after the outer
						// DataBind, so this loop has to follow that bind.
						System.Web.UI.WebControls.GridView gridView2 = (System.Web.UI.WebControls.GridView)gvr.FindControl("grdFacturaControl");
						if (dataSet.Tables.Count > 0)
						{
							System.Data.EnumerableRowCollection<System.Data.DataRow> enumerableRowCollection = dataSet.Tables[0].AsEnumerable().Where(delegate (System.Data.DataRow r)
							{
								// Matches on the rendered text of the row's second cell, which is
								// the control number column of the outer grid.
								return r.Field<string>("NumeroControl").Equals(gvr.Cells[1].Text);
							});
							if (enumerableRowCollection.Count<System.Data.DataRow>() > 0)
							{
								dataTable = enumerableRowCollection.CopyToDataTable<System.Data.DataRow>();
							}
							if (dataTable != null)
							{
								gridView2.DataSource = dataTable;
							}
						}
						gridView2.DataBind();
					}
					this.tableSelection(this.grdClasificacionControl, 1);
					this.tableSelection(this.grdProductoControlClasificacion, 2);
					this.tableSelection(this.grdRutaOptimaClasificacion, 3);
					this.tableSelection(this.grdProducto, 4);
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Applies tableSelection again to the classification grids and saves the current TabName
		/// and SubTabName hidden values in the session. It does not run the account or customs
		/// checks.
		/// </summary>
		protected void imgFotableControlC_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				this.tableSelection(this.grdClasificacionControl, 1);
				this.tableSelection(this.grdProductoControlClasificacion, 2);
				this.tableSelection(this.grdRutaOptimaClasificacion, 3);
				this.tableSelection(this.grdProducto, 4);
				this.Session["TabName"] = this.TabName.Value;
				this.Session["SubTabName"] = this.SubTabName.Value;
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Applies tableSelection again to the four classification grids only, and leaves the
		/// session unchanged.
		/// </summary>
		protected void imgFotableCatalagoC_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				this.tableSelection(this.grdClasificacionControl, 1);
				this.tableSelection(this.grdProductoControlClasificacion, 2);
				this.tableSelection(this.grdRutaOptimaClasificacion, 3);
				this.tableSelection(this.grdProducto, 4);
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Verification counterpart of imgFotableControlC_Click. It uses grid indexes 5 to 8 and
		/// also saves the tab names.
		/// </summary>
		protected void imgFotableControlV_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				this.tableSelection(this.grdVerificacionControl, 5);
				this.tableSelection(this.grdProductoControlVerificacion, 6);
				this.tableSelection(this.grdRutaOptimaVerificacion, 7);
				this.tableSelection(this.grdProductoVerifica, 8);
				this.Session["TabName"] = this.TabName.Value;
				this.Session["SubTabName"] = this.SubTabName.Value;
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Applies tableSelection again to the four verification grids only.
		/// </summary>
		protected void imgFotableCatalogoV_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			try
			{
				this.tableSelection(this.grdVerificacionControl, 5);
				this.tableSelection(this.grdProductoControlVerificacion, 6);
				this.tableSelection(this.grdRutaOptimaVerificacion, 7);
				this.tableSelection(this.grdProductoVerifica, 8);
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Counts the checked rows in the file grid. It opens the send dialog only when at least
		/// one file is checked, and clears the recipient, subject and message boxes first.
		/// </summary>
		protected void btnEnviar_ServerClick(object sender, System.EventArgs e)
		{
			try
			{
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					int num = 0;
					foreach (System.Web.UI.WebControls.GridViewRow gridViewRow in this.grdArchivos.Rows)
					{
						if (((System.Web.UI.HtmlControls.HtmlInputCheckBox)gridViewRow.Cells[0].FindControl("chkArchivo")).Checked)
						{
							num++;
						}
					}
					if (num == 0)
					{
						clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar un archivo...");
					}
					else
					{
						this.txtEnviarPara.Text = string.Empty;
						this.txtEnviarAsunto.Text = string.Empty;
						this.txtEnviarMensaje.Text = string.Empty;
						// The dialog is opened in the browser through a registered jQuery call, so
						// it appears only after this postback renders.
						string script = "$('#modEnviaArchivos').modal();\r\n";
						clsMELVIFEN_Utils.registraScript(this, script);
						this.tableSelection(this.grdArchivos, 9);
					}
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Searches for files linked to a product, control number, invoice, box or exit ticket. It
		/// binds the results to grdArchivos and caches them under dsPaginacionA.
		/// </summary>
		protected void btnBuscarArchivos_ServerClick(object sender, System.EventArgs e)
		{
			cs_MELVIFEN_RelacionArchivo cs_MELVIFEN_RelacionArchivo = new cs_MELVIFEN_RelacionArchivo();
			try
			{
				// When an exit ticket is entered, the account and customs checks are skipped.
				if (this.txtTicketSalidaDoc.Value.Trim().Length == 0 && this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.txtTicketSalidaDoc.Value.Trim().Length == 0 && (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0"))
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					cs_MELVIFEN_RelacionArchivo.BaseDeDatos = this.Session["sBase"].ToString().Trim();
					// With a ticket entered and no product, validaTicketSalidaDocExiste runs
					// first. The session value sBaseD, read right after it, then replaces sBase as
					// the database to search.
					if (this.txtTicketSalidaDoc.Value.Trim().Length > 0 && this.txtProductoDoc.Value.Trim().Length == 0)
					{
						this.validaTicketSalidaDocExiste();
						cs_MELVIFEN_RelacionArchivo.BaseDeDatos = this.Session["sBaseD"].ToString().Trim();
					}
					cs_MELVIFEN_RelacionArchivo.Producto = this.txtProductoDoc.Value.Trim();
					// The customs base is sent only when its text is longer than one character;
					// otherwise it goes as an empty string.
					cs_MELVIFEN_RelacionArchivo.Rea_Aduana = ((this.Session["sBaseAduana"].ToString().Trim().Length > 1) ? this.Session["sBaseAduana"].ToString().Trim() : "");
					cs_MELVIFEN_RelacionArchivo.Rea_NumeroControl = this.txtControlDoc.Value.Trim();
					cs_MELVIFEN_RelacionArchivo.Rea_Factura = this.txtFacturaDoc.Value.Trim();
					cs_MELVIFEN_RelacionArchivo.Rea_Bulto = this.txtBultoDoc.Value.Trim();
					cs_MELVIFEN_RelacionArchivo.Rea_TicketSalida = this.txtTicketSalidaDoc.Value.Trim();
					System.Data.DataSet dataSet = cs_MELVIFEN_RelacionArchivo.BuscaRelacionArchivo();
					if (dataSet.Tables[0].Rows.Count > 0)
					{
						// The second result table carries the status. A positive Error value shows
						// ErrorDesc instead of binding the files.
						if (int.Parse(dataSet.Tables[1].Rows[0]["Error"].ToString()) > 0)
						{
							clsMELVIFEN_Utils.muestraError(this, dataSet.Tables[1].Rows[0]["ErrorDesc"].ToString().Trim());
						}
						else
						{
							// Caches the whole DataSet, not just one table.
							this.Session["dsPaginacionA"] = dataSet;
							this.grdArchivos.DataSource = dataSet;
							this.grdArchivos.DataBind();
							this.tableSelection(this.grdArchivos, 9);
						}
					}
					else
					{
						// Rebinds the grid without a new source before showing that nothing was
						// found.
						this.grdArchivos.DataBind();
						clsMELVIFEN_Utils.muestraError(this, "No hay documentos relacionados.");
					}
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Uploads one file and records its link to either a product or an exit ticket. The
		/// database row is saved first and the file is written to disk after it, and the refreshed
		/// file list is then shown.
		/// </summary>
		protected void btnRelacionaArchivos_ServerClick(object sender, System.EventArgs e)
		{
			
			string str = string.Empty;
			try
			{
				if (this.txtTicketSalidaDoc.Value.Trim().Length == 0 && this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.fuArchivos.PostedFile.ContentLength > 0)
				{
					if (this.txtTicketSalidaDoc.Value.Trim().Length == 0 && (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0"))
					{
						clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
					}
					else
					{
						string[] array = this.fuArchivos.PostedFile.FileName.Split(new char[]
						{
							'.'
						});
						cs_MELVIFEN_RelacionArchivo cs_MELVIFEN_RelacionArchivo = new cs_MELVIFEN_RelacionArchivo();
						// A product with no ticket stores under sBase, and a ticket with no
						// product stores under sBaseD. Filling both is refused. If neither is
						// filled, the folder path stays empty and BaseDeDatos is not set.
						if (this.txtProductoDoc.Value.Trim().Length > 0 && this.txtTicketSalidaDoc.Value.Trim().Length == 0)
						{
							this.validaProductoDocExiste();
							str = "/Documentos/" + this.Session["sBase"].ToString() + "/Archivos/";
							cs_MELVIFEN_RelacionArchivo.BaseDeDatos = this.Session["sBase"].ToString().Trim();
						}
						else if (this.txtTicketSalidaDoc.Value.Trim().Length > 0 && this.txtProductoDoc.Value.Trim().Length == 0)
						{
							this.validaTicketSalidaDocExiste();
							cs_MELVIFEN_RelacionArchivo.BaseDeDatos = this.Session["sBaseD"].ToString().Trim();
							str = "/Documentos/" + this.Session["sBaseD"].ToString().Trim() + "/Archivos/";
						}
						else if (this.txtTicketSalidaDoc.Value.Trim().Length > 0 && this.txtProductoDoc.Value.Trim().Length > 0)
						{
							clsMELVIFEN_Utils.muestraError(this, "Solo puede relacionar por ticket o por producto.");
							return;
						}
						// Creates the target folder below the page's physical directory when it
						// does not exist yet, before the file is saved there.
						if (!System.IO.Directory.Exists(Server.MapPath("") + str))
						{
							System.IO.Directory.CreateDirectory(Server.MapPath("") + str);
						}
						// ID_Persona must be in the session and must parse as an integer;
						// otherwise the catch shows the error.
						cs_MELVIFEN_RelacionArchivo.ID_Persona = int.Parse(this.Session["ID_Persona"].ToString());
						cs_MELVIFEN_RelacionArchivo.Producto = this.txtProductoDoc.Value.Trim();
						cs_MELVIFEN_RelacionArchivo.Rea_Aduana = ((this.Session["sBaseAduana"].ToString().Trim().Length > 1) ? this.Session["sBaseAduana"].ToString().Trim() : "");
						cs_MELVIFEN_RelacionArchivo.ClaveAduana = ((this.Session["sClaveAduana"] != null && this.Session["sClaveAduana"].ToString().Trim().Length > 0) ? this.Session["sClaveAduana"].ToString().Trim() : "");
						cs_MELVIFEN_RelacionArchivo.Rea_NumeroControl = this.txtControlDoc.Value.Trim();
						cs_MELVIFEN_RelacionArchivo.Rea_Factura = this.txtFacturaDoc.Value.Trim();
						cs_MELVIFEN_RelacionArchivo.Rea_Bulto = this.txtBultoDoc.Value.Trim();
						cs_MELVIFEN_RelacionArchivo.Rea_Archivo = Server.MapPath("");
						// Splits the uploaded name into its parts. For example, "factura.pdf"
						// gives the name "factura" and the extension "pdf", with the dot removed.
						cs_MELVIFEN_RelacionArchivo.Rea_NombreArchivo = System.IO.Path.GetFileNameWithoutExtension(this.fuArchivos.PostedFile.FileName);
						cs_MELVIFEN_RelacionArchivo.Rea_ExtensionArchivo = System.IO.Path.GetExtension(this.fuArchivos.PostedFile.FileName).TrimStart(new char[] { '.' });
						cs_MELVIFEN_RelacionArchivo.Rea_Url = str;
						cs_MELVIFEN_RelacionArchivo.Rea_Notas = this.txtNotasDoc.Value.Trim();
						cs_MELVIFEN_RelacionArchivo.Rea_TicketSalida = this.txtTicketSalidaDoc.Value.Trim();
						// The file is written only when GuardaRelacionArchivo reports success. On
						// failure, its ErroRelacionArchivo message is shown and nothing is saved
						// to disk.
						if (cs_MELVIFEN_RelacionArchivo.GuardaRelacionArchivo())
						{
							this.fuArchivos.PostedFile.SaveAs(Server.MapPath("") + "/" + cs_MELVIFEN_RelacionArchivo.Rea_Url);
							// Searches again with the same object, so the list shown reflects the
							// same product or ticket filters, including the new record.
							ds = cs_MELVIFEN_RelacionArchivo.BuscaRelacionArchivo();
							if (int.Parse(ds.Tables[1].Rows[0]["Error"].ToString()) > 0)
							{
								clsMELVIFEN_Utils.muestraError(this, ds.Tables[1].Rows[0]["ErrorDesc"].ToString().Trim());
							}
							else
							{
								this.grdArchivos.DataSource = ds;
								this.grdArchivos.DataBind();
								this.tableSelection(this.grdArchivos, 9);
							}
						}
						else
						{
							clsMELVIFEN_Utils.muestraError(this, cs_MELVIFEN_RelacionArchivo.ErroRelacionArchivo);
						}
					}
				}
				else
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar un archivo...");
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
		/// <summary>
		/// Emails the checked files from grdArchivos. The HTML body holds the user's message, the
		/// sender's name and a table with one row per checked file.
		/// </summary>
		protected void btnEnviarCorreo_Click(object sender, System.EventArgs e)
		{
			ClsUtilities clsUtilities = new ClsUtilities();
			
			try
			{
				// The body and table header are built before the session checks, so a failed check
				// simply discards them.
				string str = this.txtEnviarMensaje.Text.Trim() + "<br /><br />Enviado por " + this.Session["Per_NombreCompleto"].ToString() + ", desde WMS Movil. " + "<br /><br />" + "<table cellspacing='0' cellpadding='3' border='1' style='border-color:gray;border-style:solid;'><tr style='background-color:#337AB7;color:white'>" + "<td>Producto</td><td>Control</td><td>Factura</td><td>Bulto Naranja</td><td>Notas</td><td>Agregó</td><td>Fecha</td><td>Archivo</td></tr>";
				if (this.Session["sClienteContable"] == null)
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
				}
				else if (this.Session["sBaseAduana"] == null || this.Session["sBaseAduana"].ToString() == "0")
				{
					clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
				}
				else
				{
					this.lstArchivo = new List<string>();
					foreach (System.Web.UI.WebControls.GridViewRow gridViewRow in this.grdArchivos.Rows)
					{
						if (((System.Web.UI.HtmlControls.HtmlInputCheckBox)gridViewRow.Cells[0].FindControl("chkArchivo")).Checked)
						{
							// Cells 1 to 7 fill the table columns from product to date. The second
							// DataKey value fills the file column, and the first DataKey value of
							// each checked row is added to lstArchivo.
							str = str + "<tr><td>" + gridViewRow.Cells[1].Text + "</td><td>" + gridViewRow.Cells[2].Text + "</td><td>" + gridViewRow.Cells[3].Text + "</td><td>" + gridViewRow.Cells[4].Text + "</td><td>" + gridViewRow.Cells[5].Text + "</td><td>" + gridViewRow.Cells[6].Text + "</td><td>" + gridViewRow.Cells[7].Text + "</td><td>" + this.grdArchivos.DataKeys[gridViewRow.RowIndex].Values[1].ToString() + "</td></tr>";
							this.lstArchivo.Add(this.grdArchivos.DataKeys[gridViewRow.RowIndex].Values[0].ToString());
							((System.Web.UI.HtmlControls.HtmlInputCheckBox)gridViewRow.Cells[0].FindControl("chkArchivo")).Checked = false;
						}
					}
					str += "</table>";
					// Semicolons in the recipient box become commas; for example "a;b" is sent as
					// "a,b". The body is closed with "</table>" before sending, and lstArchivo is
					// passed along with it.
					clsUtilities.EnviaNotificacion(this.Session["sBase"].ToString(), this.txtEnviarPara.Text.Trim().Replace(";", ","), this.txtEnviarAsunto.Text.Trim(), str, this.lstArchivo);
					clsMELVIFEN_Utils.muestraExito(this, "Los archivos seleccionados fueron enviados correctamente...");
					this.tableSelection(this.grdArchivos, 9);
				}
			}
			catch (System.Exception ex)
			{
				clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
			}
		}
	}
}
