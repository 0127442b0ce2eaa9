using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace NGCompositeControls
{
    /// <summary>
    /// A spinning arc over a translucent background. It is hidden until StartAnimation and turns
    /// while it is visible, however its visibility was set.
    /// </summary>
    public partial class NGBusyIndicator : UserControl
    {
        private Storyboard spin;

        public NGBusyIndicator()
        {
            InitializeComponent();
            spin = (Storyboard)Resources["sbSpin"];
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(NGBusyIndicator_IsVisibleChanged);
        }

        /// <summary>
        /// Set by StartAnimation and cleared by StopAnimation; callers may also set it themselves.
        /// </summary>
        public bool IsBusy { get; set; }

        /// <summary>
        /// Shows the indicator. May be called from any thread.
        /// </summary>
        public void StartAnimation()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(StartAnimation));
                return;
            }
            IsBusy = true;
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the indicator, so it no longer takes input. May be called from any thread.
        /// </summary>
        public void StopAnimation()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(StopAnimation));
                return;
            }
            IsBusy = false;
            Visibility = Visibility.Collapsed;
        }

        private void NGBusyIndicator_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                spin.Begin(this, true);
            }
            else
            {
                spin.Stop(this);
            }
        }
    }
}
