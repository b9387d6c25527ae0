/*
 * Starts the server unless --no-server is given, using the URL from the environment variable it
 * names or its default. It then builds the game, with tool objects under --tools, prints the first
 * screen and runs one command per input line until "quit" or the end of input. A failing command
 * is printed as an "error:" line and the loop goes on; empty results print nothing.
 */
using System;
using System.Linq;
using GameServer;

namespace Host
{
    /// <summary>
    /// The start: the game server stand-in and the game, driven by commands on standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The server object is created even with --no-server, so Stop runs at the end in every
            // case.
            var server = new StandInServer();
            if (!args.Contains("--no-server"))
            {
                server.Start(Environment.GetEnvironmentVariable(StandInServer.UrlVariable) ?? StandInServer.DefaultUrl);
            }
            var game = new GameHost(args.Contains("--tools"));
            game.Start();
            Console.WriteLine(game.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                string output;
                try
                {
                    output = game.Execute(line);
                }
                catch (Exception e)
                {
                    output = "error: " + e.Message;
                }
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
            server.Stop();
            return 0;
        }
    }
}
