// Stand-in for the app's content API: the console start of the content server.
using System;
using System.IO;
using System.Threading;

namespace ContentServer
{
    public static class Program
    {
        // dotnet run --project stubs/ContentServer -- [--port 5080] [--data DIR] [--log DIR] [--video-rate BYTES_A_SECOND]
        // Runs until killed (Ctrl+C, SIGTERM) or, when stdin is a pipe, until that pipe is closed.
        public static int Main(string[] args)
        {
            int port = 5080;
            string data = null, log = null;
            int videoRate = 0;
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port": port = int.Parse(next); i++; break;
                    case "--data": data = next; i++; break;
                    case "--log": log = next; i++; break;
                    case "--video-rate": videoRate = int.Parse(next); i++; break;
                    default:
                        Console.Error.WriteLine("usage: ContentServer [--port N] [--data DIR] [--log DIR] [--video-rate N]");
                        return 2;
                }
            }
            using (var server = Server.Start(port, data, log))
            {
                server.VideoRate = videoRate;
                Console.WriteLine("Content server on http://127.0.0.1:" + server.Port + "/");
                Console.WriteLine("data " + server.DataDir + ", logs " + server.LogDir);
                var done = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
                if (StdinIsPipe())
                    new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
                done.Wait();
            }
            return 0;
        }

        // A terminal, /dev/null or a file on stdin is not watched: only a pipe's end stops the server.
        static bool StdinIsPipe()
        {
            try
            {
                var target = new FileInfo("/proc/self/fd/0").LinkTarget;
                return target != null && target.StartsWith("pipe:");
            }
            catch (Exception) { return false; }
        }
    }
}
