using GalaSoft.MvvmLight;
using Microsoft.Win32.TaskScheduler;

namespace ScanWinUi.Model
{
    /// <summary>
    /// One day of the week that a scheduled scan can run on.
    /// </summary>
    public sealed class SelectableWeekDay : ObservableObject
    {
        private bool _isSelected;

        public SelectableWeekDay(DaysOfTheWeek day, string label)
        {
            Day = day;
            Label = label;
        }

        public DaysOfTheWeek Day { get; }

        public string Label { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(() => IsSelected, ref _isSelected, value);
        }
    }
}
