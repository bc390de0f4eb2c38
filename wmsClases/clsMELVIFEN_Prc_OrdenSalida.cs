/*
 * Handles outbound orders (orden de salida) by running SQL Server stored procedures. Each public
 * method reads values from this instance's properties, joins them into an EXEC statement and runs
 * it. The statement goes either on the DataAccess object loData or on the base class Sentencia and
 * GeneraSet pipeline. The method then returns the resulting DataSet or a success flag. Many
 * queries pass the same DataSet field to GetData by ref and return it, so callers share that
 * object. Write operations set EstatusBitacora and then call BitacoraSalidas, which logs whatever
 * loData.Sentencia holds at that moment, so properties and status must be set before the call.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Globalization;


/// <summary>
/// Uses members of clsMELVIFEN_ClaseBase such as BaseDeDatos, Sentencia, GeneraSet,
/// ExecConResultadoStd, ParamAdd, validarParametro and RemoverUltimaComa alongside its own loData
/// object. A method's result therefore depends on which of the two pipelines it builds its
/// statement in.
/// </summary>
public class clsMELVIFEN_Prc_OrdenSalida : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Error code text set by GuardaOrdenSalida. It stays "0" until a call reports another value
    /// and becomes "10" when that method catches an exception.
    /// </summary>
    private string lI_Error = "0";
    /// <summary>
    /// Message paired with Error. GuardaOrdenSalida, SeguimientoRecolecciones, SeguimientoRETA and
    /// GeneraOrdenSalidaUniforme write it when their procedure reports a failure.
    /// </summary>
    private string lI_ErrorDesc = "";
    private string lI_Tipo = "0";
    /// <summary>
    /// Billing amount copied from the procedure result only when GuardaOrdenSalida creates a new
    /// order. It falls back to 0 when that column cannot be read or converted.
    /// </summary>
    private Double l_MontoFacturarDist = 0;
    private string lI_AplicaValidacionFacturacionDist = "";
    private string lI_Color = "";
    /// <summary>
    /// Selects the standard layout. EditaXTicket then passes mode 2 instead of 1, and
    /// GuardaOrdenSalida appends its long extended parameter block only when this is true.
    /// </summary>
    private bool lb_OS_Estandar = false;
    private int lIn_ID_EntidadNegocioFacturar = 0;
    private int lIn_ID_Cedis = 0;
    private string ls_ValorGrupo = "";
    /// <summary>
    /// Backs osa_flejado; in the standard block it is appended as the .NET text of a bool.
    /// </summary>
    private bool m_Flejado = false;
    private string fGuia = "";
    private string fIdentificadorUnico = "";
    private string fStatus = "";
    private string fCarrier = "";
    private string fReferencia = "";
    private string fInfoServicio = "";
    private string fPesoEnvio = "";
    private string fPesoPaquete = "";
    private string fSecuenciaPaquete = "";
    private string fContadorPaquete = "";
    private string fEmbalage = "";
    private string fFechaEstatus = "";
    private string fDestino = "";
    private string fContactoEntrega = "";
    private string fUMPesoEnvio = "";
    private string fUMPesoPaquete = "";
    private int lIn_ID_VehiculoFamilia = -1;
    private string lSt_Serie = "";
    private string lSt_Sda_Observacion = "";
    /// <summary>
    /// Single DataAccess object used by almost every method. Each call overwrites its DataBase and
    /// Sentencia, and BitacoraSalidas later logs whatever Sentencia it holds, so the log reflects
    /// the last statement built on loData.
    /// </summary>
    DataAccess loData = new DataAccess();
    clsFH_Cat_Procedimiento loProcedimiento = new clsFH_Cat_Procedimiento();
    /// <summary>
    /// Log writer reused by BitacoraSalidas. Its properties are overwritten on every logged
    /// operation, so it carries no state between calls that matters.
    /// </summary>
    clsMELVIFEN_Bitacora oBitacora = new clsMELVIFEN_Bitacora();
    /// <summary>
    /// Outcome of GuardaOrdenSalida, kept as a field and rewritten on every call of that method.
    /// </summary>
    bool lb_Retorno = false;

    public clsMELVIFEN_Prc_OrdenSalida()
    {
    }

    /// <summary>
    /// Loads a ticket for editing. ID_Incidencia is wrapped in quotes as given, and the first
    /// argument is 2 when OS_Estandar is set and 1 otherwise, so the same procedure serves both
    /// layouts.
    /// </summary>
    public DataSet EditaXTicket()
    {
        loData.DataBase = BasedeDatos;
        if (lb_OS_Estandar)
        {
            loData.Sentencia = " execute sp_MELVIFEN_ConsultaEditaXTicket 2,'" + ID_Incidencia + "' ";
        }
        else
        {
            loData.Sentencia = "execute sp_MELVIFEN_ConsultaEditaXTicket 1,'" + ID_Incidencia + "' ";
        }
        // The result lands in the shared lds_OrdenSalida field, which is also what this method
        // returns.
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Lists the additional-service lines of the ticket. ID_Incidencia is trimmed first, so it must
    /// be non-null text before the call.
    /// </summary>
    public DataSet ObtienePartidasServicioAdicional()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_OrdenSalidaServiciosAdicionalesConsulta '" + ID_Incidencia.Trim() + "'";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Reads the ID_Editar_OS_Entidad_Origen row of the general parameter table. It returns true
    /// only when the first row's pag_valor, trimmed, is exactly "1". No row, or any other value
    /// such as "0" or "S", gives false.
    /// </summary>
    public bool EditarEntidadOrigen() {
        Boolean lbl = false;
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select pag_valor from melvifen_Gestionparametro where pag_parametro ='ID_Editar_OS_Entidad_Origen' ";
        loData.GetData(ref lds_OrdenSalida);
        // With no matching row the else branch keeps the result false instead of indexing an empty
        // table.
        if (lds_OrdenSalida.Tables[0].Rows.Count > 0)
        {
            lbl = (lds_OrdenSalida.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1") ? true : false;
        }
        else lbl = false;
        return lbl;
    }


    public bool actualizaQR()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaQRActualiza @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim() + "'") +
                            ((Osa_QrCode == null || Osa_QrCode.Trim().Length == 0) ? "" : ",@Osa_QrCode = '" + Osa_QrCode.Trim() + "'");
        return ExecConResultadoStd();
    }

    public bool actualizaFirma()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaFirmaActualiza @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim() + "'") +
                            ((Osa_Firma == null || Osa_Firma.Trim().Length == 0) ? "" : ",@Osa_Firma= '" + Osa_Firma.Trim() + "'") +
                            ((Osa_Coordenadas == null || Osa_Coordenadas.Trim().Length == 0) ? "" : ",@Osa_Coordenadas= '" + Osa_Coordenadas.Trim() + "'");
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Runs the lock procedure with the trimmed ticket, TipoBlo and the user id. TipoBlo passes
    /// through SqlEntero, so null or non-numeric text becomes NULL. The "error" column of the first
    /// row becomes the log status before BitacoraSalidas records the statement.
    /// </summary>
    public DataSet BloquearOrden()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_BloquearOrdenSalida '" + this.ID_Incidencia.Trim() + "'," + SqlEntero(this.TipoBlo) + "," + this.ID_PersonaUsuario;
        loData.GetData(ref lds_OrdenSalida);
        // Reads row 0 of table 0 without checking, so an empty result throws here before anything
        // is logged.
        this.EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Builds exactly the same statement as BloquearOrden. Which action the procedure takes is
    /// decided only by the TipoBlo value set on the instance before the call.
    /// </summary>
    public DataSet DesBloquearOrden()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_BloquearOrdenSalida '" + this.ID_Incidencia.Trim() + "'," + SqlEntero(this.TipoBlo) + "," + this.ID_PersonaUsuario;
        loData.GetData(ref lds_OrdenSalida);
        this.EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Both ID_Incidencia and Osa_ProductoDet are trimmed and quoted, so both must hold non-null
    /// text before calling.
    /// </summary>
    public DataSet ObtienePartidasDetalle()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_OrdenSalidaDetGrid '" + ID_Incidencia.Trim() + "','" + Osa_ProductoDet.Trim() + "'";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Search on order headers. Busqueda is trimmed and quoted, and the two search dates from
    /// fechaInicioBus and fechaTerminoBus are written as yyyyMMdd. Estatus, user and role are
    /// inserted unquoted, so EstatusBus must hold numeric text.
    /// </summary>
    public DataSet ConsultaOrdenesSalidaCab()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_OrdenSalidaCabConsulta '" + Busqueda.Trim() + "','" + string.Format("{0:yyyyMMdd}", fechaInicio) + "','" + string.Format("{0:yyyyMMdd}", fechaTermino) + "'," + Estatus + "," + ID_PersonaUsuario + "," + ID_Roll;
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Returns true when the first row's Error is "0". For Tipo 1 it also copies the two commitment
    /// dates into FechaInicio and FechaTermino as text. On failure it stores Descripcion in
    /// ErrorDesc and returns false.
    /// </summary>
    public Boolean SeguimientoRecolecciones(int Tipo,string ID_Incidencia, string FechadeInicio, string FechadeTermino)
    {
        Boolean lbl = false;
        DataSet loSet = new DataSet();
        loData.DataBase = BasedeDatos;
        // Tipo goes unquoted as an int. The three text arguments pass through SqlTexto, so a null
        // becomes an empty quoted string and each single quote is doubled.
        loData.Sentencia ="sp_MELVIFEN_SeguimientoRecolecciones @tipo ="+Tipo+", @id_incidencia ='" + SqlTexto(ID_Incidencia) + "' ,@fechaInicio ='" + SqlTexto(FechadeInicio) + "', @fechaTermino='" + SqlTexto(FechadeTermino) + "'";
        loData.GetData(ref loSet);
        // Uses a local DataSet, so this method leaves the shared lds_OrdenSalida untouched.
        if (loSet.Tables[0].Rows[0]["Error"].ToString() == "0")
        {
            if (Tipo == 1)
            {
                // Only Tipo 1 reads these columns. Other Tipo values may return rows without them.
                FechaInicio = loSet.Tables[0].Rows[0]["Osa_FechaCompromisoInicio"].ToString();
                FechaTermino = loSet.Tables[0].Rows[0]["Osa_FechaCompromisoTermino"].ToString();
            }
            lbl = true;
        }
        else
        {
            lbl = false;
            this.ErrorDesc = loSet.Tables[0].Rows[0]["Descripcion"].ToString();
        }
        return lbl;
    }

    /// <summary>
    /// Does work only when Tipo is "1". For any other value, including the default "0", it returns
    /// false and leaves ErrorDesc untouched.
    /// </summary>
    public Boolean SeguimientoRETA()
    {
        Boolean lbl = false;
        DataSet loSet = new DataSet();
        if (this.Tipo == "1")
        {
            // Switches the base class database to the session's sBase value before building the
            // statement. This throws when there is no current HTTP context or no sBase entry.
            BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            Sentencia = "exec sp_MELVIFEN_OrdenSalidaRETA " + clsMELVIFEN_ClaseBase.validarParametro("@ID_Incidencia", ID_Incidencia.ToString(), true) +
                clsMELVIFEN_ClaseBase.validarParametro("@ID_Persona", ID_Persona.ToString(), false) +
                clsMELVIFEN_ClaseBase.validarParametro("@Osa_FechaInicio", Osa_FechaCompromisoInicio.ToString("yyyyMMdd HH:mm"), true) +
                clsMELVIFEN_ClaseBase.validarParametro("@Osa_FechaTermino", Osa_FechaCompromisoTermino.ToString("yyyyMMdd HH:mm"), true) +
                clsMELVIFEN_ClaseBase.validarParametro("@ID_Prioridad", ID_Prioridad.ToString(), false) +
                clsMELVIFEN_ClaseBase.validarParametro("@Inc_Nota", Inc_Nota, true) +
                clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus", ID_Estatus.ToString(), false) +
                clsMELVIFEN_ClaseBase.validarParametro("@ID_Proceso", ID_Proceso.ToString(), false);
            // Every statement assembled with validarParametro in this class passes through
            // RemoverUltimaComa before it runs.
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);
            loSet = GeneraSet();
            // Success is Error exactly "0" in the first row of the first table returned by
            // GeneraSet.
            if (loSet.Tables[0].Rows[0]["Error"].ToString() == "0")
            {
                lbl = true;
            }
            else
            {
                lbl = false;
                this.ErrorDesc = loSet.Tables[0].Rows[0]["Descripcion"].ToString();
            }
        }
        return lbl;
    }

    /// <summary>
    /// Creates a uniform-type order from destination client, product, quantity and user, all
    /// inserted unquoted. The result row is read from the last table. A non-zero Error copies
    /// Descripcion into ErrorDesc and returns false.
    /// </summary>
    public bool GeneraOrdenSalidaUniforme()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_prc_OrdensalidaUniformes @ID_EntidadNegocioCliente=" + ID_EntidadNegocioClienteDestino + ", @id_producto=" + ID_Producto + ",@Cantidad=" + Osd_Cantidad + ",@id_PersonaUsuario =" + ID_PersonaUsuario;
        loData.GetData(ref lds_OrdenSalida);
        // Uses Tables.Count - 1 so that extra result sets before the status row do not matter.
        // This still requires at least one table with a row.
        if (lds_OrdenSalida.Tables[lds_OrdenSalida.Tables.Count - 1].Rows[0]["Error"].ToString() != "0")
        {
            ErrorDesc = lds_OrdenSalida.Tables[lds_OrdenSalida.Tables.Count - 1].Rows[0]["Descripcion"].ToString();
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Saves an outbound order header in one stored procedure call. It first turns sentinel values
    /// into SQL NULL and builds the EXEC text, then runs it and reads the last result table. From
    /// that table it sets Error, ErrorDesc and the return value, and for a new order
    /// (ID_OrdenSalida 0) the ticket, commitment dates and billing values. The attempt is logged on
    /// every path.
    /// </summary>
    public bool GuardaOrdenSalida()
    {
        Int32 LiNdx = 0;
        String sDireccionConfirmado = "";
        String sTipoServicioDistribucion = "";
        String sPersonaContactoCallCenter = "";
        String sProcedimientoDistribucion = "";
        String sProcedimientoAlmacen = "";
        String sAlmacen = "";
        String sUnidadMedida = "";
        String sTipoEnvioHot = "";
        String sFechaEmbarque = "";
        String sFechaCompromisoInicio = "";
        String sFechaCompromisoTermino = "";
        String sFechaRecoleccion = "";
        String sIncidenciaPadre = "";
        String sAlmacenLDD = "";
        String sTipoServicioDistribucionFtl = "";
        String tservicioHot = "";

        // A hot shipping type of -1 means none and becomes the literal NULL; any other number is
        // sent as text. This value is the one passed to @ID_TipoEnvio, not ID_TipoEnvio.
        if (ID_TipoEnvioHot == -1)
        {
            tservicioHot = "NULL";
        }
        else
        {
            tservicioHot = ID_TipoEnvioHot.ToString();
        }


         

        // For the confirmed address, service types, call-center contact and unit of measure, 0
        // marks "not chosen" and becomes NULL. For the procedure, warehouse and payment ids
        // further down the marker is -1 instead, so a 0 there is sent as 0.
        if (ID_EntidadNegocioDireccionConfirmado == 0)
        {
            sDireccionConfirmado = "NULL";
        }
        else
        {
            sDireccionConfirmado = ID_EntidadNegocioDireccionConfirmado.ToString();
        }

        if (ID_TipoServicioDistribucion == 0)
        {
            sTipoServicioDistribucion = "NULL";
        }
        else
        {
            sTipoServicioDistribucion = ID_TipoServicioDistribucion.ToString();
        }

        if (ID_TipoServicioDistribucionFtl == 0)
        {
            sTipoServicioDistribucionFtl = "NULL";
        }
        else
        {
            sTipoServicioDistribucionFtl = ID_TipoServicioDistribucionFtl.ToString();
        }

        if (ID_PersonaContactoCallCenter == 0)
        {
            sPersonaContactoCallCenter = "NULL";
        }
        else
        {
            sPersonaContactoCallCenter = ID_PersonaContactoCallCenter.ToString();
        }

        // Here -1, not 0, marks "no procedure", e.g. -1 gives NULL while 0 gives 0.
        if (ID_ProcedimientoDistribucion == -1)
        {
            sProcedimientoDistribucion = "NULL";
        }
        else
        {
            sProcedimientoDistribucion = ID_ProcedimientoDistribucion.ToString();
        }

        if (ID_ProcedimientoAlmacen == -1)
        {
            sProcedimientoAlmacen = "NULL";
        }
        else
        {
            sProcedimientoAlmacen = ID_ProcedimientoAlmacen.ToString();
        }

        // The warehouse id is compared as text against "-1". The effect is the same as a numeric
        // -1 check.
        if (ID_Almacen.ToString() == "-1")
        {
            sAlmacen = "NULL";
        }
        else
        {
            sAlmacen = ID_Almacen.ToString();
        }

        if (ID_UnidadMedida == 0)
        {
            sUnidadMedida = "NULL";
        }
        else
        {
            sUnidadMedida = ID_UnidadMedida.ToString();
        }

        // An unset DateTime is recognised by comparing its current-culture text with the
        // DateTime.MinValue rendering shown here. A match gives NULL; otherwise the shipping date
        // goes as yyyyMMdd. Under a culture that prints MinValue differently, the comparison does
        // not match.
        if (Osa_FechaEmbarque.ToString() == "01/01/0001 12:00:00 a.m.")
        {
            sFechaEmbarque = "NULL";
        }
        else
        {
            sFechaEmbarque = string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque);
        }

        // The commitment dates use the same MinValue text test but keep hours and minutes
        // (yyyyMMdd HH:mm).
        if (Osa_FechaCompromisoInicio.ToString() == "01/01/0001 12:00:00 a.m.")
        {
            sFechaCompromisoInicio = "NULL";
        }
        else
        {
            sFechaCompromisoInicio = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio);
        }

        if (Osa_FechaCompromisoTermino.ToString() == "01/01/0001 12:00:00 a.m.")
        {
            sFechaCompromisoTermino = "NULL";
        }
        else
        {
            sFechaCompromisoTermino = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino);
        }

        // The LDD warehouse follows the same -1 text check as ID_Almacen.
        if (ID_AlmacenLDD.ToString() == "-1")
        {
            sAlmacenLDD = "NULL";
        }
        else
        {
            sAlmacenLDD = ID_AlmacenLDD.ToString();
        }
        // The group value is rewritten in the property itself: "-1", "0" or empty become the text
        // NULL. Later it is inserted unquoted as @ID_ValorGrupo, so it stays NULL on this instance
        // after the save.
        if (ID_ValorGrupo.ToString() == "-1" || ID_ValorGrupo.ToString() == "0" || ID_ValorGrupo.ToString() == "")
        {
            ID_ValorGrupo = "NULL";
        }
        // Outside the database named here, an unset pickup date is replaced by the commitment end
        // date, and the property is updated as well. That property, not sFechaRecoleccion, is what
        // later feeds @Osa_FechaRecoleccion.
        if (Osa_FechaRecoleccion.ToString() == "01/01/0001 12:00:00 a.m." && BasedeDatos != "FH_CALRANEX_PREVENTA")
        {
            sFechaRecoleccion = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino);
            Osa_FechaRecoleccion = Osa_FechaCompromisoTermino;
        }
        else
        {
            // For the named database an unset pickup date stays at MinValue, so it later becomes
            // NULL through the "0001" test.
            if (BasedeDatos != "FH_CALRANEX_PREVENTA")
                sFechaRecoleccion = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaRecoleccion);
        }

        // The fixed part of the statement always sends @ID_IncidenciaPadre as an empty string and
        // @ID_Ingeniero and @ID_EntidadNegocioClientePartner as NULL, whatever the matching
        // properties hold.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXEC sp_melvifen_OrdenSalidaCab @ID_Incidencia = '" + ID_Incidencia + "',@ID_IncidenciaPadre = '',@ID_PersonaEntidad = " + ID_PersonaEntidad + ",@ID_PersonaUsuario = " + ID_PersonaUsuario + ",@ID_PersonaContactoCallCenter = " + sPersonaContactoCallCenter + ",@ID_EntidadNegocioClienteOrigen = " + ID_EntidadNegocioClienteOrigen + ",@ID_EntidadNegocioClienteDestino = " + ID_EntidadNegocioClienteDestino + ",@ID_EntidadNegocioDireccionOrigen = " + ID_EntidadNegocioDireccionOrigen + ",@ID_EntidadNegocioDireccionDestino = " + ID_EntidadNegocioDireccionDestino + ",@ID_EntidadNegocioDireccionConfirmado = " + sDireccionConfirmado + ",@ID_Vehiculo = " + ID_Vehiculo + ",@ID_ZonaEntrega = " + ID_ZonaEntrega + ",@ID_ProcedimientoAlmacen = " + sProcedimientoAlmacen + ",@ID_ProcedimientoDistribucion = " + sProcedimientoDistribucion + ",@ID_UnidadMedida = " + sUnidadMedida + ",@ID_Carrier = " + ID_Transportista + ",@ID_Estatus = " + ID_Estatus + ",@ID_Almacen = " + sAlmacen + ",@ID_AlmacenLDD = " + sAlmacenLDD + ",@ID_TipoServicioDistribucion = " + sTipoServicioDistribucion + ",@ID_TipoEnvio = " + tservicioHot.Trim() +  ",@ID_Ingeniero = NULL,@ID_EntidadNegocioClientePartner = NULL";

        // An ID_FormaPago of -1 means no payment form and becomes NULL; any other value is sent
        // unquoted.
        if (ID_FormaPago==-1)
        {
            loData.Sentencia = loData.Sentencia + ",@ID_FormaPago = NULL";
        }
        else
        {
            loData.Sentencia = loData.Sentencia + ",@ID_FormaPago = " + ID_FormaPago;
        }
        // A null or blank Osa_Orden is sent as an empty quoted string; otherwise SqlTexto doubles
        // its single quotes.
        loData.Sentencia = loData.Sentencia + ",@ID_Prioridad = " + ID_Prioridad + ((Osa_Orden == null || Osa_Orden.Trim().Length == 0) ? ",@Osa_Orden = ''" : ",@Osa_Orden = '" + SqlTexto(Osa_Orden) + "'");

        // When a shipping date exists, all four dates are sent, and commitment start and end are
        // formatted straight from the properties. The pickup date becomes NULL if its text
        // contains "0001", the year of an unset DateTime (00010101 00:00).
        if (sFechaEmbarque != "NULL")
        {
            String sFechaRecoleccion2;
            sFechaRecoleccion2 = "'" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaRecoleccion) + "'";
            sFechaRecoleccion2 = sFechaRecoleccion2.Contains("0001") ? "NULL" : sFechaRecoleccion2;
            // Observations, reference, LDD authorisation and pallet document pass through
            // SqlTexto. Guia and hazardous-material type are quoted as given. Osa_TarimaDoc is
            // trimmed first, so it must not be null.
            loData.Sentencia = loData.Sentencia + ",@Osa_FechaEmbarque = '" + string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque) +
                    "',@Osa_FechaCompromisoInicio = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio) +
                    "',@Osa_FechaCompromisoTermino = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino) +
                    "',@Osa_FechaRecoleccion = " + sFechaRecoleccion2 +
                    ",@Osa_Guia = '" + Osa_Guia + "',@Osa_Cantidad = " + Osa_Cantidad.ToString("0.000") +
            ",@Osa_Peso = " + Osa_Peso + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam + ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso + ",@Osa_Observaciones = '" + SqlTexto(Osa_Observaciones) + "',@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista + ",@Osa_ImportaExporta = " + Osa_ImportaExporta + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta + ",@Osa_Referencia = '" + SqlTexto(Osa_Referencia) + "',@Osa_FacturarBultos = " + Osa_FacturarBultos + ",@Osa_FacturarFH = " + Osa_FacturarFH + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje +
            ",@Osa_LDD_Autorizacion = '" + SqlTexto(Osa_LDD_Autorizacion) + "',@Osa_LDD_FechaAutoriza = NULL,@Osa_TarimaDoc = '" + SqlTexto(Osa_TarimaDoc.Trim()) + "',@ID_TipoServicioDistribucionFtl = " + sTipoServicioDistribucionFtl +
            ",@Osa_TipoMaterialPeligroso = '" + Osa_TipoMaterialPeligroso + "'";
        }
        else
        {
            // Without a shipping date, all four date parameters go as NULL. The remaining
            // parameters match the other branch one for one.
            loData.Sentencia = loData.Sentencia + ",@Osa_FechaEmbarque = NULL,@Osa_FechaCompromisoInicio = NULL,@Osa_FechaCompromisoTermino = NULL,@Osa_FechaRecoleccion = NULL,@Osa_Guia = '" + Osa_Guia +
            "',@Osa_Cantidad = " +
             Osa_Cantidad.ToString("0.000") + ",@Osa_Peso = " + Osa_Peso + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam + ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso + ",@Osa_Observaciones = '" + SqlTexto(Osa_Observaciones) + "',@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista + ",@Osa_ImportaExporta = " + Osa_ImportaExporta + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta + ",@Osa_Referencia = '" + SqlTexto(Osa_Referencia) + "',@Osa_FacturarBultos = " + Osa_FacturarBultos + ",@Osa_FacturarFH = " + Osa_FacturarFH + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje +
            ",@Osa_LDD_Autorizacion = '" + SqlTexto(Osa_LDD_Autorizacion) + "',@Osa_LDD_FechaAutoriza = NULL,@Osa_TarimaDoc = '" + SqlTexto(Osa_TarimaDoc.Trim()) + "',@ID_TipoServicioDistribucionFtl = " + sTipoServicioDistribucionFtl +
            ",@Osa_TipoMaterialPeligroso = '" + Osa_TipoMaterialPeligroso + "'";
        }
        // The standard layout adds delivery and pickup document flags, customer references,
        // dimensions, counts, vehicle family, group value, responsible entity, states, billing
        // service type, zone, distribution centre, strapping and billing entity. Zone and
        // distribution centre ids are quoted.
        if (lb_OS_Estandar)
        {
            // ContactoEntrega is trimmed here, so it must not be null when the standard layout is
            // on.
            loData.Sentencia = loData.Sentencia + ",@Osa_EquipoSeguridad = " + Osa_EquipoSeguridad + ",@Osa_EntregaADetalle = " + Osa_EntregaADetalle + ",@Osa_EntregaCajaCerrada = " + Osa_EntregaCajaCerrada + ",@Osa_Entregar_FACTURAS = " + Osa_Entregar_FACTURAS + ",@Osa_Entregar_OrdenesDeCompra = " + Osa_Entregar_OrdenesDeCompra + ",@Osa_Entregar_Remision = " + Osa_Entregar_Remision + ",@Osa_Entregar_HojDeSeguridad = " + Osa_Entregar_HojDeSeguridad + ",@Osa_Entregar_Pedimentos = " + Osa_Entregar_Pedimentos + ",@Osa_Entregar_PackingList = " + Osa_Entregar_PackingList + ",@Osa_Entregar_Otros = " + Osa_Entregar_Otros + ",@Osa_Recolectar_IMR = " + Osa_Recolectar_IMR + ",@Osa_Recolectar_Folios = " + Osa_Recolectar_Folios + ",@Osa_Recolectar_GR = " + Osa_Recolectar_GR + ",@Osa_Recolectar_FacturaConFirma = " + Osa_Recolectar_FacturaConFirma + ",@Osa_Recolectar_FacturaConSello = " + Osa_Recolectar_FacturaConSello + ",@Osa_Recolectar_TalonDeEmbarque = " + Osa_Recolectar_TalonDeEmbarque + ",@Osa_Recolectar_GuiaDeEmbarque = " + Osa_Recolectar_GuiaDeEmbarque + ",@Osa_Recolectar_NotaDentrega = " + Osa_Recolectar_NotaDentrega + ",@Osa_Recolectar_Pedimentos = " + Osa_Recolectar_Pedimentos + ",@Osa_InstruccionesEspecialesEntrega = '" + Osa_InstruccionesEspecialesEntrega + "',@Osa_Control = '" + Osa_Control + "',@Osa_SalesOrder = '" + Osa_SalesOrder + "',@Osa_Pedido = '" + Osa_Pedido + "',@Osa_Pedimento = '" + Osa_Pedimento + "',@Osa_Volumen = " + Osa_Volumen.ToString() + ",@osa_Piezas = " + Osa_Piezas.ToString() + ",@Osa_Bultos = " + Osa_Bultos.ToString() + ",@Osa_Tarimas = " + Osa_Tarimas.ToString() + ",@Osa_Longitud = " +
             Osa_Longitud.ToString() + ",@Osa_Ancho = " + Osa_Ancho.ToString() + ",@Osa_Alto = " + Osa_Alto.ToString() + ",@Osa_Entregar_CertificadoAnalisis = " + lBo_Osa_Entregar_CertificadoAnalisis + ",@FechaCreacion3B11 = NULL,@Premium = NULL,@ImpSal_Contacto = '" + ContactoEntrega.Trim() +
            "',@ID_VehiculoFamilia = " + ID_VehiculoFamilia.ToString() +
            ",@ID_ValorGrupo = " + ID_ValorGrupo.Trim() +
            ",@ID_EntidadNegocioResponsable = " + ID_EntidadNegocioResponsable.ToString() +
            ",@ID_EstadoOrigen = " + ID_EstadoOrigen + ",@ID_EstadoDestino = " + ID_EstadoDestino + ",@ID_TipoServicioFacturacion = " + ID_TipoServicioFacturacion + 
            ",@ID_Zona = '" + ID_Zona + "'" +                        
            ",@ID_Cedis = '" + ID_Cedis + "'" + 
            ",@osa_Flejado=" + osa_flejado.ToString()
            + ",@ID_EntidadNegocioFacturar = " + ID_EntidadNegocioFacturar.ToString();
        }
        // The shipping-order ticket is appended through validarParametro, then the trailing comma
        // is removed. This step must follow all the fixed parameters so the comma handling applies
        // to the end of the text.
        loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(loData.Sentencia + "," + clsMELVIFEN_ClaseBase.validarParametro("@ID_IncidenciaOrdenEmbarque", ID_IncidenciaOrdenEmbarque, true));
        // Only when the session's sBase, in upper case, equals the database named here is a
        // related entity id added. Zero or negative values become NULL.
        if (System.Web.HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_PRIRORIX") {
            loData.Sentencia = loData.Sentencia + ",@ID_EntidadNegocioRelacionada = " + (ID_EntidadNegocioRelacionada <= 0 ? "NULL" : ID_EntidadNegocioRelacionada.ToString()); 
        }
        // Area and area contact are appended only when they have non-blank text; otherwise the
        // procedure defaults apply.
        loData.Sentencia = loData.Sentencia +
            ((Osa_Area == null || Osa_Area.Trim().Length == 0) ? "" : ",@Osa_Area = '" + Osa_Area + "'") +
            ((Osa_AreaContacto == null || Osa_AreaContacto.Trim().Length == 0) ? "" : ",@Osa_AreaContacto = '" + Osa_AreaContacto + "'");
        // Another database-specific addition, matched case-insensitively against sBase.
        // Responsable and Asignado are trimmed, so both must be set for that database.
        if (System.Web.HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_Calranex_Preventa2014".ToUpper()) {
            loData.Sentencia = loData.Sentencia +
                ",@Osa_Responsable = '" + Responsable.Trim() + "',@Osa_Asignado = '" + Asignado.Trim() + "'";

        }
        try
        {
            // GetData is inside the try, so a failing execution lands in the catch below and is
            // still logged.
            loData.GetData(ref lds_OrdenSalida);

            // Obtiene la última tabla del dataset
            LiNdx = lds_OrdenSalida.Tables.Count;
            LiNdx--;
            
            // A non-zero Error in the last table copies Error and ErrorDes (not Descripcion) into
            // Error and ErrorDesc.
            if (lds_OrdenSalida.Tables[LiNdx].Rows[0]["Error"].ToString().Trim() != "0")
            {

                Error = lds_OrdenSalida.Tables[LiNdx].Rows[0]["Error"].ToString().Trim();
                ErrorDesc = lds_OrdenSalida.Tables[LiNdx].Rows[0]["ErrorDes"].ToString().Trim();
                lb_Retorno = false;
                EstatusBitacora = "1";
                
            }

            // ID_OrdenSalida 0 is treated as a new order. The generated ticket and, when present
            // and non-empty, the commitment dates returned by the procedure are copied back into
            // the properties. The dates are parsed with the current culture.
            if (ID_OrdenSalida == 0)
            {
                Error = lds_OrdenSalida.Tables[LiNdx].Rows[0]["Error"].ToString().Trim();
                ErrorDesc = lds_OrdenSalida.Tables[LiNdx].Rows[0]["ErrorDes"].ToString().Trim();
                ID_Incidencia = lds_OrdenSalida.Tables[LiNdx].Rows[0]["id_incidencia"].ToString().Trim();
                // DBNull and empty text are skipped, so the values sent in the statement remain
                // when the procedure returns no date.
                if (lds_OrdenSalida.Tables[LiNdx].Rows[0]["Osa_FechaCompromisoInicio"] != DBNull.Value && lds_OrdenSalida.Tables[LiNdx].Rows[0]["Osa_FechaCompromisoInicio"].ToString().Trim().Length > 0)
                {
                    Osa_FechaCompromisoInicio = DateTime.Parse(lds_OrdenSalida.Tables[LiNdx].Rows[0]["Osa_FechaCompromisoInicio"].ToString());
                }
                if (lds_OrdenSalida.Tables[LiNdx].Rows[0]["Osa_FechaCompromisoTermino"] != DBNull.Value && lds_OrdenSalida.Tables[LiNdx].Rows[0]["Osa_FechaCompromisoTermino"].ToString().Trim().Length > 0)
                {
                    Osa_FechaCompromisoTermino = DateTime.Parse(lds_OrdenSalida.Tables[LiNdx].Rows[0]["Osa_FechaCompromisoTermino"].ToString());
                }
                // If the billing columns are missing or the amount is not a number, the amount
                // falls back to 0 and the validation flag to an empty string, and the save itself
                // is not failed.
                try
                {
                    MontoFacturarDist = Convert.ToDouble(lds_OrdenSalida.Tables[LiNdx].Rows[0]["MontoFacturarDist"].ToString());
                    AplicaValidacionFacturacionDist = lds_OrdenSalida.Tables[LiNdx].Rows[0]["AplicaValidacionFacturacionDist"].ToString();
                }
                catch
                {
                    MontoFacturarDist = 0;
                    AplicaValidacionFacturacionDist = "";
                }
                
            }
            
            // The return value and log status are set here from the same last-table row, so they
            // hold after both branches above. Success means Error is exactly "0" after trimming.
            lb_Retorno = lds_OrdenSalida.Tables[LiNdx].Rows[0]["Error"].ToString().Trim() == "0";
            EstatusBitacora = lds_OrdenSalida.Tables[LiNdx].Rows[0]["error"].ToString();
        }
        catch (Exception ex)
        {
            lb_Retorno = false;
            EstatusBitacora = "1";
            Error = "10";
            ErrorDesc = ex.ToString().Trim();  
              
        }
        // The log runs on success, procedure error and exception alike, and records the statement
        // built above.
        BitacoraSalidas();
        return lb_Retorno;
    }

    /// <summary>
    /// Runs the scan-validation procedure for the ticket, quoted as given, and returns the shared
    /// DataSet.
    /// </summary>
    public DataSet ValidaSalida()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_melvifen_ValidaScaneado '" + ID_Incidencia + "'";
        loData.GetData(ref lds_OrdenSalida);

        return lds_OrdenSalida;
    }

    /// <summary>
    /// Uses the base pipeline (Sentencia and GeneraSet) rather than loData. The log status comes
    /// from the last table, while BitacoraSalidas records loData.Sentencia as it currently stands.
    /// </summary>
    public DataSet Afecta_Salida()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaAfecta @ID_Incidencia = '" + ID_Incidencia + "',@ID_Persona = " + ID_PersonaUsuario;
        DataSet loSet01 = GeneraSet();
        EstatusBitacora = loSet01.Tables[loSet01.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return loSet01;
    }

    /// <summary>
    /// Cancels the ticket for the user; the log status is taken from the first table's first row.
    /// </summary>
    public DataSet Cancela_Salida()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_OrdenSalidaCancela '" + ID_Incidencia + "'," + ID_PersonaUsuario;
        loData.GetData(ref lds_OrdenSalida);
        EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Positional call in this order: detail id, quoted ticket, user, product, quantity, inbound
    /// detail id and reserved quantity. The procedure name is sent without EXEC, which SQL Server
    /// accepts only as the first text of the batch, so nothing may be placed before it.
    /// </summary>
    public DataSet GuardaOrdenSalidaDetalle()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ordensalidaDet " +
            ID_OrdenSalidaDetalle + ",'" +
            ID_Incidencia + "'," +
            ID_PersonaUsuario + "," +
            ID_Producto + "," +
            Osd_Cantidad + "," +
            ID_OrdenEntradaDetalle + "," +
            Oda_Cantidad;

        loData.GetData(ref lds_OrdenSalida);
        // The status comes from table 0 here, unlike methods that read the last table.
        EstatusBitacora = lds_OrdenSalida.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Looks up stock for a product in a warehouse. Both are sent positionally and unquoted.
    /// </summary>
    public DataSet Existencia()
    {

        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_ExistenciaSalidaDetalle " +
            ID_Producto + "," + ID_Almacen;
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Tarima and serie are trimmed and quoted. The result goes to its own DataSet field rather
    /// than lds_OrdenSalida.
    /// </summary>
    public DataSet ConsultaOrdenSalidaDetalleDisponible()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_OrdenSalidaDetDisponible " +
            ID_Producto.ToString() + "," + ID_Almacen.ToString() + 
            ",'" + Osl_Tarima.ToString().Trim() + "'" +
            ",'" + Oed_Serie.ToString().Trim() + "'";
        loData.GetData(ref lds_OrdenSalidaDetalleDisponible);
        return lds_OrdenSalidaDetalleDisponible;
    }

    /// <summary>
    /// Reserves stock for a detail line. lsProceso is trimmed and quoted as the last argument, and
    /// the log status comes from the last result table.
    /// </summary>
    public DataSet GuardaOrdenSalidaDetalleAparta(String lsProceso)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_OrdenSalidaDetApartado2 " +
            ID_OrdenSalidaDetalle + ",'" +
            ID_Incidencia.ToString().Trim() + "'," +
            ID_PersonaUsuario + "," +
            ID_Producto + "," +
            ID_OrdenEntradaDetalle + "," +
            Oda_Cantidad + ",'" + 
            Osl_Tarima.ToString().Trim() + "','" + lsProceso.Trim() + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        // The status is read from the last table, so results that return extra tables before the
        // status row still work.
        EstatusBitacora = lds_OrdenSalidaDetalleApartado.Tables[lds_OrdenSalidaDetalleApartado.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return lds_OrdenSalidaDetalleApartado;
    }
     
    /// <summary>
    /// Deletes every additional-service row of the ticket with a plain DELETE through the query
    /// path, then logs with status "0".
    /// </summary>
    public void InicializaSalidaServicioAdicionalOrdenSalida()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "delete MELVIFEN_ordensalidaservicioadicional where id_incidencia='" + ID_Incidencia.ToString().Trim() + "'";
        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        try
        {
            EstatusBitacora = "0";
        }
        catch (Exception ex)
        {
            EstatusBitacora = "1";
        }
        BitacoraSalidas();
         
    }

    /// <summary>
    /// Saves one additional-service line through positional arguments in the order the procedure
    /// expects. The statement is built in three appends that together form one comma-separated
    /// argument list.
    /// </summary>
    public bool GuardaOrdenSalidaServicioAdicional()
    {
        Boolean lB = false;
        // An ID_Empaque of 0 is sent as the unquoted null keyword.
        String lEmpaque = ID_Empaque == 0 ? "null" : ID_Empaque.ToString();
        
        
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaServicioAdicional " +
            ID_OrdenSalida.ToString() + ",'" +
            ID_Incidencia.ToString().Trim() + "'," +
            ID_PersonaEntidad.ToString() + "," +
            ID_ServicioAdicional.ToString();
        
        loData.Sentencia = loData.Sentencia + "," +
            ID_PersonaUsuario.ToString() + "," +
            ID_OrdenSalidaServicioAdicional.ToString() + "," +
            lEmpaque  + "," +
            Sda_Cantidad.ToString() + "," +
            Sda_Monto.ToString() + "," ;
        // The observation is trimmed and upper-cased, so "frágil " is stored as "FRÁGIL". It must
        // not be null.
        loData.Sentencia = loData.Sentencia + 
            Sda_NumerodePersona.ToString() + ",'" +
            Sda_Observacion.Trim().ToUpper() + "'";

        // The flag is set before the status is read. If either GetData or reading ID_ERROR throws,
        // the catch resets it, so true means both succeeded.
        try
        {
            loData.GetData(ref lds_OrdenSalidaDetalleApartado);
            lB = true;
            EstatusBitacora = lds_OrdenSalidaDetalleApartado.Tables[0].Rows[0]["ID_ERROR"].ToString().Trim();
        }
        catch (Exception ex)
        {
            lB = false;
            EstatusBitacora = "1";
        }
        BitacoraSalidas();
        return lB;
    }

    /// <summary>
    /// Pallet and box lookups share lds_OrdenSalidaDetalleDisponiblePallet, so a second call fills
    /// the same object the first one returned.
    /// </summary>
    public DataSet CargaComboPallet()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_OrdenSalidaDetDisponiblePallet " +
            ID_Producto.ToString() + "," + ID_Almacen.ToString() + 
            ",'" + Osl_Tarima.Trim() + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleDisponiblePallet);
        return lds_OrdenSalidaDetalleDisponiblePallet;
    }

    /// <summary>
    /// Looks up available boxes for product, warehouse and trimmed serie.
    /// </summary>
    public DataSet CargaComboCajaDiponible()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ConsultaCajaDisponible " +
            ID_Producto.ToString() + "," + ID_Almacen.ToString() +
            ",'" + Oed_Serie.Trim() + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleDisponiblePallet);
        return lds_OrdenSalidaDetalleDisponiblePallet;
    }

    /// <summary>
    /// Returns filter field definitions for Tipo, quoted as given.
    /// </summary>
    public DataSet CamposFiltro(String Tipo)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_melvifen_CamposFiltro '" + Tipo + "'";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Filter, ordering and reference are trimmed and quote-doubled. TipoDoA and ID_Almacen go
    /// unquoted as numbers, so Filtro, Ordenamiento and Referencia must be non-null.
    /// </summary>
    public DataSet CargaGridApartadoDisponible()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_OrdensalidaDetApartadoDisponible '" +
            ID_Incidencia.ToString().Trim() + "'," +
            ID_Producto.ToString() + ",'" + SqlTexto(Filtro.Trim())
            + "','" + SqlTexto(Ordenamiento.Trim()) + "','" + SqlTexto(Referencia.Trim()) + "'," + lSt_TipoDoA + "," + ID_Almacen;
        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        return lds_OrdenSalidaDetalleApartado;
    }

    /// <summary>
    /// The detail id is unquoted; ticket, tarima and serie are trimmed and quoted.
    /// </summary>
    public DataSet ConsultaOrdenSalidaDetalleApartado()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_OrdenSalidaDetApartadoConsulta " +
            ID_OrdenSalidaDetalle + ",'" +
            ID_Incidencia.ToString().Trim() + "'," +
            "'" + Osl_Tarima.ToString().Trim() + "'," +
            "'" + Oed_Serie.ToString().Trim() + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        return lds_OrdenSalidaDetalleApartado;
    }

    /// <summary>
    /// Like ConsultaOrdenSalidaDetalleApartado but filtered by pallet only.
    /// </summary>
    public DataSet CargaComboPalletApartado()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_OrdenSalidaDetApartadoConsultaPallet " +
            ID_OrdenSalidaDetalle + ",'" +
            ID_Incidencia.ToString().Trim() + "'," +
            "'" + Osl_Tarima.ToString().Trim() + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        return lds_OrdenSalidaDetalleApartado;
    }

    /// <summary>
    /// Like the pallet variant but filtered by serie.
    /// </summary>
    public DataSet CargaComboCajaApartado()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ConsultaCajaApartado " +
            ID_OrdenSalidaDetalle + ",'" +
            ID_Incidencia.ToString().Trim() + "'," +
            "'" + Oed_Serie.ToString().Trim() + "'";

        loData.GetData(ref lds_OrdenSalidaDetalleApartado);
        return lds_OrdenSalidaDetalleApartado;
    }
    
    /// <summary>
    /// Runs the file-data procedure for the trimmed ticket.
    /// </summary>
    public DataSet GeneraDatosArchivoSAP()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_TALVEVO_GeneraArchivoSap '" + ID_Incidencia.ToString().Trim() + "'";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Builds detail lines from an inbound ticket. The "error" value is logged first, then
    /// EstatusBitacora is overwritten with the Descripcion column, so after this method callers
    /// read the message from EstatusBitacora.
    /// </summary>
    public DataSet GuardaOrdenSalidaDetalleDesdeTicketEntrada(String id_IncidenciaEntrada)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_GeneraDetSalidaxTicketEntrada '" +
            id_IncidenciaEntrada + "','" + ID_Incidencia + "'," + ID_PersonaUsuario;

        loData.GetData(ref this.lds_OrdenSalida);
        EstatusBitacora = this.lds_OrdenSalida.Tables[this.lds_OrdenSalida.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        EstatusBitacora = this.lds_OrdenSalida.Tables[this.lds_OrdenSalida.Tables.Count - 1].Rows[0]["Descripcion"].ToString().Trim();
        return this.lds_OrdenSalida;
    }

    /// <summary>
    /// Serie passes through SqlTexto, so a null serie searches with an empty string.
    /// </summary>
    public DataSet BuscaSerie()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Rpt_ConsultaSeries '" + SqlTexto(Serie) + "'";
        loData.GetData(ref this.lds_OrdenSalida);
        return this.lds_OrdenSalida;
    }

    /// <summary>
    /// Uses a fresh DataSet, so its result is not shared with other methods.
    /// </summary>
    public DataSet ConsultaOrdensalidaIngresoEgreso() {
        DataSet ds = new DataSet();
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_OrdensalidaIngresoEgreso '" + ID_Incidencia + "'";
        loData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Copies the database, the current loData statement, user, role and EstatusBitacora into the
    /// log object and asks it to record. The menu id is fixed at 12, and PersonaEntidad also
    /// receives the database name.
    /// </summary>
    private void BitacoraSalidas()
    {
        oBitacora.BasedeDatos = this.BasedeDatos.ToString().Trim();
        oBitacora.PersonaEntidad = this.BasedeDatos.ToString().Trim();
        oBitacora.ID_Menu = 12;
        oBitacora.Mensaje = this.loData.Sentencia;
        oBitacora.ID_PersonaUsuario = ID_PersonaUsuario;
        oBitacora.ID_Roll = ID_Roll;
        // EstatusBitacora must already hold the outcome, which is why every caller sets it just
        // before this call.
        oBitacora.Estatus = this.EstatusBitacora;
        oBitacora.BitacoraVerificaPermiso();
    }

    /// <summary>
    /// Turns null into "" and doubles each single quote, e.g. O'Neil becomes O''Neil. The caller
    /// adds the surrounding quotes.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return (valor ?? "").Replace("'", "''");
    }

    /// <summary>
    /// Returns the trimmed text when it parses as a long, e.g. " 42 " gives "42". Null, empty or
    /// "4a" give the literal NULL.
    /// </summary>
    private static string SqlEntero(string valor)
    {
        long numero;
        return (valor != null && long.TryParse(valor.Trim(), out numero)) ? valor.Trim() : "NULL";
    }

    /// <summary>
    /// Tipo and id_Entidad pass through SqlEntero and the guide through SqlTexto. Referencia and
    /// ID_Incidencia are read from the instance and also quote-doubled.
    /// </summary>
    public DataSet ObtieneGuias(string Guia,string Tipo,string id_Entidad)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Execute SP_MELVIFEN_ImpPaqueteriaA  @tipo = " + SqlEntero(Tipo) + ",@ImpPaq_Guia='" + SqlTexto(Guia) + "',@id_Entidad=" + SqlEntero(id_Entidad) + ",@ImpPaq_Referencia='" + SqlTexto(Referencia) + "',@id_incidencia='"+SqlTexto(ID_Incidencia)+"'";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    public DataSet ObtieneGuiasBRIVOTIX()
    {
        loData.DataBase = "FH_BRIVOTIX";
        loData.Sentencia = "Execute SP_MELVIFEN_ImpPaqueteriaA  @tipo = 0";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    public DataSet GuardaImportacionBRIVOTIX()
    {
        DataSet lds = new DataSet();
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Execute SP_MELVIFEN_ImpPaqueteriaA  @tipo = 2, @ImpPaq_Guia = '" + Guia.ToString().Trim() +
            "', @ImpPaq_Identificador = '" + IdentificadorUnico.ToString().Trim() + "', @ImpPaq_Estatus = '" + Status.ToString().Trim() + "', @ImpPaq_Carrier  = '" + Carrier.ToString().Trim() + "', @ImpPaq_Referencia = '" + Referencia.ToString().Trim() +
            "', @ImpPaq_InfoServicio = '" + InfoServicio.ToString().Trim() + "', @ImpPaq_PesoEnvio = '" + PesoEnvio.ToString().Trim() +
            "', @ImpPaq_PesoPaquete = '" + PesoPaquete.ToString().Trim() + "', @ImpPaq_SecuenciaPaquete = '" + SecuenciaPaquete.ToString().Trim() +
            "', @ImpPaq_ContadorPaquete = '" + ContadorPaquete.ToString().Trim() + "', @ImpPaq_Embalage = '" + Embalage.ToString().Trim() +
            "', @ImpPaq_FechaEstatus = '" + FechaEstatus.ToString().Trim() + "', @ImpPaq_ContactoEntrega= '" + ContactoEntrega.ToString().Trim() +
            "', @ImpPaq_UMPesoEnvio = '" + UMPesoEnvio.ToString().Trim() +
            "', @ImpPaq_UMPesoPaquete  = '" + UMPesoPaquete.ToString().Trim() + "', @ImpPaq_Destino = '" + Destino.ToString().Trim() + "'";
        loData.GetData(ref lds);
        return lds;
    }

    /// <summary>
    /// Uses a separate base class instance whose database is copied from this one. Dates pass
    /// through Valida_Fecha with "Inicio" and "Termino", while Tipo and the two status ids go
    /// unquoted.
    /// </summary>
    public DataSet ConsultaMntApartarAfectar() {
        clsMELVIFEN_ClaseBase Obj = new clsMELVIFEN_ClaseBase();
        Obj.BaseDeDatos = this.BasedeDatos;
        Obj.Sentencia = 
             "Execute sp_MELVIFEN_Mnt_OrdenSalida "
             + clsMELVIFEN_ClaseBase.validarParametro("@Tipo", Tipo, false)
             + clsMELVIFEN_ClaseBase.validarParametro("@FechaInicio", this.Valida_Fecha(this.FechaInicio.ToString(), "Inicio"), true)
             + clsMELVIFEN_ClaseBase.validarParametro("@FechaTermino", this.Valida_Fecha(this.FechaTermino.ToString(), "Termino"), true)
             + clsMELVIFEN_ClaseBase.validarParametro("@Color", this.Color, true)
             + clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus", this.ID_Estatus.ToString(), false)
             + clsMELVIFEN_ClaseBase.validarParametro("@ID_PersonaUsuario", this.ID_PersonaUsuario.ToString(), false)
             + clsMELVIFEN_ClaseBase.validarParametro("@ID_IncidenciaEmbarque", this.ID_IncidenciaOrdenEmbarque, true)
             + clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus_Embarque", this.ID_Estatus_Embarque.ToString(), false);
        Obj.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Obj.Sentencia);
        return Obj.GeneraSet();
    }

    /// <summary>
    /// Read by EditaXTicket and GuardaOrdenSalida to choose the standard layout.
    /// </summary>
    public Boolean OS_Estandar
    {
        get { return this.lb_OS_Estandar; }
        set { this.lb_OS_Estandar = value; }
    }

    /// <summary>
    /// Search start date read by ConsultaOrdenesSalidaCab and written as yyyyMMdd.
    /// </summary>
    private DateTime fechaInicio;
    /// <summary>
    /// Indica la Fecha Inicial de la Incidencia
    /// </summary>		
    public DateTime fechaInicioBus
    {
        get { return this.fechaInicio; }
        set { this.fechaInicio = value; }
    }

    private DateTime fechaTermino;
    /// <summary>
    /// Indica la Fecha Final de la Incidencia
    /// </summary>		
    public DateTime fechaTerminoBus
    {
        get { return this.fechaTermino; }
        set { this.fechaTermino = value; }
    }

    /// <summary>
    /// Trimmed by ConsultaOrdenesSalidaCab, so it must be set before searching.
    /// </summary>
    private String Busqueda;
    /// <summary>
    /// Indica la Busqueda del numero de incidencia
    /// </summary>	
    public string busquedaBus
    {
        get { return this.Busqueda; }
        set { this.Busqueda = value; }
    }


    /// <summary>
    /// Inserted unquoted into the header search, so it must be numeric text.
    /// </summary>
    private String Estatus;
    /// <summary>
    /// Indica el Estatus de la busqueda
    /// </summary>	
    public string EstatusBus
    {
        get { return this.Estatus; }
        set { this.Estatus = value; }
    }

    private long lLo_ID_OrdenSalida;
    /// <summary>
    /// 0 tells GuardaOrdenSalida the order is new; it then writes the generated ticket into
    /// ID_Incidencia.
    /// </summary>
    public long ID_OrdenSalida
    {
        get { return this.lLo_ID_OrdenSalida; }
        set { this.lLo_ID_OrdenSalida = value; }
    }

    private String lSt_ID_Incidencia;
    /// <summary>
    /// Ticket key used by nearly every method. Many of them call Trim on it, so it must not be null
    /// there.
    /// </summary>
    public String ID_Incidencia
    {
        get { return this.lSt_ID_Incidencia; }
        set { this.lSt_ID_Incidencia = value; }
    }

    private String lSt_ID_IncidenciaPadre;
    public String ID_IncidenciaPadre
    {
        get { return this.lSt_ID_IncidenciaPadre; }
        set { this.lSt_ID_IncidenciaPadre = value; }
    }


    private Int32 lIn_ID_PersonaEntidad;
    public Int32 ID_PersonaEntidad
    {
        get { return this.lIn_ID_PersonaEntidad; }
        set { this.lIn_ID_PersonaEntidad = value; }
    }

    private Int32 lIn_ID_PersonaUsuario;
    public Int32 ID_PersonaUsuario
    {
        get { return this.lIn_ID_PersonaUsuario; }
        set { this.lIn_ID_PersonaUsuario = value; }
    }

    private Int32 lIn_ID_Zona;
    public Int32 ID_Zona
    {
        get { return this.lIn_ID_Zona; }
        set { this.lIn_ID_Zona = value; }
    }
    
    private Int32 lIn_ID_PersonaContactoCallCenter;
    public Int32 ID_PersonaContactoCallCenter
    {
        get { return this.lIn_ID_PersonaContactoCallCenter; }
        set { this.lIn_ID_PersonaContactoCallCenter = value; }
    }

    private Int32 lIn_ID_EntidadNegocioClienteOrigen;
    public Int32 ID_EntidadNegocioClienteOrigen
    {
        get { return this.lIn_ID_EntidadNegocioClienteOrigen; }
        set { this.lIn_ID_EntidadNegocioClienteOrigen = value; }
    }

    private Int32 lIn_ID_EntidadNegocioClienteDestino;
    public Int32 ID_EntidadNegocioClienteDestino
    {
        get { return this.lIn_ID_EntidadNegocioClienteDestino; }
        set { this.lIn_ID_EntidadNegocioClienteDestino = value; }
    }

    private Int32 lIn_ID_EntidadNegocioDireccionOrigen;
    public Int32 ID_EntidadNegocioDireccionOrigen
    {
        get { return this.lIn_ID_EntidadNegocioDireccionOrigen; }
        set { this.lIn_ID_EntidadNegocioDireccionOrigen = value; }
    }

    private Int32 lIn_ID_EntidadNegocioDireccionDestino;
    public Int32 ID_EntidadNegocioDireccionDestino
    {
        get { return this.lIn_ID_EntidadNegocioDireccionDestino; }
        set { this.lIn_ID_EntidadNegocioDireccionDestino = value; }
    }

    private Int32 lIn_ID_EntidadNegocioDireccionConfirmado;
    public Int32 ID_EntidadNegocioDireccionConfirmado
    {
        get { return this.lIn_ID_EntidadNegocioDireccionConfirmado; }
        set { this.lIn_ID_EntidadNegocioDireccionConfirmado = value; }
    }

    private Int32 lIn_ID_Vehiculo;
    public Int32 ID_Vehiculo
    {
        get { return this.lIn_ID_Vehiculo; }
        set { this.lIn_ID_Vehiculo = value; }
    }

    private Int32 lIn_ID_EstadoOrigen;
    public Int32 ID_EstadoOrigen
    {
        get { return this.lIn_ID_EstadoOrigen; }
        set { this.lIn_ID_EstadoOrigen = value; }
    }

    private Int32 lIn_ID_EstadoDestino;
    public Int32 ID_EstadoDestino
    {
        get { return this.lIn_ID_EstadoDestino; }
        set { this.lIn_ID_EstadoDestino = value; }
    }

    private Int32 lIn_TipoServicioFacturacion;
    public Int32 ID_TipoServicioFacturacion
    {
        get { return this.lIn_TipoServicioFacturacion; }
        set { this.lIn_TipoServicioFacturacion = value; }
    }

    /// <summary>
    /// GuardaOrdenSalida may rewrite it to the text NULL, and it is sent unquoted.
    /// </summary>
    public string ID_ValorGrupo
    {
        get { return this.ls_ValorGrupo; }
        set { this.ls_ValorGrupo = value; }
    }


    private Int32 lIn_ID_ZonaEntrega;
    public Int32 ID_ZonaEntrega
    {
        get { return this.lIn_ID_ZonaEntrega; }
        set { this.lIn_ID_ZonaEntrega = value; }
    }

    private Int32 lIn_ID_ProcedimientoAlmacen;
    public Int32 ID_ProcedimientoAlmacen
    {
        get { return this.lIn_ID_ProcedimientoAlmacen; }
        set { this.lIn_ID_ProcedimientoAlmacen = value; }
    }

    private Int32 lIn_ID_ProcedimientoDistribucion;
    public Int32 ID_ProcedimientoDistribucion
    {
        get { return this.lIn_ID_ProcedimientoDistribucion; }
        set { this.lIn_ID_ProcedimientoDistribucion = value; }
    }

    private Int32 lIn_ID_UnidadMedida;
    public Int32 ID_UnidadMedida
    {
        get { return this.lIn_ID_UnidadMedida; }
        set { this.lIn_ID_UnidadMedida = value; }
    }

    private Int32 lIn_ID_Transportista;
    public Int32 ID_Transportista
    {
        get { return this.lIn_ID_Transportista; }
        set { this.lIn_ID_Transportista = value; }
    }

    private Int32 lIn_ID_Estatus;
    public Int32 ID_Estatus
    {
        get { return this.lIn_ID_Estatus; }
        set { this.lIn_ID_Estatus = value; }
    }

    int lIn_ID_Proceso;
    public int ID_Proceso
    {
        get => lIn_ID_Proceso;
        set => lIn_ID_Proceso = value;
    }

    /// <summary>
    /// -1 is the "no warehouse" marker for GuardaOrdenSalida; other methods send the number as it
    /// is.
    /// </summary>
    Int32 Lsm_ID_Almacen;
    public Int32 ID_Almacen
    {
        get { return this.Lsm_ID_Almacen; }
        set { this.Lsm_ID_Almacen = value; }
    }

    Int32 Lsm_ID_AlmacenLDD;
    public Int32 ID_AlmacenLDD
    {
        get { return this.Lsm_ID_AlmacenLDD; }
        set { this.Lsm_ID_AlmacenLDD = value; }
    }

    private Int32 lIn_ID_TipoServicioDistribucion;
    public Int32 ID_TipoServicioDistribucion
    {
        get { return this.lIn_ID_TipoServicioDistribucion; }
        set { this.lIn_ID_TipoServicioDistribucion = value; }
    }

    private Int32 lIn_ID_TipoServicioDistribucionFtl;
    public Int32 ID_TipoServicioDistribucionFtl
    {
        get { return this.lIn_ID_TipoServicioDistribucionFtl; }
        set { this.lIn_ID_TipoServicioDistribucionFtl = value; }
    }

    private Int32 lIn_ID_TipoEnvio;
    public Int32 ID_TipoEnvio
    {
        get { return this.lIn_ID_TipoEnvio; }
        set { this.lIn_ID_TipoEnvio = value; }
    }

    private Int32 lIn_ID_TipoEnvioHot;
    public Int32 ID_TipoEnvioHot
    {
        get { return this.lIn_ID_TipoEnvioHot; }
        set { this.lIn_ID_TipoEnvioHot = value; }
    }
    
    private Int32 lIn_ID_PersonaIngeniero;
    public Int32 ID_PersonaIngeniero
    {
        get { return this.lIn_ID_PersonaIngeniero; }
        set { this.lIn_ID_PersonaIngeniero = value; }
    }

    private Int32 lIn_ID_EntidadNegocioClientePartner;
    public Int32 ID_EntidadNegocioClientePartner
    {
        get { return this.lIn_ID_EntidadNegocioClientePartner; }
        set { this.lIn_ID_EntidadNegocioClientePartner = value; }
    }

    private String lSt_Osa_Orden;
    public String Osa_Orden
    {
        get { return this.lSt_Osa_Orden; }
        set { this.lSt_Osa_Orden = value; }
    }

    private DateTime lDt_Osa_FechaRegistro;
    public DateTime Osa_FechaRegistro
    {
        get { return this.lDt_Osa_FechaRegistro; }
        set { this.lDt_Osa_FechaRegistro = value; }
    }

    private DateTime lDt_Osa_FechaEmbarque;
    public DateTime Osa_FechaEmbarque
    {
        get { return this.lDt_Osa_FechaEmbarque; }
        set { this.lDt_Osa_FechaEmbarque = value; }
    }

    private DateTime lDt_Osa_FechaCompromisoInicio;
    public DateTime Osa_FechaCompromisoInicio
    {
        get { return this.lDt_Osa_FechaCompromisoInicio; }
        set { this.lDt_Osa_FechaCompromisoInicio = value; }
    }

    private DateTime lDt_Osa_FechaCompromisoTermino;
    public DateTime Osa_FechaCompromisoTermino
    {
        get { return this.lDt_Osa_FechaCompromisoTermino; }
        set { this.lDt_Osa_FechaCompromisoTermino = value; }
    }

    private DateTime lDt_Osa_FechaRecoleccion;
    public DateTime Osa_FechaRecoleccion
    {
        get { return this.lDt_Osa_FechaRecoleccion; }
        set { this.lDt_Osa_FechaRecoleccion = value; }
    }

    /// <summary>
    /// Second accessor over the same field as Osa_FechaRecoleccion, so setting either one changes
    /// both.
    /// </summary>
    public DateTime LDt_Osa_FechaRecoleccion
    {
        get { return this.lDt_Osa_FechaRecoleccion; }
        set { this.lDt_Osa_FechaRecoleccion = value; }
    }


    private String lSt_Osa_Guia;
    public String Osa_Guia
    {
        get { return this.lSt_Osa_Guia; }
        set { this.lSt_Osa_Guia = value; }
    }

    /// <summary>
    /// Sent with three decimals by GuardaOrdenSalida.
    /// </summary>
    private float lFl_Osa_Cantidad;
    public float Osa_Cantidad
    {
        get { return this.lFl_Osa_Cantidad; }
        set { this.lFl_Osa_Cantidad = value; }
    }

    private float lFl_Osa_Peso;
    public float Osa_Peso
    {
        get { return this.lFl_Osa_Peso; }
        set { this.lFl_Osa_Peso = value; }
    }

    private Boolean lBi_Osa_RestriccionTracCam;
    public Boolean Osa_RestriccionTracCam
    {
        get { return this.lBi_Osa_RestriccionTracCam; }
        set { this.lBi_Osa_RestriccionTracCam = value; }
    }

    private Boolean lBi_Osa_MaterialPeligroso;
    public Boolean Osa_MaterialPeligroso
    {
        get { return this.lBi_Osa_MaterialPeligroso; }
        set { this.lBi_Osa_MaterialPeligroso = value; }
    }

    private String lSt_Osa_Observaciones;
    public String Osa_Observaciones
    {
        get { return this.lSt_Osa_Observaciones; }
        set { this.lSt_Osa_Observaciones = value; }
    }

    private Boolean lBi_Osa_MayoristaMinorista;
    public Boolean Osa_MayoristaMinorista
    {
        get { return this.lBi_Osa_MayoristaMinorista; }
        set { this.lBi_Osa_MayoristaMinorista = value; }
    }

    private Boolean lBi_Osa_ImportaExporta;
    public Boolean Osa_ImportaExporta
    {
        get { return this.lBi_Osa_ImportaExporta; }
        set { this.lBi_Osa_ImportaExporta = value; }
    }

    private float lMo_Osa_MontoImportaExporta;
    public float Osa_MontoImportaExporta
    {
        get { return this.lMo_Osa_MontoImportaExporta; }
        set { this.lMo_Osa_MontoImportaExporta = value; }
    }

    private String lSt_Osa_Referencia;
    public String Osa_Referencia
    {
        get { return this.lSt_Osa_Referencia; }
        set { this.lSt_Osa_Referencia = value; }
    }

    private float lFl_Osa_FacturarBultos;
    public float Osa_FacturarBultos
    {
        get { return this.lFl_Osa_FacturarBultos; }
        set { this.lFl_Osa_FacturarBultos = value; }
    }

    private Int32 lIn_Osa_FacturarFH;
    public Int32 Osa_FacturarFH
    {
        get { return this.lIn_Osa_FacturarFH; }
        set { this.lIn_Osa_FacturarFH = value; }
    }

    private float lFl_Osa_LDD_Kilometraje;
    public float Osa_LDD_Kilometraje
    {
        get { return this.lFl_Osa_LDD_Kilometraje; }
        set { this.lFl_Osa_LDD_Kilometraje = value; }
    }

    private String lSt_Osa_LDD_Autorizacion;
    public String Osa_LDD_Autorizacion
    {
        get { return this.lSt_Osa_LDD_Autorizacion; }
        set { this.lSt_Osa_LDD_Autorizacion = value; }
    }

    private DateTime lDt_Osa_LDD_FechaAutoriza;
    public DateTime Osa_LDD_FechaAutoriza
    {
        get { return this.lDt_Osa_LDD_FechaAutoriza; }
        set { this.lDt_Osa_LDD_FechaAutoriza = value; }
    }

    private Int32 lIn_ID_Prioridad;
    public Int32 ID_Prioridad
    {
        get { return this.lIn_ID_Prioridad; }
        set { this.lIn_ID_Prioridad = value; }
    }

    /// <summary>
    /// Passes through to the base class BaseDeDatos, so loData and the base pipeline read the same
    /// database name.
    /// </summary>
    public String BasedeDatos
    {
        get { return this.BaseDeDatos; }
        set { this.BaseDeDatos = value; }
    }

    private Int32 lIn_ID_FormaPago;
    public Int32 ID_FormaPago
    {
        get { return this.lIn_ID_FormaPago; }
        set { this.lIn_ID_FormaPago = value; }
    }

    private Int32 lIn_ID_Ingeniero;
    public Int32 ID_Ingeniero
    {
        get { return this.lIn_ID_Ingeniero; }
        set { this.lIn_ID_Ingeniero = value; }
    }

    private String lSt_Osa_TarimaDoc;
    public String Osa_TarimaDoc
    {
        get { return this.lSt_Osa_TarimaDoc; }
        set { this.lSt_Osa_TarimaDoc = value; }
    }

    private String lSt_Osa_ProductoDet;
    public String Osa_ProductoDet
    {
        get { return this.lSt_Osa_ProductoDet; }
        set { this.lSt_Osa_ProductoDet = value; }
    }
    
    /// <summary>
    /// Passed to SqlEntero, so non-numeric text reaches the procedure as NULL.
    /// </summary>
    private String lst_TipoBlo;
    public String TipoBlo
    {
        get { return this.lst_TipoBlo; }
        set { this.lst_TipoBlo = value; }
    }

    public int ID_VehiculoFamilia
    {
        get { return lIn_ID_VehiculoFamilia; }
        set { lIn_ID_VehiculoFamilia = value; }
    }

    private Int32 lIn_ID_EntidadNegocioResponsable;
    public Int32 ID_EntidadNegocioResponsable
    {
        get { return this.lIn_ID_EntidadNegocioResponsable; }
        set { this.lIn_ID_EntidadNegocioResponsable = value; }
    }
    
    public Int32 ID_Cedis
    {
        get { return this.lIn_ID_Cedis; }
        set { this.lIn_ID_Cedis = value; }
    }

    /// <summary>
    /// Appended as True or False in the standard block.
    /// </summary>
    public bool osa_flejado
    {
        get { return m_Flejado; }
        set { m_Flejado = value; }
    }

    string lSt_Osa_QrCode;
    public string Osa_QrCode
    {
        get => lSt_Osa_QrCode;
        set => lSt_Osa_QrCode = value;
    }

    string lSt_Osa_Firma;
    public string Osa_Firma
    {
        get => lSt_Osa_Firma;
        set => lSt_Osa_Firma = value;
    }
    string lSt_Osa_Coordenadas;
    public string Osa_Coordenadas
    {
        get => lSt_Osa_Coordenadas;
        set => lSt_Osa_Coordenadas = value;
    }

    public Int32 ID_EntidadNegocioFacturar
    {
        get { return this.lIn_ID_EntidadNegocioFacturar; }
        set { this.lIn_ID_EntidadNegocioFacturar = value; }
    }

    string lSt_Osa_Area;
    public string Osa_Area
    {
        get => lSt_Osa_Area;
        set => lSt_Osa_Area = value;
    }
    string lSt_Osa_AreaContacto;
    public string Osa_AreaContacto
    {
        get => lSt_Osa_AreaContacto;
        set => lSt_Osa_AreaContacto = value;
    }
    string lSt_Inc_Nota;
    public string Inc_Nota
    {
        get => lSt_Inc_Nota;
        set => lSt_Inc_Nota = value;
    }

    private String lStr_Osa_TipoMaterialPeligroso;
    public String Osa_TipoMaterialPeligroso
    {
        get { return this.lStr_Osa_TipoMaterialPeligroso; }
        set { this.lStr_Osa_TipoMaterialPeligroso = value; }
    }

    private Boolean lBo_Osa_EquipoSeguridad;
    public Boolean Osa_EquipoSeguridad
    {
        get { return this.lBo_Osa_EquipoSeguridad; }
        set { this.lBo_Osa_EquipoSeguridad = value; }
    }

    private Boolean lBo_Osa_EntregaADetalle;
    public Boolean Osa_EntregaADetalle
    {
        get { return this.lBo_Osa_EntregaADetalle; }
        set { this.lBo_Osa_EntregaADetalle = value; }
    }

    private Boolean lBo_Osa_EntregaCajaCerrada;
    public Boolean Osa_EntregaCajaCerrada
    {
        get { return this.lBo_Osa_EntregaCajaCerrada; }
        set { this.lBo_Osa_EntregaCajaCerrada = value; }
    }

    private Boolean lBo_Osa_Entregar_FACTURAS;
    public Boolean Osa_Entregar_FACTURAS
    {
        get { return this.lBo_Osa_Entregar_FACTURAS; }
        set { this.lBo_Osa_Entregar_FACTURAS = value; }
    }

    private Boolean lBo_Osa_Entregar_OrdenesDeCompra;
    public Boolean Osa_Entregar_OrdenesDeCompra
    {
        get { return this.lBo_Osa_Entregar_OrdenesDeCompra; }
        set { this.lBo_Osa_Entregar_OrdenesDeCompra = value; }
    }

    private Boolean lBo_Osa_Entregar_Remision;
    public Boolean Osa_Entregar_Remision
    {
        get { return this.lBo_Osa_Entregar_Remision; }
        set { this.lBo_Osa_Entregar_Remision = value; }
    }

    private Boolean lBo_Osa_Entregar_HojDeSeguridad;
    public Boolean Osa_Entregar_HojDeSeguridad
    {
        get { return this.lBo_Osa_Entregar_HojDeSeguridad; }
        set { this.lBo_Osa_Entregar_HojDeSeguridad = value; }
    }


    private Boolean lBo_Osa_Entregar_Pedimentos;
    public Boolean Osa_Entregar_Pedimentos
    {
        get { return this.lBo_Osa_Entregar_Pedimentos; }
        set { this.lBo_Osa_Entregar_Pedimentos = value; }
    }

    private Boolean lBo_Osa_Entregar_PackingList;
    public Boolean Osa_Entregar_PackingList
    {
        get { return this.lBo_Osa_Entregar_PackingList; }
        set { this.lBo_Osa_Entregar_PackingList = value; }
    }

    private Boolean lBo_Osa_Entregar_Otros;
    public Boolean Osa_Entregar_Otros
    {
        get { return this.lBo_Osa_Entregar_Otros; }
        set { this.lBo_Osa_Entregar_Otros = value; }
    }

    private Boolean lBo_Osa_Entregar_CertificadoAnalisis;
    public Boolean Osa_Entregar_CertificadoAnalisis
    {
        get { return this.lBo_Osa_Entregar_CertificadoAnalisis; }
        set { this.lBo_Osa_Entregar_CertificadoAnalisis = value; }
    }

    private Boolean lBo_Osa_Recolectar_IMR;
    public Boolean Osa_Recolectar_IMR
    {
        get { return this.lBo_Osa_Recolectar_IMR; }
        set { this.lBo_Osa_Recolectar_IMR = value; }
    }

    private Boolean lBo_Osa_Recolectar_Folios;
    public Boolean Osa_Recolectar_Folios
    {
        get { return this.lBo_Osa_Recolectar_Folios; }
        set { this.lBo_Osa_Recolectar_Folios = value; }
    }


    private Boolean lBo_Osa_Recolectar_GR;
    public Boolean Osa_Recolectar_GR
    {
        get { return this.lBo_Osa_Recolectar_GR; }
        set { this.lBo_Osa_Recolectar_GR = value; }
    }

    private Boolean lBo_Osa_Recolectar_FacturaConFirma;
    public Boolean Osa_Recolectar_FacturaConFirma
    {
        get { return this.lBo_Osa_Recolectar_FacturaConFirma; }
        set { this.lBo_Osa_Recolectar_FacturaConFirma = value; }
    }

    private Boolean lBo_Osa_Recolectar_FacturaConSello;
    public Boolean Osa_Recolectar_FacturaConSello
    {
        get { return this.lBo_Osa_Recolectar_FacturaConSello; }
        set { this.lBo_Osa_Recolectar_FacturaConSello = value; }
    }


    private Boolean lBo_Osa_Recolectar_TalonDeEmbarque;
    public Boolean Osa_Recolectar_TalonDeEmbarque
    {
        get { return this.lBo_Osa_Recolectar_TalonDeEmbarque; }
        set { this.lBo_Osa_Recolectar_TalonDeEmbarque = value; }
    }

    private Boolean lBo_Osa_Recolectar_GuiaDeEmbarque;
    public Boolean Osa_Recolectar_GuiaDeEmbarque
    {
        get { return this.lBo_Osa_Recolectar_GuiaDeEmbarque; }
        set { this.lBo_Osa_Recolectar_GuiaDeEmbarque = value; }
    }

    private Boolean lBo_Osa_Recolectar_NotaDentrega;
    public Boolean Osa_Recolectar_NotaDentrega
    {
        get { return this.lBo_Osa_Recolectar_NotaDentrega; }
        set { this.lBo_Osa_Recolectar_NotaDentrega = value; }
    }

    private Boolean lBo_Osa_Recolectar_Pedimentos;
    public Boolean Osa_Recolectar_Pedimentos
    {
        get { return this.lBo_Osa_Recolectar_Pedimentos; }
        set { this.lBo_Osa_Recolectar_Pedimentos = value; }
    }


    private String lStr_Osa_InstruccionesEspecialesEntrega;
    public String Osa_InstruccionesEspecialesEntrega
    {
        get { return this.lStr_Osa_InstruccionesEspecialesEntrega; }
        set { this.lStr_Osa_InstruccionesEspecialesEntrega = value; }
    }

    private String lStr_Osa_Control;
    public String Osa_Control
    {
        get { return this.lStr_Osa_Control; }
        set { this.lStr_Osa_Control = value; }
    }

    private String lStr_Osa_SalesOrder;
    public String Osa_SalesOrder
    {
        get { return this.lStr_Osa_SalesOrder; }
        set { this.lStr_Osa_SalesOrder = value; }
    }

    private String lStr_Osa_Pedido;
    public String Osa_Pedido
    {
        get { return this.lStr_Osa_Pedido; }
        set { this.lStr_Osa_Pedido = value; }
    }

    private String lStr_Osa_Pedimento;
    public String Osa_Pedimento
    {
        get { return this.lStr_Osa_Pedimento; }
        set { this.lStr_Osa_Pedimento = value; }
    }

    private float lFlo_Osa_Volumen;
    public float Osa_Volumen
    {
        get { return this.lFlo_Osa_Volumen; }
        set { this.lFlo_Osa_Volumen = value; }
    }


    private Int32 lInt_Osa_Piezas;
    public Int32 Osa_Piezas
    {
        get { return this.lInt_Osa_Piezas; }
        set { this.lInt_Osa_Piezas = value; }
    }


    private Int32 lInt_Osa_Bultos;
    public Int32 Osa_Bultos
    {
        get { return this.lInt_Osa_Bultos; }
        set { this.lInt_Osa_Bultos = value; }
    }


    private Int32 lInt_Osa_Tarimas;
    public Int32 Osa_Tarimas
    {
        get { return this.lInt_Osa_Tarimas; }
        set { this.lInt_Osa_Tarimas = value; }
    }


    private float lInt_Osa_Longitud;
    public float Osa_Longitud
    {
        get { return this.lInt_Osa_Longitud; }
        set { this.lInt_Osa_Longitud = value; }
    }


    private float lInt_Osa_Ancho;
    public float Osa_Ancho
    {
        get { return this.lInt_Osa_Ancho; }
        set { this.lInt_Osa_Ancho = value; }
    }


    private float lInt_Osa_Alto;
    public float Osa_Alto
    {
        get { return this.lInt_Osa_Alto; }
        set { this.lInt_Osa_Alto = value; }
    }


    private long lLo_ID_OrdenSalidaDetalle;
    public long ID_OrdenSalidaDetalle
    {
        get { return this.lLo_ID_OrdenSalidaDetalle; }
        set { this.lLo_ID_OrdenSalidaDetalle = value; }
    }

    private long lLo_Id_OrdenSalida;

    private Int32 lLi_ID_PersonaUsuario;

    private long lLo_ID_Producto;
    public long ID_Producto
    {
        get { return this.lLo_ID_Producto; }
        set { this.lLo_ID_Producto = value; }
    }

    /// <summary>
    /// Decimal quantity inserted unquoted by the detail and uniform procedures.
    /// </summary>
    private Decimal lDt_Osd_Cantidad;
    public Decimal Osd_Cantidad
    {
        get { return this.lDt_Osd_Cantidad; }
        set { this.lDt_Osd_Cantidad = value; }
    }

    private DateTime lDt_Osd_FechaRegistro;
    public DateTime Osd_FechaRegistro
    {
        get { return this.lDt_Osd_FechaRegistro; }
        set { this.lDt_Osd_FechaRegistro = value; }
    }
    
    String  lSt_Filtro;
    public string Filtro
    {
        get { return this.lSt_Filtro; }
        set { this.lSt_Filtro = value; }
    }

    String  lSt_Ordenamiento;
    public string Ordenamiento
    {
        get { return this.lSt_Ordenamiento; }
        set { this.lSt_Ordenamiento = value; }
    }

    String lSt_Referencia;
    public string Referencia
    {
        get { return this.lSt_Referencia; }
        set { this.lSt_Referencia = value; }
    }

    /// <summary>
    /// An int inserted unquoted as a number.
    /// </summary>
    int lSt_TipoDoA;
    public Int32 TipoDoA
    {
        get { return this.lSt_TipoDoA; }
        set { this.lSt_TipoDoA = value; }
    }


    private Int32 lInt_ID_PersonaEntidad;

    private Int32 lInt_ID_ServicioAdicional;
    public Int32 ID_ServicioAdicional
    {
        get { return this.lInt_ID_ServicioAdicional; }
        set { this.lInt_ID_ServicioAdicional = value; }
    }

    private Int32 lInt_ID_PersonaUsuario;

    private Int32 lInt_ID_OrdenSalidaServicioAdicional;
    public Int32 ID_OrdenSalidaServicioAdicional
    {
        get { return this.lInt_ID_OrdenSalidaServicioAdicional; }
        set { this.lInt_ID_OrdenSalidaServicioAdicional = value; }
    }

    private Int32 lInt_ID_Empaque;
    public Int32 ID_Empaque
    {
        get { return this.lInt_ID_Empaque; }
        set { this.lInt_ID_Empaque = value; }
    }

    private Int32 lInt_Sda_Cantidad;
    public Int32 Sda_Cantidad
    {
        get { return this.lInt_Sda_Cantidad; }
        set { this.lInt_Sda_Cantidad = value; }
    }

    private float Dou_Sda_Monto;
    public float Sda_Monto
    {
        get { return this.Dou_Sda_Monto; }
        set { this.Dou_Sda_Monto = value; }
    }

    private Int32 lInt_Sda_NumerodePersona;
    public Int32 Sda_NumerodePersona
    {
        get { return this.lInt_Sda_NumerodePersona; }
        set { this.lInt_Sda_NumerodePersona = value; }
    }

    public String Sda_Observacion
    {
        get { return this.lSt_Sda_Observacion; }
        set { this.lSt_Sda_Observacion = value; }
    }

    private DateTime lDt_Sda_FechaRegistro;
    public DateTime Sda_FechaRegistro
    {
        get { return this.lDt_Sda_FechaRegistro; }
        set { this.lDt_Sda_FechaRegistro = value; }
    }

    /// <summary>
    /// Dates kept as text. SeguimientoRecolecciones writes them, and SeguimientoSalidas and
    /// ConsultaMntApartarAfectar read them.
    /// </summary>
    String sFechaInicio;
    public string FechaInicio
    {
        get { return this.sFechaInicio; }
        set { this.sFechaInicio = value; }
    }

    String sFechaTermino;
    public string FechaTermino
    {
        get { return this.sFechaTermino; }
        set { this.sFechaTermino = value; }
    }

    public String Serie
    {
        get { return this.lSt_Serie; }
        set { this.lSt_Serie = value; }
    }

    /// <summary>
    /// Exposed both directly and through its property; ConsultaDatosEtiquetaxTicketSalida reads the
    /// field itself.
    /// </summary>
    public long lLo_ID_OrdenSalidaDetalleApartado;
    public long ID_OrdenSalidaDetalleApartado
    {
        get { return this.lLo_ID_OrdenSalidaDetalleApartado; }
        set { this.lLo_ID_OrdenSalidaDetalleApartado = value; }
    }

    private long lLo_ID_OrdenEntradaDetalle;
    public long ID_OrdenEntradaDetalle
    {
        get { return this.lLo_ID_OrdenEntradaDetalle; }
        set { this.lLo_ID_OrdenEntradaDetalle = value; }
    }

    private Decimal lFl_Oda_Cantidad;
    public Decimal Oda_Cantidad
    {
        get { return this.lFl_Oda_Cantidad; }
        set { this.lFl_Oda_Cantidad = value; }
    }

    private DateTime lDt_Oda_FechaRegistro;
    public DateTime Oda_FechaRegistro
    {
        get { return this.lDt_Oda_FechaRegistro; }
        set { this.lDt_Oda_FechaRegistro = value; }
    }

    private String lSt_Osl_Tarima = "";
    public Int32 ID_Roll
    {
        get { return this.lI_ID_Roll; }
        set { this.lI_ID_Roll = value; }
    }

    private Int32 lI_ID_Roll;
    public String Osl_Tarima
    {
        get { return this.lSt_Osl_Tarima; }
        set { this.lSt_Osl_Tarima = value; }
    }

    private String lSt_Oed_Serie = "";
    public String Oed_Serie
    {
        get { return this.lSt_Oed_Serie; }
        set { this.lSt_Oed_Serie = value; }
    }

    private Int32 lI_ID_Menu;
    public Int32 ID_Menu
    {
        get { return this.lI_ID_Menu; }
        set { this.lI_ID_Menu = value; }
    }


    /// <summary>
    /// Status handed to the log. Each logging method sets it just before BitacoraSalidas.
    /// </summary>
    private String lI_EstatusBitacora;
    public String EstatusBitacora
    {
        get { return this.lI_EstatusBitacora; }
        set { this.lI_EstatusBitacora = value; }
    }

    public String Color
    {
        get { return this.lI_Color; }
        set { this.lI_Color = value; }
    }

    /// <summary>
    /// Main shared DataSet. Most queries pass it by ref to GetData and return it.
    /// </summary>
    DataSet lds_OrdenSalida;
    public String Error
    {
        get { return this.lI_Error; }
        set { this.lI_Error = value; }
    }

    public String ErrorDesc
    {
        get { return this.lI_ErrorDesc; }
        set { this.lI_ErrorDesc = value; }
    }

    public Double MontoFacturarDist
    {
        get { return this.l_MontoFacturarDist; }
        set { this.l_MontoFacturarDist = value; }
    }

    public String AplicaValidacionFacturacionDist
    {
        get { return this.lI_AplicaValidacionFacturacionDist; }
        set { this.lI_AplicaValidacionFacturacionDist = value; }
    }

    /// <summary>
    /// Defaults to "0". SeguimientoRETA acts only on "1", and ConsultaMntApartarAfectar sends it
    /// unquoted.
    /// </summary>
    public String Tipo
    {
        get { return this.lI_Tipo; }
        set { this.lI_Tipo = value; }
    }

    DataSet lds_OrdenSalidaDetalleApartado;
    DataSet lds_OrdenSalidaDetalleDisponible;
    DataSet lds_OrdenSalidaDetalleDisponiblePallet;

    public DataSet Resultado
    {
        get => lds_Resultado;
        set => lds_Resultado = value;
    }

    DataSet lds_Resultado;
    bool lb_LanzarExcepciones;
    public bool lanzarExcepciones
    {
        get => lb_LanzarExcepciones;
        set => lb_LanzarExcepciones = value;
    }

    /// <summary>
    /// This and the parcel fields that follow are read by GuardaImportacionBRIVOTIX, which trims
    /// each one.
    /// </summary>
    public String Guia
    {
        get { return this.fGuia; }
        set { this.fGuia = value; }
    }

    public String IdentificadorUnico
    {
        get { return this.fIdentificadorUnico; }
        set { this.fIdentificadorUnico = value; }
    }

    public String Status
    {
        get { return this.fStatus; }
        set { this.fStatus = value; }
    }

    public String Carrier
    {
        get { return this.fCarrier; }
        set { this.fCarrier = value; }
    }

   
    public String InfoServicio
    {
        get { return this.fInfoServicio; }
        set { this.fInfoServicio = value; }
    }

    public String PesoEnvio
    {
        get { return this.fPesoEnvio; }
        set { this.fPesoEnvio = value; }
    }

    public String PesoPaquete
    {
        get { return this.fPesoPaquete; }
        set { this.fPesoPaquete = value; }
    }

    public String SecuenciaPaquete
    {
        get { return this.fSecuenciaPaquete; }
        set { this.fSecuenciaPaquete = value; }
    }

    public String ContadorPaquete
    {
        get { return this.fContadorPaquete; }
        set { this.fContadorPaquete = value; }
    }

    public String Embalage
    {
        get { return this.fEmbalage; }
        set { this.fEmbalage = value; }
    }

    public String FechaEstatus
    {
        get { return this.fFechaEstatus; }
        set { this.fFechaEstatus = value; }
    }

    public String Destino
    {
        get { return this.fDestino; }
        set { this.fDestino = value; }
    }

    public String ContactoEntrega
    {
        get { return this.fContactoEntrega; }
        set { this.fContactoEntrega = value; }
    }

    public String UMPesoEnvio
    {
        get { return this.fUMPesoEnvio; }
        set { this.fUMPesoEnvio = value; }
    }

    public String UMPesoPaquete
    {
        get { return this.fUMPesoPaquete; }
        set { this.fUMPesoPaquete = value; }
    }
    
    /// <summary>
    /// Runs Tipo 1 of the pallet-by-ticket procedure. Any exception returns null, so callers must
    /// check for null.
    /// </summary>
    public DataSet ConsultaTarimaPorTicket()
    {
        try
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Exec sp_MELVIFEN_ConsultaTarimaxTicketSalida @Tipo = 1,"
                                + clsMELVIFEN_ClaseBase.validarParametro("@Ticket", this.ID_Incidencia.ToString().Trim(), true);
            loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(loData.Sentencia);
            loData.GetData(ref lds_OrdenSalida);

            return lds_OrdenSalida;
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// Runs Tipo 3 of the same procedure and returns true when the first row's Parcialidad parses
    /// to more than 0. An empty result or non-numeric text throws, since nothing is caught here.
    /// </summary>
    public Boolean TicketConParcialidad() {
        this.loData.DataBase = this.BasedeDatos;
        this.loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa("exec sp_MELVIFEN_ConsultaTarimaxTicketSalida @Tipo = 3, "
                + clsMELVIFEN_ClaseBase.validarParametro("@Ticket", this.ID_Incidencia.Trim(), true));
                
        this.loData.GetData(ref this.lds_OrdenSalida);

        if (Int32.Parse(this.lds_OrdenSalida.Tables[0].Rows[0]["Parcialidad"].ToString()) > 0)
            return true; else return false; 
    }

    /// <summary>
    /// Runs Tipo 2 with the reserved-detail id sent as quoted text. Exceptions return null.
    /// </summary>
    public DataSet ConsultaDatosEtiquetaxTicketSalida() {
        try
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Exec sp_MELVIFEN_ConsultaTarimaxTicketSalida @Tipo = 2,"
                                + clsMELVIFEN_ClaseBase.validarParametro("@Ticket", ID_Incidencia.Trim(), true)
                                + clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenSalidaDetalleApartado", this.lLo_ID_OrdenSalidaDetalleApartado.ToString().Trim(), true);
            loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(loData.Sentencia);
            loData.GetData(ref lds_OrdenSalida);

            return lds_OrdenSalida;
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    public DataSet SeguimientoSalidas(String EstatusSalida, String idioma,String Id_persona, String id_incidencia, String Referencia) 
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXEC sp_MELVIFEN_Rpt_SalidasEstaus @FechaInicio='" + this.FechaInicio + "',@FechaTermino='" + this.FechaTermino + "',@EstatusSalida=" + EstatusSalida +
            ",@lang='" + idioma + "',@Id_Persona =" + this.ID_PersonaUsuario + ",@ID_Incidencia='" + this.ID_Incidencia + "',@Referencia='" + Referencia + "', @id_procedimiento=" + ID_ProcedimientoDistribucion.ToString();
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Parses date and time text in the fixed dd/MM/yyyy HH:mm pattern: day first, then month, year
    /// and 24-hour time. Any failure, including null input, returns DateTime.MinValue.
    /// </summary>
    private DateTime EvaluaFecha(String _Fecha, String _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// Runs the tracking procedure with no parameters.
    /// </summary>
    public DataSet SeguimientoDeSalidas(String EstatusSalida, String idioma, String Id_persona, String id_incidencia, String Referencia)
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "EXEC sp_MELVIFEN_SeguimientoDeSalidas";
        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }

    /// <summary>
    /// Overload for several tickets at once. The list text is quote-doubled and sent in a single
    /// parameter.
    /// </summary>
    public DataSet ConsultaOrdenesSalidaCab(String tickets)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia =
             "sp_MELVIFEN_OrdenSalidaCabConsultaVariosTickets "
            + " @tickets = '" + SqlTexto(tickets)
            + "' ,@ID_Persona = " + ID_PersonaUsuario.ToString();

        loData.GetData(ref lds_OrdenSalida);
        return lds_OrdenSalida;
    }
    string lSt_ID_IncidenciaOrdenEmbarque;
    public string ID_IncidenciaOrdenEmbarque
    {
        get => lSt_ID_IncidenciaOrdenEmbarque;
        set => lSt_ID_IncidenciaOrdenEmbarque = value;
    }
    int lIn_ID_Estatus_Embarque;
    public int ID_Estatus_Embarque
    {
        get => lIn_ID_Estatus_Embarque;
        set => lIn_ID_Estatus_Embarque = value;
    }
    string lSt_CorreoDestinatario;
    public string CorreoDestinatario
    {
        get => lSt_CorreoDestinatario;
        set => lSt_CorreoDestinatario = value;
    }
    int lIn_ID_EntidadNegocioRelacionada;
    public int ID_EntidadNegocioRelacionada
    {
        get => lIn_ID_EntidadNegocioRelacionada;
        set => lIn_ID_EntidadNegocioRelacionada = value;
    }
    string lSt_Responsable;
    public string Responsable
    {
        get => lSt_Responsable;
        set => lSt_Responsable = value;
    }
    string lSt_Asignado;
    public string Asignado
    {
        get => lSt_Asignado;
        set => lSt_Asignado = value;
    }
    string lSt_CaseSize;
    public string CaseSize
    {
        get => lSt_CaseSize;
        set => lSt_CaseSize = value;
    }
    string lSt_Prd_ClaveProducto2;
    public string Prd_ClaveProducto2
    {
        get => lSt_Prd_ClaveProducto2;
        set => lSt_Prd_ClaveProducto2 = value;
    }

    /// <summary>
    /// Registers five parameters through ParamAdd in this order, then ExecConResultadoStd runs the
    /// statement.
    /// </summary>
    public Boolean GuardaPartidaHolster()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdensalidaDetHolster ";

        ParamAdd("@ID_Incidencia");
        ParamAdd("@Prd_ClaveProducto2");
        ParamAdd("@CaseSize");
        ParamAdd("@Osd_Cantidad");
        ParamAdd("@ID_PersonaUsuario");

        return ExecConResultadoStd();
    }

    /// <summary>
    /// Uses the same base pipeline with only the ticket parameter and returns GeneraSet's result.
    /// </summary>
    public DataSet OrdenSalidaDetalle_Holster_Consulta()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetalle_Holster_Consulta ";

        ParamAdd("@ID_Incidencia");

        return GeneraSet();
    }
}
