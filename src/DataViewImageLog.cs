using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using NGApplicationManager;
using NGDialogs;
using NGSolutionGlobals;

namespace NGDataView
{
    /// <summary>
    /// UI component that displays data view log information
    /// </summary>
    public partial class DataViewImageLog : UserControl
    {
        #region Private Variables

        /// <summary>
        /// Signals that data view is in capture mode
        /// </summary>
        private Boolean isInCaptureMode = false;

        /// <summary>
        /// Saves image height
        /// </summary>
        private int iActualHeight = 0;

        /// <summary>
        /// Saves image width
        /// </summary>
        private int iActualWidth = 0;

        #endregion

        #region Events

        /// <summary>
        /// Forwarded from items whose wait ends, after capture mode has been cleared.
        /// </summary>
        public event EnableSoftTriggerDelegate EnableSoftTrigger;
        /// <summary>
        /// Raised without a null check on every insert, capture and successful delete, so a
        /// subscriber is needed before any of these runs.
        /// </summary>
        public event DataViewImageCollectionChangedDelegate DataViewImageCollectionChanged;
        /// <summary>
        /// Raised without a null check after a successful delete.
        /// </summary>
        public event DataViewImageRemoveImageDelegate DataViewImageRemoveImage;

        #endregion


        #region Public Functions

        /// <summary>
        /// Explicit constructor
        /// </summary>
        public DataViewImageLog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Checks if log holds the maximum number of images
        /// </summary>
        /// <returns></returns>
        public Boolean IsLogFull()
        {
            // A pending capture sits at index 0 and is left out, so it never makes the log count
            // as full.
            int size = this.wpImageCollection.Children.Count;

            // finds loading item
            if (this.wpImageCollection.Children.Count > 0)
            {
                if ((wpImageCollection.Children[0] as DataViewImageItem).IsWaitingForImage())
                {
                    size = this.wpImageCollection.Children.Count - 1;
                }
            }

            // check if buffer is full
            if (size < 100) // magic number
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts a new image onto the log
        /// </summary>
        /// <param name="scannedImage">WPF consumable image object from data view manger</param>
        /// <param name="type">String representaion of barcode read</param>
        public Guid InsetNewImage(DateTime scannedAt, BitmapSource scannedImage, String type, object rawImage, GlobalEnumerations.ImageTypes rawImageType)
        {
            Guid tempGuid = Guid.NewGuid();

            // Outside capture mode each image becomes a new item at the front, newest first.
            if (!isInCaptureMode)
            {
                DataViewImageItem di = new DataViewImageItem();
                di.Margin = new Thickness(14, 8, 6, 4);

                // Inserted before ShowData so the control is in the visual tree when its display
                // is filled in.
                this.wpImageCollection.Children.Insert(0, di);
                di.ShowData(scannedAt, scannedImage, type, rawImage, rawImageType);

                // ShowData already ran StopBusyIndicator, and with no timer it raised nothing, so
                // subscribing afterwards misses no event.
                di.EnableSoftTrigger += new DataViewImageItem.EnableSoftTriggerDelegate(image_EnableSoftTrigger);

                di.ZoomImage += new DataViewImageItem.ZoomImageDelegate(image_ZoomImage);
                di.SaveImage += new DataViewImageItem.SaveImageDelegate(image_SaveImage);
                di.DeleteImage += new DataViewImageItem.DeleteImageDelegate(image_DeleteImage);
                this.spDefaultMessage.Visibility = Visibility.Collapsed;

                tempGuid = di.ImageItemGuid;
            }
            else if (this.wpImageCollection.Children.Count > 0)
            {
                (wpImageCollection.Children[0] as DataViewImageItem).ShowData(scannedAt, scannedImage, type, rawImage, rawImageType);
                // The Guid handed back is the placeholder's, so later saves and deletes find the
                // same item.
                tempGuid = (wpImageCollection.Children[0] as DataViewImageItem).ImageItemGuid;
            }

            this.DataViewImageCollectionChanged();
            return tempGuid;
        }

        /// <summary>
        /// Inserts the wait image item for the next capture
        /// </summary>
        public void CaptureNewImage()
        {
            DataViewImageItem di = new DataViewImageItem();
            di.Margin = new Thickness(14, 8, 6, 4);
            di.VerticalAlignment = VerticalAlignment.Top;

            // The placeholder goes to index 0 because InsetNewImage and IsLogFull look for it only
            // there.
            this.wpImageCollection.Children.Insert(0, di);
            di.StartBusyIndicator();

            di.EnableSoftTrigger += new DataViewImageItem.EnableSoftTriggerDelegate(image_EnableSoftTrigger);

            di.ZoomImage += new DataViewImageItem.ZoomImageDelegate(image_ZoomImage);
            di.SaveImage += new DataViewImageItem.SaveImageDelegate(image_SaveImage);
            di.DeleteImage += new DataViewImageItem.DeleteImageDelegate(image_DeleteImage);
            this.spDefaultMessage.Visibility = Visibility.Collapsed;

            // Stays true until the placeholder's busy indicator stops, whether by image arrival,
            // timeout or ClearLog, via image_EnableSoftTrigger.
            isInCaptureMode = true;

            this.DataViewImageCollectionChanged();
        }

        /// <summary>
        /// Calculate the number of images scanned sucessfully
        /// </summary>
        public int GetImageScanCount()
        {
            int scannedImages = 0;

            for (int index = 0; index < this.wpImageCollection.Children.Count; index++)
            {
                // Counts only items filled by ShowData; waiting and timed-out placeholders remain
                // errors.
                if ((wpImageCollection.Children[index] as DataViewImageItem).IsError == false)
                {
                    scannedImages++;
                }
            }

            return scannedImages;
        }

        /// <summary>
        /// Calculate the number of attemps
        /// </summary>
        /// <returns></returns>
        public int GetImageScanAttemptCount()
        {
            // Includes the waiting placeholder and failed captures, so it can exceed
            // GetImageScanCount.
            return this.wpImageCollection.Children.Count;
        }

        /// <summary>
        /// Clear the entire Imagelist
        /// </summary>
        public void ClearLog()
        {
            // Items are cleared without checking for unsaved images; callers can check
            // FindUnsavedImages first. A pending capture's wait is ended first, which leaves
            // capture mode, so an image that still arrives becomes a new item.
            if (this.wpImageCollection.Children.Count > 0 && (wpImageCollection.Children[0] as DataViewImageItem).IsWaitingForImage())
                (wpImageCollection.Children[0] as DataViewImageItem).StopBusyIndicator();
            this.wpImageCollection.Children.Clear();
            this.spDefaultMessage.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Check if any image in the list is unsaved
        /// </summary>
        /// <returns></returns>
        public Boolean FindUnsavedImages()
        {
            for (int index = 0; index < this.wpImageCollection.Children.Count; index++)
            {
                if ((wpImageCollection.Children[index] as DataViewImageItem).IsImageSaved() == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Update the image item with file location
        /// </summary>
        /// <param name="path">Actual path</param>
        /// <param name="itemGuid">Unique identifier</param>
        void UpdateImageLocation(String path, Guid itemGuid)
        {
            for (int index = 0; index < this.wpImageCollection.Children.Count; index++)
            {
                // Guids are unique per item, so the first match is the only one and the loop stops
                // there.
                if ((wpImageCollection.Children[index] as DataViewImageItem).ImageItemGuid.Equals(itemGuid))
                {
                    (wpImageCollection.Children[index] as DataViewImageItem).UpdateImageFileLocation(path);
                    break;
                }
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Display file io error 
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="category"></param>
        private void ShowFileIOError(GlobalEnumerations.IOReturnCodes errorCode, GlobalEnumerations.IOCategory category)
        {
            MessageDialog md = new MessageDialog();

            switch (errorCode)
            {
                case GlobalEnumerations.IOReturnCodes.IPATH_INVALID:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FileIOErrorInvalidFilePath, category);
                    break;
                case GlobalEnumerations.IOReturnCodes.IPATH_NOT_FOUND:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FileIOErrorFileNotFound, category);
                    break;
                case GlobalEnumerations.IOReturnCodes.IFILE_WRITE_ACCESS:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FileIOErrorWriteAccessDenied, category);
                    break;
                case GlobalEnumerations.IOReturnCodes.IFAILURE:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FileIOErrorFailure, category);
                    break;
                case GlobalEnumerations.IOReturnCodes.IFILE_READ_ACCESS:
                    md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.FileIOErrorReadAccessDenied, category);
                    break;
                // Codes not listed, success among them, show no dialog.
                default:
                    md = null;
                    return;
            }

            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();
            md = null;
        }

        /// <summary>
        /// Display images zoom pane
        /// </summary>
        /// <param name="source"></param>
        void image_ZoomImage(BitmapSource source)
        {
            // Sizes of zero fall back to 640 by 480 so Actual Size always has a usable size.
            if (source.Height > 0 && source.Width > 0)
            {
                // BitmapSource Height and Width are in device-independent units, so this matches
                // pixels only at 96 dpi.
                this.iActualHeight = (int)source.Height;
                this.iActualWidth = (int)source.Width;
            }
            else
            {
                // magic number
                this.iActualHeight = 480;
                this.iActualWidth = 640;
            }

            this.bdBorderZoom.Visibility = Visibility.Visible;
            this.imgZoomed.Source = source;
            // Each zoom opens at the 320 by 240 default rather than the last zoom level.
            this.btnRestore_Click(null, null);
        }

        /// <summary>
        /// Remove the image from the list
        /// </summary>
        /// <param name="path"></param>
        /// <param name="itemGuid"></param>
        void image_DeleteImage(String path, Guid itemGuid)
        {
            MessageDialog md = new MessageDialog();
            md.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ReconfirmImageDeletion, null);
            md.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            md.ShowDialog();

            // Nothing is removed unless the user confirms with OK.
            if (md.ActionType == GlobalEnumerations.MessageActionType.OK)
            {
                for (int index = 0; index < this.wpImageCollection.Children.Count; index++)
                {
                    if ((wpImageCollection.Children[index] as DataViewImageItem).ImageItemGuid.Equals(itemGuid))
                    {
                        // A saved image is removed from the log only after its file is deleted, so
                        // a failed delete keeps the item and shows the error.
                        if (path.Trim() != string.Empty)
                        {
                            GlobalEnumerations.IOReturnCodes status = ApplicationManager.GetManager().DeleteImageFile(path);
                            if (status == GlobalEnumerations.IOReturnCodes.ISUCCESS)
                            {
                                this.wpImageCollection.Children.RemoveAt(index);
                                this.DataViewImageRemoveImage(itemGuid);
                                this.DataViewImageCollectionChanged();
                            }
                            else
                            {
                                ShowFileIOError(status, GlobalEnumerations.IOCategory.FileWriteOperation);
                            }
                        }
                        else
                        {
                            // An image that was never saved has no file and is removed straight
                            // away.
                            this.wpImageCollection.Children.RemoveAt(index);
                            this.DataViewImageRemoveImage(itemGuid);
                            this.DataViewImageCollectionChanged();
                        }
                        // The list was just changed, so the loop has to stop before its index goes
                        // past the end.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Save image to disk
        /// </summary>
        /// <param name="source"></param>
        void image_SaveImage(String fileName, object source, Guid itemGuid, GlobalEnumerations.ImageTypes imageType)
        {
            GlobalEnumerations.IOReturnCodes status = GlobalEnumerations.IOReturnCodes.ISUCCESS;
            String sExtension = "bmp";
            // The filter index is 1-based in the filter string built below: 1 is BMP, 3 is JPEG
            // and 5 is the TIFF entry, which is appended only for TIFF images.
            int filterIndex = 1;

            switch (imageType)
            {
                case GlobalEnumerations.ImageTypes.IMAGE_BITMAP:
                    sExtension = "bmp";
                    break;
                case GlobalEnumerations.ImageTypes.IMAGE_JPEG:
                    sExtension = "jpg";
                    filterIndex = 3;
                    break;
                case GlobalEnumerations.ImageTypes.IMAGE_TIFF:
                    sExtension = "tif";
                    filterIndex = 5;
                    break;
                default:
                    break;
            }
            String savePath = NGCommonDialogs.SaveImage(Paths.DataViewImagePath, fileName, sExtension,
                "24-bit Bitmap (*.bmp)|*.bmp|GIF (*.gif)|*.gif|JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png" +
                    (imageType == GlobalEnumerations.ImageTypes.IMAGE_TIFF ? "|TIFF (*.tif)|*.tif" : ""), filterIndex);

            // A null path means the save dialog was cancelled; in that case nothing is written and
            // no error is shown.
            if (savePath != null && source != null)
            {
                status = ApplicationManager.GetManager().SaveImageToPC(savePath, source, true, imageType);
                if (status == GlobalEnumerations.IOReturnCodes.ISUCCESS)
                {
                    // The item is marked saved only when the write succeeds, so a failure leaves
                    // it flagged as unsaved.
                    this.UpdateImageLocation(savePath, itemGuid);
                }
                else
                {
                    ShowFileIOError(status, GlobalEnumerations.IOCategory.FileWriteOperation);
                }
            }
        }

        /// <summary>
        /// Unfreeze the soft trigger button on ui
        /// </summary>
        void image_EnableSoftTrigger()
        {
            // Cleared first so an image that arrives next makes a new item instead of refilling
            // the finished placeholder.
            this.isInCaptureMode = false;

            this.EnableSoftTrigger();
        }

        /// <summary>
        /// Reset main window image log processes which are not persited after a navigation
        /// </summary>
        public void ResetImageLog()
        {
            this.btnCloseZoomPane_Click(null, null);
        }

        #endregion

        #region Event handlers for zoom pane
        /// <summary>
        /// Close zoom pane
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCloseZoomPane_Click(object sender, RoutedEventArgs e)
        {
            this.imgZoomed.Source = null;
            this.imgZoomed.Width = 320;
            this.imgZoomed.Height = 240;

            this.bdBorderZoom.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Zoom out
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Shrinking stops once the width is 100 or less; each step takes off a quarter, e.g.
            // 320 to 240.
            if (this.imgZoomed.ActualWidth > 100)
            {
                // Width is reduced using ActualWidth but height using the set Height, so the two
                // can drift apart if layout changes the rendered width.
                this.imgZoomed.Width -= this.imgZoomed.ActualWidth * 0.25;
                this.imgZoomed.Height -= this.imgZoomed.Height * 0.25;
            }
        }

        /// <summary>
        /// Zoom in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Each step adds a quarter, e.g. 320 to 400, and growth stops once the width reaches
            // 1600.
            if (this.imgZoomed.ActualWidth < 1600)
            {
                this.imgZoomed.Width += this.imgZoomed.ActualWidth * 0.25;
                this.imgZoomed.Height += this.imgZoomed.Height * 0.25;
            }
        }

        /// <summary>
        /// Fit image to screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFitInView_Click(object sender, RoutedEventArgs e)
        {
            // Fills 3.5/4.5 of the pane, about 78 %, e.g. a 900-wide pane gives 700.
            this.imgZoomed.Width = this.bdBorderZoom.ActualWidth - this.bdBorderZoom.ActualWidth / 4.5;  // magic no
            this.imgZoomed.Height = this.bdBorderZoom.ActualHeight - this.bdBorderZoom.ActualHeight / 4.5;  // magic no
        }

        /// <summary>
        /// Reset image to the default zoom size
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            this.imgZoomed.Width = 320;
            this.imgZoomed.Height = 240;
        }

        /// <summary>
        /// Zoom to actual size
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnActual_Click(object sender, RoutedEventArgs e)
        {
            // Uses the size recorded when the zoom pane was opened, or 640 by 480 when the image
            // reported no size.
            this.imgZoomed.Width = this.iActualWidth;
            this.imgZoomed.Height = this.iActualHeight;
        }
        #endregion

        #region Event delegates
        public delegate void EnableSoftTriggerDelegate();
        public delegate void DataViewImageCollectionChangedDelegate();
        public delegate void DataViewImageRemoveImageDelegate(Guid itemGuid);
        #endregion
    }
}
