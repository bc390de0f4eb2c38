/*
 * Puts an HTML checkbox in each data row of a DataGrid, and reads or sets those checkboxes across
 * the owning grid's rows. InitializeCell creates each checkbox with its ID taken from
 * ObjetoChecar. Every other member finds the checkbox again by that same ID, so ObjetoChecar must
 * be set before cells are created and must not change afterwards. SelectedDataKeys uses
 * SelectedIndexes to turn the checked rows into their data keys.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
namespace DataGridControls
{
    public class CheckBoxColumn : DataGridColumn
    {
        private string m_ObjetoChecar = "";
        public CheckBoxColumn()
        {
        }
        public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType)
        {
            base.InitializeCell(cell, columnIndex, itemType);
            // Only the four data-row types listed get a checkbox; header, footer, pager and
            // separator rows get none.
            switch (itemType)
            {
                case ListItemType.EditItem:
                case ListItemType.Item:
                case ListItemType.AlternatingItem:
                case ListItemType.SelectedItem:
                    HtmlInputCheckBox cb = new HtmlInputCheckBox();
                    cb.ID = this.ObjetoChecar;
                    cell.Controls.Add(cb);
                    break;
            }
        }
        public int[] SelectedIndexes
        {
            get
            {
                System.Collections.ArrayList SelectedIndexes = new System.Collections.ArrayList();
                foreach (DataGridItem dgItem in this.Owner.Items)
                {
					HtmlInputCheckBox oControl = (HtmlInputCheckBox)dgItem.FindControl(this.m_ObjetoChecar);
					// A row with no control under that ID is skipped, so it counts as unchecked.
					if (null != oControl)
						if (oControl.Checked)
							SelectedIndexes.Add(dgItem.ItemIndex);
                }
                
                // An empty grid or no checked boxes gives an empty int array.
                return (int[])SelectedIndexes.ToArray(typeof(int));
            }
        }
        /// <summary>
        /// Passing true checks every box found; passing false clears them all.
        /// </summary>
        public void SeleccionarTodos(bool Seleccionado)
        {
			foreach (DataGridItem dgItem in this.Owner.Items)
			{
				HtmlInputCheckBox oControl = (HtmlInputCheckBox)dgItem.FindControl(this.m_ObjetoChecar);
				if (null != oControl)
					oControl.Checked = Seleccionado;
			}
        }
        public void Seleccionar(int Item)
        {
			// i counts every row, including rows without a checkbox, so Item is a zero-based row
			// position. For example, Seleccionar(2) checks the third row and leaves the other rows
			// as they are.
			int i = 0;
			foreach (DataGridItem dgItem in this.Owner.Items)
			{
				HtmlInputCheckBox oControl = (HtmlInputCheckBox)dgItem.FindControl(this.m_ObjetoChecar);
				if (null != oControl)
					if (Item == i)
						oControl.Checked = true;
				i++;

			}
		}
        public Object[] SelectedDataKeys
        {
            get
            {
                System.Collections.ArrayList SelectedDataKeys = new System.Collections.ArrayList();

                // With no data keys, an empty array is returned rather than indexing into
                // DataKeys.
                if (this.Owner.DataKeys.Count > 0)
                {
                    foreach (int iPos in this.SelectedIndexes)
                    {
                        // ItemIndex is used as the position in DataKeys, and each key is stored as
                        // its string form. For example, checked rows 0 and 3 give the keys at
                        // positions 0 and 3.
                        Object oDataKey = this.Owner.DataKeys[iPos].ToString();
                        SelectedDataKeys.Add(oDataKey);

                    }
                }

                return (Object[])SelectedDataKeys.ToArray(typeof(Object));
            }
        }
        public string ObjetoChecar
        {
            get
            {
                return this.m_ObjetoChecar;
            }
            set
            {
                this.m_ObjetoChecar = value;
            }
        }
    }
}
