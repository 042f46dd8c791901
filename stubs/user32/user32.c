/*
 * Stands in for the three functions of Windows' User32.dll that the program's clipboard monitor
 * calls; Mono has no User32.dll. Copied beside the program as libUser32.so and libuser32.so, so
 * that Mono resolves both "User32.dll" and "user32.dll". It answers as a clipboard viewer chain
 * with no other viewer in it, and monitors nothing: no clipboard message is ever sent.
 */
#include <stdint.h>

/* The window joins an empty chain: there is no previous first viewer. */
int SetClipboardViewer(int hWndNewViewer)
{
	(void) hWndNewViewer;
	return 0;
}

/* The window leaves the chain; there is no other viewer to tell. */
int ChangeClipboardChain(intptr_t hWndRemove, intptr_t hWndNewNext)
{
	(void) hWndRemove;
	(void) hWndNewNext;
	return 1;
}

/* The only window messages sent are passed down the chain, to a next viewer that is never there. */
intptr_t SendMessage(intptr_t hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
	(void) hWnd;
	(void) msg;
	(void) wParam;
	(void) lParam;
	return 0;
}
