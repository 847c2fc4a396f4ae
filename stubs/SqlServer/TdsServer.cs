// Stand-in for Microsoft SQL Server (not served, not on these machines): listens on a port of this
// machine and serves each client connection with a TdsSession. A test starts it in-process.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    public sealed class TdsServer : IDisposable
    {
        private readonly TcpListener listener;

        /// <summary>Port 0 takes a free port; Port tells which once started.</summary>
        public TdsServer(string folder, int port)
        {
            Folder = Directory.CreateDirectory(folder).FullName;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public string Folder { get; private set; }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(new TdsSession(client, Folder).Run) { IsBackground = true }.Start();
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
