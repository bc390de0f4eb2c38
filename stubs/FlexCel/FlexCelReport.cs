// Stand-in for TMS FlexCel's FlexCel.Report.FlexCelReport (the vendor's assembly is not to be had):
// only the members clsMELVIFEN_Prc_Seguimiento and MELVIFEN_InicioWMS call (AddTable, SetValue, Run,
// ClearConnections). Run reads the template
// with NPOI and fills its tags: <#Nombre> takes a value given with SetValue; a row holding a
// <#Tabla.Columna> tag is repeated once per row of that table (a band of one row; with no rows the row
// goes away). Any other tag is not supported and Run says so.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;

namespace FlexCel.Report
{
    public class FlexCelReport
    {
        private static readonly Regex Etiqueta = new Regex("<#([^<>]+)>");

        private readonly Dictionary<string, DataTable> tablas = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void AddTable(string tableName, DataTable table)
        {
            tablas[tableName] = table;
        }

        /// <summary>Agrega cada tabla del DataSet con su nombre.</summary>
        public void AddTable(DataSet ds)
        {
            foreach (DataTable tabla in ds.Tables)
                tablas[tabla.TableName] = tabla;
        }

        public void ClearConnections()
        {
            tablas.Clear();
            valores.Clear();
        }

        public void SetValue(string name, object value)
        {
            valores[name] = value;
        }

        /// <summary>Llena la plantilla (templateStream) y escribe el libro resultante en outStream, en el formato de la plantilla.</summary>
        public void Run(Stream templateStream, Stream outStream)
        {
            IWorkbook libro = WorkbookFactory.Create(templateStream);
            for (int h = 0; h < libro.NumberOfSheets; h++)
            {
                ISheet hoja = libro.GetSheetAt(h);
                for (int r = hoja.FirstRowNum; r <= hoja.LastRowNum; r++)
                {
                    IRow renglon = hoja.GetRow(r);
                    if (renglon == null)
                        continue;

                    string tabla = TablaDelRenglon(renglon);
                    if (tabla == null)
                    {
                        Llena(renglon, null);
                        continue;
                    }

                    DataTable datos = tablas[tabla];
                    if (datos.Rows.Count == 0)
                    {
                        hoja.RemoveRow(renglon);
                        if (r < hoja.LastRowNum)
                            hoja.ShiftRows(r + 1, hoja.LastRowNum, -1);
                        r--;
                        continue;
                    }

                    for (int i = 1; i < datos.Rows.Count; i++)
                        hoja.CopyRow(r, r + i);
                    for (int i = 0; i < datos.Rows.Count; i++)
                        Llena(hoja.GetRow(r + i), datos.Rows[i]);
                    r += datos.Rows.Count - 1;
                }
            }

            libro.Write(outStream, true);
        }

        /// <summary>La tabla de la primera etiqueta Tabla.Columna del renglón, o null.</summary>
        private string TablaDelRenglon(IRow renglon)
        {
            foreach (ICell celda in renglon)
            {
                if (celda.CellType != CellType.String)
                    continue;
                foreach (Match m in Etiqueta.Matches(celda.StringCellValue))
                {
                    int punto = m.Groups[1].Value.IndexOf('.');
                    if (punto > 0 && tablas.ContainsKey(m.Groups[1].Value.Substring(0, punto).Trim()))
                        return m.Groups[1].Value.Substring(0, punto).Trim();
                }
            }
            return null;
        }

        private void Llena(IRow renglon, DataRow datos)
        {
            foreach (ICell celda in renglon)
            {
                if (celda.CellType != CellType.String)
                    continue;
                string texto = celda.StringCellValue;
                MatchCollection etiquetas = Etiqueta.Matches(texto);
                if (etiquetas.Count == 0)
                    continue;

                if (etiquetas.Count == 1 && etiquetas[0].Value == texto)
                {
                    PonValor(celda, Valor(etiquetas[0].Groups[1].Value, datos));
                }
                else
                {
                    celda.SetCellValue(Etiqueta.Replace(texto, m => Convert.ToString(Valor(m.Groups[1].Value, datos))));
                }
            }
        }

        private object Valor(string nombre, DataRow datos)
        {
            nombre = nombre.Trim();
            int punto = nombre.IndexOf('.');
            string tabla = punto > 0 ? nombre.Substring(0, punto).Trim() : null;
            if (datos != null && tabla != null && tablas.ContainsKey(tabla) && tablas[tabla] == datos.Table)
            {
                string columna = nombre.Substring(punto + 1).Trim();
                if (!datos.Table.Columns.Contains(columna))
                    throw new InvalidOperationException("La tabla '" + tabla + "' no tiene la columna '" + columna + "'.");
                return datos[columna];
            }
            if (valores.ContainsKey(nombre))
                return valores[nombre];
            throw new InvalidOperationException("La etiqueta <#" + nombre + "> no es un valor ni una columna de las tablas del reporte.");
        }

        private static void PonValor(ICell celda, object valor)
        {
            if (valor == null || valor == DBNull.Value)
                celda.SetBlank();
            else if (valor is DateTime)
                celda.SetCellValue((DateTime)valor);
            else if (valor is bool)
                celda.SetCellValue((bool)valor);
            else if (valor is string || valor is char || !(valor is IConvertible))
                celda.SetCellValue(valor.ToString());
            else
                celda.SetCellValue(Convert.ToDouble(valor));
        }
    }
}
