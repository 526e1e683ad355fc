/*
 * Stand-in for UART2's modem lines, preloaded (LD_PRELOAD) by stubs/run.
 * UART2 is a socat pseudo terminal here, which has no modem lines, so
 * TIOCMGET and TIOCMSET fail with ENOTTY and Mono's SerialPort.Open with them.
 * Every ioctl passes through; only those two, where they fail so, are
 * answered from a kept set of line bits.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

static int modem_lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (real_ioctl == NULL)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && request == TIOCMGET)
    {
        *(int *)arg = modem_lines;
        return 0;
    }
    if (result == -1 && errno == ENOTTY && request == TIOCMSET)
    {
        modem_lines = *(int *)arg;
        return 0;
    }
    return result;
}
