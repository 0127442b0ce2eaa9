/*
 * Holds the enums shared by the dialogs, the data view and the scanner objects. An alias has the
 * same underlying value as the name it points to. Aliases therefore compare equal, and one switch
 * cannot use two of them as separate case labels. A value declared after an alias continues
 * counting from the alias's value.
 */
namespace NGSolutionGlobals
{
    /// <summary>
    /// The enumerations shared by the whole program. Where the views name one value differently,
    /// the value is declared once and the other names are aliases of it.
    /// </summary>
    public static class GlobalEnumerations
    {
        public enum DataViewState
        {
            /// <summary>
            /// ScannerList, SCANNER_LIST and offline are all 0. Counting resumes after the alias,
            /// so MODE is 1, Textlog 2, Imagelog 3 and Imagesettings 4.
            /// </summary>
            ScannerList, SCANNER_LIST = ScannerList, offline = ScannerList,
            MODE, trouble_shoot = MODE, e_DataViewContent = MODE,
            Textlog, TEXT = Textlog, lobby = Textlog,
            Imagelog, IMAGE = Imagelog, image_view = Imagelog,
            Imagesettings, PROPERTIES = Imagesettings, image_settings = Imagesettings
        }

        public enum ScannerCommunicationMode
        {
            /// <summary>
            /// None is 0 and so is the default value. The four transports are 1 to 4, and
            /// MessagingUSB is 5.
            /// </summary>
            None,
            USBHID, Hid = USBHID, HID = USBHID, DATA_USB_HID = USBHID,
            USBOPOS, Opos = USBOPOS, SPP = USBOPOS, DATA_USB_OPOS = USBOPOS,
            USBSNAPI, SnapiBc = USBSNAPI, SSI = USBSNAPI, DATA_USB_SNAPI = USBSNAPI,
            IVIZIONHIDIBMSNAPI, SnapiImg = IVIZIONHIDIBMSNAPI, Snapi = IVIZIONHIDIBMSNAPI, IMAGE_USB_SNAPI = IVIZIONHIDIBMSNAPI,
            MessagingUSB
        }

        /// <summary>
        /// PluginNONE and Unknown are both 0, and PluginAvailable is 1.
        /// </summary>
        public enum NGPluginTypes { PluginNONE, Unknown = PluginNONE, PluginAvailable }

        /// <summary>
        /// Cancel is 0, the default, which MessageDialog also presets. OK and MSG_OK are 1, Yes and
        /// MSG_YES are 2, and Apply through UpdateNow are 3 to 6.
        /// </summary>
        public enum MessageActionType { Cancel, OK, MSG_OK = OK, Yes, MSG_YES = Yes, Apply, SaveImage, ExportImage, UpdateNow }

        /// <summary>
        /// Each alias shares a value with the IMAGE_ name on the same line.
        /// </summary>
        public enum ImageTypes
        {
            IMAGE_BITMAP, ImageType_BMP = IMAGE_BITMAP,
            IMAGE_JPEG, ImageType_KIM = IMAGE_JPEG,
            IMAGE_TIFF, ImageType_PFF = IMAGE_TIFF
        }

        /// <summary>
        /// ISUCCESS and SUCCESS are both 0, so any nonzero code is a failure or a warning.
        /// </summary>
        public enum IOReturnCodes
        {
            ISUCCESS, SUCCESS = ISUCCESS,
            IFAILURE, IPATH_INVALID, IPATH_NOT_FOUND, IFILE_WRITE_ACCESS, IFILE_READ_ACCESS,
            FILE_ALREADY_EXISTS, FILE_NOT_FOUND, INVALID_FILE,
            WARNING_FILE_MISSING_EXTENTION, WARNING_FILE_UNKNOWN_EXTENTION
        }

        /// <summary>
        /// Every value is a key in MessageDialog.Texts. A new value needs an entry there, or
        /// SetMessageDialogType throws.
        /// </summary>
        public enum MessageDialogType
        {
            Exit, ClearTextLog, ClearImageLog, UnSavedData, ReconfirmImageDeletion,
            DataBufferFull, ImageBufferFull, ImageSettingBaseLine,
            FirmwareUnloaded, FirmwareUpdateRequire,
            IMAGESETTING_SCROLL, IMAGESETTING_CAPTURE, IMAGESETTING_DELETE,
            FILE_ALREADY_EXISTS, FILE_NOT_FOUND, FILE_INVALID, FILE_MISSING_EXTENTION, FILE_UNKNOWN_EXTENTION,
            FileIOErrorInvalidFilePath, FileIOErrorFileNotFound, FileIOErrorWriteAccessDenied,
            FileIOErrorReadAccessDenied, FileIOErrorFailure,
            e_ConfigurationError, e_ConfigurationPluginError, e_ConfigurationReadError,
            e_NoPluginAvailable, e_ScannerBusyWarning, e_WarningBluetoothRestriction
        }

        public enum SpecialCharacterViewMode { HideSpecialCharacters, ShowSpecialCharacters }

        public enum LoadDialogType
        {
            DataViewReportConfiguration, FullscreenPrintScanner, HelpHIDOPOScommMode, HelpSNAPIcommMode, e_ImageSettings
        }

        /// <summary>
        /// FileWriteOperation is 0, the default. MessageDialog words it "Writing the file".
        /// </summary>
        public enum IOCategory { FileWriteOperation, ThumbnailImageFileIO, ConfigurationFileIO }

        public enum ConfigurationCompatibilities { COMPATIBLE, INCOMPATIBLE }

        public enum RSMScannerStates { READY, ERROR, INCOMPATIBLE, BEEP, SOUND_ON, LED_ON, LED_OFF }

        public enum DataViewReportTypes { TEXT, IMAGE }

        public enum GlobalActions
        {
            NEW_CONFIGURATION, OPEN_CONFIGURATION, UPDATE_123SCAN_FROM_FILE, LOAD_DEVICE_CONFIGURATION,
            PRINT_BARCODE, VIEW_USB_SCANNERS, VIEW_RS232_SCANNERS, DATA_RULES_LIBRARY, UPDATE_FIRMWARE,
            CONTEXT_HELP, QUIT_APPLICATION, NEW_SMSPACKAGE, OPEN_SMSPACKAGE, OPEN_STATISTICS, OPEN_STATISTICS_FILE
        }

        public enum ScannerContext { e_MainTab }

        /// <summary>
        /// Loaded is 0, so a default value reads as loaded, and every other value names an error.
        /// </summary>
        public enum ScannerObjectStates
        {
            Loaded,
            ErrorConfPluginNotFound, ErrorScannerConfigurationError,
            ErrorCONFIGReadError, ErrorCONFIGIncompleteConfiguration
        }
    }
}
