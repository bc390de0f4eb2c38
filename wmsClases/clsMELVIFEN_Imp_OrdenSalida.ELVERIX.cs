/*
 * Imports an uploaded workbook of outgoing orders, made of one header sheet and any number of
 * detail sheets, inside one ReadCommitted SQL transaction, and writes results into a log copy.
 * OrdenSalidaELVERIX saves the upload under c:\tmp and refuses a file name already in
 * melvifen_importacionSal. It then sends header rows from row 9 of sheet 1 to sp_MELVIFEN_ImpSal.
 * For each later sheet, it sends the sheet's B2, B3, A5 and C5 values, plus its item rows from row
 * 12, to sp_MELVIFEN_ImpSalDet. Problems are written as text in column N on the header sheet or
 * column J on detail sheets and flagged in NumCeros. Only an unflagged file reaches
 * sp_MELVIFEN_GeneraImpSalida, and any leftover Consumo message then forces a rollback.
 */
using System;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using System.Data;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using FlexCel.XlsAdapter; 

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Every failure path rolls back, closes the connection, saves the log copy and returns false.
    /// The commit path falls through to the final return true. The header and detail inserts, the
    /// generation call and the Consumo reads all share one connection and transaction.
    /// </summary>
    public bool OrdenSalidaELVERIX(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // Columna0 to Columna10 hold spreadsheet columns 1 to 11, one column off from their names.
        // Each row assigns every one of them, so nothing carries over between header rows.
        string Columna0 = "";
        string Columna1 = "";
        string Columna2 = "";
        string Columna3 = "";
        string Columna4 = "";
        string Columna5 = "";
        string Columna6 = "";
        string Columna7 = "";
        string Columna8 = "";
        string Columna9 = "";
        string Columna10 = "";

        // ColumnaDet0 and ColumnaDet1 come from B2 and B3, ColumnaDet2 and ColumnaDet3 from A5 and
        // C5, and ColumnaDet4 to ColumnaDet9 from each item row. All of them are cleared at the
        // start of every detail sheet.
        string ColumnaDet0 = "";
        string ColumnaDet1 = "";
        string ColumnaDet2 = "";
        string ColumnaDet3 = "";
        string ColumnaDet4 = "";
        string ColumnaDet5 = "";
        string ColumnaDet6 = "";
        string ColumnaDet7 = "";
        string ColumnaDet8 = "";
        string ColumnaDet9 = "";

        // FlexCel sheets and columns are 1-based. Sheet 1 is the header sheet, ERRORES 14 is
        // column N and ErroresDet 10 is column J. The catch block also uses ERRORES-1 (column M)
        // and ERRORES+1 (column O).
        int HojaEncabezado = 1;
        int ERRORES = 14;
        int ErroresDet = 10;
        // valorcelda is reused for every whole-number date conversion below. valorcelda2 holds the
        // fractional day taken from header column 11.
        int valorcelda = 0;
        double valorcelda2 = 0;

        // A converted date is FechaInicial plus n-2 days. A cell value of 2 gives 19000101 00:00,
        // and 3 gives 19000102 00:00.
        DateTime FechaInicial = new  DateTime (1900, 1, 1, 0, 0, 0);
        DataSet ds = new DataSet();
        
        
        
        // str_cnx is a base-class field, filled from the server and entity names before the
        // connection is opened.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        string Server_MapPath2 = "c:\\tmp\\";


        IDbConnection cnn = new System.Data.SqlClient.SqlConnection(str_cnx);
        cnn.Open();
        // The transaction is opened before the duplicate check, so that query and every later
        // statement run inside it.
        IDbTransaction trans = cnn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);


        
        /******CARGAMOS EL ARCHIVO DATOS DEL SERVIDOR *******/
        if (fuLEnt.HasFile == true)
        {
            // vale marks the current row as not to be sent. banderaerrores counts consecutive
            // blank rows. NumCeros stays 1 once anything in the file fails, which rules out the
            // commit.
            int vale = 0;
            int banderaerrores = 0;
            int NumCeros = 0;
          
            fileName = fuLEnt.FileName;
            Server_MapPath2 = Server_MapPath2 + fileName;
            fuLEnt.SaveAs(Server_MapPath2);
            
            
             FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
             // Any stored row with this ImpSal_Archivo means the file was already imported. top 1
             // is enough to decide that.
             oData.Sentencia = "select top 1 Id_ImportacionSal from melvifen_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
             DataSet dsRepetido = oData.GetData(cnn, trans);
             if (dsRepetido.Tables[0].Rows.Count > 0)
             {
                 
                             xls.Open("c:\\tmp\\" + fileName);
                             // ActiveSheet is set first because SetCellValue writes to whichever
                             // sheet is active.
                             xls.ActiveSheet = HojaEncabezado;
                             xls.SetCellValue(1, ERRORES, "Anteriormente ya fue procesado este archivo");
                             xls.Save("c:\\tmp\\log_" + fileName);
                       
                             trans.Rollback();
                 
                             cnn.Close();
        
                       return false;
             }
                 
            


          try
            {
                // Reopens the saved upload and selects the header sheet before the row loop reads
                // from it.
                xls.Open("c:\\tmp\\" + fileName);
                xls.ActiveSheet = HojaEncabezado;

                         
                    // Header data starts at row 9; the rows above it are not read.
                    for(int i=9; i<= xls.RowCount; i++)
                    {
                        vale = 0;
                    
                        // A row is skipped as blank only when column 1 of this row and of the next
                        // row are both empty. After ten such rows, the eleventh ends the loop. A
                        // lone empty column 1 followed by data falls into the else branch and is
                        // reported as missing.
                        if (xls.GetCellValue(i , 1) == null && xls.GetCellValue(i + 1, 1) == null)
                        {
                            if (banderaerrores == 10)
                            {
                                break;
                            }
                            else
                            {
                                banderaerrores = banderaerrores + 1;
                           
                            }
                        }
                        else
                        {
                      
                            if (xls.GetCellValue(i, 1) != null)
                            {
                                Columna0 = xls.GetCellValue(i, 1).ToString();
                                // Any non-empty cell in the row resets the blank-row counter, so
                                // only consecutive blank rows count toward the limit of ten.
                                banderaerrores =0;
                            }
                            else
                            {
                                Columna0 = "";
                                // Columns 1, 2, 3 and 5 are required. Each missing one writes to
                                // the same cell in column N, so the last message wins. The row is
                                // not sent, and the file cannot be committed.
                                xls.SetCellValue(i, ERRORES, "Es necesario el Tipo Servicio Distribucion columna (1)");
                                NumCeros = 1;
                                vale = 1;
                            }
                            

                      if (xls.GetCellValue(i, 2) != null)
                      {
                            Columna1 = xls.GetCellValue(i, 2).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna1 = "";
                            xls.SetCellValue(i, ERRORES, "Es necesario la unidad columna (2)");
                            NumCeros = 1;
                            vale = 1;
                      }

                      if (xls.GetCellValue(i, 3) != null)
                      {
                            Columna2 = xls.GetCellValue(i, 3).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna2 = "";
                            xls.SetCellValue(i, ERRORES, "Es necesario el pedido columna (3)");
                            NumCeros = 1;
                            vale = 1;
                      }

                      if (xls.GetCellValue(i, 4) != null)
                      {
                            Columna3 = xls.GetCellValue(i, 4).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            // Optional header columns become an empty string when blank.
                            Columna3 = "";
                      }

                      if (xls.GetCellValue(i, 5) != null)
                      {
                            Columna4 = xls.GetCellValue(i, 5).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna4 = "";
                            xls.SetCellValue(i, ERRORES, "Es necesario el destino columna (5)");
                            NumCeros = 1;
                            vale = 1;
                      }

                      if (xls.GetCellValue(i, 6) != null)
                      {
                            Columna5 = xls.GetCellValue(i, 6).ToString();
                             banderaerrores =0;
                      }
                      else
                      {
                            Columna5 = "";
                      }

                      if (xls.GetCellValue(i, 7) != null)
                      {
                            Columna6 = xls.GetCellValue(i, 7).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna6 = "";
                      }

                      if (xls.GetCellValue(i, 8) != null)
                      {
                            Columna7 = xls.GetCellValue(i, 8).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna7 = "";
                      }
                      
                      if (xls.GetCellValue(i, 9) != null)
                      {
                            Columna8 = xls.GetCellValue(i, 9).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna8 = "";
                      }

                      if (xls.GetCellValue(i, 10) != null)
                      {
                            Columna9 = xls.GetCellValue(i, 10).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna9 = "";
                      }

                      if (xls.GetCellValue(i, 11) != null)
                      {
                            Columna10 = xls.GetCellValue(i, 11).ToString();
                            banderaerrores =0;
                      }
                      else
                      {
                            Columna10 = "";
                      }
                        
                        
                        
                        ///////Formateamos las fechas.
                      DateTime Fecha;
                      valorcelda = 0;

                    
                            // A whole number from 1 to 99999 is turned into a date and reformatted
                            // as yyyyMMdd HH:mm. A value of 45 becomes FechaInicial plus 43 days.
                            // Text, or a number outside that range, is left as it is for the
                            // EvaluaFecha step.
                            if (int.TryParse(Columna8, out valorcelda))
                            {
                                if ((valorcelda < 100000) && (valorcelda > 0))
                                {
                                    Fecha = FechaInicial.AddDays((double)valorcelda -2);
                                    Columna8 = Fecha.ToString("yyyyMMdd HH:mm").Trim();
                                }
                            }	
                            else
                            {
                            }

                            try
                            {
                                // EvaluaFecha receives the text with a default time of 00:00. A
                                // DateTime.MinValue result leaves Columna8 unchanged, and any
                                // other result is reformatted. An exception clears the value,
                                // writes a message in column N and marks the row and the file as
                                // failed.
                                if (DateTime.MinValue == EvaluaFecha(Columna8, "00:00"))
                                {
                                }
                                else
                                {
                                    Fecha = EvaluaFecha(Columna8, "00:00");
                                    Columna8 = Fecha.ToString("yyyyMMdd HH:mm");
                                }
                            }
                            catch
                            {
                                Columna8 = "";
                                xls.SetCellValue(i , ERRORES, "La fecha de embarque no es valida");
                                NumCeros = 1;
                                vale = 1;
                            }


                            valorcelda = 0;
                            // Column 10 gets the same whole-number conversion but no EvaluaFecha
                            // check, so other text is sent as it was typed.
                            if (int.TryParse(Columna9, out valorcelda))
                            {
                                if ((valorcelda < 100000) && (valorcelda > 0))
                                {
                                    Fecha = FechaInicial.AddDays((double)valorcelda -2);
                                    Columna9 = Fecha.ToString("yyyyMMdd HH:mm").Trim();
                                }
                            }
                            else
                            {
                            
                            }
                            valorcelda2 = 0;
                            if (double.TryParse(Columna10, out valorcelda2))
                            {
                                // A numeric column 11 adds a time of day to the column 10 date,
                                // but only when column 10 itself was a whole number in range. A
                                // failed TryParse leaves valorcelda at 0, which blocks this step.
                                // For example, 3 and 0.5 give 19000102 12:00.
                                if ((valorcelda2 < 100000) && (valorcelda2 > 0) && (valorcelda < 100000) && (valorcelda > 0))
                                {
                                    Fecha = FechaInicial.AddDays((double)valorcelda - 2);
                                    Fecha=Fecha.AddDays(valorcelda2);
                                    Columna9 = Fecha.ToString("yyyyMMdd HH:mm").Trim();
                                }
                            }
                            else
                            {

                            }

                            // Only rows with all required columns and a usable shipping date are
                            // sent to the stored procedure.
                            if (vale == 0)
                            {
                                 

                                  // Named parameters make the order independent of the procedure's
                                  // signature. Incidencia is passed as null, and the Excel row
                                  // number is sent unquoted so that later Consumo messages can be
                                  // mapped back to this row.
                                  oData.Sentencia = " execute sp_MELVIFEN_ImpSal " +
                                   " @Id_Incidencia = " + "null" +
                                   " , @Id_PersonaUsuario  = '" + EscapaSql(IDPersona.ToString().Trim()) + "'" +
                                   ", @ImpSal_TipoServicioDistribucion = '" + EscapaSql(Columna0.ToString().Trim()) + "'" +
                                   ", @ImpSal_VehiculoFamilia = '" + EscapaSql(Columna1.ToString().Trim()) + "'" +
                                   ", @ImpSal_Pedido = '" + EscapaSql(Columna2.ToString().Trim()) + "'" +
                                   ", @ImpSal_Referencia = '" + EscapaSql(Columna3.ToString().Trim()) + "'"  +
                                   ", @ImpSal_Destino = '" + EscapaSql(Columna4.ToString().Trim()) + "'" +
                                   ", @ImpSal_Cantidad = '" + EscapaSql(Columna5.ToString().Trim())+ "'" +
                                   ", @ImpSal_CantidadPiezas = '" + EscapaSql(Columna6.ToString().Trim()) + "'" +
                                   ", @ImpSal_InformacionAdicional = '" + EscapaSql(Columna7.ToString().Trim()) + "'" +
                                   ", @ImpSal_FechaEmbarque = '" + EscapaSql(Columna8.ToString().Trim()) + "'" +
                                   ", @ImpSal_FechaCompromiso = '" + EscapaSql(Columna9.ToString().Trim()) + "'" +
                                    ", @ImpSal_LineaExcel= " + i.ToString().Trim() +
                                   ", @ImpSal_Archivo = '" + EscapaSql(fileName.ToString().Trim()) + "'";

                                   ds = oData.GetData(cnn, trans);

                                   if (ds.Tables[0].Rows.Count > 0)
                                   {
                                       // An Error of 0 means the row was stored. Otherwise
                                       // ErrorDesc is written to the row, the summary goes into
                                       // row 1 and the log is saved at once. Later rows are still
                                       // processed, but NumCeros already rules out the commit.
                                       if (ds.Tables[0].Rows[0]["Error"].ToString() == "0")
                                       {
                                           xls.SetCellValue(i, ERRORES, "Datos Procesados");
                                       }
                                       else
                                       {
                                           xls.SetCellValue(i, ERRORES, ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                           xls.SetCellValue(1, ERRORES, "No se genero el pedido");
                                           xls.Save("c:\\tmp\\log_" + fileName);
                                           NumCeros = 1;
                                       }
                                   }
                                   else
                                   {
                                       // An empty result also stops the commit. The per-row flag
                                       // only matters for the rest of this row.
                                       xls.SetCellValue(i, ERRORES, "Error al procesar los datos");
                                       NumCeros = 1;
                                       vale = 1;
                                   }
                                }
                            }
                        }
                    

               

               
                    // Every sheet after the header sheet is a detail sheet; a one-sheet workbook
                    // skips this loop.
                    for (int HojaDet = 2; HojaDet <= xls.SheetCount; HojaDet++)
                    {
                        ColumnaDet0 = "";
                        ColumnaDet1 = "";
                        ColumnaDet2 = "";
                        ColumnaDet3 = "";
                        ColumnaDet4 = "";
                        ColumnaDet5 = "";
                        ColumnaDet6 = "";
                        ColumnaDet7 = "";
                        ColumnaDet8 = "";
                        ColumnaDet9 = "";
                    
                        xls.ActiveSheet = HojaDet;

                        // The blank-row counter restarts on each sheet, so each detail sheet gets
                        // its own limit of ten.
                        banderaerrores = 0;
                        ////////////////////DESTINO UNIVERSAL //////////////////////////////
                        if (xls.GetCellValue(2, 2) != null)
                        {
                            ColumnaDet0 = xls.GetCellValue(2, 2).ToString();
                            
                        }
                        else
                        {
                            ColumnaDet0 = "";
                            // Missing B2 or B3 is reported in row 2, column J of the detail sheet.
                            // Both messages use that same cell, so B3's message replaces B2's when
                            // both are missing.
                            xls.SetCellValue(2, ErroresDet, "Es necesario el Destino (B2)");
                            NumCeros = 1;
                            vale = 1;
                        }
                        ///////////////////////////PEDIDO UNIVERSAL////////////////////////
                         if (xls.GetCellValue(3, 2) != null)
                        {
                            ColumnaDet1 = xls.GetCellValue(3, 2).ToString();
                            
                        }
                        else
                        {
                            ColumnaDet1 = "";
                            xls.SetCellValue(2, ErroresDet, "Es necesario el pedido (B3)");
                            NumCeros = 1;
                            vale = 1;
                        }



                        // A5 and C5 are optional and get the same whole-number date conversion as
                        // the header dates.
                        if (xls.GetCellValue(5, 1) != null)
                        {
                            ColumnaDet2 = xls.GetCellValue(5, 1).ToString();

                        }
                        else
                        {
                            ColumnaDet2 = "";
                           
                        }




                        ///////Formateamos las fechas.
                        DateTime Fecha;
                        valorcelda = 0;
                        if (int.TryParse(ColumnaDet2, out valorcelda))
                        {
                            if ((valorcelda < 100000) && (valorcelda > 0))
                            {
                                Fecha = FechaInicial.AddDays((double)valorcelda-2);
                                ColumnaDet2 = Fecha.ToString("yyyyMMdd HH:mm").Trim();
                            }
                        }
                        else
                        {

                        }


                        if (xls.GetCellValue(5, 3) != null)
                        {
                            ColumnaDet3 = xls.GetCellValue(5, 3).ToString();
                            
                        }
                        else
                        {
                            ColumnaDet3 = "";
                            
                        }

                        ///////Formateamos las fechas.
                        valorcelda = 0;
                        if (int.TryParse(ColumnaDet3, out valorcelda))
                        {
                            if ((valorcelda < 100000) && (valorcelda > 0))
                            {
                                Fecha = FechaInicial.AddDays((double)valorcelda-2);
                                ColumnaDet3 = Fecha.ToString("yyyyMMdd HH:mm").Trim();
                            }
                        }
                        else
                        {

                        }

                        // Item rows start at row 12. A row counts as blank when both column C and
                        // column G are empty, and ten in a row end the sheet.
                        for (int i = 12; i <= xls.RowCount; i++)
                        {
                            if (xls.GetCellValue(i, 3) == null && xls.GetCellValue(i, 7) == null)
                            {
                                if (banderaerrores == 10)
                                {
                                    break;
                                }
                                else
                                {
                                    banderaerrores = banderaerrores + 1;

                                }
                            }
                            else
                            {

                                banderaerrores = 0;

                                // The variable numbers do not follow the columns: ColumnaDet4 is
                                // column A, ColumnaDet6 is column C and ColumnaDet5 is column D.
                                // Columns E, F and G go to ColumnaDet7, 8 and 9.
                                if (xls.GetCellValue(i, 1) != null)
                                {
                                    ColumnaDet4 = xls.GetCellValue(i, 1).ToString();
                                   
                                }
                                else
                                {
                                    ColumnaDet4 = "";
                                    
                                }


                                if (xls.GetCellValue(i, 3) != null)
                                {
                                    ColumnaDet6 = xls.GetCellValue(i, 3).ToString();
                                  
                                }
                                else
                                {
                                    ColumnaDet6 = "";
                                    // Column C is required. The message goes into column J of the
                                    // row and blocks both the insert and the commit.
                                    xls.SetCellValue(i, ErroresDet, "Es necesario la caja columna (C)");
                                    NumCeros = 1;
                                    vale = 1;
                                }


                                if (xls.GetCellValue(i, 4) != null)
                                {
                                    ColumnaDet5 = xls.GetCellValue(i, 4).ToString();
                                   
                                }
                                else
                                {
                                    ColumnaDet5 = "";
                                    
                                }

                                if (xls.GetCellValue(i, 5) != null)
                                {
                                    ColumnaDet7 = xls.GetCellValue(i, 5).ToString();
                                    
                                }
                                else
                                {
                                    ColumnaDet7 = "";
                                }

                                if (xls.GetCellValue(i, 6) != null)
                                {
                                    ColumnaDet8 = xls.GetCellValue(i, 6).ToString();
                                   
                                }
                                else
                                {
                                    ColumnaDet8 = "";
                                }

                                if (xls.GetCellValue(i, 7) != null)
                                {
                                    ColumnaDet9 = xls.GetCellValue(i, 7).ToString();
                                   
                                }
                                else
                                {
                                    ColumnaDet9 = "";
                                    // A row with column C filled but column G empty is skipped
                                    // without an insert and without a message.
                                    continue;
                                }


                                // vale is never cleared inside the detail loops. After the first
                                // missing B2, B3 or column C value, or a failed call, the
                                // remaining item rows are still read and annotated but are not
                                // sent.
                                if (vale == 0)
                                {
                                     

                                     // The header ID and Incidencia are passed as null. The sheet
                                     // number and row number are sent unquoted so that detail
                                     // Consumo messages can be written back to the exact sheet and
                                     // row.
                                     oData.Sentencia = "Execute sp_MELVIFEN_ImpSalDet " +
                                     "@ID_ImportacionSal = null" +
                                     " , @ID_Incidencia = null" +
                                     ", @ID_PersonaUsuario = '" + EscapaSql(IDPersona.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Destino = '" + EscapaSql(ColumnaDet0.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Pedido = '" + EscapaSql(ColumnaDet1.ToString().Trim()) + "'" +
                                     ", @ImpSalD_FechaSurtido = '" + EscapaSql(ColumnaDet2.ToString().Trim()) + "'" +
                                    ", @ImpSalD_FechaEmbarque = '" + EscapaSql(ColumnaDet3.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Referencia = '" + EscapaSql(ColumnaDet4.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Referencia2 = '" + EscapaSql(ColumnaDet9.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Cantidad = '" + EscapaSql(ColumnaDet5.ToString().Trim()) + "'" +
                                     ", @ImpSalD_NumeroEmpaque = '" + EscapaSql(ColumnaDet6.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Peso = '" + EscapaSql(ColumnaDet7.ToString().Trim()) + "'" +
                                     ", @ImpSalD_Dimension = '" + EscapaSql(ColumnaDet8.ToString().Trim()) + "'" +
                                     ", @ImpSalD_HojaExcel = " + HojaDet.ToString().Trim() +
                                     ", @ImpSalD_LineaExcel = " + i.ToString().Trim() +
                                     ", @ImpSalD_Archivo = '" + EscapaSql(fileName.ToString().Trim()) + "'";

                                   
                                     ds = oData.GetData(cnn, trans);

                                     if (ds.Tables[0].Rows.Count > 0)
                                     {
                                         // Same handling as the header insert: ErrorDesc goes to
                                         // column J of the row, a summary goes to row 1, the log
                                         // is saved at once and NumCeros rules out the commit.
                                         if (ds.Tables[0].Rows[0]["Error"].ToString() == "0")
                                         {
                                             xls.SetCellValue(i, ErroresDet, "Datos Procesados");
                                         }
                                         else
                                         {
                                             xls.SetCellValue(i, ErroresDet, ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                             xls.SetCellValue(1, ErroresDet, "No se genero la carga del detalle");
                                             xls.Save("c:\\tmp\\log_" + fileName);
                                             NumCeros = 1;
                                         }
                                     }
                                     else
                                     {
                                         // No result set: the row is marked, and vale stops
                                         // further detail rows from being sent.
                                         xls.SetCellValue(i, ErroresDet, "Error al procesar los datos");
                                         NumCeros = 1;
                                         vale = 1;
                                     }
                                }
                               
                            }
                        }
                    }



                    //////// ahora configuramos los datos del consumo
                       
                     if (NumCeros == 0)
                     {
                         //////// ahora acomodamos los campos del consumo
                         oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " +
                          " @Archivo  = '" + EscapaSql(fileName.ToString().Trim()) + "'"+
                          ", @ID_Usuario  = '" + EscapaSql(IDPersona.ToString().Trim()) + "'";
                        
                         // Reached only when no header or detail row was flagged. It runs in the
                         // same transaction, so the rows inserted above are visible to it.
                         DataSet dss = oData.GetData(cnn, trans);

                         // Any returned row means the step ran; the Consumo columns are then
                         // checked. An empty result leads to the rollback in the else branch.
                         if (dss.Tables[0].Rows.Count > 0)
                         {
                             // Header rows for this file with a non-null ImpSal_Consumo value hold
                             // a per-line message. Each one is copied into column N at its
                             // ImpSal_LineaExcel row on the header sheet, and any such row blocks
                             // the commit.
                             oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
                             DataSet Consumo = oData.GetData(cnn, trans);
                             if (Consumo.Tables[0].Rows.Count > 0)
                             {

                                 xls.ActiveSheet = HojaEncabezado;
                                 foreach (DataRow win in Consumo.Tables[0].Rows)
                                 {
                                     xls.SetCellValue(int.Parse(win["ImpSal_LineaExcel"].ToString().Trim()), ERRORES, win["ImpSal_Consumo"].ToString().Trim());
                                 }
                                 NumCeros = 1;
                                 xls.SetCellValue(1, ERRORES, "No se genero el pedido");
                             }

                             // Ordering by sheet number keeps the sheet switching below grouped by
                             // sheet.
                             oData.Sentencia = "select ImpSalD_Consumo,ImpSalD_LineaExcel ,ImpSalD_HojaExcel  from MELVIFEN_ImportacionSalDet with(nolock) where ImpSalD_Consumo is not null and ImpSalD_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "' order by ImpSalD_HojaExcel";
                             Consumo = oData.GetData(cnn, trans);
                             if (Consumo.Tables[0].Rows.Count > 0)
                             {

                                

                                 
                                 foreach (DataRow win in Consumo.Tables[0].Rows)
                                 {
                                     // The active sheet changes for each message, so each text
                                     // lands on the sheet and row that the detail insert recorded.
                                     xls.ActiveSheet = int.Parse(win["ImpSalD_HojaExcel"].ToString().Trim());
                                     xls.SetCellValue(int.Parse(win["ImpSalD_LineaExcel"].ToString().Trim()), ErroresDet, win["ImpSalD_Consumo"].ToString().Trim());
                                 }
                                 NumCeros = 1;
                                 // This summary goes to row 1, column J of the sheet left active
                                 // by the loop, which with the ordering above is the highest sheet
                                 // that had a message.
                                 xls.SetCellValue(1, ErroresDet, "No se genero el pedido");
                             }

                             // The commit happens only when neither the inserts nor the generation
                             // step left any flag or Consumo message; the success note is saved in
                             // the log first.
                             if (NumCeros == 0)
                             {
                                 xls.ActiveSheet = HojaEncabezado;
                                 xls.SetCellValue(1, ERRORES, "Se generaron el pedido");
                                 xls.Save("c:\\tmp\\log_" + fileName);
                                 trans.Commit(); 
                                 cnn.Close();
                             }
                             else
                             {
                                 // A Consumo message was found, so every insert for this file is
                                 // undone and the header sheet gets the failure summary.
                                 trans.Rollback();
                                 cnn.Close();

                                 xls.ActiveSheet = HojaEncabezado;
                                 xls.SetCellValue(1, ERRORES, "No se genero el pedido");
                                 xls.Save("c:\\tmp\\log_" + fileName);
                                 return false;

                             }
                         }
                         else
                         {
                             // The generation step returned nothing, so the import is rolled back.
                             trans.Rollback();
                             cnn.Close();
                             xls.ActiveSheet = HojaEncabezado;
                             xls.SetCellValue(1, ERRORES, "No se genero el pedido");
                             xls.Save("c:\\tmp\\log_" + fileName);
                             return false;
                         }
                     }
                     else
                     {
                         // At least one header or detail row failed, so the generation step is
                         // never called.
                         trans.Rollback();
                         cnn.Close();
                         xls.ActiveSheet = HojaEncabezado;
                         xls.SetCellValue(1, ERRORES, "No se genero el pedido");
                         xls.Save("c:\\tmp\\log_" + fileName);
                         return false;
                     }
                 
                    
            }
            catch (Exception e)
            {
               
                // The exception text and the last built statement go to columns N and O of
                // whichever sheet was active when the error occurred. Only the summary in column M
                // is placed on the header sheet.
                xls.SetCellValue(1, ERRORES, e.ToString());
                xls.SetCellValue(1, ERRORES + 1, oData.Sentencia.ToString());
                xls.ActiveSheet = HojaEncabezado;
                xls.SetCellValue(1, ERRORES-1, "No se genero el pedido");
                

                trans.Rollback(); 
                cnn.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        // Reached after the commit path above, and also when no file was uploaded.
        return true;
    }
}
