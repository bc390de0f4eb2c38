/*
 * Sends one part, built from the values set on an instance, to the parts service and records the
 * outcome in a database log. Callers fill the public properties first, then call Crear or
 * Actualizar. Each method copies the properties into a single Parte and sends it in a one-element
 * array through PartesClient.CatalogoPartes with the matching Action. It then runs a stored
 * procedure once for each validation error returned, or once with result "0" when there are none.
 * Both methods return "0" on success or the text of the last error reported by the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELVIFEN.wmsClases;
using MELVIFEN.wmsClases.WCFPartes;

public class WSClasificacionWMSaSIR
{

    /// <summary>
    /// String fields start empty and numbers start at 0, so a property the caller never sets is
    /// sent and logged as "" or 0 rather than null.
    /// </summary>
    private string m_sCliente = "";
    private string m_sReferencia = "";
    private string m_sFactura = "";
    private int m_nPartida = 0;
    private string m_sParte = "";
    private string m_sDescripcionAA = "";
    private int m_nIdPaisOriDest01 = 0;
    private int m_nIdPaisCompVend01 = 0;
    private string m_sFraccion = "";
    private string m_sObservaciones = "";
    private string m_sNomUVA = "";

    /// <summary>
    /// Both lists start empty so Crear and Actualizar can call ToArray on them without a prior set.
    /// Crear sends only the exotic keys; Actualizar sends both lists.
    /// </summary>
    private List<int> lListaClaveExotico1 = new List<int>();
    private List<FacturaPartes> lListafacturapartes1 = new List<FacturaPartes>();

    /// <summary>
    /// Several of these fields start with fixed non-zero values, such as 34, 3, 1173 and 1. Those
    /// values go into every Parte unless the caller sets the matching property first.
    /// </summary>
    private bool m_bExotico = false;
    private int m_nIdUMT10 = 34;
    private string m_sDescripcionFactura = "";
    private bool m_bSubModelo = false;
    private string m_sPartePadre = "";
    private byte m_nTipoExotico = 3;
    private int m_nIdUsuarioEd = 1173;
    private int m_nIdMetodoVal101 = 1;
    private byte m_nTipoOperacion = 3;

    public string sCliente
    {
        get
        {
            return m_sCliente;
        }
        set
        {
            m_sCliente = value;
        }
    }

    public string sReferencia
    {
        get
        {
            return m_sReferencia;
        }
        set
        {
            m_sReferencia = value;
        }
    }

    public string sFactura
    {
        get
        {
            return m_sFactura;
        }
        set
        {
            m_sFactura = value;
        }
    }

    public string sParte
    {
        get
        {
            return m_sParte;
        }
        set
        {
            m_sParte = value;
        }
    }

    public string sDescripcionAA
    {
        get
        {
            return m_sDescripcionAA;
        }
        set
        {
            m_sDescripcionAA = value;
        }
    }

    public int nIdPaisOriDest01
    {
        get
        {
            return m_nIdPaisOriDest01;
        }
        set
        {
            m_nIdPaisOriDest01 = value;
        }
    }

    public int nPartida
    {
        get
        {
            return m_nPartida;
        }
        set
        {
            m_nPartida = value;
        }
    }

    public int nIdPaisCompVend01
    {
        get
        {
            return m_nIdPaisCompVend01;
        }
        set
        {
            m_nIdPaisCompVend01 = value;
        }
    }

    public string sFraccion
    {
        get
        {
            return m_sFraccion;
        }
        set
        {
            m_sFraccion = value;
        }
    }

    public string sObservaciones
    {
        get
        {
            return m_sObservaciones;
        }
        set
        {
            m_sObservaciones = value;
        }
    }

    public string sNomUVA
    {
        get
        {
            return m_sNomUVA;
        }
        set
        {
            m_sNomUVA = value;
        }
    }

    /// <summary>
    /// The setter stores the caller's list itself, so later changes the caller makes to that list
    /// show up in the next Crear or Actualizar.
    /// </summary>
    public List<int> ListaClaveExotico1
    {
        get
        {
            return lListaClaveExotico1;
        }
        set
        {
            lListaClaveExotico1 = value;
        }
    }

    public List<FacturaPartes> Listafacturapartes1
    {
        get
        {
            return lListafacturapartes1;
        }
        set
        {
            lListafacturapartes1 = value;
        }
    }

    public bool bExotico
    {
        get
        {
            return m_bExotico;
        }
        set
        {
            m_bExotico = value;
        }
    }

    public int nIdUMT10
    {
        get
        {
            return m_nIdUMT10;
        }
        set
        {
            m_nIdUMT10 = value;
        }
    }

    public string sDescripcionFactura
    {
        get
        {
            return m_sDescripcionFactura;
        }
        set
        {
            m_sDescripcionFactura = value;
        }
    }

    public bool bSubModelo
    {
        get
        {
            return m_bSubModelo;
        }
        set
        {
            m_bSubModelo = value;
        }
    }

    public string sPartePadre
    {
        get
        {
            return m_sPartePadre;
        }
        set
        {
            m_sPartePadre = value;
        }
    }

    public byte nTipoExotico
    {
        get
        {
            return m_nTipoExotico;
        }
        set
        {
            m_nTipoExotico = value;
        }
    }

    public int nIdUsuarioEd
    {
        get
        {
            return m_nIdUsuarioEd;
        }
        set
        {
            m_nIdUsuarioEd = value;
        }
    }

    public int nIdMetodoVal101
    {
        get
        {
            return m_nIdMetodoVal101;
        }
        set
        {
            m_nIdMetodoVal101 = value;
        }
    }

    public byte nTipoOperacion
    {
        get
        {
            return m_nTipoOperacion;
        }
        set
        {
            m_nTipoOperacion = value;
        }
    }

    /// <summary>
    /// Doubles each single quote so the value stays inside the quoted literal it is concatenated
    /// into; for example, O'Neil becomes O''Neil. A null input returns null, and string
    /// concatenation turns that into empty text between the quotes.
    /// </summary>
    private static string EscaparSql(string sValor)
    {
        if (sValor == null)
        {
            return null;
        }
        return sValor.Replace("'", "''");
    }

    /// <summary>
    /// Builds the Parte from the current properties, asks the service to create it and logs the
    /// result. Returns "0" when the service reports no validation errors, otherwise the sError of
    /// the last error in the array.
    /// </summary>
    public string Crear()
    {
        string sResultadoGuardar = "0";

        List<Parte> lstPartes = new List<Parte>();

        Parte p = new Parte();

        List<ErrorValidacionPartes> lstErrores = new List<ErrorValidacionPartes>();

        // The client is the only entry in the client-part relation, so each call links the part to
        // exactly one client.
        string[] lstRelacionPartes = { sCliente };

        p.bExotico = bExotico;

        p.nIdUMT10 = m_nIdUMT10;

        p.sDescripcionFactura = sDescripcionFactura;

        p.bSubModelo = bSubModelo;
        p.sPartePadre = sPartePadre;

        p.nTipoExotico = nTipoExotico;
        // ToArray copies the list, so changes to ListaClaveExotico1 after this line do not reach
        // the request.
        p.LstClavesExotico = ListaClaveExotico1.ToArray();

        p.nIdMetodoVal101 = nIdMetodoVal101;

        p.nTipoOperacion = nTipoOperacion;
        p.lstRelacClienteParte = lstRelacionPartes;

        p.sParte = sParte;

        p.sDescripcionAA = sDescripcionAA;

        p.nIdPaisOriDest01 = nIdPaisOriDest01;
        p.nIdPaisCompVend01 = nIdPaisCompVend01;
        p.sFraccion = sFraccion;
        p.sObservaciones = sObservaciones;
        p.sNomUVA = sNomUVA;

        p.nIdUsuarioEd = nIdUsuarioEd;

        // The service takes an array of parts; here it always holds exactly one element.
        lstPartes.Add(p);
        Parte[] ParteCatalogo = lstPartes.ToArray();

        PartesClient proxyPartes = new PartesClient();

        string sResultadoWS = "";

        //Inicializar el DataAccess

        string sCompania;

        sCompania = "FH_ADUANA_PANTACO";  

        // The using block disposes the client even if the call throws. Close is also called as
        // soon as the response arrives, so the channel is already closed while the logging
        // statements run.
        using (PartesClient oObjetoWCf = new PartesClient())
        {
            IdentificadoresParte ip;
            ErrorValidacionPartes[] erroresvalidacion;

            // Blocks until the service answers. The code below treats an empty error array as
            // success.
            erroresvalidacion = oObjetoWCf.CatalogoPartes(ParteCatalogo, MELVIFEN.wmsClases.WCFPartes.Action.Crear, out ip);
            oObjetoWCf.Close();

            DataAccess oData = new DataAccess();
            DataSet ds = new DataSet();

            // The database is chosen once and reused for every statement executed below.
            oData.DataBase = sCompania;

            // One log row is written for each validation error. For example, if the service
            // returns two errors with sError "A" and "B", the procedure runs twice, once with 'A'
            // and once with 'B'. The method then returns "B", because each pass overwrites
            // sResultadoWS.
            if (erroresvalidacion.Length > 0)
            {
                foreach (ErrorValidacionPartes s in erroresvalidacion)
                {
                    // Each text value goes through EscaparSql before it is placed between quotes.
                    // The numeric ids and nPartida are added without escaping, yet every argument
                    // is passed as a quoted string. 'Crear' is the method name recorded with the
                    // result.
                    oData.Sentencia = " EXECUTE sp_MELVIFEN_Wst_07R  @wst07_Cliente = '" + EscaparSql(sCliente) +
                                "',  @wst07_Parte = '" + EscaparSql(p.sParte) + "',  @wst07_DescripcionAA = '" + EscaparSql(p.sDescripcionAA) +
                                "',  @ID_PaisOriDest01 = '" + p.nIdPaisOriDest01 + "',  @ID_PaisCompVend01 = '" + p.nIdPaisCompVend01 +
                                "',  @wst07_Fraccion = '" + EscaparSql(p.sFraccion) + "',  @wst07_Observaciones = '" + EscaparSql(p.sObservaciones) +
                                "',  @wst07_NomUVA = '" + EscaparSql(p.sNomUVA) + "',  @ID_Persona = '" + p.nIdUsuarioEd +
                                "',  @wst07_MetodoWS = 'Crear',  @wst07_ResultadoWS = '" + EscaparSql(s.sError) +
                                "',  @wst07_Referencia = '" + EscaparSql(p.sReferencia) + "',  @wst07_Factura = '" + EscaparSql(sFactura) + "',  @wst07_Partida = '" + nPartida.ToString() + "' ";
                    oData.GetData(ref ds);

                    sResultadoWS = s.sError;
                }
            }
            else
            {
                // Same statement as in the error loop, but with the result set to 0; the char '0'
                // concatenated into the string yields the text 0.
                oData.Sentencia = " EXECUTE sp_MELVIFEN_Wst_07R  @wst07_Cliente = '" + EscaparSql(sCliente) +
                                "',  @wst07_Parte = '" + EscaparSql(p.sParte) + "',  @wst07_DescripcionAA = '" + EscaparSql(p.sDescripcionAA) +
                                "',  @ID_PaisOriDest01 = '" + p.nIdPaisOriDest01 + "',  @ID_PaisCompVend01 = '" + p.nIdPaisCompVend01 +
                                "',  @wst07_Fraccion = '" + EscaparSql(p.sFraccion) + "',  @wst07_Observaciones = '" + EscaparSql(p.sObservaciones) +
                                "',  @wst07_NomUVA = '" + EscaparSql(p.sNomUVA) + "',  @ID_Persona = '" + p.nIdUsuarioEd +
                                "',  @wst07_MetodoWS = 'Crear',  @wst07_ResultadoWS = '" + '0' +
                                "',  @wst07_Referencia = '" + EscaparSql(p.sReferencia) + "',  @wst07_Factura = '" + EscaparSql(sFactura) + "',  @wst07_Partida = '" + nPartida.ToString() + "' ";
                oData.GetData(ref ds);

                sResultadoWS = "0";
            }
        }


        // By this point sResultadoWS holds "0" or an error text, because one of the two branches
        // above always assigns it.
        sResultadoGuardar = sResultadoWS;

        return sResultadoGuardar;
    }//Crear

    /// <summary>
    /// Follows the same flow as Crear, but with Action.Actualizar and 'Actualizar' as the logged
    /// method name. The Parte also carries invoice-part data and, when all three invoice values are
    /// given, the reference.
    /// </summary>
    public string Actualizar()
    {
        string sResultadoGuardar = "0";


        Parte p = new Parte();        

        List<Parte> lstPartes = new List<Parte>();

        List<ErrorValidacionPartes> lstErrores = new List<ErrorValidacionPartes>();

        ErrorValidacionPartes[] erroresvalidacion = lstErrores.ToArray();

        IdentificadoresParte ip = new IdentificadoresParte();

        List<FacturaPartes> lstfacturaPartes = new List<FacturaPartes>();
        FacturaPartes fPartidas = new FacturaPartes();

        string[] lstRelacionPartes = { sCliente };

        p.bExotico = bExotico;

        p.nIdUMT10 = m_nIdUMT10;

        p.sDescripcionFactura = sDescripcionFactura;

        p.bSubModelo = bSubModelo;
        p.sPartePadre = sPartePadre;

        p.nTipoExotico = nTipoExotico;
        p.LstClavesExotico = ListaClaveExotico1.ToArray();

        // Listafacturapartes1 is sent by default. The block below replaces it when a line number,
        // a reference and an invoice are all given.
        p.LstFacturasPartes = Listafacturapartes1.ToArray();

        p.nIdMetodoVal101 = nIdMetodoVal101;

        p.nTipoOperacion = nTipoOperacion;
        p.lstRelacClienteParte = lstRelacionPartes;

        p.sParte = sParte;

        p.sDescripcionAA = sDescripcionAA;

        p.nIdPaisOriDest01 = nIdPaisOriDest01;
        p.nIdPaisCompVend01 = nIdPaisCompVend01;
        p.sFraccion = sFraccion;
        p.sObservaciones = sObservaciones;
        p.sNomUVA = sNomUVA;

        p.nIdUsuarioEd = nIdUsuarioEd;

        // All three values are needed to point at one invoice line, and then the list set above is
        // replaced by a single FacturaPartes. For example, nPartida 5, sReferencia "R1" and
        // sFactura "F9" send one entry with sNumeroFactura "F9" and LstPartidas [5], and set
        // p.sReferencia to "R1". With nPartida 0, Listafacturapartes1 is sent as is and this
        // method leaves p.sReferencia unassigned.
        if (nPartida != 0 && sReferencia != "" && sFactura != "")
        {

            p.sReferencia = sReferencia;
            fPartidas.sNumeroFactura = sFactura;
            int[] ePartidas = { nPartida };
            fPartidas.LstPartidas = ePartidas.ToArray();

            lstfacturaPartes.Add(fPartidas);


            //Enviar las facturas y las partidas a actualizar
            p.LstFacturasPartes = lstfacturaPartes.ToArray();
        }

        lstPartes.Add(p);

        
        Parte[] ParteCatalogo = lstPartes.ToArray();

        PartesClient proxyPartes = new PartesClient();

        string sResultadoWS = "";

        //Inicializar el DataAccess

        string sCompania;

        sCompania = "FH_ADUANA_PANTACO";

        // Same call, close and logging pattern as in Crear; the result is "0" or the last error's
        // text.
        using (PartesClient oObjetoWCf = new PartesClient())
        {
            IdentificadoresParte ip1;
            ErrorValidacionPartes[] erroresvalidacion1;

            erroresvalidacion1 = oObjetoWCf.CatalogoPartes(ParteCatalogo, MELVIFEN.wmsClases.WCFPartes.Action.Actualizar, out ip1);
            oObjetoWCf.Close();

            DataAccess oData = new DataAccess();
            DataSet ds = new DataSet();

            oData.DataBase = sCompania;

            // The log statements take sFactura and nPartida from the properties even when the
            // condition above was false. Those values are recorded in that case although they were
            // not sent to the service.
            if (erroresvalidacion1.Length > 0)
            {
                foreach (ErrorValidacionPartes s in erroresvalidacion1)
                {
                    oData.Sentencia = " EXECUTE sp_MELVIFEN_Wst_07R  @wst07_Cliente = '" + EscaparSql(sCliente) +
                                "',  @wst07_Parte = '" + EscaparSql(p.sParte) + "',  @wst07_DescripcionAA = '" + EscaparSql(p.sDescripcionAA) +
                                "',  @ID_PaisOriDest01 = '" + p.nIdPaisOriDest01 + "',  @ID_PaisCompVend01 = '" + p.nIdPaisCompVend01 +
                                "',  @wst07_Fraccion = '" + EscaparSql(p.sFraccion) + "',  @wst07_Observaciones = '" + EscaparSql(p.sObservaciones) +
                                "',  @wst07_NomUVA = '" + EscaparSql(p.sNomUVA) + "',  @ID_Persona = '" + p.nIdUsuarioEd +
                                "',  @wst07_MetodoWS = 'Actualizar',  @wst07_ResultadoWS = '" + EscaparSql(s.sError) +
                                "',  @wst07_Referencia = '" + EscaparSql(p.sReferencia) + "',  @wst07_Factura = '" + EscaparSql(sFactura) + "',  @wst07_Partida = '" + nPartida.ToString() + "' ";
                    oData.GetData(ref ds);

                    sResultadoWS = s.sError;
                }
            }
            else
            {
                oData.Sentencia = " EXECUTE sp_MELVIFEN_Wst_07R  @wst07_Cliente = '" + EscaparSql(sCliente) +
                                "',  @wst07_Parte = '" + EscaparSql(p.sParte) + "',  @wst07_DescripcionAA = '" + EscaparSql(p.sDescripcionAA) +
                                "',  @ID_PaisOriDest01 = '" + p.nIdPaisOriDest01 + "',  @ID_PaisCompVend01 = '" + p.nIdPaisCompVend01 +
                                "',  @wst07_Fraccion = '" + EscaparSql(p.sFraccion) + "',  @wst07_Observaciones = '" + EscaparSql(p.sObservaciones) +
                                "',  @wst07_NomUVA = '" + EscaparSql(p.sNomUVA) + "',  @ID_Persona = '" + p.nIdUsuarioEd +
                                "',  @wst07_MetodoWS = 'Actualizar',  @wst07_ResultadoWS = '" + '0' +
                                "',  @wst07_Referencia = '" + EscaparSql(p.sReferencia) + "',  @wst07_Factura = '" + EscaparSql(sFactura) + "',  @wst07_Partida = '" + nPartida.ToString() + "' ";
                oData.GetData(ref ds);

                sResultadoWS = "0";
            }
        }

        sResultadoGuardar = sResultadoWS;

        return sResultadoGuardar;
    }//Actualizar
}
