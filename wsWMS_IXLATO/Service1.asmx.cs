/*
 * Exposes a SOAP web service conforming to WS-I Basic Profile 1.1, whose only operation,
 * HelloWorld, returns the fixed text Hello World.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Services;

namespace wsWMS_IXLATO
{
    /// <summary>
    /// Descripción breve de Service1
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Service1 : System.Web.Services.WebService
    {

        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }
    }
}
