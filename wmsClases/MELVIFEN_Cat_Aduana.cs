/*
 * Queries the customs-office catalogue through one stored procedure. CargaCombo returns a fixed
 * full list for a drop-down, and BuscaAduana runs a search filtered by name and key-section. Both
 * set loData.DataBase from BasedeDatos first and return the ldsAduana field after GetData.
 */
using System;
using System.Data;

    
public class clsMELVIFEN_Cat_Aduana
    {
     #region Declaracion de Atributos
     private int lIID_Aduana;
     private int lI_ID_PersonaEntidad;
     private string lStAdu_Clave;
     private string lStAdu_Seccion;
     private string lSt_ClaveSeccion;
     private string lSt_DataBase;
     DataAccess loData = new DataAccess();
     private string lStAdu_Nombre = "";
     
     private DataSet ldsAduana = new DataSet();
     #endregion
     public clsMELVIFEN_Cat_Aduana()
     { }
     public DataSet CargaCombo()
     {
         loData.DataBase = BasedeDatos;
         // Passes the positional arguments 1, -88888 and an empty string, so the combo list
         // ignores every property except BasedeDatos.
         loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatAduana 1,-88888,''";
         loData.GetData(ref ldsAduana);
         return ldsAduana;
     }
     public DataSet BuscaAduana()
     {
         loData.DataBase = BasedeDatos;
         loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatAduana  ";
         loData.Sentencia += "@ParaCombo = 0, ";
         loData.Sentencia += "@id_Aduana = -88888, ";
         // Each optional named parameter is appended only when its value has text, with single
         // quotes doubled and a trailing ", ". Adu_Nombre must not be null, since it is trimmed
         // before the check.
         loData.Sentencia += string.IsNullOrWhiteSpace(lStAdu_Nombre.Trim()) ? "" : "@Descripcion = '" + lStAdu_Nombre.Trim().Replace("'", "''") + "', ";
         loData.Sentencia += string.IsNullOrWhiteSpace(ClaveSeccion) ? "" : "@ClaveSeccion = '" + ClaveSeccion.Trim().Replace("'", "''") + "', ";
         // Cuts the last ", ". @id_Aduana always adds one, so there is always something to cut;
         // with only the name "Norte" the command ends "@id_Aduana = -88888, @Descripcion =
         // 'Norte'".
         loData.Sentencia = loData.Sentencia.Substring(0, loData.Sentencia.Length - 2);
         loData.GetData(ref ldsAduana);
         return ldsAduana;
     }

     #region Propiedades publicas
     public int ID_PersonaEntidad
     {
         get { return lI_ID_PersonaEntidad; }
         set { lI_ID_PersonaEntidad = value; }
     }
     public int ID_Aduana
         {
         get { return lIID_Aduana; }
         set { lIID_Aduana = value; }
         }
     
     public string Adu_Clave
     {
         get { return lStAdu_Clave; }
         set { lStAdu_Clave = value; }
     }
      public string Adu_Seccion
      {
          get { return lStAdu_Seccion; }
          set { lStAdu_Seccion = value; }
      }
      public string ClaveSeccion
      {
          get { return lSt_ClaveSeccion; }
          set { lSt_ClaveSeccion = value; }
      }
      public string Adu_Nombre
     {
         get { return lStAdu_Nombre; }
         set { lStAdu_Nombre = value; }
     }
      public string BasedeDatos
      {
          get { return lSt_DataBase; }
          set { lSt_DataBase = value; }
      }
     #endregion
    }
