/*
 * Queries and saves business entities, using either the local database or a server chosen per
 * entity. When ID_PersonaEntidad is 0, CargaCombo and CargaComboPorGrupo query the database in
 * BasedeDatos through loData. Otherwise they call CargaComboExt, which reads the entity's server
 * and database with setConnectionData and runs the query through generaResultado on its own
 * SqlConnection. Guarda saves through the inherited Sentencia and ExecConResultadoStd, and the
 * other lookups fill and return the shared dsEN set.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_Cat_EntidadNegocio :clsMELVIFEN_ClaseBase
{

    int lI_ID_EntidadNegocio = 0;
	public int ID_EntidadNegocio
	{
		get{return lI_ID_EntidadNegocio;}
		set{lI_ID_EntidadNegocio = value;}
	}

	int lI_ID_EntidadNegocioGrupo = 0;
	public int ID_EntidadNegocioGrupo
	{
		get{return lI_ID_EntidadNegocioGrupo;}
		set{lI_ID_EntidadNegocioGrupo = value;}
	}

	int lI_ID_EntidadNegocioTipo;
	public int ID_EntidadNegocioTipo
	{
		get{return lI_ID_EntidadNegocioTipo;}
		set{lI_ID_EntidadNegocioTipo=value;}
	}

	int lI_ID_PersonaUsuario;
    public int ID_PersonaUsuario
	{
		get{return lI_ID_PersonaUsuario;}
		set{lI_ID_PersonaUsuario=value;}
	}

	int lI_Tipo;
	public int Tipo
	{
		get{return lI_Tipo;}
		set{lI_Tipo=value;}
	}

	string lSt_Ene_RFC;
	public string Ene_Rfc
	{
		get{return lSt_Ene_RFC;}
		set{lSt_Ene_RFC=value;}
	}

	string lSt_Ene_Referencia;
	public string Ene_Referencia
	{
		get{return lSt_Ene_Referencia;}
		set{lSt_Ene_Referencia=value;}
	}

	/// <summary>
	/// The query builders call ToString and Trim on this value, so it must not be null when they
	/// run.
	/// </summary>
	string lSt_Ene_RazonSocial = "";
	public string Ene_RazonSocial
	{
		get{return lSt_Ene_RazonSocial;}
		set{lSt_Ene_RazonSocial=value;}
	}

	DateTime lDt_Ene_FechaRegistro;
	public DateTime Ene_FechaRegistro
	{
		get{return lDt_Ene_FechaRegistro;}
		set{lDt_Ene_FechaRegistro=value;}
	}
    string lSt_DataBase;

    /// <summary>
    /// This property forwards to the inherited BaseDeDatos instead of a field of its own, so
    /// setting either name sets both.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    DataAccess loData = new DataAccess();

	public clsMELVIFEN_Cat_EntidadNegocio()
	{
	}

	public DataSet CargaComboPorGrupo()
	// Metodo para Buscar datos de cliente
	{
		// A nonzero ID_PersonaEntidad sends the lookup to the entity's own server. That branch
		// runs the same positional call as CargaCombo, so ID_EntidadNegocioGrupo is not sent and
		// Tipo replaces the fixed mode 2.
		if (this.ID_PersonaEntidad == 0) { 
		loData.DataBase=BasedeDatos;		
		loData.Sentencia="Execute sp_MELVIFEN_ConsultaCatEntidadNegocio @Tipo = 2 , @ID_EntidadNegocio = " + ID_EntidadNegocio.ToString() +  ", @Ene_RazonSocial = '" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "', @Id_EntidadNegocioGrupo = " + ID_EntidadNegocioGrupo.ToString().Trim();
		loData.GetData(ref dsEN);
		return dsEN;
        }
        else
        {
            return this.CargaComboExt();
        }
	}	

	public DataSet CargaCombo()
	// Metodo para Buscar datos de cliente
	{
		if (this.ID_PersonaEntidad == 0)
        {
		loData.DataBase=BasedeDatos;		
		// The arguments are positional: mode, entity id, then name. For example, Tipo 1, id 0 and
		// name "ab" produce Exec ... 1,0,'ab'.
		loData.Sentencia="Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " + Tipo.ToString().Trim()+ "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'";
		loData.GetData(ref dsEN);
		return dsEN;
        }
        else
        {
            return this.CargaComboExt();
        }
	}

    private DataSet CargaComboExt()
    {
        // The return value is not checked; the outcome is read through Pem_Servidor instead. When
        // no entity row was found, Pem_Servidor is empty, both tests fail and an empty DataSet
        // comes back.
        this.setConnectionData();
        if (this.Pem_Servidor.Contains(".4.4"))
        {
            return this.generaResultado("Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " + Tipo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'");
        }
        else if (this.Pem_Servidor.Contains(".4.5"))
        {
            // The connection string is rebuilt from the same server and database arguments that
            // setConnectionData already used.
            this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);
            return this.generaResultado("Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " + Tipo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'");
        }
        else
            return new DataSet();
        }

    /// <summary>
    /// Opens a connection from StringConnection, runs loData's statement on it and returns the
    /// result. A failure while opening propagates to the caller, but any failure in the query is
    /// swallowed and yields an empty DataSet. Close is reached on both paths.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        System.Data.IDbConnection Conn;
        Conn = new System.Data.SqlClient.SqlConnection(this.StringConnection);
        Conn.Open();
        loData.Sentencia = sqlQry;
        DataSet Set2 = new DataSet();
        try
        {
            Set2 = loData.GetData(Conn);
        }
        catch (Exception)
        {
            Conn.Close();
            Set2 = new DataSet();
        }
        Conn.Close();
        return Set2;
    }


    string lSt_Pem_BaseDatos;
	private string Pem_BaseDatos
    {
        get { return lSt_Pem_BaseDatos; }
        set { lSt_Pem_BaseDatos = value; }
    }


    string lSt_Pem_Servidor;
    private string Pem_Servidor
    {
        get { return lSt_Pem_Servidor; }
        set { lSt_Pem_Servidor = value; }
    }

    string lSt_StringConnection;
    private string StringConnection
    {
        get { return lSt_StringConnection; }
        set { lSt_StringConnection = value; }
    }

    /// <summary>
    /// Reads the entity's database and server from MELVIFEN_PersonaEntidad in the database named by
    /// Session["sBase"], which must be present. It takes the first row of the last returned table
    /// and trims both values. With no row, both names become empty, false is returned and
    /// StringConnection keeps its earlier value.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet emp = new DataSet();
        loData.DataBase = (System.Web.HttpContext.Current.Session["sBase"]).ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        loData.GetData(ref emp);
        if (emp.Tables.Count > 0 && emp.Tables[emp.Tables.Count - 1].Rows.Count > 0) {
            this.Pem_BaseDatos = emp.Tables[emp.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            this.Pem_Servidor = emp.Tables[emp.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            this.StringConnection = DataAccess.CadenaConeccion(this.Pem_Servidor, this.Pem_BaseDatos);
            return true;
        }
        else
        {
            this.Pem_BaseDatos = "";
            this.Pem_Servidor = "";
            return false;
        }
    }


    public bool Guarda()
    {
        Sentencia = "EXEC sp_MELVIFEN_EntidadNegocio @OptWeb = " + Tipo.ToString().Trim()
                    + ",@ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString())
                    + ",@ID_EntidadNegocioGrupo = " + (ID_EntidadNegocioGrupo <= 0 ? "NULL" : ID_EntidadNegocioGrupo.ToString())
                    + ",@ID_EntidadNegocioTipo = " + (ID_EntidadNegocioTipo <= 0 ? "NULL" : ID_EntidadNegocioTipo.ToString())
                    + ",@Ene_Referencia = " + ((Ene_Referencia == null || Ene_Referencia.Trim().Length == 0) ? "NULL" : "'" + Ene_Referencia.Trim().Replace("'", "''") + "'")
                    + ",@Ene_RazonSocial = " + ((Ene_RazonSocial == null || Ene_RazonSocial.Trim().Length == 0) ? "NULL" : "'" + Ene_RazonSocial.Trim().Replace("'", "''") + "'")
                    + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()); 
        return this.ExecConResultadoStd();
    }

    /// <summary>
    /// EntidadNegocio fills these working copies on each call, and they keep the last call's
    /// values.
    /// </summary>
    string lID_EntidadNegocioGrupo;
    string lID_EntidadNegocioTipo;
    string lEne_Referencia;
    string lEne_RazonSocial = "";

 
  
    public DataSet EntidadNegocio()
	// Metodo para Buscar datos de cliente
	{
		lID_EntidadNegocioGrupo = ID_EntidadNegocioGrupo.ToString().Trim();

        lID_EntidadNegocioTipo = ID_EntidadNegocioTipo.ToString().Trim();
     
        // A null Ene_Referencia or Ene_RazonSocial is sent as the literal '0', whereas Guarda
        // sends NULL.
        if (Ene_Referencia == null)
        {
            lEne_Referencia = "0";
        }
        else
        {
            lEne_Referencia = Ene_Referencia.ToString().Trim();
        }

        if (Ene_RazonSocial == null)
        {
            lEne_RazonSocial = "0";
        }
        else
        {
            lEne_RazonSocial = Ene_RazonSocial.ToString().Trim();
        }

        loData.DataBase=BasedeDatos;
        // SET ARITHABORT ON runs in the same batch ahead of the call. The arguments are
        // positional: Tipo, ID_EntidadNegocio, group, type, reference, name, ID_PersonaUsuario.
        // Ids are sent as they are, so 0 is passed rather than NULL.
        loData.Sentencia = "SET ARITHABORT ON; Exec sp_MELVIFEN_EntidadNegocio " + Tipo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + "," + lID_EntidadNegocioGrupo.ToString().Trim() + "," + lID_EntidadNegocioTipo.ToString().Trim() + ",'" + lEne_Referencia.ToString().Trim().Replace("'", "''") + "','" + lEne_RazonSocial.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString().Trim() + "";        
		loData.GetData(ref dsEN);
                
        return dsEN;
	}

    public DataSet EntidadNegocioxGrupo()
    // Metodo para Buscar datos de cliente
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo " + ID_EntidadNegocioGrupo;
        loData.GetData(ref dsEN);
        return dsEN;
        
    }

    /// <summary>
    /// Every loData.GetData call in the class receives this result set by reference, and those
    /// methods return it.
    /// </summary>
    DataSet dsEN = new DataSet();

    private string vEne_ClaveAx = "";
    public string Ene_ClaveAx
    {
        get { return vEne_ClaveAx; }
        set { vEne_ClaveAx = value; }
    }

    public DataSet buscaPorClaveContable()
    {
        loData.DataBase = BasedeDatos;
        // Only the accounting key is passed, by name. A null or blank Ene_ClaveAx sends NULL;
        // otherwise the key is trimmed and quoted.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatEntidadNegocio @ID_AxClienteContable = " + ((this.Ene_ClaveAx == null || this.Ene_ClaveAx.Trim().Length == 0) ? "NULL" : ("'" + this.Ene_ClaveAx.Trim().Replace("'", "''") + "'"));
        loData.GetData(ref dsEN);
        return dsEN;
        
    }

}
