using System;

namespace SyraRia.OAE.Domain
{
    /// <summary>
    /// This enum defines all the types of fingerprint which can be used for fingerprint enrolment.
    /// </summary>
    public enum eFingerType
    {
        /// <summary>
        /// All Fingers
        /// </summary>
        FINGER_ALL_FINGERS = 0,
        /// <summary>
        /// Right Thumb
        /// </summary>
        FINGER_RIGHT_THUMB = 1,
        /// <summary>
        /// Right Index
        /// </summary>
        FINGER_RIGHT_INDEX = 2,
        /// <summary>
        /// Right Middle
        /// </summary>
        FINGER_RIGHT_MIDDLE = 3,
        /// <summary>
        /// Right Ring
        /// </summary>
        FINGER_RIGHT_RING = 4,
        /// <summary>
        /// Right Pinkie
        /// </summary>
        FINGER_RIGHT_PINKIE = 5,
        /// <summary>
        /// Left Thumb
        /// </summary>
        FINGER_LEFT_THUMB = 6,
        /// <summary>
        /// Left Index
        /// </summary>
        FINGER_LEFT_INDEX = 7,
        /// <summary>
        /// Left Middle
        /// </summary>
        FINGER_LEFT_MIDDLE = 8,
        /// <summary>
        /// Left Ring
        /// </summary>
        FINGER_LEFT_RING = 9,
        /// <summary>
        /// Left Pinkie
        /// </summary>
        FINGER_LEFT_PINKIE = 10,
        /// <summary>
        /// 4 right fingers but pinkie
        /// </summary>
        FINGER_RIGHT_FOUR_FINGERS = 13,
        /// <summary>
        /// 4 left fingers but pinkie
        /// </summary>
        FINGER_LEFT_FOUR_FINGERS = 14,
        /// <summary>
        /// Both Thumbs
        /// </summary>
        FINGER_TWO_THUMBS = 15,
    }
}
