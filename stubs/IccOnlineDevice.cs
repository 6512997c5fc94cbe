// Stand-in for the maker's ICC_Discovery_Library and the device behind it, which are not rebuilt:
// an online device whose ports answer the counters given to them.
namespace ICC_Discovery_Library
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides a class that stands in for a device found online.
    /// </summary>
    public class IccOnlineDevice
    {
        /// <summary>
        /// Initializes a new instance of the IccOnlineDevice class, online, with the given ports.
        /// </summary>
        /// <param name="ports">The ports that the device has.</param>
        public IccOnlineDevice(params byte[] ports)
        {
            IsOnline = true;
            ManagementInterface = new IccManagementInterface(ports);
        }

        /// <summary>
        /// Gets or sets whether the device is online.
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Gets the management interface of the device.
        /// </summary>
        public IccManagementInterface ManagementInterface { get; private set; }
    }

    /// <summary>
    /// Provides a class that stands in for the management interface of a device.
    /// </summary>
    public class IccManagementInterface
    {
        // The transmit, receive and error counters of each port.
        private readonly Dictionary<byte, uint[]> _portStatistics = new Dictionary<byte, uint[]>();

        /// <summary>
        /// Initializes a new instance of the IccManagementInterface class.
        /// </summary>
        /// <param name="ports">The ports that the device has.</param>
        public IccManagementInterface(byte[] ports)
        {
            foreach (byte port in ports)
            {
                _portStatistics[port] = new uint[3];
            }
        }

        /// <summary>
        /// Gets the ports that the device has.
        /// </summary>
        public IEnumerable<byte> Ports
        {
            get
            {
                return _portStatistics.Keys;
            }
        }

        /// <summary>
        /// Sets the counters of a port, which the device then has.
        /// </summary>
        public void SetPortStatistics(byte port, uint tx, uint rx, uint err)
        {
            lock (_portStatistics)
            {
                _portStatistics[port] = new uint[] { tx, rx, err };
            }
        }

        /// <summary>
        /// Reads the counters of a port.
        /// </summary>
        /// <returns>Returns false for a port that the device does not have.</returns>
        public bool GetPortStatistics(byte port, out uint tx, out uint rx, out uint err)
        {
            uint[] counters;

            lock (_portStatistics)
            {
                _portStatistics.TryGetValue(port, out counters);
            }

            tx = (counters == null) ? 0 : counters[0];
            rx = (counters == null) ? 0 : counters[1];
            err = (counters == null) ? 0 : counters[2];
            return counters != null;
        }
    }
}
