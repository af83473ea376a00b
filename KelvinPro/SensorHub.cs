/*
 * Wraps one LibreHardwareMonitor Computer with every hardware group enabled and flattens its
 * hardware tree for updates and for lookups by hardware type, sensor type and name. The Hardware
 * list is rebuilt on each access, so lookups see the current tree at the cost of a walk each time.
 * Failures in opening, updating and closing are swallowed. The static helpers work on any
 * IHardware and return null when it is null or nothing matches.
 */
using LibreHardwareMonitor.Hardware;

namespace KelvinPro;

/// <summary>Every sensor of this machine through one Computer, and lookups by type and name.</summary>
internal sealed class SensorHub
{
    private readonly Computer _pc = new Computer
    {
        IsCpuEnabled = true, IsGpuEnabled = true, IsMemoryEnabled = true,
        IsMotherboardEnabled = true, IsStorageEnabled = true, IsNetworkEnabled = true,
    };

    /// <summary>
    /// If opening fails, the hub is still usable and simply reports no hardware.
    /// </summary>
    public SensorHub() { try { _pc.Open(); } catch { } }

    /// <summary>All hardware, sub-hardware included.</summary>
    public List<IHardware> Hardware
    {
        get
        {
            var all = new List<IHardware>();
            // Depth first, each parent before its sub-hardware.
            foreach (var h in _pc.Hardware) AddTree(h, all);
            return all;
        }
    }

    private static void AddTree(IHardware h, List<IHardware> all)
    {
        all.Add(h);
        foreach (var s in h.SubHardware) AddTree(s, all);
    }

    public void Update()
    {
        // Each item is updated in its own try, so one throwing does not stop the rest.
        foreach (var h in Hardware) { try { h.Update(); } catch { } }
    }

    public void Close() { try { _pc.Close(); } catch { } }

    public IHardware? FindCpu() => Find(HardwareType.Cpu);
    /// <summary>
    /// Vendors are tried in this order, and the first GPU found is returned.
    /// </summary>
    public IHardware? FindGpu() => Find(HardwareType.GpuNvidia) ?? Find(HardwareType.GpuAmd) ?? Find(HardwareType.GpuIntel);
    public IHardware? FindMemory() => Find(HardwareType.Memory);
    private IHardware? Find(HardwareType t) => Hardware.Find(h => h.HardwareType == t);
    public List<IHardware> FindAll(HardwareType t) => Hardware.FindAll(h => h.HardwareType == t);

    public void ResetStats()
    {
        foreach (var h in Hardware)
            foreach (var s in h.Sensors) { s.ResetMin(); s.ResetMax(); }
    }

    public static ISensor? Sensor(IHardware? hw, SensorType type, string name)
    {
        if (hw == null) return null;
        foreach (var s in hw.Sensors) if (s.SensorType == type && s.Name == name) return s;
        return null;
    }

    /// <summary>The highest-reading sensor of that type whose name does not contain <paramref name="skip"/>.</summary>
    public static ISensor? Max(IHardware? hw, SensorType type, string? skip = null)
    {
        ISensor? best = null;
        if (hw == null) return null;
        foreach (var s in hw.Sensors)
        {
            // Sensors with no current reading are skipped, so a null result can also mean none of
            // that type had a value.
            if (s.SensorType != type || !s.Value.HasValue) continue;
            if (skip != null && s.Name.Contains(skip)) continue;
            if (best == null || s.Value.Value > best.Value!.Value) best = s;
        }
        return best;
    }

    public static ISensor? First(IHardware? hw, SensorType type)
    {
        if (hw == null) return null;
        foreach (var s in hw.Sensors) if (s.SensorType == type) return s;
        return null;
    }

    /// <summary>Adds the sensors of that type of hw and its sub-hardware, each once.</summary>
    public static void Collect(IHardware hw, SensorType type, List<ISensor> into)
    {
        foreach (var s in hw.Sensors) if (s.SensorType == type && !into.Contains(s)) into.Add(s);
        foreach (var sub in hw.SubHardware) Collect(sub, type, into);
    }
}
