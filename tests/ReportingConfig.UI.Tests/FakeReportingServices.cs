using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace ReportingConfig.UI.Tests
{
    /// <summary>
    /// Answers the configurator's HTTP requests on 127.0.0.1 (port from the test config) with a
    /// given reply and keeps the request URLs.
    /// </summary>
    public sealed class FakeReportingServices : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public FakeReportingServices(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string Reply { get; set; } = "OK";

        public List<string> Requests { get; } = new List<string>();

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                lock (Requests) Requests.Add(context.Request.RawUrl);
                var body = Encoding.UTF8.GetBytes(Reply);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            if (!listener.IsListening) return;
            listener.Stop();
            listener.Close();
        }
    }
}
