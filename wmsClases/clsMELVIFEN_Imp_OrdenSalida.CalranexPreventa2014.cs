/*
 * Imports a spreadsheet of outbound orders into the database inside one SQL transaction, and
 * writes a status log next to the uploaded copy. The uploaded workbook is saved under c:\tmp\ and
 * its name is checked against earlier imports. Rows from 2 onward are then read until
 * xls.RowCount, or until the eleventh consecutive row whose first cell is empty. Each row that has
 * all its required cells is passed to sp_MELVIFEN_ImpSal with its row number and the file name,
 * and the row's status goes to column 50. Only when no row failed does sp_MELVIFEN_GeneraImpSalida
 * run, and the transaction commits only if no imported row then carries an ImpSal_Consumo value;
 * every other outcome rolls back and returns false.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Returns true only on the path that commits the transaction; a duplicate file name, a row
    /// failure, a generation failure, an exception or a missing upload all roll back and return
    /// false. IDPersona is sent to both stored procedures as the user, and Entidad with servidorpro
    /// select the connection string. Per-row and file-level results are found in c:\tmp\log_
    /// followed by the uploaded file name.
    /// </summary>
    public bool OrdenSalidaCalranexPreventa2014(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad, string servidorpro)
    {
        
        // Cell values for the current row are kept as strings declared outside the loop, so a
        // field keeps the previous row's value unless the current row assigns it; the reset at the
        // top of each row clears the optional fields that have no else branch.
        string ProcedimientoAlmacen = "";
        string ProcedimientoDistribucion = "";
        string ReferenciaDocumento = "";
        string PedidoCliente = "";
        string Guia = "";
        string ID_Almacen = "";
        string ID_AlmacenLDD = "";
        string ID_Transportista = "";
        string ID_EntidadNegocioClienteOrigen = "";
        string ID_EntidadNegocioDireccionOrigen = "";
        string ID_EntidadNegocioClienteDestino = "";
        string ID_EntidadNegocioDireccionDestino = "";
        string ID_Pais = "";
        string ID_Estado = "";
        string ID_DelegacionMunicipio = "";
        string Rango_Calle = "";
        string Calle = "";
        string Numero = "";
        string CP = "";
        string Telefono = "";
        string email = "";
        string Contacto = "";
        string FechaEmbarque = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoTermino = "";
        string Observaciones = "";
        string ID_Vehiculo = "";
        string ClaveProducto = "";
        string po = "";
        string SO = "";
        string Qty = "";
        string Tarima = "";
        string Lote = "";
        string Serie = "";
        string SerieFab = "";
        string SerieKit = "";
        string ID_Proveedor = "";
        // Every status message goes to result column 50 (column AX). Row 1 of this column carries
        // the file-level outcome, and the catch block also writes to column 51.
        int ColumnaResultado = 50;
        DataSet oDS = new DataSet();
        // Upload folder: a file named pedidos.xlsx is saved as c:\tmp\pedidos.xlsx and its log as
        // c:\tmp\log_pedidos.xlsx, and a later upload with the same name overwrites the saved
        // copy.
        string Archivo = @"c:\tmp\";
        // Error blocks the insert for the current row and is cleared at the start of each row.
        // ErrorGeneral stays 1 once any row fails validation or is rejected by the procedure, and
        // the whole file is then rolled back after the loop. Blanco counts consecutive rows whose
        // first cell is empty.
        int Error = 0;
        int ErrorGeneral = 0;
        int Blanco = 0;
        // The connection and transaction are opened before the upload is checked, so every exit,
        // including the branch with no file, has to roll back and close them.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection dbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        dbConnection.Open();
        // All statements below, including the duplicate check, run through oData.GetData on this
        // connection and transaction, so one rollback covers every statement issued by this
        // method.
        System.Data.IDbTransaction trans = dbConnection.BeginTransaction();
        //lee archivo de excel
        if (fuLEnt.HasFile)
        {
            // fileName is an instance member rather than a local; it serves both as the key stored
            // in ImpSal_Archivo and as the base for the saved and log paths.
            fileName = fuLEnt.FileName;
            Archivo += fileName;
            fuLEnt.SaveAs(Archivo);
            // The same XlsFile object is opened on the saved copy and later saved as the log, so
            // the log is the uploaded workbook plus the result columns.
            XlsFile xls = new XlsFile(true);
            //Valida que el archivo se no se haya cargado anteriormente
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
            DataSet ds = oData.GetData(dbConnection, trans);
            if (ds.Tables[0].Rows.Count > 0)
            {
                    // The rejection is written to row 1 of the log without reading any data rows;
                    // no row has been sent to the database yet, so the rollback only releases the
                    // transaction.
                    xls.Open("c:\\tmp\\" + fileName);
                    xls.SetCellValue(1, ColumnaResultado, "Anteriormente ya fue procesado este archivo");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    trans.Rollback();
                    dbConnection.Close();
                    return false;
            }
            try
            {
                // Row 1 is treated as a header and skipped, and it is later reused for the
                // file-level status.
                xls.Open("c:\\tmp\\" + fileName);
                for (int Fila = 2; Fila <= xls.RowCount; Fila++)
                {
                    Error = 0;
                    // These optional fields are cleared so that an empty cell is sent as NULL and
                    // not as the previous row's value. Required fields are not cleared here, but a
                    // missing one sets Error and the row is never sent.
                    ID_Pais = ""; ID_Estado = ""; ID_DelegacionMunicipio = ""; Rango_Calle = ""; CP = ""; Calle = ""; Numero = "";
                    Telefono = ""; email = ""; Observaciones = ""; po = ""; SO = ""; Tarima = "";
                    // Blank counter example: after ten empty rows Blanco is 10, so the eleventh
                    // empty row breaks the loop. A non-empty first cell sets it back to 0, which
                    // lets up to ten blank rows sit between data rows.
                    if (xls.GetCellValue(Fila, 1) == null)
                    {
                        if (Blanco == 10)
                            break;
                        Blanco += 1;
                    }
                    else
                    {
                        //Procedimiento Almacen
                        if (xls.GetCellValue(Fila, 1) != null)
                        {
                            ProcedimientoAlmacen = xls.GetCellValue(Fila, 1).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesario la Clave de Servicio de Almacen");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //Procedimiento Distribucion
                        if (xls.GetCellValue(Fila, 2) != null)
                        {
                            ProcedimientoDistribucion = xls.GetCellValue(Fila, 2).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            ProcedimientoDistribucion = "";
                        }//fin
                        //ReferenciaDocumento
                        if (xls.GetCellValue(Fila, 3) != null)
                        {
                            ReferenciaDocumento = xls.GetCellValue(Fila, 3).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            // Each missing required cell overwrites the same result cell, so when
                            // several are missing only the last failing column's message remains.
                            // For example, a row lacking both the reference in column 3 and the
                            // lot in column 35 shows only the lot message.
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesario el numero de Referencia");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //PedidoCliente
                        if (xls.GetCellValue(Fila, 4) != null)
                        {
                            PedidoCliente = xls.GetCellValue(Fila, 4).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            PedidoCliente = "";
                        }//fin
                        //ID_Almacen
                        if (xls.GetCellValue(Fila, 6) != null)
                        {
                            // Column 5 is not read; the origin warehouse key comes from column 6.
                            ID_Almacen = xls.GetCellValue(Fila, 6).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesario la clave de Almacen de Origen");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //ID_AlmacenLDD
                        if (xls.GetCellValue(Fila, 7) != null)
                        {
                            ID_AlmacenLDD = xls.GetCellValue(Fila, 7).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            ID_AlmacenLDD = "";
                        }//fin
                        //ID_Transportista
                        if (xls.GetCellValue(Fila, 8) != null)
                        {
                            ID_Transportista = xls.GetCellValue(Fila, 8).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            ID_Transportista = "";
                        }//fin
                        //Guia
                        if (xls.GetCellValue(Fila, 9) != null)
                        {
                            Guia = xls.GetCellValue(Fila, 9).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            Guia = "";
                        }//fin
                        //ID_EntidadNegocioClienteOrigen
                        if (xls.GetCellValue(Fila, 10) != null)
                        {
                            // The origin and destination entity and address keys in columns 10 to
                            // 13 are all required. The two address messages use the same wording,
                            // so the log does not say which address key is missing.
                            ID_EntidadNegocioClienteOrigen = xls.GetCellValue(Fila, 10).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesario la Entidad Origen");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //ID_EntidadNegocioDireccionOrigen
                        if (xls.GetCellValue(Fila, 11) != null)
                        {
                            ID_EntidadNegocioDireccionOrigen = xls.GetCellValue(Fila, 11).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesaria la Clave de Direccion de Entrega");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //ID_EntidadNegocioClienteDestino
                        if (xls.GetCellValue(Fila, 12) != null)
                        {
                            ID_EntidadNegocioClienteDestino = xls.GetCellValue(Fila, 12).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesario la Entidad Destino");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //ID_EntidadNegocioDireccionDestino
                        if (xls.GetCellValue(Fila, 13) != null)
                        {
                            ID_EntidadNegocioDireccionDestino = xls.GetCellValue(Fila, 13).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesaria la Clave de Direccion de Entrega");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //ID_Pais
                        if (xls.GetCellValue(Fila, 15) != null)
                        {
                            // Address and contact columns 15 to 23 are optional and are sent as
                            // NULL when empty; column 14 is not read.
                            ID_Pais = xls.GetCellValue(Fila, 15).ToString();
                            Blanco = 0;
                        }//fin
                        //ID_Estado
                        if (xls.GetCellValue(Fila, 16) != null)
                        {
                            ID_Estado = xls.GetCellValue(Fila, 16).ToString();
                            Blanco = 0;
                        }//fin
                        //ID_DelegacionMunicipio
                        if (xls.GetCellValue(Fila, 17) != null)
                        {
                            ID_DelegacionMunicipio = xls.GetCellValue(Fila, 17).ToString();
                            Blanco = 0;
                        }//fin
                        //Rango_Calle
                        if (xls.GetCellValue(Fila, 18) != null)
                        {
                            // Rango_Calle is sent to the procedure as @ImpSal_Colonia.
                            Rango_Calle = xls.GetCellValue(Fila, 18).ToString();
                            Blanco = 0;
                        }//fin
                        //CP
                        if (xls.GetCellValue(Fila, 19) != null)
                        {
                            CP = xls.GetCellValue(Fila, 19).ToString();
                            Blanco = 0;
                        }//fin
                        //Calle
                        if (xls.GetCellValue(Fila, 20) != null)
                        {
                            Calle = xls.GetCellValue(Fila, 20).ToString();
                            Blanco = 0;
                        }//fin
                        //Numero
                        if (xls.GetCellValue(Fila, 21) != null)
                        {
                            Numero = xls.GetCellValue(Fila, 21).ToString();
                            Blanco = 0;
                        }//fin
                        //Telefono
                        if (xls.GetCellValue(Fila, 22) != null)
                        {
                            Telefono = xls.GetCellValue(Fila, 22).ToString();
                            Blanco = 0;
                        }//fin
                        //email
                        if (xls.GetCellValue(Fila, 23) != null)
                        {
                            email = xls.GetCellValue(Fila, 23).ToString();
                            Blanco = 0;
                        }//fin
                        //Contacto
                        if (xls.GetCellValue(Fila, 24) != null)
                        {
                            Contacto = xls.GetCellValue(Fila, 24).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            Contacto = "";
                        }//fin
                        //FechaEmbarque
                        if (xls.GetCellValue(Fila, 25) != null)
                        {
                            // Dates are passed as the ToString text of the cell value, not as
                            // DateTime values, so how they are interpreted is left to the stored
                            // procedure.
                            FechaEmbarque = xls.GetCellValue(Fila, 25).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            FechaEmbarque = "";
                        }//fin
                        //FechaCompromisoInicio
                        if (xls.GetCellValue(Fila, 26) != null)
                        {
                            FechaCompromisoInicio = xls.GetCellValue(Fila, 26).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            // Both commitment dates, in columns 26 and 27, are required, while the
                            // shipping date in column 25 is optional.
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesaria la Fecha Compromiso Inicio");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //FechaCompromisoTermino
                        if (xls.GetCellValue(Fila, 27) != null)
                        {
                            FechaCompromisoTermino = xls.GetCellValue(Fila, 27).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            // Unlike most required fields, this variable is also cleared, but the
                            // row is still held back by Error.
                            FechaCompromisoTermino = "";
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesaria  la Fecha Compromiso termino");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //Observaciones
                        if (xls.GetCellValue(Fila, 28) != null)
                        {
                            Observaciones = xls.GetCellValue(Fila, 28).ToString();
                            Blanco = 0;
                        }//fin
                        //ID_Vehiculo
                        if (xls.GetCellValue(Fila, 29) != null)
                        {
                            ID_Vehiculo = xls.GetCellValue(Fila, 29).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            ID_Vehiculo = "";
                        }//fin
                        //ClaveProducto
                        if (xls.GetCellValue(Fila, 30) != null)
                        {
                            ClaveProducto = xls.GetCellValue(Fila, 30).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesaria la Clave de Producto");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //PO
                        if (xls.GetCellValue(Fila, 31) != null)
                        {
                            // PO, sales order and pallet, in columns 31, 32 and 34, are optional
                            // and were cleared at the start of the row.
                            po = xls.GetCellValue(Fila, 31).ToString();
                            Blanco = 0;
                        }//fin
                        //SO
                        if (xls.GetCellValue(Fila, 32) != null)
                        {
                            SO = xls.GetCellValue(Fila, 32).ToString();
                            Blanco = 0;
                        }//fin
                        //Qty
                        if (xls.GetCellValue(Fila, 33) != null)
                        {
                            // The quantity is sent as text with no numeric check here, so a
                            // non-numeric quantity is left for the procedure to accept or reject.
                            Qty = xls.GetCellValue(Fila, 33).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, ColumnaResultado, "Es necesaria la Cantidad Solicitada");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                         //Tarima
                        if (xls.GetCellValue(Fila, 34) != null)
                        {
                            Tarima = xls.GetCellValue(Fila, 34).ToString();
                            Blanco = 0;
                        }//fin
                        //Lote
                        if (xls.GetCellValue(Fila, 35) != null)
                        {
                            Lote = xls.GetCellValue(Fila, 35).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            Lote = "";
                            // The lot is mandatory for this import even though the series columns
                            // that follow are not.
                            xls.SetCellValue(Fila, ColumnaResultado, "El lote es un campo obligatorio");
                            ErrorGeneral = 1;
                            Error = 1;
                        }//fin
                        //Serie
                        if (xls.GetCellValue(Fila, 36) != null)
                        {
                            // The series values in columns 36 to 38 and the supplier in column 39
                            // are optional, and their else branches clear them.
                            Serie = xls.GetCellValue(Fila, 36).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            Serie = "";
                        }//fin
                        //SerieFab
                        if (xls.GetCellValue(Fila, 37) != null)
                        {
                            SerieFab = xls.GetCellValue(Fila, 37).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            SerieFab = "";
                        }//fin
                        //SerieKit
                        if (xls.GetCellValue(Fila, 38) != null)
                        {
                            SerieKit = xls.GetCellValue(Fila, 38).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            SerieKit = "";
                        }//fin
                        // Column 39 is the last input column; columns 40 to 49 are not read, and
                        // column 50 holds the results.
                        if (xls.GetCellValue(Fila, 39) != null)
                        {
                            ID_Proveedor = xls.GetCellValue(Fila, 39).ToString();
                            Blanco = 0;
                        }
                        else
                        {
                            ID_Proveedor = "";
                        }//fin
                        // Every value is trimmed; an empty result becomes the SQL literal NULL,
                        // and anything else goes through TextoSql and is wrapped in single quotes.
                        // For example, a Guia cell of spaces is sent as @ImpSal_Guia = NULL and a
                        // quantity of 12 as @ImpSal_Cantidad = '12'. The sheet row number goes in
                        // @ImpSal_LineaExcel so later messages can be written back to the same
                        // row.
                        if (Error==0)
                        {
                            //Si está todo correcto inserta el archivo
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " +
                            " @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(IDPersona.ToString().Trim()) + "'") +
                            ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ProcedimientoAlmacen.ToString().Trim()) + "'") +
                            ", @ProcedimientoDistribucion = " + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ProcedimientoDistribucion.ToString().Trim()) + "'") +
                            ", @ID_Almacen = " + (ID_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Almacen.ToString().Trim()) + "'") +
                            ", @ID_AlmacenLDD = " + (ID_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_AlmacenLDD.ToString().Trim()) + "'") +
                            ", @ID_Transportista = " + (ID_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Transportista.ToString().Trim()) + "'") +
                            ", @ID_EntidadNegocioClienteOrigen = " + (ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioClienteOrigen.ToString().Trim()) + "'") +
                            ", @ID_EntidadNegocioDireccionOrigen = " + (ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioDireccionOrigen.ToString().Trim()) + "'") +
                            ", @ID_EntidadNegocioClienteDestino = " + (ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioClienteDestino.ToString().Trim()) + "'") +
                            ", @ID_EntidadNegocioDireccionDestino = " + (ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioDireccionDestino.ToString().Trim()) + "'") +
                            ", @ID_Pais = " + (ID_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Pais.ToString().Trim()) + "'") +
                            ", @ID_Estado = " + (ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Estado.ToString().Trim()) + "'") +
                            ", @ID_DelegacionMunicipio = " + (ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_DelegacionMunicipio.ToString().Trim()) + "'") +
                            ", @ImpSal_Referencia = " + (ReferenciaDocumento.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ReferenciaDocumento.ToString().Trim()) + "'") +
                            ", @ImpSal_Pedido = " + (PedidoCliente.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(PedidoCliente.ToString().Trim()) + "'") +
                            ", @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Guia.ToString().Trim()) + "'") +
                            ", @ImpSal_Colonia = " + (Rango_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Rango_Calle.ToString().Trim()) + "'") +
                            ", @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Calle.ToString().Trim()) + "'") +
                            ", @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Numero.ToString().Trim()) + "'") +
                            ", @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(CP.ToString().Trim()) + "'") +
                            ", @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Telefono.ToString().Trim()) + "'") +
                            ", @ImpSal_Email = " + (email.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(email.ToString().Trim()) + "'") +
                            ", @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Contacto.ToString().Trim()) + "'") +
                            ", @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(FechaEmbarque.ToString().Trim()) + "'") +
                            ", @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(FechaCompromisoInicio.ToString().Trim()) + "'") +
                            ", @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(FechaCompromisoTermino.ToString().Trim()) + "'") +
                            ", @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Observaciones.ToString().Trim()) + "'") +
                            ", @ID_Vehiculo = " + (ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Vehiculo.ToString().Trim()) + "'") +
                            ", @ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ClaveProducto.ToString().Trim()) + "'") +
                            ", @ImpSal_PO = " + (po.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(po.ToString().Trim()) + "'") +
                            ", @ImpSal_SalesOrder = " + (SO.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(SO.ToString().Trim()) + "'") +
                            ", @ImpSal_Cantidad = " + (Qty.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Qty.ToString().Trim()) + "'") +
                            ", @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Tarima.ToString().Trim()) + "'") +
                            ", @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Lote.ToString().Trim()) + "'") +
                            ", @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(Serie.ToString().Trim()) + "'") +
                            ", @ImpSal_SerieFabrica = " + (SerieFab.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(SerieFab.ToString().Trim()) + "'") +
                            ", @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(SerieKit.ToString().Trim()) + "'") +
                            ", @ID_Proveedor = " + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Proveedor.ToString().Trim()) + "'") +
                            ", @ImpSal_LineaExcel = '" + Fila + "'" +
                            ", @ImpSal_Archivo = '" + TextoSql(fileName.ToString().Trim()) + "'";
                        // The procedure answers with a table whose first row carries an error
                        // column, where "0" means accepted, and a DescripcionError text; an empty
                        // table is treated as a failure.
                        oDS = oData.GetData(dbConnection, trans);
                        if (oDS.Tables[0].Rows.Count > 0)
                        {
                            if (oDS.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                // This only means the row was accepted inside the open
                                // transaction; if any other row fails, the rollback discards this
                                // row too, even though the log still shows this text.
                                xls.SetCellValue(Fila, ColumnaResultado, "Datos Procesados");
                            }
                            else
                            {
                                xls.SetCellValue(Fila, ColumnaResultado, "No se Procesaron los Datos:" + oDS.Tables[0].Rows[0]["DescripcionError"].ToString());
                                // A rejected row does not stop the loop, so later rows still get a
                                // status, but it blocks the generation step for the whole file.
                                ErrorGeneral = 1;
                            }
                        }
                        else
                        {
                            //si no hay algo esta mal
                            xls.SetCellValue(Fila, ColumnaResultado, "Error al procesar los datos");
                            ErrorGeneral = 1;
                            Error = 1;
                        }
                        }//Valida errores y si es así no revividica e inserta el dato.
                    }//fin de blancos
                }//Fin del lazo for que lee el archivo
                // Generation runs only when every data row passed validation and was accepted by
                // sp_MELVIFEN_ImpSal.
                if (ErrorGeneral==0)
                {
                    // Builds the outbound records for the rows just loaded, identified by the user
                    // and the file name; an empty result from this call is treated as a failure.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida "+IDPersona.ToString()+",'"+TextoSql(fileName.ToString().Trim())+"'";
                    oDS = oData.GetData(dbConnection, trans);
                    if(oDS.Tables[0].Rows.Count>0)
                    {
                        // After generation, any row of this file that has an ImpSal_Consumo value
                        // counts as a failure. The query runs on the same connection and
                        // transaction, so it sees the rows written earlier in this call.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
                        DataSet ds2 = oData.GetData(dbConnection, trans);
                        if (ds2.Tables[0].Rows.Count > 0)
                        {
                            ////Rollback: Si ocurre error se anulan todas las actualizaciones que hizo el SP
                            foreach (DataRow r in ds2.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the value sent from Fila, so Int32.Parse
                                // turns it back into the sheet row where the message belongs; a
                                // value that does not parse throws and ends in the catch block,
                                // which also rolls back.
                                xls.SetCellValue(Int32.Parse(r["ImpSal_LineaExcel"].ToString().Trim()), ColumnaResultado, r["ImpSal_Consumo"].ToString().Trim());
                            }
                            // A single flagged row rolls back the whole file, including the work
                            // done for the rows that were not flagged.
                            trans.Rollback();
                            dbConnection.Close();
                            xls.SetCellValue(1, ColumnaResultado, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // On the success path the log is saved first and then the transaction
                            // is committed; this is the only path that reaches the final return
                            // true.
                            xls.SetCellValue(1, ColumnaResultado, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            trans.Commit();
                            dbConnection.Close();
                        }
                    }
                    else
                    {
                        // An empty result from the generation procedure is reported in row 1, and
                        // everything loaded for this file is rolled back.
                        xls.SetCellValue(1, ColumnaResultado, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        trans.Rollback();
                        dbConnection.Close();
                        return false;
                    }
                }else{
                    // Reached when at least one row failed. Rows already marked "Datos Procesados"
                    // in the log are rolled back as well, so the corrected workbook has to be
                    // uploaded again as a whole.
                    trans.Rollback();
                        xls.SetCellValue(1, ColumnaResultado, "No se Realizaron la salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        dbConnection.Close();
                        return false;
                }
            }
            catch (Exception ex)
            {
                //Rollback: Si ocurre error se anulan todas las actualizaciones que hizo el SP
                xls.SetCellValue(1, ColumnaResultado, ex.ToString());
                // Column 51 of row 1 receives the last SQL text assigned to oData.Sentencia, which
                // shows the statement that was running or last built when the exception occurred.
                xls.SetCellValue(1, ColumnaResultado + 1, oData.Sentencia.ToString());
                trans.Rollback();
                dbConnection.Close();
                // The log is saved after the rollback, so the workbook keeps the exception text
                // and the SQL for the caller.
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
            }//fin lectura
        }
        else
        {
            // No file was uploaded: the transaction opened at the start holds no work, and it is
            // rolled back and the connection closed before returning false.
            trans.Rollback();
            dbConnection.Close();
            return false;
        }
        // Reached only after the commit in the success branch.
        return true;
    }
}
