/*
 * Reads and saves product types through one stored procedure, whose first argument or @tipo
 * selects the action: 0 for the combo list, 1 for a filtered query and 2 for an insert. The query
 * methods build the command from ID_ProductoTipo and Pit_Descripcion, and the single-item and list
 * loaders map the rows of that query onto this class. Every call goes through the shared loData
 * and dsProductoTipo fields, so each method overwrites the command and DataSet left by the
 * previous one on the same instance.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_ProductoTipo
{

    private int li_ID_PersonaUsuario;
    private int li_ID_ProductoTipo;
    private int li_tipo;
    private string lSt_Pit_Descripcion;
    private string lSt_tipo;
    private string lSt_DataBase;

    private DataAccess loData = new DataAccess();
    private DataSet dsProductoTipo = new DataSet();

    public clsMELVIFEN_Cat_ProductoTipo()
    {
    }

    /// <summary>
    /// Runs against the database named in BasedeDatos, which the caller must set; the other methods
    /// use the session's "sBase" instead.
    /// </summary>
    public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ProductoTipo 0";
        loData.GetData(ref dsProductoTipo);
        return dsProductoTipo;
    }

    /// <summary>
    /// Filters by the current ID_ProductoTipo and Pit_Descripcion. Single quotes are doubled, so
    /// O'Neil is sent as 'O''Neil', and a null description is sent as an empty string.
    /// </summary>
    public DataSet CargaProductoTipo()
    {
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = @"exec sp_MELVIFEN_ProductoTipo @tipo = 1"
                         + ",@ID_ProductoTipo = " + this.ID_ProductoTipo
                         + ",@Pit_Descripcion = '" + (this.Pit_Descripcion ?? "").Replace("'", "''") + "'";
        loData.GetData(ref dsProductoTipo);
        return dsProductoTipo;
    }

    /// <summary>
    /// Loads one product type into this same instance and returns it, or returns null when the
    /// query yields no rows; only the first row is read. int.Parse and DateTime.Parse throw when a
    /// column is null, because a DBNull value becomes an empty string.
    /// </summary>
    public clsMELVIFEN_Cat_ProductoTipo CargaProductoTipo(int ID_ProductoTipo)
    {
        this.ID_ProductoTipo = ID_ProductoTipo;
        dsProductoTipo = this.CargaProductoTipo();
        foreach (DataRow dr in dsProductoTipo.Tables[0].Rows)
        {
            ID_ProductoTipo = int.Parse(dr["ID_ProductoTipo"].ToString());
            this.ID_PersonaUsuario = int.Parse(dr["ID_PersonaUsuario"].ToString());
            this.Pit_Descripcion = dr["Pit_Descripcion"].ToString();
            this.Pit_FechaRegistro = DateTime.Parse(dr["Pit_FechaRegistro"].ToString());
            return this;
        }
        return null;
    }

    /// <summary>
    /// Builds one new object per row of the filtered query, so the result is an empty list, not
    /// null, when nothing matches.
    /// </summary>
    public System.Collections.Generic.List<clsMELVIFEN_Cat_ProductoTipo> CargaProductosTipo()
    {
        System.Collections.Generic.List<clsMELVIFEN_Cat_ProductoTipo> lo_Lista = new System.Collections.Generic.List<clsMELVIFEN_Cat_ProductoTipo>();
        dsProductoTipo = this.CargaProductoTipo();
        clsMELVIFEN_Cat_ProductoTipo loProductoTipo;
        foreach (DataRow dr in dsProductoTipo.Tables[0].Rows)
        {
            loProductoTipo = new clsMELVIFEN_Cat_ProductoTipo
            {
                ID_ProductoTipo = int.Parse(dr["ID_ProductoTipo"].ToString()),
                ID_PersonaUsuario = int.Parse(dr["ID_PersonaUsuario"].ToString()),
                Pit_Descripcion = dr["Pit_Descripcion"].ToString(),
                Pit_FechaRegistro = DateTime.Parse(dr["Pit_FechaRegistro"].ToString())
            };
            lo_Lista.Add(loProductoTipo);
        }
        return lo_Lista;
    }

    /// <summary>
    /// Only prepares the insert command; ValidaErrorSP is the step that executes it.
    /// </summary>
    public string GuardaProductoTipo()
    {
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = @"exec sp_MELVIFEN_ProductoTipo @tipo = 2 "
                         + ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario
                         + ",@Pit_Descripcion = '" + (this.Pit_Descripcion ?? "").Replace("'", "''") + "'";

        return ValidaErrorSP();
    }

    /// <summary>
    /// Executes whatever command is pending in loData and treats a non-empty DescripcionError in
    /// the first row as the failure message; when no table comes back it reports success.
    /// </summary>
    public string ValidaErrorSP()
    {
        loData.GetData(ref dsProductoTipo);
        if (dsProductoTipo.Tables.Count > 0)
            if (!string.IsNullOrEmpty(dsProductoTipo.Tables[0].Rows[0]["DescripcionError"].ToString()))
                return dsProductoTipo.Tables[0].Rows[0]["DescripcionError"].ToString();
        return "Registro Guardado con Exito!";
    }

    public int ID_ProductoTipo
    {
        get { return li_ID_ProductoTipo; }
        set { li_ID_ProductoTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }
    public string Pit_Descripcion
    {
        get { return lSt_Pit_Descripcion; }
        set { lSt_Pit_Descripcion = value; }
    }
    public string Tipo
    {
        get { return lSt_tipo; }
        set { lSt_tipo = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public DateTime Pit_FechaRegistro { get; set; }
}
