/*
 * Builds and runs stored-procedure calls and one query over product data, returning a DataSet from
 * each call. clsMELVIFEN_Cat_Producto inherits from clsMELVIFEN_ClaseBase, and each of its methods
 * follows the same steps: it sets the inherited Sentencia, adds parameters with ParamAdd, then
 * returns what GeneraSet yields. The other three classes (product-warehouse links, product codes
 * and product behaviors) each own a DataAccess. They copy BasedeDatos into it, write the full EXEC
 * text by concatenating their property values, and fill a DataSet kept in a field through GetData.
 * In every class the caller sets properties first and then calls a method, and the object keeps
 * those values between calls.
 */
using System;

namespace MELVIFEN.wmsClases
{
	/// <summary>
	/// Carries one product's values as properties for the stored procedures below. Database name,
	/// statement text and parameter handling come from clsMELVIFEN_ClaseBase.
	/// </summary>
	public class clsMELVIFEN_Cat_Producto : clsMELVIFEN_ClaseBase
	{
		/// <summary>
		/// Chains to the string constructor with an empty database name; callers can set it
		/// afterwards through BasedeDatos.
		/// </summary>
		public clsMELVIFEN_Cat_Producto():this("")
		{
			
		}

		/// <summary>
		/// Hands the database name to the base class, which holds it as BaseDeDatos.
		/// </summary>
		public clsMELVIFEN_Cat_Producto(string _BaseDeDatos):base(_BaseDeDatos)
		{
		}

		#region Propiedades

		#region Propiedades MELVIFEN_PRODUCTO
		/// <summary>
		/// Backing fields for the catalog properties. The numeric and date fields start at their
		/// defaults (0, 0m, DateTime.MinValue) and the strings start as null until a caller assigns
		/// them.
		/// </summary>
		private int _ID_Producto;
		private int _ID_ProductoFamilia;
		private int _ID_Fabricante;
		private string _ID_Pais;
		private int _ID_ProductoTipo;
        private int _ID_ProductoNegocio;
        private int _ID_Marca;
        private int _ID_UnidadMedida;        
        private int _ID_PersonaUsuario;
        private int _ID_EntidadNegocio;
        private int _ID_EntidadNegocioDireccion;
        private int _ID_Prd_Presentacion;
		private int _ID_ProductoComportamiento;
		
		private string _Prd_ClaveProducto;
		private string _Prd_ClaveProducto2;
		private string _Prd_Descripcion;
		private decimal _Prd_ContenidoPorUnidad;
		private string _Prd_Color;
		private decimal _Prd_PesoNeto;
		private decimal _Prd_PesoBruto;
		private string _Prd_Coleccion;
		private string _Prd_SubColeccion;
		private string _Prd_Grupo;
		private string _Prd_SubGrupo;
		private string _Prd_Temporada;
		private string _Prd_Modelo;
		private string _Prd_Alto;
		private string _Prd_Largo;
		private string _Prd_Ancho;
		private decimal _Prd_ContenidoPorPallet;
		private string _Prd_UPC;
		private string _Prd_UPCUnidad;
		private decimal _Prd_ContenidoPorCaja;
		private decimal _Prd_CostoUnitario;
		private int _ID_MaterialPeligroso;
		private DateTime _Prd_Festringegistro;

        private string _Tipo;

        

		#endregion
        private string _id_incidencia;
        
        //--------27-03-2007
        private int _Prd_ExistenciaMaxima;
        private int _Prd_ExistenciaMinima;
        private int _Prd_CantidadMaximaLote;

        private string _Opt_Clave;

        /// <summary>
        /// These two values are read only by Producto_Disponible.
        /// </summary>
        private int _ID_ProductoFamiliaConsultaDetalle;
        private int _ID_ProcedimientoDistribucion;
        #region PROPIEDADES

        private string _prd_EAN;
        private string _prd_Talla;
        #endregion
		#endregion

		#region Asignacion
		public int ID_Producto
		{
			set{ _ID_Producto=value;}
			get{ return _ID_Producto;}
		}
		public int ID_ProductoFamilia
		{
			set{_ID_ProductoFamilia=value;}
			get{return _ID_ProductoFamilia;}
		}
		public int ID_Fabricante
		{
			set{_ID_Fabricante=value;}
			get{return _ID_Fabricante;}
		}
		public string ID_Pais
		{
			set{_ID_Pais=value;}
			get{return _ID_Pais;}
		}
		public int ID_ProductoTipo
		{
			set{_ID_ProductoTipo = value;}
			get{return _ID_ProductoTipo;}
		}
        public int ID_ProductoNegocio
        {
            set {_ID_ProductoNegocio = value;}
            get {return _ID_ProductoNegocio;}

        }
		public int ID_Marca
		{
			set{_ID_Marca = value;}
			get{return _ID_Marca;}
		}
		public int ID_UnidadMedida
		{
			set{_ID_UnidadMedida = value;}
			get{return _ID_UnidadMedida;}
		}
		public int ID_PersonaUsuario
		{
			set{_ID_PersonaUsuario = value;}
			get{return _ID_PersonaUsuario;}
		}

		public int ID_EntidadNegocio
		{
			set{_ID_EntidadNegocio = value;}
			get{return _ID_EntidadNegocio;}
		}

        public int ID_EntidadNegocioDireccion
        {
            set { _ID_EntidadNegocioDireccion = value; }
            get { return _ID_EntidadNegocioDireccion; }
        }

		public int ID_Prd_Presentacion
		{
			set{_ID_Prd_Presentacion = value;}
			get{return _ID_Prd_Presentacion;}
		}
		public int ID_ProductoComportamiento
		{
			set{_ID_ProductoComportamiento = value;}
			get{return _ID_ProductoComportamiento;}
		}
		public string Prd_ClaveProducto 
		{
			set{_Prd_ClaveProducto = value;}
			get{return _Prd_ClaveProducto;}
		}
		public string Prd_ClaveProducto2 
		{
			set{_Prd_ClaveProducto2 = value;}
			get{return _Prd_ClaveProducto2;}
		}
		public string Prd_Descripcion
		{
			set{_Prd_Descripcion = value;}
			get{return _Prd_Descripcion;}
		}
		public decimal Prd_ContenidoPorUnidad
		{
			set{_Prd_ContenidoPorUnidad = value;}
			get{return _Prd_ContenidoPorUnidad;}
		}
		public string Prd_Color
		{
			set{_Prd_Color = value;}
			get{return _Prd_Color;}
		}
		public decimal Prd_PesoNeto
		{
			set{_Prd_PesoNeto = value;}
			get{return _Prd_PesoNeto;}
		}
		public decimal Prd_PesoBruto
		{
			set{_Prd_PesoBruto = value;}
			get{return _Prd_PesoBruto;}
		}
		public string Prd_Coleccion
		{
			set{_Prd_Coleccion = value;}
			get{return _Prd_Coleccion;}
		}
		public string Prd_SubColeccion
		{
			set{_Prd_SubColeccion = value;}
			get{return _Prd_SubColeccion;}
		}
		public string Prd_Grupo
		{
			set{_Prd_Grupo = value;}
			get{return _Prd_Grupo;}
		}
		public string Prd_SubGrupo
		{
			set{_Prd_SubGrupo = value;}
			get{return _Prd_SubGrupo;}
		}
		public string Prd_Temporada
		{
			set{_Prd_Temporada = value;}
			get{return _Prd_Temporada;}
		}
		public string Prd_Modelo
		{
			set{_Prd_Modelo = value;}
			get{return _Prd_Modelo;}
		}
		public string Prd_Alto
		{
			set{_Prd_Alto = value;}
			get{return _Prd_Alto;}
		}
		public string Prd_Largo
		{
			set{_Prd_Largo = value;}
			get{return _Prd_Largo;}
		}
		public string Prd_Ancho
		{
			set{_Prd_Ancho = value;}
			get{return _Prd_Ancho;}
		}
		public decimal Prd_ContenidoPorPallet
		{
			set{_Prd_ContenidoPorPallet = value;}
			get{return _Prd_ContenidoPorPallet;}
		}
		public string Prd_UPC
		{
			set{_Prd_UPC = value;}
			get{return _Prd_UPC;}
		}
		public string Prd_UPCUnidad
		{
			set{_Prd_UPCUnidad = value;}
			get{return _Prd_UPCUnidad;}
		}
		public decimal Prd_ContenidoPorCaja
		{
			set{_Prd_ContenidoPorCaja = value;}
			get{return _Prd_ContenidoPorCaja;}
		}
		public decimal Prd_CostoUnitario
		{
			set{_Prd_CostoUnitario = value;}
			get{return _Prd_CostoUnitario;}
		}
		public int ID_MaterialPeligroso
		{
			set{_ID_MaterialPeligroso = value;}
			get{return _ID_MaterialPeligroso;}
		}
		public DateTime Prd_Festringegistro
		{
			set{_Prd_Festringegistro = value;}
			get{return _Prd_Festringegistro;}
		}
        public string Tipo 
        {
            get { return _Tipo; }
            set { _Tipo = value; }
        }
        /// <summary>
        /// Reads and writes the inherited BaseDeDatos, matching the BasedeDatos property that the
        /// other classes in this file expose.
        /// </summary>
        public string BasedeDatos
        {
            get { return BaseDeDatos; }
            set { BaseDeDatos = value; }
        }
        
        /// <summary>
        /// Lower-case name kept as is. BuscaProducto may overwrite it with "" when it is null.
        /// </summary>
        public string id_incidencia
        {
            get { return _id_incidencia; }
            set { _id_incidencia = value; }
        }
        
        //----- 27-03-2007
        public int Prd_ExistenciaMaxima
        {
            get { return _Prd_ExistenciaMaxima; }
            set { _Prd_ExistenciaMaxima = value; }
        }
        public int Prd_ExistenciaMinima
        {
            get { return _Prd_ExistenciaMinima; }
            set { _Prd_ExistenciaMinima = value; }
        }
        public int Prd_CantidadMaximaLote
        {
            get { return _Prd_CantidadMaximaLote; }
            set { _Prd_CantidadMaximaLote = value; }
        }

        public string Opt_Clave 
        {
            get { return _Opt_Clave; }
            set { _Opt_Clave = value; }
        }
        public int ID_ProductoFamiliaConsultaDetalle
        {
            get { return _ID_ProductoFamiliaConsultaDetalle; }
            set { _ID_ProductoFamiliaConsultaDetalle = value; }
        }
        public int ID_ProcedimientoDistribucion
        {
            get { return _ID_ProcedimientoDistribucion; }
            set { _ID_ProcedimientoDistribucion = value; }
        }
        public string prd_EAN
        {
            get { return _prd_EAN; }
            set { _prd_EAN = value; }
        }
        public string prd_Talla
        {
            get { return _prd_Talla; }
            set { _prd_Talla = value; }
        }
		#endregion

        #region Metodos Con tuplas

        public System.Data.DataSet BuscaProducto()
        {
            // Replaces null with "" so @ticket receives an empty string rather than a null value.
            // The property itself is changed, so the object keeps "" afterwards.
            if (id_incidencia == null)
            {
                id_incidencia = "";
            }

            // Blank or whitespace Tipo defaults to "0". For example, "  " trims to "" and becomes
            // "0". The change persists, so a later CargaProducto or GuardaProducto on the same
            // object sends "0" as @OptWeb.
            if (Tipo == null || Tipo.Trim() == "")
            {
                Tipo = "0";
            }




            // The order is the same in every method here: set Sentencia first, then add the
            // parameters, then call GeneraSet last.
            Sentencia = "EXEC sp_MELVIFEN_ConsultaProducto ";
            // Calls with only a name leave the value to ParamAdd. Calls with two arguments pass
            // the value explicitly, which is how the defaulted Tipo and id_incidencia reach @Tipo
            // and @ticket.
            ParamAdd("@Prd_ClaveProducto");
            ParamAdd("@Tipo", Tipo);
            ParamAdd("@ticket", id_incidencia);
            ParamAdd("@ID_ProductoNegocio");
            return GeneraSet();
        }

        //Carga Producto con jerarquias
        public System.Data.DataSet CargaProductoCab()
        {
            // Same procedure as CargaComboProducto, but without @ID_ProductoFamilia or @Tipo.
            Sentencia = "EXEC sp_MELVIFEN_ProductoCab ";
            ParamAdd("@Prd_ClaveProducto");
            ParamAdd("@Prd_Descripcion");

            return GeneraSet();
        }

        public System.Data.DataSet MuestraSuministros(int Opcion) 
        {
            // The search text comes from Prd_ClaveProducto and the option number from the
            // argument, so set the product key before calling.
            Sentencia = "EXEC sp_MELVIFEN_MuestraSuministros ";
            ParamAdd("@Opcion", Opcion);
            ParamAdd("@Busqueda",Prd_ClaveProducto );

            return GeneraSet();

        
        }

        //Consulta Producto
        public System.Data.DataSet CargaProducto()
        {
            // Same procedure that GuardaProducto calls; here only @OptWeb and @ID_Producto are
            // sent. Tipo is not defaulted in this method, so a null Tipo goes to ParamAdd
            // unchanged.
            Sentencia = "EXEC sp_MELVIFEN_Producto ";
            ParamAdd("@OptWeb", Tipo );
                ParamAdd("@ID_Producto");

            return GeneraSet();
        }

        public System.Data.DataSet Producto_Disponible()
        {
            // Filters on product key, family detail, user, distribution procedure, business entity
            // and its address. All of them are added by name only.
            Sentencia = "EXEC sp_MELVIFEN_Producto_Disponible ";

            ParamAdd("@Prd_ClaveProducto");
            ParamAdd("@ID_ProductoFamiliaConsultaDetalle");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_ProcedimientoDistribucion");
            
            ParamAdd("@ID_EntidadNegocio");
            ParamAdd("@ID_EntidadNegocioDireccion");
            
            return GeneraSet();
        }

        public System.Data.DataSet CargaComboProducto()
        {
            // Same procedure as CargaProductoCab, adding the family filter and a fixed @Tipo of 1
            // whatever the Tipo property holds.
            Sentencia = "EXEC sp_MELVIFEN_ProductoCab ";
            ParamAdd("@Prd_ClaveProducto");
            ParamAdd("@Prd_Descripcion");
            ParamAdd("@ID_ProductoFamilia");
            ParamAdd("@Tipo", 1);

            return GeneraSet();
        }

        public System.Data.DataSet GuardaProducto()
        {
            // Sends every product field to sp_MELVIFEN_Producto. @OptWeb, taken from Tipo, is the
            // value that separates this call from CargaProducto, which uses the same procedure.
            Sentencia = "EXEC sp_MELVIFEN_Producto ";
            ParamAdd("@OptWeb", Tipo);
            ParamAdd("@ID_Producto");
            ParamAdd("@ID_ProductoFamilia");
            ParamAdd("@ID_Fabricante");
            ParamAdd("@ID_Pais");
            ParamAdd("@ID_ProductoTipo");
            ParamAdd("@ID_Marca");
            ParamAdd("@ID_UnidadMedida");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_EntidadNegocio");
            // The parameter name differs from the property name, so the value is supplied
            // explicitly from ID_Prd_Presentacion.
            ParamAdd("@ID_ProductoPresentacion", ID_Prd_Presentacion);
            ParamAdd("@Prd_ClaveProducto");
            ParamAdd("@Prd_ClaveProducto2");
            ParamAdd("@Prd_Descripcion");
            ParamAdd("@Prd_ContenidoPorUnidad");
            ParamAdd("@Prd_Color");
            ParamAdd("@Prd_PesoNeto");
            ParamAdd("@Prd_PesoBruto");
            ParamAdd("@Prd_Coleccion");
            ParamAdd("@Prd_SubColeccion");
            ParamAdd("@Prd_Grupo");
            ParamAdd("@Prd_SubGrupo");
            ParamAdd("@Prd_Temporada");
            ParamAdd("@Prd_Modelo");
            ParamAdd("@Prd_Alto");
            ParamAdd("@Prd_Largo");
            ParamAdd("@Prd_Ancho");
            ParamAdd("@Prd_ContenidoPorPallet");
            ParamAdd("@Prd_UPC");
            ParamAdd("@ID_ProductoComportamiento");
            ParamAdd("@Prd_UPCUnidad");
            ParamAdd("@Prd_ContenidoPorCaja");
            ParamAdd("@Prd_CostoUnitario");
            ParamAdd("@ID_MaterialPeligroso");

            //----27-03-2007
            ParamAdd("@Prd_CantidadMaximaLote");
            // The parameter names drop the Prd_ prefix, so both stock limits are passed with
            // explicit values.
            ParamAdd("@ExistenciaMinima", Prd_ExistenciaMinima);
            ParamAdd("@ExistenciaMaxima", Prd_ExistenciaMaxima);
            ParamAdd("@prd_EAN");
            ParamAdd("@prd_Talla");
            // @ID_ProductoNegocio is added only for positive values. With 0 (the field default) or
            // a negative value, the parameter is left out of the call entirely.
            if (ID_ProductoNegocio>0)
            {
                ParamAdd("@ID_ProductoNegocio");
            }
            return GeneraSet();
        }

        public System.Data.DataSet CargaColeccion()
        {


            // A plain query with no parameters. It returns one row per Prd_Coleccion group, with
            // trailing spaces trimmed, ordered by the trimmed value.
            Sentencia = "SELECT RTRIM(Prd_Coleccion)Prd_Coleccion FROM MELVIFEN_Producto " +
                " GROUP BY Prd_Coleccion "+
                "ORDER BY RTRIM(Prd_Coleccion)";
            
                return GeneraSet();
        }

        public System.Data.DataSet CargaComponentesTarima() 
        {
            // Only Opt_Clave is sent, so set it before calling.
            Sentencia = "EXEC sp_MELVIFEN_ProductoTarima ";
            ParamAdd("@Opt_Clave" );
            return GeneraSet();
        }

        #endregion
    }

    /// <summary>
    /// Stand-alone class, not derived from the base. It runs sp_MELVIFEN_ProductoAlmacen through
    /// its own DataAccess, with an operation code picked by each method.
    /// </summary>
    public class clsMELVIFEN_Cat_ProductoAlmacen
    {
        private DataAccess loData = new DataAccess();
        /// <summary>
        /// One DataSet instance per object. Each of the three methods passes it to GetData and
        /// returns that same instance.
        /// </summary>
        System.Data.DataSet ldsCatProductoAlmacen = new System.Data.DataSet();

        private int ID_Producto;
        private int Id_Almacen;
        private int ID_PersonaUsuario;
        private int ID_ProductoAlmacen;
        /// <summary>
        /// Backs BasedeDatos. It is copied into loData.DataBase at the start of every call, so a
        /// change takes effect on the next call.
        /// </summary>
        private string DataBase;

        /// <summary>
        /// Metodo que obtiene la asociacion del producto a un almacen
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ConsultaAlmacenProducto()
        {
            loData.DataBase = BasedeDatos;
            // Tipo=0 with @ID_Estatus=0 is the lookup. Integers are inserted as text; for
            // instance, IDProductoAlmacen 0, IDProducto 15, IDAlmacen 3 and IDPersonaUsuario 7
            // give "@ID_ProductoAlmacen = 0,@ID_Producto = 15,@ID_Almacen = 3,@ID_Estatus =
            // 0,@ID_PersonaUsuario = 7".
            loData.Sentencia = "exec sp_MELVIFEN_ProductoAlmacen @Tipo=0,@ID_ProductoAlmacen = " + this.IDProductoAlmacen + ",@ID_Producto = " + this.IDProducto + ",@ID_Almacen = " + this.IDAlmacen + ",@ID_Estatus = 0,@ID_PersonaUsuario = " + this.IDPersonaUsuario;
            loData.GetData(ref ldsCatProductoAlmacen);

            return ldsCatProductoAlmacen;
        }

        /// <summary>
        /// Metodo para guardar la asociacion del producto a un almacen
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet GuardaAlmacenProducto()
        {
            loData.DataBase = BasedeDatos;
            // Same text as the lookup, with @Tipo=1 and @ID_Estatus=1.
            loData.Sentencia = "exec sp_MELVIFEN_ProductoAlmacen @Tipo=1,@ID_ProductoAlmacen = " + this.IDProductoAlmacen + ",@ID_Producto = " + this.IDProducto + ",@ID_Almacen = " + this.IDAlmacen + ",@ID_Estatus = 1,@ID_PersonaUsuario = " + this.IDPersonaUsuario;
            loData.GetData(ref ldsCatProductoAlmacen);

            return ldsCatProductoAlmacen;
        }

        /// <summary>
        /// Metodo para la inactivacion de la asociacion del producto a un almacen
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet InactivaAlmacenProducto()
        {
            loData.DataBase = BasedeDatos;
            // Same text again, with @Tipo=2 and @ID_Estatus=2. The three methods differ only in
            // these two literals.
            loData.Sentencia = "exec sp_MELVIFEN_ProductoAlmacen @Tipo=2,@ID_ProductoAlmacen = " + this.IDProductoAlmacen + ",@ID_Producto = " + this.IDProducto + ",@ID_Almacen = " + this.IDAlmacen + ",@ID_Estatus = 2,@ID_PersonaUsuario = " + this.IDPersonaUsuario;
            loData.GetData(ref ldsCatProductoAlmacen);

            return ldsCatProductoAlmacen;
        }

        #region Propiedades

        public int IDProductoAlmacen
        {
            set { ID_ProductoAlmacen = value; }
            get { return ID_ProductoAlmacen; }
        }

        public int IDProducto
        {
            set { ID_Producto = value; }
            get { return ID_Producto; }
        }

        public int IDAlmacen
        {
            set { Id_Almacen = value; }
            get { return Id_Almacen; }
        }

        public int IDPersonaUsuario
        {
            set { ID_PersonaUsuario = value; }
            get { return ID_PersonaUsuario; }
        }

        public string BasedeDatos
        {
            set { DataBase = value; }
            get { return DataBase; }
        }

        #endregion
    }

    /// <summary>
    /// Reads and saves product code rows through sp_MELVIFEN_ProductoCodigo, writing the EXEC text
    /// from its properties.
    /// </summary>
    public class clsMELVIFEN_Cat_ProductoCodigo
    {

        #region Propiedades

        private int lIID_ProductoCodigo;
        private int lIID_Producto;
        private int lIID_Almacen;
        private int lIID_EntidadNegocioGrupo;
        private int LIID_Estatus;
        private int lIID_ValorGrupo;
        private int lIID_PersonaUsuario;
        private int lITipo;

        /// <summary>
        /// String fields start as "" rather than null. GuardaPrdCodigo calls Trim on five of them,
        /// so a null assigned to any of those five would throw.
        /// </summary>
        private string lSt_Prcd_Descripcion = "";
        private string lSt_Prcd_EAN = "";
        private string lSt_Prcd_SKU = "";
        private string lSt_DataBase = "";
        private string lSt_Prcd_PrefijoSerie = "";
        private string lSt_Prcd_PrefijoSerieKit = "";
        private string lSt_Prcd_PrefijoSerieFabrica = "";

        //CLASES A UTILIZAR

        private System.Data.DataSet ds = new System.Data.DataSet();
        private DataAccess loData = new DataAccess();

        public int Tipo
        {
            set { lITipo = value; }
            get { return lITipo; }
        }
        public int ID_ProductoCodigo
        {
            set { lIID_ProductoCodigo = value; }
            get { return lIID_ProductoCodigo; }
        }
        public int ID_Producto
        {
            set { lIID_Producto = value; }
            get { return lIID_Producto; }
        }
        public int ID_Almacen
        {
            set { lIID_Almacen = value; }
            get { return lIID_Almacen; }
        }
        public int ID_Estatus
        {
            set { LIID_Estatus = value; }
            get { return LIID_Estatus; }
        }
        public int ID_EntidadNegocioGrupo
        {
            set { lIID_EntidadNegocioGrupo = value; }
            get { return lIID_EntidadNegocioGrupo; }
        }
        public int ID_ValorGrupo
        {
            set { lIID_ValorGrupo = value; }
            get { return lIID_ValorGrupo; }
        }
        public int ID_PersonaUsuario
        {
            set { lIID_PersonaUsuario = value; }
            get { return lIID_PersonaUsuario; }
        }
        public string Prcd_Descripcion
        {
            set { lSt_Prcd_Descripcion = value; }
            get { return lSt_Prcd_Descripcion; }
        }
        public string Prcd_EAN
        {
            set { lSt_Prcd_EAN = value; }
            get { return lSt_Prcd_EAN; }
        }
        public string Prcd_SKU
        {
            set { lSt_Prcd_SKU = value; }
            get { return lSt_Prcd_SKU; }
        }
        public string Prcd_PrefijoSerie
        {
            set { lSt_Prcd_PrefijoSerie = value; }
            get { return lSt_Prcd_PrefijoSerie; }
        }
        public string Prcd_PrefijoSerieKit
        {
            set { lSt_Prcd_PrefijoSerieKit = value; }
            get { return lSt_Prcd_PrefijoSerieKit; }
        }
        public string Prcd_PrefijoSerieFabrica
        {
            set { lSt_Prcd_PrefijoSerieFabrica = value; }
            get { return lSt_Prcd_PrefijoSerieFabrica; }
        }
        public string BasedeDatos
        {
            set { lSt_DataBase = value; }
            get { return lSt_DataBase; }
        }
        #endregion

        #region Constructores
        public clsMELVIFEN_Cat_ProductoCodigo()
        {
        }
        #endregion

        #region Metodos

        public System.Data.DataSet CargaPrdCodigo()
        {
            loData.DataBase = BasedeDatos;
            // Sends only the code id, description and Tipo. The description is not trimmed; null
            // becomes "", and each single quote is doubled so the text stays within its quoted
            // literal (O'Neil becomes 'O''Neil').
            loData.Sentencia = "execute sp_MELVIFEN_ProductoCodigo @ID_ProductoCodigo = " + ID_ProductoCodigo + ",@Prcd_Descripcion = '" + (this.Prcd_Descripcion ?? "").Replace("'", "''") + "',@Tipo = " + this.Tipo;
            loData.GetData(ref ds);
            return ds;
        }

        public System.Data.DataSet GuardaPrdCodigo()
        {
            loData.DataBase = BasedeDatos;
            // Descripcion, EAN, SKU, PrefijoSerie and PrefijoSerieKit are trimmed and need to be
            // non-null. PrefijoSerieFabrica alone falls back to "" on null and is not trimmed.
            // Every text value has its quotes doubled, and integers are inserted as plain digits.
            loData.Sentencia = "EXEC sp_MELVIFEN_ProductoCodigo @ID_ProductoCodigo = " + this.ID_ProductoCodigo + ",@ID_Producto = " + this.ID_Producto + ",@ID_Almacen = " + this.ID_Almacen + ",@ID_EntidadNegocioGrupo = " + this.ID_EntidadNegocioGrupo + ",@ID_ValorGrupo = " + this.ID_ValorGrupo + ",@ID_Estatus = " + this.ID_Estatus + ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario + ",@Prcd_Descripcion = '" + this.Prcd_Descripcion.Trim().Replace("'", "''") + "',@Prcd_EAN = '" + this.Prcd_EAN.Trim().Replace("'", "''") + "',@Prcd_SKU = '" + this.Prcd_SKU.Trim().Replace("'", "''") + "',@Prcd_PrefijoSerie = '" + this.Prcd_PrefijoSerie.Trim().Replace("'", "''") + "',@Prcd_PrefijoSerieKit = '" + this.Prcd_PrefijoSerieKit.Trim().Replace("'", "''") + "',@Prcd_PrefijoSerieFabrica = '" + (this.Prcd_PrefijoSerieFabrica ?? "").Replace("'", "''") + "',@Tipo = " + this.Tipo;
            loData.GetData(ref ds);
            return ds;
        }

        #endregion
    }

    /// <summary>
    /// Looks up product behaviors through sp_MELVIFEN_ConsultaCatProductoComportamiento using
    /// positional arguments.
    /// </summary>
    public class clsMELVIFEN_Cat_ProductoComportamiento 
    {
        #region . Propiedades .
            private DataAccess loData = new DataAccess();
            /// <summary>
            /// Filled by GetData and returned by both methods. It is the same instance on every
            /// call.
            /// </summary>
            private System.Data.DataSet dsProducto = new System.Data.DataSet();
            private int lI_ID_ProductoComportamiento;
            private string lSt_Pcc_Descripcion;  
            private int lI_ID_PersonaUsuario;
            private int lI_TipoBusqueda;
            private string lSt_BasedeDatos;

            public int ID_ProductoComportamiento
            {
                set { lI_ID_ProductoComportamiento = value; }
                get { return lI_ID_ProductoComportamiento; }
            }
            public string Pcc_Descripcion
            {
                set { lSt_Pcc_Descripcion = value; }
                get { return lSt_Pcc_Descripcion; }
            }      
            public int ID_PersonaUsuario
            {
                set { lI_ID_PersonaUsuario = value; }
                get { return lI_ID_PersonaUsuario; }
            }
            public int TipoBusqueda
            {
                set { lI_TipoBusqueda = value; }
                get { return lI_TipoBusqueda; }
            }
            public string BasedeDatos
            {
                set { lSt_BasedeDatos = value; }
                get { return lSt_BasedeDatos; }
            }
        #endregion

        //Metodos
        #region .Metodos con DataSet.
            public System.Data.DataSet CargaProductoComportamiento()
            {
                loData.DataBase = BasedeDatos;
                // Arguments are positional with no names, so their order (id, quoted description,
                // user, search type) must follow the procedure's parameter order. There is no EXEC
                // keyword, which T-SQL accepts only when the call opens the batch.
                loData.Sentencia = "sp_MELVIFEN_ConsultaCatProductoComportamiento " +
                                    ID_ProductoComportamiento.ToString().Trim() + ",'" +
                                    (Pcc_Descripcion ?? "").Trim().Replace("'", "''") + "'," +
                                    ID_PersonaUsuario.ToString().Trim() + "," +
                                    TipoBusqueda.ToString().Trim();

                loData.GetData(ref dsProducto);
                return dsProducto;
            }

            public System.Data.DataSet CargaCombo()
            {
                loData.DataBase = BasedeDatos;
                // Same text as CargaProductoComportamiento, except the last argument is fixed at 1
                // and TipoBusqueda is ignored. For example, id 4, description " Frío " and user 7
                // give "4,'Frío',7,1".
                loData.Sentencia = "sp_MELVIFEN_ConsultaCatProductoComportamiento " +
                                    ID_ProductoComportamiento.ToString().Trim() + ",'" +
                                    (Pcc_Descripcion ?? "").Trim().Replace("'", "''") + "'," +
                                    ID_PersonaUsuario.ToString().Trim() + ",1";

                loData.GetData(ref dsProducto);
                return dsProducto;
            }
            #endregion




    }
}
