using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

namespace NGSolutionGlobals
{
    /// <summary>
    /// The scanners and scales on line. The driver reports devices on its own threads, so every
    /// change to the collections is made on the dispatcher of the list that shows them.
    /// </summary>
    public class FindMultipleScannerData
    {
        private readonly Dispatcher dispatcher;

        public FindMultipleScannerData(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            OnlineScannerList = new ObservableCollection<ScannerEx>();
            OnlineScaleList = new ObservableCollection<RSMScale>();
            OnlineSelectedIndex = -1;
        }

        public ObservableCollection<ScannerEx> OnlineScannerList { get; private set; }
        public ObservableCollection<RSMScale> OnlineScaleList { get; private set; }
        public GlobalEnumerations.ScannerContext Context { get; set; }
        /// <summary>-1 when nothing is selected.</summary>
        public int OnlineSelectedIndex { get; set; }

        /// <summary>
        /// Adds one entry per model and serial number; the scanner's scale goes to the scale list.
        /// </summary>
        public void AddScanner(RSMScanner scanner)
        {
            dispatcher.Invoke(new Action(() =>
            {
                if (OnlineScannerList.Any(s => s.Model == scanner.Model && s.SerialNumber == scanner.SerialNumber))
                    return;
                OnlineScannerList.Add(new ScannerEx(scanner));
                if (scanner.Scale != null && !OnlineScaleList.Contains(scanner.Scale))
                    OnlineScaleList.Add(scanner.Scale);
            }));
        }

        /// <summary>
        /// Removes the entry with the scanner's model and serial number, and its scale.
        /// </summary>
        public void RemoveScanner(RSMScanner scanner)
        {
            dispatcher.Invoke(new Action(() =>
            {
                ScannerEx item = OnlineScannerList.FirstOrDefault(s => s.Model == scanner.Model && s.SerialNumber == scanner.SerialNumber);
                if (item == null)
                    return;
                OnlineScannerList.Remove(item);
                if (item.Scanner.Scale != null)
                    OnlineScaleList.Remove(item.Scanner.Scale);
                if (OnlineSelectedIndex >= OnlineScannerList.Count)
                    OnlineSelectedIndex = OnlineScannerList.Count - 1;
            }));
        }

        public void RemoveAll()
        {
            dispatcher.Invoke(new Action(() =>
            {
                OnlineScannerList.Clear();
                OnlineScaleList.Clear();
                OnlineSelectedIndex = -1;
            }));
        }
    }
}
