/*
 * Exposes one SOAP web method that registers an inbound shipment notice. It validates the caller's
 * session by UUID, creates a header record, creates one detail record per line item, and then asks
 * for an inbound order to be generated. Every step goes through one clsMELVIFEN_Wst_01 instance
 * whose properties are filled before each call. The first row of each call's result is read for
 * Error and ErrorDesc, where Error "0" means success. ID_Estatus tracks the outcome, 340 for
 * success and 341 for failure, and the reply is a one-row table holding the status, message,
 * timestamps and generated ticket.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;


using clsXML_Functions;

namespace FH_wsDMS
{
    /// <summary>
    /// Descripción breve de Wst_01
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]

    public class Wst_01 : System.Web.Services.WebService
    {
        public int ID_XML_Saliente { get; set; }

        /// <summary>
        /// Response table; its columns are added only when it has none, as checked before the row
        /// is built.
        /// </summary>
        DataTable dt = new DataTable("Wst_03");
         
        /// <summary>
        /// MELVIFEN_Recive_Wst_01
        /// </summary>
        /// <param name="Cabecera">Cabecera</param>
        /// <param name="Detalle">Detalle</param>
        /// <returns></returns>
        [WebMethod]
        public DataSet MELVIFEN_Wst_01(wst_01Cab Cabecera, wst_01Det[] Detalle)
        {
            DataSet ds, ds2, ds3, ds4;
            int ID_Estatus = 0;
            string MensajeDeResultado = ""; string Referencia = "";
            clsMELVIFEN_Wst_01 oWst_01 = new clsMELVIFEN_Wst_01();
            DataSet Resultado = new DataSet();
            // Taken before any database call so that FechaRecepcion and FechaRespuesta in the
            // reply bracket the whole processing time.
            DateTime FechaRecepcion = DateTime.Now;



            // Session check; an empty first table means the UUID could not be validated, and the
            // method goes straight to building a 341 reply.
            ds = oWst_01.SessionActiva(Cabecera.UUID);
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["Error"].ToString() == "0")
                {
                    oWst_01.ID_PersonaUsuario_ = int.Parse(ds.Tables[0].Rows[0]["ID_PersonaUsuario"].ToString());
                    oWst_01.UUID_ = Cabecera.UUID.ToString();
                    oWst_01.Oen_Referencia_ = Cabecera.Oen_Referencia.ToString();
                    oWst_01.Oen_Factura_ = Cabecera.Oen_Factura.ToString();
                    oWst_01.ID_PersonaEntidad_ = int.Parse(Cabecera.ID_PersonaEntidad.ToString());
                    oWst_01.ID_Procedimiento_ = int.Parse(Cabecera.ID_Procedimiento.ToString());
                    oWst_01.ID_Almacen_ = int.Parse(Cabecera.ID_Almacen.ToString());

                    // Header creation uses the properties set just above, so they must be assigned
                    // before this call.
                    ds2 = oWst_01.Wst_01_CreaEntrante();
                    if (ds2.Tables[0].Rows.Count > 0)
                    {
                        if (ds2.Tables[0].Rows[0]["Error"].ToString() == "0")
                        {
                            oWst_01.ID_MELVIFEN_Wst_01_Header_ = int.Parse(ds2.Tables[0].Rows[0]["ID_MELVIFEN_Wst_01_Header"].ToString());
                            // A returned header ID of zero or less counts as failure even when
                            // Error is "0".
                            if (oWst_01.ID_MELVIFEN_Wst_01_Header_ > 0)
                            {
                                foreach (wst_01Det oDet in Detalle)
                                {
                                    oWst_01.Prd_ClaveProducto_ = oDet.Prd_ClaveProducto.ToString();
                                    oWst_01.Prd_ClaveProducto2_ = oDet.Prd_ClaveProducto2.ToString();
                                    oWst_01.Oed_Lote_ = oDet.Oed_Lote.ToString();
                                    oWst_01.Oed_FechaCaducidad_ = oDet.Oed_FechaCaducidad.ToString();
                                    oWst_01.Oed_CantidadAsn_ = int.Parse(oDet.Oed_CantidadAsn.ToString());

                                    // Each detail call reuses the same object, so the product,
                                    // lot, expiry and quantity set above overwrite the previous
                                    // line's values.
                                    ds3 = oWst_01.Wst_01_CreaEntranteDet();
                                    if (ds3.Tables[0].Rows.Count > 0)
                                    {
                                        if (ds3.Tables[0].Rows[0]["Error"].ToString() == "0")
                                        {
                                            // Failure is sticky: once any line sets 341, later
                                            // successful lines neither reset the status nor
                                            // replace the failing line's message. Example: lines A
                                            // ok, B failing, C ok end with 341 and B's ErrorDesc.
                                            // A detail result with no rows changes nothing.
                                            if (ID_Estatus != 341)
                                            {
                                                ID_Estatus = 340;
                                                MensajeDeResultado = ds3.Tables[0].Rows[0]["ErrorDesc"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            ID_Estatus = 341;
                                            MensajeDeResultado = ds3.Tables[0].Rows[0]["ErrorDesc"].ToString();

                                        }
                                    }
                                }
                            }
                            else
                            {
                                ID_Estatus = 341;
                                MensajeDeResultado = "No Genero cabecera; datos incorrectos";
                            }
                        }
                        else
                        {
                            ID_Estatus = 341;
                            MensajeDeResultado = ds2.Tables[0].Rows[0]["ErrorDesc"].ToString();
                        }
                    }
                    else
                    {
                        ID_Estatus = 341;
                        MensajeDeResultado = "No es posible generar la cabecera con los vlaores que se han enviado";
                    }
                }
                else
                {
                    ID_Estatus = 341;
                    MensajeDeResultado = ds.Tables[0].Rows[0]["ErrorDesc"].ToString(); ;
                }

                // Order generation runs unless a step set 341, which includes the case where the
                // status is still 0, as with an empty Detalle array, because the detail loop then
                // never runs.
                if (ID_Estatus != 341)
                {
                    ds4 = oWst_01.MELVIFEN_Wst01_Genera_OrdenEntrada_();
                    if (ds4.Tables[0].Rows.Count > 0)
                    {
                        if (ds4.Tables[0].Rows[0]["Error"].ToString() == "0")
                        {
                            // The ticket is written back onto the request header so it can be
                            // emitted as TicketWMS below; on failure paths the header keeps
                            // whatever ID_Incidencia the caller sent.
                            Cabecera.ID_Incidencia = ds4.Tables[0].Rows[0]["ID_Incidencia"].ToString();
                            ID_Estatus = 340;
                            MensajeDeResultado = ds4.Tables[0].Rows[0]["ErrorDesc"].ToString();

                        }
                        else
                        {
                            ID_Estatus = 341;
                            MensajeDeResultado = ds4.Tables[0].Rows[0]["ErrorDesc"].ToString();
                        }
                    }
                    else
                    {
                        ID_Estatus = 341;
                        MensajeDeResultado = "No se genero la entrada";
                    }
                }
            }
            else
            {
                ID_Estatus = 341;
                MensajeDeResultado = "No se a validado correctamente el UUID";
            }
            DataRow row;

            // Columns are defined only once, so a table that already has them is not given
            // duplicates.
            if (dt.Columns.Count == 0)
            {
                dt.Columns.Add("UUID", typeof(string));
                dt.Columns.Add("ID_Estatus", typeof(int));
                dt.Columns.Add("Transaccion", typeof(string));
                dt.Columns.Add("FechaRecepcion", typeof(DateTime));
                dt.Columns.Add("FechaRespuesta", typeof(DateTime));
                dt.Columns.Add("Mensaje", typeof(string));
                dt.Columns.Add("Referencia", typeof(string));
                dt.Columns.Add("TicketWMS", typeof(string));
            }

            row = dt.NewRow();
            row["UUID"] = Cabecera.UUID;
            // By this point the status is 340 or 341, since either the order step or a failure
            // branch has set it.
            row["ID_Estatus"] = ID_Estatus; ;
            row["Transaccion"] = "WST01";
            row["FechaRecepcion"] = FechaRecepcion;
            row["FechaRespuesta"] = DateTime.Now;
            row["Mensaje"] = MensajeDeResultado;
            row["Referencia"] = Referencia; 
            row["TicketWMS"] = Cabecera.ID_Incidencia;
            dt.Rows.Add(row);
            Resultado.Tables.Add(dt);
            return Resultado;
        }


        /// <summary>
        /// Request header; UUID selects the session, and the reference, invoice, entity, procedure
        /// and warehouse values are copied onto the processing object, while ID_Incidencia carries
        /// the generated ticket back.
        /// </summary>
        public class wst_01Cab
        {
            public string UUID = "";
            public string Oen_Referencia = "";
            public string Oen_Factura = "";
            public int ID_PersonaEntidad;
            public int ID_Procedimiento;
            public int ID_Almacen;
            public int ID_Estatus;
            public string ID_Incidencia = "";
        }

      
        /// <summary>
        /// One inbound line item; each instance is sent as its own detail record.
        /// </summary>
        public class wst_01Det
        {
            public int Oed_CantidadAsn;
            public string Prd_ClaveProducto = "";
            public string Prd_ClaveProducto2 = "";
            public string Oed_Lote = "";
            public string Oed_FechaCaducidad = "";
        
        }
    }
}
