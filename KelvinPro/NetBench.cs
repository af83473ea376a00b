/*
 * Measures internet quality in a fixed order: each configured host is resolved and pinged, the
 * pings are reduced to one latency, jitter and loss figure, then one download and one upload are
 * timed against the speed server with a shared HttpClient. Each step catches its own failures and
 * reports them as -1. Ok is true only if the download or the upload produced a rate. The progress
 * callback receives a localized line before each step.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace KelvinPro;

/// <summary>Internet speed test: ICMP latency to a few hosts, then a timed download and upload
/// against the speed server. Settings: KELVIN_SPEED_URL (server) and KELVIN_PING_HOSTS
/// ("Label=host;Label=host"), read at each run.</summary>
internal static class NetBench
{
    internal sealed class HostPing
    {
        public string Label = "", Addr = "";
        public double Avg = -1, Jitter = -1;   // ms, -1 = no reply
        public int Sent, Recv;
    }

    internal sealed class NetResult
    {
        public bool Ok;
        public string? Error;
        public double DownMbps = -1, UpMbps = -1, PingMs = -1, JitterMs = -1;
        public int LossPct;
        public List<HostPing> Pings = new();
    }

    const int PingCount = 10, DownBytes = 10_000_000, UpBytes = 3_000_000;

    public static NetResult Run(Action<string> progress)
    {
        var r = new NetResult();
        // A variable set to an empty string counts as unset; the trailing slash is trimmed so the
        // appended paths do not get a double slash.
        string server = (Environment.GetEnvironmentVariable("KELVIN_SPEED_URL") is { Length: > 0 } u ? u : "https://speed.cloudflare.com").TrimEnd('/');
        string hosts = Environment.GetEnvironmentVariable("KELVIN_PING_HOSTS") is { Length: > 0 } h ? h : "Cloudflare=one.one.one.one;Google=dns.google;Quad9=dns.quad9.net";

        foreach (var part in hosts.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // The label is the first piece and the address the last, so an entry without "=" uses
            // the same text for both.
            var kv = part.Split('=');
            var p = new HostPing { Label = kv[0].Trim(), Addr = kv[kv.Length - 1].Trim() };
            progress(Loc.F("Pinging {0}…", p.Label));
            PingHost(p);
            r.Pings.Add(p);
        }
        // Internet latency is the best-answering host's; loss counts over all hosts.
        var best = r.Pings.Where(p => p.Recv > 0).OrderByDescending(p => p.Recv).ThenBy(p => p.Avg).FirstOrDefault();
        if (best != null) { r.PingMs = best.Avg; r.JitterMs = best.Jitter; }
        int sent = r.Pings.Sum(p => p.Sent);
        // For example, 3 hosts × 10 pings = 30 sent and 27 replies give (30 − 27) / 30 = 10% loss.
        if (sent > 0) r.LossPct = (int)Math.Round(100.0 * (sent - r.Pings.Sum(p => p.Recv)) / sent);

        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        progress(Loc.T("Measuring download…"));
        r.DownMbps = Download(http, server);
        progress(Loc.T("Measuring upload…"));
        r.UpMbps = Upload(http, server);

        // Without a download or an upload there is no speed result, whatever the pings say.
        r.Ok = r.DownMbps >= 0 || r.UpMbps >= 0;
        if (!r.Ok) r.Error = Loc.T("Speed test failed — the speed server could not be reached.");
        return r;
    }

    static void PingHost(HostPing p)
    {
        IPAddress? ip = null;
        try
        {
            // IPv4 addresses sort first because false orders before true; if resolution fails, ip
            // stays null and every ping is counted as sent with no reply.
            ip = Dns.GetHostAddresses(p.Addr).OrderBy(a => a.AddressFamily != AddressFamily.InterNetwork).First();
            p.Addr = ip.ToString();
        }
        catch { }
        var rtt = new List<double>();
        using var ping = new Ping();
        for (int i = 0; i < PingCount; i++)
        {
            p.Sent++;
            // Each ping waits up to 1000 ms, and only successful replies add a round-trip time.
            try { if (ip != null && ping.Send(ip, 1000) is { Status: IPStatus.Success } rep) rtt.Add(rep.RoundtripTime); }
            catch { }
        }
        p.Recv = rtt.Count;
        if (rtt.Count > 0) p.Avg = rtt.Average();
        // Jitter: mean absolute difference of consecutive replies.
        if (rtt.Count > 1) p.Jitter = Enumerable.Range(1, rtt.Count - 1).Average(i => Math.Abs(rtt[i] - rtt[i - 1]));
    }

    static double Download(HttpClient http, string server)
    {
        try
        {
            // ResponseHeadersRead returns before the body arrives, so the read loop below times
            // the transfer itself; .Result blocks the calling thread.
            using var resp = http.GetAsync(server + "/__down?bytes=" + DownBytes, HttpCompletionOption.ResponseHeadersRead).Result;
            resp.EnsureSuccessStatusCode();
            using var s = resp.Content.ReadAsStreamAsync().Result;
            var buf = new byte[1 << 16];
            long got = 0;
            // Timed from the headers on, so connecting does not count; a slow line stops after 10 s.
            var sw = Stopwatch.StartNew();
            for (int n; sw.ElapsedMilliseconds < 10000 && (n = s.Read(buf, 0, buf.Length)) > 0;) got += n;
            // Bits over seconds, in megabits: 10,000,000 bytes in 2 s gives 80 Mb / 2 s = 40 Mbps.
            return got > 0 ? got * 8 / 1e6 / sw.Elapsed.TotalSeconds : -1;
        }
        catch { return -1; }
    }

    static double Upload(HttpClient http, string server)
    {
        try
        {
            var sw = Stopwatch.StartNew();
            // The stopwatch starts before the POST, so connecting and the server's reply are
            // included in the upload time.
            using var resp = http.PostAsync(server + "/__up", new ByteArrayContent(new byte[UpBytes])).Result;
            resp.EnsureSuccessStatusCode();
            // 3,000,000 bytes is 24 Mb, so a 2 s request reports 12 Mbps.
            return UpBytes * 8 / 1e6 / sw.Elapsed.TotalSeconds;
        }
        catch { return -1; }
    }
}
