// Stand-in for TMS FlexCel's FlexCel.Core.ExcelFile (the vendor's assembly is not to be had):
// only the members the import classes of wmsClases call. Rows, columns and sheets count from 1,
// as the callers expect. The work is done by XlsFile (XlsFile.cs), which hands it to NPOI.
namespace FlexCel.Core
{
    public abstract class ExcelFile
    {
        /// <summary>Abre un libro .xls o .xlsx.</summary>
        public abstract void Open(string fileName);

        /// <summary>Guarda el libro en el formato en que se abrió.</summary>
        public abstract void Save(string fileName);

        /// <summary>Valor de la celda: null si está vacía, string, double (también las fechas) o bool.</summary>
        public abstract object GetCellValue(int row, int col);

        public abstract void SetCellValue(int row, int col, object value);

        /// <summary>Último renglón con datos de la hoja activa.</summary>
        public abstract int RowCount { get; }

        public abstract int ActiveSheet { get; set; }

        public abstract int SheetCount { get; }
    }
}
