// Stand-in for the RT416 recorder's native SDK DLSDK.dll (the recorder and its SDK are not here).
// It answers the four calls that 010 RT416Control makes from the recordings listed in DLSDK.dat,
// the data file beside this library: one line a recording,
//   ip,port,password,channel,start,end,video_type,has_audio   (times as yyyy-MM-dd HH:mm:ss)
#include <dlfcn.h>
#include <cstdio>
#include <cstring>
#include <string>
#include <vector>

#pragma pack(push, 1)
struct DATE_STRUCT { unsigned short year; signed char month; signed char date; };
struct TIME_STRUCT { signed char hour; signed char minute; signed char second; signed char reserved; };
struct RECORD_FILE_INFO {
    unsigned int FileID; int disk; signed char channel; signed char has_audio;
    unsigned short video_type; unsigned short video_quality;
    DATE_STRUCT start_date; TIME_STRUCT start_time; DATE_STRUCT end_date; TIME_STRUCT end_time;
    unsigned int file_length; signed char frame_rate; signed char video_format; signed char resolution;
    signed char macaddr[7];
};
#pragma pack(pop)

typedef void (*FileListCallBack)(const char *ip, int channel, int i, RECORD_FILE_INFO *record, void *cbpara);

struct Recording { std::string ip, password, start, end; int port, channel, type, audio; };
struct Session { std::string ip; int port; bool used; };
static std::vector<Session> sessions;

// Reads DLSDK.dat from the folder of this library.
static std::vector<Recording> load()
{
    std::vector<Recording> list;
    Dl_info info;
    if (!dladdr((void *)&load, &info) || !info.dli_fname) return list;
    std::string path(info.dli_fname);
    path = path.substr(0, path.find_last_of('/') + 1) + "DLSDK.dat";
    FILE *f = fopen(path.c_str(), "r");
    if (!f) return list;
    char line[512], ip[64], pwd[64], s[20], e[20];
    Recording r;
    while (fgets(line, sizeof line, f)) {
        if (sscanf(line, "%63[^,],%d,%63[^,],%d,%19[^,],%19[^,],%d,%d",
                   ip, &r.port, pwd, &r.channel, s, e, &r.type, &r.audio) == 8) {
            r.ip = ip; r.password = pwd; r.start = s; r.end = e;
            list.push_back(r);
        }
    }
    fclose(f);
    return list;
}

static void parse(const std::string &t, DATE_STRUCT &d, TIME_STRUCT &h)
{
    int y = 0, mo = 0, da = 0, hh = 0, mi = 0, ss = 0;
    sscanf(t.c_str(), "%d-%d-%d %d:%d:%d", &y, &mo, &da, &hh, &mi, &ss);
    d.year = (unsigned short)y; d.month = (signed char)mo; d.date = (signed char)da;
    h.hour = (signed char)hh; h.minute = (signed char)mi; h.second = (signed char)ss; h.reserved = 0;
}

extern "C" {

// A handle (>= 0) when a recorder at ip:port with this password is listed, else -1.
int DLDVR_ControlLogin(const char *ip, unsigned short port, const char *pwd, int level, int userid)
{
    for (const Recording &r : load()) {
        if (r.ip == ip && r.port == port && r.password == (pwd ? pwd : "")) {
            sessions.push_back(Session{ip, port, true});
            return (int)sessions.size() - 1;
        }
    }
    return -1;
}

// 0 while the recorder at addr:port is listed.
int DLDVR_OnlineHearBeat(const char *addr, unsigned short port)
{
    for (const Recording &r : load())
        if (r.ip == addr && r.port == port) return 0;
    return -1;
}

int DLDVR_ControlLogout(int handle)
{
    if (handle < 0 || handle >= (int)sessions.size() || !sessions[handle].used) return -1;
    sessions[handle].used = false;
    return 0;
}

// Calls back once for each recording of the session's recorder on a channel of the mask
// (bit n-1 = channel n) that overlaps begin..end and whose video type's bit is set in type;
// returns their count, or -1 for an unknown handle.
int DLDVR_GetRecordFileList(int handle, int channel, const char *begin, const char *end, int type,
                            FileListCallBack cb, int cbpara)
{
    if (handle < 0 || handle >= (int)sessions.size() || !sessions[handle].used) return -1;
    const Session &s = sessions[handle];
    int n = 0;
    for (const Recording &r : load()) {
        if (r.ip != s.ip || r.port != s.port || !(channel & (1 << (r.channel - 1)))) continue;
        if (!(type & (1 << r.type)) || r.end < begin || r.start > end) continue;
        RECORD_FILE_INFO info;
        memset(&info, 0, sizeof info);
        info.FileID = (unsigned int)n;
        info.channel = (signed char)r.channel;
        info.has_audio = (signed char)r.audio;
        info.video_type = (unsigned short)r.type;
        parse(r.start, info.start_date, info.start_time);
        parse(r.end, info.end_date, info.end_time);
        cb(s.ip.c_str(), r.channel, n, &info, (void *)(long)cbpara);
        n++;
    }
    return n;
}

}
