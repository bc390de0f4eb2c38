using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WMS_m
{
    /// <summary>
    /// GridView cuyo comando Select elige el renglón del botón que lo envía, como en ASP.NET, y deja en
    /// CommandArgument el dato de la página (clave, factura|control). El GridView de Mono toma el renglón de
    /// CommandArgument y falla cuando no es un número.
    /// </summary>
    public class GridViewWMS : GridView
    {
        /// <summary>
        /// Select is handled here only when its button sits in a GridViewRow. RowCommand fires
        /// first, then the index is taken from the row itself rather than CommandArgument.
        /// </summary>
        protected override bool OnBubbleEvent(object source, EventArgs e)
        {
            GridViewCommandEventArgs args = e as GridViewCommandEventArgs;
            Control origen = args == null ? null : args.CommandSource as Control;
            GridViewRow renglon = origen == null ? null : origen.NamingContainer as GridViewRow;

            if (args != null && args.CommandName == "Select" && renglon != null)
            {
                OnRowCommand(args);
                SelectRow(renglon.RowIndex);
                // Returning true stops the bubbling, so the base never parses CommandArgument.
                return true;
            }
            return base.OnBubbleEvent(source, e);
        }
    }
}
