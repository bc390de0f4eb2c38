/*
 * Runs three client and business-entity catalog lookups as stored-procedure calls through a
 * DataAccess object. Each method copies BasedeDatos onto that object, builds the command text,
 * loads the rows into the one DataSet field the methods share, and returns it. Set BasedeDatos,
 * and ls_Busqueda or ID_EntidadNegocioGrupo where a method reads them, before calling.
 */
using System.Linq;using System;
using System.Data;
public class clsMELVIFEN_Cat_Cliente
{
    private int lIID_EntidadNegocio;
    private int lIID_EntidadNegocioGrupo;
    private int lIID_EntidadNegocioTipo;
    private int lIID_PersonaUsuario;
    private string lStEne_Referencia;
    private string lStEne_RazonSocial;
    private string lSt_DataBase;
    private string lds_Busqueda;
    private DateTime lDtEne_FechaRegistro;
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Every query method fills and returns this same instance, so a caller holding an earlier
    /// result holds the object that the next call passes to GetData.
    /// </summary>
    private System.Data.DataSet ldsCliente = new System.Data.DataSet();

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;


        // Null search text becomes empty, and each single quote is doubled so the value stays
        // inside the literal; for example a'b is sent as 'a''b'.
        loData.Sentencia = "exec sp_MELVIFEN_ConsultaCatCliente 1,-88888,'" + (lds_Busqueda ?? "").Replace("'", "''") + "'";
        loData.GetData(ref ldsCliente);

        return ldsCliente;

    }


    public DataSet ConsultaEntidadNegocioporGrupo()
    {
        loData.DataBase = BasedeDatos;

        // Appended unquoted; an int's text is only digits with an optional minus sign.
        loData.Sentencia = "dbo.sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo " + ID_EntidadNegocioGrupo.ToString();



        loData.GetData(ref ldsCliente);

        return ldsCliente;

    }

    public DataSet ConsultaEntidadNoVarios()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocio 2";



        loData.GetData(ref ldsCliente);

        return ldsCliente;

    }

    #region "Propiedades"

    public int ID_EntidadNegocio
    {
        get { return lIID_EntidadNegocio; }
        set { lIID_EntidadNegocio = value; }
    }
    public int ID_EntidadNegocioGrupo
    {
        get { return lIID_EntidadNegocioGrupo; }
        set { lIID_EntidadNegocioGrupo = value; }
    }
    public int ID_EntidadNegocioTipo
    {
        get { return lIID_EntidadNegocioTipo; }
        set { lIID_EntidadNegocioTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }

    public string Ene_Referencia
    {
        get { return lStEne_Referencia; }
        set { lStEne_Referencia = value; }
    }
    public string Ene_RazonSocial
    {
        get { return lStEne_RazonSocial; }
        set { lStEne_RazonSocial = value; }
    }
    public DateTime Ene_FechaRegistro
    {
        get { return lDtEne_FechaRegistro; }
        set { lDtEne_FechaRegistro = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public string ls_Busqueda
    {
        get { return lds_Busqueda; }
        set { lds_Busqueda = value; }
    }

    #endregion

}
