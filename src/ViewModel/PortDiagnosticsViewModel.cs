namespace Network_Parameter_Utility.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using GalaSoft.MvvmLight;
    using ICC_Discovery_Library;

    /// <summary>
    /// Provides a class that acts as the viewmodel for port diagnostics.
    /// </summary>
    internal class PortDiagnosticsViewModel : ViewModelBase, IDisposable
    {
        #region Private Fields

        // Object to handle locking while updating.
        private object _lockObj = new object();

        // Device object whose port diagnostics will be monitored.
        private IccOnlineDevice _device;

        // Parent object of device.
        private ObservableObject _onlineDeviceParentObj;

        // Name of the online device property bound to.
        private string _onlineDeviceProperty;

        // Thread that updates the port statistics.
        private Thread _updateThread;

        // Property backing fields.
        private byte _selectedPort;
        /// <summary>
        /// The counters hold the last values read from the device and are written only by the
        /// update thread.
        /// </summary>
        private uint _txBytes;
        private uint _rxBytes;
        private uint _errBytes;
        private bool _connectionError;

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets the list of available ports on the device.
        /// </summary>
        public List<KeyValuePair<string, byte>> PortList { get; private set; }

        /// <summary>
        /// Gets or sets the port within the device to monitor.
        /// </summary>
        public byte SelectedPort
        {
            get
            {
                return _selectedPort;
            }
            set
            {
                if (value != _selectedPort)
                {
                    // Pairs with the locked read in UpdatePortStatistics so the worker sees either
                    // the old port or the new one.
                    lock (_lockObj)
                    {
                        _selectedPort = value;
                    }

                    RaisePropertyChanged("SelectedPort");
                }
            }
        }

        /// <summary>
        /// Gets the number of bytes transmitted on the selected port.
        /// </summary>
        public uint TxBytes
        {
            get
            {
                return _txBytes;
            }
            private set
            {
                if (value != _txBytes)
                {
                    _txBytes = value;
                    RaisePropertyChanged("TxBytes");
                }
            }
        }

        /// <summary>
        /// Gets the number of bytes received on the selected port.
        /// </summary>
        public uint RxBytes
        {
            get
            {
                return _rxBytes;
            }
            private set
            {
                if (value != _rxBytes)
                {
                    _rxBytes = value;
                    RaisePropertyChanged("RxBytes");
                }
            }
        }

        /// <summary>
        /// Gets the number of error packets received on the selected port.
        /// </summary>
        public uint ErrBytes
        {
            get
            {
                return _errBytes;
            }
            private set
            {
                if (value != _errBytes)
                {
                    _errBytes = value;
                    RaisePropertyChanged("ErrBytes");
                }
            }
        }

        /// <summary>
        /// Gets whether an error occurred attempting to the read the communication data.
        /// </summary>
        public bool ConnectionError
        {
            get
            {
                return _connectionError;
            }
            private set
            {
                if (value != _connectionError)
                {
                    _connectionError = value;
                    RaisePropertyChanged("ConnectionError");
                }
            }
        }

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the PortDiagnosticsViewModel class.
        /// </summary>
        /// <param name="device">A reference to the device whose port diagnostics will be read.</param>
        /// <param name="portList">A list of available ports.</param>
        public PortDiagnosticsViewModel(IccOnlineDevice device, List<KeyValuePair<string, byte>> portList)
        {
            // At least one port is required because SelectedPort starts at the first entry of the
            // list.
            if ((device == null) || (portList == null) || (portList.Count == 0))
            {
                throw new ArgumentException();
            }

            _device = device;
            _onlineDeviceParentObj = null;
            _onlineDeviceProperty = null;

            // Initially set the viewmodel properties.
            PortList = portList;
            SelectedPort = PortList.First().Value;
            TxBytes = 0;
            RxBytes = 0;
            ErrBytes = 0;
            ConnectionError = false;

            // Start thread to update the statistics.
            _updateThread = new Thread(UpdatePortStatistics);
            // Background thread, so it does not keep the process alive once the foreground threads
            // have ended.
            _updateThread.IsBackground = true;
            // Polling starts at once; under the four-argument constructor it runs before the
            // parent PropertyChanged handler is attached.
            _updateThread.Start();
        }


        /// <summary>
        /// The finalizer runs the same cleanup as Dispose.
        /// </summary>
        ~PortDiagnosticsViewModel()
        {
            Dispose();
        }


        /// <summary>
        /// Initializes a new instance of the PortDiagnosticsViewModel class.
        /// </summary>
        /// <param name="device">A reference to the device whose port diagnostics will be read.</param>
        /// <param name="portList">A list of available ports.</param>
        /// <param name="obj">The parent object of the 'onlineDeviceProperty'.</param>
        /// <param name="onlineDeviceProperty">The name of the IccOnlineDevice property in the parent object.</param>
        public PortDiagnosticsViewModel(IccOnlineDevice device, List<KeyValuePair<string, byte>> portList, ObservableObject obj, string onlineDeviceProperty)
            : this(device, portList)
        {
            if ((obj == null) || string.IsNullOrEmpty(onlineDeviceProperty))
            {
                throw new ArgumentException();
            }

            _onlineDeviceParentObj = obj;
            _onlineDeviceProperty = onlineDeviceProperty;

            // Subscribe to events.
            if (_onlineDeviceParentObj != null)
            {
                _onlineDeviceParentObj.PropertyChanged += HandleOnlineDeviceChanged;
            }
        }

        #endregion


        #region Public Methods

        /// <summary> 
        /// Dispose of unmanaged resources. 
        /// </summary>
        public void Dispose()
        {
            // Clearing this reference ends the worker loop, whose condition compares the running
            // thread with this field. The worker finishes its current poll and sleep before
            // exiting, and Dispose does not wait for it.
            _updateThread = null;

            // Unsubscribe from events.
            if (_onlineDeviceParentObj != null)
            {
                _onlineDeviceParentObj.PropertyChanged -= HandleOnlineDeviceChanged;
            }

            GC.SuppressFinalize(this);
        }

        #endregion


        #region Private Methods

        private void HandleOnlineDeviceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ((sender != null) && (e != null) && (e.PropertyName == _onlineDeviceProperty))
            {
                // The new device is read by reflection from the named property; a value that is
                // not an IccOnlineDevice becomes null, which the worker reports as a connection
                // error.
                _device = sender.GetType().GetProperty(_onlineDeviceProperty).GetValue(sender, null) as IccOnlineDevice;
            }
        }

        /// <summary>
        /// Updates the port statistics. The code to update the values is centralized in one method to make updating
        /// as atomic as feasible without waiting for each power to finish.
        /// </summary>
        private void UpdatePortStatistics()
        {
            uint transmitBytes;
            uint receiveBytes;
            uint errorBytes;
            byte port;

            // Runs until Dispose clears _updateThread; a thread started for another instance or a
            // replaced thread stops on its next pass.
            while (Thread.CurrentThread.Equals(_updateThread))
            {
                if ((_device != null) && _device.IsOnline)
                {
                    try
                    {
                        // Get port ID.
                        lock (_lockObj)
                        {
                            // The port is copied once under the lock so that the whole read uses
                            // one port even if SelectedPort changes meanwhile.
                            port = SelectedPort;
                        }

                        // Get port diagnostic data.
                        if (_device.ManagementInterface.GetPortStatistics(port, out transmitBytes, out receiveBytes, out errorBytes))
                        {
                            ConnectionError = false;

                            // Set port diagnostic data.
                            lock (_lockObj)
                            {
                                // The three counters are assigned under one lock so they come from
                                // a single GetPortStatistics call.
                                TxBytes = transmitBytes;
                                RxBytes = receiveBytes;
                                ErrBytes = errorBytes;
                            }
                        }
                        else
                        {
                            // Unable to read data.                            
                            ConnectionError = true;
                        }
                    }
                    catch
                    {
                        // Unable to read data.                        
                        ConnectionError = true;
                    }
                }
                else
                {
                    // Device not online or disposed.
                    ConnectionError = true;
                }

                // A 100 ms pause gives roughly ten reads per second.
                Thread.Sleep(100);
            }

            // After the loop ends, an offline or missing device is still reported as a connection
            // error.
            if ((_device == null) || !_device.IsOnline)
            {
                ConnectionError = true;
            }
        }

        #endregion
    }
}
