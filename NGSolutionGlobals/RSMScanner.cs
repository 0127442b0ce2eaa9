using System.ComponentModel;

namespace NGSolutionGlobals
{
    /// <summary>
    /// A device as the scanner driver reports it. The driver keeps one object per device, so a
    /// device that comes back after a host mode switch is the same object with its new mode.
    /// </summary>
    public class RSMScanner : INotifyPropertyChanged
    {
        private string configName = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        /// <summary>Zero or less for a scanner attached to the PC itself.</summary>
        public int ParentScannerID { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public GlobalEnumerations.ScannerCommunicationMode ScannerType { get; set; }
        /// <summary>The scale attached to this scanner, or null.</summary>
        public RSMScale Scale { get; set; }
        public ScannerPlugInVersion PlugIn { get; set; } = new ScannerPlugInVersion();
        public ScannerPlugInVersion LatestPlugIn { get; set; } = new ScannerPlugInVersion();

        /// <summary>
        /// The name of the configuration the scanner holds; the scanner header shows it.
        /// </summary>
        public string ConfigName
        {
            get { return configName; }
            set
            {
                configName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ConfigName"));
            }
        }
    }

    public class RSMScale
    {
        public string Model { get; set; }
        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// A scanner plug-in: its type, PluginNONE when there is none, and the file that describes it.
    /// </summary>
    public class ScannerPlugInVersion
    {
        public GlobalEnumerations.NGPluginTypes Type { get; set; }
        public string FileName { get; set; }
    }
}
