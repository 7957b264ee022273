// Stand-in for the product's web service (not available here): the command line that starts WebServer.
//   zalroVexWebService --port PORT --data FOLDER [--users FILE] [--version FILE --installer FILE]
using System;
using System.Collections.Generic;
using System.Threading;

namespace WebService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            string port, data, users, version, installer;
            if (!options.TryGetValue("--port", out port) || !options.TryGetValue("--data", out data))
            {
                Console.Error.WriteLine("usage: zalroVexWebService --port PORT --data FOLDER [--users FILE] [--version FILE --installer FILE]");
                return 2;
            }
            options.TryGetValue("--users", out users);
            options.TryGetValue("--version", out version);
            options.TryGetValue("--installer", out installer);
            WebServer server = new WebServer(int.Parse(port), data, users, version, installer);
            server.Start();
            Console.WriteLine("[web] listening at http://127.0.0.1:" + port + "/, data in " + data);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
