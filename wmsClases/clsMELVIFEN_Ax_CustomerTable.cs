/*
 * Runs sp_MELVIFEN_Ax_CustomerTableConsulta through its own DataAccess instance and adds an
 * @Descripcion filter only when Descripcion holds non-blank text. BaseDeDatos must be set before
 * ConsultaAx_CustomerTableADS is called.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Ax_CustomerTable
/// </summary>
public class clsMELVIFEN_Ax_CustomerTable
{
    #region Atributos
    private DataAccess loData = new DataAccess();
    private DataSet dsAx_CustTable;
    #endregion

    #region get/set
    private string _BaseDeDatos;
    public string BaseDeDatos
    {
        set { this._BaseDeDatos = value; }
        get { return _BaseDeDatos; }
    }
    private int _ID_PersonaEntidad;
    public int ID_PersonaEntidad
    {
        set { this._ID_PersonaEntidad = value; }
        get { return _ID_PersonaEntidad; }
    }
    private string _Descripcion;
    public string Descripcion
    {
        set { this._Descripcion = value; }
        get { return _Descripcion; }
    }
    #endregion 
	public clsMELVIFEN_Ax_CustomerTable()
	{
	}

    public DataSet ConsultaAx_CustomerTableADS()
    {
        loData.DataBase = this.BaseDeDatos;
        loData.Sentencia = "sp_MELVIFEN_Ax_CustomerTableConsulta " + this.generaParametrosConsulta();
        loData.GetData(ref dsAx_CustTable);
        return dsAx_CustTable;
    }
    private string generaParametrosConsulta()
    {
        string parametros = "";

        parametros += (this.Descripcion ?? "").Trim() == "" ? "" :
            "@Descripcion = '" + this.Descripcion.ToString().Trim().Replace("'", "''") + "', ";

        // Drops the trailing ", ". For example, Descripcion "ABC" gives "@Descripcion = 'ABC', "
        // and then "@Descripcion = 'ABC'". A blank Descripcion leaves "", so the procedure is
        // called with no arguments. Single quotes are doubled first, so O'Neil is sent as
        // 'O''Neil'.
        return parametros.Trim().Length > 2 ? parametros.Substring(0, parametros.Length - 2) : parametros;
    }
}
