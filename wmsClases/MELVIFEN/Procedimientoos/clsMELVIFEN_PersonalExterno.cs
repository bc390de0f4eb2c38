/*
 * Saves, queries and counts external staff records through stored procedures. Callers fill the
 * public properties and then call Guardar, Consulta or ObtieneConteoxTicket. Each method copies
 * BasedeDatos onto the shared DataAccess object and builds an exec statement by concatenating
 * property values. It then fills the one dsPerExt DataSet that the instance holds, so every method
 * hands back that same DataSet object. Guardar reads an Error flag from the first result row to
 * decide whether the save worked, and for a new record it copies the generated id back.
 */
using System;

namespace MELVIFEN.Procedimientoos
{
    public class clsMELVIFEN_PersonalExterno
    {
        //Variables privadas
        private int m_Id_PersonaRecibo = -1;
        private int m_Id_PersonaUsuario = -1;
        private int m_Id_TipoPersonal = -1;
        private int m_ID_Proceso = -1;
        private int m_PerR_Cantidad = -1;
        private int m_ID_Entidad = -1;
        private int m_PerR_Piezas = -1;
        private int m_PerR_NoPersonas = -1;
        private int m_perR_PersonalAsignada = -1;
        private DateTime m_per_FechaRegistro = DateTime.Parse("1900/01/01");
        /// <summary>
        /// Holds the last error text: the Descripcion column when Guardar's procedure reports an
        /// error, or the exception message caught in Consulta. No method here resets it, so it can
        /// still hold an old message after a later call succeeds.
        /// </summary>
        private string m_Error_PersonaExterna= "";
        private string m_Busqueda = "";      
        private string m_BasedeDatos = "";

        /// <summary>
        /// The DataAccess object and the DataSet are shared by all methods. A DataSet a caller kept
        /// from one call is the same object the next call passes to GetData.
        /// </summary>
        DataAccess oData = new DataAccess();
        System.Data.DataSet dsPerExt = new System.Data.DataSet();

        //Propiedades de los campos


        public string BasedeDatos
        {
            get { return m_BasedeDatos; }
            set { m_BasedeDatos = value; }
        }

        public int Id_PersonaRecibo
        {
            get { return m_Id_PersonaRecibo; }
            set { m_Id_PersonaRecibo = value; }
        }
        public int Id_PersonaUsuario
        {
            get { return m_Id_PersonaUsuario; }
            set { m_Id_PersonaUsuario = value; }
        }

        public int Id_TipoPersonal
        {
            get { return m_Id_TipoPersonal; }
            set { m_Id_TipoPersonal = value; }
        }
        public int ID_Proceso
        {
            get { return m_ID_Proceso; }
            set { m_ID_Proceso = value; }
        }
        public int ID_Entidad
        {
            get { return m_ID_Entidad; }
            set { m_ID_Entidad = value; }
        }
        public int PerR_Piezas
        {
            get { return m_PerR_Piezas; }
            set { m_PerR_Piezas = value; }
        }

        public int PerR_NoPersonas
        {
            get { return m_PerR_NoPersonas; }
            set { m_PerR_NoPersonas = value; }
        }

        public int PerR_Cantidad
        {
            get { return m_PerR_Cantidad; }
            set { m_PerR_Cantidad = value; }
        }

        public DateTime per_FechaRegistro
        {
            get { return m_per_FechaRegistro; }
            set { m_per_FechaRegistro = value; }
        }

        public int perR_PersonalAsignada
        {
            get { return m_perR_PersonalAsignada; }
            set { m_perR_PersonalAsignada = value; }
        }

        public string Error_PersonaExterna
        {
            get { return m_Error_PersonaExterna; }
            set { m_Error_PersonaExterna = value; }
        }

        public string Busqueda
        {
            get { return m_Busqueda; }
            set { m_Busqueda = value; }
        }

        
        //Método de grabado
        public bool Guardar()
        {
            // Arguments are positional and in this exact order, and unset ints go as -1. Result
            // stays false unless the first row's Error column parses to 0.
            bool Result = false;

            oData.DataBase = BasedeDatos;    
            oData.Sentencia = "exec sp_MELVIFEN_Medicion_PersonaExterna " +
                                    this.Id_PersonaRecibo.ToString() + "," +
                                    this.Id_PersonaUsuario.ToString() + "," +
                                    this.Id_TipoPersonal.ToString() + "," +
                                    this.ID_Proceso + "," +
                                    this.ID_Entidad + ","+
                                    this.PerR_Piezas + ","+
                                    this.PerR_NoPersonas + "," +
                                    this.PerR_Cantidad + ","+
                                    this.perR_PersonalAsignada
                                    ;

            // There is no try block here, so if no table or row comes back, or Error is not
            // numeric, the indexer or int.Parse throws to the caller.
            oData.GetData(ref dsPerExt);

            if (int.Parse(dsPerExt.Tables[0].Rows[0]["Error"].ToString()) == 0)
            {
                // Only when the caller passed 0 is the procedure's Id_PersonaRecibo copied back.
                // With -1 or an existing id, the property keeps the value the caller gave.
                if (Id_PersonaRecibo == 0)
                    Id_PersonaRecibo = int.Parse(dsPerExt.Tables[0].Rows[0]["Id_PersonaRecibo"].ToString());
                Result = true;
            }
               
            else
                Error_PersonaExterna = dsPerExt.Tables[0].Rows[0]["Descripcion"].ToString();
    
            return Result;
        }

        //Método de consulta
        public System.Data.DataSet Consulta()
        {
            // Busqueda is sent as a quoted literal with each single quote doubled, so ab'c becomes
            // 'ab''c', and null becomes ''. On an exception the message is stored and the DataSet
            // is still returned with whatever it held before.
            try
            {
                oData.DataBase = BasedeDatos;    
                //Asigna la sentencia de SQL
                oData.Sentencia = "Exec sp_MELVIFEN_Medicion_PersonaExternaConsulta " +
                                  this.ID_Entidad.ToString() +          "," +
                                  this.Id_PersonaRecibo.ToString() +    ",'" +
                                  (this.Busqueda ?? "").Replace("'", "''") + "'," +
                                  this.ID_Proceso.ToString();
                //Obtiene el DataSet con datos              
                oData.GetData(ref dsPerExt);
            }
            catch (Exception ex)
            {
                Error_PersonaExterna = ex.Message;
            }
            //Devuelve el DataSet
            return dsPerExt;
        }
        /// <summary>
        /// Unlike Consulta, this method trims Busqueda without a null check, so a null Busqueda
        /// throws. The ID_Entidad parameter hides the property of the same name, so the argument,
        /// not the property, is what gets sent.
        /// </summary>
        public System.Data.DataSet ObtieneConteoxTicket(int iConsulta, int ID_Entidad)
        {
            oData.DataBase = BasedeDatos;    
            oData.Sentencia = "exec ObtieneCantidadxTicket '" +
                              this.Busqueda.Trim().Replace("'", "''") + "'," +
                              iConsulta.ToString() + "," + ID_Entidad.ToString();
            oData.GetData(ref dsPerExt);
            return dsPerExt;
        }
    }
}
