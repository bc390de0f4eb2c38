/*
 * Imports warehouse locations from an uploaded spreadsheet within one SQL transaction held in
 * fields shared by all methods. importaLocalidades resets state, rejects a file name already
 * present in melvifen_importacionLocalidades, checks the header cell, and sends each row with a
 * warehouse and location to sp_MELVIFEN_ImportacionLocalidades with @tipo=0. If no row fails,
 * ExportaDatosATablaLocalidades calls the same procedure with @tipo=1. It commits only when the
 * procedure reports error 0 and no staged row carries an ImpLoc_Consumo message. Messages go into
 * column 9 of the workbook, which is saved as a log_ copy in c:\tmp.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using FlexCel;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

public class clsMELVIFEN_Imp_Localidades
{
    /// <summary>
    /// Connection, transaction and workbook are fields so the helper methods work on the ones
    /// opened in importaLocalidades; the connection is closed again before that call ends.
    /// </summary>
    private IDbTransaction oTran;
    private IDbConnection odbConnection;
    private DataAccess oData = new DataAccess();
    private ClsUtilities oUtl = new ClsUtilities();
    private FlexCel.XlsAdapter.XlsFile flxlPartidas;
    string str_cnx = "";
    string fileName = "";
    string savePath = "";
    /// <summary>
    /// Values of the row currently being processed. The loop fills them and
    /// EjecutaSP_Importa_Localidades reads them, so they must be set before each call.
    /// </summary>
    string Almacen = "";
    string Localidad = "";
    string LocalidadGrupo = "";
    string ID_PersonaUsuario = "";
    string Prioridad = "";
    string Zona = "";
    string ID_Ingeniero = "";
    int log = 0;
    /// <summary>
    /// Set to 1 by EjecutaSP_Importa_Localidades when a row fails, which sends the export step to
    /// its rollback branch.
    /// </summary>
    int proce = 0;
    /// <summary>
    /// Set only after a successful commit; the caller returns false while it stays false.
    /// </summary>
    bool exportado = false;
    DataSet dsImp = new DataSet();

    public clsMELVIFEN_Imp_Localidades()
	{
	}

    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns false on a duplicate file name, a wrong header, a failed row, a failed export or an
    /// exception, and each of those paths rolls back and closes the connection.
    /// </summary>
    public bool importaLocalidades(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string servidorpro)
    {
        int i = 0;
        // Must run first. savePath is appended to below, so without the reset a second call on the
        // same instance would build c:\tmp\a.xlsxb.xlsx.
        InicializaValores();
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        odbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        odbConnection.Open();
        oTran = odbConnection.BeginTransaction();
        //De la importacion
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            savePath += fileName;
            fuLEnt.SaveAs(savePath);
           
            flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
            
            oData.Sentencia = "select count(*) as Count from melvifen_importacionLocalidades where ImpLoc_archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
            DataSet dt = oData.GetData(odbConnection, oTran);
            if (int.Parse(dt.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                flxlPartidas.SetCellValue(1, 9, "Anteriormente ya fue procesado este archivo");
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();
                return false;
            }
            try
            {
                //Recorremos las lineas del excel y realizamos las validaciones necesarias
                flxlPartidas.Open("c:\\tmp\\" + fileName);
                // Cell A1 must hold the expected header text. An empty A1 makes ToString throw,
                // and the catch below logs that exception.
                if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave del almacen")
                {
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 9, "Archivo con formato incorrecto en la columna 1");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }



                // There is no blank-row cutoff, so every row up to RowCount is read. Rows whose
                // warehouse or location is blank after trimming are skipped without a message.
                for (int Fila = 2; Fila <= flxlPartidas.RowCount; Fila++)
                {
                    log = 0;

                    if (flxlPartidas.GetCellValue(Fila, 1) != null) { Almacen = flxlPartidas.GetCellValue(Fila, 1).ToString(); } else { Almacen = ""; }
                    if (flxlPartidas.GetCellValue(Fila, 2) != null) { Localidad = flxlPartidas.GetCellValue(Fila, 2).ToString(); } else { Localidad = ""; }
                    if (flxlPartidas.GetCellValue(Fila, 3) != null) { LocalidadGrupo = flxlPartidas.GetCellValue(Fila, 3).ToString(); } else { LocalidadGrupo = ""; }
                    if (flxlPartidas.GetCellValue(Fila, 4) != null) { Prioridad = flxlPartidas.GetCellValue(Fila, 4).ToString(); } else { Prioridad = ""; }
                    if (flxlPartidas.GetCellValue(Fila, 5) != null) { Zona = flxlPartidas.GetCellValue(Fila, 5).ToString(); } else { Zona = ""; }
                    if (flxlPartidas.GetCellValue(Fila, 6) != null) { ID_Ingeniero = flxlPartidas.GetCellValue(Fila, 6).ToString(); } else { ID_Ingeniero = ""; }

                    if (log == 0) 
                    {
                        if (!string.IsNullOrEmpty(Almacen.Trim()) && !string.IsNullOrEmpty(Localidad.Trim()))
                        {
                            // i counts failed rows. The loop continues after a failure so that
                            // each row still gets its message in column 9.
                            if (!EjecutaSP_Importa_Localidades(IDPersona, Fila, id_entidad)) i++;
                        }
                    }
                }
                // Any failed row is turned into an exception so that the catch performs the
                // rollback and writes the summary into the log.
                if (i == 0) { ExportaDatosATablaLocalidades(IDPersona); if (!exportado) return false; }
                    else throw new System.InvalidOperationException("Error en el proceso de insercion localidad en temporal ");
            }
            catch (System.Exception ex)
            {                
                // The saved log keeps the per-row messages already written, plus the exception in
                // row 1 column 9 and the last SQL text in row 1 column 10.
                flxlPartidas.SetCellValue(1, 9, ex.ToString());
                flxlPartidas.SetCellValue(1, 10, oData.Sentencia.ToString());
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback();
                odbConnection.Close();                       
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            oTran.Rollback();
            odbConnection.Close();
        }
        return true;
    }

    /// <summary>
    /// Finalizes the staged rows. Even when the procedure reports error 0, any staged row with a
    /// non-null ImpLoc_Consumo is copied to its spreadsheet row and the whole import is rolled
    /// back. Commit happens only when no such row remains, with the procedure's ErrorDesc as the
    /// row 1 message.
    /// </summary>
    private void ExportaDatosATablaLocalidades(string IDPersona)
    {
        if (proce == 0)
        {
            oData.Sentencia = "execute sp_MELVIFEN_ImportacionLocalidades @tipo=1,@ImpLoc_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "',@ID_PersonaUsuario='" + EscapaSql(IDPersona) + "'";
            dsImp = oData.GetData(odbConnection, oTran);
            if (dsImp.Tables[0].Rows.Count > 0)
            {
                if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
                {
                    oData.Sentencia = "select ImpLoc_LineaExcel,ImpLoc_Consumo from melvifen_ImportacionLocalidades where ImpLoc_Archivo='" + EscapaSql(fileName.ToString()) + "' and ImpLoc_Consumo is not null";
                    DataSet dt;
                    dt = oData.GetData(odbConnection, oTran);
                    if (dt.Tables[0].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow row in dt.Tables[0].Rows)
                        {
                            // DataRow lookup by name falls back to a case-insensitive match, so
                            // ImpLoc_lineaExcel still finds the ImpLoc_LineaExcel column.
                            flxlPartidas.SetCellValue(int.Parse(row["ImpLoc_lineaExcel"].ToString().Trim()), 9, row["ImpLoc_Consumo"].ToString().Trim());
                        }
                        oTran.Rollback();
                        odbConnection.Close();
                        flxlPartidas.SetCellValue(1, 9, "No se generaron las localidades");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    }
                    else
                    {

                        flxlPartidas.SetCellValue(1, 9, dsImp.Tables[0].Rows[0]["ErrorDesc"].ToString());
                        oTran.Commit();
                        exportado = true;
                        odbConnection.Close();
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    }
                }
                else
                {
                    oData.Sentencia = "select ImpLoc_LineaExcel,ImpLoc_Consumo from melvifen_ImportacionLocalidades where ImpLoc_Archivo='" + EscapaSql(fileName.ToString()) + "' and ImpLoc_Consumo is not null";
                    DataSet dt;
                    dt = oData.GetData(odbConnection, oTran);
                    if (dt.Tables[0].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow row in dt.Tables[0].Rows)
                        {
                            flxlPartidas.SetCellValue(int.Parse(row["ImpLoc_LineaExcel"].ToString().Trim()), 9, row["ImpLoc_Consumo"].ToString().Trim());
                        }
                        oTran.Rollback();
                        odbConnection.Close();
                        flxlPartidas.SetCellValue(1, 9, "No se generaron las Localidades");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    }
                    else
                    {
                        oTran.Rollback();
                        flxlPartidas.SetCellValue(1, 9, "No se generaron las Localidades");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                        odbConnection.Close();
                    }
                }
            }
            else
            {
                // When the procedure returns no result, the transaction is rolled back without
                // saving a log, and exportado stays false so the caller returns false.
                oTran.Rollback();
                odbConnection.Close();
            }

        }
        else
        {
            flxlPartidas.Save("c:\\tmp\\log_" + fileName);
            oTran.Rollback();
            odbConnection.Close();
        }
    }

    /// <summary>
    /// Stages one row from the field values set by the loop, with Entidad and iLinea passed as
    /// numbers inside quotes. Returns false and sets proce when the procedure reports a non-zero
    /// error or returns no rows. On success its ErrorDesc is still written to the row as a status.
    /// </summary>
    private bool EjecutaSP_Importa_Localidades(string IDPersona, int iLinea, int Entidad)
    {
        oData.Sentencia = "execute sp_MELVIFEN_ImportacionLocalidades @tipo=0,@ImpLoc_Almacen='" + EscapaSql(Almacen) +
            "',@ID_Localidad='" + EscapaSql(Localidad) + "'" +
            ",@ID_LocalidadGrupo='" + EscapaSql(LocalidadGrupo) + "',@ImpLoc_Prioridad='" + EscapaSql(Prioridad) +
            "',@ImpLoc_Zona='" + EscapaSql(Zona) + "',@ImpLoc_Ingeniero='" + EscapaSql(ID_Ingeniero) +
            "',@ID_PersonaUsuario='" + EscapaSql(IDPersona) + "',@ID_EntidadNegocio='" + Entidad + "',@ImpLoc_LineaExcel='" + iLinea + "'" +
            ",@ImpLoc_Archivo='" + EscapaSql(fileName) + "'";
        dsImp = oData.GetData(odbConnection, oTran);
        if (dsImp.Tables[0].Rows.Count > 0)
        {
            if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
            {
                flxlPartidas.SetCellValue(iLinea, 9, dsImp.Tables[0].Rows[0]["ErrorDesc"].ToString());
            }
            else
            {
                flxlPartidas.SetCellValue(iLinea, 9, dsImp.Tables[0].Rows[0]["ErrorDesc"].ToString());
                proce = 1; return false;
            }
        }
        else
        {
            flxlPartidas.SetCellValue(iLinea, 9, "No se guardaron los Datos");
            proce = 1; return false;
        }

        return true;
    }
    /// <summary>
    /// Clears per-call state so a reused instance does not carry row values, failure flags or the
    /// previous file name in savePath into the next import.
    /// </summary>
    private void InicializaValores()
    {

        Localidad = Almacen = LocalidadGrupo = ID_PersonaUsuario = Prioridad = Zona = ID_Ingeniero = "";
        log = proce = 0;
        exportado = false;
        savePath = @"c:\tmp\";
    }
}
