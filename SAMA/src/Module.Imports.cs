using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

unsafe partial class Module {
	/// <summary>
	/// Compares two ANSI multibyte strings, ignoring case. Zero means they are equal.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int _mbsicmp(byte* arg_1, byte* arg_2);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void delete(void* arg_1);
	/// <summary>
	/// CreateFileA reports failure as -1, while OpenProcess, CreateFileMappingA and MapViewOfFile
	/// report it as null. Each caller must test for the matching value.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int CloseHandle(void* arg_1);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int Process32Next(void* arg_1, tagPROCESSENTRY32* arg_2);
	/// <summary>
	/// Process32First must run on a snapshot before Process32Next. The entry's size field must be
	/// set first, or the call fails.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int Process32First(void* arg_1, tagPROCESSENTRY32* arg_2);
	/// <summary>
	/// Read this straight after the failing call, because any later API call may overwrite it.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetLastError();
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* CreateToolhelp32Snapshot(uint arg_1, uint arg_2);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* OpenProcess(uint arg_1, int arg_2, uint arg_3);
	/// <summary>
	/// The last argument receives the number of bytes actually read, which can be less than the
	/// number requested.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int ReadProcessMemory(void* arg_1, void* arg_2, void* arg_3, uint arg_4, uint* arg_5);
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void free(void* arg_1);
	/// <summary>
	/// Blocks from malloc and realloc go back through free, not delete.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* malloc(uint arg_1);
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int memcmp(void* arg_1, void* arg_2, uint arg_3);
	/// <summary>
	/// On failure this returns null and leaves the old block valid, so keep the old pointer until
	/// the result is checked.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* realloc(void* arg_1, uint arg_2);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int UnmapViewOfFile(void* arg_1);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* MapViewOfFile(void* arg_1, uint arg_2, uint arg_3, uint arg_4, uint arg_5);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* CreateFileMappingA(void* arg_1, _SECURITY_ATTRIBUTES* arg_2, uint arg_3, uint arg_4, uint arg_5, sbyte* arg_6);
	/// <summary>
	/// With a null high-word pointer, a failure and a size of exactly 0xFFFFFFFF look the same.
	/// </summary>
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetFileSize(void* arg_1, uint* arg_2);
	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern void* CreateFileA(sbyte* arg_1, uint arg_2, uint arg_3, _SECURITY_ATTRIBUTES* arg_4, uint arg_5, uint arg_6, void* arg_7);
	/// <summary>
	/// Returns null when the character is absent.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern byte* _mbsrchr(byte* arg_1, uint arg_2);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int ReadFile(void* arg_1, void* arg_2, uint arg_3, uint* arg_4, _OVERLAPPED* arg_5);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetModuleFileNameExA(void* arg_1, HINSTANCE__* arg_2, sbyte* arg_3, uint arg_4);
	/// <summary>
	/// When the buffer is too small, the result is the size needed, not the length copied.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint GetEnvironmentVariableA(sbyte* arg_1, sbyte* arg_2, uint arg_3);
	/// <summary>
	/// The last argument holds the buffer size on entry and the number of bytes written on return.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int RegQueryValueExA(HKEY__* arg_1, sbyte* arg_2, uint* arg_3, uint* arg_4, byte* arg_5, uint* arg_6);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern int RegOpenKeyA(HKEY__* arg_1, sbyte* arg_2, HKEY__** arg_3);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)][SuppressUnmanagedCodeSecurity]public static extern uint _WinMainCRTStartup();
}
