// Stand-in for the game's servers: the program. mono Server.exe [port]  (or STUB_SERVER_PORT; default 8765). Binds 127.0.0.1 only.
using System;
using System.Threading;

namespace StandIn.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = StubServer.DefaultPort;
            string env = Environment.GetEnvironmentVariable("STUB_SERVER_PORT");
            if (args.Length > 0)
                env = args[0];
            if (!string.IsNullOrEmpty(env) && (!int.TryParse(env, out port) || port <= 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: Server.exe [port]   (port also from STUB_SERVER_PORT, default " + StubServer.DefaultPort + ")");
                return 2;
            }
            StubServer server;
            try
            {
                server = StubServer.Start(port);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            server.Log = line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
            Console.WriteLine("Server stand-in listening on " + server.Url);
            Console.WriteLine("data: " + (server.Data.Exists ? server.Data.DbPath : "(no stories_sqlite.db found; set STUB_DATA_DIR)"));
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
