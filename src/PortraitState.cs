using UnityEngine;

/// <summary>
///   Possible human states
/// </summary>
public enum PortraitState
{
    /// <summary>
    /// Names are lower case; normal is the default value.
    /// </summary>
    normal,
    happy,
    sad
}
