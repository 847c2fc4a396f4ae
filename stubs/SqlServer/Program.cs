// Stand-in for Microsoft SQL Server (not served, not on these machines): the console start of the
// TDS server (TdsServer). Arguments: the port of this machine to listen on, and the folder of the
// databases (default: the working folder), where the database <name> is the SQLite file <name>.db.
using System;
using System.Threading;

namespace SqlServer
{
    internal static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("Usage: SqlServer.exe <port> [database folder]");
                return 1;
            }
            var server = new TdsServer(args.Length > 1 ? args[1] : Environment.CurrentDirectory, port);
            server.Start();
            Console.WriteLine("Listening on 127.0.0.1," + server.Port + "; databases in " + server.Folder);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
