/* Stand-in for the native biometric service's BioLayer.dll (outside this tree): the calls that
   a job run here makes. 009 flags a version-2 backup load in progress (1) and done (0). 010 reads
   the product type and the trial days, computed from the trial start the service keeps (seconds
   since 1970 in /var/lib/syraria.biolayer/trial, a fixed place; SetStartTrialTime starts it once).
   Before the trial starts the product is unactivated with no days left; a start later than now
   counts as expired. No licensed product type is ever reported and no serial is accepted. */
#include <stdio.h>
#include <sys/stat.h>
#include <time.h>

#define TRIAL_DAYS 30
#define TRIAL_DIR "/var/lib/syraria.biolayer"
#define TS_PRODUCT_UNACTIVATED 2
#define TS_PRODUCT_TRIAL 3
#define TS_PRODUCT_TRIAL_EXPIRED 4

static int g_profileVersion2State;

int SetProfileVersion2State(int loadState)
{
	g_profileVersion2State = loadState;
	return 1;
}

static long long TrialStart(void)
{
	long long start = 0;
	FILE *f = fopen(TRIAL_DIR "/trial", "r");

	if (f) {
		if (fscanf(f, "%lld", &start) != 1) start = 0;
		fclose(f);
	}
	return start;
}

/* 010 calls this on each completed enrollment: the trial starts then, once. */
int SetStartTrialTime(void)
{
	FILE *f;

	if (TrialStart()) return 0;
	mkdir(TRIAL_DIR, 0700);
	f = fopen(TRIAL_DIR "/trial", "w");
	if (!f) return 1;
	fprintf(f, "%lld\n", (long long)time(NULL));
	fclose(f);
	return 0;
}

unsigned int GetLeftTrialTime(void)
{
	long long start = TrialStart();
	long long now = (long long)time(NULL), days = (now - start) / 86400;
	return !start || start > now || days >= TRIAL_DAYS ? 0 : (unsigned int)(TRIAL_DAYS - days);
}

int GetProductType(unsigned char *info, int *length)
{
	*length = 0;
	if (!TrialStart()) return TS_PRODUCT_UNACTIVATED;
	return GetLeftTrialTime() ? TS_PRODUCT_TRIAL : TS_PRODUCT_TRIAL_EXPIRED;
}

unsigned int UpdateSerialInfo(const unsigned char *serial, unsigned int length)
{
	return 1;
}
