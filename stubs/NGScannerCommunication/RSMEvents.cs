// Stand-in for the scanner vendor's driver and the USB scanners, which these machines don't have.
// The status, the event handlers and their arguments that the program uses.
using System;
using System.Collections.Generic;
using System.IO;
using NGSolutionGlobals;

namespace NGScannerCommunication
{
    public enum RSMStatus { Ok, Success = Ok, Error, NotSupported, NoDevice }

    public delegate void RSMScannerDiscoveryEventHandler(object sender, RSMScannerDiscoveryArgs e);
    public delegate void RSMScannerBarcodeEventHandler(object sender, RSMScannerBarcodeDataArgs e);
    public delegate void ConfigureScannersProgressChangedEventHandler(object sender, ConfigureScannersProgressChangedEventArgs e);
    public delegate void GetScannersProgressChangedEventHandler(object sender, GetScannersProgressChangedEventArgs e);
    public delegate void RSMAsyncCompletedEventHandler(object sender, RSMAsyncCompletedEventArgs e);

    /// <summary>Devices that came on line or went off line.</summary>
    public class RSMScannerDiscoveryArgs : EventArgs
    {
        public RSMScanner[] Scanners { get; set; }
    }

    /// <summary>A scan: a barcode's data, or an image in the SNAPI image mode.</summary>
    public class RSMScannerBarcodeDataArgs : EventArgs
    {
        public RSMScanner Scanner { get; set; }
        public bool IsImage { get; set; }
        /// <summary>The image file's bytes.</summary>
        public Stream ImageData { get; set; }
        public byte[] RawImageData { get; set; }
        public GlobalEnumerations.ImageTypes ImageType { get; set; }
        /// <summary>The symbology, or "IMAGE".</summary>
        public string DataTypeString { get; set; }
        /// <summary>The data's character codes; empty for an image.</summary>
        public int[] DataLabelArray { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public class ConfigureScannersProgressChangedEventArgs : EventArgs
    {
        public object UserState { get; set; }
        public RSMStatus Status { get; set; }
        public int ProgressPercentage { get; set; }
    }

    /// <summary>The devices connected to the PC.</summary>
    public class GetScannersProgressChangedEventArgs : EventArgs
    {
        public List<RSMScanner> Scanners { get; set; }
    }

    public class RSMAsyncCompletedEventArgs : EventArgs
    {
        public object UserState { get; set; }
        public Exception Error { get; set; }
        public RSMStatus Status { get; set; }
    }
}
