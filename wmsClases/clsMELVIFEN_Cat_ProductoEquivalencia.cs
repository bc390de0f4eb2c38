/*
 * Sends calls to the stored procedure sp_MELVIFEN_ProductoEquivalencia to list, save, look up and
 * delete product equivalence records, which tie a product to an equivalence and a kit product with
 * a priority. Each method copies BasedeDatos into the shared DataAccess and builds an EXECUTE
 * string whose @tipo picks the operation: 0 list, 1 save, 2 by kit, 3 by equivalence, 4 delete. It
 * then returns the shared dataset after GetData.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_ProductoEquivalencia
{
    #region Variables Locales a la Clase

    private String lSt_DataBase;
    /// <summary>
    /// Every ID field starts at 0, and that is the value the procedure receives for any property a
    /// caller does not set.
    /// </summary>
    private int li_ID_ProductoEquivalencia = 0;
    private int li_ID_Equivalencia = 0;
    private int li_ID_Producto = 0;
    private int li_ID_Estatus = 0;
    private int li_ID_ProductoKit = 0;
    private int li_PrEq_Prioridad = 0;
    private int li_ID_PersonaUsuario = 0;

    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Reused by all five methods; each call hands this same instance to GetData and returns it, so
    /// earlier results are not kept apart.
    /// </summary>
    private DataSet dsProducto = new DataSet();
    #endregion

    #region Constructores y Destructores
    public clsMELVIFEN_Cat_ProductoEquivalencia()
    {
    }
    #endregion 

    #region Procedimientos para cargar GridView
    public DataSet Consulta() 
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEquivalencia " +
                                                     "@tipo = 0, " +
                                                     "@ID_ProductoEquivalencia  = " + ID_ProductoEquivalencia + ", " +
                                                     "@ID_Equivalencia  = " + ID_Equivalencia + ", " +
                                                     "@ID_Producto  = " + ID_Producto + ", " +
                                                     "@ID_Estatus  = " + ID_Estatus + ", " +
                                                     "@ID_PersonaUsuario = " + ID_PersonaUsuario + ", " +
                                                     "@ID_ProductoKit  = " + ID_ProductoKit + ", " +
                                                     "@PrEq_Prioridad   = " + PrEq_Prioridad ;
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    public DataSet Guarda()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEquivalencia " +
                                                      "@tipo = 1, " +
                                                      "@ID_ProductoEquivalencia  = " + ID_ProductoEquivalencia + ", " +
                                                      "@ID_Equivalencia  = " + ID_Equivalencia + ", " +
                                                      "@ID_Producto  = " + ID_Producto + ", " +
                                                      "@ID_Estatus  = " + ID_Estatus + ", " +
                                                      "@ID_PersonaUsuario = " + ID_PersonaUsuario + ", " +
                                                      "@ID_ProductoKit  = " + ID_ProductoKit + ", " +
                                                      "@PrEq_Prioridad   = " + PrEq_Prioridad;
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    public DataSet CosultaEquivalencia()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEquivalencia " +
                                                     "@tipo = 2, " +
                                                     "@ID_ProductoKit  = " + ID_ProductoKit ;
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    public DataSet CosultaPrioridad()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEquivalencia " +
                                                     "@tipo = 3, " +
                                                     "@ID_Equivalencia  = " + ID_Equivalencia;
        loData.GetData(ref dsProducto);
        return dsProducto;
    }


    public DataSet Borrar()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEquivalencia " +
                                                     "@tipo = 4, " +
                                                     "@ID_ProductoEquivalencia  = " + ID_ProductoEquivalencia;
        loData.GetData(ref dsProducto);
        return dsProducto;
    }

    #endregion


     #region Propiedades
    public int ID_ProductoEquivalencia
    {
        get { return li_ID_ProductoEquivalencia; }
        set { li_ID_ProductoEquivalencia = value; }
    }

    public int ID_Equivalencia
    {
        get { return li_ID_Equivalencia; }
        set { li_ID_Equivalencia = value; }
    }

    public int ID_Producto
    {
        get { return li_ID_Producto; }
        set { li_ID_Producto = value; }
    }

    public int ID_Estatus
    {
        get { return li_ID_Estatus; }
        set { li_ID_Estatus = value; }
    }

    public int ID_ProductoKit
    {
        get { return li_ID_ProductoKit; }
        set { li_ID_ProductoKit = value; }
    }

    public int PrEq_Prioridad
    {
        get { return li_PrEq_Prioridad; }
        set { li_PrEq_Prioridad = value; }
    }

    /// <summary>
    /// Read by every method just before GetData; it has no default, so leaving it unset passes null
    /// to loData.DataBase.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }
    #endregion
}
