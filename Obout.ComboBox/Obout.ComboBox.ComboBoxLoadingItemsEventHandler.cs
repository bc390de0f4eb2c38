/*
 * Handler type taking the sender and a ComboBoxLoadingItemsEventArgs object.
 */
namespace Obout.ComboBox
{
    public delegate void ComboBoxLoadingItemsEventHandler(object sender, ComboBoxLoadingItemsEventArgs e);
}
