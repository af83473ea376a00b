/*
 * Checks that the D3DKMT interop structs marshal with the field offsets and sizes that native code
 * expects, using Marshal.OffsetOf and Marshal.SizeOf. For each struct it packs the expected and
 * actual numbers into arrays and compares them in one assertion, so a failure prints the whole
 * layout at once. The last check compares the distance between two fields rather than their
 * absolute positions.
 */
using System.Runtime.InteropServices;
using Windows.Wdk.Graphics.Direct3D;

namespace KelvinPro.Tests;

public class D3DKMTLayoutTests
{
    /// <summary>
    /// Turns the IntPtr from Marshal.OffsetOf into an int so it can sit in the same int[] as the
    /// sizes; a misspelt field name makes OffsetOf throw an ArgumentException, not return a value.
    /// </summary>
    static int Off<T>(string field) => (int)Marshal.OffsetOf<T>(field);

    // The offsets and sizes that the interop file's comments state.
    [Fact]
    public void Structs_have_the_stated_native_layout()
    {
        Assert.Equal(new[] { 8, 48, 52, 56, 60, 64 }, new[] { Off<D3DKMT_ADAPTER_PERFDATA>("MemoryFrequency"),
            Off<D3DKMT_ADAPTER_PERFDATA>("FanRPM"), Off<D3DKMT_ADAPTER_PERFDATA>("Power"), Off<D3DKMT_ADAPTER_PERFDATA>("Temperature"),
            Off<D3DKMT_ADAPTER_PERFDATA>("PowerStateOverride"), Marshal.SizeOf<D3DKMT_ADAPTER_PERFDATA>() });
        Assert.Equal(new[] { 8, 24, 32, 40 }, new[] { Off<D3DKMT_ADAPTER_PERFDATACAPS>("MaxMemoryBandwidth"),
            Off<D3DKMT_ADAPTER_PERFDATACAPS>("MaxFanRPM"), Off<D3DKMT_ADAPTER_PERFDATACAPS>("TemperatureWarning"),
            Marshal.SizeOf<D3DKMT_ADAPTER_PERFDATACAPS>() });
        Assert.Equal(new[] { 8, 16 }, new[] { Off<D3DKMT_QUERYSTATISTICS_COUNTER>("Bytes"), Marshal.SizeOf<D3DKMT_QUERYSTATISTICS_COUNTER>() });
        Assert.Equal(4, Off<D3DKMT_NODEMETADATA>("NodeData"));
        // Inline WCHAR[32] buffers take their full 64 bytes.
        Assert.Equal(68, Off<D3DKMT_GPUVERSION>("GpuArchitecture"));
        Assert.Equal(new[] { 24, 64 }, new[] { Off<D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_GROUP_INFORMATION>("Demoted"),
            Marshal.SizeOf<D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_GROUP_INFORMATION>() });
        Assert.Equal(new[] { 28, 32 }, new[] { Off<D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_INFORMATION>("Padding"),
            Off<D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_INFORMATION>("VideoMemory") });
        Assert.Equal(new[] { 4, 8, 12, 16 }, new[] { Off<D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION>("CancelledFrame"),
            Off<D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION>("QueuedPresent"),
            Off<D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION>("Padding"),
            Off<D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION>("IsVSyncEnabled") });
        // Two different structs share one array here because both expect their field at offset 2.
        Assert.Equal(new[] { 2, 2 }, new[] { Off<D3DKMT_QUERYSTATISTICS_QUERY_NODE2>("NodeOrdinal"),
            Off<D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT2>("SegmentId") });
        // Only the gap between the two fields is pinned, at 80 bytes, so the check still holds if
        // fields before AllocsResidentInP move.
        Assert.Equal(80, Off<D3DKMT_QUERYSTATISTICS_VIDEO_MEMORY>("AllocsResidentInNonPreferred")
            - Off<D3DKMT_QUERYSTATISTICS_VIDEO_MEMORY>("AllocsResidentInP"));
    }
}
