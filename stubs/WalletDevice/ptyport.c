/* Stand-in for the device's serial line (part of the WalletDevice stand-in): preloaded (LD_PRELOAD) into the program
   that opens the port, so that Mono's SerialPort can open the device's pseudo-terminal. A pseudo-terminal has no modem
   lines (Linux answers ENOTTY, lines read here as all off) and keeps no parity (glibc then reports EINVAL). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET) *(int *)arg = 0;
        return 0;
    }
    return r;
}

int tcsetattr(int fd, int act, const struct termios *t)
{
    static int (*real)(int, int, const struct termios *);
    if (!real) real = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    int r = real(fd, act, t);
    if (r == -1 && errno == EINVAL && (t->c_cflag & PARENB)) {
        struct termios u = *t;
        u.c_cflag &= ~(PARENB | PARODD | CMSPAR);
        r = real(fd, act, &u);
    }
    return r;
}
