/* Stand-in for the SapiInterface TTS engine (Windows SAPI): it writes each text it is asked to
   speak to standard output, one line each. That line is what the player hears. A host that wants
   the speech elsewhere (the tests) names a file with SapiStandInOutput. */
#include <stdio.h>
#include <stdint.h>
#include <string.h>

#define TYPES 8
static int speed[TYPES], volume[TYPES] = {100, 100, 100, 100, 100, 100, 100, 100}, pitch[TYPES], nvda[TYPES];
static char token[TYPES][64];

static FILE *out;

void SapiStandInOutput(const char *path)
{
    if (out && out != stdout) fclose(out);
    out = path ? fopen(path, "a") : stdout;
}

static int valid(int type) { return type >= 0 && type < TYPES; }

/* The text comes as UTF-16 (CharSet.Unicode); it is written as one UTF-8 line. */
static void speak(const uint16_t *text)
{
    FILE *f = out ? out : stdout;
    for (; text && *text; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c == '\n' || c == '\r') c = ' ';
        if (c < 0x80) fputc((int)c, f);
        else if (c < 0x800) { fputc(0xC0 | c >> 6, f); fputc(0x80 | (c & 0x3F), f); }
        else if (c < 0x10000) { fputc(0xE0 | c >> 12, f); fputc(0x80 | (c >> 6 & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
        else { fputc(0xF0 | c >> 18, f); fputc(0x80 | (c >> 12 & 0x3F), f); fputc(0x80 | (c >> 6 & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
    }
    fputc('\n', f);
    fflush(f);
}

/* The placeholder key that the client holds is not a key: the stand-in refuses it, as the engine would. */
int TTsSetAuthKey(const char *key) { (void)key; return 0; }
int TTsMultiInit(void *wnd, int ver) { (void)wnd; (void)ver; return 1; }
int TTsMultiSoundAsyncW(const uint16_t *text, int type) { (void)type; speak(text); return 1; }
int TTsMultiSoundAsyncStopAllW(const uint16_t *text, int type) { (void)type; speak(text); return 1; }
void TTsMultiStopSound(int type) { (void)type; }
void TTsMultiShowCfg(int type) { (void)type; }
int TTsMultiSetPlaySpeed(int v, int type) { if (!valid(type)) return 0; speed[type] = v; return 1; }
int TTsMultiSetPlayVolume(int v, int type) { if (!valid(type)) return 0; volume[type] = v; return 1; }
int TTsMultiSetPlayPitch(int v, int type) { if (!valid(type)) return 0; pitch[type] = v; return 1; }
int TTsMultiGetPlaySpeed(int type) { return valid(type) ? speed[type] : 0; }
int TTsMultiGetPlayVolume(int type) { return valid(type) ? volume[type] : 0; }
int TTsMultiGetPlayPitch(int type) { return valid(type) ? pitch[type] : 0; }
/* One voice: the standard output. CharSet.Auto strings are UTF-8 on Linux. */
int TTsMultiGetTokenName(int type, uint16_t idx, char *out, uint16_t max)
{
    (void)type;
    if (idx != 0 || max < 7) return 0;
    strcpy(out, "stdout");
    return 1;
}
int TTsMultiGetCurTokenName(int type, char *out, uint16_t max)
{
    if (!valid(type) || max < 7) return 0;
    strcpy(out, token[type][0] ? token[type] : "stdout");
    return 1;
}
int TTsMultiSetToken(int type, const char *name)
{
    if (!valid(type) || strcmp(name, "stdout") != 0) return 0;
    strcpy(token[type], name);
    return 1;
}
int TTsMultiIsBusy(int type) { (void)type; return 0; }
int TTsMultiGetNvda(int type) { return valid(type) ? nvda[type] : 0; }
int TTsMultiSetNvda(int type, int check) { if (!valid(type)) return 0; nvda[type] = check; return 1; }
