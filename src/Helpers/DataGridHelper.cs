/*
 * Offers attached properties for a DataGrid: a select-all switch that selects or clears every row,
 * plus a horizontal extent, a select-all visibility and two row brushes that are only stored for
 * other code to read. Only the select-all switch has a change callback, and it acts only on a
 * DataGrid whose selection mode is Extended.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScanWinUi.Helpers
{
    public static class DataGridHelper
    {
        /// <summary>
        /// Defaults to 0.0 and has no callback, so a new value has no effect here.
        /// </summary>
        public static readonly DependencyProperty HorizontalExtentProperty =
            DependencyProperty.RegisterAttached("HorizontalExtent", typeof(double), typeof(DataGridHelper), new PropertyMetadata(0.0));

        public static void SetHorizontalExtent(DependencyObject element, double value)
        {
            element.SetValue(HorizontalExtentProperty, value);
        }

        public static double GetHorizontalExtent(DependencyObject element)
        {
            return (double)element.GetValue(HorizontalExtentProperty);
        }

        /// <summary>
        /// Defaults to Visible and has no callback of its own.
        /// </summary>
        public static readonly DependencyProperty SelectAllVisibilityProperty =
            DependencyProperty.RegisterAttached("SelectAllVisibility", typeof(Visibility), typeof(DataGridHelper), new PropertyMetadata(Visibility.Visible));

        public static void SetSelectAllVisibility(DependencyObject element, Visibility value)
        {
            element.SetValue(SelectAllVisibilityProperty, value);
        }

        public static Visibility GetSelectAllVisibility(DependencyObject element)
        {
            return (Visibility)element.GetValue(SelectAllVisibilityProperty);
        }

        /// <summary>
        /// Nullable so it can hold three states; the callback runs only when the value actually
        /// changes, so setting true on a grid whose value is already true does nothing, even if
        /// rows were deselected since.
        /// </summary>
        public static readonly DependencyProperty SelectAllProperty =
            DependencyProperty.RegisterAttached("SelectAll", typeof(bool?), typeof(DataGridHelper), new PropertyMetadata(false, SelectAllCallback));

        public static void SetSelectAll(DependencyObject element, bool? value)
        {
            element.SetValue(SelectAllProperty, value);
        }

        public static bool? GetSelectAll(DependencyObject element)
        {
            return (bool?)element.GetValue(SelectAllProperty);
        }

        private static void SelectAllCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as DataGrid;

            if (dataGrid == null)
            {
                return;
            }

            // Other selection modes are left alone; for example, setting true on a grid in Single
            // mode selects nothing.
            if (dataGrid.SelectionMode == DataGridSelectionMode.Extended)
            {
                var selectAll = (bool?)e.NewValue;

                // Null leaves the current selection as it is; true selects every row and false
                // clears the selection.
                if (selectAll.HasValue)
                {
                    if (selectAll == true)
                    {
                        dataGrid.SelectAll();
                    }
                    else
                    {
                        dataGrid.UnselectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Both row brushes default to null and, like the extent, are only stored.
        /// </summary>
        public static readonly DependencyProperty AlternateBackgroundProperty =
            DependencyProperty.RegisterAttached("AlternateBackground", typeof(Brush), typeof(DataGridHelper), new PropertyMetadata(null));

        public static void SetAlternateBackground(DependencyObject element, Brush value)
        {
            element.SetValue(AlternateBackgroundProperty, value);
        }

        public static Brush GetAlternateBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(AlternateBackgroundProperty);
        }

        public static readonly DependencyProperty SelectedRowBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedRowBackground", typeof(Brush), typeof(DataGridHelper), new PropertyMetadata(null));

        public static void SetSelectedRowBackground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedRowBackgroundProperty, value);
        }

        public static Brush GetSelectedRowBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedRowBackgroundProperty);
        }
    }
}
