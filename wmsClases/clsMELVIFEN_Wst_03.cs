/*
 * Collects response records in a DataSet with one table. Callers set the public properties, call
 * InsertaEnListado to append a row built from their current values, and read the whole set with
 * ToDataSet. The constructor builds the table, so it exists before any insert.
 */
using System;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Wst_03
/// </summary>
public class clsMELVIFEN_Wst_03
{
    private DataSet bAi_Wst_03;
    private string bAi_UUID;
    private int bAi_ID_Estatus;
    private string bAi_Transaccion;
    private DateTime bAi_FechaRecepcion;
    private DateTime bAi_FechaRespuesta;
    private string bAi_Mensaje;
    private string bAi_Referencia;

    /// <summary>
    /// Builds the table right away, because DataTable03 and InsertaEnListado assume it exists.
    /// </summary>
    public clsMELVIFEN_Wst_03()
    {
        generaEstructuraWst_03();
    }

    /// <summary>
    /// Creates a fresh DataSet with one seven-column table. Column names must match those written
    /// in InsertaEnListado, or dr["..."] throws there and the insert returns false.
    /// </summary>
    private void generaEstructuraWst_03()
    {
        Wst_03 = new DataSet();

        // TABLA 01
        DataTable dt01 = new DataTable();
        dt01.Columns.Add(new DataColumn("UUID",typeof(string)));
        dt01.Columns.Add(new DataColumn("ID_Estatus", typeof(int)));
        dt01.Columns.Add(new DataColumn("Transaccion", typeof(string)));
        dt01.Columns.Add(new DataColumn("FechaRecepcion", typeof(DateTime)));
        dt01.Columns.Add(new DataColumn("FechaRespuesta", typeof(DateTime)));
        dt01.Columns.Add(new DataColumn("Mensaje", typeof(string)));
        dt01.Columns.Add(new DataColumn("Referencia", typeof(string)));
        Wst_03.Tables.Add(dt01);
    }

    /// <summary>
    /// Copies the current property values into a new row. The properties are not cleared, so each
    /// later call adds another row from whatever values are set at that moment. A null UUID,
    /// Transaccion, Mensaje or Referencia makes Trim throw, which the catch turns into false with
    /// no row added. A FechaRespuesta never set is stored as DateTime.MinValue.
    /// </summary>
    public Boolean InsertaEnListado()
    {
        try
        {
            DataRow dr = DataTable03.NewRow();
            dr["UUID"] = UUID.Trim();
            dr["ID_Estatus"] = ID_Estatus;
            dr["Transaccion"] = Transaccion.Trim();
            dr["FechaRecepcion"] = FechaRecepcion;
            dr["FechaRespuesta"] = FechaRespuesta;
            dr["Mensaje"] = Mensaje.Trim();
            dr["Referencia"] = Referencia.Trim();
            DataTable03.Rows.Add(dr);
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the DataSet held in the field itself, so rows added later also appear in a set
    /// already handed out.
    /// </summary>
    public DataSet ToDataSet()
    {
        return Wst_03;
    }

    #region propiedades

    private DataSet Wst_03
    {
        get { return bAi_Wst_03; }
        set { bAi_Wst_03 = value; }
    }

    /// <summary>
    /// Uses the last table, which is the one built by generaEstructuraWst_03.
    /// </summary>
    private DataTable DataTable03
    {
        get { return Wst_03.Tables[Wst_03.Tables.Count - 1]; }
    }

    public string UUID
    {
        get { return bAi_UUID; }
        set { bAi_UUID = value; }
    }

    public int ID_Estatus
    {
        get { return bAi_ID_Estatus; }
        set { bAi_ID_Estatus = value; }
    }

    public string Transaccion
    {
        get { return bAi_Transaccion; }
        set { bAi_Transaccion = value; }
    }

    public System.DateTime FechaRecepcion
    {
        get { return bAi_FechaRecepcion; }
        set { bAi_FechaRecepcion = value; }
    }

    public System.DateTime FechaRespuesta
    {
        get { return bAi_FechaRespuesta; }
        set { bAi_FechaRespuesta = value; }
    }

    public string Mensaje
    {
        get { return bAi_Mensaje; }
        set { bAi_Mensaje = value; }
    }

    public string Referencia
    {
        get { return bAi_Referencia; }
        set { bAi_Referencia = value; }
    }

    #endregion propiedades

}
