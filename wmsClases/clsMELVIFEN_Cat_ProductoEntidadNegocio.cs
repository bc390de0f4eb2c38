/*
 * Wraps calls to the stored procedure sp_MELVIFEN_ProductoEntidadNegocio for the link between a
 * product and a business entity, with its unit, presentation and box and pallet quantities.
 * Callers set BasedeDatos and the ID, quantity and Busqueda properties, then call one method. Each
 * method copies BasedeDatos into the shared DataAccess, builds an EXECUTE string by concatenating
 * property values, and returns the shared dataset after GetData. The @tipo value picks the branch:
 * 0 for grid and single-record loads, 1 to save, 2 for the lookup by product. Nothing is reset
 * between calls, so values set for one call are still sent by the next.
 */
using System;
using System.Data;
using System.Globalization;

public class clsMELVIFEN_Cat_ProductoEntidadNegocio
{
    #region Variables Locales a la Clase
    private Int32 lIID_Estatus;
    private Int32 lI_ID_ProductoEntidadNegocio;
    private Int32 lI_ID_PersonaUsuario;
    private Int32 lI_ID_Producto;
    private Int32 lI_ID_EntidadNegocio;
    private Int32 lI_ID_UnidadMedida;
    private Int32 lI_ID_ProductoPresentacion;
    private Int32 lI_PrEnt_CantidadPorPresentacion;
    /// <summary>
    /// Quantities per pallet and per box are float while the other quantities are Int32; only the
    /// save method formats these two with the invariant culture.
    /// </summary>
    private float lI_PrEnt_CantidadPorPallet;
    private float lI_PrEnt_CantidadPorCaja;
    private Int32 lI_PrEnt_CantidadCajaPorPallet;
    private Int32 lI_PrEnt_CantidadFacturacion;
    private Int32 lI_PrEnt_CARTONID;
    private Int32 lI_PrEnt_PalletID;

    private String lSt_DataBase;

    /// <summary>
    /// One DataAccess and one DataSet serve every method, so each call returns the same
    /// ldsPrdEntNeg instance that was handed to GetData, not a separate result.
    /// </summary>
    private DataAccess loData = new DataAccess();
    private DataSet ldsPrdEntNeg = new DataSet();
    /// <summary>
    /// Starts as an empty string, so the search literal is '' until a caller sets it; setting it to
    /// null makes the ToString call in CargaGrid and CargaProductoEntidadNegocioPorProducto throw.
    /// </summary>
    private String lst_Busqueda = "";    
    #endregion

    #region Constructores y Destructores
    public clsMELVIFEN_Cat_ProductoEntidadNegocio()
    {
    }
    #endregion

    #region Procedimientos para cargar GridView
    public DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 0  , @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsPrdEntNeg);

        return ldsPrdEntNeg;
    }

    public DataSet CargaProductoEntidadNegocio()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 0  ,@ID_ProductoEntidadNegocio = " + ID_ProductoEntidadNegocio.ToString().Trim();
        loData.GetData(ref ldsPrdEntNeg);

        return ldsPrdEntNeg;
    }

    public DataSet CargaProductoEntidadNegocioPorProducto()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 2 " +
                           " ,@ID_ProductoEntidadNegocio = " + ID_ProductoEntidadNegocio.ToString().Trim() + 
                           " ,@ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
                           " ,@ID_Producto  = " + ID_Producto.ToString().Trim() +
                           " ,@ID_EntidadNegocio  = " + ID_EntidadNegocio.ToString().Trim() +
                           " ,@ID_UnidadMedida   = " + ID_UnidadMedida.ToString().Trim() +
                           " ,@ID_Estatus   = " + ID_Estatus.ToString().Trim() +
                           " ,@ID_ProductoPresentacion  = " + ID_ProductoPresentacion.ToString().Trim() +
                           " ,@PrEnt_CantidadPorPresentacion  = " + PrEnt_CantidadPorPresentacion.ToString().Trim() +
                           " ,@PrEnt_CantidadPorCaja   = " + PrEnt_CantidadPorCaja.ToString().Trim() +
                           " ,@PrEnt_CantidadPorPallet  = " + PrEnt_CantidadPorPallet.ToString().Trim() +
                           " ,@PrEnt_CantidadCajaPorPallet  = " + PrEnt_CantidadCajaPorPallet.ToString().Trim() +
                           " ,@PrEnt_CantidadFacturacion   = " + PrEnt_CantidadFacturacion.ToString().Trim() +
                           " ,@PrEnt_PalletID  = " + PrEnt_PalletID.ToString().Trim() +
                           " ,@PrEnt_CARTONID  = " + PrEnt_CARTONID.ToString().Trim() +
                           ", @Busqueda = '" + Busqueda.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsPrdEntNeg); 
        return ldsPrdEntNeg;
    }


    public DataSet GuardaProductoEntidadNegocio()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo = 1 " +
                           " ,@ID_ProductoEntidadNegocio = " + ID_ProductoEntidadNegocio.ToString().Trim() +
                           " ,@ID_PersonaUsuario  = " + ID_PersonaUsuario.ToString().Trim() +
                           " ,@ID_Producto  = " + ID_Producto.ToString().Trim() +
                           " ,@ID_EntidadNegocio  = " + ID_EntidadNegocio.ToString().Trim() +
                           " ,@ID_UnidadMedida   = " + ID_UnidadMedida.ToString().Trim() +
                           " ,@ID_Estatus   = " + ID_Estatus.ToString().Trim() +
                           " ,@ID_ProductoPresentacion  = " + ID_ProductoPresentacion.ToString().Trim() +
                           " ,@PrEnt_CantidadPorPresentacion  = " + PrEnt_CantidadPorPresentacion.ToString().Trim() +
                           " ,@PrEnt_CantidadPorCaja   = " + PrEnt_CantidadPorCaja.ToString(CultureInfo.InvariantCulture).Trim() +
                           " ,@PrEnt_CantidadPorPallet  = " + PrEnt_CantidadPorPallet.ToString(CultureInfo.InvariantCulture).Trim() +
                           " ,@PrEnt_CantidadCajaPorPallet  = " + PrEnt_CantidadCajaPorPallet.ToString().Trim() +
                           " ,@PrEnt_CantidadFacturacion   = " + PrEnt_CantidadFacturacion.ToString().Trim() +
                           " ,@PrEnt_PalletID  = " + PrEnt_PalletID.ToString().Trim() +
                           " ,@PrEnt_CARTONID  = " + PrEnt_CARTONID.ToString().Trim();
        // The returned dataset holds whatever the procedure sends back for the save; no result
        // column is checked here.
        loData.GetData(ref ldsPrdEntNeg); 
        return ldsPrdEntNeg;
    }

    #endregion

    #region Propiedades de la Clase

    public int ID_Estatus
    {
        get { return lIID_Estatus; }
        set { lIID_Estatus = value; }
    }

    public int ID_ProductoEntidadNegocio
    {
        get { return lI_ID_ProductoEntidadNegocio; }
        set { lI_ID_ProductoEntidadNegocio = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public int ID_Producto
    {
        get { return lI_ID_Producto; }
        set { lI_ID_Producto = value; }
    }

    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public int ID_UnidadMedida
    {
        get { return lI_ID_UnidadMedida; }
        set { lI_ID_UnidadMedida = value; }
    }

    public int ID_ProductoPresentacion
    {
        get { return lI_ID_ProductoPresentacion; }
        set { lI_ID_ProductoPresentacion = value; }
    }

    public int PrEnt_CantidadPorPresentacion
    {
        get { return lI_PrEnt_CantidadPorPresentacion; }
        set { lI_PrEnt_CantidadPorPresentacion = value; }
    }

    public float PrEnt_CantidadPorCaja
    {
        get { return lI_PrEnt_CantidadPorCaja; }
        set { lI_PrEnt_CantidadPorCaja = value; }
    }

    public float PrEnt_CantidadPorPallet
    {
        get { return lI_PrEnt_CantidadPorPallet; }
        set { lI_PrEnt_CantidadPorPallet = value; }
    }

    public int PrEnt_CantidadCajaPorPallet
    {
        get { return lI_PrEnt_CantidadCajaPorPallet; }
        set { lI_PrEnt_CantidadCajaPorPallet = value; }
    }

    public int PrEnt_CantidadFacturacion
    {
        get { return lI_PrEnt_CantidadFacturacion; }
        set { lI_PrEnt_CantidadFacturacion = value; }
    }

    public int PrEnt_PalletID
    {
        get { return lI_PrEnt_PalletID; }
        set { lI_PrEnt_PalletID = value; }
    }

    public int PrEnt_CARTONID
    {
        get { return lI_PrEnt_CARTONID; }
        set { lI_PrEnt_CARTONID = value; }
    }

    public String Busqueda
    {
        get { return lst_Busqueda; }
        set { lst_Busqueda = value; }
    }

    /// <summary>
    /// Must be set before any load or save, since each method copies it into loData.DataBase just
    /// before calling GetData.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion
}
