/* Stands in for the modem lines (DTR/RTS) of a serial port when the port is a pty (the serial-device
   stand-ins, serialdevice.py). Mono's SerialPort sets DTR/RTS with TIOCMGET/TIOCMSET at Open, which a pty
   refuses ("Inappropriate ioctl for device"). Preloaded (LD_PRELOAD=modemlines.so), this answers
   TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC for a terminal that refuses them by keeping the lines per descriptor.
   Build: gcc -shared -fPIC -o modemlines.so modemlines.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int lines[4096];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list arguments;
    va_start(arguments, request);
    void *argument = va_arg(arguments, void *);
    va_end(arguments);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, argument);
    if (result == 0 || errno != ENOTTY || fd < 0 || fd >= 4096 || !isatty(fd))
        return result;
    int *bits = argument;
    switch (request) {
    case TIOCMGET: *bits = lines[fd]; return 0;
    case TIOCMSET: lines[fd] = *bits; return 0;
    case TIOCMBIS: lines[fd] |= *bits; return 0;
    case TIOCMBIC: lines[fd] &= ~*bits; return 0;
    }
    return result;
}
