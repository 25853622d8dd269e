// Stand-in for the launcher's web portal: starts PortalServer on the port given as the first
// argument (8080 by default), with the catalogue beside this program, until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace Portal
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var server = new PortalServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.json"));
            server.Start(port);
            Console.WriteLine("Portal stand-in listening on http://localhost:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
