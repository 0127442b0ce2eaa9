using System;
using System.Collections.Generic;
using System.IO;

namespace NGSolutionGlobals
{
    /// <summary>
    /// One logged item of the validation report. ItemType is 1 for an image and 0 for a barcode.
    /// </summary>
    public class DataViewInfo
    {
        public DateTime ItemTime;
        public Guid ImageGuid;
        public string ItemTypeDesc;
        public int ItemType;
        public int ItemLength;
        public string SanDataOutput;
        public byte[] RawData;
        public MemoryStream ImageData;
        public string ItemMode;
    }

    /// <summary>
    /// The data of the validation report of one data view session.
    /// </summary>
    public class ReportConfigData
    {
        public ReportConfigData()
        {
            DataViewScanItem = new List<DataViewInfo>();
        }

        /// <summary>Every logged item, barcodes and images.</summary>
        public List<DataViewInfo> DataViewScanItem { get; private set; }
        public string SessionStart { get; set; }
        public string Mode { get; set; }
        public int TotalScans { get; set; }
        public bool DisplaySpecialChars { get; set; }
        public GlobalEnumerations.DataViewReportTypes ReportType { get; set; }
        public ScannerEx DataViewScannerObj { get; set; }

        /// <summary>
        /// The items of the report's type: images for an image report, barcodes otherwise.
        /// </summary>
        public List<DataViewInfo> ReportScanItem
        {
            get
            {
                int itemType = ReportType == GlobalEnumerations.DataViewReportTypes.IMAGE ? 1 : 0;
                return DataViewScanItem.FindAll(item => item.ItemType == itemType);
            }
        }

        public void DeleteImageItem(Guid imageGuid)
        {
            DataViewScanItem.RemoveAll(item => item.ItemType == 1 && item.ImageGuid == imageGuid);
        }

        public void ClearScanItems()
        {
            DataViewScanItem.RemoveAll(item => item.ItemType == 0);
        }

        public void ClearImageScanItems()
        {
            DataViewScanItem.RemoveAll(item => item.ItemType == 1);
        }

        /// <summary>
        /// Drops every item and the scanner, so the next session's report starts empty.
        /// </summary>
        public void ClearAll()
        {
            DataViewScanItem.Clear();
            DataViewScannerObj = null;
        }
    }
}
