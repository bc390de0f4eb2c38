    /*
     * Imports product rows from an uploaded Excel workbook through two public entry points whose
     * bodies run the same steps over the same instance fields. Each opens a SQL connection and
     * transaction from the server and entity names, saves the upload, and rejects it when its file
     * name is already recorded in melvifen_importacionProducto or when cell A1 does not read
     * "Clave Producto". Data rows from row 2 onward have their 36 columns copied into instance
     * fields, and EjecutaSP_Importa_Producto is called once per row with the row number;
     * ExportaDatosATablaProductos runs once after the loop. Failures are written into column 40 of
     * the sheet and saved as a log_ copy in c:\tmp before the transaction is rolled back. The bool
     * result is false on every early exit and otherwise true only when the proce field is 0.
     */
    #region Using Directives

    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using AjaxControlToolkit;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;

    #endregion

    public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
    {
        /// <summary>
        /// State lives in instance fields rather than locals: str_cnx, odbConnection, oTran,
        /// fileName, savePath, flxlPartidas, log and proce are all set here. The per-row call
        /// receives only IDPersona and the row number, so any row value it uses can only reach it
        /// through the fields assigned just before it.
        /// </summary>
        public bool importaProductoFH_RALTEVIO_JH(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
        {
            // Called before anything else. savePath is later extended with the file name, so
            // whatever value it holds after this call serves as the folder prefix for the saved
            // upload.
            mtdInicializaValores();

            // The connection string is built from the trimmed server and entity names, so leading
            // or trailing spaces in either argument do not change which database is used.
            this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

            // The connection is opened and the transaction begun before the upload is even
            // checked. Each return of false below rolls this transaction back and closes the
            // connection first.
            odbConnection = new SqlConnection(this.str_cnx);
            odbConnection.Open();
            oTran = odbConnection.BeginTransaction();

            // With no uploaded file the whole block is skipped, no sheet is read and the result is
            // simply proce == 0.
            if (fuLEnt.HasFile)
            {
                fileName = fuLEnt.FileName;
                // The upload's name is appended to savePath; for example, if savePath held c:\tmp\
                // and the upload is prod.xlsx, the file lands at c:\tmp\prod.xlsx. Every open
                // below uses the fixed c:\tmp\ folder, so the workbook is found only when savePath
                // points there.
                savePath += fileName;
                fuLEnt.SaveAs(savePath);
                // The XlsFile object is created before the duplicate check because that check's
                // failure path also opens the upload to write its message.
                flxlPartidas = new XlsFile(true);

                // Counts earlier imports recorded under the same file name. Single quotes are
                // doubled so that a name like a'b.xlsx is compared as the literal 'a''b.xlsx'.
                oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                DataSet odatasetExiste = oData.GetData(odbConnection, oTran);
                // A count of 0 lets the import go on, and 1 or more rejects the file. The message
                // goes to row 1, column 40 and is saved under the log_ name, so the uploaded
                // workbook itself stays unchanged, and the transaction is rolled back.
                if (int.Parse(odatasetExiste.Tables[0].Rows[0]["Count"].ToString()) > 0)
                {
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }

                // Everything from opening the workbook through the post-loop call sits inside this
                // try, so a failing helper call or an unreadable cell ends in the catch below, not
                // in the caller.
                try
                {
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    // A1 must read exactly "Clave Producto", case and spaces included. An empty A1
                    // returns null, and ToString then throws, so the catch records the exception
                    // text instead of this message.
                    if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                    {
                        flxlPartidas.Open("c:\\tmp\\" + fileName);
                        flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                        oTran.Rollback();
                        odbConnection.Close();
                        return false;
                    }

                    // Row 1 is the header, so data runs from row 2 to RowCount inclusive. A header
                    // plus three data rows gives RowCount 4 and visits rows 2, 3 and 4.
                    for (int i = 2; i <= flxlPartidas.RowCount; i++)
                    {
                        // log is reset for each row. It becomes 1 only on the missing-key branch,
                        // which also leaves the loop.
                        log = 0;
                        // Column 1 is the only required cell. An empty key stops the whole loop at
                        // that row: rows above it have already been passed to the per-row call,
                        // rows below it are never read, and proce becomes 1 so the method returns
                        // false.
                        if (flxlPartidas.GetCellValue(i, 1) != null)
                            this.ClaveProducto = flxlPartidas.GetCellValue(i, 1).ToString();
                        else
                        {
                            // The message is only set in memory on the offending row, column 40;
                            // this branch saves nothing itself.
                            flxlPartidas.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                            proce = 1;
                            log = 1;
                            break;
                        }
                        // Columns 2 to 36 are optional, and an empty cell is stored as an empty
                        // string rather than null. Every field is overwritten on each row, so no
                        // value carries over from the row above. A non-empty cell goes through
                        // ToString, so a numeric value takes its .NET text form under the current
                        // culture; for example, 12.5 can come out as "12,5" where the decimal
                        // separator is a comma.
                        if (flxlPartidas.GetCellValue(i, 2) != null)
                            this.ClaveProducto2 = flxlPartidas.GetCellValue(i, 2).ToString();
                        else
                            ClaveProducto2 = "";
                        if (flxlPartidas.GetCellValue(i, 3) != null)
                            this.Descripcion = flxlPartidas.GetCellValue(i, 3).ToString();
                        else
                            this.Descripcion = "";
                        if (flxlPartidas.GetCellValue(i, 4) != null)
                            MaterialPeligroso = flxlPartidas.GetCellValue(i, 4).ToString();
                        else
                            MaterialPeligroso = "";
                        if (flxlPartidas.GetCellValue(i, 5) != null)
                            this.Pais = flxlPartidas.GetCellValue(i, 5).ToString();
                        else
                            this.Pais = "";
                        if (flxlPartidas.GetCellValue(i, 6) != null)
                            this.ProductoFamilia = flxlPartidas.GetCellValue(i, 6).ToString();
                        else
                            this.ProductoFamilia = "";
                        if (flxlPartidas.GetCellValue(i, 7) != null)
                            this.ProductoTipo = flxlPartidas.GetCellValue(i, 7).ToString();
                        else
                            this.ProductoTipo = "";
                        if (flxlPartidas.GetCellValue(i, 8) != null)
                            this.Fabricante = flxlPartidas.GetCellValue(i, 8).ToString();
                        else
                            this.Fabricante = "";
                        if (flxlPartidas.GetCellValue(i, 9) != null)
                            this.Marca = flxlPartidas.GetCellValue(i, 9).ToString();
                        else
                            this.Marca = "";
                        if (flxlPartidas.GetCellValue(i, 10) != null)
                            this.ProductoPresentacion = flxlPartidas.GetCellValue(i, 10).ToString();
                        else
                            this.ProductoPresentacion = "";
                        if (flxlPartidas.GetCellValue(i, 11) != null)
                            this.ProductoComportamiento = flxlPartidas.GetCellValue(i, 11).ToString();
                        else
                            this.ProductoComportamiento = "";
                        if (flxlPartidas.GetCellValue(i, 12) != null)
                            this.EntidadNegocio = flxlPartidas.GetCellValue(i, 12).ToString();
                        else
                            this.EntidadNegocio = "";
                        if (flxlPartidas.GetCellValue(i, 13) != null)
                            this.UnidadMedida = flxlPartidas.GetCellValue(i, 13).ToString();
                        else
                            this.UnidadMedida = "";
                        if (flxlPartidas.GetCellValue(i, 14) != null)
                            this.ContenidoPorUnidad = flxlPartidas.GetCellValue(i, 14).ToString();
                        else
                            this.ContenidoPorUnidad = "";
                        if (flxlPartidas.GetCellValue(i, 15) != null)
                            this.ContenidoPorPallet = flxlPartidas.GetCellValue(i, 15).ToString();
                        else
                            ContenidoPorPallet = "";
                        if (flxlPartidas.GetCellValue(i, 16) != null)
                            this.ContenidoPorCaja = flxlPartidas.GetCellValue(i, 16).ToString();
                        else
                            ContenidoPorCaja = "";
                        if (flxlPartidas.GetCellValue(i, 17) != null)
                            this.PesoNeto = flxlPartidas.GetCellValue(i, 17).ToString();
                        else
                            this.PesoNeto = "";
                        if (flxlPartidas.GetCellValue(i, 18) != null)
                            this.PesoBruto = flxlPartidas.GetCellValue(i, 18).ToString();
                        else
                            this.PesoBruto = "";
                        if (flxlPartidas.GetCellValue(i, 19) != null)
                            this.Coleccion = flxlPartidas.GetCellValue(i, 19).ToString();
                        else
                            this.Coleccion = "";
                        if (flxlPartidas.GetCellValue(i, 20) != null)
                            this.SubColeccion = flxlPartidas.GetCellValue(i, 20).ToString();
                        else
                            this.SubColeccion = "";
                        if (flxlPartidas.GetCellValue(i, 21) != null)
                            this.Grupo = flxlPartidas.GetCellValue(i, 21).ToString();
                        else
                            this.Grupo = "";
                        if (flxlPartidas.GetCellValue(i, 22) != null)
                            this.SubGrupo = flxlPartidas.GetCellValue(i, 22).ToString();
                        else
                            this.SubGrupo = "";
                        if (flxlPartidas.GetCellValue(i, 23) != null)
                            this.Temporada = flxlPartidas.GetCellValue(i, 23).ToString();
                        else
                            this.Temporada = "";
                        if (flxlPartidas.GetCellValue(i, 24) != null)
                            this.Modelo = flxlPartidas.GetCellValue(i, 24).ToString();
                        else
                            this.Modelo = "";
                        if (flxlPartidas.GetCellValue(i, 25) != null)
                            this.Color = flxlPartidas.GetCellValue(i, 25).ToString();
                        else
                            this.Color = "";
                        if (flxlPartidas.GetCellValue(i, 26) != null)
                            this.Ancho = flxlPartidas.GetCellValue(i, 26).ToString();
                        else
                            this.Ancho = "";
                        if (flxlPartidas.GetCellValue(i, 27) != null)
                            this.Largo = flxlPartidas.GetCellValue(i, 27).ToString();
                        else
                            this.Largo = "";
                        if (flxlPartidas.GetCellValue(i, 28) != null)
                            this.Alto = flxlPartidas.GetCellValue(i, 28).ToString();
                        else
                            this.Alto = "";

                        // Columns 29 to 36 feed UPC, clienteGrupo, clienteGrupoValor, EAN, SKU,
                        // valorDinero, conceptoDinero and moneda, in that order. These fixed
                        // column numbers are the only link between the sheet layout and the
                        // fields.
                        if (flxlPartidas.GetCellValue(i, 29) != null)
                            this.UPC = flxlPartidas.GetCellValue(i, 29).ToString();
                        else
                            this.UPC = "";

                        if (flxlPartidas.GetCellValue(i, 30) != null)
                            this.clienteGrupo = flxlPartidas.GetCellValue(i, 30).ToString();
                        else
                            this.clienteGrupo = "";

                        if (flxlPartidas.GetCellValue(i, 31) != null)
                            this.clienteGrupoValor = flxlPartidas.GetCellValue(i, 31).ToString();
                        else
                            this.clienteGrupoValor = "";

                        if (flxlPartidas.GetCellValue(i, 32) != null)
                            this.EAN = flxlPartidas.GetCellValue(i, 32).ToString();
                        else
                            this.EAN = "";
                        if (flxlPartidas.GetCellValue(i, 33) != null)
                            this.SKU = flxlPartidas.GetCellValue(i, 33).ToString();
                        else
                            this.SKU = "";

                        if (flxlPartidas.GetCellValue(i, 34) != null)
                            this.valorDinero = flxlPartidas.GetCellValue(i, 34).ToString();
                        else
                            this.valorDinero = "";

                        if (flxlPartidas.GetCellValue(i, 35) != null)
                            this.conceptoDinero = flxlPartidas.GetCellValue(i, 35).ToString();
                        else
                            this.conceptoDinero = "";

                        if (flxlPartidas.GetCellValue(i, 36) != null)
                            this.moneda = flxlPartidas.GetCellValue(i, 36).ToString();
                        else
                            this.moneda = "";

                        // Called once per row that passed the key check, after all 36 fields for
                        // that row have been assigned. The 1-based sheet row i is passed along
                        // with the user.
                        if (log == 0)
                            EjecutaSP_Importa_Producto(IDPersona, i);
                    }
                    // Runs once after the loop, including after an early break on a missing key.
                    // Nothing after it in this method commits, rolls back or closes oTran and
                    // odbConnection on this path, so they stay as this call leaves them.
                    ExportaDatosATablaProductos(IDPersona);
                }
                catch (Exception oErr)
                {
                    // Row 1, column 40 receives the full exception text, and column 41 receives
                    // oData.Sentencia. That is the duplicate-check query unless a later call
                    // replaced it.
                    flxlPartidas.SetCellValue(1, 40, oErr.ToString());
                    flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    // The workbook is saved before the rollback, so the log copy exists even if
                    // rolling back or closing then fails.
                    oTran.Rollback();
                    odbConnection.Close();
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    return false;
                }
            }
            // Reached only when no early return fired. The missing-key branch is the only place
            // here that sets proce, so otherwise the result depends on the value proce already
            // held.
            return proce == 0;
        }

        /// <summary>
        /// Runs the same sequence as importaProductoFH_RALTEVIO_JH over the same fields, columns,
        /// messages and helper calls. A change to the column layout or checks in one method is not
        /// picked up by the other.
        /// </summary>
        public bool importaProductoSKY(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
        {

            // Same first step as the other entry point. It precedes every use of savePath and of
            // the other instance fields below.
            mtdInicializaValores();



            // Server and entity are trimmed before the connection string is built, exactly as in
            // the other entry point.
            this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());



            odbConnection = new SqlConnection(this.str_cnx);

            odbConnection.Open();

            // The duplicate query below runs through oData.GetData on this connection and
            // transaction, so both must exist before it.
            oTran = odbConnection.BeginTransaction();



            // A missing upload skips reading entirely, and the return value then comes straight
            // from proce.
            if (fuLEnt.HasFile)
            {
                fileName = fuLEnt.FileName;
                savePath += fileName;

                // The upload is written to disk before any validation, so a duplicate or rejected
                // file still stays on disk under savePath.
                fuLEnt.SaveAs(savePath);



                flxlPartidas = new XlsFile(true);



                // The file name is the only key used to detect a repeated import, so the same
                // content uploaded under another name passes this check.
                oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                DataSet odatasetExiste = oData.GetData(odbConnection, oTran);
                // The count column is read back as text and parsed as an int before it is compared
                // with zero.
                if (int.Parse(odatasetExiste.Tables[0].Rows[0]["Count"].ToString()) > 0)
                {
                    // The workbook is opened from c:\tmp\ only to record the rejection. Saving
                    // under the log_ prefix leaves the upload as it was.
                    flxlPartidas.Open("c:\\tmp\\" + fileName);
                    flxlPartidas.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    odbConnection.Close();
                    return false;
                }

                try
                {
                    // Opening here, inside the try, sends a missing or unreadable workbook to the
                    // catch below.
                    flxlPartidas.Open("c:\\tmp\\" + fileName);

                    // On a wrong header the workbook is reopened, and the message is written to
                    // row 1, column 40 and saved as the log_ copy before the rollback.
                    if (flxlPartidas.GetCellValue(1, 1).ToString() != "Clave Producto")
                    {
                        flxlPartidas.Open("c:\\tmp\\" + fileName);
                        flxlPartidas.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                        oTran.Rollback();
                        odbConnection.Close();
                        return false;
                    }

                    // Each pass rewrites every row field before the per-row call, so a row never
                    // inherits values from the row above it.
                    for (int i = 2; i <= flxlPartidas.RowCount; i++)
                    {
                        log = 0;
                        // The key in column 1 is required. When it is empty, processing stops for
                        // this and all later rows.
                        if (flxlPartidas.GetCellValue(i, 1) != null)
                            this.ClaveProducto = flxlPartidas.GetCellValue(i, 1).ToString();

                        else
                        {
                            // Setting proce to 1 here makes the method return false, even though
                            // earlier rows were already handed to the per-row call.
                            flxlPartidas.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                            proce = 1;
                            log = 1;
                            break;
                        }

                        // Optional columns fall back to an empty string, so the fields never hold
                        // null when the per-row call runs.
                        if (flxlPartidas.GetCellValue(i, 2) != null)
                            this.ClaveProducto2 = flxlPartidas.GetCellValue(i, 2).ToString();
                        else
                            ClaveProducto2 = "";

                        if (flxlPartidas.GetCellValue(i, 3) != null)
                            this.Descripcion = flxlPartidas.GetCellValue(i, 3).ToString();
                        else
                            this.Descripcion = "";

                        if (flxlPartidas.GetCellValue(i, 4) != null)
                            MaterialPeligroso = flxlPartidas.GetCellValue(i, 4).ToString();
                        else
                            MaterialPeligroso = "";

                        if (flxlPartidas.GetCellValue(i, 5) != null)
                            this.Pais = flxlPartidas.GetCellValue(i, 5).ToString();
                        else
                            this.Pais = "";

                        if (flxlPartidas.GetCellValue(i, 6) != null)
                            this.ProductoFamilia = flxlPartidas.GetCellValue(i, 6).ToString();
                        else
                            this.ProductoFamilia = "";

                        if (flxlPartidas.GetCellValue(i, 7) != null)
                            this.ProductoTipo = flxlPartidas.GetCellValue(i, 7).ToString();
                        else
                            this.ProductoTipo = "";

                        if (flxlPartidas.GetCellValue(i, 8) != null)
                            this.Fabricante = flxlPartidas.GetCellValue(i, 8).ToString();
                        else
                            this.Fabricante = "";

                        if (flxlPartidas.GetCellValue(i, 9) != null)
                            this.Marca = flxlPartidas.GetCellValue(i, 9).ToString();
                        else
                            this.Marca = "";

                        if (flxlPartidas.GetCellValue(i, 10) != null)
                            this.ProductoPresentacion = flxlPartidas.GetCellValue(i, 10).ToString();
                        else
                            this.ProductoPresentacion = "";

                        if (flxlPartidas.GetCellValue(i, 11) != null)
                            this.ProductoComportamiento = flxlPartidas.GetCellValue(i, 11).ToString();
                        else
                            this.ProductoComportamiento = "";

                        if (flxlPartidas.GetCellValue(i, 12) != null)
                            this.EntidadNegocio = flxlPartidas.GetCellValue(i, 12).ToString();
                        else
                            this.EntidadNegocio = "";

                        if (flxlPartidas.GetCellValue(i, 13) != null)
                            this.UnidadMedida = flxlPartidas.GetCellValue(i, 13).ToString();
                        else
                            this.UnidadMedida = "";

                        if (flxlPartidas.GetCellValue(i, 14) != null)
                            this.ContenidoPorUnidad = flxlPartidas.GetCellValue(i, 14).ToString();
                        else
                            this.ContenidoPorUnidad = "";

                        if (flxlPartidas.GetCellValue(i, 15) != null)
                            this.ContenidoPorPallet = flxlPartidas.GetCellValue(i, 15).ToString();
                        else
                            ContenidoPorPallet = "";

                        if (flxlPartidas.GetCellValue(i, 16) != null)
                            this.ContenidoPorCaja = flxlPartidas.GetCellValue(i, 16).ToString();
                        else
                            ContenidoPorCaja = "";

                        if (flxlPartidas.GetCellValue(i, 17) != null)
                            this.PesoNeto = flxlPartidas.GetCellValue(i, 17).ToString();
                        else
                            this.PesoNeto = "";

                        if (flxlPartidas.GetCellValue(i, 18) != null)
                            this.PesoBruto = flxlPartidas.GetCellValue(i, 18).ToString();
                        else
                            this.PesoBruto = "";

                        if (flxlPartidas.GetCellValue(i, 19) != null)
                            this.Coleccion = flxlPartidas.GetCellValue(i, 19).ToString();
                        else
                            this.Coleccion = "";

                        if (flxlPartidas.GetCellValue(i, 20) != null)
                            this.SubColeccion = flxlPartidas.GetCellValue(i, 20).ToString();
                        else
                            this.SubColeccion = "";

                        if (flxlPartidas.GetCellValue(i, 21) != null)
                            this.Grupo = flxlPartidas.GetCellValue(i, 21).ToString();
                        else
                            this.Grupo = "";

                        if (flxlPartidas.GetCellValue(i, 22) != null)
                            this.SubGrupo = flxlPartidas.GetCellValue(i, 22).ToString();
                        else
                            this.SubGrupo = "";

                        if (flxlPartidas.GetCellValue(i, 23) != null)
                            this.Temporada = flxlPartidas.GetCellValue(i, 23).ToString();
                        else
                            this.Temporada = "";

                        if (flxlPartidas.GetCellValue(i, 24) != null)
                            this.Modelo = flxlPartidas.GetCellValue(i, 24).ToString();
                        else
                            this.Modelo = "";

                        if (flxlPartidas.GetCellValue(i, 25) != null)
                            this.Color = flxlPartidas.GetCellValue(i, 25).ToString();
                        else
                            this.Color = "";

                        if (flxlPartidas.GetCellValue(i, 26) != null)
                            this.Ancho = flxlPartidas.GetCellValue(i, 26).ToString();
                        else
                            this.Ancho = "";

                        if (flxlPartidas.GetCellValue(i, 27) != null)
                            this.Largo = flxlPartidas.GetCellValue(i, 27).ToString();
                        else
                            this.Largo = "";

                        if (flxlPartidas.GetCellValue(i, 28) != null)
                            this.Alto = flxlPartidas.GetCellValue(i, 28).ToString();
                        else
                            this.Alto = "";

                        // Columns 29 and above follow the same null-to-empty rule as the rest;
                        // only the column number ties each field to the sheet.
                        if (flxlPartidas.GetCellValue(i, 29) != null)
                            this.UPC = flxlPartidas.GetCellValue(i, 29).ToString();
                        else
                            this.UPC = "";

                        if (flxlPartidas.GetCellValue(i, 30) != null)
                            this.clienteGrupo = flxlPartidas.GetCellValue(i, 30).ToString();
                        else
                            this.clienteGrupo = "";

                        if (flxlPartidas.GetCellValue(i, 31) != null)
                            this.clienteGrupoValor = flxlPartidas.GetCellValue(i, 31).ToString();
                        else
                            this.clienteGrupoValor = "";

                        if (flxlPartidas.GetCellValue(i, 32) != null)
                            this.EAN = flxlPartidas.GetCellValue(i, 32).ToString();
                        else
                            this.EAN = "";
                        if (flxlPartidas.GetCellValue(i, 33) != null)
                            this.SKU = flxlPartidas.GetCellValue(i, 33).ToString();
                        else
                            this.SKU = "";

                        if (flxlPartidas.GetCellValue(i, 34) != null)
                            this.valorDinero = flxlPartidas.GetCellValue(i, 34).ToString();
                        else
                            this.valorDinero = "";

                        if (flxlPartidas.GetCellValue(i, 35) != null)
                            this.conceptoDinero = flxlPartidas.GetCellValue(i, 35).ToString();
                        else
                            this.conceptoDinero = "";

                        if (flxlPartidas.GetCellValue(i, 36) != null)
                            this.moneda = flxlPartidas.GetCellValue(i, 36).ToString();
                        else
                            this.moneda = "";

                        // One call per accepted row, with i as the sheet row, once all 36 fields
                        // are set.
                        if (log == 0)
                            EjecutaSP_Importa_Producto(IDPersona, i);

                    }

                    // Runs after the loop whether it ended at RowCount or at a missing key.
                    ExportaDatosATablaProductos(IDPersona);

                }
                catch (Exception oErr)
                {

                    // The exception text lands in row 1, column 40. Column 41 shows the last SQL
                    // text stored in oData.Sentencia, so the log shows what was last prepared when
                    // the failure happened.
                    flxlPartidas.SetCellValue(1, 40, oErr.ToString());

                    flxlPartidas.SetCellValue(1, 41, oData.Sentencia.ToString());

                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);

                    // The rollback follows the first save, so the log is already on disk before
                    // any database cleanup is attempted.
                    oTran.Rollback();

                    odbConnection.Close();


                    flxlPartidas.Save("c:\\tmp\\log_" + fileName);

                    return false;
                }
            }
            // True only when proce is 0 after the loop and the post-loop call.
            return proce == 0;
        }
    }
