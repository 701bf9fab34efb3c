// Stand-in for the product's web API: the program. mono ApiServer.exe http://127.0.0.1:5080/
using System;
using System.Threading;

namespace Stubs.WebApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ApiServer.exe <prefix, e.g. http://127.0.0.1:5080/>");
                return 1;
            }

            var server = new ApiServer(args[0]) { Log = Console.WriteLine }.Start();
            Console.WriteLine($"ApiServer serves {server.BaseUrl}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
