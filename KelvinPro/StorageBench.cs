using System.Diagnostics;

namespace KelvinPro;

/// <summary>Disk speed on a temporary file in a folder: sequential 1 MiB and random 4 KiB blocks,
/// write then read. Each cell is capped in time; reads may be served by the OS cache.</summary>
internal static class StorageBench
{
    const int SeqBlock = 1 << 20, SeqBlocks = 256, RndBlock = 4096, RndOps = 50_000;

    /// <summary>cell(row, op, MB/s): row 0 sequential, 1 random; op 0 read, 1 write; -1 = failed.</summary>
    public static void Run(string dir, Action<string> progress, Action<int, int, double> cell)
    {
        string path = Path.Combine(dir, "kelvin-bench-" + Guid.NewGuid().ToString("N") + ".tmp");
        try
        {
            string seq = Loc.T("Sequential 1 MiB"), rnd = Loc.T("Random 4 KiB"), rd = Loc.T("Read"), wr = Loc.T("Write");
            progress(Loc.F("Disk: {0}, {1}…", seq, wr));
            cell(0, 1, Pass(path, FileMode.Create, FileOptions.WriteThrough, SeqBlock, SeqBlocks, true, false));
            progress(Loc.F("Disk: {0}, {1}…", seq, rd));
            cell(0, 0, Pass(path, FileMode.Open, FileOptions.SequentialScan, SeqBlock, SeqBlocks, false, false));
            progress(Loc.F("Disk: {0}, {1}…", rnd, wr));
            cell(1, 1, Pass(path, FileMode.Open, FileOptions.WriteThrough | FileOptions.RandomAccess, RndBlock, RndOps, true, true));
            progress(Loc.F("Disk: {0}, {1}…", rnd, rd));
            cell(1, 0, Pass(path, FileMode.Open, FileOptions.RandomAccess, RndBlock, RndOps, false, true));
        }
        finally { try { File.Delete(path); } catch { } }
    }

    // Up to `count` blocks or 1.5 s, whichever comes first; MB/s, or -1 when nothing was done.
    static double Pass(string path, FileMode mode, FileOptions opt, int block, int count, bool write, bool random)
    {
        try
        {
            using var fs = new FileStream(path, mode, write ? FileAccess.Write : FileAccess.Read, FileShare.None, 1, opt);
            var buf = new byte[block];
            new Random().NextBytes(buf);
            var rng = new Random();
            int blocks = (int)(fs.Length / block);
            long done = 0;
            var sw = Stopwatch.StartNew();
            for (int i = 0; i < count && sw.ElapsedMilliseconds < 1500; i++)
            {
                if (random) fs.Position = (long)rng.Next(blocks) * block;
                if (write) { fs.Write(buf, 0, block); done += block; }
                else
                {
                    int n = fs.Read(buf, 0, block);
                    if (n == 0) break;
                    done += n;
                }
            }
            if (write) fs.Flush(true);
            return done > 0 ? done / 1e6 / sw.Elapsed.TotalSeconds : -1;
        }
        catch { return -1; }
    }
}
