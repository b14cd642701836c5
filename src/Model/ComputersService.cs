using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using WELVAVEX.Utilities.ScanWin.Common;

namespace ScanWinUi.Model
{
    /// <summary>
    /// The data store: a folder of XML files, one Computer each, written by the scanner.
    /// </summary>
    public class ComputersService : IComputersService
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Computer));

        private List<Computer> _computers = new List<Computer>();

        /// <summary>
        /// Reads every file of the store off the UI thread. A missing folder is an empty store; a
        /// file that is not a Computer fails the whole refresh with a message naming it.
        /// </summary>
        public Task<IEnumerable<Computer>> Refresh()
        {
            return Task.Run<IEnumerable<Computer>>(() =>
            {
                var computers = new List<Computer>();
                string folder = ScanWinRunner.DataStorePath;
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "*.xml"))
                    {
                        try
                        {
                            using (var stream = File.OpenRead(file))
                                computers.Add((Computer)Serializer.Deserialize(stream));
                        }
                        catch (System.InvalidOperationException ex)
                        {
                            throw new InvalidDataException($"{file} is not a device file: {ex.InnerException?.Message ?? ex.Message}", ex);
                        }
                    }
                }

                _computers = computers;
                return _computers;
            });
        }

        public void Unload()
        {
            _computers = new List<Computer>();
        }
    }
}
