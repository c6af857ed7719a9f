/* Stand-in for the running game (gta_sa.exe, version 1.0), not the game: it loads the save file
   named on its command line into its memory at the game's addresses, lets other processes read
   that memory, prints "ready" and waits until it is ended. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/prctl.h>
#include <unistd.h>

static char save[1 << 20];
static long size, tags[29];

/* Copies block's data from skip bytes after its tag, up to the next tag and at most most bytes. */
static void put(int block, long skip, unsigned long address, long most)
{
	long from = tags[block] + 5 + skip, count = tags[block + 1] - from;
	if (count > most) count = most;
	if (count > 0) memcpy((void *)address, save + from, count);
}

int main(int argc, char **argv)
{
	FILE *file = argc > 1 ? fopen(argv[1], "rb") : 0;
	int found = 0;
	if (!file) { fprintf(stderr, "usage: gta_sa.exe SAVEFILE\n"); return 1; }
	size = fread(save, 1, sizeof save, file);
	for (long i = 0; i + 5 <= size && found < 28; i++)
		if (!memcmp(save + i, "BLOCK", 5)) tags[found++] = i;
	while (found < 29) tags[found++] = size;
	if (mmap((void *)0x970000, 0x2C0000, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED, -1, 0) == MAP_FAILED) { perror("mmap"); return 1; }
	put(1, 4, 0xA49960, *(unsigned *)(save + tags[1] + 5));
	put(16, 0, 0xB79380, 328);
	put(16, 328, 0xB79000, 892);
	put(15, 0, 0xB7CD98, 400);
	put(12, 0, 0xC27AD0, 16000);
	put(6, 0, 0x9788C0, 19840);
	put(9, 0, 0xBA86F0, 7000);
	prctl(PR_SET_PTRACER, PR_SET_PTRACER_ANY);
	puts("ready");
	fflush(stdout);
	pause();
}
