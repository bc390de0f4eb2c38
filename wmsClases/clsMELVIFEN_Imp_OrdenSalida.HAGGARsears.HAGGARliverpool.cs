/*
 * Two importers read an uploaded fixed-width text file of outbound orders and stage its size
 * records through sp_MELVIFEN_ImpSal. They then ask sp_MELVIFEN_GeneraImpSalida to build exit
 * orders from the rows staged under that file name. Both follow one flow: open a connection and
 * transaction, refuse a file name already in melvifen_importacionSal, save the upload under
 * c:\tmp, read every line into memory and walk it record by record. Header, comment and detail
 * records only fill local variables, which carry over to each later size record until a record of
 * the same type replaces them. A log is written beside the upload, and the transaction commits
 * only when staging and generation report no problems.
 */
using System;
using System.Web;
using AjaxControlToolkit;
using System.Web.UI;
using System.Data;
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Handles the layout whose two-character record type sits at offset 17 and sends exactly one
    /// staging row per DS record. It returns false if the file name was imported before, a staging
    /// call fails, generation returns nothing or leaves per-line messages, or any exception is
    /// caught. It returns true after a commit. It also returns true when nothing was uploaded; in
    /// that case no line is read and the unused transaction is rolled back.
    /// </summary>
    public bool OrdenSalidaHAGGARsears(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,string tipoSalida)
    {
        // Built from the trimmed server and entity names and kept in the instance field str_cnx,
        // which the connection below is opened with.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        // Parsed fields are declared once for the whole file rather than per record, which is what
        // lets a DS record reuse the most recent HD, CM and DT values; all start as empty strings.
        String tipoproc, tipouni, Comentario = "", archivosalida, fecha, hora, fecha1, hora1 = "", fecha2 = "", hora2 = "", silabo=""
            , consumidor = "", tiievai = "", tokidivai = "", ICODART="", ICODALT = "", tipocond="", desart = "", estilo = ""
            , estilo1 = "", color="", color1 = "", talla="", numz = "", upc = "", uxc = "", numc = "", pv="", DJBE=""
            , codclipo="", noconsignacion = "", docdestino = "", lineexcel = "", farchivo = "", cvrdu = "", fecent = "";
        
        int ict = 0, error = 0;
        // Working folder for both the saved upload and its log; further down it is extended into
        // the full path of the upload itself.
        String path = @"c:\tmp\";
        
        DataSet dsreturn=new DataSet();
        
        // The connection and transaction exist before the duplicate check, so every exit path
        // below has to roll back or commit and then close the connection.
        System.Data.IDbConnection oConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        oConnection.Open(); 
        System.Data.IDbTransaction trans = oConnection.BeginTransaction();
        
        archivosalida = "";
        
        System.Collections.ArrayList archivo = new System.Collections.ArrayList();
        
        // tipoSalida needs at least two comma-separated parts: "1,2" gives tipouni "1" and
        // tipoproc "2", and extra parts are ignored. A value without a comma throws
        // IndexOutOfRangeException here, before any log file exists.
        string[] vals = tipoSalida.Split(',');
        tipouni = vals[0];
        tipoproc = vals[1];
        
        if (fuLEnt.HasFile)
        {
            //Revisar que el archivo no se haya procesado antes
            fileName = fuLEnt.FileName;
            // The log takes the upload's name with a Log_ prefix in the same folder; a
            // StreamWriter built from a path replaces any earlier log of that name.
            String pathLog = path + "Log_" + fileName;
            System.IO.StreamWriter vwLogW = new System.IO.StreamWriter (pathLog);
            
            // The query is handed the open connection and transaction like every later statement.
            // Any row already recorded under this file name stops the import, so a corrected file
            // re-sent under the same name is refused.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
            
            
            DataSet dsArchivo = oData.GetData(oConnection,trans);
            if (dsArchivo.Tables[0].Rows.Count > 0)
            {
                vwLogW.WriteLine ("Anteriormente ya fue procesado este archivo");
                vwLogW.Close();
                trans.Rollback();
                oConnection.Close(); 
                
                return false;
            }
            
            try
            {  
                
                // From here path is the upload's own location, and SaveAs replaces any earlier
                // file of that name in c:\tmp.
                path = path + fileName;
                
                fuLEnt.SaveAs(path);
               
                System.IO.StreamReader reader = new System.IO.StreamReader(path);
                
                // archivosalida starts as an empty string so the loop runs at least once; ReadLine
                // returns null at end of file, which ends the loop without adding a null entry to
                // the list.
                while (archivosalida != null)
                {
                    archivosalida = reader.ReadLine();
                    if (archivosalida != null)
                        archivo.Add(archivosalida);
                    
                }
                reader.Close();
                
                // Each line must be at least 19 characters long, because the record type is read
                // from positions 17 and 18. A shorter line, even a blank one, throws
                // ArgumentOutOfRangeException and the whole file fails through the catch block.
                foreach (String line in archivo)
                {
                    // ict counts every line, not only DS lines, so the value sent with a staging
                    // row is that record's 1-based line number in the file; a DS record on the
                    // fifth line is sent with ict 5.
                    ict=ict + 1;
                    //Obtener el tipo de registro del archivo
                    switch (line.Substring(17, 2))
                    {
                        // Each slice needs the line to reach its end position, so an SB record
                        // must be at least 52 characters long (50 + 2).
                        case "SB":
                            //Obtener el numero de consignacion y el originador
                            tipocond =line.Substring(17, 2);
                            noconsignacion = line.Substring(19, 15);
                            codclipo = line.Substring(34, 12);
                            
                            fecha = line.Substring(44, 2);
                            hora = line.Substring(48, 2);
                            hora1 = line.Substring(50, 2);
                            break;
                        // HD values persist for every following DS record until the next HD line.
                        // A size line that comes before any header is staged with empty header
                        // fields.
                        case "HD":
                            //Extraer datos de la cabecera del consumo
                            consumidor = line.Substring(19, 10);

                            fecha = line.Substring(29, 4);
                            hora = line.Substring(33, 2);
                            hora1 = line.Substring(35, 2);
                            // fecha1 joins the 4-, 2- and 2-character slices at 29, 33 and 35 into
                            // one 8-character value.
                            fecha1 = fecha + hora + hora1;
                            docdestino = line.Substring(37, 10);
                            DJBE = line.Substring(47, 2);
                            pv = line.Substring(49, 3);    
                                                       
                            fecha = line.Substring(52, 4);
                            hora = line.Substring(56, 2);
                            hora2 = line.Substring(58, 2);
                            // fecha2 is the 8 characters at 52–59 followed by " 00:00"; cvrdu
                            // below is the 8 characters at 60–67 followed by " 23:59", giving a
                            // start-of-day and end-of-day pair.
                            fecha2 = fecha + hora + hora2 + " 00:00";
                            
                            fecha = line.Substring(60, 4);
                            hora = line.Substring(64, 2);
                            hora1 = line.Substring(66, 2);
                            cvrdu = fecha + hora + hora1 + " 23:59";

                            farchivo = line.Substring(68, 10);//Fecha del archivo 
                            lineexcel = line.Substring(78, 4);//Numero de lineas del consumo
                            // Comma decimal separators become dots, so "12,5" is sent as "12.5";
                            // numc and the DT tax fields are converted the same way.
                            uxc = line.Substring(82, 12).Replace(",", ".");//Unidades x caja
                            numc = line.Substring(94, 10).Replace(",", ".");//Numero de cajas 
                            // This 50-character slice means an HD line must be at least 154
                            // characters long.
                            silabo = line.Substring(104, 50);//Texto libre para el consumo
                            break;
                        case "CM":
                            //Extraer el texto libre por consumo
                            Comentario = line.Substring(20, line.ToString().Length - 20);
                            break;
                        case "DT":
                            //Extraer los datos del detalle del consumo 
                            tiievai = line.Substring(19, 6).Replace(",", ".");//Impuesto IVA
                            tokidivai = line.Substring(25, 7).Replace(",", ".");//Impuesto IEP

                            desart = line.Substring(37, 30);// Descripcion del articulo
                            fecent = line.Substring(67, 8);

                            // Only one of ICODART and ICODALT is refreshed per DT record, chosen
                            // by tipouni; the other keeps whatever an earlier record left in it,
                            // starting from an empty string.
                            if (tipouni == "1")
                                ICODART = line.Substring(78, 15);//Codigo original se ocupa en la consignacion...
                            else
                                ICODALT = line.Substring(78, 15);
                            
                            upc = line.Substring(93, 9);//Codigo UPC asignado por el cliente

                            estilo = line.Substring(102, 4);// Estilo 
                            estilo1 = line.Substring(106, 25);
                            color = line.Substring(131, 20);//Descripcion del color 
                            // The last slice, 151–159, means a DT line must be at least 160
                            // characters long.
                            color1 = line.Substring(151, 9);//Codigo color
                            break;
                        case "DS":
                            //Extraer los datos del detalle talla
                            numz=line.Substring(19, 20);//Talla numerica o alfanumerica

                            // talla gets the same comma-to-dot conversion as the quantity fields.
                            talla = line.Substring(39, 10).Replace (",", ".");
                            
                            // Each DS record produces one staging call that combines its size
                            // fields with the latest HD, CM and DT values. Arguments are
                            // positional: text values pass through SqlTexto and are wrapped in
                            // single quotes, IDPersona is inserted unquoted, and ict is quoted
                            // without SqlTexto.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'','";
                            oData.Sentencia = oData.Sentencia + SqlTexto(consumidor.ToString().Trim()) + "','','"
                                + SqlTexto(consumidor.ToString().Trim()) + "','";
                            oData.Sentencia = oData.Sentencia + "','','','','";
                            // The description slot joins estilo1, color and the color code with
                            // single spaces; only the first two parts are trimmed.
                            oData.Sentencia = oData.Sentencia + SqlTexto(estilo1.Trim() + " " + color.Trim() + " " + color1) +
                                "','','" + SqlTexto(talla.ToString().Trim()) + "','";
                            oData.Sentencia = oData.Sentencia + SqlTexto(numc.Trim()) + "','','','";
                            oData.Sentencia = oData.Sentencia + "','','','','" + SqlTexto(lineexcel.ToString().Trim()) + "','','','','','','','','";
                            oData.Sentencia = oData.Sentencia + SqlTexto(Comentario.Trim()) + "','" + SqlTexto(fecha2.Trim()) + "','"
                                + SqlTexto(cvrdu.Trim()) + "','" + SqlTexto(uxc.Trim());
                            oData.Sentencia = oData.Sentencia + "','" + SqlTexto(numz) + "','" + SqlTexto(DJBE) + "','" + SqlTexto(ICODART) + "','"
                                + SqlTexto(fecent) + "','" + SqlTexto(ICODALT) + "','" + SqlTexto(tipouni) + "','";
                            oData.Sentencia = oData.Sentencia + SqlTexto(tipoproc) + "','" + SqlTexto(desart) + "','" + SqlTexto(upc) + "','"
                                + ict.ToString().Trim() + "','" + SqlTexto(fileName.Trim()) + "',";
                            // Twenty-seven null arguments sit between the file name and the final
                            // tokidivai value; changing their count shifts the position of that
                            // last argument.
                            oData.Sentencia = oData.Sentencia + "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,"
                                + "null,null,null,null,null,null,null,'" + SqlTexto(tokidivai.ToString().Trim()) + "'";
                            
                            dsreturn = oData.GetData(oConnection, trans);
                            // The procedure's first result row carries an error column: "0" means
                            // the row was staged, while any other value or an empty result marks
                            // the file as failed.
                            if (dsreturn.Tables[0].Rows.Count > 0)
                            {
                                if (dsreturn.Tables [0].Rows[0]["error"].ToString() !="0")
                                {
                                    vwLogW.WriteLine("Error 1, al guardar datos en tabla temporal");
                                    error = 1;
                                    // This break leaves only the switch, not the foreach, so the
                                    // remaining lines are still read and staged. error stays 1 and
                                    // blocks the generation step after the loop.
                                    break;
                                }
                            }
                            else
                            {
                                vwLogW.WriteLine("Error 2, al guardar datos en tabla temporal");
                                vwLogW.WriteLine("");
                                error = 1;
                                break;
                            }
                            break;
                        default:
                           break;
                    }
                }

                // Generation runs only when no staging call failed, and it works from the rows
                // staged under this file name within the same uncommitted transaction.
                if (error == 0)

                {
                    //Llamada al procedimiento que genera la orden de entrada
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    // A returned row means generation ran. The follow-up query then treats any
                    // staged row of this file with ImpSal_Consumo filled as a per-line failure.
                    dsreturn = oData.GetData(oConnection, trans);
                    if (dsreturn.Tables[0].Rows.Count > 0)
                    {
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
                        DataSet rdsArchivo = oData.GetData(oConnection, trans);
                        // Any such row rolls back everything, generated orders included, and the
                        // log lists each line value with its message. ImpSal_LineaExcel must parse
                        // as an integer; otherwise the FormatException lands in the catch block
                        // and the log shows Error 0 instead.
                        if (rdsArchivo.Tables[0].Rows.Count > 0)
                        {
                            
                            vwLogW.WriteLine("Error 3, al generar Orden de salida");
                            vwLogW.WriteLine(" ");
                            foreach (DataRow drArchivo in rdsArchivo.Tables[0].Rows)
                            {
                                vwLogW.WriteLine(int.Parse(drArchivo["ImpSal_LineaExcel"].ToString().Trim()) + "  " +  drArchivo["ImpSal_Consumo"].ToString().Trim());
                            }
                            vwLogW.Close();
                            trans.Rollback();
                            oConnection.Close(); 
                            return false;
                        }
                        vwLogW.WriteLine("Orden de salida generada exitosamenrte");
                        vwLogW.Close();
                        // The only commit in this method, reached after the log is closed.
                        trans.Commit();
                        oConnection.Close(); 
                        return true;
                    }
                    else
                    {
                        // An empty result from the generation procedure is treated as failure and
                        // undoes the staging rows.
                        vwLogW.WriteLine("Error 4, al generar Orden de salida");
                        vwLogW.Close();
                        trans.Rollback();
                        oConnection.Close(); 
                        return false;
                    }
                   
                   
                }
                else
                {
                    vwLogW.WriteLine("Error 5, al generar Orden de salida");
                    vwLogW.Close();
                    trans.Rollback();
                    oConnection.Close(); 
                    return false;                   
                }
              

            }
            catch (Exception e)
            {
                // Any exception after the duplicate check ends here: a short line, a Substring
                // past the end, an unparseable line number or a failed database call. The stack
                // trace goes to the log and the whole transaction is rolled back.
                vwLogW.WriteLine("Error 0, durante el proceso para generar la orden de salida " );
                vwLogW.WriteLine("");
                vwLogW.WriteLine(e.ToString());
                vwLogW.Close();
                trans.Rollback();
                oConnection.Close(); 
                return false;
            }
                    
          
        }  
        else 
        {
            // With no upload the transaction is discarded unused, and the result is the same true
            // that a committed import returns.
            trans.Rollback();
            oConnection.Close(); 
            return true;
        }

    }
    
    /// <summary>
    /// Handles the layout whose record type sits one position later, at offset 18, and differs from
    /// the method above in three ways. HD and DT fields come from other offsets; there is no CM
    /// case, so Comentario stays empty; and one DS line can carry several size entries, each staged
    /// by its own call. A failed staging call sets error but does not stop the loop. Return values
    /// follow the same rules as above, including true when nothing was uploaded.
    /// </summary>
    public bool OrdenSalidaHAGGARliverpool(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,string tipoSalida)
    {
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        
        String  archivosalida, Comentario = "", tipocond, tipoproc;
        String fecha, hora, fecha1, hora1, fecha2 = "", hora2, silabo = "";
        String consumidor = "", numc = "", numz, desart = "", estilo = "", color = "", talla, upc;
        String  tokidivai = "", tiievai;
        String codclipo, ICODART = "", ICODALT = "", tipouni;
        int ict = 0, error = 0,tama;

        String noconsignacion, docdestino, lineexcel, farchivo = "", cvrdu = "";
        String consumoT = "", tokidi = "", fecent, color1;
        int ini;
        String path = @"c:\tmp\";

        DataSet dsreturn = new DataSet();

        System.Data.IDbConnection oConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        oConnection.Open();
        System.Data.IDbTransaction trans = oConnection.BeginTransaction();


        System.Collections.ArrayList archivo = new System.Collections.ArrayList();
        archivosalida = "";

        // Same two-part rule as above: "2,1" gives tipouni "2" and tipoproc "1", and a value
        // without a comma throws before the log exists.
        string[] vals = tipoSalida.Split(',');
        tipouni = vals[0];
        tipoproc = vals[1];

        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            String pathLog = path + "Log_" + fileName;
            // The log is opened before the duplicate query, so a refused file still gets a Log_
            // file explaining why.
            System.IO.StreamWriter vwLogW = new System.IO.StreamWriter(pathLog);

            //Revisar que el archivo no se haya procesado antes
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";


            DataSet dsArchivo = oData.GetData(oConnection, trans);
            if (dsArchivo.Tables[0].Rows.Count > 0)
            {
                vwLogW.WriteLine("Anteriormente ya fue procesado este archivo");
                vwLogW.Close();
                trans.Rollback();
                oConnection.Close();

                return false;
            }

            try
            { 
                path = path + fileName;
                // SaveAs replaces any earlier upload of the same name in c:\tmp before it is read
                // back.
                fuLEnt.SaveAs(path);
           
                System.IO.StreamReader reader = new System.IO.StreamReader(path);

                while (archivosalida != null)
                {

                    archivosalida = reader.ReadLine();

                    if (archivosalida != null)
                        archivo.Add(archivosalida);
                }
                reader.Close();

                foreach (String line in archivo)
                {
                    // ict is the 1-based line number and counts every line, so all size entries
                    // from one DS line share it.
                    ict = ict + 1;


                    //Obtener el tipo de registro del archivo
                    switch (line.Substring(18, 2))
                    {

                        case "SB":
                            //Obtener el numero de consignacion y el originador
                            tipocond = line.Substring(18, 2);
                            noconsignacion = line.Substring(20, 15);
                            codclipo = line.Substring(35, 12);
                            fecha = line.Substring(47, 2);
                            hora = line.Substring(49, 2);
                            hora1 = line.Substring(51, 2);

                            break;
                        case "HD":
                            //Extraer datos de la cabecera del consumo
                            consumidor = line.Substring(20, 10);
                            fecha = line.Substring(28, 4);
                            hora = line.Substring(32, 2);
                            hora1 = line.Substring(34, 2);
                            fecha1 = fecha + hora + hora1;
                            fecha = line.Substring(85, 2);
                            hora = line.Substring(87, 2);
                            hora2 = line.Substring(89, 2);
                            // Here fecha2 is only 6 characters (2 + 2 + 2 from 85, 87 and 89)
                            // before " 00:00", whereas cvrdu below takes 8 (4 + 2 + 2 from 91, 95
                            // and 97) before " 23:59".
                            fecha2 = fecha + hora + hora2 + " 00:00";
                            fecha = line.Substring(91, 4);
                            hora = line.Substring(95, 2);
                            hora1 = line.Substring(97, 2);
                            cvrdu = fecha + hora + hora1 + " 23:59";
                            docdestino = line.Substring(100, 17);
                            farchivo = line.Substring(118, 6);//Fecha del archivo
                            lineexcel = line.Substring(139, 9);
                            // The numc slice at 148–156 means an HD line must be at least 157
                            // characters long; its comma becomes a dot.
                            numc = line.Substring(148, 9).Replace(",", ".");
                            break;
                        case "DT":

                            //Extraer los datos del detalle del consumo 

                            tiievai = line.Substring(20, 11);// IVA
                            // silabo is the 6 characters at 41–46 with comma turned into dot, and
                            // it becomes the last argument of every staging call.
                            silabo = line.Substring(41, 6).Replace(",", ".");

                            // As above, only one of ICODART and ICODALT is refreshed per DT
                            // record, chosen by tipouni.
                            if (tipouni == "1")
                                ICODART = line.Substring(47, 15);//Codigo original se ocupa en la consignacion...
                            else
                                ICODALT = line.Substring(47, 15);


                            consumoT = line.Substring(77, 30);

                            tokidivai = line.Substring(107, 30);


                            color = line.Substring(131, 20);
                            desart = line.Substring(165, 30);
                            estilo = line.Substring(226, 5);//Estilo

                            // The slice at 239–245 means a DT line must be at least 246 characters
                            // long; a shorter one throws and fails the file.
                            talla = line.Substring(239, 7);
                            fecent = line.Substring(102, 4);
                            // tokidi is reset for every DT record, so the description slot starts
                            // with a space, then the trimmed color, another space and the
                            // untrimmed tokidivai.
                            tokidi = "";
                            color1 = line.Substring(151, 9);

                            break;
                        case "DS":



                            // Size entries start at position 22 and take 16 characters each: 7 for
                            // upc and 9 for numz. For a 54-character line the loop reads 22–37 and
                            // 38–53. At ini 54 the entry would end at 70, so it is blanked and
                            // skipped, and ini 70 ends the loop.
                            tama = line.ToString().Length;
                            ini = 22;
                            while (ini <= tama)
                            {

                                upc = "";
                                numz = "";

                                //Llamada al ciclo de las tallas
                                if (ini + 16 <= tama)
                                {
                                    upc = line.Substring(ini, 7);
                                    numz = line.Substring(ini + 7, 9);

                                }
                                else
                                {
                                    upc = "";
                                    numz = "";
                                }
                                // Slots whose upc or numz is blank produce no staging call.
                                if (upc.Trim() != "" && numz.Trim() != "")
                                {


                                    //Llamada al procedimiento para guardar la informacion en la tabla temporal
                                    oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'','";
                                    // All entries of one DS line share the same ict and the same
                                    // HD and DT values and differ only in upc and numz.
                                    oData.Sentencia = oData.Sentencia + SqlTexto(consumidor.ToString().Trim()) + "','','"
                                        + SqlTexto(consumidor.ToString().Trim()) + "','";
                                    oData.Sentencia = oData.Sentencia + "','','','" + SqlTexto(ICODART.ToString().Trim()) + "','";
                                    oData.Sentencia = oData.Sentencia + SqlTexto(tokidi.Trim() + " " + color.Trim() + " "
                                        + tokidivai) + "','','" + SqlTexto(numz.ToString().Trim()) + "','";
                                    oData.Sentencia = oData.Sentencia + "','','','";
                                    oData.Sentencia = oData.Sentencia + "','','','','" + SqlTexto(farchivo.ToString().Trim()) + "','','','','','','','','";
                                    oData.Sentencia = oData.Sentencia + SqlTexto(Comentario.Trim()) + "','" + SqlTexto(fecha2.Trim()) + "','"
                                        + SqlTexto(cvrdu.Trim()) + "','" + SqlTexto(numc.Trim());
                                    // Arguments are positional, so the slot decides the meaning.
                                    // Compared with the call in the method above, upc goes where
                                    // that one passes numz, numz where it passes talla, farchivo
                                    // where it passes lineexcel, and silabo in the final slot
                                    // where it passes tokidivai.
                                    oData.Sentencia = oData.Sentencia + "','" + SqlTexto(upc) + "','" + SqlTexto(estilo) + "','" + SqlTexto(ICODART) + "','"
                                        + SqlTexto(consumoT) + "','" + SqlTexto(ICODALT) + "','" + SqlTexto(tipouni) + "','";
                                    oData.Sentencia = oData.Sentencia + SqlTexto(tipoproc) + "','" + SqlTexto(desart) + "','" + SqlTexto(tokidivai) + "','"
                                        + ict.ToString().Trim() + "','" + SqlTexto(fileName.Trim()) + "',";
                                    oData.Sentencia = oData.Sentencia + "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,"
                                        + "null,null,null,null,null,null,null,'" + SqlTexto(silabo.ToString().Trim()) + "'";

                                    dsreturn = oData.GetData(oConnection, trans);
                                    if (dsreturn.Tables[0].Rows.Count > 0)
                                    {
                                        // No break follows a failure here, so later entries and
                                        // lines are still staged; error only blocks the generation
                                        // step after the loop.
                                        if (dsreturn.Tables[0].Rows[0]["error"].ToString() != "0")
                                        {
                                            vwLogW.WriteLine("Error 1, al guardar datos en tabla temporal");
                                            error = 1;
                                        }
                                    }
                                    else
                                    {
                                        vwLogW.WriteLine("Error 2, al guardar datos en tabla temporal");
                                        vwLogW.WriteLine("");
                                        error = 1;

                                    }
                                }
                                ini = ini + 16;

                                if (ini > line.ToString().Length)
                                {
                                    break;
                                }

                            }

                            break;

                        default:
                            break;
                    }
                }

                // Generation, the per-line failure check, commit and rollback follow the same
                // sequence as in the method above.
                if (error == 0)

                {
                    //Llamada al procedimiento que genera la orden de entrada
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    dsreturn = oData.GetData(oConnection, trans);
                    if (dsreturn.Tables[0].Rows.Count > 0)
                    {
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
                        DataSet rdsArchivo = oData.GetData(oConnection, trans);
                        // A staged row with ImpSal_Consumo filled rolls everything back; its
                        // ImpSal_LineaExcel must parse as an integer, or the catch block logs
                        // Error 0.
                        if (rdsArchivo.Tables[0].Rows.Count > 0)
                        {
                            
                            vwLogW.WriteLine("Error 3, al generar Orden de salida");
                            vwLogW.WriteLine(" ");
                            foreach (DataRow drArchivo in rdsArchivo.Tables[0].Rows)
                            {
                                vwLogW.WriteLine(int.Parse(drArchivo["ImpSal_LineaExcel"].ToString().Trim()) + "  " +  drArchivo["ImpSal_Consumo"].ToString().Trim());
                            }
                            vwLogW.Close();
                            trans.Rollback();
                            oConnection.Close(); 
                            return false;
                        }
                        vwLogW.WriteLine("Orden de salida generada exitosamenrte");
                        vwLogW.Close();
                        // The only commit in this method, reached after the log is closed.
                        trans.Commit();
                        oConnection.Close();
                        return true;
                    }
                    else
                    {
                        vwLogW.WriteLine("Error 4, al generar Orden de salida");
                        vwLogW.Close();
                        trans.Rollback();
                        oConnection.Close();
                        return false;
                    }


                }
                else
                {
                    vwLogW.WriteLine("Error 5, al generar Orden de salida");
                    vwLogW.Close();
                    trans.Rollback();
                    oConnection.Close();
                    return false;
                }


            }
            catch (Exception e)
            {
                // Any exception after the duplicate check, such as a line too short for a slice,
                // is logged with its stack trace and the whole transaction is rolled back.
                vwLogW.WriteLine("Error 0, durante el proceso para generar la orden de salida ");
                vwLogW.WriteLine(e.ToString());
                vwLogW.Close();
                trans.Rollback();
                oConnection.Close();
                return false;
            }


        }
        else
        {
            // Without an upload the unused transaction is discarded and true is returned, as in
            // the method above.
            trans.Rollback();
            oConnection.Close();
            return true;
        }

    }
}
