/*
 * Keeps a bindable list in step with a DataGrid's selection. Once attached, each SelectionChanged
 * event adds the newly selected rows to SelectedItems and removes the deselected ones. The list is
 * edited in place rather than replaced, so a bound collection receives the individual Add and
 * Remove calls. Detaching unsubscribes, and the list then stops changing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ScanWinUi.Behaviors
{
    public class DataGridBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Registered as two-way by default, so a binding needs no Mode to flow in both directions.
        /// The grid's own SelectedItems is never read; only its change events are.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems",
                typeof(IList),
                typeof(DataGridBehavior),
                new FrameworkPropertyMetadata(new List<object>()) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Each grid gets a list of its own for when SelectedItems is not bound, instead of the
        /// metadata default that all of them would share. A binding set in XAML replaces it.
        /// </summary>
        public DataGridBehavior()
        {
            SelectedItems = new List<object>();
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += DataGridSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= DataGridSelectionChanged;
        }

        /// <summary>
        /// Null or empty lists are skipped, and additions run before removals. Example: selecting A
        /// and B gives [A, B], then deselecting A gives [B].
        /// </summary>
        private void UpdateSelectedItems(IList addedItems, IList removedItems)
        {
            if (addedItems is not null && addedItems.Count > 0)
            {
                foreach (var addedItem in addedItems) SelectedItems.Add(addedItem);
            }
            if (removedItems is not null && removedItems.Count > 0)
            {
                foreach (var removedItem in removedItems) SelectedItems.Remove(removedItem);
            }
        }

        private void DataGridSelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            // Skips the event once the behavior no longer has a grid.
            if (AssociatedObject is null) return;
            UpdateSelectedItems(e.AddedItems, e.RemovedItems);
        }

        /// <summary>
        /// Setting a new list redirects all later updates to it, and the old list keeps whatever it
        /// held.
        /// </summary>
        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
    }
}
