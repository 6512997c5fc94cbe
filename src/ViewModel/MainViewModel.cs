/*
 * Builds the main window's state: it creates the online device, derives a named port list from
 * that device's management interface, and assembles the setting viewmodels shown to the user. The
 * word-order setting depends on the override setting, so it reacts to the override's value. Once
 * built, every setting is made visible and active. MainWindow hands OnlineDevice, PortList and
 * this viewmodel to the port diagnostics window.
 */
namespace Network_Parameter_Utility.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using GalaSoft.MvvmLight;
    using ICC_Discovery_Library;
    using Types = Network_Parameter_Utility.ViewModel.SettingViewModel.SettingTypes;

    /// <summary>
    /// Provides a class that acts as the viewmodel for the main window.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Private Fields

        // Property backing fields.
        private IccOnlineDevice _onlineDevice;

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets or sets the device that is online.
        /// </summary>
        public IccOnlineDevice OnlineDevice
        {
            get
            {
                return _onlineDevice;
            }
            set
            {
                // IccOnlineDevice defines no equality operator, so this compares references, and
                // assigning the same device again raises no notification.
                if (value != _onlineDevice)
                {
                    _onlineDevice = value;
                    // The name must match the property exactly, or bindings to OnlineDevice will
                    // not refresh.
                    RaisePropertyChanged("OnlineDevice");
                }
            }
        }

        /// <summary>
        /// Gets the list of available ports on the device.
        /// </summary>
        public List<KeyValuePair<string, byte>> PortList { get; private set; }

        /// <summary>
        /// Gets the settings presented to the user.
        /// </summary>
        public List<SettingViewModel> Settings { get; private set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
            // The device has ports 1 and 2, and it must be set before PortList reads its
            // management interface.
            OnlineDevice = new IccOnlineDevice(1, 2);
            // Each port byte p becomes the pair ("Port " + p, p); for example, 2 becomes ("Port
            // 2", 2). The list is a snapshot and is not rebuilt if OnlineDevice changes later.
            PortList = OnlineDevice.ManagementInterface.Ports.Select(port => new KeyValuePair<string, byte>("Port " + port, port)).ToList();

            // The option values are boxed as ushort, the same type as the (ushort)0 default passed
            // with them below.
            var parityOptions = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(SettingSelectionStrings.PARITY_EVEN_1S, (ushort)0),
                new KeyValuePair<string, object>(SettingSelectionStrings.PARITY_NONE_1S, (ushort)1),
                new KeyValuePair<string, object>(SettingSelectionStrings.PARITY_NONE_2S, (ushort)2),
                new KeyValuePair<string, object>(SettingSelectionStrings.PARITY_ODD_1S, (ushort)3),
            };
            var wordOrderOptions = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(SettingSelectionStrings.MODBUS_WORD_ORDER_BIG, (ushort)0),
                new KeyValuePair<string, object>(SettingSelectionStrings.MODBUS_WORD_ORDER_LITTLE, (ushort)1),
            };

            // The default is false, so the dependency below starts out unmet; true.Equals(value)
            // holds only for a boxed bool true.
            var wordOrderOverride = new SettingViewModel(Types.Boolean, SettingNameStrings.MODBUS_WORD_ORDER_OVERRIDE, SettingDescriptionStrings.MODBUS_WORD_ORDER_OVERRIDE, false);
            var wordOrder = new SettingViewModel(Types.Selection, SettingNameStrings.MODBUS_WORD_ORDER, SettingDescriptionStrings.MODBUS_WORD_ORDER, (ushort)0, wordOrderOptions);

            // The word order can be changed only while the override is on.
            wordOrder.RegisterSettingDependency(new SettingViewModel.SettingDependency(wordOrderOverride, value => true.Equals(value)));

            // The address takes values from 1 to 127 and defaults to 1.
            Settings = new List<SettingViewModel>
            {
                new SettingViewModel(Types.UInt16Num, SettingNameStrings.ADDRESS, SettingDescriptionStrings.ADDRESS, (ushort)1, 1, 127),
                new SettingViewModel(Types.Selection, SettingNameStrings.PARITY, SettingDescriptionStrings.PARITY, (ushort)0, parityOptions),
                wordOrderOverride,
                wordOrder,
            };

            foreach (SettingViewModel setting in Settings)
            {
                setting.IsVisible = true;
                setting.IsActive = true;
            }
        }

        #endregion
    }
}
