/*
 * Holds the names or expressions of client-side handlers for seven combobox events in the
 * inherited ViewState. It turns the handlers that are set into a script object literal for the
 * browser. Each property reads and writes its own ViewState key and reports an empty string when
 * nothing is stored. SerializeToJSON visits the events in a fixed order and emits only the
 * non-empty ones.
 */
using System.Text;
using System.ComponentModel;
using System.Web.UI;
using Obout.ComboBox.Design;

using Obout.Interface;


namespace Obout.ComboBox
{
    /// <summary>
    /// String conversion at design time and in markup is handled by
    /// ComboBoxClientSideEventsConverter.
    /// </summary>
    [TypeConverter(typeof(ComboBoxClientSideEventsConverter))]
    public class ComboBoxClientSideEvents : OboutPersistentObject
    {
        #region Properties
        
        /// <summary>
        /// Stored under the ViewState key that matches the property name. An unset or null value
        /// reads back as an empty string, which SerializeToJSON treats as no handler; the other six
        /// events follow the same pattern.
        /// </summary>
        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed when the control loses the focus.")]
        public string OnBlur
        {
            get
            {
                // ViewState holds plain objects, so the stored value is turned into text with
                // ToString.
                object item = ViewState["OnBlur"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnBlur"] = value;
            }
        }
        
        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed when the combobox is closed.")]
        public string OnClose
        {
            get
            {
                object item = ViewState["OnClose"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnClose"] = value;
            }
        }
        
        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed when the control receives the focus.")]
        public string OnFocus
        {
            get
            {
                object item = ViewState["OnFocus"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnFocus"] = value;
            }
        }
        
        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed when an item is clicked.")]
        public string OnItemClick
        {
            get
            {
                object item = ViewState["OnItemClick"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnItemClick"] = value;
            }
        }

        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed when the combobox is opened.")]
        public string OnOpen
        {
            get
            {
                object item = ViewState["OnOpen"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnOpen"] = value;
            }
        }

        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed after the selected index is changed.")]
        public string OnSelectedIndexChanged
        {
            get
            {
                object item = ViewState["OnSelectedIndexChanged"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnSelectedIndexChanged"] = value;
            }
        }

        [Bindable(true), Category("Client-Side Events"), DefaultValue(""), Description("Client-side function to be executed when the custom text is changed.")]
        public string OnTextChanged
        {
            get
            {
                object item = ViewState["OnTextChanged"];
                if (item != null)
                    return item.ToString();
                else
                    return "";
            }
            set
            {
                ViewState["OnTextChanged"] = value;
            }
        }
        #endregion

        /// <summary>
        /// If only OnClose = "g" and OnOpen = "f" are set, this builds {'OnClose':g,'OnOpen':f}.
        /// Keys are single-quoted but values are inserted without quotes, so each value is written
        /// as script code, such as a function name, not as a string.
        /// </summary>
        public virtual string SerializeToJSON()
        {
            StringBuilder js = new StringBuilder();
            
            // Each set handler adds its key, a colon, its value and a trailing comma. Empty
            // handlers add nothing at all.
            if (!string.IsNullOrEmpty(OnBlur))
            {
                js.Append("'OnBlur':" + OnBlur + ",");
            }
            
            if (!string.IsNullOrEmpty(OnClose))
            {
                js.Append("'OnClose':" + OnClose + ",");
            }
            
            if (!string.IsNullOrEmpty(OnFocus))
            {
                js.Append("'OnFocus':" + OnFocus + ",");
            }
            
            if (!string.IsNullOrEmpty(OnItemClick))
            {
                js.Append("'OnItemClick':" + OnItemClick + ",");
            }

            if (!string.IsNullOrEmpty(OnOpen))
            {
                js.Append("'OnOpen':" + OnOpen + ",");
            }

            if (!string.IsNullOrEmpty(OnSelectedIndexChanged))
            {
                js.Append("'OnSelectedIndexChanged':" + OnSelectedIndexChanged + ",");
            }
            
            if (!string.IsNullOrEmpty(OnTextChanged))
            {
                js.Append("'OnTextChanged':" + OnTextChanged + ",");
            }


            // Drops the final trailing comma. The check keeps Substring from running on an empty
            // result, where Length - 1 would be -1 and throw.
            string res = js.ToString();
            if (!string.IsNullOrEmpty(res))
                res = res.Substring(0, res.Length - 1);

            // With no handlers set, the result is {}.
            return "{" + res + "}";
        }
    }
}
