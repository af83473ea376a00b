using System.IO;
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KelvinPro.Tests;

// Shared test plumbing: a private settings folder, fresh temp folders and private-field access.
internal static class TestKit
{
    static TestKit() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TempDir());

    public static string TempDir()
    {
        var d = Path.Combine(Path.GetTempPath(), "kelvin-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    public static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(o)!;

    /// <summary>
    /// A stand-in hwmon tree: a board chip with one fan and its pwm control (mode 2 = the chip's
    /// own), and an amdgpu chip at the given load.
    /// </summary>
    public static string Hwmon(int gpuBusy)
    {
        var root = TempDir();
        void W(string rel, string text)
        {
            var p = Path.Combine(root, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(p)!);
            File.WriteAllText(p, text + "\n");
        }
        W("hwmon0/name", "nct6798"); W("hwmon0/temp1_input", "41000"); W("hwmon0/fan1_input", "1234");
        W("hwmon0/pwm1", "100"); W("hwmon0/pwm1_enable", "2");
        W("hwmon1/name", "amdgpu");
        W("hwmon1/temp1_input", "60000"); W("hwmon1/temp1_label", "edge");
        W("hwmon1/temp2_input", "75000"); W("hwmon1/temp2_label", "junction");
        W("hwmon1/temp3_input", "70000"); W("hwmon1/temp3_label", "mem");
        W("hwmon1/power1_average", "180000000"); W("hwmon1/freq1_input", "2400000000");
        W("hwmon1/in0_input", "1100"); W("hwmon1/device/gpu_busy_percent", gpuBusy.ToString());
        return root;
    }

    /// <summary>Opens a MainForm the way Program does, with an optional stand-in hwmon tree.</summary>
    public static MainForm OpenForm(string? hwmon = null)
    {
        Environment.SetEnvironmentVariable("KELVIN_HWMON", hwmon);
        var f = new MainForm();
        f.Show();
        Application.DoEvents();
        return f;
    }
}
