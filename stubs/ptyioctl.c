/* Stand-in for a USB serial adapter's modem lines, loaded with LD_PRELOAD: a pseudo-terminal has
 * none, so Mono's SerialPort.Open fails on it. Where the kernel answers ENOTTY to TIOCMGET,
 * TIOCMSET, TIOCMBIS or TIOCMBIC, this answers itself and keeps the line states per descriptor. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY && fd >= 0 && fd < 1024) {
        int *bits = arg;
        switch (request) {
        case TIOCMGET: *bits = lines[fd]; return 0;
        case TIOCMSET: lines[fd] = *bits; return 0;
        case TIOCMBIS: lines[fd] |= *bits; return 0;
        case TIOCMBIC: lines[fd] &= ~*bits; return 0;
        }
    }
    return r;
}
