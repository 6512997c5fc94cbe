/*
 * Checks that the main view model offers its four settings in a fixed order. It also checks that
 * the active word order setting can be edited only while its override setting is true, and that
 * turning the override off resets it.
 */
namespace Network_Parameter_Utility.Tests
{
    using System.Linq;
    using Network_Parameter_Utility.ViewModel;
    using Xunit;

    public class MainViewModelTests
    {
        [Fact]
        public void WordOrderFollowsItsOverride()
        {
            var viewModel = new MainViewModel();
            Assert.Equal(new[] { "Module protocol address", "Network Parity/Stop Bits", "Word Order Override", "Active Word Order" }, viewModel.Settings.Select(setting => setting.Name));

            SettingViewModel wordOrderOverride = viewModel.Settings[2];
            SettingViewModel wordOrder = viewModel.Settings[3];
            Assert.False(wordOrder.IsValueEnabled);

            wordOrderOverride.Value = true;
            Assert.True(wordOrder.IsValueEnabled);
            wordOrder.Value = (ushort)1;
            // An empty error text means 1 passes validation once the setting is enabled.
            Assert.Equal(string.Empty, wordOrder["Value"]);

            wordOrderOverride.Value = false;
            Assert.False(wordOrder.IsValueEnabled);
            // Switching the override off both disables the setting and puts its value back to 0.
            Assert.Equal((ushort)0, wordOrder.Value);
        }
    }
}
