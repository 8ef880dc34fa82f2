/*
 * Drives the app through WindowsPhone.Phone on a second thread, feeding it lines from a blocking
 * queue, while an HttpListener on port 1925 records every request and answers with the chosen
 * status. Page text and standard error both go into one Screen, so Shows finds page lines and
 * mtiks lines in the same place. Shows and Receives poll through Until, since the phone and
 * listener threads run on their own. xUnit builds a new instance for each test, so each test gets
 * its own listener, cleared settings and a Dispose that closes both.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Threading;
using Microsoft.Phone.Marketplace;
using PhilipsRemoteControl;
using WindowsPhone;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The app's jobs as the phone stand-in runs them, against a TV on 127.0.0.1:1925 that records
    /// each request and answers with status.
    /// </summary>
    public class JobTests : IDisposable
    {
        private readonly HttpListener tv = new HttpListener();
        /// <summary>
        /// Guarded by its own lock, since Answer adds from the listener thread while Receives and
        /// Until read from the test thread.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        /// <summary>
        /// Read by Answer for each response, so a test can change it between requests, as the
        /// colour test does to go from 404 to 500.
        /// </summary>
        private HttpStatusCode status = HttpStatusCode.OK;
        private BlockingCollection<string> input;
        private Screen screen;
        private Thread phone;
        private App app;

        /// <summary>
        /// Clearing the stored settings first means a test starts with no address and vibration off
        /// unless Start stores an address.
        /// </summary>
        public JobTests()
        {
            IsolatedStorageSettings.ApplicationSettings.Clear();
            tv.Prefixes.Add("http://127.0.0.1:1925/");
            tv.Start();
            new Thread(Answer) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Trial is static and shared by every test, so it is put back here after the buy test sets
        /// it to false.
        /// </summary>
        public void Dispose()
        {
            End();
            tv.Close();
            LicenseInformation.Trial = true;
        }

        [Fact]
        public void Launch_opens_settings_without_an_address_and_the_main_page_with_one()
        {
            Start(null);
            Shows("== SettingsPage ==");
            End();
            Start("127.0.0.1");
            Shows("== MainPage ==");
        }

        [Fact]
        public void A_key_posts_its_name_and_is_counted()
        {
            Start("127.0.0.1");
            Send("tap VolumeUp");
            Receives("POST /1/input/key {\"key\":\"VolumeUp\"}");
            Shows("mtiks: Click Button=VolumeUp");
        }

        [Fact]
        public void Standby_is_sent_on_ok_only()
        {
            Start("127.0.0.1");
            // Receives also demands the exact number of requests, so a Standby sent despite the
            // cancel would fail the first check.
            Send("tap Standby", "cancel", "tap Mute");
            Receives("POST /1/input/key {\"key\":\"Mute\"}");
            Send("tap Standby", "ok");
            Receives("POST /1/input/key {\"key\":\"Mute\"}", "POST /1/input/key {\"key\":\"Standby\"}");
        }

        [Fact]
        public void Source_and_ambilight_mode_post_their_ids()
        {
            Start("127.0.0.1");
            Send("tap hdmi1", "tap expert");
            Receives("POST /1/sources/current {\"id\":\"hdmi1\"}", "POST /1/ambilight/mode {\"current\":\"expert\"");
        }

        [Fact]
        public void A_colour_is_cached_then_set_as_the_mode()
        {
            // Receives matches by prefix, so the body is given without its closing braces; the
            // leading space is the one Answer puts between path and body.
            string red = " {\"current\":\"manual\",\"layer1\":{\"left\":{\"r\":255,\"g\":0,\"b\":0},\"right\":{\"r\":255,\"g\":0,\"b\":0}";
            Start("127.0.0.1");
            Send("color 255 0 0");
            Receives("POST /1/ambilight/cached" + red, "POST /1/ambilight/mode" + red);
        }

        [Fact]
        public void A_colour_not_found_or_refused_stops_at_the_first_step_with_a_message()
        {
            status = HttpStatusCode.NotFound;
            Start("127.0.0.1");
            Send("color 0 0 255");
            Shows("[TV REMOTE] TV not found at: 127.0.0.1");
            status = HttpStatusCode.InternalServerError;
            Send("color 0 0 255");
            Shows("[TV REMOTE] Internal Server Error");
            // Each failure stops after the cached request, so the TV sees two cached posts and no
            // mode post.
            Receives("POST /1/ambilight/cached", "POST /1/ambilight/cached");
        }

        [Fact]
        public void Settings_from_the_menu_are_kept_and_used_by_the_next_tap()
        {
            // A name under the reserved .invalid domain never resolves, so the Mute request
            // arriving proves the typed address was saved and used.
            Start("old.invalid");
            Send("tap settings", "type TVAddress 127.0.0.1", "check Vibration", "back", "tap Mute");
            Shows("mtiks: Page Settingspage=Opened from menu.");
            Receives("POST /1/input/key {\"key\":\"Mute\"}");
            Shows("(vibrates for 50 ms)");
        }

        [Fact]
        public void Buy_and_the_trial_notice_are_there_in_the_trial_only()
        {
            Start("127.0.0.1");
            Send("tap buy");
            Shows("(the store opens this app's details page)");
            Assert.Contains("Trial version", screen.ToString());
            End();
            LicenseInformation.Trial = false;
            Start("127.0.0.1");
            Send("tap buy");
            Shows("buy is disabled");
            Assert.DoesNotContain("Trial version", screen.ToString());
        }

        [Fact]
        public void Leaving_stops_statistics_and_coming_back_starts_them()
        {
            Start("127.0.0.1");
            Send("deactivate");
            Shows("mtiks: session stopped");
            Send("activate");
            // Splitting on the text gives three parts when it appears twice, once from the launch
            // and once from activate.
            Until(() => screen.ToString().Split("mtiks: session started").Length == 3, "a second start");
        }

        [Fact]
        public void A_failed_navigation_shows_the_apology_and_the_app_goes_on()
        {
            Start("127.0.0.1");
            // Waits for the main page's menu, so RootFrame is set before the test navigates from
            // its own thread.
            Shows("menu: buy");
            app.RootFrame.Navigate(new Uri("/Pages/Missing.xaml", UriKind.Relative));
            Shows("[TV REMOTE] Sorry, something went wrong.");
            Send("tap Mute");
            Receives("POST /1/input/key {\"key\":\"Mute\"}");
        }

        /// <summary>
        /// A new app on the phone stand-in, with that TV address stored, reading what Send gives it.
        /// </summary>
        private void Start(string address)
        {
            if (address != null)
                new AppSettings().IPSetting = address;
            input = new BlockingCollection<string>();
            screen = new Screen();
            // mtiks writes to standard error, so redirecting it here puts the statistics lines
            // beside the page text.
            Console.SetError(screen);
            app = new App();
            phone = new Thread(() => Phone.Run(app, new Lines(input), screen));
            phone.Start();
        }

        private void Send(params string[] lines)
        {
            foreach (string line in lines)
                input.Add(line);
        }

        /// <summary>
        /// The end of input: the app closes.
        /// </summary>
        private void End()
        {
            // Completing the queue makes ReadLine return null, which ends Run and raises Closing;
            // the null checks let Dispose run even if Start was never reached.
            input?.CompleteAdding();
            phone?.Join();
        }

        private void Shows(string text)
        {
            Until(() => screen.ToString().Contains(text), text);
        }

        /// <summary>
        /// Waits until the TV has got exactly these requests, in any order, each starting as given.
        /// </summary>
        private void Receives(params string[] expected)
        {
            // Example: two expected "POST /1/ambilight/cached" entries pass only with two recorded
            // requests, each starting with that text, so the count 2 equals the two equal entries;
            // a third request fails the Count check.
            Until(() =>
            {
                lock (requests)
                    return requests.Count == expected.Length && expected.All(e => requests.Count(r => r.StartsWith(e)) == expected.Count(e.Equals));
            }, string.Join("\n", expected));
        }

        private void Until(Func<bool> condition, string what)
        {
            // At most 100 checks 100 ms apart, about ten seconds, before the final assert.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            // The final check runs under the requests lock, so the message lists the same requests
            // it judged; Receives takes that lock again, which a Monitor allows on the same
            // thread.
            lock (requests)
                Assert.True(condition(), "Not seen: " + what + "\nPhone:\n" + screen + "\nTV got:\n" + string.Join("\n", requests));
        }

        private void Answer()
        {
            try
            {
                while (true)
                {
                    // GetContext throws once Dispose closes the listener, which ends this loop and
                    // its thread.
                    HttpListenerContext context = tv.GetContext();
                    lock (requests)
                        requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
                    context.Response.StatusCode = (int)status;
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        /// <summary>
        /// The phone's screen and standard error, written from several threads.
        /// </summary>
        private class Screen : StringWriter
        {
            /// <summary>
            /// The phone thread writes, standard error may be written from other threads, and the
            /// test thread reads, so every access takes the same lock.
            /// </summary>
            public override void Write(char value)
            {
                lock (this)
                    base.Write(value);
            }

            public override void Write(string value)
            {
                lock (this)
                    base.Write(value);
            }

            public override string ToString()
            {
                lock (this)
                    return base.ToString();
            }
        }

        /// <summary>
        /// The phone's input: each line as the test sends it; none once it has ended.
        /// </summary>
        private class Lines : TextReader
        {
            private readonly BlockingCollection<string> lines;

            public Lines(BlockingCollection<string> lines)
            {
                this.lines = lines;
            }

            public override string ReadLine()
            {
                // A timeout of -1 waits without limit; TryTake gives false only once adding is
                // complete and the queue is empty.
                return lines.TryTake(out string line, -1) ? line : null;
            }
        }
    }
}
