/*
 * Tests the health log on both sides: a recorded row has to match the header's column count, and
 * Analyze has to read a folder of daily CSV files. The Day helper writes synthetic day files with
 * flat values, and the analysis test adds them one by one. The verdict moves from asking for more
 * history, to no warnings after seven days, to a named CPU temperature rise once hotter days are
 * added.
 */
using System.Globalization;

namespace KelvinPro.Tests;

public class HealthLogTests
{
    [Fact]
    public void RecordOnce_WritesHeaderAndRowOfSameWidth()
    {
        using var f = TestKit.OpenForm();
        var lines = File.ReadAllLines(f.TestRecordOnce(TestKit.TempDir()));
        Assert.Equal(HealthLog.HeaderLine(), lines[0]);
        // A row with a different comma count than the header would shift every later column when
        // read back.
        Assert.Equal(lines[0].Split(',').Length, lines[1].Split(',').Length);
    }

    // One day file: 60 one-minute rows, every value 40 except the CPU temperature, plus a malformed line.
    static void Day(string dir, DateTime day, double cpuTemp)
    {
        var head = HealthLog.HeaderLine().Split(',');
        // The malformed second line has to be skipped by Analyze, because the expected reports
        // below are unaffected by it.
        var lines = new List<string> { HealthLog.HeaderLine(), "not,a,row" };
        for (int m = 0; m < 60; m++)
        {
            var c = Enumerable.Repeat("40", head.Length).ToArray();
            c[0] = day.AddMinutes(m).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            // The CPU column is found through the header rather than a fixed index, so the helper
            // keeps working if columns are reordered.
            c[Array.IndexOf(head, HealthLog.Raw[0].Col)] = cpuTemp.ToString(CultureInfo.InvariantCulture);
            lines.Add(string.Join(",", c));
        }
        File.WriteAllLines(Path.Combine(dir, $"kelvin-health-{day:yyyy-MM-dd}.csv"), lines);
    }

    [Fact]
    public void Analyze_NeedsHistory_ThenNamesCpuTemperatureRise()
    {
        var dir = TestKit.TempDir();
        Assert.Contains("does not exist", HealthLog.Analyze(Path.Combine(dir, "missing")));

        var start = new DateTime(2024, 3, 1);
        Day(dir, start, 50);
        // One day on disk leaves 6 to go, so seven days of history are needed before any verdict.
        Assert.Contains("Keep recording for 6 more day(s)", HealthLog.Analyze(dir));

        for (int d = 1; d < 7; d++) Day(dir, start.AddDays(d), 50);
        Assert.Contains("No warning signs", HealthLog.Analyze(dir));

        Day(dir, start.AddDays(7), 60);
        Day(dir, start.AddDays(8), 60);
        var report = HealthLog.Analyze(dir);
        // Seven days at 50 °C set the baseline, and the two days at 60 °C give 60 − 50 = 10.0 °C,
        // which is the figure expected in the message.
        Assert.Contains("CPU temperature runs 10.0 °C hotter than its baseline (50.0 → 60.0 °C)", report);
        Assert.DoesNotContain("No warning signs", report);
    }
}
