// Sustituto de Crystal Reports (CrystalDecisions.CrystalReports.Engine), el motor de informes de SAP que no
// se tiene aquí. Solo lleva los tipos y miembros que llama el código de WMS. Guarda el informe, la conexión,
// los parámetros y las fórmulas que se le dan; no dibuja el informe: exportarlo o imprimirlo lanza una excepción.
using System;
using System.Collections.Generic;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private readonly Database m_Database = new Database();
        private readonly ReportDefinition m_ReportDefinition = new ReportDefinition();
        private readonly DataDefinition m_DataDefinition = new DataDefinition();
        private readonly PrintOptions m_PrintOptions = new PrintOptions();

        public string FileName { get; private set; }

        public Database Database
        {
            get { return m_Database; }
        }

        public ReportDefinition ReportDefinition
        {
            get { return m_ReportDefinition; }
        }

        public DataDefinition DataDefinition
        {
            get { return m_DataDefinition; }
        }

        public PrintOptions PrintOptions
        {
            get { return m_PrintOptions; }
        }

        /// <summary>
        /// Only records the name. Crystal's Load opens the report file and fills its tables,
        /// sections, parameters and formulas, so here Database.Tables and ReportDefinition.Sections
        /// stay empty unless code adds to them.
        /// </summary>
        public void Load(string filename)
        {
            FileName = filename;
        }

        public void SetDatabaseLogon(string user, string password, string server, string database)
        {
            foreach (Table tabla in m_Database.Tables)
            {
                tabla.LogOnInfo.ConnectionInfo = new ConnectionInfo { UserID = user, Password = password, ServerName = server, DatabaseName = database };
            }
        }

        /// <summary>
        /// Checks nothing here, where Crystal verifies the report's database connection.
        /// </summary>
        public void VerifyDatabase()
        {
        }

        /// <summary>
        /// The subreport argument is ignored and the value goes to the main report's parameter,
        /// while Crystal sets it on the named subreport.
        /// </summary>
        public void SetParameterValue(string name, object val, string subreport)
        {
            m_DataDefinition.ParameterFields[name].ApplyCurrentValues(new ParameterValues { new ParameterDiscreteValue { Value = val } });
        }

        /// <summary>
        /// Always throws instead of writing the file, just as PrintToPrinter throws instead of
        /// printing.
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            throw SinMotor(fileName);
        }

        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            throw SinMotor(m_PrintOptions.PrinterName);
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        private Exception SinMotor(string destino)
        {
            return new NotSupportedException("El motor de Crystal Reports no está disponible: no se generó el informe " + FileName + " (" + destino + ").");
        }
    }

    public class PrintOptions
    {
        public string PrinterName { get; set; }
    }

    public class Database
    {
        private readonly Tables m_Tables = new Tables();

        public Tables Tables
        {
            get { return m_Tables; }
        }
    }

    public class Tables : List<Table>
    {
    }

    public class Table
    {
        private TableLogOnInfo m_LogOnInfo = new TableLogOnInfo();

        public string Name { get; set; }

        public string Location { get; set; }

        public TableLogOnInfo LogOnInfo
        {
            get { return m_LogOnInfo; }
        }

        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            m_LogOnInfo = logOnInfo;
        }
    }

    public class ReportDefinition
    {
        private readonly Sections m_Sections = new Sections();

        public Sections Sections
        {
            get { return m_Sections; }
        }
    }

    public class Sections : List<Section>
    {
    }

    public class Section
    {
        private readonly ReportObjects m_ReportObjects = new ReportObjects();

        public ReportObjects ReportObjects
        {
            get { return m_ReportObjects; }
        }
    }

    public class ReportObjects : List<ReportObject>
    {
    }

    public class ReportObject
    {
        public ReportObjectKind Kind { get; set; }
    }

    public class SubreportObject : ReportObject
    {
        public string SubreportName { get; set; }

        /// <summary>
        /// Returns a new, empty document that carries only the name, not the subreport embedded in
        /// this report that Crystal returns.
        /// </summary>
        public ReportDocument OpenSubreport(string subreportName)
        {
            ReportDocument subinforme = new ReportDocument();
            subinforme.Load(subreportName);
            return subinforme;
        }
    }

    public class DataDefinition
    {
        private readonly FormulaFieldDefinitions m_FormulaFields = new FormulaFieldDefinitions();
        private readonly ParameterFieldDefinitions m_ParameterFields = new ParameterFieldDefinitions();

        public string RecordSelectionFormula { get; set; }

        public FormulaFieldDefinitions FormulaFields
        {
            get { return m_FormulaFields; }
        }

        public ParameterFieldDefinitions ParameterFields
        {
            get { return m_ParameterFields; }
        }
    }

    public class FormulaFieldDefinition
    {
        public string Name { get; set; }

        public string Text { get; set; }
    }

    public class FormulaFieldDefinitions
    {
        private readonly Dictionary<string, FormulaFieldDefinition> m_Campos = new Dictionary<string, FormulaFieldDefinition>(StringComparer.OrdinalIgnoreCase);

        public FormulaFieldDefinition this[string fieldName]
        {
            get
            {
                FormulaFieldDefinition campo;
                if (!m_Campos.TryGetValue(fieldName, out campo))
                {
                    campo = new FormulaFieldDefinition { Name = fieldName };
                    m_Campos.Add(fieldName, campo);
                }
                return campo;
            }
        }
    }

    public class ParameterFieldDefinition
    {
        private ParameterValues m_CurrentValues = new ParameterValues();

        public string Name { get; set; }

        public void ApplyCurrentValues(ParameterValues currentValues)
        {
            m_CurrentValues = currentValues;
        }
    }

    public class ParameterFieldDefinitions
    {
        private readonly Dictionary<string, ParameterFieldDefinition> m_Campos = new Dictionary<string, ParameterFieldDefinition>(StringComparer.OrdinalIgnoreCase);

        public ParameterFieldDefinition this[string fieldName]
        {
            get
            {
                ParameterFieldDefinition campo;
                if (!m_Campos.TryGetValue(fieldName, out campo))
                {
                    campo = new ParameterFieldDefinition { Name = fieldName };
                    m_Campos.Add(fieldName, campo);
                }
                return campo;
            }
        }
    }
}
