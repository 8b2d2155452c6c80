namespace SyraRia.TBAUtilities
{
}
