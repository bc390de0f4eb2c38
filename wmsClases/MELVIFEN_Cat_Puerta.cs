/*
 * Queries and saves Puerta records through the command, database and result members inherited from
 * clsMELVIFEN_ClaseBase. Consulta can first switch to the database of the entity in
 * ID_PersonaEntidad, GetPuerta maps the first row of that query onto a new object, and the two
 * GuardaPuerta overloads send the current values to two different stored procedures. Sentencia and
 * Resultado live in the base class, so each call replaces what the previous one left there.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_Puerta : clsMELVIFEN_ClaseBase
{
    #region "Propiedades"
    public int ID_Puerta { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_Estatus { get; set; }
    public string Pue_Descripcion { get; set; }

    /// <summary>
    /// Alias over the inherited BaseDeDatos, so setting either one sets both.
    /// </summary>
    public string BasedeDatos { get { return this.BaseDeDatos; } set { this.BaseDeDatos = value; } }
    #endregion

    #region "Constructores/Destructores"
    public clsMELVIFEN_Cat_Puerta()
    {
    }
    #endregion

    #region "Metodos Principales"
    public DataSet Consulta()
    {
        if (this.ID_PersonaEntidad > 0)
        {
            // The return value is ignored, so when no entity row is found the query runs with an
            // empty BaseDeDatos.
            setBaseDeDatos();
        }

        Sentencia = "EXEC sp_MELVIFEN_Puerta_Consulta @ID_Puerta = " + (this.ID_Puerta <= 0 ? "NULL" : this.ID_Puerta.ToString())
                    + ",@ID_Estatus = " + (this.ID_Estatus <= 0 ? "NULL" : this.ID_Estatus.ToString())
                    + ",@Pue_Descripcion = " + (this.Pue_Descripcion != null && this.Pue_Descripcion.Trim().Length > 0 ? "'" + this.Pue_Descripcion.Trim().Replace("'", "''") + "'" : "NULL");

        return GeneraSet();
    }

    /// <summary>
    /// The lookup itself must run in the session's database, so BaseDeDatos is set from "sBase"
    /// first and replaced only after the row has been read.
    /// </summary>
    private bool setBaseDeDatos()
    {
        //Previamente se obtiene la base de datos de la sesion actual, de la cual luego se cambia a la del nuevo servidor
        this.BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();

        //Obtiene la base de datos del servidor seleccionado
        this.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        this.GeneraSet();

        // Reads the last table of the result and only its first row; Pem_Servidor is fetched but
        // not used.
        if(this.Resultado.Tables.Count > 0 && this.Resultado.Tables[this.Resultado.Tables.Count-1].Rows.Count > 0)
        {
            this.BaseDeDatos = this.Resultado.Tables[this.Resultado.Tables.Count-1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            return true;
        }
        else
        {
            this.BaseDeDatos = "";
            return false;
        }        
    }

    /// <summary>
    /// Returns null when nothing matches; with several matches only the first row is mapped, and
    /// int.Parse throws on a null id column.
    /// </summary>
    public clsMELVIFEN_Cat_Puerta GetPuerta()
    {
        Resultado = Consulta();
        if (Resultado.Tables[0].Rows.Count > 0)
        {                
            clsMELVIFEN_Cat_Puerta loPuerta = new clsMELVIFEN_Cat_Puerta();
            loPuerta.ID_Puerta = int.Parse(Resultado.Tables[0].Rows[0]["ID_Puerta"].ToString());
            loPuerta.ID_PersonaUsuario = int.Parse(Resultado.Tables[0].Rows[0]["ID_PersonaUsuario"].ToString());
            loPuerta.ID_Estatus = int.Parse(Resultado.Tables[0].Rows[0]["ID_Estatus"].ToString());
            loPuerta.Pue_Descripcion = Resultado.Tables[0].Rows[0]["Pue_Descripcion"].ToString();
            return loPuerta;
        }
        return null;
    }

    /// <summary>
    /// Returns the inherited ExecConResultadoStd outcome; when it is false the reason is in
    /// MensajeDeResultado, as the other overload shows.
    /// </summary>
    public bool GuardaPuerta()
    {
        Sentencia = "EXEC sp_MELVIFEN_Puerta_Guardar @id_Puerta = " + this.ID_Puerta
                    + ",@id_personaUsuario = " + this.ID_PersonaUsuario
                    + ",@id_Estatus = " + this.ID_Estatus
                    + ",@Pue_Descripcion = '" + (this.Pue_Descripcion ?? "").Replace("'", "''") + "'";
        return ExecConResultadoStd();
    }

    public string GuardaPuerta(bool esNuevo)
    {
        string tipoOperacion;
        if (esNuevo) tipoOperacion = "@Tipo = 1";
        else tipoOperacion = "@Tipo = 2";

        // The leading comma is part of each name handed to ValidaParametro, so the pieces join
        // straight after the @Tipo text.
        Sentencia = "exec sp_MELVIFEN_Puerta "
                  + tipoOperacion
                  + clsMELVIFEN_ClaseBase.ValidaParametro(",@ID_Puerta", ID_Puerta.ToString(), false)
                  + clsMELVIFEN_ClaseBase.ValidaParametro(",@ID_PersonaUsuario", ID_PersonaUsuario.ToString(), false)
                  + clsMELVIFEN_ClaseBase.ValidaParametro(",@ID_Estatus", "1", false)
                  + clsMELVIFEN_ClaseBase.ValidaParametro(",@Pue_Descripcion", Pue_Descripcion, true);
        if (!ExecConResultadoStd()) return MensajeDeResultado;
        else
        {
            // On success the procedure's first row must carry ID_Puerta, which is echoed in the
            // message.
            if (esNuevo) return "Nueva Puerta insertada con Exito!, ID_Puerta: " + Resultado.Tables[0].Rows[0]["ID_Puerta"].ToString();
            else return "Puerta Modificada!, ID_Puerta: " + Resultado.Tables[0].Rows[0]["ID_Puerta"].ToString();
        }
    }


    #endregion
}
