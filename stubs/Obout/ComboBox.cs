// Sustituto del ComboBox de Obout (Obout.ComboBox), cuyo ensamblado Obout.Interface no se tiene aquí.
// Solo lleva lo que llama el código de WMS: la lista de elementos y agregar uno en una posición.
using System.Collections.Generic;

namespace Obout.ComboBox
{
    public class ComboBox
    {
        private readonly ComboBoxItemCollection m_Items = new ComboBoxItemCollection();

        public ComboBoxItemCollection Items
        {
            get { return m_Items; }
        }
    }

    public class ComboBoxItemCollection : List<ComboBoxItem>
    {
    }

    public class ComboBoxItem
    {
        public ComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public string Value { get; set; }
    }
}
