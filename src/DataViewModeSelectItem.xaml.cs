/*
 * Shows one entry in the mode list, with a title, a description and an optional link-style title.
 * Only the link label raises OnListItemClick, on mouse up. ModeTitle writes the same text to both
 * labels, so switching HotLinkTitle does not change the text. Hovering over the link changes its
 * colour and sets the application-wide cursor, and leaving restores both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using NGSolutionGlobals;

namespace NGDataView
{
    /// <summary>
    /// Interaction logic for DataViewModeSelectItem.xaml
    /// </summary>
    public partial class DataViewModeSelectItem : UserControl
    {
        #region Event

        public delegate void OnListItemClickDelegate(object sender, EventArgs e);
        public event OnListItemClickDelegate OnListItemClick;

        #endregion

        public DataViewModeSelectItem()
        {
            InitializeComponent();
            hotlink_item = false;
        }

        public string ModeTitle
        {
            get
            {
                return lblModeName.Content.ToString();
            }
            set
            {
                // Both labels get the same text, so either one can be shown.
                lblModeName.Content = value;
                lblModeLinkTitle.Content = value;
            }
        }

        public string ModeDescription
        {
            get
            {
                return lblModeDescription.Content.ToString();
            }
            set
            {
                lblModeDescription.Content = value;
            }
        }

        public bool HotLinkTitle
        {
            get
            {
                return hotlink_item;
            }
            // Showing the link label hides the plain one and the reverse, so only one title is
            // ever visible.
            set
            {
                hotlink_item = value;
                if (hotlink_item)
                {
                    lblModeLinkTitle.Visibility = System.Windows.Visibility.Visible;
                    lblModeName.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    lblModeName.Visibility = System.Windows.Visibility.Visible;
                    lblModeLinkTitle.Visibility = System.Windows.Visibility.Hidden;
                }

            }
        }

        /// <summary>
        /// The constructor sets this field directly, so the labels keep their XAML visibility until
        /// HotLinkTitle is assigned.
        /// </summary>
        private bool hotlink_item;

        #region Event Handlers

        private void lblModeLinkTitle_MouseEnter(object sender, MouseEventArgs e)
        {
            lblModeLinkTitle.Foreground = new SolidColorBrush(Color.FromRgb(242, 157, 25));
            // Mouse.OverrideCursor applies to the whole application, which is why MouseLeave has
            // to clear it.
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void lblModeLinkTitle_MouseLeave(object sender, MouseEventArgs e)
        {
            lblModeLinkTitle.Foreground = new SolidColorBrush(Color.FromRgb(0, 142, 229));
            Mouse.OverrideCursor = null;
        }

        private void lblModeLinkTitle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Null is passed as the args; the list's handlers ignore them and only use which item
            // fired.
            OnListItemClick(this, null);
        }

        #endregion 

        
    }
}
