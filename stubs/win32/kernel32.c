/* Stand-in for the one kernel32 function the plug-in calls: GetPrivateProfileString reads a value from an
 * INI file (an SDF is one). Sections and keys match case-insensitively, '\' in the path is read as '/',
 * the value is trimmed, and the return value is the number of characters copied. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

static int copy_out(const char *value, char *out, int size)
{
    int n;
    if (size <= 0) return 0;
    n = (int)strlen(value);
    if (n > size - 1) n = size - 1;
    memcpy(out, value, n);
    out[n] = '\0';
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *out, int size, const char *file)
{
    char path[4096], line[4096], *p, *eq;
    int in_section = 0;
    FILE *f;

    snprintf(path, sizeof path, "%s", file ? file : "");
    for (p = path; *p; p++) if (*p == '\\') *p = '/';
    f = fopen(path, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            p = trim(line);
            if (*p == '[') {
                char *close = strchr(p, ']');
                if (close) *close = '\0';
                in_section = strcasecmp(trim(p + 1), section) == 0;
            } else if (in_section && (eq = strchr(p, '=')) != NULL) {
                *eq = '\0';
                if (strcasecmp(trim(p), key) == 0) {
                    fclose(f);
                    return copy_out(trim(eq + 1), out, size);
                }
            }
        }
        fclose(f);
    }
    return copy_out(def ? def : "", out, size);
}
