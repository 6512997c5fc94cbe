/*
 * Checks the rules of SettingViewModel through its indexer, which returns the error text for a
 * property name and returns an empty string when the value passes. Numeric ranges and text lengths
 * use the min and max given to the constructor, and selections are matched to option values
 * whatever their numeric type. Errors show only while the setting is active and its value enabled.
 * An external error shows only after the built-in checks pass, and a dependency on another setting
 * decides whether this one is enabled and restores its value when switched off.
 */
namespace Network_Parameter_Utility.Tests
{
    using System.Collections.Generic;
    using Network_Parameter_Utility.ViewModel;
    using Xunit;
    using Types = Network_Parameter_Utility.ViewModel.SettingViewModel.SettingTypes;

    public class SettingViewModelTests
    {
        /// <summary>
        /// Errors are reported only while IsActive is true, so most tests build their settings
        /// through this helper.
        /// </summary>
        private static SettingViewModel Active(Types type, object value, uint min, uint max)
        {
            return new SettingViewModel(type, "name", value, min, max) { IsActive = true };
        }

        [Fact]
        public void NumberOutsideItsRangeReportsTheRange()
        {
            // 127 equals the maximum and passes, so the upper bound is inclusive; 200 fails with
            // text naming both bounds.
            Assert.Equal(string.Empty, Active(Types.UInt16Num, (ushort)127, 1, 127)["Value"]);
            Assert.Equal("Value out of range (min: 1, max: 127).", Active(Types.UInt16Num, (ushort)200, 1, 127)["Value"]);
        }

        [Fact]
        public void UintPassesOnlyAsUInt32NumAndIntNever()
        {
            // The boxed type must fit the setting type: uint 5 passes as UInt32Num but fails as
            // UInt16Num, and int 5 fails even as UInt32Num.
            Assert.Equal(string.Empty, Active(Types.UInt32Num, 5u, 0, 10)["Value"]);
            Assert.NotEmpty(Active(Types.UInt16Num, 5u, 0, 10)["Value"]);
            Assert.NotEmpty(Active(Types.UInt32Num, 5, 0, 10)["Value"]);
        }

        [Fact]
        public void TextLengthIsCheckedAtBothBoundsAndNamesTheMaximum()
        {
            Assert.Equal(string.Empty, Active(Types.Text, "a", 1, 25)["Value"]);
            Assert.Equal(string.Empty, Active(Types.Text, new string('a', 25), 1, 25)["Value"]);
            // An empty string falls below the minimum of 1 yet gets the same message, which names
            // only the maximum.
            Assert.Equal("Text exceeds character limit (25)", Active(Types.Text, string.Empty, 1, 25)["Value"]);
            Assert.Equal("Text exceeds character limit (25)", Active(Types.Text, new string('a', 26), 1, 25)["Value"]);
        }

        [Fact]
        public void SelectionIsFoundAmongItsOptionsAcrossNumericTypes()
        {
            var options = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("one", (ushort)1),
                new KeyValuePair<string, object>("two", 2u),
            };

            // The options hold ushort 1 and uint 2; int 2 matches the second option and passes,
            // while int 3 matches neither.
            Assert.Equal(string.Empty, new SettingViewModel(Types.Selection, "name", 2, options) { IsActive = true }["Value"]);
            Assert.Equal("Bad selection.", new SettingViewModel(Types.Selection, "name", 3, options) { IsActive = true }["Value"]);
        }

        [Fact]
        public void NoErrorWhileInactiveOrDisabled()
        {
            // Without IsActive, even the out-of-range 200 reports no error.
            Assert.Equal(string.Empty, new SettingViewModel(Types.UInt16Num, "name", (ushort)200, 1, 127)["Value"]);

            var disabled = Active(Types.UInt16Num, (ushort)200, 1, 127);
            disabled.IsValueEnabled = false;
            Assert.Equal(string.Empty, disabled["Value"]);
            Assert.False(disabled.HasValueError);
        }

        [Fact]
        public void ExternalErrorShowsOnlyWhenTheValuePasses()
        {
            var setting = Active(Types.UInt16Num, (ushort)200, 1, 127);
            // While the range error stands it hides the external error; once the value passes, the
            // external text shows and HasValueError is true until it is cleared.
            setting.SetExternalValueError("device refused");
            Assert.Equal("Value out of range (min: 1, max: 127).", setting["Value"]);

            setting.Value = (ushort)5;
            Assert.Equal("device refused", setting["Value"]);
            Assert.True(setting.HasValueError);

            setting.ClearExternalValueError();
            Assert.Equal(string.Empty, setting["Value"]);
            Assert.False(setting.HasValueError);
        }

        [Fact]
        public void DependencyEnablesAndResetsTheSetting()
        {
            var source = new SettingViewModel(Types.Boolean, "source", false);
            var dependent = new SettingViewModel(Types.UInt16Num, "dependent", (ushort)1);
            var readOnly = new SettingViewModel(Types.UInt16Num, "readOnly", (ushort)1);
            // The predicate enables the dependent setting while the source is true; passing true
            // as the third argument keeps the name enabled while the value stays disabled.
            dependent.RegisterSettingDependency(new SettingViewModel.SettingDependency(source, value => (bool)value));
            readOnly.RegisterSettingDependency(new SettingViewModel.SettingDependency(source, value => (bool)value, true));

            Assert.False(dependent.IsValueEnabled);
            Assert.False(dependent.IsNameEnabled);
            Assert.False(readOnly.IsValueEnabled);
            Assert.True(readOnly.IsNameEnabled);

            source.Value = true;
            Assert.True(dependent.IsValueEnabled);
            Assert.True(dependent.IsNameEnabled);
            dependent.Value = (ushort)7;

            // Turning the source off puts back the dependent's constructor value 1, discarding the
            // 7.
            source.Value = false;
            Assert.Equal((ushort)1, dependent.Value);
        }
    }
}
