/*
 * Rewrites a TextBlock's text into lower or upper case when an attached casing value is set on it
 * or inherited from an ancestor. Setting the casing binds a private proxy property one-way to the
 * block's own Text, so each new text flows into the proxy, whose change handler writes the recased
 * text back with SetCurrentValue, which keeps any existing binding on Text. Once the proxy exists,
 * later casing changes recase the current text directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ScanWinUi.Helpers
{
    public static class CharacterCasingHelper
    {
        /// <summary>
        /// Inherits lets a value set on a container reach each TextBlock below it, and each of them
        /// then runs the change callback; AffectsMeasure has layout measured again after a change.
        /// </summary>
        public static readonly DependencyProperty CharacterCasingProperty =
            DependencyProperty.RegisterAttached("CharacterCasing",
                typeof(CharacterCasing), typeof(CharacterCasingHelper),
                new FrameworkPropertyMetadata(CharacterCasing.Normal,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits,
                    new PropertyChangedCallback(CharacterCasingChangedCallback)),
                new ValidateValueCallback(CharacterCasingValidateValue));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static void SetCharacterCasing(DependencyObject element, CharacterCasing value)
        {
            element.SetValue(CharacterCasingProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static CharacterCasing GetCharacterCasing(DependencyObject element)
        {
            return (CharacterCasing)element.GetValue(CharacterCasingProperty);
        }

        /// <summary>
        /// Accepts only the range Normal to Upper, so a cast integer outside the enum is rejected
        /// when the value is set.
        /// </summary>
        private static bool CharacterCasingValidateValue(object value)
        {
            var enumValue = (CharacterCasing)value;

            return (enumValue >= CharacterCasing.Normal) && (enumValue <= CharacterCasing.Upper);
        }

        private static void CharacterCasingChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj == null)
            {
                throw new InvalidOperationException();
            }

            var textBlock = obj as TextBlock;
            if (textBlock != null)
            {
                ProcessTextBlockCasing(textBlock);
            }
        }

        private static void ProcessTextBlockCasing(DependencyObject instance)
        {
            // The binding is created once per TextBlock; its first transfer pushes the current
            // text into the proxy, which triggers the first recasing.
            if (BindingOperations.GetBinding(instance, TextBlockProxyProperty) == null)
            {
                BindingOperations.SetBinding(instance, TextBlockProxyProperty,
                    new Binding
                    {
                        Path = new PropertyPath(TextBlock.TextProperty),
                        RelativeSource = RelativeSource.Self,
                        Mode = BindingMode.OneWay
                    });
            }
            else
            {
                // Already bound: the proxy does not change, so the current text takes the new
                // casing here.
                instance.SetCurrentValue(TextBlock.TextProperty, FormatTextCasing((string)instance.GetValue(TextBlock.TextProperty), GetCharacterCasing(instance)));
            }
        }

        private static readonly DependencyProperty TextBlockProxyProperty =
            DependencyProperty.RegisterAttached("TextBlockProxy", typeof(string), typeof(TextBlock),
                new PropertyMetadata(null, new PropertyChangedCallback(OnTextBlockProxyChanged)));

        /// <summary>
        /// Example with Upper: Text becomes "abc", the proxy receives "abc" and Text is set to
        /// "ABC"; the proxy then receives "ABC" and writes "ABC" again, which is no change, so the
        /// cycle stops.
        /// </summary>
        private static void OnTextBlockProxyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetCurrentValue(TextBlock.TextProperty, FormatTextCasing((string)e.NewValue, GetCharacterCasing(d)));
        }

        private static string FormatTextCasing(string text, CharacterCasing casing)
        {
            // Null and empty text come back unchanged, so ToLower and ToUpper are never called on
            // null.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            switch (casing)
            {
                case CharacterCasing.Normal:
                    return text;

                case CharacterCasing.Lower:
                    // ToLower and ToUpper use the current culture's casing rules.
                    return text.ToLower();

                case CharacterCasing.Upper:
                    return text.ToUpper();

                default:
                    throw new ArgumentOutOfRangeException(nameof(casing), casing, null);
            }
        }
    }
}
