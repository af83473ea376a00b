using System.Runtime.InteropServices;

namespace Windows.Win32.Foundation;

/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct HANDLE
{
    internal nint Value;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal struct LUID
{
    internal uint LowPart;

    internal int HighPart;
}


/// <content>
/// Code from <see href="https://github.com/microsoft/win32metadata"/>
/// </content>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct PCWSTR
{
    internal char* Value;
}
