/* Stand-in for the suite's SyraRia.EnumWindowsUsers.dll: the Windows account check. The accounts are
 * the lines of the file named by SYRARIA_ACCOUNTS, "user=password" for a local account and
 * "DOMAIN\user=password" for a domain account (names without regard to case). The domains the machine trusts
 * are those in SYRARIA_DOMAINS (none when unset). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

#define ERROR_SUCCESS 0
#define ERROR_LOGON_FAILURE 1326

static void narrow(char *dst, const uint16_t *src, size_t size)
{
    size_t i = 0;
    for (; src && src[i] && i < size - 1; i++) dst[i] = (char)src[i];
    dst[i] = 0;
}

/* 0 when the file holds the account with this password, else the logon failure of Windows. */
static int check(const char *account, const uint16_t *password)
{
    char line[1024], pwd[512];
    size_t n = strlen(account);
    const char *path = getenv("SYRARIA_ACCOUNTS");
    FILE *f = path ? fopen(path, "r") : NULL;
    int ret = ERROR_LOGON_FAILURE;
    narrow(pwd, password, sizeof pwd);
    while (f && fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\r\n")] = 0;
        if (strncasecmp(line, account, n) == 0 && line[n] == '=' && strcmp(line + n + 1, pwd) == 0)
            ret = ERROR_SUCCESS;
    }
    if (f) fclose(f);
    return ret;
}

int VerifyLocalWindowsUserPassword(const uint16_t *userName, const uint16_t *password)
{
    char account[512];
    narrow(account, userName, sizeof account);
    return check(account, password);
}

int VerifyDomainUserPwd(const uint16_t *userName, const uint16_t *password, const uint16_t *domain)
{
    char user[256], account[512];
    narrow(account, domain, 255);
    narrow(user, userName, sizeof user);
    strcat(strcat(account, "\\"), user);
    return check(account, password);
}

/* The domains this machine trusts, comma-separated as Windows lists them: $SYRARIA_DOMAINS; unset,
 * the machine is on no domain. */
int GetDomainName(char **domain)
{
    *domain = getenv("SYRARIA_DOMAINS");
    return *domain != NULL && **domain != 0;
}
