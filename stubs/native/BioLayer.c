/* Stand-in for the native biometric service's BioLayer.dll (outside this tree): the calls that
   a job run here makes. 009 flags a version-2 backup load in progress (1) and done (0). 010 reads
   the product type and the trial days, computed from the trial start the service keeps (seconds
   since 1970 in $SYRARIA_BIOLAYER_DIR/trial, default $HOME/.syraria.biolayer/trial; none kept: the
   trial has not started; SetStartTrialTime starts it once); no licensed product type is ever reported and no serial is accepted. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define TRIAL_DAYS 30
#define TS_PRODUCT_TRIAL 3
#define TS_PRODUCT_TRIAL_EXPIRED 4

static int g_profileVersion2State;

int SetProfileVersion2State(int loadState)
{
	g_profileVersion2State = loadState;
	return 1;
}

static void TrialPath(char *path, size_t size, int makeDir)
{
	const char *dir = getenv("SYRARIA_BIOLAYER_DIR");
	if (dir) snprintf(path, size, "%s", dir);
	else snprintf(path, size, "%s/.syraria.biolayer", getenv("HOME") ? getenv("HOME") : "/tmp");
	if (makeDir) mkdir(path, 0700);
	strncat(path, "/trial", size - strlen(path) - 1);
}

static long long TrialStart(void)
{
	char path[1100];
	long long start = 0;
	FILE *f;

	TrialPath(path, sizeof path, 0);
	f = fopen(path, "r");
	if (f) {
		if (fscanf(f, "%lld", &start) != 1) start = 0;
		fclose(f);
	}
	return start;
}

/* 010 calls this on each completed enrollment: the trial starts then, once. */
int SetStartTrialTime(void)
{
	char path[1100];
	FILE *f;

	if (TrialStart()) return 0;
	TrialPath(path, sizeof path, 1);
	f = fopen(path, "w");
	if (!f) return 1;
	fprintf(f, "%lld\n", (long long)time(NULL));
	fclose(f);
	return 0;
}

unsigned int GetLeftTrialTime(void)
{
	long long start = TrialStart();
	long long days = start ? ((long long)time(NULL) - start) / 86400 : 0;
	return days >= TRIAL_DAYS ? 0 : (unsigned int)(TRIAL_DAYS - days);
}

int GetProductType(unsigned char *info, int *length)
{
	*length = 0;
	return GetLeftTrialTime() ? TS_PRODUCT_TRIAL : TS_PRODUCT_TRIAL_EXPIRED;
}

unsigned int UpdateSerialInfo(const unsigned char *serial, unsigned int length)
{
	return 1;
}
