/*
 * Runs scans, imports and exports through ScanWinRunner and checks their effect on the temporary
 * store, either through ComputersService or through the files themselves. The runner's output
 * handler queues each line the scanner prints, so the tests assert on whole lines as Program
 * writes them. The quit test stops a running range scan through the scanner's named pipe.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ClosedXML.Excel;
using NamedPipesHelper;
using ScanWinUi.Model;
using WELVAVEX.Common.Utilities.Helpers;
using WELVAVEX.Utilities.ScanWin.Common;
using Xunit;

namespace ScanWinViewer.Tests
{
    /// <summary>
    /// ScanWinRunner as the viewer's workers use it, running the stand-in scanner that the build
    /// puts beside the viewer, where the default ScanWinPath setting finds it.
    /// </summary>
    public class ScanWinRunnerTests : StoreTestBase
    {
        /// <summary>
        /// The quit test reads the queue's count while the scan runs inside Task.Run, so lines may
        /// be added and read on different threads.
        /// </summary>
        private readonly ConcurrentQueue<string> _output = new ConcurrentQueue<string>();

        private ScanWinRunner NewRunner() => new ScanWinRunner((sender, line) => _output.Enqueue(line.Data));

        private string[] DevicesInStore() =>
            Directory.GetFiles(Store, "*.xml").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();

        [Fact]
        public async Task DeviceListScanWithCredentialsPutsEachDeviceInTheStore()
        {
            string list = Path.Combine(Folder, "devices.txt");
            // The padded line and the empty line test trimming and skipping: only pc1 and pc2 may
            // reach the store.
            File.WriteAllLines(list, new[] { "pc1", " pc2 ", "" });
            var config = ScanConfig.GenerateNewConfig();
            config.IsActiveDirectoryScan = false;
            config.IsDeviceListScan = true;
            config.DeviceFile = list;
            config.IsWindowsIntegrated = false;
            config.UserName = "bob";
            config.Password = "secret";

            NewRunner().StartScan(config);

            Assert.Contains("Scanning as bob", _output);
            Assert.Contains("pc2: found, not scanned", _output);
            var computers = await new ComputersService().Refresh();
            Assert.Equal(new[] { "pc1", "pc2" }, computers.Select(c => c.DiscoveryName).OrderBy(n => n));
        }

        [Fact]
        public void SavedScheduledScanPassesItsEncryptedUserNameAsTheCredentials()
        {
            // UserName already holds an encrypted credential and Password is empty; the expected
            // "Scanning as carol" line shows that the scanner decrypted it.
            var config = new ScanConfig
            {
                IsIndividualDeviceScan = true,
                Device = "server1",
                UserName = EncryptionHelper.EncryptCredentials(new NetworkCredential("carol", "pw")),
                Password = string.Empty
            };

            NewRunner().StartScan(config);

            Assert.Contains("Scanning as carol", _output);
            Assert.Equal(new[] { "server1" }, DevicesInStore());
        }

        [Fact]
        public void ScanOfAListFileThatDoesNotExistThrows()
        {
            var config = new ScanConfig { IsDeviceListScan = true, DeviceFile = Path.Combine(Folder, "missing.txt"), IsWindowsIntegrated = true };

            // The scanner cannot read a missing list, and the test expects StartScan to surface
            // that as InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => NewRunner().StartScan(config));
        }

        [Fact]
        public async Task QuitRequestEndsALongRangeScanEarlyAndKeepsWhatWasWritten()
        {
            var config = new ScanConfig { IsIpRangeScan = true, IpRange_Start = "10.0.0.0", IpRange_End = "10.3.255.255", IsWindowsIntegrated = true };
            var scan = Task.Run(() => NewRunner().StartScan(config));

            // Waiting for 20 output lines means devices are written and the pipe is listening; the
            // IsCompleted check ends the wait if the scan stops first.
            while (_output.Count < 20 && !scan.IsCompleted)
                await Task.Delay(10);
            new NamedPipeClient("ScanWin").RequestServerQuit();
            await scan.WaitAsync(TimeSpan.FromMinutes(2));

            Assert.Contains("Stop requested: the scan ends here.", _output);
            int written = DevicesInStore().Length;
            // The lower bound is the 20 lines waited for, and the upper bound is one short of the
            // whole range, so the scan did stop early and kept the files it had written.
            Assert.InRange(written, 20, 4 * 65536 - 1);
        }

        [Fact]
        public async Task ImportCopiesTheFoldersDevicesIntoTheStore()
        {
            string folder = Path.Combine(Folder, "import");
            WriteComputer(folder, "a.xml", new Computer { DiscoveryName = "a" });
            WriteComputer(folder, "b.xml", new Computer { DiscoveryName = "b" });

            NewRunner().Import(folder);

            var computers = await new ComputersService().Refresh();
            Assert.Equal(new[] { "a", "b" }, computers.Select(c => c.DiscoveryName).OrderBy(n => n));
        }

        [Fact]
        public void ExportWritesAWorkbookWithARowPerDevice()
        {
            WriteComputer(Store, "a.xml", new Computer { NameFromWMI = "A", DiscoveryName = "a", Hardware = new Hardware { Make = "Contoso" } });
            WriteComputer(Store, "b.xml", new Computer { DiscoveryName = "b" });
            string path = Path.Combine(Folder, "report.xlsx");

            NewRunner().Export(path);

            using var workbook = new XLWorkbook(path);
            // There is one header row plus one row for each of the two devices; in the export's
            // header order, column 8 is Make and column 2 is Discovery Name.
            var rows = workbook.Worksheet(1).RangeUsed().RowsUsed().ToList();
            Assert.Equal(3, rows.Count);
            Assert.Contains(rows.Skip(1), r => r.Cell(1).GetString() == "A" && r.Cell(8).GetString() == "Contoso");
            Assert.Contains(rows.Skip(1), r => r.Cell(2).GetString() == "b");
        }
    }
}
