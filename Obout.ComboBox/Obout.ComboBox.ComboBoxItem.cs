using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obout.Interface;
using Obout.Interface.HtmlControls;


namespace Obout.ComboBox
{
    [ToolboxItem(false)]
    public class ComboBoxItem : OboutLi
    {
        /// <summary>
        /// Holds the bound data object in memory only; it is not kept in ViewState.
        /// </summary>
        private object _dataItem;        
        private Literal _textContainer;
        private Literal _valueContainer;
        private Image _image;
        /// <summary>
        /// Must refer to the owning ComboBox before CreateControlHierarchy runs, because its
        /// ItemTemplate decides the layout.
        /// </summary>
        internal ComboBox _owner;

        public ComboBoxItem()
        {
        }

        /// <summary>
        /// Uses the text as the value as well, so new ComboBoxItem("Red") has Text and Value both
        /// "Red".
        /// </summary>
        public ComboBoxItem(string text)
        {
            Text = text;
            Value = text;
        }

        public ComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }


        public object DataItem
        {
            get { return _dataItem; }            
            set { _dataItem = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating the url for the image to be displayed for the item.
        /// </summary>
        [Bindable(true), Description("Gets or sets a value indicating the url for the image to be displayed for the item."), DefaultValue("")]
        public string ImageUrl
        {
            get
            {
                object item = this.ViewState["ImageUrl"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                this.ViewState["ImageUrl"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the text of the item.
        /// </summary>
        [Bindable(true), Description("Gets or sets a value indicating the text of the item."), DefaultValue("")]
        public string Text
        {
            get
            {
                object item = this.ViewState["Text"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                this.ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the value of the item.
        /// </summary>
        [Bindable(true), Description("Gets or sets a value indicating the value of the item."), DefaultValue("")]
        public string Value
        {
            // With no stored value this mirrors Text. An item with only Text set reports that text
            // as its Value, and later Text changes carry over until Value is assigned.
            get
            {
                object item = this.ViewState["Value"];
                if (item != null)
                    return item.ToString();
                else
                    return this.Text;
            }
            set
            {
                this.ViewState["Value"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current item is selected.
        /// </summary>
        [Bindable(true), Description("Gets or sets a value indicating whether the current item is selected."), DefaultValue(false)]
        public bool Selected
        {
            // True only when a stored true exists; an unset value reads as false.
            get
            {
                object item = this.ViewState["Selected"];
                return (item != null && ((bool)item == true));

            }
            set
            {
                this.ViewState["Selected"] = value;
            }
        }
        


        internal void CreateControlHierarchy()
        {
            _textContainer = new Literal();

            // A disabled item gets the class id, which replaces any CssClass set before.
            if (!this.Enabled)
                this.CssClass = "id";
            
            if(_owner.ItemTemplate == null)
            {
                OboutB b = new OboutB();
                Controls.Add(b);
                
                // The image is created here only if ImageUrl is already set. BindControlHierarchy
                // adds one later if the URL is set in between.
                if(!string.IsNullOrEmpty(ImageUrl))
                {
                    _image = new Image();
                    b.Controls.Add(_image);
                }

                b.Controls.Add(_textContainer);                
            }
            else
            {
                OboutSpan span = new OboutSpan();
                Controls.Add(span);
                span.Controls.Add(_textContainer);

                // The template container sits at Controls[1], right after the span, and
                // FindControl relies on that position.
                ComboBoxItemTemlateContainer container = new ComboBoxItemTemlateContainer(this);
                Controls.Add(container);
                _owner.ItemTemplate.InstantiateIn(container);                
            }

            // Added last in both layouts, so the value literal always closes the item's markup.
            OboutI i = new OboutI();
            Controls.Add(i);
            _valueContainer = new Literal();
            i.Controls.Add(_valueContainer);
            
        }

        internal void BindControlHierarchy()
        {            
            // Text and value are HTML-encoded before they reach the output.
            _textContainer.Text = OboutEncoder.HtmlEncode(Text);
            _valueContainer.Text = OboutEncoder.HtmlEncode(Value);

            if (!string.IsNullOrEmpty(ImageUrl))
            {
                if (_image == null)
                {
                    _image = new Image();
                    // Controls[0] is the B or span element created first, so inserting at index 0
                    // places the image before the text literal.
                    Controls[0].Controls.AddAt(0, _image);
                }

                _image.ImageUrl = ImageUrl;                
            }

            // DataBind recurses into child controls, so template controls bind only after the text
            // and value literals are filled.
            DataBind();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Renders the existing child controls through an OboutHtmlTextWriter around the same
            // inner writer. Unlike RenderToWriter, it does not build the hierarchy itself.
            OboutHtmlTextWriter wr = new OboutHtmlTextWriter(writer.InnerWriter, "");
            base.Render(wr);
        }

        protected internal virtual void RenderToWriter(HtmlTextWriter writer)
        {
            CreateControlHierarchy();
            BindControlHierarchy();

            OboutHtmlTextWriter wr = new OboutHtmlTextWriter(writer.InnerWriter, "");
            base.Render(wr);
        }


        /// <summary>
        /// Without a template this searches normally. With a template, or when _owner is null, it
        /// searches only Controls[1], so the hierarchy must already exist with at least two
        /// children.
        /// </summary>
        public override System.Web.UI.Control FindControl(string id)
        {
            if (_owner != null && _owner.ItemTemplate == null)
            {
                return base.FindControl(id);
            }
            else
            {
                return Controls[1].FindControl(id);
            }
        }
    }
}
