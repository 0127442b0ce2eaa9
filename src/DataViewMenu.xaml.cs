/*
 * Turns menu clicks into two kinds of notification. Application-wide actions bubble up as a routed
 * event that carries a GlobalActions value, while session actions call the public events that a
 * host subscribes to. The host drives the menu the other way by setting State, IsScannerOnline and
 * the protocol list. State rebuilds which top-level items are visible, and IsScannerOnline enables
 * or disables the items that need a scanner and toggles the log busy animation. SetProtocolList
 * enables only the offered protocol items and then checks the selected one, which can change State
 * again, so whichever of these calls runs last decides an item's final visibility and enabled
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Diagnostics;
using NGSolutionGlobals;

namespace NGDataView
{
    public partial class DataViewMenu : UserControl
    {
        //state of the data view
        private GlobalEnumerations.DataViewState dataViewtate;
        //delegates for menu actions
        public delegate void RefreshDelegate();
        /// <summary>
        /// Each delegate type matches one public event below. The bool passed through
        /// PrintComModeReportDelegate is whether the DATA_USB_SNAPI item is enabled; the bool for
        /// SetLogBusyAnimationStateDelegate is true while the scanner is offline.
        /// </summary>
        public delegate void ClearLogDelegate();
        public delegate void PrintValidationReportDelegate();
        public delegate void ChangeCommunicationModeDelegate(GlobalEnumerations.ScannerCommunicationMode mode);
        public delegate void CaptureImageDelegate();
        public delegate void CaptureScanDelegate();
        public delegate void GoToImageSettingsDelegate();
        public delegate void ExitSessionDelegate();
        public delegate void FlashBeepScannerDelegate();
        public delegate void BackToScannerListDelegate();
        public delegate void PrintComModeReportDelegate(bool issnapi);
        public delegate void SetLogBusyAnimationStateDelegate(bool isBuay);

        /// <summary>
        /// Starts false until the host sets IsScannerOnline; UpdateMenuState and
        /// SetCaptureImageMenuState both read it.
        /// </summary>
        private bool isScannerOnline;

        public DataViewMenu()
        {
            InitializeComponent();
        }
        //View state 
        public GlobalEnumerations.DataViewState State
        {
            get { return dataViewtate; }
            // Every assignment, even of the current value, rebuilds visibility through
            // ToggleTopMenuItems, which collapses everything first and then shows the items for
            // the new state.
            set { dataViewtate = value; ToggleTopMenuItems(); }
        }
        public bool IsScannerOnline
        {
            get { return isScannerOnline; }
            set
            {
                isScannerOnline = value;
                // In image_settings the enabled flags are left as they are; the stored value still
                // applies later to SetCaptureImageMenuState and to the next UpdateMenuState call.
                if (State != GlobalEnumerations.DataViewState.image_settings)
                {
                    UpdateMenuState();
                }
            }
        }
        //define events
        public event RefreshDelegate Refresh;
        /// <summary>
        /// The click handlers and UpdateMenuState invoke these events directly, so a handler has to
        /// be subscribed to each event that a visible item or the IsScannerOnline setter can raise
        /// before that happens.
        /// </summary>
        public event ClearLogDelegate ClearLog;
        public event PrintValidationReportDelegate PrintValidationReport;
        public event ChangeCommunicationModeDelegate ChangeCommunicationMode;
        public event CaptureImageDelegate CaptureImage;
        public event CaptureScanDelegate CaptureScan;
        public event GoToImageSettingsDelegate GoToImageSettings;
        public event ExitSessionDelegate ExitSession;
        public event FlashBeepScannerDelegate FlashBeepScanner;
        public event BackToScannerListDelegate BacktoScannerList;
        public event PrintComModeReportDelegate PrintComModeReport;
        public event SetLogBusyAnimationStateDelegate SetDataLogAnimation;

        /// <summary>
        /// Method to raise events for corresponding menu action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniNewConfiguration_Click(object sender, RoutedEventArgs e)
        {
            // Application-level items do not use the public events; they go through
            // RaiseNGActionRoutedEvent so that an ancestor element handles the action.
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.NEW_CONFIGURATION);
        }

        private void mnOpenConfiguration_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OPEN_CONFIGURATION);
        }

        private void mnUpdate123Scan_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.UPDATE_123SCAN_FROM_FILE);
        }       

        private void mnLoadConfiguration_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.LOAD_DEVICE_CONFIGURATION);
        }

        private void mnPrintBarcodes_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.PRINT_BARCODE);
        }

        private void mnViewLocalUSBScanners_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.VIEW_USB_SCANNERS);
        }

        private void mnViewLocalRS232Scanners_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.VIEW_RS232_SCANNERS);
        }

        private void mnModifyDataRulesLibrary_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.DATA_RULES_LIBRARY);
        }

        private void mnUpdateFirmware_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.UPDATE_FIRMWARE);
        }

        private void mnHelpForThisScreen_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.CONTEXT_HELP);
        }

        private void mnQuitApplication_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.QUIT_APPLICATION);
        }

        /// <summary>
        /// Toggle the actions that need to be invoked to switch the communication protocol based on parameter
        /// </summary>
        /// <param name="protocol"></param>
        public void SetCommunicationProtocol(GlobalEnumerations.ScannerCommunicationMode protocol)
        {
            // Unchecking all four first leaves at most one protocol item checked, like a radio
            // group. A protocol that matches none of the four branches leaves every item unchecked
            // and State unchanged.
            ResetMode();
            if (protocol == GlobalEnumerations.ScannerCommunicationMode.DATA_USB_HID)
            {
                mniDataUSBHID.IsChecked = true;
                // Assigning State runs ToggleTopMenuItems, which collapses mniCapture, so
                // ToggleScanButton has to come after it for the capture item to reappear in
                // DATA_USB_SNAPI.
                State = GlobalEnumerations.DataViewState.lobby;
                ToggleScanButton(false);
            }
            else if (protocol == GlobalEnumerations.ScannerCommunicationMode.DATA_USB_OPOS)
            {
                mniDataUSBOPOS.IsChecked = true;
                State = GlobalEnumerations.DataViewState.lobby;
                ToggleScanButton(false);
            }
            else if (protocol == GlobalEnumerations.ScannerCommunicationMode.DATA_USB_SNAPI)
            {
                mniDataUSBSNAPI.IsChecked = true;
                State = GlobalEnumerations.DataViewState.lobby;
                // DATA_USB_SNAPI is the only mode that shows the capture scan item.
                ToggleScanButton(true);
            }
            else if (protocol == GlobalEnumerations.ScannerCommunicationMode.IMAGE_USB_SNAPI)
            {
                mniImageUSBSNAPI.IsChecked = true;
                // If the image settings screen is open, State is not reassigned, so
                // ToggleTopMenuItems does not run and the current layout stays; from any other
                // state the menu switches to image_view.
                if (State != GlobalEnumerations.DataViewState.image_settings)
                {
                    State = GlobalEnumerations.DataViewState.image_view;
                }
                ToggleScanButton(false);
            }
        }


        private void ToggleScanButton(bool status)
        {
            // The hidden item is also disabled, so mniCapture_Click's IsEnabled check ignores it.
            // Showing it enables it regardless of isScannerOnline; a later UpdateMenuState can
            // disable it again.
            if (!status)
            {
                mniCapture.IsEnabled = false;
                mniCapture.Visibility = Visibility.Collapsed;
            }
            else if(status == true)
            {
                mniCapture.IsEnabled = true;
                mniCapture.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// change the flash beep menu state
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetFlashBeepMenuState(bool isEnabled)
        {
            // Unlike the capture image item, this ignores whether the scanner is online.
            mniFlashBeep.IsEnabled = isEnabled;
        }

        /// <summary>
        /// change the capture image menu state
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetCaptureImageMenuState(bool isEnabled)
        {
            // Enabling depends on isScannerOnline: with isEnabled true while the scanner is
            // offline, the item keeps its current flag. Disabling is unconditional.
            // mniCaptureImage_Click disables the item before raising CaptureImage, so this is how
            // the host turns it back on after a capture.
            if (isEnabled)
            {
                if (isScannerOnline == true)
                {
                    mniCaptureImage.IsEnabled = true;
                }
            }
            else
            {
                mniCaptureImage.IsEnabled = false;
            }
        }

        /// <summary>
        /// Set the list of communication protocol
        /// </summary>
        /// <param name="protocols"></param>
        public void SetProtocolList(List<GlobalEnumerations.ScannerCommunicationMode> protocols, GlobalEnumerations.ScannerCommunicationMode selectedProtocol)
        {
            // All four are disabled first so that only the protocols in the list end up enabled.
            // An empty list leaves all four disabled, duplicates only set the same flag twice, and
            // a null list throws at protocols.Count.
            mniDataUSBSNAPI.IsEnabled = false;
            mniImageUSBSNAPI.IsEnabled = false;
            mniDataUSBHID.IsEnabled = false;
            mniDataUSBOPOS.IsEnabled = false;

            for (int i = 0; i < protocols.Count; i++)
            {
                if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.DATA_USB_SNAPI)
                {
                    mniDataUSBSNAPI.IsEnabled = true;
                }
                else if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.IMAGE_USB_SNAPI)
                {
                    mniImageUSBSNAPI.IsEnabled = true;
                }
                else if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.DATA_USB_OPOS)
                {
                    mniDataUSBOPOS.IsEnabled = true;
                }
                else if (protocols[i] == GlobalEnumerations.ScannerCommunicationMode.DATA_USB_HID)
                {
                    mniDataUSBHID.IsEnabled = true;
                }
            }
            // The selected protocol is checked even if it was not in the list, in which case its
            // item ends up checked but disabled.
            SetCommunicationProtocol(selectedProtocol);
        }

        /// <summary>
        /// uncheck all the communication mode menus
        /// </summary>
        private void ResetMode()
        {
            this.mniDataUSBHID.IsChecked = false;
            this.mniDataUSBOPOS.IsChecked = false;
            this.mniDataUSBSNAPI.IsChecked = false;
            this.mniImageUSBSNAPI.IsChecked = false;
        }

        /// <summary>
        /// Hide all the menus 
        /// </summary>
        private void HideAllMenus()
        {
            this.mniRefresh.Visibility = Visibility.Collapsed;
            this.mniClearLog.Visibility = Visibility.Collapsed;
            this.mniPrintValidationReport.Visibility = Visibility.Collapsed;
            this.mniDebugMode.Visibility = Visibility.Collapsed;
            this.mniCaptureImage.Visibility = Visibility.Collapsed;
            this.mniCapture.Visibility = Visibility.Collapsed;
            this.mniSettigns.Visibility = Visibility.Collapsed;
            this.mniExit.Visibility = Visibility.Collapsed;
            this.mniBack.Visibility = Visibility.Collapsed;
            this.mniFlashBeep.Visibility = Visibility.Collapsed;
            // Actions stays visible in every state except trouble_shoot, so it is reset to visible
            // here rather than collapsed.
            this.mniActions.Visibility = Visibility.Visible;
            this.mniPrintComModeReport.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// change the top menu items depending on the data view state
        /// </summary>
        private void ToggleTopMenuItems()
        {
            //hide all the menu first
            HideAllMenus();
            // Any other state, such as image_settings, leaves every item collapsed except Actions.
            // For example, offline shows only Refresh and Actions.
            if (dataViewtate == GlobalEnumerations.DataViewState.offline)
            {
                this.mniRefresh.Visibility = Visibility.Visible; 
            }
            else if (dataViewtate == GlobalEnumerations.DataViewState.lobby)
            {
                this.mniExit.Visibility = Visibility.Visible; 
                this.mniClearLog.Visibility = Visibility.Visible;
                this.mniPrintValidationReport.Visibility = Visibility.Visible;
                // Lobby is the only state that shows the communication mode report item;
                // image_view shows capture image and settings instead.
                this.mniPrintComModeReport.Visibility = Visibility.Visible;
                this.mniDebugMode.Visibility = Visibility.Visible;
            }
            else if (dataViewtate == GlobalEnumerations.DataViewState.image_view)
            {
                this.mniExit.Visibility = Visibility.Visible; 
                this.mniClearLog.Visibility = Visibility.Visible;
                this.mniPrintValidationReport.Visibility = Visibility.Visible;
                this.mniDebugMode.Visibility = Visibility.Visible;
                this.mniCaptureImage.Visibility = Visibility.Visible;
                this.mniSettigns.Visibility = Visibility.Visible;
            }
            else if (dataViewtate == GlobalEnumerations.DataViewState.trouble_shoot)
            {
                this.mniBack.Visibility = Visibility.Visible;
                this.mniFlashBeep.Visibility = Visibility.Visible;
                // Trouble_shoot hides even the Actions menu, leaving only Back and FlashBeep.
                this.mniActions.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// change the state of the top menu items
        /// </summary>
        private void UpdateMenuState()
        {
            // Changes only the enabled flags, not visibility, so hidden items are enabled or
            // disabled too. The busy animation is turned on while the scanner is offline and off
            // once it is online.
            if (isScannerOnline)
            {
                this.mniDebugMode.IsEnabled = true;
                this.mniSettigns.IsEnabled = true;
                this.mniCaptureImage.IsEnabled = true;
                this.mniCapture.IsEnabled = true;
                SetDataLogAnimation(false);
            }
            else
            {
                this.mniDebugMode.IsEnabled = false;
                this.mniSettigns.IsEnabled = false;
                this.mniCaptureImage.IsEnabled = false;
                this.mniCapture.IsEnabled = false;
                SetDataLogAnimation(true);
            }
        }

        /// <summary>
        /// Raise the global actions routed event
        /// </summary>
        /// <param name="globalAction"></param>
        private void RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions globalAction)
        {
            // Every application action uses the same routed event identifier, so one handler up
            // the element tree tells the actions apart by ConfigMenuAction. RaiseEvent starts the
            // routing at this control.
            NGGlobalActionsRoutedEventArgs args = new NGGlobalActionsRoutedEventArgs();
            args.ConfigMenuAction = globalAction;
            args.RoutedEvent = NGGlobalActionsRoutedEvents.NGActionRoutedEvent;
            RaiseEvent(args);
        }
       
        /// <summary>
        /// Invoke refresh delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        /// <summary>
        /// Invoke clear log delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniClearLog_Click(object sender, RoutedEventArgs e)
        {
            ClearLog();
        }
        /// <summary>
        /// Invoke print validation report
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniPrintValidationReport_Click(object sender, RoutedEventArgs e)
        {
            PrintValidationReport();
        }
        /// <summary>
        /// Invoke change communication mode 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniDataUSBHID_Click(object sender, RoutedEventArgs e)
        {
            ChangeCommunicationMode(GlobalEnumerations.ScannerCommunicationMode.DATA_USB_HID);
        }

        private void mniDataUSBOPOS_Click(object sender, RoutedEventArgs e)
        {
            ChangeCommunicationMode(GlobalEnumerations.ScannerCommunicationMode.DATA_USB_OPOS);
        }

        private void mniDataUSBSNAPI_Click(object sender, RoutedEventArgs e)
        {
            ChangeCommunicationMode(GlobalEnumerations.ScannerCommunicationMode.DATA_USB_SNAPI);
        }
        
        private void mniImageUSBSNAPI_Click(object sender, RoutedEventArgs e)
        {
            ChangeCommunicationMode(GlobalEnumerations.ScannerCommunicationMode.IMAGE_USB_SNAPI);
        }
        /// <summary>
        /// Invoke capture image delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniCaptureImage_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the item before raising CaptureImage makes repeated clicks do nothing
            // until SetCaptureImageMenuState(true) or UpdateMenuState enables it again.
            if (this.mniCaptureImage.IsEnabled)
            {
                this.mniCaptureImage.IsEnabled = false;
                CaptureImage();
            }
        }
        /// <summary>
        /// Invok capture scan delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniCapture_Click(object sender, RoutedEventArgs e)
        {
            // Clicks while the item is disabled, whether by ToggleScanButton or UpdateMenuState,
            // raise nothing.
            if (this.mniCapture.IsEnabled)
            {
                CaptureScan();
            }
        }
        /// <summary>
        /// Invoke the go to image settings delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniSettigns_Click(object sender, RoutedEventArgs e)
        {
            GoToImageSettings();
        }
        /// <summary>
        /// Invoke the exit session delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniExit_Click(object sender, RoutedEventArgs e)
        {
            ExitSession();
        }

        private void ModeSwitch_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the release as handled when the item is already checked keeps the menu item
            // from acting on it, so choosing the current mode does not raise
            // ChangeCommunicationMode again. The submenu is closed in both cases.
            if ((sender as MenuItem).IsChecked)
            {
                e.Handled = true;
            }
            this.mniDebugMode.IsSubmenuOpen = false;
        }

        private void mniFlashBeep_Click(object sender, RoutedEventArgs e)
        {
            FlashBeepScanner();
        }

        private void mniBack_Click(object sender, RoutedEventArgs e)
        {
            BacktoScannerList();
        }

        private void mniPrintComModeReport_Click(object sender, RoutedEventArgs e)
        {
            // Passes whether DATA_USB_SNAPI was in the last list given to SetProtocolList, not
            // whether it is the checked mode.
            PrintComModeReport(this.mniDataUSBSNAPI.IsEnabled);
        }

        private void mnuNewSMSPackage_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.NEW_SMSPACKAGE);
        }

        private void mnuOpenSMSPackage_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OPEN_SMSPACKAGE);
        }
        private void mniHowToVideos_Click(object sender, RoutedEventArgs e)
        {
            // Opens the page through showWebPage, which reports any failure in a message box.
            showWebPage("http://www.scannervendor.example/scannerhowtovideos");            
        }
        private void showWebPage(string URL)
        {
            try
            {
                // Hands the address to Process.Start as the file name.
                System.Diagnostics.Process.Start(URL);
            }

            catch (System.ComponentModel.Win32Exception win32Ex)
            {
                // Win32Exception is caught before the general catch. A message is shown only for
                // this one error code; a Win32Exception with any other code is caught and nothing
                // is shown.
                if (win32Ex.ErrorCode == -2147467259)
                    MessageBox.Show(win32Ex.Message);
            }

            catch (System.Exception ex)
            {
                // Any other exception from Process.Start has its message shown to the user.
                MessageBox.Show(ex.Message);
            }

        }

        private void mnUSBConnScanner_Click(object sender, RoutedEventArgs e)
        {

        }

        private void mnuOpenStatistics_Click(object sender, RoutedEventArgs e)
        {
            // The statistics items follow the same routed-event path as the other application
            // actions.
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OPEN_STATISTICS);
        }

        private void mnOpenStatsFile_Click(object sender, RoutedEventArgs e)
        {
            RaiseNGActionRoutedEvent(GlobalEnumerations.GlobalActions.OPEN_STATISTICS_FILE);
        }
    }
}
