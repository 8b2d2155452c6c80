/* Stand-in for Windows' wtsapi32.dll: session-change notifications. There is no session manager
 * here, so a window's registration is accepted and no session change is ever reported to it. */
int WTSRegisterSessionNotification(void *hWnd, int dwFlags)
{
    return hWnd != 0;
}

int WTSUnRegisterSessionNotification(void *hWnd)
{
    return hWnd != 0;
}
