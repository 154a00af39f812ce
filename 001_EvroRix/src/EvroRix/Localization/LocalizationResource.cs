/*
 * A markup extension that skips the dynamic resource lookup and returns Language's interface
 * string for its key.
 */
using System;
using System.Windows;

namespace EvroRix.Localization
{
    public class LocalizationResource : DynamicResourceExtension
    {
        public LocalizationResource() { }

        public LocalizationResource(object resourceKey)
            : base(resourceKey)
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Throws InvalidCastException if the key is not a string.
            return Language.GetInterfaceString((string)ResourceKey);
        }
    }
}
