using System.Windows.Forms;
using System.Threading;


unsafe partial class Module {
	/// <summary>
	/// Opens the game process for reading. Returns -1 when there is no process id and -2 when the
	/// process cannot be opened. Otherwise it returns 1 when ip returns 0, and 0 in every other
	/// case.
	/// </summary>
	public static unsafe int gy(LoadedGameMemorySource* source) {
		ha(source);
		uint handle;
		void* process;
		// Ids and handles sit in 32-bit slots of the source, so this layout only holds in a 32-bit
		// process.
		uint processId = (uint)(*(int*)((byte*)source + 4u));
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
		handle = (uint)(*(int*)((byte*)source + 8u));
		// Both null and -1 count as failure. The error code was already kept at offset 24.
		if(handle==0u||handle==0xFFFFFFFF) {
			return -2;
		}
		if(ip((ScriptHeader*)((byte*)source + 28u), handle)==0) {
			return 1;
		}else {
			return 0;
		}
	}

	public static unsafe uint hd(LoadedGameMemorySource* source) {
		return (uint)(*(int*)((byte*)source + 12u));
	}

	/// <summary>
	/// Frees the buffer and clears its count. hg, ho and hq free without touching the source.
	/// </summary>
	public static unsafe void he(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
			*(int*)((byte*)source + 12u) = 0;
		}
	}

	public static unsafe void hg(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
		}
	}

	public static unsafe uint hi(LoadedGameMemorySource* source) {
		return (uint)(*(int*)((byte*)source + 16u));
	}

	public static unsafe void hj(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
			*(int*)((byte*)source + 16u) = 0;
		}
	}

	public static unsafe uint hl(LoadedGameMemorySource* source) {
		return (uint)(*(int*)((byte*)source + 20u));
	}

	public static unsafe void hm(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
			*(int*)((byte*)source + 20u) = 0;
		}
	}

	public static unsafe void ho(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
		}
	}

	public static unsafe void hq(LoadedGameMemorySource* source, void* buffer) {
		if(buffer!=null) {
			free(buffer);
		}
	}

	public static unsafe int WinMain(HINSTANCE__* hInstance, HINSTANCE__* hPrevInstance, sbyte* lpCmdLine, int nCmdShow) {
		// Windows Forms needs a single-threaded apartment, so this must be set before any form is
		// created.
		Thread.CurrentThread.ApartmentState = ApartmentState.STA;
		Application.Run(new sama.SAMAMainForm());
		return 0;
	}

	/// <summary>
	/// Maps the save file read-only. Returns -1 to -4 for a failed open, size, mapping or view
	/// step, with the error code kept at offset 24.
	/// </summary>
	public static unsafe int ht(SavefileMemorySource* source, sbyte* fileName) {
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
		il(source);
		if(ip((ScriptHeader*)((byte*)source + 28u))==0) {
			return 1;
		}else {
			return 0;
		}
	}

	public static unsafe uint hw(SavefileMemorySource* source) {
		return (uint)(*(int*)((byte*)source + 12u));
	}

	/// <summary>
	/// Nothing is allocated for save file blocks, so release only clears the field.
	/// </summary>
	public static unsafe void hx(SavefileMemorySource* source, void* buffer) {
		*(int*)((byte*)source + 12u) = 0;
	}

	/// <summary>
	/// Error 1 means there is no view. Error 2 means the stored offset is -1 (block not found) or
	/// the block runs past the file size.
	/// </summary>
	public static unsafe void* hy(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		baseAddress = (uint)(*(int*)((byte*)source + 4u));
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = (uint)(*(int*)((byte*)source + 100u));
		// For example, an offset of 200 needs a file of at least 1425 bytes, and the result is
		// base + 205.
		if(offset!=0xFFFFFFFF&&offset+1225u<=(uint)(*(int*)((byte*)source + 8u))) {
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	/// <summary>
	/// Left empty because hy returns a pointer into the mapped view, which must not be freed.
	/// </summary>
	public static unsafe void hz(SavefileMemorySource* source, void* buffer) {
	}

	public static unsafe uint ib(SavefileMemorySource* source) {
		return (uint)(*(int*)((byte*)source + 16u));
	}

	public static unsafe void ic(SavefileMemorySource* source, void* buffer) {
		*(int*)((byte*)source + 16u) = 0;
	}

	public static unsafe uint ie(SavefileMemorySource* source) {
		return (uint)(*(int*)((byte*)source + 20u));
	}

	public static unsafe void ig(SavefileMemorySource* source, void* buffer) {
		*(int*)((byte*)source + 20u) = 0;
	}

	/// <summary>
	/// Same rule as hy, using the offset at 60 and a block of 19845 bytes.
	/// </summary>
	public static unsafe void* ih(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		baseAddress = (uint)(*(int*)((byte*)source + 4u));
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = (uint)(*(int*)((byte*)source + 60u));
		if(offset!=0xFFFFFFFF&&offset+19845u<=(uint)(*(int*)((byte*)source + 8u))) {
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe void ii(SavefileMemorySource* source, void* buffer) {
	}

	/// <summary>
	/// Same rule as hy, using the offset at 72 and a block of 7005 bytes.
	/// </summary>
	public static unsafe void* ij(SavefileMemorySource* source) {
		uint offset;
		uint baseAddress;
		baseAddress = (uint)(*(int*)((byte*)source + 4u));
		if(baseAddress==0u) {
			*(int*)((byte*)source + 24u) = 1;
			return null;
		}
		offset = (uint)(*(int*)((byte*)source + 72u));
		if(offset!=0xFFFFFFFF&&offset+7005u<=(uint)(*(int*)((byte*)source + 8u))) {
			return (void*)(offset+baseAddress+5u);
		}
		*(int*)((byte*)source + 24u) = 2;
		return null;
	}

	public static unsafe void ik(SavefileMemorySource* source, void* buffer) {
	}

	public static unsafe void io(ScriptHeader* header) {
	}

	/// <summary>
	/// Returns the header's own bytes, not a copy.
	/// </summary>
	public static unsafe byte* ir(ScriptHeader* header) {
		return (byte*)header;
	}
}
