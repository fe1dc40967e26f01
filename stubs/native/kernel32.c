/*
 * Stand-in for the Win32 loader (kernel32) on Linux, for UsbCDC.UsbCommunication.
 * LoadLibrary("X.dll") (UTF-16 name, as the P/Invoke passes it) opens libX.so from this
 * library's own folder; GetProcAddress and FreeLibrary map to dlsym and dlclose.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>
#include <stdio.h>
#include <stdlib.h>

static void own_folder(char *dir, size_t size)
{
    Dl_info info;
    dir[0] = '\0';
    if (dladdr((void *)own_folder, &info) && info.dli_fname) {
        strncpy(dir, info.dli_fname, size - 1);
        dir[size - 1] = '\0';
        char *slash = strrchr(dir, '/');
        if (slash) slash[1] = '\0'; else dir[0] = '\0';
    }
}

static void *load_ascii(const char *name)
{
    char dir[4096], base[512], path[4608];
    size_t n = strlen(name);
    const char *file = strrchr(name, '\\');
    if (!file) file = strrchr(name, '/');
    file = file ? file + 1 : name;
    n = strlen(file);
    if (n >= sizeof(base)) return NULL;
    strcpy(base, file);
    if (n > 4 && strcasecmp(base + n - 4, ".dll") == 0) base[n - 4] = '\0';
    own_folder(dir, sizeof(dir));
    snprintf(path, sizeof(path), "%slib%s.so", dir, base);
    return dlopen(path, RTLD_NOW | RTLD_LOCAL);
}

void *LoadLibraryW(const uint16_t *name)
{
    char ascii[512];
    size_t i = 0;
    if (!name) return NULL;
    for (; name[i] && i < sizeof(ascii) - 1; i++) ascii[i] = (char)(name[i] & 0x7f);
    ascii[i] = '\0';
    return load_ascii(ascii);
}

void *LoadLibrary(const uint16_t *name)
{
    return LoadLibraryW(name);
}

void *GetProcAddress(void *module, const char *procName)
{
    if (!module || !procName) return NULL;
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    if (!module) return 0;
    return dlclose(module) == 0;
}
