
/*
 * Named swipe feedback codes with fixed, non-sequential numeric values.
 */
namespace SyraRia.ENRL
{
    /// <summary>
    /// No member equals zero, so a default value matches no name.
    /// </summary>
    public enum enumUsageFeedBack
    {
        SwipTooFast = 4,
        SwipeTooSlow = 5,
        SwipeTooShort = 6,
        SwipeTooFarLeft = 2,
        SwipeTooFarRight = 3,
        SwipeSensorDirty = 12,
        SwipeDuplicate = 16,
    }
}
