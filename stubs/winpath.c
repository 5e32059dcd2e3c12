/*
 * Stand-in for drive C: and Windows paths: a preload library for Mono, used with MONO_IOMAP=all.
 * Mono then splits paths at a backslash in Path and FileStream, but the C library calls behind
 * Directory.Exists, File.Exists, Directory.CreateDirectory and FileVersionInfo still get the
 * backslashes. Each call wrapped here turns every '\' in its path into '/', so
 * "C:\Program Files\..." is the folder "C:/Program Files/..." under the working directory, and
 * "backup\..." is "backup/..." there.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>

static const char *to_slashes(const char *path, char *buffer)
{
    if (path == NULL || strchr(path, '\\') == NULL || strlen(path) >= PATH_MAX)
    {
        return path;
    }
    for (int i = 0; ; i++)
    {
        buffer[i] = path[i] == '\\' ? '/' : path[i];
        if (path[i] == '\0')
        {
            return buffer;
        }
    }
}

#define WRAP_PATH_CALL(type, name, params, args) \
    type name params \
    { \
        static type (*real) params; \
        char buffer[PATH_MAX]; \
        if (real == NULL) \
        { \
            real = (type (*) params)dlsym(RTLD_NEXT, #name); \
        } \
        path = to_slashes(path, buffer); \
        return real args; \
    }

WRAP_PATH_CALL(int, stat, (const char *path, struct stat *st), (path, st))
WRAP_PATH_CALL(int, lstat, (const char *path, struct stat *st), (path, st))
WRAP_PATH_CALL(int, stat64, (const char *path, struct stat64 *st), (path, st))
WRAP_PATH_CALL(int, lstat64, (const char *path, struct stat64 *st), (path, st))

/* Mono makes the missing parents of a new folder only at '/', so the ones between backslashes
 * are made here first, as Directory.CreateDirectory does on Windows. */
int mkdir(const char *path, mode_t mode)
{
    static int (*real)(const char *, mode_t);
    char buffer[PATH_MAX];
    const char *target = to_slashes(path, buffer);
    if (real == NULL)
    {
        real = (int (*)(const char *, mode_t))dlsym(RTLD_NEXT, "mkdir");
    }
    if (target == buffer)
    {
        for (char *slash = strchr(buffer + 1, '/'); slash != NULL; slash = strchr(slash + 1, '/'))
        {
            *slash = '\0';
            real(buffer, mode);
            *slash = '/';
        }
    }
    return real(target, mode);
}

#define WRAP_OPEN(name) \
    int name(const char *path, int flags, ...) \
    { \
        static int (*real)(const char *, int, ...); \
        char buffer[PATH_MAX]; \
        mode_t mode = 0; \
        if (flags & (O_CREAT | O_TMPFILE)) \
        { \
            va_list modes; \
            va_start(modes, flags); \
            mode = va_arg(modes, mode_t); \
            va_end(modes); \
        } \
        if (real == NULL) \
        { \
            real = (int (*)(const char *, int, ...))dlsym(RTLD_NEXT, #name); \
        } \
        return real(to_slashes(path, buffer), flags, mode); \
    }

WRAP_OPEN(open)
WRAP_OPEN(open64)
