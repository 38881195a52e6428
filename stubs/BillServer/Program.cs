// Stand-in for the app's back end: `dotnet run --project stubs/BillServer` serves it until stopped.
using System;

namespace BillServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var server = Server.Start(args.Length > 0 ? args : new[] { "http://localhost:5000", "http://localhost:7019" });
            Console.WriteLine("BillServer: " + string.Join(", ", server.Urls) + " (Ctrl+C to stop)");
            server.WaitForShutdown();
        }
    }
}
