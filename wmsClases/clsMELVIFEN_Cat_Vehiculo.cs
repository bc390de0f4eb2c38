/*
 * Holds one vehicle record in properties and turns them into stored-procedure calls that the base
 * class runs. Each method assigns the inherited Sentencia and then calls either GeneraSet, which
 * returns a DataSet, or, in GuardaVehiculo, ExecConResultadoStd, which returns a boolean. The
 * lookups key on ID_Vehicuo, ID_VehiculoTipo, a fixed trailer flag or vit_descripcion, while
 * GuardaVehiculo sends almost every property at once, so the properties must be filled before a
 * method is called. GuardaTipoCarga sends the hazardous-material value with the vehicle and user
 * IDs and returns a DataSet.
 */
using System;
using System.Web;


/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_Vehiculo
/// </summary>
public class clsMELVIFEN_Cat_Vehiculo :clsMELVIFEN_ClaseBase
{
    private int lIID_Vehicuo;
    private int lIID_PersonaUsuario;
    /// <summary>
    /// GuardaVehiculo sends these integers unquoted, so an unset one goes as 0 rather than NULL.
    /// </summary>
    private int lIVit_NumeroCilindros;
    private int lIID_VehiculoTipo;
    private int lIID_Estado;

    /// <summary>
    /// Every text field below starts as null. GuardaVehiculo trims each one without a null check,
    /// so each must hold a value, even an empty string, or building the statement throws
    /// NullReferenceException.
    /// </summary>
    private string lStVit_Placas;
    private string lStVit_SubMarca;
    private string lStVit_Año;
    private string lStVit_color;
    private string lStVit_Observaciones;
    private string lStVit_NumeroSerie;
    private string lStVit_NumeroMotor;
    private string lStVit_Kilometraje;
    private string lStVit_Marca;
    private string lStVit_Combustible;
    private string lStVit_Carga;
    private string lStVit_Status;
    private string lStVit_TipoPlacas;
    private string lStVit_Modelo;
    private string lStVit_VECO;
    private string lSt_DataBase;

    /// <summary>
    /// No statement this class builds sends the registration date.
    /// </summary>
    private DateTime lDtVit_FechaRegistro;
    

    private string LSVit_RevistaVehicular;
    private string LSVit_PolizaSeguro;
    private string LSVit_PerZonaCentro;
    /// <summary>
    /// These dates stay at DateTime.MinValue until they are set, and GuardaVehiculo sends MinValue
    /// as NULL instead of a date literal.
    /// </summary>
    private DateTime LSVit_FechaVenTarjetaCirculacion;
    private DateTime LSVit_Veri1SemIn;
    private DateTime LSVit_Veri1SemFin;
    private DateTime LSVit_Veri2SemIn;
    private DateTime LSVit_Veri2SemFin;

    /// <summary>
    /// The value is held as a string; GuardaTipoCarga sends it quoted, or as NULL when it is null
    /// or blank.
    /// </summary>
    private string LIID_MaterialPeligroso;

    private float lFlVit_CapacidadLts;
    /// <summary>
    /// This is the only string field with a starting value, so GuardaVehiculo can trim it even when
    /// it was never assigned.
    /// </summary>
    private string lStvit_descripcion = "";

    /// <summary>
    /// Unlike the other text fields, this one may be null or blank; GuardaVehiculo then sends it as
    /// NULL.
    /// </summary>
    private string lStVit_NumeroTarjetaIAVE;
 

    private bool lBVit_Remolcable;
    private bool lBVit_PuedeRemolcar;

    private int lIID_PersonaOperador;
   

    /// <summary>
    /// Key of the vehicle for the single-vehicle load, the operator lookup, the save and the
    /// load-type call.
    /// </summary>
    public int ID_Vehicuo
    {
        get { return lIID_Vehicuo; }
        set { lIID_Vehicuo = value; }
    }
    public int ID_VehiculoTipo
    {
        get { return lIID_VehiculoTipo; }
        set { lIID_VehiculoTipo = value; }
    }

    public int ID_PersonaUsuario
    {
        set { lIID_PersonaUsuario = value; }
        get { return lIID_PersonaUsuario; }
    }

    public int ID_Estado
    {
        set { lIID_Estado = value; }
        get { return lIID_Estado; }
    }

    public int Vit_NumeroCilindros
    {
        set { lIVit_NumeroCilindros = value; }
        get { return lIVit_NumeroCilindros; }
    }

    /// <summary>
    /// Serves as the search text in CargaVehiculo and as the description saved by GuardaVehiculo.
    /// </summary>
    public string vit_descripcion
    { get { return lStvit_descripcion; } set{ lStvit_descripcion = value;} }

    public string Vit_Placas
    {
        set { lStVit_Placas = value; }
        get { return lStVit_Placas; }
    }
    public string Vit_SubMarca
    {
        set { lStVit_SubMarca = value; }
        get { return lStVit_SubMarca; }
    }
    public string Vit_Año
    {
        set { lStVit_Año = value; }
        get { return lStVit_Año; }
    }
    public string Vit_color
    {
        set { lStVit_color = value; }
        get { return lStVit_color; }
    }

    public string Vit_Observaciones
    {
        set { lStVit_Observaciones = value; }
        get { return lStVit_Observaciones; }
    }

    public string Vit_NumeroSerie
    {
        set { lStVit_NumeroSerie = value; }
        get { return lStVit_NumeroSerie; }
    }

    public string Vit_NumeroMotor
    {
        set { lStVit_NumeroMotor = value; }
        get { return lStVit_NumeroMotor; }
    }

    public string Vit_Kilometraje
    {
        set { lStVit_Kilometraje = value; }
        get { return lStVit_Kilometraje; }
    }

    public string Vit_Marca
    {
        set { lStVit_Marca = value; }
        get { return lStVit_Marca; }
    }
    public string Vit_Combustible
    {
        set { lStVit_Combustible = value; }
        get { return lStVit_Combustible; }
    }
    public string Vit_Carga
    {
        set { lStVit_Carga = value; }
        get { return lStVit_Carga; }
    }

    public string Vit_Status
    {
        set { lStVit_Status = value; }
        get { return lStVit_Status; }
    }

    public string Vit_TipoPlacas
    {
        set { lStVit_TipoPlacas = value; }
        get { return lStVit_TipoPlacas; }
    }

    public string Vit_Modelo
    {
        set { lStVit_Modelo = value; }
        get { return lStVit_Modelo; }
    }
    public string Vit_VECO
    {
        set { lStVit_VECO = value; }
        get { return lStVit_VECO; }
    }


    public DateTime Vit_FechaRegistro
    {
        set { lDtVit_FechaRegistro = value; }
        get { return lDtVit_FechaRegistro; }
    }
    
    public string Vit_RevistaVehicular
    {
        get { return LSVit_RevistaVehicular; }
        set { LSVit_RevistaVehicular = value; }
    }
    public string Vit_PolizaSeguro
    {
        get { return LSVit_PolizaSeguro; }
        set { LSVit_PolizaSeguro = value; }
    }
    public string Vit_PerZonaCentro
    {
        get { return LSVit_PerZonaCentro; }
        set { LSVit_PerZonaCentro = value; }
    }
    public DateTime Vit_FechaVenTarjetaCirculacion
    {
        get { return LSVit_FechaVenTarjetaCirculacion; }
        set { LSVit_FechaVenTarjetaCirculacion = value; }
    }
    public DateTime Vit_Veri1SemIn
    {
        get { return LSVit_Veri1SemIn; }
        set { LSVit_Veri1SemIn = value; }
    }
    public DateTime Vit_Veri1SemFin
    {
        get { return LSVit_Veri1SemFin; }
        set { LSVit_Veri1SemFin = value; }
    }
    public DateTime Vit_Veri2SemIn
    {
        get { return LSVit_Veri2SemIn; }
        set { LSVit_Veri2SemIn = value; }
    }
    public DateTime Vit_Veri2SemFin
    {
        get { return LSVit_Veri2SemFin; }
        set { LSVit_Veri2SemFin = value; }
    }


    public string Id_materialPeligroso
    {
        set { LIID_MaterialPeligroso = value; }
        get { return LIID_MaterialPeligroso; }
    }
    /// <summary>
    /// Capacidad maxima de Litros
    /// </summary>
    public float Vit_CapacidadLts
    {
        get { return lFlVit_CapacidadLts; }
        set { lFlVit_CapacidadLts = value; }
    }

    /// <summary>
    /// Número de Tarjeta IAVE 
    /// </summary>
    public string Vit_NumeroTarjetaIAVE
    {
        get { return lStVit_NumeroTarjetaIAVE; }
        set { lStVit_NumeroTarjetaIAVE = value; }
    }

    /// <summary>
    /// Maps onto the inherited BaseDeDatos rather than onto lSt_DataBase.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }
    public bool Vit_Remolcable
    {
        get { return lBVit_Remolcable; }
        set { lBVit_Remolcable = value; }
    }

    public bool Vit_PuedeRemolcar
    {
        get { return lBVit_PuedeRemolcar; }
        set { lBVit_PuedeRemolcar = value; }
    }

    public int ID_PersonaOperador
    {
        get { return lIID_PersonaOperador; }
        set { lIID_PersonaOperador = value; }
    }
   

        //..................................................... Construcor
        public clsMELVIFEN_Cat_Vehiculo()
	{
	}

   
    public System.Data.DataSet CargaUnVehiculo()
    {
        // The ID is appended unquoted as the only positional argument, so an unset ID sends 0.
        Sentencia = "execute sp_MELVIFEN_CargaVehiculoUn " + ID_Vehicuo.ToString();
        return GeneraSet();
    }


    
    /// <summary>
    /// Carga combo para selecionar vehiculo 
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaCombo()
    {
        // Sends three positional arguments: an empty string, the quoted vehicle type and 1. With
        // ID_VehiculoTipo 3 the statement is EXECUTE sp_MELVIFEN_VehiculoCabConsulta '','3',1, and
        // an unset type sends '0'.
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta " +
                                "'','" + ID_VehiculoTipo.ToString().Trim() + "',1";
        return GeneraSet();
    }

    /// <summary>
    /// Carga vehiculos No remolqueses para asignar remolque
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaComboNoRemolcables()
    {
        // Reads no property; the only difference from CargaComboRemolcables is that this method
        // sends @Vit_Remolcable = 0.
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta @ID_Vehiculo = NULL," +
                                                         "@Parametro = NULL," +
                                                        "@Tipo = 1," +
                                                        "@Vit_Remolcable = 0";
        return GeneraSet();
    }

    /// <summary>
    /// Carga vehiculos remolqueses para asignar a camion
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaComboRemolcables()
    {
        // Same query as the non-trailer combo, but with @Vit_Remolcable = 1.
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta @ID_Vehiculo = NULL," +
                                                        "@Parametro = NULL," +
                                                        "@Tipo = 1," +
                                                        "@Vit_Remolcable = 1";
        return GeneraSet();
    }

    public System.Data.DataSet CargaVehiculo()
    {
        // An ID at or below zero and a null or blank description both become NULL; the description
        // is trimmed and its quotes doubled. For example ID_Vehicuo 0 and vit_descripcion " AB'1 "
        // give @ID_Vehiculo = NULL,@Parametro = 'AB''1',@Tipo = 0.
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta " +
                   "@ID_Vehiculo = " + (ID_Vehicuo <= 0 ? "NULL" : ID_Vehicuo.ToString()) +
                    ",@Parametro = " + ((vit_descripcion == null || vit_descripcion.Trim().Length == 0) ? "NULL" : ("'" + vit_descripcion.Trim().Replace("'", "''") + "'")) +
                    ",@Tipo = 0"; //Placas
        return GeneraSet();
    }

    public bool GuardaVehiculo()
    {
        // ID_Vehicuo is sent as it stands, 0 included, unlike in CargaVehiculo. Dates equal to
        // DateTime.MinValue become NULL, and all other dates are quoted in yyyyMMdd HH:mm:ss form.
        // A capacity at or below zero becomes NULL; otherwise it is sent with two decimals, so
        // 1500.5 goes as 1500.50. A null or blank IAVE number becomes NULL.
        Sentencia = "EXEC sp_MELVIFEN_VehiculoCabEdit " +
                    "@ID_Vehiculo = " + ID_Vehicuo.ToString().Trim() +
                     ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + 
                     ",@Vit_Descripcion = '" + vit_descripcion.Trim().Replace("'", "''") + "'" +
                     ",@Vit_Placas = '" + Vit_Placas.Trim().Replace("'", "''") + "'" +
                     ",@Vit_SubMarca = '" + Vit_SubMarca.Trim().Replace("'", "''") + "'" +
                     ",@Vit_Año = '" + Vit_Año.Trim().Replace("'", "''") + "'" +
                     ",@Vit_color = '" + Vit_color.Trim().Replace("'", "''") + "'" +
                     ",@Vit_Observaciones = '" + Vit_Observaciones.Trim().Replace("'", "''") + "'" +
                     ",@Vit_NumeroSerie = '" + Vit_NumeroSerie.Trim().Replace("'", "''") + "'" +
                     ",@Vit_NumeroMotor = '" + Vit_NumeroMotor.Trim().Replace("'", "''") + "'" +
                     ",@Vit_NumeroCilindros = " + Vit_NumeroCilindros.ToString().Trim() +
                     ",@Vit_Kilometraje = '" + Vit_Kilometraje.Trim().Replace("'", "''") + "'" +
                     ",@Vit_Marca = '" + Vit_Marca.Trim().Replace("'", "''") + "'" +
                     ",@Vit_Combustible = '" + Vit_Combustible.Trim().Replace("'", "''") + "'" +
                     ",@Vit_Carga = '" + Vit_Carga.Trim().Replace("'", "''") + "'" +
                     ",@Id_Estatus = '" + Vit_Status.Trim().Replace("'", "''") + "'" +
                     ",@Vit_TipoPlacas = '" + Vit_TipoPlacas.Trim().Replace("'", "''") + "'" +
                    ",@Vit_Modelo = '" + Vit_Modelo.Trim().Replace("'", "''") + "'" +
                     ",@Vit_VECO = '" + Vit_VECO.Trim().Replace("'", "''") + "'" +
                     ",@Vit_RevistaVehicular = '" + Vit_RevistaVehicular.Trim().Replace("'", "''") + "'" +
                     ",@Vit_PolizaSeguro = '" + Vit_PolizaSeguro.Trim().Replace("'", "''") + "'" +
                     ",@Vit_PerZonaCentro = '" + Vit_PerZonaCentro.Trim().Replace("'", "''") + "'" +
                    ",@Vit_FechaVenTarjetaCirculacion = " + (Vit_FechaVenTarjetaCirculacion == DateTime.MinValue?"NULL":("'"+Vit_FechaVenTarjetaCirculacion.ToString("yyyyMMdd HH:mm:ss")+"'")) +
                    ",@Vit_Veri1SemIn = " + (Vit_Veri1SemIn == DateTime.MinValue?"NULL":("'"+Vit_Veri1SemIn.ToString("yyyyMMdd HH:mm:ss")+"'"))  +
                     ",@Vit_Veri1SemFin = " + (Vit_Veri1SemFin == DateTime.MinValue?"NULL":("'"+Vit_Veri1SemFin.ToString("yyyyMMdd HH:mm:ss")+"'")) +
                     ",@Vit_Veri2SemIn = " + (Vit_Veri2SemIn == DateTime.MinValue?"NULL":("'"+Vit_Veri2SemIn.ToString("yyyyMMdd HH:mm:ss")+"'")) +
                     ",@Vit_Veri2SemFin = " + (Vit_Veri2SemFin == DateTime.MinValue?"NULL":("'"+Vit_Veri2SemFin.ToString("yyyyMMdd HH:mm:ss")+"'")) +
                     ",@ID_VehiculoTipo = " + ID_VehiculoTipo.ToString() +
                     ",@ID_Estado = " + ID_Estado.ToString() +
                    ",@Vit_CapacidadLts = " + (Vit_CapacidadLts <= 0 ? "NULL" : Vit_CapacidadLts.ToString("0.00")) +
                    ",@Vit_NumeroTarjetaIAVE = " + ((Vit_NumeroTarjetaIAVE == null || Vit_NumeroTarjetaIAVE.Trim().Length == 0) ? "NULL" : ("'"+Vit_NumeroTarjetaIAVE.Trim().Replace("'", "''")+"'"));

        // Returns the base class's boolean result for this edit statement.
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Guardar tipo de carga desde el equipo movil
    /// Y retorna informacion de un vehiculo
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet GuardaTipoCarga()
    {
        // Sends three positional arguments: the vehicle ID, the material value quoted or NULL when
        // blank, and the user ID. ID_Vehicuo 7, an empty material and ID_PersonaUsuario 2 give
        // execute sp_MelviFen_VehiculoUn 7,NULL,2.
        Sentencia = "execute sp_MelviFen_VehiculoUn " + ID_Vehicuo.ToString() + "," + ((Id_materialPeligroso == null || Id_materialPeligroso.Trim().Length == 0) ? "NULL" : ("'" + Id_materialPeligroso.Trim().Replace("'", "''") + "'")) + "," + ID_PersonaUsuario;
        return GeneraSet();
    }

    public System.Data.DataSet ObtieneoperadorVehiculo()
    {
        // Looks up by ID_Vehicuo alone, passed unquoted, and returns the DataSet that GeneraSet
        // builds from the result.
        Sentencia = "execute sp_MELVIFEN_CargaPersonaVehiculo " + ID_Vehicuo.ToString();
        return GeneraSet();
    }

  
}
