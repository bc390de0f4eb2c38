/*
 * Groups helpers for ASP.NET pages and outgoing mail: an alert script, message lookup in a
 * DropDownList, a numeric check, SMTP sends and an FTP upload. Every EnviaNotificacion overload
 * and EnviaNotificacionHermes read sender, host, credentials and port from the first row of a
 * settings procedure. The overloads taking Entidad also need a non-blank server parameter row in
 * that database. EnviaReporte finds a report's recipients and passes the comma-joined list to an
 * Entidad overload. Callers set Archivo, lstArchivos and lstMemArchivos before sending; the
 * Entidad overloads delete Archivo after a send, and EnviaReporte deletes it again at its end.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.Net;
using System.IO;
using System.Net.Mime;

/// <summary>
/// Descripción breve de ClsUtilities
/// </summary>
public class ClsUtilities
{

    string mLang = "";
    public String Idioma
    {
        get { return mLang; }
        set { mLang = value; }
    }

    /// <summary>
    /// Shared by the three overloads that take Entidad; each sets DataBase to Entidad before its
    /// two queries, so both queries read from that same database.
    /// </summary>
    private DataAccess loData = new DataAccess();
    //auxiliares para envio de correos
    private string _Archivo;
    /// <summary>
    /// Path of a working file: the MemoryStream overload takes the attachment's content type and
    /// display name from it, and the Entidad overloads delete it after Send returns.
    /// </summary>
    public string Archivo
    {
        get { return _Archivo; }
        set { _Archivo = value; }
    }

    /// <summary>
    /// Attachment names for the first Entidad overload, matched by position with lstMemArchivos:
    /// item i's extension picks the content type, and its file name labels stream i.
    /// </summary>
    private List<string> _lstArchivos;

    public List<string> lstArchivos
    {
        get { return _lstArchivos; }
        set { _lstArchivos = value; }
    }

    /// <summary>
    /// Must hold at least as many streams as lstArchivos has names; a missing entry makes the first
    /// Entidad overload return without sending.
    /// </summary>
    private List<MemoryStream> _lstMemArchivos;

    public List<MemoryStream> lstMemArchivos
    {
        get { return _lstMemArchivos; }
        set { _lstMemArchivos = value; }
    }

    public ClsUtilities()
    {
    }

    /// <summary>
    /// Turns CRLF and LFCR pairs into spaces and single quotes into hyphens so the text stays
    /// inside one JavaScript string literal; a lone \n or \r is left as is. Example: "It's
    /// done\r\n" becomes "It-s done ". The script is registered under the key showmessage, so only
    /// the first call with that key in a page request takes effect.
    /// </summary>
    public void ShowMessage(string msgtext, Page oPage)
    {
        msgtext = msgtext.Replace("\n\r", " ").Replace("\r\n", " ");
        string sScriptText = "";
        sScriptText = sScriptText + "<script language='JavaScript'>";
        sScriptText = sScriptText + "window.alert('" + msgtext.Replace("'", "-") + "');";
        sScriptText = sScriptText + "</script>";
        oPage.RegisterStartupScript("showmessage", sScriptText);
    }

    /// <summary>
    /// Returns the trimmed Text of the list item whose Value equals the trimmed IdError, or an
    /// empty string when no item matches; the list serves as a table of message texts.
    /// </summary>
    public string Aviso(string IdError, DropDownList dlMensajes)
    {
        ListItem length = new ListItem();
        length = dlMensajes.Items.FindByValue(IdError.Trim());
        if (length != null)
        {
            return length.Text.Trim();
        }
        return ("");
    }

    /// <summary>
    /// Blank or all-whitespace input is turned into "0" and counts as numeric; any other text is
    /// numeric when Double.Parse accepts it under the current culture. A null argument throws at
    /// Trim, before the try.
    /// </summary>
    public Boolean IsNumeric(String s)
    {
        if (s.Trim().Length == 0) s = "0";
        try
        {
            Double.Parse(s);
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends with the Entidad database's settings and attachments built from lstArchivos and
    /// lstMemArchivos. Every exception inside the send is caught and dropped, so the caller gets no
    /// sign of failure.
    /// </summary>
    public void EnviaNotificacion(string Entidad, string Correos, string Asunto, string CuerpodelMensaje)
    {
        string ServidorSMTP = "";
        DataSet ldsSrvCorreo = new DataSet();
        loData.DataBase = Entidad;
        // Only a row whose pag_valor is non-blank counts; with none, the method returns without
        // sending. The host actually used comes from the Servidor column of the next query, not
        // from this value.
        loData.Sentencia = "select pag_valor from melvifen_gestionparametro where pag_parametro='ID_ServidorCorreo' and len(rtrim(pag_valor))>0 ";
        loData.GetData(ref ldsSrvCorreo);
        DataSet dsDatos = new DataSet();
        // The first row of this result supplies UsuarioMensaje as sender, Servidor as host,
        // Usuario and Password as credentials, and PuertoSMTP as port.
        loData.Sentencia = "EXec sp_MELVIFEN_ParametrosCorreo";
        loData.GetData(ref dsDatos);
        // This is the default type, and ct is not reset for each file, so an extension outside the
        // switch reuses the previous file's type. Example: [a.txt, b.csv] attaches b.csv as
        // text/plain.
        ContentType ct = new ContentType("application/pdf");
        Attachment attachment = null;

        if (ldsSrvCorreo.Tables[0].Rows.Count > 0)
        {
            try
            {
                ServidorSMTP = ldsSrvCorreo.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                MailMessage message = new System.Net.Mail.MailMessage(dsDatos.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), Correos, Asunto, CuerpodelMensaje);
                message.IsBodyHtml = true;

                int lnIndex = 0;

                // A null lstArchivos is treated as an empty list, so the message goes out with
                // only its body.
                foreach (string item in lstArchivos ?? new List<string>())
                {

                    switch (System.IO.Path.GetExtension(item))
                    {

                        case ".xls":
                            ct = new ContentType("application/octet-stream");
                            break;

                        case ".pdf":
                            ct = new ContentType("application/pdf");
                            break;

                        case ".txt":
                            ct = new ContentType("text/plain");
                            break;

                        default:
                            break;

                    }

                    // If lstMemArchivos is null or shorter than lstArchivos, this throws and the
                    // return exits with nothing sent and Archivo kept; the finally block still
                    // runs.
                    try
                    {
                        attachment = new Attachment(lstMemArchivos[lnIndex], ct);
                    }
                    catch
                    {
                        return;
                    }

                    attachment.ContentDisposition.FileName = Path.GetFileName(item);
                    message.Attachments.Add(attachment);
                    lnIndex++;
                }
                MailAddress from = new MailAddress(dsDatos.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), "ADS");
                message.From = from;
                SmtpClient client = new SmtpClient(dsDatos.Tables[0].Rows[0]["Servidor"].ToString().Trim());
                client.Credentials = new System.Net.NetworkCredential(dsDatos.Tables[0].Rows[0]["Usuario"].ToString().Trim(), dsDatos.Tables[0].Rows[0]["Password"].ToString().Trim());
                // A PuertoSMTP value that is not an integer throws here and lands in the empty
                // catch, so no mail is sent.
                client.Port = int.Parse(dsDatos.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                message.From = from;
                client.Send(message);
                message = null;
                // Reached only after Send returns; File.Exists is false for a null or empty path,
                // so an unset Archivo is skipped.
                if (System.IO.File.Exists(Archivo)) System.IO.File.Delete(Archivo);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (attachment != null) attachment.Dispose();
            }
        }
    }

    /// <summary>
    /// Attaches files read from disk by path, without the content-type switch. Unlike the first
    /// overload, failures are rethrown to the caller, including a null Archivos, yet a missing
    /// server parameter row still returns silently.
    /// </summary>
    public void EnviaNotificacion(string Entidad, string Correos, string Asunto, string CuerpodelMensaje, List<string> Archivos)
    {
        string ServidorSMTP = "";
        DataSet ldsSrvCorreo = new DataSet();
        loData.DataBase = Entidad;
        loData.Sentencia = "select pag_valor from melvifen_gestionparametro where pag_parametro='ID_ServidorCorreo' and len(rtrim(pag_valor))>0 ";
        loData.GetData(ref ldsSrvCorreo);
        DataSet dsDatos = new DataSet();
        loData.Sentencia = "EXec sp_MELVIFEN_ParametrosCorreo";
        loData.GetData(ref dsDatos);
        ContentType ct = new ContentType("application/pdf");
        Attachment attachment = null;

        if (ldsSrvCorreo.Tables[0].Rows.Count > 0)
        {
            try
            {
                ServidorSMTP = ldsSrvCorreo.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                MailMessage message = new System.Net.Mail.MailMessage(dsDatos.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), Correos, Asunto, CuerpodelMensaje);
                message.IsBodyHtml = true;

                int lnIndex = 0;

                foreach (string item in Archivos)
                {

                    try
                    {
                        // Throws when a path in Archivos cannot be opened; the rethrow passes
                        // through the outer catch to the caller before anything is sent.
                        attachment = new Attachment(item);
                    }
                    catch
                    {
                        throw;
                    }

                    attachment.ContentDisposition.FileName = Path.GetFileName(item);
                    message.Attachments.Add(attachment);
                    lnIndex++;
                }

                MailAddress from = new MailAddress(dsDatos.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), "ADS");
                message.From = from;
                SmtpClient client = new SmtpClient(dsDatos.Tables[0].Rows[0]["Servidor"].ToString().Trim());
                client.Credentials = new System.Net.NetworkCredential(dsDatos.Tables[0].Rows[0]["Usuario"].ToString().Trim(), dsDatos.Tables[0].Rows[0]["Password"].ToString().Trim());
                client.Port = int.Parse(dsDatos.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                message.From = from;
                client.Send(message);
                message = null;
                // Deletes the file named by the Archivo property, not the files listed in
                // Archivos.
                if (System.IO.File.Exists(Archivo)) System.IO.File.Delete(Archivo);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (attachment != null) attachment.Dispose();
            }
        }
    }


    /// <summary>
    /// Sends one in-memory attachment whose content type and display name come from Archivo, so set
    /// Archivo before calling.
    /// </summary>
    public void EnviaNotificacion(string Entidad, string Correos, string Asunto, string CuerpodelMensaje, MemoryStream Mem_Archivo)
    {
        string ServidorSMTP = "";
        DataSet ldsSrvCorreo = new DataSet();
        loData.DataBase = Entidad;
        loData.Sentencia = "select pag_valor from melvifen_gestionparametro where pag_parametro='ID_ServidorCorreo' and len(rtrim(pag_valor))>0 ";
        loData.GetData(ref ldsSrvCorreo);
        DataSet dsDatos = new DataSet();
        loData.Sentencia = "EXec sp_MELVIFEN_ParametrosCorreo";
        loData.GetData(ref dsDatos);
        ContentType ct = new ContentType("application/pdf");
        // The match is case-sensitive: "r.XLS" falls to default and keeps application/pdf. The
        // attachment is built from this type before the server row is checked.
        switch (Path.GetExtension(Archivo))
        {

            case ".xls":
                ct = new ContentType("application/octet-stream");
                break;

            case ".pdf":
                ct = new ContentType("application/pdf");
                break;

            case ".txt":
                ct = new ContentType("text/plain");
                break;

            default:
                break;

        }
        // A null stream sends the body alone.
        Attachment attachment = Mem_Archivo != null ? new Attachment(Mem_Archivo, ct) : null;

        // Any failure inside, such as an empty settings result or a bad port, is caught and
        // dropped without a signal to the caller.
        try
        {
            if (ldsSrvCorreo.Tables[0].Rows.Count > 0)
            {
                ServidorSMTP = ldsSrvCorreo.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                MailMessage message = new System.Net.Mail.MailMessage(dsDatos.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), Correos, Asunto, CuerpodelMensaje);
                message.IsBodyHtml = true;
                if (Mem_Archivo != null)
                {
                    attachment.ContentDisposition.FileName = Path.GetFileName(Archivo);
                    message.Attachments.Add(attachment);
                }
                MailAddress from = new MailAddress(dsDatos.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), "ADS");
                message.From = from;
                SmtpClient client = new SmtpClient(dsDatos.Tables[0].Rows[0]["Servidor"].ToString().Trim());
                client.Credentials = new System.Net.NetworkCredential(dsDatos.Tables[0].Rows[0]["Usuario"].ToString().Trim(), dsDatos.Tables[0].Rows[0]["Password"].ToString().Trim());
                client.Port = int.Parse(dsDatos.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                message.From = from;
                client.Send(message);
                message = null;
                // Disposing the attachment also disposes its content stream, so the caller's
                // MemoryStream can't be read after a successful send.
                if (attachment != null) attachment.Dispose();
                if (System.IO.File.Exists(Archivo)) System.IO.File.Delete(Archivo);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Sends from a fixed sender address, with settings from the procedure in a fixed database and
    /// without the server parameter check of the Entidad overloads. Returns true once Send
    /// completes and false on any exception.
    /// </summary>
    public bool EnviaNotificacion(string[] destinatarios, string asunto, string msj)
    {
        string emailFrom = "ADS@notificaciones.example";
        string noRep = msj;
        string Username = String.Empty;
        string Server = String.Empty;
        string Password = String.Empty;
        string Port = String.Empty;

        MailMessage mailMessage = new MailMessage();
        DataAccess sBody = new DataAccess();
        DataSet oDs = new DataSet();

        try
        {
            // Obtenemos la información de salida de la cuenta de correo
            sBody.DataBase = "FH_ADS";
            sBody.Sentencia = "Exec sp_MELVIFEN_ParametrosCorreo";
            sBody.GetData(ref oDs);
            // A result with no tables makes Tables[0] throw, which the catch also turns into
            // false.
            if (oDs.Tables == null || oDs.Tables[0].Rows.Count < 1) return false;

            Username = oDs.Tables[0].Rows[0]["Usuario"].ToString().Trim();
            Server = oDs.Tables[0].Rows[0]["Servidor"].ToString().Trim();
            Password = oDs.Tables[0].Rows[0]["Password"].ToString().Trim();
            Port = oDs.Tables[0].Rows[0]["puertoSMTP"].ToString().Trim();


            mailMessage.From = new MailAddress(emailFrom);

            // Each entry must be one address; an invalid or empty entry throws in MailAddress, and
            // the method returns false before sending.
            foreach (String destinatario in destinatarios)
                mailMessage.To.Add(new MailAddress(destinatario));

            mailMessage.Subject = asunto;
            mailMessage.Body = noRep;
            mailMessage.IsBodyHtml = true;

            SmtpClient smtp = new SmtpClient(Server);
            smtp.Credentials = new System.Net.NetworkCredential(Username, Password);
            smtp.Port = int.Parse(Port);
            smtp.Send(mailMessage);
            mailMessage = null;
            return true;
        }
        catch (Exception e)
        {
            // The exception message is dropped; callers only see false.
            mailMessage = null;
            string error = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Looks up the report by description in database Cuenta, takes ID_menu from its first row and
    /// gathers the recipients' addresses. It sends through the first Entidad overload, which takes
    /// attachments from lstArchivos and lstMemArchivos. Exceptions are swallowed.
    /// </summary>
    public void EnviaReporte(string Cuenta, string Reporte, string Asunto, string CuerpodelMensaje)
    {
        cls_MELVIFEN_Cat_Reporte_Destinatarios loDestinatarios = new cls_MELVIFEN_Cat_Reporte_Destinatarios();
        clsMELVIFEN_Cat_Menu loReporte = new clsMELVIFEN_Cat_Menu();

        try
        {
            loReporte.BasedeDatos = Cuenta;
            loReporte.Men_Descripcion = Reporte;
            DataSet lds_Reporte = loReporte.MuestraMenuReportes();
            if (lds_Reporte.Tables[0].Rows.Count > 0)
            {
                loDestinatarios.BasedeDatos = Cuenta;
                loDestinatarios.ID_Menu = int.Parse(lds_Reporte.Tables[0].Rows[0]["ID_menu"].ToString());
                DataSet lds_Destinatarios = loDestinatarios.BuscaDestinatarios();
                string lstrDestinatarios = "";
                if (lds_Destinatarios.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow ldtr in lds_Destinatarios.Tables[0].Rows)
                        lstrDestinatarios = lstrDestinatarios + ldtr["reDes_CorreoElectronico"].ToString().Trim() + ",";
                    // Cuts the trailing comma: for "a,b," the trimmed length is 4, so Substring(0,
                    // 3) gives "a,b".
                    string Correos = lstrDestinatarios.Substring(0, lstrDestinatarios.Trim().Length - 1);
                    // The subject gets a space and Cuenta appended; Cuenta is also the database
                    // whose mail settings are used.
                    EnviaNotificacion(Cuenta, Correos, Asunto + " " + Cuenta, CuerpodelMensaje);
                }
            }
        }
        catch
        { }

        // Runs whether or not a message went out, after any delete already done by the send.
        if (System.IO.File.Exists(Archivo)) System.IO.File.Delete(Archivo);
    }

    /// <summary>
    /// Uses the same recipient lookup, but sends a single stream through the MemoryStream overload.
    /// The subject is built from a fixed prefix, Reporte and Cuenta, and the attachment's name and
    /// type come from Archivo.
    /// </summary>
    public void EnviaReporte(string Cuenta, string Reporte, MemoryStream memArch, string CuerpoMensaje)
    {
        cls_MELVIFEN_Cat_Reporte_Destinatarios loDestinatarios = new cls_MELVIFEN_Cat_Reporte_Destinatarios();
        clsMELVIFEN_Cat_Menu loReporte = new clsMELVIFEN_Cat_Menu();

        try
        {
            loReporte.BasedeDatos = Cuenta;
            loReporte.Men_Descripcion = Reporte;
            DataSet lds_Reporte = loReporte.MuestraMenuReportes();
            if (lds_Reporte.Tables[0].Rows.Count > 0)
            {
                loDestinatarios.BasedeDatos = Cuenta;
                loDestinatarios.ID_Menu = int.Parse(lds_Reporte.Tables[0].Rows[0]["ID_menu"].ToString());
                DataSet lds_Destinatarios = loDestinatarios.BuscaDestinatarios();
                string lstrDestinatarios = "";
                if (lds_Destinatarios.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow ldtr in lds_Destinatarios.Tables[0].Rows)
                        lstrDestinatarios = lstrDestinatarios + ldtr["reDes_CorreoElectronico"].ToString().Trim() + ",";
                    string Correos = lstrDestinatarios.Substring(0, lstrDestinatarios.Trim().Length - 1);
                    EnviaNotificacion(Cuenta, Correos, "ADS Envio de Reporte " + Reporte + " " + Cuenta, CuerpoMensaje, memArch);
                }
            }
        }
        catch
        { }
        // As in the other overload, Archivo is removed even when nothing was sent.
        if (System.IO.File.Exists(Archivo)) System.IO.File.Delete(Archivo);
    }

    /// <summary>
    /// Uploads a local file in binary mode into a fixed pending folder on an FTP host, with
    /// credentials from the FtpUsuario and FtpPassword appSettings keys. There is no try block, so
    /// file or network errors reach the caller.
    /// </summary>
    public void SendFtpFile(String ficheroEnviar)
    {
        /*
         * /fh_calranex/out/pendiente   folder donde se dejan los archivos a enviar en txt
         * /fh_calranex/out/enviados    folder donde podran revisar el estatus del archivo enviado
         * /fh_calranex/out/rechazados  folder del archivo que fue rechazado podran identificar que registros no fueron aceptados
         * /fh_calranex/in  folder para depositar los archivos en txt que se entregaron a Calranex
         */
        string hostFTP = "10.10.4.4";
        string carpetaFTP = "/fh_calranex/out/pendiente/";
        String user = System.Configuration.ConfigurationManager.AppSettings["FtpUsuario"];
        String password = System.Configuration.ConfigurationManager.AppSettings["FtpPassword"];
        // Only the file name is kept from the local path. Example: a local C:\tmp\a.txt is
        // uploaded as a.txt inside the pending folder.
        String ficheroSubido = "ftp://" + hostFTP + carpetaFTP + Path.GetFileName(ficheroEnviar);


        //Step2: create a ftp connection
        FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(ficheroSubido);
        ftpRequest.Credentials = new NetworkCredential(user, password);
        ftpRequest.KeepAlive = true;
        ftpRequest.UseBinary = true;
        ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;

        //Step3: Returns a Stream used to write the request content.
        FileStream fs = System.IO.File.OpenRead(ficheroEnviar);
        // The whole file is read into one buffer sized to its length before the request stream is
        // opened.
        byte[] buffer = new byte[fs.Length];
        fs.Read(buffer, 0, buffer.Length);
        fs.Close();
        // Opening the request stream starts the transfer; the bytes written to it are the upload
        // body.
        Stream requestStream = ftpRequest.GetRequestStream();
        requestStream.Write(buffer, 0, buffer.Length);
        requestStream.Close();
    }

    //<summary>
    //Envio de mensaje para notificar a personas externas que el estatus de almacen en Hermes ha cambiado
    //</summary>
    public bool EnviaNotificacionHermes(string msj, string destinatariosHermes)
    {
        string emailFrom = "ADS@notificaciones.example";
        string Subject = "FENRADEX Logistica / Estatus de almacen HERMES";
        string noRep = msj;
        string Username = String.Empty;
        string Server = String.Empty;
        string Password = String.Empty;
        string Port = String.Empty;

        MailMessage mailMessage = new MailMessage();
        DataAccess sBody = new DataAccess();
        DataSet oDs = new DataSet();

        try
        {
            // Obtenemos la información de salida de la cuenta de correo
            sBody.DataBase = "FH_ADS";
            sBody.Sentencia = "Exec sp_MELVIFEN_ParametrosCorreo";
            sBody.GetData(ref oDs);
            if (oDs.Tables != null && oDs.Tables[0].Rows.Count >= 1)
            {
                Username = oDs.Tables[0].Rows[0]["Usuario"].ToString().Trim();
                Server = oDs.Tables[0].Rows[0]["Servidor"].ToString().Trim();
                Password = oDs.Tables[0].Rows[0]["Password"].ToString().Trim();
                Port = oDs.Tables[0].Rows[0]["puertoSMTP"].ToString().Trim();
            }
            else
            {
                return false;
            }


            mailMessage.From = new MailAddress(emailFrom);

            // Entries are not trimmed or filtered: "a;b" gives two recipients, while a trailing
            // ";" yields an empty entry that makes MailAddress throw, so the method returns false.
            foreach (String destinatario in destinatariosHermes.Split(';'))
                mailMessage.To.Add(new MailAddress(destinatario));

            mailMessage.Subject = Subject;
            mailMessage.Body = noRep;
            mailMessage.IsBodyHtml = true;

            SmtpClient smtp = new SmtpClient(Server);
            smtp.Credentials = new System.Net.NetworkCredential(Username, Password);
            smtp.Port = int.Parse(Port);
            smtp.Send(mailMessage);
            mailMessage = null;
            return true;
        }
        catch (Exception e)
        {
            mailMessage = null;
            string error = e.Message;
            return false;
        }
    }
}
