/* Stand-in for Windows' kernel32.dll: the INI-file calls (WritePrivateProfileString,
 * GetPrivateProfileString), reading and writing "[section]" / "key=value" files. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINES 4096
#define LINE_LEN 1024

/* Windows paths: backslashes become slashes. */
static const char *unix_path(const char *path)
{
    static char buf[4096];
    int i;
    for (i = 0; path[i] && i < (int)sizeof buf - 1; i++) buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[i] = 0;
    return buf;
}

static int read_lines(const char *path, char lines[][LINE_LEN])
{
    FILE *f = fopen(path, "r");
    int n = 0;
    if (!f) return 0;
    while (n < MAX_LINES && fgets(lines[n], LINE_LEN, f)) {
        lines[n][strcspn(lines[n], "\r\n")] = 0;
        n++;
    }
    fclose(f);
    return n;
}

static int is_section(const char *line, const char *section)
{
    size_t len = strlen(section);
    return line[0] == '[' && strncasecmp(line + 1, section, len) == 0 && line[len + 1] == ']';
}

static int is_key(const char *line, const char *key)
{
    size_t len = strlen(key);
    return strncasecmp(line, key, len) == 0 && line[len] == '=';
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    static char lines[MAX_LINES][LINE_LEN];
    int n, i, sec = -1, at = -1, end;
    FILE *f;
    if (!section || !path) return 0;
    path = unix_path(path);
    n = read_lines(path, lines);
    for (i = 0; i < n; i++) if (is_section(lines[i], section)) { sec = i; break; }
    end = n;
    if (sec >= 0) {
        for (i = sec + 1; i < n && lines[i][0] != '['; i++)
            if (key && is_key(lines[i], key)) at = i;
        end = i;
    }
    f = fopen(path, "w");
    if (!f) return 0;
    for (i = 0; i < n; i++) {
        if (sec >= 0 && !key && i >= sec && i < end) continue;          /* delete the section */
        if (i == at) { if (val) fprintf(f, "%s=%s\n", key, val); continue; }
        fprintf(f, "%s\n", lines[i]);
        if (sec >= 0 && at < 0 && key && val && i == end - 1) fprintf(f, "%s=%s\n", key, val);
    }
    if (sec < 0 && key && val) fprintf(f, "[%s]\n%s=%s\n", section, key, val);
    fclose(f);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    static char lines[MAX_LINES][LINE_LEN];
    int n, i, in = 0;
    const char *found = def ? def : "";
    if (size <= 0 || !path) return 0;
    n = read_lines(unix_path(path), lines);
    for (i = 0; i < n && section && key; i++) {
        if (lines[i][0] == '[') in = is_section(lines[i], section);
        else if (in && is_key(lines[i], key)) { found = lines[i] + strlen(key) + 1; break; }
    }
    strncpy(ret, found, size - 1);
    ret[size - 1] = 0;
    return (int)strlen(ret);
}

/* English (United States): no other language's resources are here. */
int GetUserDefaultUILanguage(void)
{
    return 0x0409;
}

/* No Windows module can be loaded here: callers take their fallback. */
void *LoadLibrary(const void *file)
{
    return 0;
}

int FreeLibrary(void *module)
{
    return module != 0;
}
