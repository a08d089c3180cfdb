// Stand-in for the report server, which can't be had here. It answers a URL-access render request,
// <server>?<report path>&rs:Command=Render&<name>=<value>..., with a plain-text rendering: the report
// path on the first line, then one name=value line per parameter value as received (rs: options left
// out). It knows no report definitions. A request without a report path gets 400.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace ReportServer
{
    public static class Program
    {
        static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on the prefix (an address ending in /) and answers on a background thread.</summary>
        public static void Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => { while (listener.IsListening) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        static void Answer(HttpListenerContext context)
        {
            string raw = context.Request.RawUrl;
            string[] parts = raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1).Split('&') : new string[0];
            string path = parts.Length > 0 && !parts[0].Contains("=") ? Uri.UnescapeDataString(parts[0]) : "";
            var text = new StringBuilder(path.Length > 0 ? path : "No report path");
            for (int i = 1; i < parts.Length && path.Length > 0; i++)
            {
                int equals = parts[i].IndexOf('=');
                if (equals >= 0 && !parts[i].StartsWith("rs:"))
                    text.Append("\r\n" + Uri.UnescapeDataString(parts[i].Substring(0, equals)) + "=" + Uri.UnescapeDataString(parts[i].Substring(equals + 1)));
            }
            byte[] body = Encoding.UTF8.GetBytes(text.ToString());
            context.Response.StatusCode = path.Length > 0 ? 200 : 400;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
