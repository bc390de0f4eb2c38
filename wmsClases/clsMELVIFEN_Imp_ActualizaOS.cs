/*
 * Imports an uploaded Excel sheet of service orders and applies each data row to the database
 * through a stored procedure. Everything runs in one transaction on a single connection, so rows
 * are committed only if every row succeeds. Per-row outcomes go into column 12 of the workbook,
 * and the annotated copy is saved as a log_ file beside the upload in c:\tmp.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Globalization;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;

public class clsMELVIFEN_Imp_ActualizaOS
{
	// data members
	SqlTransaction m_Transaccion;
	SqlConnection m_Coneccion;
	DataAccess oData = new DataAccess();
	ClsUtilities oUtl = new ClsUtilities();
	clsMELVIFEN_Bitacora oBit = new clsMELVIFEN_Bitacora();
	string m_strSQL = "";
	string m_strServer = "";
	string m_strDataBase = "";
	string m_strSentencia = "";
	string str_cnx = "";
	
	
	public clsMELVIFEN_Imp_ActualizaOS()
	{
	}

	/// <summary>
	/// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Hara
	/// becomes O''Hara.
	/// </summary>
	private static string TextoSql(string valor)
	{
		return valor.Replace("'", "''");
	}

	/// <summary>
	/// Values that parse as invariant-culture decimals are returned bare, e.g. "12.5" or "-3". Any
	/// other non-empty text is quoted with its quotes doubled, e.g. abc becomes 'abc'.
	/// </summary>
	private static string NumeroSql(string valor)
	{
		decimal numero;
		if (valor == "" || decimal.TryParse(valor, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numero))
		{ return valor; }
		return "'" + valor.Replace("'", "''") + "'";
	}

	/// <summary>
	/// Returns true on a committed load and false on a bad header, any failed row or an exception.
	/// The header row's column 12 states the overall result.
	/// </summary>
	public
	bool ActualizaOS(string Server_MapPath, string ID_Persona, AsyncFileUpload fuLEnt,
		     Page oPagina, string PersonaEntidad, int ID_PersonaEntidad, string servidorpro)
	{
		string carpeta = @"c:\tmp";
		carpeta = carpeta + @"\";
		string ticket = "";
		string os = "";
		string TIPO = "";
		string CAC = "";
		string ESTATUS = "";
		string IncClave = "";
		string Operador = "";
		string Contacto = "";
		string Notas = "";
		string oss = "";
		int Error1 = 0; int Error5 = 0; int Error7 = 0; int Error8 = 0;
		int Error = 0;
		str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), PersonaEntidad.Trim());

		IDbConnection cnx = new SqlConnection(str_cnx);
		cnx.Open();
		// Each stored procedure call receives this connection and transaction, so the commit or
		// rollback below covers all rows together.
		IDbTransaction idb = cnx.BeginTransaction();
		// inicia transaccion para actualizar varias tablas

		if (fuLEnt.HasFile)
		{
			// Carga el archivo al servidor
			string carpeta_archivo = fuLEnt.FileName;			
			carpeta = carpeta + carpeta_archivo;
			fuLEnt.SaveAs(carpeta);
			XlsFile Result = new XlsFile(true);
			try
			{
				// Error8 is set just after opening and is reported in the log message if an
				// exception occurs.
				Result.Open(@"c:\tmp\" + carpeta_archivo);
				Error8 = 1;
				// The first ten header cells must match these exact texts. Error ends up holding
				// the highest mismatching column number, so the message names only that one
				// column.
				if (Result.GetCellValue(1, 1).ToString().Trim() != "Ticket") { Error = 1; }
				if (Result.GetCellValue(1, 2).ToString().Trim() != "OS") { Error = 2; }
				if (Result.GetCellValue(1, 3).ToString().Trim() != "TIPO DE SERVICIO") { Error = 3; }
				if (Result.GetCellValue(1, 4).ToString().Trim() != "CAC (SERÍA CON CLAVE)") { Error = 4; }
				if (Result.GetCellValue(1, 5).ToString().Trim() != "ESTATUS") { Error = 5; }
				if (Result.GetCellValue(1, 6).ToString().Trim() != "Incidencia por clave") { Error = 6; }
				if (Result.GetCellValue(1, 7).ToString().Trim() != "OPERADOR") { Error = 7; }
				if (Result.GetCellValue(1, 8).ToString().Trim() != "CONTACTO") { Error = 8; }
				if (Result.GetCellValue(1, 9).ToString().Trim() != "Fecha") { Error = 9; }
				if (Result.GetCellValue(1, 10).ToString().Trim() != "Notas") { Error = 10; }

				if (Error > 0)
				{
					Result.Open(@"c:\tmp\" + carpeta_archivo);
					Result.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna " + Error.ToString().Trim());
					Result.Save(@"c:\tmp\log_" + carpeta_archivo);
					idb.Rollback(); cnx.Close();
					return false;
				}

				// No hay error en formato de excel puede continuar
				int iRetorno = 0;
				// una vez ya procesado it toma el siguiente renglon
				for (int i = 2; i <= Result.RowCount; i++)
				{

					Error1 = 0;
					// The first row with an empty Ticket cell ends the scan, even if RowCount
					// reports more rows.
					if (Result.GetCellValue(i, 1) == null) { break; }
					if (Result.GetCellValue(i, 1) != null) { ticket = Result.GetCellValue(i, 1).ToString(); } else { Result.SetCellValue(i, 12, "Es necesario el Ticket"); Error1 = 1; iRetorno = 1; }

					// Error7 and Error5 carry over between consecutive rows with the same ticket
					// and reset only when the ticket changes.
					if (ticket != oss)
					{ Error7 = 0; Error5 = 0; }

					if (Result.GetCellValue(i, 2) != null) { os = Result.GetCellValue(i, 2).ToString(); } else { Result.SetCellValue(i, 12, "Es necesario el os"); Error1 = 1; iRetorno = 1; }
					if (Result.GetCellValue(i, 3) != null) { TIPO = Result.GetCellValue(i, 3).ToString(); } else { TIPO = ""; }
					if (Result.GetCellValue(i, 4) != null) { CAC = Result.GetCellValue(i, 4).ToString(); } else { Result.SetCellValue(i, 12, "Es necesario el cac"); Error1 = 1; iRetorno = 1; }
					if (Result.GetCellValue(i, 5) != null) { ESTATUS = Result.GetCellValue(i, 5).ToString(); } else { Result.SetCellValue(i, 12, "Es necesario el estatus"); Error1 = 1; iRetorno = 1; }
					// A blank or missing incidence, or any code other than "382", sets Error7.
					// Code "382" sets Error5 to 2, which sends that row, and later rows of the
					// same ticket, to "Incongruencia en los Datos".
					if (Result.GetCellValue(i, 6) != null)
					{
						IncClave = Result.GetCellValue(i, 6).ToString();
						if (IncClave == "") { Error7 = 1; }
						else
						{
							if (IncClave == "382") { Error5 = 2; }
							else { Error7 = 1; }

						}
					}
					else { IncClave = ""; Error7 = 1; }
					if (Result.GetCellValue(i, 7) != null) { Operador = Result.GetCellValue(i, 7).ToString(); } else { Result.SetCellValue(i, 12, "Es necesario el operador"); Error1 = 1; iRetorno = 1; }
					if (Result.GetCellValue(i, 8) != null) { Contacto = Result.GetCellValue(i, 8).ToString(); } else { Contacto = ""; }
					if (Result.GetCellValue(i, 10) != null) { Notas = Result.GetCellValue(i, 10).ToString(); } else { Notas = ""; }

					if (Error1 == 0)
					{
                    
                    if ((Error7 == 1) && (Error5 == 0))
					{
						// NO RECOLECTADO needs an incidence code. RECOLECTADO has its code
						// replaced with "16" before saving.
						if ((ESTATUS == "NO RECOLECTADO") && (IncClave == ""))
						{ Result.SetCellValue(i, 12, "Es necesaria la incidencia"); iRetorno = 1; }
						else
						{
							if (ESTATUS == "RECOLECTADO")
							{

                        IncClave = "16";
                    }

                        // Text arguments are quoted through TextoSql, while the incidence,
                        // operator and person id go through NumeroSql.
                        oData.Sentencia = @"EXECUTE sp_MELVIFEN_ActualizaOSDetalle '" + TextoSql(ticket) + @"','" + TextoSql(os.Trim()) +
													"','" + TextoSql(TIPO.Trim()) + "','" + TextoSql(CAC.Trim()) + "','" + TextoSql(ESTATUS.Trim()) +
													"'," + NumeroSql(IncClave.Trim()) + "," + NumeroSql(Operador.Trim()) + ",'" +
													TextoSql(Contacto.Trim()) + "','" + TextoSql(Notas.Trim()) + "'," + NumeroSql(ID_Persona.Trim());
						
                        DataSet dsGuardar = oData.GetData(cnx, idb);

						// The procedure reports success only through an "error" column of "0" in
						// the first row. An empty result also counts as a failure.
						if (dsGuardar.Tables[0].Rows.Count > 0)
						{
							if(dsGuardar.Tables[0].Rows[0]["error"].ToString().Trim() == "0")
							{ Result.SetCellValue(i, 12, "Datos Guardados"); }
							else { Result.SetCellValue(i, 12, "Datos No Guardados " + dsGuardar.Tables[0].Rows[0]["error"].ToString().Trim()); iRetorno = 1; }
							

						}
							else { Result.SetCellValue(i, 12, "Datos No Guardados"); iRetorno = 1; }
					}
						

                }
						else
						{
							Result.SetCellValue(i, 12, "Incongruencia en los Datos"); iRetorno = 1;
						}
					}
					// Remembers this ticket so the next row can tell whether it continues the same
					// ticket.
					oss = ticket;

				}

				// A single failed row rolls back every row. The log still shows which rows would
				// have saved.
				if (iRetorno == 1)
				{
					Result.SetCellValue(1, 12, "No se cargo el archivo.");
					Result.Save(@"c:\tmp\log_" + carpeta_archivo);
					idb.Rollback(); cnx.Close();
					return false;
				}
				
					Result.SetCellValue(1, 12, "Se cargo el archivo.");
					Result.Save(@"c:\tmp\log_" + carpeta_archivo);
					idb.Commit(); cnx.Close();
				
			}
			catch (Exception e)
			{
				// Rollback runs before logging so the connection is closed even if logging or
				// saving the workbook fails.
				idb.Rollback(); cnx.Close();
				oBit.BitacoraEs(carpeta_archivo, "NO se realizo la carga del archivo por " + e.Message + @"\nLinea" + Error8.ToString(), PersonaEntidad.Trim());
				Result.Save(@"c:\tmp\log_" + carpeta_archivo);
				return false;
			}
		}
		// Also reached when no file was uploaded.
		return true;
	}
}
