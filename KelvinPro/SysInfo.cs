/*
 * Gathers facts for the statistics view from the registry, WMI queries, the System event log and
 * the high-resolution clock. The registry and WMI helpers return null or an empty list on failure,
 * which the public methods turn into placeholders. Codenames come from the first pattern in an
 * ordered table that matches a model name. The RAM description is read once and cached; the other
 * calls query their source every time.
 */
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace KelvinPro;

// System facts for the System Statistics tab, from the registry, WMI and the System event log.
// Where a source has nothing (or throws, as off Windows) the answer is "—", null, -1 or "".
internal static class SysInfo
{
    private const string NtKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
    /// <summary>
    /// Cached result of ReadRam; null until RamModel is first called.
    /// </summary>
    private static string? _ram;

    /// <summary>
    /// Checked top to bottom, and the first matching pattern gives the name.
    /// </summary>
    private static readonly (string re, string name)[] CpuCodes =
    {
        (@"Ryzen \d+ 9\d{3}(X3D|XT|X|F)?\b", "Granite Ridge"),
        (@"Ryzen \d+ 7\d{3}(X3D|XT|X|F)?\b", "Raphael"),
        (@"Ryzen \d+ 5\d{3}(X3D|XT|X|F)?\b", "Vermeer"),
        (@"Ryzen \d+ 3\d{3}(XT|X)?\b", "Matisse"),
        (@"i\d-14\d{3}", "Raptor Lake Refresh"),
        (@"i\d-13\d{3}", "Raptor Lake"),
        (@"i\d-12\d{3}", "Alder Lake"),
        (@"i\d-11\d{3}", "Rocket Lake"),
        (@"i\d-10\d{3}", "Comet Lake"),
        (@"Ultra \d 2\d\d", "Arrow Lake"),
        (@"Ultra \d 1\d\d", "Meteor Lake"),
    };

    private static readonly (string re, string name)[] GpuCodes =
    {
        (@"RTX 50\d0", "Blackwell"),
        (@"RTX 40\d0", "Ada Lovelace"),
        (@"RTX 30\d0", "Ampere"),
        (@"RTX 20\d0|GTX 16\d0", "Turing"),
        (@"GTX 10\d0", "Pascal"),
        (@"RX 9\d{3}", "RDNA 4"),
        (@"RX 7\d{3}", "RDNA 3"),
        (@"RX 6\d{3}", "RDNA 2"),
        (@"RX 5\d{3}", "RDNA"),
        (@"Arc B\d{3}", "Battlemage"),
        (@"Arc A\d{3}", "Alchemist"),
    };

    private static object? Reg(string key, string name)
    {
        // Null when the key or value is absent or the registry cannot be opened.
        try { using var k = Registry.LocalMachine.OpenSubKey(key); return k?.GetValue(name); }
        catch { return null; }
    }

    internal static List<ManagementBaseObject> Wmi(string query)
    {
        var list = new List<ManagementBaseObject>();
        // Results are copied into a list so the searcher can be disposed; a failure
        // mid-enumeration keeps whatever was already read.
        try { using var s = new ManagementObjectSearcher(query); foreach (var mo in s.Get()) list.Add(mo); }
        catch { }
        return list;
    }

    private static string Code((string re, string name)[] table, string s)
    {
        // A name that no pattern matches gives an empty string.
        foreach (var (re, name) in table) if (Regex.IsMatch(s, re)) return name;
        return "";
    }

    public static string OsName()
    {
        string name = Reg(NtKey, "ProductName") as string ?? "";
        // Without a product name no build is shown either.
        if (name == "") return "—";
        string build = Reg(NtKey, "CurrentBuild") as string ?? "";
        // Windows 11 still writes "Windows 10" here; builds from 22000 on are Windows 11.
        if (int.TryParse(build, out int b) && b >= 22000) name = name.Replace("Windows 10", "Windows 11");
        string ver = Reg(NtKey, "DisplayVersion") as string ?? "";
        // With an empty DisplayVersion the trailing space is trimmed before the build suffix,
        // giving "name (build N)".
        return (name + " " + ver).Trim() + (build == "" ? "" : " (build " + build + ")");
    }

    public static string BoardName()
    {
        foreach (var mo in Wmi("SELECT Manufacturer, Product FROM Win32_BaseBoard"))
        {
            // Null WMI properties concatenate as empty text, so a board with neither value is
            // skipped for the next one.
            string s = (mo["Manufacturer"] + " " + mo["Product"]).Trim();
            if (s != "") return s;
        }
        return "—";
    }

    /// <summary>
    /// The value is read as an int and reinterpreted as unsigned seconds since the Unix epoch, then
    /// converted to local time.
    /// </summary>
    public static DateTime? InstallDate() =>
        Reg(NtKey, "InstallDate") is int s ? DateTimeOffset.FromUnixTimeSeconds((uint)s).LocalDateTime : null;

    // Boots: "EventLog" 6005 (event log service started, once per boot). Last shutdown: newest
    // 6006 (service stopped), User32 1074 (shutdown started) or Kernel-General 13 (OS shut down).
    public static void ReadBootHistory(out int boots, out DateTime? lastShutdown)
    {
        // Boots stays -1 when the log cannot be read or is empty.
        boots = -1; lastShutdown = null;
        try
        {
            using var log = new EventLog("System");
            int n = 0, count = 0;
            foreach (EventLogEntry e in log.Entries)
            {
                n++;
                // The low 16 bits of InstanceId hold the event ID shown in Event Viewer; the
                // higher bits carry other flags.
                long id = e.InstanceId & 0xFFFF;
                string src = e.Source;
                if (src == "EventLog" && id == 6005) count++;
                else if ((src == "EventLog" && id == 6006) || (src == "User32" && id == 1074)
                         || (src == "Microsoft-Windows-Kernel-General" && id == 13))
                    if (lastShutdown == null || e.TimeGenerated > lastShutdown) lastShutdown = e.TimeGenerated;
            }
            // Checked so an empty log reports -1 rather than zero boots.
            if (n > 0) boots = count;
        }
        catch { }
    }

    public static string CpuCodename() =>
        Code(CpuCodes, Reg(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString") as string ?? "");

    public static string GpuCodename(string name) => Code(GpuCodes, name ?? "");

    // Called every tick, so the slow WMI read is done once.
    public static string RamModel() => _ram ??= ReadRam();

    private static string ReadRam()
    {
        double bytes = 0; int n = 0; string part = "";
        foreach (var mo in Wmi("SELECT Capacity, Manufacturer, PartNumber FROM Win32_PhysicalMemory"))
        {
            // A module whose capacity does not convert still counts toward n but adds no bytes.
            try { bytes += Convert.ToDouble(mo["Capacity"], CultureInfo.InvariantCulture); } catch { }
            n++;
            // The part text comes from the first module that has any.
            if (part == "") part = (mo["Manufacturer"] + " " + mo["PartNumber"]).Trim();
        }
        if (n == 0) return "—";
        // Two 8 GiB modules total 17,179,869,184 bytes, which divides by 2^30 to "16 GB", shown as
        // "16 GB · 2× part".
        string gb = Math.Round(bytes / (1L << 30)).ToString(CultureInfo.InvariantCulture) + " GB";
        return gb + "  ·  " + n.ToString(CultureInfo.InvariantCulture) + "× " + (part == "" ? "—" : part);
    }

    // The performance counter runs from boot: QPC on Windows, CLOCK_MONOTONIC under Mono.
    public static TimeSpan Uptime() => TimeSpan.FromSeconds(Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency);

    // "3 d 4 h" from a day on, "2 h 05 min" from an hour on, else "12 min".
    public static string Duration(TimeSpan t)
    {
        CultureInfo inv = CultureInfo.InvariantCulture;
        // TotalDays is truncated, so 40 days 3 hours shows as "40 d 3 h".
        if (t.TotalDays >= 1) return string.Format(inv, "{0} d {1} h", (int)t.TotalDays, t.Hours);
        if (t.TotalHours >= 1) return string.Format(inv, "{0} h {1:00} min", t.Hours, t.Minutes);
        // Seconds are dropped, so anything under a minute shows as "0 min".
        return string.Format(inv, "{0} min", t.Minutes);
    }
}
