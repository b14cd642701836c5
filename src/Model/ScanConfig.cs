using System;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace ScanWinUi.Model
{
    /// <summary>
    /// One scan as the scan form fills it in. Only the first scan type flag that is set counts. A
    /// config whose Password is empty may hold encrypted credentials in UserName (a saved scheduled
    /// scan); the password itself is never written to disk.
    /// </summary>
    public class ScanConfig : ObservableObject
    {
        private string _userName;
        private string _password;
        private bool _isWindowsIntegrated;
        private bool _isActiveDirectoryScan;
        private string _adDomain;
        private bool _isIpRangeScan;
        private string _ipRange_Start;
        private string _ipRange_End;
        private bool _isDeviceListScan;
        private string _deviceFile;
        private bool _isIndividualDeviceScan;
        private string _device;

        /// <summary>
        /// This value is saved as is. For a saved scheduled scan it holds the encrypted credentials
        /// rather than a plain name.
        /// </summary>
        public string UserName
        {
            get => _userName;
            set => Set(() => UserName, ref _userName, value);
        }

        /// <summary>
        /// XmlIgnore keeps the password out of saved configs. A config read back from XML has a
        /// null Password, not an empty one.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get => _password;
            set => Set(() => Password, ref _password, value);
        }

        public bool IsWindowsIntegrated
        {
            get => _isWindowsIntegrated;
            set => Set(() => IsWindowsIntegrated, ref _isWindowsIntegrated, value);
        }

        public bool IsActiveDirectoryScan
        {
            get => _isActiveDirectoryScan;
            set => Set(() => IsActiveDirectoryScan, ref _isActiveDirectoryScan, value);
        }

        public string AdDomain
        {
            get => _adDomain;
            set => Set(() => AdDomain, ref _adDomain, value);
        }

        public bool IsIpRangeScan
        {
            get => _isIpRangeScan;
            set => Set(() => IsIpRangeScan, ref _isIpRangeScan, value);
        }

        public string IpRange_Start
        {
            get => _ipRange_Start;
            set => Set(() => IpRange_Start, ref _ipRange_Start, value);
        }

        public string IpRange_End
        {
            get => _ipRange_End;
            set => Set(() => IpRange_End, ref _ipRange_End, value);
        }

        public bool IsDeviceListScan
        {
            get => _isDeviceListScan;
            set => Set(() => IsDeviceListScan, ref _isDeviceListScan, value);
        }

        public string DeviceFile
        {
            get => _deviceFile;
            set => Set(() => DeviceFile, ref _deviceFile, value);
        }

        public bool IsIndividualDeviceScan
        {
            get => _isIndividualDeviceScan;
            set => Set(() => IsIndividualDeviceScan, ref _isIndividualDeviceScan, value);
        }

        public string Device
        {
            get => _device;
            set => Set(() => Device, ref _device, value);
        }

        /// <summary>
        /// A new scan: the user's own domain, with the user's Windows credentials.
        /// </summary>
        public static ScanConfig GenerateNewConfig()
        {
            // AdDomain is the domain of the user running the form, read when the config is made.
            // Name and password start empty rather than null.
            return new ScanConfig
            {
                IsWindowsIntegrated = true,
                IsActiveDirectoryScan = true,
                AdDomain = Environment.UserDomainName,
                UserName = string.Empty,
                Password = string.Empty
            };
        }

        /// <summary>
        /// Every field here is a string or a bool, so edits to the copy never reach the original.
        /// MemberwiseClone also copies the base class's fields, so subscribers to the original's
        /// PropertyChanged also hear the copy's changes.
        /// </summary>
        public ScanConfig ShallowCopy()
        {
            return (ScanConfig)MemberwiseClone();
        }
    }
}
