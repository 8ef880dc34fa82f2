/*
 * A phone page whose constructor only builds the layout declared in its XAML.
 */
using Microsoft.Phone.Controls;

namespace PhilipsRemoteControl
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        // Constructor
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
