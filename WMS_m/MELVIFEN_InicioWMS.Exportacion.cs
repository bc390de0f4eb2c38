/*
 * Produces the printable distribution order for the incident and order held in Session. It queries
 * additional services, a signature path and shipped items, pads them into fixed-size tables, runs
 * a FlexCel Excel template into an .xls and exports that sheet to PDF. When collection letters are
 * requested, iTextSharp builds a combined PDF from the order plus one letter per ship-only row.
 * Afterwards it may stamp incident process dates, then hands the file to the master page. The page
 * fields tbServAdcionales, tbPartidas and tbDGIMsg are filled through the Create helpers, which
 * must run on tables with no columns.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;

using System.IO;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.Mail;
using System.Security.Cryptography;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Net.NetworkInformation;



using System.Web.Services;
using System.Web.Script.Serialization;

using System.Drawing.Imaging;
using CrystalDecisions.Shared;
using System.Data.SqlClient;
using MELVIFEN;

namespace WMS_m
{
    public partial class MELVIFEN_InicioWMS : Page
    {

        /// <summary>
        /// Returns false only when one of the FlexCel PDF exports throws; that error is shown
        /// through clsMELVIFEN_Utils.muestraError and processing continues. Outside the swallowed
        /// update blocks, other failures such as a missing image, template or query result surface
        /// as exceptions. GeneraCartaRecoleccion both switches the letter step on (greater than
        /// zero) and sizes the arrays that track letter files. dsShipOnly's first table must then
        /// have exactly that many rows: more overflows the arrays, and fewer leaves null slots that
        /// the cleanup loop calls Trim on.
        /// </summary>
        private bool ExportaGridAExcel(string fsReporte, DataSet dsReporte, int GeneraCartaRecoleccion, DataSet dsShipOnly)
        {
            bool Result = true;
            bool ExisteRetorno = false;
            // The output folder is per database, Documentos\<sBaseD>\Ordenes under the application
            // root. It is created up front because FileMode.Create on the .xls and .pdf below does
            // not create missing directories.
            string RutaReporteHistorialMovimiento = Server.MapPath("") + "\\\\Documentos\\\\" + (Session["sBaseD"].ToString()).Trim() + "\\\\Ordenes\\\\";
            if (!System.IO.Directory.Exists(RutaReporteHistorialMovimiento))
                System.IO.Directory.CreateDirectory(RutaReporteHistorialMovimiento);
            // Both flags are written on entry, before any query or export, so they hold these
            // values even when generation later fails.
            Session["SeImprimio"] = "1";
            Session["YaValidoLugarEntregaConfirmada"] = "0";
            string ArchivoaFlexCel = "";
            // Only FH_TELBEDOR gets its own order template; every other database uses the mobile
            // template. Both are read from a fixed folder on the server's C: drive.
            if (Session["sBaseD"].ToString() == "FH_TELBEDOR")
            {
                ArchivoaFlexCel = "c:/Webfhplantillas/OrdendistribucionTELBEDOR_wms.xls";
            }
            else
            {
                ArchivoaFlexCel = "c:/Webfhplantillas/Ordendistribucion_wms_movil.xls";
            }

            string archivoAImprimir = "";
            string ArchivoPdfAnexarConCartaPorte = "";
            // Slot n holds the .xls and the .pdf of the letter produced for the nth ship-only row,
            // indexed by COnta.
            string[] ArchivoPDFConcatenar = new string[GeneraCartaRecoleccion];
            string[] ArchivoPDFConcatenarAddPDF = new string[GeneraCartaRecoleccion];

            DataRow rwConsulta;
            DataSet dsFirma = null;

            FlexCelReport Reporte = new FlexCelReport();
            DataAccess Consultas = new DataAccess();
            Consultas.DataBase = "MELVIFEN";
            // Additional services of the current order. Session["ID_OrdenDistribucion"] is
            // concatenated straight into the SQL, so it must hold a numeric id.
            Consultas.Sentencia = "select Sa_Descripcion,Sdsa_Cantidad, Sdsa_Monto, Sdsa_Personas,sdsa_Observaciones AS Observaciones " +
                        "  from ordendistribucionservadicionales odsa with (nolock) ";
            Consultas.Sentencia += " inner join ServiciosAdicionales sa with (nolock) on odsa.id_ServicioAdicional=sa.id_ServicioAdicional" +
                        " where id_ordendistribucion=" + Session["ID_OrdenDistribucion"].ToString();
            DataSet dsServicioAdcional = null;
            Consultas.GetData(ref dsServicioAdcional);


            Consultas = new DataAccess();
            Consultas.DataBase = "MELVIFEN";
            // The first row's Odf_Firma column is read later as a file path to the signature
            // image.
            Consultas.Sentencia = "exec sp_MELVIFEN_OrdenDistribucionFirma_Consulta " + Session["ID_OrdenDistribucion"].ToString();
            Consultas.GetData(ref dsFirma);

            // Renaming lets AddTable(DataSet) register the raw result under ServAdicional, the
            // same name the padded table is registered under below.
            dsServicioAdcional.Tables[0].TableName = "ServAdicional";

            if (dsServicioAdcional.Tables[0].Rows.Count > 0)
            {
                // Exactly five rows go to the report as queried. Otherwise the rows are copied
                // into tbServAdcionales as strings and padded: three services get two blank rows,
                // five in total. Six or more are copied with no padding, because the pad loop
                // bound goes negative.
                if (dsServicioAdcional.Tables[0].Rows.Count == 5)
                {
                    Reporte.AddTable(dsServicioAdcional);
                }
                else
                {
                    CreatbServAdcionales();
                    foreach (DataRow rowcon in dsServicioAdcional.Tables[0].Rows)
                    {
                        // DataRow column lookups fall back to a case-insensitive match, so
                        // "sdsa_cantidad" and "observaciones" reach the columns
                        // CreatbServAdcionales names Sdsa_Cantidad and Observaciones.
                        rwConsulta = tbServAdcionales.NewRow();
                        rwConsulta["Sa_Descripcion"] = rowcon["Sa_Descripcion"].ToString();
                        rwConsulta["sdsa_cantidad"] = rowcon["sdsa_cantidad"].ToString();
                        rwConsulta["sdsa_personas"] = rowcon["sdsa_personas"].ToString();
                        rwConsulta["Sdsa_Monto"] = rowcon["Sdsa_Monto"].ToString();
                        rwConsulta["observaciones"] = rowcon["observaciones"].ToString().Trim();
                        tbServAdcionales.Rows.Add(rwConsulta);
                    }
                    if (dsServicioAdcional.Tables[0].Rows.Count < 5)
                    {
                        // The bound uses the source count, which does not change inside the loop,
                        // so the loop runs exactly 5 minus that count times.
                        for (int i = 0; i < 5 - dsServicioAdcional.Tables[0].Rows.Count; i++)
                        {
                            rwConsulta = tbServAdcionales.NewRow();
                            rwConsulta["Sa_Descripcion"] = "";
                            rwConsulta["sdsa_cantidad"] = "";
                            rwConsulta["sdsa_personas"] = "";
                            rwConsulta["Sdsa_Monto"] = "";
                            rwConsulta["observaciones"] = "";
                            tbServAdcionales.Rows.Add(rwConsulta);
                        }
                    }
                    Reporte.AddTable("ServAdicional", tbServAdcionales);

                }
            }
            else
            {
                // With no services at all, the template still gets five blank rows; Observaciones
                // is left null here, which the column allows.
                CreatbServAdcionales();

                for (int i = 0; i < 5; i++)
                {
                    rwConsulta = tbServAdcionales.NewRow();
                    rwConsulta["Sa_Descripcion"] = "";
                    rwConsulta["sdsa_cantidad"] = "";
                    rwConsulta["sdsa_personas"] = "";
                    rwConsulta["sdsa_monto"] = "";

                    tbServAdcionales.Rows.Add(rwConsulta);
                }

                Reporte.AddTable("ServAdicional", tbServAdcionales);
            }
            // dsReporte's tables are registered under their own TableName values.
            Reporte.AddTable(dsReporte);

            // Image.FromFile on RutaQR follows right after this call, so the file at RutaQR must
            // exist by then or FromFile throws.
            generaAcuse5(Session["ID_Incidencia"].ToString());
            // The QR code reaches the template as a one-row, one-column byte[] table registered as
            // Ordendistribucion.
            DataTable data = new DataTable();
            DataColumn dataColumn = new DataColumn();
            dataColumn.ColumnName = "Imagen";
            dataColumn.DataType = typeof(System.Byte[]);
            dataColumn.Caption = "QRImage";
            data.Columns.Add(dataColumn);

            System.Drawing.Image returnImage = System.Drawing.Image.FromFile(RutaQR);
            // add a new row to the DataTable
            DataRow row = data.NewRow();
            // add the byte array to that new row                 
            row["Imagen"] = imageToByteArray(returnImage);
            data.Rows.Add(row);

            DataTable data2 = new DataTable();
            DataColumn dataColumn2 = new DataColumn();
            dataColumn2.ColumnName = "Firma";
            dataColumn2.DataType = typeof(System.Byte[]);
            dataColumn2.Caption = "Firma";
            data2.Columns.Add(dataColumn2);
            // The signature comes from the path stored in the first signature row. With no table
            // or no rows, a blank image from Images\Botones is used instead, so
            // OrdendistribucionFirma gets exactly one row either way.
            if (dsFirma.Tables.Count > 0 && dsFirma.Tables[0].Rows.Count > 0)
            {
                System.Drawing.Image Firma = System.Drawing.Image.FromFile(dsFirma.Tables[0].Rows[0]["Odf_Firma"].ToString().Trim());
                DataRow rw = data2.NewRow();
                rw["Firma"] = imageToByteArray(Firma);
                data2.Rows.Add(rw);
            }
            else
            {

                System.Drawing.Image Firma = System.Drawing.Image.FromFile(Server.MapPath("") + "\\Images\\Botones\\FirmaBlanca.png");  // SE VALIDA CUANDO NO SE TRAE NINGUNA FIRMA. SE TRAE 
                DataRow rw = data2.NewRow();                                                                                           // LA IMAGEN TRANPARENTE
                rw["Firma"] = imageToByteArray(Firma);
                data2.Rows.Add(rw);

            }

            // Image.FromFile keeps the QR file locked until the image is disposed. Its bytes were
            // already copied by imageToByteArray, so releasing it here does not affect the report.
            returnImage.Dispose();
            returnImage = null;

            Reporte.AddTable("Ordendistribucion", data);
            // Both signature branches add one row, so this check passes whenever execution reaches
            // it.
            if (data2.Rows.Count > 0)
            {
                Reporte.AddTable("OrdendistribucionFirma", data2);
            }

            // The item list is one T-SQL batch. It drops any leftover #TmpIncidencias, fills it
            // with the shipped lines of the incident (matched either as incident or as linked
            // distribution incident), then UNIONs those with the order's own detail lines. UNION
            // also removes rows that are identical across both parts.
            if (Session["sBaseD"].ToString() == "FH_PRIVANEX")
            {
                Consultas = new DataAccess();
                Consultas.DataBase = Session["sBaseD"].ToString();
                // Dropping first lets the SELECT INTO succeed if #TmpIncidencias already exists on
                // the connection.
                Consultas.Sentencia = "IF OBJECT_ID('tempdb..#TmpIncidencias','u') IS NOT NULL BEGIN drop table #TmpIncidencias END  ";

                Consultas.Sentencia += " select claveproducto,p.Collection,p.Descripcion, osd.cantidad, serie,lote,p.PesoKilogramos,[Tamaño] Dimensiones " +
                        "INTO #TmpIncidencias " +
                        " from FH_PRIVANEX..detallesalida osd with (nolock) " +
                        " inner join FH_PRIVANEX..salida os with (nolock) on osd.salidapt = os.salidapt and osd.almacen=os.almacen and osd.añospt=os.añospt " +
                        " inner join FH_PRIVANEX..producto p with (nolock) on p.producto=osd.producto " +
                        " left outer join FH_PRIVANEX..ordensalida osa with (nolock) on osa.id_incidencia=os.id_incidencia " +
                        " inner join FH_PRIVANEX..existenciaserielote esl with (nolock) on esl.almacen=osd.almacen and osd.producto=esl.producto and osd.consecutivo=esl.consecutivo ";

                Consultas.Sentencia = Consultas.Sentencia + " where osa.id_incidenciaordendistribucion =" + Session["ID_Incidencia"].ToString() +
                        " or osa.id_incidencia=" + Session["ID_Incidencia"].ToString();


                // The order's own lines have no collection, so rtrim('') is empty and replicate
                // adds 7 spaces, giving "(       ) Desc". Incident lines with Collection "AB"
                // become "(AB     ) Desc", so both kinds of line align in the printout.
                // Dimensiones is empty for the order's own lines.
                Consultas.Sentencia += "select odd.claveProducto as Clave , '('+rtrim('')+replicate(' ',7-len(rtrim('')))+') ' " +
                    "+rtrim(odd.Descripcion) as Descripcion, cantidad,LTRIM(RTRIM(isnull(serie,''))) Serie, LTRIM(RTRIM(isnull(lote,''))) Lote, " +
                        " odd.Peso Peso,'' Dimensiones" +
                        " from ordendistribuciondetalle odd with (nolock) " +
                        " where id_ordendistribucion=" + Session["ID_OrdenDistribucion"].ToString() +
                        " union " +
                        " select claveproducto as clave, '('+rtrim(Collection)+replicate(' ',7-len(rtrim(Collection)))+') ' +rtrim(Descripcion) as Descripcion, cantidad, isnull(serie,'') Serie, isnull(lote,'') Lote,PesoKilogramos Peso,Dimensiones " +
                        " FROM #TmpIncidencias ";

            }
            else
            {
                // Unlike the FH_PRIVANEX branch, this reuses the Consultas object from the
                // signature query, whose DataBase is MELVIFEN. For that reason every table of the
                // session database is prefixed with its name.
                Consultas.Sentencia = "IF OBJECT_ID('tempdb..#TmpIncidencias','u') IS NOT NULL BEGIN drop table #TmpIncidencias END  ";

                Consultas.Sentencia += "select claveProducto,p.Collection,p.Descripcion,osd.cantidad,isnull(serie,'') serie,isnull(lote,'') lote,p.PesoKilogramos,alto,largo,ancho " +
                     "INTO #TmpIncidencias " +
                     " from " + Session["sBaseD"].ToString().Trim() + "..detallesalida osd with (nolock) " +
                     " inner join " + Session["sBaseD"].ToString().Trim() + "..salida os with (nolock) on osd.salidapt = os.salidapt and osd.almacen=os.almacen and osd.añospt=os.añospt" +
                     " inner join " + Session["sBaseD"].ToString().Trim() + "..producto p with (nolock) on p.producto=osd.producto" +
                     " left outer join " + Session["sBaseD"].ToString().Trim() + "..ordensalida osa with (nolock) on osa.id_incidencia=os.id_incidencia" +
                     " inner join " + Session["sBaseD"].ToString().Trim() + "..existenciaserielote esl with (nolock) on esl.almacen=osd.almacen and osd.producto=esl.producto and osd.consecutivo=esl.consecutivo";

                Consultas.Sentencia = Consultas.Sentencia + " where osa.id_incidenciaordendistribucion =" + Session["ID_Incidencia"].ToString().Trim() +
                    " or osa.id_incidencia=" + Session["ID_Incidencia"].ToString().Trim();

                // Dimensiones is built from alto, largo and ancho, with nulls turned into 0: alto
                // 10, largo null and ancho 5 give " Al 10 L 0 An 5". Both UNION parts build it
                // with the same expression.
                Consultas.Sentencia += "select prod.claveProducto as Clave , '('+rtrim(Collection)+replicate(' ',7-len(rtrim(Collection)))+') ' +rtrim(prod.Descripcion) as Descripcion, cantidad,LTRIM(RTRIM(isnull(serie,''))) Serie, LTRIM(RTRIM(isnull(lote,''))) Lote,prod.PesoKilogramos Peso,' Al '+rtrim(isnull(convert(char(10),alto),0))+' L '+ rtrim(isnull(convert(char(10),largo),0))+' An '+rtrim(isnull(convert(char(10),ancho),0)) as Dimensiones " +
                    " from melvifen..ordendistribuciondetalle odd with (nolock) " +
                    " inner join " + Session["sBaseD"].ToString().Trim() + "..producto prod with (nolock) on prod.producto=odd.producto" +

                    " where id_ordendistribucion=" + Session["ID_OrdenDistribucion"].ToString() +
                    " union" +
                    " select claveproducto as clave, '('+rtrim(Collection)+replicate(' ',7-len(rtrim(Collection)))+') ' +rtrim(Descripcion) as Descripcion, cantidad, isnull(serie,'') Serie, isnull(lote,'') Lote,PesoKilogramos Peso,' Al '+rtrim(isnull(convert(char(10),alto),0))+' L '+ rtrim(isnull(convert(char(10),largo),0))+' An '+rtrim(isnull(convert(char(10),ancho),0)) as Dimensiones" +
                    " FROM #TmpIncidencias ";

            }
            // ORDER BY 1 is appended after the UNION, so it sorts the whole combined list by
            // Clave.
            Consultas.Sentencia += " order by 1 ";
            DataSet dsPartidas = null;
            // The SELECT INTO returns no result set, so the first table holds the UNION's rows.
            Consultas.GetData(ref dsPartidas);
            dsPartidas.Tables[0].TableName = "Partidas";
            if (dsPartidas.Tables[0].Rows.Count > 0)
            {
                // Exactly 30 lines go in unmodified, and Retorno gets one empty message. This path
                // neither scans for return parts nor looks up the return address.
                if (dsPartidas.Tables[0].Rows.Count == 30)
                {
                    Reporte.AddTable(dsPartidas);
                    CreaDGIMsgTabla();
                    rwConsulta = tbDGIMsg.NewRow();
                    rwConsulta["DireccionDGI"] = "";
                    tbDGIMsg.Rows.Add(rwConsulta);
                    Reporte.AddTable("Retorno", tbDGIMsg);
                }
                else
                {
                    CreatbPartidas();
                    foreach (DataRow rowcon in dsPartidas.Tables[0].Rows)
                    {
                        rwConsulta = tbPartidas.NewRow();
                        rwConsulta["Clave"] = rowcon["Clave"].ToString().Trim();
                        rwConsulta["Descripcion"] = rowcon["Descripcion"].ToString().Trim();
                        // IndexOf with "Retorno".ToUpper() is a case-sensitive search for RETORNO,
                        // so only descriptions with the word in capitals set ExisteRetorno.
                        if (rwConsulta["Descripcion"].ToString().Trim().IndexOf("Retorno".ToUpper()) >= 0)
                            if (!ExisteRetorno)
                                ExisteRetorno = true;
                        rwConsulta["cantidad"] = rowcon["cantidad"].ToString();
                        rwConsulta["serie"] = rowcon["Serie"].ToString().Trim();
                        rwConsulta["Lote"] = rowcon["Lote"].ToString().Trim();
                        rwConsulta["Peso"] = rowcon["Peso"].ToString().Trim();
                        rwConsulta["Dimensiones"] = rowcon["Dimensiones"].ToString().Trim();

                        tbPartidas.Rows.Add(rwConsulta);
                    }
                    // Pads to 30 rows: 12 lines get 18 blank rows. With more than 30 lines the
                    // bound is negative and nothing is added.
                    for (int i = 0; i < 30 - dsPartidas.Tables[0].Rows.Count; i++)
                    {
                        rwConsulta = tbPartidas.NewRow();
                        rwConsulta["Clave"] = "";
                        rwConsulta["Descripcion"] = "";
                        rwConsulta["cantidad"] = "";
                        rwConsulta["Serie"] = "";
                        rwConsulta["Lote"] = "";
                        rwConsulta["Peso"] = "";
                        rwConsulta["Dimensiones"] = "";
                        tbPartidas.Rows.Add(rwConsulta);
                    }
                    Reporte.AddTable("Partidas", tbPartidas);
                    Consultas = new DataAccess();
                    Consultas.DataBase = "MELVIFEN";
                    // Builds the return-address sentence from the fh_calranex warehouse whose
                    // postal-code mapping in cpxalmacen matches the delivery place's postal code.
                    // If that postal code has no mapping, DGI is null, the final inner join drops
                    // the row and the result is empty.
                    Consultas.Sentencia = "select 'Las piezas de retorno favor de entregarlas en la siguiente direccion: Calle:'+rtrim(al.calle) +', colonia:'+ rtrim(al.colonia) +', Ciudad:'+rtrim(al.ciudad)+', CP:'+ rtrim(al.cp)  as DireccionDGI from ";
                    Consultas.Sentencia += "(select el.cp,osa.almacen,cp.cp CP_DGI,cp.almacen as DGI from ordendistribucion odi with (nolock) " +
                        " inner join fh_calranex..entregalugar el with (nolock) on odi.id_clientedestino=el.cliente and el.entregalugar=odi.Id_EntregaLugarDestino" +
                        " inner join fh_calranex..ordensalida osa with (nolock) on osa.id_incidencia=odi.id_incidencia" +
                        " inner join fh_calranex..cliente c with (nolock) on c.cliente=odi.id_clientedestino"
                   + " left outer join fh_calranex..cpxalmacen  cp with (nolock) on cp.cp=el.cp "
                   + " where odi.id_incidencia=" + Session["ID_Incidencia"].ToString().Trim() + ") tt "
                   + " inner join fh_calranex..almacen al on al.almacen=tt.DGI";


                    DataSet dsdireccionesDGI = null;
                    Consultas.GetData(ref dsdireccionesDGI);

                    if (dsdireccionesDGI.Tables[0].Rows.Count > 0)  // SI EXISTE LA DIRECCION DEL DGI SE MUESTRA LA INFORMACION
                    {
                        // Every matching address row goes into Retorno, so several mapped
                        // warehouses yield several messages.
                        Reporte.AddTable("Retorno", dsdireccionesDGI.Tables[0]);
                    }
                    else
                    {
                        // With no address, the message is shown only when a RETORNO line exists.
                        // Otherwise the empty query result is registered, so a Retorno table is
                        // still added.
                        if (ExisteRetorno)
                        {
                            CreaDGIMsgTabla();
                            rwConsulta = tbDGIMsg.NewRow();
                            rwConsulta["DireccionDGI"] = "Estas partes de retorno no estan asignadas a un Depot para su recolección";
                            tbDGIMsg.Rows.Add(rwConsulta);
                            Reporte.AddTable("Retorno", tbDGIMsg);
                        }
                        else
                            Reporte.AddTable("Retorno", dsdireccionesDGI.Tables[0]);
                    }

                }
            }
            else
            {
                // With no item lines, Retorno gets one blank row and Partidas gets 30 rows where
                // only Descripcion, cantidad and serie are set to empty; Clave, Lote, Peso and
                // Dimensiones stay null.
                CreaDGIMsgTabla();
                rwConsulta = tbDGIMsg.NewRow();
                rwConsulta["DireccionDGI"] = "";
                tbDGIMsg.Rows.Add(rwConsulta);
                Reporte.AddTable("Retorno", tbDGIMsg);
                CreatbPartidas();
                for (int i = 0; i < 30; i++)
                {
                    rwConsulta = tbPartidas.NewRow();
                    rwConsulta["Descripcion"] = "";
                    rwConsulta["cantidad"] = "";
                    rwConsulta["serie"] = "";
                    tbPartidas.Rows.Add(rwConsulta);
                }
                Reporte.AddTable("Partidas", tbPartidas);
            }
            // 00 is simply the int 0.
            Reporte.SetValue("BookCount", 00);



            // FileShare.ReadWrite lets the template open even while another handle has it open for
            // writing. FileMode.Create overwrites any earlier .xls for the same incident.
            using (System.IO.FileStream Source = new System.IO.FileStream(ArchivoaFlexCel, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            using (System.IO.FileStream Target = new System.IO.FileStream(RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + ".xls", System.IO.FileMode.Create))
                Reporte.Run(Source, Target);

            FlexCelPdfExport pdf;

            pdf = new FlexCelPdfExport();
            pdf.Workbook = new XlsFile();
            // The PDF is rendered from the .xls just written, so the using blocks above must have
            // closed that file first.
            pdf.Workbook.Open(RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + ".xls");
            // The outer finally closes this stream on every exit, including the return inside the
            // try.
            using (FileStream stream = new FileStream(RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + ".pdf", System.IO.FileMode.Create))
                try
                {
                    int ActivePage = pdf.Workbook.ActiveSheet;

                    try
                    {
                        // An export failure sets Result to false and shows the message, but the
                        // method goes on, so later steps may work with an incomplete PDF.
                        pdf.BeginExport(stream);
                        pdf.ExportSheet();
                        pdf.EndExport();
                    }
                    catch (Exception ex)
                    {
                        Result = false;
                        clsMELVIFEN_Utils.muestraError(this, ex.Message);
                    }
                    finally
                    {
                    }

                    // Closed here so the order PDF is complete on disk before AddPdf reads it for
                    // the combined file.
                    stream.Close();
                    // The combined output is ...Carta.pdf: the order PDF first, then one
                    // collection letter per row of dsShipOnly's first table.
                    if (GeneraCartaRecoleccion > 0)
                    {
                        archivoAImprimir = RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + "Carta.pdf";
                        string NombreStream = archivoAImprimir;
                        Document document = new Document();
                        // The FileStream is handed to the writer and not kept in a variable, so
                        // only the document and writer Close calls below end it.
                        PdfWriter j = PdfWriter.GetInstance(document, new FileStream(NombreStream, FileMode.Create));

                        document.Open();
                        FlexCelReport reporteCarta = null;
                        int COnta = 0;
                        ArchivoPdfAnexarConCartaPorte = RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + ".pdf";
                        AddPdf(ArchivoPdfAnexarConCartaPorte, ref document, j);


                        foreach (DataRow rwShipOnly in dsShipOnly.Tables[0].Rows)
                        {
                            // Each letter gets a fresh one-row ShipOnly table whose ClaveProducto
                            // is the first column of the ship-only row, as a string.
                            DataTable dtShipOnly = new DataTable("ShipOnly");
                            DataColumn GuardaVariable = new DataColumn();
                            GuardaVariable.DataType = System.Type.GetType("System.String");
                            GuardaVariable.ColumnName = "ClaveProducto";
                            GuardaVariable.AllowDBNull = true;
                            dtShipOnly.Columns.Add(GuardaVariable);
                            DataRow Row = dtShipOnly.NewRow();
                            Row["ClaveProducto"] = rwShipOnly[0].ToString();
                            dtShipOnly.Rows.Add(Row);
                            reporteCarta = new FlexCelReport();
                            reporteCarta.AddTable("ShipOnly", dtShipOnly);


                            // Each letter is its own template run into
                            // OrdenDistribucion<incident><COnta>.xls; for example, incident 123
                            // with COnta 0 gives OrdenDistribucion1230.xls.
                            using (System.IO.FileStream Source = new System.IO.FileStream("C:\\WebFHPlantillas\\CartaRecoleccionDGI.xls", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                            using (System.IO.FileStream Target = new System.IO.FileStream(RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + COnta + ".xls", System.IO.FileMode.Create))
                                reporteCarta.Run(Source, Target);

                            // Recorded so the cleanup loop after the document closes can delete
                            // this intermediate .xls.
                            ArchivoPDFConcatenar[COnta] = RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + COnta + ".xls";
                            pdf = new FlexCelPdfExport();
                            pdf.Workbook = new XlsFile();
                            pdf.Workbook.Open(RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + COnta + ".xls");
                            // The letter PDF is written to the template folder, not the order
                            // folder, as CartaRecoleccionDGI<incident><COnta>.pdf. These PDFs are
                            // not deleted afterwards.
                            using (FileStream stream2 = new FileStream("c:\\WebFHPlantillas\\CartaRecoleccionDGI" + Session["ID_Incidencia"].ToString().Trim() + COnta + ".pdf", System.IO.FileMode.Create))
                                try
                                {
                                    int ActivePageCarta = pdf.Workbook.ActiveSheet;

                                    try
                                    {
                                        pdf.BeginExport(stream2);
                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                        // Assigned only after a successful export. If the export
                                        // throws, the variable keeps the path it held before, and
                                        // the AddPdf call below receives that path.
                                        ArchivoPdfAnexarConCartaPorte = "c:\\WebFHPlantillas\\CartaRecoleccionDGI" + Session["ID_Incidencia"].ToString().Trim() + COnta + ".pdf";
                                        ArchivoPDFConcatenarAddPDF[COnta] = ArchivoPdfAnexarConCartaPorte;
                                    }
                                    catch (Exception ex)
                                    {
                                        Result = false;
                                        clsMELVIFEN_Utils.muestraError(this, ex.Message);
                                    }
                                    finally
                                    {
                                    }

                                    stream.Close();
                                }
                                finally
                                {
                                }

                            AddPdf(ArchivoPdfAnexarConCartaPorte, ref document, j);

                            // pdf holds a new exporter and workbook for each letter; disposing
                            // here releases them before the next iteration, and COnta then moves
                            // to the next array slot.
                            pdf.Dispose();
                            dtShipOnly = null;
                            COnta = COnta + 1;
                        }

                        // The document is closed before the writer, so the combined file is
                        // finished before the writer ends.
                        document.Close();
                        j.Close();



                        // Deletes only the intermediate letter .xls files. File.Exists skips files
                        // already gone, but each slot must be non-null for Trim to work.
                        for (int i = 0; i < GeneraCartaRecoleccion; i++)
                        {
                            if (File.Exists(ArchivoPDFConcatenar[i].Trim()))
                                System.IO.File.Delete(ArchivoPDFConcatenar[i].Trim());
                        }

                    }
                    // For FH_PRIVANEX the incident detail in fh_gestion moves on. The open row
                    // with id_proceso 7 gets an end date and the person from Session, and the row
                    // with id_proceso 13 gets a start date. The "is null" filters mean a repeat
                    // print does not overwrite dates already set. Any error is silently ignored.
                    if (Session["sBaseD"].ToString() == "FH_PRIVANEX")
                    {
                        string ErrorPrivanex = "";
                        try
                        {
                            Consultas = new DataAccess();
                            Consultas.DataBase = Session["sBaseD"].ToString();

                            Consultas.Sentencia = "update fh_gestion..fh_incidenciadetalle set  ide_fechatermino=getdate(),id_persona=" + Session["id_persona"].ToString() + " where id_incidencia= " + Session["ID_Incidencia"].ToString() + " and" +
                                " id_proceso=7 and ide_fechatermino is null;";

                            Consultas.Sentencia += "update fh_gestion..fh_incidenciadetalle set ide_fechaInicio=getdate(),id_persona=" + Session["id_persona"].ToString() + "  where id_incidencia=" + Session["ID_Incidencia"].ToString() + " and id_proceso=13 and ide_fechainicio is null";
                            Consultas.SQLExecute();
                        }
                        catch
                        {

                        }

                    }
                    // FH_TELBEDOR does the same stamping only for incidents whose id_procedimiento
                    // is 16 or 98; for 98 the closing update is limited to ide_secuencia 2. An
                    // incident with no row makes Rows[0] throw, which the empty catch absorbs.
                    if (Session["sBaseD"].ToString() == "FH_TELBEDOR")
                    {
                        string ErrorPrivanex = "";
                        try
                        {
                            Consultas = new DataAccess();
                            Consultas.DataBase = Session["sBaseD"].ToString();
                            Consultas.Sentencia = "select id_procedimiento from fh_gestion..fh_incidencia with(nolock) where id_incidencia=" + Session["ID_Incidencia"].ToString();
                            DataSet bdProcess = null;
                            Consultas.GetData(ref bdProcess);

                            if (bdProcess.Tables[0].Rows[0]["id_procedimiento"].ToString() == "16")
                            {
                                Consultas = new DataAccess();
                                Consultas.DataBase = Session["sBaseD"].ToString();
                                Consultas.Sentencia = "update fh_gestion.. fh_incidenciadetalle set  ide_fechatermino=getdate(),id_persona=" + Session["id_persona"].ToString() + " where id_incidencia= " + Session["ID_Incidencia"].ToString().Trim() + " and" +
                                    " id_proceso=7 and ide_fechatermino is null;";

                                Consultas.Sentencia += "update fh_gestion.. fh_incidenciadetalle set ide_fechaInicio=getdate(),id_persona=" + Session["id_persona"].ToString() + "  where id_incidencia=" + Session["ID_Incidencia"].ToString().Trim() + " and id_proceso=13 and ide_fechainicio is null";
                                Consultas.SQLExecute();
                            }

                            if (bdProcess.Tables[0].Rows[0]["id_procedimiento"].ToString() == "98")
                            {
                                Consultas = new DataAccess();
                                Consultas.DataBase = Session["sBaseD"].ToString();
                                Consultas.Sentencia = "update fh_gestion.. fh_incidenciadetalle set  ide_fechatermino=getdate(),id_persona=" + Session["id_persona"].ToString() + " where id_incidencia= " + Session["ID_Incidencia"].ToString().Trim() + " and" +
                                     " id_proceso=7 and ide_fechatermino is null and ide_secuencia=2;";

                                Consultas.Sentencia += "update fh_gestion.. fh_incidenciadetalle set ide_fechaInicio=getdate(),id_persona=" + Session["id_persona"].ToString() + "  where id_incidencia=" + Session["ID_Incidencia"].ToString().Trim() + " and id_proceso=13 and ide_fechainicio is null";
                                Consultas.SQLExecute();
                            }
                        }
                        catch
                        {

                        }

                    }

                    // The plain order PDF is the default; it becomes the combined Carta.pdf only
                    // outside FH_PRIVANEX, and only when letters were requested.
                    string ImprimirPDF = RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + ".pdf";

                    if (Session["sBaseD"].ToString() == "FH_PRIVANEX")
                    {
                        // FH_PRIVANEX prints through client script: an Imprime call with the
                        // HTML-encoded incident is appended to strArchivosaDescargar. The three
                        // helper tables lose their columns so the Create methods can add them
                        // again on the next call.
                        strArchivosaDescargar = strArchivosaDescargar + "Imprime('" + Server.HtmlEncode(Session["ID_Incidencia"].ToString().Trim()) + "');";
                        this.tbServAdcionales.Columns.Clear();   //porque se envian varias tablas dentro del template
                        this.tbDGIMsg.Columns.Clear();
                        this.tbPartidas.Columns.Clear();

                    }
                    else
                    {

                        // Other databases clear the script list and pass the file path through
                        // Session["Archivo"].
                        strArchivosaDescargar = "";

                            if(GeneraCartaRecoleccion>0)
                                ImprimirPDF = RutaReporteHistorialMovimiento + "OrdenDistribucion" + Session["ID_Incidencia"].ToString().Trim() + "Carta.pdf";
                            Session["Archivo"] = ImprimirPDF;
                        
                    }
                    // The as cast yields null for any other master page type, so this page must
                    // run under MELVIFEN_MasterPageWMS or the GeneraPDF call throws
                    // NullReferenceException.
                    MELVIFEN_MasterPageWMS OBJmater = (Master as MELVIFEN_MasterPageWMS);
                    OBJmater.GeneraPDF();
                    Reporte.ClearConnections();

                    // The return sits inside the try, so the outer finally still closes the order
                    // stream.
                    return Result;

                }
                finally { stream.Close(); }



        }

        /// <summary>
        /// Adds five string columns to the shared field tbServAdcionales. DataTable rejects a
        /// second column with the same name, so the table must have no columns when this runs.
        /// </summary>
        void CreatbServAdcionales()
        {
            DataColumn dcConsulta = new DataColumn();
            dcConsulta.DataType = System.Type.GetType("System.String");
            dcConsulta.ColumnName = "Sa_Descripcion"; //Se crea el tipo de columna que es Varchar
            dcConsulta.AllowDBNull = true;
            tbServAdcionales.Columns.Add(dcConsulta); //Se agrega la Columna a la Tabla
            dcConsulta = new DataColumn();
            dcConsulta.DataType = System.Type.GetType("System.String");
            dcConsulta.ColumnName = "Sdsa_Cantidad"; //Se crea el tipo de columna que es Varchar
            dcConsulta.AllowDBNull = true;
            tbServAdcionales.Columns.Add(dcConsulta); //Se agrega la Columna a la Tabla
            dcConsulta = new DataColumn();
            dcConsulta.DataType = System.Type.GetType("System.String");
            dcConsulta.ColumnName = "Sdsa_Personas"; //Se crea el tipo de columna que es Varchar
            dcConsulta.AllowDBNull = true;
            tbServAdcionales.Columns.Add(dcConsulta); //Se agrega la Columna a la Tabla
            dcConsulta = new DataColumn();
            dcConsulta.DataType = System.Type.GetType("System.String");
            dcConsulta.ColumnName = "Sdsa_Monto"; //Se crea el tipo de columna que es Varchar
            dcConsulta.AllowDBNull = true;
            tbServAdcionales.Columns.Add(dcConsulta); //Se agrega la Columna a la Tabla
            dcConsulta = new DataColumn();
            dcConsulta.DataType = System.Type.GetType("System.String");
            dcConsulta.ColumnName = "Observaciones"; //Se crea el tipo de columna que es Varchar
            dcConsulta.AllowDBNull = true;
            tbServAdcionales.Columns.Add(dcConsulta); //Se agrega la Columna a la Tabla
        }

        /// <summary>
        /// Re-encodes any loaded image as GIF bytes in memory. These bytes fill the Imagen and
        /// Firma columns of the report tables.
        /// </summary>
        public byte[] imageToByteArray(System.Drawing.Image imageIn)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
            return ms.ToArray();
        }


        /// <summary>
        /// Gives tbDGIMsg a single column named like the DireccionDGI alias of the address query,
        /// so either the message table or the query result can be registered as Retorno with the
        /// same field.
        /// </summary>
        private void CreaDGIMsgTabla()
        {
            //ESTA TABLA ES PARA ALMACENAR LAS DIRECCIONES DE LOS CENTROS DISTRIBUCION, YA SEA QUE SE MUESTREN O NO, AUMENTANDO UN MENSAJE INFORMATIVO DE QUE
            // EXISTEN PARTES DE RETORNO

            DataColumn dcConsulta = new DataColumn();
            dcConsulta.DataType = System.Type.GetType("System.String");
            dcConsulta.ColumnName = "DireccionDGI"; //Se crea el tipo de columna que es Varchar
            dcConsulta.AllowDBNull = true;
            tbDGIMsg.Columns.Add(dcConsulta); //Se agrega la Columna a la Tabla
        }
    }
}
