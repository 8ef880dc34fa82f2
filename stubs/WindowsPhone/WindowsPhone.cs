// Stand-in for the Windows Phone SDK (Microsoft.Phone.*, Microsoft.Devices): the frame and pages,
// the lifetime service, the application bar, vibration, the store task and the licence.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        /// <summary>
        /// Creates the x:Class of the .xaml at that path, shows it, then raises Navigated and the
        /// page's Loaded.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith(source.OriginalString.Replace('/', '.')));
            if (resource == null)
            {
                NavigationFailedEventArgs e = new NavigationFailedEventArgs(new InvalidOperationException("No page at " + source));
                NavigationFailed?.Invoke(this, e);
                if (!e.Handled)
                    throw e.Exception;
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(Xaml.Class(assembly, resource)));
            page.NavigationService = this;
            if (Content != null)
                backStack.Push((PhoneApplicationPage)Content);
            // Here the page is built, shown and loaded before Navigate returns, while the phone
            // navigates asynchronously and raises Navigated later.
            Show(page);
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop());
        }

        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.OnLoaded();
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public ApplicationBar ApplicationBar { get; set; }

        /// <summary>
        /// Here this is the frame itself, where the phone gives each page a separate
        /// NavigationService object.
        /// </summary>
        public PhoneApplicationFrame NavigationService { get; internal set; }

        protected void InitializeComponent()
        {
            Xaml.Load(this);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Created from App.xaml; the phone raises its events as the app starts, leaves, returns and closes.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        /// <summary>
        /// Only stored here; nothing reads it, whereas on the phone Disabled lets the app keep
        /// running under the lock screen.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void OnLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void OnActivated()
        {
            Activated?.Invoke(this, new ActivatedEventArgs());
        }

        internal void OnDeactivated()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        internal void OnClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class ApplicationBar
    {
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public bool IsEnabled { get; set; } = true;

        public event EventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceDetailTask
    {
        public void Show()
        {
            WindowsPhone.Phone.Out.WriteLine("(the store opens this app's details page)");
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        /// <summary>
        /// Unpaid: only a test's own call sets it otherwise.
        /// </summary>
        internal static bool Trial = true;

        public bool IsTrial()
        {
            return Trial;
        }
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();

        /// <summary>
        /// Any duration is accepted here, where the phone's controller rejects a negative one or
        /// one over five seconds.
        /// </summary>
        public void Start(TimeSpan duration)
        {
            WindowsPhone.Phone.Out.WriteLine("(vibrates for " + duration.TotalMilliseconds + " ms)");
        }
    }
}
