/*
 * Imports outbound order lines from an uploaded Excel workbook inside one database transaction.
 * The upload is saved under c:\tmp and rejected if its name already appears in
 * melvifen_importacionSal. Each data row from row 3 onward is then read into strings and checked
 * for required columns, and each complete row is sent to sp_MELVIFEN_ImpSal. Status text for every
 * row and for the whole file goes into column 50, and the workbook is saved beside the upload as
 * log_ plus its name. Only when no row failed does sp_MELVIFEN_GeneraImpSalida run, and the
 * transaction commits only if no staged row of the file then has ImpSal_Consumo set; every other
 * outcome rolls back. The method assigns the instance members str_cnx and fileName and sends every
 * statement through oData.Sentencia, so those members hold this call's values afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;



public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b becomes
    /// a''b; a null input is returned unchanged as null. Every sheet value and the file name pass
    /// through it before being concatenated into a statement, always after Trim, so it never sees
    /// null here.
    /// </summary>
    private static string EscapaComillas(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns false for a file name already imported, for any invalid or rejected row, for a
    /// failed generation step and for any exception, each time after rolling back and saving the
    /// log. Returns true after a commit, and also when fuLEnt holds no file, in which case the
    /// opened transaction is only rolled back. servidorpro and Entidad are trimmed and used to
    /// build the connection string.
    /// </summary>
    public bool OrdenSalidaZALTAREX_OUTSHINE(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,
                                      string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
        #region Variables
        string CveSerAlm = "";
        string CveSerDis = "";
        string CveRef = "";
        string TipoEnt = "";
        string lugarEntrega = "";
        string TipoReferencia = "";

        string CveAlmDes = "";
        string CveAlmOri = "";

        string Transportista = "";
        string Recolectar = "";

        string EntidadOrigen = "";
        string ClaveDireccionEnt = "";

        string EntidadDest = "";
        string ClaveDireccionRec = "";

        string LugarEnt = "";

        string Sustituir = "";

        string EmpaqueEnv = "";
        string ClaveRef1 = "";
        string ClaveRef2 = "";

        string NomContacto = "";
        string PuestoContacto = "";
        string TelContacto = "";
        string FaxContacto = "";
        string CorreoContacto = "";

        string FechaCompInicio = "";
        string FechaCompTermino = "";
        string Notas = "";
        string NotasInt = "";
        string Observaciones = "";

        string ClaveProd = "";
        string CveTarima = "";
        string TipoProd = "";

        string CantSol = "";
        string Estatus = "";
        string Costo = "";
        string Lote = "";
        string CaducidadLotes = "";
        string NumTelaLote = "";
        string PO = "";

        // Despite its name this is a sheet column index, not a flag: every status message is
        // written to column 50. Row 1 of that column holds the file-level outcome, and the catch
        // block also writes the failing SQL into column error + 1.
        int error = 50;
        DataSet ds = new DataSet();

        // Working folder for the upload; the file is saved here under its own name, and the log
        // copy under log_ plus the same name. The literal c:\tmp\ paths used later must stay in
        // step with this value.
        string path = "c:\\tmp\\";
        // Per-row failure flag: it is reset to 0 at the start of each row and set to 1 when a
        // required cell is empty or staging returns no result, which keeps that row from being
        // sent or marks it as failed.
        int reg = 0;
        // File-level failure flag: once any row is invalid or rejected by sp_MELVIFEN_ImpSal it
        // stays 1, and after the loop the whole import is rolled back instead of generating
        // output.
        int registrosVacios = 0;
        // Counts consecutive rows whose column 1 is empty; the loop uses it to stop scanning after
        // a run of blank rows.
        int RegistrosEnBlanco = 0;

        #endregion

        //Conexiones necesarias
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        // One connection and one transaction cover the duplicate check, every staging call and the
        // final generation, so nothing from the file is kept unless the whole file succeeds. Each
        // exit path below closes the connection itself.
        IDbConnection conn = new System.Data.SqlClient.SqlConnection(str_cnx);
        conn.Open();
        IDbTransaction tran = conn.BeginTransaction();

        // Without an uploaded file every step is skipped, the empty transaction is rolled back and
        // the method still returns true.
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            path = path + fileName;

            // The workbook is later opened from this disk path, not from the upload stream, so the
            // save must come first.
            fuLEnt.SaveAs(path);

            // One FlexCel workbook object is used both to read the rows and to write status
            // messages. It is opened from the saved copy and written out under the log_ name, so
            // the saved upload itself is not overwritten.
            FlexCel.XlsAdapter.XlsFile Sal = new FlexCel.XlsAdapter.XlsFile(true);

            //Verificamos que el archivo no se haya importado anteriormente
            oData.Sentencia = "select * from melvifen_importacionSal " +
                              "where ImpSal_Archivo='" + EscapaComillas(fileName.ToString().Trim()) + "'";
            // The duplicate check runs inside the same transaction and matches by file name only.
            // A renamed copy of an imported workbook passes, and a different workbook that reuses
            // an old name is rejected.
            DataSet dv = oData.GetData(conn, tran);

            // On a duplicate only row 1 gets a message; the log is saved and the method returns
            // false before any data row is read.
            if (dv.Tables[0].Rows.Count > 0)
            {
                Sal.Open("c:\\tmp\\" + fileName);
                Sal.SetCellValue(1, error, "Anteriormente ya fue procesado este archivo");
                Sal.Save("c:\\tmp\\log_" + fileName);
                tran.Rollback();
                conn.Close();
                return false;
            }

            // Any exception raised while reading the workbook, running a statement or parsing a
            // returned line number is handled by the catch below, which logs it and rolls back.
            try
            {
                Sal.Open("c:\\tmp\\" + fileName);

                // Rows 1 and 2 are skipped; data starts at row 3 and runs to the sheet's RowCount
                // unless the blank-row limit ends the loop first.
                for (int NumLinea = 3; NumLinea <= Sal.RowCount; NumLinea++)
                {
                    // reg must start at 0 for every row, because the checks below only ever set it
                    // to 1.
                    reg = 0;
                    // An optional cell that is empty leaves its variable as it was, so the
                    // optional fields listed here are blanked first. Required fields are not
                    // listed because an empty one sets reg and the row is not sent.
                    TipoEnt = TipoReferencia = Recolectar = Sustituir = EmpaqueEnv = ClaveRef1 = ClaveRef2 = NomContacto = PuestoContacto = TelContacto = FaxContacto = CorreoContacto = FechaCompTermino = CveTarima = TipoProd = Estatus = Costo = PO = "";
                    // An empty column 1 makes the whole row count as blank and be skipped. The
                    // counter climbs from 1 to 10 over the first ten consecutive blank rows, and
                    // the eleventh consecutive blank row breaks out of the loop; any row with
                    // column 1 filled resets the count.
                    if (Sal.GetCellValue(NumLinea, 1) == null)
                    {
                        if (RegistrosEnBlanco == 10) break;
                        else RegistrosEnBlanco++;
                        continue;
                    }

                    // Column 1 is known to be non-null here, so it is read without a check; from
                    // this point on an empty required cell only flags the row.
                    CveSerAlm = Sal.GetCellValue(NumLinea, 1).ToString();
                    RegistrosEnBlanco = 0;

                    if (Sal.GetCellValue(NumLinea, 2) != null)
                    {
                        CveSerDis = Sal.GetCellValue(NumLinea, 2).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        // Each required column follows this pattern. The message overwrites column
                        // error on the current row, so when several required cells are empty only
                        // the last one checked stays visible, while reg and registrosVacios record
                        // the failure.
                        Sal.SetCellValue(NumLinea, error, "Es necesario la Clave de Servicio Distribucion");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 3) != null)
                    {
                        CveRef = Sal.GetCellValue(NumLinea, 3).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario el numero de Referencia");
                        registrosVacios = 1; ;
                        reg = 1;
                    }

                    // Optional columns such as this one have no else branch: an empty cell leaves
                    // the value that was blanked at the top of the row.
                    if (Sal.GetCellValue(NumLinea, 4) != null)
                    {
                        TipoEnt = Sal.GetCellValue(NumLinea, 4).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    if (Sal.GetCellValue(NumLinea, 5) != null)
                    {
                        lugarEntrega = Sal.GetCellValue(NumLinea, 5).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario el lugar de entrega");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 6) != null)
                    {
                        TipoReferencia = Sal.GetCellValue(NumLinea, 6).ToString();
                        RegistrosEnBlanco = 0;
                    } 

                    if (Sal.GetCellValue(NumLinea, 7) != null)
                    {
                        CveAlmOri = Sal.GetCellValue(NumLinea, 7).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario la clave de Almacen de Origen");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 8) != null)
                    {
                        CveAlmDes = Sal.GetCellValue(NumLinea, 8).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario la clave de Almacen de destino");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 9) != null)
                    {
                        Transportista = Sal.GetCellValue(NumLinea, 9).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario la clave del Transportista");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 10) != null)
                    {
                        Recolectar = Sal.GetCellValue(NumLinea, 10).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 11) != null)
                    {
                        EntidadOrigen = Sal.GetCellValue(NumLinea, 11).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario la Entidad Origen");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 12) != null)
                    {
                        ClaveDireccionEnt = Sal.GetCellValue(NumLinea, 12).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la Clave de Direccion de Entrega");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 13) != null)
                    {
                        EntidadDest = Sal.GetCellValue(NumLinea, 13).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesario la Entidad Destino");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 14) != null)
                    {
                        ClaveDireccionRec = Sal.GetCellValue(NumLinea, 14).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la Clave de Direccion de Entrega");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 15) != null)
                    {
                        LugarEnt = Sal.GetCellValue(NumLinea, 15).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 16) != null)
                    {
                        Sustituir = Sal.GetCellValue(NumLinea, 16).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 17) != null)
                    {
                        EmpaqueEnv = Sal.GetCellValue(NumLinea, 17).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 18) != null)
                    {
                        ClaveRef1 = Sal.GetCellValue(NumLinea, 18).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 19) != null)
                    {
                        ClaveRef2 = Sal.GetCellValue(NumLinea, 19).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 20) != null)
                    {
                        NomContacto = Sal.GetCellValue(NumLinea, 20).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 21) != null)
                    {
                        PuestoContacto = Sal.GetCellValue(NumLinea, 21).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 22) != null)
                    {
                        TelContacto = Sal.GetCellValue(NumLinea, 22).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 23) != null)
                    {
                        FaxContacto = Sal.GetCellValue(NumLinea, 23).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 24) != null)
                    {
                        CorreoContacto = Sal.GetCellValue(NumLinea, 24).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 25) != null)
                    {
                        FechaCompInicio = Sal.GetCellValue(NumLinea, 25).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la información de Contacto");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 26) != null)
                    {
                        FechaCompTermino = Sal.GetCellValue(NumLinea, 26).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 27) != null)
                    {
                        Notas = Sal.GetCellValue(NumLinea, 27).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la Fecha Compromiso Inicio");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 28) != null)
                    {
                        NotasInt = Sal.GetCellValue(NumLinea, 28).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la Fecha Compromiso Termino");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 29) != null)
                    {
                        Observaciones = Sal.GetCellValue(NumLinea, 29).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Son necesarias las notas");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 30) != null)
                    {
                        ClaveProd = Sal.GetCellValue(NumLinea, 30).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la Clave de Producto");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 31) != null)
                    {
                        CveTarima = Sal.GetCellValue(NumLinea, 31).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 32) != null)
                    {
                        TipoProd = Sal.GetCellValue(NumLinea, 32).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 33) != null)
                    {
                        CantSol = Sal.GetCellValue(NumLinea, 33).ToString();
                        RegistrosEnBlanco = 0;
                    }
                    else
                    {
                        Sal.SetCellValue(NumLinea, error, "Es necesaria la Cantidad Solicitada");
                        registrosVacios = 1;
                        reg = 1;
                    }

                    if (Sal.GetCellValue(NumLinea, 34) != null)
                    {
                        Estatus = Sal.GetCellValue(NumLinea, 34).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    if (Sal.GetCellValue(NumLinea, 35) != null) 
                    {
                        Costo = Sal.GetCellValue(NumLinea, 35).ToString();
                        RegistrosEnBlanco = 0;
                    }                

                    // The lot columns 36 to 38 are optional but are not in the reset at the top of
                    // the row; they are blanked only after a row has been sent to the procedure.
                    if (Sal.GetCellValue(NumLinea, 36) != null) 
                    {
                        Lote = Sal.GetCellValue(NumLinea, 36).ToString();
                        RegistrosEnBlanco = 0;
                    }      

                    if (Sal.GetCellValue(NumLinea, 37) != null) 
                    {
                        NumTelaLote = Sal.GetCellValue(NumLinea, 37).ToString();
                        RegistrosEnBlanco = 0;
                    }                   

                    if (Sal.GetCellValue(NumLinea, 38) != null) 
                    {
                        CaducidadLotes = Sal.GetCellValue(NumLinea, 38).ToString();
                        RegistrosEnBlanco = 0;
                    }                  

                    if (Sal.GetCellValue(NumLinea, 39) != null) 
                    {
                        PO = Sal.GetCellValue(NumLinea, 39).ToString();
                        RegistrosEnBlanco = 0;
                    }

                    //Datos a procesar
                    if (reg == 0)
                    {
                        // Builds the staging call for a complete row. Arguments are positional, so
                        // their order here, which differs from the sheet column order, has to
                        // match the parameter list of sp_MELVIFEN_ImpSal. IDPersona goes first
                        // without quotes, and every text value is trimmed, quote-doubled and
                        // wrapped in quotes. NumLinea and the file name are passed too; the lookup
                        // after the loop filters on this file name and uses ImpSal_LineaExcel as a
                        // sheet row number.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                        + IDPersona.ToString() + ",'"
                        + EscapaComillas(CveSerAlm.Trim()) + "','"
                        + EscapaComillas(CveSerDis.Trim()) + "','"
                        + EscapaComillas(CveAlmOri.Trim()) + "','"
                        + EscapaComillas(CveAlmDes.Trim()) + "','"
                        + EscapaComillas(Transportista.Trim()) + "','"
                        + EscapaComillas(EntidadOrigen.Trim()) + "','"
                        + EscapaComillas(ClaveDireccionEnt.Trim()) + "','"
                        + EscapaComillas(EntidadDest.Trim()) + "','"
                        + EscapaComillas(ClaveDireccionRec.Trim()) + "','"
                        + EscapaComillas(Sustituir.Trim()) + "','"
                        + EscapaComillas(EmpaqueEnv.Trim()) + "','"
                        + EscapaComillas(ClaveRef1.Trim()) + "','"
                        + EscapaComillas(CveRef.Trim()) + "','"
                        + EscapaComillas(TipoEnt.Trim()) + "','"
                        + EscapaComillas(Recolectar.Trim()) + "','"
                        + EscapaComillas(ClaveRef2.Trim()) + "','"
                        + EscapaComillas(PuestoContacto.Trim()) + "','"
                        + EscapaComillas(TelContacto.Trim()) + "','"
                        + EscapaComillas(NomContacto.Trim()) + "','"
                        + EscapaComillas(FaxContacto.Trim()) + "','"
                        + EscapaComillas(CorreoContacto.Trim()) + "','"
                        + EscapaComillas(FechaCompInicio.Trim()) + "','"
                        + EscapaComillas(FechaCompTermino.Trim()) + "','"
                        + EscapaComillas(Notas.Trim()) + "','"
                        + EscapaComillas(NotasInt.Trim()) + "','"
                        + EscapaComillas(Observaciones.Trim()) + "','"
                        + EscapaComillas(ClaveProd.Trim()) + "','"
                        + EscapaComillas(CveTarima.Trim()) + "','"
                        + EscapaComillas(TipoProd.Trim()) + "','"
                        + EscapaComillas(CantSol.Trim()) + "','"
                        + EscapaComillas(Estatus.Trim()) + "','"
                        + EscapaComillas(Costo.Trim()) + "','"
                        + EscapaComillas(Lote.Trim()) + "','"
                        + EscapaComillas(NumTelaLote.Trim()) + "','"
                        + EscapaComillas(CaducidadLotes.Trim()) + "','"
                        + NumLinea + "','"
                        + EscapaComillas(fileName.ToString().Trim()) + "', '"
                        + EscapaComillas(lugarEntrega.Trim()) + "', '" + EscapaComillas(TipoReferencia.Trim()) + "', '"
                        + EscapaComillas(PO.Trim()) + "'";

                        ds = oData.GetData(conn, tran);

                        // The first row of the first result set decides the outcome. An error
                        // value of "0" marks the sheet row as processed. Any other value marks it
                        // as not processed and fails the whole file. Reading the error column
                        // throws if the procedure returns no column of that name, and control then
                        // goes to the catch block.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                Sal.SetCellValue(NumLinea, error, "Datos Procesados");
                            }
                            else
                            {
                                Sal.SetCellValue(NumLinea, error, "No se Procesaron los Datos");
                                registrosVacios = 1;
                            }
                        }
                        else
                        {
                            // An empty result set is treated as a failure of both this row and the
                            // file.
                            Sal.SetCellValue(NumLinea, error, "Error al procesar los datos");
                            registrosVacios = 1;
                            reg = 1;
                        }

                        // Lote, NumTelaLote and CaducidadLotes are blanked here after each row
                        // that reached the procedure, because the reset at the top of the row does
                        // not include them.
                        Lote = "";
                        NumTelaLote = "";
                        CaducidadLotes = "";
                    }
                }


                //Si todos los datos son correctos.. generamos la salida
                if (registrosVacios == 0)
                {
                    // Runs only when every non-blank row was staged successfully. The procedure
                    // gets the user id and the file name. An empty first result set counts as
                    // failure, and the content of a non-empty one is not examined.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscapaComillas(fileName.ToString().Trim()) + "'";
                    ds = oData.GetData(conn, tran);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //recuperamos los # de consumo
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) " +
                                          "where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaComillas(fileName.ToString().Trim()) + "'";
                        // Staged rows of this file that now have ImpSal_Consumo set are read back
                        // on the same connection and transaction. Finding any of them makes the
                        // import fail.
                        DataSet ConSal = oData.GetData(conn, tran);

                        if (ConSal.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow rows in ConSal.Tables[0].Rows)
                            {
                                // Each ImpSal_Consumo value is written into column error of the
                                // sheet row given by ImpSal_LineaExcel. Int32.Parse throws if that
                                // value is not an integer, which sends control to the catch block.
                                Sal.SetCellValue(Int32.Parse(rows["ImpSal_LineaExcel"].ToString().Trim()), error, rows["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The rollback comes before the log is saved; the sheet still holds
                            // the per-row values written just above.
                            tran.Rollback();
                            conn.Close();

                            Sal.SetCellValue(1, error, "No se Genero las Salidas");
                            Sal.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // No row with a consumo value means success: the log is saved, the
                            // transaction commits, and control falls through to return true.
                            Sal.SetCellValue(1, error, "Se generaron las Salidas");
                            Sal.Save("c:\\tmp\\log_" + fileName);
                            tran.Commit();
                            conn.Close();
                        }
                    }
                    else
                    {
                        // The generation procedure returned no rows, so the whole import is
                        // discarded.
                        Sal.SetCellValue(1, error, "No se generaron las salidas");
                        Sal.Save("c:\\tmp\\log_" + fileName);
                        tran.Rollback();
                        conn.Close();
                        return false;
                    }

                }
                else
                {
                    // At least one row was invalid or rejected, so nothing from this file is kept.
                    // The per-row messages already in column error show which rows.
                    tran.Rollback();
                    Sal.SetCellValue(1, error, "No se Realizaron la salidas");
                    Sal.Save("c:\\tmp\\log_" + fileName);
                    conn.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to row 1, column error. The text last assigned to
                // oData.Sentencia goes to the next column, showing the statement being run, or
                // last run, when the failure happened.
                Sal.SetCellValue(1, error, ex.ToString());
                Sal.SetCellValue(1, error + 1, oData.Sentencia.ToString());
                tran.Rollback();
                conn.Close();
                Sal.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // No file was uploaded: the empty transaction is rolled back and execution reaches
            // return true.
            tran.Rollback();
            conn.Close();
        }

        // Reached only after a commit or when no file was uploaded.
        return true;
    }

}
