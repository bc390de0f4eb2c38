/*
 * Lets the design-time property grid show ComboBoxCssSettings as an expandable set of fourteen
 * class-name properties. It can also build the object from a property dictionary or from a
 * comma-separated string. CreateInstance and ConvertFrom fill the same fourteen properties.
 * ConvertFrom reads them by position: InputElement, InputElement_EmptyText,
 * InputElement_WithImage, ItemsContainer, then the ten TopContainer properties in alphabetical
 * order, so a string must follow that order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace Obout.ComboBox.Design
{
    internal class ComboBoxCssSettingsConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returning true tells the property grid to rebuild the object through CreateInstance
        /// whenever one of its sub-properties is edited.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Each entry is looked up by property name and turned into text with ToString, so a
            // null entry for any of the fourteen names throws here.
            ComboBoxCssSettings settings = new ComboBoxCssSettings();
            settings.InputElement = propertyValues["InputElement"].ToString();
            settings.InputElement_EmptyText = propertyValues["InputElement_EmptyText"].ToString();
            settings.InputElement_WithImage = propertyValues["InputElement_WithImage"].ToString();
            settings.ItemsContainer = propertyValues["ItemsContainer"].ToString();
            settings.TopContainer_ActiveClosed = propertyValues["TopContainer_ActiveClosed"].ToString();
            settings.TopContainer_ActiveOpen = propertyValues["TopContainer_ActiveOpen"].ToString();
            settings.TopContainer_Content = propertyValues["TopContainer_Content"].ToString();
            settings.TopContainer_Content_TextBox = propertyValues["TopContainer_Content_TextBox"].ToString();
            settings.TopContainer_Disabled = propertyValues["TopContainer_Disabled"].ToString();
            settings.TopContainer_LeftSide = propertyValues["TopContainer_LeftSide"].ToString();
            settings.TopContainer_Normal = propertyValues["TopContainer_Normal"].ToString();
            settings.TopContainer_Over = propertyValues["TopContainer_Over"].ToString();
            settings.TopContainer_RightSide = propertyValues["TopContainer_RightSide"].ToString();
            settings.TopContainer_RightSide_TextBox = propertyValues["TopContainer_RightSide_TextBox"].ToString();

            return settings;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string s = (string)value;
                try
                {
                    // Parts are read by position and trimmed, so "a, b" gives "a" and "b", and any
                    // parts past the fourteenth are ignored. With fewer parts, for example three,
                    // reading values[3] throws. The catch then drops the half-filled object and
                    // control falls through to the base conversion.
                    string[] values = s.Split(',');
                    ComboBoxCssSettings settings = new ComboBoxCssSettings();
                    settings.InputElement = values[0].Trim();
                    settings.InputElement_EmptyText = values[1].Trim();
                    settings.InputElement_WithImage = values[2].Trim();
                    settings.ItemsContainer = values[3].Trim();
                    settings.TopContainer_ActiveClosed = values[4].Trim();
                    settings.TopContainer_ActiveOpen = values[5].Trim();
                    settings.TopContainer_Content = values[6].Trim();
                    settings.TopContainer_Content_TextBox = values[7].Trim();
                    settings.TopContainer_Disabled = values[8].Trim();
                    settings.TopContainer_LeftSide = values[9].Trim();
                    settings.TopContainer_Normal = values[10].Trim();
                    settings.TopContainer_Over = values[11].Trim();
                    settings.TopContainer_RightSide = values[12].Trim();
                    settings.TopContainer_RightSide_TextBox = values[13].Trim();

                    return settings;
                }
                catch (Exception)
                {
                }
            }
            // Reached for non-string input or for a string that failed to parse. The base
            // TypeConverter raises NotSupportedException when it cannot convert.
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any request for a string gets an empty string rather than a text form of the
            // settings. Other destination types go to the base converter.
            if (destinationType == typeof(string))
            {
                return "";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
