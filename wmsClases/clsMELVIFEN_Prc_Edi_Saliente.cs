/*
 * Builds text EXEC calls to two stored procedures from values set on properties.
 * clsMELVIFEN_Prc_Edi_Saliente holds one field per parameter of sp_MELVIFEN_EDI_Saliente. Its
 * Guarda method turns every field into a named parameter, sending non-positive ints and blank
 * strings as NULL, stores the text in the inherited Sentencia and runs it through the inherited
 * ExecConResultadoStd. clsMELVIFEN_Prc_Empaque owns its own DataAccess and calls
 * sp_MELVIFEN_Empaque with a leading option number and positional arguments, one method per option
 * from 1 to 9, each returning the DataSet filled by that call. Callers set the needed properties,
 * including BasedeDatos for the second class, before calling a method; the methods check no value
 * first.
 */
using System;
using System.Data;
using MELVIFEN.wmsClases;
namespace MELVIFEN.wmsClases
{
/// <summary>
/// Carries every value for one save and relies on the base class for the Sentencia text and its
/// execution. An instance can be reused by changing properties and calling Guarda again, because
/// Guarda clears nothing between calls.
/// </summary>
public class clsMELVIFEN_Prc_Edi_Saliente:clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Zero or negative leaves the parameter NULL in Guarda, so the default 0 of an unset instance
    /// sends NULL. The same rule applies to the other three int IDs below.
    /// </summary>
    private int _ID_EDI_Saliente;
    private int _ID_Edi_GrupoSegmento;
    /// <summary>
    /// Kept as a string, unlike the other IDs, so Guarda quotes it in the call and sends NULL when
    /// it is null, empty or only whitespace.
    /// </summary>
    private string _ID_Incidencia;
    private int _ID_Estatus;
    private int _ID_PersonaUsuario;
    /// <summary>
    /// Each string field from here through _Eds_IEA02 feeds the procedure parameter with the same
    /// name after the @. A null field, the default, becomes NULL in the call.
    /// </summary>
    private string _Eds_ISA01;
    private string _Eds_ISA02;
    private string _Eds_ISA03;
    private string _Eds_ISA04;
    private string _Eds_ISA05;
    private string _Eds_ISA06;
    private string _Eds_ISA07;
    private string _Eds_ISA08;
    private string _Eds_ISA09;
    private string _Eds_ISA10;
    private string _Eds_ISA11;
    private string _Eds_ISA12;
    private string _Eds_ISA13;
    private string _Eds_ISA14;
    private string _Eds_ISA15;
    private string _Eds_ISA16;
    private string _Eds_GS01;
    private string _Eds_GS02;
    private string _Eds_GS03;
    private string _Eds_GS04;
    private string _Eds_GS05;
    private string _Eds_GS06;
    private string _Eds_GS07;
    private string _Eds_GS08;
    private string _Eds_ST01;
    private string _Eds_ST02;
    private string _Eds_SE01;
    private string _Eds_SE02;
    private string _Eds_GE01;
    private string _Eds_GE02;
    private string _Eds_IEA01;
    private string _Eds_IEA02;
    /// <summary>
    /// File names are sent like the other strings: trimmed, with any inner apostrophe doubled.
    /// </summary>
    private string _Eds_NombreArchivoEdi;
    private string _Eds_NombreArchivoXml;

    /// <summary>
    /// Leaves every field at its default, so a Guarda call right after construction sends NULL for
    /// all parameters.
    /// </summary>
    public clsMELVIFEN_Prc_Edi_Saliente()
    {
    }

    //Metodos Propios de la Clase
    public bool Guarda()
    {
        // Each parameter is named, so its position in the text does not matter to the procedure. A
        // string is trimmed and each apostrophe is doubled before it is wrapped in quotes, so the
        // value stays one literal. For example, Eds_GS02 set to " A'B " becomes @Eds_GS02 =
        // 'A''B', while "   " becomes @Eds_GS02 = NULL. An int such as ID_Estatus 3 becomes
        // @ID_Estatus = 3, while 0 or -1 becomes NULL, so an ID of 0 can never reach the procedure
        // as a number. The closing empty string adds nothing.
        Sentencia = "EXEC sp_MELVIFEN_EDI_Saliente @ID_EDI_Saliente = " + (ID_EDI_Saliente <= 0 ? "NULL" : ID_EDI_Saliente.ToString()) +
                    ",@ID_Edi_GrupoSegmento = " + (ID_Edi_GrupoSegmento <= 0 ? "NULL" : ID_Edi_GrupoSegmento.ToString()) +
                    ",@ID_Incidencia = " + ((!string.IsNullOrWhiteSpace(ID_Incidencia)) ? "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                   ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
                   ",@Eds_ISA01 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA01)) ? "'" + Eds_ISA01.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_ISA02 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA02)) ? "'" + Eds_ISA02.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_ISA03 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA03)) ? "'" + Eds_ISA03.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_ISA04 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA04)) ? "'" + Eds_ISA04.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_ISA05 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA05)) ? "'" + Eds_ISA05.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_ISA06 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA06)) ? "'" + Eds_ISA06.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_ISA07 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA07)) ? "'" + Eds_ISA07.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_ISA08 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA08)) ? "'" + Eds_ISA08.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_ISA09 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA09)) ? "'" + Eds_ISA09.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_ISA10 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA10)) ? "'" + Eds_ISA10.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_ISA11 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA11)) ? "'" + Eds_ISA11.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_ISA12 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA12)) ? "'" + Eds_ISA12.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_ISA13 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA13)) ? "'" + Eds_ISA13.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_ISA14 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA14)) ? "'" + Eds_ISA14.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_ISA15 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA15)) ? "'" + Eds_ISA15.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_ISA16 = " + ((!string.IsNullOrWhiteSpace(Eds_ISA16)) ? "'" + Eds_ISA16.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_GS01 = " + ((!string.IsNullOrWhiteSpace(Eds_GS01)) ? "'" + Eds_GS01.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_GS02 = " + ((!string.IsNullOrWhiteSpace(Eds_GS02)) ? "'" + Eds_GS02.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_GS03 = " + ((!string.IsNullOrWhiteSpace(Eds_GS03)) ? "'" + Eds_GS03.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_GS04 = " + ((!string.IsNullOrWhiteSpace(Eds_GS04)) ? "'" + Eds_GS04.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_GS05 = " + ((!string.IsNullOrWhiteSpace(Eds_GS05)) ? "'" + Eds_GS05.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_GS06 = " + ((!string.IsNullOrWhiteSpace(Eds_GS06)) ? "'" + Eds_GS06.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_GS07 = " + ((!string.IsNullOrWhiteSpace(Eds_GS07)) ? "'" + Eds_GS07.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_GS08 = " + ((!string.IsNullOrWhiteSpace(Eds_GS08)) ? "'" + Eds_GS08.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_ST01 = " + ((!string.IsNullOrWhiteSpace(Eds_ST01)) ? "'" + Eds_ST01.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_ST02 = " + ((!string.IsNullOrWhiteSpace(Eds_ST02)) ? "'" + Eds_ST02.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_SE01 = " + ((!string.IsNullOrWhiteSpace(Eds_SE01)) ? "'" + Eds_SE01.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_SE02 = " + ((!string.IsNullOrWhiteSpace(Eds_SE02)) ? "'" + Eds_SE02.Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@Eds_GE01 = " + ((!string.IsNullOrWhiteSpace(Eds_GE01)) ? "'" + Eds_GE01.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_GE02 = " + ((!string.IsNullOrWhiteSpace(Eds_GE02)) ? "'" + Eds_GE02.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_IEA01 = " + ((!string.IsNullOrWhiteSpace(Eds_IEA01)) ? "'" + Eds_IEA01.Trim().Replace("'", "''") + "'" : "NULL") +
                   ",@Eds_IEA02 = " + ((!string.IsNullOrWhiteSpace(Eds_IEA02)) ? "'" + Eds_IEA02.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_NombreArchivoEdi = " + ((!string.IsNullOrWhiteSpace(Eds_NombreArchivoEdi)) ? "'" + Eds_NombreArchivoEdi.Trim().Replace("'", "''") + "'" : "NULL") +
                  ",@Eds_NombreArchivoXml = " + ((!string.IsNullOrWhiteSpace(Eds_NombreArchivoXml)) ? "'" + Eds_NombreArchivoXml.Trim().Replace("'", "''") + "'" : "NULL") +
                   "";
        // Sentencia must be assigned before this call, which runs it and supplies the bool that
        // Guarda returns. What true or false means is decided by the base class.
        return ExecConResultadoStd();
    }

    //Propiedades de la Clase

    public int ID_EDI_Saliente
    {
        // The setter does no range check. The <= 0 test in Guarda is the only place the value is
        // judged.
        get
        {
            return _ID_EDI_Saliente;
        }
        set
        {
            _ID_EDI_Saliente = value;
        }
    }
    public int ID_Edi_GrupoSegmento
    {
        get
        {
            return _ID_Edi_GrupoSegmento;
        }
        set
        {
            _ID_Edi_GrupoSegmento = value;
        }
    }
    public string ID_Incidencia
    {
        get
        {
            // The value is stored untrimmed; trimming happens only when Guarda builds the call
            // text.
            return _ID_Incidencia;
        }
        set
        {
            _ID_Incidencia = value;
        }
    }
    public int ID_Estatus
    {
        get
        {
            return _ID_Estatus;
        }
        set
        {
            _ID_Estatus = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return _ID_PersonaUsuario;
        }
        set
        {
            _ID_PersonaUsuario = value;
        }
    }
    public string Eds_ISA01
    {
        get
        {
            return _Eds_ISA01;
        }
        set
        {
            _Eds_ISA01 = value;
        }
    }
    public string Eds_ISA02
    {
        get
        {
            return _Eds_ISA02;
        }
        set
        {
            _Eds_ISA02 = value;
        }
    }
    public string Eds_ISA03
    {
        get
        {
            return _Eds_ISA03;
        }
        set
        {
            _Eds_ISA03 = value;
        }
    }
    public string Eds_ISA04
    {
        get
        {
            return _Eds_ISA04;
        }
        set
        {
            _Eds_ISA04 = value;
        }
    }
    public string Eds_ISA05
    {
        get
        {
            return _Eds_ISA05;
        }
        set
        {
            _Eds_ISA05 = value;
        }
    }
    public string Eds_ISA06
    {
        get
        {
            return _Eds_ISA06;
        }
        set
        {
            _Eds_ISA06 = value;
        }
    }
    public string Eds_ISA07
    {
        get
        {
            return _Eds_ISA07;
        }
        set
        {
            _Eds_ISA07 = value;
        }
    }
    public string Eds_ISA08
    {
        get
        {
            return _Eds_ISA08;
        }
        set
        {
            _Eds_ISA08 = value;
        }
    }
    public string Eds_ISA09
    {
        get
        {
            return _Eds_ISA09;
        }
        set
        {
            _Eds_ISA09 = value;
        }
    }
    public string Eds_ISA10
    {
        get
        {
            return _Eds_ISA10;
        }
        set
        {
            _Eds_ISA10 = value;
        }
    }
    public string Eds_ISA11
    {
        get
        {
            return _Eds_ISA11;
        }
        set
        {
            _Eds_ISA11 = value;
        }
    }
    public string Eds_ISA12
    {
        get
        {
            return _Eds_ISA12;
        }
        set
        {
            _Eds_ISA12 = value;
        }
    }
    public string Eds_ISA13
    {
        get
        {
            return _Eds_ISA13;
        }
        set
        {
            _Eds_ISA13 = value;
        }
    }
    public string Eds_ISA14
    {
        get
        {
            return _Eds_ISA14;
        }
        set
        {
            _Eds_ISA14 = value;
        }
    }
    public string Eds_ISA15
    {
        get
        {
            return _Eds_ISA15;
        }
        set
        {
            _Eds_ISA15 = value;
        }
    }
    public string Eds_ISA16
    {
        get
        {
            return _Eds_ISA16;
        }
        set
        {
            _Eds_ISA16 = value;
        }
    }
    public string Eds_GS01
    {
        get
        {
            return _Eds_GS01;
        }
        set
        {
            _Eds_GS01 = value;
        }
    }
    public string Eds_GS02
    {
        get
        {
            return _Eds_GS02;
        }
        set
        {
            _Eds_GS02 = value;
        }
    }
    public string Eds_GS03
    {
        get
        {
            return _Eds_GS03;
        }
        set
        {
            _Eds_GS03 = value;
        }
    }
    public string Eds_GS04
    {
        get
        {
            return _Eds_GS04;
        }
        set
        {
            _Eds_GS04 = value;
        }
    }
    public string Eds_GS05
    {
        get
        {
            return _Eds_GS05;
        }
        set
        {
            _Eds_GS05 = value;
        }
    }
    public string Eds_GS06
    {
        get
        {
            return _Eds_GS06;
        }
        set
        {
            _Eds_GS06 = value;
        }
    }
    public string Eds_GS07
    {
        get
        {
            return _Eds_GS07;
        }
        set
        {
            _Eds_GS07 = value;
        }
    }
    public string Eds_GS08
    {
        get
        {
            return _Eds_GS08;
        }
        set
        {
            _Eds_GS08 = value;
        }
    }
    public string Eds_ST01
    {
        get
        {
            return _Eds_ST01;
        }
        set
        {
            _Eds_ST01 = value;
        }
    }
    public string Eds_ST02
    {
        get
        {
            return _Eds_ST02;
        }
        set
        {
            _Eds_ST02 = value;
        }
    }
    public string Eds_SE01
    {
        get
        {
            return _Eds_SE01;
        }
        set
        {
            _Eds_SE01 = value;
        }
    }
    public string Eds_SE02
    {
        get
        {
            return _Eds_SE02;
        }
        set
        {
            _Eds_SE02 = value;
        }
    }
    public string Eds_GE01
    {
        get
        {
            return _Eds_GE01;
        }
        set
        {
            _Eds_GE01 = value;
        }
    }
    public string Eds_GE02
    {
        get
        {
            return _Eds_GE02;
        }
        set
        {
            _Eds_GE02 = value;
        }
    }
    public string Eds_IEA01
    {
        get
        {
            return _Eds_IEA01;
        }
        set
        {
            _Eds_IEA01 = value;
        }
    }
    public string Eds_IEA02
    {
        get
        {
            return _Eds_IEA02;
        }
        set
        {
            _Eds_IEA02 = value;
        }
    }
    public string Eds_NombreArchivoEdi
    {
        get
        {
            return _Eds_NombreArchivoEdi;
        }
        set
        {
            _Eds_NombreArchivoEdi = value;
        }
    }
    public string Eds_NombreArchivoXml
    {
        get
        {
            return _Eds_NombreArchivoXml;
        }
        set
        {
            _Eds_NombreArchivoXml = value;
        }
    }
}
}

// PROCESOS - EMPAQUE 
public class clsMELVIFEN_Prc_Empaque
{
    //Codigo de la clase   

    private string lSt_DataBase;
    /// <summary>
    /// This is the shared key sent by options 1, 3, 4, 6, 8 and 9. It must be non-null before any
    /// of them runs, since each calls Trim on it directly.
    /// </summary>
    private string lSt_id_incidencia;
    /// <summary>
    /// Only GuardaEmpaque reads this field, and it also calls Trim on it, so the field must be
    /// non-null there.
    /// </summary>
    private string lSt_NEmpaque;
    /// <summary>
    /// The int fields are written as plain numbers with no NULL mapping, so an unset value goes to
    /// the procedure as 0.
    /// </summary>
    private int lSt_ID_PersonaUsuario;
    private int lSt_ID_Tienda;
    private int lSt_ID_Estatus;
    private int lSt_id_OrdenSalidaDetalleEmpaque;
    private int lSt_ID_TipoCaja;

    /// <summary>
    /// This field and the three below are sent only by GuardaDetalleEmpaque.
    /// </summary>
    private int lSt_id_OrdenSalidaDetalleEmpaqueDetalle;
    private int lSt_id_producto;
    private int lSt_id_procesado;
    /// <summary>
    /// Option 9 places this value between quotes in the call text, using the float's default
    /// ToString form.
    /// </summary>
    private float lSt_cantidad;


    /// <summary>
    /// This field is the shared result holder. Every method passes it by reference to GetData and
    /// returns whatever it holds afterwards, so all calls on one instance work through this one
    /// field.
    /// </summary>
    private DataSet lds_Empaque;
    /// <summary>
    /// The DataAccess is created along with the instance. Each method sets its DataBase and
    /// Sentencia just before GetData, so those values always come from the most recent call.
    /// </summary>
    private DataAccess loData = new DataAccess();

    /// <summary>
    /// BasedeDatos starts null, so set it before any method, because each one copies it into the
    /// DataAccess.
    /// </summary>
    public clsMELVIFEN_Prc_Empaque()
    {
    }

    /// <summary>
    /// Option 1 takes only the trimmed id_incidencia with apostrophes doubled. With id_incidencia
    /// "A1" the text is sp_MELVIFEN_Empaque 1,'A1' .
    /// </summary>
    public DataSet CargaTiendas()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "1,'" + id_incidencia.Trim().Replace("'", "''") + "' ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }
    /// <summary>
    /// Option 2 needs no argument besides the option, so only BasedeDatos must be set.
    /// </summary>
    public DataSet CargaEstatus()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "2 ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }

    /// <summary>
    /// Option 3 sends eight positional values in a fixed order: option, id_incidencia,
    /// ID_PersonaUsuario, NEmpaque, ID_Tienda, ID_Estatus, id_OrdenSalidaDetalleEmpaque,
    /// ID_TipoCaja. For example, id "A1", user 7, NEmpaque "C-1", store 2, status 1,
    /// id_OrdenSalidaDetalleEmpaque 0 and box type 4 build sp_MELVIFEN_Empaque
    /// 3,'A1',7,'C-1',2,1,0,4 .
    /// </summary>
    public DataSet GuardaEmpaque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "3," + "'" + id_incidencia.Trim().Replace("'", "''") + "'," + ID_PersonaUsuario + ",'" + NEmpaque.Trim().Replace("'", "''") + "'," + ID_Tienda + "," + ID_Estatus + "," + id_OrdenSalidaDetalleEmpaque + "," + ID_TipoCaja + " ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }

    /// <summary>
    /// Option 4 has the same single-argument shape as option 1.
    /// </summary>
    public DataSet CargaEmpaque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "4,'" + id_incidencia.Trim().Replace("'", "''") + "' ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }

    /// <summary>
    /// Option 5 sends the option alone, as option 2 does.
    /// </summary>
    public DataSet CargaTipoEmpaque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "5 ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }
    /// <summary>
    /// Option 6 is again keyed by id_incidencia alone.
    /// </summary>
    public DataSet CargaProducto()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "6,'" + id_incidencia.Trim().Replace("'", "''") + "' ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }
    /// <summary>
    /// Option 7 sends the option alone.
    /// </summary>
    public DataSet CargaProcesado()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "7 ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }
    /// <summary>
    /// Option 8 keeps the positional layout of option 3 and fills the unused slots with 0 or an
    /// empty string, so id_OrdenSalidaDetalleEmpaque lands seventh. For example, id_incidencia "A1"
    /// and id_OrdenSalidaDetalleEmpaque 15 give sp_MELVIFEN_Empaque 8,'A1',0,'',0,0,15,0 .
    /// </summary>
    public DataSet CargaDetalleEmpaque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "8,'" + id_incidencia.Trim().Replace("'", "''") + "'," + 0 + ",'',0,0," + id_OrdenSalidaDetalleEmpaque + ",0 ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }

    /// <summary>
    /// Option 9 extends the same layout to twelve values. Slots 4, 5 and 8 are fixed to '', 0 and
    /// 0. Slots 9 to 12 then carry id_OrdenSalidaDetalleEmpaqueDetalle, id_producto, the quoted
    /// cantidad and id_procesado. NEmpaque is not read here, so it may be null for this call.
    /// </summary>
    public DataSet GuardaDetalleEmpaque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Empaque " + "9," + "'" + id_incidencia.Trim().Replace("'", "''") + "'," + ID_PersonaUsuario + ",''," + 0 + "," + ID_Estatus + "," + id_OrdenSalidaDetalleEmpaque + "," + 0 + "," + id_OrdenSalidaDetalleEmpaqueDetalle + "," + id_producto + ",'" + cantidad + "'," + id_procesado + " ";
        loData.GetData(ref lds_Empaque);
        return lds_Empaque;

    }

    /// <summary>
    /// This property is plain storage; the value reaches the DataAccess only when a method runs.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }

    public string id_incidencia
    {
        get
        {
            return lSt_id_incidencia;
        }
        set
        {
            lSt_id_incidencia = value;
        }
    }

    public string NEmpaque
    {
        get
        {
            return lSt_NEmpaque;
        }
        set
        {
            lSt_NEmpaque = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lSt_ID_PersonaUsuario;
        }
        set
        {
            lSt_ID_PersonaUsuario = value;
        }
    }
    public int ID_Tienda
    {
        get
        {
            return lSt_ID_Tienda;
        }
        set
        {
            lSt_ID_Tienda = value;
        }
    }
    public int ID_Estatus
    {
        get
        {
            return lSt_ID_Estatus;
        }
        set
        {
            lSt_ID_Estatus = value;
        }
    }
    public int ID_TipoCaja
    {
        get
        {
            return lSt_ID_TipoCaja;
        }
        set
        {
            lSt_ID_TipoCaja = value;
        }
    }

    /// <summary>
    /// Options 3, 8 and 9 read this value, and it is the only value option 8 sends besides
    /// id_incidencia.
    /// </summary>
    public int id_OrdenSalidaDetalleEmpaque
    {
        get
        {
            return lSt_id_OrdenSalidaDetalleEmpaque;
        }
        set
        {
            lSt_id_OrdenSalidaDetalleEmpaque = value;
        }
    }

    public int id_OrdenSalidaDetalleEmpaqueDetalle
    {
        get
        {
            return lSt_id_OrdenSalidaDetalleEmpaqueDetalle;
        }
        set
        {
            lSt_id_OrdenSalidaDetalleEmpaqueDetalle = value;
        }
    }


    public int id_producto
    {
        get
        {
            return lSt_id_producto;
        }
        set
        {
            lSt_id_producto = value;
        }
    }
    public int id_procesado
    {
        get
        {
            return lSt_id_procesado;
        }
        set
        {
            lSt_id_procesado = value;
        }
    }
    /// <summary>
    /// Being a float, this keeps fractional quantities, and option 9 is its only reader.
    /// </summary>
    public float cantidad
    {
        get
        {
            return lSt_cantidad;
        }
        set
        {
            lSt_cantidad = value;
        }
    }
}
