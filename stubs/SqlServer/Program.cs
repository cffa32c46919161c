// Stands in for Microsoft SQL Server, which can't be had here.
// Usage: SqlServer [port] [--init FILE...]   (port defaults to 14330, bound to 127.0.0.1)
using System;
using System.Linq;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int init = Array.IndexOf(args, "--init");
            string[] scripts = init < 0 ? Array.Empty<string>() : args.Skip(init + 1).ToArray();
            string portArg = args.TakeWhile(a => a != "--init").FirstOrDefault();
            var server = new TdsServer(new SqlEngine(scripts));
            int port = server.Start(portArg == null ? 14330 : int.Parse(portArg));
            Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{port}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
