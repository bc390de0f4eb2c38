/*
 * Two modes, ComboBox and TextBox; the CSS settings include TextBox-specific classes.
 */
namespace Obout.ComboBox
{
    public enum ComboBoxMode
    {
        ComboBox,
        TextBox
    }
}
