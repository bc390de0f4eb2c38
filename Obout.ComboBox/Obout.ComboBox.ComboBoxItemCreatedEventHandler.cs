/*
 * Handler type taking the sender and a ComboBoxItemEventArgs instance.
 */
namespace Obout.ComboBox
{
    public delegate void ComboBoxItemCreatedEventHandler(object sender, ComboBoxItemEventArgs e);
}
