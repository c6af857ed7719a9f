/* Stand-in for the kernel32 and msvcrt functions that SAMA calls, over Linux (not Windows).
   Handles are file descriptors, views are mapped below 4 GB, and the last error is errno.
   malloc, free and memcmp come from the C library. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

static unsigned last_error;
static DIR *snapshots[1024];
static struct { void *address; size_t size; } views[16];

static long failed(unsigned error) { last_error = error; return 0; }

unsigned GetLastError(void) { return last_error; }

void *CreateFileA(const char *name, unsigned access, unsigned share, void *security, unsigned disposition, unsigned flags, void *template)
{
	long fd = open(name, O_RDONLY);
	if (fd < 0) { last_error = errno; return (void *)0xFFFFFFFFUL; }
	return (void *)fd;
}

unsigned GetFileSize(void *file, unsigned *high)
{
	struct stat st;
	if (fstat((long)file, &st)) { last_error = errno; return 0xFFFFFFFF; }
	return st.st_size;
}

void *CreateFileMappingA(void *file, void *security, unsigned protect, unsigned high, unsigned low, const char *name)
{
	int fd = dup((long)file);
	return (void *)(fd < 0 ? failed(errno) : fd);
}

void *MapViewOfFile(void *mapping, unsigned access, unsigned high, unsigned low, unsigned size)
{
	struct stat st;
	void *view = MAP_FAILED;
	if (fstat((long)mapping, &st)) return (void *)failed(errno);
	for (long at = 0x10000000; view == MAP_FAILED && at < 0x80000000; at += 0x10000000)
		view = mmap((void *)at, st.st_size, PROT_READ, MAP_PRIVATE | MAP_FIXED_NOREPLACE, (long)mapping, 0);
	if (view == MAP_FAILED) return (void *)failed(errno);
	for (int i = 0; i < 16; i++)
		if (!views[i].address) { views[i].address = view; views[i].size = st.st_size; break; }
	return view;
}

int UnmapViewOfFile(void *view)
{
	for (int i = 0; i < 16; i++)
		if (views[i].address == view) { views[i].address = 0; return !munmap(view, views[i].size) || failed(errno); }
	return failed(487); /* ERROR_INVALID_ADDRESS */
}

int CloseHandle(void *handle)
{
	long fd = (long)handle;
	if (fd >= 0 && fd < 1024 && snapshots[fd]) { closedir(snapshots[fd]); snapshots[fd] = 0; return 1; }
	return !close(fd) || failed(errno);
}

void *CreateToolhelp32Snapshot(unsigned flags, unsigned processId)
{
	DIR *dir = opendir("/proc");
	if (!dir) { last_error = errno; return (void *)0xFFFFFFFFUL; }
	snapshots[dirfd(dir)] = dir;
	return (void *)(long)dirfd(dir);
}

/* entry is a 32-bit PROCESSENTRY32: +0 dwSize, +8 process id, +36 szExeFile[260]. */
int Process32Next(void *snapshot, unsigned char *entry)
{
	struct dirent *file;
	char path[300];
	FILE *comm;
	while ((file = readdir(snapshots[(long)snapshot])))
		if (isdigit(file->d_name[0]) && sprintf(path, "/proc/%s/comm", file->d_name) && (comm = fopen(path, "r"))) {
			fscanf(comm, "%259[^\n]", entry + 36);
			fclose(comm);
			*(unsigned *)(entry + 8) = atoi(file->d_name);
			return 1;
		}
	return failed(18); /* ERROR_NO_MORE_FILES */
}

int Process32First(void *snapshot, unsigned char *entry)
{
	if (*(unsigned *)entry != 296) return failed(24); /* ERROR_BAD_LENGTH */
	rewinddir(snapshots[(long)snapshot]);
	return Process32Next(snapshot, entry);
}

void *OpenProcess(unsigned access, int inherit, unsigned processId)
{
	char path[32];
	int fd;
	sprintf(path, "/proc/%u/mem", processId);
	fd = open(path, O_RDONLY);
	return (void *)(fd < 0 ? failed(errno) : fd);
}

int ReadProcessMemory(void *process, void *address, void *buffer, unsigned size, unsigned *read)
{
	ssize_t done = pread((long)process, buffer, size, (long)address);
	if (read) *read = done < 0 ? 0 : done;
	if (done < 0) return failed(errno);
	return done == size || failed(299); /* ERROR_PARTIAL_COPY */
}

int _mbsicmp(const char *a, const char *b) { return strcasecmp(a, b); }
