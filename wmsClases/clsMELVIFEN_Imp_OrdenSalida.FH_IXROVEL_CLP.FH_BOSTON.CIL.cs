/*
 * Imports outbound-order files into the database in three ways. The two Excel methods share one
 * flow: register the file name with a stored procedure, save the upload, check its headers against
 * a column map, then send each data row to a per-row import procedure inside one transaction. A
 * final procedure runs for the whole file, followed by commit or rollback, and each result message
 * goes into a result column of the workbook, saved as a log_ copy. The text-file method opens its
 * own connection and transaction, parses fixed-width lines and appends progress messages to a text
 * log through the private helpers. Inherited fields such as Sentencia and MensajeDeResultado carry
 * each statement and its result between calls.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;
using System.Web.Hosting;
using System.Data.SqlTypes;
using FlexCel.Core;

    public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
    {
        /// <summary>
        /// Imports one Excel sheet of CLP rows for FH_IXROVEL; returns true only after every row
        /// and the final procedure succeed and the transaction commits.
        /// </summary>
        public bool OrdenSalida_FH_IXROVEL_CLP(AjaxControlToolkit.AsyncFileUpload fuFile)
        {
            // Row 1 is left out of the data loop, which starts at lineaInicial; row 1 only
            // receives file-level result messages.
            BaseDeDatos = "FH_IXROVEL";
            lineaInicial = 2;
            // Default folder used when none was configured; the per-row and final log saves
            // further down write to c:\tmp\ directly whatever this value is.
            if ((carpetaGuardaArchivo == null) || (carpetaGuardaArchivo.Trim().Length == 0))
                carpetaGuardaArchivo = "c:\\tmp\\";

            // Column map: each entry pairs a sheet header, the stored-procedure parameter it feeds
            // and the type used to read it. The first entry has no header and no parameter. Order
            // matters because validaColumnas and generaParametros receive the array as is.
            colExcel[] colsRes = new colExcel[]
            {
                new colExcel(""                     , ""                     ,tipoDeDatos.tString  ),
                new colExcel("Clp Nbr"              , "@ImpClp_Clp_Nbr"      ,tipoDeDatos.tString  ),
                new colExcel("Bkg#"                 , "@ImpClp_BKG"          ,tipoDeDatos.tString  ),
                new colExcel("SHIPPER"              , "@ImpClp_SHIPPER"      ,tipoDeDatos.tString  ),
                new colExcel("Destination"          , "@ImpClp_Destination"  ,tipoDeDatos.tString  ),
                new colExcel("DC"                   , "@ImpClp_DC"           ,tipoDeDatos.tString  ),
                new colExcel("SHIP TO"              , "@ImpClp_SHIP_TO"      ,tipoDeDatos.tString  ),
                new colExcel("PO"                   , "@ImpClp_PO"           ,tipoDeDatos.tString  ),
                new colExcel("ITEM"                 , "@ImpClp_ITEM"         ,tipoDeDatos.tString  ),
                new colExcel("Line Item"            , "@ImpClp_Line_Item"    ,tipoDeDatos.tString  ),
                new colExcel("Cartons"              , "@ImpClp_Cartons"      ,tipoDeDatos.fDouble  ),
                new colExcel("Pieces"               , "@ImpClp_Pieces"       ,tipoDeDatos.fDouble  ),
                new colExcel("CBM"                  , "@ImpClp_CBM"          ,tipoDeDatos.fDouble  ),
                new colExcel("KGS"                  , "@ImpClp_KGS"          ,tipoDeDatos.fDouble  ),
                new colExcel("Cust Acct Cd"         , "@ImpClp_Cust_Acct_Cd" ,tipoDeDatos.tString  ) };

            // Result column index is two past the map size: 15 entries give column 17.
            columnaEcribirError = colsRes.Length + 2;
            fileName = fuFile.FileName;
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
            // The true argument lets Save overwrite an existing file, which the repeated log saves
            // depend on.
            XlsFile xlsArchivo = new XlsFile(true);

            if (fuFile.HasFile)
            {
                // Everything from here runs in one transaction, so a failure on any row also
                // undoes the rows already sent.
                BeginTransaction();
                // Registers the file name first; single quotes are doubled so a name like
                // O'Neil.xlsx stays one SQL literal, and a blank name is sent as NULL.
                Sentencia = "EXEC sp_MELVIFEN_Importacion_CLP_ArchivoProcesado @ImpCLP_NombreArchivo = " + ((fileName == null) || (fileName.Trim().Length == 0) ? "NULL" : "'" + fileName.Trim().Replace("'", "''") + "'");

                // A rejected file is still saved as a log_ copy with the procedure's message in
                // row 1 of the result column, so the user gets the reason back in the workbook.
                if (!ExecConResultadoStd())
                {
                    fuFile.SaveAs(this.carpetaGuardaArchivo + "log_" + fileName.Trim());

                    xlsArchivo.Open(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                    xlsArchivo.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    xlsArchivo.Save(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                    Rollback();
                    xlsArchivo = null;
                    return false;

                }

                // The upload is saved under its own name and reopened in a fresh XlsFile,
                // replacing the one used only for the rejection path.
                fuFile.SaveAs(rutaGuardaArchivo);
                xlsArchivo = new XlsFile(true);
                xlsArchivo.Open(rutaGuardaArchivo);

                string mensaje;
                // Headers are checked before any row reaches the database; a mismatch rolls back
                // the name registration as well.
                if (!validaColumnas(xlsArchivo, colsRes, out mensaje))
                {
                    Rollback();
                    generaResultado(1, mensaje);
                    return false;
                }
                // Reads until RowCount or the first row whose column 1 is empty. With data in rows
                // 2–10 and row 11 blank, only rows 2–10 are sent.
                for (int linea = lineaInicial; linea <= xlsArchivo.RowCount; linea++)
                {

                    if ((xlsArchivo.GetCellValue(linea, 1) == null) || (xlsArchivo.GetCellValue(linea, 1).ToString().Trim().Length == 0))
                        break;

                    // generaParametros turns this row into a parameter list; an empty result
                    // leaves the bare prefix, which the next check treats as no data and uses to
                    // abort the whole file.
                    Sentencia = "EXEC sp_MELVIFEN_Importacion_CLP " + generaParametros(xlsArchivo, colsRes, linea);

                    if (Sentencia == "EXEC sp_MELVIFEN_Importacion_CLP ")
                    {
                        Rollback();
                        generaResultado(1, "No hay datos que procesar.");
                        return false;
                    }

                    // User id and file name are appended to every row so the final procedure can
                    // find the rows staged for this file.
                    Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                    Sentencia += ", @ImpClp_NombreArchivo = '" + fileName.Trim().Replace("'", "''") + "'";


                    // Successful rows also get their message written, so the saved log shows the
                    // outcome of each row.
                    if (ExecConResultadoStd())
                    {
                        xlsArchivo.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                    }
                    else {
                        // On the first failing row the log is saved with that row's message, the
                        // error is reported and the whole transaction is rolled back.
                        xlsArchivo.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                        xlsArchivo.Save("c:\\tmp\\log_" + fileName.Trim());
                        generaResultado(1, "Error al procesar la linea " + linea.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                        generaResultado(1, MensajeDeResultado);
                        Rollback();
                        xlsArchivo = null;
                        return false;
                    }

                }
                // Runs once after all rows are staged, keyed by the same file name and user passed
                // on each row.
                Sentencia = "EXEC sp_MELVIFEN_Importacion_CLP_MELVIFEN_OrdenSalida @ImpClp_NombreArchivo = '" + fileName.Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                if (!ExecConResultadoStd())
                {
                    xlsArchivo.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    xlsArchivo.Save("c:\\tmp\\log_" + fileName.Trim());
                    Rollback();
                    return false;
                }

                // The final message goes into row 1 and the log is saved before the commit.
                xlsArchivo.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                xlsArchivo.Save("c:\\tmp\\log_" + fileName.Trim());


                Commit();
                return true;
            }
            // Reached when the upload control holds no file; nothing is opened or written.
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }

        /// <summary>
        /// Imports one Excel sheet of outbound orders for FH_BOSTON; same flow as the CLP import,
        /// with a per-database default folder and per-row line numbers sent to the procedure.
        /// </summary>
        public bool OrdenSalida_FH_BOSTON(AjaxControlToolkit.AsyncFileUpload fuFile)
        {
            BaseDeDatos = "FH_BOSTON";
            lineaInicial = 2;

            // Builds c:\tmp\FH_BOSTON\OrdenSalidaImportacion\ with the platform separator when no
            // folder was configured.
            if ((carpetaGuardaArchivo == null) || (carpetaGuardaArchivo.Trim().Length == 0))
                carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + BaseDeDatos.Trim() + Path.DirectorySeparatorChar + "OrdenSalidaImportacion" + Path.DirectorySeparatorChar;
            try
            {
                // The folder must exist before SaveAs; failing here returns before any transaction
                // is opened.
                if (!Directory.Exists(carpetaGuardaArchivo))
                    Directory.CreateDirectory(carpetaGuardaArchivo);
            }
            catch (Exception e)
            {
                generaResultado(1, "No fue posible crear o comprobar la existencia de la carpeta de salida '" + carpetaGuardaArchivo + "'. " + e.Message);
                return false;
            }

            // 41 entries, typed so that ids are read as int, the quantity as float and the three
            // commitment dates as DateTime.
            colExcel[] colsRes = new colExcel[]
            {
                new colExcel(""                                      , ""                                ,tipoDeDatos.tString),
                new colExcel("Clave de Servicio Almacen"             , "@ImpSal_ProcedimientoAlmacen"          ,tipoDeDatos.tString ),
                new colExcel("Clave de Servicio Distribucion"        , "@ImpSal_ProcedimientoDistribucion"     ,tipoDeDatos.tString ),
                new colExcel("Referencia"                            , "@ImpSal_Referencia"                    ,tipoDeDatos.tString ),
                new colExcel("Factura"                               , "@ImpSal_Factura"                       ,tipoDeDatos.tString ),
                new colExcel("Delivery"                              , "@ImpSal_Delivery"                      ,tipoDeDatos.tString ),
                new colExcel("Clave Prioridad"                       , "@ID_Prioridad"                         ,tipoDeDatos.tInt  ),
                new colExcel("Clave Almacen Origen"                  , "@ID_Almacen"                           ,tipoDeDatos.tInt  ),
                new colExcel("Clave Almacen Destino"                 , "@ID_AlmacenLDD"                        ,tipoDeDatos.tInt  ),
                new colExcel("Clave de Transportista"                , "@ID_Transportista"                     ,tipoDeDatos.tInt  ),
                new colExcel("Numero de Guia Transportista"          , "@ImpSal_Guia"                          ,tipoDeDatos.tString ),
                new colExcel("Entidad Origen"                        , "@ID_EntidadNegocioClienteOrigen"       ,tipoDeDatos.tInt  ),
                new colExcel("Entidad Origen Clave Direccion"        , "@ID_EntidadNegocioDireccionOrigen"     ,tipoDeDatos.tInt  ),
                new colExcel("Entidad Destino"                       , "@ID_EntidadNegocioClienteDestino"      ,tipoDeDatos.tInt  ),
                new colExcel("Entidad Destino Clave Direccion"       , "@ID_EntidadNegocioDireccionDestino"    ,tipoDeDatos.tInt  ),
                new colExcel("Cliente Final"                         , "@ImpSal_ClienteFinal"                  ,tipoDeDatos.tString ),
                new colExcel("Pais"                                  , "@ImpSal_Pais"                          ,tipoDeDatos.tString ),
                new colExcel("Ciudad"                                , "@ImpSal_Ciudad"                        ,tipoDeDatos.tString ),
                new colExcel("Delegacion/Municipio"                  , "@ImpSal_Delegacion"                    ,tipoDeDatos.tString ),
                new colExcel("Colonia"                               , "@ImpSal_Colonia"                       ,tipoDeDatos.tString ),
                new colExcel("Codigo Postal"                         , "@ImpSal_CP"                            ,tipoDeDatos.tString ),
                new colExcel("Calle"                                 , "@ImpSal_Calle"                         ,tipoDeDatos.tString ),
                new colExcel("Numero"                                , "@ImpSal_Numero"                        ,tipoDeDatos.tString ),
                new colExcel("Telefono"                              , "@ImpSal_Telefono"                      ,tipoDeDatos.tString ),
                new colExcel("Correo"                                , "@ImpSal_Email"                         ,tipoDeDatos.tString ),
                new colExcel("Contacto"                              , "@ImpSal_Contacto"                      ,tipoDeDatos.tString ),
                new colExcel("Fecha Compromiso de Embarque"          , "@ImpSal_FechaEmbarque"                 ,tipoDeDatos.tDateTime),
                new colExcel("Fecha Compromiso de Entrega Inicio"    , "@ImpSal_FechaCompromisoInicio"         ,tipoDeDatos.tDateTime),
                new colExcel("Fecha Compromiso de Entrega Termino"   , "@ImpSal_FechaCompromisoTermino"        ,tipoDeDatos.tDateTime),
                new colExcel("Notas"                                 , "@ImpSal_Observaciones"                 ,tipoDeDatos.tString ),
                new colExcel("Clave Producto"                        , "@ImpSal_ClaveProducto"                 ,tipoDeDatos.tString ),
                new colExcel("PO Cliente (Contrato)"                 , "@ImpSal_PO"                            ,tipoDeDatos.tString ),
                new colExcel("Sales Order"                           , "@ImpSal_SalesOrder"                    ,tipoDeDatos.tString ),
                new colExcel("Cantidad solicitada"                   , "@ImpSal_Cantidad"                      ,tipoDeDatos.tFloat  ),
                new colExcel("Pallet"                                , "@ImpSal_Tarima"                        ,tipoDeDatos.tString ),
                new colExcel("Lote"                                  , "@ImpSal_Lote"                          ,tipoDeDatos.tString ),
                new colExcel("Serie"                                 , "@ImpSal_Serie"                         ,tipoDeDatos.tString ),
                new colExcel("Serie Fabrica"                         , "@ImpSal_SerieFabrica"                  ,tipoDeDatos.tString ),
                new colExcel("SerieKit"                              , "@ImpSal_SerieKit"                      ,tipoDeDatos.tString ),
                new colExcel("Entidad Negocio Relacionada"           , "@ID_EntidadNegocioRelacionada"         ,tipoDeDatos.tInt  ),
                new colExcel("Localidad"                             , "@ID_Localidad"                         ,tipoDeDatos.tString )

            };

            // Result column equals the map size here: 41.
            columnaEcribirError = colsRes.Length;
            fileName = fuFile.FileName;
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
            XlsFile xlsArchivo = new XlsFile(true);

            if (fuFile.HasFile)
            {

                // Unlike the CLP import, a failed transaction start is reported and stops the
                // import.
                if (!this.BeginTransaction())
                {
                    this.generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + this.MensajeDeResultado);
                    return false;
                }

                // Registers the file name with quotes doubled; a blank name is passed as NULL.
                Sentencia = "EXEC sp_MELVIFEN_ImportacionSal_ArchivoProcesado @ImpSal_Archivo = " + ((fileName == null) || (fileName.Trim().Length == 0) ? "NULL" : "'" + fileName.Trim().Replace("'", "''") + "'");

                if (!ExecConResultadoStd())
                {

                    // A rejected file is saved as log_ in the working folder with the procedure's
                    // message in row 1.
                    fuFile.SaveAs(this.carpetaGuardaArchivo + "log_" + fileName.Trim());

                    xlsArchivo.Open(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                    xlsArchivo.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    xlsArchivo.Save(this.carpetaGuardaArchivo + "log_" + fileName.Trim());

                    Rollback();
                    return false;
                }

                fuFile.SaveAs(rutaGuardaArchivo);
                xlsArchivo = new XlsFile(true);
                xlsArchivo.Open(rutaGuardaArchivo);

                string mensaje;
                // Header validation runs before any row is sent; failure rolls back the name
                // registration.
                if (!validaColumnas(xlsArchivo, colsRes, out mensaje))
                {
                    this.Rollback();
                    this.generaResultado(1, mensaje);
                    return false;
                }
                for (int linea = lineaInicial; linea <= xlsArchivo.RowCount; linea++)
                {

                    // Stops at the first row whose column 1 is empty or at RowCount.
                    if ((xlsArchivo.GetCellValue(linea, 1) == null) || (xlsArchivo.GetCellValue(linea, 1).ToString().Trim().Length == 0))
                        break;

                    Sentencia = "EXEC sp_MELVIFEN_ImpSal " + generaParametros(xlsArchivo, colsRes, linea);

                    // An empty parameter list from generaParametros leaves only the prefix and
                    // aborts the whole file.
                    if (Sentencia == "EXEC sp_MELVIFEN_ImpSal ")
                    {
                        Rollback();
                        generaResultado(1, "No hay datos que procesar.");
                        return false;
                    }

                    Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                    Sentencia += ", @ImpSal_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                    // The sheet row number is stored with each staged row; escribeErroresPorLinea
                    // later uses the ImpSal_LineaExcel column to put messages back on the matching
                    // sheet row.
                    Sentencia += ", @ImpSal_LineaExcel = " + linea.ToString();

                    if (ExecConResultadoStd())
                    {
                        xlsArchivo.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                    }
                    else {
                        // First failing row: its message is saved into the log copy, reported
                        // twice through generaResultado, and the transaction is rolled back.
                        xlsArchivo.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                        xlsArchivo.Save(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                        generaResultado(1, "Error al procesar la linea " + linea.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                        generaResultado(1, MensajeDeResultado);
                        Rollback();
                        return false;
                    }

                }

                // Runs once over every row staged under this file name and user.
                Sentencia = "EXEC sp_MELVIFEN_GeneraImpSalida @ImpSal_Archivo = '" + fileName.Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                if (!ExecConResultadoStd())
                {
                    // On failure the transaction is rolled back, then per-row messages from
                    // ImpSal_Consumo are written by sheet line, plus the overall message in row 1,
                    // before saving the log.
                    Rollback();
                    escribeErroresPorLinea("ImpSal_LineaExcel", "ImpSal_Consumo", xlsArchivo);
                    xlsArchivo.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    xlsArchivo.Save(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }

                // Commit comes before the per-row messages are written to the log copy.
                Commit();
                escribeErroresPorLinea("ImpSal_LineaExcel", "ImpSal_Consumo", xlsArchivo);
                xlsArchivo.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                xlsArchivo.Save(this.carpetaGuardaArchivo + "log_" + fileName.Trim());

                return true;
            }

            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }

        /// <summary>
        /// Imports a fixed-width text file of kit and component lines. It builds its own connection
        /// from servidorpro and Entidad instead of using the inherited transaction helpers, and
        /// every exit after the transaction opens either commits or rolls back and then closes the
        /// connection.
        /// </summary>
        public bool OrdenSalidaCIL(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
        {
            string fecha_pedido = string.Empty;
            string id_kit = string.Empty;
            string descripcion_kit = string.Empty;
            string ref_kit = string.Empty;
            string total_kit = string.Empty;
            string peso_tarifa_kit = String.Empty;
            string ref_comp = string.Empty;
            string desc_comp = string.Empty;
            string cod_moda = string.Empty;
            String unidades = string.Empty;
            String peso_tarifa = string.Empty;
            DataSet ds = new DataSet();
            string path = "c:\\tmp\\";
            int error = 0;

            // The connection string comes from the trimmed server and entity names.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            System.Data.IDbConnection cnx = new SqlConnection(str_cnx);
            cnx.Open();
            // The transaction opens before the file check, so the no-file branch must also roll
            // back and close.
            System.Data.IDbTransaction TransaccionSQL = cnx.BeginTransaction();


            if ((fuLEnt.HasFile))
            {

                fileName = fuLEnt.FileName;
                path += fileName;
                // The upload is written to c:\tmp\ under its own name before it is read back.
                fuLEnt.SaveAs(path);

                // A file name already present in melvifen_importacionSal counts as processed; the
                // import stops with a log message and no changes.
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_ArchivoExcel='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                System.Data.DataSet dsI = oData.GetData(cnx, TransaccionSQL);

                if (dsI.Tables[0].Rows.Count > 0)
                {
                    InsertarComentario(fileName, "Anteriormente ya fue procesado este archivo");
                    TransaccionSQL.Rollback();
                    cnx.Close();
                    return false;
                }
                else {

                    // ReadFromTxtFile returns null on any read error, which leads to rollback and
                    // false without a log message.
                    string[] lineas = ReadFromTxtFile(path);
                    if (lineas != null)
                    {
                        try
                        {
                            // The raw lines are copied to the log before parsing, so the log
                            // starts with the file content.
                            CrearLog(fileName, lineas);
                            int numLinea = 0;


                            // Each line is handled in order and the one transaction covers them
                            // all; the error flag only decides whether the final step runs.
                            for (int num_linea = 0; num_linea < lineas.Length; num_linea++)
                            {
                                string linea = lineas[num_linea];
                                // A line needs at least 160 characters. Shorter lines are logged
                                // and flagged, but the fields are not reset, so the call below
                                // still runs with the previous line's values, or empty strings on
                                // the first line.
                                if (linea.Length >= 160)
                                {
                                    // Fixed offsets: date 0–9, kit id 10–18, kit description
                                    // 19–68, kit reference 69–77, kit total 78–83, kit weight
                                    // 84–89, component reference 90–98, component description
                                    // 99–148, mode 149–150, units 151–153, component weight
                                    // 154–159, 160 characters in all.
                                    fecha_pedido = linea.Substring(0, 10);
                                    id_kit = linea.Substring(10, 9);
                                    descripcion_kit = linea.Substring(19, 50);
                                    ref_kit = linea.Substring(69, 9);
                                    total_kit = linea.Substring(78, 6);
                                    peso_tarifa_kit = linea.Substring(84, 6);
                                    ref_comp = linea.Substring(90, 9);
                                    desc_comp = linea.Substring(99, 50);
                                    cod_moda = linea.Substring(149, 2);
                                    unidades = linea.Substring(151, 3);
                                    peso_tarifa = linea.Substring(154, 6);

                                    // Numeric fields are parsed as int to drop leading zeros, so
                                    // "000012" becomes "12"; non-numeric text throws, and the
                                    // catch below rolls everything back.
                                    total_kit = Convert.ToInt32(total_kit).ToString();
                                    peso_tarifa_kit = Convert.ToInt32(peso_tarifa_kit).ToString();
                                    unidades = Convert.ToInt32(unidades).ToString();
                                    peso_tarifa = Convert.ToInt32(peso_tarifa).ToString();
                                }
                                else
                                {
                                    InsertarComentario(fileName, "Error: El registro no contiene todos los caracteres necesarios");
                                    error = 1;
                                }

                                // The 1-based counter also advances for short lines, so it always
                                // matches the line's position in the file.
                                numLinea++;

                                // Every value is embedded as a quoted literal; the text fields
                                // double their quotes, while the four numeric fields are digits
                                // after parsing.
                                oData.Sentencia = "Execute sp_MELVIFEN_ImpSal @id_personaUsuario = " + IDPersona.ToString() + ", "
                                    + "@ImpSal_LineaExcel = " + numLinea.ToString() + ", "
                                        + "@ImpSal_ArchivoExcel = '" + fileName.Trim().Replace("'", "''") + "', "
                                            + "@ImpSal_FechaPedido = '" + fecha_pedido.Trim().Replace("'", "''") + "', "
                                                + "@ImpSal_IdKit = '" + id_kit.Trim().Replace("'", "''") + "', "
                                                    + "@ImpSal_DescripcionKit = '" + descripcion_kit.Trim().Replace("'", "''") + "', "
                                                        + "@ImpSal_ReferenciaKit = '" + ref_kit.Trim().Replace("'", "''") + "', "
                                                            + "@ImpSal_TotalKits = '" + total_kit.Trim() + "', "
                                                                + "@ImpSal_PesoTarifaKit = '" + peso_tarifa_kit.Trim() + "', "
                                                                    + "@ImpSal_ReferenciaComponente = '" + ref_comp.Replace("'", "''") + "', "
                                                                        + "@ImpSal_DescripcionComponente = '" + desc_comp.Replace("'", "''") + "', "
                                                                            + "@ImpSal_CodigoModalidad = '" + cod_moda.Replace("'", "''") + "', "
                                                                                + "@ImpSal_UnidadesComponente = '" + unidades + "', "
                                                                                    + "@ImpSal_PesoTarifaComponente = '" + peso_tarifa + "'";
                                // The procedure is expected to return a row whose error column is
                                // "0" when the line was accepted.
                                ds = oData.GetData(cnx, TransaccionSQL);
                                if (ds.Tables[0].Rows.Count > 0)
                                {

                                    if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                        InsertarComentario(fileName, "Datos Procesados");
                                    else
                                        InsertarComentario(fileName, "No se Procesaron los Datos");

                                    if (ds.Tables[0].Rows[0]["error"].ToString() != "0")
                                    {
                                        error = 1;
                                    }
                                }
                                else
                                {
                                    // No result row at all counts as a failure for this line.
                                    InsertarComentario(fileName, "Error al procesar los datos");
                                    error = 1;
                                }
                            }

                            // The final procedure runs only if every line was accepted, with the
                            // user id and file name passed by position.
                            if (error == 0)
                            {
                                oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                                ds = oData.GetData(cnx, TransaccionSQL);
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    // Staged rows of this file with a non-null ImpSal_Consumo are
                                    // treated as errors; each one is logged and any one of them
                                    // rolls back the whole file.
                                    oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                                    System.Data.DataSet dsErrores = oData.GetData(cnx, TransaccionSQL);
                                    if (dsErrores.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow dr in dsErrores.Tables[0].Rows)
                                        {
                                            InsertarComentario(fileName, "Error: " + dr["ImpSal_Consumo"].ToString().Trim());
                                        }
                                        TransaccionSQL.Rollback();
                                        cnx.Close();
                                        InsertarComentario(fileName, "No se Genero las Salidas");
                                        return false;
                                    }
                                    else
                                    {
                                        // With no such rows the transaction commits and true is
                                        // returned below.
                                        InsertarComentario(fileName, "Se generaron las Salidas");
                                        TransaccionSQL.Commit();
                                        cnx.Close();
                                    }
                                }
                                else
                                {
                                    InsertarComentario(fileName, "No se generaron las salidas");
                                    TransaccionSQL.Rollback();
                                    cnx.Close();
                                    return false;
                                }
                            }
                            else
                            {
                                InsertarComentario(fileName, "No se Realizaron la salidas");
                                TransaccionSQL.Rollback();
                                cnx.Close();
                                return false;

                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception, from parsing, SQL or the log file, is logged in full
                            // and the transaction rolled back.
                            InsertarComentario(fileName, "Error: " + ex.ToString());
                            TransaccionSQL.Rollback();
                            cnx.Close();
                            return false;
                        }
                    }
                    else
                    {
                        TransaccionSQL.Rollback();
                        cnx.Close();
                        return false;
                    }
                    // Reached only through the commit path, since every other path inside returns
                    // false.
                    return true;

                }
            }
            else
            {
                // No uploaded file: the transaction opened above is released without changes.
                TransaccionSQL.Rollback();
                cnx.Close();
                return false;
            }
        }

        /// <summary>
        /// Returns every line of the file, or null when reading throws, for example when the file
        /// is missing or locked.
        /// </summary>
        private string[] ReadFromTxtFile(string path)
        {
            string[] str = null;
            try
            {
                str = File.ReadAllLines(path);

            }
            catch (Exception)
            {
            }
            return str;
        }
        /// <summary>
        /// Appends the raw lines to C:\tmp\log_&lt;filename&gt;, creating the file if needed,
        /// followed by a separator line set off with blank lines; running it again for the same
        /// name adds another block.
        /// </summary>
        private void CrearLog(string filename, string[] lineas)
        {
            string path = "C:\\tmp\\log_" + filename;
            using (StreamWriter writetext = new StreamWriter(path, true))
            {
                foreach (var linea in lineas)
                    writetext.WriteLine(linea);

                writetext.WriteLine(Environment.NewLine);
                writetext.WriteLine("===========================================================================================================================================");
                writetext.WriteLine(Environment.NewLine);
            }
        }
        /// <summary>
        /// Appends one message line to the same log file CrearLog writes; the file is opened and
        /// closed on each call, so messages appear in call order.
        /// </summary>
        private void InsertarComentario(string filename, string comentario)
        {
            string[] lineas = { comentario };
            string path = "C:\\tmp\\log_" + filename;
            using (StreamWriter writetext = new StreamWriter(path, true))
            {
                foreach (var linea in lineas)
                    writetext.WriteLine(linea);
            }
        }
    }
