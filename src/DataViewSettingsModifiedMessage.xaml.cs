using System.Windows.Controls;

namespace NGDataView
{
    /// <summary>
    /// The note the image settings screen shows while its settings are changed and not yet
    /// tested or saved.
    /// </summary>
    public partial class DataViewSettingsModifiedMessage : UserControl
    {
        public DataViewSettingsModifiedMessage()
        {
            InitializeComponent();
        }
    }
}
