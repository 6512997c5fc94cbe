/*
 * Runs the port diagnostics view model against a device with ports 1 and 2 whose counters are set
 * directly. The view model's counters change after the calls that trigger them rather than at
 * once, so every check on them goes through WaitFor. The tests cover reading the selected port and
 * reporting a connection error for an offline device or an unknown port. They also cover following
 * a new device placed on a parent's property, no longer updating after Dispose, and refusing an
 * empty port list.
 */
namespace Network_Parameter_Utility.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using ICC_Discovery_Library;
    using Network_Parameter_Utility.ViewModel;
    using Xunit;

    public class PortDiagnosticsViewModelTests
    {
        /// <summary>
        /// Port 1 comes first and is the port read before SelectedPort is set, as the first test
        /// expects.
        /// </summary>
        private static readonly List<KeyValuePair<string, byte>> Ports = new List<KeyValuePair<string, byte>>
        {
            new KeyValuePair<string, byte>("Port 1", 1),
            new KeyValuePair<string, byte>("Port 2", 2),
        };

        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 10 ms for up to 5 seconds; the closing Assert checks the condition once
            // more, so a timeout fails the test instead of passing silently.
            while (!condition() && (watch.ElapsedMilliseconds < 5000))
            {
                Thread.Sleep(10);
            }

            Assert.True(condition());
        }

        /// <summary>
        /// Device(1, 10, 20, 3) gives port 1 the counters tx 10, rx 20, err 3, while port 2 keeps
        /// the zeros set by the constructor.
        /// </summary>
        private static IccOnlineDevice Device(byte port, uint tx, uint rx, uint err)
        {
            var device = new IccOnlineDevice(1, 2);
            device.ManagementInterface.SetPortStatistics(port, tx, rx, err);
            return device;
        }

        [Fact]
        public void SelectedPortCountersAppear()
        {
            var device = Device(1, 10, 20, 3);
            device.ManagementInterface.SetPortStatistics(2, 40, 50, 6);

            using (var viewModel = new PortDiagnosticsViewModel(device, Ports))
            {
                WaitFor(() => viewModel.TxBytes == 10 && viewModel.RxBytes == 20 && viewModel.ErrBytes == 3);

                // Changing the port must replace all three counters with port 2's values 40, 50
                // and 6.
                viewModel.SelectedPort = 2;
                WaitFor(() => viewModel.TxBytes == 40 && viewModel.RxBytes == 50 && viewModel.ErrBytes == 6);
                Assert.False(viewModel.ConnectionError);
            }
        }

        [Fact]
        public void OfflineOrRefusingDeviceGivesConnectionError()
        {
            var device = Device(1, 10, 20, 3);

            using (var viewModel = new PortDiagnosticsViewModel(device, Ports))
            {
                WaitFor(() => viewModel.TxBytes == 10);
                // Going offline must raise ConnectionError, and coming back online must clear it
                // again.
                device.IsOnline = false;
                WaitFor(() => viewModel.ConnectionError);

                device.IsOnline = true;
                WaitFor(() => !viewModel.ConnectionError);
                // Port 9 is not among the device's ports, so GetPortStatistics returns false and
                // the test expects ConnectionError again.
                viewModel.SelectedPort = 9;
                WaitFor(() => viewModel.ConnectionError);
            }
        }

        [Fact]
        public void NewDeviceOnTheParentPropertyIsRead()
        {
            // Passing the parent and the property name lets the view model notice when
            // OnlineDevice is replaced, so it reads the new device's tx of 70.
            var parent = new MainViewModel { OnlineDevice = Device(1, 10, 20, 3) };

            using (var viewModel = new PortDiagnosticsViewModel(parent.OnlineDevice, Ports, parent, "OnlineDevice"))
            {
                WaitFor(() => viewModel.TxBytes == 10);
                parent.OnlineDevice = Device(1, 70, 80, 9);
                WaitFor(() => viewModel.TxBytes == 70);
            }
        }

        [Fact]
        public void CountersStopFollowingTheDeviceAfterDispose()
        {
            var device = Device(1, 10, 20, 3);
            var viewModel = new PortDiagnosticsViewModel(device, Ports);
            WaitFor(() => viewModel.TxBytes == 10);

            viewModel.Dispose();
            // The first pause lets any read already under way finish; the second gives a
            // still-running poll time to see the 99s, so TxBytes staying at 10 shows the updates
            // stopped.
            Thread.Sleep(300);
            device.ManagementInterface.SetPortStatistics(1, 99, 99, 99);
            Thread.Sleep(300);

            Assert.Equal(10u, viewModel.TxBytes);
        }

        [Fact]
        public void EmptyPortListIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new PortDiagnosticsViewModel(new IccOnlineDevice(1), new List<KeyValuePair<string, byte>>()));
        }
    }
}
