// Stand-in for the Coding4Fun toolkit's colour picker: a colour picked on it raises ColorChanged.
using System.Windows;
using System.Windows.Media;

namespace Coding4Fun.Phone.Controls
{
    public delegate void ColorChangedHandler(object sender, Color color);

    public class ColorHexagonPicker : FrameworkElement
    {
        public event ColorChangedHandler ColorChanged;

        internal void Pick(Color color)
        {
            ColorChanged?.Invoke(this, color);
        }
    }
}
