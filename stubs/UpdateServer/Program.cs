/*
 * Stand-in update server's command line: UpdateServer <release folder> <release version> [port]
 * publishes the folder as that release until Enter is pressed. The program's "Update source
 * location" settings point at http://localhost:8787/updates/.
 */
using System;
using lanleLor.Base.Interfaces;

namespace UpdateServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("UpdateServer <release folder> <release version> [port]");
                return 1;
            }
            var port = args.Length > 2 ? int.Parse(args[2]) : 8787;
            using (var server = new UpdateServer(args[0], System.Version.Parse(args[1]), BrandingMode.DRAVEVIO, port))
            {
                server.Start();
                Console.WriteLine("Serving release {0} of {1} at {2}; press Enter to stop.", args[1], args[0], server.SourceLocation);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
