/*
 * Loads document catalog data by writing calls to one stored procedure into the inherited
 * Sentencia, with @Tipo choosing the query, and returns the base class's GeneraSet result. Modes
 * 0, 1 and 3 carry no filter; the two incidence-based loaders add the incidence text and the
 * behavior ID as optional filters.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Documento : clsMELVIFEN_ClaseBase
{
    #region "Variables Locales"
    private int lI_ID_Documento;
    private int lI_ID_DocumentoComportamiento;
    private int lI_ID_PersonaUsuario;
    private string lSt_Descripcion;
    private string lSt_ID_Inicidencia;
    #endregion

    #region "Metodos Generales"

    public DataSet CargaComboDocumentosASubir()
    {
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 3,@ID_Documento = 0";
        return GeneraSet();
    }

    public DataSet CargaCombo()
    {
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 0,@ID_Documento = 0";
        return GeneraSet();
    }

    public DataSet CargaDocumento()
    {
        // Mode 1 without incidence filters; the two loaders below use the same mode with those
        // filters.
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 1,@ID_Documento = 0";
        return GeneraSet();
    }

    public DataSet CargaDocumentoExistente()
    {
        // A blank incidence text and a non-positive behavior ID become NULL; other text is
        // trimmed, quote-doubled and quoted, so ' 15 ' with ID 2 gives @ID_Incidencia = '15' and
        // @ID_DocumentoComportamineto = 2.
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 1,@ID_Documento = 0,@ID_Incidencia = " + (!string.IsNullOrEmpty(ID_Inicidencia != null ? ID_Inicidencia.Trim() : ID_Inicidencia) ? "'" + ID_Inicidencia.Trim().Replace("'", "''") + "'" : "NULL") + ",@ID_DocumentoComportamineto = " + (ID_DocumentoComportamiento <= 0 ? "NULL" : ID_DocumentoComportamiento.ToString());

        return GeneraSet();
    }

    public DataSet CargaDocumentoDeTicket()
    {
        // Sends exactly the command built by CargaDocumentoExistente.
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 1,@ID_Documento = 0,@ID_Incidencia = " + (!string.IsNullOrEmpty(ID_Inicidencia != null ? ID_Inicidencia.Trim() : ID_Inicidencia) ? "'" + ID_Inicidencia.Trim().Replace("'", "''") + "'" : "NULL") + ",@ID_DocumentoComportamineto = " + (ID_DocumentoComportamiento <= 0 ? "NULL" : ID_DocumentoComportamiento.ToString());

        return GeneraSet();
    }
    #endregion

    #region "Propiedades"

    public int ID_Documento
    {
        get
        {
            return lI_ID_Documento;
        }

        set
        {
            lI_ID_Documento = value;
        }
    }

    public int ID_DocumentoComportamiento
    {
        get
        {
            return lI_ID_DocumentoComportamiento;
        }

        set
        {
            lI_ID_DocumentoComportamiento = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }

        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

    /// <summary>
    /// Forwards to the inherited BaseDeDatos, whose name differs only in letter case, so both names
    /// hold the same value.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return BaseDeDatos;
        }

        set
        {
            BaseDeDatos = value;
        }
    }

    public string Descripcion
    {
        get
        {
            return lSt_Descripcion;
        }

        set
        {
            lSt_Descripcion = value;
        }
    }

    /// <summary>
    /// Kept as text and sent quoted, not as a number.
    /// </summary>
    public string ID_Inicidencia
    {
        get
        {
            return lSt_ID_Inicidencia;
        }

        set
        {
            lSt_ID_Inicidencia = value;
        }
    }
    #endregion
}
