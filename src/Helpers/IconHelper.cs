/*
 * Two attached properties, a Brush and a Pen, that hold values on an element and both default to
 * null; neither has a change callback, so setting them only stores a value for other code to read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScanWinUi.Helpers
{
    public static class IconHelper
    {
        public static readonly DependencyProperty ActiveBrushProperty =
            DependencyProperty.RegisterAttached("ActiveBrush", typeof(Brush), typeof(IconHelper), new PropertyMetadata(null));

        /// <summary>
        /// The browsable attribute only limits design tools to offering the property on Image; it
        /// can still be set on any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Image))]
        public static void SetActiveBrush(DependencyObject element, Brush value)
        {
            element.SetValue(ActiveBrushProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(Image))]
        public static Brush GetActiveBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(ActiveBrushProperty);
        }

        public static readonly DependencyProperty ActivePenProperty =
            DependencyProperty.RegisterAttached("ActivePen", typeof(Pen), typeof(IconHelper), new PropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(Image))]
        public static void SetActivePen(DependencyObject element, Pen value)
        {
            element.SetValue(ActivePenProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(Image))]
        public static Pen GetActivePen(DependencyObject element)
        {
            return (Pen)element.GetValue(ActivePenProperty);
        }
    }
}
