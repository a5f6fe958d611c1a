// Stand-in for the PelroFen payment gateway (not the real service): starts GatewayServer on
// localhost. Usage: dotnet run --project stubs/PelroFenGateway -- PORT projectId=password ...
using System;
using System.Collections.Generic;

namespace PelroFenGateway
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Dictionary<string, string> passwords = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i++)
            {
                string[] pair = args[i].Split('=', 2);
                passwords[pair[0]] = pair[1];
            }
            using (GatewayServer server = new GatewayServer(port, passwords))
            {
                server.start();
                Console.WriteLine("stand-in gateway listening on http://localhost:" + port + "/");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
