using System;
using System.Windows;
using System.Windows.Controls;
using NGApplicationManager;

namespace NGDataView
{
    public partial class DataViewScannerHeader : UserControl
    {
        public DataViewScannerHeader()
        {
            this.InitializeComponent();
        }

        public bool GetScannerConnectedStatus()
        {
            // Returns true exactly when the disconnected overlay is visible.
            return bdDisconnected.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// when Connection check delivers new connection status, change UI to visualize it
        /// if connected, disable "modified configuration" up arrow if it exists  
        /// </summary>
        /// <param name="isConnected"></param>
        public void UpdateScannerConnectionState(Boolean isConnected)
        {
            // Connecting clears the modified marker, but disconnecting leaves the marker as it
            // was.
            if (isConnected)
            {
                // Hidden keeps the overlay's layout space, so the images do not shift when the
                // state toggles.
                bdDisconnected.Visibility = Visibility.Hidden;
                bdModified.Visibility = Visibility.Collapsed;
            }
            else
                bdDisconnected.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// "Modified" Up Arrow Icon of Scanner is Visible.
        /// </summary>
        public void DisplayModifiedTag()
        {
            this.bdModified.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// "Modified" Up Arrow Icon of Scanner is Hidden.
        /// </summary>
        public void HideModifiedTag()
        {
            this.bdModified.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Check if "Modified" Up Arrow Icon is visible.
        /// </summary>
        /// <returns></returns>
        public Boolean IsConfigurationModified()
        {
            // The modified state is kept nowhere but in the marker's visibility, so showing or
            // hiding the marker is what changes this result.
            if (this.bdModified.Visibility == Visibility.Visible)
                return true;

            return false;
        }
    }
}
