using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;


unsafe partial class Module {
	/// <summary>
	/// Opens the game process for reading. Returns -1 when there is no process id and -2 when the
	/// process cannot be opened. Otherwise it returns 1 when CheckScriptHeader returns 0, and 0 in
	/// every other case.
	/// </summary>
	public static unsafe int Open(LoadedGameMemorySource* source) {
		FindProcess(source);
		uint handle;
		void* process;
		// Ids and handles sit in 32-bit slots of the source, so this layout only holds in a 32-bit
		// process.
		uint processId = *(uint*)((byte*)source + 4u);
		if(processId==0u) {
			return -1;
		}
		// 1040 is 0x410, which grants query-information and VM-read access and nothing that allows
		// writing.
		process = OpenProcess(1040u, 0, processId);
		*(int*)((byte*)source + 8u) = (int)process;
		if(process==null||(int)process==-1) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
		}
		handle = *(uint*)((byte*)source + 8u);
		// Both null and -1 count as failure. The error code was already kept at offset 24.
		if(handle==0u||handle==0xFFFFFFFF) {
			return -2;
		}
		if(CheckScriptHeader((ScriptHeader*)((byte*)source + 28u), handle)==0) {
			return 1;
		}else {
			return 0;
		}
	}

	public static unsafe void Close(LoadedGameMemorySource* source) {
		CloseHandle((void*)(*(int*)((byte*)source + 8u)));
	}

	/// <summary>
	/// Stores the id of the process whose exe file is gta_sa.exe at offset 4, or 0 when there is none.
	/// </summary>
	public static unsafe void FindProcess(LoadedGameMemorySource* source) {
		tagPROCESSENTRY32 entry;
		void* snapshot;
		*(int*)((byte*)source + 4u) = 0;
		// 2 is TH32CS_SNAPPROCESS. The entry's size field is its first dword.
		snapshot = CreateToolhelp32Snapshot(2u, 0u);
		*(int*)&entry = sizeof(tagPROCESSENTRY32);
		fixed(byte* exeName = Encoding.ASCII.GetBytes("gta_sa.exe\0")) {
			for(int more = Process32First(snapshot, &entry); more!=0; more = Process32Next(snapshot, &entry)) {
				if(_mbsicmp((byte*)&entry + 36u, exeName)==0) {
					*(int*)((byte*)source + 4u) = *(int*)((byte*)&entry + 8u);
					break;
				}
			}
		}
		CloseHandle(snapshot);
	}

	/// <summary>
	/// Reads the global variable space, whose size is the script header's jump target. The count at
	/// offset 12 is the number of bytes actually read; GetPlayerInfo and GetCarGenerators do the
	/// same with offsets 16 and 20.
	/// </summary>
	public static unsafe void* GetScriptVariables(LoadedGameMemorySource* source) {
		uint size = *(uint*)((byte*)source + 31u);
		void* buffer = malloc(size);
		uint read = 0u;
		ReadProcessMemory((void*)(*(int*)((byte*)source + 8u)), (void*)0xA49960u, buffer, size, &read);
		*(int*)((byte*)source + 12u) = (int)read;
		if(read==0u) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			free(buffer);
			return null;
		}
		return buffer;
	}

	public static unsafe uint GetScriptVariablesSize(LoadedGameMemorySource* source) {
		return *(uint*)((byte*)source + 12u);
	}

	/// <summary>
	/// Frees the buffer and clears its count. ReleaseStats, ReleasePickups and ReleaseRadarBlips
	/// free without touching the source.
	/// </summary>
	public static unsafe void ReleaseScriptVariables(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
			*(int*)((byte*)source + 12u) = 0;
		}
	}

	/// <summary>
	/// Reads the 82 float stats and then the 223 int stats into one buffer, in the save's order.
	/// </summary>
	public static unsafe void* GetStats(LoadedGameMemorySource* source) {
		void* process = (void*)(*(int*)((byte*)source + 8u));
		byte* buffer = (byte*)malloc(1220u);
		if(ReadProcessMemory(process, (void*)0xB79380u, buffer, 328u, null)==0||ReadProcessMemory(process, (void*)0xB79000u, buffer + 328, 892u, null)==0) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			free(buffer);
			return null;
		}
		return buffer;
	}

	public static unsafe void ReleaseStats(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
		}
	}

	public static unsafe void* GetPlayerInfo(LoadedGameMemorySource* source) {
		void* buffer = malloc(400u);
		uint read = 0u;
		ReadProcessMemory((void*)(*(int*)((byte*)source + 8u)), (void*)0xB7CD98u, buffer, 400u, &read);
		*(int*)((byte*)source + 16u) = (int)read;
		if(read==0u) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			free(buffer);
			return null;
		}
		return buffer;
	}

	public static unsafe uint GetPlayerInfoSize(LoadedGameMemorySource* source) {
		return *(uint*)((byte*)source + 16u);
	}

	public static unsafe void ReleasePlayerInfo(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
			*(int*)((byte*)source + 16u) = 0;
		}
	}

	public static unsafe void* GetCarGenerators(LoadedGameMemorySource* source) {
		void* buffer = malloc(16000u);
		uint read = 0u;
		ReadProcessMemory((void*)(*(int*)((byte*)source + 8u)), (void*)0xC27AD0u, buffer, 16000u, &read);
		*(int*)((byte*)source + 20u) = (int)read;
		if(read==0u) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			free(buffer);
			return null;
		}
		return buffer;
	}

	public static unsafe uint GetCarGeneratorsSize(LoadedGameMemorySource* source) {
		return *(uint*)((byte*)source + 20u);
	}

	public static unsafe void ReleaseCarGenerators(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
			*(int*)((byte*)source + 20u) = 0;
		}
	}

	public static unsafe void* GetPickups(LoadedGameMemorySource* source) {
		void* buffer = malloc(19840u);
		if(ReadProcessMemory((void*)(*(int*)((byte*)source + 8u)), (void*)0x9788C0u, buffer, 19840u, null)==0) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			free(buffer);
			return null;
		}
		return buffer;
	}

	public static unsafe void ReleasePickups(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
		}
	}

	public static unsafe void* GetRadarBlips(LoadedGameMemorySource* source) {
		void* buffer = malloc(7000u);
		if(ReadProcessMemory((void*)(*(int*)((byte*)source + 8u)), (void*)0xBA86F0u, buffer, 7000u, null)==0) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			free(buffer);
			return null;
		}
		return buffer;
	}

	public static unsafe void ReleaseRadarBlips(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
		}
	}

	[STAThread]
	public static void Main() {
		WinMain(null, null, null, 10);
	}

	public static unsafe int WinMain(HINSTANCE__* hInstance, HINSTANCE__* hPrevInstance, sbyte* lpCmdLine, int nCmdShow) {
		// Windows Forms needs a single-threaded apartment, so this must be set before any form is
		// created.
		if(Thread.CurrentThread.ApartmentState!=ApartmentState.STA) {
			Thread.CurrentThread.ApartmentState = ApartmentState.STA;
		}
		Application.Run(new sama.SAMAMainForm());
		return 0;
	}

	/// <summary>
	/// Maps the save file read-only. Returns -1 to -4 for a failed open, size, mapping or view
	/// step, with the error code kept at offset 24.
	/// </summary>
	public static unsafe int Open(SavefileMemorySource* source, sbyte* fileName) {
		void* file;
		void* mapping;
		void* view;
		uint size;
		// Opens for read access and shares read, write and delete; 3 opens only an existing file.
		file = CreateFileA(fileName, 0x80000000u, 7u, null, 3u, 0u, null);
		if((byte*)file==(byte*)0xFFFFFFFF) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			return -1;
		}
		size = GetFileSize(file, null);
		*(int*)((byte*)source + 8u) = (int)size;
		if(size==0xFFFFFFFF) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			CloseHandle(file);
			return -2;
		}
		// 0x8000002 is SEC_COMMIT with PAGE_READONLY. Zero sizes map the whole file.
		mapping = CreateFileMappingA(file, null, 0x8000002u, 0u, 0u, null);
		if(mapping==null) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			CloseHandle(file);
			return -3;
		}
		// The file can be closed once the mapping exists, because the mapping holds its own
		// reference. Likewise, the view keeps the mapping alive.
		CloseHandle(file);
		view = MapViewOfFile(mapping, 0x4u, 0u, 0u, 0u);
		*(int*)((byte*)source + 4u) = (int)view;
		if(view==null) {
			*(int*)((byte*)source + 24u) = (int)GetLastError();
			CloseHandle(mapping);
			return -4;
		}
		CloseHandle(mapping);
		FindBlocks(source);
		if(CheckScriptHeader((ScriptHeader*)((byte*)source + 28u))==0) {
			return 1;
		}else {
			return 0;
		}
	}

	public static unsafe void Close(SavefileMemorySource* source) {
		UnmapViewOfFile((void*)(*(int*)((byte*)source + 4u)));
		*(int*)((byte*)source + 4u) = 0;
	}

	/// <summary>
	/// Block 1 holds a dword count and then the global variable space; the count goes to offset 12.
	/// Errors as in GetStats.
	/// </summary>
	public static unsafe void* GetScriptVariables(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		uint size;
		baseAddress = *(uint*)((byte*)source + 4u);
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = *(uint*)((byte*)source + 40u);
		size = *(uint*)((byte*)source + 8u);
		if(offset!=0xFFFFFFFF&&offset+9u<=size&&offset+9u+*(uint*)(offset+baseAddress+5u)<=size) {
			*(int*)((byte*)source + 12u) = *(int*)(offset+baseAddress+5u);
			return (void*)(offset+baseAddress+9u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe uint GetScriptVariablesSize(SavefileMemorySource* source) {
		return *(uint*)((byte*)source + 12u);
	}

	/// <summary>
	/// Nothing is allocated for save file blocks, so release only clears the field.
	/// </summary>
	public static unsafe void ReleaseScriptVariables(SavefileMemorySource* source, void* buffer) {
		*(int*)((byte*)source + 12u) = 0;
	}

	/// <summary>
	/// Error 1 means there is no view. Error 2 means the stored offset is -1 (block not found) or
	/// the block runs past the file size.
	/// </summary>
	public static unsafe void* GetStats(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		baseAddress = *(uint*)((byte*)source + 4u);
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = *(uint*)((byte*)source + 100u);
		// For example, an offset of 200 needs a file of at least 1425 bytes, and the result is
		// base + 205.
		if(offset!=0xFFFFFFFF&&offset+1225u<=*(uint*)((byte*)source + 8u)) {
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	/// <summary>
	/// Left empty because GetStats returns a pointer into the mapped view, which must not be freed.
	/// </summary>
	public static unsafe void ReleaseStats(SavefileMemorySource* source, void* buffer) {
	}

	/// <summary>
	/// Block 15 runs up to the next tag; its length goes to offset 16. Errors as in GetStats.
	/// </summary>
	public static unsafe void* GetPlayerInfo(SavefileMemorySource* source) {
		uint offset;
		uint next;
		uint baseAddress;
		baseAddress = *(uint*)((byte*)source + 4u);
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = *(uint*)((byte*)source + 96u);
		next = *(uint*)((byte*)source + 100u);
		if(offset!=0xFFFFFFFF&&next!=0xFFFFFFFF) {
			*(int*)((byte*)source + 16u) = (int)(next-offset-5u);
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe uint GetPlayerInfoSize(SavefileMemorySource* source) {
		return *(uint*)((byte*)source + 16u);
	}

	public static unsafe void ReleasePlayerInfo(SavefileMemorySource* source, void* buffer) {
		*(int*)((byte*)source + 16u) = 0;
	}

	/// <summary>
	/// Block 12 runs up to the next tag; its length goes to offset 20. Errors as in GetStats.
	/// </summary>
	public static unsafe void* GetCarGenerators(SavefileMemorySource* source) {
		uint offset;
		uint next;
		uint baseAddress;
		baseAddress = *(uint*)((byte*)source + 4u);
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = *(uint*)((byte*)source + 84u);
		next = *(uint*)((byte*)source + 88u);
		if(offset!=0xFFFFFFFF&&next!=0xFFFFFFFF) {
			*(int*)((byte*)source + 20u) = (int)(next-offset-5u);
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe uint GetCarGeneratorsSize(SavefileMemorySource* source) {
		return *(uint*)((byte*)source + 20u);
	}

	public static unsafe void ReleaseCarGenerators(SavefileMemorySource* source, void* buffer) {
		*(int*)((byte*)source + 20u) = 0;
	}

	/// <summary>
	/// Same rule as GetStats, using the offset at 60 and a block of 19845 bytes.
	/// </summary>
	public static unsafe void* GetPickups(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		baseAddress = *(uint*)((byte*)source + 4u);
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = *(uint*)((byte*)source + 60u);
		if(offset!=0xFFFFFFFF&&offset+19845u<=*(uint*)((byte*)source + 8u)) {
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe void ReleasePickups(SavefileMemorySource* source, void* buffer) {
	}

	/// <summary>
	/// Same rule as GetStats, using the offset at 72 and a block of 7005 bytes.
	/// </summary>
	public static unsafe void* GetRadarBlips(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		baseAddress = *(uint*)((byte*)source + 4u);
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = *(uint*)((byte*)source + 72u);
		if(offset!=0xFFFFFFFF&&offset+7005u<=*(uint*)((byte*)source + 8u)) {
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe void ReleaseRadarBlips(SavefileMemorySource* source, void* buffer) {
	}

	/// <summary>
	/// Fills the table at offset 36 with the offsets of the first 28 BLOCK tags (-1 for a tag that
	/// is not found), then copies the script header from the start of block 1's variable space.
	/// </summary>
	public static unsafe void FindBlocks(SavefileMemorySource* source) {
		uint baseAddress = *(uint*)((byte*)source + 4u);
		uint size = *(uint*)((byte*)source + 8u);
		uint* table = (uint*)((byte*)source + 36u);
		uint found = 0u;
		for(uint i = 0u; i<28u; i++) {
			table[i] = 0xFFFFFFFF;
		}
		fixed(byte* tag = Encoding.ASCII.GetBytes("BLOCK")) {
			for(uint offset = 0u; offset+5u<=size&&found<28u; offset++) {
				if(memcmp((void*)(baseAddress+offset), tag, 5u)==0) {
					table[found++] = offset;
				}
			}
		}
		if(table[1]!=0xFFFFFFFF&&table[1]+17u<=size) {
			*(ulong*)((byte*)source + 28u) = *(ulong*)(baseAddress+table[1]+9u);
		}
	}

	public static unsafe void ReleaseScriptHeader(ScriptHeader* header) {
	}

	/// <summary>
	/// A valid header is a jump (02 00), an int32 argument (01) holding the target, then 's'.
	/// </summary>
	public static unsafe int CheckScriptHeader(ScriptHeader* header) {
		byte* bytes = (byte*)header;
		if(bytes[0]==2&&bytes[1]==0&&bytes[2]==1&&bytes[7]==0x73) {
			return 1;
		}
		return 0;
	}

	public static unsafe int CheckScriptHeader(ScriptHeader* header, uint process) {
		ReadProcessMemory((void*)process, (void*)0xA49960u, header, 8u, null);
		return CheckScriptHeader(header);
	}

	/// <summary>
	/// Returns the header's own bytes, not a copy.
	/// </summary>
	public static unsafe byte* GetScriptHeader(ScriptHeader* header) {
		return (byte*)header;
	}
}
