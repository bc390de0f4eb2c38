// Stand-in for the AjaxControlToolkit's AsyncFileUpload (the vendor's assembly is not to be had):
// a file-upload control built on ASP.NET's FileUpload, with the members the import classes of
// wmsClases call: HasFile, FileName and SaveAs, over the file posted with the page. They are
// virtual so that a caller without a page (a test) can hand the import a file of its own.
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class AsyncFileUpload : FileUpload
    {
        public new virtual bool HasFile
        {
            get { return base.HasFile; }
        }

        public new virtual string FileName
        {
            get { return base.FileName; }
        }

        public new virtual void SaveAs(string filename)
        {
            base.SaveAs(filename);
        }
    }
}
