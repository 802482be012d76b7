/* Stand-in for Windows' shell32.dll, built by gcc into libshell32.so, which Mono loads for
   [DllImport("shell32.dll")]. SHGetSpecialFolderPath gives each CSIDL folder a place under $HOME. */
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

static const char *folder_of(int csidl)
{
    switch (csidl) {
    case 0x0000: return "Desktop";                      /* desktop */
    case 0x0002: return ".local/share/applications";    /* programs */
    case 0x0005: return "Documents";                    /* personal */
    case 0x0007: return ".config/autostart";            /* startup */
    case 0x000B: return ".local/share/applications";    /* start menu */
    case 0x0010: return "Desktop";                      /* desktop directory */
    case 0x001A: return ".config";                      /* application data */
    default: return NULL;
    }
}

/* Creates path and its parents, as mkdir -p does. */
static void create(char *path)
{
    for (char *p = path + 1; *p; p++) {
        if (*p == '/') {
            *p = '\0';
            mkdir(path, 0755);
            *p = '/';
        }
    }
    mkdir(path, 0755);
}

/* Writes the folder of csidl into path (MAX_PATH, 260 bytes) and creates it when fCreate is set.
   Returns 0 for an id it doesn't know. */
int SHGetSpecialFolderPath(void *hwndOwner, char *path, int csidl, int fCreate)
{
    const char *folder = folder_of(csidl);
    const char *home = getenv("HOME");
    if (folder == NULL || home == NULL || snprintf(path, 260, "%s/%s", home, folder) >= 260) {
        return 0;
    }
    if (fCreate) {
        create(path);
    }
    return 1;
}
