using UnityEngine;

/// <summary>
///   Tells the availability of currently available challenges
/// </summary>
public enum ChallengeAvailability
{
    /// <summary>
    /// Explicit numbers pin each value regardless of declaration order.
    /// </summary>
    AVAILABLE           = 0,

    CAN_UNLOCK          = 1,

    CANNOT_UNLOCK       = 2,

    // The hall of fame
    HALL_OF_FAME        = 3,

    UNAVAILABLE         = 4
}
