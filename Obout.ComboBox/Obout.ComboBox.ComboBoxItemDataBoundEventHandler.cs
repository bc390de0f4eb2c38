/*
 * Handler signature with a sender and ComboBoxItemEventArgs, matching the item-created handler.
 */
namespace Obout.ComboBox
{
    public delegate void ComboBoxItemDataBoundEventHandler(object sender, ComboBoxItemEventArgs e);
}
