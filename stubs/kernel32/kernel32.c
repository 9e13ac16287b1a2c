/* Stand-in for the four kernel32.dll functions that the DorlaRix plug-in calls to share a named
   memory block with another program: CreateFileMapping, MapViewOfFile, UnmapViewOfFile and
   CloseHandle, done over POSIX named shared memory (the block "name" is /dev/shm/name). Bound to
   the plug-in by the dllmap in SDRSharp.DorlaRix.dll.config. */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

#define SLOTS 16

/* A handle is its slot's index plus one. */
static struct
{
    int used;
    int fd;
    char name[256];
    void *view;
    size_t size;
} slots[SLOTS];

void *CreateFileMapping(void *file, uint32_t attributes, uint32_t protect, int32_t sizeHigh, int32_t sizeLow, const char *name)
{
    for (int i = 0; i < SLOTS; i++)
    {
        if (slots[i].used)
            continue;
        snprintf(slots[i].name, sizeof slots[i].name, "/%s", name);
        int fd = shm_open(slots[i].name, O_CREAT | O_RDWR, 0666);
        if (fd < 0)
            return NULL;
        struct stat st;
        off_t size = ((off_t)(uint32_t)sizeHigh << 32) | (uint32_t)sizeLow;
        if (fstat(fd, &st) != 0 || (st.st_size < size && ftruncate(fd, size) != 0))
        {
            close(fd);
            return NULL;
        }
        slots[i].used = 1;
        slots[i].fd = fd;
        return (void *)(intptr_t)(i + 1);
    }
    return NULL;
}

/* The view always maps the whole block. */
void *MapViewOfFile(void *mapping, uint32_t access, uint32_t offsetHigh, uint32_t offsetLow, uint32_t bytes)
{
    intptr_t i = (intptr_t)mapping - 1;
    struct stat st;
    if (i < 0 || i >= SLOTS || !slots[i].used || fstat(slots[i].fd, &st) != 0)
        return NULL;
    void *view = mmap(NULL, st.st_size, PROT_READ | PROT_WRITE, MAP_SHARED, slots[i].fd, 0);
    if (view == MAP_FAILED)
        return NULL;
    slots[i].view = view;
    slots[i].size = st.st_size;
    return view;
}

int UnmapViewOfFile(void *view)
{
    for (int i = 0; i < SLOTS; i++)
    {
        if (slots[i].used && slots[i].view == view && view != NULL)
        {
            munmap(view, slots[i].size);
            slots[i].view = NULL;
            return 1;
        }
    }
    return 0;
}

/* Closing the handle releases the block's name, as the last handle does on Windows. */
int CloseHandle(void *handle)
{
    intptr_t i = (intptr_t)handle - 1;
    if (i < 0 || i >= SLOTS || !slots[i].used)
        return 0;
    close(slots[i].fd);
    shm_unlink(slots[i].name);
    slots[i].used = 0;
    return 1;
}
