using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NGApplicationManager;
using NGSolutionGlobals;
using System.Threading;

namespace NGDataView
{
    /// <summary>
    /// Displays an object from a scan in the DataView Image Log
    /// </summary>
    public partial class DataViewImageItem : UserControl
    {
        #region Private Variables

        /// <summary>
        /// Tracks if the image was scanned properly
        /// </summary>
        private bool isError = true;
        /// <summary>
        /// Set once by the Loaded handler and never read elsewhere in this control.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Displayable image in the DataViewImageItem
        /// </summary>
        private BitmapSource imageSource = null;

        /// <summary>
        /// Time of the image capture
        /// </summary>
        private DateTime scanTime = DateTime.Now;

        /// <summary>
        /// Actual full path to where the file is store
        /// </summary>
        private string imageFilePath = string.Empty;

        /// <summary>
        /// File name to use
        /// </summary>
        private string imageFileName = string.Empty;

        /// <summary>
        /// Detected barcode type
        /// </summary>
        private string barcodeType = string.Empty;

        /// <summary>
        /// Time watcher for busy indicator
        /// </summary>
        private DispatcherTimer waitTimer = null;

        /// <summary>
        /// Tracks if image is saved on a pc
        /// </summary>
        private bool isSavedToDisk = false;

        /// <summary>
        /// Unique identifer for this image item
        /// </summary>
        private Guid imageItemGuid = Guid.NewGuid();

        /// <summary>
        /// Raw representation of image data
        /// </summary>
        private object rawImage = null;

        /// <summary>
        /// Type of image
        /// </summary>
        private GlobalEnumerations.ImageTypes rawImageType = GlobalEnumerations.ImageTypes.IMAGE_BITMAP;

        #endregion

        #region Events

        /// <summary>
        /// Raised from StopBusyIndicator, but only when a wait timer exists, so items that never
        /// waited never raise it.
        /// </summary>
        public event EnableSoftTriggerDelegate EnableSoftTrigger;
        /// <summary>
        /// Invoked without a null check by the retry button, so a subscriber is needed before the
        /// retry button is shown.
        /// </summary>
        public event CaptureNewImageDelegate CaptureNewImage;
        public event ZoomImageDelegate ZoomImage;
        /// <summary>
        /// SaveImageAs and the Save button invoke this without a null check, so the owning log has
        /// to subscribe before either can run.
        /// </summary>
        public event SaveImageDelegate SaveImage;
        /// <summary>
        /// Invoked without a null check from the Delete button.
        /// </summary>
        public event DeleteImageDelegate DeleteImage;
        /// <summary>
        /// Raised only when the wait timer expires before an image arrives.
        /// </summary>
        public event CaptureErrorDelegate CaptureError;

        #endregion

        #region Public Variables

        /// <summary>
        /// Signals if image is stored on the computer
        /// </summary>
        public Boolean IsSavedToDisk
        {
            // UpdateImageFileLocation also sets this to true, and once true the Save button
            // appends the copy suffix to the file name.
            get { return this.isSavedToDisk; }
            set { this.isSavedToDisk = value; }
        }

        /// <summary>
        /// Unique identifier for this image items
        /// </summary>
        public Guid ImageItemGuid
        {
            get { return this.imageItemGuid; }
        }

        /// <summary>
        /// Signals if error occured on this item
        /// </summary>
        public Boolean IsError
        {
            // Starts true and is cleared only by ShowData, so an item still waiting or timed out
            // counts as an error.
            get { return this.isError; }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DataViewImageItem()
        {
            this.InitializeComponent();

            // Must run after InitializeComponent so the named child elements exist before any
            // handler can touch them.
            this.GenerateEventHandlers();
        }

        /// <summary>
        /// Updates the dispaly with the save image
        /// </summary>
        public void SaveImageAs()
        {
            // Nothing is offered for saving until an image has been shown, so a waiting or failed
            // item never reaches the save dialog.
            if (imageSource != null)
            {
                SaveImage(this.imageFileName, this.rawImage, this.imageItemGuid, this.rawImageType);
            }
        }

        /// <summary>
        /// Returns if timer active
        /// </summary>
        /// <returns></returns>
        public Boolean IsWaitingForImage()
        {
            // Reads the indicator rather than the timer, so it reports true from
            // StartBusyIndicator until StopBusyIndicator runs.
            return this.ucBusyIndicator.IsBusy;
        }

        /// <summary>
        /// Update the displayable image
        /// </summary>
        /// <param name="image">Wpf consumable image</param>
        /// <param name="rawImage">Byte representation of image</param>
        /// <param name="imageType">Type of image</param>
        public void UpdateImage(BitmapSource image, object rawImage, GlobalEnumerations.ImageTypes imageType)
        {
            // Unlike ShowData, this neither stops the busy indicator nor clears isError, so a
            // waiting item stays busy and keeps counting as an error.
            this.imgScannedImage.Visibility = Visibility.Visible;

            // The capture time becomes the moment of this call rather than a time supplied by the
            // caller.
            this.scanTime = DateTime.Now;
            this.imageSource = image;
            this.imgScannedImage.Source = this.imageSource;


            this.wpTopButtons.Visibility = Visibility.Visible;
            this.btnSave.IsEnabled = true;

            // The name is built from a hidden prefix and the second-resolution time, e.g.
            // "Image_2024.01.31_14-05-09", so two images captured in the same second get the same
            // default name.
            this.imageFileName = this.tbkFileNamePrefix.Text + "_" + this.scanTime.ToString("yyyy.MM.dd_HH-mm-ss");

            this.rawImageType = imageType;
            this.rawImage = rawImage;

            this.HideErrorMessage();
        }

        /// <summary>
        /// Display image with required information
        /// </summary>
        /// <param name="scannedAt">Time of capture</param>
        /// <param name="image">Wpf displayable image</param>
        /// <param name="type">Barcode type</param>
        /// <param name="rawImage">Raw representation of image</param>
        /// <param name="rawImageType">Type of image</param>
        public void ShowData(DateTime scannedAt, BitmapSource image, String type, object rawImage, GlobalEnumerations.ImageTypes rawImageType)
        {
            // Fields must be assigned before InitDisplayItems, which copies them into the text
            // blocks and the image.
            this.scanTime = scannedAt;
            this.imageSource = image;
            this.barcodeType = type;

            // The format uses only '.', '_' and '-' as separators, so the default name contains no
            // colons and stays valid as a file name.
            this.imageFileName = this.tbkFileNamePrefix.Text + "_" + this.scanTime.ToString("yyyy.MM.dd_HH-mm-ss");

            this.rawImage = rawImage;
            this.rawImageType = rawImageType;

            this.InitDisplayItems();
            this.HideErrorMessage();
            // Stopping the indicator also stops the timeout and raises EnableSoftTrigger, so an
            // image arriving in time never shows the error.
            this.StopBusyIndicator();

            this.wpTopButtons.Visibility = Visibility.Visible;
            this.btnSave.IsEnabled = true;

            // Only this path marks the item as a successful capture for GetImageScanCount.
            this.isError = false;
        }

        /// <summary>
        /// Shows retry button
        /// </summary>
        public void ShowRetryButton()
        {
            this.btnTryAgain.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hide header and footer information
        /// </summary>
        public void ShowHideHeaderAndFooter(Boolean isVisible)
        {
            if (isVisible)
            {
                this.wpTopLabels.Visibility = Visibility.Visible;
                this.tbkImageUri.Visibility = Visibility.Visible;
            }
            else
            {
                this.wpTopLabels.Visibility = Visibility.Collapsed;
                this.tbkImageUri.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows preview text instead of image
        /// </summary>
        public void ShowPreviewText()
        {
            // Clearing the source frees the image area for the text without touching imageSource,
            // so Save and Zoom still use the held image.
            this.imgScannedImage.Source = null;
            this.tbkPreviewText.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hide preview text item
        /// </summary>
        public void HidePreviewText()
        {
            this.tbkPreviewText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Update image file location for correct access
        /// </summary>
        /// <param name="filePath">Actual path to file</param>
        public void UpdateImageFileLocation(String filePath)
        {
            this.imageFilePath = filePath;
            this.tbkImageUri.Text = this.imageFilePath;

            // After this the item counts as saved, and a later Save produces a "_Copy" file name
            // instead of overwriting.
            this.isSavedToDisk = true;
        }

        /// <summary>
        /// Shows image item in error mode
        /// </summary>
        public void ShowErrorMessage()
        {
            // The error view shares the centred status panel, so the preview text is hidden first
            // to keep only one message showing.
            this.HidePreviewText();

            this.imgMessageIcon.Visibility = Visibility.Visible;
            this.wpErrorMessage.Visibility = Visibility.Visible;

            this.ucBusyIndicator.Visibility = Visibility.Collapsed;
            this.tbkImportText.Visibility = Visibility.Collapsed;

            this.wpTopButtons.Visibility = Visibility.Visible;
            // Save stays disabled in error mode, though Delete remains usable because the button
            // panel is made visible.
            this.btnSave.IsEnabled = false;
        }

        /// <summary>
        /// Hide image item message
        /// </summary>
        public void HideErrorMessage()
        {
            this.imgMessageIcon.Visibility = Visibility.Collapsed;
            this.wpErrorMessage.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Show busy indicator to signal pending image
        /// </summary>
        public void StartBusyIndicator()
        {
            this.imgScannedImage.Visibility = Visibility.Collapsed;
            // Clearing the source means a retry never shows the previous image while the new one
            // is awaited.
            this.imgScannedImage.Source = null;

            this.ucBusyIndicator.IsBusy = true;
            this.ucBusyIndicator.Visibility = Visibility.Visible;

            this.tbkImportText.Visibility = Visibility.Visible;

            // The timer is created once and reused, so repeated retries do not add extra Tick
            // handlers.
            if (this.waitTimer == null)
            {
                this.waitTimer = new DispatcherTimer();
                // An image that has not arrived within 18,000 ms (18 s) is treated as a failed
                // capture.
                this.waitTimer.Interval = TimeSpan.FromMilliseconds(18000);    // magic number
                this.waitTimer.Tick += new EventHandler(this.timerWaitTimer_Tick);
            }
            this.waitTimer.Start();
        }

        /// <summary>
        /// Hide busy indicator
        /// </summary>
        public void StopBusyIndicator()
        {
            // With no timer, meaning StartBusyIndicator never ran, nothing is hidden and
            // EnableSoftTrigger is not raised.
            if (this.waitTimer != null)
            {
                // Stopping first keeps a pending Tick from later showing the error on an item that
                // already has its image.
                this.waitTimer.Stop();
                this.ucBusyIndicator.IsBusy = false;
                this.ucBusyIndicator.Visibility = Visibility.Collapsed;
                this.tbkImportText.Visibility = Visibility.Collapsed;

                if (this.EnableSoftTrigger != null)
                {
                    this.EnableSoftTrigger();
                }
            }
        }

        /// <summary>
        /// Signals if any images are saved to the image item
        /// </summary>
        /// <returns></returns>
        public Boolean IsImageSaved()
        {
            // An item with no image, such as a waiting or timed-out one, counts as saved so it
            // does not trigger an unsaved warning.
            if (this.imageFilePath.Trim() == string.Empty && imageSource != null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Generate the event handlers for the control if required
        /// </summary>
        void GenerateEventHandlers()
        {
            // wire up loaded event to allow for deferred initialization allowing parent to be set to provide adequate context
            this.Loaded += new RoutedEventHandler(DataViewImageItem_Loaded);
        }

        /// <summary>
        /// Displays the Image item within this control.
        /// </summary>
        private void InitDisplayItems()
        {
            this.imgScannedImage.Visibility = Visibility.Visible;

            this.tbkTime.Text = this.scanTime.ToString("HH:mm");
            // An empty or blank type leaves the previous type text in place instead of clearing
            // it.
            if (this.barcodeType.Trim() != "")
            {
                this.tbkType.Text = this.barcodeType.ToUpper();
            }

            this.imgScannedImage.Source = this.imageSource;

            if (this.imageFilePath.Trim().Length > 0)
            {
                this.tbkImageUri.Text = this.imageFilePath;
            }
        }

        /// <summary>
        /// Wireup event to fill if required
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataViewImageItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoaded == false)
            {
                this.isLoaded = true;
            }
        }

        /// <summary>
        /// Timer to time out delay of image import
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerWaitTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before the error view is shown, so the timeout fires once per
            // wait and the soft trigger is re-enabled.
            this.StopBusyIndicator();

            this.ShowErrorMessage();

            if (this.CaptureError != null)
            {
                // Raised after the error view is showing, so a subscriber sees the item already in
                // its failed state.
                this.CaptureError();
            }
        }

        /// <summary>
        /// Retry last image capture
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTryAgain_Click(object sender, RoutedEventArgs e)
        {
            this.HideErrorMessage();
            // The indicator restarts the 18 s timeout before the new capture is requested, so the
            // timeout covers the whole request.
            this.StartBusyIndicator();

            this.CaptureNewImage();
        }

        /// <summary>
        /// Zoom image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks on a waiting or failed item are ignored, as is an item with no zoom
            // subscriber.
            if (this.imageSource != null && ZoomImage != null)
            {
                this.ZoomImage(this.imageSource);
            }
        }

        /// <summary>
        /// Delete item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Passes an empty path for images never written to disk, which the log treats as
            // remove-without-delete.
            this.DeleteImage(this.imageFilePath, this.imageItemGuid);
        }

        /// <summary>
        /// Save the the file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.imageSource != null)
            {
                // Once the item is saved, a later save proposes the name with "_Copy" appended,
                // e.g. "Image_2024.01.31_14-05-09_Copy".
                if (this.isSavedToDisk == false)
                {
                    this.SaveImage(imageFileName, this.rawImage, this.imageItemGuid, this.rawImageType);
                }
                else
                {
                    this.SaveImage(imageFileName + "_" + this.tbkCopy.Text, this.rawImage, this.imageItemGuid, this.rawImageType);
                }
            }
        }

        #endregion

        #region Event delegates
        public delegate void EnableSoftTriggerDelegate();
        public delegate void CaptureNewImageDelegate();
        public delegate void ZoomImageDelegate(BitmapSource Source);
        public delegate void SaveImageDelegate(String fileName, object source, Guid itemGuid, GlobalEnumerations.ImageTypes imageType);
        public delegate void DeleteImageDelegate(String path, Guid itemGuid);
        public delegate void CaptureErrorDelegate();
        #endregion

    }
}
