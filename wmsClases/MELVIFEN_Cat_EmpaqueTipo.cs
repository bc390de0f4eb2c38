/*
 * Works the same way as the packaging class, but for packaging types. CargaCombo, CargaEmpaqueTipo
 * and GuardaEmpaqueTipo each point the shared DataAccess at BasedeDatos, build one
 * stored-procedure call from the properties and return the shared lds_EmpaqueTipo set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_Cat_EmpaqueTipo
{
    DataAccess loData = new DataAccess();

	public clsMELVIFEN_Cat_EmpaqueTipo()
	{
	}

	public DataSet CargaCombo()
	{
		loData.DataBase=BasedeDatos;
		// This is the same call as the packaging class's CargaCombo, and only Tipo varies.
		loData.Sentencia="Exec sp_MelviFen_ConsultaCatEmpaqueTipo "+Tipo+",-88888,''";
		loData.GetData(ref lds_EmpaqueTipo);
		return lds_EmpaqueTipo;
	}	

	public DataSet CargaEmpaqueTipo()
	{
		loData.DataBase=BasedeDatos;
		// The lookup runs with the mode fixed at 1 and also sends Combo. A null EmpT_Nombre
		// becomes '' with its apostrophes doubled.
		loData.Sentencia="Execute sp_MELVIFEN_EmpaqueTipo @Tipo = 1,@Combo = " + Combo + ",@ID_EmpaqueTipo = " + ID_EmpaqueTipo + ",@EmpT_Nombre = '" + (EmpT_Nombre ?? "").Replace("'", "''") + "'";
		loData.GetData(ref lds_EmpaqueTipo);
		return lds_EmpaqueTipo;
	}	

	public DataSet GuardaEmpaqueTipo()
	{
		loData.DataBase=BasedeDatos;
		// Saving sends Tipo as the mode but does not send Combo, and ID_Persona goes to
		// @ID_PersonaUsuario.
		loData.Sentencia="Execute sp_MELVIFEN_EmpaqueTipo @Tipo = " + Tipo + ",@ID_EmpaqueTipo = " + ID_EmpaqueTipo + ",@ID_Estatus = " + ID_Estatus + ",@ID_PersonaUsuario = " + ID_Persona + ",@EmpT_Nombre = '" + (EmpT_Nombre ?? "").Replace("'", "''") + "'";

		loData.GetData(ref lds_EmpaqueTipo);
		return lds_EmpaqueTipo;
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

	string lSt_EmpT_Nombre;
	public string EmpT_Nombre
	{
		get{return lSt_EmpT_Nombre;}
		set{lSt_EmpT_Nombre = value;}
	}

	int lI_Combo;
	public int Combo
	{
		get{return lI_Combo;}
		set{lI_Combo = value;}
	}

	/// <summary>
	/// This set is created once per object and reused by every query method as the GetData target.
	/// </summary>
	DataSet lds_EmpaqueTipo=new DataSet();
}
