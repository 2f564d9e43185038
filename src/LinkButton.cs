/*
 * Defines a WPF control with two string dependency properties, Text and Command, and a validation
 * rule that rejects missing input. LinkButton's static constructor points its default style key at
 * its own type, so its look comes from a style keyed by LinkButton. The rule fails on null or
 * empty values, with a message made of Name plus a fixed suffix.
 */
using System.Windows;
using System.Windows.Controls;

namespace Taltanix.Windows.Controls
{
    public class LinkButton : Control
    {
        /// <summary>
        /// Registered with a default of "LinkButton", so an unset Text shows that word.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(LinkButton), new UIPropertyMetadata("LinkButton"));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }



        /// <summary>
        /// Holds a plain string whose default is the text "Command".
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(string), typeof(LinkButton), new UIPropertyMetadata("Command"));

        public string Command
        {
            get { return (string)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Without this override, WPF would look up the style keyed by the base Control type.
        /// </summary>
        static LinkButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkButton), new FrameworkPropertyMetadata(typeof(LinkButton)));
        }

    }

    public class EmptyValidationRule : ValidationRule
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// A null value fails before the cast; a non-string value makes the cast throw
        /// InvalidCastException; an empty string fails; any other string passes with no error
        /// content.
        /// </summary>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null) return new ValidationResult(false, Name + "不能空");
            string str = (string)value;
            if (string.IsNullOrEmpty(str))
            {
                return new ValidationResult(false, Name + "不能空");
            }
            return new ValidationResult(true, null);
        }
    }
}
