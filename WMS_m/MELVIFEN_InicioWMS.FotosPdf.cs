/*
 * Builds PDF files for the page. The output-order handler first asks a stored procedure whether
 * the ticket typed in txtTicketSalidaDoc may proceed. It then writes each image listed in
 * grdArchivos as one full landscape Letter page into Documentos/<database>/OrdenesSalidaFirmadas.
 * Finally it stores that path in Session["Archivo"] and calls the master page's GeneraPDF. AddPdf
 * copies every page of an existing PDF into an already open document and writer pair, keeping each
 * page's rotation. CreatbPartidas defines the columns of tbPartidas, and Producto is a plain
 * property holder.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace WMS_m
{
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        DataTable tbServAdcionales = new DataTable("ServAdicionales");
        DataTable tbPartidas = new DataTable("Partidas");
        DataTable tbDGIMsg = new DataTable("DGIMsg");
        string strArchivosaDescargar = "<script language='javascript' type='text/javascript'>";
        string RutaQR = "";
        #region CreateDataTable para Partidadas
        /// <summary>
        /// Every column is a nullable string, so values such as Cantidad or Peso are stored as text
        /// and must be parsed by whoever reads them.
        /// </summary>
        private void CreatbPartidas()
        {
            DataColumn Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Clave";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);

            Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Descripcion";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);

            Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Cantidad";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);

            Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Serie";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);

            Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Lote";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);

            Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Peso";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);

            Col = new DataColumn();
            Col.DataType = System.Type.GetType("System.String");
            Col.ColumnName = "Dimensiones";
            Col.AllowDBNull = true;
            this.tbPartidas.Columns.Add(Col);
        }
        #endregion

        /// <summary>
        /// oPdfDoc must already be open on oPdfWriter. Each source page is drawn onto the writer's
        /// direct content after a new page sized to match it has been started.
        /// </summary>
        public void AddPdf(string sInFilePath, ref iTextSharp.text.Document oPdfDoc, iTextSharp.text.pdf.PdfWriter oPdfWriter)
        {
            PdfContentByte oPdfCbInFile = null;
            PdfReader oPdfReader = null;
            int iNumPages = 0;
            int iPageNum = 0;
            int iRotation = 0;

            oPdfCbInFile = oPdfWriter.DirectContent;
            oPdfReader = new PdfReader(sInFilePath);
            iNumPages = oPdfReader.NumberOfPages;

            // iPageNum starts at 0 and is raised before use, so a three-page file visits the
            // 1-based pages 1, 2 and 3.
            while (iPageNum < iNumPages)
            {
                iPageNum += 1;
                // The size must be set before NewPage, because it only applies to pages started
                // afterwards.
                oPdfDoc.SetPageSize(oPdfReader.GetPageSizeWithRotation(iPageNum));
                oPdfDoc.NewPage();

                PdfImportedPage oPdfImportedPage = oPdfWriter.GetImportedPage(oPdfReader, iPageNum);

                iRotation = oPdfReader.GetPageRotation(iPageNum);
                // For a 612x792 page rotated 90, the new page is 792x612. The matrix maps a point
                // (x,y) to (y, 612-x), so the corners (612,0) and (0,792) land on (0,0) and
                // (792,612), which fits the page.
                if (iRotation == 90 | iRotation == 270)
                {
                    oPdfCbInFile.AddTemplate(oPdfImportedPage, 0f, -1f, 1f, 0f, 0f, oPdfReader.GetPageSizeWithRotation(iPageNum).Height);
                }
                else
                {
                    // An identity matrix draws an unrotated page unchanged at the origin.
                    oPdfCbInFile.AddTemplate(oPdfImportedPage, 1f, 0f, 0f, 1f, 0f, 0f);
                }
            }
        }

        protected void btnConvertirOrdenSalida_ServerClick(object sender, EventArgs e)
        {

            Document iDoc = new Document(PageSize.Letter, 10F, 10F, 10F, 0F);
            // This replaces the portrait Letter size with 792x612 landscape before Open, so every
            // page written here is landscape.
            iDoc.SetPageSize(PageSize.Letter.Rotate());

            PdfWriter iPwriter = null;
            FileStream fsSalida = null;
            try
            {
                if (Session["sBaseD"] != null)
                {
                    DataAccess da = new DataAccess();
                    DataSet DS = null;


                    da.DataBase = Session["sBaseD"].ToString().Trim();
                    // Single quotes in the ticket are doubled so the value stays inside one SQL
                    // string literal; the other arguments are fixed.
                    da.Sentencia = "sp_MELVIFEN_MELVIFEN_IncidenciaDocufyMovil '" + txtTicketSalidaDoc.Value.Trim().Replace("'", "''") + "',1,NULL,0";
                    da.GetData(ref DS);
                    // Any Error value other than "0" in the first row shows ErrorDesc and stops
                    // before a file is created. An empty result throws and is reported by the
                    // catch.
                    if (DS.Tables[0].Rows[0]["Error"].ToString() != "0")
                    {
                        clsMELVIFEN_Utils.muestraError(this, DS.Tables[0].Rows[0]["ErrorDesc"].ToString());
                        return;
                    }

                    if (!System.IO.Directory.Exists(Server.MapPath("") + "/Documentos/" + Session["sBaseD"].ToString() + "/OrdenesSalidaFirmadas/"))
                        System.IO.Directory.CreateDirectory(Server.MapPath("") + "/Documentos/" + Session["sBaseD"].ToString() + "/OrdenesSalidaFirmadas/");

                    string sCarpetaSalida = Server.MapPath("") + "/Documentos/" + Session["sBaseD"].ToString().Trim() + "/OrdenesSalidaFirmadas/";
                    string sArchivoSalida = sCarpetaSalida + "OrdenDistribucion" + txtTicketSalidaDoc.Value.Trim() + ".pdf";
                    // Both paths are resolved fully, and the file's folder must equal the output
                    // folder. A ticket containing a path separator would move the file into
                    // another directory, so the handler returns without writing and without a
                    // message.
                    string sCarpetaCompleta = Path.GetFullPath(sCarpetaSalida).TrimEnd(Path.DirectorySeparatorChar);
                    if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(sArchivoSalida)), sCarpetaCompleta, StringComparison.OrdinalIgnoreCase))
                        return;

                    iDoc.SetMargins(1f, 1f, 1f, 1f);

                    // FileMode.Create overwrites an earlier file for the same ticket.
                    fsSalida = new FileStream(sArchivoSalida, FileMode.Create);
                    iPwriter = PdfWriter.GetInstance(iDoc, fsSalida);
                    iDoc.Open();


                    iTextSharp.text.Image jpg;

                    // Rea_Url in each row's data keys is a path relative to the application root.
                    // The image is stretched to exactly 792x612, ignoring its aspect ratio, and
                    // pinned at the bottom-left corner.
                    foreach (GridViewRow file in grdArchivos.Rows)
                    {
                        jpg = iTextSharp.text.Image.GetInstance(Server.MapPath("") + "/" + grdArchivos.DataKeys[file.RowIndex]["Rea_Url"].ToString().Trim());
                        jpg.SetAbsolutePosition(0, 0);
                        jpg.ScaleAbsoluteHeight(iDoc.PageSize.Height);
                        jpg.ScaleAbsoluteWidth(iDoc.PageSize.Width);

                        iDoc.Add(jpg);
                        // Starting a new page after each image keeps one image per page.
                        iDoc.NewPage();
                    }

                    // The PDF must be finished before its path is handed on. The finally block
                    // still disposes the stream if an error stops the handler earlier.
                    iDoc.Close();


                    Session["Archivo"] = sArchivoSalida;

                    MELVIFEN_MasterPageWMS mp = this.Master as MELVIFEN_MasterPageWMS;
                    // The cast uses as, so a master page of another type gives null. The exception
                    // that follows is caught and shown as an error.
                    mp.GeneraPDF();
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
            finally
            {
                if (fsSalida != null)
                    fsSalida.Dispose();
            }

        }

        /// <summary>
        /// Holds product and invoice fields as plain properties. Pa_FechaFactura defaults to
        /// DateTime.MinValue until set, and flags such as Pa_EsExotico are kept as text.
        /// </summary>
        public class Producto : clsMELVIFEN_ClaseBase
        {
            private string __Control;
            private string __Pa_NumeroFactura;
            private string __Factura;
            private DateTime __Pa_FechaFactura;
            private string __Prd_ClaveProducto;
            private string __Prd_Descripcion;
            private string __Prd_UPC;
            private string __Prd_EAN;
            private string __Prd_SKU;
            private string __Pa_EsExotico;
            private string __Pa_ProductoPrimeraVez;
            private string __Clasificado;

            public string Control { get => __Control; set => __Control = value; }
            public string Pa_NumeroFactura { get => __Pa_NumeroFactura; set => __Pa_NumeroFactura = value; }
            public string Factura { get => __Factura; set => __Factura = value; }
            public DateTime Pa_FechaFactura { get => __Pa_FechaFactura; set => __Pa_FechaFactura = value; }
            public string Prd_ClaveProducto { get => __Prd_ClaveProducto; set => __Prd_ClaveProducto = value; }
            public string Prd_Descripcion { get => __Prd_Descripcion; set => __Prd_Descripcion = value; }
            public string Prd_UPC { get => __Prd_UPC; set => __Prd_UPC = value; }
            public string Prd_EAN { get => __Prd_EAN; set => __Prd_EAN = value; }
            public string Prd_SKU { get => __Prd_SKU; set => __Prd_SKU = value; }
            public string Pa_EsExotico { get => __Pa_EsExotico; set => __Pa_EsExotico = value; }
            public string Pa_ProductoPrimeraVez { get => __Pa_ProductoPrimeraVez; set => __Pa_ProductoPrimeraVez = value; }
            public string Clasificado { get => __Clasificado; set => __Clasificado = value; }
        }

    }
}
