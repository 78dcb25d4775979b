/* Stand-in for a real serial line's modem lines: loaded with LD_PRELOAD into the program (and the
 * test run) so that Mono's SerialPort can open a pseudo-terminal. Mono sets DTR and RTS through
 * the modem-line ioctls, which a pty refuses with ENOTTY; only those calls, only when they fail
 * so, are answered as done (TIOCMGET reports no lines). Every other ioctl goes through as is.
 * Build: gcc -shared -fPIC -o ptyserial.so ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list ap;
	void *arg;
	int ret;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	ret = real_ioctl(fd, request, arg);
	if (ret == -1 && errno == ENOTTY &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET && arg)
			*(int *)arg = 0;
		errno = 0;
		return 0;
	}
	return ret;
}
