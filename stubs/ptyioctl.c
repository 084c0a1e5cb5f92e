/*
 * Stand-in per le linee di modem (DTR, RTS, ...) della porta seriale: una pseudo-terminale
 * non le ha e Mono fallisce ("Inappropriate ioctl for device") quando imposta DTR.
 * Precaricata (LD_PRELOAD) nel programma e nei test, risponde a TIOCMGET, TIOCMSET,
 * TIOCMBIS e TIOCMBIC quando la ioctl reale fallisce con ENOTTY, tenendo lo stato
 * delle linee in una variabile.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int linee;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*reale)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    int *arg = va_arg(ap, int *);
    va_end(ap);

    if (reale == 0)
        reale = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int ret = reale(fd, request, arg);
    if (ret != -1 || errno != ENOTTY)
        return ret;

    switch (request)
    {
    case TIOCMGET: *arg = linee; return 0;
    case TIOCMSET: linee = *arg; return 0;
    case TIOCMBIS: linee |= *arg; return 0;
    case TIOCMBIC: linee &= ~*arg; return 0;
    }
    return ret;
}
