/*
 * Imports outbound orders from an uploaded Excel sheet into the entity's database, and writes a
 * copy of the sheet with a result message per row as a log file. OrdenSKYstandar saves the upload,
 * rejects a file name that is already recorded, then reads sheet columns 1 to 40 of each row. It
 * checks the required cells and sends each valid row to sp_MELVIFEN_ImpSal, then runs
 * sp_MELVIFEN_GeneraImpSalida for the whole file. All queries go through the inherited oData on
 * one connection and one transaction. The method commits only when every row and the generation
 * step succeed; otherwise it rolls back and returns false.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using System.Data.SqlTypes;
using CrystalDecisions.CrystalReports.Engine;

/// <summary>
/// Descripción breve de clsMELVIFEN_Imp_OrdenSalida
/// </summary>
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <param name="IDPersona">ID de la persona que inicio sesion</param>
    /// <param name="fuLEnt">Archivo a Procesar</param>
    /// <param name="Entidad">Entidad origen</param>
    /// <param name="id_entidad">Id Entidad Origen</param>
    /// <param name="servidorpro">Servidor de la entidad origen</param>
    public Boolean OrdenSKYstandar(string Server_MapPath, String IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, String Entidad, Int32 id_entidad, String servidorpro)
    {
        // i_Key to i_Key39 hold the text of sheet columns 1 to 39, each matching its own number,
        // and i_Key41 holds column 40. Optional cells are reset to "" when blank. Required cells
        // keep the previous row's value when blank, but that row's error flag blocks the insert,
        // so the stale value is never sent.
        String i_Key = "";
        String i_Key2 = "";
        String i_Key3 = "";
        String i_Key4 = "";
        String i_Key5 = "";
        String i_Key6 = "";
        String i_Key7 = "";
        String i_Key8 = "";
        String i_Key9 = "";
        String i_Key10 = "";
        String i_Key11 = "";
        String i_Key12 = "";
        String i_Key13 = "";
        String i_Key14 = "";
        String i_Key15 = "";
        String i_Key16 = "";
        String i_Key17 = "";
        String i_Key18 = "";
        String i_Key19 = "";
        String i_Key20 = "";
        String i_Key21 = "";
        String i_Key22 = "";
        String i_Key23 = "";
        String i_Key24 = "";
        String i_Key25 = "";
        String i_Key26 = "";
        String i_Key27 = "";
        String i_Key28 = "";
        String i_Key29 = "";
        String i_Key30 = "";
        String i_Key31 = "";
        String i_Key32 = "";
        String i_Key33 = "";
        String i_Key34 = "";
        String i_Key35 = "";
        String i_Key36 = "";
        String i_Key37 = "";
        String i_Key38 = "";
        String i_Key39 = "";
        // Column number where each row's result message is written. Row 1 of this column gets the
        // overall result for the file, and the catch block also uses the next column, 51.
        Int32 i_Key40 = 50;
        String i_Key41 = "";


        // Holds the result of the most recent stored procedure call, first from each per-row
        // insert and then from the generation step.
        DataSet odsR = new DataSet();
        // Folder for both the saved upload and the log_ copy. Later steps rebuild the same path by
        // hand instead of reusing ruta.
        string ruta = "c:\\tmp\\";
        // error is a per-row flag reset at the top of each row. bandera is a file-wide flag: once
        // set to 1 it stays set and leads to a full rollback. errortotal counts consecutive rows
        // whose column 1 is empty.
        int error = 0;
        int bandera = 0;
        int errortotal = 0;
        // str_cnx and oData are inherited members. Every GetData call below passes this cnx and
        // ts, so the duplicate check, the inserts and the generation step all run inside one
        // transaction.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        // The transaction starts before the file is checked, so each exit path below must roll
        // back or commit it and then close the connection.
        IDbTransaction ts = cnx.BeginTransaction();

        // With no uploaded file, the else branch rolls back the empty transaction and the method
        // still returns true.
        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            ruta += fileName;
            // The upload is written as c:\tmp\ plus the client file name. Another upload with the
            // same name overwrites it.
            fuLEnt.SaveAs(ruta);

            // The true argument lets Save overwrite an existing file, so re-running the same
            // upload replaces the previous log_ file.
            XlsFile xlsApp = new XlsFile(true);
            // Looks for the file name, with single quotes removed, in ImpSal_Archivo. One match is
            // enough to refuse the whole file: row 1 gets the "already processed" message, the
            // transaction rolls back, and no data row is read.
            oData.Sentencia = "select top 1 * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "") + "'";
            DataSet dst = oData.GetData(cnx, ts);
            if (dst.Tables[0].Rows.Count > 0)
            {
                xlsApp.Open("c:\\tmp\\" + fileName);
                xlsApp.SetCellValue(1, i_Key40, "Anteriormente ya fue procesado este archivo");
                // The log is saved under a log_ prefix, so the uploaded file keeps its original
                // content.
                xlsApp.Save("c:\\tmp\\log_" + fileName);
                ts.Rollback();
                cnx.Close();
                return false;

            }

            // Covers the row loop, the procedure calls and the generation step. Any exception
            // there is handled by the catch, which rolls back everything done for this file.
            try
            {
                xlsApp.Open("c:\\tmp\\" + fileName);
                // Row 1 is treated as a header and skipped. RowCount is inclusive, so the last
                // used row is processed.
                for (Int32 i = 2; i <= xlsApp.RowCount; i++)
                {
                    // Clears the per-row flag. bandera is not cleared, so one bad row still blocks
                    // generation for the whole file.
                    error = 0;

                    // A row with an empty column 1 is skipped with no message, even if other cells
                    // are filled. Example: if rows 10 to 19 are blank, errortotal reaches 10; a
                    // blank row 20 then finds it equal to 10 and stops the loop. The 11th
                    // consecutive blank row therefore ends reading, and any row with a value in
                    // column 1 resets the count.
                    if (xlsApp.GetCellValue(i, 1) == null)
                    {
                        if (errortotal == 10)
                        {
                            break;
                        }
                        errortotal++;
                    }
                    else
                    {
                        #region Recuperacion Excel
                        // Each non-null cell is converted with ToString and resets errortotal.
                        // Dates and numbers therefore reach the procedure as their text form, not
                        // as typed values.
                        if (xlsApp.GetCellValue(i, 1) != null)
                        {
                            i_Key = xlsApp.GetCellValue(i, 1).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // All required-cell messages go to the same column 50 of the row, so a
                            // later missing column overwrites an earlier one. Example: with
                            // columns 3 and 30 both blank, the row ends up showing only the column
                            // 30 message. Both cases still set error and bandera.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesario la Clave de Servicio de Almacen columna (1)");
                            bandera = 1;
                            error = 1;
                        }

                        if (xlsApp.GetCellValue(i, 2) != null)
                        {
                            i_Key2 = xlsApp.GetCellValue(i, 2).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Optional columns become an empty string when blank, so the procedure
                            // gets '' rather than the previous row's value.
                            i_Key2 = "";
                        }

                        if (xlsApp.GetCellValue(i, 3) != null)
                        {
                            i_Key3 = xlsApp.GetCellValue(i, 3).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 3 is required. Its value is sent as @ImpSal_Referencia.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesario la de Referencia columna (3)");
                            bandera = 1;
                            error = 1;
                        }

                        if (xlsApp.GetCellValue(i, 4) != null)
                        {
                            i_Key4 = xlsApp.GetCellValue(i, 4).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key4 = "";
                        }

                        if (xlsApp.GetCellValue(i, 5) != null)
                        {
                            i_Key5 = xlsApp.GetCellValue(i, 5).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key5 = "";
                        }

                        if (xlsApp.GetCellValue(i, 6) != null)
                        {
                            i_Key6 = xlsApp.GetCellValue(i, 6).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 6 is required and sent as @ID_Almacen. The required columns
                            // are 1, 3, 6, 10, 11, 26, 30 and 33.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesario la clave de Almacen de Origen columna (6)");
                            bandera = 1;
                            error = 1;
                        }
                        if (xlsApp.GetCellValue(i, 7) != null)
                        {
                            i_Key7 = xlsApp.GetCellValue(i, 7).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key7 = "";
                        }
                        if (xlsApp.GetCellValue(i, 8) != null)
                        {
                            i_Key8 = xlsApp.GetCellValue(i, 8).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key8 = "";
                        }

                        if (xlsApp.GetCellValue(i, 9) != null)
                        {
                            i_Key9 = xlsApp.GetCellValue(i, 9).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key9 = "";
                        }

                        if (xlsApp.GetCellValue(i, 10) != null)
                        {
                            i_Key10 = xlsApp.GetCellValue(i, 10).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 10 is required and sent as @ID_EntidadNegocioClienteOrigen.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesario la Entidad Origen columna (10)");
                            bandera = 1;
                            error = 1;
                        }
                        if (xlsApp.GetCellValue(i, 11) != null)
                        {
                            i_Key11 = xlsApp.GetCellValue(i, 11).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 11 is required and sent as @ID_EntidadNegocioDireccionOrigen.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesaria la Clave de Direccion de Entrega columna (11)");
                            bandera = 1;
                            error = 1;
                        }
                        if (xlsApp.GetCellValue(i, 12) != null)
                        {
                            i_Key12 = xlsApp.GetCellValue(i, 12).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key12 = "";
                        }
                        if (xlsApp.GetCellValue(i, 13) != null)
                        {
                            i_Key13 = xlsApp.GetCellValue(i, 13).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key13 = "";
                        }

                        if (xlsApp.GetCellValue(i, 14) != null)
                        {
                            i_Key14 = xlsApp.GetCellValue(i, 14).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key14 = "";
                        }

                        if (xlsApp.GetCellValue(i, 15) != null)
                        {
                            i_Key15 = xlsApp.GetCellValue(i, 15).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key15 = "";
                        }

                        if (xlsApp.GetCellValue(i, 16) != null)
                        {
                            i_Key16 = xlsApp.GetCellValue(i, 16).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key16 = "";
                        }
                        if (xlsApp.GetCellValue(i, 17) != null)
                        {
                            i_Key17 = xlsApp.GetCellValue(i, 17).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key17 = "";
                        }

                        if (xlsApp.GetCellValue(i, 18) != null)
                        {
                            i_Key18 = xlsApp.GetCellValue(i, 18).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key18 = "";
                        }
                        if (xlsApp.GetCellValue(i, 19) != null)
                        {
                            i_Key19 = xlsApp.GetCellValue(i, 19).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key19 = "";
                        }

                        if (xlsApp.GetCellValue(i, 20) != null)
                        {
                            i_Key20 = xlsApp.GetCellValue(i, 20).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key20 = "";
                        }

                        if (xlsApp.GetCellValue(i, 21) != null)
                        {
                            i_Key21 = xlsApp.GetCellValue(i, 21).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key21 = "";
                        }

                        if (xlsApp.GetCellValue(i, 22) != null)
                        {
                            i_Key22 = xlsApp.GetCellValue(i, 22).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key22 = "";
                        }
                        if (xlsApp.GetCellValue(i, 23) != null)
                        {
                            i_Key23 = xlsApp.GetCellValue(i, 23).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key23 = "";
                        }

                        if (xlsApp.GetCellValue(i, 24) != null)
                        {
                            i_Key24 = xlsApp.GetCellValue(i, 24).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key24 = "";
                        }
                        if (xlsApp.GetCellValue(i, 25) != null)
                        {
                            i_Key25 = xlsApp.GetCellValue(i, 25).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key25 = "";
                        }
                        if (xlsApp.GetCellValue(i, 26) != null)
                        {
                            i_Key26 = xlsApp.GetCellValue(i, 26).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 26 is required and sent as @ImpSal_FechaCompromisoInicio.
                            // Unlike the other required-cell messages, this one does not name its
                            // column.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesaria la Fecha Compromiso Inicio");
                            bandera = 1;
                            error = 1;
                        }
                        if (xlsApp.GetCellValue(i, 27) != null)
                        {
                            i_Key27 = xlsApp.GetCellValue(i, 27).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key27 = "";
                        }
                        if (xlsApp.GetCellValue(i, 28) != null)
                        {
                            i_Key28 = xlsApp.GetCellValue(i, 28).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key28 = "";
                        }
                        if (xlsApp.GetCellValue(i, 29) != null)
                        {
                            i_Key29 = xlsApp.GetCellValue(i, 29).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key29 = "";
                        }

                        if (xlsApp.GetCellValue(i, 30) != null)
                        {
                            i_Key30 = xlsApp.GetCellValue(i, 30).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 30 is required and sent as @ImpSal_ClaveProducto.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesaria la Clave de Producto columna (30)");
                            bandera = 1;
                            error = 1;
                        }
                        if (xlsApp.GetCellValue(i, 31) != null)
                        {
                            i_Key31 = xlsApp.GetCellValue(i, 31).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key31 = "";
                        }
                        if (xlsApp.GetCellValue(i, 32) != null)
                        {
                            i_Key32 = xlsApp.GetCellValue(i, 32).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key32 = "";
                        }


                        if (xlsApp.GetCellValue(i, 33) != null)
                        {
                            i_Key33 = xlsApp.GetCellValue(i, 33).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            // Column 33 is required and sent as @ImpSal_Cantidad, as text.
                            xlsApp.SetCellValue(i, i_Key40, "Es necesaria la Cantidad Solicitada columna (33)");
                            bandera = 1;
                            error = 1;
                        }
                        if (xlsApp.GetCellValue(i, 34) != null)
                        {
                            i_Key34 = xlsApp.GetCellValue(i, 34).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key34 = "";
                        }
                        if (xlsApp.GetCellValue(i, 35) != null)
                        {
                            i_Key35 = xlsApp.GetCellValue(i, 35).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key35 = "";
                        }
                        if (xlsApp.GetCellValue(i, 36) != null)
                        {
                            i_Key36 = xlsApp.GetCellValue(i, 36).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key36 = "";
                        }
                        if (xlsApp.GetCellValue(i, 37) != null)
                        {
                            i_Key37 = xlsApp.GetCellValue(i, 37).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key37 = "";
                        }
                        if (xlsApp.GetCellValue(i, 38) != null)
                        {
                            i_Key38 = xlsApp.GetCellValue(i, 38).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key38 = "";
                        }
                        if (xlsApp.GetCellValue(i, 39) != null)
                        {
                            i_Key39 = xlsApp.GetCellValue(i, 39).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key39 = "";
                        }


                        // Column 40 is stored in i_Key41 because i_Key40 is already used as the
                        // message column number. It is sent as @ImpSal_IDEntidadNegocioProveedor.
                        if (xlsApp.GetCellValue(i, 40) != null)
                        {
                            i_Key41 = xlsApp.GetCellValue(i, 40).ToString();
                            errortotal = 0;
                        }
                        else
                        {
                            i_Key41 = "";
                        }


                        #endregion

                        // Only rows with every required cell present reach the procedure. Rows
                        // with a missing cell keep their validation message and are never sent.
                        if (error == 0)// inserta a importacion
                        {
                            // Each value is trimmed, stripped of single quotes and wrapped in
                            // quotes, so every parameter, including the quantity and the line
                            // number, is passed as text. The parameter order does not follow the
                            // column order: for example, column 4 goes to @Imp_Factura, column 14
                            // to @Imp_RazonSocial, column 19 to @ImpSal_CP and column 34 to
                            // @ImpSal_CantidadApartada. The sheet row i is passed as
                            // @ImpSal_LineaExcel, which the later ImpSal_Consumo query uses to put
                            // messages back on the right row.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal  @ID_PersonaUsuario = '" + IDPersona.ToString().Trim().Replace("'", "") +
                            "', @ProcedimientoAlmacen = '" + i_Key.Trim().Replace("'", "") + "', @ProcedimientoDistribucion = '" + i_Key2.Trim().Replace("'", "")
                            + "', @ID_Almacen = '" + i_Key6.Trim().Replace("'", "") + "', @ID_AlmacenLDD = '" + i_Key7.Trim().Replace("'", "") + "', @ID_Transportista = '" + i_Key8.Trim().Replace("'", "")
                            + "', @ID_EntidadNegocioClienteOrigen	= '" + i_Key10.ToString().Trim().Replace("'", "") + "', @ID_EntidadNegocioDireccionOrigen = '" + i_Key11.ToString().Trim().Replace("'", "")
                            + "', @ID_EntidadNegocioClienteDestino = '" + i_Key12.ToString().Trim().Replace("'", "") + "', @ID_EntidadNegocioDireccionDestino = '" + i_Key13.ToString().Trim().Replace("'", "")
                            + "', @ID_Pais = '" + i_Key15.ToString().Trim().Replace("'", "") + "', @ID_Estado = '" + i_Key16.ToString().Trim().Replace("'", "") + "', @ID_DelegacionMunicipio = '" + i_Key17.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_Referencia = '" + i_Key3.ToString().Trim().Replace("'", "") + "', @ImpSal_Pedido = '" + i_Key5.ToString().Trim().Replace("'", "") + "', @ImpSal_Guia = '" + i_Key9.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_Colonia	= '" + i_Key18.ToString().Trim().Replace("'", "") + "', @ImpSal_Calle = '" + i_Key20.ToString().Trim().Replace("'", "") + "', @ImpSal_Numero = '" + i_Key21.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_CP = '" + i_Key19.ToString().Trim().Replace("'", "") + "', @ImpSal_Telefono = '" + i_Key22.ToString().Trim().Replace("'", "") + "', @ImpSal_Email = '" + i_Key23.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_Contacto = '" + i_Key24.ToString().Trim().Replace("'", "") + "', @ImpSal_FechaEmbarque = '" + i_Key25.ToString().Trim().Replace("'", "") + "', @ImpSal_FechaCompromisoInicio = '" + i_Key26.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_FechaCompromisoTermino = '" + i_Key27.ToString().Trim().Replace("'", "") + "', @ImpSal_Observaciones = '" + i_Key28.ToString().Trim().Replace("'", "") + "', @ID_Vehiculo = '" + i_Key29.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_ClaveProducto = '" + i_Key30.ToString().Trim().Replace("'", "") + "', @ImpSal_PO = '" + i_Key31.ToString().Trim().Replace("'", "") + "', @ImpSal_SalesOrder = '" + i_Key32.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_Cantidad = '" + i_Key33.ToString().Trim().Replace("'", "") + "', @ImpSal_Tarima = '" + i_Key35.ToString().Trim().Replace("'", "") + "', @ImpSal_Lote = '" + i_Key36.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_Serie = '" + i_Key37.ToString().Trim().Replace("'", "") + "', @ImpSal_SerieFabrica = '" + i_Key38.ToString().Trim().Replace("'", "") + "', @ImpSal_SerieKit = '" + i_Key39.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_LineaExcel = '" + i + "', @ImpSal_Archivo	= '" + fileName.ToString().Trim().Replace("'", "")
                            + "', @ImpSal_IDEntidadNegocioProveedor= '" + i_Key41.ToString().Trim().Replace("'", "")

                            + "', @Imp_Factura = '" + i_Key4.ToString().Trim().Replace("'", "")
                            + "', @Imp_RazonSocial = '" + i_Key14.ToString().Trim().Replace("'", "")

                            + "', @ImpSal_CantidadApartada = '" + i_Key34.ToString().Trim().Replace("'", "") + "'";

                            // Only the first row of the first result table is read. Its error
                            // column must be the text "0" for success; any other value writes
                            // DescripcionError to the row and marks the file as failed.
                            odsR = oData.GetData(cnx, ts);
                            if (odsR.Tables[0].Rows.Count > 0)
                            {

                                if (odsR.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xlsApp.SetCellValue(i, i_Key40, "Datos Procesados");
                                }
                                else
                                {
                                    xlsApp.SetCellValue(i, i_Key40, odsR.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    bandera = 1;
                                    error = 1;
                                }
                            }
                            else
                            {
                                // A call that returns no rows counts as a failure, gets a generic
                                // message and blocks generation just like a reported error.
                                xlsApp.SetCellValue(i, i_Key40, "Error al procesar los datos");
                                bandera = 1;
                                error = 1;
                            }
                        }
                    }
                }

                // bandera is still 0 only if every non-blank row passed validation and its
                // procedure call returned error "0". Otherwise the else branch rolls back the
                // whole file, including rows that were accepted.
                if (bandera == 0)
                {
                    // Runs the generation step for this user and file inside the same transaction.
                    // It can therefore read the rows inserted above before they are committed.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "") + "','" + fileName.ToString().Trim().Replace("'", "") + "'";
                    odsR = oData.GetData(cnx, ts);
                    // An empty result from the generation step is treated as failure, and the
                    // branch below rolls back everything.
                    if (odsR.Tables[0].Rows.Count > 0)
                    {
                        // After generation, any row of this file with a non-null ImpSal_Consumo
                        // counts as a failed line. The query runs on the same transaction, so it
                        // sees the uncommitted rows.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "") + "'";
                        DataSet dst1 = oData.GetData(cnx, ts);
                        if (dst1.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in dst1.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the sheet row sent at insert time. For
                                // example, a stored value of 7 puts that row's ImpSal_Consumo text
                                // into row 7, column 50 of the log.
                                xlsApp.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), i_Key40, (object)(row["ImpSal_Consumo"].ToString().Trim()));
                            }
                            // One flagged line rolls back the whole file, both the inserted rows
                            // and the generated outbound orders, before the log is saved.
                            ts.Rollback();
                            cnx.Close();
                            xlsApp.SetCellValue(1, i_Key40, "No se Genero las Salidas");
                            xlsApp.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // No flagged lines means success: the log is saved, then the
                            // transaction is committed. This branch does not return, so control
                            // falls through to return true.
                            xlsApp.SetCellValue(1, i_Key40, "Se generaron las Salidas");
                            xlsApp.Save("c:\\tmp\\log_" + fileName);
                            ts.Commit();
                            cnx.Close();
                        }
                    }
                    else
                    {
                        xlsApp.SetCellValue(1, i_Key40, "No se generaron las salidas");
                        xlsApp.Save("c:\\tmp\\log_" + fileName);
                        ts.Rollback();
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // Reached when any row failed validation or its procedure call. Nothing from
                    // this file is kept, and the log shows which rows failed.
                    ts.Rollback();
                    xlsApp.SetCellValue(1, i_Key40, "No se Realizaron la salidas");
                    xlsApp.Save("c:\\tmp\\log_" + fileName);
                    cnx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Row 1 gets the full exception text in column 50 and the last assigned SQL
                // statement in column 51. If a query threw, that statement is the one that was
                // running.
                xlsApp.SetCellValue(1, i_Key40, ex.ToString());
                xlsApp.SetCellValue(1, i_Key40 + 1, oData.Sentencia.ToString());
                ts.Rollback();
                cnx.Close();
                xlsApp.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
            

        }
        else
        {
            // With no upload there is nothing to log. The transaction is only closed out, and the
            // method returns true below.
            ts.Rollback();
            cnx.Close();
        }
        // Reached only after a commit or when no file was uploaded. Every other path returns false
        // earlier.
        return true;
    }
    
}
