// Starts one stand-in by hand: "site PORT" (the registration website) or "sql PORT" (SQL Server).
using System;
using System.Threading;

namespace PosServer.Stubs
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[1]);
            if (args[0] == "site")
            {
                new RegSite(port).Start();
            }
            else
            {
                new TdsServer(port).Start();
            }
            Console.WriteLine(args[0] + " listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
