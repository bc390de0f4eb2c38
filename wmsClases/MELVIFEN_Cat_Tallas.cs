/*
 * Lists sizes through sp_MELVIFEN_MuestraTallas against the session's "sBase" database, sending
 * @Paracombo as 1 or 0 from the flag; each call fills a new DataSet, and the query reads none of
 * the public fields.
 */
using System;
using System.Data;
using System.Web;

class clsMELVIFEN_Cat_Tallas
{
    DataAccess loData  = new DataAccess();

    public int ID_Talla = 0;
    public int ID_PersonaUsuario = 0;
    public string Tal_Descripcion = "";
    public DateTime Tal_FechaRegistro = DateTime.MinValue;


    public DataSet MuestraCatalogo(bool ParaCombo)
    {
        DataSet ds = new DataSet();
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "exec sp_MELVIFEN_MuestraTallas @Paracombo =" + (ParaCombo?"1":"0");
        loData.GetData(ref ds);
        return ds;
    }





}
