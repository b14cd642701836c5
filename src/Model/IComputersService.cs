/*
 * Contract where Refresh asynchronously returns Computer objects, and Unload takes no arguments.
 */
using WELVAVEX.Utilities.ScanWin.Common;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ScanWinUi.Model
{
    public interface IComputersService
    {
        Task<IEnumerable<Computer>> Refresh();
        void Unload();
    }
}
