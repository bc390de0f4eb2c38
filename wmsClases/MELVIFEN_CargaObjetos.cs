/*
 * Loads drop-down data and reads on/off settings from the database through one DataAccess
 * instance. Each loader sets loData.DataBase from BasedeDatos, assigns a command, and returns the
 * ldsCargaObjeto field after GetData, so callers set BasedeDatos first, and Tipo where it is used.
 * The flag methods each read one MELVIFEN_GestionParametro row by parameter name and turn its
 * value into a bool. One loader instead goes through the inherited Sentencia and GeneraSet.
 */
using System;
using System.Data;

public class clsMELVIFEN_CargaObjetos : clsMELVIFEN_ClaseBase
    {
     #region Atributos
     DataAccess loData = new DataAccess();
     /// <summary>
     /// Handed by ref to every GetData call in this class; each method returns whatever the field
     /// holds after its own query.
     /// </summary>
     DataSet ldsCargaObjeto = new DataSet();
     string lSt_DataBase;
     int lSt_Tipo = 0;
     #endregion

     public clsMELVIFEN_CargaObjetos()
     { }

      #region metodos
        public DataSet CargaCombo()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Execute sp_MELVIFEN_CargaObjetos  @tipo = " + Tipo;
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }

        public DataSet CargaComboTipoEntrada()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaTipoEntrada  @tipo = " + Tipo;
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        } 
        /// <summary>
        /// Sends the same procedure and Tipo as CargaCombo, without the Execute keyword, so its
        /// result depends only on the Tipo the caller set. CargaComboTipoFiltro below does the
        /// same.
        /// </summary>
        public DataSet CargaComboTipoCarga()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaObjetos  @tipo = " + Tipo;
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }
        public DataSet CargaComboTipoFiltro()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaObjetos  @tipo = " + Tipo;
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }
        /// <summary>
        /// This loader and the next three ignore Tipo and pass a fixed type: 5 here, then 7, 8 and
        /// 6.
        /// </summary>
        public DataSet CargaComboFiltroSeguiminetoSalida()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaObjetos  @tipo = 5";
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }
        
        public DataSet CargaComboFiltroSeguiminetoEmbarque()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaObjetos  @tipo = 7";
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }

        public DataSet CargaComboFiltroSeguiminetoRecepcion()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaObjetos  @tipo = 8";
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }

        public DataSet CargaComboFiltroColor()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_CargaObjetos  @tipo = 6";
            loData.GetData(ref ldsCargaObjeto);
            return ldsCargaObjeto;
        }

        /// <summary>
        /// Returns true only when a matching row exists and its trimmed Pag_Valor is "1". A value
        /// of "1 " gives true; "0", "01" or a database null, which becomes "", give false; no row
        /// also gives false. Looking up "pag_valor" still finds Pag_Valor because DataTable column
        /// names match case-insensitively.
        /// </summary>
        public bool InventarioHistoricoDinamico()
        {
            bool bi = false;
            loData.DataBase = BasedeDatos;
            
            loData.Sentencia = "select Pag_Valor from MELVIFEN_GestionParametro with(nolock)" +
              " where Pag_Parametro = 'ID_InventarioHistoricoDetalle' ";
            loData.GetData(ref ldsCargaObjeto);

            if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
            {
                bi = (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")? true : false;  
            }
             else
              bi=false;
        
            return bi;
        }

        /// <summary>
        /// Same rule as InventarioHistoricoDinamico with a different parameter name;
        /// FiltroFechasSalida, FiltroCuentaSeguimiento and ValidaEstatusOrdenDistribucion follow it
        /// too.
        /// </summary>
        public bool MuestraSegundaTablaInventario()
        {
            bool bi = false;
            loData.DataBase = BasedeDatos;
            
            loData.Sentencia = "select Pag_Valor from MELVIFEN_GestionParametro with(nolock)" +
        " where Pag_Parametro = 'ID_MuestraSegundaTablaInventario' ";
            loData.GetData(ref ldsCargaObjeto);

            if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
            {
                bi = (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")? true : false;
            }
            else
                bi = false;

            return bi;
        }
        public bool FiltroFechasSalida()
        {
            bool bi = false;
            loData.DataBase = BasedeDatos;

            loData.Sentencia = "select Pag_Valor from MELVIFEN_GestionParametro with(nolock)" +
              " where Pag_Parametro = 'ID_FiltroFechaSalida' ";
            loData.GetData(ref ldsCargaObjeto);

            if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
            {
                bi = (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1") ? true : false;
            }
            else
                bi = false;

            return bi;
        }

        public bool FiltroCuentaSeguimiento()
        {
            bool bi = false;
            loData.DataBase = BasedeDatos;

            loData.Sentencia = "select Pag_Valor from MELVIFEN_GestionParametro with(nolock)" +
              " where Pag_Parametro = 'ID_muestraCuentaSeguimineto' ";
            loData.GetData(ref ldsCargaObjeto);

            if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
            {
                bi = (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1") ? true : false;
            }
            else
                bi = false;

            return bi;
        }
        
        public bool ValidaEstatusOrdenDistribucion()
        {
            bool bi = false;
            loData.DataBase = BasedeDatos;

            loData.Sentencia = "select Pag_Valor from MELVIFEN_GestionParametro with(nolock)" +
              " where Pag_Parametro = 'ID_ValidaEstatusOrdenDistribucion' ";
            loData.GetData(ref ldsCargaObjeto);

            if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
            {
                bi = (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1") ? true : false;
            }
            else
                bi = false;

            return bi;
        }

        /// <summary>
        /// Builds its command through the inherited Sentencia and GeneraSet instead of loData. It
        /// therefore neither sets loData.DataBase nor fills ldsCargaObjeto, and the inherited
        /// members decide which database it reaches.
        /// </summary>
        public DataSet CargaComboFiltroSeguiminetoRecepcion_SinEntrada()
        {
            Sentencia = " exec sp_MELVIFEN_CargaObjetos @tipo = 9";
            return GeneraSet();
        }
          
        #endregion

     #region Propiedades
     public string BasedeDatos { get { return lSt_DataBase; } set { lSt_DataBase = value; } }
     public int Tipo
     {
         get { return lSt_Tipo; }
         set { lSt_Tipo = value; }
     }
     #endregion
    }
