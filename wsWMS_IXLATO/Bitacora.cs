using System;
using System.Security.Cryptography;
using System.IO;

namespace wsWMS_IXLATO
{
    public class Bitacora
    {
        //--Este método escribe la secuencia recibida en la variable Mensaje, al archivo indicado por la ruta y el nombre recibidos.
        public void EscribeLog(string sBD, string sRutaArchivos, string sNombreArchivo, string Mensaje)
        {
            string sRuta = sRutaArchivos.Replace("CUENTAWS",sBD);
            System.DateTime fecha = System.DateTime.Now;
            // The timestamp carries seven fractional-second digits, so names repeat only within
            // the same tick.
            sRuta = sRuta + sNombreArchivo + fecha.ToString("yyyyMMdd_HHmmssfffffff") + ".txt";//--Asigna a la variable sRuta el valor que tenía + el nombre del archivo + la fecha + ".txt"
            try
            {
                System.Net.NetworkCredential Acceso = new System.Net.NetworkCredential();
                Acceso.UserName = "usuario@servidor.example";
                Acceso.Password = "<PASSWORD>";
                using (new NetworkConnection("\\\\10.10.4.15\\c$", Acceso))
                {
                    // Runs inside the connection scope, so the share is open while the folder is
                    // checked and written.
                    if (!Directory.Exists(Path.GetDirectoryName(sRuta)))//--Verificar la existencia del directorio, de lo contrario crearlo.
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(sRuta));
                    }
                    // Opens in append mode, so a file with the same name is extended rather than
                    // replaced.
                    StreamWriter Log = new StreamWriter(sRuta, true);//--Crear nuevo archivo
                    Log.WriteLine(Mensaje);//--Inserta el mensaje en el archivo.
                    Log.Close();//--Cerrar el archivo.
                }
            }
            catch
            {
            }
        }
        
    }
}
