using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AppServerBridge;

namespace AppServerBridge.Tests
{
    /// <summary>
    /// Runs the stand-in application server (stubs/AppServer) as a separate process on a free port.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        public readonly string Port;
        private Process process;

        public ServerProcess()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once so that the
            // server process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        public void Start()
        {
            process = Process.Start(new ProcessStartInfo("mono", "AppServer.exe " + Port)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // The server writes its first line only after the host is open, so reading it means
            // the port accepts connections before any test uses it.
            if (process.StandardOutput.ReadLine() == null)
                throw new IOException("the stand-in server did not start");
            // The rest of the output is read in the background so that a full pipe never stalls
            // the server.
            process.StandardOutput.ReadToEndAsync();
        }

        public void Kill()
        {
            process.Kill();
            // Waiting for exit ensures the old process is gone before Start reuses the same port.
            process.WaitForExit();
        }

        /// <summary>
        /// A client connected to this server and logged in as the given user.
        /// </summary>
        public AppServerClient Login(string user)
        {
            var client = new AppServerClient();
            client.Set_Appserver("localhost", Port);
            object dataOut;
            string error;
            if (client.ProgramLogin(new object[] { user, "clave" }, out dataOut, out error) != 0)
                throw new InvalidOperationException(error);
            return client;
        }

        public void Dispose()
        {
            // A test may already have killed the process, and Kill on an exited process throws.
            if (!process.HasExited)
                Kill();
        }
    }
}
