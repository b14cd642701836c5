/*
 * Picks one of two data templates according to the ApplicationThemes value supplied as the item.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScanWinUi.ThemeManager
{
    public class ThemeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Light { get; set; }
        public DataTemplate Dark { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null || container == null)
            {
                // A null item or container defers to the base selector.
                return base.SelectTemplate(item, container);
            }

            // The item must be a boxed ApplicationThemes or the cast throws; any value other than
            // the two named ones gets Light.
            var theme = (ApplicationThemes)item;

            switch (theme)
            {
                case ApplicationThemes.Light:
                    return Dark;
                case ApplicationThemes.Dark:
                    return Light;
                default:
                    return Light;
            }
        }
    }
}
