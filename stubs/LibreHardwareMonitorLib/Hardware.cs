// Stands in for the public types of LibreHardwareMonitorLib (Computer, IHardware, ISensor, IControl, HardwareType,
// SensorType), which is not served for net48. Only what KelvinPRO calls; Computer.cs reads the values on Linux.
namespace LibreHardwareMonitor.Hardware;

public enum HardwareType { Cpu, GpuNvidia, GpuAmd, GpuIntel, Memory, Motherboard, Storage, Network }

public enum SensorType { Voltage, Clock, Temperature, Load, Fan, Control, Level, Power, Data, Throughput }

public interface IControl
{
    void SetSoftware(float value);
    void SetDefault();
}

public interface ISensor
{
    string Name { get; }
    SensorType SensorType { get; }
    float? Value { get; }
    float? Min { get; }
    float? Max { get; }
    void ResetMin();
    void ResetMax();
    IHardware Hardware { get; }
    IControl? Control { get; }
}

public interface IHardware
{
    string Name { get; }
    HardwareType HardwareType { get; }
    ISensor[] Sensors { get; }
    IHardware[] SubHardware { get; }
    void Update();
}
