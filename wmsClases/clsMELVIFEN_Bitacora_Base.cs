/*
 * Appends timestamped lines such as "14:03:07.512| text" to a log file whose path sits in a static
 * property shared by every caller. Escribe does nothing while that path is blank and creates the
 * folder if it is missing. It then pauses for random spans of under 250 ms for as long as
 * IsFileLocked reports the file held, and appends one line. After an IOException it retries itself
 * only if the file still tests as locked.
 */
using System;
using System.IO;
using System.Threading;


public class clsMELVIFEN_Bitacora_Base
    {
    static string bitacoraPath_;
    static public void Escribe(string sMensaje)
    {
        if (bitacoraPath == null || bitacoraPath.Trim().Length == 0) { return; }

        if (!Directory.Exists(Path.GetDirectoryName(bitacoraPath)))
        { Directory.CreateDirectory(Path.GetDirectoryName(bitacoraPath)); }
        if (File.Exists(bitacoraPath))
        {
            while (IsFileLocked(new FileInfo(bitacoraPath)))
            {
                Random oRandom;
                int aleatorio;

                oRandom = new Random(DateTime.Now.Millisecond);
                aleatorio = oRandom.Next(250);
                Thread.Sleep(aleatorio);
            }
        }

        try
        {
            using (StreamWriter sw = new StreamWriter(bitacoraPath, true))
            {
                sw.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff")
                    + "| " + sMensaje);
                sw.Close();
            }
        }
        catch (System.IO.IOException)
        {
            if (File.Exists(bitacoraPath) && IsFileLocked(new FileInfo(bitacoraPath)))
            { Escribe(sMensaje); }
        }
    }

    /// <summary>
    /// Tests for a lock by trying to open the file exclusively. Any IOException counts as locked,
    /// and a stream that did open is closed at once.
    /// </summary>
    protected static bool IsFileLocked(FileInfo file)
    {
        FileStream stream = null;

        try
        {
            stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }
        catch (IOException)
        {
            //the file could be open with ReadWrite access by others or the file is open by me!!!!
            return true;
        }
        finally
        {
            if (stream != null) { stream.Close(); }
        }

        //file is not locked
        return false;
    }

    static public string bitacoraPath { get { return bitacoraPath_; } set { bitacoraPath_ = value; } }
}
