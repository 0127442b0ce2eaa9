/*
 * Lets the user tune a scanner's imaging parameters, capture test images with a soft trigger, and
 * keep a browsable list of captured images, each paired with a clone of the configuration it was
 * captured under. Parameter edits arrive as routed events and are written into the working
 * scannerDOM, which the menus can save to a PC file, send to the scanner, or both. Sending to the
 * scanner writes a configuration file and starts an asynchronous configure request tagged with a
 * fresh Guid. Its progress and completion events are marshalled to the UI thread into
 * UpdateStatus, which re-enables the controls and then either raises ImageSettingsSaved or, in
 * test mode, captures a new image. The host must call SetScanner and SetScannerDOM before
 * capturing or loading; imageSettings and imageSettingsIndex hold the browsing state that most
 * methods read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using NGScannerCommunication;
using NGSolutionGlobals;
using NGDialogs;
using NGHelp;
using NGCompositeControls;
using NGApplicationManager;

namespace NGDataView
{
    public partial class DataViewImageSettings : UserControl
    {
        #region Callback Functions

        /// <summary>
        /// Notifications raised to the host. ExitSettings comes from the Back menu, ApplySettings
        /// before a load while edits are pending, ImageSettingsSaved after a completed save,
        /// PrintSettings with the working scannerDOM, and AddImageToLog with the stored entry at
        /// the current index.
        /// </summary>
        public delegate void ExitSettingsDelegate();
        public delegate void ApplySettingsDelegate();
        public delegate void ImageSettingsSavedDelegate();
        public delegate void PrintSettingsDelegate(Scanner dom);
        /// <summary>
        /// The arguments mirror an ImageSettings entry; btnAddToCollection_Click passes an empty
        /// string as type.
        /// </summary>
        public delegate void AddImageToLogDelegate(DateTime scannedAt,
                                                   BitmapSource scannedImage,
                                                   String type,
                                                   Object rawImage,
                                                   GlobalEnumerations.ImageTypes rawImageType);

        //-----------------------------------------------------------------------
        private ExitSettingsDelegate       exitSettingsDelegate = null;
        /// <summary>
        /// Backing fields for the events below. The explicit accessors combine handlers into these
        /// fields, so the class can invoke the multicast delegates itself.
        /// </summary>
        private ApplySettingsDelegate      applySettingsDelegate = null;
        private ImageSettingsSavedDelegate imageSettingsSavedDelegate = null;
        private PrintSettingsDelegate      printSettingsDelegate = null;
        private AddImageToLogDelegate      addImageToLogDelegate = null;
        //-----------------------------------------------------------------------
        public event ExitSettingsDelegate ExitSettings
        {
            // Adding combines the handler into the field; when several are subscribed, each runs
            // in the order it was added.
            add
            {
                exitSettingsDelegate += value;
            }
            remove
            {
                exitSettingsDelegate -= value;
            }
        }

        //-----------------------------------------------------------------------
        public event ApplySettingsDelegate ApplySettings
        {
            add
            {
                applySettingsDelegate += value;
            }
            remove
            {
                applySettingsDelegate -= value;
            }
        }

        //-----------------------------------------------------------------------
        public event ImageSettingsSavedDelegate ImageSettingsSaved
        {
            add
            {
                imageSettingsSavedDelegate += value;
            }
            remove
            {
                imageSettingsSavedDelegate -= value;
            }
        }

        //-----------------------------------------------------------------------
        public event PrintSettingsDelegate PrintSettings
        {
            add
            {
                printSettingsDelegate += value;
            }
            remove
            {
                printSettingsDelegate -= value;
            }
        }

        //-----------------------------------------------------------------------
        public event AddImageToLogDelegate AddImageToLog
        {
            add
            {
                addImageToLogDelegate += value;
            }
            remove
            {
                addImageToLogDelegate -= value;
            }
        }
        #endregion 

        #region Private Variables

        /// <summary>
        /// Position of the entry shown in the preview, or -1 while imageSettings is empty. The
        /// counter shows it as index+1 over the count.
        /// </summary>
        private int imageSettingsIndex = -1;
        /// <summary>
        /// Set only by UpdateScannerConnectionState. EnablePreviewButtons and the Use This
        /// Configuration button depend on it.
        /// </summary>
        private bool isScannerOnline = false;
        /// <summary>
        /// Set by every parameter change event and cleared by RefreshView and
        /// ResetModificationsFlag. While it is true, loads and failed loads call ApplySettings
        /// first.
        /// </summary>
        private bool isEdited = false;
        /// <summary>
        /// True while a configuration is sent without persisting it. When that load completes,
        /// UpdateStatus clears the flag and captures a new image instead of raising
        /// ImageSettingsSaved.
        /// </summary>
        private bool isTesting = false;
        /// <summary>
        /// Size of the bitmap last opened in the zoom pane, truncated to whole device-independent
        /// units; btnActual_Click restores it.
        /// </summary>
        private int iActualHeight = 0;
        private int iActualWidth = 0;
        /// <summary>
        /// Suggested file name without extension, built by SaveConfiguration for the save dialog.
        /// </summary>
        private string configurationFileName = string.Empty;
        /// <summary>
        /// Working configuration that parameter edits are written into. UpdateUIElements replaces
        /// it with a clone of the entry being browsed.
        /// </summary>
        private Scanner scannerDOM = null;
        private Scanner scannerDOMAtStartUp = null;
        /// <summary>
        /// Target device for soft triggers and configure requests. Its UserState tags the current
        /// request so that foreign progress events can be ignored.
        /// </summary>
        private ScannerEx scannerSelected = null;
        private List<ImageSettings> imageSettings = new List<ImageSettings>();
        /// <summary>
        /// Holds the first change event seen for each ParamID; later changes to the same ID leave
        /// the stored entry unchanged.
        /// </summary>
        private Dictionary<String, NGDynamicRoutedEventArgs> parameterCategroyBackup = new Dictionary<string, NGDynamicRoutedEventArgs>();
        /// <summary>
        /// Builds controls from the IMAGING category and pushes stored raw parameter values back
        /// into them.
        /// </summary>
        private NGDOMParser imageConfigurationParser = new NGDOMParser();

        #endregion

        public DataViewImageSettings()
        {
            // Must run first, so the named child controls exist before handlers are attached to
            // them.
            InitializeComponent();
            GenerateEventHandlers(); 
            // Subscribes to the shared RSMControl events for the lifetime of this control; the
            // handlers filter by UserState.
            StartListeners();
        }

        #region Event Methods

        //-----------------------------------------------------------------------
        private void GenerateEventHandlers()
        {
            StartDataChangeEventHandler();
            // The preview control's capture, error, save and delete requests are routed to the
            // handlers below.
            ucDataViewImageItem.CaptureNewImage += new DataViewImageItem.CaptureNewImageDelegate(ucDataViewImageItem_CaptureNewImage);
            ucDataViewImageItem.CaptureError += new DataViewImageItem.CaptureErrorDelegate(ucDataViewImageItem_CaptureError);
            ucDataViewImageItem.SaveImage += new DataViewImageItem.SaveImageDelegate(ucDataViewImageItem_SaveImage);
            ucDataViewImageItem.DeleteImage += new DataViewImageItem.DeleteImageDelegate(ucDataViewImageItem_DeleteImage);
        }

        //-----------------------------------------------------------------------
        private void StartDataChangeEventHandler()
        {
            // Catches MasterDynamicEvents.PrimaryRoutedEvent when it reaches this control from the
            // parameter controls inside it.
            this.AddHandler(MasterDynamicEvents.PrimaryRoutedEvent, new RoutedEventHandler(MasterDynamicEventsPrimaryRoutedEvent));
        }

        //-----------------------------------------------------------------------
        private void StopDataChangeEventHandler()
        {
            // Delegates compare equal by target and method, so a new delegate removes the one
            // added in StartDataChangeEventHandler. The Stop/Start pair brackets code that pushes
            // values into the controls, so those pushes are not counted as user edits.
            this.RemoveHandler(MasterDynamicEvents.PrimaryRoutedEvent, new RoutedEventHandler(MasterDynamicEventsPrimaryRoutedEvent));
        }

        //-----------------------------------------------------------------------
        private void ShowModifiedMessage()
        {
            // The banner's visibility doubles as the unsaved-changes flag that IsScrollable and
            // btnCaptureNow_Click test.
            if (ucModifiedMessage.Visibility == Visibility.Collapsed)
                ucModifiedMessage.Visibility = Visibility.Visible;
        }

        //-----------------------------------------------------------------------
        private void HideModifiedMessage()
        {
            // Only the banner is hidden here; isEdited is left as it is.
            ucModifiedMessage.Visibility = Visibility.Collapsed;
        }

        //-----------------------------------------------------------------------
        void ucDataViewImageItem_SaveImage(string fileName, object source, Guid itemGuid, GlobalEnumerations.ImageTypes imageType)
        {
            GlobalEnumerations.IOReturnCodes operationReturnCode = GlobalEnumerations.IOReturnCodes.SUCCESS;

            //if an extenstion is not supplied we need to add a default one
            String ext = "bmp";
            // 1-based position of the default entry in the filter string below: bmp 1, gif 2, jpg
            // 3, png 4, tif 5.
            int indexTypes = 1;

            //check the Image Type
            if (imageType == GlobalEnumerations.ImageTypes.ImageType_KIM)
            {
                // KIM images default to JPEG, the third filter entry.
                ext = "jpg";
                indexTypes = 3;
            }
            else if (imageType == GlobalEnumerations.ImageTypes.ImageType_PFF)
            {
                // PFF images default to TIFF. The TIFF entry is appended only for PFF, so index 5
                // exists only in that case.
                ext = "tif";
                indexTypes = 5;
            }

            // Example: a PFF image gets a five-entry filter with tif preselected at index 5; a BMP
            // image gets four entries with bmp at index 1.
            String destfile = NGCommonDialogs.SaveImage(NGApplicationManager.Paths.DataViewImagePath, fileName, ext, "24-bit Bitmap (*.bmp)|*.bmp|GIF (*.gif)|*.gif|JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png" + ((imageType == GlobalEnumerations.ImageTypes.ImageType_PFF)?"|TIFF (*.tif)|*.tif":""), indexTypes);

            // When the dialog returns no path, or there is no image data, nothing is written.
            if (destfile != null && source != null)
            {
                operationReturnCode = ApplicationManager.GetManager().SaveImageToPC(destfile, source, true, imageType);

                if (operationReturnCode != GlobalEnumerations.IOReturnCodes.SUCCESS)
                {
                    // Failures are reported under the thumbnail image category.
                    ShowFileIOError(operationReturnCode, GlobalEnumerations.IOCategory.ThumbnailImageFileIO);
                }
            }
        }

        //-----------------------------------------------------------------------
        private void ShowFileIOError(GlobalEnumerations.IOReturnCodes errorCode, GlobalEnumerations.IOCategory category)
        {
            MessageDialog messageDialog = new MessageDialog();

            // Five IO codes map to matching dialog types. Every other code, SUCCESS included,
            // shows nothing.
            switch (errorCode)
            {
                case GlobalEnumerations.IOReturnCodes.FILE_ALREADY_EXISTS:
                    messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FILE_ALREADY_EXISTS, category);
                    break;

                case GlobalEnumerations.IOReturnCodes.FILE_NOT_FOUND:
                    messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FILE_NOT_FOUND, category);
                    break;

                case GlobalEnumerations.IOReturnCodes.INVALID_FILE:
                    messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FILE_INVALID, category);
                    break;

                case GlobalEnumerations.IOReturnCodes.WARNING_FILE_MISSING_EXTENTION:
                    messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FILE_MISSING_EXTENTION, category);
                    break;

                case GlobalEnumerations.IOReturnCodes.WARNING_FILE_UNKNOWN_EXTENTION:
                    messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FILE_UNKNOWN_EXTENTION, category);
                    break;

                default:
                    //we will not throw an exception because this is not an unexpected value
                    messageDialog = null;
                    // Returning here skips Owner and ShowDialog for a dialog that was never given
                    // a type.
                    return; // we need to return and not call the show
            }

            // The main window owns the dialog; the as-cast yields null if that object is not a
            // Window.
            messageDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            messageDialog.ShowDialog();

            messageDialog = null;
        }

        //-----------------------------------------------------------------------
        void ucDataViewImageItem_CaptureError()
        {
            // Back is re-enabled only when exactly one image is stored. Delete and Save are
            // disabled after a failed capture whatever the count.
            if (imageSettings.Count == 1)
            {
                btnMoveBack.IsEnabled = true;
            }
            DisableTopButtons();
        }

        //-----------------------------------------------------------------------
        void ucDataViewImageItem_CaptureNewImage()
        {
            // Unlike btnCaptureNow_Click, this path does not check for unsaved changes before
            // capturing.
            CaptureNewImage();
        }

        //-----------------------------------------------------------------------
        void ucDataViewImageItem_DeleteImage(String path, Guid itemGuid)
        {
            // The preview's Delete asks and removes the image shown, as the screen's Delete does.
            btnDelete_Click(this, null);
        }

        #endregion Event Methods

        #region Methods

        //-----------------------------------------------------------------------
        private void CaptureNewImage()
        {
            // Use This Configuration and Add To Collection stay off while the capture runs.
            // UpdatePreviewPaneButtonState restores them once InsetNewImage stores the result.
            if (imageSettings.Count >= 1)
            {
                btnMoveBack.IsEnabled = true;
            }

            btnUseThisConfiguration.IsEnabled = false;
            btnAddToCollection.IsEnabled = false;

            ucDataViewImageItem.HidePreviewText();
            ucDataViewImageItem.HideErrorMessage();
            ucDataViewImageItem.StartBusyIndicator();

            // SetScanner must have been called first, because scannerSelected is dereferenced
            // without a check.
            ApplicationManager.GetManager().RSMControl.SoftTrigger(scannerSelected.Scanner);
        }

        //-----------------------------------------------------------------------
        private void UpdatePreviewPaneButtonState()
        {
            // With no entries every navigation and action button is off, and a single entry has
            // nothing to scroll to. With several entries the index decides: for example, with 3
            // entries, index 0 enables only Forward, index 2 only Back, and index 1 both.
            if (imageSettings.Count == 0)
            {
                //scroll back button state
                btnMoveBack.IsEnabled = false;

                //scroll forward button state
                btnMoveForward.IsEnabled = false;

                //use this configration button state
                btnUseThisConfiguration.IsEnabled = false;

                //add to config button state
                btnAddToCollection.IsEnabled = false;
            }
            else if (imageSettings.Count == 1)
            {
                //scroll back button state
                btnMoveBack.IsEnabled = false;

                //scroll forward button state
                btnMoveForward.IsEnabled = false;

                // The action buttons also depend on the entry having an image and on the scanner
                // being online.
                SetImageActionButtonState();
            }
            else
            {

                //scroll back button state
                if (imageSettingsIndex == 0)
                {
                    btnMoveBack.IsEnabled = false;
                    btnMoveForward.IsEnabled = true;
                }
                else if (imageSettingsIndex == (imageSettings.Count - 1))
                {
                    btnMoveBack.IsEnabled = true;
                    btnMoveForward.IsEnabled = false;
                }
                else
                {
                    btnMoveBack.IsEnabled = true;
                    btnMoveForward.IsEnabled = true;
                }
                SetImageActionButtonState();
          }
        }

        //-----------------------------------------------------------------------
        private void UpdateImageCounter()
        {
            // Examples: an empty list with index -1 shows "0/0"; index 1 of 3 entries shows "2/3".
            // This method only enables Save and Delete, so callers disable them separately when
            // the list empties.
            tbkImageIndex.Text = (imageSettingsIndex+1).ToString() + "/" + imageSettings.Count.ToString();
            if (imageSettingsIndex >= 0)
            {
                EnableTopButtons();
            }
        }

        //-----------------------------------------------------------------------
        private void UpdateUIElements()
        {
            //update UI Parameters
            if (imageSettingsIndex >= 0 && imageSettingsIndex < imageSettings.Count)
            {
                Scanner scanner = null;
                // The stored configuration's raw values go into the controls. Callers detach the
                // data change handler first, so this does not count as an edit.
                imageConfigurationParser.UpdateUIElements(imageSettings[imageSettingsIndex].Configuration.RawParameterDictionary);

                // scannerDOM is replaced by a fresh clone so that later edits do not alter the
                // stored snapshot; if cloning fails, the previous scannerDOM stays.
                if (ApplicationManager.GetManager().CloneScanner(imageSettings[imageSettingsIndex].Configuration, out scanner))
                {
                    scannerDOM = scanner;
                }

                // An open zoom pane is switched to the newly selected image.
                if (this.bdBorderZoom.Visibility == Visibility.Visible)
                    this.ZoomImage(imageSettings[imageSettingsIndex].Image);
            }
        }

        //-----------------------------------------------------------------------
        private void SwitchToLoadMode()
        {
            // Shows the progress bar and hides any earlier load error.
            spProgressInformation.Visibility = Visibility.Visible;
            pbLoadImageSettings.Visibility = Visibility.Visible;
            tbkLoadErrorMessage.Visibility = Visibility.Collapsed;
        }

        //-----------------------------------------------------------------------
        private void DisablePreviewButtons()
        {
            // UpdateStatus turns these back on when the load ends, whether it succeeds or fails.
            btnUseThisConfiguration.IsEnabled = false;
            btnMoveBack.IsEnabled = false;
            btnMoveForward.IsEnabled = false;
            btnAddToCollection.IsEnabled = false;

            //configuration buttons
            mniTestSettings.IsEnabled = false;
            mniSaveSettings.IsEnabled = false;

            //bottom capture now button
            btnCaptureNow.IsEnabled = false;
        }

        //-----------------------------------------------------------------------
        private void EnablePreviewButtons()
        {
            // Nothing is re-enabled while the scanner is offline, so the preview buttons stay off
            // after a load.
            if (isScannerOnline == true)
            {
                UpdatePreviewPaneButtonState();

                //bottom capture now button
                btnCaptureNow.IsEnabled = true;
            }
        }

        #endregion Methods

        #region Scanner communication interface methods

        //-----------------------------------------------------------------------
        private void StartListeners()
        {
            // The handlers run for every request on the shared RSMControl; they act only on events
            // whose UserState matches scannerSelected.
            ApplicationManager.GetManager().RSMControl.ConfigureScannersProgressChanged += new ConfigureScannersProgressChangedEventHandler(rsmCtrl_ConfigureScannersProgressChanged);
            ApplicationManager.GetManager().RSMControl.ConfigureScannersCompleted += new RSMAsyncCompletedEventHandler(rsmCtrl_ConfigureScannersCompleted);
        }

        //-----------------------------------------------------------------------
        private void LoadConfiguration(String fileName, Scanner configuration, bool isPersist)
        {
            // Reset progress bar UI
            SwitchToLoadMode();

            // Disable controls that should not be used while a load is in progress
            DisablePreviewButtons();

            // Save modifications if any before loading a new configuration
            if (isEdited == true)
            {
                // Pending edits are handed to the host before the scanner is reconfigured.
                applySettingsDelegate();
            }

            // A null or incompatible configuration never reaches the scanner; the failure path of
            // UpdateStatus runs directly.
            if (configuration == null || ApplicationManager.GetManager().RSMScannerCompatibility(scannerSelected.Scanner, configuration) == GlobalEnumerations.ConfigurationCompatibilities.INCOMPATIBLE)
            {
                // You need to do this as the Dataview application should restore the original configuration state if an incompatible configuration is found.
                ApplicationManager.GetManager().SetRSMScannerStateAsync(scannerSelected.Scanner, GlobalEnumerations.RSMScannerStates.INCOMPATIBLE, 500);

                // -1 is the failure value that UpdateStatus recognises.
                UpdateStatus(-1);
            }
            else
            {
                tbkApplySettings.Visibility = Visibility.Visible;
                tbkConfigured.Visibility = Visibility.Collapsed;
                pbLoadImageSettings.Value = 0;
                // A new Guid per request means events from earlier requests or other scanners no
                // longer match and are ignored.
                scannerSelected.UserState = Guid.NewGuid();
                // isPersist false sends the settings for testing only; true persists them on the
                // scanner.
                ApplicationManager.GetManager().RSMControl.ConfigureScannersAsync(scannerSelected.UserState, scannerSelected.Scanner, fileName, isPersist);
            }
        }

        //-----------------------------------------------------------------------
        private delegate void OnUpdateProgressDelegate(int progress);
        //-----------------------------------------------------------------------
        private void UpdateStatus(int progress)
        {
            // The progress scale runs as follows: -1 is failure, 0 to 99 is progress, and 100 or
            // more is completion. Only the completed event passes 100, because the progress
            // handler caps at 99.
            if (progress > -1)
            {
                pbLoadImageSettings.Value = progress;
                if (progress >= 100)
                {
                    tbkApplySettings.Visibility = Visibility.Collapsed;
                    tbkConfigured.Visibility = Visibility.Visible;

                    mniTestSettings.IsEnabled = true;
                    mniSaveSettings.IsEnabled = true;

                    EnablePreviewButtons();

                    //only fire save as the configuration is saved
                    if (isTesting == false)
                    {
                        // A real save finished, so the host is told the settings were saved.
                        imageSettingsSavedDelegate();
                    }
                    else
                    {
                        isTesting = false;
                        // In test mode, a new image is captured with the settings just loaded, so
                        // it can be compared in the list.
                        this.CaptureNewImage();
                    }

                    HideModifiedMessage();
                }
            }
            else
            {
                // A failure outside test mode sets isTesting. The next successful completion then
                // captures an image instead of raising ImageSettingsSaved, and pending edits go to
                // ApplySettings.
                if (isTesting == false)
                {
                    isTesting = true;

                    //save the changes before refreshing the DOM
                    if (isEdited == true)
                    {
                        applySettingsDelegate();
                    }
                }

                // The error text replaces the progress bar; the menus and preview buttons come
                // back so the user can retry.
                pbLoadImageSettings.Visibility = Visibility.Collapsed;
                tbkLoadErrorMessage.Visibility = Visibility.Visible;

                mniTestSettings.IsEnabled = true;
                mniSaveSettings.IsEnabled = true;

                EnablePreviewButtons();
            }
        }

        #endregion Scanner communication interface methods

        #region Zoom Methods
        
        //-----------------------------------------------------------------------
        private bool IsScrollable()
        {
            //check to see if it is modified
            if (ucModifiedMessage.Visibility != Visibility.Collapsed)
            {
                 //show the message
                MessageDialog messageDialog = new MessageDialog();
                // Returns true when there is no unsaved-change banner, or when the user answers
                // OK, which drops the banner. Any other answer keeps the user on the current
                // entry.
                messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.IMAGESETTING_SCROLL, null);
                messageDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                messageDialog.ShowDialog();

                //if they say ok
                if (messageDialog.ActionType == GlobalEnumerations.MessageActionType.MSG_OK)
                {
                    HideModifiedMessage();
                    return true;
                }
                return false;
            }
            return true;
        }

        //-----------------------------------------------------------------------
        private void ZoomImage(BitmapSource bitmap)
        {
            imgZoomed.Source = bitmap;
            // BitmapSource.Width and Height are device-independent units; the cast truncates any
            // fraction.
            iActualHeight = (int)bitmap.Height;
            iActualWidth = (int)bitmap.Width;
            bdBorderZoom.Visibility = Visibility.Visible;
        }
        #endregion Zoom Methods

        #region Public methods

        //-----------------------------------------------------------------------
        public void UpdateScannerConnectionState(Boolean isConnected)
        {
            // Capture, test and the scanner save menus follow the connection state.
            if (isConnected == true)
            {
                btnCaptureNow.IsEnabled = true;
                mniTestSettings.IsEnabled = true;
                mnSaveToScanner.IsEnabled = true;
                mnSaveToBoth.IsEnabled = true;
            }
            else
            {
                btnCaptureNow.IsEnabled = false;
                mniTestSettings.IsEnabled = false;
                mnSaveToScanner.IsEnabled = false;
                mnSaveToBoth.IsEnabled = false;
            }
            // Stored before SetImageActionButtonState, which reads it to decide Use This
            // Configuration.
            isScannerOnline = isConnected;

            //action buttons
            SetImageActionButtonState();
        }

        //-----------------------------------------------------------------------
        public void RefreshView()
        {
            // Returns the view to its empty state; the counter then shows "0/0" and the preview is
            // cleared.
            isEdited = false;
            imageSettings.Clear();
            imageSettingsIndex = -1;

            //clear image settings
            ucDataViewImageItem.UpdateImage(null, null, GlobalEnumerations.ImageTypes.ImageType_BMP);
            ucDataViewImageItem.ToolTip = null;

            //reset the buttons
            btnMoveBack.IsEnabled = false;
            btnMoveForward.IsEnabled = false;
            btnUseThisConfiguration.IsEnabled = false;
            btnAddToCollection.IsEnabled = false;

            //reset the counter
            UpdateImageCounter();

            //hide the modified message
            HideModifiedMessage();

            //disable top buttons
            DisableTopButtons();
        }

        //-----------------------------------------------------------------------
        public void ResetModificationsFlag()
        {
            // Clears the edit flag only; the modified banner keeps its current visibility.
            isEdited = false;
        }

        //-----------------------------------------------------------------------
        public void InsetNewImage(DateTime scannedAt, BitmapSource scannedImage, String type, Object rawImage, GlobalEnumerations.ImageTypes rawImageType)
        {
            ucDataViewImageItem.HidePreviewText();
            ucDataViewImageItem.ShowData(scannedAt, scannedImage, type, rawImage, rawImageType);
            ucDataViewImageItem.ToolTip = "Double click to zoom";
            Scanner tempScanner = null;
            // The working DOM is cloned at insert time, so the new image is paired with a snapshot
            // that later edits do not change.
            ApplicationManager.GetManager().CloneScanner(scannerDOM, out tempScanner);
            //if we added an configuration then we can assume that there is no modifications
            HideModifiedMessage();

            //add to list
            imageSettings.Add(new ImageSettings(scannedImage, tempScanner, rawImage, rawImageType));

            //set the index
            imageSettingsIndex = imageSettings.Count - 1;
            // The new entry becomes the one shown, because the index was set to the last position
            // just before this.
            UpdatePreviewPaneButtonState();

            //update settings
            UpdateImageCounter();

            // The snapshot's values are pushed into the controls with the change handler detached,
            // so no edit is recorded.
            StopDataChangeEventHandler();
            imageConfigurationParser.UpdateUIElements(tempScanner.RawParameterDictionary);
            StartDataChangeEventHandler();
        }

        //-----------------------------------------------------------------------
        public void SetScannerDOM(Scanner dom)
        {
            //update the scanner
            scannerDOM = dom;

            //clone for compare in saving
            ApplicationManager.GetManager().CloneScanner(scannerDOM, out scannerDOMAtStartUp);

            //clear dom uinodes
            ucNGMasterDetail.Clear();

            // Every top-level parameter item is checked; each group named IMAGING with UI type
            // CATEGORY, compared case-insensitively, adds its controls to ucNGMasterDetail.
            ParameterGroup paramGroup = null;

            //update configured dataview settings
            for (int i = 0; i < scannerDOM.ScannerParameters.Count; i++)
            {
                paramGroup = (scannerDOM.ScannerParameters[i].Item as ParameterGroup);

                if (paramGroup.Name.ToUpper() == "IMAGING" && paramGroup.UIType.ToUpper() == "CATEGORY")
                {
                    imageConfigurationParser.DOMParser(paramGroup.Items, ref ucNGMasterDetail);
                }
            }
            // Runs after all groups are parsed, so the margin applies to the whole detail view.
            ucNGMasterDetail.SetTopLeftMargin(10, 10);

            //no image header / footer for the imageSettings
            ucDataViewImageItem.ShowHideHeaderAndFooter(false);
            ucDataViewImageItem.ShowPreviewText();
            ucDataViewImageItem.ToolTip = null;
            ucDataViewImageItem.ShowRetryButton();
        }

        //-----------------------------------------------------------------------
        public void SetScanner(ScannerEx scannerObject)
        {
            // Must precede any capture or load, since both dereference scannerSelected.
            this.scannerSelected = scannerObject;
        }

        //-----------------------------------------------------------------------
        private void MasterDynamicEventsPrimaryRoutedEvent(object sender, RoutedEventArgs args)
        {
            // Any parameter change sets isEdited and shows the banner, even when the value is not
            // found in scannerDOM.
            isEdited = true;
            ShowModifiedMessage();

            if (!parameterCategroyBackup.ContainsKey((args as NGSolutionGlobals.NGDynamicRoutedEventArgs).ParamID))
            {
                parameterCategroyBackup.Add((args as NGSolutionGlobals.NGDynamicRoutedEventArgs).ParamID, args as NGSolutionGlobals.NGDynamicRoutedEventArgs);
            }

            // Only IDs present in the raw dictionary are written, into whichever configuration
            // scannerDOM currently refers to.
            if (scannerDOM.RawParameterDictionary.ContainsKey((args as NGSolutionGlobals.NGDynamicRoutedEventArgs).ParamID))
            {
                scannerDOM.RawParameterDictionary[(args as NGSolutionGlobals.NGDynamicRoutedEventArgs).ParamID].SetCurrentValue((args as NGSolutionGlobals.NGDynamicRoutedEventArgs).NewValue);
            }
        }


        //-----------------------------------------------------------------------
        private void rsmCtrl_ConfigureScannersCompleted(object sender, RSMAsyncCompletedEventArgs e)
        {
            // Only the outstanding request of the selected scanner is handled. Dispatcher.Invoke
            // runs UpdateStatus on the UI thread and blocks until it finishes.
            if (scannerSelected != null && scannerSelected.UserState == e.UserState)
            {
                if (e.Error != null)
                {
                    // An error marks the scanner ERROR and shows the load failure; success marks
                    // it READY and reports 100.
                    ApplicationManager.GetManager().SetRSMScannerStateAsync(scannerSelected.Scanner, GlobalEnumerations.RSMScannerStates.ERROR);
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new OnUpdateProgressDelegate(UpdateStatus), -1);
                }
                else
                {
                    ApplicationManager.GetManager().SetRSMScannerStateAsync(scannerSelected.Scanner, GlobalEnumerations.RSMScannerStates.READY);
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new OnUpdateProgressDelegate(UpdateStatus), 100);
                }
            }
        }

        //-----------------------------------------------------------------------
        private void rsmCtrl_ConfigureScannersProgressChanged(object sender, ConfigureScannersProgressChangedEventArgs e)
        {
            if (scannerSelected != null && scannerSelected.UserState == e.UserState)
            {
                // A non-success status during progress is handled as a failed load.
                if (e.Status != RSMStatus.Success)
                {
                    ApplicationManager.GetManager().SetRSMScannerStateAsync(scannerSelected.Scanner, GlobalEnumerations.RSMScannerStates.ERROR, 500);
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new OnUpdateProgressDelegate(UpdateStatus), -1);
                }
                else
                {
                    // Example: a progress event reporting 100 shows 99, so the completion work
                    // runs only once, from the completed event.
                    if (e.ProgressPercentage >= 100)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new OnUpdateProgressDelegate(UpdateStatus), 99);
                    }
                    else
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new OnUpdateProgressDelegate(UpdateStatus), e.ProgressPercentage);
                    }
                }
            }
        }

        //-----------------------------------------------------------------------
        public void ResetZoomImage()
        {
            // Null arguments are passed because the click handler does not read them.
            btnCloseZoomPane_Click(null, null);
        }

        #endregion 

        #region Events

        //-----------------------------------------------------------------------
        private void btnCloseZoomPane_Click(object sender, RoutedEventArgs e)
        {
            CloseZoomPane();
        }

        //-----------------------------------------------------------------------
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // The step is 3 × 0.25 / 3 = 0.25, a quarter of the current size. Example: an
            // ActualWidth of 400 loses 100 and becomes 300. Shrinking stops once the width is 100
            // or less.
            if (imgZoomed.ActualWidth > 100)
            {

                imgZoomed.Width -= (imgZoomed.ActualWidth * (3 * 0.25 / 3));
                imgZoomed.Height -= (imgZoomed.Height * (3 * 0.25 / 3));
            }
        }

        //-----------------------------------------------------------------------
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Example: an ActualWidth of 800 gains 200 and becomes 1000. Growth stops once the
            // width reaches 1600.
            if (imgZoomed.ActualWidth < 1600)
            {
                imgZoomed.Width += (imgZoomed.ActualWidth * (3 * 0.25 / 3));
                imgZoomed.Height += (imgZoomed.Height  * (3*0.25/3));
            }
        }

        //-----------------------------------------------------------------------
        private void btnFitInView_Click(object sender, RoutedEventArgs e)
        {
            // Each side becomes the border size minus a 4.5th of it, about 78 percent. Example: a
            // 900-wide border gives 900 − 200 = 700.
            imgZoomed.Width = bdBorderZoom.ActualWidth - (bdBorderZoom.ActualWidth / 4.5);
            imgZoomed.Height = bdBorderZoom.ActualHeight - (bdBorderZoom.ActualHeight/4.5);
        }

        //-----------------------------------------------------------------------
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The same 320 × 240 size that CloseZoomPane resets to.
            imgZoomed.Width = 320;
            imgZoomed.Height = 240;
        }

        //-----------------------------------------------------------------------
        private void btnActual_Click(object sender, RoutedEventArgs e)
        {
            // Uses the size recorded by the last ZoomImage call.
            imgZoomed.Width = iActualWidth;
            imgZoomed.Height = iActualHeight;
        }

        //-----------------------------------------------------------------------
        private void ucDataViewImageItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click on an empty preview does nothing.
            if (imageSettingsIndex >= 0)
            {
                ZoomImage(imageSettings[imageSettingsIndex].Image);
            }
        }

        //-----------------------------------------------------------------------
        private bool SaveConfiguration()
        {
            String outputFile = string.Empty;
            bool hasConfigurationFileName = false;

            GlobalEnumerations.IOReturnCodes status = GlobalEnumerations.IOReturnCodes.SUCCESS;

            // An existing .scncfg name is stripped to its base, which becomes the suggested name.
            if (scannerDOM.ConfigFileName.Length > 0 && scannerDOM.ConfigFileName.EndsWith(".scncfg"))
            {
                hasConfigurationFileName = true;

                //strip out the .scncfg
                configurationFileName = scannerDOM.ConfigFileName.Substring(0, scannerDOM.ConfigFileName.Length - ".scncfg".Length);
            }
            else
            {
                //default to config name if no file name has been set

                //a clone is returned because of the binding of the configfilename property will cause the configname property to
                //change as well dues to the bindiding 
                scannerDOM.ConfigFileName = (String)scannerDOM.ConfigName.Clone() + ".scncfg";

                // With no file name, the configuration name is suggested and ConfigFileName is
                // given the extension.
                configurationFileName = scannerDOM.ConfigName;
            }

            // Example: "Config File_A" becomes "Config File_Image Optimization_A". A name already
            // holding the longer prefix is left unchanged.
            if (configurationFileName.Contains("Config File_") && (!configurationFileName.Contains("Config File_Image Optimization_")))
            {
                configurationFileName = configurationFileName.Replace("Config File_", "Config File_Image Optimization_");
            }

            //common dialog file location
            outputFile = NGCommonDialogs.SaveConfigurationAs(ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/configuration/location"),
                                                            configurationFileName + ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/configuration/extension"),
                                                            ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/configuration/extension"),
                                                            ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/configuration/filter"));

            if (outputFile != null)
            {
                //save the dom to file system
                status =  ApplicationManager.GetManager().SaveScannerConfiguration(scannerDOM, outputFile);

                if (status == GlobalEnumerations.IOReturnCodes.SUCCESS)
                {
                    // The host is notified only after the file is written successfully.
                    imageSettingsSavedDelegate();
                    return true;//dont set the text box because of the data binding
                }
                else
                {
                    ShowFileIOError(status, GlobalEnumerations.IOCategory.ConfigurationFileIO);
                    return false;
                }
            }
            else
            {
                // After a cancelled dialog, the extension added above is stripped again. Example:
                // ConfigName "X" gives "X.scncfg" and then "X".
                if (hasConfigurationFileName == false)
                {
                    scannerDOM.ConfigFileName = scannerDOM.ConfigFileName.Substring(0, scannerDOM.ConfigFileName.Length - ".scncfg".Length);
                }
            }

            return false;
        }

        //-----------------------------------------------------------------------
        private void SaveToScanner(Boolean isPersist)
        {
            // A non-persisting send is a test, so the completed load will capture an image.
            if (isPersist == false)
            {
                isTesting = true;
            }
            // Writes scannerDOM to a file and returns its path. A null or blank path skips the
            // load, and isTesting stays as set above.
            String configPath = ApplicationManager.GetManager().SaveScannerConfigurationImageSettings(scannerDOM);

            if ((configPath != null) && (configPath.Trim() != string.Empty))
            {
                LoadConfiguration(configPath, scannerDOM, isPersist);
            }
        }

        #endregion Events

        #region Menu Actions

        //-----------------------------------------------------------------------
        private void mniBack_Click(object sender, RoutedEventArgs e)
        {
            // The progress area is hidden before the host takes over.
            spProgressInformation.Visibility = Visibility.Collapsed;
            exitSettingsDelegate(); //must be the last member of this routine
        }

        //-----------------------------------------------------------------------
        private void mniTestSettings_Click(object sender, RoutedEventArgs e)
        {
            SaveToScanner(false);
        }

        //-----------------------------------------------------------------------
        private void mnSaveToPC_Click(object sender, RoutedEventArgs e)
        {
            // Clears test mode on success, so a later completed load raises ImageSettingsSaved.
            if (SaveConfiguration())
                isTesting = false;
        }

        //-----------------------------------------------------------------------
        private void mnSaveToScanner_Click(object sender, RoutedEventArgs e)
        {
            SaveToScanner(true);
        }

        //-----------------------------------------------------------------------
        private void mnSaveToBoth_Click(object sender, RoutedEventArgs e)
        {
            // The scanner is written only after the PC save succeeds, so a cancelled or failed
            // file save skips it.
            if (SaveConfiguration())
            {
                SaveToScanner(true);
            }
        }

        //-----------------------------------------------------------------------
        private void mniPrintSettings_Click(object sender, RoutedEventArgs e)
        {
            // Sends the working DOM, including unsaved edits.
            printSettingsDelegate(this.scannerDOM);           
        }

        #endregion Menu Actions

        #region Shortcut Actions

        //-----------------------------------------------------------------------
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ucDataViewImageItem.SaveImageAs();
        }

        //-----------------------------------------------------------------------
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            //is the image preview seleted
            MessageDialog messageDialog = new MessageDialog();
            // The entry is removed only on a YES answer while at least one entry exists.
            messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.IMAGESETTING_DELETE, null);
            messageDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            messageDialog.ShowDialog();

            //if configuration is deleted
            if (messageDialog.ActionType == GlobalEnumerations.MessageActionType.MSG_YES && imageSettings.Count > 0)
            {
                RemoveCurrentItem();
            }
        }

        //-----------------------------------------------------------------------
        private void RemoveCurrentItem()
        {
            // Requires a valid imageSettingsIndex; callers check that the list is not empty.
            imageSettings.RemoveAt(imageSettingsIndex);

            if (imageSettings.Count == 0)
            {
                // An empty list returns the preview, zoom pane and top buttons to the state they
                // have before any capture.
                imageSettingsIndex = -1;

                ucDataViewImageItem.ShowPreviewText();
                DisableTopButtons();
                CloseZoomPane();
                ucDataViewImageItem.ToolTip = null;
            }
            else 
            {
                // The previous entry is shown after removal. Example: removing index 2 of 3 shows
                // index 1, while removing index 0 shows what was the second entry, now at index 0.
                if (imageSettingsIndex > 0)
                {
                    imageSettingsIndex--;
                    ucDataViewImageItem.UpdateImage(imageSettings[imageSettingsIndex].Image, imageSettings[imageSettingsIndex].RawImage, imageSettings[imageSettingsIndex].ImageType);
                }
                else
                {
                    imageSettingsIndex = 0;
                    ucDataViewImageItem.UpdateImage(imageSettings[imageSettingsIndex].Image, imageSettings[imageSettingsIndex].RawImage, imageSettings[imageSettingsIndex].ImageType);
                }
                ucDataViewImageItem.ToolTip = "Double click to zoom";
            }

            //update settings
            UpdatePreviewPaneButtonState();
            UpdateImageCounter();

            // The controls and scannerDOM are loaded from the image that is now selected, with
            // the data change handler detached so the reload is not counted as an edit.
            StopDataChangeEventHandler();
            UpdateUIElements();
            StartDataChangeEventHandler();
        }

        //-----------------------------------------------------------------------
        private void EnableTopButtons()
        {
            btnDelete.IsEnabled = true;
            btnSave.IsEnabled = true;
        }
        
        //-----------------------------------------------------------------------
        private void DisableTopButtons()
        {
            btnDelete.IsEnabled = false;
            btnSave.IsEnabled = false;
        }

        //-----------------------------------------------------------------------
        private void btnCaptureNow_Click(object sender, RoutedEventArgs e)
        {
            //prompt user to save configuration
            if (ucModifiedMessage.Visibility != Visibility.Collapsed)
            {
                //show the message
                MessageDialog messageDialog = new MessageDialog();
                messageDialog.SetMessageDialogType(GlobalEnumerations.MessageDialogType.IMAGESETTING_CAPTURE, null);
                messageDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                messageDialog.ShowDialog();

                //if they say ok
                if (messageDialog.ActionType == GlobalEnumerations.MessageActionType.MSG_OK)
                {
                    CloseZoomPane();

                    //hide the modified message
                    ucModifiedMessage.Visibility = Visibility.Collapsed;

                    CaptureNewImage();
                }
            }
            else
            {
                CloseZoomPane();
                CaptureNewImage();
            }
        }

        //-----------------------------------------------------------------------
        private void CloseZoomPane()
        {
            // The zoom pane is reset to its default 320 × 240 size with no image.
            imgZoomed.Source = null;
            imgZoomed.Width = 320;
            imgZoomed.Height = 240;
            bdBorderZoom.Visibility = Visibility.Collapsed;
        }

        //-----------------------------------------------------------------------
        private void btnUseThisConfiguration_Click(object sender, RoutedEventArgs e)
        {
            // Test mode, so the completed load captures a new image with these settings.
            isTesting = true;
            // Writes the stored snapshot, not scannerDOM, to the configuration file.
            String configPath = ApplicationManager.GetManager().SaveScannerConfigurationImageSettings(imageSettings[imageSettingsIndex].Configuration);

            //update the UI with the saved settings
            UpdateUIElements();

            if ((configPath != null) && (configPath.Trim() != string.Empty))
            {
                //dont perist
                LoadConfiguration(configPath, imageSettings[imageSettingsIndex].Configuration, false);
            }
        }

        //-----------------------------------------------------------------------
        private void btnAddToCollection_Click(object sender, RoutedEventArgs e)
        {
            // Sends the current entry to the host's log when a handler is attached.
            if (addImageToLogDelegate != null)
            {
                addImageToLogDelegate(imageSettings[imageSettingsIndex].TimeStamp,
                                      imageSettings[imageSettingsIndex].Image,
                                      "",
                                      imageSettings[imageSettingsIndex].RawImage,
                                      imageSettings[imageSettingsIndex].ImageType);
            }
        }


        //-----------------------------------------------------------------------
        private void SetImageActionButtonState()
        {
            // No change while the list is empty or the index is out of range.
            if (imageSettings.Count > 0)
            {
                if (imageSettingsIndex >= 0 && imageSettingsIndex < imageSettings.Count)
                {
                    if (imageSettings[imageSettingsIndex].Image != null)
                    {
                        //use this configuration button state
                        btnUseThisConfiguration.IsEnabled = true;
                        // Use This Configuration also requires an online scanner; Add To
                        // Collection needs only an image.
                        btnUseThisConfiguration.IsEnabled = isScannerOnline;

                        //add to configs button state
                        btnAddToCollection.IsEnabled = true;
                    }
                    else
                    {
                        btnAddToCollection.IsEnabled = false;
                        btnUseThisConfiguration.IsEnabled = false;
                    }
                }
            }
        }

        //-----------------------------------------------------------------------
        private void btnMoveForward_Click(object sender, RoutedEventArgs e)
        {
            // IsScrollable may prompt about unsaved changes first. The change handler is detached
            // while the next entry's values are pushed into the controls.
            if (IsScrollable())
            {
                StopDataChangeEventHandler();
                if (imageSettings.Count > 1 && imageSettingsIndex < (imageSettings.Count - 1))
                {
                    //update the image
                    ucDataViewImageItem.UpdateImage(imageSettings[imageSettingsIndex + 1].Image, imageSettings[imageSettingsIndex + 1].RawImage, imageSettings[imageSettingsIndex + 1].ImageType);
                    ucDataViewImageItem.ToolTip = "Double click to zoom";
                    imageSettingsIndex++;
                    // The index is incremented before the counter and the controls are refreshed
                    // from it.
                    UpdateImageCounter();
                    UpdateUIElements();
                    UpdatePreviewPaneButtonState();
                }
                StartDataChangeEventHandler();
            }
        }

        //-----------------------------------------------------------------------
        private void btnMoveBack_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the forward handler, moving to the previous entry when there is one.
            if (IsScrollable())
            {
                StopDataChangeEventHandler();
                if (imageSettings.Count > 1 && imageSettingsIndex > 0)
                {
                    //update the image
                    ucDataViewImageItem.UpdateImage(imageSettings[imageSettingsIndex - 1].Image, imageSettings[imageSettingsIndex - 1].RawImage, imageSettings[imageSettingsIndex - 1].ImageType);
                    ucDataViewImageItem.ToolTip = "Double click to zoom";
                    imageSettingsIndex--;
                    UpdateImageCounter();
                    UpdateUIElements();
                    UpdatePreviewPaneButtonState();
                }
                StartDataChangeEventHandler();
            }
        }
        #endregion
    }
}
