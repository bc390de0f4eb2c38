/*
 * Imports an uploaded spreadsheet of inbound-order rows into the database and writes a status for
 * each row back into a copy of the workbook. OrdenDeEntradaArchivoSITIOSATT saves the upload under
 * c:\tmp, refuses a file name already recorded in melvifen_importacioncab, checks two header
 * cells, and sends each complete data row to sp_MELVIFEN_importacionAsn. If every row was
 * accepted, it then calls sp_MELVIFEN_GeneraOrdenEntradaImp to build the entry. All statements go
 * through the shared oData helper on one connection and one transaction, which is committed only
 * when generation succeeds and no staged row carries consumption text; every other outcome rolls
 * back. ValidarFecha separately turns date text in several shapes into a display string.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
#endregion
public partial class clsMELVIFEN_Imp_Ordenentrada : clsMELVIFEN_ClaseBase
{
       /// <summary>
       /// Settable connection/transaction pair exposed through Coneccion and Transaccion; the
       /// import method below opens and ends its own connection and transaction rather than reading
       /// these.
       /// </summary>
       private SqlConnection m_Coneccion = null;
        private SqlTransaction m_Transaccion = null;

        public SqlConnection Coneccion
        {
            get { return m_Coneccion; }
            set { m_Coneccion = value; }
        }

        public SqlTransaction Transaccion
        {
            get { return m_Transaccion; }
            set { m_Transaccion = value; }
        }

    #region 
        private string GUIAMaster   { get; set; }
    #endregion
    private string GUIAHouse        { get; set; }
    
    /// <summary>
    /// Public string property; inside OrdenDeEntradaArchivoSITIOSATT a local XlsFile variable with
    /// the same name hides it, so that method never reads or writes this property.
    /// </summary>
    public string ArchivoLog { get; set; }

    /// <summary>
    /// Backed by m_strServer; the import method builds its connection from its servidorpro
    /// argument, not from this value.
    /// </summary>
    public string Servidor
    {
        get { return m_strServer; }
        set { m_strServer = value; }
    }

    public string ErrorImpOrdenEntrada { get; set; }
   
    /// <summary>
    /// Backed by m_strDataBase; the import method takes the database from its Entidad argument
    /// instead.
    /// </summary>
    public string DataBase
    {
        get { return m_strDataBase; }
        set { m_strDataBase = value; }
    }
    public int AfectaEntrada { get; set; }
    
    /// <summary>
    /// Shared query helper: every statement in the import is assigned to Sentencia and then run
    /// with GetData on the method's connection and transaction, so Sentencia always holds the most
    /// recent statement, which the catch block copies into the log.
    /// </summary>
    private DataAccess oData = new DataAccess();
         private string m_strServer;                // nombre de serivdor(compu)
    private string m_strDataBase;              //  nombre de la db donde se importa(cada cliente tiene su misma db)
    /// <summary>
    /// Connection string built by the import method from the trimmed servidorpro and Entidad
    /// arguments; it is overwritten on each call.
    /// </summary>
    string str_cnx;

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted T-SQL literal, e.g. it's
    /// becomes it''s; null comes back as null, which C# string concatenation then treats as empty
    /// text.
    /// </summary>
    private static string EscaparSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public bool OrdenDeEntradaArchivoSITIOSATT(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt,System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen,string servidorpro)
    {
        // Cell values for the current row, one per spreadsheet column 1 to 41, reassigned on every
        // data row. Required columns that are blank are not reset and keep the previous row's
        // value, but such a row is never sent, so the stale value is not used.
        string str_Clave = "";
        string str_Cantidad = "";
        string str_Costo = "";
        string str_Proveedor = "";
        string str_Guia_Transportista = "";
        string str_Pedido = "";
        string str_Cliente = "";
        string str_Cuenta_Aduanal = "";
        string str_Cuenta_Cliente = "";
        string str_Embarque = "";
        string str_Packing_List = "";
        string str_Otro = "";
        string str_Refcruzado = "";
        string str_Linea = "";
        string str_Estilo = "";
        string str_Color = "";
        string str_Textura = "";
        string str_Talla = "";
        string str_Calidad = "";
        string str_Cantidad_Balanceada = "";
        string str_Cantidad_no_Balanceada = "";
        string str_Unidad = "";
        string str_Cantidad_Caja = "";
        string str_Cantidad_Cuartos = "";
        string str_Pallet = "";
        string str_Lote = "";
        string str_Costeo = "";
        string str_Tipo = "";
        string str_Tarima = "";
        string str_Ubicacion = "";
        string str_Caducidad = "";
        string str_Empaque = "";
        string str_LPN = "";
        string str_SKU = "";
        string str_UPC = "";
        string str_AVolumen = "";
        string str_Embalaje = "";
        string str_Lineai = "";
        string str_Estiloi = "";
        string str_Colori = "";
        string str_Texturai = "";
        DataSet res;
        // Upload folder; the client's file name is appended to it, so the saved copy and the log
        // copy both live directly in c:\tmp.
        string carpeta = "c:\\tmp\\";
        string archivo = "";
        string lote = "";
        // Becomes 1 on any validation or stored-procedure failure and is never set back to 0, so
        // it decides both commit versus rollback and the method's return value.
        int todoOK = 0;
        int val_lote = 0;
        int val_costo = 0;
        int val_proveedor = 0;
        int val_tarima = 0;
        int val_upc = 0;
        int val_ubicacion = 0;
        int val_cantidad = 0;
        // Used as a column index, not a row: each SetCellValue(row, lineaInicial, text) puts its
        // message in column 50 of that row, and the catch block also writes to column 51.
        int lineaInicial = 50;
        // The connection and transaction are opened before the upload is checked, so even the
        // no-file branch must roll back and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.SqlClient.SqlConnection d_Conn;
        System.Data.SqlClient.SqlTransaction  d_Trans;
        d_Conn = new System.Data.SqlClient.SqlConnection(str_cnx);
        d_Conn.Open();
        d_Trans = d_Conn.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            archivo = fuLEnt.FileName;
            carpeta = carpeta + archivo;
            // The upload is written to disk first because the workbook is then opened from that
            // same path.
            fuLEnt.SaveAs(carpeta);
            FlexCel.XlsAdapter.XlsFile ArchivoLog = new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicate check: a file name that already has rows in melvifen_importacioncab is
            // refused. This runs before the try block, so an exception here reaches the caller
            // instead of being written to the log.
            oData.Sentencia = "select * from melvifen_importacioncab with(nolock) where imp_archivo='" + EscaparSql(archivo.ToString().Trim()) + "'";
            System.Data.DataSet RevisaArchivo;
            RevisaArchivo= oData.GetData(d_Conn, d_Trans);
            if(RevisaArchivo.Tables[0].Rows.Count>0)
            {
                // The saved workbook is opened only to stamp the refusal in cell (1, 50) and save
                // it as the log copy; nothing is imported and false is returned.
                ArchivoLog.Open("c:\\tmp\\" + archivo);
                ArchivoLog.SetCellValue(1, lineaInicial, "Anteriormente ya fue procesado este archivo");
                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                d_Trans.Rollback();
                d_Conn.Close();
                return false;
            }
            try
            {
                ArchivoLog.Open("c:\\tmp\\" + archivo);
                // Marks the current row invalid; it is cleared at the start of each row, and only
                // a row that still holds 0 at the end is sent to the database.
                int val_25 = 1;
                // Header check on cell (1, 1); if that cell is empty, GetCellValue gives null,
                // ToString throws, and the catch block logs the exception instead of this message.
                if (ArchivoLog.GetCellValue(1, 1).ToString() != "Clave de Servicio")
                {
                    ArchivoLog.Open("c:\\tmp\\" + archivo);
                    ArchivoLog.SetCellValue(1, lineaInicial, "Archivo con formato incorrecto en la columna 1");
                    ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                    d_Trans.Rollback();
                    d_Conn.Close();
                    return false;
                }
                // Second header check, on column 40 of row 1; both header checks must pass before
                // any data row is read.
                if (ArchivoLog.GetCellValue(1, 40).ToString() != "Serie")
                {
                    ArchivoLog.Open("c:\\tmp\\" + archivo);
                    ArchivoLog.SetCellValue(1, lineaInicial, "Archivo con formato incorrecto en la columna 35");
                    ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                    d_Trans.Rollback();
                    d_Conn.Close();
                    return false;
                }
                // Counts rows with nothing in column 1 since the last data row that had a value in
                // any of columns 26 to 41, the only places it is reset. On the eleventh such row
                // the loop stops, e.g. ten blank rows followed by another blank row end the scan
                // even if data follows further down.
                int Linea2 = 0;
                // Data starts at row 2 under the header; RowCount bounds the scan when no run of
                // eleven blank rows occurs first.
                for (int inicio = 2; inicio <= ArchivoLog.RowCount; inicio++)
                {
                    val_25 = 0;
                    if (ArchivoLog.GetCellValue(inicio, 1) == null)
                    {
                        if (Linea2 == 10)
                        {
                            break;
                        }
                        else
                        {
                            Linea2++;

                        }

                    }
                    else
                    {
                        if (ArchivoLog.GetCellValue(inicio, 1) != null)
                        {
                            str_Clave = ArchivoLog.GetCellValue(inicio, 1).ToString();
                        }
                        else
                        {
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "Es necesario la Clave de Servicio");
                            todoOK = 1;
                            val_25 = 1;

                        }


                        // Optional columns fall back to an empty string, which the stored
                        // procedure then receives as ''.
                        if (ArchivoLog.GetCellValue(inicio, 2) != null)
                        {
                            str_Cantidad = ArchivoLog.GetCellValue(inicio, 2).ToString();
                        }
                        else
                        {
                            str_Cantidad = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 3) != null)
                        {
                            str_Costo = ArchivoLog.GetCellValue(inicio, 3).ToString();
                        }
                        else
                        {
                            str_Costo = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 4) != null)
                        {
                            str_Proveedor = ArchivoLog.GetCellValue(inicio, 4).ToString();
                        }
                        else
                        {
                            str_Proveedor = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 5) != null)
                        {
                            str_Guia_Transportista = ArchivoLog.GetCellValue(inicio, 5).ToString();
                        }
                        else
                        {
                            str_Guia_Transportista = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 6) != null)
                        {
                            str_Pedido = ArchivoLog.GetCellValue(inicio, 6).ToString();
                        }
                        else
                        {
                            // Required column: a blank cell writes a message, marks the whole
                            // import as failed and keeps this row from being sent. All
                            // required-cell messages share the same status cell, so when several
                            // are blank only the last one written remains visible.
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "Es necesario Clave Almacen");
                            todoOK = 1;
                            val_25 = 1;
                        }

                        if (ArchivoLog.GetCellValue(inicio, 7) != null)
                        {
                            str_Cliente = ArchivoLog.GetCellValue(inicio, 7).ToString();
                        }
                        else
                        {
                            str_Cliente = "";
                        }


                        if (ArchivoLog.GetCellValue(inicio, 8) != null)
                        {
                            str_Cuenta_Aduanal = ArchivoLog.GetCellValue(inicio, 8).ToString();
                        }
                        else
                        {
                            str_Cuenta_Aduanal = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 9) != null)
                        {
                            str_Cuenta_Cliente = ArchivoLog.GetCellValue(inicio, 9).ToString();
                        }
                        else
                        {
                            str_Cuenta_Cliente = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 10) != null)
                        {
                            str_Embarque = ArchivoLog.GetCellValue(inicio, 10).ToString();
                        }
                        else
                        {
                            str_Embarque = "";
                        }


                        if (ArchivoLog.GetCellValue(inicio, 11) != null)
                        {
                            str_Packing_List = ArchivoLog.GetCellValue(inicio, 11).ToString();
                        }
                        else
                        {
                            str_Packing_List = "";
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "Es necesario Numero de Packing List");
                            todoOK = 1;
                            val_25 = 1;
                        }

                        if (ArchivoLog.GetCellValue(inicio, 12) != null)
                        {
                            str_Otro = ArchivoLog.GetCellValue(inicio, 12).ToString();
                        }
                        else
                        {
                            str_Otro = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 13) != null)
                        {
                            str_Refcruzado = ArchivoLog.GetCellValue(inicio, 13).ToString();
                        }
                        else
                        {
                            str_Refcruzado = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 14) != null)
                        {
                            str_Linea = ArchivoLog.GetCellValue(inicio, 14).ToString();
                        }
                        else
                        {
                            str_Linea = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 15) != null)
                        {
                            str_Estilo = ArchivoLog.GetCellValue(inicio, 15).ToString();
                        }
                        else
                        {
                            str_Estilo = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 16) != null)
                        {
                            str_Color = ArchivoLog.GetCellValue(inicio, 16).ToString();
                        }
                        else
                        {
                            str_Color = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 17) != null)
                        {
                            str_Textura = ArchivoLog.GetCellValue(inicio, 17).ToString();
                        }
                        else
                        {
                            str_Textura = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 18) != null)
                        {
                            str_Talla = ArchivoLog.GetCellValue(inicio, 18).ToString();
                        }
                        else
                        {
                            str_Talla = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 19) != null)
                        {
                            str_Calidad = ArchivoLog.GetCellValue(inicio, 19).ToString();
                        }
                        else
                        {
                            str_Calidad = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 20) != null)
                        {
                            str_Cantidad_Balanceada = ArchivoLog.GetCellValue(inicio, 20).ToString();
                        }
                        else
                        {
                            str_Cantidad_Balanceada = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 21) != null)
                        {
                            str_Cantidad_no_Balanceada = ArchivoLog.GetCellValue(inicio, 21).ToString();
                        }
                        else
                        {
                            str_Cantidad_no_Balanceada = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 22) != null)
                        {
                            str_Unidad = ArchivoLog.GetCellValue(inicio, 22).ToString();
                        }
                        else
                        {
                            str_Unidad = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 23) != null)
                        {
                            str_Cantidad_Caja = ArchivoLog.GetCellValue(inicio, 23).ToString();
                        }
                        else
                        {
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "Es necesaria la Clave de Producto");
                            todoOK = 1;
                            val_25 = 1;
                        }

                        if (ArchivoLog.GetCellValue(inicio, 24) != null)
                        {
                            str_Cantidad_Cuartos = ArchivoLog.GetCellValue(inicio, 24).ToString();
                        }
                        else
                        {
                            str_Cantidad_Cuartos = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 25) != null)
                        {
                            str_Pallet = ArchivoLog.GetCellValue(inicio, 25).ToString();
                        }
                        else
                        {
                            str_Pallet = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 26) != null)
                        {
                            str_Lote = ArchivoLog.GetCellValue(inicio, 26).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "Es necesario Cantidad de  Entrada en unidad de venta");
                            todoOK = 1;
                            val_25 = 1;

                        }
                        if (ArchivoLog.GetCellValue(inicio, 27) != null)
                        {
                            str_Costeo = ArchivoLog.GetCellValue(inicio, 27).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Costeo = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 28) != null)
                        {
                            str_Tipo = ArchivoLog.GetCellValue(inicio, 28).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Tipo = "";
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "Es necesario pallet");
                            todoOK = 1;
                            val_25 = 1;
                        }
                        if (ArchivoLog.GetCellValue(inicio, 29) != null)
                        {
                            str_Tarima = ArchivoLog.GetCellValue(inicio, 29).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Tarima = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 30) != null)
                        {
                            str_Ubicacion = ArchivoLog.GetCellValue(inicio, 30).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Ubicacion = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 31) != null)
                        {
                            str_Caducidad = ArchivoLog.GetCellValue(inicio, 31).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Caducidad = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 32) != null)
                        {
                            str_Empaque = ArchivoLog.GetCellValue(inicio, 32).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Empaque = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 33) != null)
                        {
                            str_LPN = ArchivoLog.GetCellValue(inicio, 33).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_LPN = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 34) != null)
                        {
                            str_SKU = ArchivoLog.GetCellValue(inicio, 34).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_SKU = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 35) != null)
                        {
                            str_UPC = ArchivoLog.GetCellValue(inicio, 35).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_UPC = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 36) != null)
                        {
                            str_AVolumen = ArchivoLog.GetCellValue(inicio, 36).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            ArchivoLog.SetCellValue(inicio, lineaInicial, "es necesario establecer la Ubicacion ");
                            todoOK = 1;
                            val_25 = 1;
                        }
                        if (ArchivoLog.GetCellValue(inicio, 37) != null)
                        {
                            // Column 37 is treated as a spreadsheet serial day number: SQL Server
                            // adds that many days to the '18991230' base and formats the result
                            // with style 112 as yyyymmdd. Because the target is char(15), the
                            // eight digits come back padded with trailing spaces. A non-numeric
                            // cell makes CAST fail, and the resulting exception lands in the catch
                            // block. The query runs inside the import transaction like every other
                            // statement.
                            oData.Sentencia = "SELECT  convert(char(15),DATEADD (DAY,CAST('" + EscaparSql(ArchivoLog.GetCellValue(inicio, 37).ToString()) + "' AS float),'18991230'),112)";
                            System.Data.DataSet formato;
                            formato = oData.GetData(d_Conn, d_Trans);
                            str_Embalaje = formato.Tables[0].Rows[0][0].ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Embalaje = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 38) != null)
                        {
                            str_Lineai = ArchivoLog.GetCellValue(inicio, 38).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Lineai = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 39) != null)
                        {
                            str_Estiloi = ArchivoLog.GetCellValue(inicio, 39).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Estiloi = "";
                        }
                        if (ArchivoLog.GetCellValue(inicio, 40) != null)
                        {
                            str_Colori = ArchivoLog.GetCellValue(inicio, 40).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Colori = "";
                        }

                        if (ArchivoLog.GetCellValue(inicio, 41) != null)
                        {
                            str_Texturai = ArchivoLog.GetCellValue(inicio, 41).ToString();
                            Linea2 = 0;
                        }
                        else
                        {
                            str_Texturai = "";
                        }

                        // Only rows with every required cell present reach the stored procedure.
                        // Arguments are positional: the quoted cell values in the order listed,
                        // then the file name and IDPersona, and finally the unquoted spreadsheet
                        // row number inicio. This order must match the procedure's parameter list.
                        if (val_25 == 0)
                        {
                            oData.Sentencia = "execute sp_MELVIFEN_importacionAsn '" + EscaparSql(str_Clave) + "','" + EscaparSql(str_Cantidad) + "','" + EscaparSql(str_Costo) + "','" + EscaparSql(str_Proveedor) + "','" + EscaparSql(str_Guia_Transportista) + "','" + EscaparSql(str_Pedido) + "','"
                                + EscaparSql(str_Cliente) + "','" + EscaparSql(str_Cuenta_Aduanal) + "','" + EscaparSql(str_Cuenta_Cliente) + "','" + EscaparSql(str_Embarque) + "','" + EscaparSql(str_Packing_List) + "','" + EscaparSql(str_Otro) + "','"
                                + EscaparSql(str_Linea) + "','" + EscaparSql(str_Estilo) + "','" + EscaparSql(str_Color) + "','" + EscaparSql(str_Textura) + "','" + EscaparSql(str_Talla) + "','" + EscaparSql(str_Calidad) + "','"
                                + EscaparSql(str_Cantidad_Balanceada) + "','" + EscaparSql(str_Cantidad_no_Balanceada) + "','" + EscaparSql(str_Unidad) + "','" + EscaparSql(str_Cantidad_Caja) + "','" + EscaparSql(str_Cantidad_Cuartos) + "','"
                                + EscaparSql(str_Pallet) + "','" + EscaparSql(str_Lote) + "','" + EscaparSql(str_Costeo) + "','" + EscaparSql(str_Tipo) + "','" + EscaparSql(str_Tarima) + "','" + EscaparSql(str_Ubicacion) + "','" + EscaparSql(str_Caducidad) + "','" + EscaparSql(str_Empaque) + "','" + EscaparSql(str_LPN) + "','"
                                + EscaparSql(str_SKU) + "','" + EscaparSql(str_UPC) + "','" + EscaparSql(str_AVolumen) + "','" + EscaparSql(str_Embalaje) + "','" + EscaparSql(str_Lineai) + "','" + EscaparSql(str_Estiloi) + "','" + EscaparSql(str_Colori) + "','" + EscaparSql(str_Texturai) + "','"
                                + EscaparSql(archivo.ToString()) + "','" + EscaparSql(IDPersona.ToString()) + "'," + inicio;

                            res = oData.GetData(d_Conn, d_Trans);
                            if (res.Tables[0].Rows.Count > 0)
                            {
                                if (res.Tables[0].Rows[0]["error"].ToString()=="0")
                                {
                                    ArchivoLog.SetCellValue(inicio, lineaInicial, "Datos Procesados");
                                }
                                else
                                {
                                    ArchivoLog.SetCellValue(inicio, lineaInicial, "No se Procesaron los Datos");
                                    todoOK = 1;
                                }
                            }
                            else
                            {
                                // An empty result set from the procedure is also treated as a
                                // failed row.
                                ArchivoLog.SetCellValue(inicio, lineaInicial, "No se guardaron los Datos");
                                todoOK = 1;
                            }
                        }
                    }
                }

                // Entry generation runs only when every row passed validation and was accepted, so
                // a single bad row blocks the whole file.
                if (todoOK == 0)
                {
                    // Builds the entry from the rows staged under this file name earlier in the
                    // same transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraOrdenEntradaImp '" + EscaparSql(IDPersona) + "','" + EscaparSql(archivo.ToString().Trim()) + "'";
                    res = oData.GetData(d_Conn, d_Trans);

                    if (res.Tables[0].Rows.Count > 0)
                    {
                        if (res.Tables[0].Rows[0]["error"].ToString()=="0")
                        {
                            // Even when generation reports success, any staged row with an
                            // imp_Consumo value aborts the import. Each such value is copied into
                            // the status column of the spreadsheet row number stored in
                            // imp_lineaExcel, and then the transaction is rolled back. The read
                            // sees the uncommitted staged rows because it runs on the same
                            // connection and transaction.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(archivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet res5;
                            res5 = oData.GetData(d_Conn, d_Trans);
                            if (res5.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in res5.Tables[0].Rows)
                                {
                                    // int.Parse throws if imp_lineaExcel does not hold an integer,
                                    // and that exception is handled by the catch block.
                                    ArchivoLog.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), lineaInicial, row["imp_Consumo"].ToString().Trim());
                                }
                                todoOK = 1;
                                d_Trans.Rollback();
                                d_Conn.Close();
                                ArchivoLog.SetCellValue(1, lineaInicial, "No se Genero la entrada");
                                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                            }
                            else
                            {
                                ArchivoLog.SetCellValue(1, lineaInicial, "Se Genero Entrada");
                                d_Trans.Commit();
                                d_Conn.Close();

                                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                            }

                        }
                        else
                        {
                            // Generation reported an error: rows with imp_Consumo text are
                            // annotated the same way as above, then the transaction is rolled
                            // back. Row 1 gets the failure message whether or not any row had such
                            // text.
                            todoOK = 1;
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab with(nolock) where imp_Archivo='" + EscaparSql(archivo.ToString()) + "' and imp_Consumo is not null";
                            System.Data.DataSet res5;
                            res5 = oData.GetData(d_Conn, d_Trans);
                            if (res5.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in res5.Tables[0].Rows)
                                {
                                    ArchivoLog.SetCellValue(int.Parse(row["imp_lineaExcel"].ToString().Trim()), lineaInicial, row["imp_Consumo"].ToString().Trim());
                                }
                                d_Trans.Rollback();
                                d_Conn.Close();
                                ArchivoLog.SetCellValue(1, lineaInicial, "No se Genero la entrada");
                                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                            }
                            else
                            {
                                d_Trans.Rollback();
                                ArchivoLog.SetCellValue(1, lineaInicial, "No se Genero la entrada");
                                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                                d_Conn.Close();
                            }
                            
                        }
                    }
                    else
                    {
                        // A generation call that returns no result row counts as a failure, and
                        // everything staged for the file is rolled back.
                        todoOK = 1;
                        d_Trans.Rollback();
                        ArchivoLog.SetCellValue(1, lineaInicial, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                        d_Conn.Close();
                    }
                }
                else
                {
                    // Rows failed earlier: the saved log carries their per-row messages, and the
                    // rollback discards any rows the procedure had already accepted.
                    ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                    d_Trans.Rollback();
                    d_Conn.Close();
                }

            }
            catch (Exception Evs)
            {
                // Any exception inside the try lands here. The exception text goes to cell (1, 50)
                // and the most recently assigned oData.Sentencia goes to cell (1, 51), which shows
                // the statement being run when a database call failed.
                ArchivoLog.SetCellValue(1, lineaInicial, Evs.ToString());
                ArchivoLog.SetCellValue(1, lineaInicial + 1, oData.Sentencia.ToString());
                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                d_Trans.Rollback();
                d_Conn.Close();
                ArchivoLog.Save("c:\\tmp\\log_" + archivo);
                return false;
            }
        }
        else
        {
            d_Trans.Rollback();
            d_Conn.Close();
        }
        return todoOK == 0;
    }
    
    /// <summary>
    /// Turns date text into a display string, trying these in order: any text DateTime.TryParse
    /// accepts under the current culture; an 8-character yyyyMMdd string; a 14-character string
    /// with year, month and day at positions 0, 4 and 6, hour at 9 and minute at 12 (positions 8
    /// and 11 being separators), shown as dd/MM/yyyy H:mm; and an integer read as a count of days
    /// after the base date set below. Anything else gives an empty string.
    /// </summary>
    public string ValidarFecha(string fecha)
    {
        string txt;
        txt = string.Empty;
        try
        {
            DateTime fecha_dt;
            int fecha_int;
            if (DateTime.TryParse(fecha, out fecha_dt))
            {
                txt = fecha_dt.ToShortDateString();
            }
            else
            {
                DateTime fecha_tmp;
                // Checked before the integer branch, so an eight-digit number is read as yyyyMMdd
                // and never as a day count; an impossible month or day throws and yields the empty
                // string.
                if (fecha.Length == 8)
                {
                    fecha_tmp = new DateTime(Convert.ToInt32(fecha.Substring(0, 4)), Convert.ToInt32(fecha.Substring(4, 2)), Convert.ToInt32(fecha.Substring(6, 2)));
                    txt = fecha_tmp.ToShortDateString();
                }
                else if (fecha.Length == 14)
                {
                    // Seconds are fixed at 0; non-digit text in any of the fixed positions makes
                    // Convert.ToInt32 throw, and the catch returns empty.
                    fecha_tmp = new DateTime(Convert.ToInt32(fecha.Substring(0, 4)), Convert.ToInt32(fecha.Substring(4, 2)), Convert.ToInt32(fecha.Substring(6, 2)), Convert.ToInt32(fecha.Substring(9, 2)), Convert.ToInt32(fecha.Substring(12, 2)), 0);
                    txt = fecha_tmp.ToString("dd/MM/yyyy H:mm");
                }
                else if (int.TryParse(fecha, out fecha_int))
                {
                    // Spreadsheet serial-day convention: the count is added to this base, so 0
                    // gives the base date itself and 1 the day after; negative counts move
                    // backwards.
                    fecha_tmp = new DateTime(1899, 12, 30);
                    fecha_tmp = fecha_tmp.AddDays(fecha_int);
                    txt = fecha_tmp.ToShortDateString();
                }
                else
                {
                    txt = string.Empty;
                }
            }
        }
        catch (Exception exc)
        {
            string t;
            t = exc.Message;
            txt = string.Empty;
        }

        return txt;
    }
}
