/*
 * Produces the distribution-order document for the incidence held in session. For one database it
 * also builds a serial-number CSV and sends it over FTP. EmitirOrdenDistribucion5 first stamps
 * process times and calls a relation procedure. It then takes one of two paths by the session
 * database name. For most databases it runs one large query and hands the rows to
 * ExportaGridAExcel. For three databases listed by name it renders a Crystal Reports PDF through
 * clsImpresion and streams it with DescarArchivoGenerado. Every method reads Session["sBaseD"] and
 * Session["ID_Incidencia"], so both must be set before any call.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CrystalDecisions.Shared;
using MELVIFEN;
using System.IO;
using System.Net;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using System.Data.SqlClient;

using System.Web.UI.HtmlControls;

namespace WMS_m
{
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        #region PDF
        /// <summary>
        /// Runs the whole emission for the current incidence. The process-time updates and the
        /// relation procedure run before any document is made. Because the spreadsheet condition
        /// excludes exactly the three names that the PDF condition includes, a call never takes
        /// both paths.
        /// </summary>
        private void EmitirOrdenDistribucion5()
        {
            #region OrdenDEntrega
            // Stays null unless the order's procedure is 16; in that case ExportaGridAExcel
            // receives null for the serial list.
            DataSet ds1 = null;
            DataAccess da = new DataAccess();
            // Collects incidence IDs, each followed by a comma. Only the else branch of the
            // database check fills it, and the PDF block strips the final comma.
            string Ids_Tickets = "";

            // Only for one database: stamps the start and end of process 7 and the start of
            // process 13 for this incidence. The "is null" conditions leave times already set
            // untouched, so emitting again keeps the first timestamps.
            if (Session["sBaseD"].ToString().Trim().ToUpper() == "FH_QUABEZA")
            {
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = @"update fh_gestion..fh_incidenciaDetalle set Ide_FechaInicio = GETDATE() where ID_Incidencia = " + Session["ID_Incidencia"].ToString() + " and ID_Proceso = 7 and Ide_FechaInicio is null";
                da.SQLExecute();
                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = @"update fh_gestion..fh_incidenciaDetalle set Ide_FechaTermino = GETDATE() where ID_Incidencia = " + Session["ID_Incidencia"].ToString() + " and ID_Proceso = 7 and Ide_FechaTermino is null	";
                da.SQLExecute();
                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = @"update fh_gestion..fh_incidenciaDetalle set Ide_FechaInicio = GETDATE() where ID_Incidencia = " + Session["ID_Incidencia"].ToString() + " and ID_Proceso = 13 and Ide_FechaInicio is null ";
                da.SQLExecute();
            }
            
            // Calls the relation procedure with first argument 3 for this incidence and entity.
            // The returned data is discarded and any exception is swallowed, so a failure here
            // does not stop the document.
            try
            {
                da = new DataAccess();
                da.DataBase = "MELVIFEN";
                da.Sentencia = @"sp_MELVIFEN_IncidenciaRelacion 3,0,'" + Session["ID_Incidencia"].ToString() + "','','',0,0," + Session["Id_Entidad"].ToString() + " ";
                DataSet ds2 = null;
                da.GetData(ref ds2);
            }
            catch
            {
            }
           // Spreadsheet path, for every database except the three listed. Those three go to the
           // else branch, which queues the ticket for the PDF path.
           if (Session["sBaseD"].ToString().Trim() != "FH_PRIVANEX" && Session["sBaseD"].ToString().Trim() != "FH_ZENSATEC" && Session["sBaseD"].ToString() != "FH_TELBEDOR")
                {
                da = new DataAccess();
                da.DataBase = "MELVIFEN";
                // Builds one SELECT on ordendistribucion joined to clients, delivery locations,
                // persons, procedures, units and service tables. It is assembled in pieces because
                // the destination columns depend on the global client, and several table names
                // carry the session database as prefix.
                da.Sentencia = @" select co.*,cd.*,p1.Id_Persona,p1.ClienteGlobal,p1.Per_Nombre,p1.Per_Paterno,odi_guia,odi_orden,odi_peso,odi_cantidad,Odi_FechaCompromiso,Odi_FechaSolicitud,  p1.Id_Persona,p1.ClienteGlobal,p1.Per_Nombre,p1.Per_Paterno,p1.Per_Materno,P1.Per_RazonSocial, pro.Id_Procedimiento,Pro.Pro_Nombre,Pro.Pro_Nombre,Pro.Pro_Nombre_En_us ,  proce.Id_Procedimiento,Proce.Pro_Nombre,Proce.Pro_Nombre,Proce.Pro_Nombre_En_us , ut.*,ts.*,b11.*,u.*,od.Id_Incidencia as Ticket," +
                 @" co.razonsocial cteOrigen, cd.razonsocial cteDestino, upper(isnull(ltrim(rtrim(p.per_Nombre)),'')+ ' '+ isnull(ltrim(rtrim(p.per_Paterno)),' ') +' '+ isnull(ltrim(rtrim(p.per_Materno)),' ')) Nombre," +
                 @" rtrim(ltrim(p1.per_Razonsocial)) as Entidad,rtrim(ltrim(pro.Pro_Nombre)) as Pro_nombre," +
                 @" ltrim(rtrim(elo.calle))+' ' +rtrim(isnull(elo.numero,''))+ ', '+ltrim(rtrim(elo.colonia))  DirOrigen ," +
                 @" u.Descripcion UMedida, ltrim(rtrim(tu_Descripcion)) tu_Descripcion, ltrim(rtrim(elo.ciudad))+','+ ltrim(rtrim(elo.estado)) cdadOrigen,elo.cp as cpo,od.id_clienteorigen,od.id_clientedestino, elo.entregalugar,";

                // Temporalmente por Cliente Global...19-ago-2018
                if (Session["ClienteGlobal"] != null && Session["ClienteGlobal"].ToString() == "10")
                {
                    // For global client 10, the destination address, postal code, city, phones and
                    // location come from the confirmed location when the order has one, otherwise
                    // from the original destination. Confirmada reads 'Confirmada' only when the
                    // confirmed row has a street. Other clients always get the original
                    // destination and an empty Confirmada.
                    da.Sentencia += @" case when eldConf.Calle is null then ltrim(rtrim(isnull(eld.calle,'')))+ ' '+rtrim(isnull(eld.numero,''))+ ', '+ltrim(rtrim(isnull(eld.colonia,'')))+','+ltrim(rtrim(isnull(eld.Municipio,'')))" +
                    " else ltrim(rtrim(isnull(eldConf.calle,'')))+' ' +ltrim(rtrim(isnull(eldconf.numero,'')))+ ', '+ltrim(rtrim(isnull(eldConf.colonia,'')))+ ',' + ltrim(rtrim(isnull(eldConf.Municipio,'')))  end as DirDestino," +
                    @" case when eldConf.Calle is null then '' else 'Confirmada'  end as Confirmada, " +
                    @" case when od.id_entregalugarconfirmado is null then eld.entregalugar else eldConf.entregalugar end entregalugar," +
                    @" case when od.id_entregalugarconfirmado is null then eld.cp else eldConf.cp end cpd," +
                    @" case when od.id_entregalugarconfirmado is null then ltrim(rtrim(eld.ciudad))+','+ ltrim(rtrim(eld.estado)) else ltrim(rtrim(eldConf.ciudad))+','+ ltrim(rtrim(eldConf.estado))  end cdadDestino," +
                    @" case when od.id_entregalugarconfirmado is null then eld.Telefono else eldConf.Telefono end TelDestino," +
                    @" case when od.id_entregalugarconfirmado is null then eld.noCelular else eldConf.noCelular end noCelular,";
                }
                else
                    da.Sentencia += @" eld.cp cpd,'' Confirmada, ltrim(rtrim(eld.ciudad))+','+ ltrim(rtrim(eld.estado)) cdadDestino, eld.Telefono TelDestino,eld.noCelular noCelular,ltrim(rtrim(eld.calle))+ ' '+rtrim(isnull(eld.numero,''))+ ', '+ltrim(rtrim(eld.colonia)) DirDestino,";

                // The destination contact joins the order's contact with the confirmed location's
                // second and third contacts using ' | '. Flag columns turn codes into 'X' marks;
                // for example, Odi_ForaneoLocal 0 gives envlocal 'X' and envForaneo ''. When the
                // B2B ship-to name matches the destination contact, odi_obs is the location
                // reference (confirmed first), falling back to observations. Otherwise odi_obs is
                // observations plus ' Ship to: ', the name and the reference. The three subqueries
                // count carton pallets, count the other pallet types and sum pallet weight.
                da.Sentencia += @" elo.Telefono TelOrigen, ltrim(rtrim(odi_Contactoorigen)) contactoOrigen, " +
                                @" case when odi_Contactodestino is not  null or odi_Contactodestino != '' then ltrim(rtrim(isnull(odi_Contactodestino,'')))+' | '+ltrim(rtrim(isnull(eldConf.Contacto2,'')))+' | '+ltrim(rtrim(isnull(eldConf.Contacto3,'')))" +
                                @" when odi_Contactodestino = ltrim(rtrim(isnull(eldConf.Contacto,''))) then ltrim(rtrim(isnull(odi_Contactodestino,'')))+ ' | '+ltrim(rtrim(isnull(eldConf.Contacto2,'')))+' | '+ltrim(rtrim(isnull(eldConf.Contacto3,'')))" +
                                @" when odi_Contactodestino = ltrim(rtrim(isnull(eldConf.Contacto2,''))) then ltrim(rtrim(isnull(eldConf.Contacto,'')))+ ' | '+ltrim(rtrim(isnull(odi_Contactodestino,'')))+' | '+ltrim(rtrim(isnull(eldConf.Contacto3,'')))" +
                                @" when odi_Contactodestino = ltrim(rtrim(isnull(eldConf.Contacto3,''))) then ltrim(rtrim(isnull(eldConf.Contacto,'')))+ ' | '+ltrim(rtrim(isnull(eldConf.Contacto2,'')))+' | '+ltrim(rtrim(isnull(odi_Contactodestino,'')))" +
                                @" else Odi_ContactoDestino  end contactoDestino," +
                                @" ltrim(rtrim(ts_Descripcion)) tipoServicio, upper(ltrim(rtrim(pro.Pro_Nombre))) procedimiento,od.id_procedimiento, " +
                                @" Case Odi_MaterialPeligroso when 1 then 'X' else '' end as Materialpeligros, " +
                                @" case Odi_ForaneoLocal when 0 then 'X' else '' end as envlocal, case Odi_ForaneoLocal when 1 then 'X' else '' end as envForaneo," +
                                @" case Odi_RestriccionTracCam when 1 then 'X' else '' end as RestTracCam," +
                                @" case odi_importaExporta when 1 then 'X' else '' end as Importa, " +
                                @" case odi_importaExporta when 2 then 'X' else '' end as Exporta, " +
                                @" case odi_importaExporta when 1 then odi_MontoImportaExporta else 0 end as MontoImporta, " +
                                @" case odi_importaExporta when 2 then odi_MontoImportaExporta  else 0 end as MontoExporta, " +
                                @" case Odi_TipoServicio when 1 then 'X' else '' end as ServConsolidado," +
                                @" case Odi_TipoServicio when 2 then 'X' else '' end as ServDirecto, " +
                                @" case pro.Pro_Nombre when 'Envio' then 'RECIBI DE FENRADEX LOGISTICA, EL SIGUIENTE PRODUCTO' else 'SOLICTUD DE RECOLECCION DE MERCANCIA' end as Leyenda," +
                                @" case Odi_TipoCliente when 1 then 'X' else '' end as Mayorista, case Odi_TipoCliente when 2 then 'X' else '' end as Minorista, " +
                                @" case Odi_ImportaExporta when 1 then 'X' else '' end as Importa, case Odi_ImportaExporta when 2 then 'X' else '' end as Exporta," +
                                @" case Odi_ImportaExporta when 1 then odi_MontoImportaExporta else 0 end as MontoImporta, " +
                                @" case Odi_ImportaExporta when 2 then odi_MontoImportaExporta else 0 end as MontoExporta, osa.osa_orden, i.id_prioridad Prioridad, odi_referencia,i.inc_Identificador,proce.pro_nombre ProcOrigen, eld.noCelular noCelularDest," +
                                @" convert(char(10),Osa_Fecha,103)+' '+convert(char(5),Osa_Fecha,114) as FSalida ," +
                                @" isnull(melvifen.dbo.NombreCteaFacturar(isnull(i.id_Incidencia,0)),'') as cobrarAFH,p1.per_razonFiscal, p1.per_rfc, p1.per_direccion, u1.Descripcion as Umedida2, odi_piezas, convert(char(10),odi_fechacompromiso,103)+' de'+ Right(Rtrim(convert(char(30), odi_HoraIniciocompromiso,100)),8) + ' a'+Right(Rtrim(convert(char(30), " +
                                @" odi_fechacompromiso,100)),8)  as fechacompromiso, " +
                                " odi_BultosaFacturar as BultosFac, odi_obs= case 	when ltrim(rtrim(C3B11_SOHShipToContactName)) =ltrim(rtrim(odi_contactodestino)) then " +
                                @" case when eldConf.referencia is null and eld.referencia is null then" +
                                @" isnull(odi_observaciones,'--') " +
                                @" when not eld.referencia is null and eldConf.referencia is null then" +
                                @" ltrim(rtrim(isnull(eld.referencia,'') ))" +
                                @" else ltrim(rtrim(isnull(eldConf.referencia,''))) end" +

                                @" else  " +
                                @" case when eldConf.referencia is null and eld.referencia is null then" +
                                @" ltrim(rtrim(isnull(odi_observaciones,'--')))+' Ship to: '+ isnull(C3B11_SOHShipToContactName,'--') /* + ' '+isnull(odi_observaciones,'') */" +
                                @" when not eld.referencia is null and eldConf.referencia is null then" +
                                @" ltrim(rtrim(isnull(odi_observaciones,'--')))+' Ship to: '+ isnull(C3B11_SOHShipToContactName,'--') +' '+ltrim(rtrim(isnull(eld.referencia,'') ))" +
                                @" else " +
                                @" ltrim(rtrim(isnull(odi_observaciones,'--')))+' Ship to: '+ isnull(C3B11_SOHShipToContactName,'--') +' '+ltrim(rtrim(isnull(eldConf.referencia,''))) " +
                                @" end " +
                                " end," +
                                "  convert(char(10),Odi_FechaSolicitud,103)+ ' ' + convert(char(5),odi_Fechasolicitud,114)  Odi_FechaSol, " +
                                @" (select isnull(count(ID_Incidencia),0) cartonesPallet from melvifen.dbo.OrdenDistribucionPallet with(nolock) " +
                                 " where ID_Incidencia =" + Session["ID_Incidencia"].ToString().Trim() + " and Odp_TipoPallet ='Cartón') cartonesPallet," +
                                @" (select isnull(count(ID_Incidencia),0) BultosPallet  from melvifen.dbo.OrdenDistribucionPallet with(nolock) " +
                                 " where ID_Incidencia= " + Session["ID_Incidencia"].ToString().Trim() + " and Odp_TipoPallet !='Cartón') BultosPallet," +
                                "(select isnull(SUM(Odp_Peso),0) PesoPallet from melvifen.dbo.OrdenDistribucionPallet with(nolock) " +
                                 " where ID_Incidencia =" + Session["ID_Incidencia"].ToString().Trim() + ") PesoPallet " +

                                @" from ordendistribucion od with (nolock)";
                // Client, location, exit-order and B2B tables live in the session database, so
                // their names take it as prefix. The origin location is an inner join: an order
                // with no matching origin location returns no rows and so no spreadsheet.
                // Destination and confirmed locations are outer joins and may come back null.
                da.Sentencia += " inner join " + Session["sBaseD"].ToString().Trim() + "..cliente co with (nolock) on co.cliente=od.id_clienteorigen";
                da.Sentencia += " inner join " + Session["sBaseD"].ToString().Trim() + "..cliente cd with (nolock) on cd.cliente=od.id_clientedestino";
                da.Sentencia += " inner join " + Session["sBaseD"].ToString().Trim() + "..entregalugar elo with (nolock) on elo.cliente=co.cliente and od.id_entregalugarorigen=elo.EntregaLugar";
                da.Sentencia += " Left outer join " + Session["sBaseD"].ToString().Trim() + "..entregalugar eld with (nolock) on eld.cliente=cd.cliente and od.id_entregalugardestino=eld.EntregaLugar";
                da.Sentencia += " left outer join " + Session["sBaseD"].ToString().Trim() + "..entregalugar eldConf with (nolock) on eldConf.cliente=cd.cliente and od.id_EntregaLugarConfirmado=eldConf.EntregaLugar";
                da.Sentencia += @" left outer join fh_gestion..fh_persona p with (nolock) on p.Id_Persona = od.Id_Persona";
                da.Sentencia += @" inner join fh_gestion..fh_persona p1 with (nolock) on p1.Id_Persona = od.Id_Entidad";
                da.Sentencia += @" inner join fh_gestion..fh_incidencia i with (nolock) on i.id_incidencia=od.id_incidencia";
                // Outer join on the exit order: an incidence with no exit order still returns its
                // row, with osa and proce columns null. Several exit orders for one incidence
                // would return several rows.
                da.Sentencia += " left outer join " + Session["sBaseD"].ToString().Trim() + "..ordensalida osa with (nolock) on osa.id_incidencia=i.id_incidencia";
                da.Sentencia += @" inner join fh_gestion..fh_procedimiento pro with (nolock) on od.id_procedimiento=pro.id_procedimiento";
                da.Sentencia += @" left outer join fh_gestion..fh_procedimiento proce with (nolock) on osa.id_procedimiento=proce.id_procedimiento";
                da.Sentencia += " left outer join unidad u with (nolock) on u.id_Unidad=od.Id_UnidadMedida";
                da.Sentencia += " left outer join unidad u1 with (nolock) on u1.id_Unidad=od.odi_UMedida";
                da.Sentencia += @" left outer join tipounidadtransporte ut with (nolock) on ut.id_TipoUnidad=od.Id_UnidadTransporte";
                da.Sentencia += @" left outer join TIPODESERVICIO ts with (nolock) on od.Odi_TipoServicio=ts.id_TipoServicio";
                da.Sentencia += @" left outer join " + Session["sBaseD"].ToString() + "..b2b_3b11cab b11 with (nolock) on b11.id_incidencia=od.id_incidencia";
                da.Sentencia += @" where od.Id_incidencia =" + Session["ID_Incidencia"].ToString().Trim() + "";



                // GetData fills ds through the ref parameter. Tables[0] is read right away, so the
                // call must return at least one table.
                da.GetData(ref ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    string CClienteGlobal = "";
                    int CClienteCantidad = 0;

                    // Renames the result table to Odistribucion before the dataset goes to
                    // ExportaGridAExcel.
                    ds.Tables[0].TableName = "Odistribucion";

                    System.Data.DataSet dsk = null;

                    da = new DataAccess();
                    da.DataBase = "MELVIFEN";
                    // Reads the order's procedure. Rows[0] exists because the main query, which
                    // starts from this same table for the same incidence, already returned rows.
                    da.Sentencia = "select id_procedimiento from melvifen..ordendistribucion with(nolock) where id_incidencia=" + Session["ID_Incidencia"].ToString();
                    da.GetData(ref dsk);                  
                    // Only procedure 16 gets the serial listing. For any other procedure
                    // CClienteCantidad stays 0 and ds1 stays null.
                    if (int.Parse(dsk.Tables[0].Rows[0][0].ToString()) == 16)
                    {
                        da = new DataAccess();
                        da.DataBase = "MELVIFEN";
                        // Lists 'Producto: <key> Serie:<serial>' for each reserved serial row of
                        // exit-order lines. It keeps only products in subcollection RECOLECTABLE
                        // and warehouses with es_dgi = 0. The row count becomes CClienteCantidad;
                        // for example, three such serials give 3.
                        da.Sentencia = @"select 'Producto: '+rtrim(p.claveproducto)+' Serie:'+rtrim(esl.serie) as Claveproducto from " + Session["sBaseD"].ToString() + "..ordensalidadetalle osd with(nolock)";
                        da.Sentencia += @" inner join " + Session["sBaseD"].ToString() + "..ordensalida osa with(nolock) on osd.id_ordensalida = osa.id_ordensalida";
                        da.Sentencia += @" inner join " + Session["sBaseD"].ToString() + "..ordensalidadetalleapartado osda with(nolock) on osda.id_ordensalidadetalle = osd.id_ordensalidadetalle";
                        da.Sentencia += @" inner join " + Session["sBaseD"].ToString() + "..producto p with(nolock) on p.producto=osd.producto";
                        da.Sentencia += @" inner join " + Session["sBaseD"].ToString() + "..almacen a with(nolock) on osa.almacen=a.almacen";
                        da.Sentencia += @" inner join " + Session["sBaseD"].ToString() + "..existenciaserielote esl with(nolock) on esl.producto=osd.producto and esl.consecutivo=osda.consecutivo and esl.almacen=osda.almacen";
                        da.Sentencia += @" where id_incidencia=" + Session["ID_Incidencia"].ToString().Trim() + " and p.subcollection='RECOLECTABLE' and a.es_dgi=0";               
                        da.GetData(ref ds1);
                        if (ds1.Tables[0].Rows.Count > 0)
                        {
                            CClienteCantidad = ds1.Tables[0].Rows.Count;
                        }
                        else
                            CClienteCantidad = 0;
                    }

                    // temporalmente para generar archivos cvs para galrolor
                    if (Session["sBaseD"].ToString() == "FH_GALROLOR")
                    {
                        // Only one database also writes and uploads the serial CSV, and this runs
                        // before the export call.
                        GeneraArchivoGalrolorWeldetra();
                    }


                    // Passes the order rows, the serial count and the serial list (null unless
                    // procedure 16) to the spreadsheet export.
                    ExportaGridAExcel("prueba", ds,CClienteCantidad,ds1);
                }
            }
            else
            {
                // Queues the incidence for the PDF path; for example, ID 1234 gives "1234,".
                Ids_Tickets += Session["ID_Incidencia"].ToString().Trim() + ",";
            }
                #endregion

                #region Enviar a Reporte
            // PDF path for the three databases excluded above. Ids_Tickets holds one ID plus a
            // trailing comma, and it overwrites any earlier Session["Tickets"] value.
            if (Session["sBaseD"].ToString() == "FH_PRIVANEX" || Session["sBaseD"].ToString() == "FH_ZENSATEC" || Session["sBaseD"].ToString() == "FH_TELBEDOR")
            {
                if (Session["Tickets"] == null)
                    Session.Add("Tickets", Ids_Tickets);
                else
                    Session["Tickets"] = Ids_Tickets;

                clsImpresion imp = new clsImpresion();
                // Drops the trailing comma, so "1234," becomes "1234". That string then names the
                // PDF, for example OrdenDistribucion_1234.pdf.
                Ids_Tickets = Session["Tickets"].ToString().Substring(0, Session["Tickets"].ToString().Trim().Length - 1);
                imp.BasedeDatos = Session["sBaseD"].ToString();
                imp.Servidor = Session["sServidor"].ToString().Trim();
                imp.Tickets = Ids_Tickets;

                // The acknowledgement is generated with the same ID list before the PDF is
                // rendered.
                generaAcuseMELVIFEN(Ids_Tickets);

                imp.NombreArchivo = "OrdenDistribucion_" + Ids_Tickets + ".pdf";
                imp.Reporte = "nva_ordendistribucion.rpt";

                imp.TipoArchivo = ExportFormatType.PortableDocFormat;
                // The output folder is Documentos\<database>\Ordenes under the page's physical
                // folder. DescarArchivoGenerado later reads from this folder plus the file name.
                imp.CarpetaDestinoArchivo = Server.MapPath("") + "\\\\Documentos\\\\" + Session["sBaseD"].ToString().Trim() + "\\\\Ordenes\\\\";
                imp.Extension = ".pdf";
                // Renders nva_ordendistribucion.rpt to PDF through clsImpresion.
                bool b = imp.ImprimeOrdenDistribucion5(true);

                // Streams the PDF to the browser. That method deletes the file and ends the
                // response, so nothing after this call runs in the request.
                DescarArchivoGenerado(imp.CarpetaDestinoArchivo + imp.NombreArchivo);

            }
                #endregion
        }
        #endregion
        /// <summary>
        /// Sends a generated file as a download. It reads the whole file into memory, deletes it
        /// from disk, then writes it as an attachment with the PDF content type. The file must
        /// exist for File.Open, and its length is cast to int, so it must stay under 2 GB.
        /// </summary>
        private void DescarArchivoGenerado(string Archivo)
        {
            Byte[] filebyte = null;

            FileInfo fileForSave = new FileInfo(Archivo);
            using (MemoryStream ms = new MemoryStream())
            {
                using (FileStream file = File.Open(Archivo, FileMode.Open))
                {
                    // Sizing the stream first lets the file be read straight into its internal
                    // buffer. ToArray then copies exactly Length bytes into filebyte.
                    ms.SetLength(file.Length);
                    file.Read(ms.GetBuffer(), 0, (int)file.Length);
                    filebyte = ms.ToArray();
                    file.Close();
                    // Deleting inside the using works because the handle was closed on the line
                    // above. The bytes already sit in filebyte, so the PDF does not stay on disk
                    // after a successful read.
                    if (File.Exists(Archivo))
                        File.Delete(Archivo);
                }
            }
            // Clear drops any page output buffered so far, so only the file bytes reach the
            // client. Content-Disposition uses the bare file name, for example
            // OrdenDistribucion_1234.pdf.
            Response.Clear();
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileForSave.Name);
            Response.AddHeader("Content-Length", filebyte.Length.ToString());
            Response.ContentType = "application/pdf";
            Response.BinaryWrite(filebyte);
            // Response.End stops page processing here and ends the request.
            Response.End();
        }


        /// <summary>
        /// Builds a one-line CSV of serial numbers for the incidence and uploads it over FTP. Every
        /// row from the scan procedure feeds that single data line. Paths and FTP credentials come
        /// from fh_gestionparametro rows, and a missing row leaves that value empty. After a
        /// successful upload the file name is recorded by a second procedure; on failure the error
        /// text is shown on the page.
        /// </summary>
        private void GeneraArchivoGalrolorWeldetra()
        {
            string FechaA = "";
            string FechaANombreArch = "";
            string FechaEmb = "";
            string FacilityType = "";
            string FacilityCode = "";
            string DestinationType = "";
            string DestinationId = "";
            string DestinationName = "";
            string TransactionType = "";
            string TransactionId = "";
            string SerialS = "";
            string Constante = "";
            string ArchivoDestino = "";
            string RutaArchivoFisico = "";
            string RutaDirFTP = "";
            string FTPIP = "";
            string FTPDir = "";
            string FTPUser = "";
            string FTPPass = "";

            // Set only when the scan procedure returns rows. Without rows no file is written and
            // nothing is uploaded.
            bool SeEnviaAObbelix = false;


            System.Data.DataSet dsSerie = null;
            System.Data.DataSet dsTemp = null;
            DataAccess da = new DataAccess();
            da.DataBase = Session["sBaseD"].ToString().Trim();
            da.Sentencia = "fh_galrolor..sp_Scaneo_GalroLor_Series " + Session["ID_Incidencia"].ToString().Trim();
            da.GetData(ref dsSerie);
            // si hay registros que enviar
            if (dsSerie.Tables[0].Rows.Count > 0)
            {
                SeEnviaAObbelix = true;
                SerialS = "";
                // Each row overwrites the scalar fields, so with several rows the last one
                // supplies them. Commas become spaces because the file is comma-separated; pipes
                // become spaces because '|' separates the serials.
                foreach (DataRow reg in dsSerie.Tables[0].Rows)
                {
                    FechaA = reg["datetimez"].ToString();
                    FechaEmb = reg["datetimezN"].ToString();
                    FacilityType = reg["FacilityType"].ToString();
                    FacilityType = FacilityType.Replace(",", " ");
                    FacilityType = FacilityType.Replace("|", " ");
                    FacilityCode = reg["FacilityCode"].ToString();
                    FacilityCode = FacilityCode.Replace(",", " ");
                    FacilityCode = FacilityCode.Replace("|", " ");
                    DestinationType = reg["DestinationType"].ToString();
                    DestinationType = DestinationType.Replace(",", " ");
                    DestinationType = DestinationType.Replace("|", " ");
                    DestinationId = reg["DestinationId"].ToString();
                    DestinationId = DestinationId.Replace(",", " ");
                    DestinationId = DestinationId.Replace("|", " ");
                    DestinationName = reg["DestinationName"].ToString();
                    DestinationName = DestinationName.Replace(",", " ");
                    DestinationName = DestinationName.Replace("|", " ");
                    TransactionType = reg["TransactionType"].ToString();
                    TransactionType = TransactionType.Replace(",", " ");
                    TransactionType = TransactionType.Replace("|", " ");
                    TransactionId = reg["TransactionId"].ToString();
                    TransactionId = TransactionId.Replace(",", " ");
                    TransactionId = TransactionId.Replace("|", " ");
                    Constante = reg["Constante"].ToString();

                    // Serials accumulate: rows with 'A1' and 'B2' give 'A1|B2'. Commas inside
                    // serials are replaced on every pass so they cannot split the CSV field.
                    if (SerialS.Trim() == "")
                    {
                        SerialS = reg["Serial#s"].ToString(); 
                    }
                    else
                    {
                        SerialS = SerialS + "|" + reg["Serial#s"].ToString();
                    }
                   
                    SerialS = SerialS.Replace(",", " ");

                }
            }

            // Quotes the serial list as one CSV field, for example A1|B2 inside double quotes.
            // With no rows it becomes an empty quoted field, though no file is then written.
            SerialS = '"'+SerialS+'"';

            
            // The file-name stamp comes from the last row's datetimez. Colons and dashes are
            // removed and the space becomes a dash, so a date-space-time value turns into
            // digits-dash-digits.
            FechaANombreArch = FechaA;
            FechaANombreArch = FechaANombreArch.Replace(":", "");
            FechaANombreArch = FechaANombreArch.Replace("-", "");
            // Separador entre dia y hora
            FechaANombreArch = FechaANombreArch.Replace(" ", "-");

            if (SeEnviaAObbelix)
            {
                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = "select pag_valor,CONVERT(VARCHAR(19), GETDATE(), 120) as datetimez from fh_gestion..fh_gestionparametro with (nolock) where pag_parametro ='ID_Out_Origen_Galrolor_Weldetra'";
                da.GetData(ref dsTemp);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    // Local folder for the CSV. It is joined directly to the file name, so it must
                    // end with a path separator.
                    RutaArchivoFisico = dsTemp.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                }

                // FTP host, remote directory, user and password are read the same way. Each
                // GetData call refills dsTemp, and a missing parameter leaves its value empty.
                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro with (nolock) where pag_parametro ='ID_IP_FTP_Galrolor_Weldetra'";
                da.GetData(ref dsTemp);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    FTPIP = dsTemp.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                }

                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro with (nolock) where pag_parametro ='ID_FTP_DIR_Put_Galrolor_Weldetra'";
                da.GetData(ref dsTemp);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    FTPDir = dsTemp.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                }

                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro with (nolock) where pag_parametro ='ID_FTP_User_Galrolor_Weldetra'";
                da.GetData(ref dsTemp);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    FTPUser = dsTemp.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                }

                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();
                da.Sentencia = "select pag_valor from fh_gestion..fh_gestionparametro with (nolock) where pag_parametro ='ID_FTP_Password_Galrolor_Weldetra'";
                da.GetData(ref dsTemp);
                if (dsTemp.Tables[0].Rows.Count > 0)
                {
                    FTPPass = dsTemp.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                }


                // Picks the first free local name: it tries the base name, then appends '-1', '-2'
                // and so on before '.csv' until no file with that name exists.
                int intentoNombre = 0;
                do
                {
                    ArchivoDestino = "S-D-Galrolor-" + FechaANombreArch.Trim() + (intentoNombre > 0 ? "-" + intentoNombre.ToString() : "") + ".csv";
                    RutaDirFTP = RutaArchivoFisico.Trim() + ArchivoDestino;
                    intentoNombre++;
                }
                while (File.Exists(RutaDirFTP));

                FileInfo fi = new FileInfo(RutaDirFTP);
                if (fi.Exists)
                {
                    RutaDirFTP = RutaArchivoFisico.Trim() + ArchivoDestino;
                }

                // Writes a header line and one data line in the header's column order. The
                // Datetimez column takes the datetimezN value, not the one used in the file name.
                using (StreamWriter sw = fi.CreateText())
                {                 
                        sw.WriteLine("Datetimez,FacilityType,FacilityCode,DestType,DestId,DestName,TransType,TransId,Serial#s");
                        sw.WriteLine(
                        FechaEmb.Trim()
                        + "," + FacilityType.Trim()
                        + "," + FacilityCode.Trim()
                        + "," + DestinationType.Trim()
                        + "," + DestinationId.Trim()
                        + "," + DestinationName.Trim()
                        + "," + TransactionType.Trim()
                        + "," + TransactionId.Trim()
                        + "," + SerialS.Trim()
                        );
                    	sw.Close();
                }
			               
                // Without an incidence in session, nothing is uploaded or recorded and the local
                // file stays.
                if (Session["ID_Incidencia"] == null) return;

                da = new DataAccess();
                da.DataBase = Session["sBaseD"].ToString();

                RutaArchivoFisico = RutaArchivoFisico.Trim() + ArchivoDestino.Trim();
                RutaDirFTP = "ftp://" + FTPIP.Trim() + "/" + FTPDir.Trim() + ArchivoDestino.Trim();
                RutaDirFTP = UploadFile(RutaArchivoFisico.Trim(), RutaDirFTP, FTPUser.Trim(), FTPPass.Trim());
                // UploadFile returns an empty string on success. Any other text is its error
                // message and is shown on the page.
                if (RutaDirFTP.Trim().Length > 0)
                {
                    clsMELVIFEN_Utils.muestraError(this, RutaDirFTP);
                }
                else
                {
                    da = new DataAccess();
                    da.DataBase = Session["sBaseD"].ToString();
                    // Runs only after a successful upload: calls sp_ScaneoGalrolorS with first
                    // argument 12, the incidence and the file name. The result reuses dsSerie and
                    // is not read.
                    da.Sentencia = "fh_galrolor..sp_ScaneoGalrolorS 12, " + Session["ID_Incidencia"].ToString() + ",0,'',0,0,'','','" + ArchivoDestino.Trim() + "' ";
                    da.GetData(ref dsSerie);
                }
            }
        }
        /// <summary>
        /// Uploads one local file to an FTP URI with the given credentials and reports the outcome
        /// as a string. It returns empty on success, or the exception message plus ' Upload Error'
        /// when the copy step throws. Callers test the string rather than catching.
        /// </summary>
        private string UploadFile(string _FileName, string _UploadPath, string _FTPUser, string _FTPPass)
        {
            FileInfo fileInf = new FileInfo(_FileName);
            FtpWebRequest reqFTP;

            reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(_UploadPath));
            reqFTP.Credentials = new NetworkCredential(_FTPUser, _FTPPass);
            // KeepAlive false closes the control connection after this request. UseBinary sends
            // the bytes unchanged. The timeout of 20000 ms is 20 seconds.
            reqFTP.KeepAlive = false;
            reqFTP.Timeout = 20000;
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
            reqFTP.UseBinary = true;

            // Declares the upload size from the file length before the request stream is opened.
            reqFTP.ContentLength = fileInf.Length;
            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int bytesRetrieved;

            FileStream fs = fileInf.OpenRead();
            try
            {
                // Copies in 2048-byte chunks until Read returns 0; for example, a 5000-byte file
                // goes as 2048, 2048 and 904 bytes.
                System.IO.Stream strm = reqFTP.GetRequestStream();
                // Read from the file stream and write to the ftp stream
                bytesRetrieved = fs.Read(buff, 0, buffLength);
                while (bytesRetrieved != 0)
                {
                    strm.Write(buff, 0, bytesRetrieved);
                    bytesRetrieved = fs.Read(buff, 0, buffLength);
                }
                // Closing the request stream completes sending the data before success is
                // reported.
                strm.Close();
                strm.Dispose();
                fs.Close();
                fs.Dispose();
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message + " Upload Error";
            }
        }
    }

}
