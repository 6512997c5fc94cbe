namespace Network_Parameter_Utility
{
    using System.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using Network_Parameter_Utility.View;
    using Network_Parameter_Utility.ViewModel;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Fields

        // The viewmodel of the window.
        private MainViewModel _viewModel;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MainWindow class.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            _viewModel = new MainViewModel();
            DataContext = _viewModel;

            // Shows the dialog messages sent through Messenger.Default, such as AboutBox's.
            Messenger.Default.Register<DialogMessage>(this, msg =>
            {
                MessageBoxResult result = MessageBox.Show(msg.Content, msg.Caption, msg.Button, msg.Icon, msg.DefaultResult, msg.Options);
                msg.ProcessCallback(result);
            });
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// Opens the port diagnostics of the online device.
        /// </summary>
        /// <param name="sender">The object issuing the event.</param>
        /// <param name="e">The event arguments.</param>
        private void portDiagnosticsButton_Click(object sender, RoutedEventArgs e)
        {
            var view = new PortDiagnosticsView(this);
            view.DataContext = new PortDiagnosticsViewModel(_viewModel.OnlineDevice, _viewModel.PortList, _viewModel, "OnlineDevice");
            view.Show();
        }

        /// <summary>
        /// Shows the About box.
        /// </summary>
        /// <param name="sender">The object issuing the event.</param>
        /// <param name="e">The event arguments.</param>
        private void aboutButton_Click(object sender, RoutedEventArgs e)
        {
            new AboutBox(this).ShowDialog();
        }

        #endregion
    }
}
