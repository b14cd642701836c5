using System.ComponentModel;

namespace ScanWinUi.Model
{
    public static class Enums
    {
        /// <summary>
        /// The device list's filters. AllDevices stays first, so that it is the default value. The
        /// descriptions are the filters' labels.
        /// </summary>
        public enum Filters
        {
            [Description("All Devices")]
            AllDevices,
            [Description("Scanned")]
            ScannedDevices,
            [Description("Not Scanned")]
            NotScannedDevices,
            [Description("SQL Server")]
            SqlDevices,
            [Description("Exchange Server")]
            ExchangeDevices,
            [Description("Software")]
            SoftwareDevices,
            [Description("Serial Numbers")]
            SerialNumberDevices,
            [Description("Software Logs")]
            SoftwareLogDevices,
            [Description("Errors")]
            ErrorDevices,
            [Description("Software Last Used")]
            SoftwareLastUsedDevices
        }
    }
}
