using System;
using System.Web;
using System.IO;

namespace clsXML_Functions
{
    /// <summary>
    /// Descripción breve de Bitacora
    /// </summary>
    public class clsMELVIFEN_Bitacora_Base
    {
        /// <summary>
        /// Nombre de la base de datos de bitacora, sólo para clase clsMELVIFEN_WS_Interfaz.
        /// </summary>
        public static string BaseDeDatosBitacora { get; set; }
        /// <summary>
        /// Path para archivo de bitacora.
        /// </summary>
        public static string bitacoraPath { get; set; }
        /// <summary>
        /// Tipo de proceso, nulo tiene el mismo efecto, sólo crea log.
        /// </summary>
        public static TipoProceso? TipoProcesoActual { get; set; }

        /// <summary>
        /// Aplicacines en donde se está utilizando esta clase
        /// </summary>
        public enum TipoProceso
        {
            /// <summary>
            /// WMS_Movil
            /// </summary>
            WMS_Movil,
            /// <summary>
            /// clsMELVIFEN_WS_Interfaz
            /// </summary>
            clsMELVIFEN_WS_Interfaz,
        }

        /// <summary>
        /// Recibe como parámero un cadena y la escribe en el archivo de Bitácora del día actual
        /// </summary>
        /// <param name="sMensaje">valor a escribir en Bitácora, si se omite no escribe nada en Bitácora</param>
        public static void Escribe(String sMensaje)
        {
            // The path is rebuilt on every call, so each day writes to a new file. When
            // TipoProcesoActual is null, the value already in bitacoraPath is used unchanged.
            estableceBitacoraPath();
            // Without a path nothing is logged and no error is raised.
            if (bitacoraPath == null || bitacoraPath.Trim().Length == 0)
            {
                return;
            }
            creaDirectorioBitacora();

            //checa si ya hay bloqueo
            esperaBitacoraSinBloqueo();

            escribeEnArchivoBitacora(sMensaje);
        }

        private static void estableceBitacoraPath()
        {
            if (TipoProcesoActual == null)
            {
                return;
            }
            else
            {
                switch (TipoProcesoActual)
                {
                    case TipoProceso.WMS_Movil:
                        // Gives c:\tmp\Bitacora\WMS_Movil\yyyy\MM\yyyyMMdd.txt.
                        bitacoraPath =
                            @"c:" + Path.DirectorySeparatorChar +
                            @"tmp" + Path.DirectorySeparatorChar +
                            @"Bitacora" + Path.DirectorySeparatorChar +
                            @"WMS_Movil" + Path.DirectorySeparatorChar +
                            System.DateTime.Now.ToString("yyyy") + Path.DirectorySeparatorChar +
                            System.DateTime.Now.ToString("MM") + Path.DirectorySeparatorChar +
                            System.DateTime.Now.ToString("yyyyMMdd") + ".txt";
                        break;
                    case TipoProceso.clsMELVIFEN_WS_Interfaz:
                        // Gives c:\tmp\Bitacora\<BaseDeDatosBitacora>\Interfaz\OUT\yyyy\MM\dd.txt.
                        // A null BaseDeDatosBitacora concatenates as empty, leaving an empty
                        // folder segment.
                        bitacoraPath =
                            @"c:" + Path.DirectorySeparatorChar +
                            @"tmp" + Path.DirectorySeparatorChar +
                            "Bitacora" + Path.DirectorySeparatorChar +
                            BaseDeDatosBitacora + Path.DirectorySeparatorChar +
                            "Interfaz" + Path.DirectorySeparatorChar +
                            "OUT" + Path.DirectorySeparatorChar +
                            System.DateTime.Now.ToString("yyyy") + Path.DirectorySeparatorChar +
                            System.DateTime.Now.ToString("MM") + Path.DirectorySeparatorChar +
                            System.DateTime.Now.ToString("dd") + ".txt";
                        break;
                    default:
                        break;
                }
            }
        }

        private static void escribeEnArchivoBitacora(string sMensaje)
        {
            try
            {
                using (StreamWriter SW = new StreamWriter(bitacoraPath, true))
                {
                    SW.WriteLine(System.DateTime.Now.ToString("HH:mm:ss.fff") + @"| " + sMensaje);
                    SW.Close();
                }
            }
            catch (System.IO.IOException)
            {
                // There is a single retry after waiting for the lock. An IOException on the retry
                // is swallowed and the message is not written.
                try
                {
                    esperaBitacoraSinBloqueo();
                    using (StreamWriter SW = new StreamWriter(bitacoraPath, true))
                    {
                        SW.WriteLine(System.DateTime.Now.ToString("HH:mm:ss.fff") + @"| " + sMensaje);
                    }
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        private static void esperaBitacoraSinBloqueo()
        {
            if (File.Exists(bitacoraPath))
            {
                // Waiting has no limit. While another handle holds the file, this loop sleeps 0 to
                // 249 ms per try.
                while (IsFileLocked(new FileInfo(bitacoraPath)))
                {
                    System.Threading.Thread.Sleep(new Random(System.DateTime.Now.Millisecond).Next(250));
                }
            }
        }

        private static void creaDirectorioBitacora()
        {
            if(!Directory.Exists(Path.GetDirectoryName(bitacoraPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(bitacoraPath));
        }

        /// <summary>
        /// Checa si el archivo está desbloqueado
        /// </summary>
        /// <param name="file">archivo a verificar</param>
        /// <returns>verdadero si el archvio está bloqueado falso si no</returns>
        protected static bool IsFileLocked(FileInfo file)
        {
            System.IO.FileStream stream = null;
            try
            {
                // Any IOException counts as locked, including a missing file. The probe stream is
                // closed at once, so the check itself holds no lock.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }
    }
}
