/*
 * Calls a stored procedure on the database named by BasedeDatos, with the ticket given by Ticket,
 * and returns the rows it yields as a DataSet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;



public class clsMELVIFEN_RegistroIngresoEgreso
{

    private string lSt_DataBase;
    private string lSt_Ticket;
    private DataAccess loData = new DataAccess();



    /// <summary>
    /// Every call to CalculoRegistroCobros returns this same instance-held DataSet.
    /// </summary>
    private DataSet ldsEstatus=new DataSet();



    public clsMELVIFEN_RegistroIngresoEgreso()
    {
    }

    public DataSet CalculoRegistroCobros()
    {

        loData.DataBase = BasedeDatos;

        // Doubling each single quote keeps the ticket inside the SQL string literal; a null Ticket
        // throws NullReferenceException here.
        loData.Sentencia = "Exec sp_MELVIFEN_FacturacionEnvioCuentas 1,'" +
        Ticket.ToString().Trim().Replace("'", "''") + "' ";

        loData.GetData(ref ldsEstatus);

        return ldsEstatus;

    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public string Ticket
    {
        get { return lSt_Ticket; }
        set { lSt_Ticket = value; }
    }
}
