/*
 * Hosts the data view for one selected scanner session and switches between a text log, an image
 * log and an image settings pane. SetScanner starts a session: it binds scanDataCollection to the
 * text log and subscribes to the RSMControl barcode-data and discovery events. Each barcode event
 * is matched to the selected scanner, either directly by model and serial number or through the
 * parent chain in TempOnlineScannerList. It is then passed synchronously to the UI thread, where
 * AddScanData files it as a text row or an image and raises OnUpdateScanData. Changes to the
 * collections go through NotifyChanges, which refreshes the count labels and reports the active
 * pane's count to the host. Full logs stop listening, show a modal dialog and resume one second
 * later, and ExitSession undoes the subscriptions and clears both logs.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


#pragma warning disable 1591

namespace NGDataView
{
    /// <summary>
    /// Interaction logic for DataViewContent.xaml
    /// </summary>
    public partial class DataViewContent : UserControl
    {
        #region Private Members
        /// <summary>
        /// Text-log rows. The same instance is bound once by BindEventData and is cleared, never
        /// replaced, by SetScanner and ExitSession, so one binding serves every session. Its
        /// CollectionChanged, attached on the first Loaded, calls NotifyChanges, so every Add or
        /// Clear refreshes the barcode count.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<NGSolutionGlobals.ScanData> scanDataCollection = new System.Collections.ObjectModel.ObservableCollection<NGSolutionGlobals.ScanData>();
        /// <summary>
        /// Set on the first Loaded so that a later Loaded does not attach the collection handlers a
        /// second time, which would make NotifyChanges run twice per change.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Starts as Textlog. Writing through State also runs ToggleView, while direct reads here
        /// steer AddScanData, NotifyChanges and ClearLog to the matching pane.
        /// </summary>
        NGSolutionGlobals.GlobalEnumerations.DataViewState dataViewState = NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog;
        /// <summary>
        /// Set by SetScanner. Its Model and SerialNumber filter incoming data and discovery events,
        /// and its Scanner is passed to soft trigger, protocol reset and firmware calls, so
        /// SetScanner must run before any of those paths.
        /// </summary>
        NGSolutionGlobals.ScannerEx selectedScanner;
        /// <summary>
        /// Set by SetScannerDOM and handed to the settings pane and to the comm-mode help report in
        /// PrintComModeReport.
        /// </summary>
        NGSolutionGlobals.Scanner scannerDOM;
        /// <summary>
        /// Counts how many times RSMControl_ScannersBarcodeDataEvent is attached to
        /// ScannersBarcodeDataEvent. StartDataEventListner keeps it at one, and
        /// StopDataEventListner detaches once per count until it reaches zero.
        /// </summary>
        int dataEventCounter;
        /// <summary>
        /// Written only by SetCommunicationProtocol. GetCurrentComMode and GetMode map it to the
        /// text stored in ScanData and the label text shown.
        /// </summary>
        NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode communicationMode;
        /// <summary>
        /// Created on the first log-full dialog by InitRestartDataListnerTimer and then reused, so
        /// its Tick handler is attached only once.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timerRestartDataListnerDispatch = null;
        /// <summary>
        /// Scanners currently online, filled from outside through the setter. When it is empty,
        /// data is matched to selectedScanner only. Otherwise each entry's ParentScannerID and
        /// Scanner.Id let RSMControl_ScannersBarcodeDataEvent and CheckForParent accept data from
        /// scanners chained below the selected one.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<NGSolutionGlobals.ScannerEx> _TempOnlineScannerList = new System.Collections.ObjectModel.ObservableCollection<NGSolutionGlobals.ScannerEx>();
        public System.Collections.ObjectModel.ObservableCollection<NGSolutionGlobals.ScannerEx> TempOnlineScannerList
        {
            get { return _TempOnlineScannerList; }
            set { _TempOnlineScannerList = value; }
        }
        #endregion
        #region Public Members
        /// <summary>
        /// Empty until SetScanner stamps it with the local time as hour:minute followed by month
        /// name, day and four-digit year, and shows it in tbkTime.
        /// </summary>
        public string SessionStartTime = string.Empty;
        /// <summary>
        /// The setter always calls ToggleView, even when the value does not change, so re-assigning
        /// a state re-shows its pane and re-raises DataViewCollectionChanged. For Imagesettings it
        /// also repeats the plug-in check dialog.
        /// </summary>
        public NGSolutionGlobals.GlobalEnumerations.DataViewState State
        {
            get { return dataViewState; }
            set { dataViewState = value; ToggleView(); }
        }
        #endregion
        #region Delegates & Events
        /// <summary>
        /// Raised by ExitSession with ScannerList and the session's scanner, after the logs are
        /// cleared.
        /// </summary>
        public delegate void GoToDataViewContentScannerListDelegate(NGSolutionGlobals.GlobalEnumerations.DataViewState state, Object data);
        public event GoToDataViewContentScannerListDelegate GoToDataViewContentScannerList;

        /// <summary>
        /// Raised by ExitSettingsScreen with Imagelog so the host can match its menu to the pane
        /// now shown.
        /// </summary>
        public delegate void ToggleDataViewDelegate(NGSolutionGlobals.GlobalEnumerations.DataViewState state);
        public event ToggleDataViewDelegate ToggleDataView;

        /// <summary>
        /// Raised with true from ScannerConnected and with false from ScannerDisconnected.
        /// </summary>
        public delegate void SetMenuStateDelegate(bool isScannerConnected);
        public event SetMenuStateDelegate SetMenuState;

        /// <summary>
        /// Carries the count for the visible pane: the text row count for Textlog, or the image
        /// log's scan-attempt count for Imagelog.
        /// </summary>
        public delegate void DataViewCollectionChangedDelegate(int count);
        public event DataViewCollectionChangedDelegate DataViewCollectionChanged;

        /// <summary>
        /// Raised when the image log asks for it and when CaptureNewImage refuses a capture because
        /// the log is full, so the host can re-enable its capture control.
        /// </summary>
        public delegate void EnableSoftTriggerDelegate();
        public event EnableSoftTriggerDelegate EnableSoftTrigger;

        /// <summary>
        /// Raised by ScannerConnected with the type the reconnected scanner reports.
        /// </summary>
        public delegate void UpdateCommunicationModeDelegate(NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode mode);
        public event UpdateCommunicationModeDelegate UpdateCommunicationMode;

        /// <summary>
        /// Carries one ScanData for each text scan added and for each image placed in the image
        /// log. Images sent only to the settings pane do not raise it.
        /// </summary>
        public delegate void OnReportScanDataEvent(NGSolutionGlobals.ScanData arg);
        public event OnReportScanDataEvent OnUpdateScanData;

        /// <summary>
        /// Raised on leaving the settings pane with the header's current connected status.
        /// </summary>
        public delegate void UpdateReturnMenuStatusDelegate(bool scanner_status);
        public event UpdateReturnMenuStatusDelegate UpdateReturnMenuStatus;

        /// <summary>
        /// Raised with false at the end of ExitSession.
        /// </summary>
        public delegate void SetDVBusyAnimationStateDelegate(bool isBuay);
        public event SetDVBusyAnimationStateDelegate SetDataViewAnimation;

        /// <summary>
        /// Raised by ExitSession only when RSMControl.ResetScannerProtocol reports success for the
        /// session's scanner.
        /// </summary>
        public delegate void RemoveSelectedScannerDelegate(NGSolutionGlobals.RSMScanner scanner);
        public event RemoveSelectedScannerDelegate RemoveSelectedScanner;
        #endregion

        #region Constructor
        public DataViewContent()
        {
            // InitializeComponent has to run first, because GenerateEventHandlers attaches to
            // child controls that the XAML creates.
            InitializeComponent();
            GenerateEventHandlers();
            dataEventCounter = 0;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Attaches Loaded and the events of the child panes once, from the constructor.
        /// Collection-change handlers wait for Loaded.
        /// </summary>
        void GenerateEventHandlers()
        {
            Loaded += new RoutedEventHandler(DataViewContent_Loaded);
            ucDataViewImageLog.EnableSoftTrigger += new DataViewImageLog.EnableSoftTriggerDelegate(ucDataViewImageLog_EnableSoftTrigger);
            ucDataViewImageSettings.ExitSettings += new DataViewImageSettings.ExitSettingsDelegate(ucDataViewImageSettings_ExitSettings);
            ucDataViewImageSettings.ApplySettings += new DataViewImageSettings.ApplySettingsDelegate(ucDataViewImageSettings_ApplySettings);
            ucDataViewImageSettings.ImageSettingsSaved += new DataViewImageSettings.ImageSettingsSavedDelegate(ucDataViewImageSettings_ImageSettingsSaved);
            ucDataViewImageSettings.PrintSettings += new DataViewImageSettings.PrintSettingsDelegate(ucDataViewImageSettings_PrintSettings);
            ucDataViewImageSettings.AddImageToLog += new DataViewImageSettings.AddImageToLogDelegate(ucDataViewImageSettings_AddImageToLog);
        }
        /// <summary>
        /// Collapsed removes the panes from layout, so ToggleView can then show exactly one of
        /// them.
        /// </summary>
        void HideAllViews()
        {
            ucDataViewTextLog.Visibility = Visibility.Collapsed;
            ucDataViewImageLog.Visibility = Visibility.Collapsed;
            ucDataViewImageSettings.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Check Plugin status if firmware is unloaded
        /// </summary>
        void CheckPlugInSatus()
        {
            // The prompt appears only when the active plug-in type is Unknown while the latest
            // plug-in type is known. The modal dialog blocks the settings pane until it is closed.
            if (selectedScanner.Scanner.PlugIn.Type == NGSolutionGlobals.GlobalEnumerations.NGPluginTypes.Unknown
                && selectedScanner.Scanner.LatestPlugIn.Type != NGSolutionGlobals.GlobalEnumerations.NGPluginTypes.Unknown)
            {
                NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
                messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.FirmwareUnloaded, null);
                messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
                messageDialog.ShowDialog();
                messageDialog = null;
                return;
            }
        }
        /// <summary>
        /// Hides all three panes and then shows the one for dataViewState. Any state other than the
        /// three listed, such as ScannerList, leaves every pane hidden. The barcode count label is
        /// not touched here; SwitchToTextMode and SwitchToImageMode manage it.
        /// </summary>
        void ToggleView()
        {
            HideAllViews();
            if (dataViewState == NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog)
            {
                ucDataViewTextLog.Visibility = Visibility.Visible;
                wpSpecialCharacterDisplayOption.Visibility = Visibility.Visible;

                // Reports the text row count right away so the host shows the count for the newly
                // shown pane, without waiting for the next change.
                this.DataViewCollectionChanged(scanDataCollection.Count);

                HideImageScanCount();
            }
            else if (dataViewState == NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagelog)
            {
                ucDataViewImageLog.Visibility = Visibility.Visible;
                // Hidden rather than Collapsed keeps the option's layout space, so nearby controls
                // do not shift when the pane changes.
                wpSpecialCharacterDisplayOption.Visibility = Visibility.Hidden;

                this.DataViewCollectionChanged(ucDataViewImageLog.GetImageScanAttemptCount());

                ShowImageScanCount();
            }
            else if (dataViewState == NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagesettings)
            {
                ucDataViewImageSettings.Visibility = Visibility.Visible;
                wpSpecialCharacterDisplayOption.Visibility = Visibility.Hidden;
                // Runs after the settings pane is visible, so the firmware dialog opens over it.
                CheckPlugInSatus();
            }
        }
        /// <summary>
        /// Both labels are refreshed whatever the state. The image label shows GetImageScanCount,
        /// while the event for Imagelog carries GetImageScanAttemptCount. In Imagesettings or any
        /// other state no event is raised.
        /// </summary>
        void NotifyChanges()
        {
            tbkBarCodeCountValue.Text = scanDataCollection.Count.ToString();
            tbkImageCountValue.Text = ucDataViewImageLog.GetImageScanCount().ToString();

            if (this.State == NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog)
            {
                this.DataViewCollectionChanged(scanDataCollection.Count);
            }
            else if (this.State == NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagelog)
            {
                this.DataViewCollectionChanged(ucDataViewImageLog.GetImageScanAttemptCount());
            }
        }

        /// <summary>
        /// Show alert if Buffer size exceed
        /// </summary>
        void ShowDataLogFullError()
        {
            // Detaching first matters because ShowDialog runs a nested message loop. Scans that
            // background threads pass in with Dispatcher.Invoke would otherwise reach AddScanData
            // while the dialog is open and open further dialogs.
            StopDataEventListner();
            NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
            messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.DataBufferFull, null);
            messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
            messageDialog.ShowDialog();
            messageDialog = null;
            // Listening resumes through the timer one second after the dialog closes, not at once.
            InitRestartDataListnerTimer();
        }

        /// <summary>
        /// Show alert if Image Log size exceed
        /// </summary>
        void ShowImageLogFullError()
        {
            // Same order as the text-log case: stop, show the modal dialog, then restart after one
            // second through the timer.
            StopDataEventListner();
            NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
            messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.ImageBufferFull, null);
            messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
            messageDialog.ShowDialog();
            messageDialog = null;
            InitRestartDataListnerTimer();
        }

        void InitRestartDataListnerTimer()
        {
            // Only the first call builds the timer and attaches Tick. Later calls only Start it,
            // so one Start leads to one restart.
            if (timerRestartDataListnerDispatch == null)
            {
                timerRestartDataListnerDispatch = new System.Windows.Threading.DispatcherTimer();
                timerRestartDataListnerDispatch.Interval = TimeSpan.FromMilliseconds(1000);
                timerRestartDataListnerDispatch.Tick += new EventHandler(timerRestartDataListner_Tick);
            }
            timerRestartDataListnerDispatch.Start();
        }
        void timerRestartDataListner_Tick(object sender, EventArgs e)
        {
            // Stopping before restarting makes the timer fire once per Start. Because
            // dataEventCounter is zero after the earlier stop, StartDataEventListner just attaches
            // one handler.
            timerRestartDataListnerDispatch.Stop();
            StartDataEventListner();
        }

        /// <summary>
        /// Runs on the UI thread, reached through Dispatcher.Invoke from
        /// RSMControl_ScannersBarcodeDataEvent. Images go to the settings preview when that pane is
        /// active and otherwise to the image log with a ScanData. Text becomes a ScanData row
        /// appended to scanDataCollection. A full log shows its dialog and drops the item.
        /// </summary>
        void AddScanData(NGScannerCommunication.RSMScannerBarcodeDataArgs e)
        {
            if (e.IsImage)
            {
                // The full-log check is skipped in Imagesettings, because there the image goes to
                // the settings pane rather than to the image log.
                if (ucDataViewImageLog.IsLogFull() && dataViewState != NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagesettings)
                {
                    ShowImageLogFullError();
                    return;
                }
                // The incoming image is re-encoded as BMP into memory, and that stream feeds both
                // the displayed BitmapImage and the ScanData's ImageStream.
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(e.ImageData));
                encoder.Save(memoryStream);
                // Save leaves the position at the end, and BitmapImage reads from the current
                // position, so the stream is rewound before decoding.
                memoryStream.Seek(0, SeekOrigin.Begin);
                {

                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = memoryStream;
                    bmp.EndInit();
                    {
                        if (dataViewState == NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagesettings)
                        {
                            // In the settings pane the image is only previewed. No ScanData is
                            // built and OnUpdateScanData is not raised.
                            ucDataViewImageSettings.InsetNewImage(e.TimeStamp, bmp, e.DataTypeString, e.RawImageData, e.ImageType);
                        }
                        else
                        {
                            // The returned Guid ties the image log entry to the ScanData built
                            // next.
                            Guid imageGuid = ucDataViewImageLog.InsetNewImage(e.TimeStamp, bmp, e.DataTypeString, e.RawImageData, e.ImageType);
                            // The data type is the literal "IMAGE", and the label count comes from
                            // the length of e.DataLabelArray.
                            NGSolutionGlobals.ScanData scanData = new NGSolutionGlobals.ScanData(e.TimeStamp, "IMAGE", GetCurrentComMode(), e.DataLabelArray.Length, e.DataLabelArray);
                            // Rewound again so that readers of ImageStream start at the first
                            // byte, wherever decoding left the position.
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            scanData.ImageStream = memoryStream;
                            scanData.ImageGuid = imageGuid;
                            OnUpdateScanData(scanData);
                        }
                    }
                }
            }
            else
            {
                if (ucDataViewTextLog.IsLogFull())
                {
                    ShowDataLogFullError();
                    return;
                }
                // The mode text from GetCurrentComMode is stored with the row, so each row keeps
                // the mode that was active when it arrived.
                NGSolutionGlobals.ScanData scanData = new NGSolutionGlobals.ScanData(e.TimeStamp, e.DataTypeString, GetCurrentComMode(), e.DataLabelArray.Length, e.DataLabelArray);
                // Adding raises CollectionChanged, so NotifyChanges updates the barcode count
                // before the display mode is set.
                scanDataCollection.Add(scanData);
                // Gives the new row the checkbox's current setting, which matches what
                // chkSpecialCharacters_Click applied to the earlier rows.
                if (chkSpecialCharacters.IsChecked.Value)
                {
                    scanData.DataDisplayMode = NGSolutionGlobals.GlobalEnumerations.SpecialCharacterViewMode.ShowSpecialCharacters;
                }
                else
                {
                    scanData.DataDisplayMode = NGSolutionGlobals.GlobalEnumerations.SpecialCharacterViewMode.HideSpecialCharacters;
                }
                // Selects the newest row. The collection has just grown, so RowCount - 1 is at
                // least zero.
                ucDataViewTextLog.SelectedIndex = ucDataViewTextLog.RowCount - 1;
                ucDataViewTextLog.ScrollIntoView();
                if (OnUpdateScanData != null)
                    OnUpdateScanData(scanData);
            }
        }

        /// <summary>
        /// Get Scanner - Host Comm Mode
        /// </summary>
        /// <returns>string containning HID,OPOS, SNAPI or </returns>
        public string GetCurrentComMode()
        {
            if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Hid)
                return "HID";
            else if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Opos)
                return "OPOS";
            else if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.SnapiBc || communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.SnapiImg)
                return "SNAPI";
            else
                return string.Empty;
        }

        /// <summary>
        /// Show barcode scan count indicator
        /// </summary>
        void ShowBarCodeCount()
        {
            tbkBarCodeCountHeader.Visibility = Visibility.Visible;
            tbkBarCodeCountValue.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hide barcode scan count indicator
        /// </summary>
        void HideBarCodeCount()
        {
            tbkBarCodeCountHeader.Visibility = Visibility.Collapsed;
            tbkBarCodeCountValue.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Show image scan count indicator
        /// </summary>
        void ShowImageScanCount()
        {
            tbkImageCountHeader.Visibility = Visibility.Visible;
            tbkImageCountValue.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hide image scan count indicator
        /// </summary>
        void HideImageScanCount()
        {
            tbkImageCountHeader.Visibility = Visibility.Collapsed;
            tbkImageCountValue.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Switch to Text mode
        /// </summary>
        void SwitchToTextMode()
        {
            ucDataViewImageLog.Visibility = Visibility.Collapsed;
            ucDataViewImageSettings.Visibility = Visibility.Collapsed;
            ucDataViewTextLog.Visibility = Visibility.Visible;
            ShowBarCodeCount();
            HideImageScanCount();
        }
        /// <summary>
        /// Switch to Image mode
        /// </summary>
        void SwitchToImageMode()
        {
            ucDataViewImageLog.Visibility = Visibility.Visible;
            ucDataViewTextLog.Visibility = Visibility.Collapsed;
            ucDataViewImageSettings.UpdateScannerConnectionState(true);
            ShowImageScanCount();
            HideBarCodeCount();
        }
        /// <summary>
        /// bind scanDataColloction with ucTextLog, DataViewTextLogControl
        /// </summary>
        void BindEventData()
        {
            ucDataViewTextLog.SetBinding(scanDataCollection);
        }
        /// <summary>
        /// reset all scanner Mode info.
        /// </summary>
        void ResetMode()
        {
            tbkDataHID.Visibility = Visibility.Collapsed;
            tbkDataOpos.Visibility = Visibility.Collapsed;
            tbkDataSnapi.Visibility = Visibility.Collapsed;
            tbkImageSnapi.Visibility = Visibility.Collapsed;
        }

        void chkSpecialCharacters_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox is disabled while every existing row is rewritten to the chosen mode,
            // and enabled again afterwards.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input, (Action)(() =>
            {
                chkSpecialCharacters.IsEnabled = false;
                foreach (NGSolutionGlobals.ScanData scanData in scanDataCollection)
                {
                    if (chkSpecialCharacters.IsChecked.Value)
                    {
                        scanData.DataDisplayMode = NGSolutionGlobals.GlobalEnumerations.SpecialCharacterViewMode.ShowSpecialCharacters;
                    }
                    else
                    {
                        scanData.DataDisplayMode = NGSolutionGlobals.GlobalEnumerations.SpecialCharacterViewMode.HideSpecialCharacters;
                    }
                }
                chkSpecialCharacters.IsEnabled = true;
            }));
        }

        /// <summary>
        /// Dispatch to ADF warning help content
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnADFWarning_Click(object sender, RoutedEventArgs e)
        {
            NGHelp.NGHelpProvider.ShowADFInconsistenceWarning();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Prompts for save image if image log have unsaved files
        /// </summary>
        public bool PromptSaveData()
        {
            if (ucDataViewImageLog.FindUnsavedImages())
            {
                NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
                // Warn about the unsaved images in the log
                messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.UnSavedData, null);
                messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
                messageDialog.ShowDialog();
                if (messageDialog.ActionType == NGSolutionGlobals.GlobalEnumerations.MessageActionType.SaveImage ||
                    messageDialog.ActionType == NGSolutionGlobals.GlobalEnumerations.MessageActionType.ExportImage)
                {
                    return true;
                }
                else
                    return false;
            }
            return false;
        }
        /// <summary>
        /// Only an Apply answer, together with a present ucDataViewContent, ends the session. Both
        /// event subscriptions are dropped first so no scan or discovery arrives during teardown.
        /// The scanner is then reset and released, and the host is sent to the scanner list.
        /// selectedScanner itself stays assigned.
        /// </summary>
        public void ExitSession()
        {
            NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
            messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.Exit, null);
            messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
            messageDialog.ShowDialog();

            if (messageDialog.ActionType == NGSolutionGlobals.GlobalEnumerations.MessageActionType.Apply && this.ucDataViewContent != null)
            {
                StopDataEventListner();
                StopListner();
                NGApplicationManager.ApplicationManager.GetManager().RSMControl.DataViewSelectedScanner = null;

                // The host is asked to remove the scanner only when the protocol reset succeeds.
                // Either way the teardown continues.
                if (NGApplicationManager.ApplicationManager.GetManager().RSMControl.ResetScannerProtocol(selectedScanner.Scanner))
                {
                    RemoveSelectedScanner(selectedScanner.Scanner);
                }

                // Clearing both logs and then calling NotifyChanges leaves the counts at zero for
                // the next session.
                scanDataCollection.Clear();
                ucDataViewImageLog.ClearLog();
                NotifyChanges();
                NGApplicationManager.ApplicationManager.GetManager().ReleaseDataViewScanner();
                SetDataViewAnimation(false);
                GoToDataViewContentScannerList(NGSolutionGlobals.GlobalEnumerations.DataViewState.ScannerList, selectedScanner.Scanner);
            }
        }
        /// <summary>
        /// Asks for confirmation and clears only the log of the current state. It returns true when
        /// the log was cleared. In Imagesettings or any other state it shows no dialog and returns
        /// false.
        /// </summary>
        public bool ClearLog()
        {
            if (dataViewState == NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog)
            {
                NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
                messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.ClearTextLog, null);
                messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
                messageDialog.ShowDialog();
                if (messageDialog.ActionType == NGSolutionGlobals.GlobalEnumerations.MessageActionType.Apply)
                {
                    scanDataCollection.Clear();
                    NotifyChanges();
                    return true;
                }
            }
            else if (dataViewState == NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagelog)
            {
                NGDialogs.MessageDialog dialogMessage = new NGDialogs.MessageDialog();
                dialogMessage.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.ClearImageLog, null);
                dialogMessage.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
                dialogMessage.ShowDialog();
                if (dialogMessage.ActionType == NGSolutionGlobals.GlobalEnumerations.MessageActionType.Apply)
                {
                    ucDataViewImageLog.ClearLog();
                    NotifyChanges();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the on-screen text of the label for the current mode, keeping SnapiBc and
        /// SnapiImg apart. Any other mode gives an empty string.
        /// </summary>
        public string GetMode()
        {
            string currentMode = string.Empty;
            if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Hid)
            {
                currentMode = tbkDataHID.Text;
            }
            else if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Opos)
            {
                currentMode = tbkDataOpos.Text;
            }
            else if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.SnapiBc)
            {
                currentMode = tbkDataSnapi.Text;
            }
            else if (communicationMode == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.SnapiImg)
            {
                currentMode = tbkImageSnapi.Text;
            }
            return currentMode;
        }
        /// <summary>
        /// When the image log is full, the error path stops listening, shows the dialog and
        /// schedules a restart, and the host is told to re-enable capture. Otherwise the image log
        /// is prepared before the soft trigger, so the image that comes back through the data event
        /// has a place to go.
        /// </summary>
        public void CaptureNewImage()
        {
            if (ucDataViewImageLog.IsLogFull())
            {
                ShowImageLogFullError();
                //Re-enable capture new image button
                EnableSoftTrigger();
            }
            else
            {
                ucDataViewImageLog.CaptureNewImage();
                NGApplicationManager.ApplicationManager.GetManager().RSMControl.SoftTrigger(selectedScanner.Scanner);
            }
        }
        public void CaptureNewScan()
        {
            // Only fires the trigger. Any result comes back through ScannersBarcodeDataEvent and
            // AddScanData.
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.SoftTrigger(selectedScanner.Scanner);
        }
        public void UpdateScannerConnectionState(bool isConnected)
        {
            // Keeps the header and the settings pane in step; discovery events call this through
            // ScannerConnected and ScannerDisconnected.
            ucScannerHeader.UpdateScannerConnectionState(isConnected);
            ucDataViewImageSettings.UpdateScannerConnectionState(isConnected);
        }
        public void SetScannerDOM(NGSolutionGlobals.Scanner dom)
        {
            scannerDOM = dom;
            // Keeps the settings pane on the same scanner object as the comm-mode report.
            ucDataViewImageSettings.SetScannerDOM(scannerDOM);
        }


        /// <summary>
        /// Begins a session. DataContext drives the XAML bindings, and the time is stamped and
        /// shown. The collection is bound and then cleared, the data handler is attached exactly
        /// once, and the discovery handlers are added. StartListner adds handlers on every call, so
        /// a repeated SetScanner needs StopListner in between, as ExitSession does, to handle each
        /// discovery event once.
        /// </summary>
        public void SetScanner(NGSolutionGlobals.ScannerEx scannerObject)
        {
            this.DataContext = scannerObject;
            selectedScanner = scannerObject;

            SessionStartTime = DateTime.Now.ToString("HH:mm MMMM dd, yyyy");
            tbkTime.Text = SessionStartTime;

            BindEventData();
            scanDataCollection.Clear();
            StartDataEventListner();
            StartListner();
            ucDataViewImageSettings.SetScanner(scannerObject);
            ucDataViewImageSettings.RefreshView();
        }
        public bool SwitchHostMode(NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode mode)
        {
            // Returns true only for RSMStatus.Ok. communicationMode is not changed here;
            // SetCommunicationProtocol changes it, for example from ScannerConnected.
            NGScannerCommunication.RSMStatus status = NGApplicationManager.ApplicationManager.GetManager().RSMControl.SwitchHostMode(selectedScanner.Scanner, mode);
            if (status == NGScannerCommunication.RSMStatus.Ok)
                return true;
            else
                return false;
        }
        public void StartDataEventListner()
        {
            // Detaches any earlier subscription first, so after this method exactly one handler is
            // attached and dataEventCounter is 1. For example, a count of 1 becomes 0 and then 1
            // again.
            if (dataEventCounter > 0)
                StopDataEventListner();

            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersBarcodeDataEvent += new NGScannerCommunication.RSMScannerBarcodeEventHandler(RSMControl_ScannersBarcodeDataEvent);
            dataEventCounter++;
        }
        public void StopDataEventListner()
        {
            while (dataEventCounter > 0)
            {
                // A new delegate instance still detaches the attached one, because delegate
                // equality compares target and method. With a count of zero the loop does nothing.
                NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersBarcodeDataEvent -= new NGScannerCommunication.RSMScannerBarcodeEventHandler(RSMControl_ScannersBarcodeDataEvent);
                dataEventCounter--;
            }
        }
        public NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode GetCommunicationProtocol()
        {
            return communicationMode;
        }
        /// <summary>
        /// Records the mode and shows its one label. The three barcode modes set State to Textlog,
        /// which runs ToggleView, and then add the barcode count. SnapiImg only switches visibility
        /// to the image log. Any other value hides every label and leaves the panes unchanged.
        /// </summary>
        public void SetCommunicationProtocol(NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode protocol)
        {
            communicationMode = protocol;
            ResetMode();
            if (protocol == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Hid)
            {
                tbkDataHID.Visibility = Visibility.Visible;
                State = NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog;
                SwitchToTextMode();
            }
            else if (protocol == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Opos)
            {
                tbkDataOpos.Visibility = Visibility.Visible;
                State = NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog;
                SwitchToTextMode();
            }
            else if (protocol == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.SnapiBc)
            {
                tbkDataSnapi.Visibility = Visibility.Visible;
                State = NGSolutionGlobals.GlobalEnumerations.DataViewState.Textlog;
                SwitchToTextMode();
            }
            else if (protocol == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.SnapiImg)
            {
                tbkImageSnapi.Visibility = Visibility.Visible;
                SwitchToImageMode();
            }
        }
        public void PrintComModeReport(bool issnapi)
        {
            // Uses the SNAPI help report when issnapi is true and the HID/OPOS one otherwise. Both
            // get scannerDOM, which stays null until SetScannerDOM runs.
            NGDialogs.ConfigPopupDialog report = new NGDialogs.ConfigPopupDialog();
            report.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
            if (issnapi)
                report.SetReportDialogDisplayType(NGSolutionGlobals.GlobalEnumerations.LoadDialogType.HelpSNAPIcommMode, this.scannerDOM);
            else
                report.SetReportDialogDisplayType(NGSolutionGlobals.GlobalEnumerations.LoadDialogType.HelpHIDOPOScommMode, this.scannerDOM);
            report.ShowDialog();
            report = null;
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// The settings pane asks for one of its previews to be filed in the image log. Unlike
        /// AddScanData, the image is inserted first and then re-encoded to BMP for the ScanData.
        /// The label count is 1 with a one-element, zero-filled label array. A full log only shows
        /// the full-log dialog.
        /// </summary>
        void ucDataViewImageSettings_AddImageToLog(DateTime scannedAt, BitmapSource scannedImage, string type, object rawImage, NGSolutionGlobals.GlobalEnumerations.ImageTypes rawImageType)
        {
            if (!ucDataViewImageLog.IsLogFull())
            {
                Guid imageGuid = ucDataViewImageLog.InsetNewImage(scannedAt, scannedImage, type, rawImage, rawImageType);
                MemoryStream memoryStream = new System.IO.MemoryStream();
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(scannedImage));
                encoder.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                {

                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = memoryStream;
                    bmp.EndInit();
                    {
                        NGSolutionGlobals.ScanData scanData = new NGSolutionGlobals.ScanData(scannedAt, "IMAGE", GetCurrentComMode(), 1, new int[1]);
                        // Rewound so that readers of ImageStream start at the first byte after
                        // decoding.
                        memoryStream.Seek(0, SeekOrigin.Begin);
                        scanData.ImageStream = memoryStream;
                        scanData.ImageGuid = imageGuid;
                        OnUpdateScanData(scanData);
                    }
                }
            }
            else
            {
                ShowImageLogFullError();
            }
        }
        void ucDataViewImageSettings_PrintSettings(NGSolutionGlobals.Scanner dom)
        {
            NGDialogs.ConfigPopupDialog report = new NGDialogs.ConfigPopupDialog();
            report.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
            // Prints a full-screen report for the Scanner object that the settings pane supplies.
            report.SetReportDialogDisplayType(NGSolutionGlobals.GlobalEnumerations.LoadDialogType.FullscreenPrintScanner, dom);
            report.ShowDialog();
            report = null;
        }
        void ucDataViewImageSettings_ImageSettingsSaved()
        {
            // Saving clears the header's modified tag, which ApplySettings sets.
            ucScannerHeader.HideModifiedTag();
        }
        void ucDataViewImageSettings_ApplySettings()
        {
            ucScannerHeader.DisplayModifiedTag();
        }
        void ucDataViewImageSettings_ExitSettings()
        {
            // With unsaved modifications, leaving requires the user to choose UpdateNow. That
            // activates the new firmware and then leaves. Any other answer keeps the user in the
            // settings pane. Without modifications the config name is stored and the pane closes
            // at once.
            if (ucScannerHeader.IsConfigurationModified())
            {
                // The header's config name is stored before the dialog, so it is kept whatever the
                // user answers.
                SetConfigName();
                NGDialogs.MessageDialog messageDialog = new NGDialogs.MessageDialog();
                messageDialog.SetMessageDialogType(NGSolutionGlobals.GlobalEnumerations.MessageDialogType.FirmwareUpdateRequire, null);
                messageDialog.Owner = NGApplicationManager.ApplicationManager.GetManager().MainWindowObject as Window;
                messageDialog.ShowDialog();
                if (messageDialog.ActionType == NGSolutionGlobals.GlobalEnumerations.MessageActionType.UpdateNow)
                {
                    NGApplicationManager.ApplicationManager.GetManager().RSMControl.ActivateNewFirmware(selectedScanner.Scanner);
                    ExitSettingsScreen();
                }
            }
            else
            {
                SetConfigName();
                ExitSettingsScreen();
            }
        }
        void SetConfigName()
        {
            string configName = ucScannerHeader.tblConfigName.Text;
            NGApplicationManager.ApplicationManager.GetManager().SetConfigName(configName, selectedScanner.Scanner);
        }
        /// <summary>
        /// The State setter runs ToggleView, which shows the image log. The host is told, the
        /// settings modification flag is reset, and the visibilities are set again explicitly.
        /// Last, the header's connection status is reported so the host can set its return menu.
        /// </summary>
        void ExitSettingsScreen()
        {
            State = NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagelog;
            ToggleDataView(NGSolutionGlobals.GlobalEnumerations.DataViewState.Imagelog);
            ucDataViewImageSettings.ResetModificationsFlag();
            ucDataViewImageSettings.Visibility = Visibility.Collapsed;
            ucDataViewImageLog.Visibility = Visibility.Visible;
            UpdateReturnMenuStatus(ucScannerHeader.GetScannerConnectedStatus());
        }
        void ucDataViewImageLog_EnableSoftTrigger()
        {
            EnableSoftTrigger();
        }

        void DataViewContent_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches the collection-change handlers on the first Loaded only. isLoaded is then
            // set, so later Loaded events skip this.
            if (!isLoaded)
            {
                scanDataCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(scanDataCollection_CollectionChanged);
                ucDataViewImageLog.DataViewImageCollectionChanged += new DataViewImageLog.DataViewImageCollectionChangedDelegate(ucDataViewImageLog_DataViewImageCollectionChanged);
            }
            isLoaded = true;
        }
        void scanDataCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyChanges();
        }
        void ucDataViewImageLog_DataViewImageCollectionChanged()
        {
            NotifyChanges();
        }
        /// <summary>
        /// Lets AddScanData and its argument pass through Dispatcher.Invoke.
        /// </summary>
        delegate void OnScanDataEvent(NGScannerCommunication.RSMScannerBarcodeDataArgs e);
        /// <summary>
        /// Raised by RSMControl, possibly on a background thread. With no online list, or for a HID
        /// scanner, only data from the selected scanner's model and serial is accepted. Otherwise
        /// the first list entry that matches the sender decides the result. Data from a sender that
        /// is not in the list is dropped. Invoke waits until AddScanData finishes on the UI thread,
        /// including any modal dialog it opens.
        /// </summary>
        void RSMControl_ScannersBarcodeDataEvent(object sender, NGScannerCommunication.RSMScannerBarcodeDataArgs e)
        {
            NGSolutionGlobals.RSMScanner scanner = e.Scanner;
            if (TempOnlineScannerList.Count == 0 || scanner.ScannerType == NGSolutionGlobals.GlobalEnumerations.ScannerCommunicationMode.Hid)
            {
                if (selectedScanner.Model == e.Scanner.Model && selectedScanner.SerialNumber == e.Scanner.SerialNumber)
                {
                    //To use AddScanData() only in UI thread when bakcground thread sent data
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScanDataEvent(AddScanData), e);
                }
            }
            else
            {
                foreach (NGSolutionGlobals.ScannerEx ScannerItem in TempOnlineScannerList)
                {
                    if (e.Scanner.Model == ScannerItem.Scanner.Model && e.Scanner.SerialNumber == ScannerItem.Scanner.SerialNumber)
                    {
                        // An entry with ParentScannerID at or below zero has no parent, so its
                        // data is accepted only when it is the selected scanner itself.
                        if (ScannerItem.ParentScannerID <= 0)
                        {
                            if (selectedScanner.Model == e.Scanner.Model && selectedScanner.SerialNumber == e.Scanner.SerialNumber)
                            {
                                //To use AddScanData() only in UI thread when bakcground thread sent data
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScanDataEvent(AddScanData), e);
                            }
                            break;
                        }
                        else
                        {
                            // A chained entry is accepted when the selected scanner is one of its
                            // ancestors. For example, with selected Id 5 and an entry whose
                            // ParentScannerID is 5, CheckForParent returns true at once.
                            if (CheckForParent(selectedScanner, ScannerItem.Scanner))
                            {
                                //To use AddScanData() only in UI thread when bakcground thread sent data
                                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScanDataEvent(AddScanData), e);
                            }
                            break;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Walks up the parent links. It returns true when SelectedScannerItem's Id equals the
        /// received scanner's ParentScannerID. Otherwise it recurses on the list entry whose Id is
        /// that parent. Example: A (Id 1) is the parent of B (Id 2), which is the parent of C. For
        /// C, 1 does not equal 2, so it finds B and recurses, and 1 equals B's parent 1, giving
        /// true. An empty list or a missing parent gives false.
        /// </summary>
        private bool CheckForParent(NGSolutionGlobals.ScannerEx SelectedScannerItem, NGSolutionGlobals.RSMScanner ReceivedScannerItem)
        {
            if (TempOnlineScannerList.Count > 0)
            {
                if (SelectedScannerItem.Scanner.Id == ReceivedScannerItem.ParentScannerID)
                {
                    return true;
                }
                else
                {
                    foreach (NGSolutionGlobals.ScannerEx ScannerItem in TempOnlineScannerList)
                    {
                        if (ScannerItem.Scanner.Id == ReceivedScannerItem.ParentScannerID)
                        {
                            // Each step moves one level up the chain, so the walk ends only if the
                            // parent ids do not loop back to an earlier entry.
                            return CheckForParent(SelectedScannerItem, ScannerItem.Scanner);
                        }
                    }
                    return false;
                }

            }
            return false;
        }

        /// <summary>
        /// Adds one handler to each discovery event per call. StopListner removes one per call,
        /// matching by target and method.
        /// </summary>
        public void StartListner()
        {
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersFound += new NGScannerCommunication.RSMScannerDiscoveryEventHandler(ScannerFound);
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersLost += new NGScannerCommunication.RSMScannerDiscoveryEventHandler(ScannerLost);
        }
        public void StopListner()
        {
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersFound -= new NGScannerCommunication.RSMScannerDiscoveryEventHandler(ScannerFound);
            NGApplicationManager.ApplicationManager.GetManager().RSMControl.ScannersLost -= new NGScannerCommunication.RSMScannerDiscoveryEventHandler(ScannerLost);
        }
        /// <summary>
        /// Each found scanner that matches the selected one by model and serial is passed to
        /// ScannerConnected on the UI thread, and the call waits for it to finish. Before
        /// SetScanner, selectedScanner is null and every scanner is ignored.
        /// </summary>
        public void ScannerFound(object sender, NGScannerCommunication.RSMScannerDiscoveryArgs e)
        {
            NGSolutionGlobals.RSMScanner[] scanners = e.Scanners;
            foreach (NGSolutionGlobals.RSMScanner scanner in scanners)
            {
                if (selectedScanner != null)
                {
                    if (selectedScanner.Model == scanner.Model && selectedScanner.SerialNumber == scanner.SerialNumber)
                    {
                        //To use ScannerConnected() only in UI thread when bakcground thread sent data
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScannerConnected(ScannerConnected), scanner);
                    }
                }
            }
        }
        /// <summary>
        /// For each lost scanner that matches the selected one, ScannerDisconnected is run on the
        /// UI thread, and the call waits for it to finish.
        /// </summary>
        public void ScannerLost(object sender, NGScannerCommunication.RSMScannerDiscoveryArgs e)
        {
            NGSolutionGlobals.RSMScanner[] scanners = e.Scanners;
            foreach (NGSolutionGlobals.RSMScanner scanner in scanners)
            {
                if (selectedScanner != null)
                {
                    if (selectedScanner.Model == scanner.Model && selectedScanner.SerialNumber == scanner.SerialNumber)
                    {
                        //To use ScannerDisconnected() only in UI thread when bakcground thread sent data
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new OnScannerDisconnected(ScannerDisconnected));
                    }
                }
            }
        }
        delegate void OnScannerConnected(NGSolutionGlobals.RSMScanner scanner);
        /// <summary>
        /// Marks the scanner connected and then applies the scanner's reported type through
        /// SetCommunicationProtocol, which may switch panes. It then enables the host menus and
        /// tells the host the mode.
        /// </summary>
        void ScannerConnected(NGSolutionGlobals.RSMScanner scanner)
        {
            UpdateScannerConnectionState(true);
            SetCommunicationProtocol(scanner.ScannerType);
            SetMenuState(true);
            UpdateCommunicationMode(scanner.ScannerType);
        }
        delegate void OnScannerDisconnected();
        /// <summary>
        /// Only the connection state and the host menus change. The panes, the logs and the data
        /// subscription stay as they were.
        /// </summary>
        void ScannerDisconnected()
        {
            UpdateScannerConnectionState(false);
            SetMenuState(false);
        }
        #endregion
    }
}
