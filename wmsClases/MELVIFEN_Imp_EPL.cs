/*
 * Reads a fixed-width text file line by line and saves its records through a stored procedure, one
 * call per "70" line. Importar checks that the file exists, stores its file name, and picks the
 * routine for the current BaseDeDatos; only "FH_IXROVEL" has one. That routine first asks the
 * database whether the file name was already imported, and only then does recorreImporta walk the
 * file. The ImpEpl_ properties hold shared state between the reading loop and guardaEnBaseDeDatos:
 * "30" and "40" lines fill them, and each "70" line sends whatever they hold at that moment.
 */
using System;
using System.IO;
using System.Web.Configuration;
using System.Web.Security;


using System.Data.SqlClient;
using System.Net.Mail;

//' *
//' * Clase:       MELVIFEN_Imp_EPL
//' * Descripción: Esta clase importa archivo EPL
//' 
using System.Data.SqlClient;

using System.Xml.Xsl;
using System.Xml.XPath;

public class clsMELVIFEN_Imp_EPL : clsMELVIFEN_ClaseBase // Herencia
{

    #region "Propiedades"
    public clsMELVIFEN_Imp_EPL()
    {
    }

    /// <summary>
    /// Set FullPath here or through the property before calling Importar, because both Importar and
    /// recorreImporta read the file from it.
    /// </summary>
    public clsMELVIFEN_Imp_EPL(string InitialFullPath)
    {
        FullPath = InitialFullPath;
    }

    /// <summary>
    /// Sent with every saved record; if it is never set, the int default 0 goes into the statement.
    /// </summary>
    int ID_PersonaUsuario_;
    public int ID_PersonaUsuario
    {
        get { return ID_PersonaUsuario_; }
        set { ID_PersonaUsuario_ = value; }
    }

    string FullPath_;
    public string FullPath
    {
        get { return FullPath_; }
        set { FullPath_ = value; }
    }

    string ImpEpl_LINE_ITEM_;
    public string ImpEpl_LINE_ITEM
    {
        get { return ImpEpl_LINE_ITEM_; }
        set { ImpEpl_LINE_ITEM_ = value; }
    }

    string ImpEpl_PO_;
    public string ImpEpl_PO
    {
        get { return ImpEpl_PO_; }
        set { ImpEpl_PO_ = value; }
    }

    string ImpEpl_PO_LINE_;
    public string ImpEpl_PO_LINE
    {
        get { return ImpEpl_PO_LINE_; }
        set { ImpEpl_PO_LINE_ = value; }
    }

    string ImpEpl_SKU_;
    public string ImpEpl_SKU
    {
        get { return ImpEpl_SKU_; }
        set { ImpEpl_SKU_ = value; }
    }

    string ImpEpl_BOOKING_;
    public string ImpEpl_BOOKING
    {
        get { return ImpEpl_BOOKING_; }
        set { ImpEpl_BOOKING_ = value; }
    }

    string ImpEpl_PLANT_;
    public string ImpEpl_PLANT
    {
        get { return ImpEpl_PLANT_; }
        set { ImpEpl_PLANT_ = value; }
    }

    string ImpEpl_SHIP_TO_;
    public string ImpEpl_SHIP_TO
    {
        get { return ImpEpl_SHIP_TO_; }
        set { ImpEpl_SHIP_TO_ = value; }
    }

    string ImpEpl_PCS_;
    public string ImpEpl_PCS
    {
        get { return ImpEpl_PCS_; }
        set { ImpEpl_PCS_ = value; }
    }

    string ImpEpl_UCC_;
    public string ImpEpl_UCC
    {
        get { return ImpEpl_UCC_; }
        set { ImpEpl_UCC_ = value; }
    }

    string ImpEpl_NombreArchivo_;
    public string ImpEpl_NombreArchivo
    {
        get { return ImpEpl_NombreArchivo_; }
        set { ImpEpl_NombreArchivo_ = value; }
    }

    string ImpEpl_ArchivoCSV_;
    public string ImpEpl_ArchivoCSV
    {
        get { return ImpEpl_ArchivoCSV_; }
        set { ImpEpl_ArchivoCSV_ = value; }
    }
    #endregion

    /// <summary>
    /// Returns false with a message from generaResultado when the file is missing or the database
    /// has no EPL routine; otherwise it returns the result of that routine.
    /// </summary>
    public bool Importar()
    {
        bool Retorno = false;

        // Verifica si el archivo existe
        if (!File.Exists(FullPath))
        {
            this.generaResultado(1, "No existe el archivo especificado.");
            return Retorno;
        }

        // Guarda el nombre del Archivo
        ImpEpl_NombreArchivo = Path.GetFileName(FullPath);

        // Ejecuta el programa específico por cliente
        switch (BaseDeDatos)
        {
            case "FH_IXROVEL":
                Retorno = FH_IXROVEL_Importar_EPL();
                break;
            default:
                this.generaResultado(1, "La base de datos indicada no tiene un proceso de importación de EPL.");
                return false;
        }

        return Retorno;
    }

    /// <summary>
    /// A file name already known to the database stops the import before the file is opened.
    /// </summary>
    private bool FH_IXROVEL_Importar_EPL()
    {
        bool Retorno = false;
        // Se valida que el archivo no se haya importado
        // anteriormente
        if (archivoProcesadoAnteriormente())
        {
            Retorno = false;
        }
        else
        {
            // Se abre el archivo y se realiza el recorrido.
            Retorno = recorreImporta();
        }
        return Retorno;
    }

    private bool recorreImporta()
    {
        int nLinea = 0;
        string lineaEpl;

        var reader = new StreamReader(FullPath);

        while ((lineaEpl = reader.ReadLine()) != null)
        {
            nLinea++;
            // The first two characters choose the record type. Lines of other types, and lines
            // shorter than two characters, match no case and are skipped.
            ImpEpl_LINE_ITEM = getLINE_ITEM(lineaEpl);

            switch (ImpEpl_LINE_ITEM)
            {
                // Starts a new PO group and clears the other fields, so values from the previous
                // group never reach a later save.
                case "30":
                    // obtenerCadena uses zero-based start positions, so this takes the characters
                    // at indexes 2 through 11.
                    ImpEpl_PO = obtenerCadena(lineaEpl, 2, 10);
                    ImpEpl_PO_LINE = "";
                    ImpEpl_SKU = "";
                    ImpEpl_BOOKING = "";
                    ImpEpl_PLANT = "";
                    ImpEpl_SHIP_TO = "";
                    ImpEpl_PCS = "";
                    ImpEpl_UCC = "";
                    break;

                // UCC is cleared here so that each "70" line below this one supplies its own
                // value. Fields past the end of a short line come back empty or truncated.
                case "40":
                    ImpEpl_PO_LINE = obtenerCadena(lineaEpl, 2, 5);
                    ImpEpl_SKU = obtenerCadena(lineaEpl, 7, 10);
                    ImpEpl_BOOKING = obtenerCadena(lineaEpl, 177, 6);
                    ImpEpl_PLANT = obtenerCadena(lineaEpl, 50, 6);
                    ImpEpl_SHIP_TO = obtenerCadena(lineaEpl, 173, 4);
                    ImpEpl_PCS = obtenerCadena(lineaEpl, 56, 9);
                    ImpEpl_UCC = "";
                    break;

                // Each "70" line saves one record with the current PO and line values. Several
                // "70" lines after one "40" line therefore repeat those values with different
                // UCCs. The first failed save closes the file and stops the loop.
                case "70":
                    ImpEpl_UCC = obtenerCadena(lineaEpl, 8, 20);
                    if (!guardaEnBaseDeDatos())
                    {
                        reader.Close();
                        return false;
                    }
                    break;
            }
        }
        reader.Close();
        // True also when the file has no "70" lines and nothing was saved.
        return true;
    }

    private bool guardaEnBaseDeDatos()
    {
       // Each text value is trimmed and its single quotes are doubled, and a null or blank value
       // becomes NULL. For example, " 12'3 " is sent as '12''3'.
       String Sentencia = "EXEC sp_MELVIFEN_Importacion_EPL @ID_Importacion_EPL = NULL"
            + ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()
            + ",@ImpEpl_NombreArchivo = " + ((ImpEpl_NombreArchivo == null || ImpEpl_NombreArchivo.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_NombreArchivo.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_LINE_ITEM = " + ((ImpEpl_LINE_ITEM == null || ImpEpl_LINE_ITEM.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_LINE_ITEM.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_PO = " + ((ImpEpl_PO == null || ImpEpl_PO.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_PO.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_PO_LINE = " + ((ImpEpl_PO_LINE == null || ImpEpl_PO_LINE.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_PO_LINE.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_SKU = " + ((ImpEpl_SKU == null || ImpEpl_SKU.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_SKU.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_BOOKING = " + ((ImpEpl_BOOKING == null || ImpEpl_BOOKING.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_BOOKING.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_PLANT = " + ((ImpEpl_PLANT == null || ImpEpl_PLANT.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_PLANT.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_SHIP_TO = " + ((ImpEpl_SHIP_TO == null || ImpEpl_SHIP_TO.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_SHIP_TO.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_PCS = " + ((ImpEpl_PCS == null || ImpEpl_PCS.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_PCS.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_UCC = " + ((ImpEpl_UCC == null || ImpEpl_UCC.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_UCC.Trim().Replace("'", "''") + "'")
            + ",@ImpEpl_ArchivoCSV=" + ((ImpEpl_ArchivoCSV == null || ImpEpl_ArchivoCSV.Trim().Length == 0) ? "NULL" : "'" + ImpEpl_ArchivoCSV.Trim().Replace("'", "''") + "'");

        // Coloca la sentencia que se va a ejecutar
        this.Sentencia = Sentencia;

        // Ejecuta el Procedimiento Almacenado
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Clamps the length to what remains of the line. For example, on a 60-character line, start 56
    /// with length 9 gives Math.Min(9, 4) = 4 characters, indexes 56 to 59. A start at or past the
    /// end gives "".
    /// </summary>
    private string obtenerCadena(string line, int startIndex, int length)
    {
        if (startIndex >= line.Length)
            return "";
        return line.Substring(startIndex, Math.Min(length, line.Length - startIndex));
    }

     /// <summary>
     /// Returns the first two characters, the whole line if it is shorter, or "" for null.
     /// </summary>
     private string getLINE_ITEM(string line)
    {
        if (line != null && line.Length >= 2)
            return obtenerCadena(line, 0, 2);
        else if(line!=null)
            return line;

        return "";
    }

     /// <summary>
     /// The result is inverted: a successful check means the file is new, so this returns false.
     /// Any failed execution, whatever its cause, counts as already imported and blocks the import.
     /// </summary>
     private bool archivoProcesadoAnteriormente()
     {
          // The statement has no EXEC keyword, which SQL Server allows only when the procedure
          // call is the first statement of the batch.
          this.Sentencia = "sp_MELVIFEN_Importacion_EPL_ArchivoProcesado @ImpEpl_NombreArchivo = " + (this.ImpEpl_NombreArchivo == null || this.ImpEpl_NombreArchivo.Trim().Length == 0 ? "NULL" : "'" + this.ImpEpl_NombreArchivo.Trim().Replace("'", "''") + "'");

           if (ExecConResultadoStd())
               return false;
           else
               return true;
     }    
}
