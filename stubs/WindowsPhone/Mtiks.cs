// Stand-in for the mtiks statistics library: each call is written to standard error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.mtiks.winmobile
{
    public class mtiks
    {
        public static mtiks Instance { get; } = new mtiks();

        /// <summary>
        /// This stub ignores the key and the assembly and reports nothing anywhere, unlike the
        /// statistics service.
        /// </summary>
        public void Start(string appKey, Assembly assembly)
        {
            Console.Error.WriteLine("mtiks: session started");
        }

        public void Stop()
        {
            Console.Error.WriteLine("mtiks: session stopped");
        }

        public void postEventAttributes(string name, Dictionary<string, string> attributes)
        {
            Console.Error.WriteLine("mtiks: " + name + " " + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)));
        }

        public void AddException(Exception exception)
        {
            Console.Error.WriteLine("mtiks: exception " + exception.Message);
        }
    }
}
