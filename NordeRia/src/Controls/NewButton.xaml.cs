/*
 * A Button that carries two extra values of any type, Tag1 and Tag2, stored as dependency
 * properties so XAML can bind, style or animate them. The CLR wrappers only call GetValue and
 * SetValue, so values set in XAML are seen by code that reads the wrappers.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;

namespace NordeRia.Controls
{
    public class NewButton : Button
    {
        public NewButton()
        {
        }
        /// <summary>
        /// The attributes only affect how a property grid shows this property; they do not set its
        /// value at runtime.
        /// </summary>
        [Description("是否默认选中，不设置为默认不选中"), DefaultValue(null), Category("输入设置")]
        public object Tag1
        {
            get
            {
                return GetValue(Tag1Property);
            }
            set
            {
                SetValue(Tag1Property, value);
            }
        }
        [Description("是否默认选中，不设置为默认不选中"), DefaultValue(null), Category("输入设置")]
        public object Tag2
        {
            get
            {
                return GetValue(Tag2Property);
            }
            set
            {
                SetValue(Tag2Property, value);
            }
        }
        /// <summary>
        /// Registered with no metadata, so both properties default to null.
        /// </summary>
        public static readonly DependencyProperty Tag1Property =
            DependencyProperty.Register("Tag1", typeof(object), typeof(NewButton));

        public static readonly DependencyProperty Tag2Property =
            DependencyProperty.Register("Tag2", typeof(object), typeof(NewButton));
    }
}
