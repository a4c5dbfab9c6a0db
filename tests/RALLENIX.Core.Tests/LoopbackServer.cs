/*
 * Runs an HTTP listener on a loopback port picked when the server is built. Each incoming request
 * is queued as a Received snapshot, and the reply uses whatever status and body the replaceable
 * Answer delegate returns. Tests take requests from the queue in arrival order through Next, which
 * waits up to ten seconds. Call turns an API that reports through a success callback and an error
 * callback into one returned pair, and it checks that exactly one of the two callbacks fired.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using RALLENIX.DTO.Interfaces;

namespace RALLENIX.Core.Tests
{
    /// <summary>An HTTP listener on a free loopback port that records each request and answers with Answer.</summary>
    public sealed class LoopbackServer : IDisposable
    {
        /// <summary>
        /// Holds the request's method, URL, headers and full body, all read before the response is
        /// written, so a test can inspect them after the exchange has finished.
        /// </summary>
        public sealed class Received
        {
            public string Method;
            public string RawUrl;
            public NameValueCollection Headers;
            public string ContentType;
            public byte[] Body;
            /// <summary>
            /// Decodes the whole body as UTF-8 on every read. Tests that send binary content decode
            /// Body themselves instead.
            /// </summary>
            public string BodyText => Encoding.UTF8.GetString(Body);
        }

        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Serve adds to this in arrival order and Next takes from it, so each request is handed to
        /// a test once.
        /// </summary>
        public readonly BlockingCollection<Received> Requests = new BlockingCollection<Received>();
        /// <summary>
        /// Serve reads this field for every request, so a test can swap it between calls. By
        /// default it answers status 200 with an empty body.
        /// </summary>
        public Func<Received, (int status, string body)> Answer = r => (200, "");
        public readonly string Address;

        public LoopbackServer()
        {
            // Binding to port 0 lets the OS pick a free port. The probe is then stopped so that
            // HttpListener can take the same port number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            // HttpListener only accepts prefixes that end with a slash.
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            // Serve runs on the thread pool and is not awaited. Its loop ends when the listener
            // stops listening or GetContextAsync throws.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose has closed the listener, and that ends the
                // loop quietly.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                var body = new MemoryStream();
                // The body is copied in full before the request is queued, so Body is complete
                // when a test takes it.
                context.Request.InputStream.CopyTo(body);
                var received = new Received
                {
                    Method = context.Request.HttpMethod,
                    RawUrl = context.Request.RawUrl,
                    Headers = context.Request.Headers,
                    ContentType = context.Request.ContentType,
                    Body = body.ToArray()
                };
                // The request is queued before the response is sent, so a test can already hold it
                // while the client is still waiting for the reply.
                Requests.Add(received);
                var (status, text) = Answer(received);
                var bytes = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Waits up to 10000 ms for the next queued request and throws TimeoutException if none
        /// arrives.
        /// </summary>
        public Received Next() => Requests.TryTake(out var r, 10000) ? r : throw new TimeoutException("no request");

        public void Dispose() => _listener.Close();

        /// <summary>Starts a callback-style call and waits for its outcome; fails if both or neither callback fire.</summary>
        public static (T result, Exception error) Call<T>(Action<RequestCallback<T>, ErrorCallback> start)
        {
            // RunContinuationsAsynchronously keeps continuations from running on the thread that
            // invoked the callback.
            var outcome = new TaskCompletionSource<(T, Exception)>(TaskCreationOptions.RunContinuationsAsynchronously);
            int calls = 0;
            // TrySetResult keeps only the first outcome. A second callback still increments calls,
            // and the count check below reports it.
            start(result => { calls++; outcome.TrySetResult((result, null)); },
                  error => { calls++; outcome.TrySetResult((default(T), error)); });
            if (!outcome.Task.Wait(10000))
                throw new TimeoutException("no callback");
            // Waits 50 ms more so that a late second callback is counted before the check.
            Task.Delay(50).Wait();
            // Example: a success callback followed by an error callback leaves calls at 2, and
            // this throws "2 callbacks".
            if (calls != 1)
                throw new InvalidOperationException(calls + " callbacks");
            return outcome.Task.Result;
        }
    }
}
