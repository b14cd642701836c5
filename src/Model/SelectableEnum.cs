/*
 * Holds one filter value with its description text, a selection flag and a count that the owner
 * recomputes through a supplied delegate; the setters raise change notifications only when a value
 * actually differs.
 */
using GalaSoft.MvvmLight;
using ScanWinUi.Helpers;
using System;

namespace ScanWinUi.Model
{
    public sealed class SelectableEnum : ViewModelBase
    {
        private bool _isSelected;
        private bool _hasValue;
        private int _displayValue;

        private readonly Func<int> _updateDisplayValue;

        public SelectableEnum(Enums.Filters value, Func<int> updateDisplayValue, bool showOnHasValue = false)
        {
            Value = value;
            // Null when the filter member has no Description attribute.
            DisplayName = value.GetDescription();
            _updateDisplayValue = updateDisplayValue;
            ShowOnHasValue = showOnHasValue;
        }

        public Enums.Filters Value { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(() => IsSelected, ref _isSelected, value);
        }

        public string DisplayName { get; }

        public int DisplayValue
        {
            get => _displayValue;
            set => Set(() => DisplayValue, ref _displayValue, value);
        }

        public bool HasValue
        {
            get => _hasValue;
            set => Set(() => HasValue, ref _hasValue, value);
        }

        public bool ShowOnHasValue { get; }

        public void UpdateDisplayValue()
        {
            // Example: if the delegate returns 3, DisplayValue becomes 3 and HasValue true; a
            // return of 0 or less makes HasValue false.
            DisplayValue = _updateDisplayValue();
            HasValue = DisplayValue > 0;
        }
    }
}
