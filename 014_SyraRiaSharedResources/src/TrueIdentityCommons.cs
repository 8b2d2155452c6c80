/*
 * Declares shared enums for message-box button sets and touch sensor modes.
 */
namespace SyraRia.SharedResources
{
    public enum TSMessageBoxButton
    {
        MB_OK = 0,
        MB_OKCANCEL = 1
    }

    /// <summary>
    /// enum of touch sensor mode
    /// </summary>
    public enum TouchCtrlType
    {
        TouchCtrl_Diable = 0,
        TouchCtrl_EnableFUS = 1,
        TouchCtrl_EnalbeQL = 2,
        /// <summary>
        /// Value 3 equals 1 | 2, the two values before it.
        /// </summary>
        TouchCtrl_EnableFUSAndQL = 3,
        TouchCtrl_EnableScroll = 4,
        TouchCtrl_EnablePage = 5,
    }
}
