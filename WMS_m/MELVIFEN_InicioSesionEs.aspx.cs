/*
 * Runs the login page for one account whose key arrives in the "Per" query string. Page_Load
 * checks that key and, on the first request, calls ValidaSesion, which loads the account and fills
 * Session with account-level values. imgEntrar_Click runs the steps in a fixed order:
 * ValidaSesion, then ValidaUsuario, then CargaRoll. ValidaUsuario stores the user's data in
 * Session, and CargaRoll reads the sEntidad and Id_Persona values that the earlier steps left
 * there. CargaRoll either redirects to MELVIFEN_InicioWMS.aspx or fills ddl_ID_Roll so the user
 * can pick a role, and a change of that list calls CargaRoll again. imgRecupera_Click checks an
 * e-mail address with ValidaEmail and asks for the password to be sent.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Cryptography; 

namespace WMS_m
{
    public class MELVIFEN_InicioSesionEs : System.Web.UI.Page
    {
       
        /// <summary>
        /// Holds the raw "Per" query value. Page_Load sets it on every request, including
        /// postbacks, before any click or change handler runs, so the handlers can rely on it.
        /// </summary>
        private string BasedeDatos;
        /// <summary>
        /// Every method that uses this field replaces it with a new instance, so no state carries
        /// from one call to the next.
        /// </summary>
        private clsMELVIFEN_Prc_InicioSesion loInicioSesion;

        protected HtmlForm form1;
        protected HtmlInputText txtAlias;
        protected HtmlInputPassword txtPassword;
        protected HtmlGenericControl divRol;
        protected DropDownList ddl_ID_Roll;
        protected ImageButton imgEntrar;
        protected HtmlInputText txtPws;
        protected ImageButton imgRecupera;

        protected void Page_Load(object sender, EventArgs e)
        {
            BasedeDatos = Request.QueryString["Per"];
          
            // A missing or blank key only shows the error. Later click handlers can still run on a
            // postback.
            if (BasedeDatos == null || (BasedeDatos.Trim().Length == 0))
            {
                clsMELVIFEN_Utils.muestraError(this, "No ha indicado una base de datos para conectarse a WMS.");
            }
            else if (!IsPostBack)
            {
                // Seeds the culture that the error branches read later. Session keys are not
                // case-sensitive, so the later reads of "Culture" see this value.
                if (Session["culture"] == null)
                {
                    Session.Add("culture", "es-MX");
                }

                if (BasedeDatos != null)
                {
                    ValidaSesion();
                    
                }
                else
                {
                    if(Session["Culture"].ToString().Equals("es-MX"))
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Error : Ingrese una cuenta en la BARRA DE DIRECCIÓN.");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Error : Invalid Account.");
                    }
                }
            }
        }


        
        private void ValidaSesion()
        {
            // Looks the account up by name: the trimmed "Per" value goes into both BasedeDatos and
            // Is_NombreCuenta, with ID_Cuenta 0.
            loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();
            loInicioSesion.BasedeDatos = BasedeDatos.Trim();
            loInicioSesion.Is_NombreCuenta = BasedeDatos.Trim();
            loInicioSesion.Idioma = Session["Culture"].ToString();
            loInicioSesion.ID_Cuenta = 0;
            
          

            DataSet lds;
            try
            {
                lds = loInicioSesion.CargaInfoCuenta();

            } catch (Exception ex)
            {
                // Only es-MX, en-US and en get a message. Any other culture returns silently, and
                // Session is left unchanged.
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "No puede iniciar sesion en esta cuenta");
                }
                else if (Session["Culture"].ToString().Equals("en-US") || Session["Culture"].ToString().Equals("en"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "You can not log into this account");
                }
                return;

            }
            // Only the first row is used. An empty table means the account name was not found.
            if (lds.Tables[0].Rows.Count > 0)
            {
                // Session.Add overwrites existing keys, so these lines clear any values left by an
                // earlier login before the account data is written. ValidaUsuario fills most of
                // these keys again afterwards. lang is always set to es-MX here.
                Session.Add("ID_Persona", "");
                Session.Add("ID_Permiso", "");
                Session.Add("Per_Nombre", "");
                Session.Add("sBase", "");
                Session.Add("sEntidad", "");
                Session.Add("Per_Imagen", "");
                Session.Add("sRol", "");
                Session.Add("Rol_Nombre", "");
                Session.Add("lang", "es-MX");
                if (lds.Tables[0].Rows[0]["Pem_Imagen"].ToString().Trim() == "")
                {
                }
                else
                { 
                }

                Session.Add("AliasCuenta", lds.Tables[0].Rows[0]["Pem_Alias"].ToString().Trim());

                // sBase becomes the account's Pem_RazonSocial, replacing the raw query value that
                // imgEntrar_Click may have stored. Later code uses it for the AppSettings lookup
                // and the DataAccess database.
                Session["sBase"] = lds.Tables[0].Rows[0]["Pem_RazonSocial"].ToString().Trim();
                Session["sBaseD"] = Session["sBase"];

                Session["sEntidad"] = lds.Tables[0].Rows[0]["ID_PersonaEntidad"].ToString().Trim();

                // This compares sBase, the Pem_RazonSocial value, against the two literal names.
                if (Session["sBase"].ToString() != "FH_DISTRIBUCION" && Session["sBase"].ToString() != "FH_ADS")
                {
                    Session["sClienteContable"] = lds.Tables[0].Rows[0]["Pem_ClienteContable"].ToString().Trim();
                }
                else
                {    //clave se deja quemada para la base de distribucion
                    Session["sClienteContable"] = "32474";
                }


               
            }
            else
            {
                if(Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error : La cuenta no existe en el sistema.");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error: The account does not exist in the system.");
                }
                
            }  
        }

        /// <summary>
        /// Messages here are in Spanish only. Alias and password are trimmed before the empty
        /// checks and again before they are passed to ValidaUsuario.
        /// </summary>
        protected void imgEntrar_Click(object sender, ImageClickEventArgs e)
        {
            if (txtAlias.Value.Trim().Length == 0)
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe indicar su nombre de usuario.");
            }
            else if (txtPassword.Value.Trim().Length == 0)
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe indicar su contraseña.");
            }
            else
            {
                try
                {
                    // Without wmsCookie, a cookie storing the "Per" value is added and expires one
                    // day later. Errors while writing it are ignored.
                    if (Request.Cookies["wmsCookie"] == null)
                    {
                        //Guardamos la informacion de entrada en el usuario
                        try
                        {
                            HttpCookie ck;

                            if (Request.Cookies["wmsCookie"] != null)
                            {
                                if (Request.Cookies["wmsCookie"]["Cuenta"] != null)
                                {
                                    ck = new HttpCookie("wmsCookie");
                                    ck["Cuenta"] = Request.QueryString["Per"].ToString();
                                    ck.Expires = DateTime.Now.AddDays(1);
                                    Response.Cookies.Add(ck);
                                }
                            }
                            else
                            {
                                ck = new HttpCookie("wmsCookie");
                                ck["Cuenta"] = Request.QueryString["Per"].ToString();
                                ck.Expires = DateTime.Now.AddDays(1);
                                Response.Cookies.Add(ck);
                            }
                        }
                        catch (System.Exception ex)
                        {
                        }

                        BasedeDatos = Request.QueryString["Per"].ToString();
                        // sBase is seeded only when Session lacks it. The ValidaSesion call below
                        // replaces it with Pem_RazonSocial in either case.
                        if (Session["sBase"] == null)
                        {
                            Session.Add("sBase", Request.Cookies["wmsCookie"]["Cuenta"].ToString());
                        }
                    }
                    else
                    {
                        if (Session["sBase"] == null)
                        {
                            Session.Add("sBase", Request.QueryString["Per"].ToString());
                        }
                        BasedeDatos = Request.QueryString["Per"].ToString();
                    }
                    if (Session["culture"] == null)
                    {
                        Session.Add("culture", "es-MX");
                    }

                    // ValidaSesion must run first: it sets sBase and sEntidad, which ValidaUsuario
                    // and CargaRoll read. It also clears ID_Persona and the other user keys that
                    // ValidaUsuario then fills.
                    ValidaSesion();
                    ValidaUsuario(txtAlias.Value.Trim(), txtPassword.Value.Trim(), BasedeDatos);
                }
                catch (System.Exception ex)
                {
                    // Any exception from the cookie, session or user steps ends here, and its
                    // message is shown after the Spanish prefix.
                    clsMELVIFEN_Utils.muestraError(this, "No se completó el proceso de login debido a: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Chooses the user's role and finishes the login. The dropdown value is parsed first: text
        /// that is not a number gives 0, and the "-1" placeholder gives -1, so neither counts as a
        /// choice. Session values Id_Persona and sEntidad must hold integers, or int.Parse throws.
        /// </summary>
        private void CargaRoll(string fsBase)
        {
            loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();

            int li_ID_Rul;
            int.TryParse(ddl_ID_Roll.SelectedValue, out li_ID_Rul);

            loInicioSesion.BasedeDatos = fsBase.Trim();
            loInicioSesion.ID_Persona = int.Parse(Session["Id_Persona"].ToString().Trim());
            loInicioSesion.ID_Cuenta = int.Parse(Session["sEntidad"].ToString().Trim());

            DataSet ds = loInicioSesion.CargaUsuarioRoll();

            if (ds.Tables[0].Rows.Count > 0)
            {
                // Example: one role row and no choice uses that row. Three rows with role 5
                // selected uses 5 and the selected item's text. Three rows with no choice skips
                // this branch and rebuilds the list.
                if (ds.Tables[0].Rows.Count == 1 || li_ID_Rul > 0)
                {
                    if (li_ID_Rul > 0)
                    {
                        Session["ID_Roll"] = li_ID_Rul.ToString();
                        Session["sRol"] = li_ID_Rul.ToString();
                        Session["rol_Nombre"] = ddl_ID_Roll.SelectedItem.Text;
                    }
                    else
                    {
                        Session["ID_Roll"] = ds.Tables[0].Rows[0]["ID_Roll"].ToString().Trim();
                        Session["sRol"] = ds.Tables[0].Rows[0]["ID_Roll"].ToString().Trim();
                        Session["rol_Nombre"] = ds.Tables[0].Rows[0]["Rol_Nombre"].ToString().Trim();
                    }

                    // Reloads the account by ID, with an empty name, only to fetch Pem_Imagen. If
                    // no row comes back, SinImagen.png is used.
                    loInicioSesion.BasedeDatos = fsBase.Trim();
                    loInicioSesion.Is_NombreCuenta = "";
                    loInicioSesion.ID_Cuenta = int.Parse(Session["sEntidad"].ToString().Trim());

                    ds = loInicioSesion.CargaInfoCuenta();

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        Session["Per_Imagen"] = ds.Tables[0].Rows[0]["Pem_Imagen"].ToString();
                    }
                    else
                    {
                        Session["Per_Imagen"] = "SinImagen.png";
                    }

                    // The next page receives the user's first name, the image and the role ID as
                    // query values.
                    Response.Redirect("MELVIFEN_InicioWMS.aspx" + "?Usuario=" + Session["Per_Nombre"].ToString().Trim() + "&Logo=" + Session["Per_Imagen"].ToString().Trim() + "&perm=" + Session["sRol"].ToString());
                }
                else if (ds.Tables[0].Rows.Count != 1)
                {
                    // Binds the returned roles, then puts a "-1" placeholder at the top and
                    // selects it, so the next call treats the list as having no choice yet.
                    ddl_ID_Roll.DataTextField = "Rol_Nombre";
                    ddl_ID_Roll.DataValueField = "ID_Roll";
                    ddl_ID_Roll.DataSource = ds.Tables[0];
                    ddl_ID_Roll.DataBind();
                    ddl_ID_Roll.Items.Insert(0, new ListItem("Seleccione un rol...", "-1"));
                    ddl_ID_Roll.ClearSelection();
                    ddl_ID_Roll.Items.FindByValue("-1").Selected = true;
                    // Registers jQuery code that reveals the role selector.
                    clsMELVIFEN_Utils.registraScript(this, "$('.divRol').show('slow');");
                }
            }
            else
            {
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error: Usuario sin Roll.");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error: User without Roll.");
                }
            }
        }

     

        /// <summary>
        /// Authenticates AUser and APass against the base named by fsBase and stores the user's
        /// data in Session. sServidor is read from the AppSettings key "info" plus sBase and is
        /// null when that key is absent.
        /// </summary>
        private void ValidaUsuario(String AUser, String APass, String fsBase)
        {
            loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();
            Session["sServidor"] = ConfigurationManager.AppSettings.Get("info" + Session["sBase"].ToString().Trim());

            loInicioSesion.BasedeDatos = fsBase.Trim();
            loInicioSesion.ID_Persona = 0;
            loInicioSesion.Is_Usuario = AUser.Trim();
            loInicioSesion.Is_Contraseña = APass.Trim();
            
            DataSet ds = loInicioSesion.CargaUsuario();

            // No tables and no rows both produce the same "wrong user" message.
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {

                    Session["Per_Nombre"] = ds.Tables[0].Rows[0]["Per_Nombre"].ToString().Trim();
                    // Joins first name and both surnames with spaces. The outer Trim drops the
                    // trailing spaces left by empty surnames.
                    Session["Per_NombreCompleto"] = (ds.Tables[0].Rows[0]["Per_Nombre"].ToString().Trim() + " " + ds.Tables[0].Rows[0]["Per_Paterno"].ToString().Trim() + " " + ds.Tables[0].Rows[0]["Per_Materno"].ToString().Trim()).Trim();
                    Session["ID_Persona"] = ds.Tables[0].Rows[0]["ID_Persona"].ToString().Trim();
                    Session["ID_Permiso"] = ds.Tables[0].Rows[0]["ID_Permiso"].ToString().Trim();
                    Session["sRol"] = ds.Tables[0].Rows[0]["ID_roll"].ToString().Trim();

                    // Unlike ValidaSesion, this test uses fsBase, the "Per" value, and a different
                    // second name. For those two names both values are forced to "0". Elsewhere,
                    // empty columns become "0".
                    if (fsBase.Trim() != "FH_DISTRIBUCION" && fsBase.Trim() != "FH_LORRENIA")
                    {
                        Session["sID_PersonaAeropuerto"] = (ds.Tables[0].Rows[0]["ID_PersonaAeropuerto"].ToString().Trim() == "" ? "0" : ds.Tables[0].Rows[0]["ID_PersonaAeropuerto"].ToString().Trim());
                        Session["sBaseAduana"] = (ds.Tables[0].Rows[0]["Per_Aduana"].ToString().Trim() == "" ? "0" : ds.Tables[0].Rows[0]["Per_Aduana"].ToString().Trim());
                    }
                    else
                    {
                        Session["sID_PersonaAeropuerto"] = "0";
                        Session["sBaseAduana"] = "0";
                    }

                    // A database null warehouse becomes an empty string rather than the text of
                    // DBNull.
                    if (ds.Tables[0].Rows[0]["ID_Almacen"] == DBNull.Value)
                    {
                       Session["GlAlmacen"] = "";
                    }
                    else
                    {
                        Session["GlAlmacen"] = ds.Tables[0].Rows[0]["ID_Almacen"].ToString().Trim();
                    }

                    DataAccess oDataAccess = new DataAccess();
                    oDataAccess.DataBase = Session["sBase"].ToString();
                    // Saves the session culture for this user. Apostrophes in the culture are
                    // doubled to keep the quoted literal intact. ds is not read again after this
                    // call.
                    oDataAccess.Sentencia = "exec sp_MELVIFEN_GuardaIdiomaUsuario @ID_persona=" + Session["ID_Persona"].ToString() + ", @Idioma='" + Session["culture"].ToString().Replace("'", "''") + "'";
                    oDataAccess.GetData(ref ds);

                    //Carga el rol del usuario			
                    CargaRoll(fsBase);
                    
                }
                else
                {
                    if (Session["Culture"].ToString().Equals("es-MX"))
                    {
                        clsMELVIFEN_Utils.muestraError(this,"Usuario Incorrecto.");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Wrong user.");
                    }
                }
            }
            else
            {
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Usuario Incorrecto.");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "Wrong user.");
                }
            }    
        }

        /// <summary>
        /// Re-runs role selection with the newly chosen value. This passes the session's sBase, set
        /// from Pem_RazonSocial, whereas the login click passes the "Per" value.
        /// </summary>
        protected void ddl_ID_Roll_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaRoll(Session["sBase"].ToString().Trim());
        }

        /// <summary>
        /// Sends access keys to the given address. The address must first pass ValidaEmail.
        /// </summary>
        protected void imgRecupera_Click(object sender, ImageClickEventArgs e)
        {
            if (!ValidaEmail(this.txtPws.Value.Trim()))
            {
                clsMELVIFEN_Utils.muestraError(this,"Por favor, especifíca una dirección de correo válida");
            }
            else
            {
                // When Session has expired but the page still carries "Per", the account is
                // reloaded to restore sBase before the request.
                if (Session["sBase"] == null && BasedeDatos != null && BasedeDatos.Trim().Length > 0)
                {
                    if (Session["culture"] == null)
                    {
                        Session.Add("culture", "es-MX");
                    }
                    ValidaSesion();
                }
                // If sBase is still absent, for example because the account lookup failed, the
                // request stops here.
                if (Session["sBase"] == null)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Su sesión ha expirado, favor de intentarlo nuevamente.");
                    return;
                }
                loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();
                loInicioSesion.BasedeDatos = Session["sBase"].ToString().Trim();
                DataSet ds = loInicioSesion.RecuperaPassword(this.txtPws.Value.Trim());

                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Success is reported by a first-row Error column equal to "0". Any other
                    // value shows that row's ErrorDesc.
                    if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                    {
                        clsMELVIFEN_Utils.muestraExito(this,"Se enviaron las claves de acceso al correo indicado, favor de verificarlo");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this,ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                    }
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this,"Ocurrio algun error al recuperar sus datos, favor de ponerse en contacto con el area de sistemas");
                    return;
                }
                loInicioSesion = null;
            }
        }

        private bool ValidaEmail(string emailAddress)
        {
            bool valid = false;
            string expresion = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";

            if (System.Text.RegularExpressions.Regex.IsMatch(emailAddress, expresion))
            {
                if (System.Text.RegularExpressions.Regex.Replace(emailAddress, expresion, String.Empty).Length == 0)
                {
                    valid = true;
                }
                else
                {
                    valid = false;
                }
            }
            else
            {
                valid = false;
            }
            return valid;
        }
    }
}
