/*
 * Turns clicks on the mode items into OnItemClick, with a ListEventArgs carrying the chosen
 * communication mode. One args object is reused and overwritten on each click, so a subscriber
 * that keeps it will later see a different mode. SetTextModePanelBehavior grows or shrinks the
 * text-mode grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using NGSolutionGlobals;

namespace NGDataView
{
    /// <summary>
    /// Interaction logic for DataViewModeSelectList.xaml
    /// </summary>
    public partial class DataViewModeSelectList : UserControl
    {
        #region Event

        public delegate void OnItemClickDelegate(object sender, ListEventArgs e);
        public event OnItemClickDelegate OnItemClick;

        #endregion

        /// <summary>
        /// Reused for every click; only CommunicationMode changes between raises.
        /// </summary>
        private ListEventArgs EventParams;

        public DataViewModeSelectList()
        {
            InitializeComponent();
            EventParams = new ListEventArgs();
        }

        #region Event Handlers

        private void modUSBHID_OnListItemClick(object sender, EventArgs e)
        {
            EventParams.CommunicationMode = NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.USBHID;
            OnItemClick(this, EventParams);
        }

        private void modUSBOPOS_OnListItemClick(object sender, EventArgs e)
        {
            EventParams.CommunicationMode = NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.USBOPOS;
            OnItemClick(this, EventParams);
        }
        
        private void modUSBSNAPI_OnListItemClick(object sender, EventArgs e)
        {
            EventParams.CommunicationMode = NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.USBSNAPI;
            OnItemClick(this, EventParams);
        }

        private void smodSNAPIImage_OnListItemClick(object sender, EventArgs e)
        {
            EventParams.CommunicationMode = NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI;
            OnItemClick(this, EventParams);
        }

        private void smodText_OnListItemClick(object sender, EventArgs e)
        {

        }

        #endregion 

        public void SetTextModePanelBehavior(bool isexpanded)
        {
            if (isexpanded)
            {
                // NaN lets the grid size to its content; the collapsed state fixes it at 72.
                grdTextModeList.Height = Double.NaN;
            }
            else
            {
                grdTextModeList.Height = 72;
            }
            
        }

    }
}
