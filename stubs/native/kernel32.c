/* Stand-in for the kernel32.dll functions the launcher calls, so that it runs under Mono on
   Linux: the two profile (INI file) functions that keep Config.ini, and IsDebuggerPresent.
   Built into libkernel32.so by native.targets. Mono passes the CharSet.Unicode strings and
   StringBuilders as UTF-16; the file itself is kept as UTF-8 text. */

#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef uint16_t wchar16;

/* UTF-16 to a new UTF-8 string (NULL for NULL). */
static char *to_utf8(const wchar16 *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* UTF-8 into a UTF-16 buffer of size units, cut to size-1; returns the units written. */
static int from_utf8(const char *s, wchar16 *buf, int size)
{
    int n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n < size - 1) {
        uint32_t c = *p++;
        if (c >= 0xF0 && p[0] && p[1] && p[2]) { c = ((c & 0x07) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0 && p[0] && p[1]) { c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0 && p[0]) { c = ((c & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (n + 2 > size - 1) break;
            c -= 0x10000;
            buf[n++] = 0xD800 + (c >> 10);
            buf[n++] = 0xDC00 + (c & 0x3FF);
        } else {
            buf[n++] = (wchar16)c;
        }
    }
    buf[n] = 0;
    return n;
}

/* The file path with Windows separators turned into '/'. */
static char *unix_path(const wchar16 *path)
{
    char *p = to_utf8(path);
    for (char *c = p; c && *c; c++) if (*c == '\\') *c = '/';
    return p;
}

/* The file's lines, each without its line break; *count gets their number. */
static char **read_lines(const char *path, int *count)
{
    *count = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(len + 1);
    len = (long)fread(text, 1, len, f);
    fclose(f);
    text[len] = 0;

    char **lines = malloc(sizeof(char *) * (len + 1));
    char *start = text;
    if (len >= 3 && memcmp(start, "\xEF\xBB\xBF", 3) == 0) start += 3;
    while (*start) {
        char *end = strchr(start, '\n');
        size_t n = end ? (size_t)(end - start) : strlen(start);
        if (n > 0 && start[n - 1] == '\r') n--;
        lines[*count] = strndup(start, n);
        (*count)++;
        if (!end) break;
        start = end + 1;
    }
    free(text);
    return lines;
}

static int write_lines(const char *path, char **lines, int count)
{
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    for (int i = 0; i < count; i++)
        if (lines[i]) fprintf(f, "%s\r\n", lines[i]);
    fclose(f);
    return 1;
}

static void free_lines(char **lines, int count)
{
    for (int i = 0; i < count; i++) free(lines[i]);
    free(lines);
}

/* s without its leading and trailing white space, as a new string. */
static char *trimmed(const char *s, size_t n)
{
    while (n > 0 && isspace((unsigned char)*s)) { s++; n--; }
    while (n > 0 && isspace((unsigned char)s[n - 1])) n--;
    return strndup(s, n);
}

/* Whether the line is the header of a section, and then whether it is this one. */
static int is_section(const char *line, const char *section, int *match)
{
    char *t = trimmed(line, strlen(line));
    size_t n = strlen(t);
    int header = n >= 2 && t[0] == '[' && t[n - 1] == ']';
    if (header && match) {
        char *name = trimmed(t + 1, n - 2);
        *match = strcasecmp(name, section) == 0;
        free(name);
    }
    free(t);
    return header;
}

/* The value of "key=value" when the line holds that key (a new string), else NULL. */
static char *key_value(const char *line, const char *key)
{
    const char *eq = strchr(line, '=');
    if (!eq) return NULL;
    char *name = trimmed(line, (size_t)(eq - line));
    int same = strcasecmp(name, key) == 0;
    free(name);
    return same ? trimmed(eq + 1, strlen(eq + 1)) : NULL;
}

int GetPrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                             wchar16 *buf, int size, const wchar16 *file)
{
    if (!buf || size <= 0) return 0;

    char *path = unix_path(file), *sec = to_utf8(section), *k = to_utf8(key);
    char *found = NULL;
    int count = 0, inside = 0;
    char **lines = (path && sec && k) ? read_lines(path, &count) : NULL;

    for (int i = 0; i < count && !found; i++) {
        int match = 0;
        if (is_section(lines[i], sec, &match)) inside = match;
        else if (inside) found = key_value(lines[i], k);
    }

    int n;
    if (found) {
        n = from_utf8(found, buf, size);
    } else {
        char *d = def ? to_utf8(def) : strdup("");
        n = from_utf8(d, buf, size);
        free(d);
    }

    free(found);
    if (lines) free_lines(lines, count);
    free(path); free(sec); free(k);
    return n;
}

/* A NULL key removes the whole section, a NULL value removes the key; otherwise the key is set,
   and the file and the section are made as needed. */
long WritePrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *value,
                                const wchar16 *file)
{
    if (!section || !file) return 0;

    char *path = unix_path(file), *sec = to_utf8(section), *k = to_utf8(key), *v = to_utf8(value);
    int count = 0;
    char **old = read_lines(path, &count);
    char **lines = malloc(sizeof(char *) * (count + 2));
    int n = 0, inside = 0, done = 0, gap = -1;
    char *entry = NULL;
    if (k && v) {
        size_t len = strlen(k) + strlen(v) + 2;
        entry = malloc(len);
        snprintf(entry, len, "%s=%s", k, v);
    }

    for (int i = 0; i < count; i++) {
        int match = 0;
        if (is_section(old[i], sec, &match)) {
            if (inside && !done && gap < 0 && entry) { gap = n; lines[n++] = NULL; }
            inside = match;
            if (match && !k) { free(old[i]); continue; }
        } else if (inside) {
            if (!k) { free(old[i]); continue; }
            char *cur = key_value(old[i], k);
            if (cur) {
                free(cur);
                free(old[i]);
                if (entry && !done) { lines[n++] = entry; done = 1; }
                continue;
            }
        }
        lines[n++] = old[i];
    }
    free(old);

    /* The key goes at the end of its section: fill the gap left at the next header. */
    if (entry && !done) {
        if (gap >= 0) {
            lines[gap] = entry;
        } else if (inside) {
            lines[n++] = entry;
        } else {
            size_t hl = strlen(sec) + 3;
            lines[n] = malloc(hl);
            snprintf(lines[n++], hl, "[%s]", sec);
            lines[n++] = entry;
        }
    }

    int ok = write_lines(path, lines, n);
    free_lines(lines, n);
    free(path); free(sec); free(k); free(v);
    return ok;
}

/* Whether a tracer is attached to this process: TracerPid in /proc/self/status. */
int IsDebuggerPresent(void)
{
    FILE *f = fopen("/proc/self/status", "r");
    if (!f) return 0;
    char line[256];
    int traced = 0;
    while (fgets(line, sizeof line, f))
        if (strncmp(line, "TracerPid:", 10) == 0) { traced = atoi(line + 10) != 0; break; }
    fclose(f);
    return traced;
}
