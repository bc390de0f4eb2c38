/*
 * Loads and saves a rate record through one stored procedure, whose first argument is 0 from
 * CargaTasa and 1 from GuardaTasa. Both calls run on the database named by BasedeDatos. Both pass
 * the same ldstasa field to GetData and return it.
 */
using System;
using System.Web;

/// <summary>
/// Descripción breve de MELVIFEN_Cat_Tasas
/// </summary>
public class clsMELVIFEN_Cat_Tasas
{
    int lIID_SalidasEstatusFacturacionTasas=0;
    int lIID_Almacen=0;
    string lStseft_descripciontasa;
    string lSt_DataBase;
    double ldbseft_cargominimo=0.0;
    double ldbseft_tarifaneta=0.0;
    double ldbseft_costooperacion=0.0;
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Passed by ref to GetData in both methods and then returned, so callers get whatever GetData
    /// leaves in this one field.
    /// </summary>
    System.Data.DataSet ldstasa = new System.Data.DataSet();

	public clsMELVIFEN_Cat_Tasas()
	{
	}
    //Apartado de getters y setters de variables
        public int ID_SalidasEstatusFacturacionTasas { get { return lIID_SalidasEstatusFacturacionTasas; } set { lIID_SalidasEstatusFacturacionTasas = value; } }
    public int ID_Almacen { get { return lIID_Almacen; } set { lIID_Almacen = value; } }
    public string descripciontasa { get { return lStseft_descripciontasa; } set { lStseft_descripciontasa = value; } }
    public double cargominimo { get { return ldbseft_cargominimo; } set { ldbseft_cargominimo = value; } }
    public double tarifaneta { get { return ldbseft_tarifaneta; } set { ldbseft_tarifaneta = value; } }
    public double costoOperacion { get { return ldbseft_costooperacion; } set { ldbseft_costooperacion = value; } }
    public string BasedeDatos { get { return lSt_DataBase; } set { lSt_DataBase = value; } }


    /// <summary>
    /// METODOS PARA CONSULTAS SQL
    /// </summary>
    public System.Data.DataSet CargaTasa()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_SalidasEstatusFacturacionTasas 0,'" + ID_SalidasEstatusFacturacionTasas.ToString() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
    public System.Data.DataSet GuardaTasa()
    {
        loData.DataBase = BasedeDatos;
        // Every value is sent as a quoted string. descripciontasa must be set, because Trim is
        // called on it and a null value throws before anything is sent; its quotes are doubled.
        loData.Sentencia = "sp_MELVIFEN_SalidasEstatusFacturacionTasas 1,'" + ID_SalidasEstatusFacturacionTasas.ToString() + "','" + descripciontasa.Trim().Replace("'", "''")+"','"+ cargominimo.ToString().Trim()+ "','" + tarifaneta.ToString().Trim() + "','" +  costoOperacion.ToString().Trim() + "','" + ID_Almacen.ToString().Trim() + "'";
        loData.GetData(ref ldstasa);
        return ldstasa;
    }
}
