/*
 * Drives the page that shows the selected scanner's current USB host mode and lets the user switch
 * it. A click in lstModes leads to SwitchHostMode. When the switch needs the scanner to come back,
 * the control enters a busy state, locks the list and counts down 60 one-second ticks. The
 * ScannersFound and ScannersLost events are marshalled to the UI thread. When a found scanner
 * reports the requested mode, the content page opens. If the countdown ends first, the view simply
 * refreshes. SetScanner must run before SetScannerDOM, and the host must attach the events this
 * control raises, because they are invoked directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using NGSolutionGlobals;


using NGApplicationManager;
using NGDialogs;
using NGScannerCommunication;

using System.Windows.Threading;

namespace NGDataView
{
    /// <summary>
    /// Interaction logic for DataViewMode.xaml
    /// </summary>
    public partial class DataViewMode : UserControl
    {
        /// <summary>
        /// Number of one-second ticks to wait for the scanner to come back after a mode switch.
        /// </summary>
        private const int max_time_out_seconds = 60;
        
        /// <summary>
        /// Set by SetScanner and dereferenced by almost every method, so it must be set first.
        /// </summary>
        private ScannerEx selectedScanner;

        /// <summary>
        /// Set by SetScannerDOM; supplies the supported modes and the RSM2 flag.
        /// </summary>
        private Scanner scannerDOM;

        public delegate void SetModeMenuStateDelegate(bool isScannerConnected);
        public event SetModeMenuStateDelegate SetModeMenuState;

        public delegate void ShowScannerListDelegate(GlobalEnumerations.DataViewState state, object data);
        public event ShowScannerListDelegate ShowScannerList;

        public delegate void ShowDataViewContentPageDelegate(Scanner ScannerDOM, ScannerEx SelectedScannerEx, GlobalEnumerations.ScannerCommunicationMode Mode);
        public event ShowDataViewContentPageDelegate ShowDataViewContentPage;

        public delegate void SetContentPageBusyAnimationStateDelegate(bool isBuay);
        public event SetContentPageBusyAnimationStateDelegate SetWIPAnimation;

        public delegate void SetBeepButtonStateDelegate(bool state);
        public event SetBeepButtonStateDelegate SetBeepButtonState;

        public delegate void RemoveSelectedScannerDelegate(RSMScanner scanner);
        public event RemoveSelectedScannerDelegate RemoveSelectedScanner;

        GlobalEnumerations.ScannerCommunicationMode defaultCommunicationMode;
        /// <summary>
        /// The mode last picked in the list. After the scanner reconnects, UpdateScannerConfig
        /// compares it with the type the scanner reports.
        /// </summary>
        GlobalEnumerations.ScannerCommunicationMode selectedCommunicationMode;

        /// <summary>
        /// The last known connection state, which the timeout path restores to the header and the
        /// list.
        /// </summary>
        bool is_scanner_online;
        bool is_snapi_scanner;

        public DataViewMode()
        {
            InitializeComponent();
            init_count_down_timer();
            scanner_wip = false;
        }

      
        private bool IsRSMOfflineMode()
        {
            // True when the DOM is not RSM2 and the scanner is in USBHID. In that case
            // ScannerConnected does nothing, so the UI is refreshed elsewhere.
            return(!scannerDOM.IsRSM2 && selectedScanner.Scanner.ScannerType == GlobalEnumerations.ScannerCommunicationMode.USBHID ? true : false);
        }

        /// <summary>
        /// While busy, the mode list is locked, and scanner_wip tells UpdateScannerConfig that a
        /// switch is pending.
        /// </summary>
        private void ScannerWIPMode(bool isWIP)
        {
            scanner_wip = isWIP;
            lstModes.IsEnabled = !isWIP;
            SetWIPAnimation(isWIP);
        }

        #region Keep Alive Methods

        /// <summary>
        /// Busy mode is cleared first, so UpdateScannerConfig sees scanner_wip as false and does
        /// not open the content page after a timeout.
        /// </summary>
        private void timeOutMessage_Trigger() //Timer event 
        {
             ScannerWIPMode(false);
            UpdateScannerConnectionState(is_scanner_online);
            UpdateUI();
            UpdateScannerConfig();
        }

        /// <summary>
        /// True only between a switch that waits for a reconnect and either that reconnect in the
        /// right mode or the timeout.
        /// </summary>
        bool scanner_wip;
 
        DispatcherTimer countDownTimer;
        int counter;

        private void init_count_down_timer()
        {
            countDownTimer = new DispatcherTimer();
            countDownTimer.Tick += new EventHandler(countDownTimer_Tick);
            // Each tick counts down by one, so with a start value of 60 the timeout comes after
            // about a minute.
            countDownTimer.Interval = new TimeSpan(0, 0, 1);
        }

        private void StartTimer()
        {
            // Resetting on every start gives each new switch the full wait.
            counter = max_time_out_seconds;
            countDownTimer.Start();
        }

        private void StopTimer()
        {
            countDownTimer.Stop();
            counter = max_time_out_seconds;
        }

        private void countDownTimer_Tick(object sender, EventArgs e)
        {
            // Start sets the counter to 60, and the sixtieth tick brings it to 0. The timer is
            // stopped before the trigger, so the timeout fires only once.
            counter--;
            if (counter <= 0)
            {
                countDownTimer.Stop();
                timeOutMessage_Trigger();
            }
        }

        #endregion


        #region Change Scanner Mode Method


        private delegate void OnScannerConnected(RSMScanner scanner);
        private delegate void OnScannerDisconnected();

        /// <summary>
        /// The scanner argument is not used; the state is always refreshed from selectedScanner and
        /// scannerDOM.
        /// </summary>
        private void ScannerConnected(RSMScanner scanner)
        {

            if (!IsRSMOfflineMode())
            {
                is_scanner_online = true;
                UpdateScannerConnectionState(true);
                UpdateUI();
                UpdateScannerConfig();
            }
        }

        /// <summary>
        /// Only marks the UI as offline. Busy mode and the countdown keep running, so a switch that
        /// drops the scanner is still waited on.
        /// </summary>
        private void ScannerDisconnected()
        {
            is_scanner_online = false;
            UpdateScannerConnectionState(false);
        }

        private void UpdateScannerConfig()
        {
            // Reads back the type the reconnected scanner now reports.
            defaultCommunicationMode = selectedScanner.Scanner.ScannerType;
            if (scanner_wip)
            {
                // USBSNAPI and IVIZIONHIDIBMSNAPI count as a match for each other. For example,
                // asking for USBSNAPI and getting IVIZIONHIDIBMSNAPI back still opens the page.
                // Any other mismatch shows the scanner as disconnected and leaves the wait
                // running.
                if (selectedScanner.Scanner.ScannerType == selectedCommunicationMode ||
                    (selectedScanner.Scanner.ScannerType == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI &&
                    selectedCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI) ||
                    (selectedScanner.Scanner.ScannerType == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI &&
                    selectedCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI))
                {
                    OpenDataContentPage();
                }
                else
                {
                    UpdateScannerConnectionState(false);
                }
            }
        }

        private void UpdateScannerSupportModesList(List<GlobalEnumerations.ScannerCommunicationMode> protocols)
        {
            // Hides every mode, then shows each one listed in protocols. Modes that are not listed
            // stay hidden.
            lstModes.modUSBHID.Visibility = Visibility.Hidden;
            lstModes.modUSBOPOS.Visibility = Visibility.Hidden;
            lstModes.modUSBSNAPI.Visibility = Visibility.Hidden;

            lstModes.grdImage.Visibility = Visibility.Hidden;
            is_snapi_scanner = false;

            for (int i = 0; i < protocols.Count; i++)
            {
                if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.USBHID)
                {
                    lstModes.modUSBHID.Visibility = Visibility.Visible;
                }

                if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.USBOPOS)
                {
                    lstModes.modUSBOPOS.Visibility = Visibility.Visible;
                }

                if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI)
                {
                    lstModes.grdImage.Visibility = Visibility.Visible;
                    is_snapi_scanner = true;
                }

                if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI)
                {
                    lstModes.modUSBSNAPI.Visibility = Visibility.Visible;
                    is_snapi_scanner = true;
                }

            }


            // A DOM that is not RSM2 always offers OPOS, whatever protocols contains.
            if (!scannerDOM.IsRSM2)
            {
                lstModes.modUSBOPOS.Visibility = Visibility.Visible;
            }

        }

        private void UpdateUI()
        {
            UpdateScannerSupportModesList(scannerDOM.SupportedCommunicationModes);
            UpdateCommunicationProtocolUI(selectedScanner.Scanner.ScannerType);
        }

        //switch scanner mode
        private void lstModes_OnItemClick(object sender, ListEventArgs e)
        {
            // Stored before switching, so the reconnect check compares against this choice.
            selectedCommunicationMode = e.CommunicationMode;

            // There are three paths here. A different mode outside the SNAPI pair waits for a
            // reconnect. A move between the two SNAPI modes switches and opens the page at once.
            // Picking the current mode switches again only for the SNAPI modes, then opens the
            // page.
            if (selectedCommunicationMode != selectedScanner.Scanner.ScannerType)
            {
                if (!((selectedScanner.Scanner.ScannerType == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI &&
                    selectedCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI) ||
                    (selectedScanner.Scanner.ScannerType == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI &&
                    selectedCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI)))
                {
                    ScannerWIPMode(true);
                    // Forces a layout pass so the locked list is laid out before SwitchHostMode
                    // runs on this thread.
                    this.UpdateLayout();
                    StartTimer();
                    NGApplicationManager.ApplicationManager.GetManager().RSMControl.SwitchHostMode(selectedScanner.Scanner, e.CommunicationMode);
                    // The page opens later from UpdateScannerConfig, or not at all if the
                    // countdown runs out.
                    return;
                }
                else
                {
                    NGApplicationManager.ApplicationManager.GetManager().RSMControl.SwitchHostMode(selectedScanner.Scanner, e.CommunicationMode);
                }
            }
            else
            {
                if (selectedCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI || selectedCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI)
                {
                    NGApplicationManager.ApplicationManager.GetManager().RSMControl.SwitchHostMode(selectedScanner.Scanner, e.CommunicationMode);
                }
            }

            OpenDataContentPage();
        }

        private void OpenDataContentPage()
        {
            // The timer and busy state are cleared before the event is raised, so a late tick
            // cannot run the timeout path afterwards.
            StopTimer();
            ScannerWIPMode(false);
            ShowDataViewContentPage(scannerDOM, selectedScanner, selectedCommunicationMode);
        }

        private void UpdateCommunicationProtocolUI(GlobalEnumerations.ScannerCommunicationMode protocol)
        {
            // Modes not listed below leave the previous label text in place.
            defaultCommunicationMode = protocol;
            if (defaultCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.USBHID)
            {
                lblModeName.Text = "USB - HID Keyboard";
            }
            else if (defaultCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.USBOPOS)
            {
                lblModeName.Text = "USB - OPOS";
            }
            else if (defaultCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.USBSNAPI)
            {
                lblModeName.Text = "USB - SNAPI";
            }
            else if (defaultCommunicationMode == GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI)
            {
                lblModeName.Text = "USB - SNAPI Image";
            }
        }

        #endregion

        #region Listenner (NGSCC RSMControl) Methods

        public void ScannerFound(object sender, RSMScannerDiscoveryArgs e)
        {
            RSMScanner[] scanners = e.Scanners;

            foreach (RSMScanner scanner in scanners)
            {
                if (selectedScanner != null)
                {
                    // A scanner is matched by Model and SerialNumber together, and every match in
                    // the batch is handled. Dispatcher.Invoke runs the handler on the UI thread
                    // and waits for it to finish.
                    if (selectedScanner.Model == scanner.Model && selectedScanner.SerialNumber == scanner.SerialNumber)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScannerConnected(ScannerConnected), scanner);
                    }
                }
            }

        }

        public void ScannerLost(object sender, RSMScannerDiscoveryArgs e)
        {
            RSMScanner[] scanners = e.Scanners;

            foreach (RSMScanner scanner in scanners)
            {
                if (selectedScanner != null)
                {
                    if (selectedScanner.Model == scanner.Model && selectedScanner.SerialNumber == scanner.SerialNumber)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScannerDisconnected(ScannerDisconnected));
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Each call adds the handlers again; BackToScannerList removes them through StopListner.
        /// </summary>
        public void StartListner()
        {
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersFound += ScannerFound;
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersLost += ScannerLost;
        }

        public void StopListner()
        {
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersFound -= ScannerFound;
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersLost -= ScannerLost;
        }

        public void SetScanner(ScannerEx scanner)
        {
            selectedScanner = scanner;
            this.DataContext = selectedScanner;
            StartListner();
            // Assumes the scanner is online until a lost event or a failed reconnect says
            // otherwise.
            is_scanner_online = true;
            ScannerWIPMode(false);
        }

        public void SetScannerDOM(Scanner dom)
        {
            scannerDOM = dom;
            // Runs the connected path once at once so the mode list and label are filled for the
            // newly set DOM; in RSM offline mode, where that path does nothing, they are filled here.
            ScannerConnected(selectedScanner.Scanner);
            if (IsRSMOfflineMode())
                UpdateUI();
            // The beep button is enabled only for an RSM2 DOM.
            SetBeepButtonState(dom.IsRSM2);
        }

        public void UpdateScannerConnectionState(bool isConnected)
        {
            scnHeader.UpdateScannerConnectionState(isConnected);
            // The mode list and the host's mode menu follow the connection state.
            lstModes.IsEnabled = isConnected;
            SetModeMenuState(isConnected);
        }

        public void BeepScanner()
        {
            NGApplicationManager.ApplicationManager.GetManager().SetRSMScannerStateAsync(selectedScanner.Scanner, GlobalEnumerations.RSMScannerStates.BEEP);
        }

        public void BackToScannerList()
        {
            // The timer and listeners are stopped first, so no timeout or found event reaches this
            // control after it leaves. RemoveSelectedScanner is raised only when
            // ResetScannerProtocol returns true. The scanner is passed to ShowScannerList after
            // release.
            StopTimer();
            StopListner();
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.DataViewSelectedScanner = null;

            if (NGApplicationManager.ApplicationManager.GetManager().RSMControl.ResetScannerProtocol(selectedScanner.Scanner))
            {
                RemoveSelectedScanner(selectedScanner.Scanner);
            }
            NGApplicationManager.ApplicationManager.GetManager().ReleaseDataViewScanner();
            ShowScannerList(GlobalEnumerations.DataViewState.SCANNER_LIST, selectedScanner.Scanner);
        }
        
        
    }
}
