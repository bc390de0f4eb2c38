/*
 * An empty web control that acts as a naming container, so controls placed inside it get scoped
 * IDs. It keeps the owning ComboBox passed to its constructor.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using Obout.Interface;
using Obout.Interface.HtmlControls;


namespace Obout.ComboBox
{
    [ToolboxItem(false)]
    public class ComboBoxHeaderTemlateContainer : WebControl, INamingContainer
    {
        private ComboBox _parent;

        public ComboBoxHeaderTemlateContainer(ComboBox parent)
        {
            _parent = parent;
        }
    }
}
