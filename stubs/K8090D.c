/* Stand-in for the K8090 board and its Windows driver K8090D.dll, which cannot be had here.
 * A board answers on each port COM1 to COM256 and keeps its relays and button modes while the
 * process lives. Reports reach the listener window as WM_USER+1, posted the way Mono's Windows
 * Forms on X11 takes posted messages. Build: gcc -shared -fPIC -o libK8090D.so K8090D.c -lX11 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>

typedef struct
{
	int open;
	unsigned char relays, momentary, toggle, timed;
	long hWnd;
} Board;

/* Index 1 to 256 is the board on COM1 to COM256; toggle mode on all buttons is the factory default. */
static Board boards[257] = { [0 ... 256] = { .toggle = 0xFF } };

static Board *Find(intptr_t hDevice)
{
	return hDevice >= 1 && hDevice <= 256 && boards[hDevice].open ? &boards[hDevice] : NULL;
}

/* Posts one report to the board's listener window as WM_USER+1. */
static void Report(Board *board, unsigned char cmd, unsigned char mask, unsigned char param1, unsigned char param2)
{
	Display *display;
	XEvent event;

	if (!board->hWnd || !(display = XOpenDisplay(NULL)))
		return;
	memset(&event, 0, sizeof(event));
	event.xclient.type = ClientMessage;
	event.xclient.window = board->hWnd;
	event.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", False);
	event.xclient.format = 32;
	event.xclient.data.l[0] = board->hWnd;
	event.xclient.data.l[1] = 0x401;
	event.xclient.data.l[2] = 0;
	event.xclient.data.l[3] = (long)cmd << 24 | mask << 16 | param1 << 8 | param2;
	XSendEvent(display, board->hWnd, False, 0, &event);
	XFlush(display);
	XCloseDisplay(display);
}

intptr_t OpenDevice(const char *szPort)
{
	char *end;
	long port;

	if (!szPort || strncmp(szPort, "COM", 3) || szPort[3] < '1' || szPort[3] > '9')
		return -1;
	port = strtol(szPort + 3, &end, 10);
	if (*end || port > 256)
		return -1;
	boards[port].open = 1;
	return port;
}

void CloseDevice(intptr_t hDevice)
{
	Board *board = Find(hDevice);

	if (board)
	{
		board->open = 0;
		board->hWnd = 0;
	}
}

void RegisterListener(intptr_t hDevice, long hWnd)
{
	Board *board = Find(hDevice);

	if (board)
		board->hWnd = hWnd;
}

int SendCommand(intptr_t hDevice, unsigned char cmd, unsigned char mask, unsigned char hparam, unsigned char lparam)
{
	Board *board = Find(hDevice);
	unsigned char before;

	if (!board)
		return 0;
	before = board->relays;
	switch (cmd)
	{
	case 0x11: board->relays |= mask; break;
	case 0x12: board->relays &= ~mask; break;
	case 0x14: board->relays ^= mask; break;
	case 0x18: break;
	case 0x21:
		board->momentary = mask;
		board->toggle = hparam;
		board->timed = lparam;
		return 1;
	case 0x22:
		Report(board, 0x22, board->momentary, board->toggle, board->timed);
		return 1;
	case 0x66:
		board->momentary = 0x00;
		board->toggle = 0xFF;
		board->timed = 0x00;
		return 1;
	default:
		return 0;
	}
	Report(board, 0x51, before, board->relays, 0);
	return 1;
}
