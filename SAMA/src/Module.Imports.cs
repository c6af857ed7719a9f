using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

unsafe partial class Module {
	/// <summary>
	/// Compares two ANSI multibyte strings, ignoring case. Zero means they are equal.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int _mbsicmp(byte* string1, byte* string2);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void delete(void* block);
	/// <summary>
	/// CreateFileA reports failure as -1, while OpenProcess, CreateFileMappingA and MapViewOfFile
	/// report it as null. Each caller must test for the matching value.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int CloseHandle(void* handle);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int Process32Next(void* snapshot, tagPROCESSENTRY32* entry);
	/// <summary>
	/// Process32First must run on a snapshot before Process32Next. The entry's size field must be
	/// set first, or the call fails.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int Process32First(void* snapshot, tagPROCESSENTRY32* entry);
	/// <summary>
	/// Read this straight after the failing call, because any later API call may overwrite it.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetLastError();
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* CreateToolhelp32Snapshot(uint flags, uint processId);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* OpenProcess(uint access, int inherit, uint processId);
	/// <summary>
	/// The last argument receives the number of bytes actually read, which can be less than the
	/// number requested.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int ReadProcessMemory(void* process, void* address, void* buffer, uint size, uint* read);
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void free(void* block);
	/// <summary>
	/// Blocks from malloc and realloc go back through free, not delete.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* malloc(uint size);
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int memcmp(void* buffer1, void* buffer2, uint count);
	/// <summary>
	/// On failure this returns null and leaves the old block valid, so keep the old pointer until
	/// the result is checked.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* realloc(void* block, uint size);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int UnmapViewOfFile(void* view);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* MapViewOfFile(void* mapping, uint access, uint offsetHigh, uint offsetLow, uint size);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* CreateFileMappingA(void* file, _SECURITY_ATTRIBUTES* attributes, uint protect, uint sizeHigh, uint sizeLow, sbyte* name);
	/// <summary>
	/// With a null high-word pointer, a failure and a size of exactly 0xFFFFFFFF look the same.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetFileSize(void* file, uint* sizeHigh);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* CreateFileA(sbyte* name, uint access, uint share, _SECURITY_ATTRIBUTES* attributes, uint disposition, uint flags, void* template);
	/// <summary>
	/// Returns null when the character is absent.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern byte* _mbsrchr(byte* text, uint character);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int ReadFile(void* file, void* buffer, uint size, uint* read, _OVERLAPPED* overlapped);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetModuleFileNameExA(void* process, HINSTANCE__* module, sbyte* name, uint size);
	/// <summary>
	/// When the buffer is too small, the result is the size needed, not the length copied.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetEnvironmentVariableA(sbyte* name, sbyte* buffer, uint size);
	/// <summary>
	/// The last argument holds the buffer size on entry and the number of bytes written on return.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int RegQueryValueExA(HKEY__* key, sbyte* name, uint* reserved, uint* type, byte* data, uint* size);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int RegOpenKeyA(HKEY__* key, sbyte* subKey, HKEY__** result);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint _WinMainCRTStartup();
}
