/*
 * Looks up postal code, reference and guide data for a shipment and hands them to a
 * DorveRen.clsMELVIFEN_Prc_impFedex instance, then calls its GuardaInfoGuia or
 * GuardaInfoReferencia. The caller sets BasedeDatos, PorReferencia, Referencia and Id_Incidencia
 * before calling GuardaInfoBrivotix. In reference mode one procedure supplies the data; otherwise
 * a search procedure may fill in the reference and guide, or switch the instance into reference
 * mode. A blank postal code raises InvalidProgramException with an HTML-formatted message.
 */
using System;
using System.Data;
using System.Data.SqlClient;

public class clsMELVIFEN_Prc_impFedex
{
    private string vBasedeDatos;
    private Boolean vPorReferencia = false;
    string m_Referencia = "";
    private string vId_Incidencia;

    public clsMELVIFEN_Prc_impFedex()
    {
    }

    /// <summary>
    /// Doubles single quotes for SQL string literals and passes null through; concatenated into a
    /// statement, null adds nothing, so a null Id_Incidencia is sent as ''.
    /// </summary>
    private static string textoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns whatever GuardaInfoGuia or GuardaInfoReferencia returns; the Guia argument is used
    /// only when PorReferencia is false on entry, and a guide found in the database may replace it.
    /// </summary>
    public Boolean GuardaInfoBrivotix(string Guia)
    {

        DataAccess da = new DataAccess();
        DataSet ds = new DataSet();
        Boolean lsRes = false;
        DorveRen.clsMELVIFEN_Prc_impFedex brivotix = new DorveRen.clsMELVIFEN_Prc_impFedex();
        string tipo;
       


        if (PorReferencia == true)
        {
             // Inside this branch PorReferencia is always true, so tipo is always 6.
             tipo = PorReferencia == true ? "6": "1";
        
            da.DataBase = BasedeDatos;
            da.Sentencia = ("Execute SP_MELVIFEN_ImpPaqueteriaA" + "  @tipo = " + tipo + 
                ",@ImpPaq_Referencia='" + textoSql(Referencia) + "'" +
                ",@id_incidencia='" + textoSql(Id_Incidencia) + "'");
            da.GetData(ref ds);
            // No result table at all means the reference was not found; an empty first table
            // instead falls through to the second table.
            if (ds.Tables.Count == 0)
                throw new InvalidProgramException("La referencia no se encontro");
            //al cliente le importa la guia fedex
            if (ds.Tables[0].Rows.Count > 0)
            {
                
                brivotix.CP = ds.Tables[0].Rows[0]["CP"].ToString().Trim();
                brivotix.Referencia = ds.Tables[0].Rows[0]["ReferenciaFedEx"].ToString().Trim();
                Referencia = ds.Tables[0].Rows[0]["ReferenciaFedEx"].ToString().Trim();
                // DBNull.ToString gives an empty string, so brivotix.CP is blank here, and it is
                // replaced with the CP from the first row of the second table when that table
                // exists.
                if (ds.Tables[0].Rows[0]["CP"] == DBNull.Value)
                {
                    if (ds.Tables.Count > 1)
                    {

                        brivotix.CP = ds.Tables[1].Rows[0]["CP"].ToString().Trim();
                        if (brivotix.CP.Trim().Length == 0)
                        {
                            throw new InvalidProgramException("Falta de datos:</br><b>Referencia: </b>" + Referencia + "</br><b>CP:</b>" + brivotix.CP + "</br><font " +
                                                                "size='2' color='red'>Codigo postal invalido</font>");
                        }

                    }
                }

            }
            else//falta la guia fedex o el cp esta mal
            {
                // With no second table, brivotix keeps its CP and reference unset, and
                // GuardaInfoReferencia is still called.
                if (ds.Tables.Count > 1)
                {
                    brivotix.CP = ds.Tables[1].Rows[0]["CP"].ToString().Trim();
                    brivotix.Referencia = ds.Tables[1].Rows[0]["ReferenciaFedEx"].ToString().Trim();
                    Referencia = ds.Tables[1].Rows[0]["ReferenciaFedEx"].ToString().Trim();
                    if (brivotix.CP.Trim().Length == 0)
                    {
                        throw new InvalidProgramException("Falta de datos:</br><b>Referencia: </b>" + Referencia + "</br><b>CP:</b>" + brivotix.CP + "</br><font " +
                                                                " size='2' color='red'>Codigo postal invalido</font>");
                    }
                }
            }
        }
        else
        {
            // The search runs only when an incidence id or a reference is given; otherwise
            // brivotix receives just the guide.
            if ((Id_Incidencia ?? "").Trim().Length > 0 || Referencia.Trim().Length > 0)
            {
                da.DataBase = BasedeDatos;
                da.Sentencia = ("Exec sp_MELVIFEN_BuscaDatosImpFedex '" + textoSql(Id_Incidencia) + "','" + textoSql(Referencia) + "'");
                da.GetData(ref dsImp);
                if (dsImp.Tables[0].Rows.Count > 0)
                {
                    if (dsImp.Tables[0].Rows[0]["osa_referencia"] != DBNull.Value)
                    {
                        if (dsImp.Tables[0].Rows[0]["osa_referencia"].ToString().Trim().Length > 0)
                        {
                            brivotix.Referencia = (dsImp.Tables[0].Rows[0]["osa_referencia"].ToString().Trim());
                            brivotix.CP = dsImp.Tables[0].Rows[0]["CP"].ToString().Trim();
                            Referencia = dsImp.Tables[0].Rows[0]["osa_referencia"].ToString().Trim(); ;
                            if (brivotix.CP.Trim().Length == 0)
                            {
                                throw new InvalidProgramException("Falta de datos:</br><b>Referencia: </b>" + Referencia + "</br><b>CP: </b>" + brivotix.CP + "</br><font " +
                                                                " size='2' color='red'>Codigo postal invalido</font>");
                            }
                        }
                        // A non-empty osa_guia from the database replaces the Guia argument for
                        // this call.
                        if (dsImp.Tables[0].Rows[0]["osa_guia"] != DBNull.Value)
                        {
                            if (dsImp.Tables[0].Rows[0]["osa_guia"] != null)
                            {
                                if (dsImp.Tables[0].Rows[0]["osa_guia"].ToString().Trim().Length > 0)
                                {
                                    Guia = dsImp.Tables[0].Rows[0]["osa_guia"].ToString().Trim();
                                }
                            }
                        }
                        else
                        {
                            // With no guide in the database, the reference becomes the incidence
                            // id, two spaces and osa_referencia, and PorReferencia is set to true;
                            // it stays true on this instance for later calls.
                            brivotix.Referencia =(dsImp.Tables[0].Rows[0]["id_incidencia"].ToString().Trim()+"  "+dsImp.Tables[0].Rows[0]["osa_referencia"]);
                            PorReferencia = true;
                        }
                        
                    }
                    
                }
            }
            brivotix.Guia = Guia.Trim();
        }

        brivotix.BaseDatos = BasedeDatos;
        // PorReferencia is read again because the search branch may have just switched it.
        if (PorReferencia == false)
            lsRes = brivotix.GuardaInfoGuia();
        else
            lsRes = brivotix.GuardaInfoReferencia();
        brivotix = null;
            return lsRes;
    }//guardar informacion
    #region Propiedades
    public string BasedeDatos
    {
        get { return vBasedeDatos; }
        set { vBasedeDatos = value; }
    }

    public Boolean PorReferencia
    {
        get { return vPorReferencia;}
        set { vPorReferencia = value; }
    }
    public string Referencia
    {
        get { return m_Referencia; }
        set { m_Referencia = value; }
    }
    public string Id_Incidencia
    {
        get { return vId_Incidencia; }
        set { vId_Incidencia = value; }
    }
    #endregion
    System.Data.DataSet ds = new System.Data.DataSet();
    System.Data.DataSet dsImp = new System.Data.DataSet();
    string vGuia;

    /// <summary>
    /// The method's Guia parameter shadows this property, so GuardaInfoBrivotix neither reads nor
    /// sets vGuia.
    /// </summary>
    public string Guia 
    {
        get { return vGuia; }
        set { vGuia = value; }
    }

    clsMELVIFEN_Prc_OrdenSalida oOrdenSalida = new clsMELVIFEN_Prc_OrdenSalida();
}
