/* Stand-in for the Win32 kernel32 serial calls that DNCInterface's garnobex.Rs232 makes, over POSIX terminals. A COMn port name opens the device path named by the environment variable DNC_COMn (e.g. DNC_COM1=/dev/pts/3). */
#define _DEFAULT_SOURCE /* cfmakeraw, clock_gettime under -std=c99 */
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))
#define MAXDWORD 0xFFFFFFFFu
#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define FD(h) ((int)(intptr_t)(h))
#define MAX_FDS 1024

enum { ERR_NOT_FOUND = 2, ERR_ACCESS = 5, ERR_HANDLE = 6, ERR_PARAM = 87, ERR_ERRNO_BASE = 1000 };

typedef uint32_t DWORD;
typedef int BOOL;     /* 1 success, 0 failure */
typedef void *HANDLE; /* file descriptor cast to a pointer */

typedef struct {
    uint32_t DCBlength, BaudRate, fBits;
    uint16_t wReserved, XonLim, XoffLim;
    uint8_t ByteSize, Parity, StopBits;
    char XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    uint16_t wReserved1;
} DCB;

typedef struct {
    uint32_t ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant;
    uint32_t WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant;
} COMMTIMEOUTS;

static __thread DWORD last_code;    /* Win32-style code */
static __thread int last_errno;     /* errno it came from, 0 if none */
static COMMTIMEOUTS timeouts[MAX_FDS];

static const struct { DWORD rate; speed_t speed; } rates[] = {
    {110, B110}, {300, B300}, {600, B600}, {1200, B1200}, {2400, B2400}, {4800, B4800},
    {9600, B9600}, {19200, B19200}, {38400, B38400}, {57600, B57600}, {115200, B115200},
    {230400, B230400}
};
#define NRATES (sizeof rates / sizeof rates[0])
static const tcflag_t sizes[] = {CS5, CS6, CS7, CS8}; /* ByteSize 5..8 */

static BOOL fail(DWORD code) { last_code = code; last_errno = 0; return 0; }

static BOOL fail_errno(int e)
{
    last_errno = e;
    last_code = e == ENOENT ? ERR_NOT_FOUND : (e == EACCES || e == EPERM) ? ERR_ACCESS
              : e == EBADF ? ERR_HANDLE : e == EINVAL ? ERR_PARAM : ERR_ERRNO_BASE + (DWORD)e;
    return 0;
}

/* "COMn" or "\\.\COMn", n = 1..255; returns n or 0. */
static unsigned com_number(const char *name)
{
    if (strncmp(name, "\\\\.\\", 4) == 0) name += 4;
    if (strncasecmp(name, "COM", 3) != 0) return 0;
    if (name[3] < '1' || name[3] > '9') return 0; /* no sign, space or leading zero */
    char *end;
    unsigned long n = strtoul(name + 3, &end, 10);
    return (*end == '\0' && n <= 255) ? (unsigned)n : 0;
}

API HANDLE CreateFileA(const char *name, DWORD access, DWORD share, void *sa,
                       DWORD disposition, DWORD flags, HANDLE templ)
{
    (void)access; (void)share; (void)sa; (void)disposition; (void)flags; (void)templ;
    unsigned n = name ? com_number(name) : 0;
    char var[16], *path = NULL;
    if (n) { snprintf(var, sizeof var, "DNC_COM%u", n); path = getenv(var); }
    if (!path || !*path) { fail(ERR_NOT_FOUND); return INVALID_HANDLE_VALUE; }
    int fd = open(path, O_RDWR | O_NOCTTY);
    if (fd < 0) { fail_errno(errno); return INVALID_HANDLE_VALUE; }
    if (fd < MAX_FDS) memset(&timeouts[fd], 0, sizeof timeouts[fd]);
    return (HANDLE)(intptr_t)fd;
}

API BOOL CloseHandle(HANDLE h) { return close(FD(h)) == 0 ? 1 : fail_errno(errno); }

API BOOL SetupComm(HANDLE h, DWORD inQueue, DWORD outQueue)
{
    (void)inQueue; (void)outQueue;
    return isatty(FD(h)) ? 1 : fail_errno(errno);
}

API BOOL GetCommState(HANDLE h, DCB *dcb)
{
    struct termios tio;
    if (!dcb) return fail(ERR_PARAM);
    if (tcgetattr(FD(h), &tio) != 0) return fail_errno(errno);
    memset(dcb, 0, sizeof *dcb);
    dcb->DCBlength = sizeof *dcb;
    dcb->fBits = 1; /* fBinary */
    speed_t sp = cfgetospeed(&tio);
    for (size_t i = 0; i < NRATES; i++)
        if (rates[i].speed == sp) dcb->BaudRate = rates[i].rate;
    for (int i = 0; i < 4; i++)
        if ((tio.c_cflag & CSIZE) == sizes[i]) dcb->ByteSize = (uint8_t)(5 + i);
    dcb->Parity = !(tio.c_cflag & PARENB) ? 0 : (tio.c_cflag & PARODD) ? 1 : 2;
    dcb->StopBits = (tio.c_cflag & CSTOPB) ? 2 : 0;
    return 1;
}

/* Parses "baud=19200 parity=N data=8 stop=1"; sets only the fields given. */
API BOOL BuildCommDCBA(const char *def, DCB *dcb)
{
    static const char letters[] = "NOEMS";
    char key[16], v[16], *end;
    int used;
    if (!def || !dcb) return fail(ERR_PARAM);
    DCB d = *dcb;
    for (; sscanf(def, " %15[^= \t]=%15[^ \t]%n", key, v, &used) == 2; def += used) {
        if (strcasecmp(key, "baud") == 0) {
            unsigned long b = strtoul(v, &end, 10);
            if (*v < '0' || *v > '9' || *end || b == 0 || b > MAXDWORD) return fail(ERR_PARAM);
            d.BaudRate = (DWORD)b;
        } else if (strcasecmp(key, "parity") == 0) {
            const char *pos = v[1] ? NULL : strchr(letters, *v & ~0x20);
            if (!pos || !*pos) return fail(ERR_PARAM);
            d.Parity = (uint8_t)(pos - letters);
        } else if (strcasecmp(key, "data") == 0) {
            if (v[1] || *v < '5' || *v > '8') return fail(ERR_PARAM);
            d.ByteSize = (uint8_t)(*v - '0');
        } else if (strcasecmp(key, "stop") == 0) {
            d.StopBits = !strcmp(v, "1") ? 0 : !strcmp(v, "1.5") ? 1 : !strcmp(v, "2") ? 2 : 3;
            if (d.StopBits == 3) return fail(ERR_PARAM);
        } else {
            return fail(ERR_PARAM);
        }
    }
    if (def[strspn(def, " \t")]) return fail(ERR_PARAM); /* malformed leftover text */
    *dcb = d;
    return 1;
}

API BOOL SetCommState(HANDLE h, DCB *dcb)
{
    struct termios tio;
    size_t i;
    if (!dcb) return fail(ERR_PARAM);
    for (i = 0; i < NRATES && rates[i].rate != dcb->BaudRate; i++) {}
    if (i == NRATES || dcb->ByteSize < 5 || dcb->ByteSize > 8 || dcb->Parity > 2
        || dcb->StopBits > 2 || (dcb->StopBits == 1 && dcb->ByteSize != 5))
        return fail(ERR_PARAM); /* mark/space parity unsupported; 1.5 stop only with 5 bits */
    if (tcgetattr(FD(h), &tio) != 0) return fail_errno(errno);
    cfmakeraw(&tio);
    cfsetispeed(&tio, rates[i].speed);
    cfsetospeed(&tio, rates[i].speed);
    tio.c_cflag &= ~(tcflag_t)(CSIZE | PARENB | PARODD | CSTOPB);
    tio.c_cflag |= sizes[dcb->ByteSize - 5] | CLOCAL | CREAD;
    if (dcb->Parity) tio.c_cflag |= PARENB | (dcb->Parity == 1 ? PARODD : 0);
    if (dcb->StopBits) tio.c_cflag |= CSTOPB;
    tio.c_cc[VMIN] = 0;
    tio.c_cc[VTIME] = 0;
    return tcsetattr(FD(h), TCSANOW, &tio) == 0 ? 1 : fail_errno(errno);
}

API BOOL SetCommTimeouts(HANDLE h, COMMTIMEOUTS *t)
{
    int fd = FD(h);
    if (fd < 0 || fd >= MAX_FDS) return fail(ERR_HANDLE);
    if (!t) return fail(ERR_PARAM);
    timeouts[fd] = *t;
    return 1;
}

API BOOL PurgeComm(HANDLE h, DWORD flags)
{
    int tx = (flags & 0x5) != 0, rx = (flags & 0xA) != 0;
    if (!tx && !rx) return 1;
    int q = tx && rx ? TCIOFLUSH : tx ? TCOFLUSH : TCIFLUSH;
    return tcflush(FD(h), q) == 0 ? 1 : fail_errno(errno);
}

API BOOL WriteFile(HANDLE h, const void *buf, DWORD n, DWORD *written, void *overlapped)
{
    (void)overlapped;
    DWORD done = 0;
    BOOL ok = 1;
    while (done < n) {
        ssize_t r = write(FD(h), (const char *)buf + done, n - done);
        if (r < 0 && errno == EINTR) continue;
        if (r < 0) { ok = fail_errno(errno); break; }
        done += (DWORD)r;
    }
    if (written) *written = done;
    return ok;
}

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

/* Win32 COMMTIMEOUTS semantics; a timeout is success with fewer bytes. */
API BOOL ReadFile(HANDLE h, void *buf, DWORD n, DWORD *nread, void *overlapped)
{
    (void)overlapped;
    int fd = FD(h);
    COMMTIMEOUTS t = {0, 0, 0, 0, 0}; /* no timeouts: block until n bytes */
    if (fd >= 0 && fd < MAX_FDS) t = timeouts[fd];
    DWORD ri = t.ReadIntervalTimeout, rm = t.ReadTotalTimeoutMultiplier, rc = t.ReadTotalTimeoutConstant;
    int quick = ri == MAXDWORD && ((rm == 0 && rc == 0) || (rm == MAXDWORD && rc > 0 && rc < MAXDWORD));
    unsigned long long span = quick ? rc : (unsigned long long)rm * n + rc;
    long long start = now_ms(), last = start, total = span > (1ULL << 40) ? 1LL << 40 : (long long)span;
    DWORD got = 0;
    BOOL ok = 1;
    while (got < n) {
        long long dl = -1, now = now_ms(); /* deadline of this wait, -1 = none */
        if (quick) {
            dl = got ? now : start + total; /* after the first byte, only what is buffered */
        } else {
            if (total) dl = start + total;
            if (got && ri && (dl < 0 || last + ri < dl)) dl = last + ri; /* interval since last byte */
        }
        long long wait = dl < 0 ? -1 : dl > now ? dl - now : 0;
        struct pollfd pfd = {fd, POLLIN, 0};
        int pr = poll(&pfd, 1, wait > INT_MAX ? INT_MAX : (int)wait);
        if (pr < 0 && errno == EINTR) continue;
        if (pr < 0) { ok = fail_errno(errno); break; }
        if (pr == 0 && wait > INT_MAX) continue; /* clamped wait, keep going */
        if (pr == 0) break;                      /* timed out */
        ssize_t r = read(fd, (char *)buf + got, n - got);
        if (r < 0 && (errno == EINTR || errno == EAGAIN)) continue;
        if (r < 0) { ok = fail_errno(errno); break; }
        if (r == 0) { /* hangup or end of file; on a live tty (e.g. a racing purge) just wait again */
            if (!(pfd.revents & (POLLHUP | POLLERR)) && isatty(fd)) continue;
            if (!got) ok = fail_errno(EIO);
            break;
        }
        got += (DWORD)r;
        last = now_ms();
    }
    if (nread) *nread = got;
    return ok;
}

API DWORD GetLastError(void) { return last_code; }

API DWORD FormatMessageA(DWORD flags, const void *source, DWORD messageId, DWORD languageId,
                         char *buffer, DWORD size, void *args)
{
    (void)source; (void)languageId; (void)args;
    /* FROM_SYSTEM required; ALLOCATE_BUFFER and FROM_STRING are not supported */
    if (!(flags & 0x1000) || (flags & 0x500) || !buffer || size == 0) { fail(ERR_PARAM); return 0; }
    const char *msg;
    char tmp[32];
    switch (messageId) {
    case ERR_NOT_FOUND: msg = "No such COM port or device"; break;
    case ERR_ACCESS: msg = "Access denied"; break;
    case ERR_HANDLE: msg = "Invalid handle"; break;
    case ERR_PARAM: msg = "Invalid parameter"; break;
    default:
        if (messageId == last_code && last_errno) msg = strerror(last_errno);
        else if (messageId > ERR_ERRNO_BASE && messageId < ERR_ERRNO_BASE + 4096)
            msg = strerror((int)(messageId - ERR_ERRNO_BASE));
        else { snprintf(tmp, sizeof tmp, "Error %u", (unsigned)messageId); msg = tmp; }
    }
    size_t len = strlen(msg);
    if (len > size - 1) len = size - 1;
    memcpy(buffer, msg, len);
    buffer[len] = '\0';
    return (DWORD)len;
}
