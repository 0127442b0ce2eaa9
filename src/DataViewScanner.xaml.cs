/*
 * Mouse handlers on a scanner tile send sound and LED commands to the scanner held in the
 * control's Tag, through the application manager's asynchronous state setter. The two LED handlers
 * swap the FlashOn and FlassOff icons so that only the opposite action is offered. Tag must be
 * non-null before any click, since every handler reads its type.
 */
using NGApplicationManager;
using NGSolutionGlobals;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace NGDataView
{
    public partial class DataViewScanner : UserControl
    {
        public DataViewScanner()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Send SOUND-ON command
        /// </summary>
        private void NGFindScanner_FlashBeep(object sender, MouseButtonEventArgs e)
        {
            // The match is on the end of the runtime type's full name, and only then is Tag cast
            // to ScannerEx.
            if (this.Tag.GetType().ToString().EndsWith("ScannerEx"))
            {
                ApplicationManager.GetManager().SetRSMScannerStateAsync((Tag as ScannerEx).Scanner, GlobalEnumerations.RSMScannerStates.SOUND_ON);
            }
        }

        /// <summary>
        /// Send LED-ON command
        /// </summary>
        private void NGFindScanner_Flash(object sender, MouseButtonEventArgs e)
        {
            // The icons swap before the type check, so they change even when no command is sent.
            FlassOff.Visibility = Visibility.Visible;
            FlashOn.Visibility = Visibility.Collapsed;

            if (this.Tag.GetType().ToString().EndsWith("ScannerEx"))
            {
                ApplicationManager.GetManager().SetRSMScannerStateAsync((Tag as ScannerEx).Scanner, GlobalEnumerations.RSMScannerStates.LED_ON);
            }
        }

        /// <summary>
        /// Send LED-OFF command
        /// </summary>
        private void NGFindScanner_FlashOff(object sender, MouseButtonEventArgs e)
        {
            // Short-circuiting keeps IsScannerBusy from being reached unless Tag is a ScannerEx.
            // When the DSL tab is open and the scanner is busy, returning here leaves both the
            // icons and the LED unchanged.
            if(ApplicationManager.GetManager().IsDSLTabOpen && Tag is ScannerEx && ApplicationManager.GetManager().IsScannerBusy((Tag as ScannerEx).Model, (Tag as ScannerEx).SerialNumber))
                return;

            FlashOn.Visibility = Visibility.Visible;
            FlassOff.Visibility = Visibility.Collapsed;

            if (this.Tag.GetType().ToString().EndsWith("ScannerEx"))
            {
                ApplicationManager.GetManager().SetRSMScannerStateAsync((Tag as ScannerEx).Scanner, GlobalEnumerations.RSMScannerStates.LED_OFF);
            }
        }
    }
}
