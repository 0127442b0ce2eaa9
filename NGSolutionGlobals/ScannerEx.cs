/*
 * Wraps an RSMScanner with the busy flag, the progress and info-panel visibilities and the command
 * token that a scanner list entry binds to. Each setter stores its value and raises
 * PropertyChanged with its own name, even when the value is unchanged.
 */
using System.ComponentModel;
using System.Windows;

namespace NGSolutionGlobals
{
    /// <summary>
    /// The scanner list's item for one RSMScanner, with the state its list entry shows.
    /// </summary>
    public class ScannerEx : INotifyPropertyChanged
    {
        /// <summary>
        /// An entry starts with progress and info panel hidden and the flash-beep button shown.
        /// </summary>
        private Visibility showActionProgress = Visibility.Hidden;
        private Visibility showActionInfoPanel = Visibility.Hidden;
        private Visibility showFlashBeepButton = Visibility.Visible;
        private bool isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        public ScannerEx(RSMScanner scanner)
        {
            Scanner = scanner;
        }

        /// <summary>
        /// Builds a fresh RSMScanner holding only model and firmware, so SerialNumber stays null
        /// and ParentScannerID is 0.
        /// </summary>
        public ScannerEx(string model, string revision, string family)
            : this(new RSMScanner { Model = model, FirmwareVersion = revision })
        {
            Family = family;
        }

        public RSMScanner Scanner { get; private set; }
        public string Family { get; private set; }
        /// <summary>
        /// These read through to the wrapped scanner on each get and raise no change notification
        /// of their own.
        /// </summary>
        public string Model { get { return Scanner.Model; } }
        public string SerialNumber { get { return Scanner.SerialNumber; } }
        public int ParentScannerID { get { return Scanner.ParentScannerID; } }

        /// <summary>
        /// The token of the command under way; the driver hands it back in its events.
        /// </summary>
        public object UserState { get; set; }

        public Visibility ShowActionProgress
        {
            get { return showActionProgress; }
            set { showActionProgress = value; OnPropertyChanged("ShowActionProgress"); }
        }

        public Visibility ShowActionInfoPanel
        {
            get { return showActionInfoPanel; }
            set { showActionInfoPanel = value; OnPropertyChanged("ShowActionInfoPanel"); }
        }

        public Visibility ShowFlashBeepButton
        {
            get { return showFlashBeepButton; }
            set { showFlashBeepButton = value; OnPropertyChanged("ShowFlashBeepButton"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        private void OnPropertyChanged(string name)
        {
            // With no subscriber the new value is only stored.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
