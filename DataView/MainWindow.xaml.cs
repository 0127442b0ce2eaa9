using System.ComponentModel;
using System.Windows;
using NGApplicationManager;
using NGSolutionGlobals;

namespace DataView
{
    /// <summary>
    /// The program's window: it holds the data view and nothing else.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The owner of every dialog. Set before InitializeComponent creates the data view,
            // whose scanner list subscribes to the driver in its constructor.
            ApplicationManager.GetManager().MainWindowObject = this;
            InitializeComponent();
            AddHandler(NGGlobalActionsRoutedEvents.NGActionRoutedEvent, new RoutedEventHandler(DataViewMain_GlobalAction));
        }

        /// <summary>
        /// True from PromptSaveData means the user chose to save the unsaved images, so the
        /// window stays open; otherwise the session ends.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ucDataViewMain.PromptSaveData())
                e.Cancel = true;
            else
                ucDataViewMain.TerminateSession();
        }

        /// <summary>
        /// Quit closes the window. The other actions open parts of the larger tool that this
        /// program does not hold, and are left unhandled.
        /// </summary>
        void DataViewMain_GlobalAction(object sender, RoutedEventArgs e)
        {
            NGGlobalActionsRoutedEventArgs args = e as NGGlobalActionsRoutedEventArgs;
            if (args != null && args.ConfigMenuAction == GlobalEnumerations.GlobalActions.QUIT_APPLICATION)
                Close();
        }
    }
}
