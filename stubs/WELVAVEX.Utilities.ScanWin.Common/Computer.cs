// Stand-in for the maker's WELVAVEX.Utilities.ScanWin.Common library, which no registry serves:
// the device record that the scanner writes to the data store, with only the members that the
// viewer reads. XmlSerializer writes and reads it.
namespace WELVAVEX.Utilities.ScanWin.Common
{
    public class Computer
    {
        public string NameFromWMI { get; set; }
        public string DiscoveryName { get; set; }
        public string ConnectedIpAddress { get; set; }

        /// <summary>
        /// Never null: the viewer's search reads its fields on every device.
        /// </summary>
        public Hardware Hardware { get; set; } = new Hardware();

        public bool HasSuccessfulScan { get; set; }
        public bool HasSqlInstance { get; set; }
        public bool HasExchangeInstance { get; set; }
        public bool HasSoftwareInstall { get; set; }
        public bool HasSerialNumbers { get; set; }
        public bool HasSoftwareLogs { get; set; }
        public bool HasErrors { get; set; }
        public bool HasSoftwareLastUsed { get; set; }
    }
}
