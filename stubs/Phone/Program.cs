// The phone stand-in's start: creates the app as the phone does and hands it the console, a
// command a line (see stubs/WindowsPhone/Phone.cs).
using System;

WindowsPhone.Phone.Run(new PhilipsRemoteControl.App(), Console.In, Console.Out);
