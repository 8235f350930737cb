/*
 * Serves a JSON REST API over HttpListener on one URL prefix. Start opens the listener and gives
 * it to a background thread, whose loop in serve passes each request to answer. answer asks route
 * for a handler by the first path segment, lets that handler build the body bytes, and writes them
 * back with the status code. Every reply is UTF-8 JSON, errors too: an unknown segment gets a 404
 * body, and a handler that throws gets a 500 body, both built by error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    /// <summary>
    /// The HTTP server of the REST API: one request at a time on a background thread. The first
    /// path segment picks the handler; GET goes to answerGet, POST to answerPost.
    /// </summary>
    class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string prefix;

        public Server(string prefix)
        {
            this.prefix = prefix;
            listener.Prefixes.Add(prefix);
        }

        /// <summary>
        /// A listener that cannot start is logged, and the program goes on without the API.
        /// </summary>
        public void Start()
        {
            try
            {
                listener.Start();
            }
            catch (Exception e)
            {
                Globals.log(Globals.LOG_INFO, "REST - Error - " + prefix + ": " + e.Message);
                return;
            }
            // A background thread, so a running listener does not keep the process alive once the
            // form closes.
            new Thread(serve) { IsBackground = true, Name = "REST" }.Start();
            Globals.log(Globals.LOG_INFO, "REST - запущен: " + prefix);
        }

        private void serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    // GetContext blocks until the next request; a failure is logged and the loop
                    // goes on until the listener stops.
                    answer(listener.GetContext());
                }
                catch (Exception e)
                {
                    Globals.log(Globals.LOG_INFO, "REST - Error - " + e.Message);
                }
            }
        }

        /// <summary>
        /// A new handler for every request; an unknown segment gives null, which answer turns into
        /// 404.
        /// </summary>
        private static REST route(string name)
        {
            switch (name)
            {
                case "task": return new task();
                case "how": return new how();
                case "alias": return new alias();
                case "config": return new config();
                case "catalog": return new catalog();
                case "folders": return new folders();
                case "night": return new night();
                case "plan": return new plan();
                case "status": return new status();
                default: return null;
            }
        }

        /// <summary>
        /// "/task/12" gives url ["", "task", "12"]; "/catalog?object=M31" gives param
        /// ["/catalog", "object=M31"].
        /// </summary>
        private void answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int code = 200;
            byte[] body;
            try
            {
                string[] url = request.Url.AbsolutePath.Split('/');
                // The path always starts with a slash, so url[1] exists; for "/" it is empty and
                // routes to 404.
                REST handler = route(url[1]);
                if (handler == null)
                {
                    code = 404;
                    body = error(code, "Not found: " + request.Url.AbsolutePath);
                }
                else if (request.HttpMethod == "POST")
                {
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = handler.answerPost(url, reader.ReadToEnd());
                    }
                }
                else
                {
                    // Every method other than POST, PUT and DELETE included, is answered as a GET;
                    // RawUrl keeps the query undecoded.
                    body = handler.answerGet(url, request.RawUrl.Split('?'));
                }
            }
            catch (Exception e)
            {
                Globals.log(Globals.LOG_INFO, "REST - Error - " + request.HttpMethod + " " + request.RawUrl + ": " + e.Message);
                code = 500;
                body = error(code, e.Message);
            }

            context.Response.StatusCode = code;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static byte[] error(int code, string message)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new Dictionary<string, object> { { "status", code }, { "error", message } }));
        }
    }
}
