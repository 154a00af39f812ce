/* Stand-in for a real serial port under Mono 6.8's SerialPort: an LD_PRELOAD shim that lets it open,
 * configure and reopen a pseudo-terminal (the device stand-in's /dev/ttyUSBnn link), acting on pty
 * descriptors only: the modem-line ioctls and the custom-baud TIOCGSERIAL/TIOCSSERIAL a pty rejects
 * succeed, and tcsetattr leaves out the parity bits a pty drops (glibc then reports EINVAL).
 * Use: LD_PRELOAD=/path/libptyshim.so mono app.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <linux/serial.h>
#include <termios.h>

static int is_pty(int fd) {
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode)) return 0;
    unsigned ma = major(st.st_rdev);
    return (ma >= 136 && ma <= 143) || (ma == 5 && minor(st.st_rdev) == 2);   /* /dev/pts/N, ptmx */
}

int ioctl(int fd, unsigned long req, ...) {
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap; va_start(ap, req); void *arg = va_arg(ap, void *); va_end(ap);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real_ioctl(fd, req, arg);
    if (r == -1 && (errno == ENOTTY || errno == EINVAL) && is_pty(fd)) {
        switch (req) {
        case TIOCMGET: if (arg) *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR; return 0;
        case TIOCMSET: case TIOCMBIS: case TIOCMBIC: return 0;
        case TIOCGSERIAL: if (arg) { memset(arg, 0, sizeof(struct serial_struct)); ((struct serial_struct *)arg)->baud_base = 24000000; } return 0;
        case TIOCSSERIAL: return 0;
        }
    }
    return r;
}

int tcsetattr(int fd, int act, const struct termios *t) {
    static int (*real_tcsetattr)(int, int, const struct termios *);
    if (!real_tcsetattr) real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    if (t && is_pty(fd)) {
        struct termios c = *t;
        c.c_cflag &= ~(PARENB | PARODD
#ifdef CMSPAR
                       | CMSPAR
#endif
                       );
        return real_tcsetattr(fd, act, &c);
    }
    return real_tcsetattr(fd, act, t);
}
