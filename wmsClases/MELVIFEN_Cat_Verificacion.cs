/*
 * Loads the product verification lookup lists (precautions, sub-precautions, recommended age,
 * application type and Electronominales characteristics) for combo boxes, one stored procedure per
 * list, against BasedeDatos. Every loader fills and returns the same dsVerficacion object.
 */
using System.Data;
using System.Web;


class clsMELVIFEN_Cat_Verficacion : clsMELVIFEN_ClaseBase
{
    string lSt_BasedeDatos;
    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }

    DataAccess loData = new DataAccess();
    /// <summary>
    /// Shared by all five loaders, so each result is the same object the next call refills.
    /// </summary>
    DataSet dsVerficacion = new DataSet();
	
    public clsMELVIFEN_Cat_Verficacion()
	{
	}

    public DataSet CargaComboPrecaucionProducto()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatPrecaucion";
        loData.GetData(ref dsVerficacion);
        return dsVerficacion;
    }

    public DataSet CargaComboCaracteristicasElectronominales()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_ConsultaCatCaracteristicasElectronominales";
        loData.GetData(ref dsVerficacion);
        return dsVerficacion;
    }

    public DataSet CargaComboSubPrecaucionProducto(int ID_Precaucion)
    {
        loData.DataBase = BasedeDatos;
        // The precaution id is appended as a bare number. For example, ID_Precaucion 7 gives
        // EXECUTE sp_MELVIFEN_ConsultaCatSubPrecaucion 7, so this list must be reloaded whenever
        // the selected precaution changes.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatSubPrecaucion " + ID_Precaucion;
        loData.GetData(ref dsVerficacion);
        return dsVerficacion;
    }

    public DataSet CargaComboEdadRecomendada()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatEdadRecomendada";
        loData.GetData(ref dsVerficacion);
        return dsVerficacion;
    }

    public DataSet CargaComboTipoAplicacion()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatTipoAplicacion";
        loData.GetData(ref dsVerficacion);
        return dsVerficacion;
    }
}
