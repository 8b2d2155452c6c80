/* Stand-in for the update server's client SyraRia.AutoSoftwareUpdate.dll: the server has nothing
 * to offer, so a check or a download reports ERROR_NOUPDATE (1) to the registered callback. The
 * guid handed in is kept for the session. */
#include <string.h>

typedef void (*NotifyCallBack)(int status, const char *data);
static NotifyCallBack g_callBack;
static char g_guid[64];

int ASU_Initialize(NotifyCallBack callBack, void *context)
{
    g_callBack = callBack;
    return callBack ? 0 : -1;
}

static void ReportNoUpdate(void)
{
    if (g_callBack) g_callBack(1, "");
}

void ASU_CheckForUpdate(const char *param) { ReportNoUpdate(); }

void ASU_DownloadUpdate(const char *param) { ReportNoUpdate(); }

void ASU_Uninitialize(void) { g_callBack = 0; }

void ASU_setGuid(const char *guid, int length)
{
    if (length < 0 || length >= (int)sizeof g_guid) length = sizeof g_guid - 1;
    strncpy(g_guid, guid, length);
    g_guid[length] = 0;
}
