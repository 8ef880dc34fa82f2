// Stand-in for Silverlight for Windows Phone (System.Windows.*): the types and members that the app
// calls, and the elements that its views use, shown as text by the phone stand-in (Phone.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using WindowsPhone;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        protected void InitializeComponent()
        {
            Xaml.Load(this);
        }

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException?.Invoke(this, e);
        }
    }

    public class SilverlightHost
    {
        public HostSettings Settings { get; } = new HostSettings();
    }

    public class HostSettings
    {
        /// <summary>
        /// Only stored in this stub, with no effect; on the phone, true shows the frame-rate
        /// counters on screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the box; for OKCancel the next input line, "ok" or "cancel", is the answer.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Phone.Out.WriteLine("[" + caption + "] " + messageBoxText);
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            Phone.Out.WriteLine("ok or cancel?");
            return Phone.In.ReadLine() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;

        /// <summary>
        /// Bindings without a Source, applied when DataContext is set.
        /// </summary>
        internal List<Action<object>> Bindings = new List<Action<object>>();

        /// <summary>
        /// What a TwoWay binding does with a new value of the property it is named by.
        /// </summary>
        internal Dictionary<string, Action<object>> TwoWay = new Dictionary<string, Action<object>>();

        public string Name { get; set; }

        public object DataContext
        {
            get { return dataContext; }
            // Setting DataContext here runs only the bindings registered on this element and does
            // not reach its children, unlike Silverlight, where an element without its own
            // DataContext inherits its parent's.
            set
            {
                dataContext = value;
                foreach (Action<object> binding in Bindings)
                    binding(value);
            }
        }

        public event RoutedEventHandler Loaded;

        internal void OnLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Sets a property as the user does, passing the value on to a TwoWay binding.
        /// </summary>
        internal void SetValue(string property, object value)
        {
            GetType().GetProperty(property).SetValue(this, value);
            if (TwoWay.TryGetValue(property, out Action<object> back))
                back(value);
        }
    }
}

namespace System.Windows.Controls
{
    public class StackPanel : FrameworkElement
    {
        public IList Children { get; } = new List<object>();
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class CheckBox : ContentControl
    {
        public bool IsChecked { get; set; }
    }

    public class Button : ContentControl
    {
        public object CommandParameter { get; set; }

        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }
}

namespace System.Windows.Ink
{
    /// <summary>
    /// Placeholder: the app names the namespace and uses none of its types.
    /// </summary>
    public class Stroke
    {
    }
}
