/*
 * A stand-in for the few user32 functions that SDecryptControls calls, for running under Mono where
 * Windows' user32 and its rich edit control cannot be had. It draws nothing: EM_FORMATRANGE says the
 * whole range fits on one page, scroll bars read as empty, the caret sits at 0,0 and windows have an
 * empty client area. Built as libuser32.so (for "user32.dll") and libUser32.so (for "User32").
 */
#include <stddef.h>
#include <string.h>

#define EM_FORMATRANGE (0x400 + 57)

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int cpMin, cpMax; } CHARRANGE;
typedef struct { void *hdc; void *hdcTarget; RECT rc; RECT rcPage; CHARRANGE chrg; } FORMATRANGE;
typedef struct { int cbSize, fMask, nMin, nMax, nPage, nPos, nTrackPos; } SCROLLINFO;
typedef struct { int x, y; } POINT;

int SendMessage(void *hWnd, int msg, int wParam, void *lParam)
{
    if (msg == EM_FORMATRANGE && lParam != NULL)
        return ((FORMATRANGE *)lParam)->chrg.cpMax;
    return 0;
}

int GetScrollInfo(void *hWnd, int nBar, SCROLLINFO *lpsi)
{
    int cbSize = lpsi->cbSize, fMask = lpsi->fMask;
    memset(lpsi, 0, sizeof(SCROLLINFO));
    lpsi->cbSize = cbSize;
    lpsi->fMask = fMask;
    return 1;
}

int SetScrollInfo(void *hWnd, int nBar, SCROLLINFO *lpsi, int redraw)
{
    return 0;
}

int GetCaretPos(POINT *lpPoint)
{
    lpPoint->x = 0;
    lpPoint->y = 0;
    return 1;
}

int SetWindowPos(void *hWnd, void *hWndInsertAfter, int x, int y, int cx, int cy, int uFlags)
{
    return 1;
}

int GetClientRect(void *hWnd, RECT *lpRect)
{
    memset(lpRect, 0, sizeof(RECT));
    return 1;
}
