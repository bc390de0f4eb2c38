/*
 * Builds statements for kit and component stored procedures on top of clsMELVIFEN_ClaseBase. Each
 * method assigns the inherited Sentencia, then calls the inherited GeneraSet for a dataset or
 * ExecConResultadoStd for a boolean. BasedeDatos is a pass-through to the base's BaseDeDatos, so
 * the database name is held in the base class.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_ProductoKit : clsMELVIFEN_ClaseBase
{
    #region Variables Locales a la Clase
    private Int32 lI_ID_ProductoKit;
    private Int32 lI_ID_ProductoComponente;
    private Int32 lI_ID_ProductoKitPadre;
    private float lFl_Prk_Cantidad;
    private Int32 lI_TipoBusqueda;
    private Int32 lI_ID_PersonaUsuario;
    private string lSt_Prd_ClaveProducto;
    #endregion

    #region Propiedades de la Clase
    /// <summary>
    /// Tipo:Int32
    /// </summary>
    public Int32 ID_ProductoKit
    {
        get { return lI_ID_ProductoKit; }
        set { lI_ID_ProductoKit = value; }
    }
    /// <summary>
    /// Tipo:Int32
    /// </summary>
    public Int32 ID_ProductoComponente
    {
        get { return lI_ID_ProductoComponente; }
        set { lI_ID_ProductoComponente = value; }
    }
    /// <summary>
    /// Tipo:float
    /// </summary>
    public float Prk_Cantidad
    {
        get { return lFl_Prk_Cantidad; }
        set { lFl_Prk_Cantidad = value; }
    }
    /// <summary>
    /// Tipo:Int32
    /// </summary>
    public Int32 TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    /// <summary>
    /// Tipo:Int32
    /// </summary>
    public Int32 ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    /// <summary>
    /// Tipo:string
    /// </summary>
    public string Prd_ClaveProducto
    {
        get { return lSt_Prd_ClaveProducto; }
        set { lSt_Prd_ClaveProducto = value; }
    }

    /// <summary>
    /// Tipo:string
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public Int32 ID_ProductoKitPadre
    {
        get { return lI_ID_ProductoKitPadre; }
        set { lI_ID_ProductoKitPadre = value; }
    }
    #endregion  

    #region Constructores y Destructores
    public clsMELVIFEN_Cat_ProductoKit()
    {
    }

    public DataSet CargaProductoComponente()
    {
        // Prd_ClaveProducto must be non-null before this call, since ToString is called on it. Its
        // quotes are doubled so the literal stays closed.
        Sentencia = "EXECUTE sp_MELVIFEN_ProductoComponente @ID_ProductoKit = " + ID_ProductoKit.ToString().Trim() +
                    ",@ID_ProductoComponente = " + ID_ProductoComponente.ToString().Trim() + 
                    ",@Prd_ClaveProducto = '" + Prd_ClaveProducto.ToString().Trim().Replace("'", "''") + 
                    "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                    ",@TipoBusqueda = " + TipoBusqueda.ToString().Trim();
        return GeneraSet();
    }

    public DataSet ProductoKit()
    {
        // Arguments are positional in the order kit, component, quantity, user, search type;
        // reordering the concatenation changes which procedure parameter each value fills.
        Sentencia = "sp_MELVIFEN_ProductoKit " + ID_ProductoKit.ToString().Trim() + "," + ID_ProductoComponente.ToString().Trim() + "," + Prk_Cantidad.ToString().Trim() +
                    "," + ID_PersonaUsuario.ToString().Trim() + "," + TipoBusqueda.ToString().Trim();
        return GeneraSet();
    }

    public System.Data.DataSet CargaDatos()
    {
        Sentencia = "EXEC sp_MELVIFEN_ProductoKitConsulta ";
        return GeneraSet();
    }

    public Boolean ProductoKit_ProductoKitFamilia()
    {
        // ID_ProductoKit is sent as @ID_ProductoKitComponente. Each ID that is zero or negative
        // becomes NULL: kit 7, parent 0, user 3 gives @ID_ProductoKitComponente =
        // 7,@ID_ProductoKitPadre = NULL,@ID_PersonaUsuario = 3.
        Sentencia = "EXEC sp_MELVIFEN_ProductoKit_ProductoKitFamilia @ID_ProductoKitComponente = " + (ID_ProductoKit <= 0 ? "NULL" : ID_ProductoKit.ToString()) +
                    ",@ID_ProductoKitPadre = " + (ID_ProductoKitPadre <= 0 ? "NULL" : ID_ProductoKitPadre.ToString()) +
                    ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());

        return ExecConResultadoStd();
    }

    #endregion
}
