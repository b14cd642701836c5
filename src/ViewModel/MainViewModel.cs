/*
 * Backs the main window: it holds the scan settings, loads scanned computers from the data service
 * and shows them through filters and a text search, and runs scans, imports and exports on a
 * BackgroundWorker. The constructor builds the commands. Scan_Start and Import_Start clear the
 * loaded data, disable the UI and start a worker whose completion handler reloads through Refresh
 * and re-enables the UI. Refresh keeps the full sorted list in _computers and copies it into the
 * bound Computers collection, which the filter and search commands rebuild from that list.
 * UiIsEnabled doubles as a busy flag that gates most commands, and _cancelRequested limits stop
 * requests to one per run.
 */
using ScanWinUi.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Controls;
using WELVAVEX.Utilities.ScanWin.Common;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using ScanWinUi.Helpers;
using WELVAVEX.Common.Utilities.Helpers;
using ScanWinUi.Components.TaskScheduler;
using NamedPipesHelper;

namespace ScanWinUi.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Worker for whichever scan, import or export is running; a new instance replaces it at
        /// each start, so only the latest worker is referenced.
        /// </summary>
        private BackgroundWorker _scanner;
        /// <summary>
        /// Written by Scanner_DoWork and read by Scanner_Completed to decide whether to reload the
        /// data store.
        /// </summary>
        private bool _scanWasSuccessful;
        private IComputersService _dataService;
        private IDialogService _dialogService;
        /// <summary>
        /// Set by the first stop request and cleared by every completion handler, so later stop
        /// presses during the same run send nothing.
        /// </summary>
        private bool _cancelRequested;
        private bool _uiIsEnabled;
        /// <summary>
        /// Per-filter device counts, recomputed in Refresh and read through the lambdas handed to
        /// each filter entry.
        /// </summary>
        private int _totalDevices;
        private int _totalScannedDevices;
        private int _totalNotScannedDevices;
        private int _totalSqlDevices;
        private int _totalExchangeDevices;
        private int _totalSoftwareDevices;
        private int _totalSerialNumberDevices;
        private int _totalSoftwareLogDevices;
        private int _totalErrorDevices;
        private int _totalSoftwareLastUsedDevices;
        private string _scanLog;
        private ScanConfig _scanConfig;
        private Computer _selectedComputer;
        /// <summary>
        /// Full list of loaded computers, sorted by name in Refresh; filters and search always
        /// rebuild Computers from this list rather than from the displayed subset.
        /// </summary>
        private List<Computer> _computers = new List<Computer>();
        private ObservableCollection<Computer> _filteredComputers;
        private RelayCommand _refreshCommand;
        /// <summary>
        /// The filter last applied; Devices_Filter_Command skips a request equal to it, and Refresh
        /// and ResetFilters put it back to AllDevices.
        /// </summary>
        private Enums.Filters _lastFilter;
        private int _selectedTabIndex;
        private bool _isSchedulerUiEnabled;
        private ThemeManager.ApplicationThemes _activeTheme;
        private string _searchText;

        /// <summary>
        /// False while a background worker runs. The export, import, scan, schedule and filter
        /// commands check it, and Scan_Stop is available only while it is false.
        /// </summary>
        public bool UiIsEnabled
        {
            get => _uiIsEnabled;
            set => Set(() => UiIsEnabled, ref _uiIsEnabled, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(() => SearchText, ref _searchText, value);
        }

        public int TotalDevices
        {
            get => _totalDevices;
            set => Set(() => TotalDevices, ref _totalDevices, value);
        }

        public int TotalScannedDevices
        {
            get => _totalScannedDevices;
            set => Set(() => TotalScannedDevices, ref _totalScannedDevices, value);
        }

        public int TotalNotScannedDevices
        {
            get => _totalNotScannedDevices;
            set => Set(() => TotalNotScannedDevices, ref _totalNotScannedDevices, value);
        }

        public int TotalSqlDevices
        {
            get => _totalSqlDevices;
            set => Set(() => TotalSqlDevices, ref _totalSqlDevices, value);
        }

        public int TotalExchangeDevices
        {
            get => _totalExchangeDevices;
            set => Set(() => TotalExchangeDevices, ref _totalExchangeDevices, value);
        }

        public int TotalSoftwareDevices
        {
            get => _totalSoftwareDevices;
            set => Set(() => TotalSoftwareDevices, ref _totalSoftwareDevices, value);
        }

        public int TotalSerialNumberDevices
        {
            get => _totalSerialNumberDevices;
            set => Set(() => TotalSerialNumberDevices, ref _totalSerialNumberDevices, value);
        }

        public int TotalSoftwareLogDevices
        {
            get => _totalSoftwareLogDevices;
            set => Set(() => TotalSoftwareLogDevices, ref _totalSoftwareLogDevices, value);
        }

        public int TotalErrorDevices
        {
            get => _totalErrorDevices;
            set => Set(() => TotalErrorDevices, ref _totalErrorDevices, value);
        }

        public int TotalSoftwareLastUsedDevices
        {
            get => _totalSoftwareLastUsedDevices;
            set => Set(() => TotalSoftwareLastUsedDevices, ref _totalSoftwareLastUsedDevices, value);
        }

        public string ScanLog
        {
            get => _scanLog;
            set => Set(() => ScanLog, ref _scanLog, value);
        }

        public ScanConfig ScanConfig
        {
            get => _scanConfig;
            set => Set(() => ScanConfig, ref _scanConfig, value);
        }

        public Computer SelectedComputer
        {
            get => _selectedComputer;
            set => Set(() => SelectedComputer, ref _selectedComputer, value);
        }

        /// <summary>
        /// The setter raises no change notification; the constructor assigns one collection and
        /// every later change clears and refills that same instance.
        /// </summary>
        public ObservableCollection<Computer> Computers
        {
            get => _filteredComputers;
            private set => _filteredComputers = value;
        }

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => Set(() => SelectedTabIndex, ref _selectedTabIndex, value);
        }

        public bool IsSchedulerUiEnabled
        {
            get => _isSchedulerUiEnabled;
            set => Set(() => IsSchedulerUiEnabled, ref _isSchedulerUiEnabled, value);
        }

        public RelayCommand SwitchThemeCommand { get; }

        public ThemeManager.ApplicationThemes ActiveTheme
        {
            get => _activeTheme;
            set => Set(() => ActiveTheme, ref _activeTheme, value);
        }

        private int UpdateTotalDevices()
        {
            return TotalDevices;
        }

        public MainViewModel(IComputersService dataService, IDialogService dialogService)
        {
            _dataService = dataService;
            _dialogService = dialogService;
            SelectedTabIndex = 0;
            Computers = new ObservableCollection<Computer>();
            // Each filter gets a lambda that reads its count property, so the count seen is
            // whatever the property holds when the lambda runs, not its value at construction.
            var filterAll = new SelectableEnum(Enums.Filters.AllDevices, () => TotalDevices, false);
            var filterScanned = new SelectableEnum(Enums.Filters.ScannedDevices, () => TotalScannedDevices, false);
            var filterNotScanned = new SelectableEnum(Enums.Filters.NotScannedDevices, () => TotalNotScannedDevices, false);
            var filterSql = new SelectableEnum(Enums.Filters.SqlDevices, () => TotalSqlDevices, false);
            var filterExchange = new SelectableEnum(Enums.Filters.ExchangeDevices, () => TotalExchangeDevices, false);
            var filterSoftware = new SelectableEnum(Enums.Filters.SoftwareDevices, () => TotalSoftwareDevices, false);
            var filterSerialNumber = new SelectableEnum(Enums.Filters.SerialNumberDevices, () => TotalSerialNumberDevices, false);
            var filterLogs = new SelectableEnum(Enums.Filters.SoftwareLogDevices, () => TotalSoftwareLogDevices, false);
            var filterErrors = new SelectableEnum(Enums.Filters.ErrorDevices, () => TotalErrorDevices, true);
            var filterLastUsed = new SelectableEnum(Enums.Filters.SoftwareLastUsedDevices, () => TotalSoftwareLastUsedDevices, false);
            SupportedFilters = new ObservableCollection<SelectableEnum>
            {
                filterAll,
                filterScanned,
                filterNotScanned,
                filterSql,
                filterExchange,
                filterSoftware,
                filterSerialNumber,
                filterLogs,
                filterErrors,
                filterLastUsed
            };

            // The SQL and Exchange filters are built and then dropped, leaving eight entries with
            // AllDevices first, which ResetFilters relies on when it selects
            // SupportedFilters.First().
            SupportedFilters.Remove(filterSql);
            SupportedFilters.Remove(filterExchange);

            ScanConfig = ScanConfig.GenerateNewConfig();
            _scanLog = String.Empty;
            UiIsEnabled = true;

            Devices_Filter = new RelayCommand<Enums.Filters>(Devices_Filter_Command);
            Devices_Search = new RelayCommand<string>(Devices_Search_Command);
            Devices_Reset = new RelayCommand(Reset_Search_Command);
            Devices_Export = new RelayCommand<string>(Devices_Export_Command, x => UiIsEnabled);
            Browse_DeviceFile = new RelayCommand(Browse_DeviceFile_Command);
            // Scan_Start and Scan_Schedule take the PasswordBox itself as parameter, so their
            // can-execute checks can read the typed password.
            Scan_Start = new RelayCommand<PasswordBox>(Scan_Start_Command, CanExecuteScan);
            Scan_Stop = new RelayCommand(Scan_Stop_Command, () => !UiIsEnabled);
            Import_Start = new RelayCommand(Import_Start_Command, () => UiIsEnabled);
            ContextMenu_CopyDeviceName = new RelayCommand(ContextMenu_CopyDeviceNameCommand);
            Scan_Schedule = new RelayCommand<PasswordBox>(UpdateScanSchedule, CanScheduleScan);
            SwitchThemeCommand = new RelayCommand(SwitchTheme);

            // In design mode the application's theme manager and the ViewModelLocator are not
            // touched, so the designer gets the light theme and no scheduler subscription.
            if (IsInDesignMode)
                _activeTheme = ThemeManager.ApplicationThemes.Light;
            else
                _activeTheme = App.Current.AppThemeManager.CurrentTheme;

            IsSchedulerUiEnabled = true;

            // A scheduled scan picked for editing comes back into the scan form.
            if (!IsInDesignMode)
                ViewModelLocator.Instance.TaskScheduler.EditScanRequested += TaskScheduler_EditScanRequested;
        }

        private void TaskScheduler_EditScanRequested(object sender, ScanConfig scanConfig)
        {
            // The form is given the result of ShallowCopy instead of the scheduler's own instance,
            // and tab 0 is selected so the scan form is shown.
            ScanConfig = scanConfig.ShallowCopy();
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Scheduling needs everything a scan needs, plus no scheduler entry already matching the
        /// current config as decided by CheckScanItemExists; a null box is refused before the
        /// scheduler is consulted.
        /// </summary>
        private bool CanScheduleScan(PasswordBox passwordBox)
        {
            if (passwordBox == null)
                return false;

            ITaskSchedulerViewModel vm = ViewModelLocator.Instance.TaskScheduler;
            return CanExecuteScan(passwordBox) && !vm.CheckScanItemExists(_scanConfig);
        }

        /// <summary>
        /// Decides whether the config describes a runnable scan. The first set flag among Active
        /// Directory, IP range, device list and individual device picks which field must be
        /// non-blank; for example, an IP range scan with a start address but a blank end returns
        /// false. Windows-integrated scans then pass; otherwise a user name is required plus either
        /// a typed password or a user name that decrypts to a credential with both parts.
        /// </summary>
        private bool CanExecuteScan(PasswordBox passwordBox)
        {
            if (_scanConfig == null || passwordBox == null || !UiIsEnabled)
                return false;

            // Every evaluation copies the box's current password into the config, so the config
            // holds the latest typed password whenever command availability is re-checked.
            _scanConfig.Password = passwordBox.Password;

            bool isValidScan = false;

            if (_scanConfig.IsActiveDirectoryScan)
            {
                if (!string.IsNullOrWhiteSpace(_scanConfig.AdDomain))
                    isValidScan = true;
            }
            else if (_scanConfig.IsIpRangeScan)
            {
                if (!string.IsNullOrWhiteSpace(_scanConfig.IpRange_Start) && !string.IsNullOrWhiteSpace(_scanConfig.IpRange_End))
                    isValidScan = true;
            }
            else if (_scanConfig.IsDeviceListScan)
            {
                if (!string.IsNullOrWhiteSpace(_scanConfig.DeviceFile))
                    isValidScan = true;
            }
            else if (_scanConfig.IsIndividualDeviceScan)
            {
                if (!string.IsNullOrWhiteSpace(_scanConfig.Device))
                    isValidScan = true;
            }

            // If no scan type flag is set, isValidScan stays false and the method returns false.
            if (isValidScan)
            {
                if (!_scanConfig.IsWindowsIntegrated)
                {
                    if (!string.IsNullOrWhiteSpace(_scanConfig.UserName))
                    {
                        if (!string.IsNullOrWhiteSpace(_scanConfig.Password))
                        {
                            return true;
                        }

                        // With no typed password, the user name field is tried as an encrypted
                        // credential; any exception from decryption falls through to return false.
                        try
                        {
                            NetworkCredential cred = EncryptionHelper.DecryptCredentials(_scanConfig.UserName);
                            if (cred != null && !String.IsNullOrWhiteSpace(cred.UserName) && !String.IsNullOrWhiteSpace(cred.Password))
                                return true;
                        }
                        catch
                        {
                            // Do nothing.
                        }

                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public RelayCommand<PasswordBox> Scan_Schedule { get; }

        /// <summary>
        /// The password is stored on the config before ShallowCopy runs, and tab 2 is selected once
        /// the scheduler has the item.
        /// </summary>
        private void UpdateScanSchedule(PasswordBox password)
        {
            _scanConfig.Password = password.Password;
            ViewModelLocator.Instance.TaskScheduler.AddScanItem(_scanConfig.ShallowCopy());
            SelectedTabIndex = 2;
        }

        /// <summary>
        /// Created on first access and then reused; the command awaits Refresh, whose errors are
        /// reported through the dialog service.
        /// </summary>
        public RelayCommand RefreshCommand
        {
            get
            {
                return _refreshCommand
                    ?? (_refreshCommand = new RelayCommand(async () => { await Refresh(); }));
            }
        }

        /// <summary>
        /// Reloads from the data service and recomputes every count. Computers is cleared before
        /// the await, so if the service throws, the grid stays empty while _computers keeps the
        /// previous list and the error is shown as a message.
        /// </summary>
        private async Task Refresh()
        {
            try
            {
                _lastFilter = Enums.Filters.AllDevices;
                Computers.Clear();
                var devices = await _dataService.Refresh();
                // Sorting uses the WMI name when present and falls back to the discovery name, so
                // a device never queried over WMI still sorts by the name it was found under.
                _computers = devices.OrderBy(o => o.NameFromWMI ?? o.DiscoveryName).ToList();
                foreach (Computer computer in _computers)
                {
                    Computers.Add(computer);
                }
                TotalDevices = Computers.Count;
                // Scanned and not-scanned use opposite tests, so they always add up to
                // TotalDevices; with 10 devices of which 7 scanned, the counts are 7 and 3.
                TotalScannedDevices = Computers.Count(w => w.HasSuccessfulScan);
                TotalNotScannedDevices = Computers.Count(w => !w.HasSuccessfulScan);
                TotalSqlDevices = Computers.Count(w => w.HasSqlInstance);
                TotalExchangeDevices = Computers.Count(w => w.HasExchangeInstance);
                TotalSoftwareDevices = Computers.Count(w => w.HasSoftwareInstall);
                TotalSerialNumberDevices = Computers.Count(w => w.HasSerialNumbers);
                TotalSoftwareLogDevices = Computers.Count(w => w.HasSoftwareLogs);
                TotalErrorDevices = Computers.Count(w => w.HasErrors);
                TotalSoftwareLastUsedDevices = Computers.Count(w => w.HasSoftwareLastUsed);

                // Runs after the counts are set, so UpdateDisplayValue sees the new totals, and
                // AllDevices, which matches the full list just loaded, ends up selected.
                ResetFilters();
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessage("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Empties both the displayed and the full list and tells the data service to unload; scans
        /// and imports call it before their worker starts.
        /// </summary>
        private void Unload()
        {
            Computers.Clear();
            _dataService.Unload();
            _computers = new List<Computer>();
        }

        public RelayCommand<Enums.Filters> Devices_Filter { get; set; }

        public ObservableCollection<SelectableEnum> SupportedFilters { get; }

        /// <summary>
        /// Rebuilds Computers from _computers with the one predicate matching the chosen filter. It
        /// is ignored while a worker runs, and a repeat of the current filter does nothing, so
        /// choosing AllDevices right after Refresh keeps the list as loaded. A filter value with no
        /// matching case changes _lastFilter and leaves the list untouched.
        /// </summary>
        private void Devices_Filter_Command(Enums.Filters filterBy)
        {
            if (!UiIsEnabled)
                return;

            if (filterBy == _lastFilter)
                return;

            _lastFilter = filterBy;

            switch (filterBy)
            {
                case Enums.Filters.AllDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.NotScannedDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (!computer.HasSuccessfulScan)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.ScannedDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasSuccessfulScan)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.SqlDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasSqlInstance)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.ExchangeDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasExchangeInstance)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.SoftwareDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasSoftwareInstall)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.SerialNumberDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasSerialNumbers)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.SoftwareLogDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasSoftwareLogs)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.ErrorDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasErrors)
                            Computers.Add(computer);
                    }
                    break;
                case Enums.Filters.SoftwareLastUsedDevices:
                    Computers.Clear();
                    foreach (Computer computer in _computers)
                    {
                        if (computer.HasSoftwareLastUsed)
                            Computers.Add(computer);
                    }
                    break;

            }
        }

        public RelayCommand Devices_Reset { get; set; }

        /// <summary>
        /// Clears the filter selection and the search box, then runs an empty search, which puts
        /// every device back into Computers.
        /// </summary>
        private void Reset_Search_Command()
        {
            ResetFilters();
            SearchText = String.Empty;
            Devices_Search_Command(SearchText);
        }

        public RelayCommand<string> Devices_Search { get; set; }

        /// <summary>
        /// Matches the term case-insensitively against one space-joined string of the names,
        /// addresses and hardware fields; a null or empty term matches every device. For example,
        /// the term "dell" keeps a device whose Make is "Dell". Null fields add nothing but their
        /// separators remain, and a term containing a space can match across two adjacent fields.
        /// Filters are reset first, and the search always starts from the full list.
        /// </summary>
        private void Devices_Search_Command(string searchTerm)
        {
            ResetFilters();
            Computers.Clear();
            foreach (Computer computer in _computers)
            {
                string searchText = computer.NameFromWMI + " " + computer.DiscoveryName + " " + computer.ConnectedIpAddress + " " +
                    computer.Hardware.User + " " + computer.Hardware.SerialNumber + " " + computer.Hardware.Domain + " "
                    + computer.Hardware.OperatingSystem + " " + computer.Hardware.Make + " " + computer.Hardware.Model + " " +
                    computer.Hardware.IsVirtualString + " " + computer.Hardware.Class + " " + computer.Hardware.IpAddress;
                if ((string.IsNullOrEmpty(searchTerm)) || (!string.IsNullOrEmpty(searchTerm) && searchText.Contains(searchTerm, StringComparison.InvariantCultureIgnoreCase)))
                    Computers.Add(computer);
            }
        }

        /// <summary>
        /// Resets filter state only: _lastFilter goes back to AllDevices, every entry is refreshed
        /// and deselected, then the first one, AllDevices, is selected; Computers itself is left as
        /// it is.
        /// </summary>
        private void ResetFilters()
        {
            _lastFilter = Enums.Filters.AllDevices;
            foreach (SelectableEnum selectableEnum in SupportedFilters)
            {
                selectableEnum.UpdateDisplayValue();
                selectableEnum.IsSelected = false;
            }

            SupportedFilters.First().IsSelected = true;
        }

        public RelayCommand<string> Devices_Export { get; set; }

        /// <summary>
        /// Asks for an .xlsx target, validates the full path, then exports on a worker with the
        /// path as its argument; the UI stays disabled until Exporter_Completed. Unlike scan and
        /// import, the loaded data is not unloaded.
        /// </summary>
        private void Devices_Export_Command(string filterBy)
        {
            var saveFileDialog = new SaveFileDialog
            {
                ValidateNames = false,
                CheckFileExists = false,
                CheckPathExists = true,
                Title = "Export Reports",
                RestoreDirectory = true
            };

            saveFileDialog.FileName = "AutodeskProducts.xlsx";
            saveFileDialog.Filter = "Excel Files (*.xlsx)|*.xlsx|All Files (*.*)|*.*";
            if (saveFileDialog.ShowDialog() == true)
            {
                // GetFullPath turns a relative or partial name from the dialog into an absolute
                // path before it is checked and passed to the worker.
                var path = Path.GetFullPath(saveFileDialog.FileName);
                if ((string.IsNullOrEmpty(path)) || !FileHelpers.ValidateBaseFileName(path))
                {
                    _dialogService.ShowMessage("Error: Invalid Path " + path);
                    return;
                }

                _scanner = new BackgroundWorker();
                _scanner.DoWork += Exporter_DoWork;
                _scanner.RunWorkerCompleted += Exporter_Completed;
                UiIsEnabled = false;
                _scanner.RunWorkerAsync(path);
            }
        }

        public RelayCommand<PasswordBox> Scan_Start { get; set; }

        /// <summary>
        /// The password is stored before the worker reads the config, and UiIsEnabled drops before
        /// Unload, so filter commands and the start commands are blocked while the list is emptied
        /// and the scan runs.
        /// </summary>
        private void Scan_Start_Command(PasswordBox password)
        {
            _scanConfig.Password = password.Password;
            _scanner = new BackgroundWorker();
            _scanner.DoWork += Scanner_DoWork;
            _scanner.RunWorkerCompleted += Scanner_Completed;
            UiIsEnabled = false;
            Unload();
            _scanner.RunWorkerAsync();
        }

        public RelayCommand Scan_Stop { get; set; }

        private void Scan_Stop_Command()
        {
            // Only one stop request is sent per scan. The flag is cleared when a scan, import or
            // export completes.
            if (!_cancelRequested)
            {
                _cancelRequested = true;
                try
                {
                    // Asks the process serving the "ScanWin" pipe to quit; if that fails, the flag
                    // stays set, so no further request is sent until the run completes.
                    var namedPipeClient = new NamedPipeClient("ScanWin");
                    namedPipeClient.RequestServerQuit();
                }
                catch
                {
                    // Do nothing.
                }
            }
        }

        public RelayCommand Import_Start { get; set; }

        /// <summary>
        /// Picks a folder through a file dialog: CheckFileExists is off so the placeholder name can
        /// be accepted, and the folder is the directory part of the returned path, e.g.
        /// D:\Scans\Select Folder... gives D:\Scans.
        /// </summary>
        private void Import_Start_Command()
        {
            var openFileDialog = new OpenFileDialog
            {
                ValidateNames = false,
                CheckFileExists = false,
                CheckPathExists = true,
                FileName = "Select Folder...",
                Filter = "XML Files|*.xml|All Files|*.*",
                Title = "Import All Files From Folder",
                RestoreDirectory = true
            };
            if (openFileDialog.ShowDialog() == true)
            {
                var folder = Path.GetDirectoryName(openFileDialog.FileName);
                // A null or missing directory is reported and nothing starts, so the UI stays
                // enabled and the loaded data stays in place.
                if ((string.IsNullOrEmpty(folder)) || !Directory.Exists(folder))
                {
                    _dialogService.ShowMessage("Error: Invalid Path " + folder);
                    return;
                }

                _scanner = new BackgroundWorker();
                _scanner.DoWork += Importer_DoWork;
                _scanner.RunWorkerCompleted += Importer_Completed;
                UiIsEnabled = false;
                Unload();
                _scanner.RunWorkerAsync(folder);
            }
        }

        public RelayCommand Browse_DeviceFile { get; set; }

        private void Browse_DeviceFile_Command()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "CSV Files|*.csv;*.txt|All Files|*.*";
            openFileDialog.ValidateNames = true;
            if (openFileDialog.ShowDialog() == true)
            {
                // Device-list scans need this field non-blank before CanExecuteScan allows them.
                ScanConfig.DeviceFile = openFileDialog.FileName;
            }
        }

        public RelayCommand ContextMenu_CopyDeviceName { get; set; }

        /// <summary>
        /// A missing selection or a clipboard failure throws and is swallowed, so the command then
        /// does nothing.
        /// </summary>
        private void ContextMenu_CopyDeviceNameCommand()
        {
            try
            {
                Clipboard.SetText(SelectedComputer.NameFromWMI);
            }
            catch
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Appends each output line with CRLF; when a process output stream closes, Data is null
        /// and only the line break is added.
        /// </summary>
        private void OutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            ScanLog += outLine.Data + "\r\n";
        }

        /// <summary>
        /// Runs the scan on the worker thread, passing OutputHandler so output lines stream into
        /// ScanLog; the outcome is kept in _scanWasSuccessful for Scanner_Completed.
        /// </summary>
        private void Scanner_DoWork(object sender, DoWorkEventArgs e)
        {
            var scanRunner = new ScanWinRunner(OutputHandler);
            ScanLog = string.Empty;

            try
            {
                scanRunner.StartScan(_scanConfig);
                _scanWasSuccessful = true;
            }
            catch (Exception ex)
            {
                ScanLog += "Error performing scan: " + ex.Message;
                _scanWasSuccessful = false;
            }
        }

        /// <summary>
        /// Reloads only after a successful scan; the UI and stop flag are reset in every case, so a
        /// failed scan leaves the grid as Unload emptied it.
        /// </summary>
        private async void Scanner_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_scanWasSuccessful)
            {
                ScanLog += "Scan Complete - Reloading Data Store";
                await Refresh();
                ScanLog += "\r\nReload Complete";
            }
            UiIsEnabled = true;
            _cancelRequested = false;
        }

        /// <summary>
        /// Worker body for imports: the folder comes in as the worker argument, tab 1 is selected,
        /// and errors are written to ScanLog instead of being rethrown.
        /// </summary>
        private void Importer_DoWork(object sender, DoWorkEventArgs e)
        {
            string folder = e.Argument as string;
            SelectedTabIndex = 1;
            var scanRunner = new ScanWinRunner(OutputHandler);
            ScanLog = string.Empty;

            try
            {
                scanRunner.Import(folder);
            }
            catch (Exception ex)
            {
                ScanLog += "Error importing data stores: " + ex.Message;
            }
        }

        /// <summary>
        /// Reloads even when the import logged an error, since Importer_DoWork records no success
        /// flag.
        /// </summary>
        private async void Importer_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            ScanLog += "Import Complete - Reloading Data Store";
            await Refresh();
            ScanLog += "\r\nReload Complete";
            UiIsEnabled = true;
            _cancelRequested = false;
        }

        /// <summary>
        /// Exports to the chosen path, then opens its directory in the file explorer; a failure in
        /// either step is only logged.
        /// </summary>
        private void Exporter_DoWork(object sender, DoWorkEventArgs e)
        {
            string path = e.Argument as string;
            SelectedTabIndex = 1;
            var scanRunner = new ScanWinRunner(OutputHandler);
            ScanLog = string.Empty;

            try
            {
                scanRunner.Export(path);
                scanRunner.OpenExplorer(Path.GetDirectoryName(path));
            }
            catch (Exception ex)
            {
                ScanLog += "Error exporting reports: " + ex.Message;
            }
        }

        /// <summary>
        /// Export leaves the loaded data unchanged, so no reload happens here.
        /// </summary>
        private void Exporter_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            ScanLog += "Export Complete";
            UiIsEnabled = true;
            _cancelRequested = false;
        }

        /// <summary>
        /// Toggles between dark and light based on the application's current theme; any other value
        /// falls back to light. The new theme is applied, mirrored in ActiveTheme and saved by
        /// display name in the user settings so it is kept for later runs.
        /// </summary>
        void SwitchTheme()
        {
            var newTheme = ThemeManager.ApplicationThemes.Light;

            switch (App.Current.AppThemeManager.CurrentTheme)
            {
                case ThemeManager.ApplicationThemes.Dark:
                    newTheme = ThemeManager.ApplicationThemes.Light;
                    break;
                case ThemeManager.ApplicationThemes.Light:
                    newTheme = ThemeManager.ApplicationThemes.Dark;
                    break;
            }

            // change the current theme on the application itself:
            App.Current.AppThemeManager.ApplyTheme(newTheme);
            ActiveTheme = newTheme;

            // Save application theme to settings.
            ScanWinUi.Properties.Settings.Default.ApplicationThemeName = EnumHelper.GetDisplayName(newTheme);
            ScanWinUi.Properties.Settings.Default.Save();
        }
    }
}
