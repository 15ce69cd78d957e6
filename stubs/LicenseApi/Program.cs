// Stand-in for the licence web API server, which cannot be had here: serves it on this machine,
// in memory, until the process is stopped. Usage: mono LicenseApi.exe [prefix]
using System;
using System.Threading;

namespace LicenseApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://localhost:5000/";
            using (var server = new LicenseApiServer(prefix))
            {
                server.Start();
                Console.WriteLine("Licence API stand-in listening on " + prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
