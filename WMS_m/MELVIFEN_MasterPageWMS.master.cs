using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WMS_m
{
    /// <summary>
    /// Página maestra de WMS Móvil: el usuario, la aduana con que trabaja y la descarga de los PDF que
    /// generan las páginas.
    /// </summary>
    public partial class MELVIFEN_MasterPageWMS : MasterPage
    {
        protected Label lblUsuario;
        protected DropDownList ddlAduana;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything here runs on the first request only. Rebinding the list on a postback
            // would discard the user's choice before ddlAduana_SelectedIndexChanged reads it.
            if (!IsPostBack)
            {
                lblUsuario.Text = Session["Per_NombreCompleto"] == null ? "" : Session["Per_NombreCompleto"].ToString();
                CargaAduana();
            }
        }

        /// <summary>
        /// Carga las aduanas y deja elegida la de la sesión.
        /// </summary>
        private void CargaAduana()
        {
            clsMELVIFEN_Cat_Aduana objAduana = new clsMELVIFEN_Cat_Aduana();
            objAduana.BasedeDatos = "MELVIFEN";

            ddlAduana.DataSource = objAduana.CargaCombo().Tables[0];
            ddlAduana.DataTextField = "Adu_Nombre";
            ddlAduana.DataValueField = "ID_Aduana";
            ddlAduana.DataBind();
            // Inserted after DataBind, which clears the list, so the placeholder with value "0"
            // stays at index 0.
            ddlAduana.Items.Insert(0, new ListItem("Seleccione una aduana...", "0"));

            // Setting SelectedValue to a value absent from the list throws. An aduana in session
            // that is missing from the catalog leaves the placeholder selected.
            if (Session["ID_Aduana"] != null && ddlAduana.Items.FindByValue(Session["ID_Aduana"].ToString()) != null)
            {
                ddlAduana.SelectedValue = Session["ID_Aduana"].ToString();
            }
        }

        /// <summary>
        /// La aduana elegida: su base de datos (sBaseAduana) y su clave (sClaveAduana).
        /// </summary>
        protected void ddlAduana_SelectedIndexChanged(object sender, EventArgs e)
        {
            clsMELVIFEN_Cat_Aduana objAduana = new clsMELVIFEN_Cat_Aduana();
            objAduana.BasedeDatos = "MELVIFEN";

            Session["ID_Aduana"] = ddlAduana.SelectedValue;
            // These defaults remain when the placeholder "0" is chosen or no catalog row matches.
            Session["sBaseAduana"] = "0";
            Session["sClaveAduana"] = "";
            foreach (DataRow drAduana in objAduana.CargaCombo().Tables[0].Rows)
            {
                if (drAduana["ID_Aduana"].ToString() == ddlAduana.SelectedValue)
                {
                    Session["sBaseAduana"] = drAduana["Adu_BaseDatos"].ToString().Trim();
                    Session["sClaveAduana"] = drAduana["Adu_Clave"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Envía al navegador el PDF que la página dejó en Session["Archivo"].
        /// </summary>
        public void GeneraPDF()
        {
            string sArchivo = Session["Archivo"].ToString();
            byte[] pdf = File.ReadAllBytes(sArchivo);
            // iTextSharp (LGPLv2.Core) no cierra el FileStream que recibe el PdfWriter: el archivo se vuelve a escribir
            // para que la siguiente conversión del mismo ticket pueda crearlo.
            File.Delete(sArchivo);
            File.WriteAllBytes(sArchivo, pdf);

            Response.Clear();
            Response.ContentType = "application/pdf";
            Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(sArchivo));
            Response.BinaryWrite(pdf);
            Response.Flush();
            // Ends the request without Response.End, so no page markup is written after the PDF
            // bytes.
            Response.SuppressContent = true;
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
