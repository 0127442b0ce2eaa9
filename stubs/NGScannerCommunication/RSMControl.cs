// Stand-in for the scanner vendor's driver and the USB scanners, which these machines don't have.
// The devices are read from ScannerStub\scanners.txt beside the program (see RSMControl.Data.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using NGSolutionGlobals;

namespace NGScannerCommunication
{
    /// <summary>
    /// The driver's entry point. Every event is raised on a thread of its own, as a driver's are.
    /// </summary>
    public partial class RSMControl
    {
        /// <summary>How long a device stays off line when it re-enumerates.</summary>
        private const int ReconnectDelay = 1500;

        public event RSMScannerDiscoveryEventHandler ScannersFound;
        public event RSMScannerDiscoveryEventHandler ScannersLost;
        public event RSMScannerBarcodeEventHandler ScannersBarcodeDataEvent;
        public event ConfigureScannersProgressChangedEventHandler ConfigureScannersProgressChanged;
        public event RSMAsyncCompletedEventHandler ConfigureScannersCompleted;
        public event GetScannersProgressChangedEventHandler GetLocalScannersProgressChanged;
        public event RSMAsyncCompletedEventHandler GetLocalScannersCompleted;

        /// <summary>The scanner the data view has open; an empty line in the trigger file triggers it.</summary>
        public RSMScanner DataViewSelectedScanner { get; set; }

        /// <summary>
        /// Reports the connected devices, then completes Ok; completes with NoDevice when there is none.
        /// </summary>
        public void GetLocalScannersAsync(object userState)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                List<RSMScanner> scanners = devices.Where(d => d.Connected).Select(d => d.Scanner).ToList();
                if (scanners.Count > 0)
                    GetLocalScannersProgressChanged?.Invoke(this, new GetScannersProgressChangedEventArgs { Scanners = scanners });
                GetLocalScannersCompleted?.Invoke(this, new RSMAsyncCompletedEventArgs
                {
                    UserState = state,
                    Status = scanners.Count > 0 ? RSMStatus.Ok : RSMStatus.NoDevice
                });
            }, userState);
        }

        /// <summary>
        /// Switches the host mode of the device that links the scanner to the PC. Between the two
        /// SNAPI modes it stays connected; any other switch makes it drop off and come back.
        /// </summary>
        public RSMStatus SwitchHostMode(RSMScanner scanner, GlobalEnumerations.ScannerCommunicationMode mode)
        {
            Device device = Find(scanner);
            if (device == null || !device.Connected)
                return RSMStatus.NoDevice;
            Device host = Host(device);
            if (host.Scanner.ScannerType == mode)
                return RSMStatus.Ok;
            if (!host.Modes.Contains(mode))
                return RSMStatus.NotSupported;
            if (host.OriginalMode == null)
                host.OriginalMode = host.Scanner.ScannerType;

            if (IsSnapi(host.Scanner.ScannerType) && IsSnapi(mode))
            {
                foreach (Device member in Family(host))
                    member.Scanner.ScannerType = mode;
            }
            else
            {
                Reconnect(host, mode);
            }
            return RSMStatus.Ok;
        }

        /// <summary>
        /// Returns the device to the mode it had before the program first switched it. True when
        /// that changed its mode: it then drops off and comes back.
        /// </summary>
        public bool ResetScannerProtocol(RSMScanner scanner)
        {
            Device device = Find(scanner);
            if (device == null)
                return false;
            Device host = Host(device);
            if (!host.Connected || host.OriginalMode == null || host.OriginalMode.Value == host.Scanner.ScannerType)
                return false;
            Reconnect(host, host.OriginalMode.Value);
            return true;
        }

        /// <summary>The device reboots: it drops off and comes back in the same mode.</summary>
        public void ActivateNewFirmware(RSMScanner scanner)
        {
            Device device = Find(scanner);
            if (device != null && device.Connected)
                Reconnect(device, null);
        }

        public void SoftTrigger(RSMScanner scanner)
        {
            Device device = Find(scanner);
            if (device != null)
                ThreadPool.QueueUserWorkItem(state => Trigger(device));
        }

        /// <summary>
        /// Loads a configuration file on the device: progress up to 100, then completed. The device
        /// keeps the file's values and takes its name as ConfigName.
        /// </summary>
        public void ConfigureScannersAsync(object userState, RSMScanner scanner, string fileName, bool isPersist)
        {
            Device device = Find(scanner);
            new Thread(() => Configure(userState, device, fileName)) { IsBackground = true }.Start();
        }

        /// <summary>The parameter values a configuration set on the device.</summary>
        public Dictionary<string, string> GetParameterValues(RSMScanner scanner)
        {
            Device device = Find(scanner);
            if (device == null)
                return new Dictionary<string, string>();
            lock (device.Values)
            {
                return new Dictionary<string, string>(device.Values);
            }
        }

        /// <summary>Beep and LED commands: written to the trace output.</summary>
        public void SetScannerState(RSMScanner scanner, GlobalEnumerations.RSMScannerStates state)
        {
            Trace.WriteLine("Scanner stand-in " + scanner.Model + " " + scanner.SerialNumber + ": " + state);
        }

        private void Configure(object userState, Device device, string fileName)
        {
            XElement root;
            try
            {
                root = XDocument.Load(fileName).Root;
                if ((string)root.Attribute("model") != device.Scanner.Model)
                    throw new InvalidDataException("The configuration is for another model.");
            }
            catch (Exception ex)
            {
                ConfigureScannersCompleted?.Invoke(this, new RSMAsyncCompletedEventArgs { UserState = userState, Error = ex, Status = RSMStatus.Error });
                return;
            }

            for (int percent = 20; percent <= 100; percent += 20)
            {
                Thread.Sleep(150);
                ConfigureScannersProgressChanged?.Invoke(this, new ConfigureScannersProgressChangedEventArgs
                {
                    UserState = userState,
                    Status = RSMStatus.Ok,
                    ProgressPercentage = percent
                });
            }
            lock (device.Values)
            {
                foreach (XElement parameter in root.Elements("parameter"))
                    device.Values[(string)parameter.Attribute("id")] = parameter.Value;
            }
            device.Scanner.ConfigName = (string)root.Attribute("name");
            ConfigureScannersCompleted?.Invoke(this, new RSMAsyncCompletedEventArgs { UserState = userState, Status = RSMStatus.Ok });
        }

        /// <summary>
        /// The device and those behind it drop off at once and come back shortly after, in the
        /// given mode (or the mode they had, when it is null).
        /// </summary>
        private void Reconnect(Device device, GlobalEnumerations.ScannerCommunicationMode? mode)
        {
            List<Device> family = Family(device);
            RSMScanner[] scanners = family.Select(d => d.Scanner).ToArray();
            foreach (Device member in family)
                member.Connected = false;
            new Thread(() =>
            {
                ScannersLost?.Invoke(this, new RSMScannerDiscoveryArgs { Scanners = scanners });
                Thread.Sleep(ReconnectDelay);
                foreach (Device member in family)
                {
                    if (mode != null)
                        member.Scanner.ScannerType = mode.Value;
                    member.Connected = true;
                }
                ScannersFound?.Invoke(this, new RSMScannerDiscoveryArgs { Scanners = scanners });
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sends the next barcode in a text mode, or the next sample image in the SNAPI image mode.
        /// In HID keyboard mode the PC sees only its host, so the data comes as the host's.
        /// A device off line or in no data mode ignores the trigger.
        /// </summary>
        private void Trigger(Device device)
        {
            if (!device.Connected)
                return;
            GlobalEnumerations.ScannerCommunicationMode mode = device.Scanner.ScannerType;
            RSMScanner sender = mode == GlobalEnumerations.ScannerCommunicationMode.USBHID ? Host(device).Scanner : device.Scanner;
            RSMScannerBarcodeDataArgs args = new RSMScannerBarcodeDataArgs { Scanner = sender, TimeStamp = DateTime.Now };
            if (mode == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI && images.Count > 0)
            {
                string file = images[Next(ref imageIndex, images.Count)];
                byte[] bytes = File.ReadAllBytes(file);
                args.IsImage = true;
                args.ImageData = new MemoryStream(bytes);
                args.RawImageData = bytes;
                args.ImageType = ImageTypeOf(file);
                args.DataTypeString = "IMAGE";
                args.DataLabelArray = new int[0];
            }
            else if ((mode == GlobalEnumerations.ScannerCommunicationMode.USBHID || mode == GlobalEnumerations.ScannerCommunicationMode.USBOPOS ||
                mode == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI) && barcodes.Count > 0)
            {
                KeyValuePair<string, int[]> barcode = barcodes[Next(ref barcodeIndex, barcodes.Count)];
                args.DataTypeString = barcode.Key;
                args.DataLabelArray = barcode.Value;
            }
            else
            {
                return;
            }
            ScannersBarcodeDataEvent?.Invoke(this, args);
        }

        private int Next(ref int index, int count)
        {
            lock (devices)
            {
                int current = index;
                index = (index + 1) % count;
                return current;
            }
        }

        private static bool IsSnapi(GlobalEnumerations.ScannerCommunicationMode mode)
        {
            return mode == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI || mode == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI;
        }

        private static GlobalEnumerations.ImageTypes ImageTypeOf(string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".bmp")
                return GlobalEnumerations.ImageTypes.IMAGE_BITMAP;
            if (extension == ".jpg" || extension == ".jpeg")
                return GlobalEnumerations.ImageTypes.IMAGE_JPEG;
            return GlobalEnumerations.ImageTypes.IMAGE_TIFF;
        }
    }
}
