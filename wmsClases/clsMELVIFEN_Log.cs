/*
 * Appends one timestamped line to a per-day text file in the running assembly's directory; every
 * exception is caught and discarded, so a failed write never reaches the caller.
 */
using System;
using System.Reflection;
using System.IO;

public class clsMELVIFEN_Log
{
    public void Log(string msj)
    {
        string Path;
        Uri localPath;
        try
        {
            Path = Assembly.GetExecutingAssembly().CodeBase;
            Path = System.IO.Path.GetDirectoryName(Path);
            // CodeBase is a URI string, so the directory part is turned back into a file-system
            // path through Uri.LocalPath.
            localPath = new Uri(Path);
            Path = localPath.LocalPath;
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
            // Month and day are not zero-padded, so the third month's fifth day gives
            // log_<year>_3_5.txt.
            Path = System.IO.Path.Combine(Path, "log_" + DateTime.Today.Year.ToString() + "_" + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Day.ToString() + ".txt");
            // Append mode adds to today's file, creating it if absent.
            StreamWriter writer = new StreamWriter(Path, true);
            writer.WriteLine(">" + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + " | " + msj);
            writer.Close();
        }
        catch (IOException ex1)
        {
            string status = ex1.Message;
        }
        catch (ArgumentException ex2)
        {
            string status = ex2.Message;
        }
        catch (Exception ex)
        {
            string status = ex.Message;
        }
    }

}
