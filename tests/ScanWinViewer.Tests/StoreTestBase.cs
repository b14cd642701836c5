using System;
using System.IO;
using System.Xml.Serialization;
using ScanWinUi.Properties;
using WELVAVEX.Utilities.ScanWin.Common;
using Xunit;

namespace ScanWinViewer.Tests
{
    [CollectionDefinition("Store", DisableParallelization = true)]
    public class StoreCollection
    {
    }

    /// <summary>
    /// Points the DataStoreFolder setting at a new temporary store for each test. The tests of the
    /// collection share the setting and the scanner's pipe, so they run one at a time.
    /// </summary>
    [Collection("Store")]
    public abstract class StoreTestBase : IDisposable
    {
        protected StoreTestBase()
        {
            Folder = Directory.CreateTempSubdirectory("scanwin-test-").FullName;
            Store = Path.Combine(Folder, "store");
            Settings.Default.DataStoreFolder = Store;
        }

        protected string Folder { get; }

        protected string Store { get; }

        protected static void WriteComputer(string folder, string fileName, Computer computer)
        {
            Directory.CreateDirectory(folder);
            using (var stream = File.Create(Path.Combine(folder, fileName)))
                new XmlSerializer(typeof(Computer)).Serialize(stream, computer);
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
