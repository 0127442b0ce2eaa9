// Stand-in for the scanner vendor's driver and the USB scanners, which these machines don't have.
// Reads the stand-in scanners, barcodes and images from the ScannerStub folder beside the program,
// and watches its trigger.txt, which stands in for the trigger on a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NGSolutionGlobals;

namespace NGScannerCommunication
{
    public partial class RSMControl
    {
        private readonly List<Device> devices = new List<Device>();
        private readonly List<KeyValuePair<string, int[]>> barcodes = new List<KeyValuePair<string, int[]>>();
        private readonly List<string> images = new List<string>();
        private readonly string triggerFile;
        private int barcodeIndex;
        private int imageIndex;

        /// <summary>
        /// Reads the data files; when the folder or the device file is missing there are no devices.
        /// </summary>
        public RSMControl()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScannerStub");
            triggerFile = Path.Combine(folder, "trigger.txt");
            foreach (string[] columns in ReadLines(Path.Combine(folder, "scanners.txt")).Select(l => l.Split('|').Select(c => c.Trim()).ToArray()))
            {
                devices.Add(new Device
                {
                    Scanner = new RSMScanner
                    {
                        Id = int.Parse(columns[0]),
                        ParentScannerID = int.Parse(columns[1]),
                        Model = columns[2],
                        SerialNumber = columns[3],
                        ScannerType = ParseMode(columns[4]),
                        FirmwareVersion = columns[6],
                        ConfigName = columns[7],
                        PlugIn = PlugIn(columns[8]),
                        LatestPlugIn = PlugIn(columns[8]),
                        Scale = columns.Length > 10 && columns[9].Length > 0 ? new RSMScale { Model = columns[9], SerialNumber = columns[10] } : null
                    },
                    Modes = columns[5].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(m => ParseMode(m.Trim())).ToList()
                });
            }
            foreach (string line in ReadLines(Path.Combine(folder, "barcodes.txt")))
            {
                int bar = line.IndexOf('|');
                barcodes.Add(new KeyValuePair<string, int[]>(line.Substring(0, bar).Trim(), Unescape(line.Substring(bar + 1))));
            }
            if (Directory.Exists(folder))
            {
                string[] extensions = { ".bmp", ".jpg", ".jpeg", ".tif", ".tiff" };
                images.AddRange(Directory.GetFiles(folder).Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f));
            }
            new Thread(WatchTriggerFile) { IsBackground = true }.Start();
        }

        /// <summary>A stand-in device and the state the driver keeps for it.</summary>
        private class Device
        {
            public RSMScanner Scanner;
            /// <summary>The host modes it supports; empty for one that reaches the PC through its parent.</summary>
            public List<GlobalEnumerations.ScannerCommunicationMode> Modes;
            /// <summary>The mode it had before the program first switched it.</summary>
            public GlobalEnumerations.ScannerCommunicationMode? OriginalMode;
            public bool Connected = true;
            /// <summary>Parameter id -> value, as configurations set them.</summary>
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        }

        private Device Find(RSMScanner scanner)
        {
            return scanner == null ? null : devices.Find(d => d.Scanner.SerialNumber == scanner.SerialNumber);
        }

        /// <summary>The device that links this one to the PC: its topmost parent, or itself.</summary>
        private Device Host(Device device)
        {
            Device parent = devices.Find(d => d.Scanner.Id == device.Scanner.ParentScannerID);
            return parent == null ? device : Host(parent);
        }

        /// <summary>The device and all those that reach the PC through it; they share its host mode.</summary>
        private List<Device> Family(Device device)
        {
            List<Device> family = new List<Device> { device };
            for (int i = 0; i < family.Count; i++)
                family.AddRange(devices.Where(d => d.Scanner.ParentScannerID == family[i].Scanner.Id));
            return family;
        }

        /// <summary>
        /// Polls the trigger file's length. Each line appended to it triggers a device: the one with
        /// that serial number, or DataViewSelectedScanner for an empty line.
        /// </summary>
        private void WatchTriggerFile()
        {
            long position = File.Exists(triggerFile) ? new FileInfo(triggerFile).Length : 0;
            string pending = string.Empty;
            while (true)
            {
                Thread.Sleep(300);
                long length = File.Exists(triggerFile) ? new FileInfo(triggerFile).Length : 0;
                if (length < position)
                    position = length;
                if (length == position)
                    continue;
                try
                {
                    using (FileStream stream = new FileStream(triggerFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        byte[] bytes = new byte[length - position];
                        stream.Seek(position, SeekOrigin.Begin);
                        int read = stream.Read(bytes, 0, bytes.Length);
                        position += read;
                        pending += Encoding.ASCII.GetString(bytes, 0, read);
                    }
                }
                catch (IOException)
                {
                    // The file is still open for writing: read it at the next poll.
                    continue;
                }
                int end;
                while ((end = pending.IndexOf('\n')) >= 0)
                {
                    string line = pending.Substring(0, end).Trim();
                    pending = pending.Substring(end + 1);
                    Device device = line.Length == 0 ? Find(DataViewSelectedScanner) : devices.Find(d => d.Scanner.SerialNumber == line);
                    if (device != null)
                        Trigger(device);
                }
            }
        }

        /// <summary>The lines of a data file, without blank lines and # comments; none when it is missing.</summary>
        private static IEnumerable<string> ReadLines(string file)
        {
            if (!File.Exists(file))
                return new string[0];
            return File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"));
        }

        private static GlobalEnumerations.ScannerCommunicationMode ParseMode(string name)
        {
            return (GlobalEnumerations.ScannerCommunicationMode)Enum.Parse(typeof(GlobalEnumerations.ScannerCommunicationMode), name);
        }

        private static ScannerPlugInVersion PlugIn(string fileName)
        {
            return new ScannerPlugInVersion
            {
                Type = fileName.Length > 0 ? GlobalEnumerations.NGPluginTypes.PluginAvailable : GlobalEnumerations.NGPluginTypes.PluginNONE,
                FileName = fileName
            };
        }

        /// <summary>The character codes of barcode data written with \r, \n, \t, \\ and \xHH escapes.</summary>
        private static int[] Unescape(string text)
        {
            List<int> codes = new List<int>();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char escape = text[++i];
                    if (escape == 'r')
                        c = '\r';
                    else if (escape == 'n')
                        c = '\n';
                    else if (escape == 't')
                        c = '\t';
                    else if (escape == 'x' && i + 2 < text.Length)
                    {
                        c = (char)Convert.ToInt32(text.Substring(i + 1, 2), 16);
                        i += 2;
                    }
                    else
                        c = escape;
                }
                codes.Add(c);
            }
            return codes.ToArray();
        }
    }
}
