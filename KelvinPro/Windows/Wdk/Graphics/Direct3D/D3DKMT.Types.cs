/*
 * Declares managed mirrors of Direct3D kernel-mode statistics and adapter-query structures whose
 * fields keep native order and size, so a value can be handed to or filled by native code as raw
 * memory. Sequential layout places fields in declaration order with natural alignment padding, and
 * DXGK_NODEMETADATA drops that padding with Pack = 1. Inline arrays take two forms: fixed buffers
 * of a primitive element (the __char_N, __uint_N and __ulong_N structs), and, for struct elements,
 * N consecutive named fields with a Length constant. The enums supply the numeric codes stored in
 * these layouts or passed to select a query.
 */
using System.Runtime.InteropServices;

namespace Windows.Wdk.Graphics.Direct3D;

/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_ADAPTER_INFORMATION_FLAGS
{
    /// <summary>
    /// Holds every flag bit in one 64-bit word, because C# has no bit fields; a single flag is read
    /// by masking this value, and the struct stays exactly 8 bytes.
    /// </summary>
    internal ulong Value;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATISTICS_SEGMENT_INFORMATION
{
    /// <summary>
    /// The three ulongs sit at offsets 0, 8 and 16, so the embedded Memory struct starts at offset
    /// 24; reordering any field here shifts every later offset.
    /// </summary>
    internal ulong CommitLimit;

    internal ulong BytesCommitted;

    internal ulong BytesResident;

    /// <summary>
    /// Embedded by value, so its whole size counts toward this struct, and any change to its layout
    /// moves Aperture and every field after it.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_MEMORY Memory;

    /// <summary>
    /// A 4-byte field ahead of ulong-aligned data, so default packing may leave a gap after it;
    /// that gap is part of the layout.
    /// </summary>
    internal uint Aperture;

    /// <summary>
    /// Five ulongs stored inline (40 bytes) instead of an array reference, which keeps the struct
    /// blittable and of fixed size.
    /// </summary>
    internal __ulong_5 TotalBytesEvictedByPriority;

    internal ulong SystemMemoryEndAddress;

    internal ulong PowerFlags;

    internal ulong SegmentProperties;

    /// <summary>
    /// Reserved space still counts toward the size: removing it would shrink the struct by 40
    /// bytes.
    /// </summary>
    internal __ulong_5 Reserved;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_PAGING_FAULT
{
    internal D3DKMT_QUERYSTATISTICS_COUNTER Faults;

    internal D3DKMT_QUERYSTATISTICS_COUNTER FaultsFirstTimeAccess;

    internal D3DKMT_QUERYSTATISTICS_COUNTER FaultsReclaimed;

    internal D3DKMT_QUERYSTATISTICS_COUNTER FaultsMigration;

    internal D3DKMT_QUERYSTATISTICS_COUNTER FaultsIncorrectResource;

    internal D3DKMT_QUERYSTATISTICS_COUNTER FaultsLostContent;

    internal D3DKMT_QUERYSTATISTICS_COUNTER FaultsEvicted;

    internal D3DKMT_QUERYSTATISTICS_COUNTER AllocationsMEM_RESET;

    internal D3DKMT_QUERYSTATISTICS_COUNTER AllocationsUnresetSuccess;

    internal D3DKMT_QUERYSTATISTICS_COUNTER AllocationsUnresetFail;

    /// <summary>
    /// The two uints take 8 bytes together, so Evictions and the counters after it keep the
    /// alignment the earlier counters had, and no padding is inserted between them.
    /// </summary>
    internal uint AllocationsUnresetSuccessRead;

    internal uint AllocationsUnresetFailRead;

    internal D3DKMT_QUERYSTATISTICS_COUNTER Evictions;

    internal D3DKMT_QUERYSTATISTICS_COUNTER EvictionsDueToPreparation;

    internal D3DKMT_QUERYSTATISTICS_COUNTER EvictionsDueToLock;

    internal D3DKMT_QUERYSTATISTICS_COUNTER EvictionsDueToClose;

    internal D3DKMT_QUERYSTATISTICS_COUNTER EvictionsDueToPurge;

    internal D3DKMT_QUERYSTATISTICS_COUNTER EvictionsDueToSuspendCPUAccess;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_PAGING_TRANSFER
{
    /// <summary>
    /// Eight ulongs and nothing else, so the struct is exactly 64 bytes with no padding, and each
    /// field sits at 8 times its position.
    /// </summary>
    internal ulong BytesFilled;

    internal ulong BytesDiscarded;

    internal ulong BytesMappedIntoAperture;

    internal ulong BytesUnmappedFromAperture;

    internal ulong BytesTransferredFromMdlToMemory;

    internal ulong BytesTransferredFromMemoryToMdl;

    internal ulong BytesTransferredFromApertureToMemory;

    internal ulong BytesTransferredFromMemoryToAperture;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_PREPRATION
{
    /// <summary>
    /// The four uints fill 16 bytes, so AllocationsTrimmed starts at offset 16, already on an
    /// 8-byte boundary, with no padding before it.
    /// </summary>
    internal uint BroadcastStall;

    internal uint NbDMAPrepared;

    internal uint NbDMAPreparedLongPath;

    internal uint ImmediateHighestPreparationPass;

    internal D3DKMT_QUERYSTATISTICS_COUNTER AllocationsTrimmed;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_REFERENCE_DMA_BUFFER
{
    /// <summary>
    /// Fourteen uints make 56 bytes with no padding, so each field sits at 4 times its position;
    /// NbDMABufferSuccessfullyPrePatched, the eleventh field, is at offset 40.
    /// </summary>
    internal uint NbCall;

    internal uint NbAllocationsReferenced;

    internal uint MaxNbAllocationsReferenced;

    internal uint NbNULLReference;

    internal uint NbWriteReference;

    internal uint NbRenamedAllocationsReferenced;

    internal uint NbIterationSearchingRenamedAllocation;

    internal uint NbLockedAllocationReferenced;

    internal uint NbAllocationWithValidPrepatchingInfoReferenced;

    internal uint NbAllocationWithInvalidPrepatchingInfoReferenced;

    internal uint NbDMABufferSuccessfullyPrePatched;

    internal uint NbPrimariesReferencesOverflow;

    internal uint NbAllocationWithNonPreferredResources;

    internal uint NbAllocationInsertedInMigrationTable;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_RENAMING
{
    /// <summary>
    /// Nine uints make 36 bytes, all on 4-byte alignment, so there is no padding anywhere.
    /// </summary>
    internal uint NbAllocationsRenamed;

    internal uint NbAllocationsShrinked;

    internal uint NbRenamedBuffer;

    internal uint MaxRenamingListLength;

    internal uint NbFailuresDueToRenamingLimit;

    internal uint NbFailuresDueToCreateAllocation;

    internal uint NbFailuresDueToOpenAllocation;

    internal uint NbFailuresDueToLowResource;

    internal uint NbFailuresDueToNonRetiredLimit;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_SWIZZLING_RANGE
{
    /// <summary>
    /// Two uints, 8 bytes in all.
    /// </summary>
    internal uint NbRangesAcquired;

    internal uint NbRangesReleased;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct D3DKMT_QUERYSTATSTICS_TERMINATIONS
{
    /// <summary>
    /// Four counters of one type back to back; equal elements need no padding between them, so the
    /// struct is four times the counter size.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_COUNTER TerminatedShared;

    internal D3DKMT_QUERYSTATISTICS_COUNTER TerminatedNonShared;

    internal D3DKMT_QUERYSTATISTICS_COUNTER DestroyedShared;

    internal D3DKMT_QUERYSTATISTICS_COUNTER DestroyedNonShared;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum DXGK_ENGINE_TYPE
{
    /// <summary>
    /// Zero is the enum's default, so a zero-filled DXGK_NODEMETADATA reads as OTHER.
    /// </summary>
    DXGK_ENGINE_TYPE_OTHER = 0,

    DXGK_ENGINE_TYPE_3D = 1,

    DXGK_ENGINE_TYPE_VIDEO_DECODE = 2,

    DXGK_ENGINE_TYPE_VIDEO_ENCODE = 3,

    DXGK_ENGINE_TYPE_VIDEO_PROCESSING = 4,

    DXGK_ENGINE_TYPE_SCENE_ASSEMBLY = 5,

    DXGK_ENGINE_TYPE_COPY = 6,

    DXGK_ENGINE_TYPE_OVERLAY = 7,

    DXGK_ENGINE_TYPE_CRYPTO = 8,

    DXGK_ENGINE_TYPE_VIDEO_CODEC = 9,

    /// <summary>
    /// MAX is 10, one past the last engine type (VIDEO_CODEC = 9), so it counts the types and can
    /// bound an array indexed by engine type; it names no engine itself.
    /// </summary>
    DXGK_ENGINE_TYPE_MAX = 10,
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct DXGK_NODEMETADATA
{
    /// <summary>
    /// Pack = 1 removes all padding: 4 (int-based enum) + 64 (32 chars) + 4 (flags) + 1 + 1 = 74
    /// bytes, where default alignment would round the total up to 76.
    /// </summary>
    internal DXGK_ENGINE_TYPE EngineType;

    /// <summary>
    /// The name is 32 UTF-16 chars stored inline, so copying the struct copies the text, and there
    /// is no string pointer to free.
    /// </summary>
    internal __char_32 FriendlyName;

    internal DXGK_NODEMETADATA_FLAGS Flags;

    /// <summary>
    /// Byte rather than bool, because a C# bool marshals by default as a 4-byte Win32 BOOL and is
    /// not blittable, which would change both the size and the offsets.
    /// </summary>
    internal byte GpuMmuSupported;

    internal byte IoMmuSupported;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct DXGK_NODEMETADATA_FLAGS
{
    /// <summary>
    /// One uint carries all the node flag bits; a single flag is read by masking it.
    /// </summary>
    internal uint Value;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum KMTQUERYADAPTERINFOTYPE
{
    /// <summary>
    /// The codes are explicit and sparse (25, then 61 to 64); the number itself selects the query,
    /// so none may be renumbered.
    /// </summary>
    KMTQAITYPE_NODEMETADATA = 25,

    KMTQAITYPE_NODEPERFDATA = 61,

    KMTQAITYPE_ADAPTERPERFDATA = 62,

    KMTQAITYPE_ADAPTERPERFDATA_CAPS = 63,

    KMTQUITYPE_GPUVERSION = 64,
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct __D3DKMT_QUERYSTATISTICS_COUNTER_5
{
    /// <summary>
    /// Length must equal the count of fields _0 to _4; named fields stand in for an array because
    /// C# fixed buffers accept only primitive element types.
    /// </summary>
    internal const int Length = 5;

    /// <summary>
    /// Consecutive fields of one type lie contiguously under sequential layout, so the address of
    /// _0 can serve as the start of a Length-element array.
    /// </summary>
    internal D3DKMT_QUERYSTATISTICS_COUNTER _0, _1, _2, _3, _4;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct __D3DKMT_QUERYSTATISTICS_DMA_PACKET_TYPE_INFORMATION_4
{
    /// <summary>
    /// Same pattern with four struct elements, _0 to _3.
    /// </summary>
    internal const int Length = 4;

    internal D3DKMT_QUERYSTATISTICS_DMA_PACKET_TYPE_INFORMATION _0, _1, _2, _3;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct __D3DKMT_QUERYSTATISTICS_QUEUE_PACKET_TYPE_INFORMATION_8
{
    /// <summary>
    /// Same pattern with eight struct elements, _0 to _7.
    /// </summary>
    internal const int Length = 8;

    internal D3DKMT_QUERYSTATISTICS_QUEUE_PACKET_TYPE_INFORMATION _0, _1, _2, _3, _4, _5, _6, _7;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __char_32
{
    /// <summary>
    /// A fixed buffer requires an unsafe struct; 32 chars take 64 bytes inline.
    /// </summary>
    internal const int Length = 32;

    /// <summary>
    /// Length sets the buffer size, so changing it changes the size of every struct that embeds
    /// this one.
    /// </summary>
    internal fixed char Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __uint_3
{
    internal const int Length = 3;

    /// <summary>
    /// Three uints, 12 bytes inline.
    /// </summary>
    internal fixed uint Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __uint_16
{
    internal const int Length = 16;

    /// <summary>
    /// Sixteen uints, 64 bytes inline.
    /// </summary>
    internal fixed uint Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __ulong_4
{
    internal const int Length = 4;

    /// <summary>
    /// Four ulongs, 32 bytes inline.
    /// </summary>
    internal fixed ulong Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __ulong_5
{
    internal const int Length = 5;

    /// <summary>
    /// Five ulongs, 40 bytes, the size that TotalBytesEvictedByPriority and Reserved take in the
    /// segment struct.
    /// </summary>
    internal fixed ulong Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __ulong_7
{
    internal const int Length = 7;

    /// <summary>
    /// Seven ulongs, 56 bytes inline.
    /// </summary>
    internal fixed ulong Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __ulong_8
{
    internal const int Length = 8;

    /// <summary>
    /// Eight ulongs, 64 bytes inline.
    /// </summary>
    internal fixed ulong Value[Length];
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct __ulong_9
{
    internal const int Length = 9;

    /// <summary>
    /// Nine ulongs, 72 bytes inline.
    /// </summary>
    internal fixed ulong Value[Length];
}
