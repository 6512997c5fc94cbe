/*
 * Code-behind for the port diagnostics window: it builds the window from its markup, can attach it
 * to an owner window, and on close disposes its DataContext if that is a PortDiagnosticsViewModel.
 */
namespace Network_Parameter_Utility.View
{
    using Network_Parameter_Utility.ViewModel;
    using System;
    using System.Security.AccessControl;
    using System.Windows;

    /// <summary>
    /// Interaction logic for PortDiagnosticsView.xaml
    /// </summary>
    public partial class PortDiagnosticsView : Window
    {
        #region Constructors

        public PortDiagnosticsView()
        {
            this.InitializeComponent();
        }

        public PortDiagnosticsView(Window parent)
            : this()
        {
            // An owned window stays above its owner and closes with it.
            this.Owner = parent;
        }

        #endregion

        #region Private Event Handlers

        private void Window_Closed(object sender, EventArgs e)
        {
            // The "as" cast gives null when DataContext is unset or of another type, so disposal
            // is skipped then.
            var viewModel = this.DataContext as PortDiagnosticsViewModel;
            if (viewModel != null)
            {
                viewModel.Dispose();
            }
            
        }

        #endregion
    }
}
