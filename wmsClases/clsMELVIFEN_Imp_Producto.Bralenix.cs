/*
 * Imports products from an uploaded Excel workbook into the database through the stored procedure
 * sp_MELVIFEN_ImportacionProducto, using one connection and one transaction for the whole file.
 * importaProductoBralenix saves the upload under c:\tmp\, rejects a file name already recorded in
 * melvifen_importacionProducto and checks the header cell. It then sends each data row to the
 * procedure in mode 0 and, only if every row was accepted, calls mode 1 once to process them
 * together. Status text goes into column 40 of the workbook, which is saved as a log_ copy beside
 * the upload, so the sheet itself serves as the error report. The transaction is committed only
 * when mode 1 succeeds and no staged row carries an impP_Consumo message; every other path rolls
 * back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{
    private System.Data.SqlClient.SqlConnection m_Coneccion;
    private System.Data.SqlClient.SqlTransaction m_Transaccion;
    /// <summary>
    /// Shared data-access helper. Each SQL text is placed in its Sentencia property and run by
    /// GetData on the connection and transaction passed in. importaProductoBralenix reuses it for
    /// every statement, so after a failure Sentencia still holds the last statement that was
    /// attempted, and the catch block writes that text into the log.
    /// </summary>
    private DataAccess oData = new DataAccess();
    ClsUtilities oUtl = new ClsUtilities();
    /// <summary>
    /// importaProductoBralenix declares its own local oTran and cnn with the same roles, so inside
    /// that method these names refer to the locals.
    /// </summary>
    private System.Data.IDbTransaction oTran;   
    private System.Data.IDbConnection odbConnection;
    private FlexCel.XlsAdapter.XlsFile flxlPartidas;
    string m_strSQL = "";
    string m_strServer = "";
    string m_strDataBase = "";
    string m_strSentencia = "";

    /// <summary>
    /// Connection string built by importaProductoBralenix from the server and entity it is given.
    /// Because it is a field, it keeps the last value built by this instance after the call
    /// returns.
    /// </summary>
    string str_cnx = "";
    
    /// <summary>
    /// Per-product fields named like the spreadsheet columns. importaProductoBralenix reads each
    /// row into its own ImpP_ locals rather than into these fields.
    /// </summary>
    string ProductoFamilia = "";
    string Fabricante = "";
    string Pais = "";
    string ProductoTipo = "";
    string Marca = "";
    string UnidadMedida = "";
    string EntidadNegocio = "";
    string ProductoPresentacion = "";
    string ProductoComportamiento = "";
    string MaterialPeligroso = "";
    string ClaveProducto = "";
    string ClaveProducto2 = "";
    string Descripcion = "";
    string ContenidoPorUnidad = "";
    string ContenidoPorPallet = "";
    string ContenidoPorCaja = "";
    string Color = "";
    string PesoNeto = "";
    string PesoBruto = "";
    string Coleccion = "";
    string SubColeccion = "";
    string Grupo = "";
    string SubGrupo = "";
    string Temporada = "";
    string Modelo = "";
    string Alto = "";
    string Largo = "";
    string Ancho = "";
    string UPC = "";
    string UPCUnidad = "";
    string Costounitario = "";
    string EAN = "";
    string SKU = "";

    string valorDinero = "";
    string conceptoDinero = "";
    string moneda = "";

    string clienteGrupo;
    string clienteGrupoValor;
    int log = 0;
    /// <summary>
    /// importaProductoBralenix declares a local proce that hides this field, so the import's
    /// failure flag never touches it.
    /// </summary>
    int proce = 0;

    string fileName = "";
    DataSet dsImp = new DataSet();
    /// <summary>
    /// importaProductoBralenix declares a local savePath with the same starting value and appends
    /// the file name to that local. Because the local starts again from c:\tmp\ on each call, the
    /// path does not grow from one call to the next.
    /// </summary>
    string savePath = @"c:\tmp\";

    string m_Server_MapPath;
    AjaxControlToolkit.AsyncFileUpload m_fuLent;
    DataSet m_ds;
    Page m_oPagina;
    string m_Almacen;
    string m_ServidorPro;
    string m_NombreArchivo;
    string m_ValidaColumnaExcel;
    int m_ErrorCelda;

    #region "Propiedades"



    /// <summary>
    /// importaProductoBralenix takes a parameter with this same name, so inside that method the
    /// name refers to the parameter and not to this property.
    /// </summary>
    public string Server_MapPath
    {
        get { return m_Server_MapPath; }
        set { m_Server_MapPath = value; }
    }



    public AjaxControlToolkit.AsyncFileUpload fuLent
    {
        get { return m_fuLent; }
        set { m_fuLent = value; }
    }

    public DataSet ds
    {
        get { return m_ds; }
        set { m_ds = value; }
    }

    /// <summary>
    /// As with Server_MapPath, importaProductoBralenix has a parameter named oPagina that hides
    /// this property inside the method.
    /// </summary>
    public Page oPagina
    {
        get { return m_oPagina; }
        set { m_oPagina = value; }
    }

    public string Almacen
    {
        get { return m_Almacen; }
        set { m_Almacen = value; }
    }

    public string ServidorPro
    {
        get { return m_ServidorPro; }
        set { m_ServidorPro = value; }
    }

    public string NombreArchivo
    {
        get { return m_NombreArchivo; }
        set { m_NombreArchivo = value; }
    }

    public string ValidaColumnaExcel
    {
        get { return m_ValidaColumnaExcel; }
        set { m_ValidaColumnaExcel = value; }
    }
    

    public int ErrorCelda
    {
        get { return m_ErrorCelda; }
        set { m_ErrorCelda = value; }
    }

    



    #endregion

    /// <summary>
    /// Makes a value safe to place between single quotes in SQL text by doubling each quote, and
    /// turns null into an empty string. For example, it's becomes it''s, so the statement sees one
    /// literal quote instead of the end of the string.
    /// </summary>
    private static string EscaparSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    /// <summary>
    /// Runs the whole import for one uploaded file and returns true only when the transaction is
    /// committed. It returns false on every other path: no file, a duplicate file name, a bad
    /// header, any row failure, a procedure error, staged error messages, or an exception inside
    /// the try block. Entidad and servidorpro choose the database. IDPersona is passed to the
    /// procedure with each call. The Server_MapPath, oPagina, id_entidad and almacen parameters are
    /// not read by the body.
    /// </summary>
    public bool importaProductoBralenix(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
            {
                // One local per spreadsheet column. For each row, every optional column is
                // assigned again, to the cell text or to an empty string, so a value from the
                // previous row never leaks into the next call.
                string ImpP_ProductoFamilia = "";
                string ImpP_Fabricante = "";
                string ImpP_Pais = "";
                string ImpP_ProductoTipo = "";
                string ImpP_Marca = "";
                string ImpP_UnidadMedida = "";
                string ImpP_EntidadNegocio = "";
                string ImpP_ProductoPresentacion = "";
                string ImpP_ProductoComportamiento = "";
                string ImpP_MaterialPeligroso = "";
                string ImpP_ClaveProducto = "";
                string ImpP_ClaveProducto2 = "";
                string ImpP_Descripcion = "";
                string ImpP_ContenidoPorUnidad = "";
                string ImpP_ContenidoPorPallet = "";
                string ImpP_ContenidoPorCaja = "";
                string ImpP_Color = "";
                string ImpP_PesoNeto = "";
                string ImpP_PesoBruto = "";
                string ImpP_Coleccion = "";
                string ImpP_SubColeccion = "";
                string ImpP_Grupo = "";
                string ImpP_SubGrupo = "";
                string ImpP_Temporada = "";
                string ImpP_Modelo = "";
                string ImpP_Alto = "";
                string ImpP_Largo = "";
                string ImpP_Ancho = "";
                string ImpP_UPC = "";
                string ImpP_UPCUnidad = "";
                string ImpP_CostoUnitario = "";
                string ImpP_EAN = "";
                string ImpP_SKU = "";
                string ImpP_ValorDinero = "";
                string ImpP_ConceptoDinero = "";
                string ImpP_Moneda = "";
                string ImpP_ClienteGrupo = "";
                string ImpP_ClienteGrupoValor = "";
                // error marks the current row as unusable. The local proce becomes 1 as soon as
                // any row fails, and only proce == 0 lets the final mode 1 call run.
                int error = 0;
                bool exito = false;
                int proce = 0;
                DataSet dsDatos = new DataSet();
                string savePath = @"c:\tmp\";

                        // Trim is called on both arguments, so a null server or entity throws
                        // here, before any connection or transaction exists.
                        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
                        System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(str_cnx);
                        // The connection and transaction are opened before the upload is checked,
                        // so even the no-file branch at the end must roll back and close.
                        cnn.Open();
                        System.Data.IDbTransaction oTran = cnn.BeginTransaction();

                        if (fuLEnt.HasFile)
                        {
                            // GetFileName keeps only the last path segment of the name the browser
                            // sent. For example, a name with folders in front of prod.xlsx becomes
                            // just prod.xlsx, and savePath becomes c:\tmp\prod.xlsx.
                            string fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
                            savePath += fileName;

                            fuLEnt.SaveAs(savePath);
                            // The true argument allows Save to overwrite an existing file, which
                            // matters because every outcome writes to the same log_ name and the
                            // catch block saves twice.
                            XlsFile Flexcel= new XlsFile (true);

                            //Validar si el archivo fue cargado anteriormente
                            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                            // Counts rows already stored for this file name in the import table.
                            // The query runs inside the new transaction, and it matches on the
                            // name only, not on the file's contents.
                            DataSet cont = oData.GetData(cnn, oTran);

                            // A count above zero means the name was seen before. The uploaded copy
                            // is opened only to write the message in row 1, column 40, and is then
                            // saved as the log_ copy before the method returns false.
                            if (int.Parse(cont.Tables[0].Rows[0]["Count"].ToString()) > 0)
                            {
                                Flexcel.Open("c:\\tmp\\" + fileName);
                                Flexcel.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                                Flexcel.Save("c:\\tmp\\log_" + fileName);
                                oTran.Rollback();
                                cnn.Close();
                                return false;
                                        
                            }

                            
                            // From here on, any exception is caught below: the message and the
                            // last SQL are written into the log, the transaction is rolled back,
                            // and the method returns false.
                            try
                            {
                                // Cell A1 must be exactly the text Clave Producto. If A1 is empty,
                                // GetCellValue returns null and ToString throws, which also ends
                                // in the catch block.
                                Flexcel.Open("c:\\tmp\\" + fileName);

                                //valida si la primer columna tiene formato correcto
                                if (Flexcel.GetCellValue(1, 1).ToString() != "Clave Producto")
                                {
                                    Flexcel.Open("c:\\tmp\\" + fileName);
                                    Flexcel.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                                    Flexcel.Save("c:\\tmp\\log_" + fileName);
                                    oTran.Rollback();
                                    cnn.Close();
                                    return false;
                                }
                                else
                                {
                                    // Row 1 is the header, so data starts at row 2 and runs to
                                    // RowCount, the last row FlexCel reports as used on the sheet.
                                    for (int i = 2; i <= Flexcel.RowCount; i++)
                                    {

                                        // Reset for each row. Only the required-key check sets it,
                                        // and that check also leaves the loop.
                                        error = 0;
                                        // Column 1, the product key, is required. If a cell is
                                        // blank, the loop stops at that row, marks proce so that
                                        // nothing is committed, and leaves later rows unread. Rows
                                        // before it have already been staged, and the rollback
                                        // discards them.
                                        if (Flexcel.GetCellValue(i, 1) != null)
                                        {
                                            ImpP_ClaveProducto = Flexcel.GetCellValue(i, 1).ToString();
                                        }
                                        else
                                        {
                                            Flexcel.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                                            proce = 1;
                                            error = 1;
                                            break;
                                        }

                                        // Columns 2 to 36 are optional. A null cell becomes an
                                        // empty string, and any other cell is turned into text
                                        // with ToString, so numeric cells are formatted using the
                                        // current culture. Columns 37 to 39 are not read, and
                                        // column 40 is kept for the status messages written back
                                        // into the sheet.
                                        if (Flexcel.GetCellValue(i, 2) != null)
                                        {
                                            ImpP_ClaveProducto2 = Flexcel.GetCellValue(i, 2).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ClaveProducto2 = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 3) != null)
                                        {
                                            ImpP_Descripcion = Flexcel.GetCellValue(i, 3).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Descripcion = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 4) != null)
                                        {
                                            ImpP_MaterialPeligroso = Flexcel.GetCellValue(i, 4).ToString();
                                        }
                                        else
                                        {
                                            ImpP_MaterialPeligroso = "";
                                        }
                
                                        if (Flexcel.GetCellValue(i, 5) != null)
                                        {
                                            ImpP_Pais = Flexcel.GetCellValue(i, 5).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Pais = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 6) != null)
                                        {
                                            ImpP_ProductoFamilia = Flexcel.GetCellValue(i, 6).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ProductoFamilia = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 7) != null)
                                        {
                                            ImpP_ProductoTipo = Flexcel.GetCellValue(i, 7).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ProductoTipo = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 8) != null)
                                        {
                                            ImpP_Fabricante = Flexcel.GetCellValue(i, 8).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Fabricante = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 9) != null)
                                        {
                                            ImpP_Marca = Flexcel.GetCellValue(i, 9).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Marca = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 10) != null)
                                        {
                                            ImpP_ProductoPresentacion = Flexcel.GetCellValue(i, 10).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ProductoPresentacion = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 11) != null)
                                        {
                                            ImpP_ProductoComportamiento = Flexcel.GetCellValue(i, 11).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ProductoComportamiento = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 12) != null)
                                        {
                                            ImpP_EntidadNegocio = Flexcel.GetCellValue(i, 12).ToString();
                                        }
                                        else
                                        {
                                            ImpP_EntidadNegocio = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 13) != null)
                                        {
                                            ImpP_UnidadMedida = Flexcel.GetCellValue(i, 13).ToString();
                                        }
                                        else
                                        {
                                            ImpP_UnidadMedida = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 14) != null)
                                        {
                                            ImpP_ContenidoPorUnidad = Flexcel.GetCellValue(i, 14).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ContenidoPorUnidad = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 15) != null)
                                        {
                                            ImpP_ContenidoPorPallet = Flexcel.GetCellValue(i, 15).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ContenidoPorPallet = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 16) != null)
                                        {
                                            ImpP_ContenidoPorCaja = Flexcel.GetCellValue(i, 16).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ContenidoPorCaja = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 17) != null)
                                        {
                                            ImpP_PesoNeto = Flexcel.GetCellValue(i, 17).ToString();
                                        }
                                        else
                                        {
                                            ImpP_PesoNeto = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 18) != null)
                                        {
                                            ImpP_PesoBruto = Flexcel.GetCellValue(i, 18).ToString();
                                        }
                                        else
                                        {
                                            ImpP_PesoBruto = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 19) != null)
                                        {
                                            ImpP_Coleccion = Flexcel.GetCellValue(i, 19).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Coleccion = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 20) != null)
                                        {
                                            ImpP_SubColeccion = Flexcel.GetCellValue(i, 20).ToString();
                                        }
                                        else
                                        {
                                            ImpP_SubColeccion = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 21) != null)
                                        {
                                            ImpP_Grupo = Flexcel.GetCellValue(i, 21).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Grupo = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 22) != null)
                                        {
                                            ImpP_SubGrupo = Flexcel.GetCellValue(i, 22).ToString();
                                        }
                                        else
                                        {
                                            ImpP_SubGrupo = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 23) != null)
                                        {
                                            ImpP_Temporada = Flexcel.GetCellValue(i, 23).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Temporada = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 24) != null)
                                        {
                                            ImpP_Modelo = Flexcel.GetCellValue(i, 24).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Modelo = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 25) != null)
                                        {
                                            ImpP_Color = Flexcel.GetCellValue(i, 25).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Color = "";
                                        }

                                        // The sheet gives the dimensions in the order width (26),
                                        // length (27), height (28). The procedure call passes them
                                        // in the reverse order Alto, Largo, Ancho, so moving a
                                        // column means changing both places.
                                        if (Flexcel.GetCellValue(i, 26) != null)
                                        {
                                            ImpP_Ancho = Flexcel.GetCellValue(i, 26).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Ancho = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 27) != null)
                                        {
                                            ImpP_Largo = Flexcel.GetCellValue(i, 27).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Largo = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 28) != null)
                                        {
                                            ImpP_Alto = Flexcel.GetCellValue(i, 28).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Alto = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 29) != null)
                                        {
                                            ImpP_UPC = Flexcel.GetCellValue(i, 29).ToString();
                                        }
                                        else
                                        {
                                            ImpP_UPC = "";
                                        }

                                        // Columns 30 to 36 hold the money value, its concept, EAN,
                                        // SKU, currency, client group and client group value. The
                                        // procedure call sends these in a different order from the
                                        // sheet.
                                        if (Flexcel.GetCellValue(i, 30) != null)
                                        {
                                            ImpP_ValorDinero = Flexcel.GetCellValue(i, 30).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ValorDinero = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 31) != null)
                                        {
                                            ImpP_ConceptoDinero = Flexcel.GetCellValue(i, 31).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ConceptoDinero = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 32) != null)
                                        {
                                            ImpP_EAN = Flexcel.GetCellValue(i, 32).ToString();
                                        }
                                        else
                                        {
                                            ImpP_EAN = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 33) != null)
                                        {
                                            ImpP_SKU = Flexcel.GetCellValue(i, 33).ToString();
                                        }
                                        else
                                        {
                                            ImpP_SKU = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 34) != null)
                                        {
                                            ImpP_Moneda = Flexcel.GetCellValue(i, 34).ToString();
                                        }
                                        else
                                        {
                                            ImpP_Moneda = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 35) != null)
                                        {
                                            ImpP_ClienteGrupo = Flexcel.GetCellValue(i, 35).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ClienteGrupo = "";
                                        }

                                        if (Flexcel.GetCellValue(i, 36) != null)
                                        {
                                            ImpP_ClienteGrupoValor = Flexcel.GetCellValue(i, 36).ToString();
                                        }
                                        else
                                        {
                                            ImpP_ClienteGrupoValor = "";
                                        }


                                         // This is always 0 when reached, because the only place
                                         // that sets error also breaks out of the loop.
                                         if (error == 0)
                                        {
                                            // Builds a positional mode 0 call. The arguments are
                                            // 0, the file name, IDPersona, then 38 quoted values,
                                            // then the row number: 42 arguments in all. The order
                                            // must match the procedure's parameter list. Each
                                            // value is trimmed and then quote-escaped. For
                                            // example, the call begins execute
                                            // sp_MELVIFEN_ImportacionProducto
                                            // 0,'prod.xlsx','7','F1',...
                                            oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 0,'" + EscaparSql(fileName.ToString().Trim()) + "','" + EscaparSql(IDPersona) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ProductoFamilia.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Fabricante.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Pais.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ProductoTipo.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Marca.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_UnidadMedida.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_EntidadNegocio.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ProductoPresentacion.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ProductoComportamiento.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_MaterialPeligroso.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ClaveProducto.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ClaveProducto2.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Descripcion.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ContenidoPorUnidad.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ContenidoPorPallet.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ContenidoPorCaja.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Color.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_PesoNeto.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_PesoBruto.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Coleccion.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_SubColeccion.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Grupo.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_SubGrupo.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Temporada.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Modelo.Trim()) + "','";
                                            // Height, length and width are sent here as Alto,
                                            // Largo, Ancho, the reverse of their sheet columns 28,
                                            // 27, 26.
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Alto.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Largo.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Ancho.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_UPC.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_UPCUnidad.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_CostoUnitario.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_EAN.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_SKU.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ValorDinero.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ConceptoDinero.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_Moneda.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ClienteGrupo.Trim()) + "','";
                                            oData.Sentencia = oData.Sentencia + EscaparSql(ImpP_ClienteGrupoValor.Trim()) + "','";
                                            // Passes the sheet row i as the last argument, so a
                                            // staged row can be tied back to its line. The error
                                            // pass below writes messages at the row given by
                                            // impP_lineaExcel.
                                            oData.Sentencia = oData.Sentencia + i + "'";

                                                // Runs inside the same transaction as everything
                                                // else, so nothing staged here is visible to others
                                                // or kept unless the commit below is reached.
                                                dsDatos = oData.GetData(cnn, oTran);

                                                if (dsDatos.Tables[0].Rows.Count > 0)
                                                {
                                                    // The procedure reports each row through an error
                                                    // column in the first result row, where the text 0
                                                    // means accepted. Any other value marks the row in
                                                    // column 40 and sets proce, but the loop continues,
                                                    // so every row still receives a status note.
                                                    if (dsDatos.Tables[0].Rows[0]["error"].ToString() == "0")
                                                    {
                                                            Flexcel.SetCellValue(i, 40, "Datos Procesados");
                                                    }
                                                    else
                                                    {
                                                        Flexcel.SetCellValue(i, 40, "No se Procesaron los Datos");
                                                        proce = 1;

                                                    }
                                                }
                                                else
                                                {
                                                    // An empty result set is also treated as a failed
                                                    // row.
                                                    Flexcel.SetCellValue(i, 40, "No se guardaron los Datos");
                                                    proce = 1;
                                                }

                                            
                                        }
                                    }

                                    //Si todo salio bien consume el sp para procesar todo al mismo tiempo
                                    if (proce == 0)
                                    {
                                        // Reached only when every row was accepted. Mode 1 is
                                        // called with just the file name and person and processes
                                        // all staged rows for this file in one call.
                                        oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 1,'" + EscaparSql(fileName.ToString().Trim()) + "','" + EscaparSql(IDPersona) + "'";

                                        // Runs in the same transaction, so the mode 1 procedure
                                        // sees the rows staged by the mode 0 calls even though
                                        // they are not committed.
                                        dsDatos = oData.GetData(cnn, oTran);

                                        if (dsDatos.Tables[0].Rows.Count > 0)
                                        {
                                            // Even when mode 1 reports 0, individual staged rows
                                            // can still carry a message in impP_Consumo. Any such
                                            // message blocks the commit.
                                            if (dsDatos.Tables[0].Rows[0]["error"].ToString() == "0")
                                            {

                                                //revisa si algun registro tiene errores
                                                oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscaparSql(fileName.ToString()) + "' and impP_Consumo is not null";
                                                // Selects only the staged rows of this file that
                                                // have a message. Running inside the transaction, it
                                                // sees the messages written by the mode 1 call
                                                // before anything is committed.
                                                DataSet errors = oData.GetData(cnn, oTran);

                                                // At least one message means failure. Each message
                                                // is copied to column 40 of the sheet row named by
                                                // impP_lineaExcel, and the whole import is then
                                                // rolled back.
                                                if (errors.Tables[0].Rows.Count > 0)
                                                {
                                                    //muestra los errores
                                                    foreach (DataRow dr in errors.Tables[0].Rows)
                                                    {
                                                        // int.Parse requires impP_lineaExcel to hold a plain
                                                        // integer. Otherwise the exception goes to the catch
                                                        // block.
                                                        Flexcel.SetCellValue(int.Parse(dr["impP_lineaExcel"].ToString().Trim()), 40, dr["impP_Consumo"].ToString().Trim());
                                                    }

                                                    //no se guardaron los datos
                                                    oTran.Rollback();
                                                    // The connection is closed before the workbook is
                                                    // saved. The log is written only to disk with
                                                    // FlexCel, so saving does not need the database.
                                                    cnn.Close();
                                                    Flexcel.SetCellValue(1, 40, "No se generaron los productos");
                                                    Flexcel.Save("c:\\tmp\\log_" + fileName);
                                                }
                                                else
                                                {
                                                    // The only successful path: mode 1 reported 0 and no
                                                    // staged row carries a message.
                                                    Flexcel.SetCellValue(1, 40, "Se generaron los productos");
                                                    // This commit is the only place the import becomes
                                                    // permanent, and exito is set only right after it,
                                                    // so a true return always means the commit ran.
                                                    oTran.Commit();
                                                    exito = true;
                                                    cnn.Close();
                                                    // After a commit, the log_ copy holds Datos
                                                    // Procesados on each data row and the success
                                                    // message in row 1.
                                                    Flexcel.Save("c:\\tmp\\log_" + fileName);
                                                }

                                            }
                                            else
                                            {
                                                //revisa si algun registro tiene errores

                                                oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscaparSql(fileName.ToString()) + "' and impP_Consumo is not null";
                                                // When mode 1 itself reports an error, the same
                                                // per-row message pass runs, so the user still sees
                                                // which lines caused the failure.
                                                DataSet errors = oData.GetData(cnn, oTran);

                                                if (errors.Tables[0].Rows.Count > 0)
                                                {
                                                    //muestra los errores

                                                    foreach (DataRow dr in errors.Tables[0].Rows)
                                                    {
                                                        // Same placement rule as the success branch: each
                                                        // message goes to column 40 of its impP_lineaExcel
                                                        // row.
                                                        Flexcel.SetCellValue(int.Parse(dr["impP_lineaExcel"].ToString().Trim()), 40, dr["impP_Consumo"].ToString().Trim());
                                                    }

                                                    //no se guardaron los datos
                                                    oTran.Rollback();
                                                    cnn.Close();
                                                    Flexcel.SetCellValue(1, 40, "No se generaron los productos");
                                                    Flexcel.Save("c:\\tmp\\log_" + fileName);

                                                }
                                                else
                                                {
                                                    // If the procedure reports an error but leaves no
                                                    // row messages, the log shows only the general
                                                    // failure text in row 1.
                                                    oTran.Rollback();
                                                    Flexcel.SetCellValue(1, 40, "No se generaron los productos");
                                                    Flexcel.Save("c:\\tmp\\log_" + fileName);
                                                    cnn.Close();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Mode 1 returned no rows, so its result cannot be
                                            // judged. This is treated as a failure, the log names
                                            // the procedure, and the transaction is rolled back.
                                            oTran.Rollback();
                                            Flexcel.SetCellValue(1, 40, "Error al correr el sp_MELVIFEN_ImportacionProducto");
                                            Flexcel.Save("c:\\tmp\\log_" + fileName);
                                            cnn.Close();
                                        }

                                    }
                                    else
                                    {
                                        // At least one row failed during staging, so mode 1 never
                                        // ran. The log keeps the notes already written per row,
                                        // and the rollback discards every row staged from this
                                        // file.
                                        Flexcel.Save("c:\\tmp\\log_" + fileName);
                                        oTran.Rollback();
                                        cnn.Close();
                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                // Row 1, column 40 receives the full exception text. Column 41
                                // receives the last SQL placed in oData.Sentencia, which points to
                                // the statement that was running if the failure came from the
                                // database.
                                Flexcel.SetCellValue(1, 40, ex.ToString());
                                Flexcel.SetCellValue(1, 41, oData.Sentencia.ToString());
                                Flexcel.Save("c:\\tmp\\log_" + fileName);
                                oTran.Rollback();
                                cnn.Close();
                                // The same log file is saved again after the rollback and close.
                                // The overwrite permission set when the XlsFile was created allows
                                // the second save.
                                Flexcel.Save("c:\\tmp\\log_" + fileName);

                                return false;
                            }

                        }
                        else
                        {
                            // No file was uploaded. The transaction opened at the start holds no
                            // work, but it is still rolled back and the connection closed, and
                            // exito is still false.
                            oTran.Rollback();
                            cnn.Close();
                        }
                        
                        // True only after the commit in the success branch. Every branch that does
                        // not return false earlier reaches this line with exito left false.
                        return exito;

    }


}
