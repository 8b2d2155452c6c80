/*
 * Lists version states; they take implicit values zero to four, so reordering them changes their
 * numbers.
 */
namespace SyraRia.EDS
{
    public enum VersionStatus
    {
        TrialInstalled,
        BeginTrial,
        StarterDowngraded,
        StarterInstalled,
        Premium
    }
}
