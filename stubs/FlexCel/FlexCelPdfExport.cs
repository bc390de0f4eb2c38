// Stand-in for TMS FlexCel's FlexCel.Render.FlexCelPdfExport (the vendor's assembly is not to be had):
// only the members MELVIFEN_InicioWMS calls. It does not render: exporting throws, saying why.
using System;
using System.IO;
using FlexCel.Core;

namespace FlexCel.Render
{
    public class FlexCelPdfExport : IDisposable
    {
        public ExcelFile Workbook { get; set; }

        public void BeginExport(Stream destino)
        {
            throw new NotSupportedException("El exportador a PDF de FlexCel no está disponible: no se puede convertir el libro a PDF.");
        }

        public void ExportSheet()
        {
            throw new NotSupportedException("El exportador a PDF de FlexCel no está disponible: no se puede convertir el libro a PDF.");
        }

        /// <summary>
        /// Empty here; in FlexCel it finishes the PDF.
        /// </summary>
        public void EndExport()
        {
        }

        public void Dispose()
        {
            Workbook = null;
        }
    }
}
