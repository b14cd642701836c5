using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Windows.Data;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32.TaskScheduler;
using ScanWinUi.Helpers;
using ScanWinUi.Model;
using WELVAVEX.Common.Utilities.Helpers;

namespace ScanWinUi.Components.TaskScheduler
{
    /// <summary>
    /// The scheduler editor. Save writes a batch of one scanner line per scheduled scan (and an
    /// export when asked) and registers a weekly Windows task that runs it under the current
    /// account. The task holds the schedule; the scans, output folder and export choice are kept
    /// beside the batch. Both are read back at start and on Cancel.
    /// </summary>
    public class TaskSchedulerViewModel : ViewModelBase, ITaskSchedulerViewModel
    {
        private const string TaskName = "ScanWin Scheduled Scan";
        private const string BatchName = "ScanWinScheduledScan.bat";
        private const string SavedScheduleName = "ScheduledScans.xml";
        private const string ReportName = "ScanWinReport.xlsx";

        private static readonly string StartInPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ScanWinViewer");

        private static readonly XmlSerializer SavedScheduleSerializer = new XmlSerializer(typeof(SavedSchedule));

        private readonly IDialogService _dialogService;
        private readonly ObservableCollection<ScanConfig> _scheduledScans = new ObservableCollection<ScanConfig>();
        private Task _task;
        private DateTime _startTime;
        private DateTime _expiryDate;
        private int _hourlyInterval;
        private int _hourlyDuration;
        private string _outputFolder;
        private bool _exportAfterScanCompleted;
        private bool _hasPreviouslyRan;
        private ScanConfig _selectedScheduledScan;

        /// <summary>
        /// What is kept beside the batch, written with XmlSerializer. Credentials in Scans are
        /// encrypted (AddScanItem).
        /// </summary>
        public class SavedSchedule
        {
            public List<ScanConfig> Scans { get; set; } = new List<ScanConfig>();
            public string OutputFolder { get; set; }
            public bool ExportAfterScanCompleted { get; set; }
        }

        public TaskSchedulerViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;

            // Monday first; DaysOfTheWeek has Sunday as its first flag, as DayOfWeek has it as 0.
            ActiveDaysOfTheWeek = Enumerable.Range(1, 7).Select(i => (DayOfWeek)(i % 7))
                .Select(d => new SelectableWeekDay((DaysOfTheWeek)(1 << (int)d), CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(d)))
                .ToList();
            TimeSlotHours = Enumerable.Range(0, 24).ToList();
            TimeSlotMinutes = Enumerable.Range(0, 60).ToList();
            TimeSlotMinHours = Enumerable.Range(1, 24).ToList();
            ScheduledScansView = CollectionViewSource.GetDefaultView(_scheduledScans);

            SaveCommand = new RelayCommand(Save, () => ActiveDaysOfTheWeek.Any(d => d.IsSelected) && _scheduledScans.Count > 0);
            CancelCommand = new RelayCommand(Load);
            RestoreDefaultsCommand = new RelayCommand(RestoreDefaults);
            SelectOutputFolderCommand = new RelayCommand(SelectOutputFolder);
            StartScanCommand = new RelayCommand(() => OnTask(t => t.Run()), () => IsTaskScheduleInitialized && IsTaskScheduleIdle);
            StopScanCommand = new RelayCommand(() => OnTask(t => t.Stop()), () => IsTaskScheduleInitialized && !IsTaskScheduleIdle);
            DeleteScanCommand = new RelayCommand(() => OnTask(t => t.Folder.DeleteTask(t.Name)), () => IsTaskScheduleInitialized);
            DeleteScanItemCommand = new RelayCommand(() => _scheduledScans.Remove(SelectedScheduledScan), () => SelectedScheduledScan != null);
            EditScanItemCommand = new RelayCommand(() => EditScanRequested?.Invoke(this, SelectedScheduledScan), () => SelectedScheduledScan != null);

            // The designer has no Task Scheduler, so it shows the defaults.
            if (IsInDesignMode)
                RestoreDefaults();
            else
                Load();
        }

        public event EventHandler<ScanConfig> EditScanRequested;

        public IList<SelectableWeekDay> ActiveDaysOfTheWeek { get; }
        public IList<int> TimeSlotHours { get; }
        public IList<int> TimeSlotMinutes { get; }
        public IList<int> TimeSlotMinHours { get; }
        public ICollectionView ScheduledScansView { get; }

        public RelayCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }
        public RelayCommand StartScanCommand { get; }
        public RelayCommand StopScanCommand { get; }
        public RelayCommand DeleteScanCommand { get; }
        public RelayCommand RestoreDefaultsCommand { get; }
        public RelayCommand SelectOutputFolderCommand { get; }
        public RelayCommand DeleteScanItemCommand { get; }
        public RelayCommand EditScanItemCommand { get; }

        /// <summary>
        /// Setting it also tells the views that StartTimeHours and StartTimeMinutes changed.
        /// </summary>
        public DateTime StartTime
        {
            get => _startTime;
            set
            {
                if (Set(() => StartTime, ref _startTime, value))
                {
                    RaisePropertyChanged(() => StartTimeHours);
                    RaisePropertyChanged(() => StartTimeMinutes);
                }
            }
        }

        public int StartTimeHours
        {
            get => StartTime.Hour;
            set => StartTime = StartTime.Date + new TimeSpan(value, StartTime.Minute, 0);
        }

        public int StartTimeMinutes
        {
            get => StartTime.Minute;
            set => StartTime = StartTime.Date + new TimeSpan(StartTime.Hour, value, 0);
        }

        public DateTime ExpiryDate
        {
            get => _expiryDate;
            set => Set(() => ExpiryDate, ref _expiryDate, value);
        }

        public int HourlyInterval
        {
            get => _hourlyInterval;
            set => Set(() => HourlyInterval, ref _hourlyInterval, value);
        }

        public int HourlyDuration
        {
            get => _hourlyDuration;
            set => Set(() => HourlyDuration, ref _hourlyDuration, value);
        }

        public string OutputFolder
        {
            get => _outputFolder;
            set => Set(() => OutputFolder, ref _outputFolder, value);
        }

        public bool ExportAfterScanCompleted
        {
            get => _exportAfterScanCompleted;
            set => Set(() => ExportAfterScanCompleted, ref _exportAfterScanCompleted, value);
        }

        public ScanConfig SelectedScheduledScan
        {
            get => _selectedScheduledScan;
            set => Set(() => SelectedScheduledScan, ref _selectedScheduledScan, value);
        }

        public bool HasPreviouslyRan
        {
            get => _hasPreviouslyRan;
            set => Set(() => HasPreviouslyRan, ref _hasPreviouslyRan, value);
        }

        public bool IsTaskScheduleInitialized => _task != null;

        public bool IsTaskScheduleIdle => _task == null || _task.State != TaskState.Running;

        public string TaskScheduleState => _task == null ? "Not scheduled" : _task.State.ToString();

        public DateTime? LastRun => HasPreviouslyRan ? _task.LastRunTime : (DateTime?)null;

        /// <summary>
        /// The Task Scheduler gives DateTime.MinValue when no run is to come.
        /// </summary>
        public DateTime? NextRun => _task != null && _task.NextRunTime != DateTime.MinValue ? _task.NextRunTime : (DateTime?)null;

        public string LastRunResult => !HasPreviouslyRan ? string.Empty
            : _task.LastTaskResult == 0 ? "Succeeded" : $"Failed (0x{_task.LastTaskResult:X8})";

        /// <summary>
        /// Enables or disables the registered task.
        /// </summary>
        public bool ToggleEnabledState
        {
            get => _task != null && _task.Enabled;
            set => OnTask(t => t.Enabled = value);
        }

        /// <summary>
        /// Adds a scan to the list that Save schedules. Its credentials are encrypted into UserName
        /// here, so that no password reaches the disk.
        /// </summary>
        public void AddScanItem(ScanConfig scanConfig)
        {
            if (!scanConfig.IsWindowsIntegrated && !string.IsNullOrEmpty(scanConfig.Password))
            {
                scanConfig.UserName = EncryptionHelper.EncryptCredentials(new NetworkCredential(scanConfig.UserName, scanConfig.Password));
                scanConfig.Password = string.Empty;
            }

            _scheduledScans.Add(scanConfig);
            SelectedScheduledScan = scanConfig;
        }

        /// <summary>
        /// True when a scan of the same type and target is in the list already.
        /// </summary>
        public bool CheckScanItemExists(ScanConfig scanConfig)
        {
            string target = ScanWinRunner.ScanTarget(scanConfig);
            return _scheduledScans.Any(s => string.Equals(ScanWinRunner.ScanTarget(s), target, StringComparison.OrdinalIgnoreCase));
        }

        private void RestoreDefaults()
        {
            foreach (SelectableWeekDay day in ActiveDaysOfTheWeek)
                day.IsSelected = day.Day != DaysOfTheWeek.Saturday && day.Day != DaysOfTheWeek.Sunday;
            StartTime = DateTime.Today.AddHours(22);
            // The Task Scheduler wants the repetition to last longer than its interval.
            HourlyInterval = 1;
            HourlyDuration = 2;
            ExpiryDate = DateTime.Today.AddYears(1);
            OutputFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            ExportAfterScanCompleted = false;
        }

        /// <summary>
        /// Back to what was saved: the registered task's trigger and the file beside the batch;
        /// the defaults where there is neither.
        /// </summary>
        private void Load()
        {
            RestoreDefaults();
            _scheduledScans.Clear();
            UpdateTaskState();
            try
            {
                if (_task?.Definition.Triggers.OfType<WeeklyTrigger>().FirstOrDefault() is WeeklyTrigger trigger)
                {
                    foreach (SelectableWeekDay day in ActiveDaysOfTheWeek)
                        day.IsSelected = trigger.DaysOfWeek.HasFlag(day.Day);
                    StartTime = trigger.StartBoundary;
                    HourlyInterval = (int)trigger.Repetition.Interval.TotalHours;
                    HourlyDuration = (int)trigger.Repetition.Duration.TotalHours;
                    ExpiryDate = trigger.EndBoundary;
                }

                string savedPath = Path.Combine(StartInPath, SavedScheduleName);
                if (File.Exists(savedPath))
                {
                    SavedSchedule saved;
                    using (var stream = File.OpenRead(savedPath))
                        saved = (SavedSchedule)SavedScheduleSerializer.Deserialize(stream);
                    saved.Scans.ForEach(_scheduledScans.Add);
                    OutputFolder = saved.OutputFolder;
                    ExportAfterScanCompleted = saved.ExportAfterScanCompleted;
                }
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessage("Error: " + ex.Message);
            }
        }

        private void Save()
        {
            try
            {
                Directory.CreateDirectory(StartInPath);
                string scanner = ScanWinRunner.Quote(ScanWinRunner.ScanWinPath) + " ";
                var lines = new List<string> { "@echo off" };
                lines.AddRange(_scheduledScans.Select(s => scanner + ScanWinRunner.ScanArguments(s)));
                if (ExportAfterScanCompleted)
                    lines.Add(scanner + ScanWinRunner.ExportArguments(Path.Combine(OutputFolder, ReportName)));
                File.WriteAllLines(Path.Combine(StartInPath, BatchName), lines);

                var saved = new SavedSchedule { Scans = _scheduledScans.ToList(), OutputFolder = OutputFolder, ExportAfterScanCompleted = ExportAfterScanCompleted };
                using (var stream = File.Create(Path.Combine(StartInPath, SavedScheduleName)))
                    SavedScheduleSerializer.Serialize(stream, saved);

                DaysOfTheWeek days = ActiveDaysOfTheWeek.Where(d => d.IsSelected).Aggregate((DaysOfTheWeek)0, (all, d) => all | d.Day);
                Register(new TaskSchedule($"Runs the {_scheduledScans.Count} scheduled ScanWin scans of {BatchName}.", days, StartTime,
                    HourlyInterval, HourlyDuration, ExpiryDate, StartInPath, BatchName, WindowsIdentity.GetCurrent().Name, null));
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessage("Error: " + ex.Message);
            }
            UpdateTaskState();
        }

        /// <summary>
        /// A weekly trigger on the schedule's days at its start time, repeated every interval for
        /// the duration, ending at expiry; the action runs the batch in its folder. The task runs
        /// under the schedule's user while that user is logged on.
        /// </summary>
        private static void Register(TaskSchedule schedule)
        {
            TaskDefinition definition = TaskService.Instance.NewTask();
            definition.RegistrationInfo.Description = schedule.Description;

            var trigger = new WeeklyTrigger(schedule.DaysOfTheWeek)
            {
                StartBoundary = schedule.StartTime,
                EndBoundary = schedule.ExpiryDate
            };
            trigger.Repetition.Interval = TimeSpan.FromHours(schedule.HourlyInterval);
            trigger.Repetition.Duration = TimeSpan.FromHours(schedule.HourlyDuration);
            definition.Triggers.Add(trigger);
            definition.Actions.Add(new ExecAction(Path.Combine(schedule.StartInPath, schedule.BatchName), null, schedule.StartInPath));

            TaskService.Instance.RootFolder.RegisterTaskDefinition(TaskName, definition, TaskCreation.CreateOrUpdate,
                schedule.Username, schedule.Password, TaskLogonType.InteractiveToken);
        }

        private void SelectOutputFolder()
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog { InitialDirectory = OutputFolder };
            if (dialog.ShowDialog() == true)
                OutputFolder = dialog.FolderName;
        }

        /// <summary>
        /// Runs one command on the registered task, then reads its state again.
        /// </summary>
        private void OnTask(Action<Task> command)
        {
            try
            {
                if (_task != null)
                    command(_task);
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessage("Error: " + ex.Message);
            }
            UpdateTaskState();
        }

        /// <summary>
        /// Reads the registered task again and tells the views what it shows of it.
        /// </summary>
        private void UpdateTaskState()
        {
            try
            {
                _task = TaskService.Instance.GetTask(TaskName);
            }
            catch (Exception ex)
            {
                _task = null;
                _dialogService.ShowMessage("Error: " + ex.Message);
            }

            // The Task Scheduler gives a date before 2000 (or none) for a task that never ran.
            HasPreviouslyRan = _task != null && _task.LastRunTime.Year > 2000;
            RaisePropertyChanged(() => IsTaskScheduleInitialized);
            RaisePropertyChanged(() => IsTaskScheduleIdle);
            RaisePropertyChanged(() => TaskScheduleState);
            RaisePropertyChanged(() => LastRun);
            RaisePropertyChanged(() => NextRun);
            RaisePropertyChanged(() => LastRunResult);
            RaisePropertyChanged(() => ToggleEnabledState);
        }
    }
}
