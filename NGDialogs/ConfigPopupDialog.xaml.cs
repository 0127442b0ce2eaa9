/*
 * Builds a printable FlowDocument for one kind of report and shows it in a viewer with Print and
 * Close buttons. SetReportDialogDisplayType picks the content by dialog type, casts the data to
 * what that kind expects and hands the finished document to the viewer. AddReport,
 * AddImageSettings and AddModeHelp fill the document through the shared AddParagraph, NewTable and
 * AddRow helpers and set the window title. Printing reuses the viewer's document, sizing its pages
 * to the printer's printable area for the print job and then restoring them.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using NGSolutionGlobals;

namespace NGDialogs
{
    /// <summary>
    /// Shows a report as a document that the user can print.
    /// </summary>
    public partial class ConfigPopupDialog : Window
    {
        public ConfigPopupDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the document: the validation report (ReportConfigData), the image settings or the
        /// communication mode help of a scanner DOM, or the USB mode page (no data).
        /// </summary>
        public void SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType type, object data)
        {
            // The document takes the window's font family, so it matches the dialog around it; 40
            // units of padding frame each page.
            FlowDocument document = new FlowDocument { FontFamily = FontFamily, FontSize = 13, PagePadding = new Thickness(40) };
            // Each case casts data to the type it needs, and a value of another type throws
            // InvalidCastException. A type that no case names leaves the document empty and the
            // title unchanged, but the empty document is still shown.
            switch (type)
            {
                case GlobalEnumerations.LoadDialogType.DataViewReportConfiguration:
                    AddReport(document, (ReportConfigData)data);
                    break;
                case GlobalEnumerations.LoadDialogType.FullscreenPrintScanner:
                    AddImageSettings(document, (Scanner)data);
                    break;
                case GlobalEnumerations.LoadDialogType.HelpHIDOPOScommMode:
                    AddModeHelp(document, (Scanner)data, "USB HID keyboard mode types the data into the application that has the focus, as a keyboard does. "
                        + "USB OPOS mode sends the data to point-of-sale applications through an OPOS driver.");
                    break;
                case GlobalEnumerations.LoadDialogType.HelpSNAPIcommMode:
                    AddModeHelp(document, (Scanner)data, "USB SNAPI mode sends barcode data, and images in its imaging mode, to applications "
                        + "through the SNAPI driver, which can also configure the scanner.");
                    break;
                // This case builds the USB mode page and ignores data.
                case GlobalEnumerations.LoadDialogType.e_ImageSettings:
                    Title = "USB modes";
                    AddParagraph(document, "Put a scanner into a USB mode", true);
                    AddParagraph(document, "This program reads scanners in USB HID keyboard, USB OPOS and USB SNAPI mode.", false);
                    List steps = new List { MarkerStyle = TextMarkerStyle.Decimal };
                    steps.ListItems.Add(new ListItem(new Paragraph(new Run("Connect the scanner to a USB port of this PC."))));
                    steps.ListItems.Add(new ListItem(new Paragraph(new Run("Find the host-mode barcode of one of these modes in the scanner's guide."))));
                    steps.ListItems.Add(new ListItem(new Paragraph(new Run("Scan that barcode with the scanner."))));
                    steps.ListItems.Add(new ListItem(new Paragraph(new Run("Refresh the scanner list; the scanner appears in it."))));
                    document.Blocks.Add(steps);
                    break;
            }
            fdViewer.Document = document;
        }

        void AddReport(FlowDocument document, ReportConfigData report)
        {
            // isImage decides both the fourth column's header and whether each row shows text or a
            // picture.
            bool isImage = report.ReportType == GlobalEnumerations.DataViewReportTypes.IMAGE;
            ScannerEx scanner = report.DataViewScannerObj;
            Title = "Validation report";
            AddParagraph(document, "Validation report", true);
            AddParagraph(document, "Session start: " + report.SessionStart, false);
            AddParagraph(document, "Mode: " + report.Mode, false);
            // A report without a scanner prints nothing after "Scanner: ".
            AddParagraph(document, "Scanner: " + (scanner == null ? string.Empty : scanner.Model + ", serial " + scanner.SerialNumber), false);
            AddParagraph(document, "Total scans: " + report.TotalScans, false);

            // Four columns, where the last is three times as wide as each of the others (3*
            // against 1*).
            Table table = NewTable(document, "Time", "Type", "Length", isImage ? "Image" : "Data");
            // The report's flag picks the view mode that ScanData.ToText uses to render each
            // item's raw data.
            GlobalEnumerations.SpecialCharacterViewMode mode = report.DisplaySpecialChars
                ? GlobalEnumerations.SpecialCharacterViewMode.ShowSpecialCharacters
                : GlobalEnumerations.SpecialCharacterViewMode.HideSpecialCharacters;
            foreach (DataViewInfo item in report.ReportScanItem)
            {
                // ItemTime is written on a 24-hour clock, for example 14:05:09. For image reports
                // the data cell starts out holding an empty string and is replaced below.
                TableRow row = AddRow(table, item.ItemTime.ToString("HH:mm:ss"), item.ItemTypeDesc, item.ItemLength.ToString(),
                    isImage ? string.Empty : ScanData.ToText(item.RawData, mode));
                if (isImage)
                {
                    // Without rewinding, decoding would start at the stream's current position.
                    // OnLoad reads the whole stream at EndInit, so the image does not hold on to
                    // the stream afterwards.
                    item.ImageData.Seek(0, SeekOrigin.Begin);
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = item.ImageData;
                    image.EndInit();
                    // Cells[3] is the fourth column. Its text paragraph is swapped for the
                    // picture, which is capped at 240 units wide.
                    row.Cells[3].Blocks.Clear();
                    row.Cells[3].Blocks.Add(new BlockUIContainer(new Image { Source = image, MaxWidth = 240, HorizontalAlignment = HorizontalAlignment.Left }));
                }
            }
        }

        void AddImageSettings(FlowDocument document, Scanner scanner)
        {
            Title = "Image settings";
            AddParagraph(document, "Image settings", true);
            AddParagraph(document, "Configuration: " + scanner.ConfigName, false);
            // Only top-level groups named exactly "Imaging" are shown. This name test is
            // case-sensitive and does not check the group's UI type.
            foreach (ParameterGroup imaging in scanner.ScannerParameters.Select(i => i.Item).OfType<ParameterGroup>().Where(g => g.Name == "Imaging"))
            {
                // Each subgroup of Imaging becomes its own heading and table. Parameters that sit
                // directly in Imaging, and groups nested deeper than one level, do not appear.
                foreach (ParameterGroup category in imaging.Items.Select(i => i.Item).OfType<ParameterGroup>())
                {
                    AddParagraph(document, category.Name, true);
                    Table table = NewTable(document, "Parameter", "Value");
                    foreach (Parameter parameter in category.Items.Select(i => i.Item).OfType<Parameter>())
                        AddRow(table, parameter.Name, parameter.CurrentValue);
                }
            }
        }

        void AddModeHelp(FlowDocument document, Scanner scanner, string purpose)
        {
            Title = "Communication modes";
            AddParagraph(document, "Communication modes", true);
            AddParagraph(document, "Scanner: " + scanner.Model, false);
            // For example, a scanner supporting USBHID and USBSNAPI shows "Data - USB HID, Data -
            // USB SNAPI".
            AddParagraph(document, "Modes it supports: " + string.Join(", ", scanner.SupportedCommunicationModes.Select(ModeName)), false);
            AddParagraph(document, purpose, false);
        }

        static string ModeName(GlobalEnumerations.ScannerCommunicationMode mode)
        {
            switch (mode)
            {
                case GlobalEnumerations.ScannerCommunicationMode.USBHID: return "Data - USB HID";
                case GlobalEnumerations.ScannerCommunicationMode.USBOPOS: return "Data - USB OPOS";
                case GlobalEnumerations.ScannerCommunicationMode.USBSNAPI: return "Data - USB SNAPI";
                case GlobalEnumerations.ScannerCommunicationMode.IVIZIONHIDIBMSNAPI: return "Image - USB SNAPI";
                case GlobalEnumerations.ScannerCommunicationMode.MessagingUSB: return "USB messaging";
                // A mode not listed above shows its enum name.
                default: return mode.ToString();
            }
        }

        static void AddParagraph(FlowDocument document, string text, bool heading)
        {
            // Headings get 12 units above them and body text gets none; both get 4 units below.
            Paragraph paragraph = new Paragraph(new Run(text)) { Margin = new Thickness(0, heading ? 12 : 0, 0, 4) };
            if (heading)
            {
                paragraph.FontWeight = FontWeights.Bold;
                paragraph.FontSize = 16;
            }
            document.Blocks.Add(paragraph);
        }

        static Table NewTable(FlowDocument document, params string[] headers)
        {
            // With no cell spacing, cells sit edge to edge.
            Table table = new Table { CellSpacing = 0 };
            // The last column (data, image or value) gets the most room.
            for (int i = 0; i < headers.Length; i++)
                table.Columns.Add(new TableColumn { Width = new GridLength(i == headers.Length - 1 ? 3 : 1, GridUnitType.Star) });
            table.RowGroups.Add(new TableRowGroup());
            // The header row is the table's first row, set in bold.
            AddRow(table, headers).FontWeight = FontWeights.Bold;
            document.Blocks.Add(table);
            return table;
        }

        static TableRow AddRow(Table table, params string[] cells)
        {
            TableRow row = new TableRow();
            foreach (string cell in cells)
                row.Cells.Add(new TableCell(new Paragraph(new Run(cell))) { Padding = new Thickness(2) });
            // Every row goes into the single row group that NewTable creates, so a table must come
            // from NewTable before AddRow is used on it.
            table.RowGroups[0].Rows.Add(row);
            return row;
        }

        void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            // ShowDialog returns a nullable bool, and only true (the user confirmed) prints.
            if (printDialog.ShowDialog() == true)
            {
                FlowDocument document = fdViewer.Document;
                // Page the document to the printer's page, one column wide, then give it back to the viewer.
                double pageWidth = document.PageWidth, pageHeight = document.PageHeight, columnWidth = document.ColumnWidth;
                document.PageWidth = printDialog.PrintableAreaWidth;
                document.PageHeight = printDialog.PrintableAreaHeight;
                document.ColumnWidth = printDialog.PrintableAreaWidth;
                // The window title names the print job, for example "Validation report".
                printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, Title);
                // The viewer's earlier page width, height and column width are put back, so its
                // on-screen layout returns to what it was before printing.
                document.PageWidth = pageWidth;
                document.PageHeight = pageHeight;
                document.ColumnWidth = columnWidth;
            }
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
