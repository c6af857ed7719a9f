using System.Runtime.InteropServices;

/// <summary>
/// Native structs, reached only through pointers and raw offsets (see Module).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 148)]
struct SavefileMemorySource {
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
struct LoadedGameMemorySource {
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
struct ScriptHeader {
}

[StructLayout(LayoutKind.Sequential, Size = 296)]
struct tagPROCESSENTRY32 {
}

struct _SECURITY_ATTRIBUTES {
}

struct _OVERLAPPED {
}

struct HINSTANCE__ {
}

struct HKEY__ {
}
