/*
 * Runs sp_MELVIFEN_ListaBases with two text filters and a numeric Combo value, and returns the
 * DataSet that DataAccess fills. BasedeDatos selects the database the command goes to, and the
 * filters and Combo are set before CargaBases.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Bases
    {
     #region Atributos
     private DataSet lds_Bases = new DataSet();
     private string lSt_DataBase;
     private string lSt_DataBaseFiltro;
     private string lSt_DataBaseFiltro2;
     DataAccess loData = new DataAccess();
     private int lI_Combo = 0;
     #endregion

     #region Constructor
     public clsMELVIFEN_Cat_Bases()
     { }
     #endregion

     #region Metodos
     public DataSet CargaBases()
        {
         loData.DataBase = BasedeDatos;
         // Null filters are sent as empty strings and single quotes are doubled. With DBFiltro
         // "Prod", no DBFiltro2 and Combo 1 the command ends "@FiltroDB = 'Prod',@FiltroDB2 =
         // '',@Combo = 1".
         loData.Sentencia = "Execute sp_MELVIFEN_ListaBases @FiltroDB = '" + (DBFiltro ?? "").Replace("'", "''") +
             "',@FiltroDB2 = '" + (DBFiltro2 ?? "").Replace("'", "''") + "',@Combo = " + Combo   ;
         loData.GetData(ref lds_Bases);
         return lds_Bases;
        }
     #endregion

     #region Propiedades publicas
     public string BasedeDatos
      {
          get { return lSt_DataBase; }
          set { lSt_DataBase = value; }
      }

      public string DBFiltro
      {
          get { return lSt_DataBaseFiltro; }
          set { lSt_DataBaseFiltro = value; }
      }

      public string DBFiltro2
      {
          get { return lSt_DataBaseFiltro2; }
          set { lSt_DataBaseFiltro2 = value; }
      }

      public int Combo
    {
        get { return lI_Combo; }
        set { lI_Combo = value; }
    }
     #endregion
    }
