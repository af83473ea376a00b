using System.Diagnostics;

namespace KelvinPro;

/// <summary>RAM speed: multi-threaded write and read passes over a large buffer (best of 3 each),
/// and latency from a dependent walk through a random cycle much larger than the caches.</summary>
internal static class RamBench
{
    internal sealed class RamResult
    {
        public bool Ok;
        public double ReadGBs, WriteGBs, LatencyNs;
        public int BufferMB, Threads;
    }

    const int BufMB = 256, ChainMB = 64, Steps = 4_000_000, Passes = 3;
    static long _sink;

    public static RamResult Run(Action<string> progress)
    {
        var r = new RamResult { BufferMB = BufMB, Threads = Environment.ProcessorCount };
        try
        {
            // One slice per thread, so each thread's loop runs over a whole array.
            var slices = new long[r.Threads][];
            for (int t = 0; t < slices.Length; t++) slices[t] = new long[BufMB * 1024L * 1024 / 8 / r.Threads & ~3L];
            double bytes = 8.0 * slices[0].Length * r.Threads;

            double Best(Action<long[]> work)
            {
                double best = 0;
                for (int p = 0; p < Passes; p++)
                {
                    var ts = slices.Select(a => new Thread(() => work(a))).ToArray();
                    var sw = Stopwatch.StartNew();
                    foreach (var th in ts) th.Start();
                    foreach (var th in ts) th.Join();
                    best = Math.Max(best, bytes / sw.Elapsed.TotalSeconds / 1e9);
                }
                return best;
            }

            // Writing first also makes the pages resident before they are read.
            progress(Loc.T("Measuring RAM write speed…"));
            r.WriteGBs = Best(Fill);
            progress(Loc.T("Measuring RAM read speed…"));
            r.ReadGBs = Best(Sum);
            slices = null!;

            progress(Loc.T("Measuring RAM latency…"));
            // Sattolo's shuffle gives one cycle through every slot, so each step depends on the last.
            var next = new int[ChainMB * 1024 * 1024 / 4];
            for (int i = 0; i < next.Length; i++) next[i] = i;
            var rnd = new Random();
            for (int i = next.Length - 1; i > 0; i--)
            {
                int j = rnd.Next(i);
                (next[i], next[j]) = (next[j], next[i]);
            }
            int pos = 0;
            var w = Stopwatch.StartNew();
            for (int s = 0; s < Steps; s++) pos = next[pos];
            r.LatencyNs = w.Elapsed.TotalMilliseconds * 1e6 / Steps;
            _sink += pos;
            r.Ok = true;
        }
        catch { }
        return r;
    }

    // Pointer loops, four longs a step (slice lengths are multiples of 4), so the loop does not cap the bandwidth.
    static unsafe void Fill(long[] a)
    {
        fixed (long* p0 = a)
            for (long* p = p0, e = p0 + a.Length; p < e; p += 4) { p[0] = 1; p[1] = 2; p[2] = 3; p[3] = 4; }
    }

    static unsafe void Sum(long[] a)
    {
        long s = 0;
        fixed (long* p0 = a)
            for (long* p = p0, e = p0 + a.Length; p < e; p += 4) s += p[0] + p[1] + p[2] + p[3];
        Interlocked.Add(ref _sink, s);
    }
}
