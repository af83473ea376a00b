// Stands in for LibreHardwareMonitorLib's Computer and its hardware, sensor and fan-control classes (not served for
// net48). Reads Linux instead of the Windows drivers: /proc (CPU, memory, network, mounts), /sys/block (disks) and the
// hwmon chips under /sys/class/hwmon, or under the folder named by KELVIN_HWMON (a stand-in device tree).
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LibreHardwareMonitor.Hardware;

public class Computer
{
    const float GB = 1 << 30;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public bool IsCpuEnabled { get; set; }
    public bool IsGpuEnabled { get; set; }
    public bool IsMemoryEnabled { get; set; }
    public bool IsMotherboardEnabled { get; set; }
    public bool IsStorageEnabled { get; set; }
    public bool IsNetworkEnabled { get; set; }
    public IList<IHardware> Hardware { get; } = new List<IHardware>();

    public void Open()
    {
        Hardware.Clear();
        var cpu = IsCpuEnabled ? Cpu() : null;
        var board = IsMotherboardEnabled ? new Hw(Rd("/sys/class/dmi/id/board_name") ?? "Motherboard", HardwareType.Motherboard) : null;
        var disks = IsStorageEnabled ? Disks().ToList() : new List<Hw>();
        var gpus = new List<Hw>();
        int core = 0;
        foreach (var c in Entries(Environment.GetEnvironmentVariable("KELVIN_HWMON") ?? "/sys/class/hwmon").Where(d => File.Exists(d + "/name")))
        {
            var chip = Rd(c + "/name");
            if (chip is "coretemp" or "k10temp")
            {
                foreach (var (f, _, l) in Ch(c, "temp", "_input"))
                {
                    var s = l is "Tctl" or "Tdie" || l?.StartsWith("Package") == true ? "Core (Tctl/Tdie)" : "Core #" + ++core;
                    if (cpu != null && !cpu.Has(s, SensorType.Temperature)) cpu.Add(s, SensorType.Temperature, F(f, 1e3f));
                }
            }
            else if (chip == "amdgpu")
            {
                // In this stub only amdgpu hwmon chips become GPUs, all typed GpuAmd, so
                // IsGpuEnabled finds no NVIDIA or Intel GPU, unlike LibreHardwareMonitor, whose
                // GPU switch also covers those vendors.
                if (!IsGpuEnabled) continue;
                var g = new Hw(Rd(c + "/device/product_name") ?? "AMD Radeon Graphics", HardwareType.GpuAmd);
                gpus.Add(g);
                foreach (var (kind, suf, t, div) in new[] { ("temp", "_input", SensorType.Temperature, 1e3f), ("in", "_input", SensorType.Voltage, 1e3f),
                             ("freq", "_input", SensorType.Clock, 1e6f), ("power", "_average", SensorType.Power, 1e6f), ("power", "_input", SensorType.Power, 1e6f) })
                    foreach (var (f, _, l) in Ch(c, kind, suf))
                    {
                        var s = (kind, l) switch
                        {
                            ("temp", "edge" or null) => "GPU Core", ("temp", "junction") => "GPU Hot Spot", ("temp", "mem") => "GPU Memory Junction",
                            ("in", "vddgfx" or null) => "GPU Core", ("freq", "sclk" or null) => "GPU Core", ("power", _) => "GPU Package", _ => null
                        };
                        if (s != null && !g.Has(s, t)) g.Add(s, t, F(f, div));
                    }
                g.Add("GPU Core", SensorType.Load, F(c + "/device/gpu_busy_percent", 1));
            }
            else if (chip is "nvme" or "drivetemp")
            {
                var d = disks.FirstOrDefault(x => Directory.Exists($"{c}/device/{x.Dev}") || Directory.Exists($"{c}/device/block/{x.Dev}"))
                        ?? disks.FirstOrDefault(x => !x.Has("Temperature", SensorType.Temperature));
                var t = Ch(c, "temp", "_input").FirstOrDefault();
                if (d != null && t.f != null && !d.Has("Temperature", SensorType.Temperature)) d.Add("Temperature", SensorType.Temperature, F(t.f, 1e3f));
            }
            else if (board != null)
            {
                var h = new Hw(chip!, HardwareType.Motherboard);
                board.Sub.Add(h);
                foreach (var (f, n, l) in Ch(c, "temp", "_input")) h.Add(l ?? "Temperature #" + n, SensorType.Temperature, F(f, 1e3f));
                foreach (var (f, n, _) in Ch(c, "fan", "_input")) h.Add("Fan #" + n, SensorType.Fan, F(f, 1));
                foreach (var (f, n, _) in Ch(c, "pwm", "")) h.Add("Fan Control #" + n, SensorType.Control, F(f, 2.55f), new Pwm(f));
            }
        }
        if (cpu != null) Hardware.Add(cpu);
        foreach (var g in gpus) Hardware.Add(g);
        if (IsMemoryEnabled) Hardware.Add(Memory());
        if (board != null) Hardware.Add(board);
        foreach (var d in disks) Hardware.Add(d);
        if (IsNetworkEnabled) foreach (var n in Nics()) Hardware.Add(n);
    }

    /// <summary>
    /// Close here only empties the Hardware list, while LibreHardwareMonitor's Close also closes
    /// each hardware item and releases the drivers it opened.
    /// </summary>
    public void Close() => Hardware.Clear();

    static Hw Cpu()
    {
        var h = new Hw(Lines("/proc/cpuinfo").Select(l => Val(l, "model name")).FirstOrDefault(v => v != null) ?? "CPU", HardwareType.Cpu);
        var prev = new Dictionary<string, long[]>();
        var load = new Dictionary<string, float>();
        var mhz = new List<float>();
        h.Pre = () =>
        {
            load.Clear(); mhz.Clear();
            foreach (var p in Lines("/proc/stat").Where(l => l.StartsWith("cpu")).Select(Split))
            {
                long idle = long.Parse(p[4]) + long.Parse(p[5]), total = p.Skip(1).Take(8).Sum(long.Parse);
                var o = prev.TryGetValue(p[0], out var x) ? x : new long[2];
                if (total > o[1]) load[p[0]] = 100f * (1 - (float)(idle - o[0]) / (total - o[1]));
                prev[p[0]] = new[] { idle, total };
            }
            mhz.AddRange(Lines("/proc/cpuinfo").Select(l => Val(l, "cpu MHz")).Where(v => v != null).Select(v => float.Parse(v, Inv)));
        };
        h.Add("CPU Total", SensorType.Load, () => load.TryGetValue("cpu", out var v) ? v : null);
        int n = Lines("/proc/stat").Count(l => Regex.IsMatch(l, @"^cpu\d"));
        for (int i = 0; i < n; i++) { var k = "cpu" + i; h.Add("CPU Core #" + (i + 1), SensorType.Load, () => load.TryGetValue(k, out var v) ? v : null); }
        n = Lines("/proc/cpuinfo").Count(l => Val(l, "cpu MHz") != null);
        for (int i = 0; i < n; i++) { int k = i; h.Add("Core #" + (i + 1), SensorType.Clock, () => k < mhz.Count ? mhz[k] : null); }
        return h;
    }

    static Hw Memory()
    {
        var h = new Hw("Generic Memory", HardwareType.Memory);
        float total = 0, avail = 0;
        h.Pre = () =>
        {
            total = avail = 0;
            var m = Lines("/proc/meminfo").Select(l => l.Split(':')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => float.Parse(Split(p[1])[0], Inv) * 1024 / GB);
            total = m["MemTotal"]; avail = m["MemAvailable"];
        };
        h.Add("Memory Used", SensorType.Data, () => total > 0 ? total - avail : null);
        h.Add("Memory Available", SensorType.Data, () => total > 0 ? avail : null);
        h.Add("Memory", SensorType.Load, () => total > 0 ? 100 * (total - avail) / total : null);
        return h;
    }

    static IEnumerable<Hw> Nics()
    {
        foreach (var name in Lines("/proc/net/dev").Where(l => l.Contains(':')).Select(l => l.Split(':')[0].Trim()).Where(n => n != "lo"))
        {
            var h = new Hw(name, HardwareType.Network);
            var (now, rate) = Deltas(h, () =>
            {
                var l = Lines("/proc/net/dev").First(x => x.Split(':')[0].Trim() == name);
                var p = Split(l.Substring(l.IndexOf(':') + 1));
                return new[] { long.Parse(p[0]), long.Parse(p[8]) };
            });
            h.Add("Download Speed", SensorType.Throughput, () => rate(0));
            h.Add("Upload Speed", SensorType.Throughput, () => rate(1));
            h.Add("Data Downloaded", SensorType.Data, () => now(0) / GB);
            h.Add("Data Uploaded", SensorType.Data, () => now(1) / GB);
            yield return h;
        }
    }

    static IEnumerable<Hw> Disks()
    {
        foreach (var dir in Entries("/sys/block"))
        {
            var d = Path.GetFileName(dir);
            if (d.StartsWith("loop") || d.StartsWith("ram") || d.StartsWith("zram")) continue;
            var h = new Hw(Rd(dir + "/device/model") ?? d, HardwareType.Storage) { Dev = d };
            var mnt = Lines("/proc/mounts").Select(Split).FirstOrDefault(p => p.Length > 1 && p[0].StartsWith("/dev/" + d)
                          && p[0].Substring(5 + d.Length).TrimStart('p').All(char.IsDigit))?[1];
            if (mnt != null) h.Add("Used Space", SensorType.Load, () => { var i = new DriveInfo(mnt); return 100f - 100f * i.TotalFreeSpace / i.TotalSize; });
            var (_, rate) = Deltas(h, () => { var p = Split(Rd(dir + "/stat")!); return new[] { long.Parse(p[2]) * 512, long.Parse(p[6]) * 512 }; });
            h.Add("Read Rate", SensorType.Throughput, () => rate(0));
            h.Add("Write Rate", SensorType.Throughput, () => rate(1));
            yield return h;
        }
    }

    // Reads counters on each update: now(i) is counter i, rate(i) its change per second since the update before (0 at first).
    static (Func<int, float?> now, Func<int, float?> rate) Deltas(Hw h, Func<long[]> read)
    {
        long[]? cur = null, old = null;
        var sw = new Stopwatch();
        double dt = 0;
        h.Pre = () => { old = cur; cur = null; cur = read(); dt = sw.Elapsed.TotalSeconds; sw.Restart(); };
        return (i => cur?[i], i => cur == null ? null : old == null || dt <= 0 ? 0 : (float)((cur[i] - old[i]) / dt));
    }

    // hwmon channels kindN+suffix in chip folder c, by N, with the kindN_label text when there is one.
    static IEnumerable<(string f, int n, string? l)> Ch(string c, string kind, string suf) =>
        Entries(c).Select(f => (f, m: Regex.Match(Path.GetFileName(f), $"^{kind}(\\d+){suf}$"))).Where(x => x.m.Success)
            .Select(x => (x.f, n: int.Parse(x.m.Groups[1].Value))).OrderBy(x => x.n).Select(x => (x.f, x.n, Rd($"{c}/{kind}{x.n}_label")));

    static Func<float?> F(string path, float div) => () => float.TryParse(Rd(path), NumberStyles.Float, Inv, out var v) ? v / div : null;
    static string? Val(string line, string key) => line.StartsWith(key) && line.IndexOf(':') is var i and > 0 ? line.Substring(i + 1).Trim() : null;
    static string[] Split(string s) => s.Split(Array.Empty<char>(), StringSplitOptions.RemoveEmptyEntries);
    static string[] Lines(string p) { try { return File.ReadAllLines(p); } catch { return new string[0]; } }
    static string[] Entries(string p) { try { return Directory.GetFileSystemEntries(p); } catch { return new string[0]; } }
    internal static string? Rd(string p) { try { var s = File.ReadAllText(p).Trim(); return s.Length > 0 ? s : null; } catch { return null; } }
}

sealed class Hw : IHardware
{
    internal readonly List<Sensor> S = new();
    internal readonly List<IHardware> Sub = new();
    internal Action? Pre;
    internal string Dev = "";

    public Hw(string name, HardwareType type) { Name = name; HardwareType = type; }
    public string Name { get; }
    public HardwareType HardwareType { get; }
    public ISensor[] Sensors => S.ToArray();
    public IHardware[] SubHardware => Sub.ToArray();

    public void Update()
    {
        try { Pre?.Invoke(); } catch { }
        foreach (var s in S) s.Update();
    }

    internal void Add(string name, SensorType t, Func<float?> read, IControl? c = null) => S.Add(new Sensor(this, name, t, read, c));
    internal bool Has(string name, SensorType t) => S.Any(s => s.Name == name && s.SensorType == t);
}

sealed class Sensor : ISensor
{
    readonly Func<float?> _read;

    public Sensor(IHardware h, string name, SensorType t, Func<float?> read, IControl? c) { Hardware = h; Name = name; SensorType = t; _read = read; Control = c; }
    public string Name { get; }
    public SensorType SensorType { get; }
    public IHardware Hardware { get; }
    public IControl? Control { get; }
    public float? Value { get; private set; }
    public float? Min { get; private set; }
    public float? Max { get; private set; }
    public void ResetMin() => Min = Value;
    public void ResetMax() => Max = Value;

    internal void Update()
    {
        try { Value = _read(); } catch { Value = null; }
        if (Value is float v) { if (!(Min <= v)) Min = v; if (!(Max >= v)) Max = v; }
    }
}

// A hwmon pwmN output: software mode writes pwmN_enable=1 and the duty (0..255); default restores the chip's own mode.
sealed class Pwm : IControl
{
    readonly string _f;
    readonly string? _mode;

    public Pwm(string f) { _f = f; _mode = Computer.Rd(f + "_enable"); }

    public void SetSoftware(float value)
    {
        if (_mode != null) File.WriteAllText(_f + "_enable", "1");
        File.WriteAllText(_f, Math.Round(value * 255.0 / 100).ToString(CultureInfo.InvariantCulture));
    }

    public void SetDefault() { if (_mode != null) File.WriteAllText(_f + "_enable", _mode); }
}
