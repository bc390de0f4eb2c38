/*
 * Registers a travel manifest sent as a two-table DataSet: a header table and a detail table whose
 * rows name a header through ManifiestoReferencia. Procesa runs the stages in order and stops at
 * the first one that fails. First it checks the structure and adds an ID_Wst_19_Consumo column to
 * the header table. It then logs each header in FH_ADS and writes the returned consumption id back
 * into the header rows. Next it logs each detail row with the id found for its reference, and
 * finally it runs the manifest procedure in FH_DISTRIBUCION for each header. On failure,
 * inhabilitaConsumo changes the status of the consumption records whose ids were captured.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Wst_19 : clsMELVIFEN_Wst_ClaseBase
{
	/// <summary>
	/// Backing store for dsMan; Procesa sets it before any other step reads it.
	/// </summary>
	private DataSet bas;

	public clsMELVIFEN_Wst_19()
	{
		// The response object starts with empty identifiers, the WsT_19 tag and the reception
		// time.
		Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
		Wst_03_Respuesta.UUID = "";
		Wst_03_Respuesta.Referencia = "";
		Wst_03_Respuesta.Transaccion = "WsT_19";
		Wst_03_Respuesta.FechaRecepcion = DateTime.Now;
		BaseDeDatos = "FH_ADS";
	}

	#region "Funciones y procedimientos privados"

	/// <summary>
	/// Columns.Add throws on a duplicate name, so a DataSet that already has this column makes the
	/// method return false.
	/// </summary>
	private bool inicializaWst_19_ConsumoProcesa()
	{
		try
		{
			dtManifiesto.Columns.Add("ID_Wst_19_Consumo", typeof(int));
			return true;
		}
		catch
		{
			return false;
		}
	}

	#endregion

	#region "Funciones y procedimientos publicos"

	public bool Procesa(DataSet dsWsT_19)
	{
		bool valida = false;
		// Stored first because every later step, including inhabilitaConsumo, reads the tables
		// through dsMan.
		dsMan = dsWsT_19;
		// The || chain short-circuits, so each stage runs only when all earlier ones returned
		// true.
		if (
			!validaEstructuraDataSet() ||
			!inicializaWst_19_ConsumoProcesa() ||
			!guardaConsumoManifiesto() ||
			!guardaConsumoManifiestoDetalle() ||
			!generaManifiesto()
			)
		{
			// Whichever stage failed, the consumption records captured so far are moved from
			// status 1 to 2.
			inhabilitaConsumo();
			return valida;
		}
		else
		{
			valida = true;
			return valida;
		}
	}

	public void inhabilitaConsumo()
	{
		int ID_Wst_19_Consumo;
		// There is nothing to update when the dataset is missing, has no tables, or failed before
		// the id column was added. The table count is tested before dtManifiesto reads Tables[0].
		if (dsMan == null || dsMan.Tables.Count == 0 || !dtManifiesto.Columns.Contains("ID_Wst_19_Consumo"))
		{
			return;
		}
		foreach (DataRow dr in dtManifiesto.Rows)
		{
			// Header rows without a captured id hold DBNull, which reads as an empty string and
			// fails TryParse, so those rows are skipped.
			if (dr["ID_Wst_19_Consumo"] != null && int.TryParse(dr["ID_Wst_19_Consumo"].ToString(), out ID_Wst_19_Consumo))
			{
				// Set on every pass because generaManifiesto switches BaseDeDatos to
				// FH_DISTRIBUCION.
				BaseDeDatos = "FH_ADS";
				// Only records still in status 1 and without an incident change to status 2.
				Sentencia = "UPDATE MELVIFEN_Wst_19_Consumo SET ID_Estatus = 2 WHERE ID_Estatus = 1 AND ID_Incidencia IS NULL AND ID_Wst_19_Consumo = " + ID_Wst_19_Consumo;
				GeneraSet();
			}
		}
	}

	/// <summary>
	/// Procesa calls this only after every header and detail consumption step returned true. Each
	/// header row gets its own session, database and field checks, and a failing row does not stop
	/// the rest.
	/// </summary>
	private bool generaManifiesto()
	{
		bool valida = true;
		foreach (DataRow dr in dtManifiesto.Rows)
		{
			UUID = dr["UUID"].ToString();
			Wst_03_Respuesta.Referencia = dr["ManifiestoReferencia"].ToString();
			Wst_03_Respuesta.UUID = UUID;
			if (!validaSesion())
			{
				valida = false;
			}
			else if (obtenerBaseDeDatos(dr) == "")
			{
				valida = false;
			}
			else if (!validaCamposManifiesto(dr))
			{
				valida = false;
			}
			else
			{
				// The manifest procedure receives the row's consumption id, and a user id of zero
				// or less is sent as NULL.
				BaseDeDatos = "FH_DISTRIBUCION";
				Sentencia = "EXEC sp_MELVIFEN_Wst_19_Manifiesto @ID_Wst_19_Consumo = " + dr["ID_Wst_19_Consumo"].ToString() + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
				if (!ExecConResultadoStd())
				{
					generaMensajeDeError(MensajeDeResultado);
				}
				else 
				{
					// On success, the procedure's message goes to the response list with the
					// server time and the processed status.
					Wst_03_Respuesta.Mensaje = MensajeDeResultado;
					Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
					Wst_03_Respuesta.ID_Estatus = 340; // Procesado
					Wst_03_Respuesta.InsertaEnListado();
				}
			}
		}
		return valida;
	}

	/// <summary>
	/// Stops at the first failing field. The nine ids and keys are required integers,
	/// ManifiestoReferencia is required up to 30 characters, Guia and NumeroCajaTransporte are
	/// optional, and both dates are required.
	/// </summary>
	private bool validaCamposManifiesto(DataRow dr)
	{
		if (!validaCampoEntero(dr["ClaveEntidadEmpresaResponsable"].ToString(), "ClaveEntidadEmpresaResponsable", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ClaveEntidadEmpresaFactura"].ToString(), "ClaveEntidadEmpresaFactura", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ID_TipoServicioDistribucion"].ToString(), "ID_TipoServicioDistribucion", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ID_CEDIS"].ToString(), "ID_CEDIS", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ClaveTransportista"].ToString(), "ClaveTransportista", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ID_Transportacion"].ToString(), "ID_Transportacion", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ID_VehiculoTipo"].ToString(), "ID_VehiculoTipo", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ID_Moneda"].ToString(), "ID_Moneda", true))
		{
			return false;
		}
		else if (!validaCampoEntero(dr["ClavePersonaUsuario"].ToString(), "ClavePersonaUsuario", true))
		{
			return false;
		}
		else if (!validaCampoString(dr["ManifiestoReferencia"].ToString(), "ManifiestoReferencia", true, 30))
		{
			return false;
		}
		else if (!validaCampoString(dr["Guia"].ToString(), "Guia", false, 50))
		{
			return false;
		}
		else if (!validaCampoString(dr["NumeroCajaTransporte"].ToString(), "NumeroCajaTransporte", false, 60))
		{
			return false;
		}
		else if (!validaCampoDateTime(dr["FechaEmbarque"].ToString(), "FechaEmbarque", true))
		{
			return false;
		}
		else if (!validaCampoDateTime(dr["FechaEjecucion"].ToString(), "FechaEjecucion", true))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Scans all header rows with an exact, case-sensitive match. The last matching row wins, and 0
	/// comes back when no row matches or its id does not parse. For example, a detail row for
	/// manifest M1 gets 57 when the M1 header stored id 57.
	/// </summary>
	private int buscaWst_19_ConsumoProcesa(string ManifiestoReferencia)
	{
		int regresa = 0;
		foreach (DataRow dr in dtManifiesto.Rows)
		{
			if (dr["ManifiestoReferencia"].ToString() == ManifiestoReferencia)
			{
				try
				{
					// int.Parse throws on a DBNull cell, which reads as an empty string, and the
					// empty catch keeps the current value.
					regresa = int.Parse(dr["ID_Wst_19_Consumo"].ToString());
				}
				catch { }
			}
		}
		return regresa;
	}

	/// <summary>
	/// Each detail row is logged first and only then validated, so an invalid detail row is still
	/// recorded. Either kind of failure makes the result false, but the loop continues.
	/// </summary>
	private bool guardaConsumoManifiestoDetalle()
	{
		bool valida = true;
		BaseDeDatos = "FH_ADS";
		string ManifiestoReferencia;
		int ID_Wst_19_Consumo = 0;
		foreach (DataRow dr in dtAduanaIncidencia.Rows)
		{
			ManifiestoReferencia = (dr["ManifiestoReferencia"] != null && dr["ManifiestoReferencia"].ToString().Trim().Length > 0 ? dr["ManifiestoReferencia"].ToString() : "");
			// A reference with no matching header gives 0, which is sent as NULL for the
			// consumption id.
			ID_Wst_19_Consumo = buscaWst_19_ConsumoProcesa(ManifiestoReferencia);
			Sentencia =
				"EXEC sp_MELVIFEN_Wst_19_Detalle_Consumo " +
					"@ID_Wst_19_Detalle_Consumo = NULL" +
					",@ID_Wst_19_Consumo = " + (ID_Wst_19_Consumo <= 0 ? "NULL" : ID_Wst_19_Consumo.ToString()) +
					",@W19CC_ManifiestoReferencia = " + (dr["OrdenSalidaReferencia"] != null && dr["ManifiestoReferencia"].ToString().Trim().Length > 0 ? "'" + dr["ManifiestoReferencia"].ToString().Replace("'", "''") + "'" : "NULL") +
					",@W19CC_OrdenSalidaReferencia = " + (dr["OrdenSalidaReferencia"] != null && dr["OrdenSalidaReferencia"].ToString().Trim().Length > 0 ? "'" + dr["OrdenSalidaReferencia"].ToString().Replace("'", "''") + "'" : "NULL");

			if (!ExecConResultadoStd())
			{
				generaMensajeDeError(MensajeDeResultado);
				valida = false;
			}
			else if (!validaCamposManifiestoDetalle(dr))
			{
				valida = false;
			}
		}
		return valida;
	}

	private bool validaCamposManifiestoDetalle(DataRow dr)
	{
		if (!validaCampoString(dr["ManifiestoReferencia"].ToString(), "ManifiestoReferencia", true, 30))
		{
			return false;
		}
		else if (!validaCampoString(dr["OrdenSalidaReferencia"].ToString(), "OrdenSalidaReferencia", true, 20))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// On each successful insert, the new consumption id and manifest reference are read from the
	/// first row of the last result table and the id is written into the matching header rows.
	/// </summary>
	private bool guardaConsumoManifiesto()
	{
		bool valida = true;
		BaseDeDatos = "FH_ADS";
		DateTime dt;
		foreach (DataRow dr in dtManifiesto.Rows)
		{
			// Text values have single quotes doubled to stay inside one T-SQL literal, and empty
			// or DBNull cells become NULL. Parsed dates are written as yyyyMMdd HH:mm:ss, a form
			// SQL Server reads the same under any language setting.
			Sentencia =
				"EXEC sp_MELVIFEN_Wst_19_Consumo " +
					"@ID_Wst_19_Consumo = NULL" +
					",@W19C_UUID = " + (dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0 ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
					",@W19C_ClaveEntidadConsumeWS = " + validaStrInt(dr["ClaveEntidadConsumeWS"].ToString()) +
					",@W19C_ClaveEntidadEmpresaResponsable = " + validaStrInt(dr["ClaveEntidadEmpresaResponsable"].ToString()) +
					",@W19C_ClaveEntidadEmpresaFactura = " + validaStrInt(dr["ClaveEntidadEmpresaFactura"].ToString()) +
					",@W19C_ID_TipoServicioDistribucion = " + validaStrInt(dr["ID_TipoServicioDistribucion"].ToString()) +
					",@W19C_ID_CEDIS = " + validaStrInt(dr["ID_CEDIS"].ToString()) +
					",@W19C_ClaveTransportista = " + validaStrInt(dr["ClaveTransportista"].ToString()) +
					",@W19C_ID_Transportacion = " + validaStrInt(dr["ID_Transportacion"].ToString()) +
					",@W19C_ID_VehiculoTipo = " + validaStrInt(dr["ID_VehiculoTipo"].ToString()) +
					",@W19C_ID_Moneda = " + validaStrInt(dr["ID_Moneda"].ToString()) +
					",@W19C_ClavePersonaUsuario = " + validaStrInt(dr["ClavePersonaUsuario"].ToString()) +
					",@W19C_ManifiestoReferencia = " + (dr["ManifiestoReferencia"] != null && dr["ManifiestoReferencia"].ToString().Trim().Length > 0 ? "'" + dr["ManifiestoReferencia"].ToString().Replace("'", "''") + "'" : "NULL") +
					",@W19C_Guia = " + (dr["Guia"] != null && dr["Guia"].ToString().Trim().Length > 0 ? "'" + dr["Guia"].ToString().Replace("'", "''") + "'" : "NULL") +
					",@W19C_NumeroCajaTransporte = " + (dr["NumeroCajaTransporte"] != null && dr["NumeroCajaTransporte"].ToString().Trim().Length > 0 ? "'" + dr["NumeroCajaTransporte"].ToString().Replace("'", "''") + "'" : "NULL") +
					",@W19C_FechaEmbarque = " + (dr["FechaEmbarque"] != null && dr["FechaEmbarque"].ToString().Trim().Length > 0 && DateTime.TryParse(dr["FechaEmbarque"].ToString(), out dt) ? "'" + (dt == DateTime.MinValue ? "NULL" : dt.ToString("yyyyMMdd HH:mm:ss") + "'") : "NULL") +
					",@W19C_FechaEjecucion = " + (dr["FechaEjecucion"] != null && dr["FechaEjecucion"].ToString().Trim().Length > 0 && DateTime.TryParse(dr["FechaEjecucion"].ToString(), out dt) ? "'" + (dt == DateTime.MinValue ? "NULL" : dt.ToString("yyyyMMdd HH:mm:ss") + "'") : "NULL");

			if (!ExecConResultadoStd())
			{
				generaMensajeDeError(MensajeDeResultado);
				valida = false;
			}
			else 
			{
				agregaWst_19_ConsumoProcesa(int.Parse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_Wst_19_Consumo"].ToString()), Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ManifiestoReferencia"].ToString());
			}
		}
		return valida;
	}

	/// <summary>
	/// Sets p1 on every header row whose ManifiestoReferencia equals p2 exactly, so headers sharing
	/// a reference all end up with the same id.
	/// </summary>
	private void agregaWst_19_ConsumoProcesa(int p1, string p2)
	{
		foreach (DataRow dr in dtManifiesto.Rows)
		{
			if (dr["ManifiestoReferencia"].ToString() == p2)
			{
				dr["ID_Wst_19_Consumo"] = p1;
			}
		}
	}

	/// <summary>
	/// Checks stop at the first failure. They cover the dataset, its tables, a count check against
	/// 2, rows in both tables, and then the header and detail column lists.
	/// </summary>
	private bool validaEstructuraDataSet()
	{
		if (DataSetEsNulo(dsMan))
		{
			return false;
		}
		else if (DataSetSinTablas(dsMan))
		{
			return false;
		}
		else if (!DataSetTablesCount(dsMan, 2))
		{
			return false;
		}
		else if (DataTableSinRows(dsMan.Tables[0], "Manifiesto de viaje - Cabecera"))
		{
			return false;
		}
		else if (DataTableSinRows(dsMan.Tables[1], "Manifiesto de viaje - Detalle"))
		{
			return false;
		}
		else if (!validaColumnas(dsMan.Tables[0], camposManifiesto, "Manifiesto de viaje - Cabecera"))
		{
			return false;
		}
		else if (!validaColumnas(dsMan.Tables[1], camposManifiestoDetalle, "Manifiesto de viaje - Detalle"))
		{
			return false;
		}
		return true;
	}

	#endregion

	#region "ImplementacionWstGeneral"

	public DataSet dsMan
	{
		get { return bas; }
		set { bas = value; }
	}

	/// <summary>
	/// Pipe-separated list of the sixteen header columns passed to validaColumnas.
	/// </summary>
	private string camposManifiesto
	{
		get
		{
			string camposRequeridos = "UUID|ClaveEntidadConsumeWS|ClaveEntidadEmpresaResponsable|ClaveEntidadEmpresaFactura|ID_TipoServicioDistribucion|ID_CEDIS|ClaveTransportista|ID_Transportacion|ID_VehiculoTipo|ID_Moneda|ClavePersonaUsuario|ManifiestoReferencia|Guia|NumeroCajaTransporte|FechaEmbarque|FechaEjecucion";
			return camposRequeridos;
		}
	}

	private string camposManifiestoDetalle
	{
		get
		{
			string camposRequeridos = "ManifiestoReferencia|OrdenSalidaReferencia";
			return camposRequeridos;
		}
	}

	#endregion

	#region "Privadas"

	/// <summary>
	/// The header table. It is read live from dsMan, so dsMan must be set and hold at least one
	/// table.
	/// </summary>
	private DataTable dtManifiesto
	{
		get
		{
			return dsMan.Tables[0];
		}
	}

	/// <summary>
	/// Tables[1], the table validated as the manifest detail; each of its rows names a header
	/// through ManifiestoReferencia.
	/// </summary>
	private DataTable dtAduanaIncidencia
	{
		get
		{
			return dsMan.Tables[1];
		}
	}

	#endregion
}
