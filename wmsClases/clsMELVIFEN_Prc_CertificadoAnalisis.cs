/*
 * Holds one analysis-certificate record in memory and reads or saves it through stored procedures
 * on the database named by BasedeDatos. Guarda builds a single Exec statement with every value
 * written inline: text is quoted and escaped by EscapaTexto, dates use yyyyMMdd HH:mm, and numbers
 * and flags are written as they are. It then checks the first result row for an error code, a new
 * key and a sample number. Consulta and ConsultaTicketOrdenProduccion build shorter query
 * statements from the same properties and return the resulting DataSet. All three methods use the
 * same DataAccess instance and the same DataSet field, so BasedeDatos and the relevant properties
 * must be set before any of them is called.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MELVIFEN.wmsClases
{
    /// <summary>
    /// A plain property bag plus three methods that turn the current property values into SQL text;
    /// no validation happens before the text is sent.
    /// </summary>
    public class clsMELVIFEN_Prc_CertificadoAnalisis
    {
        /// <summary>
        /// Zero marks a record not yet stored. After a successful Guarda it is replaced by the key
        /// the procedure returns, so calling Guarda again on the same object sends that key instead
        /// of zero.
        /// </summary>
        private long m_ID_CertificadoAnalisis = 0;
        /// <summary>
        /// Kept as text and sent quoted to every procedure; it is the only filter
        /// ConsultaTicketOrdenProduccion passes.
        /// </summary>
        private string m_ID_Incidencia = "";
        private int m_ID_Producto = 0;
        private int m_ID_PersonaUsuario = 0;
        private int m_ID_Estatus = 0;
        private string m_cean_Lote = "";
        /// <summary>
        /// The date fields default to the moment the object is built, so a date the caller never
        /// sets is still sent by Guarda as that moment, cut to minutes by the format.
        /// </summary>
        private DateTime m_cean_FechaProduccionInicial = DateTime.Now;
        private DateTime m_cean_FechaProduccionFinal = DateTime.Now;
        private string m_cean_LineaCondicionamiento = "";
        private int m_cean_TamanoLote = 0;
        private DateTime m_cean_FechaControl = DateTime.Now;
        private string m_cean_Muestreo1 = "";
        private string m_cean_MuestreoFirmezaLote = "";
        private string m_cean_MuestreoCerradoDeEstuche = "";
        private string m_cean_MuestreoLegibilidadCodigoDeBarras = "";
        private string m_cean_MuestreoPosicionDeEtiqueta = "";
        private string m_cean_LimiteAceptacionCritico = "";
        private string m_cean_LimiteAceptacionMayor = "";
        private string m_cean_LimiteAceptacionMenor = "";
        private string m_cean_LimiteAceptacionFirmezDelLote = "";
        private string m_cean_LimiteAceptacionCerradoDeEstuche = "";
        private string m_cean_LimiteAceptacionLegibilidadCodigoDeBarras = "";
        private string m_cean_LimiteAceptacionPosicionEtiqueta = "";
        private string m_cean_LimiteAceptacionCalidadDeUso = "";
        private string m_cean_ResultadoCeroDefectos = "";
        private string m_cean_ResultadoCritico = "";
        private string m_cean_ResultadoMayor = "";
        private string m_cean_ResultadoMenor = "";
        private string m_cean_ResultadoFirmezaDelLote = "";
        private string m_cean_ResultadoCerradoEstuche = "";
        private string m_cean_ResultadoLegibilidadCodigodeBarras = "";
        private string m_cean_ResultadoPosiciondeEtiqueta = "";
        private string m_cean_ResultadoCalidadDeUso = "";
        private DateTime m_cean_FechaRegistro = DateTime.Now;
        private string m_cean_Comentarios = "";
        private bool m_cean_LoteAceptadoporCalidadFH = false;
        private bool m_cean_LoteRechazadoporCalidadFH = false;
        private bool m_cean_LoteAceptadoporCalidadPrivanex = false;
        private bool m_cean_LoteRechazadoporCalidadPrivanex = false;
        private bool m_cean_LoteRetrabajado2aInspeccion = false;
        /// <summary>
        /// These five name fields have no initializer and start as null. EscapaTexto returns null,
        /// and concatenating null yields nothing, so an unset name is sent as ''.
        /// </summary>
        private string m_cean_LoteAceptadoporCalidadFH_Nombre;
        private string m_cean_LoteRechazadoporCalidadFH_Nombre;
        private string m_cean_LoteAceptadoporCalidadPrivanex_Nombre;
        private string m_cean_LoteRechazadoporCalidadPrivanex_Nombre;
        private string m_cean_LoteRetrabajado2aInspeccionNombre;
        /// <summary>
        /// Receives the trimmed Descripcion when Guarda fails. A later successful Guarda does not
        /// clear it, so it only describes the most recent failure.
        /// </summary>
        private string m_ErrorCertificadoAnalisis = "";

        /// <summary>
        /// The only DataSet in the class. Each method passes this field by ref to GetData, so
        /// results from different calls all pass through the same field.
        /// </summary>
        private DataSet dsCertificadoAnalisisMaquila = new DataSet();

        /// <summary>
        /// Copied into oData.DataBase at the start of every method; an unset value stays as the
        /// empty string it starts with.
        /// </summary>
        private string m_BasedeDatos = "";
        /// <summary>
        /// Each method assigns DataBase and Sentencia on this one instance and then calls GetData,
        /// so each call runs whatever statement was assigned last.
        /// </summary>
        private DataAccess oData = new DataAccess();
        // ----------------------------------------------------------------------------------------
        public clsMELVIFEN_Prc_CertificadoAnalisis()
        { }

        // Duplica las comillas simples para incluir el texto en la sentencia
        private static string EscapaTexto(string texto)
        {
            // Doubling each single quote keeps a value inside its '...' literal. For example,
            // O'Brien becomes O''Brien, which SQL reads back as O'Brien. Null passes through as
            // null.
            return texto == null ? null : texto.Replace("'", "''");
        }

        // Guardar datos ---------------------------------------------------------------------------
        public bool Guarda()
        {
            // Stays false unless the procedure's result row reports Error equal to 0.
            bool bRegresa = false;

            oData.DataBase = (BasedeDatos);

            // Arguments are positional, so their order here must match the parameter order of
            // sp_MELVIFEN_CertificadoAnalisisMaquila. Numbers are written unquoted. Dates are
            // formatted without seconds. The bool flags are concatenated through bool.ToString, so
            // they arrive as the words True or False. cean_Referencia is the last argument.
            // cean_NoMuestreo is never sent; it is only read back from the result.
            oData.Sentencia =
                "Exec sp_MELVIFEN_CertificadoAnalisisMaquila " + ID_CertificadoAnalisis +
                ",'" + EscapaTexto(ID_Incidencia) + "'" +
                "," + ID_Producto +
                "," + ID_PersonaUsuario +
                "," + ID_Estatus +
                ",'" + EscapaTexto(cean_Lote) + "'" +
                ",'" + string.Format("{0:yyyyMMdd HH:mm}", (cean_FechaProduccionInicial)) + "'" +
                ",'" + string.Format("{0:yyyyMMdd HH:mm}", (cean_FechaProduccionFinal)) + "'" +
                ",'" + EscapaTexto(cean_LineaCondicionamiento) + "'" +
                "," + cean_TamanoLote +
                ",'" + string.Format("{0:yyyyMMdd HH:mm}", (cean_FechaControl)) + "'" +
                ",'" + EscapaTexto(cean_Muestreo1) + "'" +
                ",'" + EscapaTexto(cean_MuestreoFirmezaLote) + "'" +
                ",'" + EscapaTexto(cean_MuestreoCerradoDeEstuche) + "'" +
                ",'" + EscapaTexto(cean_MuestreoLegibilidadCodigoDeBarras) + "'" +
                ",'" + EscapaTexto(cean_MuestreoPosicionDeEtiqueta) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionCritico) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionMayor) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionMenor) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionFirmezDelLote) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionCerradoDeEstuche) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionLegibilidadCodigoDeBarras) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionPosicionEtiqueta) + "'" +
                ",'" + EscapaTexto(cean_LimiteAceptacionCalidadDeUso) + "'" +
                ",'" + EscapaTexto(cean_ResultadoCeroDefectos) + "'" +
                ",'" + EscapaTexto(cean_ResultadoCritico) + "'" +
                ",'" + EscapaTexto(cean_ResultadoMayor) + "'" +
                ",'" + EscapaTexto(cean_ResultadoMenor) + "'" +
                ",'" + EscapaTexto(cean_ResultadoFirmezaDelLote) + "'" +
                ",'" + EscapaTexto(cean_ResultadoCerradoEstuche) + "'" +
                ",'" + EscapaTexto(cean_ResultadoLegibilidadCodigodeBarras) + "'" +
                ",'" + EscapaTexto(cean_ResultadoPosiciondeEtiqueta) + "'" +
                ",'" + EscapaTexto(cean_ResultadoCalidadDeUso) + "'" +
                ",'" + EscapaTexto(cean_Comentarios) + "'" +
                "," + cean_LoteAceptadoporCalidadFH +
                "," + cean_LoteRechazadoporCalidadFH +
                "," + cean_LoteAceptadoporCalidadPrivanex +
                "," + cean_LoteRechazadoporCalidadPrivanex +
                "," + cean_LoteRetrabajado2aInspeccion +
                ",'" + EscapaTexto(cean_LoteAceptadoporCalidadFH_Nombre) + "'" +
                ",'" + EscapaTexto(cean_LoteRechazadoporCalidadFH_Nombre) + "'" +
                ",'" + EscapaTexto(cean_LoteAceptadoporCalidadPrivanex_Nombre) + "'" +
                ",'" + EscapaTexto(cean_LoteRechazadoporCalidadPrivanex_Nombre) + "'" +
                ",'" + EscapaTexto(cean_LoteRetrabajado2aInspeccionNombre) + "'" +
                ",'" + EscapaTexto(cean_Referencia) + "'";

            // The procedure's answer is read from this DataSet. The code below assumes at least
            // one table with at least one row and indexes them directly.
            oData.GetData(ref dsCertificadoAnalisisMaquila);

            // The Error column is converted with ToString and then int.Parse. Any nonzero value is
            // treated as failure. An empty or non-numeric value, which includes a database null
            // read through ToString, makes int.Parse throw instead of returning false.
            if (int.Parse(dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["Error"].ToString()) == 0)
            {
                // Si es nuevo, setear el nuevo valor de la llave primaria
                if (ID_CertificadoAnalisis == 0)
                {
                    // Only done for inserts. The returned key is parsed with int.Parse before
                    // being stored in the long property, so it must fit in an int.
                    ID_CertificadoAnalisis = int.Parse(dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["ID_CertificadoAnalisis"].ToString());
                    // The sample number is read back only on insert, so on an update
                    // cean_NoMuestreo keeps whatever value the caller left in it.
                    cean_NoMuestreo = int.Parse(dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["NoMuestreo"].ToString());
                }
                bRegresa = true;
            }
            else
            {
                // Assigned explicitly even though it is already false, so the failure branch reads
                // on its own.
                bRegresa = false;
                // Reads Descripcion from the same first row; the text is trimmed before it is
                // stored for the caller.
                ErrorCertificadoAnalisis = dsCertificadoAnalisisMaquila.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            }

            return bRegresa;
        }

        /// <summary>
        /// Looks up data by ID_Incidencia alone and returns the shared DataSet without checking its
        /// contents.
        /// </summary>
        public DataSet ConsultaTicketOrdenProduccion()
        {
            // As in the other methods, the target database has to be chosen before the statement
            // runs.
            oData.DataBase = BasedeDatos;
            oData.Sentencia = "exec sp_MELVIFEN_OrdenProduccionConsultaTicket '" + EscapaTexto(ID_Incidencia) + "'";
            oData.GetData(ref dsCertificadoAnalisisMaquila);

            return dsCertificadoAnalisisMaquila;

        }
        /// <summary>
        /// Both date strings are parsed with DateTime.Parse under the current culture. A text that
        /// does not parse throws, and a null argument fails at Trim.
        /// </summary>
        public DataSet Consulta(string FechaInicio, string FechaTermino)
        {
            oData.DataBase = BasedeDatos;
            // A blank or whitespace start date becomes the unquoted SQL word null. Any other start
            // date is reduced to its day and sent as 00:00 of that day, so the whole first day is
            // included.
            if (FechaInicio.Trim().Length == 0)
                FechaInicio = "null";
            else
                FechaInicio = "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(FechaInicio)) + " 00:00'";
            // The end date is widened the same way, but to 23:59, so a query whose start and end
            // are the same day covers that whole day down to the minute. A blank value is likewise
            // sent as null.
            if (FechaTermino.Trim().Length == 0)
                FechaTermino = "null";
            else
                FechaTermino = "'" + string.Format("{0:yyyyMMdd}", DateTime.Parse(FechaTermino)) + " 23:59'";

            oData.DataBase = (BasedeDatos);
            // ID_CertificadoAnalisis and ID_Estatus are sent as plain numbers even when they are
            // 0. How a zero filters, if at all, is up to the procedure. ID_Incidencia is escaped
            // and quoted like the date values.
            oData.Sentencia = "Exec sp_MELVIFEN_CertificadoAnalisisMaquilaConsulta " + ID_CertificadoAnalisis +
                                "," + FechaInicio +
                                "," + FechaTermino +
                                ",'" + EscapaTexto(ID_Incidencia) + "'" +
                                "," + ID_Estatus;

            // The result overwrites the contents of the shared DataSet field, which is then
            // returned to the caller.
            oData.GetData(ref dsCertificadoAnalisisMaquila);

            return dsCertificadoAnalisisMaquila;
        }
        // ------------------------------------------------------------------------
        public long ID_CertificadoAnalisis { get { return m_ID_CertificadoAnalisis; } set { m_ID_CertificadoAnalisis = value; } }
        /// <summary>
        /// Every ID_ and cean_ property simply reads or writes its backing field; nothing is
        /// validated or trimmed when a value is set.
        /// </summary>
        public string ID_Incidencia { get { return m_ID_Incidencia; } set { m_ID_Incidencia = value; } }
        public int ID_Producto { get { return m_ID_Producto; } set { m_ID_Producto = value; } }
        public int ID_PersonaUsuario { get { return m_ID_PersonaUsuario; } set { m_ID_PersonaUsuario = value; } }
        public int ID_Estatus { get { return m_ID_Estatus; } set { m_ID_Estatus = value; } }
        public string cean_Lote { get { return m_cean_Lote; } set { m_cean_Lote = value; } }
        public DateTime cean_FechaProduccionInicial { get { return m_cean_FechaProduccionInicial; } set { m_cean_FechaProduccionInicial = value; } }
        public DateTime cean_FechaProduccionFinal { get { return m_cean_FechaProduccionFinal; } set { m_cean_FechaProduccionFinal = value; } }
        public string cean_LineaCondicionamiento { get { return m_cean_LineaCondicionamiento; } set { m_cean_LineaCondicionamiento = value; } }
        public int cean_TamanoLote { get { return m_cean_TamanoLote; } set { m_cean_TamanoLote = value; } }
        public DateTime cean_FechaControl { get { return m_cean_FechaControl; } set { m_cean_FechaControl = value; } }
        public string cean_Muestreo1 { get { return m_cean_Muestreo1; } set { m_cean_Muestreo1 = value; } }
        public string cean_MuestreoFirmezaLote { get { return m_cean_MuestreoFirmezaLote; } set { m_cean_MuestreoFirmezaLote = value; } }
        public string cean_MuestreoCerradoDeEstuche { get { return m_cean_MuestreoCerradoDeEstuche; } set { m_cean_MuestreoCerradoDeEstuche = value; } }
        public string cean_MuestreoLegibilidadCodigoDeBarras { get { return m_cean_MuestreoLegibilidadCodigoDeBarras; } set { m_cean_MuestreoLegibilidadCodigoDeBarras = value; } }
        public string cean_MuestreoPosicionDeEtiqueta { get { return m_cean_MuestreoPosicionDeEtiqueta; } set { m_cean_MuestreoPosicionDeEtiqueta = value; } }
        public string cean_LimiteAceptacionCritico { get { return m_cean_LimiteAceptacionCritico; } set { m_cean_LimiteAceptacionCritico = value; } }
        public string cean_LimiteAceptacionMayor { get { return m_cean_LimiteAceptacionMayor; } set { m_cean_LimiteAceptacionMayor = value; } }
        public string cean_LimiteAceptacionMenor { get { return m_cean_LimiteAceptacionMenor; } set { m_cean_LimiteAceptacionMenor = value; } }
        public string cean_LimiteAceptacionFirmezDelLote { get { return m_cean_LimiteAceptacionFirmezDelLote; } set { m_cean_LimiteAceptacionFirmezDelLote = value; } }
        public string cean_LimiteAceptacionCerradoDeEstuche { get { return m_cean_LimiteAceptacionCerradoDeEstuche; } set { m_cean_LimiteAceptacionCerradoDeEstuche = value; } }
        public string cean_LimiteAceptacionLegibilidadCodigoDeBarras { get { return m_cean_LimiteAceptacionLegibilidadCodigoDeBarras; } set { m_cean_LimiteAceptacionLegibilidadCodigoDeBarras = value; } }
        public string cean_LimiteAceptacionPosicionEtiqueta { get { return m_cean_LimiteAceptacionPosicionEtiqueta; } set { m_cean_LimiteAceptacionPosicionEtiqueta = value; } }
        public string cean_LimiteAceptacionCalidadDeUso { get { return m_cean_LimiteAceptacionCalidadDeUso; } set { m_cean_LimiteAceptacionCalidadDeUso = value; } }
        public string cean_ResultadoCeroDefectos { get { return m_cean_ResultadoCeroDefectos; } set { m_cean_ResultadoCeroDefectos = value; } }
        public string cean_ResultadoCritico { get { return m_cean_ResultadoCritico; } set { m_cean_ResultadoCritico = value; } }
        public string cean_ResultadoMayor { get { return m_cean_ResultadoMayor; } set { m_cean_ResultadoMayor = value; } }
        public string cean_ResultadoMenor { get { return m_cean_ResultadoMenor; } set { m_cean_ResultadoMenor = value; } }
        public string cean_ResultadoFirmezaDelLote { get { return m_cean_ResultadoFirmezaDelLote; } set { m_cean_ResultadoFirmezaDelLote = value; } }
        public string cean_ResultadoCerradoEstuche { get { return m_cean_ResultadoCerradoEstuche; } set { m_cean_ResultadoCerradoEstuche = value; } }
        public string cean_ResultadoLegibilidadCodigodeBarras { get { return m_cean_ResultadoLegibilidadCodigodeBarras; } set { m_cean_ResultadoLegibilidadCodigodeBarras = value; } }
        public string cean_ResultadoPosiciondeEtiqueta { get { return m_cean_ResultadoPosiciondeEtiqueta; } set { m_cean_ResultadoPosiciondeEtiqueta = value; } }
        public string cean_ResultadoCalidadDeUso { get { return m_cean_ResultadoCalidadDeUso; } set { m_cean_ResultadoCalidadDeUso = value; } }
        /// <summary>
        /// Not part of the statement Guarda builds, so setting it has no effect on what is saved.
        /// </summary>
        public DateTime cean_FechaRegistro { get { return m_cean_FechaRegistro; } set { m_cean_FechaRegistro = value; } }
        public string cean_Comentarios { get { return m_cean_Comentarios; } set { m_cean_Comentarios = value; } }
        public bool cean_LoteAceptadoporCalidadFH { get { return m_cean_LoteAceptadoporCalidadFH; } set { m_cean_LoteAceptadoporCalidadFH = value; } }
        public bool cean_LoteRechazadoporCalidadFH { get { return m_cean_LoteRechazadoporCalidadFH; } set { m_cean_LoteRechazadoporCalidadFH = value; } }
        public bool cean_LoteAceptadoporCalidadPrivanex { get { return m_cean_LoteAceptadoporCalidadPrivanex; } set { m_cean_LoteAceptadoporCalidadPrivanex = value; } }
        public bool cean_LoteRechazadoporCalidadPrivanex { get { return m_cean_LoteRechazadoporCalidadPrivanex; } set { m_cean_LoteRechazadoporCalidadPrivanex = value; } }
        public bool cean_LoteRetrabajado2aInspeccion { get { return m_cean_LoteRetrabajado2aInspeccion; } set { m_cean_LoteRetrabajado2aInspeccion = value; } }
        public string cean_LoteAceptadoporCalidadFH_Nombre { get { return m_cean_LoteAceptadoporCalidadFH_Nombre; } set { m_cean_LoteAceptadoporCalidadFH_Nombre = value; } }
        public string cean_LoteRechazadoporCalidadFH_Nombre { get { return m_cean_LoteRechazadoporCalidadFH_Nombre; } set { m_cean_LoteRechazadoporCalidadFH_Nombre = value; } }
        public string cean_LoteAceptadoporCalidadPrivanex_Nombre { get { return m_cean_LoteAceptadoporCalidadPrivanex_Nombre; } set { m_cean_LoteAceptadoporCalidadPrivanex_Nombre = value; } }
        public string cean_LoteRechazadoporCalidadPrivanex_Nombre { get { return m_cean_LoteRechazadoporCalidadPrivanex_Nombre; } set { m_cean_LoteRechazadoporCalidadPrivanex_Nombre = value; } }
        public string cean_LoteRetrabajado2aInspeccionNombre { get { return m_cean_LoteRetrabajado2aInspeccionNombre; } set { m_cean_LoteRetrabajado2aInspeccionNombre = value; } }
        /// <summary>
        /// Public setter, so a caller can clear the previous failure text before calling Guarda
        /// again.
        /// </summary>
        public string ErrorCertificadoAnalisis { get { return m_ErrorCertificadoAnalisis; } set { m_ErrorCertificadoAnalisis = value; } }

        /// <summary>
        /// Like the _Nombre fields, this starts as null and is sent by Guarda as '' until a value
        /// is set.
        /// </summary>
        private string m_cean_Referencia;
        public string cean_Referencia
        {
            get { return this.m_cean_Referencia; }
            set { this.m_cean_Referencia = value; }
        }

        /// <summary>
        /// Starts at 0 and is only filled in by Guarda after a successful insert.
        /// </summary>
        private int m_cean_NoMuestreo;
        public int cean_NoMuestreo
        {
            get { return this.m_cean_NoMuestreo; }
            set { this.m_cean_NoMuestreo = value; }
        }

        /// <summary>
        /// Must be set before any method is called, because each method copies it into
        /// oData.DataBase before running its statement.
        /// </summary>
        public string BasedeDatos { get { return m_BasedeDatos; } set { m_BasedeDatos = value; } }
    }
}
