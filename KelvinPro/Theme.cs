/*
 * Holds the fixed colors shared by every screen and turns one sensor reading into short display
 * text whose number format and unit depend on the sensor's type.
 */
using System.Globalization;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro;

/// <summary>The dark palette of every screen, and sensor values as text with their unit.</summary>
internal static class Theme
{
    public static readonly Color Bg = Color.FromArgb(18, 20, 26);
    public static readonly Color Card = Color.FromArgb(36, 39, 49);
    public static readonly Color Card2 = Color.FromArgb(26, 28, 36);
    public static readonly Color Text = Color.FromArgb(230, 232, 238);
    public static readonly Color Sub = Color.FromArgb(140, 146, 162);
    public static readonly Color Track = Color.FromArgb(62, 66, 82);
    public static readonly Color Cpu = Color.FromArgb(255, 167, 38);
    public static readonly Color Gpu = Color.FromArgb(102, 187, 106);
    public static readonly Color Ram = Color.FromArgb(171, 130, 255);
    public static readonly Color Fan = Color.FromArgb(79, 195, 247);
    public static readonly Color Hot = Color.FromArgb(239, 83, 80);
    public static readonly Color Warn = Color.FromArgb(255, 202, 40);

    public static string Format(ISensor? s)
    {
        // A null sensor or one with no reading gives a dash, so callers can pass a sensor that may
        // be missing without checking it first.
        if (s == null || !s.Value.HasValue) return "—";
        // Invariant culture keeps a dot as the decimal separator whatever the system locale is.
        var ci = CultureInfo.InvariantCulture;
        float v = s.Value.Value;
        switch (s.SensorType)
        {
            case SensorType.Temperature: return v.ToString("0.0", ci) + " °C";
            case SensorType.Voltage: return v.ToString("0.000", ci) + " V";
            case SensorType.Clock: return v.ToString("0", ci) + " MHz";
            case SensorType.Fan: return v.ToString("0", ci) + " RPM";
            case SensorType.Power: return v.ToString("0.0", ci) + " W";
            case SensorType.Data: return v.ToString("0.00", ci) + " GB";
            case SensorType.Throughput:
                // Thresholds are in bytes per second: 1,500,000 is at least 1,048,576, so it shows
                // as "1.4 MB/s"; 2048 gives "2.0 KB/s"; 900 gives "900 B/s".
                if (v >= 1024 * 1024) return (v / (1024 * 1024)).ToString("0.0", ci) + " MB/s";
                if (v >= 1024) return (v / 1024).ToString("0.0", ci) + " KB/s";
                return v.ToString("0", ci) + " B/s";
            // Any other type, such as Load, Control or Level, is shown as a percentage with one
            // decimal.
            default: return v.ToString("0.0", ci) + " %";
        }
    }
}
