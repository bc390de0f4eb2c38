/*
 * Holds one report-recipient record and runs its save, search and delete stored procedures against
 * BasedeDatos through one DataAccess. Text values pass through SqlTexto before being placed in
 * quoted literals. The ds field is passed to every call and is the instance BuscaDestinatarios
 * returns, so a caller holding it shares that object with later calls.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for cls_MELVIFEN_Cat_Reporte_Destinatarios
/// </summary>
public class cls_MELVIFEN_Cat_Reporte_Destinatarios
{
    private int _ID_ReporteDestinatario;
    private int _ID_Menu;
    private int _ID_PersonaRegistro;
    private string _reDes_PersonasDestinatarios;
    private string _reDes_CorreoElectronico;
    private DateTime _reDes_FechaRegistro;
    private string _ErrorReporte_Destinatario;
    private string _BasedeDatos;

    private DataAccess oData = new DataAccess();
    private DataSet ds = new DataSet();

    public cls_MELVIFEN_Cat_Reporte_Destinatarios()
    {  }

    /// <summary>
    /// Doubles single quotes so a value fits inside a quoted SQL literal, and sends null as empty
    /// text. Example: it's becomes it''s.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    /// <summary>
    /// Inserts when ID_ReporteDestinatario is 0 and copies the new key back from the result. A
    /// non-zero Error column stores Descripcion in ErrorReporte_Destinatario. Any exception, such
    /// as an empty result, is stored as its message, and the method returns false.
    /// </summary>
    public bool Guardar()
    {
        oData.DataBase = BasedeDatos;
        bool res = false;
        oData.Sentencia = "exec sp_MELVIFEN_ReporteDestinatario " + ID_ReporteDestinatario.ToString() + "," + ID_Menu.ToString() + "," + ID_PersonaRegistro.ToString() +
                ",'" + SqlTexto(reDes_PersonasDestinatarios) + "','" + SqlTexto(reDes_CorreoElectronico) + "'";
        
        try
        {   oData.GetData(ref ds);
            if (int.Parse(ds.Tables[0].Rows[0]["Error"].ToString()) == 0)
            {
                if (ID_ReporteDestinatario == 0)
                {
                    ID_ReporteDestinatario = int.Parse(ds.Tables[0].Rows[0]["ID_ReporteDestinatario"].ToString());
                }
                res = true;
            }
            else
            {
                ErrorReporte_Destinatario = ds.Tables[0].Rows[0]["Descripcion"].ToString();
                res = false;
            }
        }
        catch (Exception ex)
        {
            ErrorReporte_Destinatario = ex.Message;
            res = false;
        }
        return res;
    }

    public DataSet BuscaDestinatarios()
    {
        oData.DataBase = BasedeDatos;
        // Filters by ID_Menu and the name text; a null name is sent as an empty literal.
        oData.Sentencia = "Exec sp_MELVIFEN_Reporte_DestinatariosConsulta " + ID_Menu.ToString() + ",'" + SqlTexto(reDes_PersonasDestinatarios) + "'";       
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Success means only that no exception was raised; the procedure's result rows are not
    /// checked.
    /// </summary>
    public bool EliminaDestinatarios()
    {
        bool res = false;
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_Reporte_DestinatariosElimina " + ID_ReporteDestinatario.ToString();
        try
        {
            oData.GetData(ref ds);
            res = true;
        }
        catch(Exception ex)
        {
            res = false;
            ErrorReporte_Destinatario = ex.Message;
        }
        return res;
    }
    public int ID_ReporteDestinatario
    {
        get { return _ID_ReporteDestinatario; }
        set { _ID_ReporteDestinatario = value; }
    }
    public int ID_Menu
    {
        get { return _ID_Menu; }
        set { _ID_Menu = value; }
    }
    public int ID_PersonaRegistro
    {
        get { return _ID_PersonaRegistro; }
        set { _ID_PersonaRegistro = value; }
    }
    public string reDes_PersonasDestinatarios
    {
        get { return _reDes_PersonasDestinatarios; }
        set { _reDes_PersonasDestinatarios = value; }
    }
    public string reDes_CorreoElectronico
    {
        get { return _reDes_CorreoElectronico; }
        set { _reDes_CorreoElectronico = value; }
    }
    public DateTime reDes_FechaRegistro
    {
        get { return _reDes_FechaRegistro; }
        set { _reDes_FechaRegistro = value; }
    }
    public string ErrorReporte_Destinatario
    {
        get { return _ErrorReporte_Destinatario; }
        set { _ErrorReporte_Destinatario = value; }
    }

    public string BasedeDatos
    {
        get { return _BasedeDatos; }
        set { _BasedeDatos = value; }
    }
}
