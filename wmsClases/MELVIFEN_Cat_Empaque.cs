/*
 * Reads and saves packaging records through one DataAccess instance aimed at the database in
 * BasedeDatos. Callers fill the properties first. They then call CargaCombo for the list filtered
 * by Tipo, CargaEmpaque for a lookup by ID_Empaque and Emp_Nombre, or GuardaEmpaque to send every
 * field to the save procedure. Each method returns the shared lds_Empaque set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_Cat_Empaque
{
    DataAccess loData = new DataAccess();

	public clsMELVIFEN_Cat_Empaque()
	{
	}

	public DataSet CargaCombo()
	{
		loData.DataBase=BasedeDatos;
		// Tipo is the only value taken from the object, and the other two arguments are fixed
		// literals. The packaging-type class's CargaCombo sends the same procedure call.
		loData.Sentencia="Exec sp_MelviFen_ConsultaCatEmpaqueTipo "+Tipo+",-88888,''";
		loData.GetData(ref lds_Empaque);
		return lds_Empaque;
	}	

	public DataSet CargaEmpaque()
	{
		loData.DataBase=BasedeDatos;
		// The mode is fixed at 1 here, whereas GuardaEmpaque sends Tipo. A null Emp_Nombre becomes
		// '' and its apostrophes are doubled.
		loData.Sentencia="Execute sp_MELVIFEN_Empaque @Tipo = 1,@ID_Empaque = " + ID_Empaque + ",@Emp_Nombre = '" + (Emp_Nombre ?? "").Replace("'", "''") + "'";
		loData.GetData(ref lds_Empaque);
		return lds_Empaque;
	}	

	public DataSet GuardaEmpaque()
	{
		loData.DataBase=BasedeDatos;
		// ID_Persona is sent as @ID_PersonaUsuario, and the four decimal measures are appended
		// unquoted as numbers.
		loData.Sentencia="Execute sp_MELVIFEN_Empaque @Tipo = " + Tipo + ",@ID_Empaque = " + ID_Empaque + ",@ID_EmpaqueTipo = " + ID_EmpaqueTipo + ",@ID_Estatus = " + ID_Estatus + ",@ID_PersonaUsuario = " + ID_Persona + ",@Emp_Nombre = '" + (Emp_Nombre ?? "").Replace("'", "''") + "',@Emp_Largo = " + Emp_Largo + ",@Emp_Ancho = " + Emp_Ancho + ",@Emp_Alto = " + Emp_Alto + ",@Emp_Peso = " + Emp_Peso + "";
		
        loData.GetData(ref lds_Empaque);
		return lds_Empaque;
	}	

	string lSt_DataBase;
	public string BasedeDatos
	{
		get{return lSt_DataBase; }
		set{lSt_DataBase = value; }
	}

	string lSt_Imp_Descripcion;
	public string Descripcion
	{
		get{return lSt_Imp_Descripcion;}
		set{lSt_Imp_Descripcion = value;}
	}

	int lI_Tipo;
	public int Tipo
	{
		get{return lI_Tipo;}
		set{lI_Tipo = value;}
	}

	int lI_ID_Empaque;
	public int ID_Empaque
	{
		get{return lI_ID_Empaque;}
		set{lI_ID_Empaque = value;}
	}

	int lI_ID_EmpaqueTipo;
	public int ID_EmpaqueTipo
	{
		get{return lI_ID_EmpaqueTipo;}
		set{lI_ID_EmpaqueTipo = value;}
	}

	int lI_Estatus;
	public int ID_Estatus
	{
		get{return lI_Estatus;}
		set{lI_Estatus = value;}
	}


	int lI_Persona;
	public int ID_Persona
	{
		get{return lI_Persona;}
		set{lI_Persona = value;}
	}

	string lSt_Emp_Nombre;
	public string Emp_Nombre
	{
		get{return lSt_Emp_Nombre;}
		set{lSt_Emp_Nombre = value;}
	}

	decimal lD_Emp_Largo;
	public decimal Emp_Largo
	{
		get{return lD_Emp_Largo;}
		set{lD_Emp_Largo = value;}
	}

	decimal lD_Emp_Alto;
	public decimal Emp_Alto
	{
		get{return lD_Emp_Alto;}
		set{lD_Emp_Alto = value;}
	}

	decimal lD_Emp_Ancho;
	public decimal Emp_Ancho
	{
		get{return lD_Emp_Ancho;}
		set{lD_Emp_Ancho = value;}
	}

	decimal lD_Emp_Peso;
	public decimal Emp_Peso
	{
		get{return lD_Emp_Peso;}
		set{lD_Emp_Peso = value;}
	}

	/// <summary>
	/// This set is created once per object and used as the GetData target by all three methods.
	/// </summary>
	DataSet lds_Empaque=new DataSet();

}
