/*
 * Stand-in for the three kernel32.dll functions the project calls: Sleep (frmMain),
 * GetTickCount (LibTime.MyTime) and GetPrivateProfileString (ServerAPIConnector's Config),
 * which reads an ini file as Windows does.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <time.h>

void Sleep(int dwMilliseconds)
{
    struct timespec ts;
    ts.tv_sec = dwMilliseconds / 1000;
    ts.tv_nsec = (long)(dwMilliseconds % 1000) * 1000000L;
    while (nanosleep(&ts, &ts) != 0)
        ;
}

/* Milliseconds since boot, wrapping as a 32-bit count does. */
unsigned int GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_BOOTTIME, &ts);
    return (unsigned int)((unsigned long long)ts.tv_sec * 1000ULL + (unsigned long long)ts.tv_nsec / 1000000ULL);
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

static int copy_out(const char *value, char *buffer, int size)
{
    int n = (int)strlen(value);
    if (size <= 0)
        return 0;
    if (n > size - 1)
        n = size - 1;
    memcpy(buffer, value, (size_t)n);
    buffer[n] = '\0';
    return n;
}

/* Section and key names match case-insensitively; the default stands for a missing file,
 * section or key; at most size-1 characters are copied, and their count is returned. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *file)
{
    char line[4096];
    int in_section = 0;
    FILE *fp = fopen(file, "r");

    if (fp != NULL) {
        while (fgets(line, sizeof(line), fp) != NULL) {
            char *s = trim(line);
            char *equal;
            if (*s == '[') {
                char *close = strchr(s, ']');
                if (close != NULL)
                    *close = '\0';
                in_section = strcasecmp(trim(s + 1), section) == 0;
            } else if (in_section && *s != ';' && (equal = strchr(s, '=')) != NULL) {
                char *value;
                size_t len;
                *equal = '\0';
                if (strcasecmp(trim(s), key) != 0)
                    continue;
                value = trim(equal + 1);
                len = strlen(value);
                if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
                    value[len - 1] = '\0';
                    value++;
                }
                fclose(fp);
                return copy_out(value, buffer, size);
            }
        }
        fclose(fp);
    }
    return copy_out(def != NULL ? def : "", buffer, size);
}
