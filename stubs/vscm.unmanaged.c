/*
 * Stand-in for vscm.unmanaged.dll, the native library over Windows' TPM virtual smart card
 * manager, which these machines do not have. Instead of a card in the TPM, it keeps a line in the
 * device list file that the WMI stand-in reads, so that a card created here is listed, and is gone
 * once deleted. It stores no key, PIN or PUK. Strings are UTF-16 (16-bit units), as .NET passes them.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define READER_ID_PREFIX "ROOT\\SMARTCARDREADER\\000"

static void devices_path(char *path, size_t size)
{
    const char *dir = getenv("TMPDIR");

    if (dir == NULL || *dir == '\0')
        dir = "/tmp";
    snprintf(path, size, "%s%svscm-devices.txt", dir, dir[strlen(dir) - 1] == '/' ? "" : "/");
}

/* Returns a malloc'ed UTF-8 copy of a UTF-16 string. */
static char *to_utf8(const uint16_t *text)
{
    size_t length = 0;
    while (text[length])
        length++;

    char *result = malloc(3 * length + 1), *out = result;
    for (; *text; text++)
    {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);

        if (c < 0x80)
            *out++ = c;
        else if (c < 0x800)
        {
            *out++ = 0xC0 | c >> 6;
            *out++ = 0x80 | (c & 0x3F);
        }
        else if (c < 0x10000)
        {
            *out++ = 0xE0 | c >> 12;
            *out++ = 0x80 | (c >> 6 & 0x3F);
            *out++ = 0x80 | (c & 0x3F);
        }
        else
        {
            *out++ = 0xF0 | c >> 18;
            *out++ = 0x80 | (c >> 12 & 0x3F);
            *out++ = 0x80 | (c >> 6 & 0x3F);
            *out++ = 0x80 | (c & 0x3F);
        }
    }
    *out = '\0';
    return result;
}

static int has_device_id(const char *line, const char *id)
{
    size_t length = strlen(id);
    return strncmp(line, id, length) == 0 && line[length] == '\t';
}

/* Copies the device list into a new text, leaving out the line of the given id; returns whether it was there. */
static int copy_devices_without(const char *path, const char *id, char **text, size_t *size)
{
    char *line = NULL;
    size_t capacity = 0;
    int found = 0;
    FILE *in = fopen(path, "r"), *out = open_memstream(text, size);

    while (in != NULL && getline(&line, &capacity, in) != -1)
    {
        if (has_device_id(line, id))
            found = 1;
        else
            fputs(line, out);
    }
    if (in != NULL)
        fclose(in);
    fclose(out);
    free(line);
    return found;
}

void CreateSmartcard(const uint16_t *vscName, const uint8_t *adminKey, int adminKeySize, const uint8_t *puk,
                     int pukSize, const uint8_t *pin, int pinSize, uint16_t **instanceId, int *reboot)
{
    char path[4096], id[sizeof READER_ID_PREFIX + 1], *line = NULL;
    size_t capacity = 0, prefixLength = strlen(READER_ID_PREFIX);
    int used[10] = { 0 }, n = 0;

    devices_path(path, sizeof path);
    FILE *devices = fopen(path, "r");
    while (devices != NULL && getline(&line, &capacity, devices) != -1)
    {
        if (strncmp(line, READER_ID_PREFIX, prefixLength) == 0 && line[prefixLength] >= '0' && line[prefixLength] <= '9'
            && line[prefixLength + 1] == '\t')
            used[line[prefixLength] - '0'] = 1;
    }
    if (devices != NULL)
        fclose(devices);
    free(line);

    while (n < 10 && used[n])
        n++;
    if (n == 10)
        return;

    snprintf(id, sizeof id, READER_ID_PREFIX "%d", n);
    char *name = to_utf8(vscName);
    devices = fopen(path, "a");
    fprintf(devices, "%s\t%s\tMicrosoft Virtual Smart Card\tMicrosoft\tTrue\n", id, name);
    fclose(devices);
    free(name);

    /* .NET frees the string written back and leaves the one it passed in to the callee. */
    free(*instanceId);
    *instanceId = malloc(sizeof id * sizeof(uint16_t));
    for (size_t i = 0; i < sizeof id; i++)
        (*instanceId)[i] = (uint8_t)id[i];
}

void DeleteSmartcard(const uint16_t *vscInstanceId, int *reboot)
{
    char path[4096];
    char *id = to_utf8(vscInstanceId), *text;
    size_t size;

    devices_path(path, sizeof path);
    if (copy_devices_without(path, id, &text, &size))
    {
        FILE *devices = fopen(path, "w");
        fwrite(text, 1, size, devices);
        fclose(devices);
    }
    free(text);
    free(id);
}
