namespace Network_Parameter_Utility.View
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Navigation;
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AboutBox class.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the AboutBox class for the provided parent window.
        /// </summary>
        /// <param name="parent">The parent window raising this object.</param>
        public AboutBox(Window parent)
            : this()
        {
            // Setting Owner lets WindowStartupLocation="CenterOwner" place the box over the parent
            // window.
            Owner = parent;
        }
        #endregion


        #region Event Handlers

        /// <summary>
        /// Handles request navigation commands.
        /// </summary>
        /// <param name="sender">The object issuing the event.</param>
        /// <param name="e">The event arguments.</param>
        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // open link
            if ((e.Uri != null) && !string.IsNullOrEmpty(e.Uri.OriginalString))
            {
                string link = e.Uri.AbsoluteUri;

                try
                {
                    // The URL is handed to the shell, which opens the associated handler.
                    Process.Start(new ProcessStartInfo(link));
                }
                catch (Win32Exception)
                {
                    // The error is sent through Messenger.Default, so it appears only where a
                    // recipient for DialogMessage is registered.
                    DialogMessage msg = new DialogMessage("No application is associated with hyperlinks.\nPlease install a web browser to navigate to this link.", null);
                    msg.Caption = Title;
                    msg.Icon = MessageBoxImage.Error;
                    Messenger.Default.Send(msg);
                }

                // Marking the event handled stops it from routing further.
                e.Handled = true;
            }
        }
        #endregion
    }
}
