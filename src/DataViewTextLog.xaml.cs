using System.Collections.ObjectModel;
using System.Windows.Controls;
using NGSolutionGlobals;

namespace NGDataView
{
    /// <summary>
    /// The log of scanned barcodes: one row per scan, with its time, type, communication mode,
    /// length and data. A row's data follows the scan's DataDisplayMode.
    /// </summary>
    public partial class DataViewTextLog : UserControl
    {
        /// <summary>
        /// The largest number of rows the log holds.
        /// </summary>
        const int MaxRowCount = 1000;

        public DataViewTextLog()
        {
            InitializeComponent();
        }

        public int SelectedIndex
        {
            set { lvTextLog.SelectedIndex = value; }
        }

        public int RowCount
        {
            get { return lvTextLog.Items.Count; }
        }

        /// <summary>
        /// Shows one row per item of the collection, kept up to date as it changes.
        /// </summary>
        public void SetBinding(ObservableCollection<ScanData> scanData)
        {
            lvTextLog.ItemsSource = scanData;
        }

        /// <summary>
        /// Brings the selected row into view.
        /// </summary>
        public void ScrollIntoView()
        {
            if (lvTextLog.SelectedItem != null)
                lvTextLog.ScrollIntoView(lvTextLog.SelectedItem);
        }

        public bool IsLogFull()
        {
            return RowCount >= MaxRowCount;
        }
    }
}
