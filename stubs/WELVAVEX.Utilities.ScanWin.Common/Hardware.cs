// Stand-in for the maker's WELVAVEX.Utilities.ScanWin.Common library, which no registry serves:
// what a scan found of a device's hardware, with only the members that the viewer reads.
namespace WELVAVEX.Utilities.ScanWin.Common
{
    public class Hardware
    {
        public string User { get; set; }
        public string SerialNumber { get; set; }
        public string Domain { get; set; }
        public string OperatingSystem { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string IsVirtualString { get; set; }
        public string Class { get; set; }
        public string IpAddress { get; set; }
    }
}
