/*
 * Attached properties that add behavior to a ListBox. AutoCopy binds Ctrl+C to a command that
 * copies the selected items to the clipboard, one per line. AutoScrollToBottom watches ItemsSource
 * through a property descriptor. When the source is an INotifyCollectionChanged, it subscribes a
 * handler that scrolls to the last item after each change. Two private attached properties store
 * that handler and its collection for each list box, so the handler can be detached when the
 * source is replaced or the list unloads. Unloading stops the watching, and the next Loaded runs
 * the property callback again to resume it.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ScanWinUi.Behaviors
{
    public static class ListBoxBehavior
    {
        public static readonly DependencyProperty AutoCopyProperty = DependencyProperty.RegisterAttached("AutoCopy", typeof(bool), typeof(ListBoxBehavior), new UIPropertyMetadata(AutoCopyChanged));

        public static bool GetAutoCopy(DependencyObject obj) => (bool)obj.GetValue(AutoCopyProperty);

        public static void SetAutoCopy(DependencyObject obj, bool value) => obj.SetValue(AutoCopyProperty, value);

        /// <summary>
        /// Acts only on a ListBox, and only when the value becomes true. The command binding goes
        /// on the list's own CommandBindings, so Ctrl+C is handled when input is routed through
        /// that list.
        /// </summary>
        private static void AutoCopyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is not ListBox list) return;
            if ((bool)e.NewValue)
            {
                ExecutedRoutedEventHandler executed = (s, args) =>
                {
                    // With nothing selected, nothing is copied and the clipboard keeps its old
                    // text. Items "a" and "b" give "a", newline, "b", newline, using each item's
                    // ToString.
                    if (list.SelectedItems.Count > 0)
                    {
                        System.Text.StringBuilder sb = new();
                        foreach (var item in list.SelectedItems) sb.AppendLine(item.ToString());
                        Clipboard.SetText(sb.ToString());
                    }
                };
                RoutedCommand copy = new("Copy", typeof(ListBox));
                copy.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control, "Copy"));
                list.CommandBindings.Add(new CommandBinding(copy, executed));
            }
        }

        /// <summary>
        /// Defaults to false, so a list box is not watched until it is set to true.
        /// </summary>
        public static readonly DependencyProperty AutoScrollToBottomProperty = DependencyProperty.RegisterAttached("AutoScrollToBottom", typeof(bool), typeof(ListBoxBehavior), new UIPropertyMetadata(false, AutoScrollToBottomPropertyChanged));

        public static bool GetAutoScrollToBottom(ListBox listBox) => (bool)listBox.GetValue(AutoScrollToBottomProperty);

        public static void SetAutoScrollToBottom(ListBox listBox, bool value) => listBox.SetValue(AutoScrollToBottomProperty, value);

        /// <summary>
        /// Per-list storage for the collection handler. Each lambda is a new delegate, so the exact
        /// instance must be kept for -= to remove it.
        /// </summary>
        private static readonly DependencyProperty OnListItemChangeProperty = DependencyProperty.RegisterAttached("OnListItemChange", typeof(NotifyCollectionChangedEventHandler), typeof(ListBoxBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The collection that the stored handler is attached to, so that a new ItemsSource can
        /// detach it.
        /// </summary>
        private static readonly DependencyProperty WatchedItemsSourceProperty = DependencyProperty.RegisterAttached("WatchedItemsSource", typeof(INotifyCollectionChanged), typeof(ListBoxBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Only true on a ListBox does anything. If a source is already set, the handler runs at
        /// once, because no value change will be reported for it.
        /// </summary>
        private static void AutoScrollToBottomPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (depObj is ListBox listBox)
                {
                    TypeDescriptor.GetProperties(listBox)["ItemsSource"].AddValueChanged(listBox, ListBox_ItemsSourceChanged);
                    if (listBox.ItemsSource is not null) ListBox_ItemsSourceChanged(listBox, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Scrolls only when no item is selected and the list has items, so a user's selection
        /// keeps the view in place. With 5 items and no selection, Items[4] is brought into view.
        /// </summary>
        private static void ScrollBottomItemIntoView(ListBox listbox)
        {
            if (listbox.SelectedItem == null && listbox.Items.Count > 0) listbox.ScrollIntoView(listbox.Items[listbox.Items.Count - 1]);
        }

        private static void ListBox_ItemsSourceChanged(object sender, EventArgs e)
        {
            if(sender is ListBox listbox)
            {
                // Removes the handler from the previously watched collection first, so a replaced
                // ItemsSource no longer triggers scrolling.
                if (listbox.GetValue(WatchedItemsSourceProperty) is INotifyCollectionChanged watched)
                    watched.CollectionChanged -= listbox.GetValue(OnListItemChangeProperty) as NotifyCollectionChangedEventHandler;
                if(listbox.ItemsSource is INotifyCollectionChanged incc)
                {
                    // The lambda captures this list box, so one handler serves exactly one list.
                    NotifyCollectionChangedEventHandler action = (s, args) => ScrollBottomItemIntoView(listbox);
                    listbox.SetValue(OnListItemChangeProperty, action);
                    listbox.SetValue(WatchedItemsSourceProperty, incc);
                    incc.CollectionChanged += action;
                    // Removing before adding leaves exactly one Unloaded subscription, even when
                    // the source changes many times.
                    listbox.Unloaded -= Listbox_Unloaded;
                    listbox.Unloaded += Listbox_Unloaded;
                }
            }
        }

        /// <summary>
        /// Stops watching ItemsSource and detaches the stored handler from the current collection,
        /// then clears the stored handler. Loaded again, the list is watched again.
        /// </summary>
        private static void Listbox_Unloaded(object sender, RoutedEventArgs e)
        {
            if(sender is ListBox listbox)
            {
                listbox.Unloaded -= Listbox_Unloaded;
                // Re-arms the watching for when the list is loaded again, for example after a tab
                // switch.
                listbox.Loaded += Listbox_Loaded;
                TypeDescriptor.GetProperties(listbox)["ItemsSource"].RemoveValueChanged(listbox, ListBox_ItemsSourceChanged);
                if(listbox.ItemsSource is INotifyCollectionChanged incc)
                {
                    var action = listbox.GetValue(OnListItemChangeProperty) as NotifyCollectionChangedEventHandler;
                    incc.CollectionChanged -= action;
                    listbox.SetValue(OnListItemChangeProperty, null);
                }
            }
        }

        private static void Listbox_Loaded(object sender, RoutedEventArgs e)
        {
            var listbox = (ListBox)sender;
            listbox.Loaded -= Listbox_Loaded;
            // Replays the callback as a change from false to the current value. If
            // AutoScrollToBottom is still true, watching and the collection subscription start
            // again; if it is false, nothing happens.
            AutoScrollToBottomPropertyChanged(listbox, new DependencyPropertyChangedEventArgs(AutoScrollToBottomProperty, false, GetAutoScrollToBottom(listbox)));
        }
    }
}
