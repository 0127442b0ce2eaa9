using System.Windows;

namespace NGHelp
{
    /// <summary>
    /// Help texts of the data view.
    /// </summary>
    public static class NGHelpProvider
    {
        /// <summary>
        /// The help of the data view's ADF warning buttons.
        /// </summary>
        public static void ShowADFInconsistenceWarning()
        {
            MessageBox.Show("The data shown here is what the scanner sends to this program. If the scanner has "
                + "ADF (Advanced Data Formatting) rules, the data a host receives can differ from it once those rules apply.",
                "ADF warning", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
