/*
 * Builds ZPL labels and a packing list from stored-procedure rows and sends each one as raw text
 * to the printer named in Impresora. Callers set the properties first, mainly BasedeDatos, Bulto,
 * material, factura, ticket, ID_Incidencia, cantidad and Impresora. Then they call one of the
 * public Emite methods. Several public entry points share one private builder per label kind. Each
 * builder queries through Consulta, uses the returned rows, appends ZPL commands to a
 * StringBuilder and passes the whole text to RawPrinterHelper.SendStringToPrinter. Query errors,
 * empty results and printer failures come back as a message string rather than an exception.
 */
using System;
using System.Data;
using System.Text;

/// <summary>
///     Etiquetas (ZPL) de bultos, productos, pedimentos, EAN y packing list: lee de la base de datos lo que
///     muestra cada etiqueta y la manda a la impresora indicada. Devuelve el texto del resultado.
/// </summary>
public class clsMELVIFEN_Etiqueta
{
    /// <summary>
    /// One DataAccess instance is reused for every query; Consulta overwrites its DataBase and
    /// Sentencia on each call.
    /// </summary>
    private DataAccess oData = new DataAccess();

    private string m_BasedeDatos = "";
    private string m_Bulto = "";
    private string m_cantidad = "";
    private string m_Impresora = "";
    private string m_material = "";
    private string m_TipoEti = "";
    private string m_factura = "";
    private string m_ticket = "";
    private string m_ID_Incidencia = "";

    public clsMELVIFEN_Etiqueta()
    {
    }

    #region Propiedades

    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }

    public string Bulto
    {
        get { return m_Bulto; }
        set { m_Bulto = value; }
    }

    public string cantidad
    {
        get { return m_cantidad; }
        set { m_cantidad = value; }
    }

    public string Impresora
    {
        get { return m_Impresora; }
        set { m_Impresora = value; }
    }

    public string material
    {
        get { return m_material; }
        set { m_material = value; }
    }

    public string TipoEti
    {
        get { return m_TipoEti; }
        set { m_TipoEti = value; }
    }

    public string factura
    {
        get { return m_factura; }
        set { m_factura = value; }
    }

    public string ticket
    {
        get { return m_ticket; }
        set { m_ticket = value; }
    }

    public string ID_Incidencia
    {
        get { return m_ID_Incidencia; }
        set { m_ID_Incidencia = value; }
    }

    #endregion

    #region Etiquetas de bulto

    /// <summary>
    /// These four entry points print the same box label; only TipoEti, shown in the header line,
    /// changes what is printed.
    /// </summary>
    public string EmiteEtiquetaTalraNoBulto()
    {
        return EmiteEtiquetaBulto();
    }

    public string EmiteEtiquetaMeldevexBulto()
    {
        return EmiteEtiquetaBulto();
    }

    public string EmiteEtiquetaTalraNoBulto_Amazon()
    {
        return EmiteEtiquetaBulto();
    }

    public string EmiteEtiquetaTalraNoBulto_Amazon_Prueba()
    {
        return EmiteEtiquetaBulto();
    }

    /// <summary>
    /// Only the first row of the result is printed; a query exception or an empty result returns a
    /// message and nothing is sent.
    /// </summary>
    private string EmiteEtiquetaBulto()
    {
        DataTable dt;
        try
        {
            dt = Consulta("EXEC sp_MELVIFEN_EtiquetaBulto @Bulto = " + Texto(Bulto));
        }
        catch (Exception ex)
        {
            return "Error al consultar el bulto " + Bulto + ": " + ex.Message;
        }

        if (dt.Rows.Count == 0)
        {
            return "No existe el bulto " + Bulto + ".";
        }

        DataRow dr = dt.Rows[0];
        StringBuilder zpl = new StringBuilder();
        // ^XA opens the label format and ^CI28 selects UTF-8, so accented text from the database
        // prints as sent.
        zpl.Append("^XA^CI28\n");
        zpl.Append("^FO40,30^A0N,40,40^FD" + BasedeDatos + " " + TipoEti + "^FS\n");
        zpl.Append("^FO40,85^A0N,30,30^FDTicket: " + dr["ID_Incidencia"] + "  Factura: " + dr["Oen_Factura"] + "^FS\n");
        zpl.Append("^FO40,125^A0N,30,30^FDPO: " + dr["Oed_PO"] + "  Productos: " + dr["Productos"] + "  Piezas: " + dr["Piezas"] + "^FS\n");
        // ^BC prints a Code 128 barcode of the carton, 100 dots high, with its readable text
        // below.
        zpl.Append("^FO40,175^BCN,100,Y,N,N^FD" + dr["Oed_Carton"] + "^FS\n");
        // ^PQ sets how many copies the printer makes of this one format, and ^XZ closes it.
        zpl.Append("^PQ" + Copias() + "^XZ\n");

        if (!RawPrinterHelper.SendStringToPrinter(Impresora, zpl.ToString()))
        {
            return "No se pudo enviar la etiqueta del bulto " + Bulto + " a la impresora " + Impresora + ".";
        }

        return "Etiqueta del bulto " + Bulto + " enviada a la impresora " + Impresora + ".";
    }

    #endregion

    #region Etiquetas de producto

    public string EmiteEtiquetaAlataModaProducto()
    {
        return EmiteEtiquetaProducto();
    }

    public string EmiteEtiquetaAlataModaProducto_Amazon()
    {
        return EmiteEtiquetaProducto();
    }

    public string EmiteEtiquetaMeldevexProducto()
    {
        return EmiteEtiquetaProducto();
    }

    private string EmiteEtiquetaProducto()
    {
        DataTable dt;
        try
        {
            // The product is looked up inside the given box, so an empty result means the pair
            // does not match.
            dt = Consulta("EXEC sp_MELVIFEN_EtiquetaProducto @ClaveProducto = " + Texto(material) + ", @Bulto = " + Texto(Bulto));
        }
        catch (Exception ex)
        {
            return "Error al consultar el producto " + material + ": " + ex.Message;
        }

        if (dt.Rows.Count == 0)
        {
            return "El producto " + material + " no está en el bulto " + Bulto + ".";
        }

        DataRow dr = dt.Rows[0];
        StringBuilder zpl = new StringBuilder();
        zpl.Append("^XA^CI28\n");
        zpl.Append("^FO40,30^A0N,35,35^FD" + dr["Prd_ClaveProducto"] + " " + TipoEti + "^FS\n");
        zpl.Append("^FO40,75^A0N,28,28^FD" + dr["Prd_Descripcion"] + "^FS\n");
        zpl.Append("^FO40,115^A0N,28,28^FDBulto: " + dr["Oed_Carton"] + "^FS\n");
        // ^BE prints the product's EAN-13 barcode.
        zpl.Append("^FO40,160^BEN,100,Y,N^FD" + dr["Prd_EAN"] + "^FS\n");
        zpl.Append("^PQ" + Copias() + "^XZ\n");

        if (!RawPrinterHelper.SendStringToPrinter(Impresora, zpl.ToString()))
        {
            return "No se pudo enviar la etiqueta del producto " + material + " a la impresora " + Impresora + ".";
        }

        // The count is recomputed from cantidad; for example, cantidad "3" reports 3 labels, and
        // "" reports 1.
        return "Se enviaron " + Copias() + " etiquetas del producto " + material + " a la impresora " + Impresora + ".";
    }

    #endregion

    #region Etiquetas de pedimento

    public string EmiteEtiquetaPedimento()
    {
        // Looks up by box only; factura and product key go as empty strings.
        return EmiteEtiquetaPedimento(Bulto, "", "");
    }

    /// <summary>
    ///     El servicio deja la clave del producto en Bulto.
    /// </summary>
    public string EmiteEtiquetaPedimento_ProductoAepto()
    {
        // Passes an empty box, the invoice, and Bulto in the product-key position.
        return EmiteEtiquetaPedimento("", factura, Bulto);
    }

    public string EmiteEtiquetaPedimento_FacturaAepto()
    {
        // Looks up by box and invoice, with an empty product key.
        return EmiteEtiquetaPedimento(Bulto, factura, "");
    }

    private string EmiteEtiquetaPedimento(string sBulto, string sFactura, string sClaveProducto)
    {
        DataTable dt;
        try
        {
            dt = Consulta("EXEC sp_MELVIFEN_EtiquetaPedimento @Bulto = " + Texto(sBulto) + ", @Factura = " + Texto(sFactura) + ", @ClaveProducto = " + Texto(sClaveProducto));
        }
        catch (Exception ex)
        {
            return "Error al consultar el pedimento de " + Bulto + ": " + ex.Message;
        }

        if (dt.Rows.Count == 0)
        {
            return "No se encontró el pedimento de " + Bulto + " " + factura + ".";
        }

        DataRow dr = dt.Rows[0];
        StringBuilder zpl = new StringBuilder();
        zpl.Append("^XA^CI28\n");
        zpl.Append("^FO40,30^A0N,40,40^FDPedimento: " + dr["Oed_Pedimento"] + "^FS\n");
        // Fecha prints a DateTime column as dd/MM/yyyy and any other value with ToString.
        zpl.Append("^FO40,85^A0N,30,30^FDFecha: " + Fecha(dr["Oed_PedimentoFecha"]) + "  Aduana: " + dr["Oed_PedimentoAduana"] + "^FS\n");
        zpl.Append("^FO40,125^A0N,30,30^FDTicket: " + dr["ID_Incidencia"] + "  Factura: " + dr["Oen_Factura"] + "^FS\n");
        zpl.Append("^FO40,165^A0N,30,30^FDBulto: " + dr["Oed_Carton"] + "  Producto: " + dr["Prd_ClaveProducto"] + "^FS\n");
        zpl.Append("^FO40,210^BCN,100,Y,N,N^FD" + dr["Oed_Pedimento"] + "^FS\n");
        zpl.Append("^PQ" + Copias() + "^XZ\n");

        if (!RawPrinterHelper.SendStringToPrinter(Impresora, zpl.ToString()))
        {
            return "No se pudo enviar la etiqueta del pedimento " + dr["Oed_Pedimento"] + " a la impresora " + Impresora + ".";
        }

        return "Etiqueta del pedimento " + dr["Oed_Pedimento"] + " enviada a la impresora " + Impresora + ".";
    }

    #endregion

    #region Packing list

    /// <summary>
    ///     Packing list del bulto del ticket, en la impresora de packing list de la cuenta.
    /// </summary>
    public string EmitePlPH()
    {
        DataTable dt;
        try
        {
            dt = Consulta("EXEC sp_MELVIFEN_PackingListPH @ID_Incidencia = " + Texto(ticket) + ", @Bulto = " + Texto(Bulto));
        }
        catch (Exception ex)
        {
            return "Error al consultar el packing list del ticket " + ticket + ": " + ex.Message;
        }

        if (dt.Rows.Count == 0)
        {
            return "No hay partidas del ticket " + ticket + " en el bulto " + Bulto + ".";
        }

        // A blank Impresora is filled from the first row, and the value stays on the object for
        // later calls.
        if (Impresora.Trim().Length == 0)
        {
            Impresora = dt.Rows[0]["Impresora"].ToString().Trim();
        }

        StringBuilder zpl = new StringBuilder();
        // renglon is the y position in dots. For example, with two rows, the title is at 30, the
        // box line at 80, the items at 120 and 160, and the total at 210.
        int renglon = 30;
        int piezas = 0;
        zpl.Append("^XA^CI28\n");
        zpl.Append("^FO40," + renglon + "^A0N,40,40^FDPacking List  Ticket: " + ticket + "^FS\n");
        renglon += 50;
        zpl.Append("^FO40," + renglon + "^A0N,30,30^FDBulto: " + Bulto + "  Factura: " + dt.Rows[0]["Oen_Factura"] + "^FS\n");
        foreach (DataRow dr in dt.Rows)
        {
            renglon += 40;
            zpl.Append("^FO40," + renglon + "^A0N,28,28^FD" + dr["Prd_ClaveProducto"] + "  " + dr["Prd_Descripcion"] + "  " + dr["Cantidad"] + "^FS\n");
            // Cantidad must convert to int. An exception here is not caught and leaves the method.
            piezas += Convert.ToInt32(dr["Cantidad"]);
        }
        renglon += 50;
        zpl.Append("^FO40," + renglon + "^A0N,30,30^FDTotal de piezas: " + piezas + "^FS\n");
        // There is no ^PQ, so the printer makes one copy of the list.
        zpl.Append("^XZ\n");

        if (!RawPrinterHelper.SendStringToPrinter(Impresora, zpl.ToString()))
        {
            return "No se pudo enviar el packing list del ticket " + ticket + " a la impresora " + Impresora + ".";
        }

        return "Packing list del ticket " + ticket + ", bulto " + Bulto + " (" + dt.Rows.Count + " partidas, " + piezas + " piezas) enviado a la impresora " + Impresora + ".";
    }

    #endregion

    #region Etiquetas EAN

    /// <summary>
    ///     Una etiqueta EAN por pieza de cada producto del ticket (ID_Incidencia).
    /// </summary>
    public string EmiteEtiquetaEan()
    {
        DataTable dt;
        try
        {
            dt = Consulta("EXEC sp_MELVIFEN_EtiquetaEan @ID_Incidencia = " + Texto(ID_Incidencia));
        }
        catch (Exception ex)
        {
            return "Error al consultar el ticket " + ID_Incidencia + ": " + ex.Message;
        }

        if (dt.Rows.Count == 0)
        {
            return "El ticket " + ID_Incidencia + " no tiene productos con EAN.";
        }

        // Each row becomes its own ^XA…^XZ format, and all of them go to the printer in a single
        // send.
        StringBuilder zpl = new StringBuilder();
        int etiquetas = 0;
        foreach (DataRow dr in dt.Rows)
        {
            zpl.Append("^XA^CI28\n");
            zpl.Append("^FO40,30^A0N,30,30^FD" + dr["Prd_ClaveProducto"] + "^FS\n");
            zpl.Append("^FO40,70^A0N,25,25^FD" + dr["Prd_Descripcion"] + "^FS\n");
            zpl.Append("^FO40,110^BEN,100,Y,N^FD" + dr["Prd_EAN"] + "^FS\n");
            // The copy count comes from each row's Cantidad, not from the cantidad property.
            zpl.Append("^PQ" + dr["Cantidad"] + "^XZ\n");
            // Sums the printed labels; for example, rows with Cantidad 2 and 3 give 5.
            etiquetas += Convert.ToInt32(dr["Cantidad"]);
        }

        if (!RawPrinterHelper.SendStringToPrinter(Impresora, zpl.ToString()))
        {
            return "No se pudieron enviar las etiquetas EAN del ticket " + ID_Incidencia + " a la impresora " + Impresora + ".";
        }

        return "Se enviaron " + etiquetas + " etiquetas EAN del ticket " + ID_Incidencia + " a la impresora " + Impresora + ".";
    }

    #endregion

    #region Generales

    /// <summary>
    /// Returns the first table of the result set; errors from GetData propagate to the calling
    /// method's catch.
    /// </summary>
    private DataTable Consulta(string sentencia)
    {
        DataSet ds = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = sentencia;
        oData.GetData(ref ds);
        return ds.Tables[0];
    }

    private static string Texto(string valor)
    {
        // Wraps the value in quotes for the SQL text after trimming it and doubling single quotes:
        // null gives '' and O'Neil gives 'O''Neil'.
        return "'" + (valor ?? "").Trim().Replace("'", "''") + "'";
    }

    private int Copias()
    {
        int copias;
        // A non-numeric, empty, zero or negative cantidad falls back to 1 copy; "5" gives 5.
        if (!int.TryParse(cantidad, out copias) || copias < 1)
        {
            copias = 1;
        }
        return copias;
    }

    private static string Fecha(object valor)
    {
        // Any non-date value uses ToString, so DBNull prints as an empty string.
        return valor is DateTime ? ((DateTime)valor).ToString("dd/MM/yyyy") : valor.ToString();
    }

    #endregion
}
