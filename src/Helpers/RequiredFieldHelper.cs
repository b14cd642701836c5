/*
 * Appends a " *" marker to a TextBlock's current text when an attached flag turns true and removes
 * it when the flag turns false.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScanWinUi.Helpers
{
    public static class RequiredFieldHelper
    {
        private const string RequiredMarker = " *";

        public static readonly DependencyProperty RequiredFieldProperty =
          DependencyProperty.RegisterAttached("RequiredField", typeof(bool), typeof(RequiredFieldHelper),
          new PropertyMetadata(false, (o, args) =>
          {
              if (args.NewValue == null) return;

              var tb = o as TextBlock;
              if (tb == null) return;

              if ((bool)args.NewValue)
              {
                  // Example: text "Name" becomes "Name *"; the marker is added to whatever text is
                  // present at that moment.
                  tb.Text += RequiredMarker;
              }
              else
              {
                  // Replace removes every occurrence of the marker in the text, not only the last
                  // one.
                  tb.Text = tb.Text.Replace(RequiredMarker, string.Empty);
              }
          }));

        public static void SetRequiredField(DependencyObject element, bool value)
        {
            element.SetValue(RequiredFieldProperty, value);
        }

        public static bool GetRequiredField(DependencyObject element)
        {
            return (bool)element.GetValue(RequiredFieldProperty);
        }
    }
}
