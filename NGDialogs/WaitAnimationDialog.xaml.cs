using System.Windows;

namespace NGDialogs
{
    /// <summary>
    /// A small modal window with a busy indicator while scanners are searched for; its owner closes it.
    /// </summary>
    public partial class WaitAnimationDialog : Window
    {
        public WaitAnimationDialog()
        {
            InitializeComponent();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            busyIndicator.StartAnimation();
        }
    }
}
