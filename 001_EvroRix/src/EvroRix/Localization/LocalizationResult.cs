/*
 * Holds a localization key and a stored value. GetValue and ToString answer from different
 * sources, so the two can disagree.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Markup;

namespace EvroRix.Localization
{
    public class LocalizationResult : DependencyObject
    {
        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Ignores both arguments and looks Key up through Language on every call.
        /// </summary>
        public object GetValue(DependencyObject d, DependencyProperty dp)
        {
            return Language.GetInterfaceString(Key);
        }

        /// <summary>
        /// Returns the stored Value, not a fresh lookup of Key.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// Only carries a resource key, with the type converter attached for conversion.
    /// </summary>
    [TypeConverter(typeof(ResourceReferenceExpressionConverter))]
    class LocalizationExpression
    {
        public object ResourceKey { get; set; }

        public LocalizationExpression(object resourceKey)
        {
            ResourceKey = resourceKey;
        }
    }
}
