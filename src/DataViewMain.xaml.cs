/*
 * Coordinates a scanner list panel, a mode panel, a content panel, a menu bar and a busy indicator
 * by subscribing to the child controls' events in the constructor. Navigation runs from the
 * scanner list to the mode panel, then to the content panel, and back to the list. Each step swaps
 * panel visibility and sets the menu bar state so the menu matches the visible panel. Scan data
 * reported by the content panel builds up in one shared ReportConfigData, which is handed to a
 * report dialog on print and cleared on return to the list or on clearing the log. Communication
 * mode changes pass through UpdateCommunicationMode, which keeps the protocols of the menu bar and
 * the content panel in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NGSolutionGlobals;
using NGApplicationManager;
using NGDialogs;
using GlobalEnumerations = NGSolutionGlobals.GlobalEnumerations;


namespace NGDataView
{
    public partial class DataViewMain : UserControl
    {
        #region Constructor & Initialization

        public DataViewMain()
        {
            InitializeComponent();
            // Subscriptions must follow InitializeComponent, because the child controls they
            // attach to are created there; the menu bar then starts in the ScannerList state.
            GenerateEventHandlers();
            ucMenuBar.State = GlobalEnumerations.DataViewState.ScannerList;
        }

        #endregion

        #region Global Variables

        Guid tabGUID = Guid.Empty;
        /// <summary>
        /// One report object serves the control's whole lifetime: scan rows are appended by
        /// ucDataViewText_ScanDataUpdated, image rows are removed by OnRemoveImageItem, and
        /// everything is cleared on return to the scanner list, so a report covers only the current
        /// scanner session.
        /// </summary>
        ReportConfigData reportData = new ReportConfigData();

        public Guid TabGUID
        {
            get { return tabGUID; }
            set { tabGUID = value; }
        }

        #endregion

        #region Methods

        public bool PromptSaveData()
        {
            return ucDataViewContent.PromptSaveData();
        }

        public void TerminateSession()
        {
            // The scanner list listener is stopped in every case, while the content listeners are
            // stopped only when the content panel is visible, that is, while a scanner session is
            // open.
            ucDataViewScannerList.StopListner();
            if (ucDataViewContent.Visibility == Visibility.Visible)
            {
                ucDataViewContent.StopDataEventListner();
                ucDataViewContent.StopListner();
            }
        }

        #endregion

        #region Events

        private void ucDataViewContent_UpdateReturnMenuStatus(Boolean is_offline)
        {
            // Only an offline report changes the menu; a false argument leaves IsScannerOnline
            // untouched, and going online is set by ucDataViewContent_SetMenuState and the
            // navigation handlers.
            if (is_offline)
            {
                ucMenuBar.IsScannerOnline = false;
            }
        }

        #region User Controls

        /// <summary>
        /// This function generate all the event handlers for the main dataview user control
        /// </summary>
        private void GenerateEventHandlers()
        {
            //Scanner List Event Handlers
            ucDataViewScannerList.ToggleMainProgressIndicator += new DataViewScannerList.ToggleMainProgressIndicatorDelegate(ucDataViewScannerList_ToggleMainProgressIndicator);
            ucDataViewScannerList.GoToDataViewContentText += new DataViewScannerList.GoToDataViewContentTextDelegate(ucDataViewScannerList_GoToDataViewContentText);
            ucDataViewScannerList.UpdateCommunicationMode += ucDataViewContent_UpdateCommunicationMode;

            //Content Event Handlers
            ucDataViewContent.GoToDataViewContentScannerList += new DataViewContent.GoToDataViewContentScannerListDelegate(ucDataViewContent_GoToDataViewContentScannerList);
            // The mode panel's ShowScannerList reuses the content panel's return handler, so
            // leaving from either panel resets the same visibility, menu state and report data.
            ucDataViewMode.ShowScannerList += new DataViewMode.ShowScannerListDelegate(ucDataViewContent_GoToDataViewContentScannerList);
            ucDataViewContent.DataViewCollectionChanged += new DataViewContent.DataViewCollectionChangedDelegate(ucDataViewContent_DataViewCollectionChanged);
            ucDataViewContent.EnableSoftTrigger += new DataViewContent.EnableSoftTriggerDelegate(ucDataViewContent_EnableSoftTrigger);
            ucDataViewContent.UpdateCommunicationMode += ucDataViewContent_UpdateCommunicationMode;
            ucDataViewContent.ToggleDataView += new DataViewContent.ToggleDataViewDelegate(ucDataViewContent_ToggleDataView);
            ucDataViewContent.SetMenuState += ucDataViewContent_SetMenuState;

            //DataviewMode Eventhandlers
            ucDataViewMode.SetModeMenuState += ucDataViewMode_SetMenuState;
            ucDataViewMode.ShowDataViewContentPage += new DataViewMode.ShowDataViewContentPageDelegate(ucDataViewMode_LoadContentPage);
            // Busy requests from the mode panel, the content panel, the menu bar and the scanner
            // list all drive the single busy indicator, so whichever source raises last decides
            // whether it animates.
            ucDataViewMode.SetWIPAnimation += new DataViewMode.SetContentPageBusyAnimationStateDelegate(ucDataViewScannerList_ToggleMainProgressIndicator);
            ucDataViewMode.SetBeepButtonState += ucDataViewMode_BeepButtonState;

            ucDataViewContent.UpdateReturnMenuStatus += ucDataViewContent_UpdateReturnMenuStatus;
            ucDataViewContent.SetDataViewAnimation += new DataViewContent.SetDVBusyAnimationStateDelegate(ucDataViewScannerList_ToggleMainProgressIndicator);
            // Removal requests from both the mode panel and the content panel are applied to the
            // scanner list.
            ucDataViewMode.RemoveSelectedScanner += new DataViewMode.RemoveSelectedScannerDelegate(RemoveScannerItem);
            ucDataViewContent.RemoveSelectedScanner += new DataViewContent.RemoveSelectedScannerDelegate(RemoveScannerItem);
            ucDataViewScannerList.UpdateOnlineScannerList += new DataViewScannerList.UpdateOnlineScannerListDelegate(ucDataViewScannerList_UpdateOnlineScannerList);
 
            //ADS:276 dataview image performance fix.
            ucDataViewContent.ucDataViewImageLog.DataViewImageRemoveImage += new DataViewImageLog.DataViewImageRemoveImageDelegate(OnRemoveImageItem);
            //ADS:276 dataview image performance fix.

            //DataView Menu Event Handlers 
            ucMenuBar.Refresh += new DataViewMenu.RefreshDelegate(ucMenuBar_Refresh);
            ucMenuBar.ClearLog += new DataViewMenu.ClearLogDelegate(ucMenuBar_ClearLog);
            ucMenuBar.PrintValidationReport += new DataViewMenu.PrintValidationReportDelegate(ucMenuBar_PrintValidationReport);
            ucMenuBar.ChangeCommunicationMode += new DataViewMenu.ChangeCommunicationModeDelegate(ucMenuBar_ChangeCommunicationMode);
            ucMenuBar.CaptureImage += new DataViewMenu.CaptureImageDelegate(ucMenuBar_CaptureImage);
            ucMenuBar.CaptureScan += new DataViewMenu.CaptureScanDelegate(ucMenuBar_CaptureScan);
            ucMenuBar.GoToImageSettings += new DataViewMenu.GoToImageSettingsDelegate(ucMenuBar_GoToImageSettings);
            ucMenuBar.ExitSession += new DataViewMenu.ExitSessionDelegate(ucMenuBar_ExitSession);
            ucMenuBar.FlashBeepScanner += new DataViewMenu.FlashBeepScannerDelegate(ucMenuBar_FlashBeep);
            ucMenuBar.BacktoScannerList += new DataViewMenu.BackToScannerListDelegate(ucMenuBar_Back);
            ucMenuBar.PrintComModeReport += ucMenuBar_ComModeReport;
            ucMenuBar.SetDataLogAnimation += new DataViewMenu.SetLogBusyAnimationStateDelegate(ucDataViewScannerList_ToggleMainProgressIndicator);
            // This subscription is what fills reportData with scan rows for the validation report.
            ucDataViewContent.OnUpdateScanData += new DataViewContent.OnReportScanDataEvent(ucDataViewText_ScanDataUpdated);

        }

        private void ucDataViewScannerList_UpdateOnlineScannerList(System.Collections.ObjectModel.ObservableCollection<ScannerEx> scannerList)
        {
            // Replaces the content panel's TempOnlineScannerList with the collection just received
            // from the scanner list.
            ucDataViewContent.TempOnlineScannerList = scannerList;
        }

        private void RemoveScannerItem(RSMScanner scanner)
        {
            ucDataViewScannerList.RemoveScannerItem(scanner);
        }
       
            
        /// <summary>
        /// Updates the scan data to ReportConfig 
        /// </summary>
        /// <param name="data"></param>

        private void ucDataViewText_ScanDataUpdated(ScanData data)
        {
            // Each report event adds one row, with no duplicate check.
            DataViewInfo scanItem = new DataViewInfo();
            scanItem.ItemTime = data.TimeStamp;
            scanItem.ImageGuid = data.ImageGuid;
            scanItem.ItemTypeDesc = data.BarCodeType;
            // String == is an ordinal, case-sensitive comparison: a BarCodeType of "IMAGE" gives
            // ItemType 1, while "image" or any barcode type name gives 0.
            scanItem.ItemType = (data.BarCodeType == "IMAGE") ? 1 : 0;
            scanItem.ItemLength = data.BarCodeLength;
            scanItem.SanDataOutput = data.BarCodeText;
            scanItem.RawData = data.GetRawData();
            scanItem.ImageData = data.ImageStream;
            scanItem.ItemMode = data.BarCodeComMode;
            reportData.DataViewScanItem.Add(scanItem);
        }

        //ADS:276 dataview image performance fix.
        private void OnRemoveImageItem(Guid imageGuid)
        {
            // Keeps the report in step when the image log drops an image, matched by that image's
            // Guid.
            reportData.DeleteImageItem(imageGuid);
        }

        private void ucDataViewContent_UpdateCommunicationMode(GlobalEnumerations.ScannerCommunicationMode mode)
        {
            // Mode change events from both the scanner list and the content panel end up here.
            UpdateCommunicationMode(mode);
        }

        private void ucDataViewContent_ToggleDataView(GlobalEnumerations.DataViewState state)
        {
            this.ucMenuBar.State = state;
        }

        private void ucDataViewContent_SetMenuState(Boolean isScannerConnected)
        {
            this.ucMenuBar.IsScannerOnline = isScannerConnected;
        }

        private void ucDataViewMode_SetMenuState(Boolean isScannerConnected)
        {
            ucMenuBar.SetFlashBeepMenuState(isScannerConnected);
        }

        private void ucDataViewContent_EnableSoftTrigger()
        {
            ucMenuBar.SetCaptureImageMenuState(true);
        }

        private void ucDataViewScannerList_ToggleMainProgressIndicator(bool isBusy)
        {
            // There is no counting of requests, so a false from any source stops the animation
            // even if another source is still busy.
            if (isBusy)  
                ucBusyIndicator.StartAnimation();
            else
                ucBusyIndicator.StopAnimation();
        }

        private void ucDataViewContent_GoToDataViewContentScannerList(GlobalEnumerations.DataViewState state, object data)
        {
            // The menu state is set first, then the panels are swapped and layout is forced so the
            // list draws at once, and last the report is emptied so the next scanner's report
            // starts without the previous scans.
            ucMenuBar.State = state;

            ucDataViewMode.Visibility = Visibility.Hidden;
            ucDataViewScannerList.Visibility = Visibility.Visible;
            ucDataViewContent.Visibility = Visibility.Hidden;
            UpdateLayout();
            ucDataViewScannerList.UpdateLayout();
            this.InvalidateArrange();
            reportData.ClearAll();
        }

        private void ucDataViewContent_DataViewCollectionChanged(int count)
        {
            // A count below 1 disables Clear Log; for example, 0 disables it and 3 enables it.
            if (count < 1)
            {
                ucMenuBar.mniClearLog.IsEnabled = false;
            }
            else
            {
                ucMenuBar.mniClearLog.IsEnabled = true;
            }
        }

        private void ucDataViewMode_BeepButtonState(Boolean state)
        {
            ucMenuBar.mniFlashBeep.Visibility = state ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ucDataViewMode_LoadContentPage(Scanner ScannerDOM, ScannerEx SelectedScannerEx, GlobalEnumerations.ScannerCommunicationMode Mode)
        {
            ucDataViewMode.Visibility = Visibility.Hidden;
            // The scanner is marked online in both the menu and the content panel before the
            // content panel is shown and given its scanner, DOM and protocol.
            ucMenuBar.IsScannerOnline = true;
            ucDataViewContent.UpdateScannerConnectionState(true);

            ucBusyIndicator.Visibility = Visibility.Hidden;
            
            ucDataViewContent.Visibility = Visibility.Visible;
            ucDataViewContent.SetScanner(SelectedScannerEx);
            ucDataViewContent.SetScannerDOM(ScannerDOM);
            ucDataViewContent.SetCommunicationProtocol(Mode);
            // The menu's protocol list is built from the modes the scanner DOM supports, with Mode
            // selected.
            ucMenuBar.SetProtocolList(ScannerDOM.SupportedCommunicationModes, Mode);

            // SPP, HID and SSI open the text view; Snapi opens the image view and also resets the
            // image log and zoom so images from an earlier session do not stay on screen; any
            // other mode leaves the content state unchanged.
            switch (Mode)
            {
                case GlobalEnumerations.ScannerCommunicationMode.SPP:
                case GlobalEnumerations.ScannerCommunicationMode.HID:
                case GlobalEnumerations.ScannerCommunicationMode.SSI:
                    ucDataViewContent.State = GlobalEnumerations.DataViewState.TEXT;
                    break;
                case GlobalEnumerations.ScannerCommunicationMode.Snapi:
                    ucDataViewContent.State = GlobalEnumerations.DataViewState.IMAGE;
                    ucDataViewContent.ucDataViewImageLog.ResetImageLog();
                    ucDataViewContent.ucDataViewImageSettings.ResetZoomImage();
                    break;
            }

            // 1821403: Capturing the SerialNo, DeviceType and the Mode info in ReportData
            reportData.DataViewScannerObj = SelectedScannerEx; 
        }

        private void ucDataViewScannerList_GoToDataViewContentText(GlobalEnumerations.DataViewState state, object data, Scanner dom)
        {
            // The menu goes to MODE whatever state is passed in; data is cast with as, so anything
            // other than a ScannerEx reaches SetScanner as null.
            ucMenuBar.State = GlobalEnumerations.DataViewState.MODE;
            ucMenuBar.IsScannerOnline = true;
            ucBusyIndicator.Visibility = Visibility.Hidden;
            ucDataViewScannerList.Visibility = Visibility.Hidden;
            ucDataViewMode.Visibility = Visibility.Visible;
            ucDataViewMode.SetScanner(data as ScannerEx);
            ucDataViewMode.SetScannerDOM(dom);
        }

        #endregion

        #region Toolbar Menu

        /// <summary>
        /// Triggers a wait dialog after executing which GetLocalScanner
        /// </summary>
        void ucMenuBar_Refresh()
        {
            ucDataViewScannerList.GetLocalScanner_ActivateWaitDialog();
        }

        void ucMenuBar_ClearLog()
        {
            if (ucDataViewContent != null)
            {
                // Report rows are cleared only when the content panel's ClearLog returns true; the
                // TEXT state clears scan rows, while any other state, including PROPERTIES, clears
                // image rows.
                if (ucDataViewContent.ClearLog())
                {
                   if (ucDataViewContent.State == GlobalEnumerations.DataViewState.TEXT)
                   {
                     reportData.ClearScanItems();
                   }
                   else
                   {
                     reportData.ClearImageScanItems();
                   }
                }
            }
        }

        void ucMenuBar_PrintValidationReport()
        {
            // Session start, mode and the special-character choice are copied from the content
            // panel on every print, so the report reflects the panel's settings at print time.
            reportData.SessionStart = ucDataViewContent.SessionStartTime;
            reportData.Mode = ucDataViewContent.GetMode();
            
            if (ucDataViewContent.chkSpecialCharacters.IsChecked.Value)
            {
                 reportData.DisplaySpecialChars = true;
            }
            else
            {
                 reportData.DisplaySpecialChars = false;
            }

            // The IMAGE state gives an image report; TEXT, PROPERTIES or any other state gives a
            // text report.
            if (ucDataViewContent.State == GlobalEnumerations.DataViewState.IMAGE)
            {
                reportData.ReportType = GlobalEnumerations.DataViewReportTypes.IMAGE;
            }
            else
            {
                reportData.ReportType = GlobalEnumerations.DataViewReportTypes.TEXT;
            }

            // TotalScans counts ReportScanItem, the items of ReportType, so it is set after the type.
            reportData.TotalScans = reportData.ReportScanItem.Count;

            ConfigPopupDialog popup = new ConfigPopupDialog();
            // Setting Owner keeps the modal dialog above the main window; ShowDialog blocks until
            // the dialog is closed.
            popup.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            popup.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.DataViewReportConfiguration, reportData);
            popup.ShowDialog();
           popup = null;
        }

        /// <summary>
        /// Switches the scanner to the given host mode and updates the view state
        /// </summary>
        /// <param name="mode">communication mode</param>
        void ucMenuBar_ChangeCommunicationMode(GlobalEnumerations.ScannerCommunicationMode mode)
        {
            // When the switch fails, the menu is set back to the protocol the content panel still
            // holds, so the menu never shows a mode that was not applied; unlike loading the
            // content page, a successful switch to Snapi does not reset the image log.
            if (ucDataViewContent.SwitchHostMode(mode))
            {
                UpdateCommunicationMode(mode);
                switch (mode)
                {
                    case GlobalEnumerations.ScannerCommunicationMode.SPP:
                    case GlobalEnumerations.ScannerCommunicationMode.HID:
                    case GlobalEnumerations.ScannerCommunicationMode.SSI:                     
                        ucDataViewContent.State = GlobalEnumerations.DataViewState.TEXT;
                        break;
                    case GlobalEnumerations.ScannerCommunicationMode.Snapi:
                        ucDataViewContent.State = GlobalEnumerations.DataViewState.IMAGE;
                        break;
                }
            }
            else
            {
                ucMenuBar.SetCommunicationProtocol(ucDataViewContent.GetCommunicationProtocol());
            }
        }

        void UpdateCommunicationMode(GlobalEnumerations.ScannerCommunicationMode newMode)
        {
            // The old mode must be read before SetCommunicationProtocol runs below; otherwise old
            // and new would always match and the scanner would never be marked offline.
            GlobalEnumerations.ScannerCommunicationMode oldMode = ucDataViewContent.GetCommunicationProtocol();
            //Except SSI-Snapi and Snapi-SSI mode switching, IsScannerOnline status should become false. and no need to reactive.
            if (!(oldMode == GlobalEnumerations.ScannerCommunicationMode.SSI && newMode == GlobalEnumerations.ScannerCommunicationMode.Snapi)
                && !(oldMode == GlobalEnumerations.ScannerCommunicationMode.Snapi && newMode == GlobalEnumerations.ScannerCommunicationMode.SSI))
            {
                // Example: SPP to HID sets the menu offline, SSI to Snapi or Snapi to SSI keeps it
                // online, and HID to HID changes nothing.
                if (oldMode != newMode)
                {
                    ucMenuBar.IsScannerOnline = false;
                }
            }
            ucMenuBar.SetCommunicationProtocol(newMode);
            ucDataViewContent.SetCommunicationProtocol(newMode);
        }

        private void ShowImageBaseLineMessage()
        {
            MessageDialog msgDialog = new MessageDialog();
            // Shows a modal message of the ImageSettingBaseLine type, passing null as the second
            // argument.
            msgDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ImageSettingBaseLine, null);
            msgDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            msgDialog.ShowDialog();
        }


        void ucMenuBar_GoToImageSettings()
        {
            // Both the content panel and the menu switch to PROPERTIES before the modal message
            // opens, so the settings page is already showing behind it.
            ucDataViewContent.State =GlobalEnumerations.DataViewState.PROPERTIES;
            ucMenuBar.State = GlobalEnumerations.DataViewState.PROPERTIES;         

                ShowImageBaseLineMessage();
           
        }
        
        
        void ucMenuBar_ExitSession()
        {
            ucDataViewContent.ExitSession();
        }

        void ucMenuBar_CaptureImage()
        {
            ucDataViewContent.CaptureNewImage();
        }

        void ucMenuBar_CaptureScan()
        {
            ucDataViewContent.CaptureNewScan();
        }

        void ucMenuBar_FlashBeep()
        {
            // The beep is sent through the mode panel even while the content panel is the one
            // shown.
            ucDataViewMode.BeepScanner();
        }

        void ucMenuBar_Back()
        {
            ucDataViewMode.BackToScannerList();
            // The busy indicator is stopped after navigating back, so an animation started during
            // the session is not left running on the scanner list.
            ucDataViewScannerList_ToggleMainProgressIndicator(false);
        }


        void ucMenuBar_ComModeReport(bool issnapi)
        {
            // The issnapi flag is passed through unchanged to the content panel, which produces
            // the report.
            ucDataViewContent.PrintComModeReport(issnapi);
        }

        #endregion

        #endregion
    }
}
