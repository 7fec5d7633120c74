// Starts the stand-in for the Los Tiempos classifieds site: dotnet run --project stubs/LosTiempos -- PORT ADS_FILE
using System;
using System.Threading;

namespace LosTiempos
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: LosTiempos PORT ADS_FILE");
                Environment.Exit(2);
            }

            using (var server = new LosTiemposServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Los Tiempos stand-in: HTTP proxy on 127.0.0.1:{0}", server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
