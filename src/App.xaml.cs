using System.Windows;
using GalaSoft.MvvmLight.Threading;

namespace Network_Parameter_Utility
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The static constructor initializes DispatcherHelper before any window or view model is
        /// created, so UI-thread dispatch is ready.
        /// </summary>
        static App()
        {
            DispatcherHelper.Initialize();
        }
    }
}
