/* Stand-in for a real serial port's modem lines: an LD_PRELOAD library for processes that open a
 * socat pty (the simulated instrument's COM<n> link) with Mono's System.IO.Ports.SerialPort.
 * A pty has no modem lines, so the kernel refuses TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC with
 * ENOTTY and Mono's Open() throws "Inappropriate ioctl for device". This library answers those
 * requests itself (the lines are remembered per process; CTS, DSR and DCD always read as set) and
 * passes every other ioctl to the real one.
 * Build: gcc -shared -fPIC -o stubs/bin/libserialpreload.so stubs/serialpreload.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DTR | TIOCM_RTS;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && arg != NULL)
    {
        int *bits = (int *)arg;
        switch (request)
        {
        case TIOCMGET: *bits = lines | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR; return 0;
        case TIOCMSET: lines = *bits; return 0;
        case TIOCMBIS: lines |= *bits; return 0;
        case TIOCMBIC: lines &= ~*bits; return 0;
        }
    }
    return result;
}
