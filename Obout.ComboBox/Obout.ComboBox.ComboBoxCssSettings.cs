/*
 * Supplies the CSS class names a combobox uses for its top container states and sides, its input
 * element and its items container. Each class can be set per instance and otherwise falls back to
 * a built-in name. Every property stores its value in the inherited ViewState under its own name,
 * and the getter returns the default whenever nothing is stored, so assigning null brings the
 * default back. SerializeToJSON passes eight of these classes to the client under short keys. The
 * left, content and right side classes, their TextBox variants and the items container are not
 * included, and ComboBoxCssSettingsConverter reads the same fourteen properties.
 */
using System.Text;
using System.ComponentModel;

using Obout.Interface;
using Obout.Interface.HtmlControls;

using Obout.ComboBox.Design;
using System.Web.UI;


namespace Obout.ComboBox
{
    /// <summary>
    /// The converter lets the property grid expand these settings and rebuild them from a
    /// comma-separated list.
    /// </summary>
    [TypeConverter(typeof(ComboBoxCssSettingsConverter))]
    public class ComboBoxCssSettings : OboutDropDownListCssSettings
    {
        #region TopContainer

        /// <summary>
        /// The getter's fallback matches the DefaultValue attribute, which designers compare
        /// against to decide whether a value needs persisting. This value is sent to the client
        /// under key N.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the top container - Normal state"), DefaultValue("ob_iCboITCN")]
        public override string TopContainer_Normal
        {
            get
            {
                object item = this.ViewState["TopContainer_Normal"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboITCN";
            }
            set
            {
                this.ViewState["TopContainer_Normal"] = value;
            }
        }

        /// <summary>
        /// Sent to the client under key O; the remaining state classes go as AC, AO and D.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the top container - Over state"), DefaultValue("ob_iCboITCO")]
        public override string TopContainer_Over
        {
            get
            {
                object item = this.ViewState["TopContainer_Over"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboITCO";
            }
            set
            {
                this.ViewState["TopContainer_Over"] = value;
            }
        }

        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the top container - ActiveClosed state"), DefaultValue("ob_iCboITCAC")]
        public override string TopContainer_ActiveClosed
        {
            get
            {
                object item = this.ViewState["TopContainer_ActiveClosed"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboITCAC";
            }
            set
            {
                this.ViewState["TopContainer_ActiveClosed"] = value;
            }
        }

        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the top container - ActiveOpen state"), DefaultValue("ob_iCboITCAO")]
        public override string TopContainer_ActiveOpen
        {
            get
            {
                object item = this.ViewState["TopContainer_ActiveOpen"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboITCAO";
            }
            set
            {
                this.ViewState["TopContainer_ActiveOpen"] = value;
            }
        }


        /// <summary>
        /// When a getter's fallback changes, its DefaultValue attribute must change with it.
        /// Otherwise the designer's default and the real default disagree.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the top container - Disabled state"), DefaultValue("ob_iCboITCD")]
        public override string TopContainer_Disabled
        {
            get
            {
                object item = this.ViewState["TopContainer_Disabled"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboITCD";
            }
            set
            {
                this.ViewState["TopContainer_Disabled"] = value;
            }
        }
        #endregion


        /// <summary>
        /// Sent to the client as IE; the two input variants below go as IE_ET and IE_WI.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Input Element"), DefaultValue("ob_iCboIE")]
        public override string InputElement
        {
            get
            {
                object item = this.ViewState["InputElement"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboIE";
            }
            set
            {
                this.ViewState["InputElement"] = value;
            }
        }

        /// <summary>
        /// Marked virtual rather than override, so this property is introduced at this level and is
        /// not a member of the base settings type.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Input Element when the EmptyText is displayed."), DefaultValue("ob_iCboIE_ET")]
        public virtual string InputElement_EmptyText
        {
            get
            {
                object item = this.ViewState["InputElement_EmptyText"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboIE_ET";
            }
            set
            {
                this.ViewState["InputElement_EmptyText"] = value;
            }
        }

        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Input Element when the item images are displayed inside it."), DefaultValue("ob_iCboIE_WI")]
        public virtual string InputElement_WithImage
        {
            get
            {
                object item = this.ViewState["InputElement_WithImage"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboIE_WI";
            }
            set
            {
                this.ViewState["InputElement_WithImage"] = value;
            }
        }

        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Left Side of the Top Container"), DefaultValue("ob_iCboTL")]
        public override string TopContainer_LeftSide
        {
            get
            {
                object item = this.ViewState["TopContainer_LeftSide"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboTL";
            }
            set
            {
                this.ViewState["TopContainer_LeftSide"] = value;
            }
        }

        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Content of the Top Container"), DefaultValue("ob_iCboTC")]
        public override string TopContainer_Content
        {
            get
            {
                object item = this.ViewState["TopContainer_Content"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboTC";
            }
            set
            {
                this.ViewState["TopContainer_Content"] = value;
            }
        }

        /// <summary>
        /// Introduced here, like InputElement_EmptyText. The converter fills it from the eighth
        /// comma-separated part.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Content of the Top Container, when the Mode is set to TextBox."), DefaultValue("ob_iCboTC_T")]
        public virtual string TopContainer_Content_TextBox
        {
            get
            {
                object item = this.ViewState["TopContainer_Content_TextBox"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboTC_T";
            }
            set
            {
                this.ViewState["TopContainer_Content_TextBox"] = value;
            }
        }

        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Right Side of the Top Container"), DefaultValue("ob_iCboTR")]
        public override string TopContainer_RightSide
        {
            get
            {
                object item = this.ViewState["TopContainer_RightSide"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboTR";
            }
            set
            {
                this.ViewState["TopContainer_RightSide"] = value;
            }
        }

        /// <summary>
        /// Filled by the converter from the fourteenth and last comma-separated part.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Right Side of the Top Container, when the Mode is set to TextBox."), DefaultValue("ob_iCboTR_T")]
        public virtual string TopContainer_RightSide_TextBox
        {
            get
            {
                object item = this.ViewState["TopContainer_RightSide_TextBox"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboTR_T";
            }
            set
            {
                this.ViewState["TopContainer_RightSide_TextBox"] = value;
            }
        }
    
        
        /// <summary>
        /// Filled by the converter from the fourth comma-separated part, right after the three
        /// input element classes.
        /// </summary>
        [Category("CSS Settings"), Bindable(true), Description("CSS Class for the Items Container"), DefaultValue("ob_iCboIC")]
        public override string ItemsContainer
        {
            get
            {
                object item = this.ViewState["ItemsContainer"];
                if (item != null)
                    return item.ToString();
                else
                    return "ob_iCboIC";
            }
            set
            {
                this.ViewState["ItemsContainer"] = value;
            }
        }


        /// <summary>
        /// Builds a single-quoted object literal in a fixed key order. With nothing set it yields
        /// {'N': 'ob_iCboITCN','O': 'ob_iCboITCO', … ,'IE_WI': 'ob_iCboIE_WI'}. Because the
        /// properties are virtual, a subclass override of any getter is what gets written.
        /// </summary>
        public override string SerializeToJSON()
        {            
            StringBuilder js = new StringBuilder();
            
            js.Append("{");
            
            js.Append("'N': '" + TopContainer_Normal + "',");
            js.Append("'O': '" + TopContainer_Over + "',");
            js.Append("'AC': '" + TopContainer_ActiveClosed + "',");
            js.Append("'AO': '" + TopContainer_ActiveOpen + "',");
            js.Append("'D': '" + TopContainer_Disabled + "',");
            js.Append("'IE': '" + InputElement + "',");
            js.Append("'IE_ET': '" + InputElement_EmptyText + "',");
            // The last pair has no trailing comma, so no trimming is needed. A key appended after
            // it would need a comma added here.
            js.Append("'IE_WI': '" + InputElement_WithImage + "'");
            
            js.Append("}");

            return js.ToString();
        }           
    }
}
