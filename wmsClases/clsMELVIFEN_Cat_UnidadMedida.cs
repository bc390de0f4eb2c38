/*
 * Builds stored-procedure calls for a unit-of-measure catalog from the values held in its
 * properties. The two loading methods run their query through a private DataAccess, which is
 * pointed each time at the inherited BaseDeDatos, and they return the same DataSet field. Guarda
 * assigns the inherited Sentencia instead and lets the base class run it with ExecConResultadoStd.
 * Callers set the properties first, because each method reads them only while it builds its
 * statement.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Windows;
using System.Web.UI.HtmlControls;

using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_UnidadMedida
/// </summary>
public class clsMELVIFEN_Cat_UnidadMedida :clsMELVIFEN_ClaseBase
{
    private int lI_ID_UnidadMedida;
    private int lI_ID_PersonaUsuario;

    private string lSt_Unm_Unidad;
    private string lSt_Unm_Descripcion;
    private string lSt_Unm_DescripcionPlural;
    private string lSt_Unm_Redondea;
    private string lSt_DataBase;

    private float lFl_Unm_CantidadReal;

    private DateTime lDt_Unm_FAlta;
    private DateTime lDt_Unm_FechaRegistro;
   

    private int lI_Unm_ClaveUnidadMedidaDeCliente;
    private int lIn_SoloMostrarPeso = 0;

    private DataAccess loData = new DataAccess();
    private DataSet ldsUnidadMedida = new DataSet();
    public clsMELVIFEN_Cat_UnidadMedida()
	{
	}

    //..................................................Communidades de Datos
    public DataSet CargaCombo()
    {
        // The name is copied on every call, so a database name changed after construction still
        // reaches the private DataAccess.
        loData.DataBase = BasedeDatos;

        // The combo flag, the fixed unit ID and the empty description are sent on every call.
        // ID_PersonaUsuario is appended unquoted, so an unset user goes as @ID_PersonaUsuario=0.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatUnidadMedida @ParaCombo=1,@ID_Unidad=-88888,@Descripcion=''" +
                            ",@ID_PersonaUsuario=" + ID_PersonaUsuario;

        if (SoloPeso == 1)
            loData.Sentencia += ",@SoloPeso=1";

        // Both loading methods fill and return the same DataSet instance held in ldsUnidadMedida.
        loData.GetData(ref ldsUnidadMedida);
        return ldsUnidadMedida;
    }

    public DataSet CargaComboUm_Tiempo()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatUnidadMedidaTiempo";

        loData.GetData(ref ldsUnidadMedida);
        return ldsUnidadMedida;
    }
    
    /// <summary>
    /// Guarda un Registro
    /// </summary>
    /// <returns></returns>
    public bool Guarda()
    {
        // An optional argument appears only when it carries a value: IDs and amounts at or below
        // zero and null or blank strings are dropped, text is trimmed with its single quotes
        // doubled, and a missing unit ID becomes NULL. For example ID_UnidadMedida 0, Unm_Unidad "
        // kg " and Unm_CantidadReal 1 give EXEC sp_MELVIFEN_UnidadMedida @ID_UnidadMedida =
        // NULL,@Unm_Unidad = 'kg',@Unm_CantidadReal = 1.
        Sentencia = "EXEC sp_MELVIFEN_UnidadMedida @ID_UnidadMedida = " + (ID_UnidadMedida <= 0 ? "NULL" : ID_UnidadMedida.ToString()) +
                    (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()) +
                    ((Unm_Unidad == null || Unm_Unidad.Trim().Length == 0) ? "" : ",@Unm_Unidad = '" + Unm_Unidad.Trim().Replace("'", "''") + "'") +
                    ((Unm_Descripcion == null || Unm_Descripcion.Trim().Length == 0) ? "" : ",@Unm_Descripcion = '" + Unm_Descripcion.Trim().Replace("'", "''") + "'") +
                    ((Unm_DescripcionPlural == null || Unm_DescripcionPlural.Trim().Length == 0) ? "" : ",@Unm_DescripcionPlural = '" + Unm_DescripcionPlural.Trim().Replace("'", "''") + "'") +
                    (Unm_CantidadReal <= 0 ? "" : ",@Unm_CantidadReal = " + Unm_CantidadReal.ToString()) +
                    ((Unm_Redondea == null || Unm_Redondea.Trim().Length == 0) ? "" : ",@Unm_Redondea = '" + Unm_Redondea.Trim().Replace("'", "''") + "'") +
                    (Unm_ClaveUnidadMedidaDeCliente <= 0 ? "" : ",@Unm_ClaveUnidadMedidaDeCliente = " + Unm_ClaveUnidadMedidaDeCliente.ToString());

        // Returns the boolean the base class reports for the statement just built.
        return ExecConResultadoStd();
    }

    //..................................................... Propiedades
    public int ID_UnidadMedida
    {
        get { return lI_ID_UnidadMedida; }
        set { lI_ID_UnidadMedida = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string Unm_Unidad
    {
        get { return lSt_Unm_Unidad; }
        set { lSt_Unm_Unidad = value; }
    }

    public string Unm_Descripcion
    {
        get { return lSt_Unm_Descripcion; }
        set { lSt_Unm_Descripcion = value; }
    }

    public string Unm_DescripcionPlural
    {
        get { return lSt_Unm_DescripcionPlural; }
        set { lSt_Unm_DescripcionPlural = value; }
    }

    public float Unm_CantidadReal
    {
        get { return lFl_Unm_CantidadReal; }
        set { lFl_Unm_CantidadReal = value; }
    }

    public string Unm_Redondea
    {
        get { return lSt_Unm_Redondea; }
        set { lSt_Unm_Redondea = value; }
    }

    /// <summary>
    /// Guarda does not send either date, and the loading methods do not read them.
    /// </summary>
    public DateTime Unm_FAlta
    {
        get { return lDt_Unm_FAlta; }
        set { lDt_Unm_FAlta = value; }
    }

    public DateTime Unm_FechaRegistro
    {
        get { return lDt_Unm_FechaRegistro; }
        set { lDt_Unm_FechaRegistro = value; }
    }

    /// <summary>
    /// Reads and writes the inherited BaseDeDatos, which the loading methods copy onto their
    /// DataAccess.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public int SoloPeso
    {
        set { lIn_SoloMostrarPeso = value; }
        get { return lIn_SoloMostrarPeso; }
    }

    public int Unm_ClaveUnidadMedidaDeCliente { get => lI_Unm_ClaveUnidadMedidaDeCliente; set => lI_Unm_ClaveUnidadMedidaDeCliente = value; }
}
