/*
 * Loads the footwear lookup lists (corte, forro, suela, uso, partes que cubre, sistema de
 * fabricación) for combo boxes, running one parameterless stored procedure per list through a
 * single DataAccess instance. Each loader first copies BasedeDatos into loData.DataBase, so
 * BasedeDatos must be set before any call. All six loaders pass the same dsCalzado object to
 * GetData and return it, so a DataSet a caller received from one loader is the same object the
 * next loader fills.
 */
using System.Data;
using System.Web;

internal class clsMELVIFEN_Cat_Calzado : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Shared result buffer for every loader in this class. It is passed by ref to GetData and
    /// returned as is, so any caller still holding an earlier result holds this same reference.
    /// </summary>
    DataSet dsCalzado = new DataSet();

    int mI_Id_Corte;
    public int Id_Corte
    {
        get { return mI_Id_Corte; }
        set { mI_Id_Corte = value; }
    }

    string mI_Cor_Descripcion;
    public string Cor_Descripcion
    {
        get { return mI_Cor_Descripcion; }
        set { mI_Cor_Descripcion = value; }
    }

    int mI_Id_Forro;
    public int Id_Forro
    {
        get { return mI_Id_Forro; }
        set { mI_Id_Forro = value; }
    }

    string mI_For_Descripcion;
    public string For_Descripcion
    {
        get { return mI_For_Descripcion; }
        set { mI_For_Descripcion = value; }
    }

    int mI_Id_Suela;
    public int Id_Suela
    {
        get { return mI_Id_Suela; }
        set { mI_Id_Suela = value; }
    }

    string mI_Sue_Descripcion;
    public string Sue_Descripcion
    {
        get { return mI_Sue_Descripcion; }
        set { mI_Sue_Descripcion = value; }
    }

    int mI_Id_Uso;
    public int Id_Uso
    {
        get { return mI_Id_Uso; }
        set { mI_Id_Uso = value; }
    }

    string mI_Uso_Descripcion;
    public string Uso_Descripcion
    {
        get { return mI_Uso_Descripcion; }
        set { mI_Uso_Descripcion = value; }
    }

    int mI_Id_ParteCubre;
    public int Id_ParteCubre
    {
        get { return mI_Id_ParteCubre; }
        set { mI_Id_ParteCubre = value; }
    }

    string mI_Prc_Descripcion;
    public string Prc_Descripcion
    {
        get { return mI_Prc_Descripcion; }
        set { mI_Prc_Descripcion = value; }
    }

    int mI_Id_SistemaFabricacion;
    public int Id_SistemaFabricacion
    {
        get { return mI_Id_SistemaFabricacion; }
        set { mI_Id_SistemaFabricacion = value; }
    }

    string mI_Sif_Descripcion;
    public string Sif_Descripcion
    {
        get { return mI_Sif_Descripcion; }
        set { mI_Sif_Descripcion = value; }
    }

   int mI_Id_Genero;
    public int Id_Genero
    {
        get { return mI_Id_Genero; }
        set { mI_Id_Genero = value; }
    }

    string mI_Gen_Descripcion;
    public string Gen_Descripcion
    {
        get { return mI_Gen_Descripcion; }
        set { mI_Gen_Descripcion = value; }
    }

    /// <summary>
    /// The target database is read at the start of every loader rather than captured at
    /// construction, so it can be changed between calls.
    /// </summary>
    string lSt_BaseDeDatos;
    public string BasedeDatos
    {
        get { return lSt_BaseDeDatos; }
        set { lSt_BaseDeDatos = value; }
    }

    /// <summary>
    /// A single DataAccess per catalog object. Each loader overwrites its DataBase and Sentencia
    /// before calling GetData, so two calls on one instance must not run at the same time.
    /// </summary>
    DataAccess loData = new DataAccess();
	
    public clsMELVIFEN_Cat_Calzado()
	{
	}
    /// <summary>
    /// Pattern shared by all six loaders: set the target database, set a fixed EXECUTE text with no
    /// arguments, fill the shared DataSet and return it.
    /// </summary>
    public DataSet CargaComboCorte()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatCorte";
        loData.GetData(ref dsCalzado);
        return dsCalzado;
    }

    public DataSet CargaComboForro()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatForro";
        loData.GetData(ref dsCalzado);
        return dsCalzado;
    }

    public DataSet CargaComboSuela()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatSuela";
        loData.GetData(ref dsCalzado);
        return dsCalzado;
    }

    public DataSet CargaComboUso()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatUso";
        loData.GetData(ref dsCalzado);
        return dsCalzado;
    }

    public DataSet CargaComboPartesCubre()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatPartesCubre";
        loData.GetData(ref dsCalzado);
        return dsCalzado;
    }

    public DataSet CargaComboSistemaFabricacion()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatSistemaFabricacion";
        loData.GetData(ref dsCalzado);
        return dsCalzado;
    }
}
