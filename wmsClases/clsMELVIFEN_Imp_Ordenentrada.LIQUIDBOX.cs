/*
 * Imports an uploaded spreadsheet of inbound-order lines into the database inside a single
 * transaction and writes the outcome back into a copy of the sheet. The workbook is saved under
 * c:\tmp. It is rejected if its file name already appears in melvifen_importacioncab or if its
 * header cells do not match; otherwise it is read row by row from row 2. Each row is checked for
 * required columns and a known product key, rows that pass go to sp_MELVIFEN_importacionAsn, and
 * status text is written to column 50 of that row. Only when no row failed does
 * sp_MELVIFEN_GeneraOrdenEntradaImp run, and the transaction is committed only if it reports error
 * 0 and no imported row carries an imp_Consumo value. The annotated sheet is saved as c:\tmp\log_
 * plus the uploaded name.
 */
using System;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Globalization;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.UI;

public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Returns true on the commit path and also when no file was uploaded. Returns false when the
    /// file is rejected or rolled back, or when an exception is caught inside the main try. The
    /// connection and transaction are opened before the upload is checked, so every branch has to
    /// roll back and close them itself.
    /// </summary>
    public bool OrdenDeEntradaArchivoLIQUIDBOX(String Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int  id_entidad, string almacen, string servidorpro)
    {
        // One variable per sheet column, 1 to 42, in column order. Required columns have no
        // else-assignment, so a missing value keeps the previous row's text, but such a row is
        // flagged and never sent to the procedure.
        String clavedeservicio = "";
        String referencia = "";
        String factura = "";
        String numerocontrolfh = "";
        String compania = "";
        String clavealmacen = "";
        String pedimentodeexp = "";
        String aduanaexp = "";
        String fechapedimentoexp = "";
        String tratado = "";
        String referenciaaa = "";
        String pedidopadre = "";
        String conocimientomaster = "";
        String compania2 = "";
        String contenedor = "";
        String guiahouse = "";
        String nosello = "";
        String tipotransporte = "";
        String referenciad = "";
        String tipocontinente = "";
        String referenciaetiqueta = "";
        String fechallegada = "";
        String plantaemb = "";
        String lote = "";
        String articulocliente = "";
        String serietarima = "";
        String color = "";
        String piedada = "";
        String temporada = "";
        String nopedimento = "";
        String fechapedimentop = "";
        String fechaelaborcertorig = "";
        String claveunidadmedida = "";
        String tipocajarollo = "";
        String cantidadpartidatarima = "";
        String nopedidop = "";
        String cajasporpapeleta = "";
        String numerodecaja = "";
        String observaciones = "";
        String fechacaducidad = "";
        String nameimporter = "";
        String posicion = "";
        String doi = "";

        // Replaced by the result of each procedure call; the initial empty DataSet is never read.
        System.Data.DataSet odataset = new System.Data.DataSet();

        // Folder that receives the uploaded copy; later code rebuilds the same path from the
        // literal "c:\\tmp\\" rather than from this variable.
        String fichero = "c:\\tmp\\";
        
        String nombrehoja = "";
        

		int lblLinProc = 0;             //linea con datos inicial
        int lblLinFin = 0;              //linea con datos final
        // Per-row flag, reset at the start of each row; when 1 the row is not sent to
        // sp_MELVIFEN_importacionAsn.
        int lblLinErrF = 0;             //final linea error
        int lblLinErrI = 0;      //inicial linea error
        int lblColErrI = 0;  // columna error inicial
        int lblColErrF = 0;  // columna error final
        // Sticky for the whole file: once any row is missing data or is refused by a procedure,
        // the order-generation step is skipped and the transaction is rolled back.
        int lblcritico = 0;  // envia a error critico
        // Counts data rows whose column 1 is empty; the loop stops on reaching an empty row when
        // the count is already 10.
        int contvacias = 0;

        // Sheet column for status text, past the 42 data columns; row 1 in this column holds the
        // file-level result.
        int colobserv = 50;
        

		// str_cnx is not declared in this method; it is built from the trimmed server and entity
		// names.
		str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
		IDbConnection conexion = new SqlConnection(str_cnx);
		conexion.Open();
		// All reads and writes below run on this one transaction, so rows written by the per-row
		// procedure are visible to the later queries and all disappear on rollback.
		IDbTransaction transaccion = conexion.BeginTransaction();

        
        if (fuLEnt.HasFile == true)
            {
            // GetFileName keeps only the name part of the uploaded file name. That name is also
            // the key used to detect a repeated import and to label the rows sent to the
            // procedures.
            string archivoLEnt = System.IO.Path.GetFileName(fuLEnt.FileName);
            fichero = fichero + archivoLEnt;
            fuLEnt.SaveAs(fichero);

            var cFile = new FlexCel.XlsAdapter.XlsFile(true);

            // Duplicate check by file name only, so the same content under a different name is not
            // caught here.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='"+EscaparSql(archivoLEnt.ToString().Trim())+"'";
            DataSet oDataSet_;
            try
            {
                oDataSet_ = oData.GetData(conexion, transaccion);
            }
            catch
            {
                // A failure of this first query rolls back and closes before rethrowing, so the
                // caller sees the original exception.
                transaccion.Rollback();
                conexion.Close();
                throw;
            }
            // Any existing header row for this name rejects the upload. The message goes into the
            // log copy and the original saved file is left unchanged.
            if (oDataSet_.Tables[0].Rows.Count > 0)
            {
                cFile.Open("c:\\tmp\\" + archivoLEnt);
                cFile.SetCellValue(1, colobserv, "Anteriormente ya fue procesado este archivo");
                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                transaccion.Rollback();
                conexion.Close();
                return false;
            }

            try
                {
                cFile.Open("c:\\tmp\\" + archivoLEnt);
                lblLinFin = 1;
                // An empty header cell returns null and ToString throws, which lands in the catch
                // below and is logged as an exception rather than as a format message.
                if (cFile.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    cFile.Open("c:\\tmp\\" + archivoLEnt);
                    cFile.SetCellValue(1, colobserv, "Archivo con formato incorrecto en la columna 1");
                    cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }
                // Only the first and last header cells are checked; the 40 columns between them
                // are assumed to be in the expected order.
                if (cFile.GetCellValue(1, 42).ToString() != "Serie Fabrica")
                {
                    cFile.Open("c:\\tmp\\" + archivoLEnt);
                    cFile.SetCellValue(1, colobserv, "Archivo con formato incorrecto en la columna 42");
                    cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                    transaccion.Rollback();
                    conexion.Close();
                    return false;
                }

                // Row 1 is the header, so data starts at row 2; RowCount bounds the loop even if
                // the blank-row limit is never reached.
                for (int iLinea = 2; iLinea <= cFile.RowCount; iLinea++)
                {
                    lblLinErrF = 0;
                    // Blank rows are skipped without any message. Example: with the counter at 0,
                    // blank rows one to ten raise it to 10, and the eleventh consecutive blank row
                    // stops the loop.
                    if (cFile.GetCellValue(iLinea, 1) == null)
                    {
                        if (contvacias == 10)
                            break;
                        else
                            contvacias++;
                    }
                    else
                    {
                        if (cFile.GetCellValue(iLinea, 1) != null)
                        {
                            clavedeservicio = cFile.GetCellValue(iLinea, 1).ToString();
                        }
                        else
                        {
                            // All required-field messages write to the same cell, so when several
                            // fields are missing only the last one checked remains visible in the
                            // log.
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario la Clave de Servicio");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 2) != null)
                        {
                            referencia = cFile.GetCellValue(iLinea, 2).ToString();
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesaria la referencia");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 3) != null)
                        {
                            factura = cFile.GetCellValue(iLinea, 3).ToString();
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario la Factura ");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 4) != null)
                        {
                            numerocontrolfh = cFile.GetCellValue(iLinea, 4).ToString();
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario Numero de Control FH");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        // Columns 5, 10 to 21, 23, 25 to 30, 33 to 36 and 39 to 42 are optional
                        // and become empty strings when blank.
                        if (cFile.GetCellValue(iLinea, 5) != null)
                        {
                            compania = cFile.GetCellValue(iLinea, 5).ToString();
                        }
                        else   
                        {
                            compania = "";
                        }


                        if (cFile.GetCellValue(iLinea, 6) != null)
                        {
                            clavealmacen = cFile.GetCellValue(iLinea, 6).ToString();
                        }
                        else 
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario Clave Almacen");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 7) != null)
                        {
                            pedimentodeexp = cFile.GetCellValue(iLinea, 7).ToString();
                        }
                        else 
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario Pedimento de Exportacion");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }


                        if (cFile.GetCellValue(iLinea, 8) != null)
                        {
                            aduanaexp = cFile.GetCellValue(iLinea, 8).ToString();
                        }
                        else 
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario Aduana de Salida");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 9) != null)
                        {
                            fechapedimentoexp = cFile.GetCellValue(iLinea, 9).ToString();
                        }
                        else 
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario Fecha de Pedimento de exportacion");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 10) != null)
                        {
                            tratado = cFile.GetCellValue(iLinea, 10).ToString();
                        }
                        else
                            tratado = "";

                        if (cFile.GetCellValue(iLinea, 11) != null)
                        {
                            referenciaaa = cFile.GetCellValue(iLinea, 11).ToString();
                        }
                        else
                            referenciaaa = "";

                        if (cFile.GetCellValue(iLinea, 12) != null)
                        {
                            pedidopadre = cFile.GetCellValue(iLinea, 12).ToString();
                        }
                        else
                            pedidopadre = "";


                        if (cFile.GetCellValue(iLinea, 13) != null)
                        {
                            conocimientomaster = cFile.GetCellValue(iLinea, 13).ToString();
                        }
                        else
                            conocimientomaster = "";


                        if (cFile.GetCellValue(iLinea, 14) != null)
                        {
                            compania2 = cFile.GetCellValue(iLinea, 14).ToString();
                        }
                        else
                            compania2 = "";



                        if (cFile.GetCellValue(iLinea, 15) != null)
                        {
                            contenedor = cFile.GetCellValue(iLinea, 15).ToString();
                        }
                        else
                            contenedor = "";


                        if (cFile.GetCellValue(iLinea, 16) != null)
                        {
                            guiahouse = cFile.GetCellValue(iLinea, 16).ToString();
                        }
                        else
                            guiahouse = "";


                        if (cFile.GetCellValue(iLinea, 17) != null)
                        {
                            nosello = cFile.GetCellValue(iLinea, 17).ToString();
                        }
                        else
                            nosello = "";


                        if (cFile.GetCellValue(iLinea, 18) != null)
                        {
                            tipotransporte = cFile.GetCellValue(iLinea, 18).ToString();
                        }
                        else
                            tipotransporte = "";


                        if (cFile.GetCellValue(iLinea, 19) != null)
                        {
                            referenciad = cFile.GetCellValue(iLinea, 19).ToString();
                        }
                        else
                            referenciad = "";


                        if (cFile.GetCellValue(iLinea, 20) != null)
                        {
                            tipocontinente = cFile.GetCellValue(iLinea, 20).ToString();
                        }
                        else
                            tipocontinente = "";


                        if (cFile.GetCellValue(iLinea, 21) != null)
                        {
                            referenciaetiqueta = cFile.GetCellValue(iLinea, 21).ToString();
                        }
                        else
                            referenciaetiqueta = "";


                        if (cFile.GetCellValue(iLinea, 22) != null)
                        {
                            fechallegada = cFile.GetCellValue(iLinea, 22).ToString();  
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario la Fecha de llegada");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }


                        if (cFile.GetCellValue(iLinea, 23) != null)
                        {
                            plantaemb = cFile.GetCellValue(iLinea, 23).ToString();  
                        }
                        else
                            plantaemb = "";


                        // The product key in column 24 is both required and looked up. A COUNT of
                        // "0" flags the row, and RTRIM on both sides makes trailing blanks
                        // irrelevant to the match.
                        if (cFile.GetCellValue(iLinea, 24) != null)
                        {
                            articulocliente = cFile.GetCellValue(iLinea, 24).ToString();
                            oData.Sentencia = "SELECT COUNT(Prd_ClaveProducto) FROM MELVIFEN_Producto WITH(NOLOCK) WHERE RTRIM(Prd_ClaveProducto)=RTRIM('" + EscaparSql(articulocliente.Trim()) + "')";
                            // This lookup runs even for rows that already failed an earlier check,
                            // so its message can overwrite theirs.
                            DataSet lofproducto = oData.GetData(conexion, transaccion);
                            if (lofproducto.Tables[0].Rows[0][0].ToString().Trim() == "0")
                            {
                                cFile.SetCellValue(iLinea, colobserv, "Clave Producto no existe en el Sistema");
                                lblcritico = 1;
                                lblLinErrF = 1;
                            }
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesaria la Clave de Producto");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }


                        if (cFile.GetCellValue(iLinea, 25) != null)
                        {
                            lote = cFile.GetCellValue(iLinea, 25).ToString(); 
                        }
                        else
                            lote = "";


                        if (cFile.GetCellValue(iLinea, 26) != null)
                        {
                            serietarima = cFile.GetCellValue(iLinea, 26).ToString();  
                        }
                        else
                            serietarima = "";

                        if (cFile.GetCellValue(iLinea, 27) != null)
                        {
                            color = cFile.GetCellValue(iLinea, 27).ToString();  
                            // The blank-row counter is reset only when one of columns 27 to 42 has
                            // a value. A row filled only in columns 1 to 26 does not reset it.
                            contvacias = 0;
                        }
                        else
                            color = "";
                        
                        if (cFile.GetCellValue(iLinea, 28) != null)
                        {
                            piedada = cFile.GetCellValue(iLinea, 28).ToString();  
                            contvacias = 0;
                        }
                        else
                            piedada = "";


                        if (cFile.GetCellValue(iLinea, 29) != null)
                        {
                            temporada = cFile.GetCellValue(iLinea, 29).ToString(); 
                            contvacias = 0;
                        }
                        else
                            temporada = "";


                        if (cFile.GetCellValue(iLinea, 30) != null)
                        {
                            nopedimento = cFile.GetCellValue(iLinea, 30).ToString(); 
                            contvacias = 0;
                        }
                        else
                            nopedimento = "";

                        // Columns 31, 32 and 37 are required; their messages are the texts written
                        // below, whatever the variable names suggest.
                        if (cFile.GetCellValue(iLinea, 31) != null)
                        {
                            fechapedimentop = cFile.GetCellValue(iLinea, 31).ToString();
                            contvacias = 0;
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario caja o rollo");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 32) != null)
                        {
                            fechaelaborcertorig = cFile.GetCellValue(iLinea, 32).ToString();  
                            contvacias = 0;
                        }
                        else
                        {
                            cFile.SetCellValue(iLinea, colobserv, "Es necesario Cantidad de la partida");
                            lblcritico = 1;
                            lblLinErrF = 1;
                        }

                        if (cFile.GetCellValue(iLinea, 33) != null)
                        {
                            claveunidadmedida = cFile.GetCellValue(iLinea, 33).ToString();
                            contvacias = 0;
                        }
                        else
                            claveunidadmedida = "";


                        if (cFile.GetCellValue(iLinea, 34) != null)
                        {
                            tipocajarollo = cFile.GetCellValue(iLinea, 34).ToString(); 
                            contvacias = 0;
                        }
                        else
                            tipocajarollo = "";

                        if (cFile.GetCellValue(iLinea, 35) != null)
                        {
                            cantidadpartidatarima = cFile.GetCellValue(iLinea, 35).ToString(); 
                            contvacias = 0;
                        }
                        else
                            cantidadpartidatarima = "";


                        if (cFile.GetCellValue(iLinea, 36) != null)
                        {
                            nopedidop = cFile.GetCellValue(iLinea, 36).ToString();
                            contvacias = 0;
                        }
                        else
                            nopedidop = "";


                        if (cFile.GetCellValue(iLinea, 37) != null)
                        {
                            cajasporpapeleta = cFile.GetCellValue(iLinea, 37).ToString();   
                            contvacias = 0;
                        }
                        else {
                            cFile.SetCellValue(iLinea, colobserv, "es necesario establecer la Ubicacion ");
                            lblcritico = 1;
                            lblLinErrF = 1;
                            }


                        // Column 38 is read as a spreadsheet serial day number and turned into a
                        // yyyymmdd string by SQL Server (style 112) counted from the 1899-12-30
                        // base. For example, a value of 2 gives the date two days after that base.
                        // The result is char(15), so the string keeps trailing spaces.
                        if (cFile.GetCellValue(iLinea, 38) != null)
                        {
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY," + Convert.ToDouble(cFile.GetCellValue(iLinea, 38)).ToString(CultureInfo.InvariantCulture) + ",'18991230'),112)";  //fechacaducidad
                            DataSet feca = oData.GetData(conexion, transaccion);
                            fechacaducidad = feca.Tables[0].Rows[0][0].ToString();
                            contvacias = 0;
                        }
                        else
                            fechacaducidad = "";

                        if (cFile.GetCellValue(iLinea, 39) != null)
                        {
                            numerodecaja = cFile.GetCellValue(iLinea, 39).ToString(); //numerodecaja
                            contvacias = 0;
                        }
                        else
                        {
                            
                            numerodecaja = "";
                        }


                        if (cFile.GetCellValue(iLinea, 40) != null)
                        {
                            nameimporter = cFile.GetCellValue(iLinea, 40).ToString(); //nameimporter
                            contvacias = 0;
                        }
                        else
                            nameimporter = "";


                        if (cFile.GetCellValue(iLinea, 41) != null)
                        {
                            posicion = cFile.GetCellValue(iLinea, 41).ToString(); //posicion
                            contvacias = 0;
                        }
                        else
                        {
                            posicion = "";
                        }


                        if (cFile.GetCellValue(iLinea, 42) != null)
                        {
                            doi = cFile.GetCellValue(iLinea, 42).ToString();
                            contvacias = 0;
                        }
                        else
                        {
                            doi = "";
                        }

                        // Only rows with no missing or unknown required value are sent; flagged
                        // rows keep their message and make the file fail later through the
                        // critical flag.
                        if (lblLinErrF == 0)
                            {
                            // Arguments are the 42 column values in sheet order, then the file
                            // name, then the user id and the sheet row number unquoted. long.Parse
                            // throws on a non-numeric IDPersona, and that is handled by the catch
                            // below. Adding or moving a column means changing this list and the
                            // procedure's parameters together.
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '"+EscaparSql(clavedeservicio) +"','"+EscaparSql(referencia) + "','"+EscaparSql(factura)+"','"+EscaparSql(numerocontrolfh) + "','"+
                                        EscaparSql(compania)+ "','"+EscaparSql(clavealmacen)+ "','"+EscaparSql(pedimentodeexp)+ "','"+EscaparSql(aduanaexp)+ "','"+EscaparSql(fechapedimentoexp)+ "','"+EscaparSql(tratado)+ "','"+
                                        EscaparSql(referenciaaa)+ "','"+EscaparSql(pedidopadre)+ "','"+EscaparSql(conocimientomaster)+ "','"+EscaparSql(compania2)+ "','"+EscaparSql(contenedor)+ "','"+EscaparSql(guiahouse)+ "','"+
                                        EscaparSql(nosello)+ "','"+EscaparSql(tipotransporte)+ "','"+EscaparSql(referenciad)+ "','"+EscaparSql(tipocontinente)+ "','"+EscaparSql(referenciaetiqueta)+ "','"+
                                        EscaparSql(fechallegada)+ "','"+EscaparSql(plantaemb)+ "','"+EscaparSql(articulocliente)+ "','"+EscaparSql(lote)+ "','"+EscaparSql(serietarima)+ "','"+EscaparSql(color)+ "','"+
                                        EscaparSql(piedada)+ "','"+EscaparSql(temporada)+ "','"+EscaparSql(nopedimento)+ "','"+EscaparSql(fechapedimentop)+ "','"+EscaparSql(fechaelaborcertorig)+ "','"+
                                        EscaparSql(claveunidadmedida)+ "','"+EscaparSql(tipocajarollo)+ "','"+EscaparSql(cantidadpartidatarima)+ "','"+EscaparSql(nopedidop)+ "','"+EscaparSql(cajasporpapeleta)+ "','"+
                                        EscaparSql(fechacaducidad)+ "','"+EscaparSql(numerodecaja)+ "','"+EscaparSql(nameimporter)+ "','"+EscaparSql(posicion)+ "','" +EscaparSql(doi) + "','"+ EscaparSql(archivoLEnt.ToString()) + "'," +long.Parse(IDPersona).ToString() + ","+iLinea;

                            // The procedure's first result row decides the status: error "0" is
                            // success, and anything else shows its descripcion text.
                            odataset = oData.GetData(conexion, transaccion);
                            if (odataset.Tables[0].Rows.Count > 0)
                            {
                                if (odataset.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    cFile.SetCellValue(iLinea, colobserv, "Datos Procesados");
                                }
                                else
                                {
                                    cFile.SetCellValue(iLinea, colobserv, "No se Procesaron los Datos: " + odataset.Tables[0].Rows[0]["descripcion"].ToString());
                                    // A refused row does not stop the loop, so every row still
                                    // gets its own status before the file is rejected as a whole.
                                    lblcritico = 1;
                                }
                            }
                            else
                            {
                                // An empty result set is treated as a failure too and blocks order
                                // generation.
                                cFile.SetCellValue(iLinea, colobserv, "No se guardaron los Datos");
                                lblcritico = 1;
                            }
                        }
                    } //fin if (cFile.GetCellValue(iLinea, 1)!=null)
                } //fin del for

                // Order generation runs only when no row was flagged by validation or refused by
                // the per-row procedure.
                if (lblcritico == 0)
                {
                    // Called once per file with the user id and file name, on the same transaction
                    // that holds the rows just written.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp " + long.Parse(IDPersona) + ",'"+ EscaparSql(archivoLEnt.ToString().Trim()) + "'";
                    odataset = oData.GetData(conexion, transaccion);
                    if (odataset.Tables[0].Rows.Count > 0)
                    {
                        if (odataset.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Read before any rollback, because rows written in this transaction
                            // vanish once it is rolled back. Each imp_Consumo text is written to
                            // the sheet row named in imp_lineaExcel.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" +EscaparSql(archivoLEnt.ToString())+ "' and imp_Consumo is not null";
                            DataSet dataset= oData.GetData(conexion, transaccion);
                            if (dataset.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dataRow in dataset.Tables[0].Rows)
                                {
                                    cFile.SetCellValue(int.Parse(dataRow["imp_lineaExcel"].ToString().Trim()), colobserv, dataRow["imp_Consumo"].ToString().Trim());
                                }
                                // Any imp_Consumo value counts as a failure even though the
                                // procedure reported error 0. Control then falls through to the
                                // final return false.
                                transaccion.Rollback();
                                conexion.Close();
                                cFile.SetCellValue(1, colobserv, "No se Genero la entrada");
                                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                            }
                            else
                            {
                                cFile.SetCellValue(1, colobserv, "Se Genero Entrada");
                                // This is the only place the transaction is committed, and the
                                // only in-file path that returns true.
                                transaccion.Commit();
                                conexion.Close();
                                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                                return true;
                            }
                        }
                        else
                        {
                            // Same row-level readback as the success branch, so the log shows
                            // which rows carried a consumption message when generation reported an
                            // error.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(archivoLEnt.ToString()) + "' and imp_Consumo is not null";
                            DataSet dataset = oData.GetData(conexion, transaccion);
                            if (dataset.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dataRow in dataset.Tables[0].Rows)
                                {
                                    cFile.SetCellValue(int.Parse(dataRow["imp_lineaExcel"].ToString().Trim()), colobserv, dataRow["imp_Consumo"].ToString().Trim());
                                }
                                transaccion.Rollback();
                                conexion.Close();
                                cFile.SetCellValue(1, colobserv, "No se Genero la entrada");
                                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                            }
                            else
                            {
                                // With no row-level detail, only the file-level message in row 1
                                // explains the failure.
                                transaccion.Rollback();
                                cFile.SetCellValue(1, colobserv, "No se Genero la entrada");
                                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                                conexion.Close();
                            }
                        }
                    }
                    else
                    {
                        // No result set from the generation procedure is treated as a failure and
                        // rolled back.
                        transaccion.Rollback();
                        cFile.SetCellValue(1, colobserv, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                        conexion.Close();
                    }
                }
                else
                {
                    // The log copy keeps the per-row messages written during the loop; nothing
                    // from this file is kept in the database.
                    cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                    transaccion.Rollback();
                    conexion.Close();
                }

            }
            catch (Exception ex)  // si existe erro
            {
                // Row 1 gets the exception text in the status column and the last assigned SQL
                // statement in the next column. That statement is not necessarily the one that
                // failed, for example when long.Parse threw before a new statement was assigned.
                cFile.SetCellValue(1, colobserv, ex.ToString());
                cFile.SetCellValue(1, (colobserv+1), oData.Sentencia.ToString());

                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                transaccion.Rollback();
                conexion.Close();
                // The log is written a second time to the same path after the connection is
                // closed.
                cFile.Save("c:\\tmp\\log_" + archivoLEnt);
                return false;
            }
            // Every in-file outcome except the commit reaches this return, including the rollbacks
            // after order generation.
            return false;
        }
        else
        {
            // Without an uploaded file nothing is read or written; the empty transaction is rolled
            // back and the method still returns true.
            transaccion.Rollback();
            conexion.Close();
        }
        return true;
    }

}
