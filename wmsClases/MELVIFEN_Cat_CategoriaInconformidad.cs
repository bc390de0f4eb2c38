/*
 * Queries and saves nonconformity categories (categoría de inconformidad) through two stored
 * procedures that take positional arguments. MuestaCatCategoriaInconformidad filters by
 * description, status and query type. Guardar sends id, user, description and status, then reads
 * the first row of the first returned table to decide the outcome. On failure Guardar puts the
 * message in ErrorTipoInconformidad and returns false. On success with id 0 it copies the new id
 * back into ID_CategoriaInconformidad.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_CategoriaInconformidad
    {
        DataAccess oData = new DataAccess();
        DataSet dsInconformidad;
        /// <summary>
        /// Integer ids and status start at -1, so an unset value is sent as -1 rather than 0. Only
        /// an id of exactly 0 makes Guardar read back a generated id.
        /// </summary>
        int m_ID_Inconformidad = -1;
        int m_ID_TipoInconformidad = -1;
        int m_ID_CategoriaInconformidad = -1;
        int m_ID_PersonaUsuario = -1;
        int m_TipoConsulta = 0;
        string m_inco_Descripcion = "";
        string m_ErrorCat_Inconformidad = "";
        string m_BasedeDatos = "";
        DateTime m_inco_FechaRegistro;
        int m_ID_Estatus = -1;

        public clsMELVIFEN_Cat_CategoriaInconformidad() { }

        /// <summary>
        /// Obtiene Resultado Data Set
        /// </summary>
        public DataSet MuestaCatCategoriaInconformidad()
        {
            oData.DataBase = BasedeDatos;
            // Arguments are positional: description, status, query type. For example, description
            // "Talla", status 1 and type 0 give sp_melvifen_categoriainconformidadConsulta
            // 'Talla',1,0. A null description throws here because Trim is called without a null
            // check.
            oData.Sentencia = "sp_melvifen_categoriainconformidadConsulta  '" + caIn_Descripcion.Trim().Replace("'", "''") + "'," +
                                ID_Estatus.ToString() + "," + TipoConsulta.ToString();
            oData.GetData(ref dsInconformidad);
            return dsInconformidad; 
        }

        public bool Guardar()
        {
            bool blnResultado = false;
            oData.DataBase = BasedeDatos;
            // Positional order is id, user, description, status. A null description is sent as an
            // empty string.
            oData.Sentencia = "exec sp_MELVIFEN_CategoriaInconformidad " + ID_CategoriaInconformidad.ToString() + "," +
                                                                      ID_PersonaUsuario.ToString() + ",'" +
                                                                      (caIn_Descripcion ?? "").Replace("'", "''") + "'," +
                                                                      ID_Estatus.ToString();

            try
            {
                oData.GetData(ref dsInconformidad);
                // Expects a row with an Error column where 0 means success. A missing table, row
                // or column, or a non-numeric value, throws and is handled by the catch below.
                if (int.Parse(dsInconformidad.Tables[0].Rows[0]["Error"].ToString()) == 0)
                {
                    if (ID_CategoriaInconformidad == 0)
                    {
                        // Only a new record (id 0) is updated from the result; any other id is
                        // kept as sent.
                        ID_CategoriaInconformidad = int.Parse(dsInconformidad.Tables[0].Rows[0]["ID_CategoriaInconformidad"].ToString());
                    }
                    blnResultado = true;
                }
                else
                {
                    blnResultado = false;
                    ErrorTipoInconformidad = dsInconformidad.Tables[0].Rows[0]["Descripcion"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from GetData itself, is reported through the same
                // property the procedure's own error text uses.
                ErrorTipoInconformidad = ex.Message;
                blnResultado = false;
            }
            return blnResultado; 
        
        }


        public int ID_CategoriaInconformidad
        {
            get { return m_ID_Inconformidad; }
            set { m_ID_Inconformidad = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return m_ID_PersonaUsuario; }
            set { m_ID_PersonaUsuario = value; }
        }

        public string caIn_Descripcion
        {
            get { return m_inco_Descripcion; }
            set { m_inco_Descripcion = value; }
        }
        public string ErrorTipoInconformidad
        {
            get { return m_ErrorCat_Inconformidad; }
            set { m_ErrorCat_Inconformidad = value; }
        }

        public string BasedeDatos
        {
            get { return m_BasedeDatos; }
            set { m_BasedeDatos = value; }
        }

        public DateTime caIn_FechaRegistro
        {
            get { return m_inco_FechaRegistro; }
            set { m_inco_FechaRegistro = value; }
        }

        public int ID_Estatus
        {
            get { return m_ID_Estatus; }
            set { m_ID_Estatus = value; }
        }

        /// <summary>
        /// Third argument of the query procedure; it defaults to 0.
        /// </summary>
        public int TipoConsulta
        {
            get { return m_TipoConsulta; }
            set { m_TipoConsulta = value; }
        }
    }
