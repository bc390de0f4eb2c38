// Sustituto de Crystal Reports (CrystalDecisions.Shared), el motor de informes de SAP que no se tiene aquí.
// Solo lleva los tipos y miembros que llama el código de WMS; guardan los valores que se les dan.
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Only six formats here; the Crystal Reports enum also has HTML and CSV ones.
    /// </summary>
    public enum ExportFormatType
    {
        NoFormat = 0,
        CrystalReport = 1,
        RichText = 2,
        WordForWindows = 3,
        Excel = 4,
        PortableDocFormat = 5
    }

    public enum ReportObjectKind
    {
        FieldObject = 1,
        TextObject = 2,
        LineObject = 3,
        BoxObject = 4,
        SubreportObject = 5
    }

    public class ConnectionInfo
    {
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public string UserID { get; set; }

        public string Password { get; set; }
    }

    public class TableLogOnInfo
    {
        private ConnectionInfo m_ConnectionInfo = new ConnectionInfo();

        public ConnectionInfo ConnectionInfo
        {
            get { return m_ConnectionInfo; }
            set { m_ConnectionInfo = value; }
        }
    }

    public class ReportInfo
    {
    }

    public abstract class ParameterValue
    {
    }

    public class ParameterDiscreteValue : ParameterValue
    {
        public object Value { get; set; }
    }

    public class ParameterValues : List<ParameterValue>
    {
    }

    public class ParameterField
    {
        public string Name { get; set; }
    }

    public class ParameterFields : List<ParameterField>
    {
    }
}
