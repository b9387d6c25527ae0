// Stand-in for the game's server: starts StandInServer and runs until standard input closes or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable(StandInServer.UrlVariable);
            var server = new StandInServer();
            server.Start(string.IsNullOrEmpty(url) ? StandInServer.DefaultUrl : url);
            Console.WriteLine("Game server stand-in listening on " + server.Url);
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                done.Set();
            }) { IsBackground = true }.Start();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
