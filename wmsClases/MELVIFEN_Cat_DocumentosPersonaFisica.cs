/*
 * Holds the values of a person's document record and runs two read-only queries against the
 * database named in BasedeDatos. MuestraCatDocumentosPersonaFisica filters the document catalogue
 * by the Documento text. CargaDocumentosporPersonaFisica lists the documents of the person in
 * ID_PersonaFisica. Both go through the one DataAccess instance and return the ds field, and the
 * remaining properties only store values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public class clsMELVIFEN_Cat_DocumentosPersonaFisica
{
    
    /// <summary>
    /// Both queries fill this result set. MuestraCatDocumentosPersonaFisica replaces it with a
    /// fresh DataSet before each run, while CargaDocumentosporPersonaFisica passes whatever
    /// instance the field currently holds.
    /// </summary>
    private DataSet ds;

    long m_ID_DocumentoPersonaFisica = 0;
    int m_ID_Documento = 0;
    int m_ID_PersonaFisica = 0;
    /// <summary>
    /// Both dates default to the moment the object is created.
    /// </summary>
    DateTime m_docPF_FechaRegistro = System.DateTime.Now;
    DateTime m_docPF_FechaRecepcion = System.DateTime.Now;
    bool m_docPF_Recibido = false;
    string m_ErrorDocumentos = "";
    string m_BasedeDatos = "";
    DataAccess oData = new DataAccess();
 
    private string nv;
    public string Documento
    {
        get { return nv; }
        set { nv = value; }
    }

    private bool nw;
    public bool docPF_Requerido
    {
        get { return nw; }
        set { nw = value; }
    }
 

    public clsMELVIFEN_Cat_DocumentosPersonaFisica()
    {
    }

    public DataSet MuestraCatDocumentosPersonaFisica()
    {
        oData.DataBase = BasedeDatos;
        ds = new DataSet();
        // A null Documento is sent as an empty string, and each apostrophe is doubled so the value
        // stays one SQL literal: ab'c is sent as 'ab''c'.
        oData.Sentencia = "exec sp_MELVIFEN_CatDocumentosPersonaFisicaConsulta @Documento='" + (Documento ?? "").Replace("'", "''") + "'";
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet CargaDocumentosporPersonaFisica()
    {
        oData.DataBase = BasedeDatos;
        // ID_PersonaFisica is an int, so it is appended unquoted, and its default of 0 is sent
        // when it was never set.
        oData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaDocumentosConsulta " + ID_PersonaFisica.ToString(); ;
        oData.GetData(ref ds);
        return ds;
    }

    public string BasedeDatos
    {
        set { m_BasedeDatos = value; }
        get { return m_BasedeDatos; }
    }

     public  long ID_DocumentoPersonaFisica
    {
        set { m_ID_DocumentoPersonaFisica = value; }
        get { return m_ID_DocumentoPersonaFisica; }
    }


     public int ID_Documento
     {
         set { m_ID_Documento = value; }
         get { return m_ID_Documento; }
     }


     public int ID_PersonaFisica
     {
         set { m_ID_PersonaFisica = value; }
         get { return m_ID_PersonaFisica; }
     }

     public bool docPF_Recibido
     {
         set { m_docPF_Recibido = value; }
         get { return m_docPF_Recibido; }
     }

     public DateTime docPF_FechaRegistro
     {
         set { m_docPF_FechaRegistro = value; }
         get { return m_docPF_FechaRegistro; }
     }


     public DateTime docPF_FechaRecepcion
     {
         set { m_docPF_FechaRecepcion = value; }
         get { return m_docPF_FechaRecepcion; }
     }

     public string ErrorDocumento
     {
         set { m_ErrorDocumentos = value; }
         get { return m_ErrorDocumentos; }
     }  
}
