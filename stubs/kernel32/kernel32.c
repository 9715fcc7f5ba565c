/*
 * Stand-in for kernel32's GetPrivateProfileString, which Mono on Linux does not have.
 * Ini.ReadValue calls it; it is built as libkernel32.so and put beside the program.
 * Only the call that the program makes is here: one key of one section, looked up by
 * Windows ini rules (names without case, spaces around names and values trimmed, a value
 * in matching quotes unquoted, ';' lines are comments, the first match wins, '\' in the
 * file path is a separator). The value (or the default) is copied into the buffer,
 * cut to size - 1 characters; the return value is the number of characters copied.
 */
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

static int copy_out(const char *value, char *ret, int size)
{
    int n = (int)strlen(value);
    if (size <= 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(ret, value, n);
    ret[n] = '\0';
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char name[4096], line[32768], want_section[1024], want_key[1024];
    char *p, *s, *eq;
    int in_section = 0;
    size_t i;
    FILE *f;

    if (def == NULL) def = "";
    if (section == NULL || key == NULL || path == NULL) return copy_out(def, ret, size);
    snprintf(name, sizeof name, "%s", path);
    for (p = name; *p; p++) if (*p == '\\') *p = '/';
    snprintf(want_section, sizeof want_section, "%s", section);
    snprintf(want_key, sizeof want_key, "%s", key);

    f = fopen(name, "r");
    if (f == NULL) return copy_out(def, ret, size);
    while (fgets(line, sizeof line, f) != NULL) {
        s = line;
        if (strncmp(s, "\xEF\xBB\xBF", 3) == 0) s += 3;
        s = trim(s);
        if (*s == ';' || *s == '\0') continue;
        if (*s == '[') {
            p = strchr(s, ']');
            if (p != NULL) *p = '\0';
            in_section = strcasecmp(trim(s + 1), trim(want_section)) == 0;
            continue;
        }
        if (!in_section || (eq = strchr(s, '=')) == NULL) continue;
        *eq = '\0';
        if (strcasecmp(trim(s), trim(want_key)) != 0) continue;
        s = trim(eq + 1);
        i = strlen(s);
        if (i >= 2 && (s[0] == '"' || s[0] == '\'') && s[i - 1] == s[0]) {
            s[i - 1] = '\0';
            s++;
        }
        fclose(f);
        return copy_out(s, ret, size);
    }
    fclose(f);
    return copy_out(def, ret, size);
}
