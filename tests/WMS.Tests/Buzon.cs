using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace WMS.Tests
{
    /// <summary>La carpeta donde el servidor SMTP de pruebas deja cada correo.</summary>
    public static class Buzon
    {
        private static string Carpeta
        {
            // This is the new subfolder of a Maildir-style folder. WMS_CORREO must be set, or
            // Path.Combine throws.
            get { return Path.Combine(Environment.GetEnvironmentVariable("WMS_CORREO"), "new"); }
        }

        public static int Cuenta()
        {
            return Directory.GetFiles(Carpeta).Length;
        }

        /// <summary>Espera un correo nuevo y lo devuelve con sus partes en base64 ya decodificadas al final.</summary>
        public static string EsperaNuevo(int antes)
        {
            // Waits at most 50 × 200 ms = 10 s. On timeout it still returns the newest mail
            // already there, and Last() throws if the folder is empty.
            for (var i = 0; i < 50 && Cuenta() == antes; i++) Thread.Sleep(200);
            var archivo = Directory.GetFiles(Carpeta).OrderBy(File.GetLastWriteTimeUtc).Last();
            var texto = File.ReadAllText(archivo);
            foreach (Match parte in Regex.Matches(texto, "Content-Transfer-Encoding: base64\r?\n(?:[^\r\n]+\r?\n)*\r?\n([A-Za-z0-9+/=\r\n]+)"))
                texto += "\n" + Encoding.UTF8.GetString(Convert.FromBase64String(parte.Groups[1].Value));
            return texto;
        }
    }
}
