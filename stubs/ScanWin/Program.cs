// Stand-in for the ScanWin scanner program, which no registry serves. A real scanner queries the
// network's machines; this one contacts none. Each target of a scan is written to the data store
// as a device found but not scanned, so the viewer's jobs run through it end to end.
//
// ScanWin --store FOLDER scan (--domain D | --range FIRST LAST | --list FILE | --device NAME) [--credentials ENCRYPTED]
// ScanWin --store FOLDER import --folder DIR
// ScanWin --store FOLDER export --file PATH
//
// While it scans it listens on the pipe "ScanWin"; a quit request stops it before its next device.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ClosedXML.Excel;
using NamedPipesHelper;
using WELVAVEX.Common.Utilities.Helpers;
using WELVAVEX.Utilities.ScanWin.Common;

internal static class Program
{
    private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Computer));
    private static volatile bool _quitRequested;

    private static int Main(string[] args)
    {
        try
        {
            string store = Option(args, "--store");
            switch (args.ElementAtOrDefault(2))
            {
                case "scan":
                    return Scan(args, store);
                case "import":
                    return Import(Option(args, "--folder"), store);
                case "export":
                    return Export(Option(args, "--file"), store);
                default:
                    Console.Error.WriteLine("Usage: ScanWin --store FOLDER scan|import|export ...");
                    return 2;
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("ScanWin failed: " + ex.Message);
            return 1;
        }
    }

    /// <summary>
    /// The value after the option, or null when the option is not given.
    /// </summary>
    private static string Option(string[] args, string name, int offset = 1)
    {
        int index = Array.IndexOf(args, name);
        return index < 0 ? null : args[index + offset];
    }

    private static int Scan(string[] args, string store)
    {
        string credentials = Option(args, "--credentials");
        if (credentials != null)
            Console.WriteLine("Scanning as " + EncryptionHelper.DecryptCredentials(credentials).UserName);

        string domain = Option(args, "--domain");
        if (domain != null)
        {
            Console.Error.WriteLine($"No directory of the domain {domain} is reachable from this stand-in scanner.");
            return 1;
        }

        IEnumerable<string> targets;
        if (Option(args, "--range") != null)
            targets = Range(Option(args, "--range"), Option(args, "--range", 2));
        else if (Option(args, "--list") != null)
            targets = File.ReadAllLines(Option(args, "--list")).Select(l => l.Trim()).Where(l => l.Length > 0);
        else if (Option(args, "--device") != null)
            targets = new[] { Option(args, "--device") };
        else
            throw new ArgumentException("No scan target given.");

        Directory.CreateDirectory(store);
        using (var pipe = new NamedPipeServerStream("ScanWin", PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
        {
            Task.Run(async () =>
            {
                await pipe.WaitForConnectionAsync();
                using var reader = new StreamReader(pipe);
                _quitRequested = await reader.ReadLineAsync() == NamedPipeClient.QuitRequest;
            });

            int written = 0;
            foreach (string target in targets)
            {
                if (_quitRequested)
                {
                    Console.WriteLine("Stop requested: the scan ends here.");
                    break;
                }

                string address = IPAddress.TryParse(target, out _) ? target : null;
                Write(store, target, new Computer
                {
                    DiscoveryName = target,
                    ConnectedIpAddress = address,
                    Hardware = new Hardware { IpAddress = address }
                });
                written++;
                Console.WriteLine(target + ": found, not scanned");
            }

            Console.WriteLine($"{written} devices written to {store}");
        }
        return 0;
    }

    /// <summary>
    /// Every IPv4 address from first to last, both included.
    /// </summary>
    private static IEnumerable<string> Range(string first, string last)
    {
        uint start = ToNumber(IPAddress.Parse(first));
        uint end = ToNumber(IPAddress.Parse(last));
        for (ulong number = start; number <= end; number++)
        {
            byte[] bytes = BitConverter.GetBytes((uint)number);
            Array.Reverse(bytes);
            yield return new IPAddress(bytes).ToString();
        }
    }

    private static uint ToNumber(IPAddress address)
    {
        byte[] bytes = address.GetAddressBytes();
        Array.Reverse(bytes);
        return BitConverter.ToUInt32(bytes, 0);
    }

    private static void Write(string store, string name, Computer computer)
    {
        foreach (char invalid in Path.GetInvalidFileNameChars())
            name = name.Replace(invalid, '_');
        using (var stream = File.Create(Path.Combine(store, name + ".xml")))
            Serializer.Serialize(stream, computer);
    }

    private static Computer Read(string path)
    {
        using (var stream = File.OpenRead(path))
            return (Computer)Serializer.Deserialize(stream);
    }

    /// <summary>
    /// Copies the folder's device files into the store; other files are passed over.
    /// </summary>
    private static int Import(string folder, string store)
    {
        Directory.CreateDirectory(store);
        int imported = 0;
        foreach (string file in Directory.GetFiles(folder, "*.xml"))
        {
            try
            {
                Read(file);
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine("Skipped " + file + ": not a device file");
                continue;
            }

            File.Copy(file, Path.Combine(store, Path.GetFileName(file)), true);
            imported++;
            Console.WriteLine("Imported " + file);
        }

        Console.WriteLine($"{imported} devices imported into {store}");
        return 0;
    }

    /// <summary>
    /// Writes a workbook with a header row and a row per device of the store.
    /// </summary>
    private static int Export(string path, string store)
    {
        var computers = Directory.Exists(store)
            ? Directory.GetFiles(store, "*.xml").Select(Read).ToList()
            : new List<Computer>();

        using (var workbook = new XLWorkbook())
        {
            var sheet = workbook.AddWorksheet("Devices");
            string[] headers = { "Name", "Discovery Name", "IP Address", "Scanned", "User", "Domain",
                "Operating System", "Make", "Model", "Serial Number", "Virtual", "Class", "Errors" };
            for (int column = 0; column < headers.Length; column++)
                sheet.Cell(1, column + 1).Value = headers[column];

            int row = 2;
            foreach (Computer c in computers)
            {
                sheet.Cell(row, 1).InsertData(new[] { new object[] { c.NameFromWMI, c.DiscoveryName,
                    c.ConnectedIpAddress, c.HasSuccessfulScan, c.Hardware?.User, c.Hardware?.Domain,
                    c.Hardware?.OperatingSystem, c.Hardware?.Make, c.Hardware?.Model, c.Hardware?.SerialNumber,
                    c.Hardware?.IsVirtualString, c.Hardware?.Class, c.HasErrors } }, false);
                row++;
            }
            workbook.SaveAs(path);
        }

        Console.WriteLine($"{computers.Count} devices exported to {path}");
        return 0;
    }
}
