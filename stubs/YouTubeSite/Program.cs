// Stand-in for the web sites that utd and GetPageVideoIds talk to (youtube.com's listings and
// details API, cache.googlevideo.com, megaupload.net's keepvid), which this machine cannot reach.
// It is an HTTP proxy on loopback: point http_proxy at it and every request, GET or POST, is
// answered with a file of the site folder whose name is the request's host, path and query (a
// POST's body taken as its query), each character other than a letter, digit, '.' or '-' turned
// into '_'; 404 when there is no such file.
// Usage: YouTubeSite PORT SITE_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace YouTubeSite
{
    class Program
    {
        static void Main(string[] args)
        {
            string folder = args[1];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(String.Format("http://+:{0}/", args[0]));
            listener.Start();
            Console.WriteLine("Serving {0} on port {1}", folder, args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string name = context.Request.Url.Host + context.Request.Url.PathAndQuery;
                if (context.Request.HasEntityBody)
                {
                    using (StreamReader body = new StreamReader(context.Request.InputStream))
                    {
                        name += "?" + body.ReadToEnd();
                    }
                }
                string file = Path.Combine(folder, Regex.Replace(name, "[^A-Za-z0-9.-]", "_"));
                Console.WriteLine("{0} {1}", context.Request.HttpMethod, file);
                try
                {
                    if (File.Exists(file))
                    {
                        byte[] content = File.ReadAllBytes(file);
                        context.Response.ContentLength64 = content.Length;
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }
    }
}
