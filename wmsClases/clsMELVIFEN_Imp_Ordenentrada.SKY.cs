/*
 * Imports an uploaded spreadsheet of incoming goods lines into the database and, if every line is
 * accepted, turns them into entry orders in a single transaction. The single method saves the
 * upload to c:\tmp, rejects a file name already found in melvifen_importacioncab, and checks the
 * header cell. It then reads columns 1 to 45 of each data row and sends each complete row to
 * sp_MELVIFEN_importacionAsn, writing a status text into column 48 of that row. Only when no row
 * failed does it call sp_MELVIFEN_GeneraOrdenEntradaImp and re-read MELVIFEN_ImportacionCab for
 * per-line messages before committing. Every outcome except a commit or an absent upload rolls
 * back and returns false. The marked-up workbook is saved beside the upload as log_ plus the file
 * name, so the user can see why each row passed or failed.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


/// <summary>
/// Descripción breve de clsMELVIFEN_Imp_Ordenentrada
/// </summary>
public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    #region Metodos Importacion de Ordenes de Entrada
      
    /// <summary>
    /// Returns true only after a commit, or when the upload control holds no file; every other path
    /// returns false after rolling back. Entidad and servidorpro choose the database through
    /// DataAccess.CadenaConeccion. IDPersona is passed to both stored procedures as the acting
    /// user. The file name reported by fuLEnt serves as the disk name under c:\tmp and as the key
    /// that ties staged rows to this import. Feedback reaches the caller only through the log
    /// workbook, never through an exception.
    /// </summary>
    public bool OrdenDeEntradaArchivoSKY(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        // One variable per spreadsheet column, declared outside the row loop so the same set is
        // refilled for each row. Optional columns are reset to "" when their cell is empty, so a
        // value never carries over from the row above. Required columns are not reset, but a row
        // missing one of them is never sent to the procedure.
        string imp_ClaveServicio = "";
        string imp_Referencia = "";
        string imp_Factura = "";
        string imp_NumeroControl_FH = "";
        string imp_NumeroJob_FHI = "";
        string imp_ClaveAlmacen = "";
        string imp_PedimentoImportacion = "";
        string imp_AduanaSalida = "";
        string imp_Fecha_Pedimentoexportacion = "";
        string imp_Pedimento_Americano = "";
        string imp_Numero_PackingList = "";
        string imp_Clave_Transportista = "";
        string imp_DescripcionTransportista = "";
        string imp_NumeroRemolque = "";
        string imp_Peso_NetoTotalcaja_rollo = "";
        string imp_ClaveUnidadMedidaPesoNeto = "";
        string imp_PesoBrutoTotalcaja_rollo = "";
        string imp_ClaveUnidadPesoBruto = "";
        string imp_valorFactura = "";
        string imp_ClaveCliete = "";
        string imp_ClaveProveedor = "";
        string imp_notas = "";
        string imp_ClaveProducto = "";
        string imp_PO_ClienteContrato = "";
        string imp_Sales_Order = "";
        string imp_CantidadEntrada = "";
        string imp_ClaveUnidadMedida = "";
        string imp_Pallet = "";
        string imp_Lote = "";
        string imp_Caja_Rollo = "";
        string imp_PesoNetoEnvase = "";
        string imp_UnidaMedidaPesoNetaEnvase = "";
        string imp_PesoBrutoEnvase = "";
        string imp_UnidaMedidaPesoBruto = "";
        string imp_Ubicacion = "";
        string imp_FechaFabricacion = "";
        string imp_FechaExpiracion = "";
        string imp_PreciounitariovalorfacturaBPM = "";
        string imp_MonedaunitariavalorfacturaBPM = "";
        string imp_FechaLlegada = "";
        string imp_cajaCantidad = "";
        string imp_catidadRecibida = "";
        string imp_umCantidadAsn = "";
        string Imp_NoEntrada = "";
        string Imp_Serie = "";
        // errordata marks a problem in the current row and is cleared at the start of each row.
        // errorgeneral marks a problem anywhere in the file and is never cleared. Once any row
        // fails, the whole file is rolled back.
        int errordata = 0;
        int errorgeneral = 0;
        // Holds the result of the most recent stored procedure call; each call replaces it.
        DataSet Ds = new DataSet();

        // Starts as the folder only; the uploaded file name is appended before saving.
        string rutaTratamiento = @"c:\tmp\";

        // The connection string goes into the class-level str_cnx rather than a local, so other
        // members of the class that read str_cnx see the database chosen here.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        // The connection is opened and the transaction begun before the upload is checked. For
        // that reason every branch below ends with Commit or Rollback followed by Close.
        System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(str_cnx);
        conn.Open();
        // All reads and writes below run on this one transaction, so staged rows, generated
        // entries and the duplicate check all see the same uncommitted state.
        System.Data.IDbTransaction tx = conn.BeginTransaction();

        // With no file, nothing is read or written, and the method ends in the final else branch.
        if (fuLEnt.HasFile)
        {

            // The name as sent by the browser is used unchanged on disk. With quotes stripped, it
            // is also the value stored and compared as the import file name in the database.
            string Nombre_Archivo = fuLEnt.FileName;
            rutaTratamiento = rutaTratamiento + Nombre_Archivo;
            // The upload is written to disk because the spreadsheet reader below opens files by
            // path.
            fuLEnt.SaveAs(rutaTratamiento);


            // One workbook object is used for both reading the rows and writing the status
            // messages. Every Save writes to the log_ copy, so the uploaded file itself is left as
            // received.
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            //CHECAMOS SI YA FUE IMPROPECIADO EL ARCHIVO
            oData.Sentencia = "select top 1 * from melvifen_importacioncab where imp_archivo='" + Nombre_Archivo.ToString().Trim().Replace("'", "") + "'";
            // Any existing header row carrying this file name counts as already imported. This
            // check runs inside the current transaction, and an earlier run that ended in Rollback
            // undid whatever it had written.
            DataSet UltTransac = oData.GetData(conn, tx);
            if (UltTransac.Tables[0].Rows.Count > 0)
            {
                // This opens the file only to write the rejection note into the log copy. The note
                // goes into row 1, column 45, not into the column 48 used by the other messages.
                xls.Open(@"c:\tmp\" + Nombre_Archivo);
                xls.SetCellValue(1, 45, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                // No rows were sent, so the rollback only ends the transaction opened above.
                tx.Rollback();
                conn.Close();
                return false;

            }
            // An exception anywhere in reading, in the procedure calls or in parsing their results
            // falls to the catch below. That catch logs the error and rolls everything back.
            try
            {

                // Rows and columns are numbered from 1, matching the column numbers quoted in the
                // error messages.
                xls.Open(@"c:\tmp\" + Nombre_Archivo);

                // The first header cell must read exactly "Tipo de Servicio". If that cell is
                // empty, GetCellValue yields null and ToString throws, so the file is rejected
                // through the catch block instead of this branch.
                if (xls.GetCellValue(1, 1).ToString() != "Tipo de Servicio")
                {
                    // The file is reopened before writing the note, so the log copy starts from
                    // the saved upload.
                    xls.Open(@"c:\tmp\" + Nombre_Archivo);
                    xls.SetCellValue(1, 48, "Archivo con formato incorrecto en la columna 1");
                    xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                    tx.Rollback();
                    conn.Close();
                    return false;
                }

                // Row 1 is the header, so data runs from row 2 through RowCount inclusive. A file
                // with only a header row skips the loop, leaves errorgeneral at 0, and goes
                // straight to the entry-generation step.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    // This is cleared per row so that one bad row does not stop later rows from
                    // being validated and staged. Their messages still appear in the log.
                    errordata = 0;

                    //columna 1
                    if (xls.GetCellValue(i, 1) != null)
                    {
                        // Cell values are taken as whatever text ToString gives for the stored
                        // value. No type or format check is done here, and any interpretation is
                        // left to the stored procedure.
                        imp_ClaveServicio = xls.GetCellValue(i, 1).ToString();   //Tipo de Servicio
                    }
                    else
                    {
                        // Column 48 is the per-row status column. When several required cells are
                        // missing, each message overwrites the previous one. For example, a row
                        // lacking both column 7 and column 25 ends up showing only the column 25
                        // message.
                        xls.SetCellValue(i, 48, "Es necesario la Clave de Servicio (columna 1)"); // Error
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 2
                    if (xls.GetCellValue(i, 2) != null)
                    {
                        // Unlike most columns, this value is trimmed on read. It is trimmed again
                        // when the statement is built.
                        Imp_NoEntrada = xls.GetCellValue(i, 2).ToString().Trim();   
                    }
                    else
                    {
                        Imp_NoEntrada = "";
                    }
                    //columna 3
                    if (xls.GetCellValue(i, 3) != null)
                    {
                        imp_Factura = xls.GetCellValue(i, 3).ToString();
                    }
                    else
                    {
                        imp_Factura = "";
                    }
                    //columna 4
                    if (xls.GetCellValue(i, 4) != null)
                    {
                        imp_Referencia = xls.GetCellValue(i, 4).ToString();   //Numero de Referencia 
                    }
                    else
                    {
                        imp_Referencia = "";
                    }
                    //columna 5
                    if (xls.GetCellValue(i, 5) != null)
                    {
                        imp_NumeroControl_FH = xls.GetCellValue(i, 5).ToString();    
                    }
                    else
                    {
                        imp_NumeroControl_FH = "";
                    }
                    //columna 6
                    if (xls.GetCellValue(i, 6) != null)
                    {
                        imp_NumeroJob_FHI = xls.GetCellValue(i, 6).ToString();   
                    }
                    else
                    {
                        imp_NumeroJob_FHI = "";
                    }
                    //columna 7
                    if (xls.GetCellValue(i, 7) != null)
                    {
                        imp_ClaveAlmacen = xls.GetCellValue(i, 7).ToString();
                    }
                    else
                    {
                        // This is a required column, like columns 1, 22, 24, 25, 28, 29, 32, 33,
                        // 35 and 40. A missing value marks both the row and the file as failed.
                        xls.SetCellValue(i, 48, "Es necesario el numero almacen (columna 7)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 8

                    if (xls.GetCellValue(i, 8) != null)
                    {
                        imp_PedimentoImportacion = xls.GetCellValue(i, 8).ToString();
                    }
                    else
                    {
                        imp_PedimentoImportacion = "";
                    }
                    //columna 9
                    if (xls.GetCellValue(i, 9) != null)
                    {
                        imp_AduanaSalida = xls.GetCellValue(i, 9).ToString();
                    }
                    else
                    {
                        imp_AduanaSalida = "";
                    }
                    //columna 10
                    if (xls.GetCellValue(i, 10) != null)
                    {
                        imp_Fecha_Pedimentoexportacion = xls.GetCellValue(i, 10).ToString();
                    }
                    else
                    {
                        imp_Fecha_Pedimentoexportacion = "";
                    }
                    //columna 11                    
                    if (xls.GetCellValue(i, 11) != null)
                    {
                        imp_Pedimento_Americano = xls.GetCellValue(i, 11).ToString();
                    }
                    else
                    {
                        imp_Pedimento_Americano = "";
                    }
                    //columna 12
                    if (xls.GetCellValue(i, 12) != null)
                    {
                        imp_Numero_PackingList = xls.GetCellValue(i, 12).ToString();
                    }
                    else
                    {
                        imp_Numero_PackingList = "";
                    }
                    //columna 13
                    if (xls.GetCellValue(i, 13) != null)
                    {
                        imp_Clave_Transportista = xls.GetCellValue(i, 13).ToString();    
                    }
                    else
                    {
                        imp_Clave_Transportista = "";
                    }
                    //columna 14
                    if (xls.GetCellValue(i, 14) != null)
                    {
                        imp_DescripcionTransportista = xls.GetCellValue(i, 14).ToString();    
                    }
                    else
                    {
                        imp_DescripcionTransportista = "";
                    }
                    //columna 15
                    if (xls.GetCellValue(i, 15) != null)
                    {
                        imp_NumeroRemolque = xls.GetCellValue(i, 15).ToString();    
                    }
                    else
                    {
                        imp_NumeroRemolque = "";
                    }
                    //columna 16
                    if (xls.GetCellValue(i, 16) != null)
                    {
                        imp_Peso_NetoTotalcaja_rollo = xls.GetCellValue(i, 16).ToString();    
                    }
                    else
                    {
                        imp_Peso_NetoTotalcaja_rollo = "";
                    }
                    //columna 17
                    if (xls.GetCellValue(i, 17) != null)
                    {
                        imp_ClaveUnidadMedidaPesoNeto = xls.GetCellValue(i, 17).ToString();    
                    }
                    else
                    {
                        imp_ClaveUnidadMedidaPesoNeto = "";
                    }
                    //columna 18
                    if (xls.GetCellValue(i, 18) != null)
                    {
                        imp_PesoBrutoTotalcaja_rollo = xls.GetCellValue(i, 18).ToString();    
                    }
                    else
                    {
                        imp_PesoBrutoTotalcaja_rollo = "";
                    }
                    //columna 19
                    if (xls.GetCellValue(i, 19) != null)
                    {
                        imp_ClaveUnidadPesoBruto = xls.GetCellValue(i, 19).ToString();    
                    }
                    else
                    {
                        imp_ClaveUnidadPesoBruto = "";
                    }
                    //columna 20
                    if (xls.GetCellValue(i, 20) != null)
                    {
                        imp_valorFactura = xls.GetCellValue(i, 20).ToString();    
                    }
                    else
                    {
                        imp_valorFactura = "";
                    }
                    //columna 21
                    if (xls.GetCellValue(i, 21) != null)
                    {
                        imp_ClaveCliete = xls.GetCellValue(i, 21).ToString();
                    }
                    else
                    {
                        imp_ClaveCliete = "";
                    }
                    //columna 22
                    if (xls.GetCellValue(i, 22) != null)
                    {
                        imp_ClaveProveedor = xls.GetCellValue(i, 22).ToString();
                    }
                    else
                    {
                        // Required: a missing supplier key marks the row and the file as failed.
                        xls.SetCellValue(i, 48, "Es necesario el numero de proveedor (columna 22)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 23
                    if (xls.GetCellValue(i, 23) != null)
                    {
                        imp_notas = xls.GetCellValue(i, 23).ToString();
                    }
                    else
                    {
                        imp_notas = "";
                    }
                    //columna 24
                    if (xls.GetCellValue(i, 24) != null)
                    {
                        imp_FechaLlegada = xls.GetCellValue(i, 24).ToString();
                    }
                    else
                    {
                        // Required: the arrival date is checked only for presence, not for a valid
                        // date.
                        xls.SetCellValue(i, 48, "Es necesario fecha de llegada (columna 24)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 25
                    if (xls.GetCellValue(i, 25) != null)
                    {
                        imp_ClaveProducto = xls.GetCellValue(i, 25).ToString();
                    }
                    else
                    {
                        // Required: a missing product key marks the row and the file as failed.
                        xls.SetCellValue(i, 48, "Es necesario Clave Producto (columna 25)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 26
                    if (xls.GetCellValue(i, 26) != null)
                    {
                        imp_PO_ClienteContrato = xls.GetCellValue(i, 26).ToString();
                    }
                    else
                    {
                        imp_PO_ClienteContrato = "";
                    }
                    //columna 27
                    if (xls.GetCellValue(i, 27) != null)
                    {
                        imp_Sales_Order = xls.GetCellValue(i, 27).ToString();
                    }
                    else
                    {
                        imp_Sales_Order = "";
                    }
                    //columna 28
                    if (xls.GetCellValue(i, 28) != null)
                    {
                        imp_CantidadEntrada = xls.GetCellValue(i, 28).ToString();
                    }
                    else
                    {
                        // Required. Despite the wording of the message, only presence is checked
                        // here, not the value.
                        xls.SetCellValue(i, 48, "Es necesario cantidad por Unidad (columna 28)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 29
                    if (xls.GetCellValue(i, 29) != null)
                    {
                        imp_ClaveUnidadMedida = xls.GetCellValue(i, 29).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(i, 48, "Es necesario unidad de medida del contenido por unidad (columna 29)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 30
                    if (xls.GetCellValue(i, 30) != null)
                    {
                        imp_Pallet = xls.GetCellValue(i, 30).ToString();
                    }
                    else
                    {
                        imp_Pallet = "";
                    }
                    //columna 31
                    if (xls.GetCellValue(i, 31) != null)
                    {
                        imp_Lote = xls.GetCellValue(i, 31).ToString();
                    }
                    else
                    {
                        imp_Lote = "";
                    }
                    //columna 32
                    if (xls.GetCellValue(i, 32) != null)
                    {
                        imp_Caja_Rollo = xls.GetCellValue(i, 32).ToString();
                    }
                    else
                    {
                        // Required: the presentation column must be filled for the row to be sent.
                        xls.SetCellValue(i, 48, "Es necesario la presentacion (columna 32)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 33
                    if (xls.GetCellValue(i, 33) != null)
                    {
                        imp_cajaCantidad = xls.GetCellValue(i, 33).ToString();
                    }
                    else
                    {
                        // The message asks for a value above 0, but only an empty cell is caught
                        // here. A 0 or a negative number is passed on to the procedure.
                        xls.SetCellValue(i, 48, "Es necesario la cantidadASN mayor a 0 (columna 33)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 34
                    if (xls.GetCellValue(i, 34) != null)
                    {
                        imp_catidadRecibida = xls.GetCellValue(i, 34).ToString();
                    }
                    else
                    {
                        imp_catidadRecibida = "";
                    }
                    //columna 35
                    if (xls.GetCellValue(i, 35) != null)
                    {
                        imp_umCantidadAsn = xls.GetCellValue(i, 35).ToString();
                    }
                    else
                    {
                        // Required: the unit for the quantity in column 33 must be present.
                        xls.SetCellValue(i, 48, "Es necesario la unidad de medida para cantidadASN  (columna 35)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 36
                    if (xls.GetCellValue(i, 36) != null)
                    {
                        imp_PesoNetoEnvase = xls.GetCellValue(i, 36).ToString();
                    }
                    else
                    {
                        imp_PesoNetoEnvase = "";
                    }
                    //columna 37
                    if (xls.GetCellValue(i, 37) != null)
                    {
                        imp_UnidaMedidaPesoNetaEnvase = xls.GetCellValue(i, 37).ToString();
                    }
                    else
                    {
                        imp_UnidaMedidaPesoNetaEnvase = "";
                    }
                    //columna 38
                    if (xls.GetCellValue(i, 38) != null)
                    {
                        imp_PesoBrutoEnvase = xls.GetCellValue(i, 38).ToString();
                    }
                    else
                    {
                        imp_PesoBrutoEnvase = "";
                    }
                    //columna 39
                    if (xls.GetCellValue(i, 39) != null)
                    {
                        imp_UnidaMedidaPesoBruto = xls.GetCellValue(i, 39).ToString();
                    }
                    else
                    {
                        imp_UnidaMedidaPesoBruto = "";
                    }
                    //columna 40
                    if (xls.GetCellValue(i, 40) != null)
                    {
                        imp_Ubicacion = xls.GetCellValue(i, 40).ToString();
                    }
                    else
                    {
                        // Required: a missing location marks the row and the file as failed.
                        xls.SetCellValue(i, 48, "La ubicacion es necesaria (columna 40)");
                        errorgeneral = 1;
                        errordata = 1;
                    }
                    //columna 41
                    if (xls.GetCellValue(i, 41) != null)
                    {
                        imp_FechaFabricacion = xls.GetCellValue(i, 41).ToString();
                    }
                    else
                    {
                        imp_FechaFabricacion = "";
                    }
                    //columna 42
                    if (xls.GetCellValue(i, 42) != null)
                    {
                        imp_FechaExpiracion = xls.GetCellValue(i, 42).ToString();
                    }
                    else
                    {
                        imp_FechaExpiracion = "";
                    }
                    //columna 43
                    if (xls.GetCellValue(i, 43) != null)
                    {
                        imp_PreciounitariovalorfacturaBPM = xls.GetCellValue(i, 43).ToString();
                    }
                    else
                    {
                        imp_PreciounitariovalorfacturaBPM = "";
                    }
                    //columna 44
                    if (xls.GetCellValue(i, 44) != null)
                    {
                        imp_MonedaunitariavalorfacturaBPM = xls.GetCellValue(i, 44).ToString();
                    }
                    else
                    {
                        imp_MonedaunitariavalorfacturaBPM = "";
                    }
                    //columna 45
                    if (xls.GetCellValue(i, 45) != null)
                    {
                        // Column 45 is the last one read. Columns 46 and 47 are ignored, and 48
                        // and 49 are used for output.
                        Imp_Serie = xls.GetCellValue(i, 45).ToString();
                    }
                    else
                    {
                        Imp_Serie = "";
                    }
                

                    // Only rows with every required cell present reach the database. Rows that
                    // fail here still leave errorgeneral set, which blocks entry generation for
                    // the whole file.
                    if (errordata == 0)
                    {
                        // The call is built as literal text. Each value is trimmed and has its
                        // single quotes removed before it is placed between quotes, so O'Brien
                        // arrives as OBrien. IDPersona goes in unquoted, so it must be text the
                        // server accepts as a bare value. The loop index i goes in as
                        // @imp_lineaExcel and the file name as @imp_Archivo, so staged rows can
                        // later be traced back to their spreadsheet row and file.
                        oData.Sentencia = "execute sp_MELVIFEN_importacionAsn" +
                                        " @Id_Personausuario = " + IDPersona.ToString().Trim().Replace("'", "") +
                                        ", @imp_ClaveServicio = '" + imp_ClaveServicio.ToString().Trim().Replace("'", "") +
                                        "', @imp_Referencia = '" + imp_Referencia.ToString().Trim().Replace("'", "") +
                                        "', @imp_Factura = '" + imp_Factura.ToString().Trim().Replace("'", "") +
                                        "', @imp_NumeroControl_FH\t = '" + imp_NumeroControl_FH.ToString().Trim().Replace("'", "") +
                                        "', @imp_NumeroJob_FHI = '" + imp_NumeroJob_FHI.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveAlmacen\t = '" + imp_ClaveAlmacen.ToString().Trim().Replace("'", "") +
                                        "', @imp_PedimentoImportacion = '" + imp_PedimentoImportacion.ToString().Trim().Replace("'", "") +
                                        "', @imp_AduanaSalida = '" + imp_AduanaSalida.ToString().Trim().Replace("'", "") +
                                        "', @imp_Fecha_Pedimentoexportacion = '" + imp_Fecha_Pedimentoexportacion.ToString().Trim().Replace("'", "") +
                                        "', @imp_Pedimento_Americano = '" + imp_Pedimento_Americano.ToString().Trim().Replace("'", "") +
                                        "', @imp_Numero_PackingList = '" + imp_Numero_PackingList.ToString().Trim().Replace("'", "") +
                                        "', @imp_Clave_Transportista = '" + imp_Clave_Transportista.ToString().Trim().Replace("'", "") +
                                        "', @imp_DescripcionTransportista  = '" + imp_DescripcionTransportista.ToString().Trim().Replace("'", "") +
                                        "', @imp_NumeroRemolque = '" + imp_NumeroRemolque.ToString().Trim().Replace("'", "") +
                                        "', @imp_Peso_NetoTotalcaja_rollo = '" + imp_Peso_NetoTotalcaja_rollo.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveUnidadMedidaPesoNeto = '" + imp_ClaveUnidadMedidaPesoNeto.ToString().Trim().Replace("'", "") +
                                        "', @imp_PesoBrutoTotalcaja_rollo = '" + imp_PesoBrutoTotalcaja_rollo.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveUnidadPesoBruto = '" + imp_ClaveUnidadPesoBruto.ToString().Trim().Replace("'", "") +
                                        "', @imp_valorFactura = '" + imp_valorFactura.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveCliete = '" + imp_ClaveCliete.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveProveedor = '" + imp_ClaveProveedor.ToString().Trim().Replace("'", "") +
                                        "', @imp_notas = '" + imp_notas.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveProducto = '" + imp_ClaveProducto.ToString().Trim().Replace("'", "") +
                                        "', @imp_PO_ClienteContrato = '" + imp_PO_ClienteContrato.ToString().Trim().Replace("'", "") +
                                        "', @imp_Sales_Order = '" + imp_Sales_Order.ToString().Trim().Replace("'", "") +
                                        "', @imp_CantidadEntrada = '" + imp_CantidadEntrada.ToString().Trim().Replace("'", "") +
                                        "', @imp_ClaveUnidadMedida = '" + imp_ClaveUnidadMedida.ToString().Trim().Replace("'", "") +
                                        "', @imp_Pallet = '" + imp_Pallet.ToString().Trim().Replace("'", "") +
                                        "', @imp_Lote = '" + imp_Lote.ToString().Trim().Replace("'", "") +
                                        "', @imp_Caja_Rollo = '" + imp_Caja_Rollo.ToString().Trim().Replace("'", "") +
                                        "', @imp_PesoNetoEnvase = '" + imp_PesoNetoEnvase.ToString().Trim().Replace("'", "") +
                                        "', @imp_UnidaMedidaPesoNetaEnvase = '" + imp_UnidaMedidaPesoNetaEnvase.ToString().Trim().Replace("'", "") +
                                        "', @imp_PesoBrutoEnvase = '" + imp_PesoBrutoEnvase.ToString().Trim().Replace("'", "") +
                                        "', @imp_UnidaMedidaPesoBruto = '" + imp_UnidaMedidaPesoBruto.ToString().Trim().Replace("'", "") +
                                        "', @imp_Ubicacion = '" + imp_Ubicacion.ToString().Trim().Replace("'", "") +
                                        "', @imp_FechaFabricacion = '" + imp_FechaFabricacion.ToString().Trim().Replace("'", "") +
                                        "', @imp_FechaExpiracion = '" + imp_FechaExpiracion.ToString().Trim().Replace("'", "") +
                                        "', @imp_PreciounitariovalorfacturaBPM = '" + imp_PreciounitariovalorfacturaBPM.ToString().Trim().Replace("'", "") +
                                        "', @imp_MonedaunitariavalorfacturaBPM = '" + imp_MonedaunitariavalorfacturaBPM.ToString().Trim().Replace("'", "") +
                                        "', @imp_FechaLlegada = '" + imp_FechaLlegada.ToString().Trim().Replace("'", "") +
                                        "', @imp_lineaExcel = '" + i.ToString().Trim().Replace("'", "") +
                                        "', @imp_Archivo\t = '" + Nombre_Archivo.ToString().Trim().Replace("'", "") +
                                        "', @cajaCantidad\t = '" + imp_cajaCantidad.ToString().Trim().Replace("'", "") +
                                        "', @catidadRecibida = '" + imp_catidadRecibida.ToString().Trim().Replace("'", "") +
                                        "', @umCantidadAsn  = '" + imp_umCantidadAsn.ToString().Trim().Replace("'", "") +
                                        "', @Imp_NoEntrada  = '" + Imp_NoEntrada.ToString().Trim().Replace("'", "") +
                                        "', @Imp_Serie  = '" + Imp_Serie.ToString().Trim().Replace("'", "") +
                                        "'";

                        // ejecutar query
                        Ds = oData.GetData(conn, tx);
                        // The procedure is expected to return a first table whose first row has an
                        // error column and an ErrorDesc column. Any other shape throws and lands
                        // in the catch block.
                        if (Ds.Tables[0].Rows.Count > 0)
                        {
                            // The string "0" means the row was accepted; any other value is
                            // treated as a rejection.
                            if (Ds.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                xls.SetCellValue(i, 48, "Datos Procesados");
                            }
                            else
                            {
                                // The procedure's own description is shown to the user in that
                                // row's status cell.
                                xls.SetCellValue(i, 48, Ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                errorgeneral = 1;
                            }
                        }
                        else
                        {
                            // An empty result is treated as a failure, the same as an explicit
                            // error.
                            xls.SetCellValue(i, 48, "NO se guardaron los Datos");
                            errorgeneral = 1;
                        }
                    }
                }

                // The second phase runs only if no row was missing required data and every
                // procedure call returned error 0. For example, if rows 2 and 4 are staged but row
                // 3 lacks column 25, the else branch below rolls back and rows 2 and 4 are undone
                // too.
                if (errorgeneral == 0)                           //GENERAMOS LAS ENTRADAS
                {
                    // Entries are generated for the whole file at once, identified by user and
                    // file name. This call is not per row.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + IDPersona + ",'" + Nombre_Archivo.ToString().Trim().Replace("'", "") + "'";
                    Ds = oData.GetData(conn, tx);
                    if (Ds.Tables[0].Rows.Count > 0)
                    {
                        // Even when generation reports success, staged lines are rechecked below
                        // before anything is committed.
                        if (Ds.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            //verificaReferenciasProcesada
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + Nombre_Archivo.ToString().Replace("'", "") + "' and imp_Consumo is not null";
                            // Any staged line of this file with a non-null imp_Consumo counts as a
                            // problem. A success result from generation is not enough to commit.
                            DataSet dsResultado = oData.GetData(conn, tx);
                            if (dsResultado.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsResultado.Tables[0].Rows)
                                {
                                    // The stored line number maps each message back to its source
                                    // row. A line staged from row 7 gets its imp_Consumo text in
                                    // row 7, column 48. A non-numeric value makes int.Parse throw,
                                    // which leads to the catch block.
                                    xls.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), 48, dr["imp_Consumo"].ToString().Trim());
                                }
                                // Rolling back here discards both the staged lines and the entries
                                // that were just generated.
                                tx.Rollback();
                                conn.Close();
                                // The file-level verdict is written to row 1 after the per-row
                                // messages, so row 1 column 48 always holds the overall result.
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                                return false;
                            }
                            else
                            {
                                //ConfirmamosOTranferimos
                                xls.SetCellValue(1, 48, "Se Genero Entrada");
                                // This is the only commit in the method. Staged lines and
                                // generated entries become permanent together, and from then on
                                // this file name is rejected as already processed.
                                tx.Commit();
                                conn.Close();
                                // The log is saved after the commit and close, so a failure while
                                // saving it does not undo the import. It would still reach the
                                // catch block, though.
                                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                            }
                        }
                        else
                        {            //verificaReferenciasNOProcesada
                            // When generation reports an error, the same query is used to surface
                            // any per-line reasons recorded in imp_Consumo.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + Nombre_Archivo.ToString().Replace("'", "") + "' and imp_Consumo is not null";
                            DataSet dsResultado = oData.GetData(conn, tx);
                            if (dsResultado.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in dsResultado.Tables[0].Rows)
                                {
                                    // Same row mapping as in the success branch: imp_lineaExcel
                                    // selects the row that receives the message.
                                    xls.SetCellValue(int.Parse(dr["imp_lineaExcel"].ToString().Trim()), 48, dr["imp_Consumo"].ToString().Trim());
                                }
                                tx.Rollback();
                                conn.Close();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                                return false;
                            }
                            else
                            {
                                // Generation failed without any per-line reason, so only the
                                // file-level message is written.
                                tx.Rollback();
                                xls.SetCellValue(1, 48, "No se Genero la entrada");
                                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                                conn.Close();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // An empty result from the generation procedure is treated as a failure,
                        // and everything staged is undone.
                        tx.Rollback();
                        xls.SetCellValue(1, 48, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                        conn.Close();
                        return false;
                    }
                }
                else
                {
                    // Each failing row already carries its message in column 48. Saving the log is
                    // all that is left to do before undoing the staged rows.
                    xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                    tx.Rollback();
                    conn.Close();
                    return false;
                }

            }
            catch (Exception d)
            {
                // The full exception text goes to row 1, column 48. The last statement held in
                // oData.Sentencia goes to column 49, showing which query was running when the
                // failure happened.
                xls.SetCellValue(1, 48, d.ToString());
                xls.SetCellValue(1, 49, oData.Sentencia.ToString());
                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                tx.Rollback();
                conn.Close();
                xls.Save(@"c:\tmp\log_" + Nombre_Archivo);
                return false;
            }

        }
        else
        {
            // No upload: the empty transaction is ended and the connection closed, and the method
            // still falls through to return true.
            tx.Rollback();
            conn.Close();
        }

        // Reached only after the commit branch or when there was no file to read; every other
        // branch has already returned false.
        return true;

    }

    #endregion

}
