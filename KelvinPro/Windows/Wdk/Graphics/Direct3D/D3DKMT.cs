/*
 * Declares managed copies of native D3DKMT structures and enums, with no methods or validation, so
 * every behaviour comes from field order, field types and packing, which must match the native
 * layout byte for byte. Adapter-open, adapter-info and adapter-close requests share a uint
 * hAdapter value. D3DKMT_QUERYSTATISTICS is the hub: a Type selector, an input union holding one
 * query struct, and an inline output union whose members nest most of the other statistics structs
 * here. All types are blittable value types, so they can be passed by pointer or by reference
 * without conversion.
 */
using System.Runtime.InteropServices;

namespace Windows.Wdk.Graphics.Direct3D;

/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_ADAPTER_PERFDATA
{
    /// <summary>
    /// Sequential layout with default packing puts PhysicalAdapterIndex at bytes 0–3 and inserts 4
    /// bytes of padding, so MemoryFrequency starts at 8. The five ulongs run to offset 48, FanRPM,
    /// Power and Temperature sit at 48, 52 and 56, and PowerStateOverride at 60. The size rounds up
    /// to 64 for 8-byte alignment. Reordering or retyping any field shifts every later offset.
    /// </summary>
    internal uint PhysicalAdapterIndex;

    internal ulong MemoryFrequency;

    internal ulong MaxMemoryFrequency;

    internal ulong MaxMemoryFrequencyOC;

    internal ulong MemoryBandwidth;

    internal ulong PCIEBandwidth;

    internal uint FanRPM;

    internal uint Power;

    internal uint Temperature;

    /// <summary>
    /// A byte rather than a bool, because a bool field would marshal as a four-byte BOOL and make
    /// the struct non-blittable. Here the field occupies one byte at offset 60.
    /// </summary>
    internal byte PowerStateOverride;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_ADAPTER_PERFDATACAPS
{
    /// <summary>
    /// Layout: PhysicalAdapterIndex at 0, padding to 8, MaxMemoryBandwidth at 8, MaxPCIEBandwidth
    /// at 16, then MaxFanRPM, TemperatureMax and TemperatureWarning at 24, 28 and 32. The size is
    /// padded to 40.
    /// </summary>
    internal uint PhysicalAdapterIndex;

    internal ulong MaxMemoryBandwidth;

    internal ulong MaxPCIEBandwidth;

    internal uint MaxFanRPM;

    internal uint TemperatureMax;

    internal uint TemperatureWarning;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum D3DKMT_CLIENTHINT
{
    /// <summary>
    /// Every member has an explicit value, so the numbers stay fixed even if members are reordered.
    /// The values run from 0 to 21 without gaps.
    /// </summary>
    D3DKMT_CLIENTHINT_UNKNOWN = 0,

    D3DKMT_CLIENTHINT_OPENGL = 1,

    D3DKMT_CLIENTHINT_CDD = 2,

    D3DKMT_CLIENTHINT_OPENCL = 3,

    D3DKMT_CLIENTHINT_VULKAN = 4,

    D3DKMT_CLIENTHINT_CUDA = 5,

    D3DKMT_CLIENTHINT_RESERVED = 6,

    D3DKMT_CLIENTHINT_DX7 = 7,

    D3DKMT_CLIENTHINT_DX8 = 8,

    D3DKMT_CLIENTHINT_DX9 = 9,

    D3DKMT_CLIENTHINT_DX10 = 10,

    D3DKMT_CLIENTHINT_DX11 = 11,

    D3DKMT_CLIENTHINT_DX12 = 12,

    D3DKMT_CLIENTHINT_9ON12 = 13,

    D3DKMT_CLIENTHINT_11ON12 = 14,

    D3DKMT_CLIENTHINT_MFT_ENCODE = 15,

    D3DKMT_CLIENTHINT_GLON12 = 16,

    D3DKMT_CLIENTHINT_CLON12 = 17,

    D3DKMT_CLIENTHINT_DML_TENSORFLOW = 18,

    D3DKMT_CLIENTHINT_ONEAPI_LEVEL0 = 19,

    D3DKMT_CLIENTHINT_DML_PYTORCH = 20,

    /// <summary>
    /// Equals the count of the hints declared before it (0 through 20), so it works as an exclusive
    /// upper bound when checking or indexing by hint value.
    /// </summary>
    D3DKMT_CLIENTHINT_MAX = 21,
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_CLOSEADAPTER
{
    /// <summary>
    /// Same uint type as hAdapter in D3DKMT_OPENADAPTERFROMDEVICENAME and D3DKMT_QUERYADAPTERINFO,
    /// so a value filled into one of them can be copied into the others unchanged.
    /// </summary>
    internal uint hAdapter;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_GPUVERSION
{
    /// <summary>
    /// This index has the same uint type as in D3DKMT_ADAPTER_PERFDATA and
    /// D3DKMT_ADAPTER_PERFDATACAPS. All three structs are nested side by side in
    /// D3DKMT_QUERYSTATISTICS_PHYSICAL_ADAPTER_INFORMATION, and each keeps its own copy of the
    /// index.
    /// </summary>
    internal uint PhysicalAdapterIndex;

    internal __char_32 BiosVersion;

    internal __char_32 GpuArchitecture;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum D3DKMT_MEMORY_SEGMENT_GROUP
{
    /// <summary>
    /// Stored as an int-sized enum, with LOCAL = 0 and NON_LOCAL = 1.
    /// </summary>
    D3DKMT_MEMORY_SEGMENT_GROUP_LOCAL = 0,

    D3DKMT_MEMORY_SEGMENT_GROUP_NON_LOCAL = 1,
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct D3DKMT_NODEMETADATA
{
    /// <summary>
    /// Pack = 1 removes all alignment padding, so NodeData starts at byte 4 directly after this
    /// uint, whatever NodeData's own alignment. Under default packing NodeData could move to a
    /// later offset and no longer match the native layout.
    /// </summary>
    internal uint NodeOrdinalAndAdapterIndex;

    internal DXGK_NODEMETADATA NodeData;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_NODE_PERFDATA
{
    /// <summary>
    /// Layout: the two uints fill bytes 0–7, Frequency, MaxFrequency and MaxFrequencyOC sit at 8,
    /// 16 and 24, and the three voltage uints at 32, 36 and 40.
    /// </summary>
    internal uint NodeOrdinal;

    internal uint PhysicalAdapterIndex;

    internal ulong Frequency;

    internal ulong MaxFrequency;

    internal ulong MaxFrequencyOC;

    internal uint Voltage;

    internal uint VoltageMax;

    internal uint VoltageMaxOC;

    /// <summary>
    /// Four bytes of padding after VoltageMaxOC place this ulong at 48, for a total size of 56.
    /// </summary>
    internal ulong MaxTransitionLatency;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_OPENADAPTERFROMDEVICENAME
{
    /// <summary>
    /// A pointer to a wide-character string, not a managed string. The caller must keep the
    /// characters alive and fixed in memory, for example inside a fixed block, for as long as the
    /// struct is in use.
    /// </summary>
    internal Windows.Win32.Foundation.PCWSTR pDeviceName;

    /// <summary>
    /// Values written here by native code reach the caller's instance only when the struct is
    /// passed by reference or by pointer. A by-value copy would discard them.
    /// </summary>
    internal uint hAdapter;

    internal Windows.Win32.Foundation.LUID AdapterLuid;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct D3DKMT_QUERYADAPTERINFO
{
    internal uint hAdapter;

    internal KMTQUERYADAPTERINFOTYPE Type;

    /// <summary>
    /// The pointer and PrivateDriverDataSize together describe a caller-owned buffer, and the
    /// struct does not own or free it. If the buffer is managed memory, it must stay pinned while
    /// the pointer is used. The size must match the buffer's real length in bytes. The void* field
    /// is why the struct is declared unsafe.
    /// </summary>
    internal void* pPrivateDriverData;

    internal uint PrivateDriverDataSize;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS
{
    /// <summary>
    /// The value of Type decides which member of Anonymous is read as input and which member of
    /// QueryResult holds the output. The enum member names line up with the union member names, for
    /// example D3DKMT_QUERYSTATISTICS_NODE2 with QueryNode2 and NodeInformation.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_TYPE Type;

    internal Windows.Win32.Foundation.LUID AdapterLuid;

    internal Windows.Win32.Foundation.HANDLE hProcess;

    /// <summary>
    /// Placed inline, not through a pointer, so the whole struct grows to the size of the largest
    /// result type in the union.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_RESULT QueryResult;

    /// <summary>
    /// The query-input union comes after the result union in declaration order, so its offset
    /// depends on QueryResult's full size.
    /// </summary>
    internal _Anonymous_e__Union Anonymous;

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    [StructLayout(LayoutKind.Explicit)]
    internal struct _Anonymous_e__Union
    {
        /// <summary>
        /// Every member has FieldOffset(0), so all members overlap the same bytes. Writing one
        /// overwrites the others, and the union is as large as its largest member. Pairs of the
        /// same type, such as QuerySegment and QueryProcessSegment, are two names for the same
        /// bytes.
        /// </summary>
        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT QuerySegment;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT QueryProcessSegment;

        /// <summary>
        /// This member is an int-sized enum, while
        /// D3DKMT_QUERYSTATISTICS_QUERY_PROCESS_SEGMENT_GROUP2 stores the group as a ushort. A
        /// value moved between them needs an explicit cast.
        /// </summary>
        [FieldOffset(0)]
        internal D3DKMT_MEMORY_SEGMENT_GROUP QueryProcessSegmentGroup;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_NODE QueryNode;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_NODE QueryProcessNode;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_VIDPNSOURCE QueryVidPnSource;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_VIDPNSOURCE QueryProcessVidPnSource;

        /// <summary>
        /// QueryPhysAdapter writes four bytes, while QueryAdapter2 writes only two. Writing the
        /// ushort leaves the upper bytes unchanged. For example, if QueryPhysAdapter held
        /// 0x00010002 and QueryAdapter2 is then set to 3, reading the uint on little-endian Windows
        /// gives 0x00010003. Starting from a zeroed default struct avoids such leftovers.
        /// </summary>
        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_PHYSICAL_ADAPTER QueryPhysAdapter;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_ADAPTER2 QueryAdapter2;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT2 QuerySegment2;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_ADAPTER2 QueryProcessAdapter2;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT2 QueryProcessSegment2;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_PROCESS_SEGMENT_GROUP2 QueryProcessSegmentGroup2;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT_USAGE QuerySegmentUsage;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT_GROUP_USAGE QuerySegmentGroupUsage;

        /// <summary>
        /// QueryNode2 packs two ushorts into the four bytes that QueryNode's NodeId uses.
        /// PhysicalAdapterIndex 1 with NodeOrdinal 2 reads as NodeId 0x00020001 on little-endian
        /// Windows.
        /// </summary>
        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_NODE2 QueryNode2;

        [FieldOffset(0)]
        internal D3DKMT_QUERYSTATISTICS_QUERY_NODE2 QueryProcessNode2;
    }
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_ADAPTER_INFORMATION
{
    /// <summary>
    /// Layout: five uints fill bytes 0–19, then padding runs to 24. ZeroLengthDmaBuffers (signed)
    /// sits at 24, RestartedPeriod at 32, and the nested counter structs start at 40.
    /// </summary>
    internal uint NbSegments;

    internal uint NodeCount;

    internal uint VidPnSourceCount;

    internal uint VSyncEnabled;

    internal uint TdrDetectedCount;

    internal long ZeroLengthDmaBuffers;

    internal ulong RestartedPeriod;

    internal D3DKMT_QUERYSTATSTICS_REFERENCE_DMA_BUFFER ReferenceDmaBuffer;

    internal D3DKMT_QUERYSTATSTICS_RENAMING Renaming;

    internal D3DKMT_QUERYSTATSTICS_PREPRATION Preparation;

    internal D3DKMT_QUERYSTATSTICS_PAGING_FAULT PagingFault;

    internal D3DKMT_QUERYSTATSTICS_PAGING_TRANSFER PagingTransfer;

    internal D3DKMT_QUERYSTATSTICS_SWIZZLING_RANGE SwizzlingRange;

    internal D3DKMT_QUERYSTATSTICS_LOCKS Locks;

    internal D3DKMT_QUERYSTATSTICS_ALLOCATIONS Allocations;

    internal D3DKMT_QUERYSTATSTICS_TERMINATIONS Terminations;

    internal D3DKMT_QUERYSTATISTICS_ADAPTER_INFORMATION_FLAGS Flags;

    /// <summary>
    /// The trailing Reserved field is part of the struct size. Removing it would shrink the struct
    /// below the native size, and the offset of everything after it inside containing structs would
    /// shift.
    /// </summary>
    internal __ulong_7 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_COMMITMENT_DATA
{
    /// <summary>
    /// TotalBytesEvictedFromProcess occupies bytes 0–7, and BytesBySegmentPreference follows at 8.
    /// </summary>
    internal ulong TotalBytesEvictedFromProcess;

    internal __ulong_5 BytesBySegmentPreference;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_COUNTER
{
    /// <summary>
    /// Count at 0, four bytes of padding, Bytes at 8, for 16 bytes in total. This 16-byte shape is
    /// reused throughout the allocation and video-memory statistics.
    /// </summary>
    internal uint Count;

    internal ulong Bytes;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_DMA_BUFFER
{
    /// <summary>
    /// Size takes 16 bytes, then the two uints at 16 and 20 give 24 bytes with no tail padding.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_COUNTER Size;

    internal uint AllocationListBytes;

    internal uint PatchLocationListBytes;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_DMA_PACKET_TYPE_INFORMATION
{
    /// <summary>
    /// Four consecutive uints, 16 bytes with no padding. The first two fields match
    /// D3DKMT_QUERYSTATISTICS_QUEUE_PACKET_TYPE_INFORMATION.
    /// </summary>
    internal uint PacketSubmited;

    internal uint PacketCompleted;

    internal uint PacketPreempted;

    internal uint PacketFaulted;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_MEMORY
{
    /// <summary>
    /// The ulong at 0 and the two uints at 8 and 12 pack into exactly 16 bytes.
    /// </summary>
    internal ulong TotalBytesEvicted;

    internal uint AllocsCommitted;

    internal uint AllocsResident;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_MEMORY_USAGE
{
    /// <summary>
    /// Five ulongs, 40 bytes. QueryResult uses this one type for both SegmentUsageInformation and
    /// SegmentGroupUsageInformation.
    /// </summary>
    internal ulong AllocatedBytes;

    internal ulong FreeBytes;

    internal ulong ZeroBytes;

    internal ulong ModifiedBytes;

    internal ulong StandbyBytes;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_NODE_INFORMATION
{
    /// <summary>
    /// Two blocks of the same per-node type come first, then NodePerfData's 56 bytes, then
    /// Reserved.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION GlobalInformation;

    internal D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION SystemInformation;

    internal D3DKMT_NODE_PERFDATA NodePerfData;

    internal __uint_3 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PACKET_INFORMATION
{
    internal __D3DKMT_QUERYSTATISTICS_QUEUE_PACKET_TYPE_INFORMATION_8 QueuePacket;

    internal __D3DKMT_QUERYSTATISTICS_DMA_PACKET_TYPE_INFORMATION_4 DmaPacket;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PHYSICAL_ADAPTER_INFORMATION
{
    /// <summary>
    /// Offsets follow from the nested sizes: AdapterPerfData 0–63, AdapterPerfDataCaps 64–103,
    /// GpuVersion from 104.
    /// </summary>
    internal D3DKMT_ADAPTER_PERFDATA AdapterPerfData;

    internal D3DKMT_ADAPTER_PERFDATACAPS AdapterPerfDataCaps;

    internal D3DKMT_GPUVERSION GpuVersion;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_POLICY
{
    /// <summary>
    /// The last three settings are full ulongs, each in its own 8-byte slot, rather than bools,
    /// which keeps the struct blittable.
    /// </summary>
    internal __ulong_5 PreferApertureForRead;

    internal __ulong_5 PreferAperture;

    internal ulong MemResetOnPaging;

    internal ulong RemovePagesFromWorkingSetOnPaging;

    internal ulong MigrationEnabled;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PREEMPTION_INFORMATION
{
    internal __uint_16 PreemptionCounter;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_ADAPTER_INFORMATION
{
    /// <summary>
    /// The four uints fill bytes 0–15, DmaBuffer takes 16–39, and CommitmentData starts at 40.
    /// </summary>
    internal uint NbSegments;

    internal uint NodeCount;

    internal uint VidPnSourceCount;

    internal uint VirtualMemoryUsage;

    internal D3DKMT_QUERYSTATISTICS_DMA_BUFFER DmaBuffer;

    internal D3DKMT_QUERYSTATISTICS_COMMITMENT_DATA CommitmentData;

    internal D3DKMT_QUERYSTATISTICS_POLICY _Policy;

    internal D3DKMT_QUERYSTATISTICS_PROCESS_INTERFERENCE_COUNTERS ProcessInterferenceCounters;

    /// <summary>
    /// C# enums do not restrict stored values, so native code can return a number outside 0–21.
    /// Compare it against D3DKMT_CLIENTHINT_MAX before using it as an index.
    /// </summary>
    internal D3DKMT_CLIENTHINT ClientHint;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_INFORMATION
{
    /// <summary>
    /// The two uints fill bytes 0–7, so SystemMemory starts at 8 and runs for 80 bytes, placing
    /// Reserved at 88.
    /// </summary>
    internal uint NodeCount;

    internal uint VidPnSourceCount;

    internal D3DKMT_QUERYSTATISTICS_SYSTEM_MEMORY SystemMemory;

    internal __ulong_7 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_INTERFERENCE_COUNTERS
{
    internal __ulong_9 InterferenceCount;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION
{
    /// <summary>
    /// RunningTime is signed and sits at 0, and ContextSwitch sits at 8. The nested preemption and
    /// packet statistics follow.
    /// </summary>
    internal long RunningTime;

    internal uint ContextSwitch;

    internal D3DKMT_QUERYSTATISTICS_PREEMPTION_INFORMATION PreemptionStatistics;

    internal D3DKMT_QUERYSTATISTICS_PACKET_INFORMATION PacketStatistics;

    internal __ulong_8 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_GROUP_INFORMATION
{
    /// <summary>
    /// Budget, Requested and Usage sit at 0, 8 and 16, and Demoted begins at 24.
    /// </summary>
    internal ulong Budget;

    internal ulong Requested;

    internal ulong Usage;

    internal __ulong_5 Demoted;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_INFORMATION
{
    /// <summary>
    /// BytesCommitted, MaximumWorkingSet and MinimumWorkingSet sit at 0, 8 and 16, and the eviction
    /// count at 24.
    /// </summary>
    internal ulong BytesCommitted;

    internal ulong MaximumWorkingSet;

    internal ulong MinimumWorkingSet;

    internal uint NbReferencedAllocationEvictedInPeriod;

    /// <summary>
    /// Fills bytes 28–31 so VideoMemory begins at the 8-byte boundary at offset 32, and makes that
    /// gap an explicit field.
    /// </summary>
    internal uint Padding;

    internal D3DKMT_QUERYSTATISTICS_VIDEO_MEMORY VideoMemory;

    internal D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_POLICY _Policy;

    internal __ulong_8 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_POLICY
{
    internal ulong UseMRU;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION
{
    /// <summary>
    /// Frame, CancelledFrame and QueuedPresent take bytes 0–11, and Padding takes 12–15.
    /// </summary>
    internal uint Frame;

    internal uint CancelledFrame;

    internal uint QueuedPresent;

    internal uint Padding;

    /// <summary>
    /// With Padding in front, IsVSyncEnabled lands at 16. The three time totals follow at 24, 32
    /// and 40, and Reserved starts at 48.
    /// </summary>
    internal ulong IsVSyncEnabled;

    internal ulong VSyncOnTotalTimeMs;

    internal ulong VSyncOffKeepPhaseTotalTimeMs;

    internal ulong VSyncOffNoPhaseTotalTimeMs;

    internal __ulong_4 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_ADAPTER2
{
    /// <summary>
    /// Only two bytes wide, unlike the four-byte index in
    /// D3DKMT_QUERYSTATISTICS_QUERY_PHYSICAL_ADAPTER.
    /// </summary>
    internal ushort PhysicalAdapterIndex;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_NODE
{
    internal uint NodeId;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_NODE2
{
    /// <summary>
    /// Two ushorts totalling four bytes, with PhysicalAdapterIndex in the low half and NodeOrdinal
    /// in the high half.
    /// </summary>
    internal ushort PhysicalAdapterIndex;

    internal ushort NodeOrdinal;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_PHYSICAL_ADAPTER
{
    internal uint PhysicalAdapterIndex;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_PROCESS_SEGMENT_GROUP2
{
    /// <summary>
    /// SegmentGroup is a ushort, so a D3DKMT_MEMORY_SEGMENT_GROUP value must be cast to fit here.
    /// </summary>
    internal ushort PhysicalAdapterIndex;

    internal ushort SegmentGroup;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT
{
    internal uint SegmentId;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT2
{
    internal ushort PhysicalAdapterIndex;

    internal ushort SegmentId;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT_GROUP_USAGE
{
    internal ushort PhysicalAdapterIndex;

    internal ushort SegmentGroup;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT_USAGE
{
    /// <summary>
    /// Same fields and layout as D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT2, and
    /// D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT_GROUP_USAGE has the same shape too. Values can be
    /// copied field by field between them, but the types do not convert to each other.
    /// </summary>
    internal ushort PhysicalAdapterIndex;

    internal ushort SegmentId;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUERY_VIDPNSOURCE
{
    internal uint VidPnSourceId;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_QUEUE_PACKET_TYPE_INFORMATION
{
    /// <summary>
    /// Eight bytes, matching the first two fields of
    /// D3DKMT_QUERYSTATISTICS_DMA_PACKET_TYPE_INFORMATION.
    /// </summary>
    internal uint PacketSubmited;

    internal uint PacketCompleted;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct D3DKMT_QUERYSTATISTICS_RESULT
{
    /// <summary>
    /// Every member starts at offset 0, so all result views overlap and the union is as large as
    /// its biggest member. Reading a member other than the one matching the query reinterprets the
    /// same bytes as a different struct.
    /// </summary>
    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_ADAPTER_INFORMATION AdapterInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PHYSICAL_ADAPTER_INFORMATION PhysAdapterInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_SEGMENT_INFORMATION SegmentInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_NODE_INFORMATION NodeInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_VIDPNSOURCE_INFORMATION VidPnSourceInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PROCESS_INFORMATION ProcessInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PROCESS_ADAPTER_INFORMATION ProcessAdapterInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_INFORMATION ProcessSegmentInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION ProcessNodeInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION ProcessVidPnSourceInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_GROUP_INFORMATION ProcessSegmentGroupInformation;

    /// <summary>
    /// SegmentUsageInformation and SegmentGroupUsageInformation share both type and offset, so they
    /// read identical values.
    /// </summary>
    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_MEMORY_USAGE SegmentUsageInformation;

    [FieldOffset(0)]
    internal D3DKMT_QUERYSTATISTICS_MEMORY_USAGE SegmentGroupUsageInformation;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_SYSTEM_MEMORY
{
    /// <summary>
    /// BytesAllocated and BytesReserved sit at 0 and 8. The two uint block counts share bytes 16–23
    /// with no padding. The remaining seven ulongs run from 24 to 72, for a total size of 80.
    /// </summary>
    internal ulong BytesAllocated;

    internal ulong BytesReserved;

    internal uint SmallAllocationBlocks;

    internal uint LargeAllocationBlocks;

    internal ulong WriteCombinedBytesAllocated;

    internal ulong WriteCombinedBytesReserved;

    internal ulong CachedBytesAllocated;

    internal ulong CachedBytesReserved;

    internal ulong SectionBytesAllocated;

    internal ulong SectionBytesReserved;

    internal ulong BytesZeroed;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum D3DKMT_QUERYSTATISTICS_TYPE
{
    /// <summary>
    /// No member has an explicit value, so the 20 members take 0 through 19 in declaration order.
    /// Inserting or reordering a member changes the numbers sent to native code.
    /// </summary>
    D3DKMT_QUERYSTATISTICS_ADAPTER,

    D3DKMT_QUERYSTATISTICS_PROCESS,

    D3DKMT_QUERYSTATISTICS_PROCESS_ADAPTER,

    D3DKMT_QUERYSTATISTICS_SEGMENT,

    D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT,

    D3DKMT_QUERYSTATISTICS_NODE,

    D3DKMT_QUERYSTATISTICS_PROCESS_NODE,

    D3DKMT_QUERYSTATISTICS_VIDPNSOURCE,

    D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE,

    D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_GROUP,

    D3DKMT_QUERYSTATISTICS_PHYSICAL_ADAPTER,

    D3DKMT_QUERYSTATISTICS_ADAPTER2,

    D3DKMT_QUERYSTATISTICS_SEGMENT2,

    D3DKMT_QUERYSTATISTICS_PROCESS_ADAPTER2,

    D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT2,

    D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_GROUP2,

    D3DKMT_QUERYSTATISTICS_SEGMENT_USAGE,

    D3DKMT_QUERYSTATISTICS_SEGMENT_GROUP_USAGE,

    D3DKMT_QUERYSTATISTICS_NODE2,

    D3DKMT_QUERYSTATISTICS_PROCESS_NODE2,
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_VIDEO_MEMORY
{
    /// <summary>
    /// AllocsCommitted is a uint at 0, and the counter-based fields after it align to 8 bytes.
    /// </summary>
    internal uint AllocsCommitted;

    internal __D3DKMT_QUERYSTATISTICS_COUNTER_5 AllocsResidentInP;

    internal D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInNonPreferred;

    internal ulong TotalBytesEvictedDueToPreparation;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_VIDPNSOURCE_INFORMATION
{
    /// <summary>
    /// Two blocks of the same per-source type, followed by Reserved.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION GlobalInformation;

    internal D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION SystemInformation;

    internal __ulong_8 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_ALLOCATIONS
{
    /// <summary>
    /// Seven 16-byte counters in a row make 112 bytes with no padding.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_COUNTER Created;

    internal D3DKMT_QUERYSTATISTICS_COUNTER Destroyed;

    internal D3DKMT_QUERYSTATISTICS_COUNTER Opened;

    internal D3DKMT_QUERYSTATISTICS_COUNTER Closed;

    internal D3DKMT_QUERYSTATISTICS_COUNTER MigratedSuccess;

    internal D3DKMT_QUERYSTATISTICS_COUNTER MigratedFail;

    internal D3DKMT_QUERYSTATISTICS_COUNTER MigratedAbandoned;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_LOCKS
{
    /// <summary>
    /// Seven uints make 28 bytes with 4-byte alignment and no padding.
    /// </summary>
    internal uint NbLocks;

    internal uint NbLocksWaitFlag;

    internal uint NbLocksDiscardFlag;

    internal uint NbLocksNoOverwrite;

    internal uint NbLocksNoReadSync;

    internal uint NbLocksLinearization;

    internal uint NbComplexLocks;
}
