/*
 * Builds calls to incident-document stored procedures from the values in its properties and runs
 * them through the inherited Sentencia and GeneraSet. Five methods send one identical parameter
 * list to sp_MELVIFEN_IncidenciaDocumento and differ only in @Tipo, from 1 to 5.
 * GuardaIncidenciaDocumentoDocufy sends a shorter list to sp_MELVIFEN_IncidenciaDocumentoDocufy.
 * Callers fill the properties and then call one method. Nothing is reset between calls, so values
 * set for one call remain for the next.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;

/// <summary>
/// Each method assigns the inherited Sentencia and returns what the inherited GeneraSet produces.
/// </summary>
public class clsMELVIFEN_IncidenciaDocumento : clsMELVIFEN_ClaseBase {
    private int _ID_IncidenciaDocumento;
    private int _ID_IncidenciaDocumentoAsociado;
    private string _ID_Incidencia;
    private string _ID_IncidenciaManifiesto;
    private int _ID_Documento;
    private int _ID_DocumentoComportamiento;
    private int _ID_PersonaUsuario;
    private int _ID_Estatus;
    private string _idoc_Referencia;
    private string _Idoc_Observaciones;
    /// <summary>
    /// These three fields are read only by GuardaIncidenciaDocumentoDocufy.
    /// </summary>
    private int _ID_DocufyDocuments;
    private string _Fecha_Digitalizacion;
    private string _NumPages;

    public clsMELVIFEN_IncidenciaDocumento() { }

    public DataSet CargaIncidenciaDocumento() {
        // @Tipo = 1. Each string parameter is trimmed, has its quotes doubled and is wrapped in
        // quotes, or becomes NULL when blank. For example, an observation of "  O'K " becomes
        // 'O''K', and "   " becomes NULL. Integer parameters are always quoted, even when 0, and
        // @ID_PersonaEntidad is always null.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento  @Tipo = 1 , @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "', @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "', @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "', @Idoc_Observaciones = " + (Idoc_Observaciones != null && Idoc_Observaciones.Trim().Length > 0 ? "'" + Idoc_Observaciones.Trim().Replace("'", "''") + "'" : "NULL") + ", @Idoc_Referencia = " + (idoc_Referencia != null && idoc_Referencia.Trim().Length > 0 ? "'" + idoc_Referencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "', @ID_IncidenciaManifiesto = " + (ID_IncidenciaManifiesto != null && ID_IncidenciaManifiesto.Trim().Length > 0 ? "'" + ID_IncidenciaManifiesto.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_PersonaEntidad = null , @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet GuardaIncidenciaDocumento() {
        // @Tipo = 2, with the same parameter list as CargaIncidenciaDocumento. The list is
        // repeated word for word in each of the five @Tipo methods, so any parameter change has to
        // be copied to all of them.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento  @Tipo = 2 , @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "', @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "', @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "', @Idoc_Observaciones = " + (Idoc_Observaciones != null && Idoc_Observaciones.Trim().Length > 0 ? "'" + Idoc_Observaciones.Trim().Replace("'", "''") + "'" : "NULL") + ", @Idoc_Referencia = " + (idoc_Referencia != null && idoc_Referencia.Trim().Length > 0 ? "'" + idoc_Referencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "', @ID_IncidenciaManifiesto = " + (ID_IncidenciaManifiesto != null && ID_IncidenciaManifiesto.Trim().Length > 0 ? "'" + ID_IncidenciaManifiesto.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_PersonaEntidad = null , @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet BorrarIncidenciaDocumento() {
        // @Tipo = 3, with the same parameters. What happens to them is decided by the procedure on
        // the server.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento  @Tipo = 3 , @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "', @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "', @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "', @Idoc_Observaciones = " + (Idoc_Observaciones != null && Idoc_Observaciones.Trim().Length > 0 ? "'" + Idoc_Observaciones.Trim().Replace("'", "''") + "'" : "NULL") + ", @Idoc_Referencia = " + (idoc_Referencia != null && idoc_Referencia.Trim().Length > 0 ? "'" + idoc_Referencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "', @ID_IncidenciaManifiesto = " + (ID_IncidenciaManifiesto != null && ID_IncidenciaManifiesto.Trim().Length > 0 ? "'" + ID_IncidenciaManifiesto.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_PersonaEntidad = null , @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet DocufyIncidenciaDocumento() {
        // @Tipo = 4, with the same parameters. This differs from GuardaIncidenciaDocumentoDocufy,
        // which calls another procedure.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento  @Tipo = 4 , @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "', @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "', @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "', @Idoc_Observaciones = " + (Idoc_Observaciones != null && Idoc_Observaciones.Trim().Length > 0 ? "'" + Idoc_Observaciones.Trim().Replace("'", "''") + "'" : "NULL") + ", @Idoc_Referencia = " + (idoc_Referencia != null && idoc_Referencia.Trim().Length > 0 ? "'" + idoc_Referencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "', @ID_IncidenciaManifiesto = " + (ID_IncidenciaManifiesto != null && ID_IncidenciaManifiesto.Trim().Length > 0 ? "'" + ID_IncidenciaManifiesto.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_PersonaEntidad = null , @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet EntregaIncidenciaDocumento() {
        // @Tipo = 5, with the same parameters as the other four @Tipo methods.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento  @Tipo = 5 , @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "', @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "', @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "', @Idoc_Observaciones = " + (Idoc_Observaciones != null && Idoc_Observaciones.Trim().Length > 0 ? "'" + Idoc_Observaciones.Trim().Replace("'", "''") + "'" : "NULL") + ", @Idoc_Referencia = " + (idoc_Referencia != null && idoc_Referencia.Trim().Length > 0 ? "'" + idoc_Referencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "', @ID_IncidenciaManifiesto = " + (ID_IncidenciaManifiesto != null && ID_IncidenciaManifiesto.Trim().Length > 0 ? "'" + ID_IncidenciaManifiesto.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_PersonaEntidad = null , @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet GuardaIncidenciaDocumentoDocufy() {
        // Integer IDs of 0 or less become an unquoted NULL, so ID_IncidenciaDocumento 0 sends NULL
        // here instead of the '0' the @Tipo methods send. Fecha_Digitalizacion is always quoted
        // and has no blank check, so it must be set: null makes ToString throw, and an empty value
        // is sent as ''. NumPages follows the blank-to-NULL rule of the other strings.
        Sentencia = "EXECute sp_MELVIFEN_IncidenciaDocumentoDocufy  @Tipo = 0 , @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_IncidenciaDocumento = " + (ID_IncidenciaDocumento > 0 ? ID_IncidenciaDocumento.ToString() : "NULL") + ", @ID_DocufyDocuments = " + (ID_DocufyDocuments > 0 ? ID_DocufyDocuments.ToString() : "NULL") + ", @IdocD_FechaDigitalizacion = '" + Fecha_Digitalizacion.ToString().Trim().Replace("'", "''") + "', @IdocD_Numpage = " + (NumPages != null && NumPages.Trim().Length > 0 ? "'" + NumPages.Trim().Replace("'", "''") + "'" : "NULL") + ", @ID_Documento = " + (ID_Documento > 0 ? ID_Documento.ToString() : "NULL");
        return GeneraSet();
    }

    public int ID_IncidenciaDocumento {
        get { return _ID_IncidenciaDocumento; }
        set { _ID_IncidenciaDocumento = value; }
    }

    public int ID_IncidenciaDocumentoAsociado {
        get { return _ID_IncidenciaDocumentoAsociado; }
        set { _ID_IncidenciaDocumentoAsociado = value; }
    }

    public string ID_Incidencia {
        get { return _ID_Incidencia; }
        set { _ID_Incidencia = value; }
    }

    public string ID_IncidenciaManifiesto {
        get { return _ID_IncidenciaManifiesto; }
        set { _ID_IncidenciaManifiesto = value; }
    }

    public int ID_Documento {
        get { return _ID_Documento; }
        set { _ID_Documento = value; }
    }

    public int ID_DocumentoComportamiento {
        get { return _ID_DocumentoComportamiento; }
        set { _ID_DocumentoComportamiento = value; }
    }

    public int ID_PersonaUsuario {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }

    public int ID_Estatus {
        get { return _ID_Estatus; }
        set { _ID_Estatus = value; }
    }

    public string idoc_Referencia {
        get { return _idoc_Referencia; }
        set { _idoc_Referencia = value; }
    }

    /// <summary>
    /// Holds no value of its own. It reads and writes the inherited BaseDeDatos.
    /// </summary>
    public string BasedeDatos {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public string Idoc_Observaciones {
        get { return _Idoc_Observaciones; }
        set { _Idoc_Observaciones = value; }
    }

    /// <summary>
    /// Values of 0 or less are sent as NULL.
    /// </summary>
    public int ID_DocufyDocuments {
        get { return _ID_DocufyDocuments; }
        set { _ID_DocufyDocuments = value; }
    }

    /// <summary>
    /// Required by GuardaIncidenciaDocumentoDocufy. It is sent as given after trimming and quote
    /// doubling, with no format check.
    /// </summary>
    public string Fecha_Digitalizacion {
        get { return _Fecha_Digitalizacion; }
        set { _Fecha_Digitalizacion = value; }
    }

    /// <summary>
    /// Kept as text, not a number. A blank value is sent as NULL.
    /// </summary>
    public string NumPages {
        get { return _NumPages; }
        set { _NumPages = value; }
    }
}
