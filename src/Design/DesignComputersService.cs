using System.Collections.Generic;
using System.Threading.Tasks;
using ScanWinUi.Model;
using WELVAVEX.Utilities.ScanWin.Common;

namespace ScanWinUi.Design
{
    /// <summary>
    /// The designer's data store: a few sample devices.
    /// </summary>
    public class DesignComputersService : IComputersService
    {
        /// <summary>
        /// Gives three fixed samples: a scanned workstation, a virtual server with an SQL instance,
        /// and a device known only by its address whose scan had errors. The samples cover each
        /// state the views show.
        /// </summary>
        public Task<IEnumerable<Computer>> Refresh()
        {
            IEnumerable<Computer> computers = new[]
            {
                new Computer
                {
                    NameFromWMI = "WORKSTATION01", DiscoveryName = "workstation01", ConnectedIpAddress = "192.0.2.10",
                    HasSuccessfulScan = true, HasSoftwareInstall = true, HasSerialNumbers = true,
                    Hardware = new Hardware { User = "EXAMPLE\\jdoe", Domain = "EXAMPLE", OperatingSystem = "Windows 11 Pro",
                        Make = "Contoso", Model = "Desk 5", SerialNumber = "SN-0001", IsVirtualString = "No", Class = "Workstation", IpAddress = "192.0.2.10" }
                },
                new Computer
                {
                    NameFromWMI = "SERVER01", DiscoveryName = "server01", ConnectedIpAddress = "192.0.2.20",
                    HasSuccessfulScan = true, HasSqlInstance = true,
                    Hardware = new Hardware { Domain = "EXAMPLE", OperatingSystem = "Windows Server 2022",
                        Make = "Contoso", Model = "Virtual Machine", IsVirtualString = "Yes", Class = "Server", IpAddress = "192.0.2.20" }
                },
                new Computer { DiscoveryName = "192.0.2.30", ConnectedIpAddress = "192.0.2.30", HasErrors = true }
            };
            // The task is already complete, so the designer never waits and never reads a real
            // store.
            return Task.FromResult(computers);
        }

        public void Unload()
        {
            // The samples are made anew by each refresh; nothing is held to drop.
        }
    }
}
