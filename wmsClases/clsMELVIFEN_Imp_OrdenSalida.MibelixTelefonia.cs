/*
 * Imports an uploaded outbound-order spreadsheet inside one database transaction. The upload is
 * saved under c:\tmp and rejected if its file name is already in melvifen_importacionSal.
 * Otherwise it is read from row 2 down: each row whose required columns are all filled is passed
 * to sp_MELVIFEN_ImpSal, and a status text goes into column 50 of that row.
 * sp_MELVIFEN_GeneraImpSalida runs only when no row had a problem. The commit happens only if that
 * call returns rows and no staged line of the file then has an ImpSal_Consumo value. Every path
 * after the upload saves the annotated workbook as c:\tmp\log_ plus the file name.
 */
using System;
using System.Data;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only after the commit further down. Every other path rolls back, closes the
    /// connection and returns false, including when the control holds no file. servidorpro and
    /// Entidad select the connection string, and IDPersona is written unquoted as the first
    /// argument of both stored procedure calls.
    /// </summary>
    public bool OrdenSalidaMibelixTelefonia(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
      // These locals hold one row's cells. Optional cells are reset to an empty string when blank,
      // so a value cannot carry over from an earlier row. Required cells are not reset, but a row
      // missing any of them is never sent to the database.
      string claveServicio = "", claveReferencia = "", refDistribucion = "", noFactura = "", fechaFactura = "";
      string sar_ClaAlmacen = "", sar_ClaAlmaFisica = "", sar_ClaAlmaUsuario = "", sar_ClaEntidad = "";
      string sar_ClaEntiOrigen = "";
      string sar_ClaEntiSiguiente = "", sar_ClaDireccion = "", sar_ClaDirSiguiente = "", sar_NumDocumento = "";
      string sar_ClaEntiSiguiente2 = "", sar_NumDocumento2 = "";
      string sar_FecSolicitud = "", sar_FecCompromisoIni = "", sar_FecCompromisoFin = "", sar_ObsObservacion = "";
      string sar_HorSalida = "";
      string sar_ImpManejo = "", sar_ImpFlete = "", sar_PorIva = "";
      string sar_ImpManejo2 = "", sar_ImpFlete2 = "", sar_PorIva2 = "";
      string sard_NumPosicion = "", sard_ClaProducto = "", sard_ClaCaracteristica = "";
      string sard_CanCantidad = "", sard_ImpUniCosto = "", sard_ImpUniVenta = "";
      string OMEntity = "", FAEntity = "", colorpallet = "";
      string tipoOperacion="";
      DataSet dsI = new DataSet();
      // Base folder for both files: the upload is saved as c:\tmp\<name> and the annotated copy as
      // c:\tmp\log_<name>, so the saves below leave the upload itself unchanged.
      string rutaArchivo = "c:\\tmp\\";
      // flgC marks the current row as incomplete, and flgT counts consecutive rows with an empty
      // column 1. cfila counts problems across the whole file and must end at zero for the outputs
      // to be generated.
      int flgC = 0; int flgT = 0; int cfila = 0;
      str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
      IDbConnection conexion = new System.Data.SqlClient.SqlConnection(str_cnx);
      conexion.Open();
      // Opened before the file is checked, so each exit below ends by committing or rolling back
      // and then closing.
      IDbTransaction transaccion = conexion.BeginTransaction();
      if (fuLEnt.HasFile)
      {
        //Extrae el nombre del archivo antes del guardado
        this.fileName = fuLEnt.FileName;
        //Guarda el achivo en el servidor
        rutaArchivo = rutaArchivo + fileName; fuLEnt.SaveAs(rutaArchivo); FlexCel.XlsAdapter.XlsFile xlsEXCEL = new FlexCel.XlsAdapter.XlsFile(true);
        // Duplicate detection is by file name only: any earlier import recorded under the same
        // name rejects this upload, whatever its content.
        oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
        DataSet ds = oData.GetData(conexion, transaccion);
        if (ds.Tables[0].Rows.Count > 0)
        {
          xlsEXCEL.Open("c:\\tmp\\" + fileName);
          xlsEXCEL.SetCellValue(1, 50, "Anteriormente ya fue procesado este archivo");
          xlsEXCEL.Save("c:\\tmp\\log_" + fileName);
          transaccion.Rollback();
          conexion.Close();
          return false;
        }
        try
        {
          xlsEXCEL.Open(rutaArchivo);
          // Row 1 is skipped as a header and later carries file-level status in column 50. Data
          // rows run from 2 to the sheet's RowCount.
          for (int i = 2; i <= xlsEXCEL.RowCount; i++)
          {
            flgC = 0;
            // A row counts as blank when column 1 is empty, whatever the other columns hold. flgT
            // rises by one per blank row; once it is 10, the next blank row stops the loop, so the
            // eleventh consecutive blank ends the read. Any filled cell resets flgT to 0.
            if (xlsEXCEL.GetCellValue(i, 1) == null)
            {
              if (flgT == 10) break;
              else flgT++;
            }
            else
            {
              // Every column uses the same pattern: a filled cell is converted with ToString,
              // while an empty required cell writes its message into column 50, sets flgC and
              // increments cfila. Messages overwrite one another, but each one is counted. For
              // example, a row missing columns 3 and 30 adds 2 to cfila and shows only the product
              // message.
              if (xlsEXCEL.GetCellValue(i, 1) != null) { claveServicio = xlsEXCEL.GetCellValue(i, 1).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesario la Clave de Servicio de Almacen"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 2) != null) { claveReferencia = xlsEXCEL.GetCellValue(i, 2).ToString(); flgT = 0; } else {
                claveReferencia = "";
              }
              if (xlsEXCEL.GetCellValue(i, 3) != null) { refDistribucion = xlsEXCEL.GetCellValue(i, 3).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesario el numero de Referencia"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 4) != null) { noFactura = xlsEXCEL.GetCellValue(i, 4).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesario el numero de Factura"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 5) != null) { fechaFactura = xlsEXCEL.GetCellValue(i, 5).ToString(); flgT = 0; } else { fechaFactura = ""; }
              if (xlsEXCEL.GetCellValue(i, 6) != null) { sar_ClaAlmacen = xlsEXCEL.GetCellValue(i, 6).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesario la clave de Almacen de Origen"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 7) != null) { sar_ClaAlmaFisica = xlsEXCEL.GetCellValue(i, 7).ToString(); flgT = 0; } else { sar_ClaAlmaFisica = ""; }
              if (xlsEXCEL.GetCellValue(i, 8) != null) { sar_ClaAlmaUsuario = xlsEXCEL.GetCellValue(i, 8).ToString(); flgT = 0; } else { sar_ClaAlmaUsuario = ""; }
              if (xlsEXCEL.GetCellValue(i, 9) != null) { sar_ClaEntidad = xlsEXCEL.GetCellValue(i, 9).ToString(); flgT = 0; } else { sar_ClaEntidad = ""; }
              if (xlsEXCEL.GetCellValue(i, 10) != null) { sar_ClaEntiOrigen = xlsEXCEL.GetCellValue(i, 10).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesario la Entidad Origen"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 11) != null) { sar_ClaDireccion = xlsEXCEL.GetCellValue(i, 11).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesaria la Clave de Direccion de Entrega"); flgC = 1; cfila++;}
              if (xlsEXCEL.GetCellValue(i, 12) != null) { sar_ClaDirSiguiente = xlsEXCEL.GetCellValue(i, 12).ToString(); flgT = 0; } else { sar_ClaDirSiguiente = ""; }
              if (xlsEXCEL.GetCellValue(i, 13) != null) { tipoOperacion = xlsEXCEL.GetCellValue(i, 13).ToString(); flgT = 0; } else { tipoOperacion = ""; }
              if (xlsEXCEL.GetCellValue(i, 14) != null) { sar_NumDocumento = xlsEXCEL.GetCellValue(i, 14).ToString(); flgT = 0; } else { sar_NumDocumento = ""; }
              if (xlsEXCEL.GetCellValue(i, 15) != null) { sar_ClaEntiSiguiente = xlsEXCEL.GetCellValue(i, 15).ToString(); flgT = 0; } else { sar_ClaEntiSiguiente = ""; }
              if (xlsEXCEL.GetCellValue(i, 16) != null) { sar_NumDocumento2 = xlsEXCEL.GetCellValue(i, 16).ToString(); flgT = 0; } else { sar_NumDocumento2 = ""; }
              if (xlsEXCEL.GetCellValue(i, 17) != null) { sar_ClaEntiSiguiente2 = xlsEXCEL.GetCellValue(i, 17).ToString(); flgT = 0; } else { sar_ClaEntiSiguiente2 = ""; }
              if (xlsEXCEL.GetCellValue(i, 18) != null) { sar_ImpManejo = xlsEXCEL.GetCellValue(i, 18).ToString(); flgT = 0; } else { sar_ImpManejo = ""; }
              if (xlsEXCEL.GetCellValue(i, 19) != null) { sar_ImpFlete = xlsEXCEL.GetCellValue(i, 19).ToString(); flgT = 0; } else { sar_ImpFlete = ""; }
              if (xlsEXCEL.GetCellValue(i, 20) != null) { sar_PorIva = xlsEXCEL.GetCellValue(i, 20).ToString(); flgT = 0; } else { sar_PorIva = ""; }
              if (xlsEXCEL.GetCellValue(i, 21) != null) { sar_ImpManejo2 = xlsEXCEL.GetCellValue(i, 21).ToString(); flgT = 0; } else { sar_ImpManejo2 = ""; }
              if (xlsEXCEL.GetCellValue(i, 22) != null) { sar_ImpFlete2 = xlsEXCEL.GetCellValue(i, 22).ToString(); flgT = 0; } else { sar_ImpFlete2 = ""; }
              if (xlsEXCEL.GetCellValue(i, 23) != null) { sar_PorIva2 = xlsEXCEL.GetCellValue(i, 23).ToString(); flgT = 0; } else { sar_PorIva2 = ""; }
              if (xlsEXCEL.GetCellValue(i, 24) != null) { sar_ObsObservacion = xlsEXCEL.GetCellValue(i, 24).ToString(); flgT = 0; } else { sar_ObsObservacion = ""; }
              if (xlsEXCEL.GetCellValue(i, 25) != null) { sard_NumPosicion = xlsEXCEL.GetCellValue(i, 25).ToString(); flgT = 0; } else { sard_NumPosicion = ""; }
              if (xlsEXCEL.GetCellValue(i, 26) != null) { sar_FecCompromisoIni = xlsEXCEL.GetCellValue(i, 26).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesaria la Fecha Compromiso Inicio"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 27) != null) { sar_FecCompromisoFin = xlsEXCEL.GetCellValue(i, 27).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesaria la Fecha Compromiso Termino"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 28) != null) { sar_HorSalida = xlsEXCEL.GetCellValue(i, 28).ToString(); flgT = 0; } else { sar_HorSalida = ""; }
              if (xlsEXCEL.GetCellValue(i, 29) != null) { sard_ClaCaracteristica = xlsEXCEL.GetCellValue(i, 29).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesaria la Clave de Vehículo"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 30) != null) { sard_ClaProducto = xlsEXCEL.GetCellValue(i, 30).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesaria la Clave de Producto"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 31) != null) { sard_ImpUniCosto = xlsEXCEL.GetCellValue(i, 31).ToString(); flgT = 0; } else { sard_ImpUniCosto = ""; }
              if (xlsEXCEL.GetCellValue(i, 32) != null) { sard_ImpUniVenta = xlsEXCEL.GetCellValue(i, 32).ToString(); flgT = 0; } else { sard_ImpUniVenta = ""; }
              if (xlsEXCEL.GetCellValue(i, 33) != null) { sard_CanCantidad = xlsEXCEL.GetCellValue(i, 33).ToString(); flgT = 0; } else { xlsEXCEL.SetCellValue(i, 50, "Es necesaria la Cantidad Solicitada"); flgC = 1; cfila++; }
              if (xlsEXCEL.GetCellValue(i, 34) != null) { OMEntity = xlsEXCEL.GetCellValue(i, 34).ToString(); flgT = 0; } else { OMEntity = ""; }
              if (xlsEXCEL.GetCellValue(i, 35) != null) { FAEntity = xlsEXCEL.GetCellValue(i, 35).ToString(); flgT = 0; } else { FAEntity = ""; }
              if (xlsEXCEL.GetCellValue(i, 36) != null) { colorpallet = xlsEXCEL.GetCellValue(i, 36).ToString(); flgT = 0; } else { colorpallet = ""; }


              // Only rows with every required column filled are staged. An incomplete row has
              // already raised cfila, which blocks generation for the whole file.
              if (flgC == 0)
              {

                  // The call is built as text: each value is trimmed, passed through EscapaSql and
                  // wrapped in single quotes, except IDPersona, which is written bare. The
                  // argument order does not follow the column order (refDistribucion comes after
                  // sar_ClaEntiSiguiente2, for instance), so it must stay in step with the stored
                  // procedure's parameter list. The row number i and the file name are passed
                  // last.
                  oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                                      + IDPersona.ToString() + ",'" + EscapaSql(claveServicio.Trim())
                                      + "','" + EscapaSql(claveReferencia.Trim()) + "','" + EscapaSql(sar_ClaAlmacen.Trim())
                                      + "','" + EscapaSql(sar_ClaAlmaFisica.Trim()) + "','" + EscapaSql(sar_ClaAlmaUsuario.Trim())
                                      + "','" + EscapaSql(sar_ClaEntiOrigen.Trim()) + "','" + EscapaSql(sar_ClaDireccion.Trim())
                                      + "','" + EscapaSql(sar_ClaDirSiguiente.Trim()) + "','" + EscapaSql(tipoOperacion.Trim())
                                      + "','" + EscapaSql(sar_ClaEntiSiguiente.Trim()) + "','" + EscapaSql(sar_NumDocumento2.Trim())
                                      + "','" + EscapaSql(sar_ClaEntiSiguiente2.Trim()) + "','" + EscapaSql(refDistribucion.Trim())
                                      + "','" + EscapaSql(noFactura.Trim()) + "','" + EscapaSql(sar_ClaEntidad.Trim())
                                      + "','" + EscapaSql(sar_ImpManejo.Trim()) + "','" + EscapaSql(sar_PorIva.Trim())
                                      + "','" + EscapaSql(sar_ImpManejo2.Trim()) + "','" + EscapaSql(sar_ImpFlete.Trim())
                                      + "','" + EscapaSql(sar_ImpFlete2.Trim()) + "','" + EscapaSql(sar_PorIva2.Trim())
                                      + "','" + EscapaSql(sar_ObsObservacion.Trim()) + "','" + EscapaSql(sard_NumPosicion.Trim())
                                      + "','" + EscapaSql(sar_FecCompromisoIni.Trim()) + "','" + EscapaSql(sar_FecCompromisoFin.Trim())
                                      + "','" + EscapaSql(sar_HorSalida.Trim()) + "','" + EscapaSql(sard_ClaCaracteristica.Trim())
                                      + "','" + EscapaSql(sard_ClaProducto.Trim()) + "','" + EscapaSql(sard_ImpUniCosto.Trim())
                                      + "','" + EscapaSql(sard_ImpUniVenta.Trim()) + "','" + EscapaSql(sard_CanCantidad.Trim())
                                      + "','" + EscapaSql(OMEntity.Trim()) + "','" + EscapaSql(FAEntity.Trim())
                                      + "','" + EscapaSql(colorpallet.Trim()) + "','" + EscapaSql(sar_FecSolicitud.Trim())
                                      + "','" + EscapaSql(sar_FecSolicitud.Trim()) + "','" + i
                                      + "','" + EscapaSql(fileName.ToString().Trim()) + "'";

                // Runs with the same connection and transaction as every other statement in this
                // method.
                dsI = oData.GetData(conexion, transaccion);
                if (dsI.Tables[0].Rows.Count > 0)
                {
                    // The first returned row's error column decides: the text "0" is success, and
                    // any other value is a failure counted in cfila. An empty result is also
                    // counted as a failure.
                    if (dsI.Tables[0].Rows[0]["error"].ToString() == "0")
                    {
                        xlsEXCEL.SetCellValue(i, 50, "Datos Procesados");
                    }
                    else
                    {
                        xlsEXCEL.SetCellValue(i, 50, "No se Procesaron los Datos");
                        cfila++;
                    }
                }
                else { xlsEXCEL.SetCellValue(i, 50, "Error al procesar los datos"); cfila++; flgC = 1; }
                
                
              }
            }
          }
          // cfila is zero only if every non-blank row was complete and accepted; a single problem
          // anywhere skips generation and rolls back all staged rows.
          if (cfila == 0)
          {
            // Generation is requested for the rows staged under this same file name. An empty
            // result below is treated as failure.
            oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscapaSql(fileName.ToString().Trim()) + "'";
            DataSet tConsumo = oData.GetData(conexion, transaccion);
            if (tConsumo.Tables[0].Rows.Count > 0)
            {
              // After generation, any staged line of this file with a non-null ImpSal_Consumo
              // blocks the commit.
              oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
              DataSet dsG = oData.GetData(conexion, transaccion);
              if (dsG.Tables[0].Rows.Count > 0)
              {
                // ImpSal_LineaExcel is parsed as a sheet row, and that row's column 50 receives
                // the ImpSal_Consumo text. A value that is not an integer throws and ends in the
                // catch block.
                foreach (DataRow dr in dsG.Tables[0].Rows)
                  xlsEXCEL.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), 50, dr["ImpSal_Consumo"].ToString().Trim());
                transaccion.Rollback(); conexion.Close();
                xlsEXCEL.SetCellValue(1, 50, "No se Genero las Salidas");
                xlsEXCEL.Save("c:\\tmp\\log_" + fileName);
                return false;
              }
              else
              {
                // The success message is written and the log saved before the commit; the method
                // then reaches the final return true.
                xlsEXCEL.SetCellValue(1, 50, "Se generaron las Salidas");
                xlsEXCEL.Save("c:\\tmp\\log_" + fileName);
                transaccion.Commit(); conexion.Close();
              }
            }
            else
            {
              xlsEXCEL.SetCellValue(1, 50, "No se generaron las salidas");
              xlsEXCEL.Save("c:\\tmp\\log_" + fileName);
              transaccion.Rollback(); conexion.Close();
              return false;
            }
          }
          else
          {
            // Any problem counted during the read lands here, and row 1 reports that no outputs
            // were made.
            transaccion.Rollback();
            xlsEXCEL.SetCellValue(1, 50, "No se Realizaron la salidas");
            xlsEXCEL.Save("c:\\tmp\\log_" + fileName);
            conexion.Close();
            return false;
          }
        }
        catch (Exception ex)
        {
          // Row 1 receives the exception text in column 50 and, in column 51, the last statement
          // assigned to oData.Sentencia, which here includes its quoted values.
          xlsEXCEL.SetCellValue(1, 50, ex.ToString());
          xlsEXCEL.SetCellValue(1, 51, oData.Sentencia.ToString());
          transaccion.Rollback();
          conexion.Close();
          xlsEXCEL.Save("c:\\tmp\\log_" + fileName);
          return false;
        }
      }
      else
      {
        // With no file in the control nothing is read or written; the unused transaction is rolled
        // back.
        transaccion.Rollback();
        conexion.Close();
        return false;
      }
      return true;
    }

  }
