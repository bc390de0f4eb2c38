/*
 * Reads and saves postal-code catalog data through two stored procedures: a reading procedure
 * whose first argument selects the query, and an edit procedure. Callers set BasedeDatos and the
 * matching properties, then call a method. Each method writes BasedeDatos and a command string
 * onto the DataAccess object, loads the rows into a DataSet field the methods share, and returns
 * it. The reading modes take different numbers of arguments, from two for modes 0 and 1 up to six
 * for mode 7.
 */
using System.Linq;using System;
using System.Data;
public class clsMELVIFEN_Cat_CodigoPostal
{

    private int lIID_PersonaUsuario;
    private int lIID_Estados = 0;
    private int lIID_Municipio = 0;
    private int lIID_CodigoPostal = 0;
    private int lIID_Zona = 0;
    private int lITipo;

    private int lICod_TiempoEstimado = 0;
    private int lICod_VariacionPorcentajeDistancia = 0;

    /// <summary>
    /// Text fields start as empty strings, and Cod_Distancia starts as "0", so the
    /// ToString().Trim() calls below work on unset properties; assigning null to a text property
    /// makes those calls throw.
    /// </summary>
    private string lStCod_CodigoPostal = "";
    private string lStCod_Estado = "";
    private string lStCod_Delegacion_Municipio = "";
    private string lstCod_Distancia = "0";
    private string lStCod_Ciudad = "";
    private string lStCod_Colonia = "";
    private string lStCod_TipoAsentamiento = "";
    private string lStCod_TipoZonaAsentamiento = "";
    private string lSt_DataBase;

    private float lFtCod_Latitud = 0;
    private float lFtCod_Longitud = 0;
    private float lFtCod_TarifaNeta = 0;
    private float lFtCod_CostoMinimo = 0;
    private float lFtCod_CostoOperacion = 0;

    private DateTime lDtCod_tiempo;




    private DataAccess loData = new DataAccess();
     /// <summary>
     /// Shared by every method and returned to the caller, so each call reuses the same DataSet
     /// instance.
     /// </summary>
     private DataSet ldsCodigoPostal = new System.Data.DataSet();

    /// <summary>
    /// Mode 0 takes the trimmed, quote-doubled Cod_CodigoPostal; CargaUnCodigoPostal sends the same
    /// text with mode 1.
    /// </summary>
    public System.Data.DataSet CargaCodigoPostal()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 0,'" + lStCod_CodigoPostal.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;


    }

    public System.Data.DataSet CargaUnCodigoPostal()
    {

        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 1,'" + lStCod_CodigoPostal.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;


    }


    public System.Data.DataSet CargaComboEstadoCodigoPostal()
    {



        loData.DataBase = BasedeDatos;

        // Modes 2, 4 and 5 take no filter: both text arguments are empty.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 2,'',''";

        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;

    }

    public System.Data.DataSet CargaComboMunicipioCodigoPostal()
    {

        loData.DataBase = BasedeDatos;

        // Mode 3 filters by the state text in Cod_Estado, which is sent as the third argument with
        // the second left empty.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 3,'','" + Cod_Estado.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;

    }

    public System.Data.DataSet CargaComboAsentamiento()
    {
        loData.DataBase = BasedeDatos;


        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 4,'',''";

        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;
    }

    public System.Data.DataSet CargaComboTipoAsentamiento()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 5,'',''";
        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;


    }

    public System.Data.DataSet CargaComboColonia()
    {
        loData.DataBase = BasedeDatos;

        // Mode 6 passes ID_Estados and ID_Municipio as quoted text in the fourth and fifth
        // positions; with the defaults, both are '0'.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 6,'','','" + ID_Estados.ToString().Trim() + "','" + ID_Municipio.ToString().Trim() + "'";
        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;
    }

    public System.Data.DataSet ObtenerCodigoPostal()
    {

        loData.DataBase = BasedeDatos;


        // Mode 7 fixes state and municipality at '0' and puts ID_CodigoPostal sixth; the int is
        // concatenated directly, which gives the same digits as ToString().
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab 7,'','','0','0','" + ID_CodigoPostal + "'";

        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;



    }

    /// <summary>
    /// Sends all 19 values positionally to the edit procedure in a fixed order: tipo,
    /// ID_CodigoPostal, ID_PersonaUsuario and ID_Zona, then the text fields, the coordinates,
    /// distance, variation, time and the three cost values. Reordering the concatenations below
    /// changes which parameter each value lands in.
    /// </summary>
    public DataSet GuardaCodigoPostal()
    {
        loData.DataBase = BasedeDatos;

        // Every argument, numeric ones included, is wrapped in single quotes; each fragment ends
        // with ',' which closes one value and opens the next.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCabEdit '" + tipo.ToString().Trim() + "','" + ID_CodigoPostal.ToString().Trim() + "','";

        loData.Sentencia = loData.Sentencia + ID_PersonaUsuario.ToString().Trim() + "','" + ID_Zona.ToString().Trim() + "','";

        // Text properties get their quotes doubled; ints and floats are written with ToString() as
        // they are.
        loData.Sentencia = loData.Sentencia + Cod_CodigoPostal.ToString().Trim().Replace("'", "''") + "','" + Cod_Estado.ToString().Trim().Replace("'", "''") + "','";

        loData.Sentencia = loData.Sentencia + Cod_Delegacion_Municipio.ToString().Trim().Replace("'", "''") + "','";

        loData.Sentencia = loData.Sentencia + Cod_Ciudad.ToString().Trim().Replace("'", "''") + "','" + Cod_Colonia.ToString().Trim().Replace("'", "''") + "','";

        loData.Sentencia = loData.Sentencia + Cod_TipoAsentamiento.ToString().Trim().Replace("'", "''") + "','";

        // Latitude is written without a closing quote here; the next fragment starts with ',' to
        // close it.
        loData.Sentencia = loData.Sentencia + Cod_TipoZonaAsentamiento.ToString().Trim().Replace("'", "''") + "','" + Cod_Latitud.ToString().Trim();

        loData.Sentencia = loData.Sentencia + "','" + Cod_Longitud.ToString().Trim() + "','";

        loData.Sentencia = loData.Sentencia + Cod_Distancia.ToString().Trim().Replace("'", "''") + "','";

        loData.Sentencia = loData.Sentencia + Cod_VariacionPorcentajeDistancia.ToString().Trim() + "','";

        loData.Sentencia = loData.Sentencia + Cod_TiempoEstimado.ToString().Trim() + "','";

        loData.Sentencia = loData.Sentencia + Cod_TarifaNeta.ToString().Trim() + "','";

        loData.Sentencia = loData.Sentencia + Cod_CostoMinimo.ToString().Trim() + "','";

        // The final value closes with a lone quote and no trailing separator, which ends the
        // argument list.
        loData.Sentencia = loData.Sentencia + Cod_CostoOperacion.ToString().Trim() + "'";

        // Runs through GetData like the reads, so any rows the procedure returns come back in the
        // shared DataSet.
        loData.GetData(ref ldsCodigoPostal);

        return ldsCodigoPostal;


    }

    #region "Propiedades"
    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }

    public int ID_CodigoPostal
    {
        get { return lIID_CodigoPostal; }
        set { lIID_CodigoPostal = value; }
    }

    public int ID_Zona
    {
        get { return lIID_Zona; }
        set { lIID_Zona = value; }

    }
    public int ID_Estados
    {
        get { return lIID_Estados; }
        set { lIID_Estados = value; }
    }
    public int ID_Municipio
    {
        get { return lIID_Municipio; }
        set { lIID_Municipio = value; }
    }

    public int Cod_TiempoEstimado
    {
        get { return lICod_TiempoEstimado; }
        set { lICod_TiempoEstimado = value; }

    }
    public int Cod_VariacionPorcentajeDistancia
    {
        get { return lICod_VariacionPorcentajeDistancia; }
        set { lICod_VariacionPorcentajeDistancia = value; }
    }
    /// <summary>
    /// Sent as the first argument of the edit procedure.
    /// </summary>
    public int tipo
    {
        get { return lITipo; }
        set { lITipo = value; }
    }

    public string Cod_CodigoPostal
    {
        get { return lStCod_CodigoPostal; }
        set { lStCod_CodigoPostal = value; }
    }
    public string Cod_Estado
    {
        get { return lStCod_Estado; }
        set { lStCod_Estado = value; }
    }
    public string Cod_Delegacion_Municipio
    {
        get { return lStCod_Delegacion_Municipio; }
        set { lStCod_Delegacion_Municipio = value; }
    }
    public string Cod_Ciudad
    {
        get { return lStCod_Ciudad; }
        set { lStCod_Ciudad = value; }
    }
    public string Cod_Colonia
    {
        get { return lStCod_Colonia; }
        set { lStCod_Colonia = value; }
    }
    public string Cod_TipoAsentamiento
    {
        get { return lStCod_TipoAsentamiento; }
        set { lStCod_TipoAsentamiento = value; }
    }
    public string Cod_TipoZonaAsentamiento
    {
        get { return lStCod_TipoZonaAsentamiento; }
        set { lStCod_TipoZonaAsentamiento = value; }
    }
    public string Cod_Distancia
    {
        get { return lstCod_Distancia; }
        set { lstCod_Distancia = value; }
    }
    public float Cod_Latitud
    {
        get { return lFtCod_Latitud; }
        set { lFtCod_Latitud = value; }
    }
    public float Cod_Longitud
    {
        get { return lFtCod_Longitud; }
        set { lFtCod_Longitud = value; }
    }
    public float Cod_TarifaNeta
    {
        get { return lFtCod_TarifaNeta; }
        set { lFtCod_TarifaNeta = value; }
    }
    public float Cod_CostoMinimo
    {
        get { return lFtCod_CostoMinimo; }
        set { lFtCod_CostoMinimo = value; }
    }
    public float Cod_CostoOperacion
    {
        get { return lFtCod_CostoOperacion; }
        set { lFtCod_CostoOperacion = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public DateTime Cod_tiempo
    {
        get { return lDtCod_tiempo; }
        set { lDtCod_tiempo = value; }
    }
    #endregion


}
