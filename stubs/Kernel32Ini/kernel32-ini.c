/*
 * Stand-in for kernel32's private-profile (INI file) functions, which don't exist off Windows:
 * GetPrivateProfileString(W) and WritePrivateProfileString(W) over a plain text file, for
 * SimplePanoramaBuilder's IniReadWriter (RunRecord.ini). Built as libkernel32-ini.so and mapped for
 * Mono by <dllmap dll="kernel32.dll" .../> in the program's config. Strings arrive as UTF-16
 * (CharSet.Unicode); the file is UTF-8 text of "[section]" and "key=value" lines. Section and key
 * names compare case-insensitively, as on Windows. A backslash in the file path is taken as '/'.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wchar16;

/* UTF-16 -> newly allocated UTF-8 (NULL stays NULL). */
static char *to_utf8(const wchar16 *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 63); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 63); *p++ = 0x80 | (c & 63); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 63); *p++ = 0x80 | (c >> 6 & 63); *p++ = 0x80 | (c & 63); }
    }
    *p = 0;
    return out;
}

/* Appends UTF-8 text (with its terminating NUL) to out as UTF-16, within size units; returns units written. */
static int put_utf16(const char *s, wchar16 *out, int pos, int size)
{
    const unsigned char *p = (const unsigned char *)s;
    for (;;) {
        uint32_t c = *p;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= extra ? (0x3F >> extra) : 0x7F;
        p++;
        for (int k = 0; k < extra && *p; k++) c = c << 6 | (*p++ & 63);
        if (pos >= size - 1) { out[size - 1] = 0; return pos; }
        if (c >= 0x10000) {
            if (pos + 2 >= size) { out[pos] = 0; return pos; }
            c -= 0x10000;
            out[pos++] = 0xD800 + (c >> 10);
            out[pos++] = 0xDC00 + (c & 0x3FF);
            continue;
        }
        out[pos] = c;
        if (c == 0) return pos;
        pos++;
    }
}

static char *file_path(const wchar16 *w)
{
    char *path = to_utf8(w);
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    return path;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    size_t n = strlen(s);
    while (n && (s[n - 1] == ' ' || s[n - 1] == '\t' || s[n - 1] == '\r' || s[n - 1] == '\n')) s[--n] = 0;
    return s;
}

/* The file as lines (trimmed); *count receives the number of lines. */
static char **read_lines(const char *path, int *count)
{
    char **lines = NULL, buf[65536];
    *count = 0;
    FILE *f = fopen(path, "r");
    if (!f) return NULL;
    while (fgets(buf, sizeof buf, f)) {
        lines = realloc(lines, sizeof(char *) * (*count + 1));
        lines[(*count)++] = strdup(trim(buf));
    }
    fclose(f);
    return lines;
}

/* "[name]" -> name in place, else NULL. */
static char *section_name(char *line)
{
    size_t n = strlen(line);
    if (n < 2 || line[0] != '[' || line[n - 1] != ']') return NULL;
    static char name[65536];
    memcpy(name, line + 1, n - 2);
    name[n - 2] = 0;
    return trim(name);
}

/* Copies the key of "key=value" into name; returns the value or NULL. */
static char *split_key(const char *line, char *name)
{
    const char *eq = strchr(line, '=');
    if (!eq || line[0] == ';') return NULL;
    memcpy(name, line, eq - line);
    name[eq - line] = 0;
    strcpy(name, trim(name));
    static char value[65536];
    strcpy(value, eq + 1);
    return trim(value);
}

int GetPrivateProfileStringW(const wchar16 *wsection, const wchar16 *wkey, const wchar16 *wdef,
                             wchar16 *ret, int size, const wchar16 *wpath)
{
    if (!ret || size <= 0) return 0;
    char *section = to_utf8(wsection), *key = to_utf8(wkey), *def = to_utf8(wdef), *path = file_path(wpath);
    int count, pos = 0, found = 0, in = 0;
    char **lines = read_lines(path, &count), name[65536];
    for (int i = 0; i < count; i++) {
        char *sec = section_name(lines[i]);
        if (sec) {
            in = section && strcasecmp(sec, section) == 0;
            if (!section) pos = put_utf16(sec, ret, pos, size) + 1; /* list of section names */
            continue;
        }
        char *value = split_key(lines[i], name);
        if (!in || !value) continue;
        if (!key) pos = put_utf16(name, ret, pos, size) + 1;    /* list of the section's keys */
        else if (!found && strcasecmp(name, key) == 0) { pos = put_utf16(value, ret, 0, size); found = 1; }
    }
    if (!section || !key) {           /* NUL-separated list ending in a double NUL */
        if (pos >= size) pos = size - 1;
        ret[pos] = 0;
        if (pos > 0) pos--;
    } else if (!found) {
        pos = put_utf16(def ? def : "", ret, 0, size);
    }
    for (int i = 0; i < count; i++) free(lines[i]);
    free(lines); free(section); free(key); free(def); free(path);
    return pos;
}

int64_t WritePrivateProfileStringW(const wchar16 *wsection, const wchar16 *wkey, const wchar16 *wvalue, const wchar16 *wpath)
{
    if (!wsection) return 0;
    char *section = to_utf8(wsection), *key = to_utf8(wkey), *value = to_utf8(wvalue), *path = file_path(wpath);
    int count, in = 0, done = 0, last = -1;   /* last: the last line of the wanted section */
    char **lines = read_lines(path, &count), name[65536];
    FILE *f = fopen(path, "w");
    if (!f) return 0;
    for (int i = 0; i < count; i++) {
        char *sec = section_name(lines[i]);
        if (sec) {
            if (in && !done && key && value) { fprintf(f, "%s=%s\r\n", key, value); done = 1; }
            in = strcasecmp(sec, section) == 0;
            if (in && !key) continue;                                   /* section deleted */
            fprintf(f, "%s\r\n", lines[i]);
            if (in) last = i;
            continue;
        }
        if (in) {
            if (!key) continue;
            if (split_key(lines[i], name) && strcasecmp(name, key) == 0) {
                if (value && !done) fprintf(f, "%s=%s\r\n", key, value);  /* replaced (or deleted) */
                done = 1;
                continue;
            }
        }
        if (lines[i][0] || !in) fprintf(f, "%s\r\n", lines[i]);
    }
    if (key && value && !done) {
        if (!in && last < 0) fprintf(f, "[%s]\r\n", section);
        fprintf(f, "%s=%s\r\n", key, value);
    }
    fclose(f);
    for (int i = 0; i < count; i++) free(lines[i]);
    free(lines); free(section); free(key); free(value); free(path);
    return 1;
}

/* The names without the W suffix, as the DllImport declarations spell them. */
int GetPrivateProfileString(const wchar16 *s, const wchar16 *k, const wchar16 *d, wchar16 *r, int n, const wchar16 *p)
{
    return GetPrivateProfileStringW(s, k, d, r, n, p);
}

int64_t WritePrivateProfileString(const wchar16 *s, const wchar16 *k, const wchar16 *v, const wchar16 *p)
{
    return WritePrivateProfileStringW(s, k, v, p);
}
