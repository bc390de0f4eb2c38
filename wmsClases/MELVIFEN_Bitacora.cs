/*
 * Writes audit lines to text files on the local C: drive. BitacoraVerificaPermiso is the
 * permission-checked path: once the caller has filled the public properties, it asks a stored
 * procedure whether this user, entity, role and menu should be logged. Only on a "1" does it hand
 * the message to the private Bitacora writer. BitacoraEs and BitacoraManifiestos skip that check
 * and append a raw message to a text file named after a spreadsheet path.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.IO;

public class clsMELVIFEN_Bitacora
    {
     #region Declaracion de Atributos
     private int lI_ID_PersonaUsuario;
     private int lI_ID_PersonaEntidad;
     private int lI_ID_Roll;
     private int lI_ID_Menu;
     private string lSt_BasedeDatos;

     private string lSt_Mensaje;
     
     private string lSt_PersonaEntidad;
     
     private string lSt_Estatus;

     DataAccess loData = new DataAccess();
     DataSet ldsBitacora = new DataSet();
     #endregion
     public clsMELVIFEN_Bitacora()
     { }
     /// <summary>
     /// Only one fixed PersonaEntidad value starts the check; for any other entity nothing is
     /// queried or written. PersonaEntidad must be non-null because it is dereferenced before the
     /// comparison.
     /// </summary>
     public void BitacoraVerificaPermiso()
     {
         if (PersonaEntidad.ToString().Trim() == "FH_RENVEVEL_A")
         {
             loData.DataBase = BasedeDatos;
             // Arguments are positional: user id, quoted entity, role, menu. With user 15, role 2
             // and menu 7 the command ends "15,'<entity>',2,7".
             loData.Sentencia = "sp_MELVIFEN_PersonaPermisoBitacora " + ID_PersonaUsuario.ToString().Trim() + ",'" +
             PersonaEntidad.ToString().Trim() + "'," + ID_Roll.ToString().Trim()+ "," + ID_Menu.ToString().Trim();
             loData.GetData(ref ldsBitacora);
             
         
             // Assumes the procedure returns at least one row; the first cell, trimmed, must be
             // exactly "1" for the line to be written.
             if(ldsBitacora.Tables[0].Rows[0][0].ToString().Trim()=="1")
              {
                 Bitacora(Mensaje.ToString().Trim(),ID_PersonaUsuario.ToString().Trim() ,PersonaEntidad.ToString().Trim(),ID_Menu.ToString().Trim(), Estatus.ToString().Trim());
              }
         }
     }

     /// <summary>
     /// Builds the path from the current clock as c:\Bitacora_&lt;entity&gt;\&lt;month
     /// name&gt;\&lt;yyyyMMdd&gt;.txt and creates the folder when it is missing. The "MMMM" format
     /// gives the month name in the current culture.
     /// </summary>
     private void Bitacora(string  Mensaje, string ID_PersonaUsuario,string PersonaEntidad, string ID_Menu, string Estatus) 
      {
          // Any exception from creating the folder or writing the file is caught and ignored
          // below, so a logging failure never reaches the caller.
          try
          {
              DirectoryInfo di = new DirectoryInfo("c:\\Bitacora_" + PersonaEntidad.Trim() + "\\" + string.Format("{0:MMMM}", DateTime.Now).ToString());
              if (!di.Exists)
                  di.Create();
              string sNombreArchivo = "c:\\Bitacora_" + PersonaEntidad.Trim() + "\\" + string.Format("{0:MMMM}", DateTime.Now).ToString()
              +"\\"+ DateTime.Now.Year.ToString().PadLeft(4,'0') + DateTime.Now.Month.ToString().PadLeft(2,'0') + DateTime.Now.Day.ToString().PadLeft(2, '0') + ".txt";
              FileInfo t = new FileInfo(sNombreArchivo);
              StreamWriter Tex = t.AppendText();

              try
              {
                  // Only the exact status "0" counts as processed; any other value, including
                  // empty, is logged as "No Procesado".
                  if (Estatus.Trim() == "0")
                  {
                      Estatus = "Procesado";
                  }
                  else
                  {
                      Estatus = "No Procesado";
                  }
                  // With user 15, menu 7, message "Alta" and status "0" the line is
                  // "<HHmmss>!ID_Persona!15!ID_Menu!7!Alta!Estatus!Procesado".
                  Mensaje = DateTime.Now.Hour.ToString().PadLeft(2, '0')
                   + DateTime.Now.Minute.ToString().PadLeft(2, '0')
                   + DateTime.Now.Second.ToString().PadLeft(2, '0')
                   + "!ID_Persona!"
                   + ID_PersonaUsuario.ToString().Trim()
                   + "!ID_Menu!"
                   + ID_Menu.ToString().Trim()
                   + "!"
                   + Mensaje + "!Estatus!" + Estatus;
                  Tex.WriteLine(Mensaje);
                  Tex.Close();
              }
              finally
              {
                  if (Tex != null)
                      ((IDisposable)Tex).Dispose();
              }
          }
          catch (Exception e)
          { }


      }
     public void BitacoraEs(string fileName,string sMensaje,string Entidad)
     {
         // Keeps the text after the last backslash, or the whole string when there is none, and
         // replaces every "xls" with "txt". So "c:\in\datos.xls" gives "datos.txt" and
         // "datos.xlsx" gives "datos.txtx".
         fileName = fileName.Substring(fileName.LastIndexOf("\\") + 1).Replace("xls", "txt");

         // The fixed folder must already exist, because AppendText creates the file but not its
         // folder.
         FileInfo t = new FileInfo("c:\\cisco\\" + fileName);
         using (StreamWriter Tex = t.AppendText())
         {
             Tex.WriteLine(sMensaje);
             Tex.Close();
         }
     }
     public void BitacoraManifiestos(string fileName, string sMensaje)
     {
         // Uses the same file-name rule as BitacoraEs but writes to a different fixed folder,
         // which must also already exist.
         fileName = fileName.Substring(fileName.LastIndexOf("\\") + 1).Replace("xls","txt");

         FileInfo t = new FileInfo("c:\\Manifiestos_Zensatec\\" + fileName);

         using (StreamWriter Tex = t.AppendText())
         {
             Tex.WriteLine(sMensaje);
             Tex.Close();
         }        
     }
     #region Propiedades publicas
     public int ID_PersonaUsuario
         { 
         get { return lI_ID_PersonaUsuario; }
         set { lI_ID_PersonaUsuario = value; }
         }
     public int ID_PersonaEntidad
     {
         get { return lI_ID_PersonaEntidad; }
         set { lI_ID_PersonaEntidad = value; }
     }
     public int ID_Roll
     {
         get { return lI_ID_Roll; }
         set { lI_ID_Roll = value; }
     }
     public int ID_Menu 
         { 
         get { return lI_ID_Menu; }
         set { lI_ID_Menu = value; }
         }
     public string PersonaEntidad
         { 
         get { return lSt_PersonaEntidad; }
         set { lSt_PersonaEntidad = value; }
         }
     public string Mensaje
         { 
         get { return lSt_Mensaje; }
         set { lSt_Mensaje = value; }
         }
     public string Estatus
         { 
         get { return lSt_Estatus; }
         set { lSt_Estatus = value; }
         }
     public string BasedeDatos
     {
         get { return lSt_BasedeDatos; }
         set
         {
             lSt_BasedeDatos = value;
         }
     }
     #endregion
    }
