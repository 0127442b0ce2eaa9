/*
 * Checks how ReportConfigData sorts and removes its DataViewInfo items by ItemType: here type 0
 * items have an empty ImageGuid and type 1 items carry one. ReportScanItem filters the list by
 * ReportType, and each clear method removes only one kind of item.
 */
using System;
using NGSolutionGlobals;
using Xunit;

namespace Tests
{
    public class ReportConfigDataTests
    {
        private static DataViewInfo Item(int itemType, Guid imageGuid)
        {
            return new DataViewInfo { ItemType = itemType, ImageGuid = imageGuid };
        }

        [Fact]
        public void ReportScanItemHoldsTheItemsOfTheReportType()
        {
            ReportConfigData report = new ReportConfigData();
            report.DataViewScanItem.Add(Item(0, Guid.Empty));
            report.DataViewScanItem.Add(Item(1, Guid.NewGuid()));
            report.DataViewScanItem.Add(Item(0, Guid.Empty));

            report.ReportType = GlobalEnumerations.DataViewReportTypes.TEXT;
            // With two type 0 items and one type 1 item, TEXT gives 2 and IMAGE gives 1.
            Assert.Equal(2, report.ReportScanItem.Count);
            report.ReportType = GlobalEnumerations.DataViewReportTypes.IMAGE;
            Assert.Single(report.ReportScanItem);
        }

        [Fact]
        public void ClearsRemoveOnlyTheirKindOfItem()
        {
            Guid kept = Guid.NewGuid(), deleted = Guid.NewGuid();
            ReportConfigData report = new ReportConfigData();
            report.DataViewScanItem.Add(Item(0, Guid.Empty));
            report.DataViewScanItem.Add(Item(1, kept));
            report.DataViewScanItem.Add(Item(1, deleted));

            // Only the item with the matching guid is removed, and the remaining items keep their
            // order.
            report.DeleteImageItem(deleted);
            Assert.Equal(new[] { Guid.Empty, kept }, report.DataViewScanItem.ConvertAll(i => i.ImageGuid));
            // ClearScanItems drops the type 0 item and leaves the image item in place.
            report.ClearScanItems();
            Assert.Equal(new[] { kept }, report.DataViewScanItem.ConvertAll(i => i.ImageGuid));
            report.DataViewScanItem.Add(Item(0, Guid.Empty));
            // After a type 0 item is added back, ClearImageScanItems removes only the type 1 item.
            report.ClearImageScanItems();
            Assert.Equal(new[] { 0 }, report.DataViewScanItem.ConvertAll(i => i.ItemType));
            report.ClearAll();
            Assert.Empty(report.DataViewScanItem);
        }
    }
}
