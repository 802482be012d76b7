// Stand-in for the web server in front of ASP.NET (Debian's xsp4 crashes on Mono 6.8). It does only
// a server's part: it creates the ASP.NET application over a site folder and hands it one request at
// a time through HttpRuntime.ProcessRequest, giving back the response's body and headers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    /// <summary>What the application sent back: the body, and each header as "Name: value".</summary>
    [Serializable]
    public class Reply
    {
        public string Body;
        public List<string> Headers = new List<string>();

        public List<string> SetCookies
        {
            get { return Headers.FindAll(header => header.StartsWith("Set-Cookie: ")).ConvertAll(header => header.Substring(12)); }
        }
    }

    public class Server : MarshalByRefObject
    {
        /// <summary>
        /// Creates the ASP.NET application over the site folder (its web.config, pages and bin) and
        /// gives back the server inside it. ASP.NET loads the server from the site's bin, so the
        /// server's assembly is put there.
        /// </summary>
        public static Server Start(string siteDirectory)
        {
            string site = Path.GetFullPath(siteDirectory);
            string server = typeof(Server).Assembly.Location;
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            File.Copy(server, Path.Combine(site, "bin", Path.GetFileName(server)), true);
            return (Server)ApplicationHost.CreateApplicationHost(typeof(Server), "/", site);
        }

        /// <summary>Hands the application one request and waits for its end.</summary>
        public Reply Process(string method, string page, string query, byte[] body, string contentType, string cookie)
        {
            StringWriter output = new StringWriter();
            Request request = new Request(page, query, output, method, body ?? new byte[0], contentType, cookie);
            HttpRuntime.ProcessRequest(request);
            request.Ended.WaitOne();
            request.Reply.Body = output.ToString();
            return request.Reply;
        }

        /// <summary>A multipart/form-data body with one file field, as a browser sends a form.</summary>
        public static byte[] Form(string fileName, byte[] content, out string contentType)
        {
            string boundary = "----" + Guid.NewGuid().ToString("N");
            contentType = "multipart/form-data; boundary=" + boundary;
            MemoryStream body = new MemoryStream();
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName
                + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(head, 0, head.Length);
            body.Write(content, 0, content.Length);
            body.Write(tail, 0, tail.Length);
            return body.ToArray();
        }

        // The server lives as long as its application.
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class Request : SimpleWorkerRequest
        {
            public readonly Reply Reply = new Reply();
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);
            private readonly string method;
            private readonly byte[] body;
            private readonly string contentType;
            private readonly string cookie;

            public Request(string page, string query, TextWriter output, string method, byte[] body, string contentType, string cookie)
                : base(page, query, output)
            {
                this.method = method;
                this.body = body;
                this.contentType = contentType;
                this.cookie = cookie;
            }

            public override string GetHttpVerbName()
            {
                return method;
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return body;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return true;
            }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderContentType:
                        return contentType;
                    case HeaderContentLength:
                        return body.Length.ToString();
                    case HeaderCookie:
                        return cookie;
                    default:
                        return base.GetKnownRequestHeader(index);
                }
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                Reply.Headers.Add(GetKnownResponseHeaderName(index) + ": " + value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Reply.Headers.Add(name + ": " + value);
            }

            public override void EndOfRequest()
            {
                Ended.Set();
            }
        }
    }
}
