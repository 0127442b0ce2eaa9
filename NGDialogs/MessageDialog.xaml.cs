/*
 * Shows a modal message picked by a MessageDialogType and records which button closed it. The
 * caller creates the dialog and calls SetMessageDialogType. That call fills the text from Texts,
 * with DetailText's string in place of {0}, and rebuilds the buttons. After the window has closed,
 * the caller reads ActionType. Each button's click handler stores its own action before closing
 * the window. The constructor presets Cancel, so a window closed any other way reports Cancel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using NGSolutionGlobals;

namespace NGDialogs
{
    /// <summary>
    /// A modal message: information with one OK button, or a confirmation with the action the
    /// caller checks for and Cancel. ActionType is the button pressed.
    /// </summary>
    public partial class MessageDialog : Window
    {
        /// <summary>
        /// The text of each message; {0} is the detail the caller hands in.
        /// </summary>
        static readonly Dictionary<GlobalEnumerations.MessageDialogType, string> Texts = new Dictionary<GlobalEnumerations.MessageDialogType, string>
        {
            { GlobalEnumerations.MessageDialogType.Exit, "End this session and go back to the scanner list?" },
            { GlobalEnumerations.MessageDialogType.ClearTextLog, "Clear all scans from the data log?" },
            { GlobalEnumerations.MessageDialogType.ClearImageLog, "Clear all images from the image log?" },
            { GlobalEnumerations.MessageDialogType.UnSavedData, "The image log has images that are not saved. Save them before closing?" },
            { GlobalEnumerations.MessageDialogType.ReconfirmImageDeletion, "Delete this image? If it was saved, its file is deleted too." },
            { GlobalEnumerations.MessageDialogType.DataBufferFull, "The data log is full. Clear it to log new scans." },
            { GlobalEnumerations.MessageDialogType.ImageBufferFull, "The image log is full. Delete or clear images to log new ones." },
            { GlobalEnumerations.MessageDialogType.ImageSettingBaseLine, "The settings shown are the scanner's current settings. Change them, test them with a capture, and save the ones you want to keep." },
            { GlobalEnumerations.MessageDialogType.FirmwareUnloaded, "The scanner's plug-in is not loaded. A newer plug-in is available for it." },
            { GlobalEnumerations.MessageDialogType.FirmwareUpdateRequire, "The scanner's settings were changed. Update the scanner with them now?" },
            { GlobalEnumerations.MessageDialogType.IMAGESETTING_SCROLL, "The changed settings are not saved. Move to another image and drop them?" },
            { GlobalEnumerations.MessageDialogType.IMAGESETTING_CAPTURE, "The changed settings are not on the scanner yet. Capture with its current settings?" },
            { GlobalEnumerations.MessageDialogType.IMAGESETTING_DELETE, "Delete this image and its settings?" },
            { GlobalEnumerations.MessageDialogType.FILE_ALREADY_EXISTS, "{0} failed: the file already exists." },
            { GlobalEnumerations.MessageDialogType.FILE_NOT_FOUND, "{0} failed: the file was not found." },
            { GlobalEnumerations.MessageDialogType.FILE_INVALID, "{0} failed: the file is not valid." },
            { GlobalEnumerations.MessageDialogType.FILE_MISSING_EXTENTION, "{0} failed: the file name has no extension." },
            { GlobalEnumerations.MessageDialogType.FILE_UNKNOWN_EXTENTION, "{0} failed: the file extension is not known." },
            { GlobalEnumerations.MessageDialogType.FileIOErrorInvalidFilePath, "{0} failed: the path is not valid." },
            { GlobalEnumerations.MessageDialogType.FileIOErrorFileNotFound, "{0} failed: the path was not found." },
            { GlobalEnumerations.MessageDialogType.FileIOErrorWriteAccessDenied, "{0} failed: no permission to write the file." },
            { GlobalEnumerations.MessageDialogType.FileIOErrorReadAccessDenied, "{0} failed: no permission to read the file." },
            { GlobalEnumerations.MessageDialogType.FileIOErrorFailure, "{0} failed." },
            { GlobalEnumerations.MessageDialogType.e_ConfigurationError, "The configuration of {0} is not valid." },
            { GlobalEnumerations.MessageDialogType.e_ConfigurationPluginError, "No plug-in was found for the configuration of {0}." },
            { GlobalEnumerations.MessageDialogType.e_ConfigurationReadError, "The scanner's configuration could not be read." },
            { GlobalEnumerations.MessageDialogType.e_NoPluginAvailable, "No plug-in is available for {0}." },
            { GlobalEnumerations.MessageDialogType.e_ScannerBusyWarning, "The scanner is busy. Try again when it is free." },
            { GlobalEnumerations.MessageDialogType.e_WarningBluetoothRestriction, "Bluetooth scanners can't be used here. Connect the scanner by USB." }
        };

        public MessageDialog()
        {
            InitializeComponent();
            // Closing through the title bar runs no click handler, so this preset is what
            // ActionType reports in that case.
            ActionType = GlobalEnumerations.MessageActionType.Cancel;
        }

        /// <summary>
        /// The button the user pressed; Cancel when the dialog was closed without a choice.
        /// </summary>
        public GlobalEnumerations.MessageActionType ActionType { get; private set; }

        /// <summary>
        /// Sets the text (with the detail: a file name, an IOCategory or an RSMScanner) and the buttons.
        /// </summary>
        public void SetMessageDialogType(GlobalEnumerations.MessageDialogType type, object detail)
        {
            // Texts[type] throws KeyNotFoundException for a type with no entry. Texts without {0}
            // ignore the detail. A null from DetailText is formatted as an empty string. For
            // example, FILE_NOT_FOUND with IOCategory.ConfigurationFileIO gives "Saving the
            // configuration failed: the file was not found."
            tbkMessage.Text = string.Format(Texts[type], DetailText(detail));
            // Without this, a second call on the same dialog would add its buttons after the first
            // call's buttons.
            spButtons.Children.Clear();
            // Confirmations get an action button followed by a button that reports Cancel. Every
            // type without a case gets a single OK button.
            switch (type)
            {
                case GlobalEnumerations.MessageDialogType.Exit:
                    AddButton("Exit", GlobalEnumerations.MessageActionType.Apply);
                    AddButton("Cancel", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                case GlobalEnumerations.MessageDialogType.ClearTextLog:
                case GlobalEnumerations.MessageDialogType.ClearImageLog:
                    AddButton("Clear", GlobalEnumerations.MessageActionType.Apply);
                    AddButton("Cancel", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                case GlobalEnumerations.MessageDialogType.ReconfirmImageDeletion:
                    AddButton("Delete", GlobalEnumerations.MessageActionType.OK);
                    AddButton("Cancel", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                // MSG_OK is an alias of OK, so these confirmations report the same value as
                // ReconfirmImageDeletion's Delete button.
                case GlobalEnumerations.MessageDialogType.IMAGESETTING_SCROLL:
                case GlobalEnumerations.MessageDialogType.IMAGESETTING_CAPTURE:
                    AddButton("OK", GlobalEnumerations.MessageActionType.MSG_OK);
                    AddButton("Cancel", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                // MSG_YES is an alias of Yes, so a caller may compare against either name.
                case GlobalEnumerations.MessageDialogType.IMAGESETTING_DELETE:
                    AddButton("Yes", GlobalEnumerations.MessageActionType.MSG_YES);
                    AddButton("No", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                // "Close anyway" reports Cancel, so the caller cannot tell it apart from closing
                // the window.
                case GlobalEnumerations.MessageDialogType.UnSavedData:
                    AddButton("Save images", GlobalEnumerations.MessageActionType.SaveImage);
                    AddButton("Close anyway", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                case GlobalEnumerations.MessageDialogType.FirmwareUpdateRequire:
                    AddButton("Update now", GlobalEnumerations.MessageActionType.UpdateNow);
                    AddButton("Cancel", GlobalEnumerations.MessageActionType.Cancel);
                    break;
                // Covers the informational and error types. Closing one of these through the title
                // bar still reports Cancel, not OK.
                default:
                    AddButton("OK", GlobalEnumerations.MessageActionType.OK);
                    break;
            }
        }

        /// <summary>
        /// Turns the caller's detail into the text for {0}. A scanner gives its model and serial,
        /// for example "Model (serial 123)". An IOCategory gives a phrase, with FileWriteOperation
        /// falling to "Writing the file". A string is returned as is. Null or any other type gives
        /// null.
        /// </summary>
        static string DetailText(object detail)
        {
            RSMScanner scanner = detail as RSMScanner;
            if (scanner != null)
                return scanner.Model + " (serial " + scanner.SerialNumber + ")";
            // The is test matches a boxed IOCategory, so the cast that follows cannot fail.
            if (detail is GlobalEnumerations.IOCategory)
            {
                switch ((GlobalEnumerations.IOCategory)detail)
                {
                    case GlobalEnumerations.IOCategory.ThumbnailImageFileIO: return "Saving the image";
                    case GlobalEnumerations.IOCategory.ConfigurationFileIO: return "Saving the configuration";
                    default: return "Writing the file";
                }
            }
            return detail as string;
        }

        void AddButton(string text, GlobalEnumerations.MessageActionType action)
        {
            // The left margin of 8 spaces the buttons apart, since they are added one after
            // another to spButtons.
            Button button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
            // Only a Cancel-valued button is a cancel button, so Escape presses it. For
            // UnSavedData that button is "Close anyway".
            button.IsCancel = action == GlobalEnumerations.MessageActionType.Cancel;
            // The lambda captures this call's action, so each button reports its own value and not
            // the last one added.
            button.Click += (sender, e) =>
            {
                ActionType = action;
                Close();
            };
            spButtons.Children.Add(button);
        }
    }
}
