using UnityEngine;

/// <summary>
///   All the stamps that the HUD may present
/// </summary>
public enum MenuStamps
{
    /// <summary>
    /// Ordinal values follow declaration order; add new stamps at the end.
    /// </summary>
    CURRENTLY_QUALIFIED,
    CURRENT_TOP_SCORE,
    QUALIFIED,
    WINNER,
    LOCKED,
    READY
}
