/*
 * Reads and saves warehouse catalogue records through DataAccess. Each method sets loData.DataBase
 * from BasedeDatos, builds a stored-procedure call from the public properties, and returns the
 * ldsCatAlmacen field after GetData. sp_MELVIFEN_Almacen handles both lookup and save, and its
 * first argument picks the operation: 0 for ConsultaAlmacen, 3 for CargaAlmacen and OptWeb for
 * GuardaAlmacen. String values are quoted with single quotes doubled, and a null string property
 * becomes an empty string.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Almacen
    {
     #region Declaracion de Atributos
     int lI_OptWeb = 0;
     int lI_ID_Almacen = 0;
     int lI_ID_AlmacenPadre = 0;
     int lI_ID_PersonaUsuario = 0;
     int vID_PersonaEntidad = 0;
     int lI_Alm_Es_DGI = 0;

     string lSt_Alm_Descripcion;
     string lSt_Alm_Clave;
     string lSt_DataBase;
     DateTime lDt_Alm_FechaRegistro;
     float lflt_Alm_DiferenciaZonaHoraria = 0;
     DataAccess loData = new DataAccess();
     DataSet ldsCatAlmacen = new DataSet();
     
     string lSt_ID_EntidadNegocio;

     int lI_ID_Estatus = 0;
     int lI_ID_Roll = 0;
     #endregion

     public clsMELVIFEN_Cat_Almacen()
     { }
     
     #region metodos
        /// <summary>
        /// Sends the entity id and the user id; with entity 2 and user 15 the command is
        /// "sp_MELVIFEN_ConsultaCatAlmacenGlobal 2,15".
        /// </summary>
        public DataSet CargaComboGlobal()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatAlmacenGlobal " + vID_PersonaEntidad.ToString() + "," + ID_PersonaUsuario.ToString().Trim();
                   
            loData.GetData(ref ldsCatAlmacen);
            return ldsCatAlmacen;
        }
        /// <summary>
        /// Passes the arguments 1, -88888 and an empty string, then user and role.
        /// CargaComboTransferencia differs only in passing 'Transferencia' as the third argument.
        /// </summary>
        public DataSet CargaCombo()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatAlmacen 1,-88888,''," + ID_PersonaUsuario.ToString().Trim() + "," + ID_Roll.ToString().Trim();
            loData.GetData(ref ldsCatAlmacen);
            return ldsCatAlmacen;
        }

        public DataSet CargaComboTransferencia()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatAlmacen 1,-88888,'Transferencia'," + ID_PersonaUsuario.ToString().Trim() + "," +ID_Roll.ToString().Trim();
            loData.GetData(ref ldsCatAlmacen);
            return ldsCatAlmacen;
        } 
        public DataSet ConsultaAlmacen()
        {
            loData.DataBase = BasedeDatos;
            // Option 0 with ID_Almacen and four zeros, then the trimmed description. With
            // ID_Almacen 0 and description "Norte" the command is "sp_MELVIFEN_Almacen
            // 0,0,0,0,0,0,'Norte'".
            loData.Sentencia = "sp_MELVIFEN_Almacen 0," + ID_Almacen.ToString() + ",0,0,0,0";
            loData.Sentencia += ",'" + (Alm_Descripcion ?? "").Trim().Replace("'", "''") + "'";

            loData.GetData(ref ldsCatAlmacen);
            return ldsCatAlmacen;
        }

        public DataSet CargaAlmacen()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_Almacen 3," + ID_Almacen.ToString();
            loData.GetData(ref ldsCatAlmacen);
            return ldsCatAlmacen;
        }

        public DataSet GuardaAlmacen()
        {
            loData.DataBase = BasedeDatos;
            // The argument order must match the procedure: OptWeb, ID_Almacen, ID_AlmacenPadre,
            // ID_PersonaUsuario, quoted ID_EntidadNegocio, ID_Estatus, quoted description, quoted
            // key, then the time-zone difference. Only the description is trimmed.
            loData.Sentencia = "sp_MELVIFEN_Almacen " + OptWeb.ToString() + "," + ID_Almacen.ToString() + "," + ID_AlmacenPadre;
            loData.Sentencia += "," + ID_PersonaUsuario.ToString() + ",'" + (ID_EntidadNegocio ?? "").Replace("'", "''") + "'" +
            "," + ID_Estatus.ToString();
            loData.Sentencia+=",'" +(Alm_Descripcion ?? "").Trim().Replace("'", "''") + "','" + (Alm_Clave ?? "").Replace("'", "''") + "'," + Alm_DiferenciaZonaHoraria.ToString();
            
            loData.GetData(ref ldsCatAlmacen);
            return ldsCatAlmacen;
        }
     #endregion

     #region Propiedades publicas
     public int OptWeb
      {
      get { return lI_OptWeb; }
      set { lI_OptWeb = value; }
      }
     public int ID_Almacen
      {
      get { return lI_ID_Almacen; }
      set { lI_ID_Almacen = value; }
      }
     public int ID_AlmacenPadre
      {
      get { return lI_ID_AlmacenPadre; }
      set { lI_ID_AlmacenPadre = value; }
      }
     public int ID_PersonaUsuario
      {
      get { return lI_ID_PersonaUsuario; }
      set { lI_ID_PersonaUsuario = value; }
      }
     public int ID_PersonaEntidad
     {
         get { return vID_PersonaEntidad; }
         set { vID_PersonaEntidad = value; }
     }
     public string ID_EntidadNegocio
     {
         get { return lSt_ID_EntidadNegocio; }
         set { lSt_ID_EntidadNegocio = value; }
     }
     public int ID_Estatus
     {
         get { return lI_ID_Estatus; }
         set { lI_ID_Estatus = value; }
     }
     public int ID_Roll
     {
         get { return lI_ID_Roll; }
         set { lI_ID_Roll = value; }
     }
     public string Alm_Descripcion
      {
      get { return lSt_Alm_Descripcion; }
      set { lSt_Alm_Descripcion = value; }
      }
     public string Alm_Clave
      {
      get { return lSt_Alm_Clave; }
      set { lSt_Alm_Clave = value; }
      }
     public DateTime Alm_FechaRegistro
        {
        get { return lDt_Alm_FechaRegistro; }
        set { lDt_Alm_FechaRegistro = value; }
        }
     public float Alm_DiferenciaZonaHoraria
      {
      get { return lflt_Alm_DiferenciaZonaHoraria; }
      set { lflt_Alm_DiferenciaZonaHoraria = value; }
      }
     public int Alm_Es_DGI
     {
         get { return lI_Alm_Es_DGI; }
         set { lI_Alm_Es_DGI = value; }
     }
     public string BasedeDatos
     {
         get { return lSt_DataBase; }
         set { lSt_DataBase = value; }
     }
     #endregion
    }
