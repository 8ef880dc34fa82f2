/*
 * Sends commands to the TV's JSON REST interface with RestSharp. Each method builds a new client
 * and POST request, serializes a small model object as the body, takes the base URL from
 * AppSettings.TVUrl and starts the request asynchronously, so it returns before the TV answers.
 * Non-OK replies are shown in a message box, with a 404 naming the configured IP. Exceptions
 * thrown while building or starting a request go to mtiks, while those inside a response callback
 * are swallowed by an empty catch. The color overload chains two requests, and the second runs
 * only after the first returns OK.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO.IsolatedStorage;
using System.Threading;
using PhilipsRemoteControl.Model;
using System.Xml.Serialization;
using RestSharp;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhilipsRemoteControl.Utils
{
    public class TvService
    {

        /// <summary>
        /// Posts a key press whose body is the command's enum name, so Command.Standby becomes
        /// {"key":"Standby"}. Unlike the other methods it sets no timeout, so the library default
        /// applies.
        /// </summary>
        internal static void Send(Command command)
        {
            try
            {
                //RestSharp
                RestClient client = new RestClient();
                RestRequest request = new RestRequest();
                request.Resource = "/1/input/key";
                request.RequestFormat = DataFormat.Json;
                request.Method = Method.POST;

                KeyPress kp = new KeyPress { key = command.ToString() };

                request.AddBody(kp);

                // A new AppSettings instance is created on each call rather than kept between
                // calls.
                client.BaseUrl = new AppSettings().TVUrl;
                client.ExecuteAsync(request, (response) =>
                {
                    //RestSharp rutine
                    try
                    {
                        // OK is silent; 404 is treated as the TV being unreachable at the stored
                        // IP; any other status shows the response's status description.
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.OK:
                                break;
                            case HttpStatusCode.NotFound:
                                MessageBox.Show("TV not found at: " + new AppSettings().IPSetting, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                break;
                            default:
                                MessageBox.Show(response.StatusDescription, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                break;
                        }
                    }
                    catch
                    {
                    }
                });
            }
            catch (Exception ex)
            {
                // Only failures raised before ExecuteAsync returns land here; later errors are
                // handled inside the callback.
                com.mtiks.winmobile.mtiks.Instance.AddException(ex);
            }
        }

        /// <summary>
        /// Switches the ambilight mode; the body is an Ambilight with only current set to the given
        /// string and its layers left null.
        /// </summary>
        internal static void SendAmbilight(string mode)
        {
            try
            {
                //RestSharp
                RestClient client = new RestClient();
                RestRequest request = new RestRequest();
                request.Resource = "/1/ambilight/mode";
                request.RequestFormat = DataFormat.Json;
                request.Method = Method.POST;
                // Gives up after 5000 ms; SendSource and the color overload use the same limit.
                request.Timeout = 5000;

                Ambilight ambilight = new Ambilight { current = mode };

                request.AddBody(ambilight);

                client.BaseUrl = new AppSettings().TVUrl;
                client.ExecuteAsync(request, (response) =>
                {
                    //RestSharp rutine
                    try
                    {
                        // Only non-OK replies enter the switch, and reporting then matches Send:
                        // 404 names the stored IP, and other statuses show the status description.
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            switch (response.StatusCode)
                            {
                                case HttpStatusCode.OK:
                                    break;
                                case HttpStatusCode.NotFound:
                                    MessageBox.Show("TV not found at: " + new AppSettings().IPSetting, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                    break;
                                default:
                                    MessageBox.Show(response.StatusDescription, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                    break;
                            }
                        }
                    }
                    catch
                    {
                    }
                });
            }
            catch (Exception ex)
            {
                com.mtiks.winmobile.mtiks.Instance.AddException(ex);
            }
        }

        /// <summary>
        /// Selects the TV's current input; the given string is posted as the id of a Source object.
        /// </summary>
        internal static void SendSource(string source)
        {
            try
            {
                //RestSharp
                RestClient client = new RestClient();
                RestRequest request = new RestRequest();
                request.Resource = "/1/sources/current";
                request.RequestFormat = DataFormat.Json;
                request.Method = Method.POST;
                request.Timeout = 5000;

                Source s = new Source { id = source };

                request.AddBody(s);

                client.BaseUrl = new AppSettings().TVUrl;
                client.ExecuteAsync(request, (response) =>
                {
                    //RestSharp rutine
                    try
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            switch (response.StatusCode)
                            {
                                case HttpStatusCode.OK:
                                    break;
                                case HttpStatusCode.NotFound:
                                    MessageBox.Show("TV not found at: " + new AppSettings().IPSetting, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                    break;
                                default:
                                    MessageBox.Show(response.StatusDescription, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                    break;
                            }
                        }
                    }
                    catch
                    {
                    }
                });
            }
            catch (Exception ex)
            {
                com.mtiks.winmobile.mtiks.Instance.AddException(ex);
            }
        }

        /// <summary>
        /// Sets a fixed ambilight color in two steps: the color is posted to /1/ambilight/cached,
        /// and once that returns OK the same request is posted again to /1/ambilight/mode so the TV
        /// switches to manual.
        /// </summary>
        internal static void SendAmbilight(int r, int g, int b)
        {
            try
            {
                //RestSharp
                RestClient client = new RestClient();
                RestRequest request = new RestRequest();
                request.Resource = "/1/ambilight/cached";
                request.RequestFormat = DataFormat.Json;
                request.Method = Method.POST;
                request.Timeout = 5000;                

                Color c = new Color { b = b, r = r, g = g };
                // One Color instance fills both the left and right sides of layer1, while top,
                // bottom and the other layers stay null; current is "manual" because this same
                // body is reused for the mode request.
                Ambilight ambilight = new Ambilight { layer1 = new Layer { left = c, right = c }, current = "manual" };

                request.AddBody(ambilight);

                client.BaseUrl = new AppSettings().TVUrl;
                client.ExecuteAsync(request, (response) =>
                { 
                    //RestSharp rutine
                    try
                    {
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.OK:
                                // Reusing the request keeps its body, method and timeout and
                                // changes only the resource, so the mode call carries current =
                                // "manual"; it runs only after the cached color was accepted.
                                request.Resource = "/1/ambilight/mode";
                                client.ExecuteAsync(request, (response2) =>
                                {
                                    try
                                    {
                                        // A failure of the second step shows only the status
                                        // description, without the 404 case.
                                        if (response2.StatusCode != HttpStatusCode.OK)
                                        {
                                            MessageBox.Show(response2.StatusDescription, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                });
                                break;
                            case HttpStatusCode.NotFound:
                                // If the first step fails, the mode request is never sent.
                                MessageBox.Show("TV not found at: " + new AppSettings().IPSetting, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                break;
                            default:
                                MessageBox.Show(response.StatusDescription, Application.Current.Resources["ApplicationTitle"].ToString(), MessageBoxButton.OK);
                                break;
                        }
                    }
                    catch
                    {
                    }
                });
            }
            catch (Exception ex)
            {
                // As in the other methods, only synchronous failures are logged here.
                com.mtiks.winmobile.mtiks.Instance.AddException(ex);
            }
        }
    }
}
