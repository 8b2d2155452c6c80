/* Stand-in for the native biometric service's BioLayer.dll (outside this tree): the calls that
   a job run here makes. 009 flags a version-2 backup load in progress (1) and done (0). */
static int g_profileVersion2State;

int SetProfileVersion2State(int loadState)
{
	g_profileVersion2State = loadState;
	return 1;
}
