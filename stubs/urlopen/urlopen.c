/* Stand-in for the desktop's URL launching under Mono, preloaded with LD_PRELOAD: Debian's Mono 6.8
 * finds xdg-open for a shell-executed URL but never runs it. This lets the runtime take the URL as a
 * program (access and stat succeed) and, when it executes it, runs xdg-open with the URL instead. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

/* The URL inside a path such as "/cwd/https://host/page", or NULL */
static const char *url_in(const char *path)
{
    const char *separator = path ? strstr(path, "://") : NULL;
    const char *start = separator;
    if (separator == NULL)
        return NULL;
    while (start > path && isalpha((unsigned char)start[-1]))
        start--;
    return start < separator ? start : NULL;
}

int access(const char *path, int mode)
{
    int (*real_access)(const char *, int) = (int (*)(const char *, int))dlsym(RTLD_NEXT, "access");
    return url_in(path) ? 0 : real_access(path, mode);
}

/* A URL stats as an executable file */
int stat(const char *path, struct stat *buf)
{
    int (*real_stat)(const char *, struct stat *) = (int (*)(const char *, struct stat *))dlsym(RTLD_NEXT, "stat");
    if (url_in(path) == NULL)
        return real_stat(path, buf);
    memset(buf, 0, sizeof *buf);
    buf->st_mode = S_IFREG | 0755;
    return 0;
}

int execve(const char *path, char *const argv[], char *const envp[])
{
    int (*real_execve)(const char *, char *const[], char *const[]) = (int (*)(const char *, char *const[], char *const[]))dlsym(RTLD_NEXT, "execve");
    const char *url = url_in(path);
    if (url != NULL)
    {
        char *const open_argv[] = { "xdg-open", (char *)url, NULL };
        return execvpe("xdg-open", open_argv, envp);
    }
    return real_execve(path, argv, envp);
}
