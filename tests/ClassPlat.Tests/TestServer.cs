/*
 * Holds two test fixtures. TestServer is an HTTP listener on a free loopback port: a background
 * thread takes each request, records its raw URL and body, and answers with the next queued body.
 * Tests enqueue their replies before making calls, and the replies are used in order. TempCache
 * gives ConfigBase a unique temporary cache folder and account, and removes the folder on dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ClassPlat.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that answers each request with the next queued body and
    /// records what it received.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Queue<string> responses = new Queue<string>();
        /// <summary>
        /// The serving thread fills these lists under the lock on responses. Tests read them after
        /// their awaited calls have finished.
        /// </summary>
        public readonly List<string> RequestUrls = new List<string>();
        public readonly List<string> RequestBodies = new List<string>();
        public string Address { get; }

        public TestServer()
        {
            // Binding a TcpListener to port 0 lets the system choose a free port. The probe is
            // stopped so that HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            // A background thread does not keep the test process alive if Dispose is never
            // reached.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Enqueue(string body)
        {
            lock (responses) { responses.Enqueue(body); }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose stops the listener, and the catch ends the
                // thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // The whole request body is read before replying, so RequestBodies holds complete
                // bodies.
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    lock (responses)
                    {
                        RequestUrls.Add(context.Request.RawUrl);
                        RequestBodies.Add(reader.ReadToEnd());
                    }
                }
                string body;
                // An empty queue gives a failure envelope instead of blocking, so unexpected extra
                // requests still get an answer.
                lock (responses) { body = responses.Count > 0 ? responses.Dequeue() : "{\"ResponseStatus\":0}"; }
                byte[] data = Encoding.UTF8.GetBytes(body);
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }

    /// <summary>
    /// Points ConfigBase's cache folder and account at a fresh temporary folder.
    /// </summary>
    public sealed class TempCache : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, which makes each folder unique. The
        /// trailing "/" makes Root a folder prefix.
        /// </summary>
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "classplat-" + Guid.NewGuid().ToString("N")) + "/";

        public TempCache()
        {
            IxroVo.CoreLibrary.CoreBase.ConfigBase.CacheDataDirectory = Root;
            IxroVo.CoreLibrary.CoreBase.ConfigBase.UserAccount = "teacher";
        }

        public void Dispose()
        {
            // A test may never write anything, in which case the folder was never created.
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
