/*
 * Declares ClaseRespaldo, whose only method, WST02, has an empty body and does nothing when
 * called.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
/// <summary>
/// Descripción breve de clsRespaldo
/// </summary>
namespace wsWMS_IXLATO
{
    public class ClaseRespaldo
    {
        public void WST02()
        {
        }
    }
}
