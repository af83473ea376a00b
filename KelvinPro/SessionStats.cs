using System.Diagnostics;
using System.Text.Json;

namespace KelvinPro;

// The app's own tally (first run, total time observed, boots seen), kept in the settings folder.
internal sealed class SessionStats
{
    private sealed class Data
    {
        public DateTime FirstSeenUtc { get; set; }
        public double TotalSeconds { get; set; }
        public DateTime BootUtc { get; set; }
        public int BootsCounted { get; set; }
    }

    private static string FilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KelvinPRO", "session-stats.json");

    private readonly Data _d;
    private readonly double _savedSeconds;
    private readonly Stopwatch _run = Stopwatch.StartNew();

    public SessionStats()
    {
        try { _d = JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) ?? new Data(); }
        catch { _d = new Data(); }
        if (_d.FirstSeenUtc == default) _d.FirstSeenUtc = DateTime.UtcNow;
        _savedSeconds = _d.TotalSeconds;
        // A boot counts once: the derived boot time jitters a little, so only a shift over 2 minutes is a new boot.
        DateTime boot = DateTime.UtcNow - SysInfo.Uptime();
        if (Math.Abs((boot - _d.BootUtc).TotalMinutes) > 2) { _d.BootUtc = boot; _d.BootsCounted++; }
    }

    public DateTime FirstSeenUtc => _d.FirstSeenUtc;
    public double ObservedSeconds => _savedSeconds + _run.Elapsed.TotalSeconds;
    public int BootsCounted => _d.BootsCounted;

    public void Save()
    {
        try
        {
            _d.TotalSeconds = ObservedSeconds;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_d));
        }
        catch { }
    }
}
