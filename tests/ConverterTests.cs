/*
 * Checks BooleanToVisibilityConverter both ways: true maps to Visible and false to Collapsed, and
 * the parameter "Collapsed" swaps both mappings in Convert and in ConvertBack alike.
 */
using System.Globalization;
using System.Windows;
using PhilipsRemoteControl.Converters;
using Xunit;

namespace Tests
{
    public class ConverterTests
    {
        [Fact]
        public void Converts_both_ways_and_the_parameter_Collapsed_inverts()
        {
            BooleanToVisibilityConverter converter = new BooleanToVisibilityConverter();
            CultureInfo culture = CultureInfo.InvariantCulture;
            Assert.Equal(Visibility.Visible, converter.Convert(true, typeof(Visibility), null, culture));
            Assert.Equal(Visibility.Collapsed, converter.Convert(false, typeof(Visibility), null, culture));
            // With the parameter "Collapsed", true gives Collapsed, so a bound element hides when
            // the value is true.
            Assert.Equal(Visibility.Collapsed, converter.Convert(true, typeof(Visibility), "Collapsed", culture));
            Assert.Equal(Visibility.Visible, converter.Convert(false, typeof(Visibility), "Collapsed", culture));
            Assert.Equal(true, converter.ConvertBack(Visibility.Visible, typeof(bool), null, culture));
            Assert.Equal(false, converter.ConvertBack(Visibility.Collapsed, typeof(bool), null, culture));
            // ConvertBack undoes the same swap, so Visible with the parameter gives false.
            Assert.Equal(false, converter.ConvertBack(Visibility.Visible, typeof(bool), "Collapsed", culture));
            Assert.Equal(true, converter.ConvertBack(Visibility.Collapsed, typeof(bool), "Collapsed", culture));
        }
    }
}
