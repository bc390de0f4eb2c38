/*
 * Runs the kit Excel import without any page. Each test writes an .xls with NPOI and hands it to
 * clsMELVIFEN_Imp_ProductoKit through an AsyncFileUpload subclass. It then reads the sixth column
 * of the results workbook that the import writes as "log_" plus the file name in its folder. Each
 * instance gets its own random folder and file name, and xUnit calls Dispose after each test to
 * delete both.
 */
using System;
using System.IO;
using AjaxControlToolkit;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace WMS.Tests
{
    /// <summary>
    /// Una importación de Excel sin página (clsMELVIFEN_Imp_ProductoKit sobre clsMELVIFEN_ClaseBase_Importacion):
    /// el libro de resultados (log_ + archivo) queda en la carpeta de la importación con la columna de resultado de cada línea.
    /// </summary>
    public class ImportacionProductoKitTests : IDisposable
    {
        /// <summary>
        /// The trailing separator matters because Resultado appends "log_" plus the file name
        /// directly to this string.
        /// </summary>
        private readonly string carpeta = Path.Combine(Path.GetTempPath(), "wms_imp_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly string archivo = "kits_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xls";

        /// <summary>El archivo que el usuario sube, sin página.</summary>
        private class ArchivoSubido : AsyncFileUpload
        {
            private readonly string ruta;

            public ArchivoSubido(string ruta)
            {
                this.ruta = ruta;
            }

            /// <summary>
            /// Always reports a file, so the import proceeds as if one had been uploaded.
            /// </summary>
            public override bool HasFile
            {
                get { return true; }
            }

            public override string FileName
            {
                get { return Path.GetFileName(ruta); }
            }

            public override void SaveAs(string filename)
            {
                // Copies the workbook to wherever the import wants to save it, overwriting any
                // file already there.
                File.Copy(ruta, filename, true);
            }
        }

        private string Libro(string columnaCantidad, params object[][] renglones)
        {
            var libro = new HSSFWorkbook();
            var hoja = libro.CreateSheet("Kits");
            var cabecera = new object[] { "Nombre Almacen", "Nombre Maleta", "Nombre Bulto", "Clave Producto", columnaCantidad };
            // Row 0 is the header, so the loop runs renglones.Length + 1 times and row r takes
            // renglones[r - 1].
            for (int r = 0; r <= renglones.Length; r++)
            {
                var valores = r == 0 ? cabecera : renglones[r - 1];
                var renglon = hoja.CreateRow(r);
                for (int c = 0; c < valores.Length; c++)
                {
                    // Ints become numeric cells and everything else a text cell, so "dos" stays
                    // text and triggers the integer error.
                    if (valores[c] is int)
                        renglon.CreateCell(c).SetCellValue((int)valores[c]);
                    else
                        renglon.CreateCell(c).SetCellValue((string)valores[c]);
                }
            }

            // The workbook is named archivo so that FileName matches the name Resultado uses to
            // find the log.
            string ruta = Path.Combine(Path.GetTempPath(), archivo);
            using (var salida = File.Create(ruta))
                libro.Write(salida);
            return ruta;
        }

        private bool Importa(string ruta)
        {
            var importacion = new clsMELVIFEN_Imp_ProductoKit { BaseDeDatos = "FH_LORRENIA", ID_PersonaUsuario = 104, carpetaGuardaArchivo = carpeta };
            return importacion.ImportaProductoKit(new ArchivoSubido(ruta));
        }

        private string Resultado(int linea)
        {
            string log = carpeta + "log_" + archivo;
            Assert.True(File.Exists(log), "No está el libro de resultados " + log);
            using (var entrada = File.OpenRead(log))
            {
                // linea counts from 1 like the sheet, but GetRow counts from 0; cell 5 is the
                // sixth column, just past the five data columns. A missing row or cell gives null.
                var celda = new HSSFWorkbook(entrada).GetSheetAt(0).GetRow(linea - 1)?.GetCell(5);
                return celda == null ? null : celda.StringCellValue;
            }
        }

        [Fact]
        public void CadaLineaLlevaSuResultadoYElValorMaloSuError()
        {
            string ruta = Libro("Cantidad",
                new object[] { "Central", "Maleta 1", "Bulto 1", "P-100", 2 },
                new object[] { "Central", "Maleta 1", "Bulto 1", "P-101", "dos" });

            Assert.False(Importa(ruta));

            Assert.Equal("Línea registrada.", Resultado(2));
            Assert.Equal("Se esperaba un valor de tipo entero en la columna Cantidad(5).", Resultado(3));
        }

        [Fact]
        public void UnaColumnaMalNombradaQuedaEnElLibroDeResultados()
        {
            string ruta = Libro("Piezas", new object[] { "Central", "Maleta 1", "Bulto 1", "P-100", 2 });

            Assert.False(Importa(ruta));

            // A misnamed header is reported on row 1 itself.
            Assert.Equal("Se esperaba Cantidad como nombre de la columna 5.", Resultado(1));
        }

        public void Dispose()
        {
            // Deleting a file that does not exist does not throw; the folder exists only if the
            // import created it.
            File.Delete(Path.Combine(Path.GetTempPath(), archivo));
            if (Directory.Exists(carpeta))
                Directory.Delete(carpeta, true);
        }
    }
}
