/*
 * Reads and writes budget assignment records through sp_MELVIFEN_AsignacionPresupuestoConsulta and
 * sp_MELVIFEN_AsignacionPresupuestoEdit, building positional argument lists from the object's
 * properties. CargaAsignacionPresupuesto loads one record by ID back into the properties.
 * CargaGrid queries with filters, and the edit procedure receives either a full record, an ID with
 * a status, or an ID with the fixed status 3. Every method sets loData.DataBase from BasedeDatos
 * and passes the same dsAsignacionPresupuesto field by ref to GetData.
 */
using System;
using System.Data;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_Prc_AsignacionPresupuesto
    {
        /// <summary>
        /// Has no initializer, so each method relies on GetData to leave a DataSet in this field
        /// before it is read or returned.
        /// </summary>
        DataSet dsAsignacionPresupuesto;
        DataAccess loData = new DataAccess();
        /// <summary>
        /// 0 means no record: CargaAsignacionPresupuesto returns false for it without querying.
        /// </summary>
        int vID_AsignacionPresupuesto = 0;
        int vID_VehiculoFamilia;
        int vID_VehiculoTipo;
        int vID_Vehiculo;
        int vID_Procedimiento;
        int vID_PersonaUsuario;
        int vID_Estatus;
        string lSt_DataBase;
        DateTime vApr_FechaInicio;
        DateTime vApr_FechaTermino;
        decimal vApr_MontoAsignado;

        public clsMELVIFEN_Prc_AsignacionPresupuesto()
        { }

        /// <summary>
        /// Returns false for ID 0 without touching the database. Otherwise it queries by that ID
        /// alone and copies the single returned row into the properties.
        /// </summary>
        public bool CargaAsignacionPresupuesto()
        {
            if (this.ID_AsignacionPresupuesto != 0)
            {
                loData.DataBase = BasedeDatos;
                loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoConsulta " + this.ID_AsignacionPresupuesto.ToString();
                loData.GetData(ref dsAsignacionPresupuesto);

                // Exactly one row is required. Zero rows or several rows return false and leave
                // the properties as they were.
                if (dsAsignacionPresupuesto.Tables[0].Rows.Count == 1)
                {
                    // Every column goes through ToString and then Parse. A DBNull column turns
                    // into "" and makes Parse throw a FormatException, and DateTime.Parse and
                    // decimal.Parse read the text with the current culture.
                    this.ID_AsignacionPresupuesto = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_AsignacionPresupuesto"].ToString());
                    this.ID_PersonaUsuario = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_PersonaUsuario"].ToString());
                    this.ID_VehiculoFamilia = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_VehiculoFamilia"].ToString());
                    this.ID_VehiculoTipo = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_VehiculoTipo"].ToString());
                    this.ID_Vehiculo = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_Vehiculo"].ToString());
                    this.ID_Procedimiento = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_Procedimiento"].ToString());
                    this.ID_Estatus = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_Estatus"].ToString());
                    this.Apr_FechaInicio = DateTime.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["Apr_FechaInicio"].ToString());
                    this.Apr_FechaTermino = DateTime.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["Apr_FechaTermino"].ToString());
                    this.Apr_MontoAsignado = decimal.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["Apr_MontoAsignado"].ToString());
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends 0 in the ID position, followed by the filters, to the same procedure
        /// CargaAsignacionPresupuesto calls with the ID alone. How the procedure treats that 0 is
        /// decided inside it.
        /// </summary>
        public DataSet CargaGrid()
        {
            loData.DataBase = BasedeDatos;

            // Positional order: 0, ID_Procedimiento, Apr_MontoAsignado, ID_VehiculoFamilia,
            // ID_VehiculoTipo, ID_Vehiculo, start date, end date.
            loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoConsulta " + 0;
            loData.Sentencia += "," + this.ID_Procedimiento.ToString();
            loData.Sentencia += "," + this.Apr_MontoAsignado.ToString();
            loData.Sentencia += "," + this.ID_VehiculoFamilia.ToString();
            loData.Sentencia += "," + this.ID_VehiculoTipo.ToString();
            loData.Sentencia += "," + this.ID_Vehiculo.ToString();
            loData.Sentencia += ",";
            // A date left at DateTime.MinValue is replaced by today minus 18 months for the start
            // and today plus 18 months for the end. With both unset the query covers a 36-month
            // window centred on today, sent as quoted yyyyMMdd.
            loData.Sentencia += (this.Apr_FechaInicio == DateTime.MinValue ? "'" + DateTime.Today.AddMonths(-18).ToString("yyyyMMdd") + "'" : "'" + this.Apr_FechaInicio.ToString("yyyyMMdd") + "'");
            loData.Sentencia += ",";
            loData.Sentencia += (this.Apr_FechaTermino == DateTime.MinValue ? "'" + DateTime.Today.AddMonths(18).ToString("yyyyMMdd") + "'" : "'" + this.Apr_FechaTermino.ToString("yyyyMMdd") + "'");
            
            loData.GetData(ref dsAsignacionPresupuesto);

            return dsAsignacionPresupuesto;
        }

        /// <summary>
        /// Sends the full record to the edit procedure, in a different positional order from
        /// CargaGrid.
        /// </summary>
        public DataSet GuardaAsignacionPresupuesto()
        {
            loData.DataBase = BasedeDatos;
            // Order: ID, status, procedure, user, start, end, amount, family, type, vehicle. The
            // amount is formatted with four decimals, so 1500.5 goes out as 1500.5000 and 0 as
            // 0.0000. Unlike CargaGrid, unset dates get no default and go out as '00010101'.
            loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoEdit " +
                            this.ID_AsignacionPresupuesto.ToString() + ", " +
                            this.ID_Estatus.ToString() + ", " +
                            this.ID_Procedimiento.ToString() + ", " +
                            this.ID_PersonaUsuario.ToString() + ", '" +
                            this.Apr_FechaInicio.ToString("yyyyMMdd") + "', '" +
                            this.Apr_FechaTermino.ToString("yyyyMMdd") + "', " +
                            this.Apr_MontoAsignado.ToString("0.0000") + ", " +
                            this.ID_VehiculoFamilia.ToString() + ", " +
                            this.ID_VehiculoTipo.ToString() + ", " +
                            this.ID_Vehiculo.ToString();
            loData.GetData(ref dsAsignacionPresupuesto);

            return dsAsignacionPresupuesto;
        }

        /// <summary>
        /// Calls the edit procedure with only the ID and ID_Estatus, leaving the remaining
        /// arguments to whatever the procedure does without them.
        /// </summary>
        public DataSet CambiaEstadoAsignacionPresupuesto()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoEdit " + this.ID_AsignacionPresupuesto.ToString() + ", " + this.ID_Estatus.ToString();
            loData.GetData(ref dsAsignacionPresupuesto);

            return dsAsignacionPresupuesto;
        }

        public DataSet EliminaAsignacionPresupuesto()
        {
            loData.DataBase = BasedeDatos;
            // The status is fixed at 3, so ID_Estatus is ignored here.
            loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoEdit " + this.ID_AsignacionPresupuesto.ToString() + ", 3";   //Procedimientos eliminados son el ID=3
            loData.GetData(ref dsAsignacionPresupuesto);

            return dsAsignacionPresupuesto;
        }

        #region Propiedades

        public int ID_AsignacionPresupuesto
        {
            get { return vID_AsignacionPresupuesto; }
            set { vID_AsignacionPresupuesto = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return vID_PersonaUsuario; }
            set { vID_PersonaUsuario = value; }
        }

        public int ID_VehiculoFamilia
        {
            get { return vID_VehiculoFamilia; }
            set { vID_VehiculoFamilia = value; }
        }

        public int ID_VehiculoTipo
        {
            get { return vID_VehiculoTipo; }
            set { vID_VehiculoTipo = value; }
        }

        public int ID_Vehiculo
        {
            get { return vID_Vehiculo; }
            set { vID_Vehiculo = value; }
        }

        public int ID_Procedimiento
        {
            get { return vID_Procedimiento; }
            set { vID_Procedimiento = value; }
        }

        public int ID_Estatus
        {
            get { return vID_Estatus; }
            set { vID_Estatus = value; }
        }
        
        public DateTime Apr_FechaInicio
        {
            get { return vApr_FechaInicio; }
            set { vApr_FechaInicio = value; }
        }

        public DateTime Apr_FechaTermino
        {
            get { return vApr_FechaTermino; }
            set { vApr_FechaTermino = value; }
        }

        public decimal Apr_MontoAsignado
        {
            get { return vApr_MontoAsignado; }
            set { vApr_MontoAsignado = value; }
        }

        public string BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }

        #endregion
    }
}
