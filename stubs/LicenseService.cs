// Stand-in for the license service: the web service that CryptoLicense calls at its
// LicenseServiceURL, which is not part of the project. It listens on this machine (127.0.0.1) and
// refuses every request with 403 Forbidden, as a license server stand-in must. It answers nothing
// else and keeps no licenses.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class LicenseServiceStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        // The requests that reached the stand-in.
        public int Requests;

        // The URL to set as LicenseServiceURL.
        public string Url { get; private set; }

        // Port 0 takes a free port.
        public LicenseServiceStandIn(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            Interlocked.Increment(ref Requests);
            byte[] body = Encoding.UTF8.GetBytes("Refused by the license service stand-in.");
            context.Response.StatusCode = 403;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }

        // LicenseService.exe [port]: runs the stand-in until the process is stopped.
        public static void Main(string[] args)
        {
            LicenseServiceStandIn service = new LicenseServiceStandIn(args.Length > 0 ? int.Parse(args[0]) : 8731);
            Console.WriteLine("License service stand-in at " + service.Url + " refuses every request.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
