/*
 * Names four features; the explicit values keep each number fixed even if the members are
 * reordered.
 */
namespace SyraRia.EDS
{
    public enum Features
    {
        FileAndProgramLock = 0,
        WebSiteLogOn = 1,
        TouchControl = 2,
        LED = 3
    };
}
