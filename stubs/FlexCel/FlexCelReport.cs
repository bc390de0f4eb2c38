// Stand-in for TMS FlexCel's FlexCel.Report.FlexCelReport (the vendor's assembly is not to be had):
// only the members MELVIFEN_InicioWMS calls. It keeps the tables and values it is given; it fills no
// template: Run throws, saying why.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace FlexCel.Report
{
    public class FlexCelReport
    {
        private readonly Dictionary<string, DataTable> tablas = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Agrega cada tabla del DataSet con su nombre.</summary>
        public void AddTable(DataSet ds)
        {
            foreach (DataTable tabla in ds.Tables)
                tablas[tabla.TableName] = tabla;
        }

        public void AddTable(string nombre, DataTable tabla)
        {
            tablas[nombre] = tabla;
        }

        public void SetValue(string nombre, object valor)
        {
            valores[nombre] = valor;
        }

        public void Run(Stream plantilla, Stream destino)
        {
            throw new NotSupportedException("El motor de informes de FlexCel no está disponible: no se puede llenar la plantilla con "
                + tablas.Count + " tablas y " + valores.Count + " valores.");
        }

        public void ClearConnections()
        {
            tablas.Clear();
            valores.Clear();
        }
    }
}
