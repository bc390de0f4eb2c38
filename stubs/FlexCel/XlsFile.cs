// Stand-in for TMS FlexCel's FlexCel.XlsAdapter.XlsFile (the vendor's assembly is not to be had):
// only the members the import classes of wmsClases and MELVIFEN_InicioWMS call. The cell work is handed to NPOI, so a real
// .xls or .xlsx is read, and saved again in the format it was read in.
using System;
using System.IO;
using FlexCel.Core;
using NPOI.SS.UserModel;

namespace FlexCel.XlsAdapter
{
    public class XlsFile : ExcelFile
    {
        private readonly bool permiteSobrescribir;
        private IWorkbook libro;
        private int hojaActiva = 1;

        public XlsFile() : this(false)
        {
        }

        /// <param name="allowOverwritingFiles">Si Save puede reemplazar un archivo que ya existe.</param>
        public XlsFile(bool allowOverwritingFiles)
        {
            permiteSobrescribir = allowOverwritingFiles;
        }

        public override void Open(string fileName)
        {
            using (FileStream archivo = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                libro = WorkbookFactory.Create(archivo);
            }
            hojaActiva = libro.ActiveSheetIndex + 1;
        }

        public override void Save(string fileName)
        {
            if (File.Exists(fileName) && !permiteSobrescribir)
                throw new IOException("El archivo '" + fileName + "' ya existe.");

            using (FileStream archivo = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Libro.Write(archivo, true);
            }
        }

        public override object GetCellValue(int row, int col)
        {
            IRow renglon = Hoja.GetRow(row - 1);
            ICell celda = renglon == null ? null : renglon.GetCell(col - 1);
            if (celda == null)
                return null;

            // A formula cell gives its cached result here, where FlexCel gives a TFormula object;
            // an error cell gives its text, such as #DIV/0!, instead of FlexCel's error value.
            CellType tipo = celda.CellType == CellType.Formula ? celda.CachedFormulaResultType : celda.CellType;
            switch (tipo)
            {
                case CellType.Numeric:
                    return celda.NumericCellValue;
                case CellType.String:
                    return celda.StringCellValue;
                case CellType.Boolean:
                    return celda.BooleanCellValue;
                case CellType.Error:
                    return FormulaError.ForInt(celda.ErrorCellValue).String;
                default:
                    return null;
            }
        }

        public override void SetCellValue(int row, int col, object value)
        {
            ISheet hoja = Hoja;
            IRow renglon = hoja.GetRow(row - 1) ?? hoja.CreateRow(row - 1);
            ICell celda = renglon.GetCell(col - 1) ?? renglon.CreateCell(col - 1);

            if (value == null)
                celda.SetBlank();
            else if (value is string)
                celda.SetCellValue((string)value);
            else if (value is bool)
                celda.SetCellValue((bool)value);
            else if (value is DateTime)
                celda.SetCellValue(((DateTime)value).ToOADate());
            else if (value is IConvertible && !(value is char))
                celda.SetCellValue(Convert.ToDouble(value));
            else
                celda.SetCellValue(value.ToString());
        }

        public override int RowCount
        {
            get { return Hoja.PhysicalNumberOfRows == 0 ? 0 : Hoja.LastRowNum + 1; }
        }

        public override int ActiveSheet
        {
            get { return hojaActiva; }
            set
            {
                if (value < 1 || value > Libro.NumberOfSheets)
                    throw new ArgumentOutOfRangeException("value", "La hoja " + value + " no existe en el libro.");
                hojaActiva = value;
            }
        }

        public override int SheetCount
        {
            get { return Libro.NumberOfSheets; }
        }

        private IWorkbook Libro
        {
            get
            {
                if (libro == null)
                    throw new InvalidOperationException("No hay ningún libro abierto.");
                return libro;
            }
        }

        private ISheet Hoja
        {
            get { return Libro.GetSheetAt(hojaActiva - 1); }
        }
    }
}
