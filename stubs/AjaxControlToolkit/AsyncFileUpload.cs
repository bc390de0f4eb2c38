// Stand-in for the AjaxControlToolkit's AsyncFileUpload (the vendor's assembly is not to be had):
// a file-upload control built on ASP.NET's FileUpload, which gives the members the import classes of
// wmsClases call: HasFile, FileName and SaveAs, over the file posted with the page.
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class AsyncFileUpload : FileUpload
    {
    }
}
