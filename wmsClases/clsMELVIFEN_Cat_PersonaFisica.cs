/*
 * Represents one person record, with properties for its fields and methods that build EXEC
 * statements for the sp_MELVIFEN stored procedures and return the results. Most methods copy
 * BasedeDatos into loData, build loData.Sentencia from the current property values, and call
 * GetData into the shared dsPersonaFisica field. The supplier and mail methods instead use the
 * inherited Sentencia with GeneraSet or ExecConResultadoStd. generaClaveProveedorClienteContable
 * chains Proveedor_Consulta, a clsMELVIFEN_AxOperador insert and relacionaPersonaFisicaProveedor.
 * Callers must set BasedeDatos and the relevant properties first, because each statement reads
 * them at the moment it is built.
 */
using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Every query method reads the properties at call time, so one instance can be reused for several
/// calls by changing its properties between them.
/// </summary>
public class clsMELVIFEN_Cat_PersonaFisica : clsMELVIFEN_ClaseBase
{
    
    /// <summary>
    /// Numeric keys start at 0, and the methods that test for it send 0 as NULL (values &lt;= 0).
    /// GuardaPersonaFisica and CargaPersonaFisica send 0 as the quoted text '0' instead.
    /// </summary>
    private int li_ID_ParentescoBeneficiario = 0;
    private int li_ID_PersonaFisica = 0;
    private int li_ID_RelacionLaboral = 0;
    private int li_ID_EstadoCivil = 0;
    private int li_ID_PersonaUsuario = 0;
    private int li_ID_PersonaSupervisor = 0;
    private int li_ID_Empresa = 0;
    private int li_ID_Estatus = 0;
    private int li_ID_Departamento = 0;
    private int li_ID_Puesto = 0;
    private int li_ID_VehiculoFamilia = 0;
    private int li_ID_Estado_LugarTrabajo = 0;
    /// <summary>
    /// Employee number is kept as text with a default of "0", so it is sent quoted with its single
    /// quotes doubled rather than as a number.
    /// </summary>
    private string li_PerF_NumeroEmpleado = "0";
    private string lst_PerF_Nombre = "";
    private string lst_PerF_Paterno = "";
    private string lst_PerF_Materno = "";
    private string lst_PerF_Sexo = "";
    /// <summary>
    /// ID_Persona is text, not int, and generaClaveProveedorClienteContable checks the matching
    /// result column for an empty string.
    /// </summary>
    private string li_ID_Persona = "";
    private string lst_PerF_Domicilio = "";
    private string lst_PerF_CP = "";
    private string lst_PerF_Telefono1 = "";
    private string lst_PerF_Telefono2 = "";
    private int li_ID_Estados = 0;
    private int li_ID_CodigoPostal = 0;
    private int li_ID_Municipio = 0;
    private int li_ID_Roll = 0;
    private int li_WMS = 0;
    private string lst_PerF_RFC = "";
    private string lst_PerF_CURP = "";
    private string lst_PerF_NSS = "";
    private string lst_PerF_FechaIngreso = "";
    private string lst_PerF_FechaNacimiento = "";
    private string lst_PerF_NombreBeneficiario = "";
    private string lst_PerF_FechaBaja = "";
    private string lst_PerF_Observaciones = "";
    private string lSt_DataBase = "";
    private string lst_PerF_FechaNomina = "";
    private string lst_PerF_MotivoSalida = "";
    /// <summary>
    /// These fields have no initializer, so the strings start as null, the ints as 0 and the bools
    /// as false. The methods therefore guard these strings with null checks or ?? "" before
    /// trimming them.
    /// </summary>
    private string ast_PerF_Imagen;
    private string ast_ID_AxProveedor;
    private int ai_PerF_TallaCamisa;
    private int ai_PerF_TallaPantalon;
    private int ai_PerF_TallaZapatos;
    private bool ai_PerF_Apto;
    private bool ai_PerF_AConsideracion;
    private bool ai_PerF_NoApto;
    private string ast_PerF_PrestacionesAdionales;
    private string ast_PerF_Sustituye;
    private string ast_PerF_Nota;
    private string ast_PerF_CorreoElectronico;
    private int ai_PerF_CuentaBancaria;
    private int ai_ID_CertificadoTipo;
    /// <summary>
    /// Stays null until a caller assigns colDocs, because the shown constructor never creates a
    /// collection.
    /// </summary>
    private DocumentosPFCollection dc_Docs;
    
    
    /// <summary>
    /// These two values are passed to validarParametro in GuardaPersonaFisica and appended after
    /// the main parameter list.
    /// </summary>
    private string psPerF_CuentaBancaria_Numero;
    private string psPerF_CuentaBancaria_Estatus;


    /// <summary>
    /// One DataSet shared by every loData call. Each call passes it by ref to GetData and returns
    /// the field afterwards, so consecutive calls hand back whatever GetData left in that same
    /// field.
    /// </summary>
    private DataSet dsPersonaFisica = new DataSet();

    /// <summary>
    /// Shared data access object; its DataBase and Sentencia are overwritten at the start of each
    /// method that uses it.
    /// </summary>
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Constructor de Clase
    /// </summary>
    public clsMELVIFEN_Cat_PersonaFisica()
    {
    }
    
    /// <summary>
    /// Runs the procedure with leading value 2 and two positional arguments, the person ID and the
    /// trimmed name. Single quotes in the name are doubled so the name stays inside its quoted
    /// literal; for example, O'Neil is sent as 'O''Neil'.
    /// </summary>
    public System.Data.DataSet CargaCombo() 
    {
        loData.DataBase = BasedeDatos;
        // Arguments are positional, so their order must match the procedure's parameter order.
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica 2,'" + ID_PersonaFisica.ToString().Trim() + "','" + PerF_Nombre.ToString().Trim().Replace("'", "''") + "'";

            loData.GetData(ref dsPersonaFisica);
            return dsPersonaFisica;
    }

    /// <summary>
    /// Runs the procedure with leading value 0 and eight positional, quoted arguments: ID, name,
    /// labor relation, marital status, user, status and employee number. Unset numeric filters go
    /// as '0', not NULL.
    /// </summary>
    public System.Data.DataSet CargaPersonaFisica()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica 0,'" + ID_PersonaFisica.ToString().Trim() + "','" + PerF_Nombre.ToString().Trim().Replace("'", "''") + "','"
            + ID_RelacionLaboral.ToString().Trim() + "','" + ID_EstadoCivil.ToString().Trim() + "','" + ID_PersonaUsuario.ToString().Trim() + "','"
            + ID_Estatus.ToString().Trim() + "','" + PerF_NumeroEmpleado.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }

    /// <summary>
    /// Saves one document row for the current ID_PersonaFisica. The reception date is sent as a
    /// quoted yyyyMMdd literal, or as NULL when it equals the 01/01/1900 sentinel; that text reads
    /// the same as day/month or month/day, so the comparison does not depend on the current
    /// culture.
    /// </summary>
    public System.Data.DataSet GuardaDocumentoPersonaFisica(System.Int64 id_documentoPersonaFisica, int id_Documento, bool docPF_Recibido, DateTime FechaRecepcion)
    {
        string docPF_FechaRecepcion = "null";
        // Any FechaRecepcion other than the sentinel, including DateTime.MinValue, is formatted
        // and sent as a date.
        if (FechaRecepcion != DateTime.Parse("01/01/1900"))
        {
            docPF_FechaRecepcion = "'" + string.Format("{0:yyyyMMdd}", FechaRecepcion) + "'";
        }
        else
            docPF_FechaRecepcion = "null"; 
        loData.DataBase = BasedeDatos;
        // The IDs go unquoted. The bool is concatenated with its .NET text, so the statement
        // contains True or False.
        loData.Sentencia = " sp_MELVIFEN_PersonaFisicaDocumentoCabEdit  " +
            "@ID_DocumentoPersonaFisica =" + id_documentoPersonaFisica + //@ID_DocumentoPersonaFisica
            " ,@id_personafisica =" + this.ID_PersonaFisica +            //@id_personafisica
            ", @id_Documento=" + id_Documento +                          //@id_Documento
            "," +
            " @docPF_Recibido =" + docPF_Recibido +
            ",@docPF_FechaRecepcion =" + docPF_FechaRecepcion;
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }
    public System.Data.DataSet GuardaPersonaFisica()
    {
        loData.DataBase = BasedeDatos;
        // String properties read with .ToString().Trim() here must not be null. They start as "",
        // but assigning null to any of them makes this line throw before anything is sent.
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica "
            + "@tipo = 1,"
            + "@ID_PersonaFisica = '" + ID_PersonaFisica.ToString().Trim()
            + "',@PerF_Nombre = '" + PerF_Nombre.ToString().Trim().Replace("'", "''")
            + "',@ID_RelacionLaboral = '" + ID_RelacionLaboral.ToString().Trim()
            + "',@ID_EstadoCivil = '" + ID_EstadoCivil.ToString().Trim()
            + "',@ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim()
            + "',@ID_Estatus = '" + ID_Estatus.ToString().Trim()
            + "',@PerF_NumeroEmpleado = '" + PerF_NumeroEmpleado.ToString().Trim().Replace("'", "''")
            + "',@PerF_Paterno = '" + PerF_Paterno.ToString().Trim().Replace("'", "''")
            + "',@PerF_Materno = '" + PerF_Materno.ToString().Trim().Replace("'", "''")
            + "',@PerF_Sexo = '" + PerF_Sexo.ToString().Trim().Replace("'", "''")
            + "',@PerF_Domicilio = '" + PerF_Domicilio.ToString().Trim().Replace("'", "''")
            + "',@PerF_CP = '" + PerF_CP.ToString().Trim().Replace("'", "''")
            + "',@PerF_Telefono1 = '" + PerF_Telefono1.ToString().Trim().Replace("'", "''")
            + "',@PerF_Telefono2 = '" + PerF_Telefono2.ToString().Trim().Replace("'", "''")
            + "',@PerF_RFC = '" + PerF_RFC.ToString().Trim().Replace("'", "''")
            + "',@PerF_CURP = '" + PerF_CURP.ToString().Trim().Replace("'", "''")
            + "',@PerF_NSS = '" + PerF_NSS.ToString().Trim().Replace("'", "''")
            + "',@PerF_FechaIngreso = '" + PerF_FechaIngreso.ToString().Trim().Replace("'", "''")
            + "',@PerF_FechaNacimiento = '" + PerF_FechaNacimiento.ToString().Trim().Replace("'", "''")
            + "',@PerF_NombreBeneficiario = '" + PerF_NombreBeneficiario.ToString().Trim().Replace("'", "''")
            + "',@ID_Persona = '" + ID_Persona.ToString().Trim().Replace("'", "''")
            + "',@ID_Departamento = '" + ID_Departamento.ToString().Trim()
            + "',@ID_Puesto = '" + ID_Puesto.ToString().Trim()
            + "',@ID_ParentescoBeneficiario = '" + ID_ParentescoBeneficiario.ToString().Trim()
            + "',@ID_Estados = '" + ID_Estados.ToString().Trim()
            + "',@ID_Municipios = '" + ID_Municipio.ToString().Trim().Replace("'", "''")
            + "',@ID_CodigoPostal = '" + ID_CodigoPostal.ToString().Trim()
            + "',@ID_Roll = '" + ID_Roll.ToString().Trim()
            + "',@PerF_WMS = '" + WMS.ToString().Trim()
            + "',@PerF_FechaBaja = '" + PerF_FechaBaja.ToString().Trim().Replace("'", "''")
            + "',@PerF_Observaciones = '" + PerF_Observaciones.ToString().Trim().Replace("'", "''")
            + "',@ID_VehiculoFamilia = '" + ID_VehiculoFamilia.ToString().Trim()
            + "',@ID_Estado_LugarTrabajo = '" + ID_Estado_LugarTrabajo.ToString().Trim()
            + "',@ID_CertificadoTipo = '" + ID_CertificadoTipo.ToString().Trim()
            + "',@PerF_FechaNomina = '" + PerF_FechaNomina.ToString().Trim().Replace("'", "''")
            + "',@ID_Empresa = '" + ID_Empresa
            + "',@ID_PersonaSupervisor=" + ID_PersonaSupervisor.ToString()
            + " ,@PerF_TallaCamisa=" + PerF_TallaCamisa.ToString()
            + " ,@PerF_TallaPantalon=" + PerF_TallaPantalon.ToString()
            + " ,@PerF_TallaZapatos=" + PerF_TallaZapatos.ToString()
            + " ,@PerF_Apto=" + PerF_Apto.ToString()
            + " ,@PerF_AConsideracion=" + PerF_AConsideracion.ToString()
            + " ,@PerF_NoApto=" + PerF_NoApto.ToString()
            + " ,@PerF_PrestacionesAdionales ='" + (PerF_PrestacionesAdionales ?? "").Trim().Replace("'", "''")
            + " ',@PerF_Sustituye ='" + (PerF_Sustituye ?? "").Trim().Replace("'", "''")
            + " ',@PerF_Nota ='" + (PerF_Nota ?? "").Trim().Replace("'", "''")
            + " ',@PerF_CorreoElectronico='" + (PerF_CorreoElectronico ?? "").Trim().Replace("'", "''")
            + " ',@PerF_CuentaBancaria=" + PerF_CuentaBancaria.ToString()
            + " ,@PerF_MotivoSalida = '" + PerF_MotivoSalida.ToString().Trim().Replace("'", "''"); ;

        // The @PerF_MotivoSalida literal is left open above and is closed by the leading "',"
        // here. The two bank-account parameters come from validarParametro with true as the third
        // argument.
        loData.Sentencia += "'," +
        validarParametro("@PerF_CuentaBancaria_Numero", PerF_CuentaBancaria_Numero, true) +
        validarParametro("@PerF_CuentaBancaria_Estatus", PerF_CuentaBancaria_Estatus, true); 

        // The result is passed through RemoverUltimaComa before the two optional parameters are
        // added, each with its own leading comma.
        loData.Sentencia = RemoverUltimaComa(loData.Sentencia);
        // Image path and supplier ID are appended only when they are non-blank. A null or
        // whitespace value leaves the parameter out of the call entirely rather than sending an
        // empty string.
        loData.Sentencia += PerF_Imagen == null || PerF_Imagen.Trim() == "" ? "" : ",@PerF_Imagen = '" + PerF_Imagen.Trim().Replace("'", "''") + "'";
        loData.Sentencia += ID_AxProveedor == null || ID_AxProveedor.Trim().Length == 0 ? "" : ",@ID_AxProveedor = '" + ID_AxProveedor.Trim().Replace("'", "''") + "'";
        loData.GetData(ref dsPersonaFisica);
        return dsPersonaFisica;
    }


    public string CargaPersonaFisicaPathImagen()
    {
        string lsRutaImagen = "";
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisica @tipo = 3,@ID_PersonaFisica = '" + ID_PersonaFisica.ToString().Trim() + "'";
        loData.GetData(ref dsPersonaFisica);

        if (dsPersonaFisica.Tables.Count > 0)
        {
            if (dsPersonaFisica.Tables[0].Rows.Count > 0)
            {
                // A DBNull column value turns into "" through ToString(), so a stored NULL path
                // also returns "".
                lsRutaImagen = dsPersonaFisica.Tables[0].Rows[0]["PerF_Imagen"].ToString().Trim();
            }
        }

        return lsRutaImagen;
    }

    /// <summary>
    /// The ID_Roll argument shadows the ID_Roll property, so this query uses only the value passed
    /// in and leaves the property unchanged.
    /// </summary>
    public System.Data.DataSet MuestraPersonaporRoll(int ID_Roll)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Cat_PersonaFisicaConsultaxRol @id_roll=" + ID_Roll.ToString();
        loData.GetData(ref dsPersonaFisica);


        return dsPersonaFisica;
    }

    /// <summary>
    /// Takes no filter; it runs the by-position procedure with no parameters and returns the shared
    /// DataSet.
    /// </summary>
    public System.Data.DataSet MuestraPersonaporPuesto()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Cat_PersonaFisicaConsultaxPuesto ";
        loData.GetData(ref dsPersonaFisica);


        return dsPersonaFisica;
    }


    /// <summary>
    /// Creates a supplier for the current person and links it to the person. It loads the person
    /// through Proveedor_Consulta, checks the first row of the last returned table, inserts the
    /// supplier through clsMELVIFEN_AxOperador, saves that operator, and finally runs
    /// relacionaPersonaFisicaProveedor. It returns true only when the last step reports success.
    /// Every check that fails records a message through generaResultado with code 1 and returns
    /// false.
    /// </summary>
    public bool generaClaveProveedorClienteContable()
    {
        bool lbResultado = false;
        DataSet loDataSet = Proveedor_Consulta();
        // Uses the last table of the result, not the first, and treats a null DataSet, no tables
        // or an empty last table the same way.
        if ((loDataSet == null) || (loDataSet.Tables.Count == 0) || (loDataSet.Tables[loDataSet.Tables.Count - 1].Rows.Count == 0))
        {
            generaResultado(1, "La consulta no devolvió ningún resultado.");
            return lbResultado;
        }

        DataRow ldrFila = loDataSet.Tables[loDataSet.Tables.Count - 1].Rows[0];
        // The checks run in this order and stop at the first failure: missing person, missing
        // ID_Persona, supplier already linked, ID_Roll other than 6, and ID_Estatus equal to 2.
        if (ldrFila["ID_PersonaFisica"].ToString() == "")
        {
            generaResultado(1, "No se encontró la Persona Física.");
            return lbResultado;
        }
        if (ldrFila["ID_Persona"].ToString() == "")
        {
            generaResultado(1, "La Persona Física no está relacionada en la base de datos de ADS.");
            return lbResultado;
        }
        if (ldrFila["ID_AxProveedor"].ToString() != "")
        {
            generaResultado(1, "La Persona Física ya está relacionada a un Proveedor.");
            return lbResultado;
        }
        // These are text comparisons of the column values, so a role stored as "06" or " 6" would
        // fail this check.
        if (ldrFila["ID_Roll"].ToString() != "6")
        {
            generaResultado(1, "El roll de la persona no es el de Operador.");
            return lbResultado;
        }
        if (ldrFila["ID_Estatus"].ToString() == "2")
        {
            generaResultado(1, "La persona está inactiva.");
            return lbResultado;
        }


        clsMELVIFEN_AxOperador lclMELVIFEN_AxOperador = new clsMELVIFEN_AxOperador();

        // Sends 21 column values joined by | in a fixed order, from Name through Street. The
        // receiving side depends on that position, so adding or reordering fields changes what
        // each position means.
        string lsAx_Proveedor_ID = lclMELVIFEN_AxOperador.InsertarProveedor(
            ldrFila["Name"].ToString() +
            "|" + ldrFila["Address"].ToString() +
            "|" + ldrFila["Phone"].ToString() +
            "|" + ldrFila["TeleFax"].ToString() +
            "|" + ldrFila["VendGroup"].ToString() +
            "|" + ldrFila["Currency"].ToString() +
            "|" + ldrFila["VATNum"].ToString() +
            "|" + ldrFila["Country"].ToString() +
            "|" + ldrFila["PaymMode"].ToString() +
            "|" + ldrFila["ZipCode"].ToString() +
            "|" + ldrFila["State"].ToString() +
            "|" + ldrFila["County"].ToString() +
            "|" + ldrFila["URL"].ToString() +
            "|" + ldrFila["Email"].ToString() +
            "|" + ldrFila["CellularPhone"].ToString() +
            "|" + ldrFila["PhoneLocal"].ToString() +
            "|" + ldrFila["TaxGroup"].ToString() +
            "|" + ldrFila["NameAlias"].ToString() +
            "|" + ldrFila["LanguageId"].ToString() +
            "|" + ldrFila["City"].ToString() +
            "|" + ldrFila["Street"].ToString()
            );

        int liInt;

        // A result that is not a whole number leaves liInt at 0. That case, like 0 or a negative
        // ID, skips the save and link and returns false without a generaResultado message in this
        // method.
        int.TryParse(lsAx_Proveedor_ID, out liInt);

        if (liInt > 0)
        {
            // The new supplier ID and the person's Name are copied to the operator object before
            // guardaProcOperador, so the saved operator carries them.
            lclMELVIFEN_AxOperador.ID_AxProveedor = lsAx_Proveedor_ID;

            lclMELVIFEN_AxOperador.AxPrv_Nombre = ldrFila["Name"].ToString();

            lclMELVIFEN_AxOperador.guardaProcOperador();

            // Stores the new ID on this instance first, because relacionaPersonaFisicaProveedor
            // builds its statement from ID_AxProveedor.
            this.ID_AxProveedor = lsAx_Proveedor_ID;
            lbResultado = relacionaPersonaFisicaProveedor();
        }


        return lbResultado;
    }

    /// <summary>
    /// Looks up the supplier data for the current person through the inherited Sentencia and
    /// GeneraSet rather than loData. An ID of 0 or less is sent as NULL.
    /// </summary>
    public DataSet Proveedor_Consulta()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_PersonaFisicaProveedor_Consulta @ID_PersonaFisica = " + (this.ID_PersonaFisica <= 0 ? "NULL" : this.ID_PersonaFisica.ToString()) 
            ;

        return this.GeneraSet();
    }

    /// <summary>
    /// Links the current person to ID_AxProveedor and returns the result of ExecConResultadoStd. An
    /// ID of 0 or less, or a blank supplier ID, is sent as NULL; otherwise the supplier ID is
    /// trimmed, has its quotes doubled and is wrapped in single quotes.
    /// </summary>
    public bool relacionaPersonaFisicaProveedor()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_PersonaFisica_Proveedor " +
            "@ID_PersonaFisica = " + (this.ID_PersonaFisica <= 0 ? "NULL" : this.ID_PersonaFisica.ToString()) + "," +
            "@ID_AxProveedor = " + (this.ID_AxProveedor == null || this.ID_AxProveedor.Trim().Length == 0 ? "NULL" : "'"+this.ID_AxProveedor.Trim().Replace("'", "''")+"'")
            ;
        return this.ExecConResultadoStd();
    }

    /// <summary>
    /// Key of the record that every load, save and supplier method reads when it builds its
    /// statement.
    /// </summary>
    public int ID_PersonaFisica
    {
        get
        {
            return li_ID_PersonaFisica;
        }
        set
        {
            li_ID_PersonaFisica = value;
        }
    }

    public int ID_RelacionLaboral
    {
        get
        {
            return li_ID_RelacionLaboral;
        }
        set
        {
            li_ID_RelacionLaboral = value;
        }
    }

    public int ID_EstadoCivil
    {
        get
        {
            return li_ID_EstadoCivil;
        }
        set
        {
            li_ID_EstadoCivil = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return li_ID_PersonaUsuario;
        }
        set
        {
            li_ID_PersonaUsuario = value;
        }
    }//Fin Property ID_PersonaUsuario

    public int ID_PersonaSupervisor
    {
        get
        {
            return li_ID_PersonaSupervisor;
        }
        set
        {
            li_ID_PersonaSupervisor = value;
        }
    }

    public int ID_Estatus
    {
        get
        {
            return li_ID_Estatus;
        }//regresa status
        set
        {
            li_ID_Estatus = value;
        }//Asigna status
    }//Fin Property status

    /// <summary>
    /// Text property; GuardaPersonaFisica sends it quoted with its single quotes doubled.
    /// </summary>
    public string ID_Persona
    {
        get
        {
            return li_ID_Persona;
        }//regresa ID_Persona
        set
        {
            li_ID_Persona = value;
        }//Asigna ID_Persona
    }//Fin Property ID_Persona

    public int ID_Departamento
    {
        get
        {
            return li_ID_Departamento;
        }//regresa ID_Departamento
        set
        {
            li_ID_Departamento = value;
        }//Asigna ID_Departamento
    }//Fin Property ID_Departamento

    public int ID_Puesto
    {
        get
        {
            return li_ID_Puesto;
        }//regresa ID_Puesto
        set
        {
            li_ID_Puesto = value;
        }//Asigna ID_Puesto
    }//Fin Property ID_Puesto

    public int ID_ParentescoBeneficiario
    {
        get
        {
            return li_ID_ParentescoBeneficiario;
        }
        set
        {
            li_ID_ParentescoBeneficiario = value;
        }
    }

    /// <summary>
    /// Property para capturar ID_Estados
    /// </summary>
    public int ID_Estados
    {
        get
        {
            return li_ID_Estados;
        }
        set
        {
            li_ID_Estados = value;
        }
    }
    /// <summary>
    /// Property para capturar ID_Municipio
    /// </summary>
    public int ID_Municipio
    {
        get
        {
            return li_ID_Municipio;
        }
        set
        {
            li_ID_Municipio = value;
        }
    }
    /// <summary>
    /// Property para capturar ID_CodigoPostal
    /// </summary>
    public int ID_CodigoPostal
    {
        get
        {
            return li_ID_CodigoPostal;
        }
        set
        {
            li_ID_CodigoPostal = value;
        }
    }

    /// <summary>
    /// Property para capturar ID_Empresa
    /// </summary>
    public int ID_Empresa
    {
        get
        {
            return li_ID_Empresa;
        }
        set
        {
            li_ID_Empresa = value;
        }
    }

    public int ID_Roll
    {
        get
        {
            return li_ID_Roll;
        }
        set
        {
            li_ID_Roll = value;
        }
    }

    public int WMS
    {
        get
        {
            return li_WMS;
        }
        set
        {
            li_WMS = value;
        }
    }

    public int ID_VehiculoFamilia
    {
        get
        {
            return li_ID_VehiculoFamilia;
        }
        set
        {
            li_ID_VehiculoFamilia = value;
        }
    }

    public int ID_Estado_LugarTrabajo
    {
        get
        {
            return li_ID_Estado_LugarTrabajo;
        }
        set
        {
            li_ID_Estado_LugarTrabajo = value;
        }
    }

    public string PerF_NumeroEmpleado
    {
        get
        {
            return li_PerF_NumeroEmpleado;
        }
        set
        {
            li_PerF_NumeroEmpleado = value;
        }
    }

    public string PerF_Nombre
    {
        get
        {
            return lst_PerF_Nombre;
        }
        set
        {
            lst_PerF_Nombre = value;
        }
    }

    public string PerF_Paterno
    {
        get
        {
            return lst_PerF_Paterno;
        }
        set
        {
            lst_PerF_Paterno = value;
        }
    }

    public string PerF_Materno
    {
        get
        {
            return lst_PerF_Materno;
        }
        set
        {
            lst_PerF_Materno = value;
        }
    }

    public string PerF_Sexo
    {
        get
        {
            return lst_PerF_Sexo;
        }
        set
        {
            lst_PerF_Sexo = value;
        }
    }

    public string PerF_Domicilio
    {
        get
        {
            return lst_PerF_Domicilio;
        }
        set
        {
            lst_PerF_Domicilio = value;
        }
    }

    public string PerF_CP
    {
        get
        {
            return lst_PerF_CP;
        }
        set
        {
            lst_PerF_CP = value;
        }
    }

    public string PerF_Telefono1
    {
        get
        {
            return lst_PerF_Telefono1;
        }
        set
        {
            lst_PerF_Telefono1 = value;
        }
    }

    public string PerF_Telefono2
    {
        get
        {
            return lst_PerF_Telefono2;
        }
        set
        {
            lst_PerF_Telefono2 = value;
        }
    }

    public string PerF_RFC
    {
        get
        {
            return lst_PerF_RFC;
        }
        set
        {
            lst_PerF_RFC = value;
        }
    }

    public string PerF_CURP
    {
        get
        {
            return lst_PerF_CURP;
        }
        set
        {
            lst_PerF_CURP = value;
        }
    }

    public string PerF_NSS
    {
        get
        {
            return lst_PerF_NSS;
        }
        set
        {
            lst_PerF_NSS = value;
        }
    }

    public string PerF_FechaIngreso
    {
        get
        {
            return lst_PerF_FechaIngreso;
        }
        set
        {
            lst_PerF_FechaIngreso = value;
        }
    }

    public string PerF_FechaNacimiento
    {
        get
        {
            return lst_PerF_FechaNacimiento;
        }
        set
        {
            lst_PerF_FechaNacimiento = value;
        }
    }

    public string PerF_FechaBaja
    {
        get
        {
            return lst_PerF_FechaBaja;
        }
        set
        {
            lst_PerF_FechaBaja = value;
        }
    }

    public string PerF_FechaNomina
    {
        get
        {
            return lst_PerF_FechaNomina;
        }
        set
        {
            lst_PerF_FechaNomina = value;
        }
    }

    public string PerF_Observaciones
    {
        get
        {
            return lst_PerF_Observaciones;
        }
        set
        {
            lst_PerF_Observaciones = value;
        }
    }

    public string PerF_MotivoSalida
    {
        get
        {
            return lst_PerF_MotivoSalida;
        }
        set
        {
            lst_PerF_MotivoSalida = value;
        }
    }

    public string PerF_NombreBeneficiario
    {
        get
        {
            return lst_PerF_NombreBeneficiario;
        }
        set
        {
            lst_PerF_NombreBeneficiario = value;
        }
    }

    /// <summary>
    /// Copied into loData.DataBase at the start of each loData method, so it must be set before
    /// those calls; it defaults to "".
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
    public string PerF_Imagen
    {
        get
        {
            return ast_PerF_Imagen;
        }
        set
        {
            ast_PerF_Imagen = value;
        }
    }
    /// <summary>
    /// Optional supplier ID; left out of GuardaPersonaFisica when blank and filled by
    /// generaClaveProveedorClienteContable after a successful insert.
    /// </summary>
    public string ID_AxProveedor
    {
        get
        {
            return ast_ID_AxProveedor;
        }
        set
        {
            ast_ID_AxProveedor = value;
        }
    }
    public int PerF_TallaCamisa
    {
        get
        {
            return ai_PerF_TallaCamisa;
        }
        set
        {
            ai_PerF_TallaCamisa = value;
        }
    }
    public int PerF_TallaPantalon
    {
        get
        {
            return ai_PerF_TallaPantalon;
        }
        set
        {
            ai_PerF_TallaPantalon = value;
        }
    }
    public int PerF_TallaZapatos
    {
        get
        {
            return ai_PerF_TallaZapatos;
        }
        set
        {
            ai_PerF_TallaZapatos = value;
        }
    }
    /// <summary>
    /// Each of the three fitness flags is sent independently; nothing in this class keeps only one
    /// of them true.
    /// </summary>
    public bool PerF_Apto
    {
        get
        {
            return ai_PerF_Apto;
        }
        set
        {
            ai_PerF_Apto = value;
        }
    }
    public bool PerF_AConsideracion
    {
        get
        {
            return ai_PerF_AConsideracion;
        }
        set
        {
            ai_PerF_AConsideracion = value;
        }
    }
    public bool PerF_NoApto
    {
        get
        {
            return ai_PerF_NoApto;
        }
        set
        {
            ai_PerF_NoApto = value;
        }
    }
    public string PerF_PrestacionesAdionales
    {
        get
        {
            return ast_PerF_PrestacionesAdionales;
        }
        set
        {
            ast_PerF_PrestacionesAdionales = value;
        }
    }
    public string PerF_Sustituye
    {
        get
        {
            return ast_PerF_Sustituye;
        }
        set
        {
            ast_PerF_Sustituye = value;
        }
    }
    public string PerF_Nota
    {
        get
        {
            return ast_PerF_Nota;
        }
        set
        {
            ast_PerF_Nota = value;
        }
    }
    public string PerF_CorreoElectronico
    {
        get
        {
            return ast_PerF_CorreoElectronico;
        }
        set
        {
            ast_PerF_CorreoElectronico = value;
        }
    }
    public int PerF_CuentaBancaria
    {
        get
        {
            return ai_PerF_CuentaBancaria;
        }
        set
        {
            ai_PerF_CuentaBancaria = value;
        }
    }
    public int ID_CertificadoTipo
    {
        get
        {
            return ai_ID_CertificadoTipo;
        }
        set
        {
            ai_ID_CertificadoTipo = value;
        }
    }
    /// <summary>
    /// Holds the person's document list. It starts as null, so callers assign a
    /// DocumentosPFCollection before they use it.
    /// </summary>
    public DocumentosPFCollection colDocs
    {
        get
        {
            return dc_Docs;
        }
        set
        {
            dc_Docs = value;
        }
    }
    /// <summary>
    /// Typed list of clsMELVIFEN_Cat_DocumentosPersonaFisica built on CollectionBase, whose inner
    /// List stores the items.
    /// </summary>
    public class DocumentosPFCollection : System.Collections.CollectionBase
    {
        public void Add(clsMELVIFEN_Cat_DocumentosPersonaFisica objProducto)
        {
            List.Add(objProducto);
        }

        /// <summary>
        /// An index outside 0 to Count - 1 is ignored with no exception; for example, Remove(3) on
        /// a list of three items does nothing.
        /// </summary>
        public void Remove(int index)
        {
            if (index <= Count - 1 && index >= 0)
            {
                List.RemoveAt(index);
            }
        }

        public clsMELVIFEN_Cat_DocumentosPersonaFisica this[int index]
        {
            // The getter casts the stored item, so an index out of range throws from the inner
            // list.
            get { return (clsMELVIFEN_Cat_DocumentosPersonaFisica)List[index]; }
            set { List[index] = (clsMELVIFEN_Cat_DocumentosPersonaFisica)value; }
        }

    }

    public DataSet CargaPersonaFisicaVacaciones()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaEventoCabConsulta " +
            " @ID_PersonaFisica = " + (this.li_ID_PersonaFisica <=0 ? "NULL" : this.li_ID_PersonaFisica.ToString()) + 
            ", @ID_NumeroEmpleado = NULL " +
            ", @ID_Procedimiento = 180";
        loData.GetData(ref this.dsPersonaFisica);
        return this.dsPersonaFisica;
    }

    public DataSet CargaPersonaFisicaIncapacidad()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaEventoCabConsulta " +
            " @ID_PersonaFisica = " + (this.li_ID_PersonaFisica <= 0 ? "NULL" : this.li_ID_PersonaFisica.ToString()) +
            ", @ID_NumeroEmpleado = NULL " +
            ", @ID_Procedimiento = 179";
        loData.GetData(ref this.dsPersonaFisica);
        return this.dsPersonaFisica;
    }

    public void Envia_Correo_PersonalNuevoIngreso()
    {
        this.Sentencia = "exec sp_MELVIFEN_EnviaCorreo_Personal_NuevoIngreso " +
            RemoverUltimaComa(
            validarParametro("@NOMBRE", this.PerF_Nombre, true) +
            validarParametro("@PUESTO", this.PerF_Observaciones, true) +
            validarParametro("@AREA", this.PerF_Nota, true)
            );
        this.GeneraSet();
    }

    public string PerF_CuentaBancaria_Numero
    {
        get
        {
            return psPerF_CuentaBancaria_Numero;
        }
        set
        {
            psPerF_CuentaBancaria_Numero = value;
        }
    }

    public string PerF_CuentaBancaria_Estatus
    {
        get
        {
            return psPerF_CuentaBancaria_Estatus;
        }
        set
        {
            psPerF_CuentaBancaria_Estatus = value;
        }
    }
}//fin de clase clsMELVIFEN_Cat_PersonaFisica
