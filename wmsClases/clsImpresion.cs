/*
 * Builds report documents from report template files, points every table in the report and in its
 * subreports at a database, and then either exports each report to a file or sends it to a
 * printer. The caller sets the public properties first, then calls one of the Imprime methods, and
 * can read NombreArchivo afterwards for the path that was generated. The database server,
 * database, user and password come from DataAccess.ObtieneTokens as Token1, Token2, Token3 and
 * Token4. Values reach the reports in three ways: through parameter fields, through a record
 * selection formula, or through formula field text. The multi-ticket methods split Tickets on
 * commas and build, export or print one report per entry. Export failures return false, and every
 * path that finishes returns true.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

/// <summary>
/// One instance keeps its settings between calls, but aTickets and NombreArchivo are rewritten
/// during a call. When a method stores a generated path in NombreArchivo, a later call on the same
/// instance sees a non-empty NombreArchivo and takes the export branch using that stored value.
/// </summary>
public class clsImpresion
{   
    /// <summary>
    /// Printer name, assigned to PrintOptions.PrinterName only in the NoFormat print branch of each
    /// method.
    /// </summary>
    private string m_impresora = "";
    /// <summary>
    /// Read only when ImprimeOrdenSolictudDepositoComprobanteGasto builds its file name, as
    /// "Solicitud" + Incidencia + Extension.
    /// </summary>
    private string m_Incidencia = "";
    /// <summary>
    /// Works as both input and output. When it is non-empty, the methods export instead of print,
    /// and most of them write to CarpetaDestinoArchivo + this name. When it is empty, several
    /// methods set it to the full path they generated.
    /// </summary>
    private string m_NombreArchivo = "";
    /// <summary>
    /// Server name used only by ImprimeOrdenDistribucion5. The other methods take the server from
    /// Token1.
    /// </summary>
    private string m_Servidor = "";
    /// <summary>
    /// Passed to ObtieneTokens by several methods. It is also set as the database name of the main
    /// report tables, which replaces Token2 for those tables.
    /// </summary>
    private string m_BaseDatos = "";
    private string m_NombreReporte = "";
    private string m_usuario = "";
    private string m_manifiesto = "";
    /// <summary>
    /// Comma-separated list of identifiers. Split(',') neither trims entries nor drops empty ones,
    /// so "5, 6" yields "5" and " 6", and an empty string yields one empty entry.
    /// </summary>
    private string m_Tickets = "";
    /// <summary>
    /// Joined to file names by plain string concatenation, so the folder must end with a backslash,
    /// as this default does. Without it, "C:\tmp" + "PackingList.pdf" would become
    /// "C:\tmpPackingList.pdf".
    /// </summary>
    private string m_CarpetaDestinoArchivo = "C:\\tmp\\";
    /// <summary>
    /// Set from Tickets at the start of each multi-ticket method and left holding the last split
    /// after the call.
    /// </summary>
    private string[] aTickets;
    /// <summary>
    /// Added only to file names that the methods generate. Nothing links it to TipoArchivo, so an
    /// Excel export still gets ".pdf" unless Extension is changed too.
    /// </summary>
    private string mExtension = ".pdf";
    private string m_archivo = "";

    /// <summary>
    /// Parameter names matched in order with m_Parameter_Field_Value. Blank names are skipped and
    /// do not use up a value.
    /// </summary>
    private string[] m_Parameters_Field_Name;
    /// <summary>
    /// Parameter values. The Nth value goes to the Nth non-blank name in m_Parameters_Field_Name.
    /// The exact text '' (two single quotes) becomes a database null.
    /// </summary>
    private string[] m_Parameter_Field_Value;
    private string m_FechaInicio = "";
    private string m_FechaTermino = "";

    /// <summary>
    /// Parameter name read by the ArrayList overload of SetCurrentValuesForParameterField. The
    /// caller must assign it just before each call.
    /// </summary>
    private string PARAMETER_FIELD_NAME1 = "";
    
    
    private int m_Copias = 0;
    private CrystalDecisions.Shared.ParameterField paramField = new CrystalDecisions.Shared.ParameterField();
    private CrystalDecisions.Shared.ParameterFields paramFields = new CrystalDecisions.Shared.ParameterFields();
    private CrystalDecisions.Shared.ParameterDiscreteValue paramIncidencia = new CrystalDecisions.Shared.ParameterDiscreteValue();
    private CrystalDecisions.Shared.ParameterValues oParmaVal = new CrystalDecisions.Shared.ParameterValues();
    /// <summary>
    /// Chooses between export and print. If it is never set, it holds the enum's zero value,
    /// NoFormat, which leads to the printer branch when NombreArchivo is empty.
    /// </summary>
    private CrystalDecisions.Shared.ExportFormatType m_TipoArchivo;

    /// <summary>
    /// After ObtieneTokens runs, Token1 through Token4 are used as server, database, user ID and
    /// password in every connection built here.
    /// </summary>
    private DataAccess oData = new DataAccess();
       
    public clsImpresion()
    {
    }

    /// <summary>
    /// Names of the parameter fields that the parameter loops fill. A foreach over a null array
    /// throws, so methods that run those loops need this set, even to an empty array.
    /// </summary>
    public string[] PARAMETER_FIELD_NAME
    {
        get {
            return m_Parameters_Field_Name;
        }
        set
        {
            m_Parameters_Field_Name = value;
        }
    }

    /// <summary>
    /// Indexed by a counter that advances only on non-blank names. It needs at least as many
    /// entries as there are non-blank names, or the loop goes past its end.
    /// </summary>
    public string[] Parameter_Field_Value
    {
        get {
            return m_Parameter_Field_Value;
        }
        set {
            m_Parameter_Field_Value = value; 
        }
    }  

    public string Usuario
    {
        get { return m_usuario; }
        set { m_usuario = value; }
    }

    public string Tickets
    {
        get { return m_Tickets; }
        set { m_Tickets = value; }
    }

    public string Incidencia
    {
        get { return m_Incidencia; }
        set { m_Incidencia = value; }      
    }

    public string Impresora
    {
        get { return m_impresora; }
        set { m_impresora = value; }
    }

    /// <summary>
    /// Kept by the instance. The print calls below pass a fixed count of one to PrintToPrinter.
    /// </summary>
    public int Copias
    {
        get { return m_Copias; }
        set { m_Copias = value; }
    }

    public string NombreArchivo
    {
        get { return m_NombreArchivo; }
        set { m_NombreArchivo = value; }
    }

    public CrystalDecisions.Shared.ExportFormatType TipoArchivo
    {
        get { return m_TipoArchivo; }
        set { m_TipoArchivo = value; }
    }

    public string Servidor
    {
        get{return m_Servidor;}
        set{m_Servidor = value;}
    }
    
    public string BasedeDatos
    {
        get{return m_BaseDatos;}
        set{m_BaseDatos=value;}
    }

    /// <summary>
    /// ImprimeOrdenSolictudDepositoComprobanteGasto takes a parameter with the same name, which
    /// hides this property inside that method.
    /// </summary>
    public string Reporte
    {
        get{return m_NombreReporte;}
        set{m_NombreReporte=value;}
    }


    /// <summary>
    /// Every exported path begins with this folder. Only ImprimeOrdenDistribucion5 creates it when
    /// it does not exist.
    /// </summary>
    public string CarpetaDestinoArchivo
    {
        get{return m_CarpetaDestinoArchivo;}
        set {m_CarpetaDestinoArchivo = value;}
    }

    public string Extension
    {
        get { return mExtension; }
        set{mExtension = value;}
    }

    public string Archivo
    {
        get { return m_archivo; }
        set { m_archivo = value; }
    }

    /// <summary>
    /// Identifier inserted into the carta porte, manifest and certificate file names. It is also
    /// inserted without quotes into the manifest record selection formula for one entity.
    /// </summary>
    public string Manifiesto
    {
        get { return m_manifiesto; }
        set { m_manifiesto = value; }
    }
    
    /// <summary>
    /// Exports or prints a single report. The file name of the template comes from the Reporte
    /// argument and the template is read from a fixed folder. Its parameters come from the paired
    /// PARAMETER_FIELD_NAME and Parameter_Field_Value arrays. When it exports, it ignores the
    /// incoming NombreArchivo as a path, writes "Solicitud" + Incidencia + Extension, and stores
    /// that full path in NombreArchivo.
    /// </summary>
    public bool ImprimeOrdenSolictudDepositoComprobanteGasto(string Reporte)
    {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;

        // Fills Token1 to Token4 for the database named in BasedeDatos. Every connection below
        // depends on this call.
        oData.ObtieneTokens(this.BasedeDatos);

        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
        CRLogin.DatabaseName = oData.Token2;
        CRLogin.ServerName = oData.Token1;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();        
        
        // Load must come before any access to Database, ReportDefinition or DataDefinition, since
        // all of those read from the loaded template.
        CrDoc.Load("C:\\Web_MELVIFEN_Plantillas\\" + Reporte);
        
        
        CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
        // CRLogin starts with Token2 as its database, but for every main table it is replaced with
        // BasedeDatos. Main tables therefore use BasedeDatos, while subreport tables below keep
        // Token2.
        foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
        {
            CRLogin.DatabaseName = this.BasedeDatos;
            table.LogOnInfo.ConnectionInfo = CRLogin;
            CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
            tableLogOnInfo.ConnectionInfo = CRLogin;
            table.ApplyLogOnInfo(tableLogOnInfo);
            tableLogOnInfo = null;
        }

        CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
        CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

        CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
        // Goes through every object in every section to find subreports. Each subreport's tables
        // need their own logon, because the main report's tables do not cover them.
        foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
        {
            CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
            foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
            {
                if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                {
                    CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                    // Each subreport found replaces this variable. Only the last subreport opened,
                    // or the empty document if there were none, is disposed at the end.
                    subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                    CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                    CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                    foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                    {
                        connectionInfo.ServerName = oData.Token1;
                        connectionInfo.DatabaseName = oData.Token2;
                        connectionInfo.UserID = oData.Token3;
                        connectionInfo.Password = oData.Token4;
                        CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                        subTableLogonInfo.ConnectionInfo = connectionInfo;
                        subTable.ApplyLogOnInfo(subTableLogonInfo);
                    }
                }
            }
        }

        // Runs after the per-table logons and passes user, password, server and database in that
        // order from the same tokens.
        CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
        // Only this method calls VerifyDatabase, and it does so before any parameter value is
        // applied.
        CrDoc.VerifyDatabase();

        // Counts the values used so far. For example, names {"@a", " ", "@b"} with values {"1",
        // "2"} give @a = "1" and @b = "2", because the blank name leaves the counter unchanged.
        int i = 0;
        foreach(string PARAMETER_FIELD in PARAMETER_FIELD_NAME)
        {
            if (PARAMETER_FIELD.Trim().Length > 0)
            {
                SetCurrentValuesForParameterField(CrDoc, this.Parameter_Field_Value[i], PARAMETER_FIELD);
                i++;
            }
        }

        // Exports when a file name is present or the format is Excel or PDF. So an empty name with
        // PortableDocFormat exports, and an empty name with NoFormat prints.
        if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
        {
            try
            {
                // With the default folder, Incidencia "77" and Extension ".pdf", this writes
                // C:\tmp\Solicitud77.pdf. NombreArchivo is set to that same path only after the
                // export succeeds.
                CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "Solicitud" + this.Incidencia + this.Extension);
                this.NombreArchivo = this.CarpetaDestinoArchivo + "Solicitud" + this.Incidencia + this.Extension;
            }
            catch (Exception e)
            {
                // An export failure releases both documents and returns false. No exception
                // reaches the caller.
                subreportDocument.Dispose();
                subreportDocument.Close();
                subreportDocument = null;
                CrDoc.Dispose();
                CrDoc.Close();
                CrDoc = null;
                return false;
            }
        }
        else
        {
            // Only NoFormat reaches the printer. Any other format with an empty NombreArchivo
            // produces no output, and the method still returns true.
            switch (this.TipoArchivo)
            {
                case ExportFormatType.NoFormat:
                    CrDoc.PrintOptions.PrinterName = this.Impresora;
                    // Arguments are copies, collate, start page and end page. Zero start and end
                    // pages print the whole report as one collated copy.
                    CrDoc.PrintToPrinter(1, true, 0, 0);
                    break;
            }
        }

        // Runs after a successful export or print, before the method reports true.
        subreportDocument.Dispose();
        subreportDocument.Close();
        subreportDocument = null;
        CrDoc.Dispose();
        CrDoc.Close();
        CrDoc = null;

        returnValue = true;

        return returnValue;
    }

    /// <summary>
    /// Builds one distribution-order report per comma-separated ticket from a fixed template. For
    /// each ticket it sets the record selection formula to that ticket and sets the Usuario formula
    /// field. It exports the report or prints it, and stops with false at the first export that
    /// fails.
    /// </summary>
    public bool ImprimeOrdenDistribucion()
    {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;

        // A value such as "10,11" gives two passes through the loop below. Files or print jobs
        // from earlier passes stay in place if a later pass fails.
        this.aTickets = this.Tickets.Split(',');

            // Tokens are fetched once and CRLogin is built once. Each ticket then reuses them, and
            // the table loop overwrites the database name again on every pass.
            oData.ObtieneTokens(this.BasedeDatos);

            CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
            CRLogin.DatabaseName = oData.Token2;
            CRLogin.ServerName = oData.Token1;
            CRLogin.UserID = oData.Token3;
            CRLogin.Password = oData.Token4;
        for (int i = 0; i < this.aTickets.Length; i++)
        {
            
            // A new ReportDocument per ticket keeps one ticket's selection formula and logons from
            // carrying over to the next.
            CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            paramField.Name = "@id_incidencia";
            ValuesIncidencia.Add(this.aTickets[i]);
            ParameterIncidencia.Add("@id_incidencia");
            paramIncidencia.Value = this.aTickets[i].ToString();            
            CrDoc.Load("C:\\Web_MELVIFEN_Plantillas\\FillOfLandingRenvevel.rpt");


            CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                // Main tables use BasedeDatos as their database, while subreport tables below use
                // Token2.
                CRLogin.DatabaseName = this.BasedeDatos;
                table.LogOnInfo.ConnectionInfo = CRLogin;
                CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
                tableLogOnInfo.ConnectionInfo = CRLogin;
                table.ApplyLogOnInfo(tableLogOnInfo);
                tableLogOnInfo = null;
            }

            CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

            CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
            foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
            {
                CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                    {
                        CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                        subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                        CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                        foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                        {
                            connectionInfo.ServerName = oData.Token1;
                            connectionInfo.DatabaseName = oData.Token2;
                            connectionInfo.UserID = oData.Token3;
                            connectionInfo.Password = oData.Token4;
                            CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                            subTableLogonInfo.ConnectionInfo = connectionInfo;
                            subTable.ApplyLogOnInfo(subTableLogonInfo);
                        }
                    }
                }
            }

            CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            // Doubling each single quote keeps the ticket inside the formula's quoted string. A
            // ticket written O'Hara becomes the literal 'O''Hara'.
            CrDoc.DataDefinition.RecordSelectionFormula = " {melvifen_ordensalida.id_incidencia}='" + this.aTickets[i].ToString().Replace("'", "''") + "'";
            // Wraps Usuario in single quotes so the formula field shows it as a string value.
            CrDoc.DataDefinition.FormulaFields["Usuario"].Text = "'" + this.Usuario + "'";
            
            // Same rule as the other methods: a non-empty name, Excel or PDF exports, and anything
            // else can only print under NoFormat.
            if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
            {
                try
                {
                    // Only a single ticket can use the caller's NombreArchivo. With several
                    // tickets, each file is named after its ticket so the tickets do not share a
                    // path.
                    if (this.aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            // The caller's name is placed under the destination folder, and
                            // NombreArchivo keeps the bare name it already had.
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // Ticket "42" with the default folder and extension gives
                            // C:\tmp\OrdenDistribucion42.pdf, which is also stored in
                            // NombreArchivo.
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "OrdenDistribucion" + this.aTickets[i] + this.Extension);
                            this.NombreArchivo = this.CarpetaDestinoArchivo + "OrdenDistribucion" + this.aTickets[i] + this.Extension;
                        }

                    }
                    else
                    {
                        // NombreArchivo is not changed in the multi-ticket case, so the caller
                        // gets no path back.
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "OrdenDistribucion" + this.aTickets[i] + this.Extension);
                    }
                }
                catch (Exception e)
                {
                    // Releases this ticket's documents and returns false at once. Tickets later in
                    // the list are not processed.
                    subreportDocument.Dispose();
                    subreportDocument.Close();
                    subreportDocument = null;
                    CrDoc.Dispose();
                    CrDoc.Close();
                    CrDoc = null;
                    return false;
                }
            }
            else
            {
                switch (this.TipoArchivo)
                {
                    case ExportFormatType.NoFormat:
                        CrDoc.PrintOptions.PrinterName = this.Impresora;
                        CrDoc.PrintToPrinter(1, true, 0, 0);
                        break;
                }
            }
            
            // Releases each ticket's documents before the next pass creates new ones.
            subreportDocument.Dispose();
            subreportDocument.Close();
            subreportDocument = null;
            CrDoc.Dispose();
            CrDoc.Close();
            CrDoc = null;            
        }
        returnValue = true;

        return returnValue;
    }

    /// <summary>
    /// Builds one packing-list report per comma-separated ticket from a fixed template and filters
    /// it with a record selection formula on the ticket. It exports the report or prints it, using
    /// the same rules and failure handling as ImprimeOrdenDistribucion.
    /// </summary>
    public bool ImprimePackingList()
    {                
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;

        // Fetches the tokens for BasedeDatos before the split. This order has no effect on the
        // result, because nothing below reads the tokens until the loop begins.
        oData.ObtieneTokens(this.BasedeDatos);

        this.aTickets = this.Tickets.Split(',');

        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
        CRLogin.DatabaseName = oData.Token2;
        CRLogin.ServerName = oData.Token1;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        for (int i = 0; i < this.aTickets.Length; i++)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            paramField.Name = "@id_incidencia";
            ValuesIncidencia.Add(this.aTickets[i]);
            ParameterIncidencia.Add("@id_incidencia");
            paramIncidencia.Value = this.aTickets[i].ToString();

            CrDoc.Load("C:\\Web_MELVIFEN_Plantillas\\PackingList.rpt");
            CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                CRLogin.DatabaseName = this.BasedeDatos;
                table.LogOnInfo.ConnectionInfo = CRLogin;
                CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
                tableLogOnInfo.ConnectionInfo = CRLogin;
                table.ApplyLogOnInfo(tableLogOnInfo);
                tableLogOnInfo = null;
            }

            CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

            CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
            foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
            {
                CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                    {
                        CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                        subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                        CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                        foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                        {
                            connectionInfo.ServerName = oData.Token1;
                            connectionInfo.DatabaseName = oData.Token2;
                            connectionInfo.UserID = oData.Token3;
                            connectionInfo.Password = oData.Token4;
                            CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                            subTableLogonInfo.ConnectionInfo = connectionInfo;
                            subTable.ApplyLogOnInfo(subTableLogonInfo);
                        }
                    }
                }
            }

            CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            // This formula quotes the value with double quotes and doubles any embedded double
            // quote. A ticket 7"A becomes the literal "7""A".
            CrDoc.DataDefinition.RecordSelectionFormula = "{MELVIFEN_OrdenSalida.ID_Incidencia}=\"" + this.aTickets[i].ToString().Replace("\"", "\"\"") + "\"";

            if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
            {
                try
                {
                    if (aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // The generated single-ticket name has no ticket identifier, so with
                            // the default settings every run writes C:\tmp\PackingList.pdf.
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "PackingList" + this.Extension);
                            this.NombreArchivo = this.CarpetaDestinoArchivo + "PackingList" + this.Extension;
                        }
                    }
                    else
                    {
                        // With several tickets, the ticket is added to the name, for example
                        // PackingList15.pdf.
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "PackingList" + this.aTickets[i].ToString() + this.Extension);
                    }
                }
                catch (Exception e)
                {
                    subreportDocument.Dispose();
                    subreportDocument.Close();
                    subreportDocument = null;
                    CrDoc.Dispose();
                    CrDoc.Close();
                    CrDoc = null;
                    return false;
                }
            }
            else
            {
                switch (this.TipoArchivo)
                {
                    case ExportFormatType.NoFormat:
                        CrDoc.PrintOptions.PrinterName = this.Impresora;
                        CrDoc.PrintToPrinter(1, true, 0, 0);
                        break;
                }
            }
            subreportDocument.Dispose();
            subreportDocument.Close();
            subreportDocument = null;
            CrDoc.Dispose();
            CrDoc.Close();
            CrDoc = null;
        }
        returnValue = true;

        return returnValue;
    }

    /// <summary>
    /// Builds a carta porte report per comma-separated ticket. The template comes from
    /// MapPath\Informes\&lt;PersonaEntidad&gt;\. The connection tokens come from the fixed
    /// distribution database, while main tables are pointed at the database named by
    /// PersonaEntidad. One entity is filtered by the Manifiesto formula. The others are filled
    /// through parameter fields, and on failure NombreArchivo is cleared and false is returned.
    /// </summary>
    public bool ImprimeCartaPorte(string PersonaEntidad, string MapPath)
    {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;
        // Tokens are always fetched for the fixed distribution database here, whatever BasedeDatos
        // holds.
        oData.ObtieneTokens("FH_DISTRIBUCION");


        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();

        CRLogin.DatabaseName = oData.Token2;
        CRLogin.ServerName = oData.Token1;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        this.aTickets = this.Tickets.Split(',');

        for (int i = 0; i < this.aTickets.Length; i++)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument(); 
            paramField.Name = "@id_manifiesto";
            ValuesIncidencia.Add(this.aTickets[i]);
            ParameterIncidencia.Add("@id_manifiesto");
            paramIncidencia.Value = this.aTickets[i].ToString();
            // Both arguments are trimmed before they are joined into the path, so padded values
            // still find the template folder.
            CrDoc.Load(MapPath.Trim() + "\\Informes\\" + PersonaEntidad.Trim() + "\\CartaPorteManifiesto.rpt");
            CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                // The trimmed entity name becomes the database name for every main table.
                // Subreport tables keep Token2.
                CRLogin.DatabaseName = PersonaEntidad.Trim();
                table.LogOnInfo.ConnectionInfo = CRLogin;
                CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
                tableLogOnInfo.ConnectionInfo = CRLogin;
                table.ApplyLogOnInfo(tableLogOnInfo);
                tableLogOnInfo = null;
            }

            CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

            CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
            foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
            {
                CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                    {
                        CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                        subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                        CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                        foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                        {
                            connectionInfo.ServerName = oData.Token1;
                            connectionInfo.DatabaseName = oData.Token2;
                            connectionInfo.UserID = oData.Token3;
                            connectionInfo.Password = oData.Token4;
                            CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                            subTableLogonInfo.ConnectionInfo = connectionInfo;
                            subTable.ApplyLogOnInfo(subTableLogonInfo);
                        }
                    }
                }
            }

            // For entities outside the three named here, Parameter_Field_Value[0] is also written
            // to @id_Manifiesto inside the subreport named ShipMentSummary. That array then needs
            // at least one element.
            if (PersonaEntidad != "FH_ZENSATEC" && PersonaEntidad != "FH_DISTRIBUCION" && PersonaEntidad.Trim() != "FH_RENVEVEL")
                CrDoc.SetParameterValue("@id_Manifiesto", this.Parameter_Field_Value[0].ToString(), "ShipMentSummary");

            CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            // For this entity the report is filtered on the manifest number instead of by
            // parameters. Manifiesto is inserted without quotes, so its text becomes part of the
            // formula as it is.
            if(PersonaEntidad.Trim() == "FH_RENVEVEL"){
                CrDoc.DataDefinition.RecordSelectionFormula = "{MELVIFEN_Manifiesto.ID_Manifiesto}=" + this.Manifiesto.ToString();

            }

            // Every other entity is filled through the paired name and value arrays, which follow
            // the same rule of skipping blank names as in the other methods.
            if(PersonaEntidad.Trim() != "FH_RENVEVEL"){
                    int i1 = 0;
                    foreach (string PARAMETER_FIELD in PARAMETER_FIELD_NAME)
                    {
                        if (PARAMETER_FIELD.Trim().Length > 0)
                        {
                            SetCurrentValuesForParameterField(CrDoc, this.Parameter_Field_Value[i1], PARAMETER_FIELD);
                            i1++;
                        }
                    }
            }

            if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
            {

                try
                {
                    if (this.aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else {
                            // With Manifiesto "125", a clock reading seven seconds past the minute
                            // and ".pdf", this gives C:\tmp\CartaPorteManifiesto_125_07.pdf. The
                            // path is stored before the export runs.
                            this.NombreArchivo = this.CarpetaDestinoArchivo + "CartaPorteManifiesto_" + this.Manifiesto.ToString().Trim()
                                + "_" + String.Format("{0:ss}", DateTime.Now) + this.Extension;
                            CrDoc.ExportToDisk(this.TipoArchivo, NombreArchivo);
                        }
                    }
                    else
                    {
                        // With several tickets, the name depends only on the current second (00 to
                        // 59), so tickets exported within the same second get the same path.
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "CartaPorteManifiesto_" + String.Format("{0:ss}", DateTime.Now) + this.Extension);
                    }
                }
                catch (Exception e)
                {
                    // Clears NombreArchivo before returning false, so a name stored just before a
                    // failed export is not left behind.
                    this.NombreArchivo = "";
                    subreportDocument.Dispose();
                    subreportDocument.Close();
                    subreportDocument = null;
                    CrDoc.Dispose();
                    CrDoc.Close();
                    CrDoc = null;
                    return false;
                }
            }
            else
            {
                switch (this.TipoArchivo)
                {
                    case ExportFormatType.NoFormat:
                        CrDoc.PrintOptions.PrinterName = this.Impresora ;
                        CrDoc.PrintToPrinter(1, true, 0, 0);
                        break;
                }
            }
            subreportDocument.Dispose();
            subreportDocument.Close();
            subreportDocument = null;
            CrDoc.Dispose();
            CrDoc.Close();
            CrDoc = null;
        }

        returnValue = true;

        return returnValue;
    }

    /// <summary>
    /// Builds a manifest report per comma-separated ticket, choosing one of three templates by
    /// entity. Connections, parameter handling, record selection, naming and failure handling
    /// follow the same rules as ImprimeCartaPorte, with "Manifiesto_" as the prefix of the file
    /// names.
    /// </summary>
    public bool ImprimeManifiesto(string PersonaEntidad, string MapPath)
    {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        oData.ObtieneTokens("FH_DISTRIBUCION");

        bool returnValue = false;

        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
        CRLogin.DatabaseName = oData.Token2;
        CRLogin.ServerName = oData.Token1;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        this.aTickets = this.Tickets.Split(',');

        for (int i = 0; i < this.aTickets.Length; i++)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            paramField.Name = "@id_manifiesto";
            ValuesIncidencia.Add(this.aTickets[i]);
            ParameterIncidencia.Add("@id_manifiesto");
            paramIncidencia.Value = this.aTickets[i].ToString();

            // The entity that is filtered by formula loads its template from the fixed folder.
            // Entities outside the three named load an entity-specific template from MapPath, and
            // the two remaining entities load Manifiesto.rpt from MapPath.
            if (PersonaEntidad.Trim() == "FH_RENVEVEL")
            {
                CrDoc.Load("C:\\Web_MELVIFEN_Plantillas\\Master_BillOfLadingRenvevel.rpt");
            }else{

                if (PersonaEntidad != "FH_ZENSATEC" && PersonaEntidad != "FH_DISTRIBUCION" && PersonaEntidad.Trim() != "FH_RENVEVEL")
                {
                    CrDoc.Load(MapPath.Trim() + "\\Informes\\" + PersonaEntidad.Trim() + "\\BillOfLadingGalrolor.rpt");
                }
                else {
                    CrDoc.Load(MapPath.Trim() + "\\Informes\\" + PersonaEntidad.Trim() + "\\Manifiesto.rpt");
                }
            }


            CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                CRLogin.DatabaseName = PersonaEntidad.Trim();
                table.LogOnInfo.ConnectionInfo = CRLogin;
                CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
                tableLogOnInfo.ConnectionInfo = CRLogin;
                table.ApplyLogOnInfo(tableLogOnInfo);
                tableLogOnInfo = null;
            }

            CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

            CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
            foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
            {
                CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                    {
                        CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                        subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                        CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                        foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                        {
                            connectionInfo.ServerName = oData.Token1;
                            connectionInfo.DatabaseName = oData.Token2;
                            connectionInfo.UserID = oData.Token3;
                            connectionInfo.Password = oData.Token4;
                            CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                            subTableLogonInfo.ConnectionInfo = connectionInfo;
                            subTable.ApplyLogOnInfo(subTableLogonInfo);
                        }
                    }
                }
            }

            // The subreport parameter is set for the same group of entities that load the
            // entity-specific template above.
            if (PersonaEntidad != "FH_ZENSATEC" && PersonaEntidad != "FH_DISTRIBUCION" && PersonaEntidad.Trim() != "FH_RENVEVEL") 
                CrDoc.SetParameterValue("@id_Manifiesto",  this.Parameter_Field_Value[0].ToString(),"ShipMentSummary");

            CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            // As in ImprimeCartaPorte, this entity is filtered by the unquoted manifest number and
            // skips the parameter arrays.
            if (PersonaEntidad.Trim() == "FH_RENVEVEL")
            {
                CrDoc.DataDefinition.RecordSelectionFormula = "{MELVIFEN_Manifiesto.ID_Manifiesto}=" + this.Manifiesto.ToString();
                
            }

            if (PersonaEntidad.Trim() != "FH_RENVEVEL")
            {
                // Applies the non-blank names in order. The counter moves only when a value is
                // used.
                int i1 = 0;
                foreach (string PARAMETER_FIELD in PARAMETER_FIELD_NAME)
                {
                    if (PARAMETER_FIELD.Trim().Length > 0)
                    {
                        SetCurrentValuesForParameterField(CrDoc, this.Parameter_Field_Value[i1], PARAMETER_FIELD);
                        i1++;
                    }
                }
            }

            if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
            {

                try
                {
                    if (this.aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // With Manifiesto "125" at seven seconds past the minute, this gives
                            // C:\tmp\Manifiesto_125_07.pdf, stored in NombreArchivo before the
                            // export.
                            this.NombreArchivo = this.CarpetaDestinoArchivo + "Manifiesto_" + this.Manifiesto.ToString().Trim()
                                + "_" + String.Format("{0:ss}", DateTime.Now) + this.Extension;
                            CrDoc.ExportToDisk(this.TipoArchivo, NombreArchivo);
                        }
                    }
                    else
                    {
                        // The multi-ticket names depend only on the current second, as in
                        // ImprimeCartaPorte.
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "Manifiesto_" + String.Format("{0:ss}", DateTime.Now) + this.Extension);
                    }
                }
                catch (Exception e)
                {
                    // Clearing the name tells the caller that no file path should be trusted after
                    // a failed export.
                    this.NombreArchivo = "";
                    subreportDocument.Dispose();
                    subreportDocument.Close();
                    subreportDocument = null;
                    CrDoc.Dispose();
                    CrDoc.Close();
                    CrDoc = null;
                    return false;
                }
            }
            else
            {
                switch (this.TipoArchivo)
                {
                    case ExportFormatType.NoFormat:
                        CrDoc.PrintOptions.PrinterName = this.Impresora;
                        CrDoc.PrintToPrinter(1, true, 0, 0);
                        break;
                }
            }

            subreportDocument.Dispose();
            subreportDocument.Close();
            subreportDocument = null;
            CrDoc.Dispose();
            CrDoc.Close();
            CrDoc = null;
            
        }

        returnValue = true;

        return returnValue;
    }

    /// <summary>
    /// Builds an analysis certificate per comma-separated ticket from a fixed template name under
    /// MapPath\Informes\&lt;PersonaEntidad&gt;\. All values come from the paired parameter arrays,
    /// and the naming and failure rules match ImprimeManifiesto with the prefix
    /// "CertificadoAnalisis_".
    /// </summary>
    public bool ImprimeCertificadoAnalisisMaquila(string PersonaEntidad, string MapPath)
    {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;

        // Unlike the carta porte and manifest methods, the tokens here come from BasedeDatos. Main
        // tables still take PersonaEntidad as their database.
        oData.ObtieneTokens(this.BasedeDatos);

        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
        CRLogin.DatabaseName = oData.Token2;
        CRLogin.ServerName = oData.Token1;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        this.aTickets = this.Tickets.Split(',');

        for (int i = 0; i < this.aTickets.Length; i++)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            paramField.Name = "@id_manifiesto";
            ValuesIncidencia.Add(this.aTickets[i]);
            ParameterIncidencia.Add("@id_manifiesto");
            paramIncidencia.Value = this.aTickets[i].ToString();

            // The template file name contains spaces. That is allowed, because the path is passed
            // to Load as a single string.
            CrDoc.Load(MapPath.Trim() + "\\Informes\\" + PersonaEntidad.Trim() + "\\CertificadoAnalisis FENRADEX Maquila.rpt");
            
            CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                CRLogin.DatabaseName = PersonaEntidad.Trim();
                table.LogOnInfo.ConnectionInfo = CRLogin;
                CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
                tableLogOnInfo.ConnectionInfo = CRLogin;
                table.ApplyLogOnInfo(tableLogOnInfo);
                tableLogOnInfo = null;
            }

            CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

            CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
            foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
            {
                CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                    {
                        CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                        subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                        CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                        foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                        {
                            connectionInfo.ServerName = oData.Token1;
                            connectionInfo.DatabaseName = oData.Token2;
                            connectionInfo.UserID = oData.Token3;
                            connectionInfo.Password = oData.Token4;
                            CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                            subTableLogonInfo.ConnectionInfo = connectionInfo;
                            subTable.ApplyLogOnInfo(subTableLogonInfo);
                        }
                    }
                }
            }

            CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            // Runs for every entity, with no entity-specific formula branch.
            int i1 = 0;
            foreach (string PARAMETER_FIELD in PARAMETER_FIELD_NAME)
            {
                if (PARAMETER_FIELD.Trim().Length > 0)
                {
                    SetCurrentValuesForParameterField(CrDoc, this.Parameter_Field_Value[i1], PARAMETER_FIELD);
                    i1++;
                }
            }

            if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
            {

                try
                {
                    if (this.aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // With Manifiesto "9" at seven seconds past the minute, this gives
                            // C:\tmp\CertificadoAnalisis_9_07.pdf.
                            this.NombreArchivo = this.CarpetaDestinoArchivo + "CertificadoAnalisis_" + this.Manifiesto.ToString().Trim()
                                + "_" + String.Format("{0:ss}", DateTime.Now) + this.Extension;
                            CrDoc.ExportToDisk(this.TipoArchivo, NombreArchivo);
                        }
                    }
                    else
                    {
                        // The multi-ticket names depend only on the current second.
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "CertificadoAnalisis_" + String.Format("{0:ss}", DateTime.Now) + this.Extension);
                    }
                }
                catch (Exception e)
                {
                    this.NombreArchivo = "";
                    subreportDocument.Dispose();
                    subreportDocument.Close();
                    subreportDocument = null;
                    CrDoc.Dispose();
                    CrDoc.Close();
                    CrDoc = null;
                    return false;
                }
            }
            else
            {
                switch (this.TipoArchivo)
                {
                    case ExportFormatType.NoFormat:
                        CrDoc.PrintOptions.PrinterName = this.Impresora;
                        CrDoc.PrintToPrinter(1, true, 0, 0);
                        break;
                }
            }

            subreportDocument.Dispose();
            subreportDocument.Close();
            subreportDocument = null;
            CrDoc.Dispose();
            CrDoc.Close();
            CrDoc = null;

        }

        returnValue = true;

        return returnValue;
    }

    /// <summary>
    /// Exports or prints one vehicle card for a single vehicle identifier, using a template given
    /// by its full path. It connects through the fixed distribution database and filters on the
    /// vehicle's economic number. It does not read Tickets.
    /// </summary>
    public bool ImprimeTarjeton(string idVehiculo, string PathReporte) {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;

        CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
        // Tokens come from the fixed distribution database, and the table loop below also sets
        // that name as the database of every main table.
        oData.ObtieneTokens("FH_DISTRIBUCION");

        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
        CRLogin.DatabaseName = oData.Token2;
        CRLogin.ServerName = oData.Token1;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        // PathReporte is used as given, with no folder prefix and no trimming.
        CrDoc.Load(PathReporte);
        CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
        foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
        {
            CRLogin.DatabaseName = "FH_DISTRIBUCION";
            table.LogOnInfo.ConnectionInfo = CRLogin;
            CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
            tableLogOnInfo.ConnectionInfo = CRLogin;
            table.ApplyLogOnInfo(tableLogOnInfo);
            tableLogOnInfo = null;
        }

        CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
        CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

        CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
        foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
        {
            CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
            foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
            {
                if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                {
                    CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                    subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                    CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                    CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                    foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                    {
                        connectionInfo.ServerName = oData.Token1;
                        connectionInfo.DatabaseName = oData.Token2;
                        connectionInfo.UserID = oData.Token3;
                        connectionInfo.Password = oData.Token4;
                        CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                        subTableLogonInfo.ConnectionInfo = connectionInfo;
                        subTable.ApplyLogOnInfo(subTableLogonInfo);
                    }
                }
            }
        }

      
        CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
        // Appending "" turns a null idVehiculo into an empty string before the quotes are doubled.
        // A null therefore selects an empty number instead of throwing.
        CrDoc.DataDefinition.RecordSelectionFormula = "{sp_MELVIFEN_CREADENCIAL_Vehiculos;1.NEconomico} = '" + (idVehiculo + "").Replace("'", "''") + "'";

        if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
        {

            try
            {
               
                    // A single report, so the choice depends only on whether the caller gave a
                    // name.
                    if (NombreArchivo.Trim().Length > 0)
                    {
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                    }
                    else
                    {
                        // Vehicle "T-12" at seven seconds past the minute gives
                        // C:\tmp\TarjetonVehiculoT-12_07.pdf, which is stored before the export.
                        this.NombreArchivo = this.CarpetaDestinoArchivo + "TarjetonVehiculo" + idVehiculo + "_" + String.Format("{0:ss}", DateTime.Now) + this.Extension;
                        CrDoc.ExportToDisk(this.TipoArchivo, NombreArchivo);
                    }
                
            }
            catch (Exception e)
            {
                // Clears the stored name and returns false after releasing both documents.
                this.NombreArchivo = "";                
                subreportDocument.Dispose();
                subreportDocument.Close();
                subreportDocument = null;
                CrDoc.Dispose();
                CrDoc.Close();
                CrDoc = null;
                return false;
            }
        }
        else
        {
            switch (this.TipoArchivo)
            {
                case ExportFormatType.NoFormat:
                    CrDoc.PrintOptions.PrinterName = this.Impresora;
                    CrDoc.PrintToPrinter(1, true, 0, 0);
                    break;
            }
        }

        subreportDocument.Dispose();
        subreportDocument.Close();
        subreportDocument = null;
        CrDoc.Dispose();
        CrDoc.Close();
        CrDoc = null;

        returnValue = true;

        return returnValue;

    }
    /// <summary>
    /// Applies the values in the list to the parameter named by PARAMETER_FIELD_NAME1. The caller
    /// must assign that field first. Each pass adds one more value to the same collection and
    /// applies it again, so the last application holds every value. For the list {"3", "4"}, it
    /// applies [3] and then [3, 4].
    /// </summary>
    private void SetCurrentValuesForParameterField(ReportDocument reportDocument, System.Collections.ArrayList arrayList)
    {
        // Declare local variables.
        ParameterValues currentParameterValues = new
           ParameterValues();
        foreach (object submittedOrder in arrayList)
        {
            // Use the ParameterDiscreteValue object to pass a value.
            ParameterDiscreteValue parameterDiscreteValue = new
               ParameterDiscreteValue();

            // Set the value in the ParameterDiscreteValue object.
            parameterDiscreteValue.Value = submittedOrder.ToString(); 

            // Add the Current Value to the CurrentParameterValues object.
            currentParameterValues.Add(parameterDiscreteValue);

            // Retrieve the collection of ParameterFieldDefinition objects for
            // this table.
            ParameterFieldDefinitions parameterFieldDefinitions =
               reportDocument.DataDefinition.ParameterFields;

            // Retrieve the ParameterFieldDefinition object to update, by its
            // name.
            ParameterFieldDefinition parameterFieldDefinition =
               parameterFieldDefinitions[PARAMETER_FIELD_NAME1];

            // Apply the CurrentParameterValues to the
            // ParameterFieldDefinition object.
            parameterFieldDefinition.ApplyCurrentValues(currentParameterValues);
        }
    }

    /// <summary>
    /// Applies one discrete value to the parameter with the given name. The text '' (two single
    /// quotes, ignoring surrounding spaces) becomes a database null. Any other text is passed
    /// unchanged, including its spaces.
    /// </summary>
    private void SetCurrentValuesForParameterField(ReportDocument reportDocument,
      string submittedValue, string FIELD_NAME_PARAMETER)
    {
        ParameterValues currentParameterValues = new ParameterValues();
        ParameterDiscreteValue parameterDiscreteValue = new ParameterDiscreteValue();
        // " '' " becomes DBNull, while "abc " stays "abc " because the trimmed copy is used only
        // for the comparison.
        parameterDiscreteValue.Value =  (submittedValue.Trim() != "''" ?  (object)submittedValue : DBNull.Value);

      
        currentParameterValues.Add(parameterDiscreteValue);
        ParameterFieldDefinitions parameterFieldDefinitions =
           reportDocument.DataDefinition.ParameterFields;
        // The parameter is looked up by name, so the names in PARAMETER_FIELD_NAME must match the
        // parameter names in the template.
        ParameterFieldDefinition parameterFieldDefinition =
           parameterFieldDefinitions[FIELD_NAME_PARAMETER];
        parameterFieldDefinition.ApplyCurrentValues(currentParameterValues);
    }

    /// <summary>
    /// Builds a newer distribution-order report per ticket from a template under the current
    /// request's folder. It connects using the Servidor and BasedeDatos properties and rebinds each
    /// table to a stored procedure in that database. The ticket is passed through two parameter
    /// names, and a formula field switches the detail on or off.
    /// </summary>
    public bool ImprimeOrdenDistribucion5(bool MostrarDetalle)
    {
        ArrayList ValuesIncidencia = new ArrayList();
        ArrayList ParameterIncidencia = new ArrayList();
        CrystalDecisions.Shared.ReportInfo oParamRpt = new CrystalDecisions.Shared.ReportInfo();

        bool returnValue = false;

        // Splits before fetching tokens. Each entry becomes one report, under the same splitting
        // rules as Tickets.
        this.aTickets = this.Tickets.Split(',');
        oData.ObtieneTokens(this.BasedeDatos);

        CrystalDecisions.Shared.ConnectionInfo CRLogin = new CrystalDecisions.Shared.ConnectionInfo();
        // Server and database come from the properties instead of Token1 and Token2. Only the user
        // and password come from the tokens.
        CRLogin.DatabaseName = BasedeDatos;
        CRLogin.ServerName = Servidor;
        CRLogin.UserID = oData.Token3;
        CRLogin.Password = oData.Token4;

        // Makes sure the destination folder exists, so a new folder path does not make the first
        // export fail.
        if (!System.IO.Directory.Exists(this.CarpetaDestinoArchivo))
            System.IO.Directory.CreateDirectory(this.CarpetaDestinoArchivo);

        for (int i = 0; i < this.aTickets.Length; i++)
        {

            CrystalDecisions.CrystalReports.Engine.ReportDocument CrDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            paramField.Name = "@id_incidencia";
            // Cleared on each pass so the parameter calls below receive only the current ticket
            // and not the ones before it.
            ValuesIncidencia.Clear();
            ValuesIncidencia.Add(this.aTickets[i]);
            paramIncidencia.Value = this.aTickets[i].ToString();

            // Needs a current HTTP request. Server.MapPath("") resolves to the physical folder of
            // the request, and Informes\OTRO is taken relative to it.
            CrDoc.Load(System.Web.HttpContext.Current.Server.MapPath("") + "\\Informes\\OTRO\\Nva_OrdenDistribucion.rpt");
            CrystalDecisions.CrystalReports.Engine.Tables tables = CrDoc.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                CRLogin.DatabaseName = BasedeDatos;
                table.LogOnInfo.ConnectionInfo = CRLogin;
                CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = table.LogOnInfo;
                tableLogOnInfo.ConnectionInfo = CRLogin;
                table.ApplyLogOnInfo(tableLogOnInfo);
                // Points every main table at the stored procedure in BasedeDatos, so the same
                // template can read from whichever database is chosen.
                table.Location = BasedeDatos.Trim() + ".dbo.sp_webOrdenDistribucionPrint;1";
                tableLogOnInfo = null;
            }


            CrystalDecisions.CrystalReports.Engine.ReportDocument subreportDocument = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();

            CrystalDecisions.CrystalReports.Engine.Sections sections = CrDoc.ReportDefinition.Sections;
            foreach (CrystalDecisions.CrystalReports.Engine.Section section in sections)
            {
                CrystalDecisions.CrystalReports.Engine.ReportObjects reportObjects = section.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject reportObject in reportObjects)
                {
                    if (reportObject.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                    {
                        CrystalDecisions.CrystalReports.Engine.SubreportObject subreportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)reportObject;
                        subreportDocument = subreportObject.OpenSubreport(subreportObject.SubreportName);

                        CrystalDecisions.CrystalReports.Engine.Database database = subreportDocument.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables subTables = database.Tables;

                        foreach (CrystalDecisions.CrystalReports.Engine.Table subTable in subTables)
                        {
                            connectionInfo.ServerName = Servidor;
                            // The subreport table with this name always goes to a fixed database.
                            // All other subreport tables use BasedeDatos.
                            if (subTable.Name == "ServiciosAdicionales")
                                connectionInfo.DatabaseName = "MELVIFEN";
                            else
                                connectionInfo.DatabaseName = this.BasedeDatos;
                            connectionInfo.UserID = oData.Token3;
                            connectionInfo.Password = oData.Token4;
                            CrystalDecisions.Shared.TableLogOnInfo subTableLogonInfo = subTable.LogOnInfo;
                            subTableLogonInfo.ConnectionInfo = connectionInfo;
                            subTable.ApplyLogOnInfo(subTableLogonInfo);
                        }
                    }
                }
            }


            // Uses the Servidor and BasedeDatos properties for the report-wide logon, matching the
            // per-table settings above.
            CrDoc.SetDatabaseLogon(oData.Token3, oData.Token4, Servidor, BasedeDatos);
            
            // The ArrayList overload reads its target name from this field, so the field is set
            // just before each call.
            PARAMETER_FIELD_NAME1 = "@id_incidencia";

            SetCurrentValuesForParameterField(CrDoc,ValuesIncidencia);
            
            // The same ticket value is also applied under this second parameter name.
            PARAMETER_FIELD_NAME1 = "Pm-sp_webOrdenDistribucionPrint.id_incidencia";
            
            SetCurrentValuesForParameterField(CrDoc, ValuesIncidencia);

            // The formula text is "1" when MostrarDetalle is true and "0" otherwise.
            CrDoc.DataDefinition.FormulaFields["VerDetalle"].Text = (MostrarDetalle ? 1.ToString() : 0.ToString());

            if (NombreArchivo.Trim().Length > 0 || (this.TipoArchivo == ExportFormatType.Excel || this.TipoArchivo == ExportFormatType.PortableDocFormat))
            {
                try
                {
                    // Naming matches ImprimeOrdenDistribucion, except that NombreArchivo is never
                    // updated with the generated path here.
                    if (this.aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                            CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "OrdenDistribucion" + this.aTickets[i] + this.Extension);
                    }
                    else
                    {
                        CrDoc.ExportToDisk(this.TipoArchivo, this.CarpetaDestinoArchivo + "OrdenDistribucion" + this.aTickets[i] + this.Extension);
                    }
                }
                catch (Exception e)
                {
                    // Closes the main document and returns false. Tickets after the failing one
                    // are not processed.
                    CrDoc.Close();
                    CrDoc = null;
                    return false;
                }

            }
            else
            {
                switch (this.TipoArchivo)
                {
                    case ExportFormatType.NoFormat:
                        CrDoc.PrintOptions.PrinterName = this.Impresora;
                        CrDoc.PrintToPrinter(1, true, 0, 0);
                        break;
                }
            }

            // Closes each ticket's report before the next pass loads a new one.
            CrDoc.Close();
            CrDoc = null;
        }
        returnValue = true;

        return returnValue;
    }
}
