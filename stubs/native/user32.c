/* Stand-in for Windows' user32.dll: only the calls that a job run here passes through. There is no
 * window manager behind it. */
static void *g_foreground;

/* The window brought to the front stays the foreground window until another one is. */
int SetForegroundWindow(void *hWnd)
{
    if (hWnd) g_foreground = hWnd;
    return hWnd != 0;
}

void *GetForegroundWindow(void)
{
    return g_foreground;
}

/* Registered window messages: the same name (case-insensitive) gives the same id in every process,
 * in Windows' range 0xC000-0xFFFF. */
unsigned int RegisterWindowMessage(const char *name)
{
    unsigned int h = 5381;
    if (!name || !*name) return 0;
    for (; *name; name++) h = h * 33 + (unsigned char)(*name >= 'A' && *name <= 'Z' ? *name + 32 : *name);
    return 0xC000 + h % 0x4000;
}

/* With no message queue behind it, a post to a window is accepted and not delivered. */
int PostMessage(void *hWnd, unsigned int msg, void *wParam, void *lParam)
{
    return hWnd != 0;
}

/* No other application listens here: the broadcast reaches no one and succeeds, as Windows does
 * when no recipient is left. */
long BroadcastSystemMessage(unsigned int flags, unsigned int *recipients, unsigned int msg, void *wParam, void *lParam)
{
    return msg != 0 ? 1 : -1;
}
