/*
 * Builds statements for sp_MELVIFEN_PersonaProductoFavorito and its _Consulta variant and leaves
 * running them to the members inherited from clsMELVIFEN_ClaseBase. Each method first sets the
 * inherited Sentencia and then calls ExecConResultadoStd or GeneraSet, so that text must be in
 * place before the call. Guarda returns the bool from ExecConResultadoStd; Consulta returns the
 * DataSet from GeneraSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;



using System.Web.Configuration;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_PersonaProductoFavorito : clsMELVIFEN_ClaseBase
    {
        #region Campos

        int m_ID_PersonaProductoFavorito;

        int m_ID_Estatus;
        int m_ID_PersonaUsuario;
        int m_ID_Persona;
        double m_ID_Producto;

        DateTime m_Ppf_FechaRegistro;

        #endregion

        #region Metodos

        public clsMELVIFEN_PersonaProductoFavorito()
        {
            //Constructor
        }

        public bool Guarda()
        {
            // Any ID that is 0 or negative is sent as NULL instead of a number, so an unset field
            // reaches the procedure as NULL. With ID_Estatus 0, ID_PersonaUsuario 7, ID_Persona 12
            // and ID_Producto 345 the text ends "@ID_Estatus = NULL,@ID_PersonaUsuario =
            // 7,@ID_Persona = 12,@ID_Producto = 345".
            Sentencia = "EXEC sp_MELVIFEN_PersonaProductoFavorito " + "@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) + ",@ID_Persona = " + (ID_Persona <= 0 ? "NULL" : ID_Persona.ToString()) + ",@ID_Producto = " + (ID_Producto <= 0 ? "NULL" : ID_Producto.ToString());

            return ExecConResultadoStd();
        }

        public DataSet Consulta()
        {
            // Only ID_Persona is sent, and a value of 0 or less becomes NULL.
            Sentencia = "EXEC sp_MELVIFEN_PersonaProductoFavorito_Consulta @ID_Persona = " + (ID_Persona <= 0 ? "NULL" : ID_Persona.ToString());

            return GeneraSet();
        }

        #endregion

        #region Propiedades

        public int ID_PersonaProductoFavorito
        {
            get { return m_ID_PersonaProductoFavorito; }
            set { m_ID_PersonaProductoFavorito = value; }
        }

        public int ID_Estatus
        {
            get { return m_ID_Estatus; }
            set { m_ID_Estatus = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return m_ID_PersonaUsuario; }
            set { m_ID_PersonaUsuario = value; }
        }

        public int ID_Persona
        {
            get { return m_ID_Persona; }
            set { m_ID_Persona = value; }
        }

        public double ID_Producto
        {
            get { return m_ID_Producto; }
            set { m_ID_Producto = value; }
        }

        public DateTime Ppf_FechaRegistro
        {
            get { return m_Ppf_FechaRegistro; }
            set { m_Ppf_FechaRegistro = value; }
        }
        #endregion
    }
}
