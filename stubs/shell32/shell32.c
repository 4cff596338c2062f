/* Stand-in for the Windows shell's ShellExecuteEx (shell32.dll), mapped by a Mono dllmap: the
   "properties" verb writes the file's properties out (to the file SHELL_PROPERTIES_OUT names,
   else to standard output); nothing else of the shell is rebuilt. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

typedef struct {
    int cbSize;
    unsigned int fMask;
    void *hwnd;
    const char *lpVerb;
    const char *lpFile;
    const char *lpParameters;
    const char *lpDirectory;
    int nShow;
    void *hInstApp;
    void *lpIDList;
    const char *lpClass;
    void *hkeyClass;
    unsigned int dwHotKey;
    void *hIcon;
    void *hProcess;
} SHELLEXECUTEINFO;

int ShellExecuteEx(SHELLEXECUTEINFO *info)
{
    struct stat st;
    char modified[64];
    const char *name;
    FILE *out;

    if (info == NULL || info->lpVerb == NULL || info->lpFile == NULL || strcmp(info->lpVerb, "properties") != 0)
        return 0;
    if (stat(info->lpFile, &st) != 0)
        return 0;
    strftime(modified, sizeof modified, "%Y-%m-%d %H:%M:%S", localtime(&st.st_mtime));
    name = getenv("SHELL_PROPERTIES_OUT");
    out = name != NULL ? fopen(name, "w") : stdout;
    if (out == NULL)
        return 0;
    fprintf(out, "Properties of %s\nType: %s\nSize: %lld bytes\nModified: %s\n", info->lpFile,
            S_ISDIR(st.st_mode) ? "folder" : "file", (long long)st.st_size, modified);
    if (out != stdout)
        fclose(out);
    else
        fflush(stdout);
    return 1;
}
