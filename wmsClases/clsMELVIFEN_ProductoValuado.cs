/*
 * Wraps the sp_MELVIFEN_ProductoValuado stored procedure, building its positional argument list
 * from the properties. The first argument is 0 in CargaProductoValuado and
 * ConsultaProductoValuado, 1 in GuardaProductoValuado, and 2 to 5 in the list methods. Each method
 * sets DataBase from BasedeDatos, fills the one DataSet field through the one DataAccess field,
 * and returns that DataSet. BasedeDatos starts as null, so assign it before calling any method.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Summary description for clsMELVIFEN_ProductoValuado
/// </summary>
public class clsMELVIFEN_ProductoValuado
{
    /// <summary>
    /// Backing fields for the properties below, all starting at 0 until the caller sets them.
    /// </summary>
    private int lI_ID_ProductoValuado = 0;
    private int lI_ID_TipoValor = 0;
    private int lI_ID_Producto = 0;
    private int lI_ID_Moneda = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_ID_ValorGrupo = 0;
    private int lI_ID_Entidad = 0;

    private String lSt_DataBase;
    private float lst_Pval_Valor = 0; 


    public clsMELVIFEN_ProductoValuado()
    {
  
    }
    /// <summary>
    /// Both objects are created once per instance, so every method returns the same DataSet object
    /// that later calls also pass to GetData.
    /// </summary>
    DataSet dsPrdValuado = new DataSet();
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Implementa metodo que carga la tabla  de productos valuados
    /// </summary>
    public DataSet CargaProductoValuado()
    {
        loData.DataBase = this.BasedeDatos;
        // Sends five positional arguments, the last being ID_Producto inside quotes, instead of
        // the nine numeric ones used by ConsultaProductoValuado.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 0,'','','','" + this.ID_Producto + "'";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }
    /// <summary>
    /// Implementa Metodo para consultar un producto valuado
    /// </summary>
    /// <returns></returns>
    public DataSet ConsultaProductoValuado()
    {
        loData.DataBase = this.BasedeDatos;
        // The last four arguments are fixed at 0 for this query; the order must match the
        // procedure's parameter order.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 0," + this.ID_PersonaUsuario + "," + this.ID_ProductoValuado + "," + this.ID_Producto + "," + this.ID_TipoValor + ",0,0,0,0 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }
    /// <summary>
    /// Implementar metodo para Guardar valores
    /// </summary>
    /// <returns></returns>
    public DataSet GuardaProductoValuado()
    {
        loData.DataBase = this.BasedeDatos;
        // Pval_Valor is a float joined into the text through its default ToString, so its form
        // follows the current culture's number format.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 1," + this.ID_PersonaUsuario + "," + this.ID_ProductoValuado + "," + this.ID_Producto + "," + this.ID_TipoValor + "," + this.ID_ValorGrupo + "," + this.ID_Entidad + "," + this.ID_Moneda + "," + this.Pval_Valor + " ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }
    /// <summary>
    /// Carga de datos en combobox de una lista de el control de pagina
    /// </summary>
    /// <returns></returns>
    public DataSet CargaGrupo()
    { 
        loData.DataBase = this.BasedeDatos; 
        // Only the action code is sent; no property values are read.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 2 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }
    public DataSet TipoValor()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 3 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }
    public DataSet GrupoTipo()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 4 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public DataSet Moneda()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 5 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public int ID_ProductoValuado
    {
        get { return lI_ID_ProductoValuado; }
        set { lI_ID_ProductoValuado = value; }
    }
    public int ID_TipoValor
    {
        get { return lI_ID_TipoValor; }
        set { lI_ID_TipoValor = value; }
    }
    public int ID_ValorGrupo
    {
        get { return lI_ID_ValorGrupo; }
        set { lI_ID_ValorGrupo = value; }
    }
    public int ID_Entidad
    {
        get { return lI_ID_Entidad; }
        set { lI_ID_Entidad = value; }
    }
    public int ID_Producto
    {
        get { return lI_ID_Producto; }
        set { lI_ID_Producto = value; }
    }
    public int ID_Moneda
    {
        get { return lI_ID_Moneda; }
        set { lI_ID_Moneda = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public float Pval_Valor
    {
        get { return lst_Pval_Valor; }
        set { lst_Pval_Valor = value; }
    }
    public String BasedeDatos
    {
        get { return lSt_DataBase;}
        set { lSt_DataBase = value; }
    }
}
