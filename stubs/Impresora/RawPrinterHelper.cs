// Sustituto de las impresoras de etiquetas: en lugar de mandar el texto en crudo (ZPL) a la cola de
// impresión de Windows (winspool.drv) de la impresora indicada, lo deja como un archivo en una carpeta con el
// nombre de la impresora, bajo la carpeta del appSetting "CarpetaImpresoras" (por omisión, "Impresoras" en la
// carpeta de trabajo del proceso).
using System;
using System.Configuration;
using System.IO;
using System.Text;
using System.Threading;

public class RawPrinterHelper
{
    private static int consecutivo;

    /// <summary>
    ///     Manda el texto a la impresora indicada; devuelve false si no hay nombre de impresora o no se pudo escribir.
    /// </summary>
    public static bool SendStringToPrinter(string szPrinterName, string szString)
    {
        if (szPrinterName == null || szPrinterName.Trim().Length == 0)
        {
            return false;
        }

        string raiz = ConfigurationManager.AppSettings["CarpetaImpresoras"];
        if (raiz == null || raiz.Trim().Length == 0)
        {
            raiz = Path.Combine(Environment.CurrentDirectory, "Impresoras");
        }

        string carpeta = Path.Combine(raiz, szPrinterName.Trim().Replace('\\', '_').Replace('/', '_'));
        string archivo = Path.Combine(carpeta, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + Interlocked.Increment(ref consecutivo).ToString("D4") + ".prn");

        try
        {
            Directory.CreateDirectory(carpeta);
            File.WriteAllText(archivo, szString, new UTF8Encoding(false));
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }
}
