// Starts the game's server stand-in on 127.0.0.1, port from the setting GAME_SERVER_PORT (default 8080), and waits.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = string.IsNullOrEmpty(setting) ? 8080 : int.Parse(setting);

            Server server = new Server();
            server.Start(port);
            Console.WriteLine("Game server on http://127.0.0.1:" + port + "/");

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
