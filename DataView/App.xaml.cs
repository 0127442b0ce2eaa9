using System.Windows;

namespace DataView
{
    /// <summary>
    /// The data view program: it opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
