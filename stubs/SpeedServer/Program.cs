// Stand-in for the internet speed-test server (speed.cloudflare.com), which cannot be reached from here.
// SpeedServer.exe PORT serves http://127.0.0.1:PORT/ until killed:
// GET /__down?bytes=N sends N bytes, POST /__up reads the whole body and answers 200.
using System;
using System.IO;
using System.Net;

var http = new HttpListener();
http.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
http.Start();
var buf = new byte[1 << 16];
while (true)
{
    var c = http.GetContext();
    try
    {
        if (c.Request.Url.AbsolutePath == "/__down")
        {
            long n = long.Parse(c.Request.QueryString["bytes"] ?? "0");
            c.Response.ContentLength64 = n;
            for (long left = n; left > 0; left -= buf.Length) c.Response.OutputStream.Write(buf, 0, (int)Math.Min(left, buf.Length));
        }
        else if (c.Request.Url.AbsolutePath == "/__up") c.Request.InputStream.CopyTo(Stream.Null);
        else c.Response.StatusCode = 404;
        c.Response.Close();
    }
    catch { }
}
