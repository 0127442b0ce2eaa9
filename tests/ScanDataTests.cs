/*
 * Checks how ScanData renders its character codes as label text in each display mode.
 */
using NGSolutionGlobals;
using Xunit;

namespace Tests
{
    public class ScanDataTests
    {
        [Fact]
        public void LabelShowsControlCharactersByNameOnlyWhenAsked()
        {
            // The codes 9 and 13 are control characters: the default mode drops them, the other
            // mode shows them by name, and GetRawData returns every code as a byte.
            ScanData scan = new ScanData(System.DateTime.Now, "CODE128", "HID", 4, new[] { 65, 9, 66, 13 });
            Assert.Equal("AB", scan.BarCodeText);
            scan.DataDisplayMode = GlobalEnumerations.SpecialCharacterViewMode.ShowSpecialCharacters;
            Assert.Equal("A<HT>B<CR>", scan.BarCodeText);
            Assert.Equal(new byte[] { 65, 9, 66, 13 }, scan.GetRawData());
        }
    }
}
