using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Marketplace;

namespace PhilipsRemoteControl
{
    public partial class App : Application
    {
        /// <summary>
        /// Static, so every caller of ViewModel shares one instance for the life of the process.
        /// </summary>
        private static MainViewModel viewModel = null;
        private static LicenseInformation _licenseInfo = new LicenseInformation();
        private bool phoneApplicationInitialized = false;

        /// <summary>
        /// Created lazily on first read, so pages and App event handlers all bind to the same view
        /// model whichever touches it first.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (viewModel == null)
                    viewModel = new MainViewModel();

                return viewModel;
            }
        }

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            // Subscribed before InitializeComponent so exceptions thrown while loading XAML
            // resources also reach the handler.
            UnhandledException += new EventHandler<System.Windows.ApplicationUnhandledExceptionEventArgs>(Application_UnhandledException);

            InitializeComponent();
            InitializePhoneApplication();

            // Only under a debugger: shows the frame-rate counter and keeps the screen from
            // locking while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        /// <summary>
        /// Runs only on a fresh start, not when returning from the background; that path is
        /// Application_Activated.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            //mtiks statistics
            com.mtiks.winmobile.mtiks.Instance.Start("YOUR_MTIKS_APP_KEY", System.Reflection.Assembly.GetExecutingAssembly());

            //check license
            CheckLicense();

            //navigate
            Uri uri;
            // With no stored TV address there is nothing to send commands to, so the first page
            // shown is the settings page.
            AppSettings settings = new AppSettings();
            if (String.IsNullOrEmpty(settings.IPSetting))
            {
                uri = new Uri("/Pages/SettingsPage.xaml", UriKind.Relative);
            }
            else
            {
                uri = new Uri("/Pages/MainPage.xaml", UriKind.Relative);
            }

            // The first navigation also fires CompleteInitializePhoneApplication, which replaces
            // the splash screen with the frame.
            RootFrame.Navigate(uri);
        }

        /// <summary>
        /// Statistics and the license are refreshed here too, because Application_Launching does
        /// not run on resume.
        /// </summary>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            //mtiks start
            com.mtiks.winmobile.mtiks.Instance.Start("YOUR_MTIKS_APP_KEY", System.Reflection.Assembly.GetExecutingAssembly());
            //check license
            CheckLicense();
            if (!ViewModel.IsDataLoaded)
            {
                ViewModel.LoadData();
            }
        }

        /// <summary>
        /// Deactivated and Closing both stop statistics so a session ends however the app leaves
        /// the foreground.
        /// </summary>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            //stop mtiks
            com.mtiks.winmobile.mtiks.Instance.Stop();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            //stop mtiks
            com.mtiks.winmobile.mtiks.Instance.Stop();
        }

        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                // Without a debugger the failure is shown and marked handled, so the app keeps
                // running instead of terminating.
                MessageBox.Show("Sorry, something went wrong. A team of highly trained monkeys has been dispatched to deal with this situation.",
                Application.Current.Resources["ApplicationTitle"].ToString(),
                MessageBoxButton.OK);
                e.Handled = true;
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
            else
            {
                MessageBox.Show("Sorry, something went wrong. A team of highly trained monkeys has been dispatched to deal with this situation.",
                Application.Current.Resources["ApplicationTitle"].ToString(),
                MessageBoxButton.OK);
                // Marking the exception handled keeps the process alive after the message box.
                e.Handled = true;
            }
        }

        #region Phone application initialization

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Guards against a second frame being created and the handlers being attached twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // Unsubscribed after the first Navigated event, so RootVisual is assigned only once.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion

        // check license
        private void CheckLicense()
        {
            ViewModel.IsFull = _licenseInfo.IsTrial();
        }

    }
}
