/*
 * Contract for the task scheduler view model. It covers a start time, also exposed as separate
 * hour and minute values; an expiry date; selectable weekdays; an hourly interval and duration; an
 * output folder with an export option; and read-only status such as the last run, the next run and
 * the state text. Commands cover saving, cancelling, starting and stopping, deleting, restoring
 * defaults, choosing a folder, and editing or deleting single scan items.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.CommandWpf;
using ScanWinUi.Model;

namespace ScanWinUi.Components.TaskScheduler
{
    public interface ITaskSchedulerViewModel
    {
        DateTime StartTime { get; set; }
        DateTime ExpiryDate { get; set; }
        DateTime? LastRun { get; }
        DateTime? NextRun { get; }
        IList<SelectableWeekDay> ActiveDaysOfTheWeek { get; }
        string OutputFolder { get; set; }
        string LastRunResult { get; }
        int StartTimeHours { get; set; }
        int StartTimeMinutes { get; set; }
        int HourlyDuration { get; set; }
        int HourlyInterval { get; set; }
        bool ExportAfterScanCompleted { get; set; }
        bool ToggleEnabledState { get; set; }
        bool IsTaskScheduleIdle { get; }
        bool IsTaskScheduleInitialized { get; }
        ScanConfig SelectedScheduledScan { get; set; }
        /// <summary>
        /// A view over the scheduled scans, so sorting or filtering can be applied without touching
        /// the source collection.
        /// </summary>
        System.ComponentModel.ICollectionView ScheduledScansView { get; }
        string TaskScheduleState { get; }
        RelayCommand SaveCommand { get; }
        RelayCommand CancelCommand { get; }
        RelayCommand StartScanCommand { get; }
        RelayCommand StopScanCommand { get; }
        RelayCommand DeleteScanCommand { get; }
        RelayCommand RestoreDefaultsCommand { get; }
        RelayCommand SelectOutputFolderCommand { get; }
        RelayCommand DeleteScanItemCommand { get; }
        RelayCommand EditScanItemCommand { get; }
        /// <summary>
        /// The event argument is the ScanConfig that the edit refers to.
        /// </summary>
        event EventHandler<ScanConfig> EditScanRequested;
        bool HasPreviouslyRan { get; set; }

        IList<int> TimeSlotHours { get; }
        IList<int> TimeSlotMinutes { get; }
        IList<int> TimeSlotMinHours { get; }

        void AddScanItem(ScanConfig scanConfig);
        /// <summary>
        /// Returns a bool for a given ScanConfig, so callers can test for it before calling
        /// AddScanItem.
        /// </summary>
        bool CheckScanItemExists(ScanConfig scanConfig);
    }
}
