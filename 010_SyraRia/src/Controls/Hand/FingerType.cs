using System;

namespace SyraRia.Controls.Hand
{
    /// <summary>
    /// The ten fingers, one bit each, so that a shortcut's MacroFinger can hold several. The values
    /// are those of the service's finger index (BioLayConvert.teTM_FINGER_INDEX).
    /// </summary>
    [Flags]
    public enum FingerType
    {
        Invalid = 0,
        LeftPinky = 0x001,
        LeftRing = 0x002,
        LeftMiddle = 0x004,
        LeftIndex = 0x008,
        LeftThumb = 0x010,
        RightThumb = 0x020,
        RightIndex = 0x040,
        RightMiddle = 0x080,
        RightRing = 0x100,
        RightPinky = 0x200
    }

    public enum FingerStatus
    {
        FingerUnenrolled,
        FingerEnrolling,
        FingerEnrolled
    }
}
