/*
 * Defines ProgressBrush, an attached Brush property for any Control, with a null default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScanWinUi.Behaviors
{
    public static class ProgressBarBehaviour
    {
        /// <summary>
        /// Only holds a value; any visual effect comes from styles or templates that bind to it.
        /// </summary>
        public static readonly DependencyProperty ProgressBrushProperty = DependencyProperty.RegisterAttached("ProgressBrush", typeof(Brush), typeof(ProgressBarBehaviour), new UIPropertyMetadata(null));

        public static Brush GetProgressBrush(Control control) => (Brush)control.GetValue(ProgressBrushProperty);

        public static void SetProgressBrush(Control control, Brush value) => control.SetValue(ProgressBrushProperty, value);
    }
}
