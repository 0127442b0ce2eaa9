using System.Windows;
using System.Windows.Controls;

namespace NGCompositeControls
{
    /// <summary>
    /// A list of entries on the left and, beside it, the detail of the selected entry.
    /// </summary>
    public partial class NGMasterDetail : UserControl
    {
        public NGMasterDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds an entry; the first one added is selected.
        /// </summary>
        public void AddMasterItem(string title, UIElement detail)
        {
            ListBoxItem item = new ListBoxItem();
            item.Content = title;
            item.Tag = detail;
            lbMaster.Items.Add(item);

            if (lbMaster.SelectedIndex < 0)
            {
                lbMaster.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Removes every entry and the detail shown.
        /// </summary>
        public void Clear()
        {
            lbMaster.Items.Clear();
            ccDetail.Content = null;
        }

        public void SetTopLeftMargin(double left, double top)
        {
            gdMasterDetail.Margin = new Thickness(left, top, 0, 0);
        }

        private void lbMaster_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem item = lbMaster.SelectedItem as ListBoxItem;
            ccDetail.Content = item == null ? null : item.Tag;
        }
    }
}
