/*
 * Checks the system tab and the session statistics behind it, plus duration formatting. Each test
 * first points XDG_CONFIG_HOME at a new temp folder, so the statistics start from nothing. The
 * form test compares the shown CPU, uptime, first-run date, time on and boot count with live
 * values. The statistics test covers a corrupt file, saving twice, and telling boot-time jitter
 * from a real reboot.
 */
using System.IO;
using System.Text.Json.Nodes;

namespace KelvinPro.Tests;

public class SystemTests
{
    /// <summary>
    /// On Linux, .NET takes ApplicationData from XDG_CONFIG_HOME, so this path follows the folder
    /// set by FreshSettings.
    /// </summary>
    private static string StatsFile => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "KelvinPRO", "session-stats.json");

    private static void FreshSettings()
    {
        TestKit.TempDir();
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TestKit.TempDir());
    }

    [Fact]
    public void SystemTabShowsCpuUptimeAndTally()
    {
        FreshSettings();
        using var f = TestKit.OpenForm();
        string[] lines = TestKit.Get<Label>(f, "_sysText").Text.Split('\n');
        // Finds the line starting with the localized key and a colon, and returns the trimmed text
        // after it, e.g. "CPU: X" gives "X".
        string Val(string key) => lines.First(l => l.Trim().StartsWith(Loc.T(key) + ":")).Trim().Substring(Loc.T(key).Length + 1).Trim();
        var stats = TestKit.Get<SessionStats>(f, "_stats");

        string cpu = File.ReadLines("/proc/cpuinfo").First(l => l.StartsWith("model name")).Split(new[] { ':' }, 2)[1].Trim();
        Assert.StartsWith(cpu, Val("CPU"));
        TimeSpan up = SysInfo.Uptime();
        // Either value is accepted because the minute may change between opening the form and this
        // line.
        Assert.Contains(Val("Current uptime"), new[] { SysInfo.Duration(up), SysInfo.Duration(up - TimeSpan.FromMinutes(1)) });
        Assert.Equal(stats.FirstSeenUtc.ToLocalTime().ToString("yyyy-MM-dd"), Val("Monitoring since"));
        Assert.Equal("0 min", Val("Total time on"));
        Assert.Equal("1", Val("Boots counted"));
    }

    [Fact]
    public void SessionStatsKeepFirstRunAddRunTimeOnceAndCountOnlyNewBoots()
    {
        FreshSettings();
        Directory.CreateDirectory(Path.GetDirectoryName(StatsFile)!);
        // Invalid JSON must not stop loading; a new first-run record is expected.
        File.WriteAllText(StatsFile, "{broken");
        var a = new SessionStats();
        Assert.InRange(a.FirstSeenUtc, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        Assert.Equal(1, a.BootsCounted);
        Thread.Sleep(300);
        // The second save must not add the same run time again.
        a.Save(); a.Save();

        var b = new SessionStats();
        Assert.Equal(a.FirstSeenUtc, b.FirstSeenUtc);
        // 0.3 is the sleep before saving; the upper bound is the first run's total.
        Assert.InRange(b.ObservedSeconds, 0.3, a.ObservedSeconds); // the first run's seconds, counted once
        Assert.Equal(1, b.BootsCounted);

        void ShiftBoot(TimeSpan by)
        {
            var j = JsonNode.Parse(File.ReadAllText(StatsFile))!;
            j["BootUtc"] = j["BootUtc"]!.GetValue<DateTime>() - by;
            File.WriteAllText(StatsFile, j.ToJsonString());
        }
        // One minute counts as jitter, so the boot count stays 1; one hour counts as a new boot.
        ShiftBoot(TimeSpan.FromMinutes(1)); // jitter of the derived boot time: same boot
        Assert.Equal(1, new SessionStats().BootsCounted);
        ShiftBoot(TimeSpan.FromHours(1)); // another boot since the save
        Assert.Equal(2, new SessionStats().BootsCounted);
    }

    [Fact]
    public void DurationShowsDaysHoursOrMinutes()
    {
        // With days, leftover minutes are dropped; with hours, minutes are zero-padded; seconds
        // are always dropped.
        Assert.Equal("3 d 4 h", SysInfo.Duration(new TimeSpan(3, 4, 59, 0)));
        Assert.Equal("2 h 05 min", SysInfo.Duration(new TimeSpan(2, 5, 30)));
        Assert.Equal("12 min", SysInfo.Duration(TimeSpan.FromSeconds(12 * 60 + 59)));
    }
}
