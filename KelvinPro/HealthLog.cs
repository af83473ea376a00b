/*
 * Defines the column layout of the daily health CSV files, stores the logging folder and autostart
 * flag, finds cloud-sync folders to offer as targets, and turns logged files back into a text
 * report. Raw fixes the metric order: HeaderLine writes column names from it, and ReadRows maps
 * them back by name, so files with reordered or missing columns still load. Analyze reads every
 * row and splits the rows into a baseline and the two newest calendar days. It averages each
 * metric on both sides and applies fixed thresholds to build localized warnings through Loc.
 * Settings and folder detection swallow errors and fall back to empty results.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace KelvinPro;

/// <summary>Long-time health log: the CSV layout, its settings, cloud-folder detection and the history analysis.</summary>
internal static class HealthLog
{
    /// <summary>One logged channel: CSV column (unit last), display name (a Loc key), extra min/max columns.</summary>
    internal sealed record Metric(string Col, string Name, bool Min, bool Max)
    {
        /// <summary>
        /// Takes the text after the last space as the unit, so "CPU temp C" gives "°C", "RAM %"
        /// gives "%" and "Top fan RPM" gives "RPM".
        /// </summary>
        public string Unit { get { var u = Col.Substring(Col.LastIndexOf(' ') + 1); return u == "C" ? "°C" : u; } }
        /// <summary>
        /// Voltages get three decimals, clocks and fan speeds none, everything else one: 1.2 V
        /// gives "1.200", 4512.6 MHz gives "4513", 61.24 °C gives "61.2".
        /// </summary>
        public string Fmt(double v) => v.ToString(Unit == "V" ? "0.000" : Unit is "MHz" or "RPM" ? "0" : "0.0", CultureInfo.InvariantCulture);
    }

    // Slot order of MainForm.SampleHealth.
    internal static readonly Metric[] Raw =
    {
        new("CPU temp C", "CPU temperature", false, true),
        new("CPU Vcore V", "CPU voltage", true, false),
        new("CPU power W", "CPU power", false, true),
        new("CPU clock MHz", "CPU clock", true, false),
        new("CPU load %", "CPU load", false, true),
        new("GPU temp C", "GPU temperature", false, true),
        new("GPU hot spot C", "GPU hot spot", false, true),
        new("GPU VRAM C", "GPU memory (VRAM)", false, true),
        new("GPU core V", "GPU voltage", true, false),
        new("GPU power W", "GPU power", false, true),
        new("GPU clock MHz", "GPU clock", true, false),
        new("GPU load %", "GPU load", false, true),
        new("RAM %", "RAM used", false, true),
        new("Board max C", "Board (hottest)", false, true),
        new("Top fan RPM", "Top fan", false, true),
        new("Storage max C", "Storage (hottest)", false, true),
    };

    const int BaseDays = 5, MinRows = 30;   // baseline days and rows (minutes) needed on each side
    static readonly CultureInfo Ic = CultureInfo.InvariantCulture;

    /// <summary>
    /// Each Raw column is followed by its " min" or " max" companion. Every metric in the table has
    /// exactly one of the two, so the header has 1 + 16 + 16 = 33 columns, and ReadRows reads back
    /// only the 16 plain ones.
    /// </summary>
    public static string HeaderLine()
    {
        var sb = new StringBuilder("Time");
        foreach (var m in Raw)
        {
            sb.Append(',').Append(m.Col);
            if (m.Min) sb.Append(',').Append(m.Col).Append(" min");
            if (m.Max) sb.Append(',').Append(m.Col).Append(" max");
        }
        return sb.ToString();
    }

    // ------------------------------------------------------------------ settings
    static string SettingsFile => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KelvinPRO", "longlog.json");

    /// <summary>
    /// A missing file, bad JSON, an absent property or a wrong type all yield ("", false), and a
    /// JSON null folder becomes "".
    /// </summary>
    public static (string folder, bool autostart) LoadSettings()
    {
        try
        {
            using var d = JsonDocument.Parse(File.ReadAllText(SettingsFile));
            return (d.RootElement.GetProperty("folder").GetString() ?? "", d.RootElement.GetProperty("autostart").GetBoolean());
        }
        catch { return ("", false); }
    }

    public static void SaveSettings(string folder, bool autostart)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile)!);
            // The anonymous object serializes with the property names "folder" and "autostart",
            // which are the names LoadSettings looks up. Failures are dropped silently.
            File.WriteAllText(SettingsFile, JsonSerializer.Serialize(new { folder, autostart }));
        }
        catch { }
    }

    // ------------------------------------------------------------------ cloud folders
    static readonly string[] OneDriveVars = { "OneDrive", "OneDriveConsumer", "OneDriveCommercial" };

    /// <summary>
    /// Makes paths comparable: "C:\Users\a\OneDrive\" becomes "C:/Users/a/OneDrive".
    /// </summary>
    static string Norm(string p) => p.Replace('\\', '/').TrimEnd('/');

    public static string? CloudNameFor(string path)
    {
        var full = Norm(path);
        foreach (var v in OneDriveVars)
        {
            var e = Environment.GetEnvironmentVariable(v);
            if (string.IsNullOrEmpty(e)) continue;
            e = Norm(e);
            // A prefix match counts only at a path boundary. With the variable at C:/Users/a/Work,
            // C:/Users/a/Work/logs matches but C:/Users/a/Workshop does not.
            if (full.StartsWith(e, StringComparison.OrdinalIgnoreCase) && (full.Length == e.Length || full[e.Length] == '/'))
                return "OneDrive";
        }
        // Segments are checked from the root down, case-insensitively, and the first known name
        // wins. For example, "D:/Dropbox (Personal)/logs" gives "Dropbox", and a fully local path
        // returns null.
        foreach (var seg in full.Split('/'))
        {
            var s = seg.ToLowerInvariant();
            if (s.StartsWith("onedrive")) return "OneDrive";           // also "OneDrive - Company"
            if (s is "google drive" or "googledrive" or "my drive") return "Google Drive";
            if (s.StartsWith("dropbox")) return "Dropbox";             // also "Dropbox (Personal)"
            if (s is "iclouddrive" or "icloud drive") return "iCloud Drive";
        }
        return null;
    }

    /// <summary>
    /// Candidates are tried in a fixed order: the OneDrive variables, then well-known names under
    /// the user profile, then "My Drive" at the root of every drive. A candidate that is missing or
    /// throws is skipped.
    /// </summary>
    public static List<(string label, string path)> DetectCloudFolders()
    {
        var list = new List<(string label, string path)>();
        void Add(string? p)
        {
            try
            {
                if (string.IsNullOrEmpty(p) || !Directory.Exists(p)) return;
                // Making the path absolute and stripping trailing separators before the
                // case-insensitive duplicate test means two variables that name the same folder
                // add it only once.
                p = Path.GetFullPath(p!).TrimEnd('\\', '/');
                if (list.Exists(x => string.Equals(x.path, p, StringComparison.OrdinalIgnoreCase))) return;
                var label = CloudNameFor(p) ?? Path.GetFileName(p);
                // A second folder of the same provider is labelled by its folder name.
                if (list.Exists(x => x.label == label)) label = Path.GetFileName(p);
                list.Add((label, p));
            }
            catch { }
        }
        foreach (var v in OneDriveVars) Add(Environment.GetEnvironmentVariable(v));
        var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        foreach (var n in new[] { "OneDrive", "Google Drive", "GoogleDrive", "My Drive", "Dropbox", "iCloudDrive", "iCloud Drive" })
            Add(Path.Combine(home, n));
        // Google Drive for desktop mounts as its own drive with "My Drive" at the root.
        try { foreach (var d in DriveInfo.GetDrives()) Add(Path.Combine(d.Name, "My Drive")); } catch { }
        return list;
    }

    // ------------------------------------------------------------------ history
    static string[] LogFiles(string folder) =>
        Directory.Exists(folder) ? Directory.GetFiles(folder, "kelvin-health-*.csv") : new string[0];

    /// <summary>
    /// The date is taken from the name after the 14-character "kelvin-health-" prefix. Files
    /// without a valid yyyy-MM-dd there still count toward files and bytes. An exception stops the
    /// scan but keeps the totals gathered so far.
    /// </summary>
    public static void HistoryStats(string folder, out int files, out long bytes, out DateTime? first, out DateTime? last)
    {
        files = 0; bytes = 0; first = last = null;
        try
        {
            foreach (var f in LogFiles(folder))
            {
                files++;
                bytes += new FileInfo(f).Length;
                if (!DateTime.TryParseExact(Path.GetFileNameWithoutExtension(f).Substring(14), "yyyy-MM-dd", Ic,
                                            DateTimeStyles.None, out var d)) continue;
                if (first == null || d < first) first = d;
                if (last == null || d > last) last = d;
            }
        }
        catch { }
    }

    /// <summary>Reads every row of the daily CSVs by their header; unreadable rows and cells are skipped (NaN).</summary>
    static List<(DateTime t, double[] v)> ReadRows(string folder)
    {
        var rows = new List<(DateTime t, double[] v)>();
        foreach (var file in LogFiles(folder))
        {
            // An error part-way through a file keeps the rows already added from it and moves on
            // to the next file.
            try
            {
                // ReadWrite sharing so a file the logger has open can still be read.
                using var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                var head = r.ReadLine()?.Split(',');
                int ti = head == null ? -1 : Array.IndexOf(head, "Time");
                if (ti < 0) continue;
                // Maps each Raw metric to its column index by exact name, or -1 if it is absent;
                // absent metrics then read as NaN in every row.
                var idx = Raw.Select(m => Array.IndexOf(head!, m.Col)).ToArray();
                string? ln;
                while ((ln = r.ReadLine()) != null)
                {
                    var c = ln.Split(',');
                    // Rows whose cell count differs from the header, such as a line still being
                    // written, are dropped, as are rows whose time does not parse.
                    if (c.Length != head!.Length || !DateTime.TryParse(c[ti], Ic, DateTimeStyles.None, out var t)) continue;
                    var v = new double[Raw.Length];
                    for (int i = 0; i < v.Length; i++)
                        v[i] = idx[i] >= 0 && double.TryParse(c[idx[i]], NumberStyles.Float, Ic, out var x) ? x : double.NaN;
                    rows.Add((t, v));
                }
            }
            catch { }
        }
        return rows;
    }

    /// <summary>
    /// Example: picked values 50, NaN and 60 give 55. A set where every value is NaN gives NaN,
    /// which the later comparisons treat as "no warning".
    /// </summary>
    static double Avg(List<(DateTime t, double[] v)> set, Func<double[], double> pick)
    {
        double s = 0; int k = 0;
        foreach (var r in set) { var y = pick(r.v); if (!double.IsNaN(y)) { s += y; k++; } }
        return k > 0 ? s / k : double.NaN;
    }

    public static string Analyze(string folder)
    {
        if (!Directory.Exists(folder)) return Loc.F("ll.nofolder", folder);
        var rows = ReadRows(folder);
        int days = rows.Select(r => r.t.Date).Distinct().Count();
        // With no rows at all, the full requirement of BaseDays + 2 = 7 days is reported.
        if (rows.Count == 0) return Loc.F("ll.needmore", 0, 0, BaseDays + 2);

        // Recent = the calendar day of the newest row and the day before; everything older is the baseline.
        var cut = rows.Max(r => r.t).Date.AddDays(-1);
        var recent = rows.Where(r => r.t >= cut).ToList();
        var based = rows.Where(r => r.t < cut).ToList();
        int bDays = based.Select(r => r.t.Date).Distinct().Count();
        // days - bDays is the number of recent days. With 3 baseline days and 2 recent ones, more
        // = 5 - 3 + 0 = 2.
        int more = BaseDays - bDays + Math.Max(0, 2 - (days - bDays));
        // Even with enough days, each side needs 30 rows, in which case more may be zero or below
        // and 1 day is reported. Passing this check also guarantees both sets are non-empty before
        // Span calls Min and Max.
        if (more > 0 || based.Count < MinRows || recent.Count < MinRows)
            return Loc.F("ll.needmore", days, rows.Count, Math.Max(1, more));

        int n = Raw.Length;
        var b = new double[n]; var rc = new double[n];
        // These averages and the hard-coded indexes below follow Raw's order, so reordering Raw
        // changes which metrics the warnings test.
        for (int i = 0; i < n; i++) { int k = i; b[i] = Avg(based, v => v[k]); rc[i] = Avg(recent, v => v[k]); }
        string T1(double v) => v.ToString("0.0", Ic);
        // Gives the absolute change rounded to a whole percent: 1000 → 1200 gives "20", and 4500 →
        // 4000 gives "11".
        string Pct(double now, double was) => Math.Abs((now / was - 1) * 100).ToString("0", Ic);

        var warn = new List<string>();
        // These are Raw's six temperature metrics. An average rise of 5 °C or more warns, so 55.0
        // → 61.2 reports 6.2. NaN on either side compares false, so a missing sensor never warns.
        foreach (int i in new[] { 0, 5, 6, 7, 13, 15 })
            if (rc[i] - b[i] >= 5)
                warn.Add(Loc.F("ll.w.temp", Loc.T(Raw[i].Name), T1(b[i]), T1(rc[i]), T1(rc[i] - b[i])));
        // Fan: 15 % faster while neither CPU nor GPU load went up (more than 2 points).
        if (b[14] > 0 && rc[14] >= b[14] * 1.15 && !(rc[4] > b[4] + 2) && !(rc[11] > b[11] + 2))
            warn.Add(Loc.F("ll.w.fan", Raw[14].Fmt(b[14]), Raw[14].Fmt(rc[14]), Pct(rc[14], b[14])));
        // The gap is averaged per row as hot spot minus GPU temperature, so rows lacking either
        // value drop out of both averages.
        double gb = Avg(based, v => v[6] - v[5]), gr = Avg(recent, v => v[6] - v[5]);
        if (gr - gb >= 5) warn.Add(Loc.F("ll.w.gap", T1(gb), T1(gr), T1(gr - gb)));
        // Clock 10 % lower while its load stayed within 5 points or rose: throttling.
        foreach (var (c, l) in new[] { (3, 4), (10, 11) })
            if (b[c] > 0 && rc[c] <= b[c] * 0.9 && rc[l] >= b[l] - 5)
                warn.Add(Loc.F("ll.w.clock", Loc.T(Raw[c].Name), Raw[c].Fmt(b[c]), Raw[c].Fmt(rc[c]), Pct(rc[c], b[c])));

        var sb = new StringBuilder();
        // Pads each label to 24 characters so the values line up in one column.
        void Kv(string key, string val) => sb.AppendLine("   " + key.PadRight(24) + val);
        string Span(List<(DateTime t, double[] v)> set) => Loc.F("ll.rows", set.Count, set.Select(r => r.t.Date).Distinct().Count(),
            set.Min(r => r.t).ToString("yyyy-MM-dd", Ic), set.Max(r => r.t).ToString("yyyy-MM-dd", Ic));
        sb.AppendLine("▍ " + Loc.T("HISTORY"));
        Kv(Loc.T("Baseline"), Span(based));
        Kv(Loc.T("Last 2 days"), Span(recent));
        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("WARNING SIGNS"));
        if (warn.Count == 0) sb.AppendLine("   ✓ " + Loc.T("ll.allclear"));
        foreach (var w in warn) sb.AppendLine("   ⚠ " + w);
        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("AVERAGES") + "   " + Loc.T("baseline → last 2 days"));
        // Only metrics that have an average on both sides are listed.
        for (int i = 0; i < n; i++)
            if (!double.IsNaN(b[i]) && !double.IsNaN(rc[i]))
                Kv(Loc.T(Raw[i].Name), Raw[i].Fmt(b[i]) + " → " + Raw[i].Fmt(rc[i]) + " " + Raw[i].Unit);
        return sb.ToString();
    }
}
