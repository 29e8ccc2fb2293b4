/* Stand-in for the ASR500 recorder's native EvAPI library (EvAPI.dll), built as libEvAPI.so.
 * It holds one recorder, read at EVAPI_Open from evapi-recorder.txt beside the library: its login,
 * cameras, audio inputs and recordings. It has no network and no window system: the messages
 * that the real library posts to the window of EVAPI_SetMessage are never sent, searches and
 * exports always return when done, live images are drawn from the camera's id and the clock,
 * and playback (EVAPI_SetFrame), EVAPI_Select and PTZ are not there. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct { uint32_t id; int width, height; } Camera;
typedef struct { uint32_t id, type, format, hz, bps, spb; char name[64]; } Audio;
/* the layouts of UserEvAPI's EVAPI_MetaData, dib_header_t and EVAPI_AudioStream */
typedef struct { uint32_t camera; int32_t time; uint16_t ms; uint8_t type; int32_t time_end; uint16_t ms_end; } MetaData;
typedef struct { int32_t width, height; } DibHeader;
typedef struct { uint32_t cb; char *name; uint32_t cbName, type, format, hz, bps, samplesPerBuffer; } AudioStream;

#define MAX 256
typedef struct {
    Camera cams[MAX]; int ncams;
    Audio audios[MAX]; int naudios;
    MetaData recs[MAX]; int nrecs;
    MetaData found[MAX]; int nfound;
    uint32_t live[MAX]; int nlive;
    FILE *export;
} Recorder;

static time_t parse_time(const char *s)
{
    struct tm tm = {0};
    if (!strptime(s, "%Y-%m-%dT%H:%M:%S", &tm)) return -1;
    return timegm(&tm);
}

void *EVAPI_Open(const char *host, uint16_t port, const char *user, const char *password, int timeout)
{
    Dl_info info;
    char path[4096], line[512], a[128], b[128], c[128];
    unsigned p;
    int ok = 0;
    (void)timeout;
    if (!dladdr((void *)EVAPI_Open, &info)) return NULL;
    const char *slash = strrchr(info.dli_fname, '/');
    snprintf(path, sizeof path, "%.*sevapi-recorder.txt", slash ? (int)(slash + 1 - info.dli_fname) : 0, info.dli_fname);
    FILE *f = fopen(path, "r");
    if (!f) return NULL;
    Recorder *r = calloc(1, sizeof *r);
    while (fgets(line, sizeof line, f)) {
        Camera *cam = &r->cams[r->ncams];
        Audio *au = &r->audios[r->naudios];
        MetaData *rec = &r->recs[r->nrecs];
        unsigned type;
        if (sscanf(line, "recorder %127s %u %127s %127s", a, &p, b, c) == 4)
            ok = !strcmp(a, host) && p == port && !strcmp(b, user ? user : "") && !strcmp(c, password ? password : "");
        else if (r->ncams < MAX && sscanf(line, "camera %u %d %d", &cam->id, &cam->width, &cam->height) == 3)
            r->ncams++;
        else if (r->naudios < MAX && sscanf(line, "audio %u %u %u %u %u %u %63s", &au->id, &au->type, &au->format,
                                            &au->hz, &au->bps, &au->spb, au->name) == 7)
            r->naudios++;
        else if (r->nrecs < MAX && sscanf(line, "recording %u %127s %127s %u", &rec->camera, a, b, &type) == 4) {
            rec->time = (int32_t)parse_time(a);
            rec->time_end = (int32_t)parse_time(b);
            rec->type = (uint8_t)type;
            r->nrecs++;
        }
    }
    fclose(f);
    if (!ok) { free(r); return NULL; }     /* no such recorder, or the login is refused */
    return r;
}

void EVAPI_Close(Recorder *r)
{
    if (r->export) fclose(r->export);
    free(r);
}

int EVAPI_SetMessage(Recorder *r, void *hwnd, uint32_t message) { (void)r; (void)hwnd; (void)message; return 0; }
int EVAPI_SetNonBlocking(Recorder *r, int nonBlocking) { (void)r; (void)nonBlocking; return 0; }

uint32_t EVAPI_NumDevices(Recorder *r) { (void)r; return 1; }
uint32_t EVAPI_GetDeviceId(Recorder *r, uint32_t index) { (void)r; return index == 0 ? 1 : 0; }
uint32_t EVAPI_NumCameras(Recorder *r) { return (uint32_t)r->ncams; }
uint32_t EVAPI_GetCameraId(Recorder *r, uint32_t index) { return index < (uint32_t)r->ncams ? r->cams[index].id : UINT32_MAX; }
int EVAPI_NumAudios(Recorder *r, int device) { return device == 1 ? r->naudios : 0; }
uint32_t EVAPI_GetAudioId(Recorder *r, int device, uint32_t index)
{
    return device == 1 && index < (uint32_t)r->naudios ? r->audios[index].id : 0;
}

int EVAPI_GetAudioInfo(Recorder *r, uint32_t id, AudioStream *s)
{
    for (int i = 0; i < r->naudios; i++) {
        Audio *a = &r->audios[i];
        if (a->id != id) continue;
        if (s->name && s->cbName) snprintf(s->name, s->cbName, "%s", a->name);
        s->type = a->type; s->format = a->format; s->hz = a->hz; s->bps = a->bps; s->samplesPerBuffer = a->spb;
        return 0;
    }
    return -1;
}

static int known(Recorder *r, uint32_t id)
{
    for (int i = 0; i < r->ncams; i++) if (r->cams[i].id == id) return 1;
    for (int i = 0; i < r->naudios; i++) if (r->audios[i].id == id) return 1;
    return 0;
}

int EVAPI_RecvStream(Recorder *r, uint32_t id, int on)
{
    int i = 0;
    if (!known(r, id)) return -1;
    while (i < r->nlive && r->live[i] != id) i++;
    if (on && i == r->nlive && r->nlive < MAX) r->live[r->nlive++] = id;
    if (!on && i < r->nlive) r->live[i] = r->live[--r->nlive];
    return 0;
}

/* The live image of a received camera (the first one when camera is 0), width x height or its own
 * size: the camera's colour with a white line that moves down a row a second. */
static int dib(Recorder *r, uint32_t camera, uint8_t *buf, uint32_t size, DibHeader *h, int width, int height)
{
    for (int i = 0; i < r->nlive; i++) {
        for (int k = 0; k < r->ncams; k++) {
            Camera *c = &r->cams[k];
            if (c->id != r->live[i] || (camera && c->id != camera)) continue;
            int w = width > 0 ? width : c->width, ht = height > 0 ? height : c->height;
            int stride = (w * 3 + 3) & ~3, need = stride * ht, line = (int)(time(NULL) % ht);
            h->width = w;
            h->height = -ht;
            if (!buf || size < (uint32_t)need) return need;
            for (int y = 0; y < ht; y++)
                for (int x = 0; x < w; x++) {
                    uint8_t *px = buf + y * stride + x * 3;
                    px[0] = y == line ? 255 : (uint8_t)(c->id * 40);
                    px[1] = y == line ? 255 : (uint8_t)(c->id * 90);
                    px[2] = y == line ? 255 : (uint8_t)(c->id * 160);
                }
            return 0;
        }
    }
    return -1;
}

int EVAPI_GetDib(Recorder *r, uint8_t *b, uint32_t s, DibHeader *h) { return dib(r, 0, b, s, h, 0, 0); }
int EVAPI_GetDibEx(Recorder *r, uint32_t c, uint8_t *b, uint32_t s, DibHeader *h) { return dib(r, c, b, s, h, 0, 0); }
int EVAPI_GetDibSized(Recorder *r, uint8_t *b, uint32_t s, DibHeader *h, int w, int ht) { return dib(r, 0, b, s, h, w, ht); }
int EVAPI_GetDibSizedEx(Recorder *r, uint32_t c, uint8_t *b, uint32_t s, DibHeader *h, int w, int ht) { return dib(r, c, b, s, h, w, ht); }

static void put32(uint8_t *p, uint32_t v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }

int EVAPI_SaveDib(Recorder *r, const char *file)
{
    DibHeader h;
    int need = dib(r, 0, NULL, 0, &h, 0, 0);
    if (need <= 0) return 1;
    uint8_t head[54] = {'B', 'M'}, *bits = malloc(need);
    dib(r, 0, bits, need, &h, 0, 0);
    put32(head + 2, 54 + need); put32(head + 10, 54); put32(head + 14, 40);
    put32(head + 18, h.width); put32(head + 22, (uint32_t)h.height);   /* negative: top-down */
    head[26] = 1; head[28] = 24; put32(head + 34, need);
    FILE *f = fopen(file, "wb");
    int ok = f && fwrite(head, 1, 54, f) == 54 && fwrite(bits, 1, need, f) == (size_t)need;
    if (f) fclose(f);
    free(bits);
    return ok ? 0 : 1;
}

/* Recordings by schedule (flag 0x4) and by motion (0x100), and all events, of the ids that reach
 * into start..end. */
int EVAPI_Search(Recorder *r, const uint32_t *ids, int count, int32_t start, int32_t end, uint32_t flags)
{
    r->nfound = 0;
    for (int i = 0; i < r->nrecs; i++) {
        MetaData *m = &r->recs[i];
        int wanted = m->type > 1 || (m->type == 0 && (flags & 0x4)) || (m->type == 1 && (flags & 0x100));
        if (!wanted || m->time > end || m->time_end < start) continue;
        for (int k = 0; k < count; k++)
            if (ids[k] == m->camera) { r->found[r->nfound++] = *m; break; }
    }
    return r->nfound;
}

int EVAPI_GetMetaData(Recorder *r, int index, MetaData *data)
{
    if (index < 0 || index >= r->nfound) return -1;
    *data = r->found[index];
    return 0;
}

static int recorded(Recorder *r, uint32_t id, int32_t t)
{
    for (int i = 0; i < r->nrecs; i++)
        if (r->recs[i].camera == id && r->recs[i].type <= 1 && r->recs[i].time <= t && t < r->recs[i].time_end) return 1;
    return 0;
}

/* The clip: a line a recorded second of ids[0] and of the audio input ids[1]. */
int EVAPI_Export(Recorder *r, const char *file, const uint32_t *ids, int count, int32_t start, int32_t end)
{
    if (count < 1 || !known(r, ids[0]) || end < start) return -1;
    if (r->export) fclose(r->export);
    r->export = fopen(file, "w");
    if (!r->export) return -1;
    fprintf(r->export, "EVAPI clip %u %d %d\n", ids[0], start, end);
    for (int32_t t = start; t < end; t++)
        for (int k = 0; k < count && k < 2; k++)
            if (recorded(r, ids[k], t)) fprintf(r->export, "%d %s %u\n", t, k ? "audio" : "video", ids[k]);
    fflush(r->export);
    return 0;
}

int EVAPI_EndExport(Recorder *r)
{
    if (r->export) fclose(r->export);
    r->export = NULL;
    return 0;
}
