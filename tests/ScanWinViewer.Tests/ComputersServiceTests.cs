/*
 * Checks that ComputersService.Refresh reads every device file in the temporary store that
 * StoreTestBase points DataStoreFolder at. It also checks that Refresh fails on a file that is not
 * a device record and treats a missing store folder as an empty store.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ScanWinUi.Model;
using WELVAVEX.Utilities.ScanWin.Common;
using Xunit;

namespace ScanWinViewer.Tests
{
    public class ComputersServiceTests : StoreTestBase
    {
        [Fact]
        public async Task RefreshReturnsTheStoresDevicesWithTheirFields()
        {
            WriteComputer(Store, "pc1.xml", new Computer
            {
                NameFromWMI = "PC1", DiscoveryName = "pc1", HasSuccessfulScan = true, HasErrors = false,
                Hardware = new Hardware { User = "alice", OperatingSystem = "Windows 11", SerialNumber = "SN1" }
            });
            // pc2 leaves Hardware unset, so the record's initializer gives it an empty Hardware,
            // which the last assertion expects to survive the XML round trip.
            WriteComputer(Store, "pc2.xml", new Computer { DiscoveryName = "pc2", HasErrors = true });

            // The order Refresh returns is not asserted, so the devices are sorted by discovery
            // name before they are indexed.
            var computers = (await new ComputersService().Refresh()).OrderBy(c => c.DiscoveryName).ToList();

            Assert.Equal(new[] { "pc1", "pc2" }, computers.Select(c => c.DiscoveryName));
            Assert.Equal("PC1", computers[0].NameFromWMI);
            Assert.True(computers[0].HasSuccessfulScan);
            Assert.Equal("alice", computers[0].Hardware.User);
            Assert.Equal("SN1", computers[0].Hardware.SerialNumber);
            Assert.True(computers[1].HasErrors);
            Assert.NotNull(computers[1].Hardware);
        }

        [Fact]
        public async Task AFileThatIsNotADeviceFailsTheRefreshNamingIt()
        {
            WriteComputer(Store, "pc1.xml", new Computer { DiscoveryName = "pc1" });
            string bad = Path.Combine(Store, "notes.xml");
            // This is well-formed XML with another root element, which XmlSerializer refuses for
            // Computer, and the expected InvalidDataException must name this file's path.
            File.WriteAllText(bad, "<Notes>not a device</Notes>");

            var error = await Assert.ThrowsAsync<InvalidDataException>(() => new ComputersService().Refresh());
            Assert.Contains(bad, error.Message);
        }

        [Fact]
        public async Task AMissingStoreFolderIsAnEmptyStore()
        {
            // The base class only names the store folder and never creates it, so Refresh must
            // give an empty result here rather than throw.
            Assert.Empty(await new ComputersService().Refresh());
        }
    }
}
