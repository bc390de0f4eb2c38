namespace WMS_m
{
    public partial class MELVIFEN_Prc_Seguimiento
    {
        protected global::System.Web.UI.WebControls.HiddenField hfLatitud;
        protected global::System.Web.UI.WebControls.HiddenField hfLongitud;
        protected global::System.Web.UI.WebControls.HiddenField hfLatitudGrid;
        protected global::System.Web.UI.WebControls.HiddenField hfLongitudGrid;
        protected global::System.Web.UI.WebControls.ImageButton imgBuscarTicketSalida;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBuscarTicketSalida;
        protected global::System.Web.UI.WebControls.DropDownList ddlProceso;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFechaSeguimiento;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContacto;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstatusProceso;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblMotivoRetraso;
        protected global::System.Web.UI.WebControls.DropDownList ddlMotivoRetraso;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtNotas;
        protected global::System.Web.UI.WebControls.GridView grdIncidenciaDetalle;
        protected global::System.Web.UI.WebControls.ImageButton imgGuardar;
    }
}
