// Stand-in for the phone itself: launches the app, shows each page it opens as text, and turns each
// input line into a tap, a typed text, a picked colour, the back key or the app leaving and returning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public static class Phone
    {
        internal static TextReader In;
        internal static TextWriter Out;

        /// <summary>
        /// Commands, one a line: tap WORD, type NAME TEXT, check NAME, color R G B, back, deactivate,
        /// activate. The end of input closes the app.
        /// </summary>
        public static void Run(Application app, TextReader input, TextWriter output)
        {
            In = input;
            Out = TextWriter.Synchronized(output);
            PhoneApplicationService service = PhoneApplicationService.Current;
            object shown = null;
            for (string line = "launch"; line != null; line = In.ReadLine())
            {
                string[] words = line.Split(' ');
                PhoneApplicationFrame frame = app.RootVisual as PhoneApplicationFrame;
                PhoneApplicationPage page = frame == null ? null : (PhoneApplicationPage)frame.Content;
                try
                {
                    switch (words[0])
                    {
                        case "launch":
                            service.OnLaunching();
                            break;
                        case "tap":
                            Tap(page, words[1]);
                            break;
                        case "type":
                            Find<TextBox>(page, words[1])?.SetValue("Text", string.Join(" ", words.Skip(2)));
                            break;
                        case "check":
                            CheckBox box = Find<CheckBox>(page, words[1]);
                            box?.SetValue("IsChecked", !box.IsChecked);
                            break;
                        case "color":
                            Color color = new Color { A = 255, R = byte.Parse(words[1]), G = byte.Parse(words[2]), B = byte.Parse(words[3]) };
                            Find<ColorHexagonPicker>(page, null)?.Pick(color);
                            break;
                        case "back":
                            if (!frame.CanGoBack)
                            {
                                service.OnClosing();
                                return;
                            }
                            frame.GoBack();
                            break;
                        // Here the same app object keeps all its state across deactivate and
                        // activate, whereas the phone may end a deactivated app and raise
                        // Activated on a new instance.
                        case "deactivate":
                            service.OnDeactivated();
                            break;
                        case "activate":
                            service.OnActivated();
                            break;
                        default:
                            Out.WriteLine("unknown command: " + line);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
                    app.OnUnhandledException(e);
                    if (!e.Handled)
                        throw;
                }
                frame = app.RootVisual as PhoneApplicationFrame;
                if (frame != null && frame.Content != shown)
                    Show((PhoneApplicationPage)(shown = frame.Content));
            }
            service.OnClosing();
        }

        private static void Tap(PhoneApplicationPage page, string word)
        {
            ApplicationBarMenuItem item = page.ApplicationBar == null ? null
                : page.ApplicationBar.MenuItems.OfType<ApplicationBarMenuItem>().FirstOrDefault(i => i.Text == word);
            if (item == null)
                Find<Button>(page, word)?.OnClick();
            else if (item.IsEnabled)
                item.OnClick();
            else
                Out.WriteLine(word + " is disabled");
        }

        /// <summary>
        /// The first shown element of that type whose CommandParameter, Content or name is the word.
        /// </summary>
        private static T Find<T>(PhoneApplicationPage page, string word) where T : FrameworkElement
        {
            T found = Elements(page).OfType<T>().FirstOrDefault(e => word == null || word == e.Name
                || (e is ContentControl control && word.Equals(control.Content))
                || (e is Button button && word.Equals(button.CommandParameter)));
            if (found == null && word != null)
                Out.WriteLine("nothing here is named " + word);
            return found;
        }

        /// <summary>
        /// The element and all within it, less what is Collapsed.
        /// </summary>
        private static IEnumerable<FrameworkElement> Elements(object element)
        {
            FrameworkElement e = element as FrameworkElement;
            if (e == null || e.Visibility == Visibility.Collapsed)
                yield break;
            yield return e;
            // Only StackPanel children and ContentControl content are walked here, so an element
            // inside any other container, such as a Grid, can be neither printed nor tapped,
            // though the phone shows it.
            IEnumerable inner = e is StackPanel panel ? panel.Children : e is ContentControl control ? new[] { control.Content } : new object[0];
            foreach (object child in inner)
                foreach (FrameworkElement within in Elements(child))
                    yield return within;
        }

        private static void Show(PhoneApplicationPage page)
        {
            Out.WriteLine("== " + page.GetType().Name + " ==");
            foreach (FrameworkElement e in Elements(page))
            {
                // Only these five kinds of element are printed; any other element on the page
                // leaves no line, unlike the phone's screen.
                if (e is TextBlock block)
                    Out.WriteLine(block.Text);
                else if (e is Button button)
                    Out.WriteLine("[" + button.Content + "]");
                else if (e is TextBox box)
                    Out.WriteLine(e.Name + ": " + box.Text);
                else if (e is CheckBox check)
                    Out.WriteLine(e.Name + ": " + (check.IsChecked ? "[x] " : "[ ] ") + check.Content);
                else if (e is ColorHexagonPicker)
                    Out.WriteLine("(colour picker)");
            }
            if (page.ApplicationBar != null)
                foreach (ApplicationBarMenuItem item in page.ApplicationBar.MenuItems)
                    Out.WriteLine("menu: " + item.Text + (item.IsEnabled ? "" : " (disabled)"));
        }
    }
}
