/*
 * Imports a spreadsheet of inbound order lines into the warehouse database and reports the outcome
 * row by row in a log copy of the workbook. The upload is saved under c:\tmp and refused if its
 * file name was already imported. Two header captions are then checked, and each data row is read
 * into local strings, validated and passed to one staging procedure per row. A second procedure
 * builds the entry order from the staged rows only when every row staged cleanly, and any leftover
 * consumption messages cancel it. All database work shares one connection and one transaction,
 * which is committed only on full success and rolled back on every other path, while
 * EscaparNumeroSql turns cells into numeric SQL literals.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Data;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Builds a SQL literal for a value that should be numeric. If the value parses under the
    /// current culture, it is written back in invariant form; if not, it falls back to a quoted
    /// string through EscaparSql. For example, under a comma-decimal current culture "12,5" parses
    /// to 12.5 and is emitted as 12.5, while "abc" or an empty string fails to parse and comes back
    /// quoted. This means a value is placed unquoted in a statement only when it is a number.
    /// </summary>
    private static string EscaparNumeroSql(string valor)
    {
        decimal numero;
        // NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal point and
        // an exponent, but not thousands separators. Under a period-decimal culture, "1,000"
        // therefore fails here and is quoted instead of being emitted as 1000.
        if (decimal.TryParse(valor, NumberStyles.Float, CultureInfo.CurrentCulture, out numero))
            return numero.ToString(CultureInfo.InvariantCulture);
        return "'" + EscaparSql(valor) + "'";
    }

    /// <summary>
    /// Returns false on every rejection or failure, and true when the import was committed or when
    /// no file was uploaded. IDPersona is sent to both stored procedures, and Entidad with
    /// servidorpro picks the database connection.
    /// </summary>
    public bool OrdenDeEntradaArchivoAVNET(string Server_MapPath,
                                           string IDPersona,
                                           AjaxControlToolkit.AsyncFileUpload fuLEnt, 
                                           System.Web.UI.Page oPagina, 
                                           string Entidad, 
                                           int id_entidad, 
                                           string almacen,
                                           string servidorpro)
    {
        // Holds the cell values of the current row. Optional columns are reset to "" on each row
        // when their cell is empty. Required columns keep the previous row's value when empty, but
        // such a row is flagged and never sent, so the stale value does not reach the database.
        string claveservicio = "", referencia = "", factura = "", almacennumctrl = "", c_ubica = "", almacenendestino = "", cedi = "", numpallet = "";
        string numproveedor = "", numorden = "", numpartida = "", fechacad = "", lote = "", refcliente = "", sello = "", container = "", placas = "", numpallets = "";
        string cblcarton = "", cblpallet = "", comentariocajas = "", comentariopallet = "", cve_producto = "", facturafh = "", tipoorden = "";
        string ctd_pzasinicial = "", unidadmedida = "", factorconvcaja = "", factorconvpalet = "", factorpesoprod = "", ctd_aprobada = "";
        string factortamanoprod = "", factorcubprod = "", cantidadprod = "", impuestoprod = "", c_lote = "", caducidad = "", costoaprox = "", costopromedio = "", refer = "", serie_fabrica = "";
        DataSet rs = new DataSet();
        // Base folder for the saved upload; the log copies are written beside it as log_ plus the
        // file name.
        string t = @"c:\tmp\";
        int l;
        // c is the per-row error flag and is reset at the top of each row. e is the file-wide
        // flag: once set, it blocks the final order generation and forces a rollback.
        int c = 0;
        int e = 0;
        // Every per-row and file-level message is written into column 50 of the log copy, and the
        // catch block also uses the column after it.
        int fil = 50;
        // Counts skipped rows whose first column is empty; it is used to stop reading after a run
        // of blank rows.
        int lcont = 0;
        // This assigns the class-level str_cnx, so later reads of that field see this server and
        // entity. The connection and transaction are opened before the upload is checked, which is
        // why the no-file branch must also roll back and close.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection oConn = new System.Data.SqlClient.SqlConnection(str_cnx);
        oConn.Open();
        // Every query below, lookups included, runs on this transaction. Any changes the
        // procedures make are therefore discarded by any later rollback.
        System.Data.IDbTransaction trans = oConn.BeginTransaction();
        if (fuLEnt.HasFile == true)
        {
            // Path.GetFileName drops any directory part of the client-supplied name, so the file
            // always lands directly in c:\tmp, and a later upload with the same name overwrites it
            // there.
            string archivo = System.IO.Path.GetFileName(fuLEnt.FileName);
            t = t + archivo;
            fuLEnt.SaveAs(t);
            FlexCel.XlsAdapter.XlsFile xfile = new FlexCel.XlsAdapter.XlsFile(true);
            // The duplicate check compares the file name only. A file whose name already appears
            // in melvifen_importacioncab is refused even if its contents differ, and the same data
            // under a new name passes this check.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscaparSql(archivo.ToString().Trim()) + "'";
            DataSet ds = oData.GetData(oConn, trans);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The refusal message goes into row 1 of a log_ copy, and the uploaded file itself
                // is left unchanged.
                xfile.Open(@"c:\tmp\" + archivo);
                xfile.SetCellValue(1, fil, "Anteriormente ya fue procesado este archivo");
                xfile.Save(@"c:\tmp\log_" + archivo);
                trans.Rollback();
                oConn.Close();
                return false;
            }
            // From here on, exceptions such as an empty header cell or a failed query end in the
            // catch block, which rolls back and returns false. The duplicate check above runs
            // outside this block.
            try
            {
                xfile.Open(@"c:\tmp\" + archivo);
                int ci = 1;
                // Row 1 is the header row (ci). Only the first and the forty-first captions are
                // checked, so a sheet whose middle columns are shifted still passes and is read by
                // fixed positions. If either header cell is empty, ToString throws and the catch
                // block takes over.
                if (xfile.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    xfile.Open(@"c:\tmp\" + archivo);
                    xfile.SetCellValue(1, fil, "Archivo con formato incorrecto en la columna 1");
                    xfile.Save(@"c:\tmp\log_" + archivo);
                    trans.Rollback();
                    oConn.Close();
                    return false;

                }
                if (xfile.GetCellValue(1, 41).ToString() != "Serie Fabrica")
                {
                    xfile.Open(@"c:\tmp\" + archivo);
                    xfile.SetCellValue(1, fil, "Archivo con formato incorrecto en la columna 35");
                    xfile.Save(@"c:\tmp\log_" + archivo);
                    trans.Rollback();
                    oConn.Close();
                    return false;
                }
                // Data rows run from row 2 through RowCount, and the row number l is later passed
                // to the staging procedure.
                for (l = ci + 1; l <= xfile.RowCount; l++)
                {
                    c = 0;
                    // A row with an empty first column is skipped without any status message.
                    // lcont is reset only when one of columns 26 to 41 has a value, not by a
                    // filled first column. After ten skips lcont equals 10, so the eleventh such
                    // skip since the last reset ends the loop.
                    if (xfile.GetCellValue(l, 1) == null)
                    {
                        if (lcont == 10)
                            break;
                        lcont++;
                        continue;

                    }
                    if (xfile.GetCellValue(l, 1) != null)
                    {
                        claveservicio = xfile.GetCellValue(l, 1).ToString();
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario la Clave de Servicio");
                        e = 1;
                        c = 1; 
                    }
                    // Each missing required column (2, 3, 4, 6, 23, 26, 27, 31, 36) writes its
                    // message into the same status cell. When several are missing, only the last
                    // one in column order stays visible, although c and e are set in every case.
                    if (xfile.GetCellValue(l, 2) != null)
                    {
                        referencia = xfile.GetCellValue(l, 2).ToString();
                    }
                    else
                    {
                        xfile.SetCellValue(l, fil, "Es necesaria la referencia");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 3) != null)
                    {
                        factura = xfile.GetCellValue(l, 3).ToString();
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario la Factura ");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 4) != null)
                    {
                        almacennumctrl = xfile.GetCellValue(l, 4).ToString();
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario Numero de Control FENRADEX");
                        e = 1;
                        c = 1; 
                    }
                    // Optional columns fall back to "" so the procedure receives an empty string
                    // instead of the previous row's value.
                    if (xfile.GetCellValue(l, 5) != null)
                    {
                        c_ubica = xfile.GetCellValue(l, 5).ToString();
                    }
                    else {
                        c_ubica = "";
                    }
                    if (xfile.GetCellValue(l, 6) != null)
                    {
                        almacenendestino = xfile.GetCellValue(l, 6).ToString();
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario Clave Almacen");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 7) != null)
                    {
                        cedi = xfile.GetCellValue(l, 7).ToString();
                    }
                    else {
                        cedi = "";
                    }
                    if (xfile.GetCellValue(l, 8) != null)
                    {
                        numpallet = xfile.GetCellValue(l, 8).ToString();
                    }
                    else {
                        numpallet = "";
                    }
                    if (xfile.GetCellValue(l, 9) != null)
                    {
                        numproveedor = xfile.GetCellValue(l, 9).ToString();
                    }
                    else {
                        numproveedor = "";
                    }
                    if (xfile.GetCellValue(l, 10) != null)
                    {
                        numorden = xfile.GetCellValue(l, 10).ToString();
                    }
                    else {
                        numorden = "";
                    }
                    if (xfile.GetCellValue(l, 11) != null)
                    {
                        numpartida = xfile.GetCellValue(l, 11).ToString();
                    }
                    else {
                        numpartida = "";
                    }
                    if (xfile.GetCellValue(l, 12) != null)
                    {
                        fechacad = xfile.GetCellValue(l, 12).ToString();
                    }
                    else {
                        fechacad = "";
                    }
                    if (xfile.GetCellValue(l, 13) != null)
                    {
                        lote = xfile.GetCellValue(l, 13).ToString();
                    }
                    else {
                        lote = "";
                    }
                    if (xfile.GetCellValue(l, 14) != null)
                    {
                        refcliente = xfile.GetCellValue(l, 14).ToString();
                    }
                    else {
                        refcliente = "";
                    }
                    if (xfile.GetCellValue(l, 15) != null)
                    {
                        sello = xfile.GetCellValue(l, 15).ToString();
                    }
                    else {
                        sello = "";
                    }
                    if (xfile.GetCellValue(l, 16) != null)
                    {
                        container = xfile.GetCellValue(l, 16).ToString();
                    }
                    else {
                        container = "";
                    }
                    if (xfile.GetCellValue(l, 17) != null)
                    {
                        placas = xfile.GetCellValue(l, 17).ToString();
                    }
                    else {
                        placas = "";
                    }
                    if (xfile.GetCellValue(l, 18) != null)
                    {
                        numpallets = xfile.GetCellValue(l, 18).ToString();
                    }
                    else {
                        numpallets = "";
                    }
                    if (xfile.GetCellValue(l, 19) != null)
                    {
                        cblcarton = xfile.GetCellValue(l, 19).ToString();
                    }
                    else {
                        cblcarton = "";
                    }
                    if (xfile.GetCellValue(l, 20) != null)
                    {
                        cblpallet = xfile.GetCellValue(l, 20).ToString();
                    }
                    else {
                        cblpallet = "";
                    }

                    if (xfile.GetCellValue(l, 21) != null)
                    {
                        comentariocajas = xfile.GetCellValue(l, 21).ToString();
                    }
                    else {
                        comentariocajas = "";
                    }
                    if (xfile.GetCellValue(l, 22) != null)
                    {
                        comentariopallet = xfile.GetCellValue(l, 22).ToString();
                    }
                    else {
                        comentariopallet = "";
                    }

                    if (xfile.GetCellValue(l, 23) != null)
                    {
                        cve_producto = xfile.GetCellValue(l, 23).ToString();
                    }
                    else
                    {
                        xfile.SetCellValue(l, fil, "Es necesaria la Clave de Producto");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 24) != null)
                    {
                        facturafh = xfile.GetCellValue(l, 24).ToString();
                    }
                    else
                    {
                        facturafh = "";
                    }
                    if (xfile.GetCellValue(l, 25) != null)
                    {
                        tipoorden = xfile.GetCellValue(l, 25).ToString();
                    }
                    else {
                        tipoorden = "";
                    }
                    // From column 26 onward, a present value also resets the blank-row counter
                    // lcont.
                    if (xfile.GetCellValue(l, 26) != null)
                    {
                        ctd_pzasinicial = xfile.GetCellValue(l, 26).ToString();
                        lcont = 0;
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario Cantidad de  Entrada en unidad de venta");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 27) != null)
                    {
                        unidadmedida = xfile.GetCellValue(l, 27).ToString();
                        lcont = 0;
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario Clave de Unidad de Medida unidad de venta");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 28) != null)
                    {
                        factorconvcaja = xfile.GetCellValue(l, 28).ToString();
                        lcont = 0;
                    }
                    else {
                        factorconvcaja = "";
                    }
                    if (xfile.GetCellValue(l, 29) != null)
                    {
                        factorconvpalet = xfile.GetCellValue(l, 29).ToString();
                        lcont = 0;
                    }
                    else {
                        factorconvpalet = "";
                    }
                    if (xfile.GetCellValue(l, 30) != null)
                    {
                        factorpesoprod = xfile.GetCellValue(l, 30).ToString();
                        lcont = 0;
                    }
                    else {
                        factorpesoprod = "";
                    }
                    if (xfile.GetCellValue(l, 31) != null)
                    {
                        ctd_aprobada = xfile.GetCellValue(l, 31).ToString();
                        lcont = 0;
                    }
                    else {
                        xfile.SetCellValue(l, fil, "Es necesario Cantidad de la partida");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 32) != null)
                    {
                        factortamanoprod = xfile.GetCellValue(l, 32).ToString();
                        lcont = 0;
                    }
                    else {
                        factortamanoprod = "";
                    }
                    if (xfile.GetCellValue(l, 33) != null)
                    {
                        factorcubprod = xfile.GetCellValue(l, 33).ToString();
                        lcont = 0;
                    }
                    else {
                        factorcubprod = "";
                    }
                    if (xfile.GetCellValue(l, 34) != null)
                    {
                        cantidadprod = xfile.GetCellValue(l, 34).ToString();
                        lcont = 0;
                    }
                    else {
                        cantidadprod = "";
                    }
                    if (xfile.GetCellValue(l, 35) != null)
                    {
                        impuestoprod = xfile.GetCellValue(l, 35).ToString();
                        lcont = 0;
                    }
                    else {
                        impuestoprod = "";
                    }
                    // Column 36 is required, and its value travels to the procedure as c_lote.
                    if (xfile.GetCellValue(l, 36) != null)
                    {
                        c_lote = xfile.GetCellValue(l, 36).ToString();
                        lcont = 0;
                    }
                    else
                    {
                        xfile.SetCellValue(l, fil, "es necesario establecer la Ubicacion ");
                        e = 1;
                        c = 1; 
                    }
                    if (xfile.GetCellValue(l, 37) != null)
                    {
                        // The expiry cell is treated as a day count, which is added to the base
                        // date in the query and formatted with style 112 as yyyymmdd. char(15)
                        // pads those eight digits with trailing spaces, and the padded text
                        // becomes caducidad. A non-numeric cell reaches the query quoted by
                        // EscaparNumeroSql, and if the database rejects it the error lands in the
                        // catch block. Each filled expiry cell costs one extra round trip inside
                        // the transaction.
                        oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + EscaparNumeroSql(xfile.GetCellValue(l, 37).ToString()) + ",'18991230'),112)";
                        DataSet cad=oData.GetData(oConn,trans);
                        caducidad = cad.Tables[0].Rows[0][0].ToString();
                        lcont = 0;
                    }
                    else
                    { caducidad = ""; }
                    if (xfile.GetCellValue(l, 38) != null)
                    {
                        costoaprox = xfile.GetCellValue(l, 38).ToString();
                        lcont = 0;
                    }
                    else { costoaprox = ""; }
                    if (xfile.GetCellValue(l, 39) != null)
                    {
                        costopromedio = xfile.GetCellValue(l, 39).ToString();
                        lcont = 0;
                    }
                    else { costopromedio = ""; }
                    if (xfile.GetCellValue(l, 40) != null)
                    {
                        refer = xfile.GetCellValue(l, 40).ToString();
                        lcont = 0;
                    }
                    else { refer = ""; }
                    if (xfile.GetCellValue(l, 41) != null)
                    {
                        serie_fabrica = xfile.GetCellValue(l, 41).ToString();
                        lcont = 0;
                    }
                    else { serie_fabrica = ""; }

                    // Only rows with every required field reach the database. Flagged rows are
                    // skipped, but they have already set e, so the file as a whole will not be
                    // generated.
                    if (c == 0)
                    {
                        // The destination warehouse is looked up first so that an unknown id gets
                        // a readable per-row message instead of a failure inside the procedure.
                        oData.Sentencia = "SELECT * FROM MELVIFEN_ALMACEN WHERE ID_ALMACEN=" + EscaparNumeroSql(almacenendestino.ToString());
                        rs = oData.GetData(oConn,trans);
                        if (rs.Tables[0].Rows.Count > 0)
                        {
                            // The arguments are positional: the cell values in the order listed,
                            // then the file name, IDPersona passed through EscaparNumeroSql, and
                            // the sheet row number l. Reordering any of them here or in the
                            // procedure shifts every later value.
                            oData.Sentencia ="execute sp_MELVIFEN_importacionAsn '"+EscaparSql(claveservicio)+"','"+
                                                                              EscaparSql(referencia)+"','"+
                                                                              EscaparSql(factura)+"','"+
                                                                              EscaparSql(almacennumctrl)+"','"+
                                                                              EscaparSql(c_ubica)+"','"+
                                                                              EscaparSql(almacenendestino)+"','"+
                                                                              EscaparSql(cedi)+"','"+
                                                                              EscaparSql(numpallet)+"','"+
                                                                              EscaparSql(numproveedor)+"','"+
                                                                              EscaparSql(numorden)+"','"+
                                                                              EscaparSql(numpartida)+"','"+
                                                                              EscaparSql(fechacad)+"','"+
                                                                              EscaparSql(refcliente)+"','"+
                                                                              EscaparSql(sello)+"','"+
                                                                              EscaparSql(container)+"','"+
                                                                              EscaparSql(placas)+"','"+
                                                                              EscaparSql(numpallets)+"','"+
                                                                              EscaparSql(cblcarton)+"','"+
                                                                              EscaparSql(cblpallet)+"','"+
                                                                              EscaparSql(comentariocajas)+"','"+
                                                                              EscaparSql(comentariopallet)+"','"+
                                                                              EscaparSql(cve_producto)+"','"+
                                                                              EscaparSql(facturafh)+"','"+
                                                                              EscaparSql(tipoorden)+"','"+
                                                                              EscaparSql(ctd_pzasinicial)+"','"+
                                                                              EscaparSql(unidadmedida)+"','"+
                                                                              EscaparSql(factorconvcaja)+"','"+
                                                                              EscaparSql(factorconvpalet)+"','"+
                                                                              EscaparSql(factorpesoprod)+"','"+
                                                                              EscaparSql(ctd_aprobada)+"','"+
                                                                              EscaparSql(factortamanoprod)+"','"+
                                                                              EscaparSql(factorcubprod)+"','"+
                                                                              EscaparSql(cantidadprod)+"','"+
                                                                              EscaparSql(impuestoprod)+"','"+
                                                                              EscaparSql(c_lote)+"','"+
                                                                              EscaparSql(caducidad)+"','"+
                                                                              EscaparSql(costoaprox)+"','"+
                                                                              EscaparSql(costopromedio)+"','"+
                                                                              EscaparSql(refer)+"','"+
                                                                              EscaparSql(serie_fabrica)+"','"+
                                                                              EscaparSql(archivo.ToString()) + "'," +
                                                                              EscaparNumeroSql(IDPersona.ToString()) + "," +
                                                                              l;
                            // The first result row's error column decides the row status: "0"
                            // marks the row as processed. Any other value, or an empty result,
                            // marks the row as failed and sets e without leaving the loop, so
                            // every row gets a status before the file is judged.
                            rs = oData.GetData(oConn,trans);
                            if (rs.Tables[0].Rows.Count > 0)
                            {
                                if (rs.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xfile.SetCellValue(l, fil, "Datos Procesados");
                                }
                                else
                                {
                                    xfile.SetCellValue(l, fil, "No se Procesaron los Datos");
                                    e = 1;
                                }
                            }
                            else
                            {
                                xfile.SetCellValue(l, fil, "No se guardaron los Datos");
                                e = 1;
                            }

                        }
                        else
                        {
                            xfile.SetCellValue(l, fil, "Almacen Inexistente");
                            e = 1;
                        }
                    }

                }
                    // Reached after all rows are read; the order is generated only if no row was
                    // flagged or failed.
                    if (e == 0)
                    {
                        // The generation procedure receives the user id and the trimmed file name.
                        // This is the same name used by the duplicate check, whereas the staging
                        // calls received it untrimmed.
                        oData.Sentencia ="execute sp_MELVIFEN_GeneraOrdenEntradaImp "+EscaparNumeroSql(IDPersona)+",'"+EscaparSql(archivo.ToString().Trim())+"'";
                        rs = oData.GetData(oConn,trans);
                        if (rs.Tables[0].Rows.Count > 0)
                        {
                            if (rs.Tables[0].Rows[0]["error"].ToString() == "0"){
                                // Even when the procedure reports error "0", any rows for this
                                // file with a non-null imp_Consumo turn the import into a failure.
                                // Each message is copied into the sheet row named by
                                // imp_lineaExcel; for example, " 7 " is trimmed, parsed as 7 and
                                // written to row 7, column 50. A line value that is not an integer
                                // makes int.Parse throw into the catch block.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(archivo.ToString()) + "' and imp_Consumo is not null";
                                DataSet reg = oData.GetData(oConn,trans);
                                if (reg.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow rw in reg.Tables[0].Rows)
                                    {
                                        xfile.SetCellValue(int.Parse(rw["imp_lineaExcel"].ToString().Trim()), fil, rw["imp_Consumo"].ToString().Trim());
                                    }
                                    // The rollback comes before the log is saved, so the log keeps
                                    // messages that were read inside the discarded transaction.
                                    trans.Rollback();
                                    oConn.Close();
                                    xfile.SetCellValue(1, fil, "No se Genero la entrada");
                                    xfile.Save(@"c:\tmp\log_" + archivo);
                                    return false;
                                }
                                else
                                {
                                    // This is the only commit point: the generation procedure
                                    // returned error "0" and left no consumption messages.
                                    xfile.SetCellValue(1, fil, "Se Genero Entrada");
                                    trans.Commit();
                                    oConn.Close();
                                    xfile.Save(@"c:\tmp\log_" + archivo);
                                }
                            }
                            else
                            {
                                // Copies the messages the same way as the success branch. Whether
                                // or not rows come back, this branch rolls back and returns false.
                                oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(archivo.ToString()) + "' and imp_Consumo is not null";
                                DataSet reg = oData.GetData(oConn,trans);
                                if (reg.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow rw in reg.Tables[0].Rows)
                                    {
                                        xfile.SetCellValue(int.Parse(rw["imp_lineaExcel"].ToString().Trim()), fil, rw["imp_Consumo"].ToString().Trim());
                                    }
                                    trans.Rollback();
                                    oConn.Close();
                                    xfile.SetCellValue(1, fil, "No se Genero la entrada");
                                    xfile.Save(@"c:\tmp\log_" + archivo);
                                    return false;
                                }
                                else
                                {
                                    // The generation procedure reported an error but left no
                                    // per-row messages, so only the summary in row 1 describes the
                                    // failure.
                                    trans.Rollback();
                                    xfile.SetCellValue(1, fil, "No se Genero la entrada");
                                    xfile.Save(@"c:\tmp\log_" + archivo);
                                    oConn.Close();
                                    return false;

                                }
                            
                            }
                        }
                        else
                        {
                            // The generation procedure returned no result rows at all, which is
                            // treated as a failure of the call itself.
                            trans.Rollback();
                            xfile.SetCellValue(1, fil, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                            xfile.Save(@"c:\tmp\log_" + archivo);
                            oConn.Close();
                            return false;
                        }
                    }
                    else
                    {
                        // At least one row failed. Its reason is already in column 50 of that row,
                        // and row 1 gets the file-level summary.
                        xfile.SetCellValue(1, fil, "No se Genero la entrada");
                        xfile.Save(@"c:\tmp\log_" + archivo);
                        trans.Rollback();
                        oConn.Close();
                        return false;
                    }

                }
            catch (Exception ex)
            {
                // Stores the text of the last statement assigned to oData.Sentencia in row 1, one
                // column to the right of the status column. That statement may be the one that
                // failed or an earlier one.
                xfile.SetCellValue(1, fil + 1, oData.Sentencia.ToString());
                // A foreign-key violation on the warehouse relation is recognised by searching the
                // exception text for the constraint name. Any other exception leaves only the
                // statement text in the log.
                if (ex.ToString().IndexOf("FK_MELVIFEN_OrdenEntradaDetalle_MELVIFEN_Almacen") >= 0)
                {
                    xfile.SetCellValue(1, fil, "El almacen no existe");
                }
                xfile.Save(@"c:\tmp\log_" + archivo);
                trans.Rollback();
                oConn.Close();
                xfile.Save(@"c:\tmp\log_" + archivo);
                return false;
            }

        }
        else
        {
            // With no uploaded file, nothing is read and the transaction is discarded. Control
            // then falls through to return true, just as after a committed import.
            trans.Rollback();
            oConn.Close();
        }
        // Reached only after the commit branch or when no file was uploaded; every other path has
        // already returned false.
        return true;
    }
}
