/* Stand-in for the suite's native credential store Syraria.catalog.dll: TSGetCredential gives each
 * certificate type three random secrets, made on first use and kept in a file per type under
 * $SYRARIA_CATALOG_DIR (default $HOME/.syraria.catalog). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <stdint.h>

#define MAX_CERT_SIZE 256
#define SECRET_LEN 32

typedef struct {
    int eCsType;
    uint16_t strCert1[MAX_CERT_SIZE];
    uint16_t strCert2[MAX_CERT_SIZE];
    uint16_t strCert3[MAX_CERT_SIZE];
} tsCS_INFO;

static void to_utf16(uint16_t *dst, const char *src)
{
    int i;
    for (i = 0; src[i] && i < MAX_CERT_SIZE - 1; i++) dst[i] = (unsigned char)src[i];
    dst[i] = 0;
}

int TSGetCredential(tsCS_INFO *pv)
{
    static const char chars[] = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    char dir[1024], path[1100], secrets[3][SECRET_LEN + 2];
    const char *base = getenv("SYRARIA_CATALOG_DIR");
    FILE *f;
    int i, j;

    if (base) snprintf(dir, sizeof dir, "%s", base);
    else snprintf(dir, sizeof dir, "%s/.syraria.catalog", getenv("HOME") ? getenv("HOME") : "/tmp");
    mkdir(dir, 0700);
    snprintf(path, sizeof path, "%s/cert%d", dir, pv->eCsType);

    f = fopen(path, "r");
    if (f) {
        for (i = 0; i < 3; i++)
            if (!fgets(secrets[i], sizeof secrets[i], f)) { fclose(f); return 0; }
        fclose(f);
    } else {
        unsigned char rnd[3 * SECRET_LEN];
        FILE *r = fopen("/dev/urandom", "rb");
        if (!r || fread(rnd, 1, sizeof rnd, r) != sizeof rnd) { if (r) fclose(r); return 0; }
        fclose(r);
        f = fopen(path, "w");
        if (!f) return 0;
        for (i = 0; i < 3; i++) {
            for (j = 0; j < SECRET_LEN; j++) secrets[i][j] = chars[rnd[i * SECRET_LEN + j] % (sizeof chars - 1)];
            secrets[i][SECRET_LEN] = '\n';
            secrets[i][SECRET_LEN + 1] = 0;
            fputs(secrets[i], f);
        }
        fclose(f);
    }
    for (i = 0; i < 3; i++) secrets[i][strcspn(secrets[i], "\n")] = 0;
    to_utf16(pv->strCert1, secrets[0]);
    to_utf16(pv->strCert2, secrets[1]);
    to_utf16(pv->strCert3, secrets[2]);
    return 1;
}
