/*
 * Main remote-control page. Each tap can vibrate, then turns the tapped button's CommandParameter
 * into a key command, source id or ambilight mode and hands it to TvService, which sends it to the
 * TV without waiting, then logs the event to mtiks. The color picker sends RGB values the same
 * way. On load the page marks the shared view model as loaded and enables the buy menu item only
 * while IsFull is false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Devices;
using System.Windows.Media;
using RestSharp;
using System.IO.IsolatedStorage;
using PhilipsRemoteControl.Model;
using Microsoft.Phone.Shell;
using System.Xml.Serialization;
using PhilipsRemoteControl.Utils;
using Microsoft.Phone.Tasks;

namespace PhilipsRemoteControl
{
    public partial class MainPage : PhoneApplicationPage
    {

        //RestSharp client
        RestClient client = new RestClient();

        //purchase task
        MarketplaceDetailTask _marketPlaceDetailTask = new MarketplaceDetailTask();

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Binding to the shared App.ViewModel lets this page read the same IsFull state the
            // app sets on launch and activation.
            DataContext = App.ViewModel;
            Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        // Load data for the ViewModel Items
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }
            //hide or show buy button
            ApplicationBarMenuItem item = ApplicationBar.MenuItems[1] as ApplicationBarMenuItem;
            // The buy item is found by position, index 1 of the menu items; the as-cast gives null
            // instead of throwing if that entry is not an ApplicationBarMenuItem.
            if (item != null)
            {
                item.IsEnabled = !App.ViewModel.IsFull;
            }
        }

        #region command buttons

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //vibration
            if (new AppSettings().VibrationSetting)
            {
                VibrateController vibrator = VibrateController.Default;
                // A 50 ms pulse as tap feedback, only when the vibration setting is on; the other
                // handlers repeat this step.
                vibrator.Start(TimeSpan.FromMilliseconds(50));
            }

            Button button = (Button)sender;
            // The parse is case-sensitive (ignoreCase is false), so a CommandParameter that does
            // not exactly match a Command member name throws here before anything is sent.
            Command command = (Command)Enum.Parse(typeof(Command), button.CommandParameter.ToString(), false);

            switch (command)
            {
                // Standby is confirmed first because the TV cannot be woken again from here;
                // Cancel skips the send, but the click is still logged below.
                case  Command.Standby:
                    MessageBoxResult result = MessageBox.Show("Are u sure? Can't wakeup TV.", Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        TvService.Send(command); 
                    }
                    break;
                default:
                    TvService.Send(command);
                    break;
            }
            
            //mtiks statistics
            com.mtiks.winmobile.mtiks.Instance.postEventAttributes("Click", new Dictionary<string, string>() { { "Button", command.ToString() } });
        }

        private void Source_Click(object sender, RoutedEventArgs e)
        {
            //vibration
            if (new AppSettings().VibrationSetting)
            {
                VibrateController vibrator = VibrateController.Default;
                vibrator.Start(TimeSpan.FromMilliseconds(50));
            }

            Button button = (Button)sender;

            // The parameter string is sent unchanged as the source id.
            TvService.SendSource(button.CommandParameter.ToString());
            //mtiks statistics
            com.mtiks.winmobile.mtiks.Instance.postEventAttributes("Click", new Dictionary<string, string>() { { "Source", button.CommandParameter.ToString() } });
        }

        private void Ambilight_Click(object sender, RoutedEventArgs e)
        {
            //vibration
            if (new AppSettings().VibrationSetting)
            {
                VibrateController vibrator = VibrateController.Default;
                vibrator.Start(TimeSpan.FromMilliseconds(50));
            }

            Button button = (Button)sender;

            // The parameter string is sent unchanged as the ambilight mode name.
            TvService.SendAmbilight(button.CommandParameter.ToString());
            //mtiks statistics
            com.mtiks.winmobile.mtiks.Instance.postEventAttributes("Click", new Dictionary<string, string>() { { "Ambilight", button.CommandParameter.ToString() } });

        }

        #endregion

        #region menu buttons

        private void MenuItemSettings_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/SettingsPage.xaml", UriKind.Relative));
            //mtiks
            com.mtiks.winmobile.mtiks.Instance.postEventAttributes("Page", new Dictionary<string, string>() { { "Settingspage", "Opened from menu." } });

        }

        private void ColorHexagonPicker_ColorChanged(object sender, System.Windows.Media.Color color)
        {
            //vibration
            if (new AppSettings().VibrationSetting)
            {
                VibrateController vibrator = VibrateController.Default;
                vibrator.Start(TimeSpan.FromMilliseconds(50));
            }

            // Color channels are bytes, so each value passed lies in 0 to 255.
            TvService.SendAmbilight(color.R, color.G, color.B);
            //mtiks statistics
            com.mtiks.winmobile.mtiks.Instance.postEventAttributes("Click", new Dictionary<string, string>() { { "Ambilight color", String.Format("R: {0}, G: {1}, B: {2}",color.R, color.G, color.B) } });
        }

        private void MenuItemBuy_Click(object sender, EventArgs e)
        {
            // Opens the marketplace detail task; the menu item is enabled only while IsFull is
            // false, as set on load.
            _marketPlaceDetailTask.Show();
        }


        #endregion

    }
}
