/*
 * Takes the sender and ComboBoxItemEventArgs, the same arguments as the item handlers.
 */
namespace Obout.ComboBox
{
    public delegate void ComboBoxSelectedIndexChangedEventHandler(object sender, ComboBoxItemEventArgs e);
}
