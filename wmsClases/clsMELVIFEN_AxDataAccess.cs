using System;
using System.Data;
using AxaptaCOMConnector;

/// <summary>
///     Acceso a Axapta (Dynamics AX) por su conector COM: abre y cierra la sesion de la empresa y hace las
///     llamadas a las clases de AX (AXNET_DAO, DMS2AX) que usan las clases de compras, gastos y proveedores.
///     Deriva de clsMELVIFEN_ClaseBase para que sus hijas tambien consulten la base de datos de WMS.
/// </summary>
public class clsMELVIFEN_AxDataAccess : clsMELVIFEN_ClaseBase
{
    #region Atributos

    protected Axapta2Class axConnector;
    protected IAxaptaObject qRun;
    protected IAxaptaRecord venTableBuffer;
    private string mstrErrorAx = "";

    #endregion

    #region Propiedades

    /// <summary>
    ///     Mensaje del ultimo error de Axapta.
    /// </summary>
    public string ErrorAx
    {
        get { return mstrErrorAx; }
        set { mstrErrorAx = value; }
    }

    #endregion

    #region Clases

    /// <summary>
    ///     Datos para abrir la sesion de Axapta: la empresa (cuenta de AX) y si la sesion se queda abierta
    ///     para varias llamadas.
    /// </summary>
    public class csLogin
    {
        public csLogin(string Empresa, bool MantenerSesion)
        {
            this.Empresa = Empresa;
            this.MantenerSesion = MantenerSesion;
        }

        public string Empresa { get; set; }

        public bool MantenerSesion { get; set; }
    }

    /// <summary>
    ///     Renglon de la tabla de proveedores de Axapta (VendTable) que regresa AXNET_DAO.getListVendTable.
    /// </summary>
    public class getListVendTable
    {
        public string AccountNum { get; set; }

        public string Name { get; set; }

        public int ProvType { get; set; }

        public int Archivos { get; set; }

        public string RFC { get; set; }
    }

    #endregion

    #region Sesion

    /// <summary>
    /// If Logon throws, the connector is still returned and the message stays in ErrorAx, so
    /// callers must not treat a non-null result as an open session.
    /// </summary>
    public Axapta2Class Login(csLogin Datos)
    {
        Axapta2Class loConector = new Axapta2Class();

        try
        {
            loConector.Logon("", "", Datos.Empresa, "", "", "");
        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }

        return loConector;
    }

    public void DisposeAXConection(ref Axapta2Class Conector)
    {
        if (Conector != null)
        {
            try
            {
                // The reference is set to null even when Logoff throws, so the caller's field
                // never keeps a closed or broken connector.
                Conector.Logoff();
            }
            catch (Exception ex)
            {
                ErrorAx = ex.Message;
            }
        }

        Conector = null;
    }

    #endregion

    #region Gastos y solicitudes de deposito

    /// <summary>
    ///     Da de alta una solicitud de deposito en la tabla de AX indicada; regresa el RecId del registro o 0.
    /// </summary>
    public int guardaSolicitudDeposito(string Clase, string Metodo, string Tabla, string[] Campos, string[] Valores)
    {
        return EjecutaAlta(Clase, Metodo, Tabla, Campos, Valores, null, null);
    }

    /// <summary>
    ///     Da de alta el cabecero de un comprobante de gastos con las horas de llegada y salida; regresa el
    ///     RecId del registro o 0.
    /// </summary>
    public int GuardaGasto(string Clase, string Metodo, string Tabla, string[] Campos, string[] Valores, string HoraLlegada, string HoraSalida)
    {
        return EjecutaAlta(Clase, Metodo, Tabla, Campos, Valores, HoraLlegada, HoraSalida);
    }

    /// <summary>
    ///     Actualiza un renglon del comprobante de gastos; regresa el RecId del renglon o 0.
    /// </summary>
    public int ActualizaDetalleGasto(string Folio, DateTime Fecha_Doc, string Importe, string AxConceptoGasto, string AxTaxGroup, int RecID)
    {
        int liRecId = 0;

        // Each call opens its own session and closes it in finally; the shared axConnector field
        // is overwritten on every call.
        axConnector = Login(new csLogin("", false));
        try
        {
            // The slash in this format becomes the current culture's date separator.
            object loResultado = axConnector.CallStaticClassMethod("DMS2AX", "UpdateCompGtosLine", Folio, Fecha_Doc.ToString("dd/MM/yyyy"), Importe, AxConceptoGasto, AxTaxGroup, RecID);
            // A null or non-numeric result leaves liRecId at 0, which callers read as a failed
            // update.
            int.TryParse(Convert.ToString(loResultado), out liRecId);
        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }
        finally
        {
            DisposeAXConection(ref axConnector);
        }

        return liRecId;
    }

    private int EjecutaAlta(string Clase, string Metodo, string Tabla, string[] Campos, string[] Valores, string HoraLlegada, string HoraSalida)
    {
        int liRecId = 0;

        axConnector = Login(new csLogin("", false));
        try
        {
            // Fields and values travel as two pipe-joined strings that are matched by position, so
            // Campos and Valores must have the same order and length, e.g. {"A","B"} becomes
            // "A|B".
            object loResultado = axConnector.CallStaticClassMethod(Clase, Metodo, Tabla, string.Join("|", Campos), string.Join("|", Valores), HoraLlegada, HoraSalida);
            int.TryParse(Convert.ToString(loResultado), out liRecId);
        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }
        finally
        {
            DisposeAXConection(ref axConnector);
        }

        return liRecId;
    }

    #endregion

    #region Catalogos de AX

    /// <summary>
    ///     Conceptos de gasto de AX: columnas AccountNum e ItemId.
    /// </summary>
    public DataSet obtieneConceptos()
    {
        return ConsultaAX("DMS2AX", "getListConceptosGasto", "AccountNum", "ItemId");
    }

    /// <summary>
    ///     Proveedores de AX: columnas AccountNum y Name.
    /// </summary>
    public DataSet obtieneProveedores()
    {
        return ConsultaAX("AXNET_DAO", "getListVendTable", "AccountNum", "Name");
    }

    private DataSet ConsultaAX(string Clase, string Metodo, params string[] Columnas)
    {
        DataSet ldsResultado = new DataSet();
        // The table is named after the AX method, and its columns must match AX field names,
        // because each one is read by name from the record.
        DataTable ldtTabla = ldsResultado.Tables.Add(Metodo);
        object loParametro = null;

        foreach (string lsColumna in Columnas)
        {
            ldtTabla.Columns.Add(lsColumna);
        }

        axConnector = Login(new csLogin("", false));
        try
        {
            // The COM calls take a fixed six arguments, so unused ones are passed as null.
            qRun = (IAxaptaObject)axConnector.CallStaticClassMethod(Clase, Metodo, loParametro, loParametro, loParametro, loParametro, loParametro, loParametro);
            while (Convert.ToBoolean(qRun.Call("next", loParametro, loParametro, loParametro, loParametro, loParametro, loParametro)))
            {
                // getNo 1 takes the record of the query's first data source on each row.
                venTableBuffer = (IAxaptaRecord)qRun.Call("getNo", 1, loParametro, loParametro, loParametro, loParametro, loParametro);
                DataRow ldrFila = ldtTabla.NewRow();
                foreach (string lsColumna in Columnas)
                {
                    ldrFila[lsColumna] = Convert.ToString(venTableBuffer.get_field(lsColumna));
                }
                ldtTabla.Rows.Add(ldrFila);
            }
        }
        catch (Exception ex)
        {
            // Rows read before the error stay in the returned DataSet.
            ErrorAx = ex.Message;
        }
        finally
        {
            qRun = null;
            venTableBuffer = null;
            DisposeAXConection(ref axConnector);
        }

        // The result is also kept in Resultado for the caller.
        Resultado = ldsResultado;

        return ldsResultado;
    }

    #endregion
}
