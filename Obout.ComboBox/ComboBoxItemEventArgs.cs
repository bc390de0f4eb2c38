/*
 * Wraps one ComboBoxItem for an event, passed in at construction and readable or replaceable
 * afterward through Item.
 */
using System;

namespace Obout.ComboBox
{
    public class ComboBoxItemEventArgs : EventArgs
    {
        private ComboBoxItem _item;

        public ComboBoxItemEventArgs(ComboBoxItem item)
        {
            _item = item;
        }

        public ComboBoxItem Item
        {
            get
            {
                return _item;
            }
            // Stores any value as given, including null, without a check.
            set
            {
                _item = value;
            }
        }
    }
}
