/*
 * Packs the files listed in ArchivosAComprimir into a single zip at RutaZip using SharpZipLib at
 * level 9. Each entry is stored under its bare file name with the file's last-write time and size.
 * ComprimeArchivos wraps generaZip, which creates or overwrites the archive and passes the open
 * ZipOutputStream to ComprimeListadoDeArchivos. Failures are recorded through generaResultado with
 * code 1 and a false return.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

public class clsMELVIFEN_GeneraZip : clsMELVIFEN_ClaseBase
{
    #region Propiedades

    private string[] lsArchivosAComprimir;

    public string[] ArchivosAComprimir
    {
        get { return lsArchivosAComprimir; }
        set { lsArchivosAComprimir = value; }
    }

    private string lStRutaZip;

    public string RutaZip
    {
        get { return lStRutaZip; }
        set { lStRutaZip = value; }
    }
    #endregion

    public clsMELVIFEN_GeneraZip() {
    }

    public bool ComprimeArchivos()
    {
        bool lb_comprimeArchivos = false;
        try
        {
            lb_comprimeArchivos = generaZip();
        }
        catch (Exception ex)
        {
            this.generaResultado(1, "No se pudo completar el proceso de compresión de archivos. " + ex.Message);
        }
        return lb_comprimeArchivos;
    }

    public bool generaZip()
    {
        bool lb_generaZip = false;
        try
        {
            using (FileStream ostream = File.Create(RutaZip))
            using (ZipOutputStream zipStream = new ZipOutputStream(ostream))
            {
                zipStream.SetLevel(9);

                ComprimeListadoDeArchivos(zipStream);

                // IsStreamOwner makes Close also close the underlying FileStream; the using blocks
                // then dispose streams that are already closed.
                zipStream.IsStreamOwner = true;
                zipStream.Close();
            }
            
            lb_generaZip = true;
        }
        catch (Exception ex)
        {
            this.generaResultado(1, "No se pudo completar el proceso de compresión. " + ex.Message);
        }
        return lb_generaZip;
    }

    private void ComprimeListadoDeArchivos(ZipOutputStream zipStream)
    {
        // A null ArchivosAComprimir throws here, and generaZip's catch turns that into a failure
        // result.
        foreach (string lstrArchivo in this.ArchivosAComprimir)
        {
            string folderName = Path.GetDirectoryName(lstrArchivo);
            // The offset skips the folder and its separator, so the entry name is the bare file
            // name. C:\tmp\a.txt gives folder C:\tmp, offset 7, name a.txt. For C:\a.txt the
            // folder C:\ already ends with a backslash, so the offset is 3.
            int folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);

            FileInfo fi = new FileInfo(lstrArchivo);

            string entryName = lstrArchivo.Substring(folderOffset);
            entryName = ZipEntry.CleanName(entryName);
            ZipEntry newEntry = new ZipEntry(entryName);

            newEntry.DateTime = fi.LastWriteTime;
            newEntry.Size = fi.Length;

            zipStream.PutNextEntry(newEntry);

            // Each file is streamed into its entry through a 4096-byte buffer rather than loaded
            // whole.
            byte[] buffer = new byte[4096];
            using (FileStream streamReader = File.OpenRead(lstrArchivo))
            {
                StreamUtils.Copy(streamReader, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
    }
}
